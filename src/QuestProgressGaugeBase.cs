/*
 * Serves as the base for quest progress gauges: a subclass sets up from the quest parameters in
 * Initialise and advances the shared slider through one of the Set overloads, raising IsQuestClear
 * when done. SetQuestClear fills the slider without touching that flag.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class QuestProgressGaugeBase : MonoBehaviour
{
    [SerializeField]
    protected UISlider gaugeSlider;

    /// <summary>
    /// クエストクリアフラグ
    /// </summary>
    [HideInInspector]
    public bool IsQuestClear;

    public abstract void Initialise(List<StageData.QuestParameter> questParamList);

    /// <summary>
    /// ゲージを更新する
    /// </summary>
    /// <param name="score">Score.</param>
    public virtual void Set(int score)
    {
    }

    /// <summary>
    /// ゲージを更新する
    /// </summary>
    public virtual void Set(StageData.SubQuestType subQuestType, int ID)
    {
    }

    /// <summary>
    /// ゲージを満タンにする
    /// </summary>
    public void SetQuestClear()
    {
        gaugeSlider.value = 1f;
    }
}
