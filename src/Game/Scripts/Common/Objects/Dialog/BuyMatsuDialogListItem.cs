/*
 * One row of the matsu purchase list. It shows a pack's matsu count and price and, after an
 * OK/cancel confirmation, passes the pack to its BuyMatsuDialog to buy. Setup must run before any
 * click, since both the labels and the click handler read the stored pack.
 */
using UnityEngine;
using Framework.Objects;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using Framework.Base;

namespace Game.Scripts.Common.Objects.Dialog
{
    public class BuyMatsuDialogListItem : MonoBehaviourBase
    {
        private BuyMatsuDialog _parent;
        private PayItemData _payItemData;

        public BuyMatsuDialogListItem()
        {
        }

        public void Setup(BuyMatsuDialog parent, PayItemData data)
        {
            this._parent = parent;
            this._payItemData = data;
            GameObject txt1;
            txt1 = this.transform.transform.Find("ListItemTxt1").gameObject;
            // The count is right-aligned to width four, so 50 shows as "  50個". The price below is
            // right-aligned to width two.
            txt1.GetComponent<UILabel>().text = string.Format("{0, 4}個", this._payItemData.itemSetId[0].itemCount);

            GameObject txt2;
            txt2 = this.transform.transform.Find("ListItemTxt2").gameObject;
            txt2.GetComponent<UILabel>().text = string.Format("￥{0,2}", this._payItemData.price);
        }

        public void OnClickEvent(GameObject obj)
        {
            int price = this._payItemData.price;
            int matsuCount = this._payItemData.itemSetId[0].itemCount;
            string title = string.Format("松{0}個を購入しますか？", matsuCount);
            // 購入確認용 Dialog 생성
            CommonDialog.Open(DialogType.SIZE_S_OC, title, delegate(DialogResult result) {
                if (result == DialogResult.OK)
                {
                    // 연타 방지를 위한 처리
                    Framework.Utils.TouchInterceptor.LockAbsolute();

                    // The absolute touch lock taken just before lasts until BuyMatsuDialog.Update
                    // sees the purchase end and unlocks it.
                    this._parent.ExecPurchase(this._payItemData);
                }
                else if (result == DialogResult.CANCEL)
                {
                }
            });
        }

        public PayItemData payItemData
        {
            get
            {
                return this._payItemData;
            }
        }
    }
}
