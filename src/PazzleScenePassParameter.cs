/*
 * Exposes stage information, the world clear flag and whether data was set, writable only by this
 * class.
 */
using UnityEngine;
using Game.Scripts.Common.Data;
using Game.Scripts;

public class PazzleScenePassParameter : SingletonMonoBehaviour<PazzleScenePassParameter>
{
    public StageData.StageInformation StageInfomation { get; private set; }

    public int BelongWorldClearFlag { get; private set; }

    public bool IsDataSet { get; private set; }
}
