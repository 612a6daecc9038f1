/*
 * Animates the pause dialog: StartTween slides it to the origin, SetBoundTween adds a short bounce
 * and squash, and DialogOut slides it away. ClosePauseDialog ends the pause and resets the
 * objects. eDelegate holds the most recently added finish handler so that later steps can remove
 * it.
 */
using UnityEngine;

public class PauseDialog : MonoBehaviour {

	AnimationCurve aPosCurve;
	AnimationCurve aScaleCurve;

	float bound = 80;

	EventDelegate eDelegate; //バウンド描画時イベントメソッド
	PazzleManager pManager;
	GameObject questAnchor;


	// Use this for initialization
	void Start () {
	
		pManager = GameObject.Find("Pazzle Root/Camera/Pazzle").GetComponent<PazzleManager>();

	}

	/// <summary>
	/// ポーズダイアログを開く処理
	/// </summary>
	public void StartTween () {

		//最初だけAwake時点では検出できないので処理分け
		if (pManager == null){
			pManager = GameObject.Find("Pazzle Root/Camera/Pazzle").GetComponent<PazzleManager>();
			questAnchor = GameObject.Find("PazzleQuest/Camera/QuestGauges/QuestGaugesAnchor");
			aPosCurve = GetComponent<TweenPosition>().animationCurve;
			aScaleCurve = GetComponent<TweenScale>().animationCurve;
		}

	
		// Slides linearly to the origin over 0.3 seconds, then chains SetBoundTween by name.
		TweenPosition pos = TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, 0, 0));
		pos.animationCurve = AnimationCurve.Linear(0,0,1,1);
		eDelegate = new EventDelegate(this, "SetBoundTween");
		pos.onFinished.Add(eDelegate);
	}

	//ポーズダイアログにバウンド画像から移動させるTween
	private void SetBoundTween () {

		int height = GetComponent<UI2DSprite>().height;


		// Drops by a tenth of the sprite height, for example 40 for height 400, while shrinking y
		// scale by 80 / 400 = 0.2. The slide handler is removed first so it does not fire again.
		TweenPosition bPos = TweenPosition.Begin(gameObject, 0.15f, new Vector3(0, height * -0.1f, 0));
		bPos.RemoveOnFinished(eDelegate);
		bPos.animationCurve = aPosCurve;
		TweenScale tween = TweenScale.Begin(gameObject, 0.15f, new Vector3(gameObject.transform.localScale.x,
		                                                                   gameObject.transform.localScale.y - bound / 400,
		                                                                   gameObject.transform.localScale.z));
		tween.animationCurve = aScaleCurve;

		eDelegate = new EventDelegate(this, "EndTween");
		eDelegate.parameters[0].obj = bPos;

		bPos.onFinished.Add(eDelegate);
	}

	//バウンド時イベントメソッド削除
	private void EndTween (TweenPosition tPos) {
		tPos.RemoveOnFinished(eDelegate);
	}

	/// <summary>
	/// ポーズダイアログを終了させる時の動作
	/// </summary>
	public void DialogOut () {
		// An empty onFinished list means no opening step is pending, so a tap made mid-animation
		// is ignored.
		if (GetComponent<TweenPosition>().onFinished.Count == 0){
			TweenPosition tPos =  TweenPosition.Begin(gameObject, 0.75f, new Vector3(0, -1300, 0));
			tPos.animationCurve = AnimationCurve.Linear(0,0,1,1);
			eDelegate = new EventDelegate(this, "CloseDialog");
			tPos.onFinished.Add(eDelegate);
		}
	}

	
	/// <summary>
	/// 各ボタンクリック時の動作
	/// </summary>
	public void ClosePauseDialog () {
		GameObject.Find("Flash Root/Camera/DialogBack/Sprite").GetComponent<BoxCollider2D>().enabled = true;
		pManager.GetFlashDict("DialogBack").SetActive(false);

		GameObject.Find ("PauseButton").GetComponent<Pause>().EndPause();
		GameObject.Find ("PausePanel").GetComponent<UIPanel>().sortingOrder = -2;
		GameObject obj = GameObject.Find ("PauseButtons");
		obj.SetActive(false);
		obj.transform.localPosition = Vector3.zero;
		transform.localPosition = new Vector3(0, 1300, 0);

		GetComponent<TweenPosition>().RemoveOnFinished(eDelegate);
	}

	/// <summary>
	/// ダイアログのアニメーション終了後、ClosePauseDialogを実行する
	/// </summary>
	public void SendAnimEnd () {

			transform.FindChild("Window").GetComponent<PauseDialog>().ClosePauseDialog();
	}
}
