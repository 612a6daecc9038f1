using System;
using LitJson;
using Game.Scripts.Common.Global;
using Qualaro.Unity.Utils;

/// <summary>
/// Downloads the server's data in order: master data, the player's data, shop items, exchange items, then
/// the asset files. Each target's end goes to the callback with 0 (done) or -1 (failed); a callback that
/// returns false holds the sequence until Next is called, and a failure ends it.
/// </summary>
public class PMDownloader : Singleton<PMDownloader>
{
	public enum TargetType
	{
		GAME_DATA,
		MY_USER_DATA,
		SHOP_ITEM,
		CHANGE_ITEM,
		SERVER_ASSETS,
		COMPLETE,
	}

	private Func<TargetType, int, bool> _callback;
	private TargetType _target;

	public void Begin(Func<TargetType, int, bool> callback)
	{
		_callback = callback;
		_Download(TargetType.GAME_DATA);
	}

	/// <summary>
	/// Goes on with the target after the one that was held.
	/// </summary>
	public void Next()
	{
		_Download(_target + 1);
	}

	private void _Download(TargetType target)
	{
		_target = target;
		switch (target)
		{
		case TargetType.GAME_DATA:
			API.GetGameData(_OnResponse);
			break;
		case TargetType.MY_USER_DATA:
			API.GetMyUserData(_OnResponse);
			break;
		case TargetType.SHOP_ITEM:
			API.GetShopItemList(_OnResponse);
			break;
		case TargetType.CHANGE_ITEM:
			API.GetChangeItemList(_OnResponse);
			break;
		case TargetType.SERVER_ASSETS:
			QUALARO_AssetManager.serverOrigin = URL.CDN_ORIGIN + "assets/";
			QUALARO_AssetManager.CheckFiles(
				(QUALARO_AssetManager.Type type) => {
					if (type == QUALARO_AssetManager.Type.COMPLETE) _Done(0);
				},
				() => _Done(-1),
				URL.ASSET_INFO_URL);
			break;
		case TargetType.COMPLETE:
			_Done(0);
			break;
		}
	}

	private void _OnResponse(API.Result result, JsonData data)
	{
		_Done(result == API.Result.OK ? 0 : -1);
	}

	private void _Done(int result)
	{
		if (_callback(_target, result) && result == 0 && _target != TargetType.COMPLETE) {
			Next();
		}
	}
}
