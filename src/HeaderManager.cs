/*
 * Runs the header bar. It writes nickname, rank, count, life and recovery-time labels, and it
 * reacts to clicks on BtnMatsu and BtnLife by opening purchase, recovery or shop dialogs.
 * SetExpBar draws the exp gauge at once from repository data. AnimExpBar is a coroutine that fills
 * the gauge from the pre-result exp stored in PazzleResultManager to the post-result total, and it
 * starts a new pass for each level crossed. Both drive the same two scene objects found by name:
 * the UISlider on ExpGageBar_LtoR and the UIPanel clip on GageBarThumbClip.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using Framework.Base;
using Framework.Utils;
using Framework.Localize;
using Framework.Objects;

using Game.Scripts.Gacha;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using Game.Scripts.Shop;

using LitJson;

public class HeaderManager :MonoBehaviourBase {
    /// <summary>
    /// ニックネームのラベルオブジェクト
    /// </summary>
    [SerializeField]
    private UILabel _nicknameLabel;

    /// <summary>
	/// 松の声のラベルオブジェクト
	/// </summary>
    [SerializeField]
    private UILabel _rankLabel;

    /// <summary>
	/// 松のラベルオブジェクト
	/// </summary>
    [SerializeField]
    private UILabel _matsuLabel;

    /// <summary>
	/// ライフのラベルオブジェクト
	/// </summary>
    [SerializeField]
    private UILabel _lifeLabel;

    /// <summary>
	/// ライフ回復時間のラベルオブジェクト
	/// </summary>
    [SerializeField]
    private UILabel _recoverLifeLabel;

    [SerializeField]
    private GameObject _debugObjects;

    /// <summary>
	/// SKU情報
	/// </summary>
    private static Dictionary<string, int> skuData;
        
    /// <summary>
    /// 月額報酬用データ表示時のダイアログのアクション結果を格納する変数
	/// </summary>
    private static CommonDialog.DialogActionResult resultGetRewardFirstTime;

    /// <summary>
    /// 月額報酬用データ受け取り時のダイアログのアクション結果を格納する変数
    /// </summary>
    private static CommonDialog.DialogActionResult resultGetEnd;

    /// <summary>
    /// 初期化処理を行います。
    /// </summary>
    public override void Start() {
        base.Start();
    }

    /// <summary>
    /// クリック時の処理を行います。
    /// </summary>
    public void OnClickEvent(GameObject obj)
    {
        if (obj != null)
        {
            string value = obj.gameObject.name;

            // Dispatches on the clicked object's name. Names other than the two cases are ignored.
            switch (value)
            {
                case "BtnMatsu":

                    CommonDialog.Open(DialogType.SIZE_S_OC,
                                      "松を購入しますか？",
                                      (result) =>
                                      {
                                          DialogResult dResult = result;
                                          switch (dResult)
                                          {
                                              //購入する場合
                                              case DialogResult.OK:
                                                  BuyMatsuDialog.Open(null);
                                                  break;
                                              //キャンセル時
                                              case DialogResult.Cancel:
                                                  break;
                                          }
                                      }
                            );

                    break;
                // At full life the player is offered the shop's item exchange. Below full, the
                // recovery dialog opens directly.
                case "BtnLife":
                    //ライフが満タンの時
                    if (Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() == LifeRepositories.LIFE_COUNT_MAX)
                    {

                        CommonDialog.Open(DialogType.SIZE_S_OC,
                                          "ライフが満タンです。\nアイテム交換所へ移動しますか？",
                                          (result) =>
                                          {
                                              if (result == DialogResult.OK)
                                              {
                                                  // The flag is set even when the Shop scene is
                                                  // already loaded. In that case no reload happens,
                                                  // and only the flag changes.
                                                  Game.Scripts.Shop.Shop.ItemExchangeFlag = true;
                                                  if (Application.loadedLevelName != "Shop")
                                                  {
                                                      SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Shop", SceneLoadManager.AnimMode.Normal, false, true);
                                                  }
                                              }
                                          }
                        );
                    }
                    else
                    {
                        RecoverLifeDialog.Open(null);
                    }
                    break;

            }
        }
    }

    /// <summary>
    /// ニックネーム情報の文字列を設定するメソッドです。
    /// </summary>
    /// <param name="value">ニックネーム情報の文字列</param>
    public void SetNicknameLabelText(string value)
    {
        if(_nicknameLabel)
        {
            _nicknameLabel.text = value;
        }
    }

    /// <summary>
    /// 松の声情報の表示を変更するメソッドです。
    /// </summary>
    /// <param name="value">松の声情報</param>
    public void SetRankLabelText(int value)
    {
        if(_rankLabel)
        {
            _rankLabel.text = value.ToString();
        }
    }

    /// <summary>
    /// 松情報の表示を変更するメソッドです。
    /// 最大9999目安。
    /// </summary>
    /// <param name="value">松の情報</param>
    public void SetMatsuLabelText(int value)
    {
        if(_matsuLabel)
        {
			// Values above 9999 are shown as 9999, so 12000 displays "9999". Negative values pass
			// through unchanged.
			int presentValue = value > 9999 ? 9999 : value;
            _matsuLabel.text = presentValue.ToString();
        }
    }

    /// <summary>
    /// ライフ情報の表示を変更するメソッドです。
    /// </summary>
    /// <param name="value">ライフ情報</param>
    public void SetLifeLabelText(int value)
    {
        if(_lifeLabel)
        {
            _lifeLabel.text = value.ToString();
        }
    }
    
    /// <summary>
    /// ライフ情報の回復時間を表示を変更するメソッドです。
    /// 
    /// </summary>
    /// <param name="time"></param>
    public void SetRecoverTimeLabelText(int time)
    {
        if(_recoverLifeLabel)
        {
            // Zero or negative time shows "--:--" in place of a countdown.
            if(time <= 0)
            {
                _recoverLifeLabel.text = "--:--";
            }
            else
            {
                // Splits seconds into minutes and seconds with DateUtil.MINUTE_SECOND. With a
                // divisor of 60, 125 gives "02:05". D2 pads to two digits but does not truncate,
                // so 100 minutes or more prints three digits.
                int minute = time / DateUtil.MINUTE_SECOND;
                int second = time % DateUtil.MINUTE_SECOND;
                _recoverLifeLabel.text = string.Format ("{0:D2}:{1:D2}", minute, second);
            }
        }   
    }

    //経験値バーの表示
    public void SetExpBar(){
        //ユーザー情報取得
        PlayerInfo data = PlayerRepositories.Instance.GetMyPlayerInfo();
        //ランク情報取得
        Dictionary<string,float> levelInfo = LevelRepositories.Instance.GetPlayerExpInfo (data);

        // GameObject.Find searches the whole scene and finds only active objects, so both bars
        // must exist and be active, or the next line throws.
        GameObject gauge = GameObject.Find ("ExpGageBar_LtoR");
        gauge.GetComponent<UISlider> ().value = levelInfo["diffRatio"];
        UIPanel expBarClip = GameObject.Find ("GageBarThumbClip").GetComponent<UIPanel> ();
        // The clip width follows the slider ratio, so a diffRatio of 0.5 gives a width of 328 out
        // of 656.
        expBarClip.baseClipRegion = new Vector4(0, 0, (int)(656 * levelInfo["diffRatio"]), 24);
    }

    //経験値バーの演出
    public IEnumerator AnimExpBar(int level, bool RankupSuccession = false) {
        
        //ユーザー情報取得
        PlayerInfo data = PlayerRepositories.Instance.GetMyPlayerInfo();
        //ランク情報取得
        Dictionary<string,float> levelInfo = LevelRepositories.Instance.GetPlayerExpInfo (data);
        //レベルアップの情報リスト
        List<PlayerLevelData> leveldatalist = LevelRepositories.Instance.GetPlayerLevels();

        GameObject gauge = GameObject.Find ("ExpGageBar_LtoR");
        // The starting fill is progress within the current level: (start - exp[level-1]) /
        // (exp[level] - exp[level-1]), where start is before, or exp[level-1] on a chained pass.
        // Thresholds of 100 and 200 with 150 before give 0.5.
        // Requires 1 <= level < list count.
        float startExp = RankupSuccession ? (float)leveldatalist[level-1].exp : (float)PazzleResultManager.Instance._userExperienceBefore;
        float nowvalue = (startExp - (float)leveldatalist[level-1].exp) / (leveldatalist[level].exp - leveldatalist[level-1].exp);
        UIPanel expBarClip = GameObject.Find ("GageBarThumbClip").GetComponent<UIPanel> ();
        expBarClip.baseClipRegion = new Vector4(0, 0, 656 * nowvalue, 24);
        gauge.GetComponent<UISlider> ().value = nowvalue;

        // The fill waits limitTime and then animates over another limitTime, about one second per
        // level pass in all.
        float timer = 0.0f;
        float limitTime = 0.5f;

        //引数でやらないと色々ややこしくなるのであえてこうしとく
        float exppass = ( PazzleResultManager.Instance._userExperienceTotalAfter - startExp   )  / ((float)leveldatalist[level].exp - (float)leveldatalist[level-1].exp) ;

        // The sound plays only on the first pass and only when some exp was gained.
        if (exppass != 0.0f){
            if (!RankupSuccession)
                CommonSE.Instance.ChangeSE (2);
        }

        yield return new WaitForSeconds(limitTime);

        float beforevalue = 0f;
        // timer grows before it is used, so the last frame can slightly overshoot the target. The
        // values set after the loop then snap to the exact target.
        while(timer <= limitTime)
        {

            timer += Time.deltaTime;
            beforevalue = gauge.GetComponent<UISlider> ().value;
            gauge.GetComponent<UISlider> ().value = nowvalue + exppass * (timer / limitTime);
            expBarClip.baseClipRegion = new Vector4(0, 0, 656 * (nowvalue + exppass * (timer / limitTime)), 24);

            if (PazzleResultManager.Instance._userExperienceTotalAfter - PazzleResultManager.Instance._userExperienceBefore > 10)
                if (beforevalue != gauge.GetComponent<UISlider> ().value)
                {
                }

            yield return null;
        }

        // Crossing a level can leave nowvalue + exppass above 1. With thresholds 100 and 200,
        // before 150 and after 250, this pass ends at 0.5 + 1.0 = 1.5.
        gauge.GetComponent<UISlider> ().value = nowvalue + exppass;
        expBarClip.baseClipRegion = new Vector4(0, 0, 656 * (nowvalue + exppass), 24);

        //レベルアップ時終了後にもう一度と行く
        if (PazzleResultManager.Instance._userExperienceTotalAfter >= leveldatalist[level].exp) {
            // The chained pass starts from exp[level], so its starting fill is 0, matching the
            // reset slider. In the example it then fills by (250 - 200) / (exp[level+1] - 200).
            SetRankLabelText (level + 1);
            gauge.GetComponent<UISlider> ().value = 0;
            // The next pass runs as its own coroutine, so a caller yielding on this one resumes
            // after the first level pass rather than after the whole chain.
            StartCoroutine (AnimExpBar(level + 1, true));
            yield break;
        }
        yield return null;

    }
    /// <summary>
    /// Both paths are relative to this header. If either child is missing, Find returns null and
    /// the SetActive call throws.
    /// </summary>
    public void AddbuttonFalse(){
        // 松ボタンの押下時イベントの非有効化
        this.transform.Find("MatsuInfo/BtnMatsu").gameObject.SetActive(false);

        // ライフボタンの押下時イベントの非有効化
        this.transform.Find("LifeInfo/BtnLife").gameObject.SetActive(false);
    }


    /// <summary>
    /// Reactivates the same two buttons that AddbuttonFalse hides.
    /// </summary>
    public void AddbuttonTrue()
    {
                // 松ボタンの押下時イベントの有効化
        this.transform.Find("MatsuInfo/BtnMatsu").gameObject.SetActive(true);

                // ライフボタンの押下時イベントの有効化
        this.transform.Find("LifeInfo/BtnLife").gameObject.SetActive(true);
    }
}
