/*
 * Keeps the yurushito master tables (base, player and enemy), stored as JSON strings in
 * PlayerPrefs, and the user's own list of characters. The Set methods parse and store a table; the
 * Load methods read it back and set a bit in loadFlag, and the merges copy names and types from
 * the base table into player and enemy entries. AllLoadYurushitoData runs this sequence, records
 * in PlayerPrefs once all three tables have loaded, then loads or builds the user list, refreshes
 * it against the tables and saves it. Capture, meet, select and rename change user entries and
 * save at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using System.Text;
using YurushitoData;

public class YurushitoRepositories : Singleton<YurushitoRepositories> {

    /// <summary>
    /// Bits OR-ed into loadFlag by the three Load methods; AllLoad is 0x07.
    /// </summary>
    private enum LoadFlags : byte {
        BaseData = 0x01,
        PlayerData = 0x02,
        EnemyData = 0x04,
        AllLoad = BaseData | PlayerData | EnemyData
    }

    /// <summary>
    /// データ読み込みフラグ。
    /// BaseData > 0x01
    /// PlayerData > 0x02
    /// EnemyData > 0x04
    /// すべてロードしたら 0x07 になる。
    /// </summary>
    private byte loadFlag;

    /// <summary>
    /// ゆるキャラの情報
    /// </summary>
	public List<YurushitoBaseData> YurushitoBaseDataList { get; private set; }
    
    /// <summary>
    /// プレイヤー対象のゆるキャラ全データ
    /// </summary>
	public List<YurushitoPlayerData> YurushitoPlayerDataList { get; private set; }
    
    /// <summary>
    /// ユーザーが取得しているかどうかを判定するデータ
    /// </summary>
	public List<YurushitoPlayerData> UserYurushitoPlayerDataList { get; private set; }

    /// <summary>
    /// 敵用ゆるキャラ全データ
    /// </summary>
	public List<YurushitoEnemyData> YurushitoEnemyDataList { get; private set; }

    /// <summary>
    /// ゆるキャラの全データが問題なくロードできていたらtrue。
    /// </summary>
    /// <returns></returns>
	public bool IsAllDataLoad() {
        // Bits are only ever added, so this becomes true once each of the three tables has parsed
        // in this instance and stays true.
        return loadFlag == (byte)LoadFlags.AllLoad;
    }

    /// <summary>
    /// ゆるキャラの全データを保存済みかどうか。
    /// YurushitoRepositories の AllLoadYurushitoData() を呼ばないとfalseのまま
    /// </summary>
    /// <returns>保存済みなら true</returns>
    public bool HasAllData() {
        // Unlike loadFlag this persists across launches; a missing key reads as 0 and gives false.
        int value = PlayerPrefs.GetInt("__YurushitoRepositories__IsSaved__" , 0);
        return (value == 1) ? true : false;
    }

    /// <summary>
    /// ゆるキャラの全データが保存されていることを記録する
    /// </summary>
    public void SetHasAllData() {
        PlayerPrefs.SetInt("__YurushitoRepositories__IsSaved__" , 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reloads the user list from PlayerPrefs or builds the default one, without the refresh and
    /// save that AllLoadYurushitoData adds.
    /// </summary>
    public void CheckAllData() {
        UserYurushitoPlayerDataList = LoadUserYurushitoPlayerDataList();
        if( UserYurushitoPlayerDataList == null ) {
            UserYurushitoPlayerDataList = CreateUserYurushitoPlayerDataList();
        }
    }


    /// <summary>
    /// Base is loaded before the merges because they look entries up by YurushitoID in it, and the
    /// player table must be present before a user list can be built.
    /// </summary>
    public void AllLoadYurushitoData(Action callback) {
		LoadYurushitoBaseDataList( null );
		LoadYurushitoPlayerDataList( null );
		// A merge whose tables were not saved yet leaves its list as it is.
		MergeYurushitoPlayerData();
		LoadYurushitoEnemyDataList( null );
        MergeYurushitoEnemyData();

	    if (IsAllDataLoad()) {
            SetHasAllData();
        }

        // The user list is only touched once the tables have been recorded as saved, possibly by
        // an earlier launch; a stored list is refreshed against the tables and a missing one is
        // built fresh.
        if (HasAllData()) {
			UserYurushitoPlayerDataList = LoadUserYurushitoPlayerDataList();
			if( UserYurushitoPlayerDataList == null ) {
				UserYurushitoPlayerDataList = CreateUserYurushitoPlayerDataList();
			}
			else {
				MergeUserYurushitoPlayerDataList( UserYurushitoPlayerDataList );
			}
		}

        // Saved whether or not the branch above ran, so the stored JSON matches the in-memory list
        // at this point.
        SaveUserYurushitoPlayerDataList();

	    // The callback runs synchronously at the end and may be null.
	    if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// ロードしたプレーヤー対象のゆるキャラの全データからユーザーが持っているゆるキャラのデータの抜き取る
    /// </summary>
	public List<YurushitoPlayerData> GetUserYurushitoPlayerDataList() {
        return UserYurushitoPlayerDataList;
    }
    
    /// <summary>
    /// UserYurushitoPlayerDataListの取得状態->取得済みに変更する
    /// </summary>
    /// <param name="id"></param>
	public void CaptureYurushitoPlayerData(int id) {
		// id is a position in the user list, not a YurushitoID: id 2 marks the third entry, and an
		// index out of range throws.
		UserYurushitoPlayerDataList[id].YurushitoCapturedType = YurushitoCapturedType.Captured;
		SaveUserYurushitoPlayerDataList();
	}
    
    /// <summary>
    /// UserYurushitoPlayerDataListの取得状態->遭遇したに変更する
    /// </summary>
    /// <param name="id"></param>
	public void MeetedYurushitoPlayerData(int id) {
		// Overwrites whatever state the entry had, including Captured, and saves at once.
		UserYurushitoPlayerDataList[id].YurushitoCapturedType = YurushitoCapturedType.Meeted;
		SaveUserYurushitoPlayerDataList();
	}

    /// <summary>
    /// DebugSettingからこの関数を呼び出した場合だけ設定が削除され、ゆるキャラ0から始まる
    /// </summary>
	public void ResetUserData() {
		// The in-memory list is untouched; the empty string makes the next
		// LoadUserYurushitoPlayerDataList return null, so the default list is rebuilt on the next
		// load.
		PlayerPrefs.SetString( "__YurushitoRepositories__UserData__", string.Empty );
		PlayerPrefs.Save();
	}

    /// <summary>
    /// ユーザーが現在持っているゆるキャラJSONデータを読み込む
    /// </summary>
    public List<YurushitoPlayerData> LoadUserYurushitoPlayerDataList() {
		string jsonStr = PlayerPrefs.GetString( "__YurushitoRepositories__UserData__", string.Empty );
		// Null means nothing is stored; callers then build the default list.
		if( jsonStr == null || jsonStr.Length <= 0 ) {
			return null;
		}

		List<YurushitoPlayerData> list = JsonMapper.ToObject<List<YurushitoPlayerData>>( jsonStr );

		return list;
    }
    
    /// <summary>
    /// ユーザーデータをJSON化してsaveします。
    /// </summary>
    public void SaveUserYurushitoPlayerDataList() {
		string jsonStr = JsonMapper.ToJson( UserYurushitoPlayerDataList );
		PlayerPrefs.SetString( "__YurushitoRepositories__UserData__", jsonStr );
		PlayerPrefs.Save();
	}

    /// <summary>
    /// 初期化済みのユーザーデータのを作成する
    /// </summary>
    /// <returns></returns>
	public List<YurushitoPlayerData> CreateUserYurushitoPlayerDataList() {
        // Without the player table there is nothing to copy from, so callers get null.
        if (YurushitoPlayerDataList == null) {
            return null;
        }

        var list = new List<YurushitoPlayerData>();

		// Only the first entry in table order starts Captured and selected, and the rest are
		// UnKnown: a table [A, B, C] yields A captured and selected, B and C unknown.
		bool oneOnce = false;
        foreach (var item in YurushitoPlayerDataList) {
			// The copy constructor copies PowerList and ChargeList, so both must be non-null in
			// every table entry.
			YurushitoPlayerData p = new YurushitoPlayerData( item );
			p.YurushitoCapturedType = YurushitoCapturedType.UnKnown;
			if( !oneOnce ) {
				oneOnce = true;
				p.YurushitoCapturedType = YurushitoCapturedType.Captured;
				p.IsSelected = true;
			}
			list.Add( p );
        }

		// The refresh's last step adds to UserYurushitoPlayerDataList rather than to list, and is
		// skipped while that property is still null.
		MergeUserYurushitoPlayerDataList( list );

        return list;
    }

    /// <summary>
    /// ユーザーデータを最新化する
    /// </summary>
    /// <param name="list"></param>
	void MergeUserYurushitoPlayerDataList( List<YurushitoPlayerData> list ) {
		//	最新化
		foreach ( var item in list ) {
			// Needs the base and player tables loaded, since these lookups call Find on them.
			var originBase = GetYurushitoBaseData( item.YurushitoID );
			if( originBase != null ) {
				// A non-empty name is kept, so a rename survives refreshes, while the type is
				// always replaced from the base table.
				if( string.IsNullOrEmpty( item.YurushitoName ) ) {
					item.YurushitoName = originBase.YurushitoName;
				}
				item.YurushitoType = originBase.YurushitoType;
			}
			else {
				//	データベースに対応したデータがない
			}
		}

		//	最新化
		foreach ( var item in list ) {
			var originOriginPlayer = GetYurushitoPlayerData( item.YurushitoID );
			if( originOriginPlayer != null ) {
				// The lists are assigned by reference, so after this the user entry shares
				// PowerList and ChargeList with the table entry.
				item.PowerList = originOriginPlayer.PowerList;
				item.ChargeList = originOriginPlayer.ChargeList;
			}
			else {
				//	データベースに対応したデータがない
			}
		}


		//更新されたパラメータ分も追加
		if( YurushitoPlayerDataList != null && UserYurushitoPlayerDataList != null ) {
			// Table entries with no user entry of the same YurushitoID are appended as UnKnown, so
			// characters added to the table appear without duplicating existing ones.
			foreach( var item in YurushitoPlayerDataList ) {
				var userData = GetUserYurushitoPlayerData( item.YurushitoID );
				if( userData == null ) {
					YurushitoPlayerData newData = new YurushitoPlayerData( item );
					newData.YurushitoCapturedType = YurushitoCapturedType.UnKnown;
					UserYurushitoPlayerDataList.Add( newData );
				}
			}
		}
	}

    /// <summary>
    /// ロードしたプレーヤー対象のゆるキャラの全データからジャンル別にゆるキャラデータを最新化
    /// </summary>
	void MergeYurushitoPlayerData() {
		// Either table missing leaves the player entries as read.
		if( YurushitoPlayerDataList == null || YurushitoBaseDataList == null ) {
			return;
		}
		//	最新化
		foreach (var item in YurushitoPlayerDataList)
		{
            var originBase = GetYurushitoBaseData(item.YurushitoID);
			if( originBase != null ) {
				if( string.IsNullOrEmpty( item.YurushitoName ) ) {
					item.YurushitoName = originBase.YurushitoName;
				}
				item.YurushitoType = originBase.YurushitoType;

				continue;
			}
			
			//	データベースに対応したデータがない
        }
	}

    /// <summary>
    /// ロードした敵用ゆるキャラの全データをゆるキャラデータで最新化
    /// </summary>
	void MergeYurushitoEnemyData() {
		if( YurushitoEnemyDataList == null || YurushitoBaseDataList == null ) {
			return;
		}
		//	最新化
		int id = 0;
		foreach (var item in YurushitoEnemyDataList)
		{
            var originBase = GetYurushitoBaseData(item.YurushitoID);
			if( originBase != null ) {
				// Unlike the player merge, the enemy name is always replaced from the base table.
				item.YurushitoName = originBase.YurushitoName;
				item.YurushitoType = originBase.YurushitoType;
			}
			
			id++;
        }
	}

    /// <summary>
    /// ジャンル別のデータを読み込む
    /// </summary>
    public void LoadAllData() {
		// An exception in any step ends the method without rethrowing, leaving later steps undone;
		// it does not touch the user list or the saved flag.
		try {
            LoadYurushitoBaseDataList(null);

			LoadYurushitoPlayerDataList(null);

			LoadYurushitoEnemyDataList(null);

			//	プレイヤー対象のデータを選択
			MergeYurushitoPlayerData();

			//	敵対象に情報を入力
			MergeYurushitoEnemyData();

			foreach(var item in YurushitoEnemyDataList) {
			}
		}
		catch( Exception ) {
		}
    }

	public void LoadYurushitoBaseDataList( Action callback ) {
		try {
			string jsonStr = PlayerPrefs.GetString("__YurushitoRepositories__BasData__");
			// Strings under 10 characters, including the empty default for a missing key, count as
			// not saved: the list and loadFlag stay as they were.
			if(jsonStr == null || jsonStr.Length < 10) {
				return;
			}
			YurushitoBaseDataList = JsonMapper.ToObject<List<YurushitoBaseData>>(jsonStr);
			// The bit is set only after parsing has succeeded.
			loadFlag |= (byte)LoadFlags.BaseData;
			if(callback != null) {
				callback();
			}
		}
		catch (Exception e) {
			UnityEngine.Debug.LogError( "After Merge EnemyData: Exception throw:" + e.ToString() );
		}
	}

    /// <summary>
    /// JSONから直接保存するとき
    /// </summary>
    /// <param name="jsonStr"></param>
    public void SetYurushitoBaseData(string jsonStr) {
        // Parsing comes before storing, so JSON that fails to parse is not saved; loadFlag is not
        // changed here, only by the Load methods.
        YurushitoBaseDataList = JsonMapper.ToObject<List<YurushitoBaseData>> (jsonStr );
        PlayerPrefs.SetString("__YurushitoRepositories__BasData__", jsonStr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// ゆるキャラ全データ格納用変数からゆるキャラを取得
    /// </summary>
    /// <param name="yurushitoID"></param>
    /// <returns></returns>
    public YurushitoBaseData GetYurushitoBaseData(int yurushitoID) {
		// Find returns the first match or null; the base table must be loaded.
		return YurushitoBaseDataList.Find((index) => {
            return index.YurushitoID == yurushitoID;
        });
        
    }

	public YurushitoPlayerData GetYurushitoPlayerData( int yurushitoID ) {
		return YurushitoPlayerDataList.Find( (index) => {
			return index.YurushitoID == yurushitoID;
		} );
	}

	public YurushitoPlayerData GetUserYurushitoPlayerData( int yurushitoID ) {
		return UserYurushitoPlayerDataList.Find( (index) => {
			return index.YurushitoID == yurushitoID;
		} );
	}

    /// <summary>
    /// プレーヤー対象のゆるキャラの全データ
    /// </summary>
    /// <param name="callback"></param>
	public void LoadYurushitoPlayerDataList(Action callback) {
		// Unlike the base load there is no try here, so a parse error reaches the caller.
		string jsonStr = PlayerPrefs.GetString("__YurushitoRepositories__PlayerData__");
        
        if (jsonStr == null || jsonStr.Length < 10) {
            return;
        }
        
        YurushitoPlayerDataList = JsonMapper.ToObject<List<YurushitoPlayerData>>(jsonStr);

        loadFlag |= (byte)LoadFlags.PlayerData;
        if (callback != null ) {
            callback();
        }
    }

    /// <summary>
    /// JSONから直接保存するとき
    /// </summary>
    /// <param name="jsonStr"></param>
    public void SetYurushitoPlayerData(string jsonStr) {
        YurushitoPlayerDataList = JsonMapper.ToObject<List<YurushitoPlayerData>> (jsonStr );
        PlayerPrefs.SetString("__YurushitoRepositories__PlayerData__", jsonStr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 敵用ゆるキャラの全データ
    /// </summary>
    /// <param name="callback"></param>
	public void LoadYurushitoEnemyDataList(Action callback) {
		string jsonStr = PlayerPrefs.GetString("__YurushitoRepositories__EnemyData__");

        if (jsonStr == null || jsonStr.Length < 10) {
            return;
        }

        YurushitoEnemyDataList = JsonMapper.ToObject<List<YurushitoEnemyData>>(jsonStr);
        loadFlag |= (byte)LoadFlags.EnemyData;
        if( callback != null ) {
            callback();
        }
    }

    /// <summary>
    /// JSONから直接保存するとき
    /// </summary>
    /// <param name="jsonStr"></param>
    public void SetYurushitoEnemyData(string jsonStr) {
        YurushitoEnemyDataList = JsonMapper.ToObject<List<YurushitoEnemyData>>(jsonStr);
        PlayerPrefs.SetString("__YurushitoRepositories__EnemyData__", jsonStr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns null when the enemy table is not loaded or no entry has this ID.
    /// </summary>
    public YurushitoEnemyData GetYurushitoEnemyData(int ID) {
        if (YurushitoEnemyDataList == null) {
            return null;
        }

        YurushitoEnemyData enemyData =  YurushitoEnemyDataList.Find((index) => {
            return index.ID == ID;
        });

		// A type of 0 is treated as unset: it is filled from the base entry of the same
		// YurushitoID and written into the cached enemy entry, so later calls find it set.
		if( enemyData != null && enemyData.YurushitoType == 0 ) {
			var baseData = GetYurushitoBaseData( enemyData.YurushitoID );
			if( baseData != null ) {
				enemyData.YurushitoType = baseData.YurushitoType;
			}
			else {
				//	データベースに対応したデータがない
			}
		}
		return enemyData;
    }

    /// <summary>
    /// ユーザーのゆるキャラデータの中から現在ホーム画面で選択されているゆるキャラをセット
    /// </summary>
    /// <param name="selectData"></param>
    public void SetCurrentYurushitoPlayerData(YurushitoPlayerData selectData) {
		// All selections are cleared first, so if no entry matches the given YurushitoID none
		// stays selected; several entries with that ID would all be selected.
		ClearSelectedYurushito();

        foreach (var data in UserYurushitoPlayerDataList) {
			if( data.YurushitoID == selectData.YurushitoID && data.YurushitoID == selectData.YurushitoID ) {
				data.IsSelected = true;
			}
        }
        SaveUserYurushitoPlayerDataList();
    }

	/// <summary>
	///		現在選択されているキャラクターの名前を変更する
	/// </summary>
	public void SaveCurrentYurushitoPlayerName( string newName ) {
		foreach( var data in UserYurushitoPlayerDataList ) {
			// The current entry is looked up again on each pass, so a character must be selected;
			// the list is saved once per matching entry.
			if( data.YurushitoID == GetCurrentYurushitoPlayerData().YurushitoID ) {
				data.YurushitoName = newName;
				SaveUserYurushitoPlayerDataList();
			}
		}
	}

    /// <summary>
    /// ユーザーが取得しているゆるキャラリストの中から取得扱いされているゆるキャラだけのリストを返す
    /// </summary>
    /// <returns></returns>
    public List<YurushitoPlayerData> GetCaptureYurushitoPlayerData() {
        // Returns a new list holding the same entry objects, so changes to an entry reach the
        // stored data but adding or removing items does not.
        List<YurushitoPlayerData> ret = new List<YurushitoPlayerData>();
        
        foreach(var data in UserYurushitoPlayerDataList) {
            if( data.YurushitoCapturedType == YurushitoCapturedType.Captured ) {
                ret.Add(data);
            }
        }

        return ret;
    }

    /// <summary>
    /// ユーザーのゆるキャラの中から現在選択されているキャラを返す
    /// </summary>
    /// <returns></returns>
    public YurushitoPlayerData GetCurrentYurushitoPlayerData() {
		// Loads or builds the user list on first use, so this works before AllLoadYurushitoData.
		if( UserYurushitoPlayerDataList == null ) {
			UserYurushitoPlayerDataList = LoadUserYurushitoPlayerDataList();
			if( UserYurushitoPlayerDataList == null ) {
				UserYurushitoPlayerDataList = CreateUserYurushitoPlayerDataList();
			}
			// Without the player table no list can be made, so no character is selected yet.
			if( UserYurushitoPlayerDataList == null ) {
				return null;
			}
		}

        // The first selected entry in list order wins.
        foreach(var data in UserYurushitoPlayerDataList) {
            if( data.IsSelected ) {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// あるゆるきゃらが現在選択されているが省くための関数
    /// </summary>
    private void ClearSelectedYurushito() {
        foreach( var data in UserYurushitoPlayerDataList ) {
            data.IsSelected = false;
        }
    }
    
    /// <summary>
    /// データがちゃんと保存されているか確認する
    /// </summary>
    /// <returns>保存されていればtrue</returns>
    public bool CheckDataFilesIsSaved() {
        // Any exception or a null list counts as not saved; the tables are checked in base,
        // player, enemy order and the first failure returns false.
        try{
            {
                string jsonStr = PlayerPrefs.GetString("__YurushitoRepositories__BasData__");
                var list = JsonMapper.ToObject<List< YurushitoBaseData >>(jsonStr);
                if(list == null || list.Count == 1){
                    return false;
                }
            }
            
            {
                string jsonStr = PlayerPrefs.GetString("__YurushitoRepositories__PlayerData__");

                var list = JsonMapper.ToObject<List<YurushitoPlayerData>>(jsonStr);
                if(list == null || list.Count == 1) {
                    return false;
                }
            }

            {
                string jsonStr = PlayerPrefs.GetString("__YurushitoRepositories__EnemyData__");
                var list = JsonMapper.ToObject<List<YurushitoEnemyData>>(jsonStr);
                if(list == null || list.Count == 1) {
                    return false;
                }
            }
        }
        catch {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 現在獲得したゆるキャラを返します。
    /// </summary>
    /// <returns></returns>
    public int GetCapturedYurushitoCount() {
        // Gives the same count as GetCaptureYurushitoPlayerData without building a list.
        int num = 0;
        for(int i = 0; i < UserYurushitoPlayerDataList.Count; ++i){
            if( UserYurushitoPlayerDataList[i].YurushitoCapturedType==YurushitoCapturedType.Captured){
                ++num;
            }
        }
        return num;
    }

    /// <summary>
    /// Calls compiled without ON_DEBUG_YURUSHITO defined are dropped, leaving the caller's string
    /// unchanged; otherwise the text asset is read from Resources.
    /// </summary>
    [Conditional("ON_DEBUG_YURUSHITO")]
    public void GetTestYurushitoBaseData_JSONStr(ref string jsonStr) {
        var asset = (TextAsset)Resources.Load("Tests/Common/TestYurushitoBaseData", typeof(TextAsset));
        jsonStr = asset.text;
        asset = null;
    }

    [Conditional("ON_DEBUG_YURUSHITO")]
    public void GetTestYurushitoPlayerData_JSONStr(ref string jsonStr) {
        var asset = (TextAsset)Resources.Load("Tests/Common/TestYurushitoPlayerData", typeof(TextAsset));
        jsonStr = asset.text;
        asset = null;
    }

    [Conditional("ON_DEBUG_YURUSHITO")]
    public void GetTestYurushitoEnemyData_JSONStr(ref string jsonStr) {
        var asset = (TextAsset)Resources.Load("Tests/Common/TestYurushitoEnemyData", typeof(TextAsset));
        jsonStr = asset.text;
        asset = null;
    }
}
