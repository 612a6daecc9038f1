using UnityEngine;
using System.Collections.Generic;

public class GoalScoreGauge : QuestProgressGaugeBase
{
    [SerializeField]
    private UILabel goalScoreLabel;

    /// <summary>
    /// ゴールスコア
    /// </summary>
    private int goalScore;

    /// <summary>
    /// 加算スコア
    /// </summary>
    private int addScore;

    // 表示できる最大桁数
    private int maxDigit = 10;

    /// <summary>
    /// 初期化(スコアゴールのみ)
    /// </summary>
    /// <param name="questParamList">Quest parameter list.</param>
    public override void Initialise(List<StageData.QuestParameter> questParamList)
    {
        goalScore = questParamList[0].GoalScore;
    }

    /// <summary>
    /// ゲージを増減させる
    /// </summary>
    /// <param name="score">Score.</param>
    public override void Set(int score)
    {
        if (IsQuestClear)
        {
            return;
        }

        // 加算スコアにスコアをプラス
        addScore += score;

        // ゴール到達時
        if (addScore >= goalScore)
        {
            // ゲージMaxで停止
            addScore = goalScore;

            // クリア判定
            IsQuestClear = true;
        }

        // ゲージ計算
        gaugeSlider.value = (float) addScore / goalScore;

        int checkScore = int.Parse(this.transform.parent.gameObject.name.Replace("QuestGaugeNode", string.Empty));
    }

    /// <summary>
    /// 今回は使用しません
    /// </summary>
    /// <param name="subQuestType">Sub quest type.</param>
    /// <param name="ID">I.</param>
    public override void Set(StageData.SubQuestType subQuestType, int ID)
    {
    }
}
