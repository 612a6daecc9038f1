/*
 * A dialog offering two ways to restore life, each behind its own confirmation. Select asks first;
 * with a matsu count of zero it offers a purchase dialog, otherwise it calls the matsu recovery
 * API and, on an OK result, shows a success message and refreshes the header's matsu label. Cancel
 * shows the player's count of item id 3, capped at 999 for display, and on OK requests recovery by
 * item. Init hides the cancel button when that item count is zero. Open builds the dialog from a
 * Resources prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Framework.Objects;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;

namespace Game.Scripts.Common.Objects.Dialog
{
    public class RecoverLifeDialog : CommonDialog
    {
        protected override void _Init()
        {
            base._Init();
            // Id 3 is also read in _OnClickCancel; hiding the cancel button at zero count keeps
            // the item route unreachable without items.
            var itemInfo = ItemDataRepositories.Instance.GetItemInfoAtId(3);
            if (itemInfo.count == 0)
            {
                this._cancelButton.SetActive(false);
            }
        }

        protected override void _OnClickSelect()
        {
            // The confirmation opens before base._OnClickSelect runs; the nested callbacks fire
            // later, only when the player answers.
            CommonDialog.Open(DialogType.SIZE_S_OC, "松1でライフを全回復しますか？", delegate (DialogResult result)
            {
                if (result == DialogResult.OK)
                {
                    if (PlayerRepositories.Instance.matsuAllCount == 0)
                    {
                        CommonDialog.Open(DialogType.SIZE_S_OC, "松が不足しています。\n購入しますか？", delegate (DialogResult result1){
                            if(result1 == DialogResult.OK)
                            {
                                // The purchase dialog gets a null callback, so nothing here
                                // resumes the recovery after a purchase.
                                BuyMatsuDialog.Open(null);
                            }
                        });
                    }
                    else
                    {
                        API.RecoverLifeByMatsu(delegate (API.Result result1, JsonData data)
                        {
                            // Only an OK result shows the message and refreshes the label; any
                            // other result shows nothing.
                            if (result1 == API.Result.OK)
                            {
                                CommonDialog.Open(DialogType.SIZE_S_OK, "松1でライフが全回復しました。", null);
                                HeaderFooterManager.Instance.SetMatsuLabelText(PlayerRepositories.Instance.matsuAllCountForView);
                            }
                        });
                    }
                }
            });
            base._OnClickSelect();
        }

        protected override void _OnClickCancel()
        {
            var itemInfo = ItemDataRepositories.Instance.GetItemInfoAtId(3);
            // Display cap only: 1500 items shows 999, and the stored count is unchanged.
            var count = itemInfo.count > 999 ? 999 : itemInfo.count;
            CommonDialog.Open(DialogType.SIZE_S_OC, "ライフアイテムでライフを1つ\n回復しますか？(所持数：" + count + ")", delegate (DialogResult result)
            {
                if (result == DialogResult.OK)
                {
                    // RecoverLifeByItem takes no callback here, so the success message opens right
                    // after the request call.
                    API.RecoverLifeByItem();
                    CommonDialog.Open(DialogType.SIZE_S_OK, "ライフが1つ回復しました。", null);
                }
            });
            base._OnClickCancel();
        }

        public static GameObject Open(CommonDialog.DialogActionResult callback)
        {
            // The prefab's CommonDialog component receives the body text and callback, then fades
            // up with the arguments 0.4 and 1.
            GameObject gameObject = (GameObject)Instantiate(Resources.Load("LoadAssets/RecoverLifeDialog"));
            CommonDialog component = gameObject.GetComponent<CommonDialog>();
            component.SetBodyText("ライフを回復しますか？");
            component.onTouched = callback;
            component.ShowWithFadeUp(0.4f, 1f);
            return gameObject;
        }
    }
}
