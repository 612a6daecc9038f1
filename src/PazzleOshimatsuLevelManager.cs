using Game.Scripts.Common.Data;

/// <summary>
/// Affection ("level", 0 to 100) rules of the chosen character for the result screen, from the
/// tuning master (open_2 and open_3: the levels at which the second and third skill open, the
/// second being where the character evolves and the third the top level), the affection master
/// (get_love_1 to 3 by difficulty, by the count of plays) and the character level master (the
/// matsu given at each level).
/// </summary>
public class PazzleOshimatsuLevelManager : Singleton<PazzleOshimatsuLevelManager>
{
	/// <summary>Levels at which the first, second and third skill open.</summary>
	public int[] _skillUpLevel;

	public PazzleOshimatsuLevelManager()
	{
		TuningParamData tuning = Singleton<TuningParamRepositories>.Instance.GetTuningParamData();
		_skillUpLevel = new int[] { 0, tuning.open2, tuning.open3 };
	}

	/// <summary>The level at which the skill goes up (and the character evolves).</summary>
	public int GetSkillupLevel()
	{
		return _skillUpLevel[1];
	}

	/// <summary>The top level.</summary>
	public int GetMaxLevel()
	{
		return _skillUpLevel[2];
	}

	/// <summary>
	/// The count this play adds: one for the play and love_rate_get_count for each fever.
	/// </summary>
	public int GetLevelCount(TestGlobalData.GameDifficulty difficulty, int feverCount)
	{
		TuningParamData tuning = Singleton<TuningParamRepositories>.Instance.GetTuningParamData();
		return 1 + tuning.loveRateGetCount * feverCount;
	}

	/// <summary>
	/// The affection this play gives: the affection master's row for the count reached (the row
	/// with the highest count not above it) at the difficulty, times the item bonus.
	/// </summary>
	public int GetLevelDelta(TestGlobalData.GameDifficulty difficulty, int feverCount, int getLevelCount, float itemBonus)
	{
		GetLoveData row = null;
		foreach (GetLoveData data in Singleton<TuningParamRepositories>.Instance.GetLoveData())
		{
			if (data.count <= getLevelCount && (row == null || row.count < data.count))
			{
				row = data;
			}
		}
		if (row == null)
		{
			return 0;
		}
		int love = row.getLove1;
		if (difficulty == TestGlobalData.GameDifficulty.Normal)
		{
			love = row.getLove2;
		}
		else if (difficulty == TestGlobalData.GameDifficulty.Hard)
		{
			love = row.getLove3;
		}
		return (int)(love * itemBonus);
	}

	/// <summary>The matsu given for the levels reached above levelBefore, up to levelAfter.</summary>
	public int GetGiftMatsuCount(int levelBefore, int levelAfter)
	{
		int count = 0;
		foreach (OsomatsuLevelData data in Singleton<LevelRepositories>.Instance.GetOsomatsuLevels())
		{
			if (levelBefore < data.level && data.level <= levelAfter)
			{
				count += data.matsu;
			}
		}
		return count;
	}
}
