/*
 * Builds the tutorial board in one coroutine pass: for every cell it creates a Field, records
 * cells that pieces can't fall through, adds a drop marker at each column's lowest playable cell,
 * adds warp gate sprites, and fills the pieces list so its index always matches the fields list,
 * with null where no piece may sit. Pieces come either from the current stage's scripted table,
 * whose codes also select special types, or from random attributes rerolled until the line checks
 * around the cell pass, with at most one skill-granted special piece. Once the grid is built it
 * clears both event slots, shuffles random boards, then plays the cut-in, ready-go and start delay
 * in order. The nested DropPieceInfo paces drop-piece generation, and GetTutorialAlertString
 * supplies each stage's hint line.
 */
#define DEBUG_LOG_OVERWRAP
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;


public partial class PazzleManager : MonoBehaviour
{
	/// <summary>
	/// Counts deleted pieces for one drop-piece type and, once enough have gone, picks a random
	/// column where the next one should appear. With nextAdventDeletePieceNumber 3 and GenerateNum
	/// 2, the third DeleteCount call sets a column in 0..fieldWidth-1 and drops GenerateNum to 1;
	/// GetGenerateHorizon then hands out that column once and restarts the count.
	/// </summary>
	private class DropPieceInfo
	{
		public readonly StageData.DropPieceType ID;
		public int GenerateNum;

		private readonly int nextAdventDeletePieceNumber;
		private int deleteCount;

		/// <summary>
		/// -1 means no column is pending; any other value is a column waiting to be collected by
		/// GetGenerateHorizon.
		/// </summary>
		private int generateHorizon;
		private readonly int fieldWidth;

		public DropPieceInfo(StageData.DropPieceType dropPieceType, int nextAdventDeletePieceNumber, int fieldWidth)
		{
			this.ID = dropPieceType;
			this.nextAdventDeletePieceNumber = nextAdventDeletePieceNumber;
			this.GenerateNum = 0;
			this.deleteCount = 0;
			this.generateHorizon = -1;
			this.fieldWidth = fieldWidth;
		}

		public void DeleteCount()
		{
			// Deletions aren't counted while a column is still pending or once no generations
			// remain, so a pending column is never overwritten and this method never takes
			// GenerateNum below zero.
			if (this.generateHorizon != -1 || this.GenerateNum <= 0)
			{
				return;
			}

			++this.deleteCount;
			if (this.deleteCount >= this.nextAdventDeletePieceNumber)
			{
				// Random.Range with int arguments excludes the upper bound, so the column is
				// always a valid x from 0 to fieldWidth-1.
				this.generateHorizon = Random.Range(0, this.fieldWidth);
				--this.GenerateNum;
			}

			return;
		}

		public int GetGenerateHorizon()
		{
			if (this.generateHorizon == -1)
			{
				return -1;
			}

			// Reading clears the pending column and resets the deletion count, so each column is
			// returned only once and the next wait starts from zero.
			int result = this.generateHorizon;
			this.generateHorizon = -1;
			this.deleteCount = 0;
			return result;
		}
	}


	private class PieceIndexSet
	{
		public int Index { get; private set; }
		public PieceBase Piece { get; private set; }

		public PieceIndexSet(int index, PieceBase piece)
		{
			this.Index = index;
			this.Piece = piece;
		}
	}

	/// <summary>
	/// Holds two board indices as one value; being a struct, it is copied on assignment.
	/// </summary>
	public struct PiecePair
	{
		public int _index1;
		public int _index2;

		public PiecePair(int index1, int index2)
		{
			_index1 = index1;
			_index2 = index2;
		}
	}

	
	/// <summary>
	/// Coroutine that builds the board row by row from the bottom (y = 0) upward and only then
	/// starts the opening sequence; the first yield comes after every cell exists, so the cut-in
	/// never starts on a half-built grid.
	/// </summary>
	private IEnumerator StartEventTutorial()
	{
		SkillIconManager.Instance.Initialize();
		
		this.gameProgressManagementCounter = this.stageInfo.StageParameter;

		SetCounterManagerCount();

		// May be null; the random fill checks for that before looking an index up.
		int []specialPieceIndexArray = GetSpecialPieceIndexArray();

		for (int y = 0; y < fieldHeight; y++)
		{
			for (int x = 0; x < fieldWidth; x++)
			{
				int createIndex = y * fieldWidth + x;			// 新規に作るインデックス
				// Stage data is stored top row first, so the row is flipped: on a 7 by 7 board, x
				// = 2 and y = 0 give createIndex 2 but parseIndex 44, the last row of the data.
				// The scripted piece table is read with this same index.
				int parseIndex = (fieldHeight - 1 - y) * fieldWidth + x;		// MapChipListから参照するインデックス
				var field = NGUITools.AddChild(this.fieldsParent, this.fieldBase);
				var fieldTrs = field.transform;

				// Cells sit pieceSize apart, with x and y recovered from createIndex by % and /
				// fieldWidth, and each row raised by 2 units.
				fieldTrs.localPosition = new Vector2(createIndex % this.fieldWidth * this.pieceSize, createIndex / this.fieldWidth * this.pieceSize + 2);
				var fieldScript = field.GetComponent<Field>();
				Field.CornerType? cornerType = null;
				
				fieldScript.Initialize(createIndex, this.stageInfo.FieldList[parseIndex], this, cornerType);
				this.fields.Add(fieldScript);

				
				if (fieldScript.IsSlippedThroughFallenPiece() == false)
				{// ピースが通り抜けることが出来ない列
					this.impossibleSlippedThroughIndexList.Add(createIndex);
				}

				if (createIndex >= this.fieldWidth * (this.fieldHeight - 1))
				{// 最上段ならNullを登録しておく
					this.finallyGeneratedPieceList.Add(null);
				}

				

				// 落下専用マーカーを作成
				if (fieldScript.IsDeadZone() == false && this.fieldBottomList != null)
				{
					// Because rows are visited bottom to top, the first playable cell met in a
					// column whose entry is still empty is its lowest, so that column gets exactly
					// one drop marker at that cell's x and row height.
					if (this.fieldBottomList[x].HasValue == false)
					{
						this.fieldBottomList[x] = createIndex;
						var dropMarker = NGUITools.AddChild(this.dropPieceMarkerParent, this.dropPieceMarker);
						dropMarker.transform.localPosition = new Vector2(fieldTrs.localPosition.x, y * this.pieceSize);
					}
				}

				if (fieldScript.IsCanExistPiece() == false)
				{// ピースを配置できるフィールドならpiecesにピースを配置する
					// A null keeps pieces aligned with fields, so index i refers to the same cell
					// in both lists.
					this.pieces.Add(null);
				}
				else
				{
					GameObject warp = null;
					
					if(this.warpzoneList != null)
					{
						// For each gate set, an entrance sprite is added on the entrance cell and
						// an exit sprite on the exit cell, each under the cell's Background child
						// and pushed 5 units along z.
						foreach(StageData.WarpZoneSet warpzone in this.warpzoneList)
						{
							if(warpzone.EntranceIndex == y * fieldWidth + x)
							{
								warp = NGUITools.AddChild(field.transform.FindChild("Background").gameObject, this.warpZone_In);

								warp.layer = 5;
								
								warp.transform.localPosition += new Vector3(0,0,5);
							}

							if(warpzone.ExitIndex == y * fieldWidth + x)
							{
								warp = NGUITools.AddChild(field.transform.FindChild("Background").gameObject, this.warpZone_Out);

								warp.layer = 9;
								
								warp.transform.localPosition += new Vector3(0,0,5);
							}
						}
					}


					PieceBase piece = null;
					
					if (createIndex >= this.fieldWidth * (this.fieldHeight - 1))
					{// 最上段なら配置対象として登録しておく
						this.finallyGeneratedPieceList.Add(piece);
					}


					// A non-null table means the stage is scripted; SetPieceTable caches its
					// result, so the repeated calls cost only a null check after the first.
					if (this.SetPieceTable() != null)
					{
						var pieceTable = SetPieceTable();

						int testPiece = pieceTable[parseIndex];


						var pieceStateTable = SetPieceStateTable();

						SpecialPieceType type = SpecialPieceType.Normal;
						PieceBase spPiece = null;
						int beamDirection = -1;

						// Codes above 10 carry a special type in their tens digit and the
						// attribute in the rest: 23 becomes a Beam with attribute 3 and direction
						// 20, 35 an ATField with attribute 5, while codes 1 to 10 stay normal
						// pieces.
						if(40 < testPiece)
						{
							testPiece -= 40;
							type = SpecialPieceType.Impact;
						}
						else if(30 < testPiece)
						{
							testPiece -= 30;
							type = SpecialPieceType.ATField;
						}
						else if(20 < testPiece)
						{
							testPiece -= 20;
							beamDirection = 20;
							type = SpecialPieceType.Beam;
						}
						else if(10 < testPiece)
						{
							testPiece -= 10;
							beamDirection = 10;
							type = SpecialPieceType.Beam;
						}



						piece = CreateNormalPiece(createIndex, (StageData.PieceAttribute)testPiece, fieldTrs.localPosition, true);
						
						piece.GetComponent<TweenPosition>().enabled = false;
						// The tween is switched off and the piece placed directly, 80 units per
						// cell with a row length of 7: createIndex 9 lands at (204, 125).
						piece.gameObject.transform.localPosition = new Vector3(44 + createIndex%7*80, 45 + (createIndex/7)*80, 0);
						
						piece.gameObject.transform.localScale=new Vector3(80*this.activeMag,80*this.activeMag, 1);

						var pazzlePiece = piece;

						if (pazzlePiece.CheckPieceStateFlag(PieceState.Wait) || 
						    pazzlePiece.CheckPieceStateFlag(PieceState.TutorialWait_hint))
						{
							// Pieces flagged Wait or TutorialWait_hint are listed for the delete
							// hint; the first such piece becomes tutorialfirstpiece, except on
							// STAGE6, and only while none is set yet.
							this.showDeleteHintList.Add(createIndex);

							if (TutorialController.nowStage != TutorialController.TutorialStage.STAGE6 && tutorialfirstpiece == null)
							{
								tutorialfirstpiece = pazzlePiece;
							}

							if (this.HintSprite == null)
							{
								HintSprite = new List<GameObject>();
							}

							if (tutorialfirstpiece != null && tutorialfirstpiece.Attribute == pazzlePiece.Attribute &&
							    TutorialController.nowStage != TutorialController.TutorialStage.STAGE7)
							{


							}
								
						}

						if (type != SpecialPieceType.Normal)
						{
							// The beam direction is stored on the normal piece before that piece
							// is passed to CreateSpecialPiece as its source; the normal piece is
							// then destroyed and only the special piece enters pieces.
							if(beamDirection != -1)
							{
								pazzlePiece.DeleteFlag = beamDirection;
							}
							
							spPiece = CreateSpecialPiece(createIndex, pazzlePiece, type, true);

							Destroy(piece.gameObject);

							piece = null;
						}
						
						if(hintVectorIndex == createIndex && TutorialController.nowStage != TutorialController.TutorialStage.STAGE7)
						{

						}

						if (spPiece == null)
						{
							this.pieces.Add(piece);
						}
						else
						{
							this.pieces.Add(spPiece);
						}
					}
					else
					{

						bool isContinue = false;
						PieceBase spPiece = null;

						// Rerolls the attribute while the horizontal checks at this cell or its
						// left neighbour, or the vertical checks at this cell or the one below,
						// report true; each rejected piece is removed from pieces and destroyed
						// before the next is created.
						while (true)
						{
							// ピースを作成
							if (!isContinue)
							{
								piece = CreateNormalPiece(createIndex, this.GetRandomPieceAttribute(), fieldTrs.localPosition, true);
							}
							else
							{
								this.pieces.Remove(piece);
								Destroy(piece.gameObject);

								piece = CreateNormalPiece(createIndex, this.GetRandomPieceAttribute(), fieldTrs.localPosition, true);
							}

							if (this.CheckHorizon(createIndex) || this.CheckHorizon(createIndex-1) || this.CheckVertical(createIndex-this.fieldWidth) || this.CheckVertical(createIndex))
							{// チェックする地点の横の繋がりが発生しているならやり直し
								isContinue = true;
							}
							else
							{
								// With activeMag 1, createIndex 9 lands at (204, 125); only the
								// 80-unit spacing is scaled by activeMag, not the 44 and 45
								// offsets.
								piece.gameObject.transform.localPosition = new Vector3(44 +createIndex % 7 * 80 * activeMag, 45 + createIndex/7 * 80 * activeMag, 0);

								piece.transform.localScale = new Vector3 (80*this.activeMag,80*this.activeMag, 1);

								isContinue = false;

								// Cells listed in specialPieceIndexArray get a Beam piece built
								// from the normal one, and its BeamPiece(Clone) child is hidden
								// when present.
								if(specialPieceIndexArray != null && checkSpecialPieceIndex(specialPieceIndexArray, createIndex))
								{
									spPiece = CreateSpecialPiece(createIndex, piece, SpecialPieceType.Beam, true);
									UnityEngine.Transform pieceTransform = spPiece.gameObject.transform.Find("BeamPiece(Clone)");
									if(pieceTransform != null)
									{
										pieceTransform.gameObject.SetActive(false);
									}
									Destroy(piece.gameObject);

									piece = null;
								}
								// CreateSpPiece limits the skill to one special piece: the first
								// accepted cell without a beam piece gets a SecondImpact piece if
								// _impactImpactCountBySkill is positive, otherwise a DividePiece
								// if _divideBlockCountbySkill is, and either way one skill stock
								// is spent and SkillFlushOn is called. Once the flag is set, no
								// further skill pieces are made.
								else if (_impactImpactCountBySkill > 0 && false == CreateSpPiece )
								{
									CreateSpPiece = true;
									
									SkillIconManager.Instance.SkillStockCount--;
									SkillIconManager.Instance.SkillFlushOn();
									
									spPiece = CreateSpecialPiece(createIndex, piece, SpecialPieceType.SecondImpact, true);

									Destroy(piece.gameObject);

									piece = null;
								}
								else if (_divideBlockCountbySkill > 0 && false == CreateSpPiece )
								{
									CreateSpPiece = true;
									
									SkillIconManager.Instance.SkillStockCount--;
									SkillIconManager.Instance.SkillFlushOn();
									
									spPiece = CreateSpecialPiece(createIndex, piece, SpecialPieceType.DividePiece, true);

									Destroy(piece.gameObject);

									piece = null;
								}
								



								// Whichever piece survived goes into pieces, keeping exactly one
								// entry per cell.
								if (spPiece == null)
								{
									this.pieces.Add(piece);
								}
								else
								{
									this.pieces.Add(spPiece);
								}


								break;
							}
						}
					}


					if (this.warpzoneList.Count != 0)
					{
						foreach(StageData.WarpZoneSet warpZone in this.warpzoneList)
						{
							// A piece on a warp exit cell is moved to layer 9, the same layer
							// given to the exit sprite.
							if (x + this.fieldWidth*y == warpZone.ExitIndex)
							{
								this.pieces[this.pieces.Count - 1].gameObject.layer = 9;
							}
						}
					}
				}
			}
		}


		this.SetMainEvent(this.Event_None);
		this.SetGameProgressManagementEvent(this.Event_None);

		
		// Only random boards are shuffled; scripted layouts stay exactly as tabled.
		// isInitializeShuffle is set before StartShuffle runs.
		if (this.SetPieceTable() == null)
		{
			isInitializeShuffle = true;
			this.StartShuffle();
		}
		
		// Each yield waits for the started coroutine to finish, so the cut-in, ready-go, OnAnimGo
		// and start delay happen strictly in that order.
		yield return this.StartCoroutine("ShowCutIn");

		yield return this.StartCoroutine("ShowReadyGo");

		Skill_ItemCutIn.Instance.OnAnimGo();

		yield return StartCoroutine("StartDelay");
	}

	/// <summary>
	/// Lazily builds and caches the per-cell state bytes; only STAGE1 defines a table, so other
	/// stages get null unless one was cached earlier, and a cached table is returned whatever the
	/// current stage.
	/// </summary>
	private byte[] SetPieceStateTable()
	{
		if(this.PieceStateTable == null)
		{
			switch (TutorialController.nowStage)
			{
				case TutorialController.TutorialStage.STAGE1:
					this.PieceStateTable = new byte[]
					{
						1,1,1,1,1,1,1,
						1,1,1,1,1,1,1,
						1,1,1,1,1,1,1,
						1,1,1,1,1,1,1,
						1,1,1,1,1,1,1,
						1,1,1,1,1,1,1,
						1,1,1,1,1,1,1,
					};
					break;
			}	

		}

		return this.PieceStateTable;
	}
	
	/// <summary>
	/// Returns the scripted attribute codes for the current stage, indexed by parseIndex, building
	/// them on first call; STAGE1 also fills FlowPieceTable as a side effect. A null result sends
	/// StartEventTutorial down the random path and triggers the opening shuffle, and a cached table
	/// is returned whatever the current stage.
	/// </summary>
	private int[] SetPieceTable()
	{
		if(this.TestPieceTable == null)
		{
			switch (TutorialController.nowStage)
			{
				case TutorialController.TutorialStage.STAGE1:
					this.TestPieceTable = new int[]
					{
						5,6,4,6,4,5,3,
						2,2,1,3,6,4,3,
						4,3,5,6,5,1,4,
						3,5,1,3,1,5,2,
						2,3,4,1,4,1,1,
						1,6,2,6,3,4,6,
						1,6,2,1,3,4,6,
					};
					this.FlowPieceTable = new int[]
					{
						 2,6,2,3,6,6,5,
						 3,4,5,4,4,3,6,
						 5,1,1,1,1,6,6,
						 6,6,6,2,1,2,
						 1,1,3,3,5,4,4,
						 6,1,4,1,1,6,6,
						 6,6,6,2,2,2,3,
						1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,1,
						 6,5,3,4,2,1,6,
						 5,3,4,2,1,6,5,
						 3,4,2,1,6,5,3,
						 4,2,1,6,5,3,4,
						 2,1,6,5,3,4,2,
						 1,6,5,3,4,2,
						 1,2,3,4,5,6,1,
						 2,3,4,5,6,1,2,
						 3,4,5,6,1,2,3,
						 4,5,6,1,2,3,4,
						 5,6,1,2,3,4,5,
						 6,1,2,3,4,5,6,
						 1,2,3,4,5,6,1,
						 2,3,4,5,6,1,2,
						 3,4,5,6,1,2,3,
						 4,5,6,1,2,3,4,
						 5,6,1,2,3,4,5,
						 6,1,2,3,4,5,6,
					};


					break;
		
			}

		}

		return this.TestPieceTable;
	}
	
	/// <summary>
	/// Returns the hint line for the current tutorial stage, each ending in a newline, with STAGE15
	/// and STAGE16 sharing the same text; unlisted stages get an empty string. Both the stage and
	/// the chosen text are written with Debug.LogError.
	/// </summary>
	private string GetTutorialAlertString()
	{
		
		Debug.LogError("GetTutorialAlertStringGetTutorialAlertStringGetTutorialAlertStringGetTutorialAlertString:" + TutorialController.nowStage);
		string textTutorialString = string.Empty;
		switch (TutorialController.nowStage)
		{
			case TutorialController.TutorialStage.STAGE1:
				textTutorialString = "これからパズルの遊び方を説明するよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE2:
				textTutorialString = "６つ子のブロックをスワイプして、\n同じ顔を３つそろえると消えるよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE3:
				textTutorialString = "同じ顔を４つそろえると\n発光ブロックが出現するよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE4:
				textTutorialString = "発光ブロックを消すと、\n縦や横のラインが１列消えるよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE5:
				textTutorialString = "同じ顔を一直線に５つそろえると、\nルーレットブロックが出現するよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE6:
				textTutorialString = "ルーレットブロックをタップすると、\n止まったブロックが全部消えるよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE7:
				textTutorialString = "同じ顔をT字型やL字型に５つそろえると、\n太陽ブロックが出現するよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE8:
				textTutorialString = "太陽ブロックを消すと、\n周りのブロックが一気に消えるよ！\n";
				break;
			case TutorialController.TutorialStage.STAGE9:
				textTutorialString = "推し松を十四松にすると、スキルで\nイヤミブロックが出現することがあるよ。\n";
				break;
			case TutorialController.TutorialStage.STAGE10:
				textTutorialString = "イヤミブロックをタップすると\nブロックが２種類だけになるよ。\n";
				break;
			case TutorialController.TutorialStage.STAGE11:
				textTutorialString = "すごく消しやすくなったよ！\nブロックをスワイプしてみよう！\n";
				break;
			case TutorialController.TutorialStage.STAGE12:
				textTutorialString = "推し松を一松にすると\nスキルで聖澤庄之助ブロックが\n出現することがあるよ。\n";
				break;
			case TutorialController.TutorialStage.STAGE13:
				textTutorialString = "聖澤庄之助ブロックをタップすると\n大爆発でブロックがぜんぶ消えるよ。\n";
				break;
			case TutorialController.TutorialStage.STAGE14:
				textTutorialString = "パズルを遊ぶと推し松との親愛度が\n上がるんだ！親愛度が上がれば\n推し松は進化していくよ！！\n";
				break;
			case TutorialController.TutorialStage.STAGE15:
				textTutorialString = "説明はここまでだよ！\nさぁ、パズ松さんを楽しんでね！！\n";
				break;
			case TutorialController.TutorialStage.STAGE16:
				textTutorialString = "説明はここまでだよ！\nさぁ、パズ松さんを楽しんでね！！\n";
				break;
		}
	
		
		Debug.LogError("GetTutorialAlertStringGetTutorialAlertStringGetTutorialAlertStringGetTutorialAlertString:" +textTutorialString);
		return textTutorialString;
		

	}

	
	
	
}
