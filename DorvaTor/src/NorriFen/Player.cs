/*
 * Keeps one user's profile and match statistics and holds the Session used for the current match.
 * SetupPlayer fills the profile from a key/value dictionary, after which the Set, Increase and
 * Update methods adjust ranks, points, game counts and currency in place. The win percentage and
 * loss count are computed on demand from the stored totals. The Session comes from CreateSession
 * or SetSession, and GetSession hands back that same object, so changes made through it act on
 * this player's match state.
 */
using System.Collections.Generic;
using System;

namespace NorriFen
{
    [Serializable]
    public class Player
    {
        public int actorID;

        public string userID;
        public string username;
        public string userPublicID;
        public int userRank;
        public int globalRank;
        public int userPoints;
        public int totalGames;
        public int totalWins;
        public int totalDisconnections;

        public string avatarID;
        public int currency;

        public int lastStageID;

        /// <summary>
        /// Null until CreateSession or SetSession is called; GetSession returns whatever reference
        /// is held here.
        /// </summary>
        public Session matchSession;

        public void CreateSession(int playerStartHealth)
        {
            matchSession = new Session(playerStartHealth);
        }

        public void SetSession(Session matchSession)
        {
            this.matchSession = matchSession;
        }

        public Session GetSession()
        {
            return matchSession;
        }

        #region Get/Set

        public void SetActorID(int ID)
        {
            actorID = ID;
        }

        /// <summary>
        /// Reads each known key only when it is present, so a missing key leaves that field as it
        /// was; actorID is the exception and is always overwritten, becoming -1 when the argument
        /// is omitted. Numeric entries go through Convert.ToInt32, which accepts boxed numbers or
        /// numeric strings and throws on text it cannot parse.
        /// </summary>
        public void SetupPlayer(Dictionary<string, object> playerInfo, int actorID = -1)
        {
            Object aux = null;

            this.actorID = actorID;

            if (playerInfo.TryGetValue("user_id", out aux))
                userID = aux.ToString();

            if (playerInfo.TryGetValue("username", out aux))
                username = aux.ToString();

            if (playerInfo.TryGetValue("public_id", out aux))
                userPublicID = aux.ToString();

            if (playerInfo.TryGetValue("rank", out aux))
                userRank = Convert.ToInt32(aux);

            if (playerInfo.TryGetValue("points", out aux))
                userPoints = Convert.ToInt32(aux);

            if (playerInfo.TryGetValue("total_games", out aux))
                totalGames = Convert.ToInt32(aux);

            if (playerInfo.TryGetValue("total_wins", out aux))
                totalWins = Convert.ToInt32(aux);

            if (playerInfo.TryGetValue("disconnections", out aux))
                totalDisconnections = Convert.ToInt32(aux);

            if(playerInfo.TryGetValue("c_value", out aux))
                currency = Convert.ToInt32(aux);

            if(playerInfo.TryGetValue("avatar_id", out aux))
                avatarID = aux.ToString();

            if(playerInfo.TryGetValue("last_stage_id", out aux))
                lastStageID = Convert.ToInt32(aux);

            if (playerInfo.TryGetValue("global_rank", out aux))
                globalRank = Convert.ToInt32(aux);
        }

        public void SetUserRank(int rank)
        {
            userRank = rank;
        }

        /// <summary>
        /// Negative totals are clamped to zero, e.g. -15 is stored as 0.
        /// </summary>
        public void SetUserPoints(int points)
        {
            if (points < 0)
                userPoints = 0;
            else
                userPoints = points;
        }

        /// <summary>
        /// Every call counts one game; won and disconnected are counted independently, so a game
        /// flagged as both adds to both totals. Points go through SetUserPoints, so a negative
        /// score is stored as 0.
        /// </summary>
        public void UpdatePlayerStats(int newRank, int newScore, bool won, bool disconnected = false)
        {
            SetUserRank(newRank);
            SetUserPoints(newScore);
            totalGames++;

            if (disconnected)
                totalDisconnections++;

            if (won)
                totalWins++;
        }

        public string GetUserID()
        {
            return userID;
        }

        public string GetUsername()
        {
            return username;
        }

        public string GetUserPublicID()
        {
            return userPublicID;
        }

        public int GetGlobalRank()
        {
            return globalRank;
        }

        public void SetGlobalRank(int rank)
        {
            globalRank = rank;
        }

        public int GetUserTotalGames()
        {
            return totalGames;
        }

        public void IncreaseTotalGames()
        {
            totalGames++;
        }

        public int GetUserTotalWins()
        {
            return totalWins;
        }

        public void IncreaseTotalWins()
        {
            totalWins++;
        }

        /// <summary>
        /// Returns wins as a percentage of games, rounded to two decimals: 1 win in 3 games gives
        /// 33.33. With no wins the division is skipped and 0 is returned.
        /// </summary>
        public double GetWinLoseRatio()
        {
            float ratio = 0;

            if (totalWins > 0)
                ratio = ((float)totalWins/(float)totalGames)*100;

            return Math.Round(ratio, 2);
        }

        /// <summary>
        /// Every game that was not a win counts, including ones that ended by disconnection: 10
        /// games with 4 wins gives 6.
        /// </summary>
        public int GetUserTotalLooses()
        {
            return totalGames - totalWins;
        }

        public int GetUserTotalDisconnects()
        {
            return totalDisconnections;
        }

        public void IncreaseTotalDisconnects()
        {
            totalDisconnections++;
        }

        public int GetUserRank()
        {
            return userRank;
        }

        public int GetUserPoints()
        {
            return userPoints;
        }

        public string GetAvatarID()
        {
            return avatarID;
        }

        public void SetAvatarID(string avatarID)
        {
            this.avatarID = avatarID;
        }

        public int GetCurrency()
        {
            return currency;
        }

        public void AddCurrency(int value)
        {
            currency += value;
        }

        /// <summary>
        /// No balance check happens here, so the balance can drop below zero; HasEnoughCurrency is
        /// the check this class provides.
        /// </summary>
        public void SubtractCurrency(int value)
        {
            currency -= value;
        }

        /// <summary>
        /// An equal amount passes: a balance of 50 covers a cost of 50.
        /// </summary>
        public bool HasEnoughCurrency(int value)
        {
            if (currency >= value)
                return true;

            return false;
        }

        public int GetLastStageID()
        {
            return lastStageID;
        }

        public void SetLastStageID(int value)
        {
            lastStageID = value;
        }

        #endregion
    }
}
