/*
 * Keeps three values for the invite-bonus feature in PlayerPrefs under fixed keys: a user ID
 * string, an access token string and a running count of introduced friends. Each setter writes and
 * then calls PlayerPrefs.Save at once, so a value survives the app closing right after the set.
 * Getters fall back to an empty string or zero when nothing has been stored.
 */
using UnityEngine;


/*===================================================*/
/* BonusManagerクラス
 * ===================================================*/
/// <summary>
/// 招待コード情報のデータを管理するクラス 継承はしないよ
/// </summary>
public class BonusManager : Singleton<BonusManager> {
	/**定数**/
	private const string USER_ID = "__BonusManager__UserId__";
	private const string ACCESS_TOKEN = "__BonusManager__AccessToken__";
	private const string INTRODUCE_FRIEND_COUNT = "__BonusManager__IntroduceFriendCount__";
	
	
	
	
	
	/**実装**/
	
	/// <summary>
	/// 招待したユーザちゃんのIDをGETする
	/// </summary>
	public string GetUserId()
	{
		string result = PlayerPrefs.GetString(BonusManager.USER_ID, string.Empty);
		
		return result;
	}

	/// <summary>
	/// 招待したユーザちゃんのIDをSETする
	/// </summary>
	public void SetUserId(string newValue)
	{
		PlayerPrefs.SetString(BonusManager.USER_ID, newValue);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// アクセストークンをGETする
	/// </summary>
	public string GetAccessToken()
	{
		string result = PlayerPrefs.GetString(BonusManager.ACCESS_TOKEN, string.Empty);
		
		return result;
	}

	/// <summary>
	/// アクセストークンをSETする
	/// </summary>
	public void SetAccessToken(string newValue)
	{
		PlayerPrefs.SetString(BonusManager.ACCESS_TOKEN, newValue);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 現在招待した人の数を１つ足す
	/// </summary>
	public void AddIntroduceFriendCount()
	{
		// Reads, increments and writes the stored count. With nothing saved the read gives 0, so
		// the first call stores 1 and a second call stores 2.
		int result = GetIntroduceFriendCount();
		
		result++;
		
		PlayerPrefs.SetInt(BonusManager.INTRODUCE_FRIEND_COUNT, result);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// 現在招待した人の数をゲットする
	/// </summary>
	public int GetIntroduceFriendCount()
	{
		int result = PlayerPrefs.GetInt(BonusManager.INTRODUCE_FRIEND_COUNT, 0);
		return result;
	}
}
