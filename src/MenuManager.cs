/*
 * Drives the main menu's popup window. Initialize attaches five dialog components (post, friend
 * list, options, ID petition, contact) to panels under one shared window and initializes them.
 * OnClickEvent first resets the AppDirector idle timer, then routes each button by its object name
 * to open web views, switch dialogs, forward option actions or load scenes. _SetupDialog shows one
 * dialog and hides the rest before the shared window fades in, and BackBtn fades the window out
 * and hides all five. The contact button builds a support mail through Android Java calls, filled
 * in with player and device details.
 */
using LibUniSWF;
using UnityEngine;
using System;
using Framework.Utils;
using Framework.Objects;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Helpers;
using Framework.Plugin;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;

public class MenuManager : MtSceneBase
{
    /// <summary>
    /// The three cameras are toggled by _SetupDialog. All are turned off first; then the post
    /// dialog turns on _cameraPost, and the friend list turns on _cameraFriend and _cameraPetition
    /// together.
    /// </summary>
    [SerializeField]
    GameObject _cameraPost;

    [SerializeField]
    GameObject _cameraFriend;

    [SerializeField]
    GameObject _cameraPetition;

    /// <summary>
    /// The shared window object under DialogRoot; every dialog lives inside its Camera/ContentRoot
    /// child.
    /// </summary>
    private GameObject dialogObject;
    private WindowBase windowBase;

    private PostDialog postDialog;
    private OptionDialog optionDialog;
    private FriendListDialog listDialog;
    private IdPetitionDialog idPetitionDialog;
    private ContactDialog contactDialog;

    #region PublicMethods

    public override void Start() {
        base.Start();

        Initialize();
	}

    public override bool Initialize() {
        if (!base.Initialize()) {
            return false;
        }

        // The lookup path is fixed: DialogRoot must hold a WindowBase child with a WindowBase
        // component, and ContentRoot must hold all five panels named below, or these lookups fail.
        dialogObject = GameObject.Find("DialogRoot").transform.Find("WindowBase").gameObject;
        windowBase = dialogObject.GetComponent<WindowBase>();

        var contentRoot = dialogObject.transform.Find("Camera").transform.Find("ContentRoot").gameObject;

        // Components are added at runtime, so each panel gets a new instance on every Initialize.
        // The option and ID petition dialogs also receive this manager in Init.
        postDialog = contentRoot.transform.Find("Panel_PostDialog").gameObject.AddComponent<PostDialog>();
        postDialog.Init();
        listDialog = contentRoot.transform.Find("Panel_FriendListDialog").gameObject.AddComponent<FriendListDialog>();
        listDialog.Init();
        optionDialog = contentRoot.transform.Find("Panel_OptionDialog").gameObject.AddComponent<OptionDialog>();
        optionDialog.Init(this);
        idPetitionDialog = contentRoot.transform.Find("Panel_IdPetitionDialog").gameObject.AddComponent<IdPetitionDialog>();
        idPetitionDialog.Init(this);
        contactDialog = contentRoot.transform.Find("Panel_ContactDialog").gameObject.AddComponent<ContactDialog>();
        contactDialog.Init();

        // Reached only after all five dialogs are set up; an early return on base failure skips it
        // and leaves the dialog fields null.
        finishInitialize();

        return true;
    }
        

    /// <summary>
    /// Result 0 repeats the panel lookup and component setup from Initialize, and any other result
    /// changes nothing. dialogObject must already be set by Initialize.
    /// </summary>
    void _OnSetuped(int result) {
        if(result == 0) {

            var contentRoot = dialogObject.transform.Find("Camera").transform.Find("ContentRoot").gameObject;

            postDialog = contentRoot.transform.Find("Panel_PostDialog").gameObject.AddComponent<PostDialog>();
            postDialog.Init();
            listDialog = contentRoot.transform.Find("Panel_FriendListDialog").gameObject.AddComponent<FriendListDialog>();
            listDialog.Init();
            optionDialog = contentRoot.transform.Find("Panel_OptionDialog").gameObject.AddComponent<OptionDialog>();
            optionDialog.Init(this);
            idPetitionDialog = contentRoot.transform.Find("Panel_IdPetitionDialog").gameObject.AddComponent<IdPetitionDialog>();
            idPetitionDialog.Init(this);
            contactDialog = contentRoot.transform.Find("Panel_ContactDialog").gameObject.AddComponent<ContactDialog>();
            contactDialog.Init();
        }
    }

    public void OnInputEvent() {
        // Input events only reset the AppDirector timer, the same call every click makes first.
        SingletonMonoBehaviour<AppDirector>.Instance.ResetTimeForLeaveVoice();
    }

    public void OnClickEvent(GameObject obj) {

        SingletonMonoBehaviour<AppDirector>.Instance.ResetTimeForLeaveVoice();

        // Names that match no case have no effect beyond the timer reset above.
        switch(obj.name) {
            case "NoticeBtn": {
                    // Opens the info page in a web view; this case and HelpBtn are the only ones
                    // without the button sound call.
                    Singleton<PluginManager>.Instance.ShowWebView(URL.WEB_URL_INFO_ANDROID);
                    break;
                }
            case "HelpBtn": {
                    Singleton<PluginManager>.Instance.ShowWebView(URL.WEB_URL_HELP);
                    break;
                }
            case "PostBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    _SetupDialog(postDialog);
                    break;
                }
            case "FriendBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    _SetupDialog(listDialog);
                    break;
                }
            case "FriendListBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    // FriendListBtn and FriendRequestBtn switch the already open friend dialog
                    // between its two lists with true and false; they do not call _SetupDialog.
                    listDialog.ListControl(true);
                    break;
                }
            case "FriendRequestBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    listDialog.ListControl(false);
                    break;
                }
            case "IdFriendBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    _SetupDialog(idPetitionDialog);
                    break;
                }
            case "OptionBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    _SetupDialog(optionDialog);
                    break;
                }
            case "TicketCharaBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(SN_TICKETCHARA, SceneLoadManager.AnimMode.Normal);
                    break;
                }
            case "BgmOnBtn":
            case "BgmOffBtn": {
                    // The option-panel buttons below are ignored, sound included, when
                    // optionDialog was never created.
                    if(optionDialog != null) {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                        optionDialog.OnTapBGMButton();
                    }
                    break;
                }
            case "SeOnBtn":
            case "SeOffBtn": {
                    if(optionDialog != null) {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                        optionDialog.OnTapSEButton();
                    }
                    break;
                }
            case "DataBtn": {
                    if(optionDialog != null) {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                        optionDialog.SetDataDetial();
                    }
                    break;
                }
            case "CancelBtn": {
                    if(optionDialog != null) {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                        optionDialog.CloceDetial();
                    }
                    break;
                }
            case "OkBtn": {
                    if(optionDialog != null) {
                        // Touches are locked through TouchInterceptor before the detail view
                        // closes and the DataRepossession coroutine starts. The coroutine runs on
                        // this manager, not on the dialog.
                        TouchInterceptor.LockAbsolute();

                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                        optionDialog.CloceDetial();

                        StartCoroutine(optionDialog.DataRepossession());
                    }
                    break;
                }
            case "EndBtn": {
                    if(optionDialog != null) {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                        optionDialog.CloceDetial();
                    }
                    break;
                }
            case "BackBtn": {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    // Hiding waits for the fade-down callback, so the open dialog stays visible
                    // until the window has faded out. All five dialogs receive Hidden(false),
                    // whichever one was open.
                    windowBase.CloseWithFadeDown(() => {
                        postDialog.Hidden(false);
                        listDialog.Hidden(false);
                        idPetitionDialog.Hidden(false);
                        optionDialog.Hidden(false);
                        contactDialog.Hidden(false);
                    });
                    break;
                }
            case "ContactBtn":
                {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                    _SetupDialog(contactDialog);
                    break;
                }
            case "InfoBtn":
                {
                    if (contactDialog != null)
                    {
                        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
                        // Guarded by contactDialog only; the mail itself is built without using
                        // the dialog.
                        PushContactButton();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Each call visits all five dialogs in a fixed order. The one equal to the argument gets SetUp
    /// with a callback that fades the shared window in, and every other one gets Hidden(false).
    /// Example: the friend button passes listDialog, so post is hidden, the list sets up with both
    /// friend cameras on, and petition, option and contact are hidden. An argument matching none of
    /// the five hides all of them and shows nothing.
    /// </summary>
    private void _SetupDialog(DialogBase dialog) {

        // All cameras go off first, so only the chosen dialog's cameras end up active.
        _cameraPost.SetActive(false);
        _cameraFriend.SetActive(false);
        _cameraPetition.SetActive(false);

        if(postDialog == dialog) {
            _cameraPost.SetActive(true);
            postDialog.SetUp(() => {
                windowBase.ShowWithFadeUp();
            });
        } else {
            postDialog.Hidden(false);
        }
        if(listDialog == dialog) {
            _cameraFriend.SetActive(true);
            _cameraPetition.SetActive(true);
            listDialog.SetUp(() => {
                windowBase.ShowWithFadeUp();
            });
            
        } else {
            listDialog.Hidden(false);
        }
        if(idPetitionDialog == dialog) {
            idPetitionDialog.SetUp(() => {
                // The petition dialog clears its friend ID label inside the SetUp callback, before
                // the window fades in.
                idPetitionDialog.clearFriendIdLabel();
                windowBase.ShowWithFadeUp();
            });
        } else {
            idPetitionDialog.Hidden(false);
        }
        if(optionDialog == dialog) {
            optionDialog.SetUp(() => {
                windowBase.ShowWithFadeUp();
            });
        } else {
            optionDialog.Hidden(false);
        }
        if(contactDialog == dialog)
        {
            contactDialog.SetUp(() =>
            {
                windowBase.ShowWithFadeUp();
            });
        }
        else
        {
            contactDialog.Hidden(false);
        }
    }
    #endregion

    #region temp

    void Update() {
    }

    int _currentFrame;
    void UpdateNoticePos() {
        if (_currentFrame > 7) {
            return;
        }

        var obj = GameObject.Find("NoticeButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x += 90.0f;

        tf.localPosition = v;
    }

    void UpdatePresentPos() {
        if (_currentFrame < 3) {
            return;
        }

        if (_currentFrame > 9) {
            return;
        }

        var obj = GameObject.Find("PresentButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x += 90.0f;

        tf.localPosition = v;
    }

    void UpdateHelpPos() {
        if (_currentFrame < 5) {
            return;
        }

        if (_currentFrame > 11) {
            return;
        }

        var obj = GameObject.Find("HelpButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x += 90.0f;

        tf.localPosition = v;
    }

    void UpdateOptionPos() {
        if (_currentFrame > 7) {
            return;
        }

        var obj = GameObject.Find("OptionButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x -= 90.0f;

        tf.localPosition = v;
    }

    void UpdateBonusPos() {
        if (_currentFrame < 3) {
            return;
        }

        if (_currentFrame > 9) {
            return;
        }

        var obj = GameObject.Find("BonusButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x -= 90.0f;

        tf.localPosition = v;
    }

    void UpdateFriendPos() {
        if (_currentFrame < 3) {
            return;
        }

        if (_currentFrame > 9) {
            return;
        }

        var obj = GameObject.Find("FriendButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x -= 90.0f;

        tf.localPosition = v;
    }

    void UpdateTitlePos() {
        if (_currentFrame < 11) {
            return;
        }

        if (_currentFrame > 14) {
            return;
        }

        if (_currentFrame == 12) {

        }
        var obj = GameObject.Find("TitleButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.y += 45.0f;

        tf.localPosition = v;
    }

    void UpdateOpeningPos() {
        if (_currentFrame < 3) {
            return;
        }

        if (_currentFrame > 9) {
            return;
        }

        var obj = GameObject.Find("OpeningButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x -= 90.0f;

        tf.localPosition = v;
    }

    public void GoDebug() {
        // Loads the debug room scene through the same call as Menu.GoDebug.
        SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Debugroom", SceneLoadManager.AnimMode.Normal);
    }
    #endregion



    public void closeOptionDialog()
    {
        // Delegates to the ID petition dialog's CloseEvent with a null argument.
        idPetitionDialog.CloseEvent(null);
    }

    public static void SendMail()
    {
        // Static pass-through to BindAdTool.SendMail.
        BindAdTool.SendMail();
    }

    //バージョン番号を取得する（android label/string）
    string GetAppVersionNameAndroid()
    {
        // Reads the versionName field of the Android PackageInfo object, the version string of the
        // installed package.
        var activity = GetPackageInfo();
        return activity.Get<string>("versionName");
    }

    //PackageInfoを取得する
    AndroidJavaObject GetPackageInfo()
    {
        // The call chain is UnityPlayer.currentActivity, then its application context, then the
        // PackageManager, then getPackageInfo for this app's own package name with the
        // GET_ACTIVITIES flag read from the PackageManager class.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext");
        AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");
        return packageManager.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"), packageManager.GetStatic<int>("GET_ACTIVITIES"));
    }

    void PushContactButton()
    {
        // ユーザー情報取得
        Game.Scripts.Common.Data.PlayerInfo mine = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.GetMyPlayerInfo(true);
        // The version comes from the Android package, so this path needs the Android Java classes
        // to be available.
        string version = string.Empty;
        version = GetAppVersionNameAndroid();
        // 件名
        string titleText = "【パズ松さん】お問い合わせ";
        // 文面の欄を他のユーザー情報（ユーザーID、ニックネーム、バージョン情報）で
        // 一意文字列を作って埋める
        string bodyText = string.Empty;
        // The body leaves blank lines for the player's message, then appends the user ID,
        // nickname, app version, device model and OS version, each on its own line.
        bodyText = "【お問い合わせ内容】(画面やエラーなどの詳細をご記載ください):\n\n\n\n\n\n"
                    + "※ここから下は変更しないでください\n"
                    + "■ユーザーID:" + mine.playerId + "\n"
                    + "■ニックネーム:" + mine.nickname + "\n"
                    + "■アプリバージョン:" + version + "\n"
                    + "■機種:" + SystemInfo.deviceModel + "\n"
                    + "■OSバージョン:" + SystemInfo.operatingSystem + "\n";

        AndroidJavaObject currentActivity
                    = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                            .GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject intent
                        = new AndroidJavaObject("android.content.Intent");
        AndroidJavaClass uri = new AndroidJavaClass("android.net.Uri");

        // A SENDTO intent with a mailto URI is handled by apps registered for mailto; the subject
        // and body go into the standard SUBJECT and TEXT extras.
        intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SENDTO");
        intent.Call<AndroidJavaObject>("setData", uri.CallStatic<AndroidJavaObject>("parse", "mailto:support@mail.example"));
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", titleText);
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", bodyText);

        // Starts from the current Unity activity; if no mail app is installed the Android
        // exception is caught and logged.
        try
        {
            currentActivity.Call("startActivity", intent);
        }
        catch (AndroidJavaException e)
        {
            UnityEngine.Debug.LogWarning(e.Message);
        }
    }
}
