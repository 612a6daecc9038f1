/*
 * Lets the player copy their own ID and send a friend request by typing another user's ID. Init
 * wires click handlers on the child buttons, shows the player's ID and prepares the shared
 * FriendDetial panel with a confirmation label. Pressing the petition button looks the typed ID up
 * on the server. CallBack then opens FriendDetial with the found user or shows a message dialog.
 * Hiding clears nothing, but showing clears the input.
 */
using System;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using LitJson;
using Framework.Action;
using Framework.Objects;
using UnityEngine;
using Game.Scripts.Common;
using Framework.Utils;

public class IdPetitionDialog : DialogBase
{
    GameObject detialObj;
    WindowBase windowBase;
    PlayerInfo player;
    FriendDetial friendDetial;
    UILabel userIdLabel;
    [SerializeField]
    private GameObject _inputObject = null;

    TouchScreenKeyboard keyBoard;
    UIInput input;
    MenuManager parent;
	public void Init(MenuManager parent)
	{
        this.parent = parent;
        GameObject detialRoot = GameObject.Find("DetialRoot");
        GameObject window = detialRoot.transform.Find("WindowBase").gameObject;
        detialObj = window.gameObject;
        windowBase = detialObj.GetComponent<Framework.Objects.WindowBase>();
        GameObject contentRoot = window.transform.Find("Camera").transform.Find("ContentRoot").gameObject;
        player = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo(false);
        userIdLabel = transform.Find("UserLabel").GetComponent<UILabel>();
        userIdLabel.text = player.playerId.ToString();
        userIdLabel.MakePixelPerfect();
        _inputObject = GameObject.Find("Input");

        IdPetitionDialog instance = GameObject.Find("Panel_IdPetitionDialog").GetComponent<IdPetitionDialog>();
        // Only triggers with no click handlers get one, so calling Init again does not stack
        // duplicate handlers.
        UIEventTrigger[] uiEventTriggers = transform.GetComponentsInChildren<UIEventTrigger>();
        foreach (var uiEventTrigger in uiEventTriggers)
        {
            // Bound to the component on "Panel_IdPetitionDialog", found by name, with the pressed
            // object as the argument.
            EventDelegate MyDelegate = new EventDelegate(instance, "OnClickEvent");
            EventDelegate.Parameter parameter = MyDelegate.parameters[0];
            parameter.obj = uiEventTrigger.gameObject;
            if (uiEventTrigger.onClick.Count == 0)
            {
                uiEventTrigger.onClick.Add(MyDelegate);
            }
        }

        if (contentRoot.transform.Find("Panel_FriendDetial").gameObject.GetComponent<FriendDetial>() == null)
		{
			friendDetial = contentRoot.transform.Find("Panel_FriendDetial").gameObject.AddComponent<FriendDetial>();
		}
		else
		{
			friendDetial = contentRoot.transform.Find("Panel_FriendDetial").gameObject.GetComponent<FriendDetial>();
		}
		friendDetial.setLabel("このユーザーにフレンド申請を送ります。\n本当によろしいですか？");
        // Gives the shared detail panel a reference back to this dialog.
        friendDetial.setIdPetitionDialog(this);

        this.Hidden(false);
	}
	
	public void SetUp(Action callback)
	{
		this.Hidden(false);
        Singleton<CustomAction>.Instance.CallWaitForSeconds(0.2f, () =>
            {
			this.Hidden(true);
			if (callback != null)
			{
				callback();
			}
		});
	}
	
	/// <summary>
	/// Unlike the friend list's Hidden, there is no version check here. Showing clears the input
	/// and moves on screen after one frame.
	/// </summary>
	public void Hidden(bool flag){
		if(flag){
            base.gameObject.SetActive(true);
            UIInput input = _inputObject.GetComponent<UIInput>();
            input.value = "";
            Singleton<CustomAction>.Instance.CallWaitForOneFrame(() =>
            {
                this.transform.localPosition = new Vector3(0f, 0f);
            });
        }else{
            this.transform.localPosition = new Vector3(10000f, 10000f);
        }
    }

    public void OnClickEvent(GameObject obj)
    {
        switch (obj.name)
        {
            case "IdCopyBtn":
                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                // The length of the BonusManager's user ID decides whether the whole playerId is
                // copied or only the 9 characters starting at index 3. The second case needs a
                // playerId of at least 12 characters.
                if (Singleton<BonusManager>.Instance.GetUserId().Length <= 9)
                {
                    Singleton<PluginManager>.Instance.ClipboradCopy(player.playerId);
                }
                else
                {
                    Singleton<PluginManager>.Instance.ClipboradCopy(player.playerId.Substring(3, 9));
                }
                CommonDialog.Open(DialogType.SIZE_S_OK, "ＩＤをコピーしました。", (result) =>
                {
                });
                break;
            case "FriendLabel":
                //for input
                break;

            case "PetitionBtn":
                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                
                UIInput input = _inputObject.GetComponent<UIInput>();
                // An empty input sends no request and gives no feedback.
                if(input.value.Length != 0)
                {
                    API.GetUserData(this.CallBack,input.value);
                }
                else
                {
                }
                break;
        }
    }

	private	void CallBack(API.Result result, JsonData data)
	{
        if (result == API.Result.OK)
            {
                // LitJson's string cast needs "reason" and "check_info" to be JSON strings. "0" in
                // both opens the confirmation panel with "user_info".
                if ((string)data["reason"] == "0")
                {
                    if ( (string)data["check_info"] == "0" ) {
                        friendDetial.SetFriendPetition(data["user_info"], CloseEvent, () =>
                    {
                            windowBase.ShowWithFadeUp(0.4f, 1f);
                        });
                    } else {
                        // A non-"0" check_info shows a prompt to enter the ID of the user to send
                        // the friend request to.
                        CommonDialog.Open(DialogType.SIZE_S_OK, "フレンド申請したい\nユーザーIDを入力してください。", null);
                    }
                    
                }
                else
                {
                    // A non-"0" reason means no user has this ID.
                    CommonDialog.Open(DialogType.SIZE_S_OK, "このIDのフレンドは存在しません。", null);
                }
            }
            else
            {
            }

        }

    public void clearFriendIdLabel ()
    {
        if ( _inputObject != null ) {
            UIInput input = _inputObject.GetComponent<UIInput> ();
            input.value = "";
        }
    }

    /// <summary>
    /// Close handler passed to FriendDetial. It fades the detail window out and only then runs the
    /// callback.
    /// </summary>
    public void CloseEvent(System.Action callback)
    {
        windowBase.CloseWithFadeDown(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

}
