/*
 * Lists matsu packs and runs a store purchase for the chosen one. Open first requests the shop
 * item list, and only on success creates the dialog and stores it in a static field that _OnClosed
 * clears. Awake turns the list item already in the prefab into the first entry and clones it for
 * each further pack. A list item calls ExecPurchase, which starts the store purchase and sets a
 * flag. Update then polls the purchase on each frame until it ends, shows a result dialog, and
 * lifts the touch lock the list item took.
 */
using UnityEngine;
using Framework;
using Framework.Objects;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using System.Collections.Generic;
using LitJson;
using Game.Scripts.Libs.Support;

namespace Game.Scripts.Common.Objects.Dialog
{
    public class BuyMatsuDialog : CommonDialog
    {
        /// <summary>
        /// Set only by Open and cleared in _OnClosed, so static MatsuCountTxt can reach the open
        /// dialog.
        /// </summary>
        static private BuyMatsuDialog _buyMatsuDialog = null;

        private GameObject _originalListItem;
        private List<BuyMatsuDialogListItem> _listItems;
        private bool executing_flg = false; 
        private int _beforeMatsu;
        private PayItemData executingItemData;
        private UIScrollView _scrollView;

        public BuyMatsuDialog()
        {
        }

        public override void Awake()
        {
            base.Awake ();
            _scrollView = GameObject.Find("BuyMatsuScrollView").GetComponent<UIScrollView>();

            List<PayItemData> payItemDatas = ShopDataRepositories.Instance.GetPayItemMasters ();

            _originalListItem = GameObject.Find("BuyMatsuScrollViewListItem");
            BuyMatsuDialogListItem comp = _originalListItem.GetComponent<BuyMatsuDialogListItem>();
            // The template object itself becomes the first entry, so the pay item list needs at
            // least one item. Clones start at index 1 and go under the same parent.
            comp.Setup(this, payItemDatas[0]);
            this._listItems = new List<BuyMatsuDialogListItem>() { comp};
            int cnt = payItemDatas.Count;
            for (int i = 1; i < cnt; i++) 
            {
                GameObject instance = ResourcseLoader.InstantiateByGameObject(this._originalListItem, this._originalListItem.transform.parent);
                comp = instance.GetComponent<BuyMatsuDialogListItem>();
                comp.Setup(this, payItemDatas[i]);
                this._listItems.Push(comp);
            }
            UIGrid grid = GameObject.Find("BuyMatsuScrollViewGrid").GetComponent<UIGrid>();
            // Repositioning after all clones exist lays them out in the grid.
            grid.Reposition();

            executing_flg = false;
            UpdateMyMatsuCountTxt();
        }

        public override void Update( )
        {
            base.Update ();
            // Dragging counts as activity and resets the leave-voice timer.
            if(this._scrollView != null &&　_scrollView.isDragging) 
            {
                AppDirector.Instance.ResetTimeForLeaveVoice();
            }
            if (this.executing_flg == true)
            {
                bool purchased = false;
                // Success and the six listed failure or cancel statuses end the purchase. Any
                // other status returns, and polling resumes next frame.
                PurchaseSupport.Status status = PurchaseSupport.OnUpdate();
                if (status == PurchaseSupport.Status.Success)
                {
                    purchased = true;
                }
                else if (status == PurchaseSupport.Status.Cancel ||
                    status == PurchaseSupport.Status.AlreadyOwned ||
                    status == PurchaseSupport.Status.Failure ||
                    status == PurchaseSupport.Status.FailureRetry ||
                    status == PurchaseSupport.Status.RestoreNone ||
                    status == PurchaseSupport.Status.RestoreError)
                {
                }
                else
                {
                    return; // 購入処理中
                }

                if (purchased)
                {
                    int newMatsuAllcountv = PlayerRepositories.Instance.matsuAllCount;
                    HeaderFooterManager.Instance.SetMatsuLabelText(PlayerRepositories.Instance.matsuAllCountForView);
                    UpdateMyMatsuCountTxt();

                    // The caller's callback hears OK only on success.
                    if (_touchedCallback != null)
                    {
                        _touchedCallback (DialogResult.OK);
                    }
                    // The after count is the snapshot from ExecPurchase plus the pack's first item
                    // count: 10 before and a pack of 50 shows 10個⇒60個.
                    GameObject dialog = CommonDialog.Open(DialogType.SIZE_S_OK, "松の購入が完了しました。\n" + _beforeMatsu + "個⇒" + (_beforeMatsu + executingItemData.itemSetId[0].itemCount) + "個", 
                        delegate(DialogResult result) 
                    {
                    });
                    if (dialog.GetComponent<CommonDialog>() != null)
                    {
                        // Each result dialog releases the touch interceptor once it has opened.
                        dialog.GetComponent<CommonDialog>().onOpened = delegate()
                        {
                            Framework.Utils.TouchInterceptor.Release();
                        };
                    }
                }
                else if (status == PurchaseSupport.Status.FailureRetry)
                {
                    GameObject dialog = CommonDialog.Open(DialogType.SIZE_L_OK, "松の取得に失敗しました。\n\n15分後に、電波の良い所で\nアプリを再起動するか\nショップボタンを押してください。", 
                        delegate(DialogResult result) 
                    {
                    });
                    if (dialog.GetComponent<CommonDialog>() != null)
                    {
                        dialog.GetComponent<CommonDialog>().onOpened = delegate()
                        {
                            Framework.Utils.TouchInterceptor.Release();
                        };
                    }
                    // On a retryable failure the current time, as a Unix time in string form, is
                    // stored in ReceiptSendTime.
                    long time = Framework.Utils.DateUtil.DateTimeToUnixTime(AppDirector.Instance.GetCurrentDateTime());
                    PlayerRepositories.Instance.ReceiptSendTime = time.ToString();
                }
                else
                {
                    GameObject dialog = CommonDialog.Open(DialogType.SIZE_L_OK, "購入に失敗しました。\n\nストアのご注文情報を\nご確認ください。", 
                        delegate(DialogResult result) {
                        });
                    if (dialog.GetComponent<CommonDialog>() != null)
                    {
                        dialog.GetComponent<CommonDialog>().onOpened = delegate()
                        {
                            Framework.Utils.TouchInterceptor.Release();
                        };
                    }
                }
                // Reached on every status that ends the purchase: clearing the flag stops polling,
                // the absolute lock from the list item is lifted, and the processing view is
                // hidden.
                executing_flg = false;
                Framework.Utils.TouchInterceptor.UnlockAbsolute();
                ProcessingView.Hide();
            }
        }

        public override void OnClickEvent(GameObject obj)
        {
            base.OnClickEvent(obj);

            if (obj != null)
            {
                string name = obj.gameObject.name;
                switch (name)
                {
                case "BtnKiyaku":
                    // Only the button named BtnKiyaku is handled here, and it opens the accounting
                    // page in a web view.
                    PluginManager.Instance.ShowWebView(URL.WEB_URL_ACCOUNTIING);
                    break;
                }
            }
        }

        public void ExecPurchase(PayItemData payItemData)
        {
            executingItemData = payItemData;
            // The store purchase uses the pack's iOS purchase id. The matsu count is saved here
            // for the completion message.
            PurchaseSupport.StartPurchase(payItemData.purchaseIdIos);
            executing_flg = true;
            _beforeMatsu = PlayerRepositories.Instance.matsuAllCount;
        }

        public void UpdateMyMatsuCountTxt()
        {
            GameObject obj = GameObject.Find("TxtMyMatsu");
            UILabel matsuCount = obj.GetComponent<UILabel>();
            matsuCount.text = string.Format("松所持数: {0}", PlayerRepositories.Instance.matsuAllCountForView);
        }

        /// 松数を更新する。
        /// 松商品獲得機能へのアクセスのためのメソッド
        public static void MatsuCountTxt()
        {
            // Does nothing while no dialog is open.
            if (_buyMatsuDialog == null)
            {
                return;
            }
            _buyMatsuDialog.UpdateMyMatsuCountTxt();
        }

        public static void Open(DialogActionResult callback = null)
        {
        Debug.LogError("OpenOpenOpenOpen");
            // If the list request fails, no dialog opens and the callback is never called.
            API.GetShopItemList((API.Result result, JsonData data) => {
                if (result == API.Result.Success)
                {
                    GameObject obj = (GameObject)Instantiate(Resources.Load("LoadAssets/BuyMatsuDialog"));
                    BuyMatsuDialog dialog = obj.GetComponent<BuyMatsuDialog>();
                    dialog.onTouched = callback;

                    _buyMatsuDialog = dialog;
                    dialog.ShowWithFadeUp(0.4f, 1.0f);
                }
            });

        }

        protected override void _OnOpened()
        {
            base._OnOpened ();
            // Touch input is unlocked once the dialog has opened.
            Framework.Utils.TouchInterceptor.Unlock();
            if (AppConfig.purchaseEnable == false)
            {
                // The warning is scheduled through Invoke with no delay, and its OK closes this
                // dialog.
                Invoke("ShowBuyWarning", 0);
            }
        }

        private void ShowBuyWarning()
        {
            var obj = CommonDialog.Open(DialogType.SIZE_L_OK, "サービス終了のため\n松を購入することはできません。\n詳しくはお知らせをご覧ください。", 
                delegate(DialogResult result) {
                    this.CloseWithFadeDown(null);
            });
        }

        protected override void _OnClosed()
        {
            base._OnClosed();
            // Clearing the static reference makes MatsuCountTxt do nothing again.
            _buyMatsuDialog = null;
            Debug.Log("_buyMatsuDialog " + _buyMatsuDialog);
        }
    }
}
