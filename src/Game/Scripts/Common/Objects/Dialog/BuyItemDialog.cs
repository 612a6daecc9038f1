/*
 * Shows a sideways-scrolling picker of items that can be bought with matsu, plus a buy button that
 * opens BuyItemConfirmDialog for the centered item. PrepareDialog fetches the items, drops any
 * whose item name is "LIFE", and adds one grid child per remaining item. itemIndex tracks the
 * centered item and changes on drag end, NextItem and PrevItem. Each change recenters the grid and
 * swaps the matsu button graphic through ChangeBtn. Update drives the phases: slide-in tweens, a
 * wait for item animations, drag checks on each frame while showing, a wait for animations on
 * close, then destruction of the object.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Libs.Support;
using Framework.Objects;
using LitJson;

namespace Game.Scripts.Common.Objects.Dialog
{
	public class BuyItemDialog : DialogBase {
		
        [Header("Labels")]

        [SerializeField]
		private GameObject ItemContentPrefab; //アイテムのプレファブ

        [SerializeField]
        private UIGrid selectGrid;

        [SerializeField]
        private UIScrollView selectScrollView;

        [SerializeField]
        private GameObject itembuybutton;

        [SerializeField]
        MovieClipBehaviour _matsuBtn;

        /// <summary>
        /// Every item returned by the repository, including the ones filtered out later.
        /// </summary>
        public List<ShopItemData> _shopItemData;
        /// <summary>
        /// Filtered list kept parallel to ItemDatas: entry i in one is the same item as entry i in
        /// the other, which TouchBuy relies on when it indexes shopData with itemIndex.
        /// </summary>
        public List<ShopItemData> shopData;

        private UICenterOnChild center;

        /// <summary>
        /// Item objects in grid order, each named from the prefab name plus a running number so
        /// EndDrag can match them by name.
        /// </summary>
        private List<GameObject> ItemDatas;


		private int       itemIndex             = 0;
		private bool      isWaitUseButtonEndAnimation = false;
		private bool      isUpdate;

        public static void Open(int index=0)
		{
			GameObject obj       = Instantiate(Resources.Load("LoadAssets/ItemDialog/BuyItemDialog")) as GameObject;
			BuyItemDialog dialog = obj.GetComponent<BuyItemDialog>();
            // The index passed on is one lower than the argument, so an argument of 1 starts on
            // the first item.
            dialog.ItemWindow(index-1);
        }

        public void ItemWindow(int openIndex)
		{

            itemIndex                   = openIndex;
			isWaitUseButtonEndAnimation = false;

			//初期化
			this.PrepareDialog();

            //openIndexの位置を開始位置とする
            //スクロールの位置を調整
            selectScrollView.transform.localPosition = new Vector3(-600 * openIndex, -31, 0);
            // With the line above, the panel shifts 600 units per index and its clip offset moves
            // the same amount the opposite way. openIndex 2 gives x -1200 and clip offset 1200, so
            // the clipped view stays over the chosen item.
            selectScrollView.GetComponent<UIPanel>().clipOffset = new Vector2(600 * openIndex, 0);

            ShowDialog();
            ChangeBtn();
            // Makes UpdateValue run on the first Showing frame.
            isUpdate = true;

		}

        public void CloseButton()
        {
            // CloseAnim starts the outgoing tweens before CloseDialog begins the close phase.
            CloseAnim();
            CloseDialog();
        }
		
		// ダイアログが呼ばれた時
		public void PrepareDialog()
		{
            // Items are fetched again on each prepare, and ItemDatas gets a fresh list before
            // SetPictureValue fills it.
            _shopItemData = ShopDataRepositories.Instance.GetChangeMatsuItemMasters();
            ItemDatas = new List<GameObject>();
            SetPictureValue();
		}

        //もし、使うアイテムが変わったら変更する
        public void EndDrag()
        {
            // Runs on every frame of the Showing phase. While the view is being dragged it only
            // resets the leave-voice timer.
            if (!selectScrollView.isDragging)
            {
                for (int i = 0; i < ItemDatas.Count; ++i)
                {
                    // The centered object is found by name. Names are unique because each carries
                    // its own number from SetPictureValue.
                    if (center.centeredObject.gameObject.name == ItemDatas[i].gameObject.name)
                    {
                        itemIndex = i;
                        isUpdate = true;
                        this.ChangeBtn();
                    }
                }
            }
            else
            {
                AppDirector.Instance.ResetTimeForLeaveVoice();
            }
        }

        public void NextItem()
        {
            // Wraps around: with three items, index 2 moves to 0, and PrevItem moves 0 to 2.
            if (itemIndex < ItemDatas.Count - 1) {
				++itemIndex;
            } else { 
				itemIndex = 0;
            }
            this.NextAnim();
        }
        public void PrevItem()
        {
            if (itemIndex > 0) {
				--itemIndex;
            } else {
                itemIndex = ItemDatas.Count - 1;
            }
            this.PrevAnim();
        }

        public void NextAnim()
        {
            // NextAnim and PrevAnim are the same. The direction comes only from how itemIndex was
            // changed before the call.
            center.CenterOn(ItemDatas[itemIndex].transform);
            this.ChangeBtn();
            isUpdate = true;
        }

        public void PrevAnim()
        {
            center.CenterOn(ItemDatas[itemIndex].transform);
            this.ChangeBtn();
            isUpdate = true;
        }
		
		public void UseItem()
		{
			isWaitUseButtonEndAnimation = true;
			this.CloseDialog();
		}

        public void TouchItem(GameObject obj)
        {
        }

        public void TouchBuy()
        {
            BuyItemConfirmDialog.Open(shopData[itemIndex]);
        }



        #region Ease


        private void SetPictureValue()
        {
            shopData = new List<ShopItemData>();
            int number = 0;
            foreach (ShopItemData data in _shopItemData)
            {
                // Items named "LIFE" get no object and use no number, so the numbering stays
                // continuous.
                if (data.itemData.itemName != "LIFE")
                {
                    shopData.Add(data);
                    GameObject obj = NGUITools.AddChild(selectGrid.gameObject, ItemContentPrefab);
                    obj.layer = selectGrid.gameObject.layer;
                    obj.name = ItemContentPrefab.name + number.ToString();
                    obj.GetComponent<StockItem>().Setup(data);
                    ItemDatas.Add(obj);
                    number++;
                }
            }
            // The center component is read from the grid only after all children are added.
            // Enabling the grid lets it lay out the new children.
            center = selectGrid.GetComponent<UICenterOnChild>();
            selectGrid.enabled = true;

        }

        private void UpdateValue()
        {
            // Looks up the buy button by scene object name each time. buybuttonAnim looks up the
            // same name.
            itembuybutton = GameObject.Find("BuyButton");

        }

        private void ShowAnim()
        {
            // An argument of 0 plays the slide-in tweens and any other value the slide-out.
            this.buybuttonAnim(0);
            this.closebuttonAnim(0);
            this.SelectbuttonsAnim(0);

            // Each item plays its "Falling" animation, and CheckShowAnim holds the phase until
            // none is still running.
            for (int i = 0; i < ItemDatas.Count; ++i) {
                ItemDatas[i].GetComponent<StockItem>().StartAnim("Falling");
            }
        }

        private bool CheckShowAnim()
        {
            for (int i = 0; i < ItemDatas.Count; ++i) {
                if (ItemDatas[i].GetComponent<StockItem>().isRunningAction)  return true;
            }
            return false;
        }

        private void buybuttonAnim(int AnimNumber)
        {

            TweenPosition tweenpos = GameObject.Find("BuyButton").GetComponent<TweenPosition>();
            // Disabling, resetting and enabling again restarts the tween even mid-run. Mode 0
            // moves the button up from y -600 to -295, and any other mode moves it from -295 down
            // to -900.
            tweenpos.enabled = false;
            if (AnimNumber == 0)
            {
                tweenpos.from = new Vector3(0, -600, 0);
                tweenpos.to = new Vector3(0, -295, 0);
                tweenpos.ResetToBeginning();
                tweenpos.enabled = true;
            }
            else {
                tweenpos.from = new Vector3(0, -295, 0);
                tweenpos.to = new Vector3(0, -900, 0);
                tweenpos.ResetToBeginning();
                tweenpos.enabled = true;
            }
        }

        private void closebuttonAnim(int AnimNumber)
        {

            TweenPosition tweenpos = GameObject.Find("CloseButtonItem").GetComponent<TweenPosition>();
            tweenpos.enabled = false;

            if (AnimNumber == 0)
            {
                // Mode 0 drops the close button from y 400 to 103, and any other mode sends it
                // from 103 up to 900, always at x 194.
                tweenpos.from = new Vector3(194, 400, 0);
                tweenpos.to = new Vector3(194, 103, 0);
                tweenpos.ResetToBeginning();
                tweenpos.enabled = true;
            }
            else {
                tweenpos.from = new Vector3(194, 103, 0);
                tweenpos.to = new Vector3(194, 900, 0);
                tweenpos.ResetToBeginning();
                tweenpos.enabled = true;
            }
        }

        private void SelectbuttonsAnim(int AnimNumber)
        {
            TweenScale tweenpos = GameObject.Find("SelectButtons").GetComponent<TweenScale>();
            if (AnimNumber == 0)
            {
                // Mode 0 shrinks the x scale from 2.31 to 1, and any other mode widens it back to
                // 2.31.
                tweenpos.from = new Vector3(2.31f, 1, 1);
                tweenpos.to = new Vector3(1, 1, 1);
                tweenpos.ResetToBeginning();
                tweenpos.enabled = true;
            }
            else {
                tweenpos.from = new Vector3(1, 1, 1);
                tweenpos.to = new Vector3(2.31f, 1, 1);
                tweenpos.ResetToBeginning();
                tweenpos.enabled = true;
            }
        }


        public void CloseAnim()
        {
            this.buybuttonAnim(1);
            this.SelectbuttonsAnim(1);
            this.closebuttonAnim(1);
            for (int i = 0; i < ItemDatas.Count; ++i) {
                ItemDatas[i].GetComponent<StockItem>().EndAnim();
            }
        }
        #endregion


        protected override void Update()
		{
			base.Update();
			// Phases run ShowBefore, then ShowAnim, then Showing. ShowAfter waits in
			// WaitEndAnimation, which sets Exit. Exit destroys the object and returns to None so
			// it runs only once.
			switch(Phase){
			case DialogPhase.None:
				break;
				
			case DialogPhase.ShowBefore:
                isWaitUseButtonEndAnimation = false;
                this.ShowAnim();
                this.UpdateValue();
                Phase = DialogPhase.ShowAnim;
	        	break;
				
			case DialogPhase.ShowAnim:
				if(!this.CheckShowAnim()){
					Phase = DialogPhase.Showing;
				}
				break;
				
			case DialogPhase.Showing:
				// UpdateValue runs once per change rather than on every frame.
				if (isUpdate) {
                    this.UpdateValue();
					isUpdate = false;
				}
                EndDrag();
                break;
				
			case DialogPhase.ShowAfter:
				this.WaitEndAnimation();
				break;
				
			case DialogPhase.Exit:
				Destroy(gameObject);
				Phase = DialogPhase.None;
				break;
			}
		}

		private void WaitEndAnimation()
		{
            for (int i = 0; i < ItemDatas.Count; ++i) {
                // Returns early while any item is still animating. Exit is set on the first frame
                // that none is.
                if (ItemDatas[i].GetComponent<StockItem>().isRunningAction)  return;
            }
			
			Phase = DialogPhase.Exit;
		}


        private void ChangeBtn()
        {
            // Index 0 and index 1 each get their own button graphic, and every other index shares
            // a third.
            if (itemIndex == 0)
            {
                _matsuBtn.setUri("Swfs/Shop/uniBtn_AddItem2.swf:Btn_AddItem2");
            }
            else if (itemIndex == 1 )
            {
                _matsuBtn.setUri("Swfs/Shop/uniBtn_AddItem3.swf:Btn_AddItem3");
            }
            else
            {
                _matsuBtn.setUri("Swfs/Shop/uniBtn_AddItem.swf:Btn_AddItem");
            }
        }

    }
}
