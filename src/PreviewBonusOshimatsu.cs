using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Base;
using Framework.Objects;

/// <summary>
/// Previews a bonus character earned by rarity, shows a reward popup, and calls the completion
/// callback.
/// </summary>
public class PreviewBonusOshimatsu : MonoBehaviour
{
	/// <summary>
	/// キャラクター情報を表示するオブジェクト
	/// </summary>
	private GameObject charaObj;

	/// <summary>
	/// 結果表示のオブジェクト
	/// </summary>
	private GameObject ResultObj;

	/// <summary>
	/// 廃棄アイテム表示のオブジェクト
	/// </summary>
	private GameObject ItemObj;

	/// <summary>
	/// 当たり判定用のオブジェクト
	/// </summary>
	private GameObject ColliderObj;

	/// <summary>
	/// OKボタンの表示オブジェクト
	/// </summary>
	private GameObject OKBtn;

	/// <summary>
	/// EndButton
	/// </summary>
	private GameObject EndBtn;
	
	/// <summary>
	/// TouchObj
	/// </summary>
	private GameObject TouchObj;

	/// <summary>
	/// 演出に使用するFlash
	/// </summary>
	[SerializeField]
	private MovieClipBehaviour movie;

	/// <summary>
	/// キャラクター情報
	/// </summary>
	[SerializeField]
	private MovieClipBehaviour movieTelop;

	[SerializeField]
	private MovieClipBehaviour movieBack;

	/// <summary>
	/// 白い画面
	/// </summary>
	[SerializeField]
	private UITweener twWhite;

	/// <summary>
	/// 背景画像
	/// </summary>
	[SerializeField]
	private Texture[] bgTexture;

	[SerializeField]
	private Texture[] resultBgTexture;

	/// <summary>
	/// チケット表示
	/// </summary>
	/// 
	[SerializeField]
	private UISprite ticket;

	/// <summary>
	/// タップ画像
	/// </summary>
	[SerializeField]
	private UISprite tapSprite;

	[SerializeField]
	private UITexture backGround;
	private UITexture resultBackGround;
	private GameObject _backgroundPreviewRootObject;

	private OnComplete _callback;

	/// <summary>
	/// 何か押下スキップ制御
	/// </summary>
	private bool touchFlag;

	/// <summary>
	/// キャラクター用SWFの読み込みが終了したかどうか
	/// </summary>
	private bool _animationLoaded;
	
	/// <summary>
	/// 最初のOKボタンが押されたかどうか
	/// </summary>
	private bool _isPushedFirstOKButton;

	/// <summary>
	/// おみくじの結果演出を終了するコールバックです。
	/// </summary>
	public delegate void OnComplete ();

	/// <summary>
	/// The carousel of a bonus preview, which calls back once the player has gone through it.
	/// </summary>
	public Carousel Carousel {
		get { return GetComponentInChildren<Carousel>(); }
	}

	/// <summary>
	/// Shows the bonus character's thumbnail (a sprite name) as the preview.
	/// </summary>
	public void SetPreviewOshimatsu(string resName) {
		transform.Find("Panel_Result/Chara").GetComponent<UISprite>().spriteName = resName;
	}
	
	
	/// <summary>
	/// Buttons and the collider start hidden; OkBtn is shown only once the telop wipe ends.
	/// </summary>
	void Start() {
		ResultObj = transform.Find ("Panel_Result").gameObject;


		OKBtn = ResultObj.transform.Find ("OkBtn").gameObject;
		EndBtn = ResultObj.transform.Find ("EndBtn").gameObject;
		ItemObj = transform.Find ("Panel_GachaItem").gameObject;
		ColliderObj = transform.Find ("ColliderCamera").gameObject;
		ColliderObj.SetActive (false);
		OKBtn.SetActive (false);
		EndBtn.SetActive(false);


		movieTelop.gameObject.SetActive( false );

		// ラベルは使用しない
		UILabel label = ResultObj.transform.Find("Label").GetComponent<UILabel>();
		label.text = string.Empty;
	
		twWhite.ResetToBeginning();
		twWhite.Play();
	}
	
	// Update is called once per frame
	void Update() {

	}
	
	
	/// <summary>
	/// The callback fires once the sequence finishes, after the popup is confirmed.
	/// </summary>
	public void StartPreview( int oshimatsuId, OnComplete callback )
	{
		_callback = callback;
		
		StartCoroutine( ShowResult( oshimatsuId ) );
	}
	
	
	IEnumerator ShowResult( int oshimatsuId )
	{
		// キャラ表示
		yield return StartCoroutine( ShowCharacter( oshimatsuId ) );

		// 当選演出
		yield return StartCoroutine( ShowPopup( oshimatsuId ) );

		// 終了
		yield return StartCoroutine( FinShowResult() );
	}
	
	IEnumerator FinShowResult()
	{
		Destroy (charaObj);
		Destroy(_backgroundPreviewRootObject);
		ItemObj.SetActive (false);

		if(_callback != null){
			_callback();
		}
		
		yield return null;
	}

	/// <summary>
	/// キャラクターのアニメーションを表示させます。
	/// </summary>
	/// <param name="oshimatsuId">推し松 ID.</param>
	IEnumerator ShowCharacter( int oshimatsuId )
	{
		
		yield return new WaitForSeconds(0.6f);
	
		GameObject backgroundPreviewRoot = Resources.Load( "Pazzle/Prefabs/LongWidthRootForPreviewCharacter" ) as GameObject;
		_backgroundPreviewRootObject = GameObject.Instantiate( backgroundPreviewRoot ) as GameObject;
	
		resultBackGround = GameObject.Find("ResultTexture").GetComponent<UITexture>();
		resultBackGround.gameObject.SetActive(true);
		
		movieBack.movieClip.gotoAndStop( 1 );
	
		GameObject container = ResultObj.transform.Find ("Chara").gameObject;
		
		UILabel charaName = ResultObj.transform.Find("Label").GetComponent<UILabel>();
		
		Game.Scripts.Common.Data.OsomatsuData data = Game.Scripts.Common.Data.OsomatsuRepositories.Instance.GetOsomatsuDataAtId( oshimatsuId );
		string crtLabel = string.Empty;
		
		// 値をあらかじめ消しておく
		charaName.text = string.Empty;
		
		int index = 0;
		movieTelop.gameObject.SetActive( true );
		
		// Rarities 2 to 4 map to index 0 to 2 and Display1 to Display3. Any other rarity keeps
		// index 0 with no wipe label, so the wait for crtLabel is skipped.
		if(data.rarity == 2){
			index = 0;
			movieBack.movieClip.gotoAndPlay( "Display1" );
			movieTelop.movieClip.gotoAndPlay( "Display1" );
			crtLabel = "Display1_end";
		}
		else if(data.rarity == 3){
			index = 1;
			movieBack.movieClip.gotoAndPlay( "Display2" );
			movieTelop.movieClip.gotoAndPlay( "Display2" );
			crtLabel = "Display2_end";
		}
		else if(data.rarity == 4){
			index = 2;
			movieBack.movieClip.gotoAndPlay( "Display3" );
			movieTelop.movieClip.gotoAndPlay( "Display3" );
			crtLabel = "Display3_end";
		}
		resultBackGround.mainTexture = resultBgTexture[index];
		resultBackGround.MakePixelPerfect();

		yield return new WaitForSeconds(1.0f);

		_animationLoaded = false;

		// The load callback sets the first pose and releases the wait below.
		charaObj = Game.Scripts.Common.Objects.CharaAnimation.CreateWithExternalSwf( oshimatsuId, container.transform, delegate (MovieClipBehaviourBase.MCBBEvent e, MovieClipBehaviourBase target) {
			
			charaObj.GetComponent< Game.Scripts.Common.Objects.CharaAnimation >().ChangeAnimation( "Stop1" );
			_animationLoaded = true;
			
		} );


		while( !_animationLoaded )
		{
			yield return null;
		}
		
		charaObj.layer = LayerMask.NameToLayer( "FlashDialog" );
		// A render queue of 3500 draws the character above the standard transparent queue.
		charaObj.GetComponent< Game.Scripts.Common.Objects.CharaAnimation >().rqueue = 3500;
		
		if(data.rarity == 2){
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( 42 );
		}else if(data.rarity == 3){
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( 43 );
		}else {
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( 44 );
		}
		
		
		
		yield return new WaitForSeconds(0.7f);

		charaName.text = data.name;
		charaName.MakePixelPerfect();
		
		// ワイプが終了するまで待機
		while( !string.IsNullOrEmpty( crtLabel ) && movieTelop.movieClip.currentLabel != crtLabel  )
		{
			yield return null;
		}

		_isPushedFirstOKButton = false;

		// 終了まで待機
		OKBtn.SetActive (true);
		while( true ) {
			// ボタン押下
			if(_isPushedFirstOKButton){
				break;
			}
			
			yield return null;
		}

	}

	/// <summary>
	/// 当選のポップアップを表示させます。
	/// </summary>
	/// <param name="oshimatsuId">推し松 ID.</param>
	IEnumerator ShowPopup( int oshimatsuId ) {


		Game.Scripts.Common.Data.OsomatsuData data = Game.Scripts.Common.Data.OsomatsuRepositories.Instance.GetOsomatsuDataAtId( oshimatsuId );
		bool doneCallback = false;
		
		
		string	message = "スコアアタック報酬\n\n";
		message = message + "「" + data.name + "」";
		message += "\nをGETしました！\n推し松画面をご確認ください。";

		CommonDialog.Open( DialogType.SIZE_L_OK, message, delegate( DialogResult result ) {

			doneCallback = true;
		} );


		

		while( !doneCallback ) {
			yield return null;
		}
		
	}

	
	// Buttons イベント用
	/// <summary>
	/// Raises the on click event event.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void OnClickEvent (GameObject obj) {


		switch (obj.name) {
			// OkBtn falls through to Touch, so both play SE 4 and release the OK wait.
			case "OkBtn" :

			case "Touch" :
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE( 4 );
			_isPushedFirstOKButton = true;
				break;
		}
	}


}
