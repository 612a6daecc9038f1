/*
 * A singleton that builds modal dialogs by loading a prefab from Resources and instantiating it.
 * It then finds the scene object "EventHandlerObject" and points its AlertDialogEventHandler back
 * at this instance. Finally it sets the buttons, text, coin offset and open animation. Only the
 * most recent caller's callback is kept in _delegateFunc. On closing, the handler reports the
 * pressed button through OnNotifyAlertDialogClose. The callback is asked at each CurrentStatus
 * stage, and OnNotifyCloseEffectIsFin destroys the prefab after the close animation. The post
 * dialog also fills a paged item list that the ItemScrollView methods navigate.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Scripts.Common.Data;

public class AlertDialog : SingletonMonoBehaviour<AlertDialog>
{

	private GameObject _prefab;
	/// <summary>
	/// Receives the current close stage and the pressed button index. Returning false at
	/// BEFORE_CLOSING or CLOSED stops the close sequence at that stage.
	/// </summary>
	public delegate bool AlertDialogCallback (CurrentStatus sts , int buttonIndex);

	private AlertDialogCallback _delegateFunc;
	/// <summary>
	/// Stored when a button is pressed so that the CLOSED callback, which fires after the
	/// animation, gets the same index.
	/// </summary>
	private int _resultIndex;
	/// <summary>
	/// Item slots filled by OpenDialogPost; clearitemicon destroys them. It stays null until
	/// OpenDialogPost runs.
	/// </summary>
	List<GameObject> ItemGrids;
	/// <summary>
	/// Pages actually shown (one to three), indexed by selectindex.
	/// </summary>
	List<GameObject> ItemPages;
	/// <summary>
	/// Zero-based index of the page currently shown in the item scroll view.
	/// </summary>
	int selectindex;
	/// <summary>
	/// The open methods map YES_NO to ROOP_SHUFFLE onto handler button types 0 to 4. REVIEW is
	/// never mapped by them; OpenDialogReview passes 5 directly.
	/// </summary>
	public enum ButtonType : int
	{
		YES_NO = 0,
		OK,
		RECEIVE,
		SKIP_RETRY,
		ROOP_SHUFFLE,
		REVIEW
	}

	/// <summary>
	/// Stages passed to the callback in this order: BEFORE_CLOSING and IN_CLOSING on a button
	/// press, CLOSED after the close animation.
	/// </summary>
	public enum CurrentStatus : int
	{
		SHOWING = 0,
		BEFORE_CLOSING,
		IN_CLOSING,
		CLOSED
	}
	/// <summary>
	/// Fits the AlertDialogCallback signature and always returns true, so passing it lets every
	/// close stage proceed.
	/// </summary>
	public bool AlertDialogCloseCallback (CurrentStatus sts , int buttonIndex)
	{
		return true;
	}
	/// <summary>
	/// Returns -361 when IsBoughtDeleteBanner is true and -269 otherwise; the setter discards any
	/// assigned value.
	/// </summary>
	public float pazzledialogPosY {
		get {
		if(ItemDataRepositories.Instance.IsBoughtDeleteBanner()){
			return -361f;
		}
					return -269f;
		}
		set {
		}

	}

	/// <summary>
	/// Chosen by the number of filled item slots, e.g. two items give (-185, 6, 0), while zero or
	/// five or more give (-150, -80, 0). It reads ItemGrids.Count, so OpenDialogPost must have run
	/// first. Like the other GridNpos setters, its setter does nothing.
	/// </summary>
	public Vector3 Grid1pos {
		get {
			if (ItemGrids.Count == 1) {
				return new Vector3 (-40, 6, 0);
			} else if (ItemGrids.Count == 2) {
				return new Vector3 (-185, 6, 0);
			} else if (ItemGrids.Count == 3) {
				return new Vector3 (-185, 27, 0);
			} else if (ItemGrids.Count == 4) {
				return new Vector3 (-185, 27, 0);
			} else {
				return new Vector3 (-150, -80, 0);
			}
		}
		set {
		}
	}

	/// <summary>
	/// Exactly two items keep the second slot on y 6, level with Grid1pos; any other count gives y
	/// 27.
	/// </summary>
	public Vector3 Grid2pos {
		get {
			if (ItemGrids.Count == 2) {
				return new Vector3 (85, 6, 0);
			} else {
				return new Vector3 (85, 27, 0);
			}
		}
		set {
		}
	}

	/// <summary>
	/// With four items the third slot moves to x -185 to start a second row under slot one;
	/// otherwise it sits at x -40.
	/// </summary>
	public Vector3 Grid3pos {
		get {
			if (ItemGrids.Count == 3) {
				return new Vector3 (-40, -27, 0);
			} else if (ItemGrids.Count == 4) {
				return new Vector3 (-185, -27, 0);
			} else {
				return new Vector3 (-40, -27, 0);
			}
		}
		set {
		}
	}
	public Vector3 Grid4pos {
		get {
			return new Vector3 (85, -27, 0);
		}
		set {
		}
	}

	/// <summary>
	/// Moves "DialogParent" to (0, PosY) and starts the tutorial open effect with the given dialog
	/// and label heights. buttonType is not used here.
	/// </summary>
	public void OpenDialogTutorial (AlertDialogCallback delegateFunc, ButtonType buttonType, string text, float PosY, int HeightScale = 259, int LabelHeightScale = 195) {
		_prefab = (GameObject)Instantiate (Resources.Load ("Pazzle/AlertDialog/AlertDialogTutorial"));
		_delegateFunc = delegateFunc;
		Vector3 defaultPos;

		defaultPos = new Vector3 (0f, PosY, 0);
		GameObject parent = GameObject.Find ("DialogParent");
		parent.transform.localPosition = defaultPos;

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;

		handler.SetLabelText (text, string.Empty);
		handler.StartTutorialOpenEffect (HeightScale, LabelHeightScale);
	}
	/// <summary>
	/// Reuses the dialog already on screen: nothing is instantiated, only the callback, position
	/// and text are replaced.
	/// </summary>
	public void ChangeDialogTutorial (AlertDialogCallback delegateFunc, ButtonType buttonType, string text, float PosY) {

		_delegateFunc = delegateFunc;
		Vector3 defaultPos;

		defaultPos = new Vector3 (0f, PosY, 0);
		GameObject parent = GameObject.Find ("DialogParent");
		parent.transform.localPosition = defaultPos;

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;

		handler.SetLabelText (text, string.Empty);

	}

	/// <summary>
	/// Sets button type 5 and no text or open effect, unlike the other open methods.
	/// </summary>
	public void OpenDialogReview (AlertDialogCallback delegateFunc) {
		_prefab = (GameObject)Instantiate (Resources.Load ("AlertDialog/AlertDialogReview"));
		_delegateFunc = delegateFunc;

		GameObject parent = GameObject.Find ("DialogParent");

		GameObject prefab = GameObject.Find ("EventHandlerObject");

		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;


		handler.SetButtonType (5);

	}

	/// <summary>
	/// Configures the end-review prefab the same way OpenDialog does, without the close-button
	/// option.
	/// </summary>
	public void OpenDialogEndReview (AlertDialogCallback delegateFunc, ButtonType buttonType, string text, int coinCount = 0) {
		_prefab = ( GameObject )Instantiate (Resources.Load ("AlertDialog/AlertDialogEndReview"));
		_delegateFunc = delegateFunc;

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;


		if (buttonType == ButtonType.YES_NO) {
			handler.SetButtonType (0);
		} else if (buttonType == ButtonType.OK) {
			handler.SetButtonType (1);
		} else if (buttonType == ButtonType.RECEIVE) {
			handler.SetButtonType (2);
		} else if (buttonType == ButtonType.SKIP_RETRY) {
			handler.SetButtonType (3);
		} else if (buttonType == ButtonType.ROOP_SHUFFLE) {
			handler.SetButtonType (4);
		}

		handler.SetLabelText (text, string.Empty);

		handler.StartOpenEffect ();

		// Coin counts 1 to 4 map to 58, 44, 28 and 15; 0 maps to -10000; any other count leaves 0.
		int Offset = 0;

		if (coinCount == 0) {
			Offset = -10000;
		} else if (coinCount == 1) {
			Offset = 58;
		} else if (coinCount == 2) {
			Offset = 44;
		} else if (coinCount == 3) {
			Offset = 28;
		} else if (coinCount == 4) {
			Offset = 15;
		}

		handler.SetCoinOffset (Offset);

		// Any non-negative offset shifts the label by 20. With 0 coins (-10000) the label stays
		// put, but 5 coins (offset 0) still shifts it.
		if (Offset >= 0) {
			handler.SetLabelOffset (20);
		}

	}

	/// <summary>
	/// Only loads the prefab and wires the callback; no buttons, text or open effect are set.
	/// </summary>
	public void OpenDialogStage1 (AlertDialogCallback delegateFunc, ButtonType buttonType, string text) {

		_prefab = (GameObject)Instantiate (Resources.Load ("AlertDialog/AlertDialogStage1"));
		_delegateFunc = delegateFunc;

		GameObject parent = GameObject.Find ("DialogParent");

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;

	}
	/// <summary>
	/// Hides the page arrows, page counter and scroll view, then destroys the filled item slots.
	/// _prefab must be a prefab that has these children.
	/// </summary>
	public void clearitemicon(){
		_prefab.transform.GetChild (0).Find ("AlertSelectButtons").gameObject.SetActive (false);
		_prefab.transform.GetChild (0).Find ("AlertSelectIndex").gameObject.SetActive (false);
		_prefab.transform.GetChild (0).Find ("ItemScrollView").gameObject.SetActive (false);
		if (ItemGrids != null) {
			foreach (var item in ItemGrids) {
				Destroy (item);
			}
			ItemGrids.Clear ();
		}
	}

	public void ItemScrollViewNext(){
		// Removing the first eight characters of a page name such as "ItemPage2" leaves "2",
		// giving index 1.
		var t = GameObject.Find ("ItemScrollView/Grid").GetComponent<UICenterOnChild> ().centeredObject.name;
		selectindex = int.Parse (t.Remove (0, 8)) - 1;
		// Already on the last page, so the index stays; otherwise it moves forward one page.
		if (selectindex >= ItemPages.Count - 1) {
			
		} else {
			selectindex ++;
		}
		// Shows the one-based page over the page count, e.g. "2/3".
		_prefab.transform.GetChild (0).Find ("AlertSelectIndex").GetComponent<UILabel> ().text = (selectindex + 1) + "/" + ItemPages.Count;
		GameObject.Find ("ItemScrollView/Grid").GetComponent<UICenterOnChild> ().CenterOn (ItemPages [selectindex].transform);
	}
	public void ItemScrollViewPrev(){
		var t = GameObject.Find ("ItemScrollView/Grid").GetComponent<UICenterOnChild> ().centeredObject.name;
		selectindex = int.Parse (t.Remove (0, 8)) - 1;
		// On the first page the index stays at 0; otherwise it moves back one page.
		if (selectindex <= 0) {

		} else {
			selectindex --;
		}
		_prefab.transform.GetChild (0).Find ("AlertSelectIndex").GetComponent<UILabel> ().text = (selectindex + 1) + "/" + ItemPages.Count;
		GameObject.Find ("ItemScrollView/Grid").GetComponent<UICenterOnChild> ().CenterOn (ItemPages [selectindex].transform);
	}

	public void ItemScrollEnd(){
		// Runs only when the mouse button is released. It syncs selectindex and the counter to the
		// page the view snapped to, without moving it.
		if (Input.GetMouseButtonUp (0)) {
			var t0 = GameObject.Find ("ItemScrollView/Grid").GetComponent<UICenterOnChild> ().centeredObject.name;
			selectindex = int.Parse (t0.Remove (0, 8)) - 1;
			_prefab.transform.GetChild (0).Find ("AlertSelectIndex").GetComponent<UILabel> ().text = (selectindex + 1)+"/"+ItemPages.Count;
		}

	}

	/// <summary>
	/// Builds the post dialog with up to ten item icons, each optionally showing a count drawn as
	/// digit sprites.
	/// </summary>
	public void OpenDialogPost (AlertDialogCallback delegateFunc, ButtonType buttonType, string text , int height = 860, string text_Title = "",List<string> itemnamelist = null,List<string> itemcountlist = null) {
		_prefab = (GameObject)Instantiate (Resources.Load ("AlertDialog/AlertDialogPost"));
		_delegateFunc = delegateFunc;
		GameObject itemgrid = null;

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;
		// Reset on every open, so paging and clearitemicon act only on this dialog's items.
		selectindex = 0;
		ItemGrids = new List<GameObject> ();
		ItemPages = new List<GameObject> ();
		// There are 10 fixed slots with 4 per page: i / 4 + 1 puts slots 1-4 on page 1, 5-8 on
		// page 2 and 9-10 on page 3. Items past the tenth are ignored. No item list means no items
		// and no count list no counts; a count list must be at least as long as itemnamelist.
		if (itemnamelist == null) {
			itemnamelist = new List<string> ();
		}
		for(int i=0;i<10;i++){
			itemgrid = _prefab.transform.GetChild (0).Find ("ItemScrollView/Grid/" + "ItemPage" + (i / 4 + 1).ToString () + "/" + "ItemGrid" + (i + 1).ToString ())
				.gameObject;
			if (i>=itemnamelist.Count) {
				itemgrid.SetActive (false);
			} else {
				//new item icons
				(itemgrid.transform.Find ("ItemIcon")).GetComponent<UISprite> ().spriteName = "05_shop02_itm_" + itemnamelist [i];
				(itemgrid.transform.Find ("ItemIcon")).GetComponent<UISprite> ().MakePixelPerfect ();
				(itemgrid.transform.Find ("ItemIcon")).transform.localScale = Vector3.one*1.8f;
				ItemGrids.Add (itemgrid);
				// Each character of the count string is parsed as a digit and used as an index
				// into ItemMathFontsName. For example, "25" gives two sprites at x 24 and 48.
				if (itemcountlist != null && itemcountlist [i] != null) {
					for (int j = 0; j < itemcountlist [i].ToString ().Length; j++) {
						GameObject Die = NGUITools.AddChild (itemgrid.transform.Find ("NumberGrid").gameObject, SingletonMonoBehaviour<FontManager>.Instance.numberBase);
						Die.GetComponent<UISprite> ().spriteName = FontManager.ItemMathFontsName [int.Parse (itemcountlist [i].ToString ().Substring (j, 1))];
						Die.transform.localPosition = new Vector3 (24f + 24f * j, 0f, 5f);
						Die.GetComponent<UISprite> ().MakePixelPerfect ();
						Die.transform.localScale = new Vector3 (1.5f, 1.5f, 1f);
					}
				}
			}
		}
		// Page 1 is always listed. Page 2 is listed from 5 items and page 3 from 9; unused pages
		// are hidden. Six items give two pages and the counter "1/2".
		ItemPages.Add( _prefab.transform.GetChild(0).Find("ItemScrollView/Grid/"+"ItemPage" +1).gameObject);
		if (5 > itemnamelist.Count) {
			_prefab.transform.GetChild(0).Find("ItemScrollView/Grid/"+"ItemPage" +2).gameObject.SetActive (false);
		} else {
			ItemPages.Add( _prefab.transform.GetChild(0).Find("ItemScrollView/Grid/"+"ItemPage" +2).gameObject);
		}

		if (9 > itemnamelist.Count) {
			_prefab.transform.GetChild(0).Find("ItemScrollView/Grid/"+"ItemPage" +3).gameObject.SetActive (false);
		} else {
			ItemPages.Add( _prefab.transform.GetChild(0).Find("ItemScrollView/Grid/"+"ItemPage" +3).gameObject);
		}
		_prefab.transform.GetChild (0).Find ("AlertSelectIndex").GetComponent<UILabel> ().text = (selectindex + 1)+"/"+ItemPages.Count;
		handler.SetDialogHeight (height);
		if (buttonType == ButtonType.YES_NO) {
			handler.SetButtonType (0);
		} else if (buttonType == ButtonType.OK) {
			handler.SetButtonType (1);
		} else if (buttonType == ButtonType.RECEIVE) {
			handler.SetButtonType (2);
		} else if (buttonType == ButtonType.SKIP_RETRY) {
			handler.SetButtonType (3);
		} else if (buttonType == ButtonType.ROOP_SHUFFLE) {
			handler.SetButtonType (4);
		}

		handler.SetLabelText (text, text_Title);

		handler.StartOpenEffect ();

		// Same value as the zero-coin case elsewhere: no coin offset and no label shift.
		handler.SetCoinOffset (-10000);
	}

	/// <summary>
	/// Same setup as OpenDialogPost, with a given height and title but no item list.
	/// </summary>
	public void OpenDialogFlexible (AlertDialogCallback delegateFunc, ButtonType buttonType, string text , int height = 860, string text_Title = "") {
		_prefab = (GameObject)Instantiate (Resources.Load ("AlertDialog/AlertDialogFlexible"));
		_delegateFunc = delegateFunc;

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;

		handler.SetDialogHeight (height);
		if (buttonType == ButtonType.YES_NO) {
			handler.SetButtonType (0);
		} else if (buttonType == ButtonType.OK) {
			handler.SetButtonType (1);
		} else if (buttonType == ButtonType.RECEIVE) {
			handler.SetButtonType (2);
		} else if (buttonType == ButtonType.SKIP_RETRY) {
			handler.SetButtonType (3);
		} else if (buttonType == ButtonType.ROOP_SHUFFLE) {
			handler.SetButtonType (4);
		}

		handler.SetLabelText (text, text_Title);

		handler.StartOpenEffect ();

		handler.SetCoinOffset (-10000);
	}

	public void OpenDialog (AlertDialogCallback delegateFunc, ButtonType buttonType, string text , int coinCount = 0,bool closebuttonflag = false) {
		_prefab = (GameObject)Instantiate (Resources.Load ("AlertDialog/AlertDialog"));
		_delegateFunc = delegateFunc;

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		handler._callbackObject = this;

		if (buttonType == ButtonType.YES_NO) {
			handler.SetButtonType (0);
		} else if (buttonType == ButtonType.OK) {
			handler.SetButtonType (1);
		} else if (buttonType == ButtonType.RECEIVE) {
			handler.SetButtonType (2);
		} else if (buttonType == ButtonType.SKIP_RETRY) {
			handler.SetButtonType (3);
		} else if (buttonType == ButtonType.ROOP_SHUFFLE) {
			handler.SetButtonType (4);
		}

		handler.SetLabelText (text, string.Empty);

		handler.StartOpenEffect ();
		// When the flag is true, the object named "closeButton" is hidden after the open effect
		// has started.
		if(closebuttonflag){
			GameObject.Find("closeButton").gameObject.SetActive(false);
		}
		int Offset = 0;

		if (coinCount == 0) {
			Offset = -10000;
		} else if (coinCount == 1) {
			Offset = 58;
		} else if (coinCount == 2) {
			Offset = 44;
		} else if (coinCount == 3) {
			Offset = 28;
		} else if (coinCount == 4) {
			Offset = 15;
		}

		handler.SetCoinOffset (Offset);

		if (Offset >= 0) {
			handler.SetLabelOffset (20);
		}
	}

    /// <summary>
    /// Updates the open dialog in place and re-enables tapping at the end. Types not listed,
    /// including RECEIVE and REVIEW, fall through to button type 2.
    /// </summary>
    public void ChangeDialog(AlertDialogCallback delegateFunc, ButtonType buttonType, string text, int coinCount = 0)
    {
        _delegateFunc = delegateFunc;

        GameObject prefab = GameObject.Find("EventHandlerObject");
        AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler>();
        handler._callbackObject = this;

        if (buttonType == ButtonType.YES_NO)
        {
            handler.SetButtonType(0);
        }
        else if (buttonType == ButtonType.OK)
        {
            handler.SetButtonType(1);
        }
        else if (buttonType == ButtonType.SKIP_RETRY)
        {
            handler.SetButtonType(3);
        }
        else if (buttonType == ButtonType.ROOP_SHUFFLE)
        {
            handler.SetButtonType(4);
        }
        else
        {
            handler.SetButtonType(2);
        }

        handler.SetLabelText(text, string.Empty);

        int Offset = 0;

        // Uses smaller offsets than OpenDialog: 50, 36, 20 and 0. Four coins give 0, which still
        // triggers the label shift.
        if (coinCount == 0)
        {
            Offset = -10000;
        }
        else if (coinCount == 1)
        {
            Offset = 50;
        }
        else if (coinCount == 2)
        {
            Offset = 36;
        }
        else if (coinCount == 3)
        {
            Offset = 20;
        }
        else if (coinCount == 4)
        {
            Offset = 0;
        }

        handler.SetCoinOffset(Offset);

        if (Offset >= 0)
        {
            handler.SetLabelOffset(20);
        }

        handler.EnableTap();
    }

    /// <summary>
    /// Clearing the field after Destroy leaves no reference to the destroyed prefab.
    /// </summary>
    public void CloseDialog () {
		Destroy (_prefab);
		_prefab = null;
	}

	/// <summary>
	/// A callback returning false at BEFORE_CLOSING leaves the dialog open with no close effect; a
	/// null callback lets closing proceed. The IN_CLOSING call comes after the close effect has
	/// started, so returning false there cannot stop it.
	/// </summary>
	public void OnNotifyAlertDialogClose (int index) {

		GameObject prefab = GameObject.Find ("EventHandlerObject");
		_resultIndex = index;
		AlertDialogEventHandler handler = prefab.GetComponent<AlertDialogEventHandler> ();
		if ( _delegateFunc != null && !_delegateFunc (CurrentStatus.BEFORE_CLOSING , index)) {
			return;
		}
		handler.StartCloseEffect ();

		if ( _delegateFunc != null && !_delegateFunc (CurrentStatus.IN_CLOSING , index)) {
			return;
		}

	}

	/// <summary>
	/// Called when the close animation ends. A callback returning false at CLOSED keeps the prefab
	/// alive until CloseDialog is called.
	/// </summary>
	public void OnNotifyCloseEffectIsFin () {

		if ( _delegateFunc != null && !_delegateFunc (CurrentStatus.CLOSED , _resultIndex)) {
			return;
		}
		CloseDialog();
	}
}
