/*
 * Shows and hides a detail-data dialog and asks the server for game data, passing the result on to
 * a detail panel. The dialog is never deactivated to hide it. Instead it is moved to a far
 * off-screen position, and a version counter makes sure a delayed "show" cannot override a later
 * "hide". DataRepossession sets a busy flag before calling API.GetGameData. The callback clears
 * that flag, releases the touch lock and tells the panel whether the call succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Action;
using Framework.Objects;
using Game.Scripts.Common.Global;
using LitJson;
using UnityEngine;

public class ContactDialog : DialogBase
{
    GameObject         _prefab;
    GameObject         _callbackObject;

    GameObject detialObj;
    GameObject BgmOnObj;
    GameObject BgmOffObj;
    GameObject SeOnObj;
    GameObject SeOffObj;
    /// <summary>
    /// Detail window that SetDataDetial fades in. Init looks it up through the scene's "DetialRoot"
    /// object, so Init must run before SetDataDetial.
    /// </summary>
    WindowBase windowBase;
    DataDetial dataDetial;
    bool dataFlag = false;
    bool initBgmFlg = false;
    bool initSeFlg = false;
    /// <summary>
    /// Incremented on every Hidden call. A delayed show only applies if no other Hidden call came
    /// after it.
    /// </summary>
    int hiddenVersion;
    /// <summary>
    /// True while a game-data request is in flight. It stops a second request from starting until
    /// _OnCreateUser runs.
    /// </summary>
    bool isControl = false;

    public void Init()
    {
        GameObject detialRoot = GameObject.Find ("DetialRoot");
        GameObject window = detialRoot.transform.Find("WindowBase").gameObject;
        detialObj = window.gameObject;
        windowBase = detialObj.GetComponent<Framework.Objects.WindowBase>();
        GameObject contentRoot = window.transform.Find("Camera").transform.Find("ContentRoot").gameObject;
        this.Hidden(false);
    }

    /// <summary>
    /// Hides the dialog, then calls Hidden(true) after 0.2 s. Hidden(true) waits another 0.2 s
    /// before moving on screen, so the callback runs about 0.2 s before the dialog actually
    /// appears.
    /// </summary>
    public void SetUp(Action callback)
    {
        this.Hidden(false);
        Singleton<CustomAction>.Instance.CallWaitForSeconds(0.2f, () =>
                                                            {
           this.Hidden(true);
           if(callback != null){
               callback();
           }
        });
    }

    public void Hidden(bool flag){
        // Example: Hidden(true) sets version 1 and schedules a move. Hidden(false) within 0.2 s
        // raises the counter to 2, so when the delayed move runs, 1 != 2 and the dialog stays off
        // screen.
        int version = ++hiddenVersion;
        if(flag){
            // The object is activated at once but only moved into view after the delay.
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

    public void SetDataDetial(){
        windowBase.ShowWithFadeUp(0.4f, 1f);
        dataDetial.SetUp();
    }

    /// <summary>
    /// Coroutine that only starts the request. The result arrives later through _OnCreateUser, not
    /// through the iterator.
    /// </summary>
    public IEnumerator DataRepossession()
    {
        if (isControl)
        {
            yield break;

        }

        isControl = true;
        API.GetGameData(this._OnCreateUser);
    }
    
    private void _OnCreateUser(API.Result result, JsonData data)
    {
        // Cleared before anything else so that a new request can start even when this one failed.
        isControl = false;
        // The touch lock is released on both the success and the failure path.
        Framework.Utils.TouchInterceptor.UnlockAbsolute ();
        if (result == API.Result.OK)
        {
            dataDetial.SetUp2(true);
        }
        else
        {
            dataDetial.SetUp2(false);

        }
    }

    public void CloceDetial()
    {
        dataDetial.Close(() =>
        {
        });
    }
}
