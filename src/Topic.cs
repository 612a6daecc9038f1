using System;
using UnityEngine;

/// <summary>
/// Stage topic dialog shown before play (prefab Pazzle/Prefabs/TopicDialog). A click on it closes
/// it and calls back the puzzle manager.
/// </summary>
public class Topic : MonoBehaviour
{
	private Action onClosed;

	public void PrepareDialog(StageData.StageInformation stageInfo, Action onClosed)
	{
		this.onClosed = onClosed;
	}

	void OnClick()
	{
		Destroy(gameObject);
		if (onClosed != null)
		{
			onClosed();
		}
	}
}
