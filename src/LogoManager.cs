/*
 * Controls the logo and loading screen. Start sets up the item and life repositories, marks the
 * version and obb checks as done, shows a finished 100% gauge and fades it, and starts a shop data
 * download. Each frame, Update polls the plugin's obb status until success or error, plays the
 * logo's exit animation on the first tap, and loads the Title scene once the clip reaches
 * "Animation_end". Once the shop download succeeds, or fails with local data on hand, it refreshes
 * item prices. mentecheck and versioncheck poll the maintenance and version servers and can stop
 * with a dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using User.Iab;
using Framework;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;

public class LogoManager : MonoBehaviour {
	/*ロゴ画面アニメーション*/	
	public GameObject LogoAnim;

	public bool TapFlag = false;

	/// <summary>
	/// Status codes compared against returncurrentobbStatus. Update keeps polling while the status
	/// is 0 or _inExtract, and stops after _Success or _Error.
	/// </summary>
	private static readonly int _inExtract = 1;

	private static readonly int _Success = 2;

	private static readonly int _NoNeedDownload = 3;

	private static readonly int _Error = 4;

	private static int _inDownload = 0;
		
	private string _lastVersion;
	/// <summary>
	/// The setter saves to PlayerPrefs at once, and Start reads the same key back with "1" as its
	/// default.
	/// </summary>
	public string LastVersion
	{
		get
		{
			return _lastVersion;
		}
		set
		{
			_lastVersion = value;
			PlayerPrefs.SetString("__TestGlobalData__LastVersion__", _lastVersion);
			PlayerPrefs.Save();
		}
	}
	
	private int totalsize;		
	private int currentcount;	

	private float timer;
	/// <summary>
	/// Gauge percentage from 0 to 100. The fill amount is this value divided by 100.
	/// </summary>
	public int progless;
	public UILabel ProgressCounter;
	public UILabel DLLabel;

	public UI2DSprite ProgressGauge;

	VersionRepositories versioncontroller;
	public MaintenanceRepositories MainteController;
	
	private bool versioncheckflag;
	private bool obbcheckflag;
	private bool downloadShopItemData;
	/// <summary>
	/// Starts at 0, which Update treats as still in progress, like _inExtract.
	/// </summary>
	private int _currentObbStatus;

	void Start () {

		pumpkin.swf.MovieClipPlayer._dev_enable_legacySetFrame = true;

		Application.targetFrameRate = 30;

		_lastVersion = PlayerPrefs.GetString("__TestGlobalData__LastVersion__", "1");

		PluginManager.PrepareTapJoy(-1);

		SingletonMonoBehaviour<ItemDataRepositories>.Instance.init();
		Singleton<LifeRepositories>.Instance.init();
		
		versioncontroller = GetComponent<VersionRepositories>();
		versioncheckflag = false;
		obbcheckflag = false;
		
		timer = 0.0f;
		progless = 0;

		// Both flags are set straight away, so the Title load at the end of the animation does not
		// wait for either coroutine.
		versioncheckflag = true;
		obbcheckflag = true;

		DLLabel.text					= "ロード完了！";
		progless = 100;
		ProgressCounter.text	= progless.ToString() + "%";
		ProgressGauge.fillAmount = ((float)progless) / 100f;
		TweenAlphaStart();

		if(!LogoAnim.activeSelf) {
			LogoAnim.SetActive(true);
		}

		downloadShopItemData = false;
		ShopDataRepositories.Instance.UpdateData();
	}


	void Update () {
		timer += Time.deltaTime;
		/*ゲージ進行*/
		if(timer >= 0.2f && progless < 99 && _currentObbStatus == 0)
		{
			progless ++;
			ProgressGauge.fillAmount = ((float)progless) / 100f;
			ProgressCounter.text = progless.ToString() + "%";
			DLLabel.text = "データをロードしています";
			
			timer = 0.0f;			
		}

		if(_currentObbStatus == 0 || _currentObbStatus == _inExtract)
		{
			_currentObbStatus = PluginManager.Instance.returncurrentobbStatus();
			// On _Success the app version is saved as LastVersion and the finished gauge is shown.
			// On _Error a dialog opens, and closing it goes to the store.
			if(_currentObbStatus == _Success || _currentObbStatus == _Error)
			{
				if(_currentObbStatus == _Success)
				{
					LastVersion = PluginManager.Instance.GetAppVersion();
					DLLabel.text = "ロード完了！";
					progless = 100;
					ProgressCounter.text = progless.ToString() + "%";
					ProgressGauge.fillAmount = ((float)progless) / 100f;
					TweenAlphaStart();
					if(!LogoAnim.activeSelf) {
						LogoAnim.SetActive(true);
					}
					obbcheckflag = true;
				}
				else
				{
					SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(AlertDialogCloseCallback, AlertDialog.ButtonType.OK, "再ダウンロードしてください。");
					
					obbcheckflag = true;
					TweenAlphaStart();
				}
			}
		}
		
		if(LogoAnim.activeSelf)
		{		
			// The first tap starts "Animation_black", and TapFlag stops later taps from restarting
			// it.
			if(Input.GetMouseButtonDown(0) && !TapFlag)
			{	
				LogoAnim.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Animation_black");
				TapFlag = true;
			}
			
			// Reaching the "Animation_end" label starts the Title scene load when versioncheckflag
			// is set.
			if(((pumpkin.swf.MovieClipPlayer)LogoAnim.GetComponent<MovieClipBehaviour>().movieClip).currentLabel == "Animation_end")
			{
				TapFlag = true;
				if(versioncheckflag)
				{
					SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Title", SceneLoadManager.AnimMode.connectYurushito, false, true);					
				}
			}
		}

		// Polled until it is resolved. Prices are updated once, when the download succeeds or when
		// it fails but local shop data exists.
		if (!downloadShopItemData) {
			var status = ShopDataRepositories.Instance.GetDownloaderStatus();
			if (status == ShopDataRepositories.DownloadStatus.Success) {
				downloadShopItemData = true;
			} else if (status == ShopDataRepositories.DownloadStatus.Error && ShopDataRepositories.Instance.HasLocalShopItemData()) {
				downloadShopItemData = true;
			}

			if (downloadShopItemData) {
				ItemDataRepositories.Instance.UpdatePrice();
			}
		}
	}
	
	/// <summary>
	/// Returns false after sending the user to the store.
	/// </summary>
	public bool AlertDialogCloseCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		PluginManager.Instance.MoveToStore();
		return false;
	}

	private void obbcheck()
	{
		StartCoroutine(versioncheck());
	}
	
	/// <summary>
	/// Waits while the maintenance request is connecting. An error skips straight to the version
	/// check. During maintenance it stops with a dialog unless the user's id is in the returned
	/// list.
	/// </summary>
	public IEnumerator mentecheck()
	{
		bool IDFlag = false;
		while (true)
		{
			if(MainteController.GetStatus() != MaintenanceRepositories.CurrentStatus.IN_CONNECTING)
			{
				if(MainteController.GetStatus() == MaintenanceRepositories.CurrentStatus.ERROR)
				{
					break;
				}
				
				if(MainteController.IsMaintenance())
				{
					foreach (String IDdata in MainteController.GetUserIdList())
					{
						if(IDdata == BonusManager.Instance.GetUserId())
						{
							IDFlag=true;
						}
					}
					if(!IDFlag)
					{
						SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback, AlertDialog.ButtonType.OK, "メンテナンス中です。");
						
						yield break;
					}
				}
				break;
			}
			yield return null;
		}
		
		yield return versioncheck();
	}

	private IEnumerator versioncheck()
	{
		while (true)
		{
			if (versioncontroller.GetStatus() == VersionRepositories.CurrentStatus.SUCCESS)
			{
				
				// Versions are compared as doubles. For example, "1.2" against an app version of
				// "1.1" blocks with an update dialog, while "1.10" parses to 1.1 and passes.
				if(double.Parse(versioncontroller.GetVersion()) > double.Parse(PluginManager.Instance.GetAppVersion()))
				{
					SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(AlertDialogCloseCallback, AlertDialog.ButtonType.OK, "アプリを更新\nしてください。");
					yield break;
				}
				else
				{

					DLLabel.text = "ロード完了！";
					progless = 100;
					ProgressCounter.text = progless.ToString() + "%";
					ProgressGauge.fillAmount = ((float)progless)/100f;
					obbcheckflag = true;
					versioncheckflag = true;

					if(!LogoAnim.activeSelf) {
						LogoAnim.SetActive(true);
					}

					break;
				}
			}
			// A version check error is handled like a passed check and still marks loading as
			// complete.
			if (versioncontroller.GetStatus() == VersionRepositories.CurrentStatus.ERROR)
			{
				if(!LogoAnim.activeSelf) {
					LogoAnim.SetActive(true);
				}
				DLLabel.text					= "ロード完了！";
				progless = 100;
				ProgressCounter.text	= progless.ToString() + "%";
				ProgressGauge.fillAmount = ((float)progless)/100f;
				obbcheckflag = true;
				versioncheckflag = true;
				break;			
			}

			yield return null;
		}

		// If the app version equals the saved LastVersion and the logo is not shown yet, it shows
		// the logo and fades the gauge.
		if(double.Parse(PluginManager.Instance.GetAppVersion()) == double.Parse(LastVersion) && !LogoAnim.activeSelf) {
			LogoAnim.SetActive(true);
			progless = 100;
			DLLabel.text = "ロード完了！";
			ProgressCounter.text	= progless.ToString() + "%";
			ProgressGauge.fillAmount = ((float)progless)/100f;
			TweenAlphaStart();
		}

		yield return null;
	}

	private void TweenAlphaStart()
	{
		// The counter's enabled tween blocks a second start. Only the gauge tween gets the finish
		// handler, which calls TweenAlphaend by name.
		if(ProgressCounter.gameObject.activeSelf && !ProgressCounter.GetComponent<TweenAlpha>().enabled)
		{
			TweenAlpha tw = ProgressGauge.GetComponent<TweenAlpha>();
			tw.from = 1f;
			tw.to = 0f;
			tw.ResetToBeginning();
			tw.enabled = true;
			EventDelegate myEvent = new EventDelegate(this, "TweenAlphaend");
			tw.AddOnFinished(myEvent);
			
			tw = ProgressCounter.GetComponent<TweenAlpha>();
			tw.from = 1f;
			tw.to = 0f;
			tw.ResetToBeginning();
			tw.enabled = true;	
		}
	}

	/// <summary>
	/// Called when the gauge fade ends, and hides both the gauge and the counter.
	/// </summary>
	public void TweenAlphaend(){
		ProgressGauge.gameObject.SetActive(false);
		ProgressCounter.gameObject.SetActive(false);
	}
}
