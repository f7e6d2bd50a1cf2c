/*
 * Holds one card modification as plain serializable data: a mod ID, a modification type, a turn
 * stored in endTurn, an integer value and an owner ID.
 */
using System;

namespace NorriFen
{
    [Serializable]
    public class CardMod
    {
        public int modID;
        public Card.CardModification modType;
        public int endTurn;
        public int value;
        public string ownerID;

        public CardMod()
        {
            modID = -1;
            modType = Card.CardModification.None;
            endTurn = -1;
            value = 0;
            ownerID = "";
        }

        /// <summary>
        /// Starts from the same defaults as the parameterless constructor, then overwrites type,
        /// turn and value; ownerID keeps its default, while the third constructor does the reverse
        /// and leaves value at 0.
        /// </summary>
        public CardMod(Card.CardModification mod, int turn, int value)
        {
            modID = -1;
            modType = Card.CardModification.None;
            endTurn = -1;
            this.value = 0;
            ownerID = "";

            modType = mod;
            endTurn = turn;
            this.value = value;
        }

        public CardMod(Card.CardModification mod, int turn, string ownerID)
        {
            modID = -1;
            modType = Card.CardModification.None;
            endTurn = -1;
            value = 0;
            this.ownerID = "";

            modType = mod;
            endTurn = turn;
            this.ownerID = ownerID;
        }
    }
}
