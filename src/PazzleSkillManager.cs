/*
 * Turns the equipped character's skill data into the numbers the puzzle uses: timer extension,
 * score-up duration, hint-time offset, hammer count, two-colour block count, last-bonus count and
 * score multipliers. Each *BySpecialSkill getter checks the type of the record returned by
 * GetMyOshimatsu, but reads the effect from the record found through the player's characterId, so
 * both lookups are expected to name the same character. The level-based getters instead take an
 * OsomatsuData and a level, pick skillData1, 2 or 3 through OsomatsuLevelToSkillDegree, and scale
 * the value the same way. GetOshimatsuSkillValue routes a type number from 1 to 6 to the matching
 * getter.
 */
using UnityEngine;

public class PazzleSkillManager : Singleton<PazzleSkillManager>
{
	/// <summary>
	/// Type numbers 1 to 6, the same values that each *BySpecialSkill getter compares against
	/// masterData.type.
	/// </summary>
	public static int ExtendTime = 1;
	public static int DoubleScore = 2;
	public static int HintDuration = 3;
	public static int AllClearBomb = 4;
	public static int TwoColorBlock = 5;
	public static int LastBonus = 6;

	/// <summary>
	/// Laid out as six blocks of twelve rows of three values, and all six blocks are identical.
	/// </summary>
	public int[,,] _scoreUpValues = new int[,,]{
		{
			{1,2,3},
			{1,2,3},
			{2,4,6},
			{2,4,6},
			{2,4,6},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{10,15,20},
			{10,15,20},
			{10,15,20},
		},
		{
			{1,2,3},
			{1,2,3},
			{2,4,6},
			{2,4,6},
			{2,4,6},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{10,15,20},
			{10,15,20},
			{10,15,20},
		},
		{
			{1,2,3},
			{1,2,3},
			{2,4,6},
			{2,4,6},
			{2,4,6},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{10,15,20},
			{10,15,20},
			{10,15,20},
		},
		{
			{1,2,3},
			{1,2,3},
			{2,4,6},
			{2,4,6},
			{2,4,6},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{10,15,20},
			{10,15,20},
			{10,15,20},
		},
		{
			{1,2,3},
			{1,2,3},
			{2,4,6},
			{2,4,6},
			{2,4,6},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{10,15,20},
			{10,15,20},
			{10,15,20},
		},
		{
			{1,2,3},
			{1,2,3},
			{2,4,6},
			{2,4,6},
			{2,4,6},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{5,7,10},
			{10,15,20},
			{10,15,20},
			{10,15,20},
		},
	};
	/// <summary>
	/// Same six-by-twelve-by-three shape and the same values as _scoreUpValues, stored as floats.
	/// </summary>
	public float[,,] _skillValues = new float[,,]{
		{
			{1f,2f,3f},
			{1f,2f,3f},
			{2f,4f,6f},
			{2f,4f,6f},
			{2f,4f,6f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{10f,15f,20f},
			{10f,15f,20f},
			{10f,15f,20f},
		},
		{
			{1f,2f,3f},
			{1f,2f,3f},
			{2f,4f,6f},
			{2f,4f,6f},
			{2f,4f,6f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{10f,15f,20f},
			{10f,15f,20f},
			{10f,15f,20f},
		},
		{
			{1f,2f,3f},
			{1f,2f,3f},
			{2f,4f,6f},
			{2f,4f,6f},
			{2f,4f,6f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{10f,15f,20f},
			{10f,15f,20f},
			{10f,15f,20f},
		},
		{
			{1f,2f,3f},
			{1f,2f,3f},
			{2f,4f,6f},
			{2f,4f,6f},
			{2f,4f,6f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{10f,15f,20f},
			{10f,15f,20f},
			{10f,15f,20f},
		},
		{
			{1f,2f,3f},
			{1f,2f,3f},
			{2f,4f,6f},
			{2f,4f,6f},
			{2f,4f,6f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{10f,15f,20f},
			{10f,15f,20f},
			{10f,15f,20f},
		},
		{
			{1f,2f,3f},
			{1f,2f,3f},
			{2f,4f,6f},
			{2f,4f,6f},
			{2f,4f,6f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{5f,7f,10f},
			{10f,15f,20f},
			{10f,15f,20f},
			{10f,15f,20f},
		},
	};

	/// <summary>
	/// Six blocks of four rows of three values. Blocks 0, 1 and 4 run from 1-2-3 up to 10-15-20,
	/// while blocks 2, 3 and 5 grow faster from the second row on.
	/// </summary>
	public int[,,] _scoreUpValues_local = new int[,,]{
		{
			{1,2,3},
			{2,4,6},
			{5,7,10},
			{10,15,20},
		},
		{
			{1,2,3},
			{2,4,6},
			{5,7,10},
			{10,15,20},
		},
		{
			{1,2,3},
			{4,6,8},
			{9,11,14},
			{17,22,27},
		},
		{
			{1,2,3},
			{3,5,7},
			{7,9,12},
			{14,19,24},
		},
		{
			{1,2,3},
			{2,4,6},
			{5,7,10},
			{10,15,20},
		},
		{
			{1,2,3},
			{3,5,7},
			{7,9,12},
			{14,19,24},
		},
	};
	/// <summary>
	/// Six blocks of four rows of three values. The first row of every block is all zero, and only
	/// block 2 holds negative values.
	/// </summary>
	public float[,,] _skillValues_local = new float[,,]{
		{
			{0f,0f,0f},
			{3f,5f,7f},
			{6f,8f,10f},
			{10f,12f,15f},
		},
		{
			{0f,0f,0f},
			{5f,7f,10f},
			{7f,10f,15f},
			{10f,15f,20f},
		},
		{
			{0f,0f,0f},
			{-0.5f,-0.5f,-1f},
			{-1.5f,-1.5f,-2f},
			{-2f,-2f,-2.5f},
		},
		{
			{0f,0f,0f},
			{1f,1f,2f},
			{2f,2f,3f},
			{3f,4f,5f},
		},
		{
			{0f,0f,0f},
			{2f,2f,3f},
			{3f,3f,4f},
			{4f,5f,6f},
		},
		{
			{0f,0f,0f},
			{1f,1f,2f},
			{2f,2f,3f},
			{3f,4f,5f},
		},
	};

	//　特殊スキル
	private float GetSkillValueFromMaster(Game.Scripts.Common.Data.OsomatsuInfo oshimatsuInfo)
	{
		// Returns the effect field of skillMaster unscaled; callers apply any division by 10.
		return oshimatsuInfo.skillMaster.effect;
	}

	//　特殊スキル
	private float GetSkillValueFromMaster()
	{
		// The character record is found by the player's characterId, so the result follows
		// whichever character the player info currently names.
		Game.Scripts.Common.Data.PlayerInfo playerInfo = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.GetMyPlayerInfo(false);
		Game.Scripts.Common.Data.OsomatsuInfo oshimatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId(playerInfo.characterId);

		float skillValue = GetSkillValueFromMaster(oshimatsuInfo);

		return skillValue;
	}

	//　スコアアップ
	private float GetScoreUpValueFromMaster(Game.Scripts.Common.Data.OsomatsuInfo oshimatsuInfo)
	{
		// Returns the score field of skillMaster, a percent that GetScoreUpValue turns into a
		// multiplier.
		return oshimatsuInfo.skillMaster.score;
	}

	//　スコアアップ
	private float GetScoreUpValueFromMaster()
	{
		Game.Scripts.Common.Data.PlayerInfo playerInfo = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.GetMyPlayerInfo(false);
		Game.Scripts.Common.Data.OsomatsuInfo oshimatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId(playerInfo.characterId);

		float returnValue = GetScoreUpValueFromMaster(oshimatsuInfo);

		return returnValue;
	}

	/// <summary>
	/// Returns 0 unless the equipped type is 1. Otherwise the master effect is divided by 10 and
	/// truncated toward zero, so an effect of 25 gives 2 and an effect of 9 gives 0.
	/// </summary>
	public int GetExtendTimeBySpecialSkill()
	{
		Game.Scripts.Common.Data.OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetMyOshimatsu();
		Game.Scripts.Common.Data.OsomatsuData oshimatsu = osomatsuInfo.masterData;
		if (oshimatsu.type != 1)    //1:increaseTime
		{
			return 0;
		}

		// The effect comes from the record looked up by characterId, not from osomatsuInfo above.
		float returnValue = GetSkillValueFromMaster();
		returnValue /= 10f;

		return (int)returnValue;
	}

	/// <summary>
	/// Follows the same path as GetExtendTimeBySpecialSkill, but for type 2. An effect of 30 yields
	/// 3, and any other type yields 0.
	/// </summary>
	public int GetScoreUpTimeBySpecialSkill()
	{
		Game.Scripts.Common.Data.OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetMyOshimatsu();
		Game.Scripts.Common.Data.OsomatsuData oshimatsu = osomatsuInfo.masterData;
		if (oshimatsu.type != 2)    //2:duplicateScore
		{
			return 0;
		}

		float returnValue = GetSkillValueFromMaster();
		returnValue /= 10f;

		return (int)returnValue;
	}

	/// <summary>
	/// For type 3 the result is effect/10 minus PazzleItemManager._orgHintTime. For example, effect
	/// 20 and _orgHintTime 5 give 2, then 5 - 2 = 3, negated to -3. The value is not truncated, so
	/// fractions survive.
	/// </summary>
	public float GetHintTimeBySpecialSkill()
	{
		Game.Scripts.Common.Data.OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetMyOshimatsu();
		Game.Scripts.Common.Data.OsomatsuData oshimatsu = osomatsuInfo.masterData;
		if (oshimatsu.type != 3)    //3:decreaseRilef
		{
			return 0;
		}

		float returnValue = GetSkillValueFromMaster();
		returnValue /= 10f;
		returnValue = Singleton<PazzleItemManager>.Instance._orgHintTime - returnValue;
		returnValue = -returnValue; //このパラメータは-にしてないと意味が変わってしまう 元のルーレットはプラスだがマイナスも使われている

		return returnValue;
	}

	/// <summary>
	/// For type 4 the effect is used without the division by 10 and is then truncated, so an effect
	/// of 3 returns 3.
	/// </summary>
	public int GetImpactCountBySpecialSkill()
	{
		Game.Scripts.Common.Data.OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetMyOshimatsu();
		Game.Scripts.Common.Data.OsomatsuData oshimatsu = osomatsuInfo.masterData;
		if (oshimatsu.type != 4)    //4:increaseHammer
		{
			return 0;
		}

		float returnValue = GetSkillValueFromMaster();

		return (int)returnValue;
	}

	/// <summary>
	/// Type 5 path: the effect is unscaled and truncated, as in GetImpactCountBySpecialSkill.
	/// </summary>
	public int GetBiColorBlockBySpecialSkill()
	{
		Game.Scripts.Common.Data.OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetMyOshimatsu();
		Game.Scripts.Common.Data.OsomatsuData oshimatsu = osomatsuInfo.masterData;
		if (oshimatsu.type != 5)    //5:twoColorBlock
		{
			return 0;
		}

		float returnValue = GetSkillValueFromMaster();
		return (int)returnValue;
	}

	/// <summary>
	/// Type 6 path: the effect is unscaled and truncated in the same way.
	/// </summary>
	public int GetLastBonusBlockBySpecialSkill()
	{
		Game.Scripts.Common.Data.OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetMyOshimatsu();
		Game.Scripts.Common.Data.OsomatsuData oshimatsu = osomatsuInfo.masterData;
		if (oshimatsu.type != 6)    //6:lastBonus
		{
			return 0;
		}

		float returnValue = GetSkillValueFromMaster();
		return (int)returnValue;
	}


	/// <summary>
	/// Picks skillData1, 2 or 3 by degree and turns its percent score into a multiplier. A score of
	/// 15 gives 1 + 15/100 = 1.15, and a score of 0 gives 1.
	/// </summary>
	public float GetScoreUpValue(Game.Scripts.Common.Data.OsomatsuData osomatsuData, int level)
	{
		int degree = OsomatsuLevelToSkillDegree(level);

		float returnValue;
		if (degree == 0)
		{
			returnValue = osomatsuData.skillData1.score;
		}
		else if (degree == 1)
		{
			returnValue = osomatsuData.skillData2.score;
		}
		else
		{
			returnValue = osomatsuData.skillData3.score;
		}

		return 1f + (returnValue / 100f);
	}

	/// <summary>
	/// Builds the same multiplier for the player's current character, from skillMaster instead of a
	/// level-chosen skillData.
	/// </summary>
	public float GetScoreUpValue()
	{
		float scoreUpValue = GetScoreUpValueFromMaster();

		return 1f + (scoreUpValue / 100f);
	}

	/// <summary>
	/// Uses the same degree selection as GetScoreUpValue but returns the raw percent, truncated to
	/// an int.
	/// </summary>
	public int GetScoreUpValueByPercent(Game.Scripts.Common.Data.OsomatsuData osomatsuData, int level)
	{
		int degree = OsomatsuLevelToSkillDegree(level);

		float returnValue;
		if (degree == 0)
		{
			returnValue = osomatsuData.skillData1.score;
		}
		else if (degree == 1)
		{
			returnValue = osomatsuData.skillData2.score;
		}
		else
		{
			returnValue = osomatsuData.skillData3.score;
		}

		return (int)returnValue;    //0~100(%)
	}

	/// <summary>
	/// Unlike the *BySpecialSkill getters, this returns an untruncated float, and only types 1 to 3
	/// are divided by 10; types 4 to 6 return the effect unchanged.
	/// </summary>
	public float GetSkillValue(Game.Scripts.Common.Data.OsomatsuData osomatsuData, int level)
	{
		int degree = OsomatsuLevelToSkillDegree(level);

		float returnValue;
		if (degree == 0)
		{
			returnValue = osomatsuData.skillData1.effect;
		}
		else if (degree == 1)
		{
			returnValue = osomatsuData.skillData2.effect;
		}
		else
		{
			returnValue = osomatsuData.skillData3.effect;
		}


		//skillType
		int skillType = osomatsuData.type;
		if (skillType == 1 || skillType == 2 || skillType == 3)    //1:increaseTime 2:duplicateScore 3:decreaseRilef
		{
			//[skillがこれまでよりも10倍になっていた対策バック]秒単位で処理しているのに、　hogepaticleかｈタイマー的なものは0.1秒単位で動かしているSo
			returnValue /= 10f;

			// Type 3 becomes effect/10 - _orgHintTime, the same result GetHintTimeBySpecialSkill
			// produces.
			if (skillType == 3)
			{
				returnValue = Singleton<PazzleItemManager>.Instance._orgHintTime - returnValue;
				returnValue = -returnValue; //このパラメータは-にしてないと意味が変わってしまう 元のルーレットはプラスだがマイナスも使われている
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Maps a level to 0, 1 or 2 using the thresholds _skillUpLevel[2] and _skillUpLevel[1]; index
	/// 0 is never read. The higher threshold is tested first so that a level past both yields 2.
	/// With thresholds 10 and 20, level 25 gives 2, level 15 gives 1 and level 5 gives 0.
	/// </summary>
	public int OsomatsuLevelToSkillDegree(int level)
	{
		if (level >= Singleton<PazzleOshimatsuLevelManager>.Instance._skillUpLevel[2])
		{
			return 2;
		}
		else if (level >= Singleton<PazzleOshimatsuLevelManager>.Instance._skillUpLevel[1])
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	//特殊スキル
	public float GetOshimatsuSkillValue(int OshimatsuNum)
	{
		// 1.1秒延長
		// 2.２倍スコア
		// 3.ヒント時間延長
		// 4.ハンマー数　増加
		// 5.2色ブロック
		// 6.ラストボーナス

		if (OshimatsuNum == 1)
			return GetExtendTimeBySpecialSkill();
		else if (OshimatsuNum == 2)
			return GetScoreUpTimeBySpecialSkill();
		else if (OshimatsuNum == 3)
			return GetHintTimeBySpecialSkill();
		else if (OshimatsuNum == 4)
			return GetImpactCountBySpecialSkill();
		else if (OshimatsuNum == 5)
			return GetBiColorBlockBySpecialSkill();
		else if (OshimatsuNum == 6)
			return GetLastBonusBlockBySpecialSkill();

		// Reached for any number outside 1 to 6. Even a number in range gets 0 from its getter
		// when the equipped character's type differs, and int results are widened to float.
		return 0;
	}
}
