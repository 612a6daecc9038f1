/*
 * Drives a dialog's buttons, layout and fade animation by finding its child objects by name with
 * GameObject.Find, which looks only at active objects anywhere in the scene. Touch-down handlers
 * scale a button to 1.2 and touch-up handlers put it back to 1. Tap handlers each report one
 * result code to the TipsDialog in _callbackObject, and _isTapped blocks any further tap until
 * EnableTap clears it. SetButtonType picks which group of buttons is shown, and SetDialogHeight,
 * SetLabelText and the two offset methods adjust the layout. The Start*Effect methods set the
 * starting alpha in _currentScale; Update then fades in by 0.1 per frame, or, after
 * StartCloseEffect, fades out by 0.15 per frame and then calls OnNotifyCloseEffectIsFin.
 */
using UnityEngine;

// Tipsダイアログ用イベントハンドラ.
public class TipsDialogEventHandler : MonoBehaviour
{
	/// <summary>
	/// Receives OnNotifyAlertDialogClose with 1 for Yes and 0 for No, Close and Ok, and receives
	/// OnNotifyCloseEffectIsFin when the fade-out ends. When it is null, taps still set _isTapped
	/// but nobody is told.
	/// </summary>
	public TipsDialog _callbackObject;
	
	// タップフラグ.
	private bool _isTapped = false;
	
	/// <summary>
	/// Switches Update from the fade-in branch to the fade-out branch. Only StartCloseEffect sets
	/// it and nothing here clears it, so once it is set, every later Update stays on the fade-out
	/// path.
	/// </summary>
	private bool _startCloseEffect;
	/// <summary>
	/// Holds the current alpha from 0 to 1, not a scale. It defaults to 0, so Update fades the
	/// dialog in even when no Start*Effect method has run.
	/// </summary>
	private float _currentScale;

	/// <summary>
	/// Base height that SetDialogHeight measures against. Only the difference between the requested
	/// height and this value moves or resizes anything.
	/// </summary>
	private int _orgSize = 600;
	/// <summary>
	/// 高さを変更.
	/// </summary>
	/// <param name="dialogHeight"></param>
	public void SetDialogHeight (int dialogHeight)
	{
		// Half of the height change, using integer division that truncates toward zero. For
		// example, dialogHeight 800 gives (800-600)/2 = 100, and 801 also gives 100.
		int seisa = (dialogHeight - _orgSize) / 2;
		// The rest of the change: 800 gives 800-100-600 = 100, and 801 gives 101, so seisa plus
		// buttonIchi always adds up to the whole difference. A height below 600 makes both values
		// negative; for example, 500 gives -50 each, and the buttons move up instead of down.
		int buttonIchi = dialogHeight - seisa - _orgSize;

		//Yボタン
		var yesButtonObj = GameObject.Find ("YesButton");
		// Every name looked up in this method must exist and be active, because the result is used
		// without a null check. AlertLabel_Title is the only exception.
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();

		var localPosition = sprite.transform.localPosition;
		// Position changes here are relative. Calling SetDialogHeight twice shifts the buttons
		// twice and grows the label twice, while the background height at the end is set to an
		// absolute value.
		localPosition.y -= buttonIchi;
		sprite.transform.localPosition = localPosition;

		//nobutton
		yesButtonObj = GameObject.Find ("NoButton");
		sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		localPosition = sprite.transform.localPosition;
		localPosition.y -= buttonIchi;
		sprite.transform.localPosition = localPosition;

		//閉じるボタン.
		yesButtonObj = GameObject.Find ("closeButton");
		sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		localPosition = sprite.transform.localPosition;
		// The close button moves up by seisa while the bottom buttons move down by buttonIchi, so
		// the growth is split between the top and bottom edges.
		localPosition.y += seisa;
		sprite.transform.localPosition = localPosition;

		//ttext_label
		var tTextLabelObj = GameObject.Find ("AlertLabel");
		var lPanel = tTextLabelObj.GetComponent<UILabel> ();
		// The text label grows by the full height difference, not by half of it.
		lPanel.height += dialogHeight - _orgSize;

		//btnok
		yesButtonObj = GameObject.Find ("OkButton");
		sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		localPosition = sprite.transform.localPosition;
		localPosition.y -= buttonIchi;
		sprite.transform.localPosition = localPosition;

		//btnRecive.
		yesButtonObj = GameObject.Find ("AlertReceiveButton");
		// This button is moved through its own transform, because SetButtonType treats it as a
		// MeshRenderer object rather than a UI2DSprite.
		localPosition = yesButtonObj.transform.localPosition;
		localPosition.y -= buttonIchi;
		yesButtonObj.transform.localPosition = localPosition;

		//BackGround.
		var backGroundObj = GameObject.Find ("bg");
		sprite = backGroundObj.GetComponent<UI2DSprite> ();
		// The background is given the requested height outright, so it is the only element here
		// that a repeated call does not change further.
		sprite.height = dialogHeight;

		var tTextTitleObj = GameObject.Find ("AlertLabel_Title");

		// The title label is optional and is moved up with the top half of the growth only when it
		// is present.
		if (tTextTitleObj != null)
		{
			lPanel = tTextTitleObj.GetComponent<UILabel> ();
			localPosition = lPanel.transform.localPosition;
			localPosition.y += seisa;
			lPanel.transform.localPosition = localPosition;
		}
	}

	// Yesボタン押下開始.
	public void OnTouchDownYes()
	{
		// タップ済みだったら無視.
		if (_isTapped) {
			return;
		}
		
		// ボタンを押し込まれた様に見せる.
		var yesButtonObj = GameObject.Find ("YesButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		// A 1.2 scale shows the pressed state, and the matching touch-up handler restores 1.
		sprite.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
	}
	
	// Yesボタン押下終了.
	public void OnTouchUpYes()
	{
		// ボタンを元に戻す.
		var yesButtonObj = GameObject.Find ("YesButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		// Touch-up handlers do not check _isTapped, so the scale is always reset to 1 and
		// ChangeSE(5) is always called, even after a tap has been used.
		sprite.transform.localScale = new Vector3 (1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (5);
	}
	
	// Yesボタン押下.
	public void onTapYes()
	{
		// タップ済みだったら無視.
		if (_isTapped) {
			return;
		}

		// The flag is set before the callback runs, so a second tap, including one made during the
		// callback, is ignored until EnableTap runs.
		_isTapped = true;

		// タップ通知.
		if(_callbackObject != null) {
			// Yes is the only button that reports 1.
			_callbackObject.OnNotifyAlertDialogClose(1);
		}
	}

	// Noボタン押下開始.
	public void onTouchDownNo()
	{
		// タップ済みだったら無視.
		if (_isTapped) {
			// After a tap has been used, the pressed look and sound are skipped. Touch-up still
			// runs normally.
			return;
		}
		
		// ボタンを押し込まれた様に見せる.
		var yesButtonObj = GameObject.Find ("NoButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		sprite.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (4);
	}
	
	// ボタン押下終了.
	public void onTouchUpNo()
	{
		// Runs without the _isTapped guard, like the other touch-up handlers.
		var yesButtonObj = GameObject.Find ("NoButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		sprite.transform.localScale = new Vector3 (1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (5);
	}
	
	// Noボタン押下.
	public void onTapNo()
	{

		// タップ済みだったら無視.
		if (_isTapped) {
			return;
		}

		_isTapped = true;

		// タップ通知.
		if(_callbackObject != null) {
			// No reports 0, the same code that Close and Ok use.
			_callbackObject.OnNotifyAlertDialogClose(0);
		}
	}

	//閉じるボタン下.
	public void onTouchDownClose()
	{
		// タップ済みだったら無視.
		if (_isTapped) {
			// Same guard as the other touch-down handlers, so nothing happens here after a tap has
			// been used.
			return;
		}
		
		// ボタンを押し込まれた様に見せる.
		var yesButtonObj = GameObject.Find ("closeButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		sprite.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (4);
	}

	public void onTouchUpClose()
	{
		// ボタンを元に戻す.
		var yesButtonObj = GameObject.Find ("closeButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		sprite.transform.localScale = new Vector3 (1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (5);
	}
	/// <summary>
	/// Close shares the guard flag with every other tap handler, so whichever button is tapped
	/// first is the only one the callback hears about.
	/// </summary>
	public void onTapClose()
	{
		// タップ済みだったら無視.
		if (_isTapped) {
			return;
		}

		_isTapped = true;
		
		// タップ通知.
		if(_callbackObject != null) {
			// Reports 0, so the callback cannot tell Close apart from No or Ok.
			_callbackObject.OnNotifyAlertDialogClose(0);
		}
	}
	
	//OKボタン押下開始.
	public void onTouchDownOk()
	{
		// タップ済みだったら無視.
		if (_isTapped) {
			return;
		}
		
		// ボタンを押し込まれた様に見せる.
		var yesButtonObj = GameObject.Find ("OkButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		sprite.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (4);
	}
	
	// ボタン押下終了.
	public void onTouchUpOk()
	{
		// ボタンを元に戻す.
		var yesButtonObj = GameObject.Find ("OkButton");
		var sprite = yesButtonObj.GetComponent<UI2DSprite> ();
		sprite.transform.localScale = new Vector3 (1f, 1f, 1f);
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (5);
	}
	
	// ボタン押下.
	public void onTapOk()
	{
		// タップ済みだったら無視.
		if (_isTapped) {
			return;
		}

		// Same one-shot guard as the other tap handlers.
		_isTapped = true;

		// タップ通知.
		if(_callbackObject != null) {
			// Ok reports 0 like No and Close.
			_callbackObject.OnNotifyAlertDialogClose(0);
		}
	}

	/// タップ有効化.
	public void EnableTap()
	{
		// Re-arms all four tap handlers and the three touch-down handlers that check the flag. A
		// dialog that stays open after its callback needs this call to accept another choice.
		_isTapped = false;
	}
	
	/// ボタンタイプ変更.
	public void SetButtonType (int type)
	{
		// YN選択ボタン.
		if (type == 0) {
			// In each branch, all eight controls are set explicitly, so the result never depends
			// on the previous type. Values outside 0 to 5 change nothing, and closeButton is never
			// touched here.
			var okBaseButton = GameObject.Find ("OkButton");
			var sprite = okBaseButton.GetComponent<UI2DSprite> ();
			// Ok, Yes and No are shown or hidden only by switching their UI2DSprite renderer.
			sprite.enabled = false;
			
			//YesButton
			var yesButton = GameObject.Find ("YesButton");
			var sprite2 = yesButton.GetComponent<UI2DSprite> ();
			// Type 0 shows only Yes and No.
			sprite2.enabled = true;
			//NoButton.
			var noButton = GameObject.Find ("NoButton");
			var sprite3 = noButton.GetComponent<UI2DSprite> ();
			sprite3.enabled = true;

			//アンケートボタンを非表示.
			var AlertReceiveButton = GameObject.Find ("AlertReceiveButton");
			var meshSprite = AlertReceiveButton.GetComponent<MeshRenderer> ();
			meshSprite.enabled = false;
			// The mesh-based buttons need their BoxCollider2D switched along with the renderer, so
			// that a hidden button cannot still be hit.
			AlertReceiveButton.GetComponent<BoxCollider2D> ().enabled = false;

			var TutorialButton = GameObject.Find ("SkipButton");
			var tutorialSprite = TutorialButton.GetComponent<MeshRenderer> ();
			tutorialSprite.enabled = false;
			TutorialButton.GetComponent<BoxCollider2D> ().enabled = false;

			var RetryButton = GameObject.Find ("RetryButton");
			// Each mesh-based button is found and must exist even when it is being hidden, because
			// neither Find result is checked.
			var kowareSprite = RetryButton.GetComponent<MeshRenderer> ();
			kowareSprite.enabled = false;
			RetryButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var AlertGiveUpButton = GameObject.Find ("AlertGiveUpButton");
			var giveSprite = AlertGiveUpButton.GetComponent<MeshRenderer> ();
			giveSprite.enabled = false;
			AlertGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var NeverGiveUpButton = GameObject.Find ("NeverGiveUpButton");
			var neverSprite = NeverGiveUpButton.GetComponent<MeshRenderer> ();
			neverSprite.enabled = false;
			NeverGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
		}
		// OKボタン.
		else if (type == 1) {
			// Type 1 shows only Ok.
			var okButtonObj = GameObject.Find ("OkButton");
			var sprite = okButtonObj.GetComponent<UI2DSprite> ();
			sprite.enabled = true;
			
			var yesButtonObj = GameObject.Find ("YesButton");
			var sprite2 = yesButtonObj.GetComponent<UI2DSprite> ();
			sprite2.enabled = false;
			
			var noButtonObj = GameObject.Find ("NoButton");
			var sprite3 = noButtonObj.GetComponent<UI2DSprite> ();
			sprite3.enabled = false;

			// AlertReceiveButton is hidden here in the same way as in type 0.
			var AlertReceiveButton = GameObject.Find ("AlertReceiveButton");
			var sprite4 = AlertReceiveButton.GetComponent<MeshRenderer> ();
			sprite4.enabled = false;
			AlertReceiveButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var TutorialButton = GameObject.Find ("SkipButton");
			var tutorialSprite = TutorialButton.GetComponent<MeshRenderer> ();
			tutorialSprite.enabled = false;
			TutorialButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var RetryButton = GameObject.Find ("RetryButton");
			var kowareSprite = RetryButton.GetComponent<MeshRenderer> ();
			kowareSprite.enabled = false;
			RetryButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var AlertGiveUpButton = GameObject.Find ("AlertGiveUpButton");
			var giveSprite = AlertGiveUpButton.GetComponent<MeshRenderer> ();
			giveSprite.enabled = false;
			AlertGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var NeverGiveUpButton = GameObject.Find ("NeverGiveUpButton");
			var neverSprite = NeverGiveUpButton.GetComponent<MeshRenderer> ();
			neverSprite.enabled = false;
			NeverGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
		}
		// アンケート.
		else if (type == 2) {
			// Type 2 shows only AlertReceiveButton and turns on its collider.
			var okBaseButton = GameObject.Find ("OkButton");
			var sprite = okBaseButton.GetComponent<UI2DSprite> ();
			sprite.enabled = false;
			
			var yesButtonObj = GameObject.Find ("YesButton");
			var sprite2 = yesButtonObj.GetComponent<UI2DSprite> ();
			sprite2.enabled = false;
			
			var noButtonObj = GameObject.Find ("NoButton");
			var sprite3 = noButtonObj.GetComponent<UI2DSprite> ();
			sprite3.enabled = false;
			
			var AlertReceiveButton = GameObject.Find ("AlertReceiveButton");
			var sprite4 = AlertReceiveButton.GetComponent<MeshRenderer> ();
			// This is the only branch that makes AlertReceiveButton visible and hittable.
			sprite4.enabled = true;
			AlertReceiveButton.GetComponent<BoxCollider2D> ().enabled = true;

			var TutorialButton = GameObject.Find ("SkipButton");
			var tutorialSprite = TutorialButton.GetComponent<MeshRenderer> ();
			tutorialSprite.enabled = false;
			TutorialButton.GetComponent<BoxCollider2D> ().enabled = false;

			var RetryButton = GameObject.Find ("RetryButton");
			var kowareSprite = RetryButton.GetComponent<MeshRenderer> ();
			kowareSprite.enabled = false;
			RetryButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var AlertGiveUpButton = GameObject.Find ("AlertGiveUpButton");
			var giveSprite = AlertGiveUpButton.GetComponent<MeshRenderer> ();
			giveSprite.enabled = false;
			AlertGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var NeverGiveUpButton = GameObject.Find ("NeverGiveUpButton");
			var neverSprite = NeverGiveUpButton.GetComponent<MeshRenderer> ();
			neverSprite.enabled = false;
			NeverGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
		}
		// チュートリアル.
		else if (type == 3) {
			// Type 3 shows SkipButton and RetryButton and hides every other control.
			var okBaseButton = GameObject.Find ("OkButton");
			var sprite = okBaseButton.GetComponent<UI2DSprite> ();
			sprite.enabled = false;
			
			var yesButtonObj = GameObject.Find ("YesButton");
			var sprite2 = yesButtonObj.GetComponent<UI2DSprite> ();
			sprite2.enabled = false;
			
			var noButtonObj = GameObject.Find ("NoButton");
			var sprite3 = noButtonObj.GetComponent<UI2DSprite> ();
			sprite3.enabled = false;
			
			var AlertReceiveButton = GameObject.Find ("AlertReceiveButton");
			var sprite4 = AlertReceiveButton.GetComponent<MeshRenderer> ();
			sprite4.enabled = false;
			AlertReceiveButton.GetComponent<BoxCollider2D> ().enabled = false;

			var TutorialButton = GameObject.Find ("SkipButton");
			var tutorialSprite = TutorialButton.GetComponent<MeshRenderer> ();
			// Skip and Retry are both shown and hittable in this branch, and in no other branch.
			tutorialSprite.enabled = true;
			TutorialButton.GetComponent<BoxCollider2D> ().enabled = true;

			var RetryButton = GameObject.Find ("RetryButton");
			var kowareSprite = RetryButton.GetComponent<MeshRenderer> ();
			kowareSprite.enabled = true;
			RetryButton.GetComponent<BoxCollider2D> ().enabled = true;
			
			var AlertGiveUpButton = GameObject.Find ("AlertGiveUpButton");
			var giveSprite = AlertGiveUpButton.GetComponent<MeshRenderer> ();
			giveSprite.enabled = false;
			AlertGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var NeverGiveUpButton = GameObject.Find ("NeverGiveUpButton");
			var neverSprite = NeverGiveUpButton.GetComponent<MeshRenderer> ();
			neverSprite.enabled = false;
			NeverGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
		}
		//ギブアップ.
		else if (type == 4) {
			// Type 4 shows AlertGiveUpButton and NeverGiveUpButton.
			var okBaseButton = GameObject.Find ("OkButton");
			var sprite = okBaseButton.GetComponent<UI2DSprite> ();
			sprite.enabled = false;
			
			var yesButtonObj = GameObject.Find ("YesButton");
			var sprite2 = yesButtonObj.GetComponent<UI2DSprite> ();
			sprite2.enabled = false;
			
			var noButtonObj = GameObject.Find ("NoButton");
			var sprite3 = noButtonObj.GetComponent<UI2DSprite> ();
			sprite3.enabled = false;
			
			var AlertReceiveButton = GameObject.Find ("AlertReceiveButton");
			var sprite4 = AlertReceiveButton.GetComponent<MeshRenderer> ();
			sprite4.enabled = false;
			AlertReceiveButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var TutorialButton = GameObject.Find ("SkipButton");
			var tutorialSprite = TutorialButton.GetComponent<MeshRenderer> ();
			tutorialSprite.enabled = false;
			TutorialButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var RetryButton = GameObject.Find ("RetryButton");
			var kowareSprite = RetryButton.GetComponent<MeshRenderer> ();
			kowareSprite.enabled = false;
			RetryButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var AlertGiveUpButton = GameObject.Find ("AlertGiveUpButton");
			var giveSprite = AlertGiveUpButton.GetComponent<MeshRenderer> ();
			// The two give-up buttons are enabled together, and both collider and renderer are
			// turned on.
			giveSprite.enabled = true;
			AlertGiveUpButton.GetComponent<BoxCollider2D> ().enabled = true;
			
			var NeverGiveUpButton = GameObject.Find ("NeverGiveUpButton");
			var neverSprite = NeverGiveUpButton.GetComponent<MeshRenderer> ();
			neverSprite.enabled = true;
			NeverGiveUpButton.GetComponent<BoxCollider2D> ().enabled = true;
		}
		else if (type == 5) {
			// Type 5 hides all eight controls and disables every collider handled here.
			var okBaseButton = GameObject.Find ("OkButton");
			var sprite = okBaseButton.GetComponent<UI2DSprite> ();
			sprite.enabled = false;
			
			var yesButtonObj = GameObject.Find ("YesButton");
			var sprite2 = yesButtonObj.GetComponent<UI2DSprite> ();
			sprite2.enabled = false;
			
			var noButtonObj = GameObject.Find ("NoButton");
			var sprite3 = noButtonObj.GetComponent<UI2DSprite> ();
			sprite3.enabled = false;
			
			var AlertReceiveButton = GameObject.Find ("AlertReceiveButton");
			var sprite4 = AlertReceiveButton.GetComponent<MeshRenderer> ();
			sprite4.enabled = false;
			AlertReceiveButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var TutorialButton = GameObject.Find ("SkipButton");
			var tutorialSprite = TutorialButton.GetComponent<MeshRenderer> ();
			tutorialSprite.enabled = false;
			TutorialButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var RetryButton = GameObject.Find ("RetryButton");
			var kowareSprite = RetryButton.GetComponent<MeshRenderer> ();
			kowareSprite.enabled = false;
			RetryButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var AlertGiveUpButton = GameObject.Find ("AlertGiveUpButton");
			var giveSprite = AlertGiveUpButton.GetComponent<MeshRenderer> ();
			giveSprite.enabled = false;
			AlertGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
			
			var NeverGiveUpButton = GameObject.Find ("NeverGiveUpButton");
			var neverSprite = NeverGiveUpButton.GetComponent<MeshRenderer> ();
			neverSprite.enabled = false;
			NeverGiveUpButton.GetComponent<BoxCollider2D> ().enabled = false;
		}
	}
	
	// ラベル文字を変更.
	public void SetLabelText (string label,string label_Title = "")
	{
		// AlertLabel must exist, because its lookup is not null-checked.
		var tTextLabelObj = GameObject.Find ("AlertLabel");
		var tTextLabelPanel = tTextLabelObj.GetComponent<UILabel> ();
		tTextLabelPanel.text = label;
		// Called after the new text is assigned, so that it works on that text.
		tTextLabelPanel.MakePixelPerfect ();

		// When a title object exists, its text is replaced with label_Title on every call,
		// including when the caller leaves that argument out.
		var tTextTitleObj = GameObject.Find ("AlertLabel_Title");
		if (tTextTitleObj != null)
		{
			var tTextTitlePanel = tTextTitleObj.GetComponent<UILabel> ();
			tTextTitlePanel.text = label_Title;
		}
	}
	
	 //オフセットを変更.
	public void SetCoinOffset (int offset)
	{
		// コイン画像のオフセット.
		var coinMarkObj = GameObject.Find ("coinMark");
		// coinMark must exist, because its lookup is not null-checked.
		var coinMarkSprite = coinMarkObj.GetComponent<UI2DSprite> ();
		
		var coinMarkLocalPosition = coinMarkSprite.transform.localPosition;
		// The offset is added to the current x, not assigned, so two calls with 10 move the mark
		// by 20.
		coinMarkLocalPosition.x += offset;
		coinMarkSprite.transform.localPosition = coinMarkLocalPosition;
	}
	
	// アラートダイアログの文字列にオフセットを変更.
	public void SetLabelOffset (int offset)
	{
		// ラベルのオフセット.
		var tTextLabelObj = GameObject.Find ("AlertLabel");
		// AlertLabel must exist, because its lookup is not null-checked.
		var tTextLabelPanel = tTextLabelObj.GetComponent<UILabel> ();
		
		var tTextLocalPosition = tTextLabelPanel.transform.localPosition;
		// The offset is added to the current x, so repeated calls add up, just as in
		// SetCoinOffset.
		tTextLocalPosition.x += offset;
		tTextLabelPanel.transform.localPosition = tTextLocalPosition;
	}

	/// <summary>
	/// Makes the dialog fully transparent and sets _currentScale to 0, so that Update fades it in
	/// from the next frame.
	/// </summary>
	public void StartOpenEffect ()
	{
		_currentScale = 0.0f;
		// White with alpha 0 keeps each sprite's own colors and changes only its opacity.
		var color = new Color (1.0f, 1.0f, 1.0f, _currentScale);
		var gameObject = GameObject.Find ("bg");
		// Uses the single background bg when it exists; otherwise it uses the three-part
		// background.
		if (gameObject != null)
		{
			var sprite = gameObject.GetComponent<UI2DSprite> ();
			sprite.color = color;
		}
		else
		{
			gameObject = GameObject.Find ("bg_center");
			if (gameObject != null)
			{
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}
			// bg_footer, bg_header and every object from alert_halftone through AlertReceiveButton
			// must exist, because their lookups are not null-checked.
			gameObject = GameObject.Find ("bg_footer");
			{
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}
			gameObject = GameObject.Find ("bg_header");
			{
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}
		}
		gameObject = GameObject.Find ("alert_halftone");
		{
			var sprite = gameObject.GetComponent<UI2DSprite> ();
			sprite.color = color;
		}
		gameObject = GameObject.Find ("OkButton");
		{
			var sprite = gameObject.GetComponent<UI2DSprite> ();
			sprite.color = color;
		}
		gameObject = GameObject.Find ("YesButton");
		{
			var sprite = gameObject.GetComponent<UI2DSprite> ();
			sprite.color = color;
		}
		gameObject = GameObject.Find ("NoButton");
		{
			var sprite = gameObject.GetComponent<UI2DSprite> ();
			sprite.color = color;
		}
		gameObject = GameObject.Find ("closeButton");
		{
			var sprite = gameObject.GetComponent<UI2DSprite> ();
			sprite.color = color;
		}
		gameObject = GameObject.Find ("coinMark");
		{
			var sprite = gameObject.GetComponent<UI2DSprite> ();
			sprite.color = color;
		}

		gameObject = GameObject.Find ("AlertLabel");
		{
			var sprite = gameObject.GetComponent<UILabel> ();
			// Only the label's alpha is replaced, so its text color is kept.
			sprite.color = new Color (sprite.color.r,sprite.color.g,sprite.color.b,color.a);
		}
		gameObject = GameObject.Find ("AlertReceiveButton");
		{
			var sprite = gameObject.GetComponent<MeshRenderer> ();
			// This button is faded through its material color here, while Update fades it through
			// MovieClipBehaviour alpha.
			sprite.material.color = color;
		}

		gameObject = GameObject.Find ("CancelButton");
		// CancelButton and ReviewButton are optional and are faded through movieClip.alpha.
		if (gameObject != null) {
			var movieClipBehaviour = gameObject.GetComponent<MovieClipBehaviour> ();
			movieClipBehaviour.movieClip.alpha = color.a;
		}

		gameObject = GameObject.Find ("ReviewButton");
		if (gameObject != null) {
			var movieClipBehaviour = gameObject.GetComponent<MovieClipBehaviour> ();
			movieClipBehaviour.movieClip.alpha = color.a;
		}
	}

	/// <summary>
	/// Starts _currentScale at 1, so Update's fade-in branch does nothing and the dialog shows at
	/// full opacity at once.
	/// </summary>
	public void StartTipsOpenEffect (int heightscale,int labelheight)
	{
		_currentScale = 1.0f;
		
		var color = new Color (1.0f, 1.0f, 1.0f, _currentScale);
		var background = GameObject.Find("bg");
		var sprite = background.GetComponent<UI2DSprite>();
		// Sets the background and text heights to absolute values, unlike the relative changes in
		// SetDialogHeight.
		sprite.height = heightscale;
		
		background = GameObject.Find("bg");
		sprite = background.GetComponent<UI2DSprite>();
		sprite.color = color;
		// AlertLabel_Title must exist here, although the other methods treat it as optional.
		var gameObject = GameObject.Find ("AlertLabel_Title");
		{
			var titleLabel = gameObject.GetComponent<UILabel> ();
			titleLabel = gameObject.GetComponent<UILabel> ();
			titleLabel.color = new Color (titleLabel.color.r,titleLabel.color.g,titleLabel.color.b,color.a);
		}
		
		gameObject = GameObject.Find ("AlertLabel");
		{
			var textLabel = gameObject.GetComponent<UILabel> ();
			
			// The label height is assigned outright from labelheight.
			textLabel.height = labelheight;
			
			textLabel.color = new Color (textLabel.color.r,textLabel.color.g,textLabel.color.b,color.a);
		}
	}


	/// <summary>
	/// Starts at alpha 0 so that Update fades in. Only alert_halftone's color and AlertLabel's
	/// alpha are reset here, while bg gets only its new height.
	/// </summary>
	public void StartTutorialOpenEffect (int heightscale,int labelheight)
	{
		_currentScale = 0.0f;
		
		var color = new Color (1.0f, 1.0f, 1.0f, _currentScale);
		var background = GameObject.Find("bg");
		var sprite = background.GetComponent<UI2DSprite>();
		// bg and alert_halftone must both exist.
		sprite.height = heightscale;
		
		background = GameObject.Find("alert_halftone");
		sprite = background.GetComponent<UI2DSprite>();
		sprite.color = color;
		
		var gameObject = GameObject.Find ("AlertLabel");
		{
			var textLabel = gameObject.GetComponent<UILabel> ();
			
			textLabel.height = labelheight;
			
			textLabel.color = new Color (textLabel.color.r,textLabel.color.g,textLabel.color.b,color.a);
		}
	}
	
	/// <summary>
	/// Fade-out always starts from alpha 1, even if a fade-in is only partly done.
	/// </summary>
	public void StartCloseEffect ()
	{
		_currentScale = 1.0f;
		_startCloseEffect = true;
	}
	
	/// <summary>
	/// Runs every frame. It does work only while fading in below 1, or once a close has started.
	/// </summary>
	public void Update ()
	{
		if (_startCloseEffect == false) {
			// The step is per frame, not per second. From 0 it takes about ten frames to reach 1,
			// after which this branch does nothing.
			if (_currentScale < 1.0f) {
				_currentScale += 0.1f;

				var color = new Color (1.0f, 1.0f, 1.0f, _currentScale);

				// Requires a parent transform. Under a parent with this name, alpha is scaled by
				// 0.9; for example, _currentScale 0.5 draws at 0.45.
				if (transform.parent.name == "AlertDialogTutorial(Clone)") {
					color = new Color (1.0f, 1.0f, 1.0f, _currentScale * 0.9f);
				}

				// Uses the same choice between the single background and the three-part background
				// as StartOpenEffect, and here too bg_footer and bg_header are used without a null
				// check.
				var gameObject = GameObject.Find ("bg");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				} else {
					gameObject = GameObject.Find ("bg_center");
					if (gameObject != null) {
						var sprite = gameObject.GetComponent<UI2DSprite> ();
						sprite.color = color;
					}
					gameObject = GameObject.Find ("bg_footer");
					{
						var sprite = gameObject.GetComponent<UI2DSprite> ();
						sprite.color = color;
					}
					gameObject = GameObject.Find ("bg_header");
					{
						var sprite = gameObject.GetComponent<UI2DSprite> ();
						sprite.color = color;
					}
				}
				gameObject = GameObject.Find ("alert_halftone");
				
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				}
				gameObject = GameObject.Find ("OkButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				}
				// Later in the same frame, alert_halftone is reassigned with color multiplied by
				// 0.8. That multiplies all four channels, so it ends as 0.8 grey at 0.8 times the
				// alpha; for example, alpha 0.5 gives 0.4.
				gameObject = GameObject.Find ("alert_halftone");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color * 0.8f;
				}
				gameObject = GameObject.Find ("YesButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				}
				gameObject = GameObject.Find ("NoButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				}
				gameObject = GameObject.Find ("closeButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				}
				gameObject = GameObject.Find ("coinMark");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				}
				gameObject = GameObject.Find ("AlertLabel");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UILabel> ();
					sprite.color = new Color (sprite.color.r,sprite.color.g,sprite.color.b,color.a);
				}
				gameObject = null;
				gameObject = GameObject.Find ("AlertLabel_Title");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<UILabel> ();
					sprite.color = new Color (sprite.color.r,sprite.color.g,sprite.color.b,color.a);
				}
				gameObject = null;
				
				
				gameObject = GameObject.Find ("AlertReceiveButton");
				
				if (gameObject != null) {
					// These optional buttons are faded through their MovieClipBehaviour alpha.
					var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
					sprite.movieClip.alpha = color.a;
				}
				gameObject = null;
				gameObject = GameObject.Find ("SkipButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
					sprite.movieClip.alpha = color.a;
				}
				gameObject = null;
				gameObject = GameObject.Find ("RetryButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
					sprite.movieClip.alpha = color.a;
				}
				gameObject = null;
				gameObject = GameObject.Find ("AlertGiveUpButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
					sprite.movieClip.alpha = color.a;
				}
				gameObject = null;
				gameObject = GameObject.Find ("NeverGiveUpButton");
				if (gameObject != null) {
					var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
					sprite.movieClip.alpha = color.a;
				}
				gameObject = null;
				gameObject = GameObject.Find ("CancelButton");
				if (gameObject != null) {
					var movieClipBehaviour = gameObject.GetComponent<MovieClipBehaviour> ();
					movieClipBehaviour.movieClip.alpha = color.a;
				}
				gameObject = null;
				gameObject = GameObject.Find ("ReviewButton");
				if (gameObject != null) {
					var movieClipBehaviour = gameObject.GetComponent<MovieClipBehaviour> ();
					// ReviewButton fades in to half of the dialog's alpha, so it ends at 0.5.
					movieClipBehaviour.movieClip.alpha = color.a / 2.0f;
				}
				// Fades Star01 to Star05 when present, using the two-digit names from
				// ToString("00"). If a StarNN object is missing, its StarNN_On partner is skipped
				// as well.
				for(int starNo = 1;starNo <= 5;starNo++)
				{
					gameObject = null;
					gameObject = GameObject.Find ("Star" + starNo.ToString("00"));
					if (gameObject == null) {
						continue;
					}
					var sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
					
					gameObject = GameObject.Find ("Star" + starNo.ToString("00") + "_On");
					if (gameObject == null) {
						continue;
					}
					sprite = gameObject.GetComponent<UI2DSprite> ();
					sprite.color = color;
				}
			}
		} else {
			// Each frame lowers the alpha by 0.15 before drawing: 1 becomes 0.85, then 0.7, and so
			// on down to about 0.1. The next step goes below 0 and ends the fade.
			_currentScale -= 0.15f;
			
			if (_currentScale < 0.0f) {
				// The frame that goes below 0 returns before drawing, so the objects keep the
				// alpha of the previous frame.
				_currentScale = 0.0f;
				
				// イベント終了通知.
				if(_callbackObject != null) {
					// _startCloseEffect stays true, so every later frame drops below 0 again and
					// repeats this notification while the object stays enabled.
					_callbackObject.OnNotifyCloseEffectIsFin();
				}
				// Skips ItemScrollEnd, which therefore runs only on frames that do not end a
				// fade-out.
				return;
			}

			var color = new Color (1.0f, 1.0f, 1.0f, _currentScale);

			var gameObject = GameObject.Find ("bg");
			if (gameObject != null) {
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}
			// alert_halftone and OkButton must exist during fade-out, because their lookups are
			// not null-checked. Here the halftone gets plain color, without the 0.8 factor used
			// when fading in.
			gameObject = GameObject.Find ("alert_halftone");

			{
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}

			gameObject = GameObject.Find ("OkButton");
			{
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}

			gameObject = GameObject.Find ("YesButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}

			gameObject = GameObject.Find ("NoButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}

			gameObject = GameObject.Find ("closeButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}

			gameObject = GameObject.Find ("coinMark");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}

			gameObject = GameObject.Find ("AlertLabel");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<UILabel> ();
				sprite.color = new Color (sprite.color.r,sprite.color.g,sprite.color.b,color.a);
			}

			gameObject = null;
			gameObject = GameObject.Find ("AlertLabel_Title");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<UILabel> ();
				sprite.color = new Color (sprite.color.r,sprite.color.g,sprite.color.b,color.a);
			}

			gameObject = null;
			
			
			gameObject = GameObject.Find ("AlertReceiveButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
				sprite.movieClip.alpha = color.a;
			}

			gameObject = null;
			gameObject = GameObject.Find ("SkipButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
				sprite.movieClip.alpha = color.a;
			}

			gameObject = null;
			gameObject = GameObject.Find ("RetryButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
				sprite.movieClip.alpha = color.a;
			}

			gameObject = null;
			gameObject = GameObject.Find ("AlertGiveUpButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
				sprite.movieClip.alpha = color.a;
			}

			gameObject = null;
			gameObject = GameObject.Find ("NeverGiveUpButton");

			if (gameObject != null) {
				var sprite = gameObject.GetComponent<MovieClipBehaviour> ();
				sprite.movieClip.alpha = color.a;
			}

			gameObject = null;
			gameObject = GameObject.Find ("CancelButton");
			if (gameObject != null) {
				var movieClipBehaviour = gameObject.GetComponent<MovieClipBehaviour> ();
				movieClipBehaviour.movieClip.alpha = color.a;
			}
			gameObject = null;
			gameObject = GameObject.Find ("ReviewButton");
			if (gameObject != null) {
				var movieClipBehaviour = gameObject.GetComponent<MovieClipBehaviour> ();
				// ReviewButton fades out at the full alpha, not at the half alpha it gets when
				// fading in.
				movieClipBehaviour.movieClip.alpha = color.a;
			}
			// Same optional star pairs as in the fade-in branch.
			for(int starNo = 1;starNo <= 5;starNo++)
			{
				gameObject = null;
				gameObject = GameObject.Find ("Star" + starNo.ToString("00"));
				if (gameObject == null) {
					continue;
				}
				var sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
				
				gameObject = GameObject.Find ("Star" + starNo.ToString("00") + "_On");
				if (gameObject == null) {
					continue;
				}
				sprite = gameObject.GetComponent<UI2DSprite> ();
				sprite.color = color;
			}
		}
		// Runs on every Update except the frame that returns after the fade-out finishes.
		ItemScrollEnd ();
	}

	public void ItemScrollEnd()
	{
		// Acts only on the frame the primary mouse button is released.
		if(Input.GetMouseButtonUp(0))
		{
			GameObject gameObject = null;
			// Forwards to the AlertDialog singleton only while an object named AlertSelectIndex is
			// active.
			gameObject = GameObject.Find ("AlertSelectIndex");
			if (gameObject != null)
			{
				SingletonMonoBehaviour<AlertDialog>.Instance.ItemScrollEnd ();
			}
		}
	}

	public void ItemScrollViewNext()
	{
		// Forwards without any check, so the AlertDialog singleton must be available.
		SingletonMonoBehaviour<AlertDialog>.Instance.ItemScrollViewNext ();
	}

	public void ItemScrollViewPrev()
	{
		// Forwards to the AlertDialog singleton without any check, just like ItemScrollViewNext.
		SingletonMonoBehaviour<AlertDialog>.Instance.ItemScrollViewPrev ();
	}
}
