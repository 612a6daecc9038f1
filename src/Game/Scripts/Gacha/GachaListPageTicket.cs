/*
 * Page for ticket-paid gachas. It downloads its banner from the ticket banner URL format, and it
 * centres three labels whose middle one shows the player's ticket count. It handles only the
 * single-pull button and the details button. Before it checks tickets, it checks whether every
 * target character is already owned.
 */
using UnityEngine;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using pumpkin.display;
using pumpkin.text;
using Framework.Objects;

namespace Game.Scripts.Gacha
{
    public class GachaListPageTicket : GachaListPage
    {
        public override void Setup(GachaManager manager, GachaList gachaList, UIScrollView pageScrollView, GachaListMst gachaListMst)
        {
            base.Setup(manager, gachaList, pageScrollView, gachaListMst);
        }

        public override void SetupBanner()
        {
            // Uses the ticket banner URL format instead of the base default.
            _bannerUrl = string.Format(Game.Scripts.Common.Global.URL.GACHA_TICKET_BANNER_URL, _gachaListMst.gachaBanner);
            base.SetupBanner();
        }

        public override void SetupConsumeItemLabel()
        {
            int pivot = 0;

            System.Collections.Generic.List<UILabel> uiLabelList = new System.Collections.Generic.List<UILabel>();
            // ItemLabel1 to ItemLabel3 are placed the same way as the matsu labels, with no icon:
            // widths 20, 30 and 20 give pivot 70 and final positions -35, -15 and 15.
            for (int n = 1; n <= 3; n++)
            {
                Transform trans = transform.Find("TicketLabels/ItemLabel" + n);
                UILabel uiLabel = trans.GetComponent<UILabel>();

                if (n == 2)
                {
                    // アイテム交換券数
                    uiLabel.text = PlayerRepositories.Instance.itemTicketCountForView.ToString();
                }

                trans.localPosition = new Vector3(pivot, 0, 0);
                uiLabel.MakePixelPerfect();
                pivot += uiLabel.width;
                uiLabelList.Add(uiLabel);
            }

            for (int i = 0; i < uiLabelList.Count; i++)
            {
                Vector3 v = uiLabelList[i].transform.localPosition;
                uiLabelList[i].transform.localPosition = new Vector3(v.x - (pivot / 2), 0, 0);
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
                    // Completion is checked first, so a player who owns all target characters gets
                    // this message even with enough tickets.
                    if (SingletonMonoBehaviour<OsomatsuRepositories>.Instance.IsCompleteTicketChara())
                    {
                        CommonDialog.Open(DialogType.SIZE_S_OK, "対象キャラをすべてＧＥＴしました。", null);
                    }
                    else if (PlayerRepositories.Instance.itemTicketCount >= _gachaListMst.consume1)
                    {
                        CommonDialog.Open(DialogType.SIZE_S_OC, string.Format("アイテム交換券を{0}消費して\nガチャを1回ひきますか？", _gachaListMst.consume1), delegate(DialogResult result)
                        {
                            if (result == DialogResult.OK)
                            {
                                // voice再生
								AppSound.PlayVoiceForPlayGacha();
                                // Starts a Ticket pull only after the player presses OK.
                                _manager.StartGacha(GachaManager.GachaType.Ticket, _gachaListMst.gachaListId);
                            }
                        });
                    }
                    else
                    {
                        // A shortage shows an OK-only notice with no purchase route, unlike the
                        // matsu page.
                        CommonDialog.Open(DialogType.SIZE_S_OK, "アイテム交換券が不足しています。", null);
                    }
                    break;
                case "GachaDetialBtn":
                    // Opens the same zero-padded details page as the matsu page, for example id 7
                    // gives "pzmt_gacha_007.html".
                    PluginManager.Instance.ShowWebView(Game.Scripts.Common.Global.URL.GACHA_DETAILS_URL + string.Format("pzmt_gacha_{0}.html", _gachaListMst.gachaListId.ToString("000")));
                    break;
            }

        }
    }
}
