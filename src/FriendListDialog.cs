/*
 * Runs the two-tab friend screen: a friends list and a pending-petition list, each filled with
 * rows from a prefab. SetUp and CallBackEvent clear both lists, reset cached friend data and
 * request all friends from the server. CallBackAll then loads the row prefab, builds both lists
 * from the repository, applies the current tab and shows the dialog. Row buttons lead to
 * OnClickEvent, which opens the shared FriendDetial panel. That panel calls back into
 * CallBackEvent to close the detail window and reload. Scroll dragging keeps resetting the app's
 * idle-voice timer.
 */
using System;
using System.Collections.Generic;
using Framework.Objects;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Framework.Action;
using Game.Scripts.Common;
using LitJson;
using UnityEngine;
using Game.Scripts.Common.Objects;

public class FriendListDialog : DialogBase
{
	const string			RESOURCSE_FRIENDLISTITEM = "Menu/FriendListItem";
	
	GameObject panelFriendList;
	GameObject panelFriendPetition;
	GameObject detialObj;
    WindowBase windowBase;
	FriendDetial friendDetial;
	
	/// <summary>
	/// Must run before SetUp, ListControl or Update, because it assigns the panels and scroll views
	/// they use.
	/// </summary>
	public void Init()
	{
        GameObject detialRoot = GameObject.Find ("DetialRoot");
        GameObject window = detialRoot.transform.Find("WindowBase").gameObject;
        detialObj = window.gameObject;
        windowBase = detialObj.GetComponent<Framework.Objects.WindowBase>();
		
        GameObject contentRoot = window.transform.Find("Camera").transform.Find("ContentRoot").gameObject;
		// Reuses an existing FriendDetial if one is attached, so repeated Init calls never add a
		// second component.
		if(contentRoot.transform.Find("Panel_FriendDetial").gameObject.GetComponent<FriendDetial>() == null){
			friendDetial = contentRoot.transform.Find("Panel_FriendDetial").gameObject.AddComponent<FriendDetial>();
		}else{
			friendDetial = contentRoot.transform.Find("Panel_FriendDetial").gameObject.GetComponent<FriendDetial>();
		}
		friendDetial.Init();
		panelFriendList = this.transform.Find("FriendList").gameObject;
		panelFriendPetition = this.transform.Find("FriendPetition").gameObject;
      
        _friendScrollView         = panelFriendList.transform.Find("Lists").GetComponent<UIScrollView>();
        _petitionScrollView       = panelFriendPetition.transform.Find("Lists").GetComponent<UIScrollView>();

        _friendScrollView.onDragStarted         = _OnDragNotification;
        _friendScrollView.onDragFinished        = _OnDragNotification;
        
        _petitionScrollView.onDragStarted       = _OnDragNotification;
        _petitionScrollView.onDragFinished      = _OnDragNotification;

		this.Hidden(false);
	}
		
	private enum ListType 
	{
		LIST = 0,
		PETITION
	}
	
    /// <summary>
    /// Resets the idle timer on every frame of a drag, in addition to the drag start and end
    /// notifications.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
        if (_friendScrollView != null && _friendScrollView.isDragging)
        {
            AppDirector.Instance.ResetTimeForLeaveVoice();
        }
        
        if (_petitionScrollView != null && _petitionScrollView.isDragging)
        {
            AppDirector.Instance.ResetTimeForLeaveVoice();
        }
    }
    
    private void _OnDragNotification()
    {
        AppDirector.Instance.ResetTimeForLeaveVoice();
    }
    
	
	
	private void CallBackAll(API.Result result, JsonData data)
	{
		// Clears the loader cache and reloads the row prefab before rows are instantiated from it.
		ResourcseLoader.ClearObject();
		ResourcseLoader.LoadObject(RESOURCSE_FRIENDLISTITEM, typeof(GameObject));
		if (result == API.Result.OK)
		{
			GetFriendList();
			GetFriendPetition();
			
			// Keeps whichever tab was last shown, because displayPage holds the last ListControl
			// argument.
			this.ListControl(displayPage);

            this.Hidden(true);
		}
	}
	
	/// <summary>
	/// Reloads both lists from the server. On success it always switches to the friends tab and
	/// then runs the callback. On failure nothing is shown and the callback is not called.
	/// </summary>
	public void SetUp(Action callback)
	{
		this.Hidden(false);
		Singleton<PlayerRepositories>.Instance.ResetFriendData();
		// Old rows are destroyed before the request, so the response builds onto empty lists.
		foreach (Transform child in panelFriendList.transform.Find("Lists").transform)
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in panelFriendPetition.transform.Find("Lists").transform)
		{
			Destroy(child.gameObject);
		}
		API.GetFriendList(
			(result,data)=>  
			{ 
				if (result == API.Result.OK)
				{
					CallBackAll(result,data);
					this.ListControl(true);
					if (callback != null)
					{
						callback();
					}
				}
			}
			,API.GetFriendListType.ALL
		);
	}
	
	/// <summary>
	/// True means the friends tab, false means the petition tab.
	/// </summary>
	bool displayPage = true;							// ページ制御用
	int hiddenVersion;
    private UIScrollView			_friendScrollView;		// スクロール処理
    private UIScrollView			_petitionScrollView;	// スクロール処理
    
	/// <summary>
	/// Puts the chosen tab's panel in front at depth 2 and enables its list and drag collider,
	/// while the other panel drops to depth 1 with both disabled. The front tab's Label is shown
	/// only when its list is null or empty, and the back tab's Label is always hidden.
	/// </summary>
	public void ListControl(bool flag){
		displayPage = flag;
		if(flag){
			panelFriendList.GetComponent<UIPanel>().depth = 2;
			panelFriendList.transform.Find("DragScroll").transform.collider.enabled = true;
			panelFriendList.transform.Find("Lists").gameObject.SetActive(true);
			if(friendInfos != null && friendInfos.Count > 0){
				panelFriendList.transform.Find("Label").gameObject.SetActive(false);
			}else{
				panelFriendList.transform.Find("Label").gameObject.SetActive(true);
			}
			
			panelFriendPetition.GetComponent<UIPanel>().depth = 1;
			panelFriendPetition.transform.Find("Lists").gameObject.SetActive(false);
			panelFriendPetition.transform.Find("DragScroll").transform.collider.enabled = false;
			panelFriendPetition.transform.Find("Label").gameObject.SetActive(false);
		}else{
			panelFriendList.GetComponent<UIPanel>().depth = 1;
			panelFriendList.transform.Find("Lists").gameObject.SetActive(false);
			panelFriendList.transform.Find("DragScroll").transform.collider.enabled = false;
			panelFriendList.transform.Find("Label").gameObject.SetActive(false);
			
			panelFriendPetition.GetComponent<UIPanel>().depth = 2;
			panelFriendPetition.transform.Find("Lists").gameObject.SetActive(true);
			panelFriendPetition.transform.Find("DragScroll").transform.collider.enabled = true;
			
			if(petitionFriendInfos != null && petitionFriendInfos.Count > 0){
				panelFriendPetition.transform.Find("Label").gameObject.SetActive(false);
			}else{
				panelFriendPetition.transform.Find("Label").gameObject.SetActive(true);
			}
		}
	}
	
	System.Collections.Generic.List<Game.Scripts.Common.Data.FriendInfo> friendInfos;
	System.Collections.Generic.List<Game.Scripts.Common.Data.FriendInfo> petitionFriendInfos;
	GameObject obj;
	/// <summary>
	/// Adds one row of type 0 per friend, then enables the UIGrid to lay them out.
	/// </summary>
	private void GetFriendList()
	{
		friendInfos = Singleton<PlayerRepositories>.Instance.GetFriendInfoWithJsonData();
        foreach(FriendInfo info in friendInfos)
		{
			obj = ResourcseLoader.InstatiateObject(RESOURCSE_FRIENDLISTITEM, panelFriendList.transform.Find("Lists").transform);
			obj.GetComponent<FriendItem>().SetUp(this,info,0);
			
		}
		
		panelFriendList.transform.Find("Lists").GetComponent<UIGrid> ().enabled = true;
		
		// Scrolling is turned off below six rows. For example, 5 friends cannot scroll and 6 can.
		if(friendInfos.Count < 6){
			panelFriendList.transform.Find("Lists").GetComponent<UIScrollView> ().enabled = false;
		}else{
			panelFriendList.transform.Find("Lists").GetComponent<UIScrollView> ().enabled = true;
		}
		
	}
	
	/// <summary>
	/// Same as GetFriendList, but for pending petitions, with row type 1 so only the cancel button
	/// shows.
	/// </summary>
	private void GetFriendPetition(){
		petitionFriendInfos = Singleton<PlayerRepositories>.Instance.GetPetitionFriendInfoWithJsonData();
        foreach(FriendInfo info in petitionFriendInfos)
		{
			obj = ResourcseLoader.InstatiateObject(RESOURCSE_FRIENDLISTITEM, panelFriendPetition.transform.Find("Lists").transform);
			obj.GetComponent<FriendItem>().SetUp(this,info,1);
			
		}
		panelFriendPetition.transform.Find("Lists").GetComponent<UIGrid> ().enabled = true;
		
		if(petitionFriendInfos.Count < 6){
			panelFriendPetition.transform.Find("Lists").GetComponent<UIScrollView> ().enabled = false;
		}else{
			panelFriendPetition.transform.Find("Lists").GetComponent<UIScrollView> ().enabled = true;
		}
	}
	
	public void Hidden(bool flag){
		int version = ++hiddenVersion;
		if(flag){
			base.gameObject.SetActive(true);
			Singleton<CustomAction>.Instance.CallWaitForSeconds(0.2f, () =>
				{
        			if(version == hiddenVersion){
        				this.transform.localPosition = new Vector3(0f,0f);
        			}
        		});
		}else{
			this.transform.localPosition = new Vector3(10000f,10000f);
		}
	}
	
	/// <summary>
	/// The button must be a direct child of a FriendItem row. RemoveBtn opens the panel in REMOVE
	/// mode and any other button in CANCEL mode.
	/// </summary>
	public void OnClickEvent(GameObject obj){
		
		FriendInfo info = obj.transform.parent.GetComponent<FriendItem>().GetFriendData();
		if(obj.name == "RemoveBtn"){
			friendDetial.SetFriendList(info,FriendDetial.dialogType.REMOVE,this.CallBackEvent,()=>{
				windowBase.ShowWithFadeUp(0.4f, 1f);
			});
		}else{
			friendDetial.SetFriendList(info,FriendDetial.dialogType.CANCEL,this.CallBackEvent,()=>{
				windowBase.ShowWithFadeUp(0.4f, 1f);
			});
		}
	}
	
	/// <summary>
	/// Given to FriendDetial as the close handler. After the fade-out it reloads through
	/// CallBackAll without forcing the friends tab. The callback runs right after the request is
	/// sent, not after the lists are rebuilt.
	/// </summary>
	private	void CallBackEvent( System.Action callback)
	{
		windowBase.CloseWithFadeDown(() => {
			this.Hidden(false);
			Singleton<PlayerRepositories>.Instance.ResetFriendData();
			foreach (Transform child in panelFriendList.transform.Find("Lists").transform)
			{
				Destroy(child.gameObject);
			}
			foreach (Transform child in panelFriendPetition.transform.Find("Lists").transform)
			{
				Destroy(child.gameObject);
			}
			API.GetFriendList(this.CallBackAll,API.GetFriendListType.ALL);
			
			if (callback != null)
			{
				callback();
			}
		});
	}
}
