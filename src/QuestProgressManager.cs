/*
 * Builds quest progress gauges for a stage's quest list, fills in goal-score digits and
 * target-piece icons in puzzle scenes, and relays game events to the gauges. Initialize must run
 * first: it sizes cacheQuestProgressGauges and hintlist, and stores each gauge at its quest's
 * 1-based Index minus one. The Receive overloads then send score totals to GoalScoreGauge entries,
 * and piece, field and drop events to the other gauges. QuestClear and GetQuestClearList mark and
 * read gauges by that same 0-based slot. Under a "StartDialog" grandparent no gauge is created,
 * and the slot stays null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.Scripts.Common.Data;

public class QuestProgressManager : MonoBehaviour
{
	/// <summary>
	/// Gauge parents, indexed by quest Index minus one.
	/// </summary>
	[SerializeField] private List<Transform> questGaugeNodes;
	/// <summary>
	/// Indexed by QuestType minus one, so the list order must follow the QuestType values.
	/// </summary>
	[SerializeField] private List<QuestProgressGaugeBase> questProgressGaugePrefabs;

    /// <summary>
    /// Tutorial hint objects. The field stays null until Initialize runs, which DestroyQuesthint
    /// checks for.
    /// </summary>
    List<GameObject> hintlist = null;
    QuestProgressGaugeBase[] cacheQuestProgressGauges;
    GameObject indexChild;

    public void Initialize(List<StageData.QuestInfomation> questList)
	{
        // Sized by the quest count but filled by Index minus one, so Index values are expected to
        // run from 1 to Count.
        cacheQuestProgressGauges = new QuestProgressGaugeBase[questList.Count];
        hintlist = new List<GameObject>();

		for (int count = 0; count < questList.Count; count++)
		{
			StageData.QuestInfomation questInfomation = questList[count];

			GameObject questProgressGaugeObject = null;

            if (this.transform.parent.parent.name != "StartDialog")
            {
                questProgressGaugeObject = NGUITools.AddChild(questGaugeNodes[questInfomation.Index - 1].gameObject, questProgressGaugePrefabs[(int)questInfomation.QuestType - 1].gameObject);

                if (this.transform.parent.parent.name == "PauseButtons")
                {
                    // Each later quest shifts further left: count 0 moves 9 units, and count 2
                    // moves 17.
                    questProgressGaugeObject.transform.localPosition -= new Vector3(9f + 4 * count, 0, 0); 
                }

                // Gauges on layer 11 move 3 units left and are scaled by 1.2 on every axis.
                if (this.gameObject.layer == 11)
                {
                    questProgressGaugeObject.transform.localPosition -= new Vector3(3, 0, 0);
                    questProgressGaugeObject.transform.localScale = new Vector3(questProgressGaugeObject.transform.localScale.x * 1.2f, questProgressGaugeObject.transform.localScale.y * 1.2f, questProgressGaugeObject.transform.localScale.z * 1.2f);
                }
            }

			if (Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss")
			{

				if (questInfomation.QuestType == StageData.QuestType.GoalScore)
				{
					// The Score prefab goes under the node's "Index" child rather than under the
					// gauge, so it is built even in the StartDialog case.
					GameObject ScoreNumberGridObject = NGUITools.AddChild(questGaugeNodes[questInfomation.Index - 1].FindChild("Index").gameObject, (GameObject)Resources.Load("Common/Prefabs/Score"));
					ScoreNumberGridObject.transform.localPosition -= new Vector3(5,0,0);
					ScoreNumberGridObject.transform.localScale = new Vector3(1.1f,1.1f,1);

					int goalScore = questInfomation.QuestParameterList[0].GoalScore;
					// Digit count of the goal. For example, 1500 gives 4 digits, producing
					// ScoreNumberBase1 to ScoreNumberBase4 at x offsets 0, 20, 40 and 60.
					int goalScoreStr = goalScore.ToString().Length;
					int rate = 1;
					for (int i = 1; i < goalScoreStr; i++)
					{
						rate *= 10;
					}
					for (int j = 0; j < goalScoreStr; j++)
					{
						GameObject ScoreNumberBaseObject = NGUITools.AddChild(ScoreNumberGridObject.transform.FindChild("ScoreNumberGrid").gameObject, (GameObject)Resources.Load("Common/Prefabs/ScoreNumberBase"));
						ScoreNumberBaseObject.name = ScoreNumberBaseObject.name.Replace("(Clone)", (j +1).ToString());

						ScoreNumberBaseObject.transform.localPosition += new Vector3(20 * j, 0,0);
					}
				}
				else if (questInfomation.QuestType == StageData.QuestType.SubQuestMix)
				{
					GameObject PieceObject = NGUITools.AddChild(questGaugeNodes[questInfomation.Index - 1].FindChild("Index").gameObject, (GameObject)Resources.Load("Common/Prefabs/Piece"));
					PieceObject.transform.localPosition -= new Vector3(5,0,0);
					PieceObject.transform.localScale = new Vector3(1.1f,1.1f,1);

					List<int> questType = new List<int>();
					List<int> pieceType = new List<int>();
					List<int> numberGoal = new List<int>();
					// Pads to exactly four entries with zeros. Parameters beyond the fourth are
					// ignored, and zero entries count as empty.
					for (int i = 0; i < 4; i++)
					{
						if (i < questInfomation.QuestParameterList.Count)
						{
							questType.Add(((int)questInfomation.QuestParameterList[i].SubQuestType));
							pieceType.Add(questInfomation.QuestParameterList[i].ID);
							numberGoal.Add(questInfomation.QuestParameterList[i].Number);
						}
						else
						{
							questType.Add(0);
							pieceType.Add(0);
							numberGoal.Add(0);
						}
					}

					int pieceNum = 0;

					Debug.Log ("check:" + "piece load now");

					for (int i = 0; i < 4; i++)
					{
						if (questType[i] != 0)
						{
							pieceNum++;
							switch (questType[i])
							{
							case 0:
								break;
							case 1:
								// The sprite number is the ID offset by 4 for sub-quest type 1, by
								// 0 for type 2 and by 10 for type 3, formatted to two digits; ID 3
								// under type 1 loads 02_piece_07.
								PieceObject.transform.FindChild("PieceAttribute" + (i + 1)).GetComponent<UI2DSprite>().sprite2D = (Sprite)Resources.Load("Common/Textures/SubQuests/02_piece_" + (4 +pieceType[i]).ToString("00") , typeof(Sprite));
								break;
							case 2:
								PieceObject.transform.FindChild("PieceAttribute" + (i + 1)).GetComponent<UI2DSprite>().sprite2D = (Sprite)Resources.Load("Common/Textures/SubQuests/02_piece_" + (pieceType[i]).ToString("00") , typeof(Sprite));
								break;
							case 3:
								PieceObject.transform.FindChild("PieceAttribute" + (i + 1)).GetComponent<UI2DSprite>().sprite2D = (Sprite)Resources.Load("Common/Textures/SubQuests/02_piece_" + (10 + pieceType[i]).ToString("00") , typeof(Sprite));
								break;
							}

							int debug = numberGoal[i];
							int debugCheck = debug.ToString().Length;
							int rate = 1;
							// rate ends as 10 to the power of (digit count - 1), the place value
							// of the leading digit.
							for (int check = 1; check < debugCheck; check++)
							{
								rate *= 10;
							}

							for (int m = 0; m < debugCheck; m++)
							{
								GameObject ScoreNumberGridObject = NGUITools.AddChild(PieceObject.transform.FindChild("PieceAttribute" + (i + 1) +"/ScoreNumberGrid").gameObject, (GameObject)Resources.Load("Common/Prefabs/ScoreNumberBase"));
								// The 1-based rename lets the next loop find each digit object by
								// its path.
								ScoreNumberGridObject.name = ScoreNumberGridObject.name.Replace("(Clone)", (m +1).ToString());

								ScoreNumberGridObject.transform.localPosition += new Vector3(20 * m, 0,0);
							}
							for (int m = 0; m < debugCheck; m++)
							{
								Debug.Log ("PieceAttribute" + (i + 1) +"/ScoreNumberGrid/ScoreNumberBase" + (m +1));
								// Reads digits from the left: goal 25 with rate 10 gives 2, then
								// rate 1 gives 5.
								PieceObject.transform.FindChild("PieceAttribute" + (i + 1) +"/ScoreNumberGrid/ScoreNumberBase" + (m +1)).GetComponent<UISprite>().spriteName = "00_no_score_" + ((numberGoal[i] / rate) % 10);
								rate /= 10;
							}
						}
					}

					if (pieceNum != 4)
					{
						// Removes PieceAttribute slots from 4 down to pieceNum + 1; with two
						// pieces, slots 4 and 3 are destroyed.
						for (int i = 4; i > pieceNum; i--)
						{
							Destroy(PieceObject.transform.FindChild("PieceAttribute" + i.ToString()).gameObject);
						}
					}

					// Lays out the remaining slots. One sits at (-10, 0); two are stacked at y +13
					// and -13; three become one on top and two below at x -40 and 20. Four keep
					// the prefab positions.
					switch(pieceNum)
					{
					case 1:
						PieceObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 0,0);
						break;
					case 2:
						PieceObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13,0);
						PieceObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-10, -13,0);
						break;
					case 3:
						PieceObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13,0);
						PieceObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-40, -13,0);
						PieceObject.transform.FindChild("PieceAttribute3").localPosition = new Vector3(20, -13,0);
						break;
					case 4:
						break;
					}

					questType.Clear();
					pieceType.Clear();
					numberGoal.Clear();
				}
			}


            //チュートリアルであればヒントを表示する
            if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE7)
            {
                if (this.transform.parent.parent.name != "StartDialog")
                {
                    GameObject questhint = (GameObject)Resources.Load("Pazzle/questhint");
                    // The hint is attached to the gauge object, 80 units to its right, and kept in
                    // hintlist so FrontQuesthint and DestroyQuesthint can reach it.
                    GameObject singletonOsomatsu = NGUITools.AddChild(questProgressGaugeObject, questhint);
                    singletonOsomatsu.transform.localPosition = new Vector3(80,0,0);
                    hintlist.Add(singletonOsomatsu);
                }
            }



            QuestProgressGaugeBase questProgressGauge = null; ;

            if (this.transform.parent.parent.name != "StartDialog")
            {
                questProgressGauge = questProgressGaugeObject.GetComponent<QuestProgressGaugeBase>();
                questProgressGauge.Initialise(questInfomation.QuestParameterList);
            }
			// Stays null in the StartDialog case.
			cacheQuestProgressGauges[questInfomation.Index - 1] = questProgressGauge;
		}
	}

    //レイヤー処理
    public void FrontQuesthint()
    {
        // Raises the hints and this object to layer 14; BackQuesthint moves only this object back
        // to 11.
        foreach (GameObject i in hintlist)
        {
            i.layer = 14;
        }
        this.gameObject.layer = 14;
    }

    public void BackQuesthint()
    {
        this.gameObject.layer = 11;
    }

    public void DestroyQuesthint()
    {
        // Nothing to do if Initialize never ran.
        if (hintlist == null)
            return;
        
        foreach (GameObject i in hintlist)
        {
            Destroy(i);
        }
        BackQuesthint();

        hintlist.Clear();
    }


    public void Receive(int getScore)
    {
        foreach (QuestProgressGaugeBase gauge in cacheQuestProgressGauges)
        {
            // Score totals go only to GoalScoreGauge entries; a null slot fails the type test and
            // is skipped.
            if (!(gauge is GoalScoreGauge)) continue;
            
            gauge.Set(getScore);
        }
    }

    public void Receive(PieceBase piece)
    {
        foreach (QuestProgressGaugeBase gauge in cacheQuestProgressGauges)
        {
            if (gauge is GoalScoreGauge) continue;

            // Each non-score gauge gets the piece's attribute tagged as TargetPieceDelete and
            // decides for itself whether it applies.
            gauge.Set(StageData.SubQuestType.TargetPieceDelete, (int)piece.Attribute);
        }
    }

    public void Receive(StageData.FieldType fieldType)
    {
        foreach (QuestProgressGaugeBase gauge in cacheQuestProgressGauges)
        {
            if (gauge is GoalScoreGauge) continue;

            gauge.Set(StageData.SubQuestType.DeleteHindranceField, (int)fieldType);
        }
    }

    public void Receive(StageData.DropPieceType dropPieceType)
    {
        foreach (QuestProgressGaugeBase gauge in cacheQuestProgressGauges)
        {
            if (gauge is GoalScoreGauge) continue;

            gauge.Set(StageData.SubQuestType.DropPiece, (int)dropPieceType);
        }
    }

    public void QuestClear(int index)
    {
        // index is the 0-based slot, that is, quest Index minus one.
        cacheQuestProgressGauges[index].SetQuestClear();
    }

    public bool[] GetQuestClearList()
    {
        bool[] isQuestClearList = new bool[cacheQuestProgressGauges.Length];
        for (int count = 0; count < isQuestClearList.Length; count++)
        {
            // The result follows slot order, so element 0 is the quest with Index 1.
            isQuestClearList[count] = cacheQuestProgressGauges[count].IsQuestClear;
        }
        
        return isQuestClearList;
    }

    //前回失敗したクエストのゲージを引き継ぐ
	public void QuestClearAgainSet(int index,int value)
	{
        // Writes to the first child of the slot's node, which must carry a UISlider.
        GameObject gauge = questGaugeNodes[index].transform.GetChild(0).gameObject;
        gauge.GetComponent<UISlider>().value = value;
	}
}
