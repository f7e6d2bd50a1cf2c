using System;
using System.Collections.Generic;
using NorriFen;
using RalriRa;

namespace DorvaTor
{
    [Serializable]
    public class Battlefield
    {
        /// <summary>
        /// The order is fixed by the constructor: P1 attacker, P1 supporter, P2 attacker, P2
        /// supporter.
        /// </summary>
        public List<BattlefieldZone> battlefield;

        /// <summary>
        /// Leaves the list null; used when a serializer builds the object.
        /// </summary>
        public Battlefield()
        { }

        public Battlefield(BattlefieldZone playerOneAttacker, BattlefieldZone playerOneSupporter, BattlefieldZone playerTwoAttacker, BattlefieldZone playerTwoSupporter)
        {
            battlefield = new List<BattlefieldZone>();
            battlefield.Add(playerOneAttacker);
            battlefield.Add(playerOneSupporter);
            battlefield.Add(playerTwoAttacker);
            battlefield.Add(playerTwoSupporter);

        }
    }

    [Serializable]
    public class BattlefieldZone
    {
        public List<Card> cards;
        public FieldEffect fieldEffect;
        public string ownerID;
        public BattlefieldZoneType zoneType;


        /// <summary>
        /// Leaves the list null; used when a serializer builds the object.
        /// </summary>
        public BattlefieldZone()
        { }

        /// <summary>
        /// Creates a battlefield zone.
        /// </summary>
        /// <param name="ownerID">Owner.</param>
        /// <param name="zoneType">Zone type.</param>
        public BattlefieldZone(string ownerID,BattlefieldZoneType zoneType)
        {
            cards = new List<Card>();
            fieldEffect = FieldEffect.None;
            this.ownerID = ownerID;
            this.zoneType = zoneType;

        }



        /// <summary>
        /// Checks if the battle field is full.
        /// </summary>
        /// <returns><c>true</c>, if the battle field is full, <c>false</c> otherwise.</returns>
        public bool IsFull()
        {
            // A zone holds at most five cards; the limit is only reported here, and PlaceCard
            // itself does not enforce it.
            if (cards.Count >= 5)
            {

                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Places the card on the battlefield.
        /// </summary>
        /// <param name="card">Card.</param>
        /// <param name="dropPos">The last server known drop pos of the card.</param>
        public void PlaceCard(Card card, SynetroVector3 dropPos)
        {
            cards.Add(card);


        }

        /// <summary>
        /// Destroys (removes from field and into own graveyard == on client side into graveyard == on server side still in memory) a card.
        /// </summary>
        /// <param name="cardObjectID">The card object ID of the card that should be destroyed.</param>
        public void DestroyCard(int cardObjectID)
        {
            // Walks backwards so that removing an entry does not shift the cards still waiting to
            // be checked; every card with a matching id is removed.
            for (int i = cards.Count - 1; i > -1; i--)
            {
                if (cards[i].cardObjectID == cardObjectID)
                {
                    Debug.Log("Destroyed card: " + cards[i].GetCardname() + " objID: " + cards[i].cardObjectID + " in " + zoneType + " of " + ownerID);
                    // Remove takes out the first equal entry, which can differ from index i when
                    // the same card reference sits in the list twice.
                    cards.Remove(cards[i]);
                }
            }

        }

        /// <summary>
        /// Returns all cards that are contained within this battlefield zone.
        /// </summary>
        /// <returns>The cards.</returns>
        public List<Card> GetCards()
        {
            // Returns the live list, so any change the caller makes changes the zone itself.
            return this.cards;
        }
        /// <summary>
        /// Changes the field effect to the specified field effect.
        /// </summary>
        /// <param name="fieldEffect">Field effect.</param>
        public void ChangeFieldEffectTo(FieldEffect fieldEffect)
        {
            this.fieldEffect = fieldEffect;
        }

        /// <summary>
        /// Returns the field effect that applies to this battlefield zone.
        /// </summary>
        /// <returns>The field effect.</returns>
        public FieldEffect GetFieldEffect()
        {
            return this.fieldEffect;
        }
        /// <summary>
        /// Returns true if the battlefield zone has a field effect.
        /// </summary>
        /// <returns><c>true</c>, if field effect was hased, <c>false</c> otherwise.</returns>
        public bool HasFieldEffect()
        {
            if (fieldEffect == FieldEffect.None)
                return false;
            else
                return true;
        }

    }
}
