/*
 * Tracks one player's match state: health, a current quantum amount with its cap, and three card
 * zones held as lists (deck, hand and graveyard). The four Draw methods take a card from the deck
 * into the hand and call RegisterEventHandler on it, while the top-of-deck and deck-end Put
 * methods call UnregisterEventHandler before returning cards to the deck. Index 0 of deck is its
 * top, read by DrawCard, GetTopCard and ShowNextDeckCard. Lookups built on LINQ First return one
 * card and throw when nothing matches, whereas the list queries return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorriFen
{
    [System.Serializable]
    public class Session
    {
        public int playerHealth;
        public int maxQuantum;
        public int currentQuantum;
        /// <summary>
        /// Static, so every Session shares one generator; in this class only ShuffleDeck draws from
        /// it.
        /// </summary>
        public static System.Random rnd = new System.Random();
        public List<Card> graveyard;
        public List<Card> deck;
        public List<Card> cardsInHand;
        /// <summary>
        /// Shared output list for the filtered queries below. Each query replaces it with a new
        /// list, appends its own matches and returns that list, so results from earlier calls
        /// do not carry over.
        /// </summary>
        public List<Card> queryResult;

        /// <summary>
        /// Leaves health and both quantum values at 0 and starts all four lists empty.
        /// </summary>
        public Session()
        {
            playerHealth = 0;
            maxQuantum = 0;
            graveyard = new List<Card>();
            deck = new List<Card>();
            cardsInHand = new List<Card>();
            queryResult = new List<Card>();
        }

        public Session(int startHealth)
        {
            playerHealth = 0;
            maxQuantum = 0;
            graveyard = new List<Card>();
            deck = new List<Card>();
            cardsInHand = new List<Card>();
            queryResult = new List<Card>();
            
            playerHealth = startHealth;
        }

        //Graveyard queries
        public List<Card> GetCardsFromGraveyard(Card.CardType cardType, Card.Equality equality, Card.FilterTypes filterType, int value)
        {
            // Keeps graveyard cards of the given type whose GetBaseValue for filterType passes the
            // chosen comparison; e.g. Greater with value 3 keeps those above 3. The Where query is
            // lazy and only runs when the loop below copies it into a fresh list.
            IEnumerable<Card> queryResult = null;
            switch (equality)
            {
                case Card.Equality.Equals:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == cardType && graveyardCard.GetBaseValue(filterType) == value);
                    break;
                case Card.Equality.Greater:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == cardType && graveyardCard.GetBaseValue(filterType) > value);
                    break;
                case Card.Equality.Less:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == cardType && graveyardCard.GetBaseValue(filterType) < value);
                    break;
            }
            this.queryResult = new List<Card>();
            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }
            return this.queryResult;
        }

        /// <summary>
        /// Returns the first graveyard card in list order that passes the same test as
        /// GetCardsFromGraveyard; First throws InvalidOperationException when no card matches, so
        /// null comes back only for an Equality value outside the three handled cases.
        /// </summary>
        public Card GetCardFromGraveyard(Card.CardType cardType, Card.Equality equality, Card.FilterTypes filterType, int value)
        {
            switch (equality)
            {
                case Card.Equality.Equals:
                    return graveyard.First(c => c.cardType == cardType && c.GetBaseValue(filterType) == value );
                case Card.Equality.Greater:
                    return graveyard.First(c => c.cardType == cardType && c.GetBaseValue(filterType) > value);
                case Card.Equality.Less:
                    return graveyard.First(c => c.cardType == cardType && c.GetBaseValue(filterType) < value);
                default:
                    return null; //Number equality not found
            }
        }

        /// <summary>
        /// Same comparison as GetCardsFromGraveyard with the card type fixed to SpellCard.
        /// </summary>
        public List<Card> GetSpellCardsFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
        {
            IEnumerable<Card> queryResult = null;
            switch (equality)
            {
                case Card.Equality.Equals:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == Card.CardType.SpellCard && graveyardCard.GetBaseValue(filterType) == value);
                    break;
                case Card.Equality.Greater:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == Card.CardType.SpellCard && graveyardCard.GetBaseValue(filterType) > value);
                    break;
                case Card.Equality.Less:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == Card.CardType.SpellCard && graveyardCard.GetBaseValue(filterType) < value);
                    break;
            }
            this.queryResult = new List<Card>();
            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }
            return this.queryResult;
        }

        /// <summary>
        /// Single-card form of the spell query; throws when nothing matches and returns null only
        /// for an unhandled Equality value.
        /// </summary>
        public Card GetFirstSpellCardFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
        {
            switch (equality)
            {
                case Card.Equality.Equals:
                    return graveyard.First(c => c.cardType == Card.CardType.SpellCard && c.GetBaseValue(filterType) == value);
                case Card.Equality.Greater:
                    return graveyard.First(c => c.cardType == Card.CardType.SpellCard && c.GetBaseValue(filterType) > value);
                case Card.Equality.Less:
                    return graveyard.First(c => c.cardType == Card.CardType.SpellCard && c.GetBaseValue(filterType) < value);
                default:
                    return null; //Number equality not found
            }
        }

        /// <summary>
        /// Matches on faction alone with no value comparison; no match yields an empty list rather
        /// than an exception.
        /// </summary>
        public List<Card> GetFactionCardsFromGraveyard(Card.Faction faction)
        {
            var queryResult = graveyard.Where(graveyardCard => graveyardCard.faction == faction);
            this.queryResult = new List<Card>();
            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }
            return this.queryResult;
        }

        /// <summary>
        /// List.Remove drops only the first element equal to card and does nothing if none is
        /// found.
        /// </summary>
        public void RemoveCardFromGraveyard(Card card)
        {
            graveyard.Remove(card);
        }

        /// <summary>
        /// Walks from the end so that removing an element never shifts a position not yet visited;
        /// every card with a matching object ID is removed, not only the first.
        /// </summary>
        public void RemoveCardFromGraveyard(int cardObjID)
        {
            for (int i = graveyard.Count - 1; i > -1; i--)
            {
                if (graveyard[i].GetCardObjectID() == cardObjID)
                {
                    graveyard.Remove(graveyard[i]);
                }
            }
        }

        public void RemoveCardFromDeck(Card card)
        {
            deck.Remove(card);
        }

        public void RemoveCardFromDeck(int cardObjID)
        {
            for (int i = deck.Count - 1; i > -1; i--)
            {
                if (deck[i].GetCardObjectID() == cardObjID)
                {
                    deck.Remove(deck[i]);
                }
            }
        }

        //SET: Graveyard methods

        public Card GetFirstCardFromGraveyardByFaction(Card.Faction faction)
        {
            // Throws InvalidOperationException when no graveyard card has this faction;
            // GetFactionCardsFromGraveyard returns an empty list instead.
            return graveyard.First(c => c.faction == faction);
        }

        public Card GetFirstCardFromGraveyardByRace(Card.RaceType race)
        {
            return graveyard.First(c => c.race == race);
        }

        public List<Card> GetCardsFromGraveyardByRace(Card.RaceType race)
        {
            var queryResult = graveyard.Where(graveyardCard => graveyardCard.race == race);
            this.queryResult = new List<Card>();
            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }
            return this.queryResult;
        }

        /// <summary>
        /// Same comparison as GetCardsFromGraveyard with the card type fixed to Battlefield.
        /// </summary>
        public List<Card> GetBattlefieldCardsFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
        {
            IEnumerable<Card> queryResult = null;

            switch (equality)
            {
                case Card.Equality.Equals:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == Card.CardType.Battlefield && graveyardCard.GetBaseValue(filterType) == value);
                    break;
                case Card.Equality.Greater:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == Card.CardType.Battlefield && graveyardCard.GetBaseValue(filterType) > value);
                    break;
                case Card.Equality.Less:
                    queryResult = graveyard.Where(graveyardCard => graveyardCard.cardType == Card.CardType.Battlefield && graveyardCard.GetBaseValue(filterType) < value);
                    break;
            }
            this.queryResult = new List<Card>();

            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }

            return this.queryResult;
        }

        /// <summary>
        /// Throws when no Battlefield card passes the comparison and returns null only for an
        /// unhandled Equality value.
        /// </summary>
        public Card GetFirstBattlefieldCardFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
        {
            switch (equality)
            {
                case Card.Equality.Equals:
                    return graveyard.First(c => c.cardType == Card.CardType.Battlefield && c.GetBaseValue(filterType) == value);
                case Card.Equality.Greater:
                    return graveyard.First(c => c.cardType == Card.CardType.Battlefield && c.GetBaseValue(filterType) > value);
                case Card.Equality.Less:
                    return graveyard.First(c => c.cardType == Card.CardType.Battlefield && c.GetBaseValue(filterType) < value);
                default:
                    return null; //Number equality not found
            }
        }

        //SET: Deck methods

        public List<Card> GetCardsFromDeck(Card.Equality equality, Card.FilterTypes filterType, int value)
        {
            // Unlike the graveyard queries, this applies no card-type filter, so every deck card
            // is compared on the chosen base value; e.g. Less with value 2 keeps those below 2.
            IEnumerable<Card> queryResult = null;

            switch (equality)
            {
                case Card.Equality.Equals:
                    queryResult = deck.Where(deckCard => deckCard.GetBaseValue(filterType) == value);
                    break;
                case Card.Equality.Greater:
                    queryResult = deck.Where(deckCard => deckCard.GetBaseValue(filterType) > value);
                    break;
                case Card.Equality.Less:
                    queryResult = deck.Where(deckCard => deckCard.GetBaseValue(filterType) < value);
                    break;
            }
            this.queryResult = new List<Card>();

            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }

            return this.queryResult;
        }

        public List<Card> GetCardsFromDeckByFaction(Card.Faction faction)
        {
            var queryResult = deck.Where(deckCard => deckCard.faction == faction);
            this.queryResult = new List<Card>();
            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }

            return this.queryResult;
        }

        /// <summary>
        /// Throws InvalidOperationException when no deck card has this faction.
        /// </summary>
        public Card GetFirstCardFromDeckByFaction(Card.Faction faction)
        {
            return deck.First(c => c.faction == faction);
        }

        public Card GetFirstCardFromDeckByRace(Card.RaceType race)
        {
            return deck.First(c => c.race == race);
        }

        public List<Card> GetCardsFromDeckByRace(Card.RaceType race)
        {
            var queryResult = deck.Where(deckCard => deckCard.race == race);
            this.queryResult = new List<Card>();
            foreach (var queryCard in queryResult)
            {
                this.queryResult.Add(queryCard);
            }

            return this.queryResult;
        }

        /// <summary>
        /// Peeks at the top card without removing it and returns null on an empty deck instead of
        /// throwing.
        /// </summary>
        public Card GetTopCard()
        {
            if (deck.Count > 0)
                return deck[0];

            return null;
        }

        /// <summary>
        /// Returns null when index is at or past the end, e.g. index 5 on a 5-card deck; index must
        /// not be negative, because that passes the check and the list indexer then throws.
        /// </summary>
        public Card GetCardAtIndex(int index)
        {
            if (deck.Count > index)
                return deck[index];

            return null;
        }

        /// <summary>
        /// Inserts without touching event handlers; index 0 puts the card on top and an index equal
        /// to Count appends it, while an index above Count throws.
        /// </summary>
        public void PutCardAtIndex(int index, Card card)
        {
            deck.Insert(index, card);
        }

        /// <summary>
        /// Copies the deck, then repeatedly moves a randomly chosen card from the copy to the end
        /// of the emptied deck, so each card appears exactly once. Random.Next excludes its upper
        /// bound, so with 3 cards the picks range over 0 to 2, then 0 to 1, then 0.
        /// </summary>
        public void ShuffleDeck()
        {
            List<Card> deckTemp = new List<Card>(deck);
            deck.Clear();

            while (deckTemp.Count > 0)
            {
                int rndX = rnd.Next(0, deckTemp.Count);
                deck.Add(deckTemp[rndX]);
                deckTemp.RemoveAt(rndX);
            }
        }

        #region Draw/Discard methods

        /// <summary>
        /// Appends to the graveyard without taking the card out of its previous zone; that is left
        /// to calls such as RemoveHandCard or RemoveCardFromDeck.
        /// </summary>
        public void PutToGraveyard(Card card)
        {
            graveyard.Add(card);
        }

        /// <summary>
        /// Appends to the bottom of the deck without unregistering the event handler, unlike
        /// PutCardAtDeckEnd.
        /// </summary>
        public void PutCardOnDeck(Card card)
        {
            deck.Add(card);
        }

        #endregion

        #region Player control methods

        /// <summary>
        /// Overwrites both values as given, without the cap of 10 or the floor of 0 used by the Max
        /// methods.
        /// </summary>
        public void PhotonQuantumUpdate(int maxQuantum, int currentQuantum)
        {
            this.maxQuantum = maxQuantum;
            this.currentQuantum = currentQuantum;
        }

        /// <summary>
        /// Clamps the cap at 10: from 9, adding 3 gives 12, stored as 10. currentQuantum stays
        /// unchanged until RefillQuantum or another setter runs.
        /// </summary>
        public void IncreaseMaxQuantum(int value = 1)
        {
            maxQuantum += value;
            if (maxQuantum > 10)
                maxQuantum = 10;
        }

        /// <summary>
        /// Floors the cap at 0: from 2, subtracting 5 gives -3, stored as 0.
        /// </summary>
        public void DecreaseMaxQuantum(int value)
        {
            maxQuantum -= value;

            if (maxQuantum < 0)
                maxQuantum = 0;
        }

        public void IncreasePlayerHealth(int amount = 1)
        {
            playerHealth += amount;
        }

        /// <summary>
        /// Health stops at 0: 3 health taking 5 damage ends at 0.
        /// </summary>
        public void DecreasePlayerHealth(int value)
        {
            playerHealth -= value;

            if (playerHealth < 0)
                playerHealth = 0;
        }

        public int GetHealth()
        {
            return playerHealth;
        }

        /// <summary>
        /// Sets the cap directly, outside the 0 to 10 range that the Increase and Decrease methods
        /// keep.
        /// </summary>
        public void SetMaxQuantum(int amount)
        {
            maxQuantum = amount;
        }

        public int GetMaxQuantum()
        {
            return maxQuantum;
        }

        /// <summary>
        /// Makes the current quantum equal the cap, discarding any amount above or below it.
        /// </summary>
        public void RefillQuantum()
        {
            currentQuantum = maxQuantum;
        }

        /// <summary>
        /// Neither this method nor DecreaseQuantum checks the result against maxQuantum or 0.
        /// </summary>
        public void IncreaseQuantum(int newQuantum = 1)
        {
            currentQuantum += newQuantum;
        }

        public void DecreaseQuantum(int newQuantum = 1)
        {
            currentQuantum -= newQuantum;
        }

        public void SetQuantum(int amount)
        {
            currentQuantum = amount;
        }

        public int GetQuantum()
        {
            return currentQuantum;
        }

        public void SetHealth(int amount)
        {
            playerHealth = amount;
        }
        #endregion

        #region Hand

        public bool IsCardInHand(int cardObjID)
        {
            for (int i = 0; i < cardsInHand.Count; i++)
            {
                if (cardsInHand[i].GetCardObjectID() == cardObjID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes every hand card whose GetCardID matches, so if two hand cards return the same ID
        /// both leave; the backward scan keeps RemoveAt from skipping elements. The removed cards
        /// are not placed in another zone here.
        /// </summary>
        public void PlaceCard(string cardID)
        {
            for (int i = cardsInHand.Count - 1; i > -1; i--)
            {
                if (cardsInHand[i].GetCardID() == cardID)
                {
                    cardsInHand.RemoveAt(i);
                }
            }
        }
        
        #endregion

        #region Deck and Cards

        /// <summary>
        /// Registers the top card's event handler, adds the card to the hand, then removes it from
        /// the deck. deck.First() throws InvalidOperationException on an empty deck, so check
        /// GetDeckCount first.
        /// </summary>
        public Card DrawCard()
        {
            Card firstCard = deck.First();
            firstCard.RegisterEventHandler();
            cardsInHand.Add(firstCard);
            deck.Remove(firstCard);
            return firstCard;
        }

        public Card DrawRandomCard()
        {
            // The index comes from SynetroRandom.GetInRange with bounds 0 and deck.Count and is
            // used directly on the list, so it must fall below deck.Count.
            int randomIndex = SynetroRandom.GetInRange(0, deck.Count);
            Card selectedCard = deck[randomIndex];
            selectedCard.RegisterEventHandler();
            cardsInHand.Add(selectedCard);
            deck.Remove(selectedCard);
            return selectedCard;
        }

        /// <summary>
        /// Draws the first card of the given race, counting down from the top, and throws
        /// InvalidOperationException when none exists; cards above it stay in place.
        /// DrawFirstByRarity works the same way with rarity.
        /// </summary>
        public Card DrawFirstByRace(Card.RaceType race)
        {
            Card firstCard = deck.First(c => c.race == race);
            firstCard.RegisterEventHandler();
            cardsInHand.Add(firstCard);
            deck.Remove(firstCard);
            return firstCard;
        }

        public Card DrawFirstByRarity(Card.CardRarityTypes rarity)
        {
            Card firstCard = deck.First(c => c.rarity == rarity);
            firstCard.RegisterEventHandler();
            cardsInHand.Add(firstCard);
            deck.Remove(firstCard);
            return firstCard;
        }

        /// <summary>
        /// Reads the top card like GetTopCard but indexes directly, so an empty deck throws instead
        /// of returning null.
        /// </summary>
        public Card ShowNextDeckCard()
        {
            return deck[0];
        }

        /// <summary>
        /// Returns a new list of the top amount cards in deck order without removing them; amount
        /// must not exceed the deck size or the indexer throws, and zero or less gives an empty
        /// list.
        /// </summary>
        public List<Card> ShowNextDeckCards(int amount)
        {
            List<Card> cardList = new List<Card>();
            for (int i = 0; i < amount; i++)
            {
                cardList.Add(deck[i]);
            }

            return cardList;
        }

        /// <summary>
        /// Unregisters the handler, pairing with the RegisterEventHandler call the Draw methods
        /// make. With shuffle set, the whole deck is reshuffled and the card need not stay on top.
        /// </summary>
        public void PutCardOnTopOfDeck(Card card, bool shuffle = false)
        {
            card.UnregisterEventHandler();
            deck.Insert(0, card);
            if (shuffle)
            {
                ShuffleDeck();
            }
        }

        /// <summary>
        /// Each card is inserted at index 0 in turn, so the last one in the list ends up on top:
        /// passing A, B, C gives a deck starting C, B, A.
        /// </summary>
        public void PutCardsOnTopOfDeck(List<Card> cards, bool shuffle = false)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].UnregisterEventHandler();
                deck.Insert(0, cards[i]);
            }

            if (shuffle)
            {
                ShuffleDeck();
            }
        }

        public void PutCardAtDeckEnd(Card card, bool shuffle = false)
        {
            card.UnregisterEventHandler();
            deck.Add(card);
            if (shuffle)
            {
                ShuffleDeck();
            }
        }

        /// <summary>
        /// Appends in list order, so with A, B, C the card C ends up at the very bottom; each
        /// card's handler is unregistered first.
        /// </summary>
        public void PutCardsAtDeckEnd(List<Card> cards, bool shuffle = false)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].UnregisterEventHandler();
                deck.Add(cards[i]);
            }

            if (shuffle)
            {
                ShuffleDeck();
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers that change it change the deck.
        /// </summary>
        public List<Card> GetDeck()
        {
            return deck;
        }

        public int GetDeckCount()
        {
            return deck.Count;
        }

        #endregion

        #region Cards on hand

        public int GetHandCount()
        {
            return cardsInHand.Count;
        }

        public List<Card> GetCardsInHand()
        {
            return cardsInHand;
        }

        /// <summary>
        /// Adds the card without registering its event handler, unlike the Draw methods.
        /// </summary>
        public void AddHandCard(Card card)
        {
            cardsInHand.Add(card);
        }

        public void RemoveHandCard(Card card)
        {
            cardsInHand.Remove(card);
        }

        #endregion
    }
}
