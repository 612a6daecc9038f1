using UnityEngine;

/// <summary>
/// The game's front to the native plugin: web view, clipboard, banners, store page, app version, TapJoy amounts and
/// the native downloaders of the data files and the shop item JSON. BindAdTool makes the native calls.
/// </summary>
public class PluginManager : Singleton<PluginManager>
{
	/// <summary>
	/// LogoManager's expansion file (OBB) state for "no download is needed".
	/// </summary>
	private const int OBB_NO_NEED_DOWNLOAD = 3;

	public static void PrepareTapJoy(int adKind)
	{
		BindAdTool.PrepareTapJoy(adKind);
	}

	public static int GetAmountTapJoy()
	{
		return BindAdTool.GetAmount();
	}

	public static void ClearAmount()
	{
		BindAdTool.ClearAmount();
	}

	public void ShowWebView(string url)
	{
		BindAdTool.showWebView(url);
	}

	public bool IsShowWebActivity()
	{
		return BindAdTool.IsShowWebView();
	}

	public void ClipboradCopy(string text)
	{
		BindAdTool.CopyText(text);
	}

	public void ShowBanner()
	{
		BindAdTool.StartBanner();
	}

	public void HideBanner()
	{
		BindAdTool.StopBanner();
	}

	public string GetAppVersion()
	{
		return BindAdTool.GetAppVersion();
	}

	public void MoveToStore()
	{
		BindAdTool.MoveToStore();
	}

	/// <summary>
	/// No expansion file (OBB) is used, so there is never one to fetch.
	/// </summary>
	public int returncurrentobbStatus()
	{
		return OBB_NO_NEED_DOWNLOAD;
	}

	public void StartDownload()
	{
		BindAdTool.StartDownload();
	}

	public string GetDownloaderStatus()
	{
		return BindAdTool.GetDownloaderStatus();
	}

	public string GetAllFileNames()
	{
		return BindAdTool.GetAllFileNames();
	}

	public string GetContents(string fileName)
	{
		return BindAdTool.GetContents(fileName);
	}

	/// <summary>
	/// The downloaded data files are kept by the native downloader, which offers no call to drop them; nothing on
	/// this side holds a copy.
	/// </summary>
	public void ClearCache()
	{
	}

	public void StartDownloadShopItemDataJson()
	{
		BindAdTool.StartDownloadShopItemDataJson();
	}

	public string GetShopItemDataDownloaderStatus()
	{
		return BindAdTool.GetShopItemDataDownloaderStatus();
	}

	public string GetShopItemDataJsonContents()
	{
		return BindAdTool.GetShopItemDataJsonContents();
	}

	/// <summary>
	/// Drops the shop item catalogue that ShopDataRepositories keeps in PlayerPrefs.
	/// </summary>
	public void ClearShopItemDataCache()
	{
		PlayerPrefs.DeleteKey("__ShopItemDataRepositories__");
		PlayerPrefs.Save();
	}
}
