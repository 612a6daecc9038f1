/*
 * Page for gachas paid with matsu. Its button clips show the MATSU frame when gachaType is 0 and
 * the TICKET frame otherwise. The banner URL is built from the entry's gachaBanner value.
 * SetupConsumeItemLabel lays out five centred count labels with an icon to their left, and it also
 * refreshes the ten-pull button and its step frame. It runs from the base Setup and from
 * GachaList.RedrawConsumeItemLabel, so the ten-pull button is configured twice during Setup. A
 * click compares the player's total matsu with the entry's cost: if the player has enough, a
 * confirm dialog starts a Single or Multiple pull; if not, a dialog offers the purchase dialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Framework.Net;
using Framework.Objects;
using Framework.Utils;

using Game.Scripts.Common;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using Game.Scripts.Common.Data;

using pumpkin.display;
using pumpkin.text;

namespace Game.Scripts.Gacha
{
    public class GachaListPageNormal : GachaListPage
    {
        /// <summary>
        /// Step-up progress for this entry from the repository, keyed by gachaListId; the code
        /// treats null as no progress yet.
        /// </summary>
        GachaStepInfo _stepInfo;

        public override void Setup(GachaManager manager, GachaList gachaList, UIScrollView pageScrollView, GachaListMst gachaListMst)
        {
            // The base call runs the overridden SetupBanner and SetupConsumeItemLabel before the
            // buttons below are set.
            base.Setup(manager, gachaList, pageScrollView, gachaListMst);

            // セットアップ
            if (_gacha1Btn != null)
            {
                MovieClip btnMain = _gacha1Btn.movieClip.getChildByName("BtnMain") as MovieClip;
                MovieClip btnMC = btnMain.getChildByName("BtnMC") as MovieClip;

                // gachaType 0 selects the matsu frame; any other value selects the ticket frame.
                if (_gachaListMst.gachaType == 0)
                {
                    btnMC.gotoAndStop(FR_NAME_MATSU);
                }
                else
                {
                    btnMC.gotoAndStop(FR_NAME_TICKET);
                }

                _gacha1Field = base.SetMCBtn(_gacha1Btn.movieClip);

                if (_gacha1Field != null)
                {
                    // The single-pull button shows consume1, the cost of one pull.
                    _gacha1Field.text = _gachaListMst.consume1.ToString();
                }
            }

            if (_gacha10Btn != null)
            {
                // GachaStep情報
                _stepInfo = Game.Scripts.Common.Data.GachaDataRepositories.Instance.GetGachaStepInfo(_gachaListMst.gachaListId);

                MovieClip btnMain = _gacha10Btn.movieClip.getChildByName("BtnMain") as MovieClip;
                MovieClip btnMC = btnMain.getChildByName("BtnMC") as MovieClip;

                if (_gachaListMst.gachaType == 0)
                {
                    btnMC.gotoAndStop(FR_NAME_MATSU);
                }
                else
                {
                    btnMC.gotoAndStop(FR_NAME_TICKET);
                }

                _gacha10Field = base.SetMCBtn(_gacha10Btn.movieClip);
                _gacha10Field.text = _gachaListMst.consume10.ToString();

                // The step indicator is a child of BtnMC, so it lives inside the frame just
                // chosen.
                MovieClip stepMc = btnMC.getChildByName("STEP") as MovieClip;

                // ステップアップガチャが存在する場合
                if (_gachaListMst.stepUpCount > 0)
                {
                    // ステップアップ情報が無い場合は1をセットする
                    if (_stepInfo == null)
                    {
                        stepMc.gotoAndStop(string.Format(GachaListPage.FR_NAME_STEPX, 1));
                    }
                    else
                    {
                        stepMc.gotoAndStop(string.Format(GachaListPage.FR_NAME_STEPX, _stepInfo.stepUpCount));
                    }
                }
                else
                {
                    stepMc.gotoAndStop(string.Format(GachaListPage.FR_NAME_STEPX, 0));
                }
            }
        }

        public override void SetupBanner()
        {
            // The banner file name comes from gachaBanner and is inserted into the URL format
            // before the base download runs.
            _bannerUrl = string.Format(Game.Scripts.Common.Global.URL.GACHA_BANNER_URL, _gachaListMst.gachaBanner);
            base.SetupBanner();
        }

        /// <summary>
        /// 消費アイテムのテキスト類を設定する
        /// </summary>
        public override void SetupConsumeItemLabel()
        {
            Transform trans;
            // Matsu
            int pivot = 0;
            List<UILabel> uiLabelList = new List<UILabel>();

            // Labels MatsuLabel1 to MatsuLabel5 are laid out left to right; only 2 (paid count)
            // and 4 (free count) get new text, and the others keep their own.
            for (int n = 1; n <= 5; n++)
            {
                trans = transform.Find("MatsuLabels/MatsuLabel" + n);
                UILabel uiLabel = trans.GetComponent<UILabel>();

                if (n == 2)
                {
                    // 有料松の数
                    uiLabel.text = PlayerRepositories.Instance.matsuCountForView.ToString();
                }
                else if (n == 4)
                {
                    // 無料松の数
                    uiLabel.text = PlayerRepositories.Instance.matsuFreeCountForView.ToString();
                }

                // Each label is placed at the running x, then the width of its resized text is
                // added. Widths 40, 30, 20, 30 and 10 give positions 0, 40, 70, 90 and 120, and a
                // total pivot of 130.
                trans.localPosition = new Vector3(pivot, 0, 0);
                uiLabel.MakePixelPerfect();
                pivot += uiLabel.width;
                uiLabelList.Add(uiLabel);
            }

            trans = transform.Find("MatsuLabels/MatsuIcon");
            UISprite uiSprite = trans.GetComponent<UISprite>();
            // The icon sits 2 units left of the centred row: with pivot 130 and icon width 24, x =
            // -65 - 24 - 2 = -91; pivot / 2 is integer division.
            uiSprite.transform.localPosition = new Vector3(-pivot / 2 - uiSprite.width - 2, 0, 0);

            for (int i = 0; i < uiLabelList.Count; i++)
            {
                Vector3 v = uiLabelList[i].transform.localPosition;
                // Each label shifts left by half the total so the row is centred on the parent:
                // with pivot 130, position 0 becomes -65 and the row ends at 65.
                uiLabelList[i].transform.localPosition = new Vector3(v.x - (pivot / 2), 0, 0);
            }

            // Repeats the ten-pull setup so that a redraw after a pull also updates the cost text
            // and the step frame from fresh step info.
            if (_gacha10Btn != null)
            {
                // GachaStep情報
                _stepInfo = Game.Scripts.Common.Data.GachaDataRepositories.Instance.GetGachaStepInfo(_gachaListMst.gachaListId);

                MovieClip btnMain = _gacha10Btn.movieClip.getChildByName("BtnMain") as MovieClip;
                MovieClip btnMC = btnMain.getChildByName("BtnMC") as MovieClip;

                if (_gachaListMst.gachaType == 0)
                {
                    btnMC.gotoAndStop(FR_NAME_MATSU);
                }
                else
                {
                    btnMC.gotoAndStop(FR_NAME_TICKET);
                }

                _gacha10Field = base.SetMCBtn(_gacha10Btn.movieClip);
                _gacha10Field.text = _gachaListMst.consume10.ToString();

                MovieClip stepMc = btnMC.getChildByName("STEP") as MovieClip;

                if (_gachaListMst.stepUpCount > 0)
                {
                    if (_stepInfo == null)
                    {
                        stepMc.gotoAndStop(string.Format(GachaListPage.FR_NAME_STEPX, 1));
                    }
                    else
                    {
                        stepMc.gotoAndStop(string.Format(GachaListPage.FR_NAME_STEPX, _stepInfo.stepUpCount));
                    }
                }
                else
                {
                    stepMc.gotoAndStop(string.Format(GachaListPage.FR_NAME_STEPX, 0));
                }
            }
        }

        /// <summary>
        /// クリックイベント処理
        /// </summary>
        /// <param name="obj"></param>
        public override void OnClickEvent(GameObject obj)
        {
            base.OnClickEvent(obj);

            switch (obj.name)
            {
                case "1ContinueBtn":
                    // The check uses the combined matsu count, and an exact match is enough;
                    // nothing starts until the player presses OK.
                    if (PlayerRepositories.Instance.matsuAllCount >= _gachaListMst.consume1)
                    {
                        CommonDialog.Open(DialogType.SIZE_S_OC, string.Format("松を{0}消費して\nガチャを1回ひきますか？", _gachaListMst.consume1), delegate(DialogResult result)
                        {
                            if (result == DialogResult.OK)
                            {
                                // voice再生
								AppSound.PlayVoiceForPlayGacha();
                                // The gacha voice plays first, then the manager starts a single
                                // pull for this list id.
                                _manager.StartGacha(GachaManager.GachaType.Single, _gachaListMst.gachaListId);
                            }
                        });
                    }
                    else
                    {
                        CommonDialog.Open(DialogType.SIZE_S_OC, "松が不足しています。\n購入しますか？", delegate(DialogResult result)
                        {
                            if (result == DialogResult.OK)
                            {
                                // Pressing OK on the shortage dialog opens the matsu purchase
                                // dialog.
                                _OpenBuyMatsuDialog();
                            }
                        });
                    }
                    break;
                // Same flow as the single pull, but with consume10 and a Multiple pull.
                case "10ContinueBtn":
                    if (PlayerRepositories.Instance.matsuAllCount >= _gachaListMst.consume10)
                    {
                        CommonDialog.Open(DialogType.SIZE_S_OC, string.Format("松を{0}消費して\nガチャを1回ひきますか？", _gachaListMst.consume10), delegate(DialogResult result)
                        {
                            if (result == DialogResult.OK)
                            {
                                // voice再生
								AppSound.PlayVoiceForPlayGacha();
                                _manager.StartGacha(GachaManager.GachaType.Multiple, _gachaListMst.gachaListId);
                            }
                        });
                    }
                    else
                    {
                        CommonDialog.Open(DialogType.SIZE_S_OC, "松が不足しています。\n購入しますか？", delegate(DialogResult result)
                        {
                            if (result == DialogResult.OK)
                            {
                                _OpenBuyMatsuDialog();
                            }
                        });
                    }
                    break;
                case "GachaDetialBtn":
                    // The list id is zero-padded to three digits, so id 7 opens
                    // "pzmt_gacha_007.html" under the details URL.
                    PluginManager.Instance.ShowWebView(Game.Scripts.Common.Global.URL.GACHA_DETAILS_URL + string.Format("pzmt_gacha_{0}.html", _gachaListMst.gachaListId.ToString("000")));
                    break;
            }
        }
    }
}
