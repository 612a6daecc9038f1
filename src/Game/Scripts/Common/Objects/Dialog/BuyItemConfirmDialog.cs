/*
 * Confirms swapping matsu for one shop item and carries out the swap. Open creates the prefab and
 * calls Setup, which stores the item and fills the labels before the fade-in, so the item is set
 * before any click can reach _OnClickSelect. On confirm, if the player holds enough matsu, the
 * swap goes to the server. If not, this dialog closes and an OK/cancel prompt appears, and its OK
 * opens BuyMatsuDialog.
 */
using UnityEngine;
using Framework.Objects;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using Game.Scripts.Libs.Support;

namespace Game.Scripts.Common.Objects.Dialog
{
    public class BuyItemConfirmDialog : CommonDialog
    {
        private ShopItemData _shopItemData;

        public BuyItemConfirmDialog()
        {

        }

        protected override void _OnClickSelect()
        {
            // The count checked here is the one held on the device before the request, and the
            // header is only refreshed after the server reports success.
            int beforeMatsuCount = PlayerRepositories.Instance.matsuAllCount;
            // Equal counts pass: holding 30 with a cost of 30 still sends the exchange.
            if (beforeMatsuCount >= _shopItemData.consume)
            {
                API.ExchangeItemMatsu(delegate(API.Result result1, LitJson.JsonData data)
                {
                    // Any other result leaves this dialog open with no message.
                    if (result1 == API.Result.Success)
                    {
                        CloseWithFadeDown(delegate
                        {
                            CommonDialog.Open(DialogType.SIZE_S_OK, _shopItemData.name + "を交換しました。", null);
                        });

                        HeaderFooterManager.Instance.SetMatsuLabelText(PlayerRepositories.Instance.matsuAllCountForView);
                    }
                }, _shopItemData);
            }
            else
            {
                CloseWithFadeDown(delegate
                {
                    GameObject obj = CommonDialog.Open(DialogType.SIZE_S_OC, "松が不足しています。\n購入しますか？", delegate(DialogResult result) {
                        switch(result) {
                            // Only OK is handled, so cancel just closes the prompt.
                            case DialogResult.OK:
                                {
                                    BuyMatsuDialog.Open(null);
                                    break;
                                }
                        }
                    });
                });
            }
        }

        public void Setup(ShopItemData data)
        {
            this._shopItemData = data;

            // The title ends with "を" and the body supplies the rest of the question, so the two
            // labels read as one sentence.
            this._labelTitle.GetComponent<UILabel>().text = this._shopItemData.name + "を";
            this._labelBody.GetComponent<UILabel>().text = this._shopItemData.consume.ToString() + "と交換しますか？";
        }

        public static GameObject Open(ShopItemData data)
        {
            GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LoadAssets/ItemDialog/BuyItemConfirmDialog"));
            BuyItemConfirmDialog dialog = obj.GetComponent<BuyItemConfirmDialog>();
            dialog.Setup(data);
            dialog.ShowWithFadeUp(0.4f, 1.0f);
            return obj;
        }
    }

}
