using System;
using System.Collections.Generic;
using NorriFen;

namespace DorvaTor
{
    /// <summary>
    /// The battle action is a snapshot of an action that is happening in the battle.<br />
    /// -> If a client side card is dragged to a battle zone a battle action object is created and pushed to the server.<br />
    /// <br />
    /// Take this example: PLAY_CARD<br />
    /// The battle action tells the server that one or more cards have been moved to a battle zone. The server then pulls the cards from the players hand to which the action was sent to and places it inside the battle zone. After that the server sends the same battle action to the opponent (or both players if the battle zone belongs to no player). The opponent can then see the card that the server placed inside the battle zone.<br />
    /// <br />
    /// <br />
    /// To identify a battle action, there is the actionID.<br />
    /// BattleAction.actionId = This is the unique id (per player). Both clients are supplied with an actionId manager that constantly increments from 0 upwards through each battle action.<br />
    /// </summary>
    [Serializable]
    public class UserAction
    {
        /// <summary>
        /// Stays -1 until SetActionID is called, so -1 marks an action that has not been numbered
        /// yet.
        /// </summary>
        public int actionID = -1;
        public string playerID = string.Empty;
        public string actionName = string.Empty;
        public string dropVector = string.Empty;
        public ActionParticipant origin = null;
        public ActionParticipant target = null;
        /// <summary>
        /// A constructor that is passed a card list replaces this default list; the other
        /// constructors keep it empty.
        /// </summary>
        public List<int> cardList = new List<int>();
        public ActionTypes actionType = ActionTypes.Invalid;
        public BattlefieldZoneType bfContainer = BattlefieldZoneType.Invalid;
        public bool checkedAction = false;
        public string zoneOwnerID = string.Empty;
        public bool shatter = false;
        public bool actionValid = false;
        /// <summary>
        /// Only the draw-card constructor fills this; every other construction leaves it null.
        /// </summary>
        public Dictionary<string, int> cardToDrawID;
        /// <summary>
        /// Stays null until battle logic attaches a snapshot after resolving the action.
        /// </summary>
        public LatestMatchState matchState = null;

        /// <summary>
        /// Leaves the defaults above; the serializer builds the object this way and fills it in.
        /// </summary>
        public UserAction()
        { }

        /// <summary>
        /// Default constructor used by endturn as well as container for EndTurn,StartTurn,DrawCard,RevealCard,SacrificeCard,ShatterCard,DestroyCard.
        /// </summary>
        /// <param name="actionType">Action type.</param>
        /// <param name="playerID">Player I.</param>
        public UserAction(ActionTypes actionType, string playerID)
        {
            this.origin = null;
            this.target = null;
            // The name is always the enum's text, so actionName and actionType agree for every
            // constructor.
            this.actionName = actionType.ToString();
            this.actionType = actionType;
            this.playerID = playerID;
        }

        public UserAction(ActionTypes actionType, ActionParticipant target, string playerID, bool shatter = false)
        {
            this.origin = null;
            this.target = target;
            this.actionName = actionType.ToString();
            this.actionType = actionType;
            this.shatter = shatter;
            this.playerID = playerID;
        }

        public UserAction(ActionTypes actionType, ActionParticipant origin, ActionParticipant target, string playerID)
        {
            this.origin = origin;
            this.target = target;
            this.actionName = actionType.ToString();
            this.actionType = actionType;
            this.playerID = playerID;
        }

        /// <summary>
        /// The list is stored as passed, not copied, so later changes by the caller show up in this
        /// action.
        /// </summary>
        public UserAction(ActionTypes actionType, string dropPos, List<int> cards, BattlefieldZoneType battlefieldZone, string playerID)
        {
            this.origin = null;
            this.target = null;
            this.actionName = actionType.ToString();
            this.actionType = actionType;
            this.dropVector = dropPos;
            this.cardList = cards;
            this.bfContainer = battlefieldZone;
            this.playerID = playerID;
        }


        /// <summary>
        /// Always builds a DrawCard action; origin and target stay null here.
        /// </summary>
        public UserAction(Dictionary<string, int> cardToDrawID, string playerID)
        {
            this.actionName = ActionTypes.DrawCard.ToString();
            this.actionType = ActionTypes.DrawCard;
            this.playerID = playerID;
            this.cardToDrawID = cardToDrawID;
        }

        /// <summary>
        /// Marks the action as checked.
        /// </summary>
        public void Checked()
        {
            this.checkedAction = true;
        }

        /// <summary>
        /// Sets the action ID.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void SetActionID(int id)
        {
            this.actionID = id;
        }

    }

    [Serializable]
    public class LatestMatchState
    {
        /// <summary>
        /// The snapshot holds the passed references themselves, so it reflects later changes to
        /// them unless the objects are copied elsewhere.
        /// </summary>
        public Battlefield battlefieldState;
        public NorriFen.Player playerOneState;
        public NorriFen.Player playerTwoState;

        /// <summary>
        /// Leaves every field null; the parameterless form lets serializers build an empty instance
        /// and fill it in.
        /// </summary>
        public LatestMatchState()
        { }
        public LatestMatchState(Battlefield battlefieldState, NorriFen.Player playerOneState, NorriFen.Player playerTwoState)
        {
            this.battlefieldState = battlefieldState;
            this.playerOneState = playerOneState;
            this.playerTwoState = playerTwoState;
        }

    }
}
