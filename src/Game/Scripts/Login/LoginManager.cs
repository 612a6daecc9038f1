/*
 * Drives the login screen from startup through the server time check, account creation or login,
 * and data download, then loads the title scene. Initialize loads the saved user ID, fills the
 * labels and, unless the device check fails, starts AppDirector setup with _OnSetuped as the
 * callback. _OnSetuped creates a user when no ID is saved and then logs in. _OnLogin starts
 * PMDownloader with _onDownloaded, which loads the title scene on the COMPLETE target. Every
 * failure in the chain shows an alert and goes no further, and _SetProgressText mirrors each step
 * on the progress label when one exists.
 */
using UnityEngine;
using System;
using Qualaro.Unity;
using Framework.Objects;
using Qualaro;
using LitJson;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Data;
using Qualaro.Unity.Native;
using Qualaro.Unity.Utils;
using Qualaro.Unity.Native.Module;

namespace Game.Scripts.Login
{
    /// <summary>
    /// LoginManager
    /// 
    /// ログイン画面
    /// 
    /// </summary>
    public class LoginManager : MtSceneBase
    {
		private UILabel		_lblUserId			= null;
		private UILabel		_lblProgress		= null;
		private string		_userId				= string.Empty;
		
		public override void Start()
		{
			// おそ松データのバックアップ
			var matsuBackup = new OsomatsuBackup();
			// The backup runs before base startup; _onDownloaded runs it again after the download
			// completes.
			matsuBackup.Run();
			
			base.Start();
			Initialize();
		}
        /// <summary>
        /// init
        /// </summary>
		/// <return> success </return>
		public override bool Initialize()
		{
			// If base initialization fails, nothing below runs and the login chain never starts.
			if( false == base.Initialize() ) {
				return false;
			}

			//growthpush
			Debug.Log("growthpush ok");
			GrowthPush.GetInstance().Initialize("YOUR_GROWTHPUSH_APPLICATION_ID", "YOUR_GROWTHPUSH_CREDENTIAL_ID", Debug.isDebugBuild ? GrowthPush.Environment.Development : GrowthPush.Environment.Production);
			GrowthPush.GetInstance().RequestDeviceToken ("YOUR_PUSH_SENDER_ID");

			QUALARO_NativeLink.Init();
			
			// This is an empty string when no ID is saved, and _OnSetuped branches on that.
			_userId = PlayerPrefs.GetString("__User_ID__", string.Empty);
			
			GameObject obj = null;
			
			if(null != (obj = GameObject.Find("LblUserId"))) {
				_lblUserId = obj.GetComponent<UILabel>();
				// Shows "ID:NONE" when no ID is saved.
				_lblUserId.text = "ID:" + (_userId.Equals(string.Empty)? "NONE" : _userId);
			}
			
			if(null != (obj = GameObject.Find("LblProgress"))) {
				_lblProgress = obj.GetComponent<UILabel>();
			}

			var SystemModule = QUALARO_NativeLink.GetModule<QUALARO_SystemModule> ("SYSTEM");

			// On a flagged device only the message window opens and the login chain never starts,
			// yet Initialize still returns true.
			if (SystemModule.IsCustomDevice()) {
				MessageWindow.Open(MessageWindow.WindowType.SIZE_S, "ご利用の端末は、正規の状態ではない為\nゲームを起動することができません。");
			}
			else{
				UnityEngine.Debug.LogError("サーバー時刻の取得開始");
				_SetProgressText("サーバー時刻の取得開始");
				SingletonMonoBehaviour<AppDirector>.Instance.Setup(_OnSetuped);
				
				AppSound.Init();
				
				finishInitialize();
			}
			
			return true;
		}
		
		/// <summary>
		/// サーバー時刻を取得
		/// </summary>
		/// <param name="result">成功時：0、失敗時：-1</param>
		private void _OnSetuped(int result)
		{
			// サーバー時刻の取得に成功したらユーザーIDの存在チェックに移行（IDが保存されていないと空文字）
			if(0 == result) {
				// ユーザーデータ新規作成
				if(_userId == string.Empty) {
					_SetProgressText("ユーザデータ新規作成開始");
					// A new account goes on to API.Login from _OnCreateUser once creation
					// succeeds.
					API.CreateUser(_OnCreateUser);
				}
				// ログイン
				else { 
					_SetProgressText("ログイン開始");
					API.Login(_OnLogin);
				}
			} 
			// 失敗したらアラート
			else {
				_SetProgressText("サーバー時刻の取得エラー");
				Alert.Error1003();
			}
		}
		
		/// <summary>
		/// ユーザー新規作成
		/// </summary>
		/// <param name="result">OK/NG</param>
		/// <param name="data">response</param>
		private void _OnCreateUser(API.Result result, JsonData data)
		{
			// ユーザー作成に成功したらログイン処理に移行
			if(API.Result.OK == result) {
				_SetProgressText("ログイン開始");
				API.Login(_OnLogin);
			} 
			// 失敗したらアラート
			else {
				_SetProgressText("ユーザデータ新規作成エラー");
				Alert.Error1003();
			}
		}
		
		/// <summary>
		/// ログイン
		/// </summary>
		/// <param name="result">OK/NG</param>
		/// <param name="data">response</param>
		private void _OnLogin(API.Result result, JsonData data)
		{
			Debug.Log("###################################");
			UnityEngine.Debug.LogError("    userId => " + PlayerPrefs.GetString("__User_ID__", string.Empty));
			Debug.Log("###################################");

			// ログインが成功したらデータ取得に移行
			if(API.Result.OK == result) {
				_SetProgressText("ログイン完了");


				// IndexOf returns 0 only when the persistent path begins with "/data/". Any other
				// path has its server_assets subdirectory deleted.
				if (Application.persistentDataPath.IndexOf("/data/") != 0) {
					QUALARO_AssetManager.DeleteDirectory(Application.persistentDataPath + "/server_assets");
				}

				_SetProgressText("login success");
				
				// 不要な画像を非表示
				UITexture tex = GameObject.Find("UI Root/Camera/BG").GetComponent<UITexture>();
				tex.gameObject.SetActive(false);
				
				// データダウンロード開始
				PMDownloader.Instance.Begin(_onDownloaded);
			} else {
				UnityEngine.Debug.LogError(" ログインエラー ");
				_SetProgressText("ログインエラー");
				Alert.Error1003();
			}
		}
		
		/// <summary>
		/// データのダウンロードが完了し次の処理に移動すると今呼ばれる
		/// 
		/// </summary>
		/// <param name="target">ダウンロード対象</param>
		/// <param name="result">成功時：0、失敗時：-1</param>
		private bool _onDownloaded(PMDownloader.TargetType target, int result)
		{
			/// みなおそ制御########################
			/// マスターデータ取得完了時
			/// ユーザデータのMATSU_FLGが0(未解放)だった場合、おそ松くん取得条件を満たしていないのにおそ松くんを
			/// 所持していたら(生まれ変わりガチャAのレアを所持)データを消す
			/// #################################
			if (PMDownloader.TargetType.GAME_DATA == target) {
				if (result == 0) {
					if(PlayerRepositories.Instance.matsuStatus == 0) {
						// With matsuStatus 0, this posts the log and returns false. The callback
						// then resumes the download with Next() on OK, or shows the download
						// alert.
						API.AddUsedMatsuLog(
								delegate(API.Result result2, JsonData data2) {
									if( API.Result.OK == result2 ){
										PMDownloader.Instance.Next();
									}else{
										Alert.ErrorDownloadAssets();
									}
								}, 
								API.MatsuLogType.INIT_MATSU_ON_SERVER, 
								0,
								true);
						return false;
					}else{
						return true;
					}
				}else{
					Alert.ErrorDownloadAssets();
					return false;
				}
			}else{
				// For any other target, a failed result shows the alert and returns false.
				if (result != 0) {
					Alert.ErrorDownloadAssets();
					return false;
				} else {
					// After COMPLETE, the backup runs and the title scene loads.
					if (target == PMDownloader.TargetType.COMPLETE) {
						// おそ松データのバックアップ
						var matsuBackup = new OsomatsuBackup();
						matsuBackup.Run();
						
						// タイトルへ遷移
						SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(SN_TITLE, SceneLoadManager.AnimMode.Normal, false, true);
					}
				}
			}
			
			return true;
		}
		
		private void _SetProgressText(string text)
		{
			// The label lookup in Initialize can fail, so progress text is dropped when the label
			// is absent.
			if(null != _lblProgress) {
				_lblProgress.text = text;
			}
		}
    }
}
