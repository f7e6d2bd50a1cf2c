/*
 * Carries one side of a game action (a skill, callbacks, a target player, a card or a battlefield
 * location) and is marked serializable. Each constructor fills only its own group of fields, so
 * the rest keep their null, Invalid or empty-string defaults. Readers such as the attack logic
 * tell the kind apart by which fields are set.
 */
using System;
using NorriFen;
using BribeRo;

namespace DorvaTor
{
    [Serializable]
    public class ActionParticipant
    {
        public SkillStruct skillStruct = null;
        public Action callback = null;
        public Action<SkillStruct> skillCallback = null;
        public Action<bool> reorderHandCallback = null;

        public Player directTarget = null;

        //For card actions
        public int? cardID = null;
        /// <summary>
        /// Invalid means no card type was set; only the card-object constructor replaces it.
        /// </summary>
        public Card.CardType cardType = Card.CardType.Invalid;
        public Card cardObj = null;
        public bool addedCardToHand = false;

        public BattlefieldZoneType zoneType = BattlefieldZoneType.Invalid;
        public string battlefieldOnwerUserID = "";



        /// <summary>
        /// Leaves the defaults above; the serializer builds the object this way and fills it in.
        /// </summary>
        public ActionParticipant()
        { }

        //For callback actions
        public ActionParticipant(Action callback)
        {
            this.callback = callback;
        }

        //For current actions
        public ActionParticipant(int cardID, BattlefieldZoneType zoneType, string battlefieldOwnerUserID)
        {
            // Identifies a card by ID plus zone and zone owner, without holding a card object.
            this.cardID = cardID;
            this.zoneType = zoneType;
            this.battlefieldOnwerUserID = battlefieldOwnerUserID;
        }

        //For skill actions
        public ActionParticipant(SkillStruct skillStruct)
        {
            this.skillStruct = skillStruct;
        }

        //For card actions
        public ActionParticipant(int? cardID, Card cardObj)
        {
            this.cardID = cardID;
            // The type is read from the card object, so a null card object throws here; the ID may
            // still be null on its own.
            this.cardType = cardObj.cardType;
            this.cardObj = cardObj;
        }

        //For player target actions
        public ActionParticipant(Player directTarget)
        {
            this.directTarget = directTarget;
        }

        //For callback skill actions
        public ActionParticipant(Action callback, SkillStruct skillStruct)
        {
            this.callback = callback;
            this.skillStruct = skillStruct;
        }

        public ActionParticipant(Action<SkillStruct> skillCallback, SkillStruct skillStruct)
        {
            // Unlike the plain callback, this one receives a SkillStruct argument.
            this.skillCallback = skillCallback;
            this.skillStruct = skillStruct;
        }

        //For reorder hand
        public ActionParticipant(Action<bool> reorderHandCallback, bool addedCardToHand)
        {
            this.addedCardToHand = addedCardToHand;
            this.reorderHandCallback = reorderHandCallback;
        }

    }
}
