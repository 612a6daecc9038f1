using System;
using System.Collections.Generic;
using Game.Scripts.Common.Data;

namespace Game.Scripts.Common.Global
{
	/// <summary>
	/// Voice keys per character type and scene. A key names the clip on the voice channel and its file under
	/// "server_assets/4ZuD/{type}/"; all types share one channel, so each key carries its type's name
	/// (e.g. "osomatsu_start_01").
	/// </summary>
	public class VoiceKey
	{
		public static Dictionary<OsomatsuType, string[]> startKeys = _Keys("start", 1);
		public static Dictionary<OsomatsuType, string[]> playGachaKeys = _Keys("gacha", 1);
		public static Dictionary<OsomatsuType, string[]> playPuzzleKeys = _Keys("puzzle", 1);
		// Slots 0, 1 and 2 are the 3, 5 and 7 combo lines, so this table needs three keys.
		public static Dictionary<OsomatsuType, string[]> puzzleComboKeys = _Keys("combo", 3);
		public static Dictionary<OsomatsuType, string[]> puzzleRouletteKeys = _Keys("roulette", 1);
		public static Dictionary<OsomatsuType, string[]> puzzleResultKeys = _Keys("result", 1);
		public static Dictionary<OsomatsuType, string[]> levelupEvolveKeys = _Keys("levelup", 1);
		public static Dictionary<OsomatsuType, string[]> levelupMaxKeys = _Keys("levelmax", 1);
		public static Dictionary<OsomatsuType, string[]> rankupKeys = _Keys("rankup", 1);
		public static Dictionary<OsomatsuType, string[]> selectCharacterKeys = _Keys("select", 1);
		public static Dictionary<OsomatsuType, string[]> loginbonusKeys = _Keys("loginbonus", 1);
		public static Dictionary<OsomatsuType, string[]> leaveKeys = _Keys("leave", 1);

		/// <summary>
		/// "{type}_{name}_01" to "{type}_{name}_{count}" for every type.
		/// </summary>
		static Dictionary<OsomatsuType, string[]> _Keys(string name, int count)
		{
			var keys = new Dictionary<OsomatsuType, string[]>();
			foreach (OsomatsuType type in Enum.GetValues(typeof(OsomatsuType)))
			{
				var list = new string[count];
				for (int i = 0; i < count; i++)
				{
					list[i] = type.ToString().ToLower() + "_" + name + "_" + (i + 1).ToString("00");
				}
				keys.Add(type, list);
			}
			return keys;
		}
	}
}
