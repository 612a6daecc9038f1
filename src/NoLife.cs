/*
 * A no-life dialog with a bouncing cut-in and a coin-for-life purchase. Start finds the sprite and
 * two buttons by scene path once, then StartCutIn places them 1000 units above their targets and
 * tweens them down over 0.2s. An Invoke then runs NoLifeLanding, whose scale tween's onFinished
 * chains into onFinishLanding; _randingCount steps through three more squash-and-move stages.
 * TouchBuy opens a yes/no alert handled by CallbackAlertDialog, which checks coins against the
 * life price before adding the item. PushCloseButton slides everything off the bottom and closes
 * after 0.6s, while Update advances Phase and deactivates the object on Exit.
 */
using UnityEngine;
using Framework;
using System.Linq;
using Framework.Utils;
using LitJson;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using pumpkin.display;
using pumpkin.events;
using Framework.Objects;

public class NoLife : DialogBase
{
    [SerializeField]
    GameObject asklifedialog;

    GameObject _noLifeSprite;
    GameObject _buyLifeButton;
    GameObject _askLifeButton;
    GameObject _closeButton;
    /// <summary>
    /// Stage counter for the landing bounce. StartCutIn resets it to 0, NoLifeLanding moves it to
    /// 1, and each onFinishLanding stage advances it up to 4, where no branch matches and the chain
    /// stops.
    /// </summary>
    int _randingCount;
    TweenPosition _tweenPosition;
    
    public bool StopCallback(AlertDialog.CurrentStatus sts,int buttonIndex)
    {
        if (sts == AlertDialog.CurrentStatus.BEFORE_CLOSING)
        {
            return true;
        }
        return true;
    }

    /// <summary>
    /// Returns true for BEFORE_CLOSING and for CLOSED with button 0 or 1; any other status or index
    /// returns false.
    /// </summary>
    public bool ShopCallback(AlertDialog.CurrentStatus sts,int buttonIndex){
        if (sts == AlertDialog.CurrentStatus.BEFORE_CLOSING)
        {
            return true;
        }
        if(sts == AlertDialog.CurrentStatus.CLOSED)
        {
            if(buttonIndex == 0) //OK
            {
                return true;
            }
            else if(buttonIndex == 1)
            {
                return true;
            }
        }
        
        return false;
    }
    
    public bool CallbackAlertDialog(AlertDialog.CurrentStatus sts,int buttonIndex)
    {//アラートダイアログを開いた際に呼び出されるメソッド
        // Button 1 is the confirm button. Both of its outcomes swap the open alert's content with
        // ChangeDialog and return false.
        if (buttonIndex == 1)
        {
            //決定を押した際の処理
            if(ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.COIN) < ItemDataBase.ReturnItemPrice((int)ItemDataBase.ItemType.Life))
            {
                // With fewer coins than the life price, nothing is added or consumed, and the
                // alert switches to a yes/no shop prompt handled by ShopCallback.
                AlertDialog.Instance.ChangeDialog(ShopCallback,AlertDialog.ButtonType.YES_NO,"ゆるコインが不足しています。\n購入しますか？");
                return false;
            }
            // The life item is added before the coins are consumed. Both amounts come from the
            // item type Life.
            ItemDataRepositories.Instance.AddItem(ItemDataRepositories.LIFE_MAX, true);  //ここでアイテムの追加
            //ついかされるアイテムと値段によって変わる
            ItemDataRepositories.Instance.ConsumeItems(ItemDataRepositories.COIN,ItemDataBase.ReturnItemPrice((int)ItemDataBase.ItemType.Life));
            AlertDialog.Instance.ChangeDialog(StopCallback,AlertDialog.ButtonType.OK,ItemDataBase.ReturnItemName((int)ItemDataBase.ItemType.Life) + "を\n追加しました");
            return false;
            
        }
        else if(buttonIndex == 0) 
        {
            
            // Button 0 returns true; any other index falls through to false.
            return true;
        }
        return false;
    }
    
    public void TouchBuy()
    {   
        // The price text comes from GetItemPrice(LIFE_MAX), while the coin check in the callback
        // uses ReturnItemPrice for the Life type.
        AlertDialog.Instance.OpenDialog(CallbackAlertDialog,AlertDialog.ButtonType.YES_NO,
        ItemDataBase.ReturnItemName((int)ItemDataBase.ItemType.Life) + "を\n" + ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.LIFE_MAX) 
        + "と交換しますか？",4,false);
        
    }
    
    public void onFinishLanding()
    {
        if (_randingCount == 0)
        {

        }
        else if(_randingCount == 1)
        {
            
            // TweenScale.Begin reuses the sprite's existing TweenScale, so the onFinished delegate
            // set in NoLifeLanding fires again when this tween ends. Stage 1 stretches the sprite
            // to 1.05 and moves it to y 105.5 (15.5 + 90).
            TweenScale myTween = TweenScale.Begin(_noLifeSprite, 0.1f, new Vector3(1.0f, 1.05f, 1.0f));
    		myTween.style = UITweener.Style.Once;
    		var offsetY = 15.5f;
    		TweenPosition myTween2 = TweenPosition.Begin(_noLifeSprite, 0.1f, new Vector3(0.0f, offsetY+90.0f, 0.0f));
    		_randingCount++;
        }
        else if(_randingCount == 2)
        {
            // Stage 2 squashes the sprite to 0.96 and moves it to y 77.6 (-12.4 + 90).
            TweenScale myTween = TweenScale.Begin(_noLifeSprite, 0.1f, new Vector3(1.0f, 0.96f, 1.0f));
    		myTween.style = UITweener.Style.Once;
    		var offsetY = 12.4f;
    		TweenPosition myTween2 = TweenPosition.Begin(_noLifeSprite, 0.1f, new Vector3(0.0f, -offsetY+90.0f, 0.0f));
    		_randingCount++;
        }
        else if(_randingCount == 3)
        {
            
            // Stage 3 restores scale 1 and the resting y of 90. The count then becomes 4, so the
            // next finish matches no branch.
            TweenScale myTween = TweenScale.Begin(_noLifeSprite, 0.1f, new Vector3(1.0f, 1.0f, 1.0f));
    		myTween.style = UITweener.Style.Once;
    		TweenPosition myTween2 = TweenPosition.Begin(_noLifeSprite, 0.1f, new Vector3(0.0f, 0.0f+90.0f, 0.0f));
    		_randingCount++;
        }
        
    }
    
    public void NoLifeLanding()
    {
        TweenScale myTween = TweenScale.Begin(_noLifeSprite, 0.1f, new Vector3(1.0f, 0.96f, 1.0f));
        // Setting from forces the squash to start at full scale rather than at whatever scale the
        // sprite has.
        myTween.from = new Vector3(1.0f, 1.0f, 1.0f);
		myTween.style = UITweener.Style.Once;
		var offsetY = 12.4f;
		TweenPosition myTween2 = TweenPosition.Begin(_noLifeSprite, 0.1f, new Vector3(0.0f, -offsetY+90.0f, 0.0f));
		// Set replaces any earlier onFinished handlers, so each landing has exactly one chain into
		// onFinishLanding.
		EventDelegate.Set(myTween.onFinished, this.onFinishLanding);
		_randingCount++;
    }

    public void StartCutIn () {
        // Without the sprite, Start's lookup failed and no cut-in runs; _closeButton and
        // _buyLifeButton are not checked.
        if(this._noLifeSprite == null){
            return;
        }
        _randingCount = 0;
        var offScreen = 1000.0f;
        // The sprite starts at y 1090 and ends at 90. The close button goes from 1260 to 260, and
        // the buy button from 900 to -59.
        this._noLifeSprite.transform.localPosition = new Vector3(0.0f,offScreen+90.0f,0.0f);
        this._closeButton.transform.localPosition = new Vector3(270.0f,offScreen+260.0f,0.0f);
        this._buyLifeButton.transform.localPosition = new Vector3(0.0f,offScreen+-100.0f,0.0f);
        _tweenPosition = TweenPosition.Begin(_noLifeSprite, 0.2f, new Vector3(0.0f, 0.0f+90.0f, 0.0f));
        TweenPosition.Begin(_closeButton, 0.2f, new Vector3(270.0f, 0.0f+260.0f, 0.0f));
        TweenPosition.Begin(_buyLifeButton, 0.2f, new Vector3(0.0f, -0.0f-59.0f, 0.0f));
        // The 0.2s delay matches the slide-in duration, so the bounce begins once the sprite
        // reaches its resting height.
        base.Invoke("NoLifeLanding", 0.2f);
        
    }
    
    
    //次ページへ遷移するときに呼ばれるメソッド
    public void Dialog_Close () {
        // Both PushCloseButton (via Invoke) and onFinishOut end here.
        Phase	= DialogPhase.Showing;  // アウトロ状態解除
        CloseDialog();
    }
    
    public void Asklifepush(){
    }
    
    public void onFinishOut()
    {
        
        Dialog_Close();
    }
    
    public void PushCloseButton () {
        
        
        var offScreen = 1210.0f;
        // Each element moves 1210 down from its resting height over 0.6s. The close button also
        // moves from x 270 to 0.
        TweenPosition myTween = TweenPosition.Begin(_noLifeSprite, 0.6f, new Vector3(0.0f, -offScreen+90.0f, 0.0f));
        TweenPosition.Begin(_closeButton, 0.6f, new Vector3(0.0f, -offScreen+270.0f, 0.0f));
        TweenPosition.Begin(_buyLifeButton, 0.6f, new Vector3(0.0f, -offScreen+-41.0f, 0.0f));
        // The delay equals the slide-out duration, so the dialog closes as the tweens end.
        base.Invoke("Dialog_Close", 0.6f);
    }
    
    protected void Start () {
        Phase = DialogPhase.ShowBefore;  // 最初にシーンにやってきたときはイントロ状態
        // The lookups and the cut-in run only while the sprite is unassigned, so they happen once
        // per component.
        if(_noLifeSprite == null){
            _noLifeSprite 				= GameObject.Find("NoLifeDialog/Camera/NoLifeSprite");
            _closeButton 				= GameObject.Find("NoLifeDialog/ButtonCamera/CloseButton");
    	    _buyLifeButton				= GameObject.Find("NoLifeDialog/ButtonCamera/BuyLifeButton");
    	    
            StartCutIn();
        }
        
    }
    
    protected void Update () {
        base.Update();
        switch(Phase){
        case DialogPhase.None:
            break;
        case DialogPhase.ShowBefore:

            // ShowBefore lasts a single frame before becoming Showing.
            Phase	= DialogPhase.Showing;  // イントロ状態解除

            break;
        case DialogPhase.Showing:
            break;
        case DialogPhase.ShowAfter:
            Phase	= DialogPhase.Exit;     // アウトロ開始
            break;
        case DialogPhase.Exit:
            Phase = DialogPhase.None;
            // Exit deactivates the object rather than destroying it, and Phase returns to None.
            this.gameObject.SetActive(false);
            break;
        default:
            break;
        }
    }
}
