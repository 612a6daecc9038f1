/*
 * Loads numeric and symbol sprites for each season/element from Resources once, keeps them in
 * static arrays that every instance shares, and answers lookups by element code and glyph index.
 * Awake keeps the object alive across scene loads and loads the hint prefab if none is assigned.
 * Start fills the arrays only while SpringFonts is still null, so instances created later reuse
 * what the first one loaded. returnsprite and the two icon getters take element codes 0, 1, 2, 4,
 * 8 and 16, while ReturnSpriteName takes codes 1 to 6, the same range nowYurushitoElement returns.
 */
using UnityEngine;

public class FontManager : SingletonMonoBehaviour<FontManager>
{
	/// <summary>
	/// These arrays are static and filled in Start rather than assigned per instance, so every
	/// FontManager reads the same sprites.
	/// </summary>
	[SerializeField]public static Sprite[] SpringFonts;
	[SerializeField]public static Sprite[] SummerFonts;
	[SerializeField]public static Sprite[] AutumnFonts;
	[SerializeField]public static Sprite[] WinterFonts;
	[SerializeField]public static Sprite[] MoonFonts;
	[SerializeField]public static Sprite[] ItemMathFonts;
	[SerializeField]public static Sprite[] ScoreFonts;
	[SerializeField]public static Sprite[] ComboFonts;
	public static Sprite[] AllFonts;
	[SerializeField]public static Sprite[] ItemSprites;
	[SerializeField]public static Sprite[] AttackRateFonts;

	[SerializeField]public static Sprite comboFont;
	[SerializeField]public Sprite questionfont;

	/// <summary>
	/// Each name array lists the Resources path behind the sprite at the same index in the matching
	/// sprite array; some, such as MainFontsName and StageFontsName, have no sprite array and only
	/// store names.
	/// </summary>
	public static string[] SpringFontsName;
	public static string[] SummerFontsName;
	public static string[] AutumnFontsName;
	public static string[] WinterFontsName;
	public static string[] MoonFontsName;
	public static string[] AllFontsName;
	public static string[] ItemMathFontsName;

	public static string[] ScoreFontsName;
	public static string[] ComboFontsName;
	public static string[] AttackRateFontsName;
	public static string[] MainFontsName;
	public static string[] TurnFontsName;

	public static string[] StageFontsName;

	public static string comboFontName;
	public static string questionFontName;
	[SerializeField]public GameObject debugfont;

	private int Spring = 23;
	private int Summer = 47;
	private int Autumn = 11;
	private int Winter = 35;
	private int Moon = 102;
	private int Combo = 123;
	private int Score = 81;
	private int AttackRate = 59;

	[SerializeField]public GameObject hintVector;
	[SerializeField]public GameObject numberBase;
	[SerializeField]public GameObject hintsprite;

	[SerializeField]public GameObject Itemvector;
	[SerializeField]public GameObject PostItemGrid;

	/// <summary>
	/// base.Awake runs the singleton setup before the object is kept across scene loads.
	/// </summary>
	void Awake(){
		base.Awake();
		DontDestroyOnLoad (gameObject);
		// Only a missing inspector reference triggers the load, so an assigned prefab is kept.
		if(hintsprite == null){
			hintsprite =  Resources.Load("Common/hintsprite") as GameObject;
		}
	}

	void Start()
	{
		// SpringFonts serves as the flag that every array below was already built, so the loading
		// runs at most once per process.
		if(SpringFonts == null){
			SpringFonts = new Sprite[12];
			SummerFonts = new Sprite[12];
			AutumnFonts = new Sprite[12];
			WinterFonts = new Sprite[12];
			MoonFonts = new Sprite[12];
			AllFonts = new Sprite[12];
			ItemMathFonts = new Sprite[11];
			ScoreFonts = new Sprite[10];
			ComboFonts = new Sprite[10];
			AttackRateFonts = new Sprite[12];
			SpringFontsName = new string[12];
			SummerFontsName = new string[12];
			AutumnFontsName = new string[12];
			WinterFontsName = new string[12];
			MoonFontsName = new string[12];
			AllFontsName = new string[12];
			ItemMathFontsName = new string[11];
			ScoreFontsName = new string[10];
			ComboFontsName = new string[10];
			AttackRateFontsName = new string[12];
			MainFontsName = new string[12];
			TurnFontsName = new string[10];
			StageFontsName = new string[11];

			// Glyph indices follow one layout: 0 to 9 are digits, 10 is the comma and 11 is the x
			// sign; for example index 7 in the summer set loads "00_no_summer_7".
			for (int i = 0; i < 12; i++){
				if(i<10){
					SpringFonts[i] = Resources.Load("00_no_spring_"+i, typeof(Sprite)) as Sprite;
					SummerFonts[i] = Resources.Load("00_no_summer_"+i, typeof(Sprite)) as Sprite;
					AutumnFonts[i] = Resources.Load("00_no_autumn_"+i, typeof(Sprite)) as Sprite;
					WinterFonts[i] = Resources.Load("00_no_winter_"+i, typeof(Sprite)) as Sprite;
					MoonFonts[i] = Resources.Load("00_no_moon_"+i, typeof(Sprite)) as Sprite;
					AllFonts[i] = Resources.Load("00_no_all_"+i, typeof(Sprite)) as Sprite;
					
					AttackRateFonts[i] = Resources.Load("00_no_charge_"+i, typeof(Sprite)) as Sprite;

					SpringFontsName[i] = "00_no_spring_"+i;
					SummerFontsName[i] = "00_no_summer_"+i;
					AutumnFontsName[i] = "00_no_autumn_"+i;
					WinterFontsName[i] = "00_no_winter_"+i;
					MoonFontsName[i] = "00_no_moon_"+i;
					AllFontsName[i] = "00_no_all_"+i;
					MainFontsName[i] = "00_no_main_"+i;
					AttackRateFontsName[i] = "00_no_charge_"+i;
					StageFontsName[i] = "00_no_stage_"+i;
				}else if(i == 10){
					SpringFonts[i] = Resources.Load("00_no_spring_comma", typeof(Sprite)) as Sprite;
					SummerFonts[i] = Resources.Load("00_no_summer_comma", typeof(Sprite)) as Sprite;
					AutumnFonts[i] = Resources.Load("00_no_autumn_comma", typeof(Sprite)) as Sprite;
					WinterFonts[i] = Resources.Load("00_no_winter_comma", typeof(Sprite)) as Sprite;
					MoonFonts[i] = Resources.Load("00_no_moon_comma", typeof(Sprite)) as Sprite;
					AllFonts[i] = Resources.Load("00_no_all_comma", typeof(Sprite)) as Sprite;
					
					AttackRateFonts[i] = Resources.Load("00_no_charge_comma", typeof(Sprite)) as Sprite;
					SpringFontsName[i] = "00_no_spring_comma";
					SummerFontsName[i] = "00_no_summer_comma";
					AutumnFontsName[i] = "00_no_autumn_comma";
					WinterFontsName[i] = "00_no_winter_comma";
					MoonFontsName[i] = "00_no_moon_comma";
					AllFontsName[i] = "00_no_all_comma";
					MainFontsName[i] = "00_no_main_comma";
					AttackRateFontsName[i] = "00_no_charge_comma";
					StageFontsName[i] = "00_no_stage_colon";
				}else{
					SpringFonts[i] = Resources.Load("00_no_spring_x", typeof(Sprite)) as Sprite;
					SummerFonts[i] = Resources.Load("00_no_summer_x", typeof(Sprite)) as Sprite;
					AutumnFonts[i] = Resources.Load("00_no_autumn_x", typeof(Sprite)) as Sprite;
					WinterFonts[i] = Resources.Load("00_no_winter_x", typeof(Sprite)) as Sprite;
					MoonFonts[i] = Resources.Load("00_no_moon_x", typeof(Sprite)) as Sprite;
					AllFonts[i] = Resources.Load("00_no_all_x", typeof(Sprite)) as Sprite;
					AttackRateFonts[i] = Resources.Load("00_no_charge_x", typeof(Sprite)) as Sprite;
					SpringFontsName[i] = "00_no_spring_x";
					SummerFontsName[i] = "00_no_summer_x";
					AutumnFontsName[i] = "00_no_autumn_x";
					WinterFontsName[i] = "00_no_winter_x";
					MoonFontsName[i] = "00_no_moon_x";
					AllFontsName[i] = "00_no_all_x";
					MainFontsName[i] = "00_no_main_time_bar";
					AttackRateFontsName[i] = "00_no_charge_x";
				}
			}

			// The item set has 11 entries, with the x sign at 10 instead of a comma; this loop
			// writes MainFontsName 0 to 10 again with the same values, leaving index 11 as the
			// time bar.
			for (int i = 0; i < 11; i++){
				if(i<10){
					ItemMathFonts[i] = Resources.Load("00_no_item_"+i, typeof(Sprite)) as Sprite;
					MainFontsName[i] = "00_no_main_"+i;
					ItemMathFontsName[i] = "00_no_item_"+i;
				}else{
					ItemMathFonts[i] = Resources.Load("00_no_item_x", typeof(Sprite)) as Sprite;
					MainFontsName[i] = "00_no_main_comma";
					ItemMathFontsName[i] = "00_no_item_x";

				}
			}

			// Score, combo and turn sets hold only the ten digits, so no symbol index exists for
			// them.
			for (int i = 0; i < 10; i++){
				ScoreFonts[i] = Resources.Load("00_no_score_"+i, typeof(Sprite)) as Sprite;
				ComboFonts[i] = Resources.Load("00_no_combo_"+i, typeof(Sprite)) as Sprite;
				ScoreFontsName[i] = "00_no_score_"+i;
				ComboFontsName[i] = "00_no_combo_"+i;
				TurnFontsName[i] = "00_no_turn_"+i;
			}
			
			for (int i = 0; i < 10; i++){
				ScoreFonts[i] = Resources.Load("00_no_score_"+i, typeof(Sprite)) as Sprite;
				ComboFonts[i] = Resources.Load("00_no_combo_"+i, typeof(Sprite)) as Sprite;
				ScoreFontsName[i] = "00_no_score_"+i;
				ComboFontsName[i] = "00_no_combo_"+i;
				TurnFontsName[i] = "00_no_turn_"+i;
			}

			// The single combo sprite and the question name are separate from the digit sets.
			comboFont = Resources.Load("00_no_combo", typeof(Sprite)) as Sprite;
			comboFontName = "00_no_combo";
			questionFontName = "00_no_question";
		}
	}

	void Update(){
	}

	/// <summary>
	/// Element codes 0, 1, 2, 4, 8 and 16 pick the moon, spring, summer, autumn, winter and all
	/// sets; any other code falls back to spring. For example returnsprite(4, 3) returns the sprite
	/// loaded from "00_no_autumn_3". An index outside the array throws IndexOutOfRangeException.
	/// </summary>
	public Sprite returnsprite(int playerelement,int FontMath){
		switch(playerelement){
			case 0:return MoonFonts[FontMath];
			case 1:return SpringFonts[FontMath];
			case 2:return SummerFonts[FontMath];
			case 4:return AutumnFonts[FontMath];
			case 8:return WinterFonts[FontMath];
			case 16:return AllFonts[FontMath];
			default:return SpringFonts[FontMath];
		}
	}

	/// <summary>
	/// Turns the current player's type into a code from 1 to 6. Moon is tested first, so a type
	/// passing several checks yields 6, and a type passing none yields 5.
	/// </summary>
	public int nowYurushitoElement(){
		var presentPlayer = Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData ();
		if (presentPlayer.isMoon(presentPlayer.YurushitoType)) {
			return 6;
		} else if (presentPlayer.isSpring(presentPlayer.YurushitoType)) {
			return 1;
		} else if (presentPlayer.isSummer(presentPlayer.YurushitoType)) {
			return 2;
		} else if (presentPlayer.isAutumn(presentPlayer.YurushitoType)) {
			return 3;
		} else if (presentPlayer.isWinter(presentPlayer.YurushitoType)) {
			return 4;
		}
		return 5;
	}

	/// <summary>
	/// Uses the sequential codes 1 to 6 instead of the bit-like codes: 1 to 4 are the seasons, 5
	/// gives the moon names and 6 gives the all names, with spring for anything else. For example
	/// ReturnSpriteName(2, 10) returns "00_no_summer_comma".
	/// </summary>
	public string ReturnSpriteName(int playerelement,int FontMath){
		switch(playerelement){
		case 1:return SpringFontsName[FontMath];
		case 2:return SummerFontsName[FontMath];
		case 3:return AutumnFontsName[FontMath];
		case 4:return WinterFontsName[FontMath];
		case 5:return MoonFontsName[FontMath];
		case 6:return AllFontsName[FontMath];
		default:return SpringFontsName[FontMath];
		}
	}

	/// <summary>
	/// Maps the same element codes as returnsprite to a rarity icon name; any other code returns an
	/// empty string instead of a fallback.
	/// </summary>
	public string GetYurushitoRareIcon(int element){
		if(element == 0){
			return "00_rare_nomal02";
		}else if(element == 1){
			return "00_rare_spring_02";
		}else if(element == 2){
			return "00_rare_summer_02";
		}else if(element == 4){
			return "00_rare_autumn_02";
		}else if(element == 8){
			return "00_rare_winter_02";
		}else if(element == 16){
			return "00_rare_all_02";
		}
		return string.Empty;
	}

	/// <summary>
	/// Uses the same code-to-element mapping as the rarity icon lookup, returning a type icon name,
	/// or an empty string for an unknown code.
	/// </summary>
	public string GetYurushitoElementIcon(int element){
		if(element == 0){
			return "00_typeicon_nomal";
		}else if(element == 1){
			return "00_typeicon_spring";
		}else if(element == 2){
			return "00_typeicon_summer";
		}else if(element == 4){
			return "00_typeicon_autumn";
		}else if(element == 8){
			return "00_typeicon_winter";
		}else if(element == 16){
			return "00_typeicon_all";
		}
		return string.Empty;
	}
}
