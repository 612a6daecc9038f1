/*
 * Defines plain data types for characters. OsomatsuData is a master record filled from JSON by
 * SetData. Its getters derive type, rarity, number and step from the digits of characterId, and
 * build asset paths, URLs and voice keys from it. TicketCharacterMstData pairs a character id with
 * its ticket cost. OsomatsuInfo holds per-character progress such as level and acquisition count.
 * It reaches its master, ticket master and active skill through the repository singletons by
 * characterId.
 */
using UnityEngine;
using Framework.AppUserAssets1;
using Game.Scripts.Common.Global;


namespace Game.Scripts.Common.Data
{
	/* 服マスター. */
	public class OsomatsuData
	{
		// キャラクター
		public int characterId;
		public string name;
		public int rare;
		public int skill1;
		public int skill2;
		public int skill3;
		public int nextCharacterId;
		public string versionIOS;
		public string versionAndroid;

		public OsomatsuData()
		{
		}
		
		//キャラIDからタイプを作る静的関数
		public static int GetType(int characterId) {
			// Ids above 10000 drop four digits and others drop three: 12345 gives 1, 1234 gives 1,
			// and 21234 gives 2.
			return (characterId > 10000) ? characterId/10000 : characterId/1000;
		}

		public static string GetThumbnailAtlasPath(int characterId) {
			int type = GetType(characterId);
			// The type fills {0} and $pftype$ is replaced by QualaroUnity.platformName, so each
			// platform gets its own atlas.
			return "server_assets/textures/thumbnail/character_{0}_$pftype$.unity3d"
			.FormatWith(type)
			.Replace("$pftype$", QualaroUnity.platformName);
		}

		public void SetData(LitJson.JsonData data)
		{
			// Numeric fields arrive as JSON strings and are parsed with int.Parse, which throws on
			// a non-numeric value.
			characterId = int.Parse((string)data["character_id"]);
			name = (string)data["name"];
			rare = int.Parse((string)data["rare"]);
			skill1 = int.Parse((string)data["skill1"]);
			skill2 = int.Parse((string)data["skill2"]);
			skill3 = int.Parse((string)data["skill3"]);
			nextCharacterId = int.Parse((string)data["next_character_id"]);
			// Both app version keys are optional and default to "0.0.0".
			if(data.Keys.Contains("app_version_ios"))  versionIOS = (string)data["app_version_ios"];
			else versionIOS = "0.0.0";
			if(data.Keys.Contains("app_version_and"))  versionAndroid = (string)data["app_version_and"];
			else versionAndroid = "0.0.0";
		}

		//タイプ getter
		//キャラID =  タイプ + レア度2桁 + 人員番号2桁
		public int type { get { return GetType(characterId); } }
		
		//レア度 getter
		//キャラID =  タイプ + レア度2桁 + 人員番号2桁
		public int rarity { get { 
				// Takes the single digit after the type: 12345 gives 2, and 1234 also gives 2
				// (1234/100 = 12, 12 % 10 = 2).
				return (characterId>10000) ? characterId/1000%10 : characterId/100%10; 
			} 
		}
		
		//人員番号 getter
		//キャラID =  タイプ + レア度2桁 + 人員番号2桁  + ステップ1桁
		public int no { get { 
				// The tens digit, the same rule for both id lengths: 12345 gives 4.
				return characterId/10%10;
			} 
		}
		
		//ステップ getter
		//キャラID =  タイプ + レア度2桁 + 人員番号2桁 + ステップ1桁
		public int step { get { 
				// The ones digit: 12345 gives 5.
				return characterId%10;
			} 
		}

		//スキルマスター
		public SkillData skillData1 { get { return Singleton<SkillRepositories>.Instance.GetSkillMasterAtId(skill1); } }
		/// <summary>
		/// Each skill getter asks SkillRepositories again on every access; nothing is cached here.
		/// </summary>
		public SkillData skillData2 { get { return Singleton<SkillRepositories>.Instance.GetSkillMasterAtId(skill2); } }
		public SkillData skillData3 { get { return Singleton<SkillRepositories>.Instance.GetSkillMasterAtId(skill3); } }

		public string version {
			// Returns the iOS version on iOS and the Android version on every other platform.
			get { return (Application.platform == RuntimePlatform.IPhonePlayer) ? versionIOS : versionAndroid; }
		}
	
		//-----------------------------------------------------
		// アセットパス

		// キャラクター アニメーション SWF
		public string swfDirPath {
			get { 
				// Clears the step digit, so 12345 becomes 12340 and every step of a character
				// shares the same animation asset.
				int id = (characterId / 10) * 10;
				return "server_assets/swfs/character_animations/uniOsomatsu_{0}.swf".FormatWith(id);
			}
		}

		public string swfFilePath {
			get {
				int id = (characterId / 10) * 10;
				// Points at the bytes file inside the swf folder named by the same step-cleared
				// id.
				return "server_assets/swfs/character_animations/uniOsomatsu_{0}.swf/uniOsomatsu_{0}.swf.bytes".FormatWith(id, id);
			}
		}

		public string swfBytesFilePath {
			get {
				int id = (characterId / 10) * 10;
				return "server_assets/swfs/character_animations/uniOsomatsu_{0}.swf/uniOsomatsu_{0}.swf.bytes".FormatWith(id, id);
			}
		}

		public string swfTexFilePath {
			get {
				int id = (characterId / 10) * 10;
				return "server_assets/swfs/character_animations/uniOsomatsu_{0}.swf/uniOsomatsu_{0}.swf_Tex0.png".FormatWith(id, id);
			}
		}

		public string swfUrl {
			get { 
				int id = (characterId / 10) * 10;
				// Remote counterparts of the paths above, built from URL templates with the same
				// step-cleared id.
				return URL.CHARA_ANIMATION_SWF_URL.FormatWith(id);
			}
		}

		public string swfBytesUrl {
			get {
				int id = (characterId / 10) * 10;
				return URL.CHARA_ANIMATION_SWF_BYTES_URL.FormatWith(id, id);
			}
		}

		public string swfTexUrl {
			get {
				int id = (characterId / 10) * 10;
				return URL.CHARA_ANIMATION_SWF_TEX_URL.FormatWith(id, id);
			}
		}

		// ボイスアセット
		public string voiceKeyCutin {
			get {
				// Voice keys use the full characterId with its step digit, unlike the swf paths.
				return "eXjug3zc{0}_01".FormatWith(characterId);
			}
		}

		public string voiceKeyIndividual1 {
			get {
				return "RwktYFSK{0}_01".FormatWith(characterId);
			}
		}

		public string voiceKeyIndividual2 {
			get {
				// Rarity 1 and 2 reuse the first individual key, so those characters have only one
				// individual voice.
				if (rarity == 1 || rarity == 2) {
					return voiceKeyIndividual1;
				}

				return "RwktYFSK{0}_02".FormatWith(characterId);
			}
		}

		public string[] voiceKeyIndividualAll {
			get {
				// Returns two keys when both individual keys match (rarity 1 or 2) and three
				// otherwise, with the cutin key always first.
				if (voiceKeyIndividual1.Equals(voiceKeyIndividual2)) {
					return new string[2] { voiceKeyCutin, voiceKeyIndividual1 };
				}

				return new string[3] { voiceKeyCutin, voiceKeyIndividual1, voiceKeyIndividual2 };
			}
		}

		public void Log()
		{
		}
	}

	/* チケットガチャでの交換キャラクターマスター. */
	public class TicketCharacterMstData
	{
		// キャラクター
		public int characterId;
		public int ticketCost;

		public TicketCharacterMstData()
		{
		}

		//キャラIDからタイプを作る静的関数
		public static int GetType(int characterId) {
			// Same digit rule as OsomatsuData.GetType.
			return (characterId > 10000) ? characterId/10000 : characterId/1000;
		}

		public void SetData(LitJson.JsonData data)
		{
			// Both fields arrive as strings and are parsed; a non-numeric value throws.
			characterId = int.Parse((string)data["character_id"]);
			ticketCost = int.Parse((string)data["ticket_cost"]);
		}

		//タイプ getter
		//キャラID =  タイプ + レア度2桁 + 人員番号2桁
		public int type { get { return GetType(characterId); } }
	}

	/* 服. */
	public class OsomatsuInfo
	{
		/// <summary>
		/// PlayerPrefs key from GetKey, set by GetDefault.
		/// </summary>
		public string prefKey;
		public int characterId;
		public int level;
		public int getCount;
		public bool enabled;

		public OsomatsuInfo()
		{
		}

		public static string GetKey(int characterId)
		{
			// Drops the step digit, so 12341 and 12340 share one key ending in 1234.
			return "__OsomatsuRepositories__osomatsu_info_" + (characterId/10);
		}

		// 日曜日のイベント用
		public int stateUp()
		{
			if (level >= 60)
			{
				// At level 60 or above, the step digit is set to 1 in the field itself; for
				// example, 12340 becomes 12341. Below 60 the id is returned unchanged.
				characterId = (characterId / 10) * 10 + 1;
			}
			return characterId;
		}

		// レベルによって替わる発動スキルのマスター
		public SkillData skillMaster {
			get {
				SkillData skillData = null;
				// Levels below 60 use skill1, 60 to 99 use skill2, and 100 and above use skill3;
				// for example, level 75 gives skill2.
				if (level < 60) {
					skillData = Singleton<SkillRepositories>.Instance.GetSkillMasterAtId(masterData.skill1);
				}
				else if (level < 100) {
					skillData = Singleton<SkillRepositories>.Instance.GetSkillMasterAtId(masterData.skill2);
				}
				else {
					skillData = Singleton<SkillRepositories>.Instance.GetSkillMasterAtId(masterData.skill3);
				}
				if(skillData == null) {
					// A missing skill falls back to skill id 1101.
					skillData = Singleton<SkillRepositories>.Instance.GetSkillMasterAtId(1101);    // nullにすると、モンスがでる。
				}
				return skillData;
			}
		}
		
		// 元データ
		public OsomatsuData masterData {
			get { 
				// Looked up on every access, so changing characterId, as stateUp does, switches
				// the master that is returned.
				return SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(characterId);
			}
		}

		// チケットガチャの交換対象キャラクターマスター
		public TicketCharacterMstData ticketCharacterMasterData {
			get {
				return SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetTicketCharacterMstDataAtId(characterId);
			}
		}

		public static OsomatsuInfo GetDefault(int id)
		{
			OsomatsuInfo info = new OsomatsuInfo();
			// A fresh record that is disabled, at level 0 and with no acquisitions.
			info.prefKey = GetKey(id);
			info.characterId = id;
			info.level = 0;
			info.getCount = 0;
			info.enabled = false;
			return info;
		}
	}
}
