/*
 * Holds three on/off settings for BGM, sound effects and auto save, each stored in PlayerPrefs as
 * 1 or 0. The constructor loads them once into fields, and the getters return those fields. The
 * setters update the field, write the pref and flush it with PlayerPrefs.Save.
 */
using UnityEngine;


public class OptionRepositories : Singleton<OptionRepositories>
{
	private bool _bgmOption;
	private bool _seOption;
	private bool _autoSaveOption;
	#region 初期化
	public OptionRepositories()
	{
		_bgmOption = LoadBGMOption();
		_seOption = LoadSEOption();
		_autoSaveOption = LoadAutoSaveOption();
	}

	public bool LoadBGMOption()
	{
		// A missing key defaults to 1, so each option starts on; any stored value other than 1
		// reads as off.
		int key = PlayerPrefs.GetInt("__OptionRepositories__BGM__", 1);
		if (key == 1)
		{
			return true;
		}
		return false;
	}

	public bool LoadSEOption()
	{
		int key = PlayerPrefs.GetInt("__OptionRepositories__SE__", 1);
		if (key == 1)
		{
			return true;
		}
		return false;
	}

	public bool LoadAutoSaveOption()
	{
		int key = PlayerPrefs.GetInt("__OptionRepositories__AutoSave__", 1);
		if (key == 1)
		{
			return true;
		}
		return false;
	}
	#endregion

	//----------------------------------------------------
	#region 取得
	public bool GetBGMOption()
	{
		// Returns the cached field. LoadBGMOption reads the pref again but returns the value
		// without updating this field.
		return _bgmOption;
	}

	public bool GetSEOption()
	{
		return _seOption;
	}

	public bool GetAutoSaveOption()
	{
		return _autoSaveOption;
	}
	#endregion

	//----------------------------------------------------
	#region 設定
	public void SetBGMOption(bool newValue)
	{
		_bgmOption = newValue;
		if (newValue)
		{
			PlayerPrefs.SetInt("__OptionRepositories__BGM__", 1);
		}
		else
		{
			PlayerPrefs.SetInt("__OptionRepositories__BGM__", 0);
		}
		// Flushing right away writes the choice to disk instead of waiting for a later save.
		PlayerPrefs.Save();
	}

	public void SetSEOption(bool newValue)
	{
		_seOption = newValue;
		if (newValue)
		{
			PlayerPrefs.SetInt("__OptionRepositories__SE__", 1);
		}
		else
		{
			PlayerPrefs.SetInt("__OptionRepositories__SE__", 0);
		}
		PlayerPrefs.Save();
	}

	public void SetAutoSaveOption(bool newValue)
	{
		_autoSaveOption = newValue;
		if (newValue)
		{
			PlayerPrefs.SetInt("__OptionRepositories__AutoSave__", 1);
		}
		else
		{
			PlayerPrefs.SetInt("__OptionRepositories__AutoSave__", 0);
		}
		PlayerPrefs.Save();
	}
	#endregion
}
