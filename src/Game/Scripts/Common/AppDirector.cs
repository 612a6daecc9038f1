/*
 * Acts as the app-wide singleton that owns the synchronized clock and the periodic timers. Setup
 * restores take-over backup data if any, initializes local data, then fetches NTP time; only a
 * zero result sets up lives, loads the take-over status and marks it initialized, and Update does
 * nothing until then. Once a scene calls SetStart(true), Update refreshes life and header labels
 * each second and plays the leave voice every ten seconds when scene loading has enabled it.
 */
using System;
using UnityEngine;
using Framework.Net;
using Qualaro.Unity.Net;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Base;

namespace Game.Scripts.Common
{
/// <summary>
/// アプリケーションの基幹コンポーネント
/// 
///[要件]
///・アプリケーションを司る各種コンポーネントは、当クラスを介して相互に情報のやり取り、並びに管理を行います
///・各コンポーネントはアプリケーションインスタンスが無くなると対応不足になるものの回避の意味でSingletonにしています
/// </summary>
public class AppDirector : SingletonMonoBehaviour<AppDirector>
{
	/// <summary>
	/// !! ここにナマを処理を実装しないでください !!
	///
	/// Setup()完了後にtrueとなります
	/// </summary>
	bool _isInitialized;

	/// <summary>
	/// !! ここにナマを処理を実装しないでください !!
	///
	/// 各シーンからStart(true)およびStop(false)で制御します
	/// </summary>
	bool _isStarted;

	bool _isCheck;
	/// <summary>
	/// NTPサーバを利用して標準化した現在時刻を扱います
	/// </summary>
	System.DateTime _startTime;
	/// <summary>
	/// realtimeSinceStartup at the last successful NTP reply; the current time is counted forward
	/// from it.
	/// </summary>
	float _savedElapseTime;
	float _lastTimeForSecond;
	float _lastTimeForMinute;
	float _lastTimeForLeaveVoice;
	float _totalTime;

	QUALARO_ConnectManager _connectManager;

	TakeOverState _status;

	bool _leaveVoiceEnabled;

	string _debugDateString;

	/// <summary>
	/// Compares a dotted three-part version with the bundle version code, most significant part
	/// first. It returns -1 if either side lacks exactly three parts or the given version is newer,
	/// otherwise 0. For example, '1.2.10' against '1.2.9' gives -1, and '1.1.5' against '1.2.0'
	/// stops at 1 &lt; 2 and gives 0. Non-numeric parts make int.Parse throw.
	/// </summary>
	public static int checkVersion(string version){

		string apk_version = AppConfig.getBundleVersionCode();

		string[] ver_module = version.Split('.');
		string[] apk_module = apk_version.Split('.');
		if (ver_module.Length != 3 || apk_module.Length != 3){
			return -1;
		}
		
		bool isOld = false;
		for( int i = 0 ; i < ver_module.Length ; ++i ) {

			int ver_version = int.Parse(ver_module[i]);
			int apk_ver = int.Parse(apk_module[i]);

			if( ver_version > apk_ver )
			{
				isOld = true;
				break;
			}
			else
			{
				if( ver_version < apk_ver )
					break;
			}
		}

		if (isOld) {
			return -1;
		} else {
			return 0;
		}

	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();

		_isInitialized = false;
		_isStarted = false;

		_totalTime = _lastTimeForSecond = _lastTimeForMinute = 0.0f;

		_connectManager = new QUALARO_ConnectManager();

		_debugDateString = string.Empty;
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// Nothing below runs, not even connect manager ticks, until Setup has seen a zero NTP
		// result.
		if (!_isInitialized)
			return;

		if (_connectManager != null) 
		{
			_connectManager.Update();
		}

		// 意図してずれが発生しているので時間取得のタイミンング差と認識してください
		_totalTime += Time.deltaTime;

		if (_isStarted)
		{
			// Each timer fires on the first frame past its interval and resets its mark to the
			// current total, dropping the leftover fraction, so ticks come slightly later than
			// whole intervals.
			if ((_totalTime-_lastTimeForSecond) > 1)
			{
				_lastTimeForSecond = _totalTime;

				// LifeRepositories
				Singleton<LifeRepositories>.Instance.Update();
				HeaderFooterManager.Instance.SetRecoverTimeLabelText(Singleton<LifeRepositories>.Instance.GetSecondsToNext());
				HeaderFooterManager.Instance.SetLifeLabelText(Singleton<LifeRepositories>.Instance.GetAvailableLifeCount());

				if (Singleton<LifeRepositories>.Instance.GetSecondsToNext() >= LifeRepositories.RECOVER_TIME_FOR_ONE) 
				{
					_isCheck = false;
				}
			}
			if ((_totalTime-_lastTimeForMinute) > 60)
			{
				_lastTimeForMinute = _totalTime;
			}
			if ((_totalTime-_lastTimeForLeaveVoice) > 10)
			{
				_lastTimeForLeaveVoice = _totalTime;

				if (_leaveVoiceEnabled)
				{
					AppSound.PlayVoiceForLeave();
				}
			}
		}
	} // Update

	void OnApplicationPause(bool status)
	{
		// On resume the clock is re-synced with touch locked until the reply; the result is
		// ignored, so a failed fetch keeps the previous start time and baseline.
		if (status)
		{
			// ポーズのバックアップは電池の消耗を抑えるために取らない
		}
		else
		{
			// 呼ばれない端末もあるので復旧時は常にチェック
			SetCurrentDateTime((result)=>{} );
		}
	}


	public void OnLevelWasLoaded()
	{
		// Login, title, nickname, login bonus and puzzle scenes silence the leave voice. Every
		// other scene rebuilds the header/footer, refreshes the footer buttons, enables the voice
		// and restarts its ten-second timer.
		switch (Application.loadedLevelName)

		{
		case MtSceneBase.SN_LOGIN:
		case MtSceneBase.SN_TITLE:
		case MtSceneBase.SN_NICKNAME:
		case MtSceneBase.SN_LOGINBONUS:
		case MtSceneBase.SN_PUZZLE:
			leaveVoiceEnabled = false;
			break;
		default:
			HeaderFooterManager.ResetInstance();
			// フッターを更新
			HeaderFooterManager.Instance.footerManger.UpdateButtonsView();
			leaveVoiceEnabled = true;

			ResetTimeForLeaveVoice();
			break;
		}
	}



	/// <summary>
	/// Setup the specified callback. ゲーム開始時にT1で呼ばれます
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void Setup(Action<int> callback)
	{
		// ゲームに必要なローカルパラメーターを取得
		if (PlayerPrefs.GetString("__TakeOverManager__Backup_",string.Empty) != string.Empty)
		{
			// Restoration runs only when the backup prefs key is non-empty, and it happens before
			// local data is initialized.
			API.RestoreTakeOverBackupData();
		}
		API.InitData();
		API.SetupLocalParameter();
		// 現在時刻を追加で取得した時点で初期化完了とします
		SetCurrentDateTime((result) =>
		{
			// Only result 0 completes initialization. Otherwise _isInitialized stays false and
			// Update stays idle, yet the purchase plugin is still initialized and the callback
			// still gets the code.
			if (result == 0) 
			{
				// 命
				Singleton<LifeRepositories>.Instance.Setup();
				// 引き継ぎ状態
				_status = (TakeOverState)PlayerPrefs.GetInt("__TakeOverManager__Status_", 0);
				// 初期化完了!
				_isInitialized = true;	
			}
            Debug.Log("################ 課金プラグイン初期化!!!!!!!!!!!!!!!!!");
            PurchaseSupport.Init();

			UnityEngine.Debug.LogError("SetCurrentDateTime fin");

			if (callback != null)
			{
				callback(result);
			}
		} );
	}


	/// <summary>
	/// Sets the current date time.
	/// ネットワーク経由でNTPサーバを呼び出して端末の地域情報に依存しないDateTime情報を取得
	/// </summary>
	/// <param name="callback">Callback.無条件で戻り値を通知</param>
	public void SetCurrentDateTime(Action<int> callback)
	{
		// Touch is locked for the whole request and unlocked in the callback whatever the result.
		TouchInterceptor.Lock();
		UnityEngine.Debug.LogError("SetCurrentDateTimeSetCurrentDateTimeSetCurrentDateTimeSetCurrentDateTime start");
		NTPClient.Instance.GetTime((result, year, month, day, hour, minute, sec) => {
			Debug.LogError("SetCurrentDateTimeSetCurrentDateTimeSetCurrentDateTimeSetCurrentDateTime");
			if (result == NTPClient.NTPClientResult.Success)
			{
				// デバッグ用日時情報
				_debugDateString = DateUtil.DateTimeToDateString(GetCurrentDateTime(), "yyyy-MM-dd HH:mm:ss");
				
				// The debug string above is formatted from the clock before this update. Storing
				// the NTP time with realtimeSinceStartup lets GetCurrentDateTime advance it
				// without further requests; on failure both stay as they were.
				_startTime = new DateTime(year, month, day, hour, minute, sec);
				_savedElapseTime = Time.realtimeSinceStartup;
			}
			TouchInterceptor.Unlock();
			
			if (callback != null)
			{
				callback((int)result);
			}
		} );
	}

	public DateTime GetCurrentDateTime()
	{
		// The time is truncated to whole seconds, then the real elapsed seconds are added. For
		// example, a start of 12:00:00 plus 90.5 s gives 12:01:30.5. Before any successful sync,
		// _startTime is DateTime's default.
		DateTime currentTime = new DateTime(_startTime.Year, _startTime.Month, _startTime.Day, _startTime.Hour, _startTime.Minute, _startTime.Second);
		currentTime = currentTime.AddSeconds(elapsedTimeFromActive);
		
		return currentTime;
	}

	/// <summary>
	/// !! ここにナマを処理を実装しないでください !!
	///
	/// 各シーンから呼び出して下さい。
	/// trueを指定した時に処理が開始されます。
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void SetStart(bool value)
	{
		_isStarted = value;
	}

	public bool IsDuringTakeOver()
	{
		return (_status == TakeOverState.DURING);
	}

	/// <summary>
	/// アプリケーションの状態
	/// </summary>
	public enum TakeOverState
	{
		DEFAULT,
		DURING, 
	};


	public TakeOverState takeOverState
	{
		get
		{
			return _status;
		}
		set
		{
			_status = value;
			
			// Saved under the same key Setup reads, so the state survives restarts.
			PlayerPrefs.SetInt( "__TakeOverManager__Status_", (int)_status);
		}
	}

	/// <summary>
	/// Gets the elapsed time from active.最後にアクティブになってから、本当に何秒
	/// </summary>
	/// <value>The elapsed time from active.</value>
	public float elapsedTimeFromActive
	{
		get
		{
			return Time.realtimeSinceStartup - _savedElapseTime;	
		}
	}

	/// <summary>
	/// Gets the connect manager.
	/// </summary>
	/// <value>The connect manager.</value>
	public QUALARO_ConnectManager connectManager 
	{
		get
		{
			return _connectManager;
		}
	}

	/// <summary>
	/// Gets or sets the running scene.
	/// </summary>
	/// <value>The running scene.</value>
	public MtSceneBase runningScene
	{
		get
		{
			return _runningScene;
		}
		set
		{
			_runningScene = value;
		}
	}
	
	/// <summary>
	/// Gets the name of the running scene.初期描画時に表示中のシーン名
	/// </summary>
	/// <value>The name of the running scene.</value>
	public string runningSceneName
	{
		get
		{
			return Application.loadedLevelName;
		}
	}

	private MtSceneBase _runningScene;

	/// <summary>
	/// 引き継ぎコードを返します。入力されていなければ空文字
	/// </summary>
	/// <value>The secret code.</value>
	public string secretCode
	{
		get
		{
			return PlayerPrefs.GetString("__TakeOverManager__SecretCode_",string.Empty);
		}
		set
		{
			PlayerPrefs.SetString("__TakeOverManager__SecretCode_",value);
		}


	}

	#region ConsoleWindow

    public void ConsoleWindowLog(string message)
    {
 
    }

    public void OnRecievedIOSPaymentResult(string result)
    {
       
    }

    #endregion

	#region OtherUtility

	/// <summary>
	/// Resets the time for leave voice.
	/// </summary>
	public void ResetTimeForLeaveVoice()
	{
		// The mark is set one frame ahead. For example, a total of 50 with deltaTime 0.02 gives
		// 50.02, so the voice first plays once the total passes 60.02.
		_lastTimeForLeaveVoice = _totalTime + Time.deltaTime;
	}

	/// <summary>
	///  リーブボイスを再生するかどうかを指定する。
	/// </summary>
	/// <value><c>true</c> if leave voice enabled; otherwise, <c>false</c>.</value>
	public bool leaveVoiceEnabled
	{
		set
		{
			_leaveVoiceEnabled = value;
		}
	}


	#endregion
} // class AppDirector

}
