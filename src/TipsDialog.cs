/*
 * Shows one tips dialog by activating this object, moving the scene object named DialogParent to
 * the requested Y, and passing the text and title to the TipsDialogEventHandler on the object
 * named TipsEventHandlerObject. A button press reported by that handler runs the caller's callback
 * with BEFORE_CLOSING, starts the close effect, and then runs the callback with IN_CLOSING. When
 * the effect finishes, the callback gets CLOSED, and the object is deactivated only if the
 * callback returns true. OpenDialogTips has to run first so the callback and the dialog object are
 * set.
 */
#define DEBUG_LOG_OVERWRAP

using System.Collections.Generic;
using UnityEngine;
using Game.Scripts.Common.Data;

// TipsDialogを表示し、Enableかの状態を取得する
//
// 使用方法.
// 「TipsDialog.Instance.OpenDialogTips(callback, buttonType, "表示文字列", "タイトル", posY);」
//
// DialogEnabled()はダイアログが表示されたらTrueを返す。
//
public class TipsDialog : SingletonMonoBehaviour<TipsDialog>{

	//
	// ダイアログの状態
	//
    public enum CurrentStatus {
        SHOWING = 0,        // 表示中
        BEFORE_CLOSING = 1, // 閉じる前の時点で呼ばれるステータス
        IN_CLOSING = 2,     // 終了中確認用
        CLOSED = 3,         // 閉じた時点で呼ばれるステータス
    }

    // ボタンの種類、配置の設定
    // YES_NO : [YES][NO]ボタン配置
    // OK : [OK]ボタン配置
    // RECEIVE : [受け取る]ボタン配置
    public enum ButtonType {
        YES_NO = 0,
        OK = 1,
        RECEIVE = 2,
        SKIP_RETRY = 3,
        ROOP_SHUFFLE = 4,
        REVIEW = 5,
    }

    // ボタンタップの通知用に利用するdelegate
    public delegate bool TipsDialogCallback(CurrentStatus sts, int buttonIndex);

	// ダイアログのプレハブ
	private GameObject _prefab;
	
	// delegate用変数
	private TipsDialogCallback _delegateFunc;
    /// <summary>
    /// Button index saved when closing is requested, so the CLOSED callback, which fires later once
    /// the effect ends, still receives it.
    /// </summary>
    private int _resultIndex;

    /// <summary>
    /// Returns true, so every close step goes on; it can be passed as the callback when the caller
    /// needs no hook.
    /// </summary>
    public bool TipsDialogCloseCallback(CurrentStatus sts, int buttonIndex)
    {
        return true;
    }


    List<GameObject> ItemGrids = new List <GameObject>();
    List<GameObject> ItemPages = new List <GameObject>();



    /// <summary>
    /// Y offset is -361 when IsBoughtDeleteBanner is true and -269 otherwise; the setter discards
    /// the value.
    /// </summary>
    public float pazzledialogPosY
    {
        get
        {
            if (ItemDataRepositories.Instance.IsBoughtDeleteBanner() == true)
            {
                return -361f;
            }
            else
            {
                return -269f;
            }
        }

        set
        {
            //何もしなくてよい
        }
    }


    /// <summary>
    /// Position depends on ItemGrids.Count: 1 gives (-40, 6), 2 gives (-185, 6), and 3 or 4 gives
    /// (-185, 27); any other count, zero included, falls back to (-150, -80).
    /// </summary>
    public Vector3 Grid1pos
    {
        get
        {
            if (ItemGrids.Count == 1)
            {
                return new Vector3(-40f, 6f, 0f);
            }
            else if (ItemGrids.Count == 2)
            {
                return new Vector3(-185f, 6f, 0f);
            }
            else if (ItemGrids.Count == 3)
            {
                return new Vector3(-185f, 27f, 0f);
            }
            else if (ItemGrids.Count == 4)
            {
                return new Vector3(-185f, 27f, 0f);
            }

            return new Vector3(-150f, -80f, 0f);
        }

        set
        {
            //何もしなくてよい
        }
    }

    public Vector3 Grid2pos
    {
        get
        {
            // The second grid keeps x 85 in every case; only its y drops to 6 when exactly two
            // grids share a single row.
            if (ItemGrids.Count == 2)
            {
                return new Vector3(85f, 6f, 0f);
            }
            else
            {
                return new Vector3(85f, 27f, 0f);
            }
        }

        set
        {
            //何もしなくてよい
        }
    }

    public Vector3 Grid3pos
    {
        get
        {
            // The third grid moves to x -185 only with four grids, which makes a 2x2 layout with
            // Grid4pos; otherwise it sits at x -40.
            if (ItemGrids.Count == 3)
            {
                return new Vector3(-40f, -27f, 0f);
            }
            else if (ItemGrids.Count == 4)
            {
                return new Vector3(-185f, -27f, 0f);
            }

            return new Vector3(-40f, -27f, 0f);
        }

        set
        {
            //何もしなくてよい
        }
    }

    public Vector3 Grid4pos
    {
        get
        {
            return new Vector3(85f, -27f, 0f);
        }

        set
        {
            //何もしなくてよい
        }
    }

    //
    // Startイベント
    //
    // Dialog表示によるタッチ操作の阻害を避けるため、起動時は無効にしておく
    void Start()
    {
        // 起動時に表示しない
        gameObject.SetActive(false);
    }
	

	// ダイアログ表示
	public void OpenDialogTips( TipsDialogCallback delegateFunc, ButtonType buttonType, string text, string titletext, float PosY, int HeightScale = 259, int LabelHeightScale = 195 )
	{
		// Kept so CloseDialog can deactivate this object; until this runs, _prefab is null and
		// CloseDialog does nothing.
		_prefab = gameObject;
		_prefab.SetActive(true);
		_delegateFunc = delegateFunc;

        // オブジェクト描画位置を更新
        Vector3 dialogPosition = new Vector3(0f, PosY, 0f);
        // If no active object has this name, Find returns null and the next line throws a
        // NullReferenceException.
        GameObject contentsobject = GameObject.Find("DialogParent");
        contentsobject.transform.localPosition = dialogPosition;

        // 引数を設定
        GameObject eventhandlerobject = GameObject.Find("TipsEventHandlerObject");
        TipsDialogEventHandler eventhandler = eventhandlerobject.GetComponent<TipsDialogEventHandler>();
        // Gives the handler this instance to notify about button presses and the end of the close
        // effect.
        eventhandler._callbackObject = this;
        eventhandler.SetLabelText(text, titletext);
    }


    // ダイアログオープン状態取得
	public bool DialogEnabled()
	{
	    // activeSelf ignores the parents' state, so this reflects only this object's own flag.
	    return gameObject.activeSelf;
	}

	// ダイアログを消す
    public void CloseDialog()
	{
		Debug.LogError("oaksdopaskpok");
		if( _prefab )
		{
			_prefab.SetActive(false);
		}
	}

	//
	// ダイアログ・クローズ通知受信用ワーカー
	// Prefab内に入っているEventHandlerからコールされ、内部で処理を勝手に振り分ける
    // あと、Dialogの終了アニメーションが終わったら終端処理へ行くようにしてます。
	//
	public void OnNotifyAlertDialogClose(int index)
    {
        GameObject eventhandlerobject = GameObject.Find("TipsEventHandlerObject");
        _resultIndex = index;   // callbackで使えるindexとして参照できるものなので、いる。

        TipsDialogEventHandler eventhandler = eventhandlerobject.GetComponent<TipsDialogEventHandler>();

        if (_delegateFunc != null)
        {
            // A false return keeps the dialog open and skips the close effect.
            if (!_delegateFunc(CurrentStatus.BEFORE_CLOSING, index))
            {
                return;
            }

        }

        eventhandler.StartCloseEffect();

        if (_delegateFunc != null)
        {

            // By this point the close effect has already started; a false return only ends this
            // method early.
            if (!_delegateFunc(CurrentStatus.IN_CLOSING, index))
            {
                return;
            }

        }

    }


    // ダイアログが終了アニメーションが終わったら呼ばれる
    public void OnNotifyCloseEffectIsFin(){

        if (_delegateFunc != null){
            // A false return leaves the object active even though the close effect has finished.
            if (!_delegateFunc(CurrentStatus.CLOSED, _resultIndex)){
                return;
            }

        }

        CloseDialog();


    }

 
}
