/*
 * Shows one shop item in a movie-clip panel. Setup stores the item data and runs _InitObjects,
 * which lazily caches the picture child, its movie clip, five icon clips and two labels, then
 * writes the item's name and description. StartAnim plays a named clip and drops the panel from y
 * 600 to 0 over 0.2s, then plays "Landing" and sets the idle icons; EndAnim moves it from y 0 to
 * -600. _isRunningAction is true while either move runs and is read through isRunningAction.
 */
using UnityEngine;
using Framework;
using Framework.Base;
using Game.Scripts.Common.Data;
using pumpkin.display;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.ui;
using pumpkin.events;
using Framework.Utils;
using Framework.Action;

public class StockItem : MonoBehaviourBase
{
	//*********************************************
	//
	//! @breaf  メンバー定義
	//
	//*********************************************
	#region members

	private GameObject  _itemContent;   //! ホームスタンドオブジェクト
	private MovieClip   _movieClip;		//! 現在アクティブなムービークリップ(入店用とローテーション用がある)
	private MovieClip   _itemIcon;		//! シェルター内で備蓄している商品の領域
	private MovieClip   _itemIcon1;		//! シェルター内で備蓄している商品の領域
	private MovieClip   _itemIcon2;		//! シェルター内で備蓄している商品の領域
	private MovieClip   _itemIcon3;		//! シェルター内で備蓄している商品の領域
	private MovieClip   _itemIcon4;		//! シェルター内で備蓄している商品の領域

	private UILabel   	_labelName;		//! 商品名の表示領域
	private UILabel   	_labelDescription;//! 商品名の説明の表示領域

	/// <summary>
	/// True from the start of a MoveTo in StartAnim or EndAnim until that move's completion
	/// callback; Awake starts it false.
	/// </summary>
	private bool _isRunningAction;
	/// <summary>
	/// Must be assigned by Setup before _InitObjects runs, because _SetLabel and IdlingAnim
	/// dereference it.
	/// </summary>
	private	ShopItemData	_shopItemData;

	#endregion

	//*********************************************
	//
	//! @breaf  ライフサイクル定義
	//
	//*********************************************
	#region Lifecycle

	public override void Awake()
	{
		base.Awake();

		this._isRunningAction = false;

	}

	public override void Update()
	{
		base.Update();
	}

	#endregion

	//*********************************************
	//
	//! @breaf  メソッド定義
	//
	//*********************************************
	#region methods

	private void _InitObjects()
	{
		// Each lookup runs only while its field is null, so repeated calls reuse the cached
		// objects.
		if( this._itemContent == null )
		{
			this._itemContent    	= this.transform.Find("Picture").gameObject;
		}
		if( this._movieClip == null )
		{
			this._movieClip = this._itemContent.GetComponent<MovieClipBehaviour>().movieClip;
		}
		if( this._itemIcon == null )
		{
			this._itemIcon    	= this._movieClip.getChildByName("ItemIconMC") as MovieClip;
		}
		if( this._itemIcon1 == null )
		{
			this._itemIcon1    	= this._movieClip.getChildByName("ItemIconMC1") as MovieClip;
		}
		if( this._itemIcon2 == null )
		{
			this._itemIcon2    	= this._movieClip.getChildByName("ItemIconMC2") as MovieClip;
		}
		if( this._itemIcon3 == null )
		{
			this._itemIcon3    	= this._movieClip.getChildByName("ItemIconMC3") as MovieClip;
		}
		if( this._itemIcon4 == null )
		{
			this._itemIcon4    	= this._movieClip.getChildByName("ItemIconMC4") as MovieClip;
		}
		
		if( this._labelName == null )
		{
			this._labelName         = this.transform.Find ("ItemName").GetComponent<UILabel>();
		}
		if( this._labelDescription == null )
		{
			this._labelDescription         = this.transform.Find ("ItemDiscript").GetComponent<UILabel>();
		}
		// Labels are rewritten on every call, so a second Setup with other data updates the text
		// without new lookups.
		this._SetLabel ();
	}

	public void Setup( ShopItemData data )
	{
		this._shopItemData = data;
		this._InitObjects();
	}

	private void _SetLabel()
	{
		// The Unity object test skips a label that is missing or destroyed.
		if (this._labelName) 
		{
			this._labelName.text = this._shopItemData.itemData.itemNameJp;
		}
		if (this._labelDescription) 
		{
			this._labelDescription.text = this._shopItemData.itemData.itemDescription;
		}
	}
	
	#region アニメーション処理
	//---------------------------------------
	//! @breaf アニメーション管理
	//---------------------------------------
	public void StartAnim(string MovieName)
	{
		// Passing "Landing" returns immediately, with no initialisation, clip change or movement;
		// the completion callback plays that label itself.
		if (MovieName == "Landing")
            return;
		this._InitObjects();
		this._movieClip.gotoAndPlay(MovieName);
		this._isRunningAction = true;
		// The x position is kept while y goes from 600 to 0 over 0.2s. The clip named by MovieName
		// plays during the drop.
		CustomAction.Instance.MoveTo(
			this._itemContent,
			0.2f,
			new Vector3( this._itemContent.transform.localPosition.x, 600f, 0f),
			new Vector3( this._itemContent.transform.localPosition.x, 0f, 0f),
			0f,
	        delegate(GameObject obj) 
			{	
				this._isRunningAction = false;
				this._movieClip.gotoAndPlay("Landing");

				// IdlingAnim ignores its argument, so an empty string is passed.
				this.IdlingAnim(string.Empty);
	        }
		);

	}

	//---------------------------------------
	//! @breaf アニメーション管理
	//---------------------------------------
	public void IdlingAnim(string MovieName)
	{
		this._InitObjects();
		// The main icon stops on the frame labelled with the item's name; the other four stop on
		// "NonItem".
		this._itemIcon.gotoAndStop(this._shopItemData.itemData.itemName);
		this._itemIcon1.gotoAndStop("NonItem");
		this._itemIcon2.gotoAndStop("NonItem");
		this._itemIcon3.gotoAndStop("NonItem");
		this._itemIcon4.gotoAndStop("NonItem");
	}

	//---------------------------------------
	//! @breaf アニメーション管理
	//---------------------------------------
	public void IdlingAnimByIndex(int index, string MovieName)
	{
	}
	/// <summary>
	/// True only when the clip's current label is "Out_end". _movieClip must already be set by
	/// Setup or StartAnim.
	/// </summary>
	public bool CheckAnimState()
	{
		if( this._movieClip.currentLabel == "Out_end" )
			return(true);
		return(false);
	}
	//---------------------------------------
	//! @breaf アニメーション管理
	//---------------------------------------
	public void EndAnim()
	{
		// EndAnim does not call _InitObjects, so _itemContent must already be cached. The move
		// always starts from y 0, whatever the panel's current height.
		this._isRunningAction = true;
		CustomAction.Instance.MoveTo 
		(
			this._itemContent,
			0.2f,
			new Vector3( this._itemContent.transform.localPosition.x, 0f, 0f),
			new Vector3( this._itemContent.transform.localPosition.x, -600f, 0f),
			0f,
	        delegate(GameObject obj) 
			{	
				this._isRunningAction = false;
	        }
		);
	}
	public bool isRunningAction
	{
		get
		{
			return(this._isRunningAction);
		}
	}
	#endregion
#endregion
}
