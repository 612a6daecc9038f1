/*
 * Builds the server and content addresses the game uses from two origin strings. One origin serves
 * the app server's entry points, the other static content such as banners, help pages, asset info
 * and character animation files. Static initialisers run in declaration order, so both origins
 * must stay above every field that concatenates them. Otherwise those fields would be built from a
 * null origin and lose their prefix.
 */
namespace Game.Scripts.Common.Global
{
	public static class URL
	{
		public static readonly string APP_SRV_ORIGIN = "http://app.puzzle-app.example/";

		public static readonly string CDN_ORIGIN = "http://app-info.puzzle-app.example/";

		/// <summary>
		/// Contains a {0} placeholder to be filled by string.Format.
		/// </summary>
		public static readonly string GACHA_BANNER_URL = URL.CDN_ORIGIN + "gacha-new/banner/{0}.png";

		public static readonly string GACHA_TICKET_BANNER_URL = URL.CDN_ORIGIN + "gacha-new/banner/{0}.png";

		public static readonly string GACHA_DETAILS_URL = URL.CDN_ORIGIN + "gacha-new/details_new/";

		public static readonly string GACHA_TICKET_DETAILS_URL = URL.CDN_ORIGIN + "gacha-new/details/index002.html";

		public static readonly string APP_URL = URL.APP_SRV_ORIGIN + "app/index.php";

		public static readonly string API_URL = URL.APP_SRV_ORIGIN + "api/index.php";

		public static readonly string WEB_URL_ACCOUNTIING = URL.CDN_ORIGIN + "accounting/";

		public static readonly string WEB_URL_HELP = URL.CDN_ORIGIN + "help/";

		public static readonly string WEB_URL_INFO_IOS = URL.CDN_ORIGIN + "info/";

		public static readonly string WEB_URL_INFO_ANDROID = URL.CDN_ORIGIN + "info/index_android.html";

		public static readonly string APP_STORE_URL = "https://itunes.apple.com/jp/app/puzzle-app/idAPP_STORE_ID?l=ja&ls=1&mt=8";

		public static readonly string GOOGLE_PLAY_URL = "https://play.google.com/store/apps/details?id=com.example.puzzleapp";

		public static readonly string ASSET_INFO_URL = URL.CDN_ORIGIN + "assets/assets_info.json";

		/// <summary>
		/// {0, 4} right-aligns the argument in four characters padded with spaces, so 7 becomes "
		/// 7", not "0007".
		/// </summary>
		public static readonly string CHARA_ANIMATION_SWF_URL = URL.CDN_ORIGIN + "assets/swfs/character_animations/uniOsomatsu_{0, 4}.swf";

		/// <summary>
		/// Appends to the full SWF address, so this string holds two {0, 4} placeholders, and a
		/// single string.Format argument fills both.
		/// </summary>
		public static readonly string CHARA_ANIMATION_SWF_BYTES_URL = URL.CHARA_ANIMATION_SWF_URL + "/uniOsomatsu_{0, 4}.swf.bytes";

		public static readonly string CHARA_ANIMATION_SWF_TEX_URL = URL.CHARA_ANIMATION_SWF_URL + "/uniOsomatsu_{0, 4}.swf_Tex0.png";

		public static readonly string SCORE_ATTACK_EVENT_BANNER = URL.CDN_ORIGIN + "event/banner/event_banner_01.png";

		public static readonly string SCORE_ATTACK_EVENT_RULE = URL.CDN_ORIGIN + "event/details/";

		public static readonly string PUZZ_2_TEX_URL = URL.CDN_ORIGIN + "info/dialog/dialog_image.png";
	}
}
