/*
 * Shows and hides a data-update detail panel inside the menu. Init caches two child panels and
 * moves the whole panel off-screen. SetUp activates the first child and brings the panel back to
 * the origin 0.5 s later. SetUp2 hides the panel, closes the option dialog through the
 * MenuManager, and opens either a completion dialog or the Alert.Error1001 alert. Hiding moves the
 * transform to (10000, 10000) and does not deactivate it.
 */
using UnityEngine;
using Game.Scripts.Common.Global;
using Framework.Action;
using Framework.Base;
using Framework.Objects;
using System;
using LitJson;
using Game.Scripts.Common.Data;

public class DataDetial : MonoBehaviourBase
{
    GameObject data1Obj;
    GameObject data2Obj;
    UIButton[] button;
    MenuManager parent;
    int hiddenVersion;

    /// <summary>
    /// Must run before SetUp or SetUp2, which use the cached children and the menu reference.
    /// </summary>
    public void Init(MenuManager parent)
    {

        this.parent = parent;
        
        data1Obj = transform.Find("Detial01").gameObject;
        data1Obj.SetActive(false);

        data2Obj = transform.Find("Detial02").gameObject;
        data2Obj.SetActive(false);

        Hidden(false);


    }

    public void SetUp()
    {

        Hidden(true);
        data1Obj.SetActive(true);
        data2Obj.SetActive(false);
    }

    public void SetUp2(bool success)
    {
        Hidden(false);
        data1Obj.SetActive(false);

        parent.closeOptionDialog();

        // 完了メッセージ
        if (success) {
            CommonDialog.Open(DialogType.SIZE_L_OK,
                              "データの更新が\n完了しました。",
                              delegate(DialogResult result) {});
        } else {
            Alert.Error1001(delegate(DialogResult result) {});
        }

    }

    public void Close(System.Action callback)
    {
        // Finds the window by a scene-wide name on every call, so an active object named
        // DetialRoot with a WindowBase child must exist.
        WindowBase window = GameObject.Find("DetialRoot").transform.Find("WindowBase").GetComponent<WindowBase>();
        window.CloseWithFadeDown (
            delegate () {
                Hidden(false);
                if (callback != null) 
                {
                    callback();
                }
            }
        );


    }
    public void Hidden(bool flag) {
        int version = ++hiddenVersion;
        if (flag) {
            // Showing waits 0.5 s before moving the panel back to the origin, while hiding moves
            // it at once; a later Hidden call within that 0.5 s cancels the pending move.
            CustomAction.Instance.CallWaitForSeconds(0.5f, () => {
                if (version == hiddenVersion) {
                    transform.localPosition = new Vector3(0, 0);
                }
            });
        } else {
            transform.localPosition = new Vector3(10000, 10000);
        }
    }

}
