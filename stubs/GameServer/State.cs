// Stand-in for the game's backend (the PHP scripts and their database, not rebuilt; answers the
// calls the client makes): the records that requests create, kept in memory per Server.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// One registered player. Passwords are kept as the md5 hex the client registers with.
    /// </summary>
    internal class Account
    {
        public string UserId;
        public string PublicId;
        public string Username;
        public string Email;
        public string PasswordMd5;
        public bool Enabled = true;
        public int Order;

        public int Coins;
        public int Points;
        public int TotalGames;
        public int TotalWins;
        public int Disconnections;
        public int TutorialFlag;
        public int LastStageId;
        public string AvatarId;
        public string LastSkills = "";
        public DateTime LastReward = DateTime.MinValue;

        /// <summary>Every copy owned, in the order it came in.</summary>
        public List<CardCopy> Cards = new List<CardCopy>();

        /// <summary>Decks by number; exactly one is active once the account exists.</summary>
        public SortedDictionary<int, Deck> Decks = new SortedDictionary<int, Deck>();

        /// <summary>Stage id to status: 0 unlocked, 1 cleared (locked stages are absent).</summary>
        public SortedDictionary<int, int> Stages = new SortedDictionary<int, int>();

        /// <summary>Discovered location ids (status 0), in discovery order.</summary>
        public List<string> Locations = new List<string>();

        public HashSet<string> Blocked = new HashSet<string>();
    }

    /// <summary>One owned copy of a card: a 36-character security id and the 6-character card id.</summary>
    internal class CardCopy
    {
        public string SecId;
        public string CardId;

        public override string ToString()
        {
            return SecId + CardId;
        }
    }

    internal class Deck
    {
        public int Number;
        public bool Active;

        /// <summary>"&lt;sec id&gt;&lt;card id&gt;" entries joined by ',', no trailing comma.</summary>
        public string Cards;
    }

    /// <summary>Statuses as the client's FriendStatus: 0 pending, 1 accepted, 2 canceled, 3 blocked.</summary>
    internal class FriendRequest
    {
        public int Id;
        public string FromId;
        public string ToId;
        public int Status;
    }

    internal class Ticket
    {
        public int Id;
        public string UserId;
        public string Title;
        public string Category;
        public string Description;
        public string NotifyMail;
        public string Status = "open";
        public DateTime Created;
    }

    /// <summary>A match room a player opened: ranked rooms are offered to others looking for one.</summary>
    internal class Room
    {
        public string Name;
        public string UserId;
        public bool Ranked;
    }

    internal class MatchSession
    {
        public int Id;
        public string RoomName;
        public List<string> UserIds = new List<string>();
        public bool Counted;
    }
}
