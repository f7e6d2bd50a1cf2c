/*
 * Wraps a shared Player record for one match participant and keeps local copies of rank, points,
 * game counts, avatar and color beside it. SetupPlayer fills both from a server dictionary.
 * Setters mostly write through to Player as well as to the local field. Several getters (ID,
 * username, avatar ID, global rank, currency, last stage) read only from Player. CreateSession
 * attaches a session component once, SessionDone passes the end of the match on to it, and avatar
 * sprites are loaded from Resources by folder name and emotion.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NorriFen;

public class all_Player : MonoBehaviour {

    private int userRank = 0;
    private int userPoints = 0;
    private int totalGames = 0;
    private int totalWins = 0;
    private int totalDisconnections = 0;
    private int lastStageID = 0;

    //DATABASE //server
    public Player player = new Player();

    //STRING VARIABLES
    private string userID = "0";
    private string public_id = "0";
    private string username = string.Empty;
    private string avatarID = string.Empty;

    //COLOR VARIABLES
    private Color userColor = new Color();

    //OTHER
    public Faction currentFaction = Faction.Invalid;

    match_Session sessionInfo;

    public void SetupPlayer(Dictionary<string, object> playerInfo)
    {
        // Player parses the same dictionary first; the lookups below then refresh the local
        // copies, and any key missing from the dictionary leaves its field unchanged.
        player.SetupPlayer(playerInfo, -1);

        object value;
        if (playerInfo.TryGetValue("user_id", out value))
            userID = value.ToString();
        if (playerInfo.TryGetValue("username", out value))
            username = value.ToString();
        if (playerInfo.TryGetValue("public_id", out value))
            public_id = value.ToString();
        if (playerInfo.TryGetValue("rank", out value))
            userRank = Convert.ToInt32(value);
        if (playerInfo.TryGetValue("points", out value))
            userPoints = Convert.ToInt32(value);
        if (playerInfo.TryGetValue("total_games", out value))
            totalGames = Convert.ToInt32(value);
        if (playerInfo.TryGetValue("total_wins", out value))
            totalWins = Convert.ToInt32(value);
        if (playerInfo.TryGetValue("disconnections", out value))
            totalDisconnections = Convert.ToInt32(value);
        if (playerInfo.TryGetValue("avatar_id", out value))
        {
            if(value != null)
               avatarID = value.ToString();
        }
        if (playerInfo.TryGetValue("last_stage_id", out value))
            lastStageID = Convert.ToInt32(value);

        // The value read from "rank" is replaced here by a rank derived from the points, and
        // SetUserRank writes that rank to Player as well.
        SetUserRank(all_GameConstants.GameConstants.GetRankFromPoints(userPoints));
    }

    /// <summary>
    /// Each call counts exactly one game; won and disconnected are counted independently, so one
    /// call can add to both, and a negative score ends up as 0 through SetUserPoints.
    /// </summary>
    public void UpdatePlayerStats(int newRank, int newScore, bool won, bool disconnected = false)
    {
        player.SetUserRank(newRank);
        player.SetUserPoints(newScore);

        SetUserRank(newRank);
        SetUserPoints(newScore);
        totalGames++;
        if (disconnected)
            totalDisconnections++;
        if(won)
            totalWins++;
    }

    public void SetPlayerColor(Color newColor)
    {
        userColor = newColor;
    }

    public void SetAvatarID(string value)
    {
        avatarID = value;
        player.SetAvatarID(value);
    }


    //USER ID
    public string GetUserID()
    {
        return player.GetUserID();
    }

    public string GetUserPublicID()
    {
        return player.GetUserPublicID();
    }

    //USERNAME
    public string GetUsername()
    {
        return player.GetUsername();
    }

    //RANK
    public int GetUserRank()
    {
        return userRank;
    }

    public int GetUserGlobalRank()
    {
        return player.GetGlobalRank();
    }

    public void SetUserRank(int nRank)
    {
        player.SetUserRank(nRank);
        userRank = nRank;
    }

    //POINTS
    public int GetUserPoints()
    {
        return userPoints;
    }

    public void SetUserPoints(int points)
    {
        // Negative points are clamped, so -15 is stored as 0 both here and in Player.
        if(points < 0)
        {
            player.SetUserPoints(0);
            userPoints = 0;
        }
        else
        {
            player.SetUserPoints(points);
            userPoints = points;
        }
    }

    //STATS
    public int GetUserTotalGames()
    {
        return totalGames;
    }

    public int GetUserTotalWins()
    {
        return totalWins;
    }

    /// <summary>
    /// Returns the win percentage rounded to two places: 1 win in 3 games gives 33.333, which
    /// rounds to 33.33; with no wins it returns 0 without dividing.
    /// </summary>
    public double GetWinLoseRatio()
    {
        float result = 0;

        if (totalWins > 0)
        {
            result = (float)totalWins / (float)totalGames * 100;
        }

        return Math.Round(result, 2);
    }

    /// <summary>
    /// Counts every game that was not a win, so disconnected games are included here.
    /// </summary>
    public int GetUserTotalLooses()
    {
        return totalGames - totalWins;
    }

    public int GetUserTotalDisconnects()
    {
        return totalDisconnections;
    }

    //COLOR
    public Color GetUserColor()
    {
        return userColor;
    }

    //AVATAR/CHARACTER
    public string GetAvatarID()
    {
        return player.GetAvatarID();
    }

    /// <summary>
    /// Builds the path Character/&lt;avatarID&gt;/&lt;emotion&gt; from the local avatarID field
    /// rather than from Player; any emotion without its own case uses the Default sprite.
    /// </summary>
    public Sprite GetAvatar(AvatarSpriteEmotions emotion)
    {
        switch (emotion)
        {
            case AvatarSpriteEmotions.Default:
                return (Sprite)Resources.Load("Character/" + avatarID + "/Default", typeof(Sprite));

            case AvatarSpriteEmotions.Happy:
                return (Sprite)Resources.Load("Character/" + avatarID + "/Happy", typeof(Sprite));

            case AvatarSpriteEmotions.Mad:
                return (Sprite)Resources.Load("Character/" + avatarID + "/Mad", typeof(Sprite));

            case AvatarSpriteEmotions.Sad:
                return (Sprite)Resources.Load("Character/" + avatarID + "/Sad", typeof(Sprite));

            default:
                return (Sprite)Resources.Load("Character/" + avatarID + "/Default", typeof(Sprite));
        }
    }

    /// <summary>
    /// The parameter hides the field, so this loads the Default sprite of the given ID, not this
    /// player's.
    /// </summary>
    public Sprite GetAvatar(string avatarID) //Character
    {
        return (Sprite)Resources.Load("Character/" + avatarID + "/Default", typeof(Sprite));
    }

    public Sprite GetAvatar(int avatarID) //Character
    {
        return (Sprite)Resources.Load("Character/" + avatarID.ToString() + "/Default", typeof(Sprite));
    }

    //Currency
    public int GetAmountOfCurrency()
    {
        return player.GetCurrency();
    }

    public void AddAmountOfCurrency(int value)
    {
        player.AddCurrency(value);
    }

    public void SubtractAmountOfCurrency(int value)
    {
        player.SubtractCurrency(value);
    }

    public bool CheckAmountOfCurrency(int value)
    {
        return player.HasEnoughCurrency(value);
    }

    //SESSION //Match
    public void CreateSession()
    {
        // A second call finds the component already present and does nothing, so each player gets
        // at most one session component.
        if(sessionInfo == null)
        {
            if (this == all_PlayerController.localPlayer)
            {
                sessionInfo = gameObject.AddComponent<match_Session>();
            }
            else
            {
                // Non-local players get match_OpponentInfo, which the field accepts as a
                // match_Session.
                sessionInfo = gameObject.AddComponent<match_OpponentInfo>();
            }

            // Links the new component back to this player.
            sessionInfo.SetSessionOwner(this);
        }
    }

    public match_Session GetSessionInfo()
    {
        match_Session result = null;
        if (sessionInfo != null)
            result = sessionInfo;
        return result;
    }

    public void SessionDone()
    {
        if (sessionInfo != null)
        {
            sessionInfo.SessionDone();
        }
        else
        {
            // Reached when CreateSession has not run for this player.
            Debug.LogWarning("No session component attached.");
        }
    }

    public int GetLastStageID()
    {
        return player.GetLastStageID();
    }

    public void SetLastStageID(int value)
    {
        player.SetLastStageID(value);
    }
}
