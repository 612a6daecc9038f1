/*
 * Collects the string keys under which persisted values are stored and read, such as the user id,
 * receipt data, saved master entries, login counts and take-over status. Because they are const,
 * each value is copied into the calling code at compile time. Changing one means data already
 * saved under the old key is no longer found through it.
 */
namespace Game.Scripts.Common.Global
{
	public class PrefKey
	{
		public const string USER_ID = "__User_ID__";

		public const string SETUP_NICKNAME = "__Setup_Nickname__";

		public const string NOTICE_ID = "__Notice_ID__";

		public const string LAST_DISPLAYED_NOTICE_DATE = "__last_displayed_notice_date__";

		public const string PLAYER_CURRENT_EXP = "__PlayerRepositories__CurrentExp__";

		public const string CURRENT_MATSU_NUM = "__PlayerRepositories__Matsu__";

		public const string CURRENT_ITEM_TICKET = "__PlayerRepositories__ChangeItemTicket__";

		public const string CURRENT_CHARA_TICKET = "__PlayerRepositories__ChangeCharaTicket__";

		public const string RECEIPT_DATA = "__PlayerRepositories__Receipt__";

		public const string RECEIPT_SEND_TIME = "__PlayerRepositories__ReceiptSendTime__";

		public const string SAVED_MASTER_CHARACTER = "__SavedMaster_chara__";

		public const string SAVED_MASTER_SKILL = "__SavedMaster_skill__";

		public const string SAVED_MASTER_ITEM = "__SavedMaster_item__";

		public const string SAVED_MASTER_USER_RANK = "__SavedMaster_userrank__";

		public const string SAVED_MASTER_CHARA_RANK = "__SavedMaster_chararank__";

		public const string SAVED_MASTER_MATSU_POINT_TABLE = "__SavedMaster_matsupoint__";

		public const string SAVED_MASTER_TUNING_PARAM = "__SavedMaster_tuning__";

		public const string SAVED_MASTER_FLAG = "__SavedMaster_FLAG__";

		public const string LOGIN_COUNT = "__Pref_LoginCount__";

		public const string LAST_LOGIN_DATE = "__Pref_LastLoginDate__";

		public const string FULL_RECOVER_TIME = "__LifeRepositories__full_recover_time__";

		public const string OSOMATSU_INFO_CREATED = "__OsomatsuRepositories__osomatsu_info_created";

		/// <summary>
		/// OSOMATSU_INFO is a prefix of OSOMATSU_INFO_CREATED: appending "created" to it gives
		/// exactly that other key.
		/// </summary>
		public const string OSOMATSU_INFO = "__OsomatsuRepositories__osomatsu_info_";

		public const string ITEM_INFO_CREATED = "__ItemDataRepositories__item_info_created";

		/// <summary>
		/// In the same way, ITEM_INFO followed by "created" equals ITEM_INFO_CREATED.
		/// </summary>
		public const string ITEM_INFO = "__ItemDataRepositories__item_info_";

		/// <summary>
		/// LOGIN_BONUS_HISTORIES and the three TAKE_OVER keys also end in an underscore, like the
		/// two INFO prefixes.
		/// </summary>
		public const string LOGIN_BONUS_HISTORIES = "__LoginBonusRepositories__LoginBonusHistories_";

		public const string TAKE_OVER_STATUS = "__TakeOverManager__Status_";

		public const string TAKE_OVER_SECRET_CODE = "__TakeOverManager__SecretCode_";

		public const string TAKE_OVER_BACKUP = "__TakeOverManager__Backup_";

		public const string LAST_DISPLAYED_DATE_GACHA_TICKET_PAGE = "__GachaManager__lastDisplayedDateTicketPage_";

		public const string LAST_DATE_GET_EVENTDATA = "__Pazzmatsu__lastDateGetEventData_";
	}
}
