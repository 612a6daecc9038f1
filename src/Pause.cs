/*
 * Drives the in-game pause menu. PushPause stores the retry, map, BGM and SE callbacks, shows the
 * dialog backdrop and buttons, sets the BGM and SE switches to the saved options and starts the
 * open animation. DialogIsStartEnd then arms closing, and PushPauseEnd, reached from the continue
 * and close buttons, fires the closing trigger and disarms it. The retry and map buttons hand
 * control to the stored callbacks, and EndPause tells the puzzle manager that the pause is over.
 */
using UnityEngine;
using System;

public class Pause : MonoBehaviour {

	[Header ("Manager")]
	[SerializeField]
	private PazzleManager pManager;
	[SerializeField]
	[Header ("Parent")]
	private GameObject PauseButtons;
	[Header ("Menu")]
	[SerializeField]
	private GameObject bgmSwitch;
	[SerializeField]
	private GameObject seSwitch;
	[SerializeField]
	private GameObject continueButton;
	[SerializeField]
	private GameObject retryButton;
	[SerializeField]
	private GameObject endButton;
	[SerializeField]
	private GameObject closeButton;

	private GameObject pauseBG;

	/// <summary>
	/// Set only by DialogIsStartEnd and cleared by PushPauseEnd, so a close is accepted once per
	/// opening.
	/// </summary>
	private bool isPause = false;

	private Action onRetry;
	private Action onChangeMap;
	private Action onChangeBGM;
	private Action onChangeSE;

	void Start () {
		var root = gameObject.GetComponentInParent<UIRoot> ();
		// Anchors the button near the top-right corner using integer halves of the UI root size: a
		// manual width of 640 and an active height of 1136 give (280, 526, 0).
		gameObject.transform.localPosition = new Vector3 (root.manualWidth / 2 - 40, root.activeHeight / 2 - 42, 0);
	}

	public void PushPause (Action onRetry, Action onChangeMap, Action onChangeBGM, Action onChangeSE) {

		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);

		// Callbacks are taken only while onRetry or onChangeMap is still null, so later openings
		// keep the first set and ignore the actions passed in.
		if (this.onRetry == null || this.onChangeMap == null) {
			this.onRetry = onRetry;
			this.onChangeMap = onChangeMap;
			this.onChangeBGM = onChangeBGM;
			this.onChangeSE = onChangeSE;
		}
		GameObject.Find ("PausePanel").GetComponent<UIPanel> ().sortingOrder = -1;
		pManager.GetFlashDict("DialogBack").SetActive (true);
		PauseButtons.transform.FindChild ("Window").GetComponent<PauseDialog> ().StartTween ();
		GameObject.Find ("Flash Root/Camera/DialogBack/Sprite").GetComponent<BoxCollider2D>().enabled = false;
		PauseButtons.SetActive (true);
		// The switch frames are set from the stored options on every opening: a true option shows
		// "ON" and a false one shows "OFF".
		if (Singleton<OptionRepositories>.Instance.GetBGMOption ()) {
			bgmSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour> ().movieClip.gotoAndStop ("ON");
		} else {
			bgmSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour> ().movieClip.gotoAndStop ("OFF");
		}
		if (Singleton<OptionRepositories>.Instance.GetSEOption ()) {
			seSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("ON");
		} else {
			seSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("OFF");
		}
		// Clearing a pauseEnd trigger still pending from an earlier close keeps the animator from
		// going straight into its closing state.
		PauseButtons.GetComponent<Animator> ().ResetTrigger ("pauseEnd");
		PauseButtons.GetComponent<Animator> ().enabled = true;
	}

	public void DialogIsStartEnd(){
		isPause = true;
	}

	public void PushPauseEnd (){
		// Returns early while isPause is false, so it only runs after the open animation has
		// completed.
		if (!isPause) {
			return;
		}
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
		PauseButtons.GetComponent<Animator> ().SetTrigger ("pauseEnd");
		PauseButtons.GetComponent<Animator> ().enabled = true;
		isPause = false;
	}

	public void PushContinue (){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
		PushPauseEnd ();
	}

	public void PushRetry (){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
		// Both branches run onRetry; with no life left, a GameObject named NoLifeRetry is first
		// created and kept across scene loads, marking that case.
		if (Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() > 0) {
			onRetry ();
		} else {
			DontDestroyOnLoad (new GameObject (){ name = "NoLifeRetry" } );
			onRetry ();
		}
	}

	public void PushChangeMap (){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
		if (!pManager.GetNotFlick ()) {
		}
		if (Singleton<LifeRepositories>.Instance.GetAvailableLifeCount () > 0) {
			onChangeMap ();
		} else {
			DontDestroyOnLoad (new GameObject (){ name = "NoLifeRetry" } );
			onChangeMap ();
		}
	}

	public void PushBGM(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
		// The frame is chosen from the option as it stands before onChangeBGM runs, so a BGM
		// option that is on now shows OFF.
		if (Singleton<OptionRepositories>.Instance.GetBGMOption ()) {
			bgmSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour> ().movieClip.gotoAndStop ("OFF");
		} else {
			bgmSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour> ().movieClip.gotoAndStop ("ON");
		}
		// Needs PushPause to have stored the callbacks first.
		onChangeBGM ();
	}

	public void PushSE(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
		if (Singleton<OptionRepositories>.Instance.GetSEOption ()) {
			seSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour> ().movieClip.gotoAndStop ("OFF");
		} else {
			seSwitch.transform.FindChild ("Swf").GetComponent<MovieClipBehaviour> ().movieClip.gotoAndStop ("ON");
		}
		onChangeSE ();
	}

	public void PushClose(){
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE (CommonSE.SE_BTNPUSH);
		closeButton.GetComponent<MovieClipBehaviour> ().movieClip.gotoAndPlay ("Click");
		PushPauseEnd ();
	}

	public void EndPause () {
		pManager.NoticeGamePause (false, false);
	}

}
