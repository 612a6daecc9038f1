/*
 * Gauge for stages with up to four sub-quests, each a countdown of matching deletions by type and
 * ID. Initialise builds four slots, finding each slot's PieceAttribute display under the parent's
 * Index/Piece(Clone); slots beyond the parameter list get Max 0 and are skipped. Each matching Set
 * call decrements that slot, moves the slider by deletions so far over the sum of all targets,
 * marks the quest clear when they match, and redraws the counter as digit sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubQuestMixGauge : QuestProgressGaugeBase {
	
	[SerializeField] 
	private List<Transform> subQuestCounterNodes;
	// ピース(数)、フィールド削除(数)、指定ピース消去(種類と数)
	[SerializeField]
	private List<GameObject> subQuestCounterPrefabs;

	private float totalDeleteNum;
	private float totalDeleteNumCount;

	GameObject[] subObj;
	
	/// <summary>
	/// サブクエスト情報内部クラス
	/// </summary>
	[System.Serializable]
	private class SubQuestInfomation
	{
		// クエストタイプ
		public StageData.SubQuestType SubQuestType;
		// クエストの種類(指定ピースのみ)
		public int ID;
		// クエストの最大値
		public int Max;
		// サブクエストラベル
		public UILabel CounterLabel;
		// カウンター
		public int Counter;
	}
	
	/// <summary>
	/// サブクエスト情報
	/// </summary>
	private List<SubQuestInfomation> subQuestInfoList = new List<SubQuestInfomation>();
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="questParamList">Quest parameter list.</param>
	public override void Initialise(List<StageData.QuestParameter> questParamList)
	{
		subObj = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			subObj[i] = transform.parent.FindChild("Index/Piece(Clone)/PieceAttribute" + (i + 1).ToString()).gameObject;

			SubQuestInfomation subQuestInfo = new SubQuestInfomation();
			if (i >= questParamList.Count)
			{
				subQuestInfo.SubQuestType = 0;
				subQuestInfo.ID = 0;
				subQuestInfo.Max = 0;
			}
			else
			{
				StageData.QuestParameter param = questParamList[i];
				subQuestInfo.SubQuestType = param.SubQuestType;
				subQuestInfo.ID = param.ID;
				// Counters count down from their target, and totalDeleteNum sums all targets; for
				// example, targets 5 and 10 give 15.
				subQuestInfo.Max = subQuestInfo.Counter = param.Number;
				totalDeleteNum += param.Number;

				switch (param.SubQuestType)
				{
					case StageData.SubQuestType.DeleteHindranceField:
						break;
					
					case StageData.SubQuestType.TargetPieceDelete:
						break;
					
					case StageData.SubQuestType.DropPiece:
						break;
				}
			}
			subQuestInfoList.Add(subQuestInfo);
		}
	}
	
	/// <summary>
	/// ゲージを増減させる
	/// </summary>
	/// <param name="score">Score.</param>
	public override void Set(int score)
	{
	}
	
	/// <summary>
	/// ゲージを増減させる
	/// </summary>
	/// <param name="subQuestType">Sub quest type.</param>
	/// <param name="ID">I.</param>
	public override void Set(StageData.SubQuestType subQuestType, int ID)
	{
		
		if (IsQuestClear)
		{
			return;
		}
		
		for (int i = 0; i < subQuestInfoList.Count; i++)
		
		{
			if (subQuestInfoList[i].Max == 0)
			{
				continue;
			}

			SubQuestInfomation subQuestInfo = subQuestInfoList[i];
			
			// 種類
			if (subQuestInfo.SubQuestType != subQuestType)
			{
				continue;
			}
			
			// IDチェック
			if (subQuestInfo.ID != ID)
			{
				continue;
			}
			
			// カウンター減算
			if (subQuestInfo.Counter > 0)
			{
				subQuestInfo.Counter--;
				totalDeleteNumCount++;
			}
			
			// ゲージ
			gaugeSlider.value = totalDeleteNumCount / totalDeleteNum;

			// Exact float equality holds because both values are whole counts.
			if (totalDeleteNum == totalDeleteNumCount)
			{			
				// 終了判定
				IsQuestClear = true;
			}


			// digitMaxNumber becomes 10^(digits-1); for example, a counter of 12 has two digits
			// and gives 10.
			int digitNumber = subQuestInfo.Counter;
			int digitMax = subQuestInfo.Counter.ToString().Length;
			int digitMaxNumber = 1;
			
			for (int j = 1; j < digitMax; j++) 
			{
				digitMaxNumber *= 10;
			}

			// When a decrement drops a digit, the sprite for the now-unused top place is
			// destroyed. For example, going from 10 to 9 removes ScoreNumberBase2.
			if((subQuestInfo.Counter + 1).ToString().Length > digitMax && totalDeleteNumCount >= 1)
			{
				Destroy(subObj[i].transform.FindChild("ScoreNumberGrid/ScoreNumberBase" + (digitMax + 1).ToString()).gameObject);
			}
			
			// Digits are written most significant first. For example, 12 sets ScoreNumberBase1 to
			// 00_no_score_1, leaves 2, then sets ScoreNumberBase2 to 00_no_score_2.
			for(int j=0;j<digitMax;j++)
			{
				subObj[i].transform.FindChild("ScoreNumberGrid/ScoreNumberBase"+(j+1).ToString()).GetComponent<UISprite>().spriteName = "00_no_score_"+(digitNumber/digitMaxNumber).ToString();
				digitNumber -= digitNumber/digitMaxNumber*digitMaxNumber;
				digitMaxNumber/=10;
			}
		
		}

		int checkScore = int.Parse(this.transform.parent.gameObject.name.Replace("QuestGaugeNode", string.Empty));
	}
}
