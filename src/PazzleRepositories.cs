/*
 * Fetches a stage's JSON text from the debug provider, maps it with LitJson to a StageInformation
 * and passes it to the callback before returning.
 */
using LitJson;
using UnityEngine;
using System;

public class PazzleRepositories : Singleton<PazzleRepositories> {

	/// <summary>
	/// ステージのデータを返す
	/// </summary>
	public void GetStageData(int stageID, Action<StageData.StageInformation> callback) {
		string jsonStr = null;
		SingletonMonoBehaviour<PazzleDebug>.Instance.GetTestStageData(stageID, ref jsonStr);

		var stageData = JsonMapper.ToObject<StageData.StageInformation>(jsonStr);
		callback(stageData);
	}
}
