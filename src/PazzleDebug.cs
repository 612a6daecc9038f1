using UnityEngine;

/// <summary>
/// Test stage data of the puzzle: PazzleRepositories reads the stage JSON (a
/// StageData.StageInformation) from here.
/// </summary>
public class PazzleDebug : SingletonMonoBehaviour<PazzleDebug>
{
	/// <summary>
	/// Stage 1: a 7 by 7 board of normal fields, a time-limit stage of 60 seconds with one
	/// goal-score quest, no drop pieces and no warp zones. FieldList is listed top row first.
	/// </summary>
	private const string Stage1 = @"{
	""StageID"": 1,
	""StageBackgroundSpriteIDList"": [""001""],
	""StageType"": 2,
	""StageParameter"": 60,
	""EnemyID"": 0,
	""QuestList"": [
		{ ""Index"": 1, ""QuestType"": 1, ""QuestParameterList"": [ { ""GoalScore"": 1000, ""SubQuestType"": 0, ""ID"": 0, ""Number"": 0 } ] }
	],
	""FieldList"": [
		[2], [2], [2], [2], [2], [2], [2],
		[2], [2], [2], [2], [2], [2], [2],
		[2], [2], [2], [2], [2], [2], [2],
		[2], [2], [2], [2], [2], [2], [2],
		[2], [2], [2], [2], [2], [2], [2],
		[2], [2], [2], [2], [2], [2], [2],
		[2], [2], [2], [2], [2], [2], [2]
	],
	""DropPieceParameter"": null,
	""WarpZoneSetList"": []
}";

	/// <summary>
	/// Sets json to the stage's data; a stage with no test data leaves json as it is.
	/// </summary>
	public void GetTestStageData(int stageID, ref string json)
	{
		if (stageID == 1)
		{
			json = Stage1;
		}
	}
}
