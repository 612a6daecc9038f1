/*
 * Singleton holding tunable puzzle-item effect values as public fields, plus a check for an active
 * score-up item in an item dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;

/// <summary>
/// パズル用道具クラス
/// 効果値、有効無効を管理
/// </summary>
public class PazzleItemManager : Singleton<PazzleItemManager>
{
	/// <summary>
	/// 制限時間
	/// </summary>
	public int _orgPlayTime = 60;
    /// <summary>
    /// Paired with _orgPlayTime; the shown code only stores these numbers.
    /// </summary>
    public int _extendPlayTime = 5;

    public int _orgFeverTime = 6;
    public int _extendFeverTime = 4;

	/// <summary>
	/// おしポイント(CP値)上昇
	/// </summary>
	public float _oshiPointUp = 2f;

	/// <summary>
	/// 経験値
	/// </summary>
	public float _experiencePointUp = 2f;

	/// <summary>
	/// The 3 and 5 suffixes match each field's value.
	/// </summary>
	public float _eventBonusUpRate3 = 3f;

	public float _eventBonusUpRate5 = 5f;

    /// <summary>
    /// フィーバーに必要な消去数
    /// </summary>
    public int _needsDeleteLineCountForFever = 10;

    /// <summary>
    /// 追加特殊ラインの数
    /// </summary>
    public int _addSpecialPieceCount = 2;

    /// <summary>
    /// ヒント表示までの時間
    /// </summary>
    public float _orgHintTime = 3f;

    /// <summary>
    /// イベントアイテム付与数
    /// </summary>
    public int _bonusEventPointByEventItem300 = 300;

    /// <summary>
    /// The suffix matches the value, as with the 300 field above.
    /// </summary>
    public int _bonusEventPointByEventItem500 = 500;
    
    /// <summary>
    /// Returns false when the key is missing, its value fails to parse, or it truncates to zero or
    /// less; a null dictionary throws on ContainsKey.
    /// </summary>
    public bool HasScoreUpItem(Dictionary<string, string> items)
    {
        if (items.ContainsKey(TestGlobalData.SCORE_POINT_UP))
        {
            try
            {
                // Parsed as float and truncated, so "1.5" gives level 1 (true) while "0.9" gives 0
                // (false); parse errors are caught below and fall through to false.
                int level = (int)float.Parse((items[TestGlobalData.SCORE_POINT_UP]));
                if (level > 0)
                {
                    return true;
                }
            }
            catch
            {

            }
        }
        

        return false;
    }
}
