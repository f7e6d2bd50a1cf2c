/*
 * Plain data types shared across the game: map locations and their links, news entries, stage
 * hints, ranking entries, stages with a lock or clear status, and event goals with their rewards.
 * Most are marked Serializable, so Unity can store them and show them in the inspector.
 * TezukaEvent can be built from a dictionary of named values, which yields exactly one goal.
 * Further goals are appended through AddGoal, and callers can use GoalAlreadyInList first to skip
 * duplicates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Location{
    public string name;
	public float mapX;
	public float mapY;  
	public int map;  
	public int area;
	public bool isStation;
    /// <summary>
    /// IDs of directly linked locations, kept as strings of integers; getBiggest and getSmallest
    /// parse them, so a non-numeric entry makes int.Parse throw FormatException.
    /// </summary>
    public string[] connected_to;
    public string location_id = "0";
	public bool isDiscovered;
	public bool visitable;
	public int currentStageID;
	
	/// <summary>
	/// Returns the entry with the largest numeric value, e.g. {"12","7","30"} gives "30". An empty
	/// array, or one whose values are all 0 or below, returns "0".
	/// </summary>
	public string getBiggest ()
	{
		string biggest = "0";
		for (int i = 0; i < connected_to.Length; ++i) {
			if (int.Parse(biggest) < int.Parse(connected_to [i])) {
				biggest = connected_to [i];
			} 
		}
		return biggest;
	}
	
	/// <summary>
	/// Same scan for the smallest value, starting from "5000": {"12","7"} gives "7", while an empty
	/// array or all values of 5000 or more return "5000".
	/// </summary>
	public string getSmallest ()
	{
		string smallest = "5000";
		for (int i = 0; i < connected_to.Length; ++i) {
			if (int.Parse(smallest) > int.Parse(connected_to [i])) {
				smallest = connected_to [i];
			} 
		}
		return smallest;
	}

    /// <summary>
    /// Compares exact strings, so "07" does not match "7".
    /// </summary>
    public bool isConnected(string otherLocationID)
    {
        for (int i = 0; i < connected_to.Length; ++i)
        {
            if (otherLocationID == connected_to[i])
            {
                return true;
            }
        }
        return false;
    }
}

[System.Serializable]
public class New
{
    public string id;
    public string title;
    public string body;
    public int unlocked_by;
    public bool unlocked;
    public bool read;
}

public class Hint
{
    public int stageID;
    public string hintText;
    public Hint(int _stageID, string _hintText)
    {
        stageID = _stageID;
        hintText = _hintText;
    }
}
        
public class Ranklist : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}
}

public class RanklistUser{
	
	private string userName = string.Empty;
	private int rank = 999;
	private int points = 0;
	private int position = 0;

	public RanklistUser(string user, int valuerank, int valuepoints, int valueposition)
	{
		userName = user;
		rank = valuerank;
		points = valuepoints;
		position = valueposition;
	}

	public string getUser()
	{
		return userName;
	}

	public int getRank()
	{
		return rank;
	}

	public int getPoints()
	{
		return points;
	}

	public int getPosition()
	{
		return position;
	}
}

//Stage class
[System.Serializable]
public class Stage {
    public int stageID;
    public int status = -1; //-1 = locked, 0 = unlocked, 1 = cleared
    public string stageName;
    public string stageDescription;
    public List<int> ai_ID;
    public List<int> unlockStageID;
    public int before_conv;
    public int after_conv;
    public int other_conv;
    public string location_id;
    public string hint;

    /// <summary>
    /// True for status 0 and 1, so cleared stages also count as unlocked; only -1 is locked.
    /// </summary>
    public bool isUnlocked()
    {
        return status > -1;
    }

    /// <summary>
    /// True only for status 1 or higher.
    /// </summary>
    public bool isCleared()
    {
        return status > 0;
    }
}

[System.Serializable]
public class Goal{
    public int goal;
    public string  present_card_id;
    public int present_coins;
    
    public Goal(int goal, string present_card_id, int present_coins)
    {
        this.goal = goal;
        this.present_card_id = present_card_id;
        this.present_coins = present_coins;
    }
}

public class TezukaEvent{

    public string event_id;
    public string  subject;
    public string message;
    public List<Goal> listOfGoals = new List<Goal>();
    public int top_goal;
    public string card_id;
    public int min_number;
    public int max_number;
    public string end_time;
    public int progress;

    /// <summary>
    /// The goal list passed in is stored by reference in place of the empty default, so later
    /// AddGoal calls also change the caller's list.
    /// </summary>
    public TezukaEvent(string event_id, string subject, string message, int top_goal, string card_id, int min_number, int max_number, List<Goal> listOfGoals, string end_time, int progress){
        this.event_id = event_id;
        this.subject = subject;
        this.message = message;
        this.top_goal = top_goal;
        this.card_id = card_id;
        this.min_number = min_number;
        this.max_number = max_number;
        this.listOfGoals = listOfGoals;
        this.end_time = end_time;
        this.progress = progress;
    }
    
    /// <summary>
    /// Every key is optional: an absent key leaves a string field null or a number at 0, and
    /// progress is never read here, so it starts at 0. For the string fields, a key that is present
    /// with a null value fails on ToString, while Convert.ToInt32 turns null into 0.
    /// </summary>
    public TezukaEvent(Dictionary<string, object> presentInfo)
    {
        object theValue = null;
        if (presentInfo.TryGetValue("event_id", out theValue))
        {
            this.event_id = theValue.ToString();
        }
        if (presentInfo.TryGetValue("subject", out theValue))
        {
            this.subject = theValue.ToString();
        }
        if (presentInfo.TryGetValue("message", out theValue))
        {
            this.message = theValue.ToString();
        }
        if (presentInfo.TryGetValue("top_goal", out theValue))
        {
            this.top_goal = Convert.ToInt32(theValue);
        }
        if (presentInfo.TryGetValue("message", out theValue))
        {
            this.message = theValue.ToString();
        }
        int theGoal = 0;
        if (presentInfo.TryGetValue("goal", out theValue))
        {
            theGoal = Convert.ToInt32(theValue);
        }
        string presentCard = string.Empty;
        if (presentInfo.TryGetValue("present_card_id", out theValue))
        {
            if (theValue != null)
            {
                presentCard = theValue.ToString();
            }
        }
        int presentCoins = 0;
        if (presentInfo.TryGetValue("present_coins", out theValue))
        {
            presentCoins = Convert.ToInt32(theValue);
        }
        // One goal is always added, even when none of its keys are present; in that case it is
        // Goal(0, "", 0).
        Goal newGoal = new Goal(theGoal, presentCard, presentCoins);
        listOfGoals.Add(newGoal);
        if (presentInfo.TryGetValue("end_time", out theValue))
        {
            this.end_time = theValue.ToString();
        }
    }
    //Add a goal to the list that we've fetched
    public void AddGoal(Goal newGoal)
    {
        listOfGoals.Add(newGoal);
    }
    //Check if the goal is already in the list. This should be done before adding, because it would only be expensive to check after adding the same goal twice.
    public bool GoalAlreadyInList(Goal theGoal)
    {
        // Two goals match only when target, card id and coin reward are all equal; an empty list
        // returns false.
        foreach(Goal g in listOfGoals)
        {
            if (g.goal == theGoal.goal && g.present_card_id == theGoal.present_card_id && g.present_coins == theGoal.present_coins)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Progress is not capped at top_goal, and a negative loot value lowers it.
    /// </summary>
    public void AddProgress(int loot)
    {
        this.progress += loot;
    }

    public void SetProgress(int currentProgress)
    {
        this.progress = currentProgress;
    }
}

[System.Serializable]
public class TezukaPresent{

    public int event_id;
    public string  subject;
    public string message;
    public int top_goal;
    public string card_id;
    public int min_number;
    public int max_number;
    public string present_card_id;
    public int present_coins;
    public int goal;
    public string end_time;

    public TezukaPresent( int event_id, string subject, string message, int top_goal, string card_id, int min_number, int max_number, string present_card_id, int present_coins, int goal, string end_time){
        this.event_id = event_id;
        this.subject = subject;
        this.message = message;
        this.top_goal = top_goal;
        this.card_id = card_id;
        this.min_number = min_number;
        this.max_number = max_number;
        this.present_card_id = present_card_id;
        this.present_coins = present_coins;
        this.goal = goal;
        this.end_time = end_time;
    }
}
