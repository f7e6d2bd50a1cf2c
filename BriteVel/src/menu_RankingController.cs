/*
 * Keeps one persistent instance that collects leaderboard entries from dictionaries into a list
 * and holds the local player's own entry; callers read entries back one at a time by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class menu_RankingController : MonoBehaviour
{

	public static menu_RankingController Rankingcontroller { get; private set; }
	public List<RanklistUser> ranklist = new List<RanklistUser>();
	public RanklistUser singleUser = new RanklistUser(string.Empty, 0, 0, 0);
	
	
	void Awake()
	{
		// A later duplicate destroys its own object, so the static reference keeps the first
		// instance.
		if (Rankingcontroller != null && Rankingcontroller != this)
		{
			Destroy(gameObject);
			return;
		}
		
		Rankingcontroller = this;
		
		DontDestroyOnLoad(gameObject);
	}
	
	public void GetGlobalRanks()
    {
    }
	
	void OpenLeaderboards()
	{
	}

	public void SetLocalPlayerRank(int value)
	{
		RanklistUser local = new RanklistUser(all_PlayerController.PlayerController.GetLocalPlayer().GetUsername(), all_PlayerController.PlayerController.GetLocalPlayer().GetUserRank(), all_PlayerController.PlayerController.GetLocalPlayer().GetUserPoints() , value);
		Debug.Log(value);
		singleUser = local;
	}

	public void AddUser(Dictionary<string, object> rankInfo)
	{
		string userName = string.Empty;
		int rank = 0;
		int points = 0;
		
		object temp = null;
		// Missing keys leave the defaults of an empty name and zero; Convert.ToInt32 throws on
		// values it cannot convert.
		if(rankInfo.TryGetValue("username", out temp))
		{
			userName = temp.ToString();
		}

		if(rankInfo.TryGetValue("rank", out temp))
		{
			rank = Convert.ToInt32(temp);
		}

		if(rankInfo.TryGetValue("points", out temp))
		{
			points = Convert.ToInt32(temp);
		}

		ranklist.Add(new RanklistUser(userName, rank, points, 0));
	}

	public RanklistUser GetRankList(int value)
	{
		int count = 0;
		foreach (RanklistUser data in ranklist)
		{
			if(count == value)
			{
				// Returns a new entry whose last field is value + 1, so index 0 becomes position
				// 1.
				return new RanklistUser(data.getUser(), data.getRank(), data.getPoints(), value + 1);
			}

			count += 1;
		}

		// An index out of range, including a negative index or any index on an empty list, yields
		// this entry with points -1.
		return new RanklistUser("a", 1, -1, 0);
	}
	
	public RanklistUser GetUserRank()
	{
		return singleUser;
	}


}
