using System;
using UnityEngine;

/// <summary>
/// Dialog shown from the clear results when the player's rank has gone up: it shows the rank
/// before and after, and its buttons go back to the main scene or retry.
/// </summary>
public class RankUpDialog : DialogBase
{
	private Action onRetry;
	private GameObject _sceneLoadManager;

	public void PrepareDialog(int stageID, int score, Action onChangeMapCallback, Action onRetryCallback, PazzleManager manager, GameObject sceneLoadManager, params GameObject[] destroyObjects)
	{
		onRetry = onRetryCallback;
		_sceneLoadManager = sceneLoadManager;

		ShowDialog();

		GameObject.Find("RankUpDialog(Clone)/Camera/Root/Background/Rank").GetComponent<UILabel>().text =
			Singleton<PazzleResultManager>.Instance._userRankBefore + " → " + Singleton<PazzleResultManager>.Instance._userRankAfter;
	}

	public void ChangeMap()
	{
		Game.Scripts.Common.Global.AppSound.RemoveVoiceAll();
		if (_sceneLoadManager != null)
		{
			_sceneLoadManager.SetActive(true);
		}
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main", SceneLoadManager.AnimMode.Normal, false, true);
	}

	public void Retry()
	{
		if (onRetry != null)
		{
			onRetry();
		}
	}
}
