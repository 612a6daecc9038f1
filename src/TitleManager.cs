/*
 * Runs the title scene. Initialize starts an automatic backup, shows the banner, schedules the
 * logo animation and an optional publicity banner, and writes the Android version name into a
 * label; it completes through finishInitialize once title voices are set up. Each OnEnter retries
 * one stored purchase receipt after ten minutes and removes it from the '|'-separated queue once
 * the server answers OK or NG. Button clicks start the game (or open the take-over dialog while a
 * take-over is pending), open help or open the take-over dialog. Other helpers cover user-id
 * registration with key=value replies, a request timeout watcher, plugin coin polling and a
 * data-download watcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Action;
using Framework.Net;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using Game.Scripts.Title;
using UnityEngine;
using JsonData = LitJson.JsonData;

/// <summary>
/// 起動時のメニューへ移行するために初期化を行うクラス.
/// </summary>
public class TitleManager : MtSceneBase
{
	#region Define

	private const string CONNECT_URL_UID = "http://app.example/app/index.php";
	private const string CONNECT_URL = "http://app.example/api/index.php";

	private const string APP_CODE = "ADP";

	/// <summary>
	/// Selects how PostId reads a reply; only CONNECT_USER_ID is handled there.
	/// </summary>
	private enum CONNECT_PARAM
	{
		CONNECT_USER_ID,
		CONNECT_LOGINBONUS,
	}

	#endregion

	#region CurrentStatus

	/// <summary>
	/// 現在のステータス.
	/// </summary>
	public enum CurrentStatus
	{
		IN_CONNECTING = 0, // 通信中.
		ERROR, // エラー.
		SUCCESS, // 成功.
		NODATA, // データ未取得
	}

	#endregion

	#region Variables

	public Dictionary<string, int> LoginDataDictionary { get; private set;}

	DateTime _LastTime;
	/// <summary>
	/// GetLastDay fills year, month, day, hour and help day from PlayerPrefs.
	/// </summary>
	private int savedYear, savedMonth, savedDay, savedHour, savedMinute, savedSecond, savedHelpDay;

	//花火 アニメーション設定
	private GameObject animcontent;

	private bool isStart;
	private bool animstart;
	private bool loadanim;
	private int openingMovieflag;
	private float timer;

	// TapJoyポイント
	private float _checkEarnedTapJoyTime;
	private bool _showTapJoy;				// TapJoy用ダイアログ表示中.
	private bool _showAlert;				// TapJoyアラート閉じまである.

    // 現在のステータス.
    private CurrentStatus _currentStatus;
    /// <summary>
    /// Key/value pairs parsed by GetParam from the last registration reply.
    /// </summary>
    private Hashtable mGetParam;

	#endregion

	#region Unity event method

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		Initialize();
	}

	public override bool Initialize()
	{
		if( !base.Initialize() ) return false;

		// 自動引継ぎ処理
		new OsomatsuBackup().Run();

		// バナー表示
		PluginManager.Instance.ShowBanner();

		AppDirector.Instance.SetStart( true );

		TitleManager me = this;
		// After 1.5 s the logo clip plays its Display label. When AppConfig.showMatsu2Dialog is 1,
		// the banner texture is requested into TxtBanner and the publicity dialog opens at once,
		// without waiting for the download.
		CustomAction.Instance.CallWaitForSeconds(
			1.5f,
			delegate()
			{
				// タイトルロゴ再生
				me.transform.Find( "Camera" ).Find( "TitleUniSWF" ).GetComponent< MovieClipBehaviour >().movieClip.gotoAndPlay( "Display" );

				if( AppConfig.showMatsu2Dialog == 1 )
				{
					NetConnection www = new NetConnection( AppDirector.Instance, URL.PUZZ_2_TEX_URL );
					www.OnDone = delegate( WWW res )
					{
						UITexture texObject = GameObject.Find( "TxtBanner" ).GetComponent< UITexture >();
						texObject.mainTexture = res.texture;
						texObject.MakePixelPerfect();
					};

					www.Request();

					MatsuPublicityDialog.Open( ( DialogResult result ) => {} );
				}
			}
		);

		// The version text comes from Android's PackageInfo through JNI, so this line depends on
		// running on Android.
		transform.Find( "Camera" ).Find( "Label" ).GetComponent< UILabel >().text = "ver " + GetAppVersionNameAndroid();

		// リーブサウンドのセットアップ.
		AppSound.SetupLeaveVoices( null );

		// ボイスのセットアップ処理
		AppSound.SetupTitleVoices(
			delegate( string name )
			{
				// Initialization completes only when the voice setup reports back.
				finishInitialize();
			}
		);

		return true;
	}

	public override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Retries the oldest saved purchase receipt. ReceiptSendTime holds the Unix time of the last
	/// attempt, with 0 meaning none is pending, and a retry happens once 600 s have passed; for
	/// example, a stamp of 1000 allows sending from 1600 on. ReceiptData is a '|'-separated list of
	/// productId#orderId entries, and only the first is sent per visit.
	/// </summary>
	public override void OnEnter()
	{
		base.OnEnter();

		// リザルトデータ送信タイマー時間取得
		long rsTimer = int.Parse( PlayerRepositories.Instance.ReceiptSendTime );

		// データが存在しない場合は処理を行わない
		if( rsTimer == 0 ) return;

		// 現在時間取得
		long now = Framework.Utils.DateUtil.DateTimeToUnixTime( AppDirector.Instance.GetCurrentDateTime() );

		// 一定時間経過している場合は送信処理
		if( rsTimer + 600 <= now )
        {
			// レシートデータなし
			if( PlayerRepositories.Instance.ReceiptData == string.Empty )
			{
				PlayerRepositories.Instance.ReceiptSendTime = "0";
				return;
			}

			// レシートチェック中は処理しない
			if( User.Iab.IabService.WaitFotReceiptCheck() ) return;

			// 先頭から一件取得
			string firstReceipt = PlayerRepositories.Instance.ReceiptData.Split( '|' )[ 0 ];

			// レシートからデータ分解（商品ID）
			string productId = firstReceipt.Split( '#' )[ 0 ];

			// レシートからデータ分解（レシート）
			string orderId = firstReceipt.Split( '#' )[ 1 ];

			// Sends the order id. OK shows a dialog with the count parsed from the product id and
			// refreshes the matsu label on close, NG drops the entry, and anything else keeps it
			// for the next retry. The stamp then becomes now, or 0 when the queue is empty.
			API.Purchase(
				( API.Result result, JsonData data ) =>
				{
					int procSts = 0;

					if( (string)(data[ "success" ]) == "OK" ) // 正常
					{
						procSts = 1;

						// アイテム反映処理
						int matsuCount = AddItem( productId );

						CommonDialog.Open(
							DialogType.SIZE_S_OK,
							string.Format("取得できなかった\n松{0}個が反映されました。", matsuCount),
							( DialogResult result2 ) =>
							{
								// 松残数更新
								HeaderFooterManager.Instance.SetMatsuLabelText( PlayerRepositories.Instance.matsuAllCountForView );
							}
						);
					}
					else if( (string)(data[ "success" ]) == "NG" ) // レシートデータ破損
					{
						procSts = 1;
					}
					else // ネットワークエラー
					{
						procSts = 0;
					}

					if( procSts == 1 )
					{
						// Rebuilds the list without every entry equal to the sent one; for
						// example, a#1|b#2 after sending a#1 becomes b#2.
						string[] receiptData = PlayerRepositories.Instance.ReceiptData.Split( '|' );
						string saveData = string.Empty;

						for( int i = 0; i < receiptData.Length; i++ )
						{
							if( receiptData[ i ] == firstReceipt ) continue;

							if( saveData != string.Empty ) saveData += "|";
							saveData += receiptData[ i ];
						}

						PlayerRepositories.Instance.ReceiptData = saveData;
					}

					if( PlayerRepositories.Instance.ReceiptData == string.Empty )
	                {
	                    PlayerRepositories.Instance.ReceiptSendTime = "0";
	                }
	                else
	                {
	                    PlayerRepositories.Instance.ReceiptSendTime = now.ToString();
	                }
				},
				orderId
			);
        }
        else
        {
			// まだ時間がある
		}
	}

	#endregion

	#region Event handler

	/// <summary>
	/// Dispatches on the clicked object's name; unknown names do nothing.
	/// </summary>
	public void OnClickEvent( GameObject obj )
	{
		if( obj != null )
		{
			var targetName = obj.gameObject.name;

			switch( targetName )
			{
			case "StartButton":
				// While a take-over is pending the game cannot start, and the take-over dialog
				// opens instead.
				if( AppDirector.Instance.IsDuringTakeOver() )
				{
					Game.Scripts.Title.TakeOverView.Open();
				}
				else
				{
					TouchInterceptor.Lock();

					Debug.Log( "ボイス再生終了" );

					// Touch stays locked until the title voice reports ENDED, and other audio
					// events are ignored. After that, players whose nickname flag is 0 go to the
					// nickname scene and all others go to the main scene.
					AppSound.PlayVoiceForTitle(
						delegate( Qualaro.Unity.Media.QUALARO_AudioEventType type, Qualaro.Unity.Media.QUALARO_AudioEventTarget target )
						{
							if( !type.Equals( Qualaro.Unity.Media.QUALARO_AudioEventType.ENDED ) ) return;

							Debug.Log( "ボイス再生終了" );

							TouchInterceptor.Unlock();

							int nicknameSet = PlayerPrefs.GetInt( "__Setup_Nickname__", 0 );
							string scname = "";

							if( nicknameSet == 0 ) scname = SN_NICKNAME;
							else scname = SN_MAIN;

							TestGlobalData.Instance.displayUpdateFlg = true;

							SceneLoadManager.Instance.LoadStart( scname );
						}
					);
				}
				break;
			case "HelpButton":
				PluginManager.Instance.ShowWebView( URL.WEB_URL_HELP );
				break;
			case "TakeOverButton":
				Game.Scripts.Title.TakeOverView.Open();
				break;
			default:
				break;
			}
		}
	}

	#endregion

	#region Privete methods

	/// <summary>
	/// ステータスの取得.
	/// </summary>
	public CurrentStatus GetStatus()
	{
		return _currentStatus;
	}

	// 通信開始.
	private void StartWWW()
	{
		// A new user id is requested only when the stored id or access token is missing; otherwise
		// nothing is sent.
		WWWForm form = new WWWForm();

		if( string.IsNullOrEmpty( BonusManager.Instance.GetUserId() ) || string.IsNullOrEmpty( BonusManager.Instance.GetAccessToken() ) )
		{// UserIDとアクセストークンがない場合は、Useridを取得する.
			form.AddField( "proc", "create_user" );
			form.AddField( "app_code", APP_CODE );
			form.AddField( "pw", "YOUR_PASSWORD" );
			StartCoroutine( PostId( CONNECT_URL_UID, form, CONNECT_PARAM.CONNECT_USER_ID ) );
		}
	}

	/// <summary>
	/// Waits frame by frame for the request, then for CONNECT_USER_ID parses the body and stores
	/// app_uid and access_token when status is OK. A network error, null body or non-OK status sets
	/// _currentStatus to ERROR, and the request is disposed after every branch.
	/// </summary>
	private IEnumerator PostId( string url, WWWForm wwwForm, CONNECT_PARAM param )
	{
		WWW www = null;

		// 通信開始.
		if( wwwForm != null )
		{
			www = new WWW( url, wwwForm );
		}
		else
		{
			www = new WWW( url );
		}

		while( !www.isDone )
		{
			yield return null;
		}

		if( www.error == null )
		{
			if( www.text != null )
			{
				if( param == CONNECT_PARAM.CONNECT_USER_ID )
				{// UserID取得状態.
					mGetParam = GetParam( www.text );
					var status = mGetParam[ "status" ] as string;

					if( status != null && status.Equals( "OK" ) )
					{
						//	取得した情報
						BonusManager.Instance.SetUserId( mGetParam[ "app_uid" ] as string );
						BonusManager.Instance.SetAccessToken( mGetParam[ "access_token" ] as string );
					}
					else
					{
						_currentStatus = CurrentStatus.ERROR;
					}
				}
			}
			else
			{
				_currentStatus = CurrentStatus.ERROR;
			}
		}
		else
		{
			_currentStatus = CurrentStatus.ERROR;
		}
		www.Dispose();

		yield return null;
	}

	// 取得したデータを振り分ける.
	private Hashtable GetParam( string text )
	{
		// スペース削除.
		string textData = text.Replace( " ", "" );

		// 要素ごと分割.
		string[] buffer = textData.Split( ( "\r" + "\n" + "=" ).ToCharArray() );

		// keyとvalueに分割.
		List<string> list = new List<string>();
		Hashtable hashtable = new Hashtable();

		// Removes spaces, splits on CR, LF and '=', and pairs each even-index token as a key with
		// the next token as its value; for example, lines status=OK and app_uid=7 give status → OK
		// and app_uid → 7. A trailing unpaired token is dropped, and a repeated key makes
		// Hashtable.Add throw.
		for( int i = 0; i < buffer.Length; i++ )
		{
			if( i % 2 == 0 )
			{
				list.Add( buffer[ i ] );
			}
			else
			{
				hashtable.Add( buffer[ i - 1 ], buffer[ i ] );
			}
		}

		return hashtable;
	}

	public void StartConnecting()
	{
	}

	// アプリ起動した時の通信
	private IEnumerator ResponceCheckForTimeOutWWW( WWW www, float timeout )
	{
		// Polls each frame, and if the request is still unfinished once timeout seconds have
		// passed, the status becomes ERROR and the wait ends without touching the request itself.
		float requestTime = Time.time;

		while( !www.isDone )
		{
			if( Time.time - requestTime < timeout )
			{
				yield return null;
			}
			else
			{
				// timeover?
				_currentStatus = CurrentStatus.ERROR;
				break;
			}
		}

		yield return null;
	}

	//=========================================================================
	public void GetLastDay()
	{
		// Missing keys read as 0.
		savedYear = PlayerPrefs.GetInt( "__LifeRepositories__LastTime__Year",  0 );
		savedMonth = PlayerPrefs.GetInt( "__LifeRepositories__LastTime__Month", 0 );
		savedDay = PlayerPrefs.GetInt( "__LifeRepositories__LastTime__Day",   0 );
		savedHour = PlayerPrefs.GetInt( "__LifeRepositories__LastTime__Hour",  0 );
		savedHelpDay = PlayerPrefs.GetInt( "__LifeRepositories_LastHelp_Day",  0 );
	}

	// ゆるコイン獲得処理
	private void UpdateEarnedTapJoy()
	{
		// TapJoy獲得数取得.
		int amountTapJoy = PluginManager.GetAmountTapJoy();
		// A positive amount from the plugin is added as coins, then cleared in the plugin and
		// announced; _showAlert stays true until the alert reports CLOSED.
		if( amountTapJoy > 0 )
		{
			// ゆるコイン加算
			ItemDataRepositories.Instance.AddItems( ItemDataRepositories.COIN, amountTapJoy, true );
			PluginManager.ClearAmount();		// 反映ずみにする

			// 表示中にしておく
			string msg = "ゆるコインが \n" + amountTapJoy + "枚増えました";
			AlertDialog.Instance.OpenDialog(
				CallbackAlertDialog,
				AlertDialog.ButtonType.OK,
				msg
			);

			_showAlert = true;
		}
	}

	/// <summary>
	/// Always returns true; only the CLOSED status clears _showAlert, which lets CheckEarnedTapJoy
	/// poll again.
	/// </summary>
	public bool CallbackAlertDialog( AlertDialog.CurrentStatus sts, int buttonIndex )
	{
		if( sts == AlertDialog.CurrentStatus.CLOSED )
		{
			_showAlert = false;
		}

		return true;
	}

	// TapJoyでの獲得があるか調べる
	private void CheckEarnedTapJoy()
	{
		// Polling is skipped while either dialog is showing, so a new credit never opens over an
		// open alert.
		if( _showTapJoy || _showAlert ) return;

		UpdateEarnedTapJoy();
	}

	// データダウンロード（コルーチン）
	private IEnumerator DownloadCoroutine()
	{
		// Checks the downloader once per frame. Success and Error both enable the colliders of the
		// four title buttons and stop. NoNeedDownloads loads the saved data files, or clears the
		// cache and restarts the download when the saved-file check fails, and then stops; any
		// other status keeps waiting.
		while( true )
		{
			DataDownloadInfo downloadStatus = DataDownloader.Instance.GetDownloaderStatus();

			if( downloadStatus._currentStatus == DataDownloader.DownloadStatus.Success )// ダウンロード完了
			{
				// 試しにここでボタンを有効化
				GameObject.Find( "StartButton" ).GetComponent< BoxCollider2D >().enabled = true;
				GameObject.Find( "HelpButton" ).GetComponent< BoxCollider2D >().enabled = true;
				GameObject.Find( "BonusButton" ).GetComponent< BoxCollider2D >().enabled = true;
				GameObject.Find( "AppButton" ).GetComponent< BoxCollider2D >().enabled = true;

				yield break;
			}
			else if( downloadStatus._currentStatus == DataDownloader.DownloadStatus.Error )// ダウンロード失敗
			{
				// 試しにここでボタンを有効化
				GameObject.Find( "StartButton" ).GetComponent< BoxCollider2D >().enabled = true;
				GameObject.Find( "HelpButton" ).GetComponent< BoxCollider2D >().enabled = true;
				GameObject.Find( "BonusButton" ).GetComponent< BoxCollider2D >().enabled = true;
				GameObject.Find( "AppButton" ).GetComponent< BoxCollider2D >().enabled = true;

				yield break;
			}
			else if( downloadStatus._currentStatus == DataDownloader.DownloadStatus.NoNeedDownloads )// ダウンロード不要
			{
				// リソース取得失敗だったら再ダウンロードしてみる
				if( YurushitoRepositories.Instance.CheckDataFilesIsSaved() )
				{
					YurushitoRepositories.Instance.LoadAllData();
					yield break;
				}
				else
				{
					DataDownloader.Instance.ClearCache();
					DataDownloader.Instance.StartDownload();
					yield break;
				}
			}

			yield return null;
		}
	}

	private string GetAppVersionNameAndroid()
	{
		AndroidJavaObject packageInfo = GetPackageInfo();
		string versionName = packageInfo.Get< string >( "versionName" );
		return versionName;
	}

	private AndroidJavaObject GetPackageInfo()
	{
		// JNI chain: current activity, application context, package manager, then getPackageInfo
		// for this package name with the GET_ACTIVITIES flag.
		AndroidJavaClass  unityPlayerClazz = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject androidContext   = unityPlayerClazz.GetStatic< AndroidJavaObject >( "currentActivity" ).Call< AndroidJavaObject >( "getApplicationContext" );

		AndroidJavaObject packageManager = androidContext.Call< AndroidJavaObject >( "getPackageManager" );

		AndroidJavaObject packageInfo = packageManager.Call< AndroidJavaObject >(
			"getPackageInfo",
			new object[]
			{
				androidContext.Call< string >( "getPackageName" ),
				packageManager.GetStatic< int >( "GET_ACTIVITIES" )
			}
		);
		return packageInfo;
	}

	/// <summary>
	/// Returns the number between the first and second '_' of a product id; for example, x_50 gives
	/// 50. An id without '_' or with a non-numeric part there throws.
	/// </summary>
	private static int AddItem( string itemID )
	{
		int result = 0;
		string resultString = itemID.Split( '_' )[ 1 ] ;

		result = int.Parse( resultString );
		return result;
	}

	#endregion
}
