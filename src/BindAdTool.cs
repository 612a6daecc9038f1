/*
 * Exposes native functions, linked into the player through DllImport("__Internal"), as public
 * static C# methods for ads, banners, web views, downloads, user IDs, present checks, movie
 * playback and clipboard text. Each public method checks Application.platform. Outside the macOS
 * Unity editor it forwards its arguments unchanged to the matching extern. In that editor it skips
 * the native call and returns a fixed default: 0 for ints, string.Empty for strings, false for
 * bools, and nothing for void. The class holds no fields, so any link between a Start... call and
 * later IsIn..., status or Get... queries is kept only on the native side. Because the editor
 * defaults are ordinary values, callers cannot tell an editor default from a real native 0, false
 * or empty string.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Has no fields and no instance members, so it is used only through its static methods and carries
/// no state between calls.
/// </summary>
public class BindAdTool
{
	/// <summary>
	/// "__Internal" makes Unity bind each EntryPoint to a function compiled into the player binary
	/// itself, so every name here must match a native symbol exactly. All externs are private and
	/// are called only from the guarded wrappers further down.
	/// </summary>
	[DllImport("__Internal", EntryPoint="_SendMail")]
	private static extern void _SendMail();

	[DllImport("__Internal", EntryPoint="_ClearAmount")]
	private static extern void _ClearAmount();

	/// <summary>
	/// The adKind integer is handed over unchanged; this class defines no range or meaning for it.
	/// </summary>
	[DllImport("__Internal", EntryPoint="_PrepareTapJoy")]
	private static extern void _PrepareTapJoy(int adKind);

	[DllImport("__Internal", EntryPoint="_ShowTapJoy")]
	private static extern bool _ShowTapJoy();

	[DllImport("__Internal", EntryPoint="_IsShowing")]
	private static extern bool _IsShowing();

	[DllImport("__Internal", EntryPoint="_IsEarned")]
	private static extern bool _IsEarned();

	[DllImport("__Internal", EntryPoint="_GetAmount")]
	private static extern int _GetAmount();

	[DllImport("__Internal", EntryPoint="_GetEarnedName")]
	private static extern string _GetEarnedName();

	/// <summary>
	/// Paired with StartPostRealGoods below. Both take the same int goods ID, but neither wrapper
	/// validates it.
	/// </summary>
	[DllImport("__Internal", EntryPoint="_ReadIsPostReadGoods")]
	private static extern bool _ReadIsPostReadGoods(int goodsId);

	[DllImport("__Internal", EntryPoint="_StartPostRealGoods")]
	private static extern void _StartPostRealGoods(string urlStr, string userId, int goodsId);

	[DllImport("__Internal", EntryPoint="_IsShowRealGoodsWebPage")]
	private static extern bool _IsShowRealGoodsWebPage();

	[DllImport("__Internal", EntryPoint="_GetStringForSave")]
	private static extern string _GetStringForSave();

	[DllImport("__Internal", EntryPoint="_SetStringForSave")]
	private static extern void _SetStringForSave(string idString);

	[DllImport("__Internal", EntryPoint="_ShowWebActivityWithButton")]
	private static extern void _ShowWebActivityWithButton(string url);

	[DllImport("__Internal", EntryPoint="_ShowWebActivity")]
	private static extern void _ShowWebActivity(string url);

	[DllImport("__Internal", EntryPoint="_CloseWebView")]
	private static extern void _CloseWebView();

	[DllImport("__Internal", EntryPoint="_SetShowWebActivity")]
	private static extern void _SetShowWebActivity(bool show);

	[DllImport("__Internal", EntryPoint="_IsShowWebActivity")]
	private static extern bool _IsShowWebActivity();

	[DllImport("__Internal", EntryPoint="_InitBeadAd")]
	private static extern void _InitBeadAd();

	[DllImport("__Internal", EntryPoint="_ShowBeadAd")]
	private static extern void _ShowBeadAd();

	[DllImport("__Internal", EntryPoint="_IsShownBeadAd")]
	private static extern bool _IsShownBeadAd();

	[DllImport("__Internal", EntryPoint="_InitWallAd")]
	private static extern void _InitWallAd();

	[DllImport("__Internal", EntryPoint="_ShowWallAd")]
	private static extern void _ShowWallAd();

	[DllImport("__Internal", EntryPoint="_IsShownWallAd")]
	private static extern bool _IsShownWallAd();

	[DllImport("__Internal", EntryPoint="_StartBannerToBottom")]
	private static extern void _StartBannerToBottom();

	[DllImport("__Internal", EntryPoint="_StartBanner")]
	private static extern void _StartBanner();

	[DllImport("__Internal", EntryPoint="_StopBanner")]
	private static extern void _StopBanner();

	[DllImport("__Internal", EntryPoint="_StartGetUserId")]
	private static extern void _StartGetUserId();

	[DllImport("__Internal", EntryPoint="_IsInGetUserId")]
	private static extern bool _IsInGetUserId();

	[DllImport("__Internal", EntryPoint="_IsSuccededGetUserId")]
	private static extern bool _IsSuccededGetUserId();

	[DllImport("__Internal", EntryPoint="_GetUserId")]
	private static extern string _GetUserId();

	[DllImport("__Internal", EntryPoint="_StartHasIntroducePresent")]
	private static extern void _StartHasIntroducePresent();

	[DllImport("__Internal", EntryPoint="_IsInHasIntroducePresent")]
	private static extern bool _IsInHasIntroducePresent();

	[DllImport("__Internal", EntryPoint="_GetResultForHasIntroducePresent")]
	private static extern bool _GetResultForHasIntroducePresent();

	[DllImport("__Internal", EntryPoint="_GetItemNoForHasIntroducePresent")]
	private static extern string _GetItemNoForHasIntroducePresent();

	[DllImport("__Internal", EntryPoint="_GetItemCountForHasIntroducePresent")]
	private static extern int _GetItemCountForHasIntroducePresent();

	[DllImport("__Internal", EntryPoint="_StartHasFriendPresent")]
	private static extern void _StartHasFriendPresent(string inputId);

	[DllImport("__Internal", EntryPoint="_IsInHasFriendPresent")]
	private static extern bool _IsInHasFriendPresent();

	[DllImport("__Internal", EntryPoint="_GetResultForHasFriendPresent")]
	private static extern bool _GetResultForHasFriendPresent();

	[DllImport("__Internal", EntryPoint="_GetItemNoForHasFriendPresent")]
	private static extern string _GetItemNoForHasFriendPresent();

	[DllImport("__Internal", EntryPoint="_GetItemCountForHasFriendPresent")]
	private static extern int _GetItemCountForHasFriendPresent();

	[DllImport("__Internal", EntryPoint="_GetFriendPresentStatus")]
	private static extern int _GetFriendPresentStatus();

	[DllImport("__Internal", EntryPoint="_StartHasBonusPresent")]
	private static extern void _StartHasBonusPresent(string inputId);

	[DllImport("__Internal", EntryPoint="_IsInHasBonusPresent")]
	private static extern bool _IsInHasBonusPresent();

	[DllImport("__Internal", EntryPoint="_GetResultForHasBonusPresent")]
	private static extern bool _GetResultForHasBonusPresent();

	[DllImport("__Internal", EntryPoint="_GetItemNoForHasBonusPresent")]
	private static extern string _GetItemNoForHasBonusPresent();

	[DllImport("__Internal", EntryPoint="_GetItemCountForHasBonusPresent")]
	private static extern int _GetItemCountForHasBonusPresent();

	[DllImport("__Internal", EntryPoint="_GetBonusPresentStatus")]
	private static extern int _GetBonusPresentStatus();

	[DllImport("__Internal", EntryPoint="_StartHasOtherAppPresent")]
	private static extern void _StartHasOtherAppPresent(string inputId);

	[DllImport("__Internal", EntryPoint="_IsInHasOtherAppPresent")]
	private static extern bool _IsInHasOtherAppPresent();

	[DllImport("__Internal", EntryPoint="_GetItemNoForHasOtherAppPresent")]
	private static extern string _GetItemNoForHasOtherAppPresent();

	[DllImport("__Internal", EntryPoint="_GetItemCountForHasOtherAppPresent")]
	private static extern int _GetItemCountForHasOtherAppPresent();

	[DllImport("__Internal", EntryPoint="_GetOtherAppPresentStatus")]
	private static extern int _GetOtherAppPresentStatus();

	/// <summary>
	/// This returns an int, but the CopyText wrapper discards it, so callers never see the native
	/// result.
	/// </summary>
	[DllImport("__Internal", EntryPoint="_CopyText")]
	private static extern int _CopyText(string inputText);

	[DllImport("__Internal", EntryPoint="_StartExternalBanner")]
	private static extern void _StartExternalBanner();

	[DllImport("__Internal", EntryPoint="_EndExternalBanner")]
	private static extern void _EndExternalBanner();

	[DllImport("__Internal", EntryPoint="_UpdateExternalBanner")]
	private static extern void _UpdateExternalBanner();

	[DllImport("__Internal", EntryPoint="_IsNendDown")]
	private static extern bool _IsNendDown();

	[DllImport("__Internal", EntryPoint="_MoveToStore")]
	private static extern void _MoveToStore();

	[DllImport("__Internal", EntryPoint="_GetAppVersion")]
	private static extern string _GetAppVersion();

	[DllImport("__Internal", EntryPoint="_GetDownloaderStatus")]
	private static extern string _GetDownloaderStatus();

	[DllImport("__Internal", EntryPoint="_StartDownload")]
	private static extern void _StartDownload();

	[DllImport("__Internal", EntryPoint="_GetAllFileNames")]
	private static extern string _GetAllFileNames();

	[DllImport("__Internal", EntryPoint="_GetContents")]
	private static extern string _GetContents(string fileName);

	[DllImport("__Internal", EntryPoint="_StartDownloadShopItemDataJson")]
	private static extern void _StartDownloadShopItemDataJson();

	[DllImport("__Internal", EntryPoint="_GetShopItemDataDownloaderStatus")]
	private static extern string _GetShopItemDataDownloaderStatus();

	[DllImport("__Internal", EntryPoint="_GetShopItemDataJsonContents")]
	private static extern string _GetShopItemDataJsonContents();

	/// <summary>
	/// Takes all three identifiers as strings; the public wrapper converts its two long arguments
	/// before calling.
	/// </summary>
	[DllImport("__Internal", EntryPoint="_StartDownloadPostDataJson")]
	private static extern void _StartDownloadPostDataJson(string userId, string id, string present_id);

	[DllImport("__Internal", EntryPoint="_GetPostDataJsonContents")]
	private static extern string _GetPostDataJsonContents();

	[DllImport("__Internal", EntryPoint="_GetPostDownloaderStatus")]
	private static extern string _GetPostDownloaderStatus();

	[DllImport("__Internal", EntryPoint="_GetMemoryInfo")]
	private static extern string _GetMemoryInfo();

	[DllImport("__Internal", EntryPoint="_GetExitStatus")]
	private static extern string _GetExitStatus();

	[DllImport("__Internal", EntryPoint="_PlayMovie")]
	private static extern void _PlayMovie(string url);

	[DllImport("__Internal", EntryPoint="_GetMovieStatus")]
	private static extern int _GetMovieStatus();

	/// <summary>
	/// Starts native playback of the given URL; GetMovieStatus reads the native status code
	/// afterwards. In the macOS editor nothing plays and no error is raised.
	/// </summary>
	public static void PlayMovie(string url)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._PlayMovie(url);
		}
	}

	/// <summary>
	/// Returns the native status code unchanged. The editor default of 0 equals a native status of
	/// 0, so a caller polling in the editor sees the same value on every call.
	/// </summary>
	public static int GetMovieStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetMovieStatus();
		}
		return 0;
	}

	/// <summary>
	/// Returns the native exit status string as is, or string.Empty in the macOS editor.
	/// </summary>
	public static string GetExitStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetExitStatus();
		}
		return string.Empty;
	}

	/// <summary>
	/// Memory information comes back as one native string with no parsing here; in the macOS editor
	/// it is string.Empty.
	/// </summary>
	public static string GetMemoryInfo()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetMemoryInfo();
		}
		return string.Empty;
	}

	/// <summary>
	/// Accepts long IDs while the native side takes strings, so both values are converted to text
	/// before the call.
	/// </summary>
	public static void StartDownloadPostDataJson(string userId, long id, long present_id)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			// Logs a fixed message at error level on every non-editor call. Debug.LogError does
			// not throw, so the download request still goes ahead after it.
			Debug.LogError("StartDownloadPostDataJsonStartDownloadPostDataJsonStartDownloadPostDataJson BindAdTool");
			// Concatenating with string.Empty calls long.ToString, so id 1234 and present_id 7
			// become "1234" and "7" before being passed with userId.
			string id2 = string.Empty + id;
			BindAdTool._StartDownloadPostDataJson(userId, id2, string.Empty + present_id);
		}
	}

	/// <summary>
	/// Reads the post JSON text without checking GetPostDownloaderStatus first, so any readiness
	/// check is left to the caller or the native side.
	/// </summary>
	public static string GetPostDataJsonContents()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetPostDataJsonContents();
		}
		return string.Empty;
	}

	/// <summary>
	/// Status is a string, not a numeric code; in the macOS editor it is string.Empty, the same as
	/// the contents.
	/// </summary>
	public static string GetPostDownloaderStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetPostDownloaderStatus();
		}
		return string.Empty;
	}

	/// <summary>
	/// Like StartDownloadPostDataJson, logs a fixed message at error level before starting; it
	/// takes no arguments.
	/// </summary>
	public static void StartDownloadShopItemDataJson()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			Debug.LogError("StartDownloadShopItemDataJsonStartDownloadShopItemDataJson BindAdTool");
			BindAdTool._StartDownloadShopItemDataJson();
		}
	}

	/// <summary>
	/// Returns the shop download status string. The editor default string.Empty is also what
	/// GetShopItemDataJsonContents returns there.
	/// </summary>
	public static string GetShopItemDataDownloaderStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetShopItemDataDownloaderStatus();
		}
		return string.Empty;
	}

	public static string GetShopItemDataJsonContents()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetShopItemDataJsonContents();
		}
		return string.Empty;
	}

	/// <summary>
	/// Passes fileName unchanged to native code. In the macOS editor the result is string.Empty
	/// whatever name is given.
	/// </summary>
	public static string GetContents(string fileName)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetContents(fileName);
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns every file name as a single string; any separator format is set by native code, and
	/// no splitting happens here.
	/// </summary>
	public static string GetAllFileNames()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetAllFileNames();
		}
		return string.Empty;
	}

	/// <summary>
	/// Triggers the native download that GetDownloaderStatus, GetAllFileNames and GetContents
	/// report on; in the macOS editor nothing starts.
	/// </summary>
	public static void StartDownload()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartDownload();
		}
	}

	public static string GetDownloaderStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetDownloaderStatus();
		}
		return string.Empty;
	}

	/// <summary>
	/// The version string comes from native code, not from Application.version, and is string.Empty
	/// in the macOS editor.
	/// </summary>
	public static string GetAppVersion()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetAppVersion();
		}
		return string.Empty;
	}

	/// <summary>
	/// Hands control to native code to open the store; no result is returned, so the caller cannot
	/// tell whether it succeeded.
	/// </summary>
	public static void MoveToStore()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._MoveToStore();
		}
	}

	/// <summary>
	/// Forwards to the native reset; the C# side keeps no amount of its own to clear.
	/// </summary>
	public static void ClearAmount()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._ClearAmount();
		}
	}

	/// <summary>
	/// Prepares native content for adKind before ShowTapJoy is called; the value is not checked
	/// here.
	/// </summary>
	public static void PrepareTapJoy(int adKind)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._PrepareTapJoy(adKind);
		}
	}

	/// <summary>
	/// The &amp;&amp; short-circuits, so in the macOS editor the native function is never entered
	/// and the result is false. Elsewhere the native bool is returned unchanged. Every
	/// single-expression bool wrapper below follows this pattern.
	/// </summary>
	public static bool ShowTapJoy()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._ShowTapJoy();
	}

	public static bool IsShowing()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsShowing();
	}

	/// <summary>
	/// IsEarned, GetAmount and GetEarnedName are three separate native calls, so a caller reading
	/// all three makes three trips across the boundary.
	/// </summary>
	public static bool IsEarned()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsEarned();
	}

	/// <summary>
	/// Returns the native amount unchanged; 0 in the editor, matching a real zero.
	/// </summary>
	public static int GetAmount()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetAmount();
		}
		return 0;
	}

	/// <summary>
	/// Returns the native name string, or string.Empty in the macOS editor.
	/// </summary>
	public static string GetEarnedName()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetEarnedName();
		}
		return string.Empty;
	}

	/// <summary>
	/// Fire-and-forget: the native call returns nothing, so no outcome reaches C#.
	/// </summary>
	public static void SendMail()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._SendMail();
		}
	}

	/// <summary>
	/// Reads the saved string from native storage. In the editor a value set with SetStringForSave
	/// is not read back: set "abc", then get returns string.Empty.
	/// </summary>
	public static string GetStringForSave()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetStringForSave();
		}
		return string.Empty;
	}

	/// <summary>
	/// idString is forwarded unchanged, with no null or empty check; in the macOS editor it is
	/// dropped.
	/// </summary>
	public static void SetStringForSave(string idString)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._SetStringForSave(idString);
		}
	}

	/// <summary>
	/// In the macOS editor this always reports false for any goodsId.
	/// </summary>
	public static bool ReadIsPostReadGoods(int goodsId)
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._ReadIsPostReadGoods(goodsId);
	}

	/// <summary>
	/// Forwards the URL, user ID and goods ID unchanged, with no null, empty or range checks, and
	/// returns nothing.
	/// </summary>
	public static void StartPostRealGoods(string urlStr, string userId, int goodsId)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartPostRealGoods(urlStr, userId, goodsId);
		}
	}

	public static bool IsShowRealGoodsWebPage()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsShowRealGoodsWebPage();
	}

	/// <summary>
	/// Makes no native call and returns false on every platform, devices included.
	/// </summary>
	public static bool hasNotification()
	{
		return false;
	}

	/// <summary>
	/// Empty body: does nothing on any platform.
	/// </summary>
	public static void clearHasNotification()
	{
	}

	/// <summary>
	/// The C# name says WebView while the native entry point says WebActivity; this variant maps to
	/// _ShowWebActivityWithButton, and showWebView maps to _ShowWebActivity.
	/// </summary>
	public static void ShowWebViewWithCloseButton(string url)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._ShowWebActivityWithButton(url);
		}
	}

	/// <summary>
	/// Opens the URL through the variant without the button; the URL is not checked here.
	/// </summary>
	public static void showWebView(string url)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._ShowWebActivity(url);
		}
	}

	/// <summary>
	/// Forwards the close request; in the macOS editor there is no view and nothing happens.
	/// </summary>
	public static void closeWebView()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._CloseWebView();
		}
	}

	/// <summary>
	/// Reads the native visibility flag. In the editor, SetShowWebView(true) followed by this call
	/// still gives false, because both calls are skipped there.
	/// </summary>
	public static bool IsShowWebView()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsShowWebActivity();
	}

	/// <summary>
	/// Writes the flag natively; the C# side stores nothing.
	/// </summary>
	public static void SetShowWebView(bool show)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._SetShowWebActivity(show);
		}
	}

	/// <summary>
	/// InitBeadAd, ShowBeadAd and IsShownBeadAd only forward calls; any needed order between them
	/// is enforced, if at all, by native code.
	/// </summary>
	public static void InitBeadAd()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._InitBeadAd();
		}
	}

	/// <summary>
	/// Returns false in the macOS editor even after ShowBeadAd, because no ad is ever shown there.
	/// </summary>
	public static bool IsShownBeadAd()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsShownBeadAd();
	}

	public static void ShowBeadAd()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._ShowBeadAd();
		}
	}

	/// <summary>
	/// Same structure as the Bead ad methods above, aimed at the wall ad entry points.
	/// </summary>
	public static void InitWallAd()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._InitWallAd();
		}
	}

	/// <summary>
	/// Reports false in the macOS editor, whatever ShowWallAd did.
	/// </summary>
	public static bool IsShownWallAd()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsShownWallAd();
	}

	public static void ShowWallAd()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._ShowWallAd();
		}
	}

	/// <summary>
	/// StartBanner and StartBannerToBottom call different native functions; StopBanner is the
	/// single counterpart for both.
	/// </summary>
	public static void StartBanner()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartBanner();
		}
	}

	public static void StartBannerToBottom()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartBannerToBottom();
		}
	}

	public static void StopBanner()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StopBanner();
		}
	}

	/// <summary>
	/// Starts the native user ID request. The other three user ID methods only read its state,
	/// which in the editor is false, false and string.Empty.
	/// </summary>
	public static void StartGetUserId()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartGetUserId();
		}
	}

	/// <summary>
	/// Behaves like the short-circuit bool wrappers; it only stores the native result in a local
	/// before returning it.
	/// </summary>
	public static bool IsInGetUserId()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			bool result = BindAdTool._IsInGetUserId();
			return result;
		}
		return false;
	}

	/// <summary>
	/// The name is kept as spelled because it must match the native entry point it mirrors.
	/// </summary>
	public static bool IsSuccededGetUserId()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsSuccededGetUserId();
	}

	/// <summary>
	/// Returns the native ID string; string.Empty in the editor. That value can be passed on to
	/// StartDownloadPostDataJson or StartPostRealGoods as userId.
	/// </summary>
	public static string GetUserId()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetUserId();
		}
		return string.Empty;
	}

	/// <summary>
	/// Starts the introduce-present check; it takes no argument, unlike the friend, bonus and
	/// other-app variants.
	/// </summary>
	public static void StartHasIntroducePresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartHasIntroducePresent();
		}
	}

	/// <summary>
	/// Each query below is a separate native call. In the editor they give not in progress, result
	/// false, item number string.Empty and count 0.
	/// </summary>
	public static bool IsInHasIntroducePresent()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsInHasIntroducePresent();
	}

	public static bool GetResultForHasIntroducePresent()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._GetResultForHasIntroducePresent();
	}

	/// <summary>
	/// The item number is returned as a string, not an int, so any conversion is up to the caller.
	/// </summary>
	public static string GetItemNoForHasIntroducePresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemNoForHasIntroducePresent();
		}
		return string.Empty;
	}

	public static int GetItemCountForHasIntroducePresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemCountForHasIntroducePresent();
		}
		return 0;
	}

	/// <summary>
	/// inputId is passed unchanged. This group adds an int status on top of the result, item number
	/// and count.
	/// </summary>
	public static void StartHasFriendPresent(string inputId)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartHasFriendPresent(inputId);
		}
	}

	public static bool IsInHasFriendPresent()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsInHasFriendPresent();
	}

	public static bool GetResultForHasFriendPresent()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._GetResultForHasFriendPresent();
	}

	public static string GetItemNoForHasFriendPresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemNoForHasFriendPresent();
		}
		return string.Empty;
	}

	public static int GetItemCountForHasFriendPresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemCountForHasFriendPresent();
		}
		return 0;
	}

	/// <summary>
	/// Returns the raw native status code; 0 in the editor. This class gives the values no names.
	/// </summary>
	public static int GetFriendPresentStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetFriendPresentStatus();
		}
		return 0;
	}

	/// <summary>
	/// Mirrors the friend-present group, with the same editor defaults, against the bonus entry
	/// points.
	/// </summary>
	public static void StartHasBonusPresent(string inputId)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartHasBonusPresent(inputId);
		}
	}

	public static bool IsInHasBonusPresent()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsInHasBonusPresent();
	}

	public static bool GetResultForHasBonusPresent()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._GetResultForHasBonusPresent();
	}

	public static string GetItemNoForHasBonusPresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemNoForHasBonusPresent();
		}
		return string.Empty;
	}

	public static int GetItemCountForHasBonusPresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemCountForHasBonusPresent();
		}
		return 0;
	}

	/// <summary>
	/// Returns the raw native status code, 0 in the editor, the same as the other present groups.
	/// </summary>
	public static int GetBonusPresentStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetBonusPresentStatus();
		}
		return 0;
	}

	/// <summary>
	/// This group has no GetResultFor... method; only the in-progress flag, item number, count and
	/// status are exposed.
	/// </summary>
	public static void StartHasOtherAppPresent(string inputId)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartHasOtherAppPresent(inputId);
		}
	}

	public static bool IsInHasOtherAppPresent()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsInHasOtherAppPresent();
	}

	public static string GetItemNoForHasOtherAppPresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemNoForHasOtherAppPresent();
		}
		return string.Empty;
	}

	public static int GetItemCountForHasOtherAppPresent()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetItemCountForHasOtherAppPresent();
		}
		return 0;
	}

	/// <summary>
	/// With no bool result in this group, this status code is the only outcome value besides item
	/// number and count.
	/// </summary>
	public static int GetOtherAppPresentStatus()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			return BindAdTool._GetOtherAppPresentStatus();
		}
		return 0;
	}

	/// <summary>
	/// Despite the parameter name, the value is sent as the text to copy. The native int result is
	/// thrown away, and in the macOS editor nothing is copied.
	/// </summary>
	public static void CopyText(string inputId)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._CopyText(inputId);
		}
	}

	/// <summary>
	/// StartExternalBanner, UpdateExternalBanner and EndExternalBanner only forward calls; the
	/// banner's state lives entirely in native code.
	/// </summary>
	public static void StartExternalBanner()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._StartExternalBanner();
		}
	}

	public static void EndExternalBanner()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._EndExternalBanner();
		}
	}

	public static void UpdateExternalBanner()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			BindAdTool._UpdateExternalBanner();
		}
	}

	/// <summary>
	/// Returns the native flag through the same short-circuit guard, so it is false in the macOS
	/// editor.
	/// </summary>
	public static bool IsNendDown()
	{
		return Application.platform != RuntimePlatform.OSXEditor && BindAdTool._IsNendDown();
	}
}
