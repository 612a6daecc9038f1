/*
 * Drives the footer bar, which highlights the button of the scene now loaded and moves to another
 * scene when a button is clicked. Button slots and scene names are paired by index, and a clicked
 * button's object name with "Btn" removed gives the target scene name. A scene change first runs a
 * maintenance request with touches locked, and the new scene is loaded only after that request
 * reports success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Framework.Utils;
using Framework.Base;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using Framework.Localize;
using Framework.Objects;

/// <summary>
/// フッターマネージャー
/// </summary>
public class FooterManager : MonoBehaviourBase {
    /// <summary>
    /// シーン名のリスト
    /// </summary>
    readonly ReadOnlyCollection<string> LEVEL_NAMES = Array.AsReadOnly<string>(
        new string[] { "Main", "Oshimatsu", "Gacha", "Shop", "Menu" }
    );

    /// <summary>
    /// Filled in the inspector in the same order as LEVEL_NAMES, so slot i is highlighted when
    /// scene LEVEL_NAMES[i] is loaded.
    /// </summary>
    [SerializeField]
    List<GameObject> buttonObject;

    /// <summary>
    /// 初期化処理を行います。
    /// </summary>
    public override void Start() {
        base.Start();
        UpdateButtonsView();	
	}

    /// <summary>
    /// ボタンの表示を更新するメソッドです。
    /// 自分自身のシーンのボタンをハイライト(ON)、他のシーンのボタンはハイライト(OFF)に変更します。
    /// </summary>
    public void UpdateButtonsView()
    {
        // The loop uses the button count as an index into LEVEL_NAMES as well, so more than five
        // buttons makes the read-only collection throw for the sixth one.
        int count = buttonObject.Count;
        for (int i=0;i<count;i++)
        {
            if (LEVEL_NAMES[i] == Application.loadedLevelName)
            {
                buttonObject[i].GetComponent<FooterButton>().SetSkinState(FooterButton.FooterButtonState.STATE_ON);
            }
            else
            {
                buttonObject[i].GetComponent<FooterButton>().SetSkinState(FooterButton.FooterButtonState.STATE_OFF);
            }
        }
    }

    /// <summary>
    /// ボタンクリック時の処理を行います。
    /// ボタンに応じたシーンに遷移します
    /// </summary>
    /// <param name="obj">ボタン</param>	
    public void OnClickEvent(GameObject obj) {
        // Every "Btn" in the name is removed, so an object named "BtnGacha" gives the scene name
        // "Gacha".
        string nextSceneName = obj.name.Replace("Btn",String.Empty);
        int nextSceneIndex   = LEVEL_NAMES.IndexOf(nextSceneName);

        //同じシーンの画面は推移させない
        if (Application.loadedLevelName != nextSceneName)
        {
            // Touches stay locked until the maintenance callback runs, and both branches unlock.
            // On failure the click simply has no effect.
            TouchInterceptor.Lock();
            API.GetMaintenance((result, data) =>
            {
                //通信等失敗したとき     
                if (result != API.Result.Success)
                {
                    TouchInterceptor.Unlock();
                }
                else
                {
                    TouchInterceptor.Unlock();
                    // The first entry, "Main", also raises the global display update flag before
                    // loading.
                    if (nextSceneName == LEVEL_NAMES[0])
                    {
                        Singleton<TestGlobalData>.Instance.displayUpdateFlg = true;
                    }
                    SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(nextSceneName, SceneLoadManager.AnimMode.Normal, false, true);
                }
            });
        }
    }
}
