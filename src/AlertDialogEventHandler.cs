/*
 * Lays out, configures and fades a single alert dialog whose parts are separate scene objects
 * found by name. Every method looks its objects up with GameObject.Find on each call, so it acts
 * on whichever active objects hold those names at that moment. Each button has three handlers:
 * touch-down enlarges it, touch-up restores it and plays a release sound, and tap sends one result
 * to the AlertDialog callback, guarded by _isTapped until EnableTap clears it. Update runs the
 * fade: it raises alpha by 0.1 per frame up to 1, and after StartCloseEffect it lowers alpha by
 * 0.15 per frame and then notifies the callback. Each frame it also forwards a pointer release to
 * AlertDialog.Instance while an item-selection index object exists.
 */
using UnityEngine;

public class AlertDialogEventHandler : MonoBehaviour
{
	/// <summary>
	/// Receives the tap results and the end-of-fade notice. When it is null, a tap still locks the
	/// dialog but nobody is told.
	/// </summary>
	public AlertDialog _callbackObject;

	/// <summary>
	/// The first tap handler to run sets this. Every tap and touch-down handler checks it, but the
	/// touch-up handlers do not, so only one result is sent until EnableTap clears it.
	/// </summary>
	bool _isTapped = false;
    /// <summary>
    /// Nothing in this class clears it after StartCloseEffect sets it, so the fade-in branch of
    /// Update cannot run again for this instance.
    /// </summary>
    bool _startCloseEffect=false;     //クローズエフェクト中かどうか
    /// <summary>
    /// This is the fade alpha, not a transform scale. StartOpenEffect and StartTutorialOpenEffect
    /// set it to 0; StartTipsOpenEffect and StartCloseEffect set it to 1.
    /// </summary>
    float _currentScale=0;
    /// <summary>
    /// SetDialogHeight measures every shift from this height. Positions are shifted relative to
    /// where they already are, so calling SetDialogHeight twice applies the button and title shifts
    /// twice.
    /// </summary>
    int _orgSize = 600;     //元のサイズ

    //縦幅調整
    public void SetDialogHeight(int dialogHeight)
    {
        // Worked example: dialogHeight 800 gives (800-600)/2 = 100. Integer division truncates, so
        // 801 also gives 100, and a shorter dialog of 500 gives -50.
        int adjustHeight = (dialogHeight - _orgSize)/2;       //距離の半分(タイトルやバツボタンをあわせるため)
        // For 800 this is 800-100-600 = 100, and for 801 it is 101. Adding this to adjustHeight
        // always gives dialogHeight-600. For 500 it is -50, so the bottom buttons rise by 50 while
        // the close button and title drop by 50.
        int height = dialogHeight - adjustHeight - _orgSize;  //ボタン位置へあわせるため、逆側に距離を生成

		//Yesボタン
        GameObject alertYes = GameObject.Find( "YesButton" );
		// This lookup and the ones below have no null check except the title. If any of those
		// objects is missing, Find returns null and the following GetComponent call throws.
		UI2DSprite dialogYes = alertYes.GetComponent<UI2DSprite>();
		Vector3 buttonYes = dialogYes.transform.localPosition;
		buttonYes.y -= height;
		dialogYes.transform.localPosition = buttonYes;

		//Noボタン
        GameObject alertNo = GameObject.Find( "NoButton" );
		// The No button moves by the same amount as Yes, so the two stay level.
		UI2DSprite dialogNo = alertNo.GetComponent<UI2DSprite>();
		Vector3 buttonNo = dialogNo.transform.localPosition;
		buttonNo.y -= height;
		dialogNo.transform.localPosition = buttonNo;

		//クローズボタン
        GameObject alertClose = GameObject.Find( "closeButton" );
		// The close button moves the opposite way to the bottom buttons, by the top half of the
		// growth.
		UI2DSprite dialogClose = alertClose.GetComponent<UI2DSprite>();
		Vector3 buttonClose = dialogClose.transform.localPosition;
		buttonClose.y += adjustHeight;
		dialogClose.transform.localPosition = buttonClose;


        //文章
        GameObject alertLabel = GameObject.Find("AlertLabel");
        // The message label grows by the whole difference rather than half. For example, a height
        // of 800 adds 200 to its current height.
        UILabel dialogLabel = alertLabel.GetComponent<UILabel>();
        dialogLabel.height = dialogLabel.height + (dialogHeight - _orgSize);

        //以下、共通ボタン関係	
		GameObject alertOk = GameObject.Find( "OkButton" );
		// The Ok button moves with the other bottom buttons so that any button set chosen by
		// SetButtonType ends up at the same line.
		UI2DSprite dialogOk = alertOk.GetComponent<UI2DSprite>();
		Vector3 buttonOk = dialogOk.transform.localPosition;
		buttonOk.y -= height;
		dialogOk.transform.localPosition = buttonOk;

        //受信ボタン
        GameObject alertReceiveButton = GameObject.Find("AlertReceiveButton");
        // The receive button is moved through its own transform, not through a UI2DSprite like the
        // other buttons.
        Vector3 AlertReceiveButtonPos = alertReceiveButton.transform.localPosition;
        AlertReceiveButtonPos.y -= height;
        alertReceiveButton.transform.localPosition = AlertReceiveButtonPos;

        //alert背景
        GameObject AlertBack = GameObject.Find("bg");
        UI2DSprite dialogAlertBack = AlertBack.GetComponent<UI2DSprite>();
        // The background takes the requested height directly instead of adding a difference, so
        // this is the only value here that does not build up across calls.
        dialogAlertBack.height = dialogHeight;

        // Only the title is optional here. When it is absent, the rest of the layout is still
        // applied.
        GameObject alertTitle = GameObject.Find("AlertLabel_Title");
        if( alertTitle != null ){
            UILabel dialogLabel_title = alertTitle.GetComponent<UILabel>();
            Vector3 AlertReceiveButtonPos1 = dialogLabel_title.transform.localPosition;
            // The title rises by adjustHeight, matching the close button.
            AlertReceiveButtonPos1.y += adjustHeight;
            dialogLabel_title.transform.localPosition = AlertReceiveButtonPos1;
        }
    }

    /// <summary>
    /// Enlarges the Yes button to 1.2 while no result has been taken. Unlike the other touch-down
    /// handlers, it plays no sound.
    /// </summary>
    public void OnTouchDownYes()
	{
		if( _isTapped ){
    		return;
        }
		GameObject alert = GameObject.Find( "YesButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1.2f, 1.2f, 1.2f);
    }

    /// <summary>
    /// This handler is not guarded by _isTapped, so a press that started before a tap still returns
    /// to normal size and plays the release sound.
    /// </summary>
    public void OnTouchUpYes()
	{
		GameObject alert = GameObject.Find( "YesButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1f, 1f, 1f);
        CommonSE.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
    }

    /// <summary>
    /// The flag is set before the callback runs, so a second tap, or one made during the callback,
    /// is ignored. Yes is the only button that reports 1.
    /// </summary>
    public void onTapYes()
	{
		if( _isTapped ){
    		return;
        }
        _isTapped = true;
        if( _callbackObject != null ){
			_callbackObject.OnNotifyAlertDialogClose( 1 );
        }
    }

	/// <summary>
	/// Same pattern as the Yes press, but it also plays the push sound.
	/// </summary>
	public void onTouchDownNo()
	{
		if( _isTapped ){
    		return;
        }
		GameObject alert = GameObject.Find( "NoButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
    }

	/// <summary>
	/// Restores the No button to scale 1 and plays the release sound, even after a result has been
	/// taken.
	/// </summary>
	public void onTouchUpNo()
	{
		GameObject alert = GameObject.Find( "NoButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1f, 1f, 1f);
        CommonSE.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
    }
    /// <summary>
    /// The callback receives 0 from No, Close and Ok alike, so it cannot tell them apart by this
    /// value.
    /// </summary>
    public void onTapNo()
	{
		if( _isTapped ){
    		return;
        }
        _isTapped = true;
        if( _callbackObject != null ){
			_callbackObject.OnNotifyAlertDialogClose( 0 );	//意図的に0を利用
        }
    }

	/// <summary>
	/// Enlarges the close button to 1.2 and plays the push sound, only while no result has been
	/// taken.
	/// </summary>
	public void onTouchDownClose()
	{
		if( _isTapped ){
    		return;
        }
        GameObject alert = GameObject.Find( "closeButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
    }

	/// <summary>
	/// Restores the close button's scale and plays the release sound whether or not a tap was
	/// taken.
	/// </summary>
	public void onTouchUpClose()
	{
		GameObject alert = GameObject.Find( "closeButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1f, 1f, 1f);
        CommonSE.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
    }


    /// <summary>
    /// Closing counts as a result: it locks further taps and reports 0.
    /// </summary>
    public void onTapClose()
	{
		if( _isTapped ){
    		return;
        }
        _isTapped = true;
        if( _callbackObject != null ){
			_callbackObject.OnNotifyAlertDialogClose( 0 );	//便宜上Okと同じ動き
        }
    }

	//共通サウンド
	public void onTouchDownOk()
	{
		// Ignored once a result has been taken, so a locked dialog gives no press feedback.
		if( _isTapped ){
    		return;
        }
		GameObject alert = GameObject.Find( "OkButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1.2f, 1.2f, 1.2f);
        CommonSE.Instance.ChangeSE( CommonSE.SE_BTNPUSH );
    }

	/// <summary>
	/// Restores the Ok button's scale and plays the release sound, with no check of _isTapped.
	/// </summary>
	public void onTouchUpOk()
	{
		GameObject alert = GameObject.Find( "OkButton" );
		UI2DSprite dialog = alert.GetComponent<UI2DSprite>();
		dialog.transform.localScale = new Vector3( 1f, 1f, 1f);
        CommonSE.Instance.ChangeSE( CommonSE.SE_BTNRELEASE );
    }

	/// <summary>
	/// Reports 0 once and locks the other handlers until EnableTap.
	/// </summary>
	public void onTapOk()
	{
		if( _isTapped ){
    		return;
        }
        _isTapped = true;
        if( _callbackObject != null ){
			_callbackObject.OnNotifyAlertDialogClose( 0 );
        }
    }

	/// <summary>
	/// Re-arms every tap and touch-down handler. It is needed if the dialog stays open after a
	/// result; otherwise those handlers keep returning early.
	/// </summary>
	public void EnableTap()
	{
		this._isTapped = false;
	}


    /// <summary>
    /// Every branch sets all eight buttons explicitly, so the outcome does not depend on the
    /// previous type. Yes, No and Ok only switch their sprite drawing, while the other five switch
    /// both MeshRenderer and BoxCollider2D. Any type outside 0 to 5 changes nothing.
    /// </summary>
    public void SetButtonType( int type )
    {
	//0:Yes/No , 1:OK 単体 , 2:受取 , 3:スキップ/リトライ , 4:ギブアップ/ネバーギブアップ , 5:全ボタン非表示
        if( type == 0 )
		{
			// Type 0 draws Yes and No only.
			GameObject alertOk = GameObject.Find( "OkButton" );
			UI2DSprite dialogOk = alertOk.GetComponent<UI2DSprite>();
			dialogOk.enabled = false;
			GameObject alertYes = GameObject.Find( "YesButton" );
			UI2DSprite dialogYes = alertYes.GetComponent<UI2DSprite>();
			dialogYes.enabled = true;
			GameObject alertNo = GameObject.Find( "NoButton" );
			UI2DSprite dialogNo = alertNo.GetComponent<UI2DSprite>();
			dialogNo.enabled = true;
            GameObject alertReceiveButton = GameObject.Find("AlertReceiveButton");
            MeshRenderer alertReceive = alertReceiveButton.GetComponent<MeshRenderer>();
            alertReceive.enabled = false;
            alertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;

            // Each of these five buttons needs both a MeshRenderer and a BoxCollider2D on its
            // object, or the GetComponent result is null and the next access throws.
            GameObject alertSkipButton = GameObject.Find("SkipButton");
            MeshRenderer alertSkip = alertSkipButton.GetComponent<MeshRenderer>();
            alertSkip.enabled = false;
            alertSkipButton.GetComponent<BoxCollider2D>().enabled = false;

            GameObject alertRetryButton = GameObject.Find("RetryButton");
            MeshRenderer alertRetry = alertRetryButton.GetComponent<MeshRenderer>();
            alertRetry.enabled = false;
            // GetComponent called on the renderer resolves on the same GameObject, so this reaches
            // the retry button's collider.
            alertRetry.GetComponent<BoxCollider2D>().enabled = false;

            GameObject alertGiveUpButton = GameObject.Find("AlertGiveUpButton");
            MeshRenderer alertGiveUp = alertGiveUpButton.GetComponent<MeshRenderer>();
            alertGiveUp.enabled = false;
            alertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;

            GameObject alertNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
            MeshRenderer alertNeverGiveUp = alertNeverGiveUpButton.GetComponent<MeshRenderer>();
            alertNeverGiveUp.enabled = false;
            alertNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;

        }
		else if( type == 1)
		{
			// Type 1 draws only Ok.
			GameObject alertOk = GameObject.Find( "OkButton" );
			UI2DSprite dialogOk = alertOk.GetComponent<UI2DSprite>();
			dialogOk.enabled = true;
			GameObject alertYes = GameObject.Find( "YesButton" );
			UI2DSprite dialogYes = alertYes.GetComponent<UI2DSprite>();
			dialogYes.enabled = false;
			GameObject alertNo = GameObject.Find( "NoButton" );
			UI2DSprite dialogNo = alertNo.GetComponent<UI2DSprite>();
			dialogNo.enabled = false;
			GameObject alertReceiveButton = GameObject.Find( "AlertReceiveButton" );
            MeshRenderer alertReceive = alertReceiveButton.GetComponent<MeshRenderer>();
            alertReceive.enabled = false;
            alertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertSkipButton = GameObject.Find("SkipButton");
            MeshRenderer alertSkip = alertSkipButton.GetComponent<MeshRenderer>();
            alertSkip.enabled = false;
            alertSkipButton.GetComponent<BoxCollider2D>().enabled = false;

            GameObject alertRetryButton = GameObject.Find("RetryButton");
            MeshRenderer alertRetry = alertRetryButton.GetComponent<MeshRenderer>();
            alertRetry.enabled = false;
            alertRetry.GetComponent<BoxCollider2D>().enabled = false;

            GameObject alertGiveUpButton = GameObject.Find("AlertGiveUpButton");
            MeshRenderer alertGiveUp = alertGiveUpButton.GetComponent<MeshRenderer>();
            alertGiveUp.enabled = false;
            alertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;

            GameObject alertNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
            MeshRenderer alertNeverGiveUp = alertNeverGiveUpButton.GetComponent<MeshRenderer>();
            alertNeverGiveUp.enabled = false;
            alertNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
        }
		else if( type == 2)
		{
			// Type 2 shows only the receive button and makes it clickable.
			GameObject alertOk = GameObject.Find( "OkButton" );
			UI2DSprite dialogOk = alertOk.GetComponent<UI2DSprite>();
			dialogOk.enabled = false;
			GameObject alertYes = GameObject.Find( "YesButton" );
			UI2DSprite dialogYes = alertYes.GetComponent<UI2DSprite>();
			dialogYes.enabled = false;
			GameObject alertNo = GameObject.Find( "NoButton" );
			UI2DSprite dialogNo = alertNo.GetComponent<UI2DSprite>();
			dialogNo.enabled = false;
			GameObject alertReceiveButton = GameObject.Find( "AlertReceiveButton" );
            MeshRenderer alertReceive = alertReceiveButton.GetComponent<MeshRenderer>();
            alertReceive.enabled = true;
            alertReceiveButton.GetComponent<BoxCollider2D>().enabled = true;
            GameObject alertSkipButton = GameObject.Find("SkipButton");
            MeshRenderer alertSkip = alertSkipButton.GetComponent<MeshRenderer>();
            alertSkip.enabled = false;
            alertSkipButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertRetryButton = GameObject.Find("RetryButton");
            MeshRenderer alertRetry = alertRetryButton.GetComponent<MeshRenderer>();
            alertRetry.enabled = false;
            alertRetry.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertGiveUpButton = GameObject.Find("AlertGiveUpButton");
            MeshRenderer alertGiveUp = alertGiveUpButton.GetComponent<MeshRenderer>();
            alertGiveUp.enabled = false;
            alertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertNeverGiveUpButton = GameObject.Find( "NeverGiveUpButton" );
            MeshRenderer alertNeverGiveUp = alertNeverGiveUpButton.GetComponent<MeshRenderer>();
            alertNeverGiveUp.enabled = false;
            alertNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
        }
		else if( type == 3)
		{
			// Type 3 shows and enables the skip and retry pair.
			GameObject alertOk = GameObject.Find( "OkButton" );
			UI2DSprite dialogOk = alertOk.GetComponent<UI2DSprite>();
			dialogOk.enabled = false;
			GameObject alertYes = GameObject.Find( "YesButton" );
			UI2DSprite dialogYes = alertYes.GetComponent<UI2DSprite>();
			dialogYes.enabled = false;
			GameObject alertNo = GameObject.Find( "NoButton" );
			UI2DSprite dialogNo = alertNo.GetComponent<UI2DSprite>();
			dialogNo.enabled = false;
			GameObject alertReceiveButton = GameObject.Find( "AlertReceiveButton" );
            MeshRenderer alertReceive = alertReceiveButton.GetComponent<MeshRenderer>();
            alertReceive.enabled = false;
            alertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertSkipButton = GameObject.Find("SkipButton");
            MeshRenderer alertSkip = alertSkipButton.GetComponent<MeshRenderer>();
            alertSkip.enabled = true;
            alertSkipButton.GetComponent<BoxCollider2D>().enabled = true;
            GameObject alertRetryButton = GameObject.Find("RetryButton");
            MeshRenderer alertRetry = alertRetryButton.GetComponent<MeshRenderer>();
            alertRetry.enabled = true;
            alertRetry.GetComponent<BoxCollider2D>().enabled = true;
            GameObject alertGiveUpButton = GameObject.Find("AlertGiveUpButton");
            MeshRenderer alertGiveUp = alertGiveUpButton.GetComponent<MeshRenderer>();
            alertGiveUp.enabled = false;
            alertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertNeverGiveUpButton = GameObject.Find( "NeverGiveUpButton" );
            MeshRenderer alertNeverGiveUp = alertNeverGiveUpButton.GetComponent<MeshRenderer>();
            alertNeverGiveUp.enabled = false;
            alertNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
        }
		else if( type == 4)
		{
			// Type 4 shows and enables the give-up pair.
			GameObject alertOk = GameObject.Find( "OkButton" );
			UI2DSprite dialogOk = alertOk.GetComponent<UI2DSprite>();
			dialogOk.enabled = false;
			GameObject alertYes = GameObject.Find( "YesButton" );
			UI2DSprite dialogYes = alertYes.GetComponent<UI2DSprite>();
			dialogYes.enabled = false;
			GameObject alertNo = GameObject.Find( "NoButton" );
			UI2DSprite dialogNo = alertNo.GetComponent<UI2DSprite>();
			dialogNo.enabled = false;
			GameObject alertReceiveButton = GameObject.Find( "AlertReceiveButton" );
            MeshRenderer alertReceive = alertReceiveButton.GetComponent<MeshRenderer>();
            alertReceive.enabled = false;
            alertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertSkipButton = GameObject.Find("SkipButton");
            MeshRenderer alertSkip = alertSkipButton.GetComponent<MeshRenderer>();
            alertSkip.enabled = false;
            alertSkipButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertRetryButton = GameObject.Find("RetryButton");
            MeshRenderer alertRetry = alertRetryButton.GetComponent<MeshRenderer>();
            alertRetry.enabled = false;
            alertRetry.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertGiveUpButton = GameObject.Find("AlertGiveUpButton");
            MeshRenderer alertGiveUp = alertGiveUpButton.GetComponent<MeshRenderer>();
            alertGiveUp.enabled = true;
            alertGiveUpButton.GetComponent<BoxCollider2D>().enabled = true;
            GameObject alertNeverGiveUpButton = GameObject.Find( "NeverGiveUpButton" );
            MeshRenderer alertNeverGiveUp = alertNeverGiveUpButton.GetComponent<MeshRenderer>();
            alertNeverGiveUp.enabled = true;
            alertNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (type == 5)
        {
            // Type 5 hides every button and disables every collider this class manages.
            GameObject alertOk = GameObject.Find("OkButton");
            UI2DSprite dialogOk = alertOk.GetComponent<UI2DSprite>();
            dialogOk.enabled = false;
            GameObject alertYes = GameObject.Find("YesButton");
            UI2DSprite dialogYes = alertYes.GetComponent<UI2DSprite>();
            dialogYes.enabled = false;
            GameObject alertNo = GameObject.Find("NoButton");
            UI2DSprite dialogNo = alertNo.GetComponent<UI2DSprite>();
            dialogNo.enabled = false;
            GameObject alertReceiveButton = GameObject.Find("AlertReceiveButton");
            MeshRenderer alertReceive = alertReceiveButton.GetComponent<MeshRenderer>();
            alertReceive.enabled = false;
            alertReceiveButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertSkipButton = GameObject.Find("SkipButton");
            MeshRenderer alertSkip = alertSkipButton.GetComponent<MeshRenderer>();
            alertSkip.enabled = false;
            alertSkipButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertRetryButton = GameObject.Find("RetryButton");
            MeshRenderer alertRetry = alertRetryButton.GetComponent<MeshRenderer>();
            alertRetry.enabled = false;
            alertRetry.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertGiveUpButton = GameObject.Find("AlertGiveUpButton");
            MeshRenderer alertGiveUp = alertGiveUpButton.GetComponent<MeshRenderer>();
            alertGiveUp.enabled = false;
            alertGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
            GameObject alertNeverGiveUpButton = GameObject.Find("NeverGiveUpButton");
            MeshRenderer alertNeverGiveUp = alertNeverGiveUpButton.GetComponent<MeshRenderer>();
            alertNeverGiveUp.enabled = false;
            alertNeverGiveUpButton.GetComponent<BoxCollider2D>().enabled = false;
        }
    }
    

    //テキスト
	public void SetLabelText( string label, string label_Title = "" )
    {
		// The message label is required. The title is optional, and omitting label_Title writes an
		// empty string into any title that exists, clearing earlier text.
		GameObject alert = GameObject.Find( "AlertLabel" );
		UILabel dialog = alert.GetComponent<UILabel>();
		dialog.text = label;
        dialog.MakePixelPerfect();

        GameObject alertTitle = GameObject.Find("AlertLabel_Title");
        if ( alertTitle != null)  {
            UILabel dialogTitle = alertTitle.GetComponent<UILabel>();
            dialogTitle.text = label_Title;
        }
    }


	//コイン文言のオフセット
	public void SetCoinOffset( int offset)
    {
		// The offset is added to the current x, so it builds up: two calls with 10 move the coin
		// mark 20 to the right.
		GameObject coinMark = GameObject.Find("coinMark");
		UI2DSprite dialog = coinMark.GetComponent<UI2DSprite> ();
		Vector3 tempOffset = dialog.transform.localPosition;
		tempOffset.x += offset;
		dialog.transform.localPosition = tempOffset;

	}

	//文言のオフセット
	public void SetLabelOffset( int offset )
    {
		// Like SetCoinOffset, this shifts the label relative to its current x, so repeated calls
		// add up.
		GameObject label = GameObject.Find ("AlertLabel");
		UILabel dialog = label.GetComponent<UILabel> ();
		Vector3 tempOffset = dialog.transform.localPosition;
		tempOffset.x += offset;
		dialog.transform.localPosition = tempOffset;
	}


	//開き始めのエフェクト
	public void StartOpenEffect()
    {
        // Every part starts fully transparent. From here, Update adds 0.1 per frame, so the dialog
        // reaches full alpha after about ten frames.
        _currentScale = 0;

        Color initColor = new Color(1,1,1, _currentScale );

        //bgスプライトの設定
        GameObject headerObject = GameObject.Find("bg");
        // The background is either one "bg" sprite or a three-piece set. Without "bg", the header
        // and footer pieces are required and only the center is optional.
        if (headerObject != null)
        {
            UI2DSprite bgUIsprite = headerObject.GetComponent<UI2DSprite>();
            bgUIsprite.color = initColor;
        }
        else
        {
            GameObject centerObj = GameObject.Find("bg_center");
            if (centerObj != null)
            {
                UI2DSprite centerUIsprite = centerObj.GetComponent<UI2DSprite>();
                centerUIsprite.color = initColor;
            }

            GameObject footerObj = GameObject.Find("bg_footer");
            UI2DSprite footerUisprite = footerObj.GetComponent<UI2DSprite>();
            footerUisprite.color = initColor;

            GameObject headerObj = GameObject.Find("bg_header");
            UI2DSprite headerUisprite = headerObj.GetComponent<UI2DSprite>();
            headerUisprite.color = initColor;

        }

        //背景halftone
        GameObject halftoneObject = GameObject.Find ("alert_halftone");
		// The halftone, the buttons, the coin mark and the label have no null check here, so each
		// must exist when the open effect starts.
		UI2DSprite halftoneUIsprite = halftoneObject.GetComponent<UI2DSprite> ();
		halftoneUIsprite.color = initColor;

        
        //okボタンのスプライトの設定
        GameObject confirmObject = GameObject.Find ("OkButton");
		UI2DSprite confirmUIsprite = confirmObject.GetComponent<UI2DSprite> ();
		confirmUIsprite.color = initColor;

        //yesボタンのスプライトの設定
        GameObject yesObject = GameObject.Find ("YesButton");
		UI2DSprite yesUIsprite = yesObject.GetComponent<UI2DSprite> ();
		yesUIsprite.color = initColor;

        //noボタンのスプライトの設定
        GameObject noObject = GameObject.Find ("NoButton");
		UI2DSprite noUIsprite = noObject.GetComponent<UI2DSprite> ();
		noUIsprite.color = initColor;

        //closeボタンのスプライトの設定
        GameObject closeObject = GameObject.Find ("closeButton");
		UI2DSprite closeUIsprite = closeObject.GetComponent<UI2DSprite> ();
		closeUIsprite.color = initColor;

        //coinMarkのスプライトの設定
        GameObject coinMarkObject = GameObject.Find ("coinMark");
		UI2DSprite coinMarkUIsprite = coinMarkObject.GetComponent<UI2DSprite> ();
		coinMarkUIsprite.color = initColor;

        //AlertLabelのラベルの設定
        GameObject alertLabelObject = GameObject.Find ("AlertLabel");
		UILabel alertLabelUIsprite = alertLabelObject.GetComponent<UILabel> ();
		alertLabelUIsprite.color = initColor;

		//AlertReceiveButtonのメッシュの設定
		GameObject AlertReceiveButtonObject = GameObject.Find ("AlertReceiveButton");
		MeshRenderer AlertReceiveButtonMeshRenderer = AlertReceiveButtonObject.GetComponent<MeshRenderer>();
		// Here the receive button's alpha is set through its material color. Update fades it
		// through the movie clip alpha instead.
		AlertReceiveButtonMeshRenderer.material.color = initColor;

		//CancelButtonのムービーの設定
		GameObject CancelButtonObject = GameObject.Find ("CancelButton");
		// The cancel and review buttons are optional and only have their movie clip alpha reset.
		if (CancelButtonObject != null)
        {
			MovieClipBehaviour CancelButtonMovieClip = CancelButtonObject.GetComponent<MovieClipBehaviour> ();
            CancelButtonMovieClip.movieClip.alpha = initColor.a;
		}
			
		//ReviewButtonのムービーの設定
		GameObject ReviewButtonObject = GameObject.Find ("ReviewButton");
		if (ReviewButtonObject != null)
        {
			MovieClipBehaviour ReviewButtonMovieClip = ReviewButtonObject.GetComponent<MovieClipBehaviour> ();
            ReviewButtonMovieClip.movieClip.alpha = initColor.a;
		}
	}

	/// <summary>
	/// Because this starts at alpha 1, Update's fade-in condition (_currentScale &lt; 1) is false,
	/// so a tips dialog appears at full opacity at once. The background and label heights are set
	/// to the given values, not added to.
	/// </summary>
	public void StartTipsOpenEffect(int heightscale,int labelheight)
	{
		_currentScale = 1;
		Color initColor = new Color (1, 1, 1, _currentScale);
		
		GameObject AlertBackEmpty = GameObject.Find("bg");
		UI2DSprite dialogAlertEmpty = AlertBackEmpty.GetComponent<UI2DSprite>();
		dialogAlertEmpty.height = heightscale;
		
		GameObject AlertBack = GameObject.Find("bg");
		UI2DSprite dialogAlert = AlertBack.GetComponent<UI2DSprite>();
		dialogAlert.color = initColor;
		
		// The title must exist here, unlike in SetDialogHeight and SetLabelText.
		GameObject AlertLabelTitleObj = GameObject.Find("AlertLabel_Title");
		UILabel AlertLabelTitle = AlertLabelTitleObj.GetComponent<UILabel>();
		AlertLabelTitle = AlertLabelTitleObj.GetComponent<UILabel>();
		AlertLabelTitle.color = initColor;
		
		GameObject AlertLabelObj = GameObject.Find("AlertLabel");
		UILabel AlertLabel = AlertLabelObj.GetComponent<UILabel>();
		AlertLabel.height = labelheight;
		AlertLabel.color = initColor;

    }

	/// <summary>
	/// This starts at alpha 0 but clears only the halftone and the label. The other parts keep
	/// their current colors until the first fade-in frame of Update sets them to 0.1.
	/// </summary>
	public void StartTutorialOpenEffect(int heightscale,int labelheight)
	{
		_currentScale = 0;
		Color initColor = new Color (1, 1, 1, _currentScale);
		
		GameObject AlertBackEmpty = GameObject.Find("bg");
		UI2DSprite dialogAlertEmpty = AlertBackEmpty.GetComponent<UI2DSprite>();
		dialogAlertEmpty.height = heightscale;

		//背景halftone
		GameObject halftoneObject = GameObject.Find ("alert_halftone");
		UI2DSprite halftoneUIsprite = halftoneObject.GetComponent<UI2DSprite> ();
		halftoneUIsprite.color = initColor;
		
		GameObject AlertLabelObj = GameObject.Find("AlertLabel");
		UILabel AlertLabel = AlertLabelObj.GetComponent<UILabel>();
		AlertLabel.height = labelheight;
		AlertLabel.color = initColor;
	}
	
	/// <summary>
	/// Trace from 1 with steps of 0.15: 0.85, 0.7, 0.55, 0.4, 0.25, 0.1, then -0.05. The seventh
	/// Update after this call clamps to 0 and notifies the callback.
	/// </summary>
	public void StartCloseEffect()
	{
		_currentScale = 1;
		_startCloseEffect = true;
	}
	

	/// <summary>
	/// Fade-in and fade-out are mutually exclusive through _startCloseEffect. ItemScrollEnd runs at
	/// the end of every frame except the one that returns early.
	/// </summary>
	public void Update()
    {
		// Fade-in runs only until alpha reaches 1. A dialog opened with StartTipsOpenEffect
		// therefore skips it entirely.
		if (!_startCloseEffect && _currentScale < 1)
        {
			_currentScale +=0.1f;
			Color aColor = new Color(1,1,1, _currentScale);
			// The parent's name is compared with the clone name of the tutorial dialog, which caps
			// its alpha at 90%: at 0.5 the parts get 0.45. This line needs a parent transform.
			if( this.transform.parent.name == "AlertDialogTutorial(Clone)" ){
				aColor = new Color(1,1,1, _currentScale*0.9f);
			}
            //bgスプライトの設定
            GameObject headerObjSearch = GameObject.Find("bg");
            // Unlike StartOpenEffect, this fade-in checks "bg" for null but still requires the
            // header and footer pieces when it is missing.
            if (headerObjSearch != null)
            {
                UI2DSprite bgUIsprite = headerObjSearch.GetComponent<UI2DSprite>();
                bgUIsprite.color = aColor;
            }
            else
            {
                GameObject centerObj = GameObject.Find("bg_center");
                if (centerObj != null)
                {
                    UI2DSprite centerUIsprite = centerObj.GetComponent<UI2DSprite>();
                    centerUIsprite.color = aColor;
                }

                GameObject footerObj = GameObject.Find("bg_footer");
                UI2DSprite footerUisprite = footerObj.GetComponent<UI2DSprite>();
                footerUisprite.color = aColor;

                GameObject headerObj = GameObject.Find("bg_header");
                UI2DSprite headerUisprite = headerObj.GetComponent<UI2DSprite>();
                headerUisprite.color = aColor;

            }

        // Here the halftone and the Ok button are optional, unlike in StartOpenEffect.
        GameObject halftoneObjSearch = GameObject.Find ("alert_halftone");
		if (halftoneObjSearch!= null) {
			UI2DSprite dialoghalftone = halftoneObjSearch.GetComponent<UI2DSprite>();
			dialoghalftone.color = aColor;
		}
		GameObject OkObjSearch = GameObject.Find ("OkButton");
		if (OkObjSearch!= null) {
			UI2DSprite dialogBtnOk = OkObjSearch.GetComponent<UI2DSprite>();
			dialogBtnOk.color = aColor;
		}
		
		// This replaces the color set a few lines above. Multiplying a Color scales all four
		// channels, so at full fade the halftone becomes (0.8, 0.8, 0.8, 0.8).
		if (halftoneObjSearch!=null) {
			UI2DSprite dialoghalftone = halftoneObjSearch.GetComponent<UI2DSprite>();
			dialoghalftone.color = aColor* 0.8f;
		}

        GameObject yesObjSearch= GameObject.Find ("YesButton");
		if (yesObjSearch != null) {
			UI2DSprite dialogBtnYes = yesObjSearch.GetComponent<UI2DSprite>();
			dialogBtnYes.color = aColor;
		}

        GameObject noObjSearch = GameObject.Find ("NoButton");
		if (noObjSearch!= null) {
			UI2DSprite dialogBtnNo = noObjSearch.GetComponent<UI2DSprite>();
			dialogBtnNo.color = aColor;
		}

        GameObject closeObjSearch = GameObject.Find ("closeButton");
		if (closeObjSearch!= null) {
			UI2DSprite dialogBtnClose = closeObjSearch.GetComponent<UI2DSprite>();
			dialogBtnClose.color = aColor;
		}

        GameObject coinObjSearch = GameObject.Find ("coinMark");
		if (coinObjSearch!= null) {
			UI2DSprite coinMark = coinObjSearch.GetComponent<UI2DSprite>();
			coinMark.color = aColor;
		}

        GameObject LabelObjSearch = GameObject.Find ("AlertLabel");
		if (LabelObjSearch!= null) {
            UILabel dialogLabel = LabelObjSearch.GetComponent<UILabel>();
			dialogLabel.color = aColor;
		}

        GameObject labelTitleObjSearch = null;
		labelTitleObjSearch = GameObject.Find("AlertLabel_Title");
        if (labelTitleObjSearch != null)
            {
                UILabel dialogLabelTitle = labelTitleObjSearch.GetComponent<UILabel>();
                dialogLabelTitle.color = aColor;
            }

		GameObject AlertReceiveButtonObjSearch = null;
        AlertReceiveButtonObjSearch = GameObject.Find("AlertReceiveButton");
            if (AlertReceiveButtonObjSearch != null)
            {
                // Buttons drawn by movie clips are faded through their alpha alone, with no color
                // change.
                MovieClipBehaviour AlertReceiveButtonMovieClip = AlertReceiveButtonObjSearch.GetComponent<MovieClipBehaviour>();
                AlertReceiveButtonMovieClip.movieClip.alpha = aColor.a;
            }

		GameObject SkipButtonObjSearch = null;
        SkipButtonObjSearch = GameObject.Find("SkipButton");
            if (SkipButtonObjSearch != null)
            {
                MovieClipBehaviour SkipButtonMovieClip = SkipButtonObjSearch.GetComponent<MovieClipBehaviour>();
                SkipButtonMovieClip.movieClip.alpha = aColor.a;
            }

		GameObject RetryButtonObjSearch = null;
        RetryButtonObjSearch = GameObject.Find("RetryButton");
            if (RetryButtonObjSearch != null)
            {
                MovieClipBehaviour RetryButtonMovieClip = RetryButtonObjSearch.GetComponent<MovieClipBehaviour>();
                RetryButtonMovieClip.movieClip.alpha = aColor.a;
            }

		GameObject AlertGiveUpObjSearch = null;
        AlertGiveUpObjSearch = GameObject.Find("AlertGiveUpButton");
            if (AlertGiveUpObjSearch != null)
            {
                MovieClipBehaviour AlertGiveUpMovieClip = AlertGiveUpObjSearch.GetComponent<MovieClipBehaviour>();
                AlertGiveUpMovieClip.movieClip.alpha = aColor.a;
            }

		GameObject NeverGiveUpButtonObjSearch = null;
        NeverGiveUpButtonObjSearch = GameObject.Find("NeverGiveUpButton");
            if (NeverGiveUpButtonObjSearch != null)
            {
                MovieClipBehaviour NeverGiveUpButtonMovieClip = NeverGiveUpButtonObjSearch.GetComponent<MovieClipBehaviour>();
                NeverGiveUpButtonMovieClip.movieClip.alpha = aColor.a;
            }
			GameObject CancelButtonObjSearch = null;
        CancelButtonObjSearch = GameObject.Find("CancelButton");
            if (CancelButtonObjSearch != null)
            {
                MovieClipBehaviour CancelButtonMovieClip = CancelButtonObjSearch.GetComponent<MovieClipBehaviour>();
                CancelButtonMovieClip.movieClip.alpha = aColor.a;
            }
			GameObject ReviewButtonObjSearch = null;
        ReviewButtonObjSearch = GameObject.Find("ReviewButton");
            if (ReviewButtonObjSearch != null)
            {
                MovieClipBehaviour ReviewButtonMovieClip = ReviewButtonObjSearch.GetComponent<MovieClipBehaviour>();
                // The review button fades in to only half alpha, for example 0.5 at full fade. The
                // close branch uses the full value, so on its first frame it jumps to 0.85.
                ReviewButtonMovieClip.movieClip.alpha = aColor.a/2;
            }


        //AlertDialogReview
        for( int i = 1; i <= 5; i++){
            // The "00" format pads the index: i = 3 gives "Star03" and "Star03_On". If a base star
            // is missing, its "_On" partner is skipped as well.
            GameObject ReviewStarObjSearch = null;
            ReviewStarObjSearch = GameObject.Find("Star"+i.ToString("00"));
            if (ReviewStarObjSearch == null) {
                continue;
            }
            UI2DSprite ReviewStarObj = ReviewStarObjSearch.GetComponent<UI2DSprite>();
            ReviewStarObj.color = aColor;

            GameObject ReviewChkStarObjSearch = null;
            ReviewChkStarObjSearch = GameObject.Find("Star"+i.ToString("00")+"_On");
            if (ReviewChkStarObjSearch!= null) {
                UI2DSprite ReviewChkStarObj = ReviewChkStarObjSearch.GetComponent<UI2DSprite>();
                ReviewChkStarObj.color = aColor;
            }
        }
		}
		else if (_startCloseEffect)	//暗転
        {
            // Closing subtracts 0.15 per frame and ignores the 0.9 cap of the tutorial dialog and
            // the 0.8 factor of the halftone.
            _currentScale -= 0.15f;
			// When alpha goes below zero it is clamped and the callback is told, and the frame
			// returns before ItemScrollEnd. _startCloseEffect stays set, so each later Update
			// repeats the clamp and the notice while this component is active.
			if( _currentScale < 0){
                _currentScale = 0;
                if(_callbackObject !=null)
                {
                    _callbackObject.OnNotifyCloseEffectIsFin();
                }
                return;
            }
            else{
                Color color = new Color(1,1,1,_currentScale);
                // During closing only the single "bg" sprite is faded. The three-piece header,
                // center and footer keep the alpha they reached.
                GameObject headerObjSearch = GameObject.Find("bg");
                if (headerObjSearch != null)
                {
                    UI2DSprite bgUIsprite = headerObjSearch.GetComponent<UI2DSprite>();
                    bgUIsprite.color = color;
                }

                //背景のhalftone
                GameObject whiteBackObj = GameObject.Find("alert_halftone");
                // The halftone and the Ok button are required here with no null check, and the
                // halftone gets the plain color without the 0.8 factor.
                UI2DSprite dialogAlert = whiteBackObj.GetComponent<UI2DSprite>();
                dialogAlert.color = color;

                GameObject yesObjSearch = GameObject.Find("OkButton");
                UI2DSprite dialogBtnOk = yesObjSearch.GetComponent<UI2DSprite>();
                dialogBtnOk.color = color;

                GameObject halftoneObjSearch = GameObject.Find("YesButton");
                if (halftoneObjSearch != null)
                {
                    UI2DSprite yesUIsprite = halftoneObjSearch.GetComponent<UI2DSprite>();
                    yesUIsprite.color = color;
                }
                GameObject closeObjSearch = GameObject.Find("NoButton");
                if (closeObjSearch != null)
                {
                    UI2DSprite noUIsprite = closeObjSearch.GetComponent<UI2DSprite>();
                    noUIsprite.color = color;
                }
                GameObject closeObj = GameObject.Find("closeButton");
                if (closeObj != null)
                {
                    UI2DSprite closeUIsprite = closeObj.GetComponent<UI2DSprite>();
                    closeUIsprite.color = color;
                }
                GameObject coinObjSearch = GameObject.Find("coinMark");
                if (coinObjSearch != null)
                {
                    UI2DSprite coinObj = coinObjSearch.GetComponent<UI2DSprite>();
                    coinObj.color = color;
                }
                GameObject labelObjSearch = GameObject.Find("AlertLabel");
                if (labelObjSearch != null)
                {
                    UILabel dialogLabel = labelObjSearch.GetComponent<UILabel>();
                    dialogLabel.color = color;
                }

                GameObject labelTitleObjSearch = null;
                labelTitleObjSearch = GameObject.Find("AlertLabel_Title");
                if (labelTitleObjSearch != null)
                {
                    UILabel dialogLabelTitle = labelTitleObjSearch.GetComponent<UILabel>();
                    dialogLabelTitle.color = color;
                }

                GameObject AlertReceiveButtonObjSearch = null;
                AlertReceiveButtonObjSearch = GameObject.Find("AlertReceiveButton");
                if (AlertReceiveButtonObjSearch != null)
                {
                    MovieClipBehaviour AlertReceiveButtonMovieClip = AlertReceiveButtonObjSearch.GetComponent<MovieClipBehaviour>();
                    AlertReceiveButtonMovieClip.movieClip.alpha = color.a;
                }

                GameObject SkipButtonObjSearch = null;
                SkipButtonObjSearch = GameObject.Find("SkipButton");
                if (SkipButtonObjSearch != null)
                {
                    MovieClipBehaviour SkipButtonMovieClip = SkipButtonObjSearch.GetComponent<MovieClipBehaviour>();
                    SkipButtonMovieClip.movieClip.alpha = color.a;
                }

                GameObject RetryButtonObjSearch = null;
                RetryButtonObjSearch = GameObject.Find("RetryButton");
                if (RetryButtonObjSearch != null)
                {
                    MovieClipBehaviour RetryButtonMovieClip = RetryButtonObjSearch.GetComponent<MovieClipBehaviour>();
                    RetryButtonMovieClip.movieClip.alpha = color.a;
                }

                GameObject AlertGiveUpObjSearch = null;
                AlertGiveUpObjSearch = GameObject.Find("AlertGiveUpButton");
                if (AlertGiveUpObjSearch != null)
                {
                    MovieClipBehaviour AlertGiveUpMovieClip = AlertGiveUpObjSearch.GetComponent<MovieClipBehaviour>();
                    AlertGiveUpMovieClip.movieClip.alpha = color.a;
                }

                GameObject NeverGiveUpButtonObjSearch = null;
                NeverGiveUpButtonObjSearch = GameObject.Find("NeverGiveUpButton");
                if (NeverGiveUpButtonObjSearch != null)
                {
                    MovieClipBehaviour NeverGiveUpButtonMovieClip = NeverGiveUpButtonObjSearch.GetComponent<MovieClipBehaviour>();
                    NeverGiveUpButtonMovieClip.movieClip.alpha = color.a;
                }
                GameObject CancelButtonObjSearch = null;
                CancelButtonObjSearch = GameObject.Find("CancelButton");
                if (CancelButtonObjSearch != null)
                {
                    MovieClipBehaviour CancelButtonMovieClip = CancelButtonObjSearch.GetComponent<MovieClipBehaviour>();
                    CancelButtonMovieClip.movieClip.alpha = color.a;
                }
                GameObject ReviewButtonObjSearch = null;
                ReviewButtonObjSearch = GameObject.Find("ReviewButton");
                if (ReviewButtonObjSearch != null)
                {
                    MovieClipBehaviour ReviewButtonMovieClip = ReviewButtonObjSearch.GetComponent<MovieClipBehaviour>();
                    ReviewButtonMovieClip.movieClip.alpha = color.a;
                }

                //AlertDialogReviewカバー
                for (int i = 1; i <= 5; i++)
                {
                    // Fades the same five star pairs as the fade-in loop, skipping the "_On"
                    // partner of any missing base star.
                    GameObject ReviewStarObjSearch = null;
                    ReviewStarObjSearch = GameObject.Find("Star" + i.ToString("00"));
                    if (ReviewStarObjSearch == null)
                    {
                        continue;
                    }
                    UI2DSprite ReviewStarObj = ReviewStarObjSearch.GetComponent<UI2DSprite>();
                    ReviewStarObj.color = color;

                    GameObject ReviewChkStarObjSearch = null;
                    ReviewChkStarObjSearch = GameObject.Find("Star" + i.ToString("00") + "_On");
                    if (ReviewChkStarObjSearch != null)
                    {
                        UI2DSprite ReviewChkStarObj = ReviewChkStarObjSearch.GetComponent<UI2DSprite>();
                        ReviewChkStarObj.color = color;
                    }
                }
            }
		}
		// Runs on every frame of fade-in, every non-final frame of fade-out, and every idle frame
		// in between.
		ItemScrollEnd();
    }

	//アイテム選択表示のスワイプ終了検知
	public void ItemScrollEnd()
	{
		// GetMouseButtonUp(0) is true only in the frame the primary button or touch is released.
		// The AlertSelectIndex object gates the forward, so dialogs without an item selector never
		// call the singleton.
		if (Input.GetMouseButtonUp(0))
        {
			GameObject AlertSelectIndexObjSearch = null;
			AlertSelectIndexObjSearch = GameObject.Find("AlertSelectIndex");
			if (AlertSelectIndexObjSearch != null)
            {
					//indexの更新
					AlertDialog.Instance.ItemScrollEnd();
			}
		}
	}

	/// <summary>
	/// This forwards to the AlertDialog.Instance singleton, not to _callbackObject, so it acts on
	/// whichever dialog the singleton holds.
	/// </summary>
	public void ItemScrollViewNext()
	{
		AlertDialog.Instance.ItemScrollViewNext();
	}
	
	/// <summary>
	/// Like ItemScrollViewNext, it passes straight through to the singleton with no tap-lock check.
	/// </summary>
	public void ItemScrollViewPrev()
	{
		AlertDialog.Instance.ItemScrollViewPrev();
	}
}
