using System.Collections.Generic;
using Game.Scripts.Common.Data;

/// <summary>
/// Player rank rules of the result screen, from the rank master (LevelRepositories.GetPlayerLevels:
/// the total experience, matsu gift and score bonus of each rank) and the tuning master.
/// </summary>
public class PazzleRankManager : Singleton<PazzleRankManager>
{
	/// <summary>
	/// Experience of this play: the tuning's experience for one game at the difficulty's rate
	/// (exp_rate_1 to 3, in percent), plus exp_rate_get_count for each fever, times the item bonus.
	/// </summary>
	public int GetExperienceForThisPlay(TestGlobalData.GameDifficulty difficulty, int feverCount, float itemBonus)
	{
		TuningParamData tuning = Singleton<TuningParamRepositories>.Instance.GetTuningParamData();
		int rate = tuning.expRate1;
		if (difficulty == TestGlobalData.GameDifficulty.Normal)
		{
			rate = tuning.expRate2;
		}
		else if (difficulty == TestGlobalData.GameDifficulty.Hard)
		{
			rate = tuning.expRate3;
		}
		float experience = tuning.expOneGame * rate / 100f + tuning.expRateGetCount * feverCount;
		return (int)(experience * itemBonus);
	}

	/// <summary>
	/// The rank reached with the total experience (the highest rank whose experience it has), and
	/// in experienceForDisp the experience gained within that rank.
	/// </summary>
	public int GetRankAndExperienceForDisp(int experienceTotal, out int experienceForDisp)
	{
		PlayerLevelData reached = null;
		foreach (PlayerLevelData data in Singleton<LevelRepositories>.Instance.GetPlayerLevels())
		{
			if (data.exp <= experienceTotal && (reached == null || reached.level < data.level))
			{
				reached = data;
			}
		}
		if (reached == null)
		{
			experienceForDisp = experienceTotal;
			return 0;
		}
		experienceForDisp = experienceTotal - reached.exp;
		return reached.level;
	}

	/// <summary>The score bonus of the rank in percent; 0 for a rank the master does not hold.</summary>
	public int GetRankBonusByPercent(int rank)
	{
		foreach (PlayerLevelData data in Singleton<LevelRepositories>.Instance.GetPlayerLevels())
		{
			if (data.level == rank)
			{
				return data.rankBonus;
			}
		}
		return 0;
	}

	/// <summary>The score bonus of the rank as a factor: 5 percent gives 1.05.</summary>
	public float GetRankBonus(int rank)
	{
		return 1f + GetRankBonusByPercent(rank) / 100f;
	}

	/// <summary>The matsu given for the ranks reached above rankBefore, up to rankAfter.</summary>
	public int GetGiftMatsuCount(int rankBefore, int rankAfter)
	{
		int count = 0;
		foreach (PlayerLevelData data in Singleton<LevelRepositories>.Instance.GetPlayerLevels())
		{
			if (rankBefore < data.level && data.level <= rankAfter)
			{
				count += data.matsu;
			}
		}
		return count;
	}
}
