/*
 * Holds two ranking lists, one for friends and one for all players, built from JSON arrays and
 * kept by a shared singleton repository. Each Set call discards the old list and parses every
 * array element into a RankingData through its SetData. The Get calls return the live list, and
 * the lookup calls scan it for the first entry whose user id matches. ResetRankingList swaps both
 * lists for empty ones.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using LitJson;

namespace Game.Scripts.Common.Data
{
public class RankingData
{
	public int id;
	public string userId = string.Empty;
	public string nickname = string.Empty;
	public int score;
	public int ranking;
	public int level;
	public int characterId;
	
	public RankingData ()
	{
		
	}
	
	/// <summary>
	/// Numeric values arrive as JSON strings, so each one is parsed with int.Parse. "id" and
	/// "character_id" are optional; when either is absent, its field keeps its previous value,
	/// which is 0 on a new object. The other keys are read unconditionally.
	/// </summary>
	public void SetData(JsonData data)
	{
		if (data.Keys.Contains("id"))
		{
			this.id        = int.Parse((string)data["id"]);
		}
		this.userId    = (string)data["user_id"];
		this.nickname    = (string)data["nickname"];
		this.ranking    = int.Parse((string)data["ranking"]);
		this.score    = int.Parse((string)data["score"]);
		this.level    = int.Parse((string)data["level"]);
		if (data.Keys.Contains("character_id"))
		{
			characterId    = int.Parse((string)data["character_id"]);
		}
	}
}

public class RankingRepositories : Singleton<RankingRepositories>
{		
	private List<RankingData>	rankingListData    = new List<RankingData>();
	private List<RankingData>	rankingAllListData    = new List<RankingData>();
	
	public RankingRepositories()
	{
	}
	
	/// <summary>
	/// Clears the old list and replaces it with a fresh one built in array order. If parsing fails
	/// on one element, the exception leaves the new list holding only the elements before it.
	/// </summary>
	public void SetFriendListData(JsonData data)
	{
		this.rankingListData.Clear();
		this.rankingListData.Capacity    = 0;
		this.rankingListData    = new List<RankingData>();
		
		int length    = data.Count;
		
		for (int i=0; i<length; ++i)
		{		
			RankingData rank    = new RankingData();
			rank.SetData(data[i]);
			
			this.rankingListData.Add(rank);
		}
	}
	
	public List<RankingData> GetFriendListData()
	{
		return rankingListData;
	}
	
	/// <summary>
	/// A linear scan that returns the first entry whose userId equals the argument by string value.
	/// Returns null when nothing matches or the list is empty.
	/// </summary>
	public RankingData GetFriendListDataAt(string userId)
	{
		RankingData _rankData    = null;
		for (int i=0;i < rankingListData.Count; i++)
		{
			if (userId == rankingListData[i].userId)
			{
				_rankData    = rankingListData[i];
				break;
			}
		}
		
		return _rankData;
	}
	
	/// <summary>
	/// Rebuilds the all-players list the same way SetFriendListData rebuilds the friend list; the
	/// two lists are independent of each other.
	/// </summary>
	public void SetAllListData(JsonData data)
	{
		this.rankingAllListData.Clear();
		this.rankingAllListData.Capacity    = 0;
		this.rankingAllListData    = new List<RankingData>();
		
		int length    = data.Count;
		
		for (int i=0; i<length; ++i)
		{		
			RankingData rank    = new RankingData();
			rank.SetData(data[i]);
			
			this.rankingAllListData.Add(rank);
		}
	}
	
	public List<RankingData> GetAllListData()
	{
		return rankingAllListData;
	}
	
	public RankingData GetAllListDataAt(string userId)
	{
		RankingData _rankData    = null;
		for (int i=0;i < rankingAllListData.Count; i++)
		{
			if (userId == rankingAllListData[i].userId)
			{
				_rankData    = rankingAllListData[i];
				break;
			}
		}
		
		return _rankData;
	}
	
	/// <summary>
	/// Assigns new empty lists without clearing the old ones, so a list reference obtained earlier
	/// from a Get call keeps its entries.
	/// </summary>
	public void ResetRankingList()
	{
		rankingListData    = new List<RankingData>();
		rankingAllListData    = new List<RankingData>();
	}
}
}
