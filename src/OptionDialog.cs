/*
 * Drives an options dialog whose BGM and SE toggle pairs mirror and flip flags in
 * OptionRepositories, together with a data-detail panel and a data re-download run through
 * PMDownloader. Init must run first, because it looks up every child object and panel that the
 * other methods use. The dialog is shown and hidden by moving it between the origin and a far-off
 * position, with a version counter so that a stale delayed show is ignored. A separate
 * OptionDialog prefab can be loaded from Resources and destroyed again through OpenDialog and
 * CloseDialog.
 */
using UnityEngine;
using System.Collections;
using Framework;
using Framework.Action;
using Framework.Utils;
using Framework.Objects;
using Game.Scripts.Common;
using Qualaro.Unity.Utils;

public class OptionDialog : DialogBase
{
    /// <summary>
    /// Holds the instance created by OpenDialog, so CloseDialog can destroy it.
    /// </summary>
    GameObject _prefab;
    GameObject _callbackObject;

    GameObject detialObj;
    GameObject BgmOnObj;
    GameObject BgmOffObj;
    GameObject SeOnObj;
    GameObject SeOffObj;
    WindowBase windowBase;

    DataDetial dataDetial;
    bool dataFlag = false;

    bool initBgmFlg = false;
    bool initSeFlg = false;
    /// <summary>
    /// Incremented by every Hidden call, so a delayed show can tell whether a newer call replaced
    /// it.
    /// </summary>
    int hiddenVersion;

    /// <summary>
    /// True while a DataRepossession download is running, which blocks a second start.
    /// </summary>
    bool isControl = false;

    MenuManager parent;

    /// <summary>
    /// Finds the detail window and the four toggle buttons, syncs the buttons to the stored
    /// options, and parks the dialog off-screen. The button lookups must come before InitBGMButton
    /// and InitSEButton, which read those fields.
    /// </summary>
    public void Init(MenuManager parent)
    {
        this.parent = parent;

        detialObj = GameObject.Find("DetialRoot").transform.Find("WindowBase").gameObject;
        windowBase = detialObj.GetComponent<WindowBase>();
        GameObject contentRoot = detialObj.transform.Find("Camera").transform.Find("ContentRoot").gameObject;

        dataDetial = contentRoot.transform.Find("Panel_DataDetial").gameObject.AddComponent<DataDetial>();
        dataDetial.Init(parent);

        BgmOnObj = transform.Find("BgmOnBtn").gameObject;
        BgmOffObj = transform.Find("BgmOffBtn").gameObject;
        SeOnObj = transform.Find("SeOnBtn").gameObject;
        SeOffObj = transform.Find("SeOffBtn").gameObject;
        InitBGMButton();
        InitSEButton();

        Hidden(false);
    }

    /// <summary>
    /// Hides first, then after 0.2 seconds calls Hidden(true), which waits another 0.2 seconds
    /// itself. The callback therefore runs about 0.2 seconds before the dialog actually reaches the
    /// origin.
    /// </summary>
    public void SetUp(System.Action callback)
    {
        Hidden(false);

        CustomAction.Instance.CallWaitForSeconds(0.2f, () =>
        {
            Hidden(true);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// True activates the object and moves it to the origin 0.2 seconds later. False moves it to
    /// (10000, 10000) at once. For example, Hidden(true) followed by Hidden(false) within 0.2
    /// seconds leaves hiddenVersion ahead of the captured version, so the dialog stays off-screen.
    /// </summary>
    public void Hidden(bool flag)
    {
        int version = ++hiddenVersion;
        if (flag)
        {
            gameObject.SetActive(true);
            CustomAction.Instance.CallWaitForSeconds(0.2f, () =>
            {
                if (version == hiddenVersion)
                {
                    transform.localPosition = new Vector3(0, 0);
                }
                // These flags are cleared even when a newer call has cancelled the move.
                initBgmFlg = false;
                initSeFlg = false;
            });
        }
        else
        {
            transform.localPosition = new Vector3(10000f, 10000f);
        }
    }

    /// <summary>
    /// Flips the stored BGM flag and leaves only the button for the opposite state tappable. When
    /// BGM ends up off, the On button gets its collider and UIButton back and the Off button loses
    /// them.
    /// </summary>
    public void OnTapBGMButton()
    {
        // Taps are ignored while the init flag is set.
        if (initBgmFlg == true)
        {
            return;
        }
        if (OptionRepositories.Instance.GetBGMOption())
        {
            OptionRepositories.Instance.SetBGMOption(false);
            BgmOnObj.collider.enabled = true;
            BgmOffObj.collider.enabled = false;
            BgmOnObj.GetComponent<UIToggle>().value = true;
            BgmOffObj.GetComponent<UIToggle>().value = false;
            BgmOnObj.GetComponent<UIButton>().enabled = true;
            BgmOffObj.GetComponent<UIButton>().enabled = false;
        }
        else
        {
            OptionRepositories.Instance.SetBGMOption(true);
            BgmOnObj.collider.enabled = false;
            BgmOffObj.collider.enabled = true;
            BgmOnObj.GetComponent<UIToggle>().value = false;
            BgmOffObj.GetComponent<UIToggle>().value = true;
            BgmOnObj.GetComponent<UIButton>().enabled = false;
            BgmOffObj.GetComponent<UIButton>().enabled = true;
        }
    }
    
    public void OnTapSEButton()
    {
        if (initSeFlg == true)
        {
            return;
        }
        if (OptionRepositories.Instance.GetSEOption())
        {
            OptionRepositories.Instance.SetSEOption(false);
            SeOnObj.collider.enabled = true;
            SeOffObj.collider.enabled = false;
            SeOnObj.GetComponent<UIToggle>().value = true;
            SeOffObj.GetComponent<UIToggle>().value = false;
            SeOnObj.GetComponent<UIButton>().enabled = true;
            SeOffObj.GetComponent<UIButton>().enabled = false;
        }
        else
        {
            OptionRepositories.Instance.SetSEOption(true);
            SeOnObj.collider.enabled = false;
            SeOffObj.collider.enabled = true;
            SeOnObj.GetComponent<UIToggle>().value = false;
            SeOffObj.GetComponent<UIToggle>().value = true;
            SeOnObj.GetComponent<UIButton>().enabled = false;
            SeOffObj.GetComponent<UIButton>().enabled = true;
        }
    }

    /// <summary>
    /// Applies the same button layout as OnTapBGMButton without flipping the flag. It writes the
    /// current value back to the repository unchanged.
    /// </summary>
    public void InitBGMButton()
    {
        if (OptionRepositories.Instance.GetBGMOption())
        {
            OptionRepositories.Instance.SetBGMOption(true);
            BgmOnObj.collider.enabled = false;
            BgmOffObj.collider.enabled = true;
            BgmOnObj.GetComponent<UIToggle>().value = false;
            BgmOffObj.GetComponent<UIToggle>().value = true;
            BgmOnObj.GetComponent<UIButton>().enabled = false;
            BgmOffObj.GetComponent<UIButton>().enabled = true;
        }
        else
        {
            OptionRepositories.Instance.SetBGMOption(false);
            BgmOnObj.collider.enabled = true;
            BgmOffObj.collider.enabled = false;
            BgmOnObj.GetComponent<UIToggle>().value = true;
            BgmOffObj.GetComponent<UIToggle>().value = false;
            BgmOnObj.GetComponent<UIButton>().enabled = true;
            BgmOffObj.GetComponent<UIButton>().enabled = false;
        }
    }

    /// <summary>
    /// The SE counterpart of InitBGMButton, with the same layout rule.
    /// </summary>
    public void InitSEButton()
    {
        if (OptionRepositories.Instance.GetSEOption())
        {
            OptionRepositories.Instance.SetSEOption(true);
            SeOnObj.collider.enabled = false;
            SeOffObj.collider.enabled = true;
            SeOnObj.GetComponent<UIToggle>().value = false;
            SeOffObj.GetComponent<UIToggle>().value = true;
            SeOnObj.GetComponent<UIButton>().enabled = false;
            SeOffObj.GetComponent<UIButton>().enabled = true;
        }
        else
        {
            OptionRepositories.Instance.SetSEOption(false);
            SeOnObj.collider.enabled = true;
            SeOffObj.collider.enabled = false;
            SeOnObj.GetComponent<UIToggle>().value = true;
            SeOffObj.GetComponent<UIToggle>().value = false;
            SeOnObj.GetComponent<UIButton>().enabled = true;
            SeOffObj.GetComponent<UIButton>().enabled = false;
        }
    }

    public void SetDataDetial()
    {
        windowBase.ShowWithFadeUp();
        dataDetial.SetUp();
    }

    /// <summary>
    /// A coroutine with no real yield, so the whole body runs on the first step. isControl is
    /// cleared on the first downloader callback, which allows a new run after that.
    /// </summary>
    public IEnumerator DataRepossession()
    {
        if (isControl == true)
        {
            yield break;
        }
        isControl = true;
        AppDirector.Instance.leaveVoiceEnabled = false;
        // The callback handles each reported stage and unlocks touch input on every call. A failed
        // SERVER_ASSETS stage raises a download alert and returns false. leaveVoiceEnabled is
        // restored only on COMPLETE.
        PMDownloader.Instance.Begin(delegate (PMDownloader.TargetType target, int result)
        {
            isControl = false;

            TouchInterceptor.UnlockAbsolute();
            if (target == PMDownloader.TargetType.SERVER_ASSETS)
            {
                if (result != 0)
                {
                    Alert.ErrorDownloadAssets();
                    return false;
                }
            }
            else if (target == PMDownloader.TargetType.CHANGE_ITEM)
            {
                // Removes the server_assets folder under the asset manager's data path.
                QUALARO_AssetManager.DeleteDirectory(QUALARO_AssetManager.dataPath + "server_assets");
            }
            else if (target == PMDownloader.TargetType.COMPLETE)
            {
                AppDirector.Instance.leaveVoiceEnabled = true;
                if (result == 0)
                {
                    // A result of 0 on COMPLETE counts as success. Any other value is passed to
                    // the panel as a failure.
                    dataDetial.SetUp2(true);
                }
                else
                {
                    dataDetial.SetUp2(false);
                }
            }
            return true;
        });
    }

    public void CloceDetial()
    {
        // Closes the detail panel and passes an empty completion callback.
        dataDetial.Close(() =>
        {
        });
    }
    
    /// <summary>
    /// The argument is kept in _callbackObject, but the handler found in the scene is given this
    /// dialog instead. GameObject.Find must locate OptionDialogEventHandler, or the GetComponent
    /// call fails.
    /// </summary>
    public void OpenDialog(GameObject callbackObject)
    {
        _callbackObject = callbackObject;
        _prefab = (GameObject)Instantiate(Resources.Load("OptionDialog/OptionDialog"));

        GameObject root = GameObject.Find("OptionDialogEventHandler");
        OptionEventHandler handler = root.GetComponent<OptionEventHandler>();
        
        handler._callbackObject = this;
    }
    
    public void CloseDialog()
    {
        Destroy(_prefab);
        _prefab = null;
    }
    
    public void OnNotifyShopDialogClose()
    {
    }
    
    /// <summary>
    /// Destroys the prefab once the close effect has finished.
    /// </summary>
    public void OnNotifyCloseEffectIsFin()
    {
        CloseDialog();
    }
}
