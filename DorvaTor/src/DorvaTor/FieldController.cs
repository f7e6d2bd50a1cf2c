/*
 * Holds each player's attack and support zones and answers queries over them: placing and
 * summoning cards, random picks of living cards, lookups by object ID and checks for two fixed
 * card IDs. Player one's zones belong to PlayerController.players[0], and any other owner or
 * player is routed to player two's zones. Both Initialize methods must run before the other
 * members, since the zones start null. Defeated cards stay in their zones with health at or below
 * zero and are skipped by the random picks. Cards queued through AddDefeatedCard are destroyed in
 * every zone at the next turn change, and the queue is then cleared.
 */
using NorriFen;
using System.Collections.Generic;

namespace DorvaTor
{
	[System.Serializable]
	public class FieldController {
		private BattlefieldZone playerOneAttackZone;
		private BattlefieldZone playerOneSupportZone;
		private BattlefieldZone playerTwoAttackZone;
		private BattlefieldZone playerTwoSupportZone;

		public delegate void onCardDefeated (Card defeatedCard);

		public event onCardDefeated OnCardDefeated;

		public delegate void onCardPlaced(Card placedCard, BattlefieldZoneType zoneType);

		public event onCardPlaced OnCardPlaced;

		public delegate void onCardSummoned(Card summonedCard, BattlefieldZoneType zoneType);

		public event onCardSummoned OnCardSummoned;

		/// <summary>
		/// Cards queued by AddDefeatedCard during the current turn; only OnTurnChanged empties it.
		/// </summary>
		private List<Card> defeatedCardsInTurn = new List<Card>();

		/// <summary>
		/// Each constructor call sets this, so it points at the most recently built instance.
		/// </summary>
		public static FieldController controller {get; private set;}

		/// <summary>
		/// GameStateMachine.OnTurnChanged is static, so every constructed instance adds its own
		/// handler and none is removed here.
		/// </summary>
		public FieldController(){
			controller = this;
			GameStateMachine.OnTurnChanged += OnTurnChanged;
		}

		/// <summary>
		/// Needs PlayerController.players[0] to exist; both zones take that player's user ID as
		/// owner.
		/// </summary>
		public void InitializePlayerOneBattlefield(){
			playerOneAttackZone = new BattlefieldZone(PlayerController.players[0].GetUserID(), BattlefieldZoneType.Attacker);
			playerOneSupportZone = new BattlefieldZone(PlayerController.players[0].GetUserID(), BattlefieldZoneType.Supporter);
		}

		/// <summary>
		/// Needs PlayerController.players[1] to exist, so a match with one player must not call
		/// this.
		/// </summary>
		public void InitializePlayerTwoBattlefield(){
			playerTwoAttackZone = new BattlefieldZone(PlayerController.players[1].GetUserID(), BattlefieldZoneType.Attacker);
			playerTwoSupportZone = new BattlefieldZone(PlayerController.players[1].GetUserID(), BattlefieldZoneType.Supporter);
		}

		/// <summary>
		/// The card is only queued and keeps its zone slot until the next turn change.
		/// </summary>
		public void AddDefeatedCard(Card defeatedCard){
			defeatedCardsInTurn.Add (defeatedCard);
		}

		/// <summary>
		/// Filters the list for defeated cards so raycast target can't hit a card that
		/// has been defeated but is still waiting for the turn change to remove
		/// </summary>
		/// <returns>The list for defeated cards.</returns>
		/// <param name="list">Cards to filter.</param>
		public List<Card> FilterListForDefeatedCards(List<Card> list){
			// A new list in the original order is returned; a card at exactly 0 health counts as
			// defeated, so health 1 stays while 0 or -2 are dropped.
			var tmp = new List<Card>();
			for (int i = 0; i < list.Count; i++) {
				if(list[i].currentHealth > 0){
					tmp.Add (list[i]);
				}
			}
			return tmp;
		}

		/// <summary>
		/// Built from the zone objects present at call time, so any zone not yet initialized is
		/// passed as null.
		/// </summary>
		public Battlefield GetBattlefieldState(){
			return new Battlefield(playerOneAttackZone, playerOneSupportZone, playerTwoAttackZone, playerTwoSupportZone);
		}

		public List<Card> GetCardsOfType(Card.RaceType raceType, Player ofPlayer){
			return new List<Card> ();
		}

		/// <summary>
		/// The limit is inclusive, so a card with attack equal to it stays. Player one's pool lists
		/// support cards before attack cards, player two's lists attack before support, and that
		/// order decides which card a given random index picks.
		/// </summary>
		public Card GetRandomCardWithAttack(int attack, Player ofPlayer){
			if (ofPlayer == PlayerController.players [0]) {
				var temp = new List <Card>();
				temp.AddRange (playerOneSupportZone.GetCards ());
				temp.AddRange (playerOneAttackZone.GetCards ());

				// Walks backwards so removing an entry does not shift entries not yet visited.
				for (int j = temp.Count-1; j > -1; j--) {
					// Defeated cards and cards with attack above the limit are dropped. With
					// limit 3, a living card at attack 4 is removed and so is a dead card at
					// attack 9.
					if(temp[j].currentHealth <= 0 || temp[j].currentAttack > attack){
						temp.Remove(temp[j]);
					}
				}
				// The pick index runs from 0 up to temp.Count, assuming GetInRange excludes its
				// upper bound as every call here relies on. An empty pool returns null.
				if (temp.Count == 0) {
					return null;
				}
				return temp [SynetroRandom.GetInRange (0, temp.Count)];
			} else {
				// Any player that is not players[0], including null, is served from player two's
				// zones.
				var temp = new List <Card>();
				temp.AddRange (playerTwoAttackZone.GetCards ());
				temp.AddRange (playerTwoSupportZone.GetCards ());

				for (int j = temp.Count-1; j > -1; j--) {
					if(temp[j].currentHealth <= 0 || temp[j].currentAttack > attack){
						temp.Remove(temp[j]);
					}
				}
				if (temp.Count == 0) {
					return null;
				}
				return temp [SynetroRandom.GetInRange (0, temp.Count)];
			}
		}

		/// <summary>
		/// Same selection as the attack variant, but the inclusive limit is on currentHealth: with
		/// limit 5, living cards at health 1 to 5 stay and one at 6 is dropped.
		/// </summary>
		public Card GetRandomCardWithHealth(int health, Player ofPlayer){
			if (ofPlayer == PlayerController.players [0]) {
				var temp = new List <Card>();
				temp.AddRange (playerOneSupportZone.GetCards ());
				temp.AddRange (playerOneAttackZone.GetCards ());

				for (int j = temp.Count-1; j > -1; j--) {
					// As in the attack variant, defeated cards are no candidates.
					if(temp[j].currentHealth <= 0 || temp[j].currentHealth > health){
						temp.Remove(temp[j]);
					}
				}
				if (temp.Count == 0) {
					return null;
				}
				return temp [SynetroRandom.GetInRange (0, temp.Count)];
			} else {
				var temp = new List <Card>();
				temp.AddRange (playerTwoAttackZone.GetCards ());
				temp.AddRange (playerTwoSupportZone.GetCards ());

				for (int j = temp.Count-1; j > -1; j--) {
					if(temp[j].currentHealth <= 0 || temp[j].currentHealth > health){
						temp.Remove(temp[j]);
					}
				}
				if (temp.Count == 0) {
					return null;
				}
				return temp [SynetroRandom.GetInRange (0, temp.Count)];
			}
		}

		public Card GetRandomPlayerOneAttacker(){
			// The check looks at the raw zone count, not the alive count; a zone holding only
			// defeated cards passes it and yields null below.
			if (playerOneAttackZone.GetCards ().Count > 0) {
				var aliveCards = FilterListForDefeatedCards(playerOneAttackZone.GetCards());
				if (aliveCards.Count == 0) {
					return null;
				}
				// The drawn index is logged together with the alive count before it is used.
				var randomNumber = SynetroRandom.GetInRange (0, aliveCards.Count);
				RalriRa.Debug.Log("card count: " + aliveCards.Count + " testInt: " + randomNumber);
				// Null is returned when the zone holds no living cards.
				return aliveCards [randomNumber];
			}
			return null;
		}

		/// <summary>
		/// Same steps as GetRandomPlayerOneAttacker, over player one's support zone.
		/// </summary>
		public Card GetRandomPlayerOneSupporter(){
			if (playerOneSupportZone.GetCards ().Count > 0) {
				var aliveCards = FilterListForDefeatedCards(playerOneSupportZone.GetCards());
				if (aliveCards.Count == 0) {
					return null;
				}
				var randomNumber = SynetroRandom.GetInRange (0, aliveCards.Count);
				RalriRa.Debug.Log("card count: " + aliveCards.Count + " testInt: " + randomNumber);
				return aliveCards [randomNumber];
			}
			return null;
		}

		/// <summary>
		/// Same steps as GetRandomPlayerOneAttacker, over player two's attack zone.
		/// </summary>
		public Card GetRandomPlayerTwoAttacker(){
			if (playerTwoAttackZone.GetCards ().Count > 0) {
				var aliveCards = FilterListForDefeatedCards(playerTwoAttackZone.GetCards());
				if (aliveCards.Count == 0) {
					return null;
				}
				var randomNumber = SynetroRandom.GetInRange (0, aliveCards.Count);
				RalriRa.Debug.Log("card count: " + aliveCards.Count + " testInt: " + randomNumber);
				return aliveCards [randomNumber];
			}
			return null;
		}

		/// <summary>
		/// Same steps as GetRandomPlayerOneAttacker, over player two's support zone.
		/// </summary>
		public Card GetRandomPlayerTwoSupporter(){
			if (playerTwoSupportZone.GetCards ().Count > 0) {
				var aliveCards = FilterListForDefeatedCards(playerTwoSupportZone.GetCards());
				if (aliveCards.Count == 0) {
					return null;
				}
				var randomNumber = SynetroRandom.GetInRange (0, aliveCards.Count);
				RalriRa.Debug.Log("card count: " + aliveCards.Count + " testInt: " + randomNumber);
				return aliveCards [randomNumber];
			}
			return null;
		}

		/// <summary>
		/// A userID that does not match players[0], even an unknown one, yields player two's cards.
		/// The result is a new list with attack cards first, then support cards, and includes
		/// defeated cards still in the zones.
		/// </summary>
		public List<Card> GetUserCards(string userID){
			if (PlayerController.players[0].GetUserID() == userID) {
				var tmp = new List<Card>();
				for (int i = 0; i < playerOneAttackZone.GetCards().Count;  i++) {
					tmp.Add (playerOneAttackZone.GetCards () [i]);
				}
				for (int i = 0; i < playerOneSupportZone.GetCards ().Count; i++) {
					tmp.Add (playerOneSupportZone.GetCards () [i]);
				}
				return tmp;
			} else {
				var tmp = new List<Card>();
				for (int i = 0; i < playerTwoAttackZone.GetCards().Count;  i++) {
					tmp.Add (playerTwoAttackZone.GetCards () [i]);
				}
				for (int i = 0; i < playerTwoSupportZone.GetCards ().Count; i++) {
					tmp.Add (playerTwoSupportZone.GetCards () [i]);
				}
				return tmp;
			}
		}

		/// <summary>
		/// The zone is chosen by zoneType and by whether cardOwnerID matches players[0]. A full
		/// zone returns false and leaves the card unplaced, and any zone type other than Attacker
		/// or Supporter also returns false.
		/// </summary>
		public bool TryPlaceCard(Card card, SynetroVector3 dropPosition, BattlefieldZoneType zoneType){
			switch (zoneType) {
			case BattlefieldZoneType.Attacker:
				if (card.cardOwnerID == PlayerController.players [0].GetUserID()) {
					if (!playerOneAttackZone.IsFull ()) {
						playerOneAttackZone.PlaceCard (card, dropPosition);
						return true;
					} else {
						return false;
					}
				} else {
					if(!playerTwoAttackZone.IsFull()){
						playerTwoAttackZone.PlaceCard (card, dropPosition);
						return true;
					} else {
						return false;
					}
				}
			case BattlefieldZoneType.Supporter:
				if(card.cardOwnerID == PlayerController.players[0].GetUserID()){
					if (!playerOneSupportZone.IsFull ()) {
						playerOneSupportZone.PlaceCard (card, dropPosition);
						return true;
					} else {
						return false;
					}
				} else {
					if(!playerTwoSupportZone.IsFull()){
						playerTwoSupportZone.PlaceCard (card, dropPosition);
						return true;
					} else {
						return false;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Same routing and full-zone rule as TryPlaceCard, but the position is always a
		/// SynetroVector3 built from the string form of 0 instead of a drop position.
		/// </summary>
		public bool SummonCard(Card card, BattlefieldZoneType zoneType){
			switch (zoneType) {
			case BattlefieldZoneType.Attacker:
				if (card.cardOwnerID == PlayerController.players [0].GetUserID()) {
					if (!playerOneAttackZone.IsFull ()) {
						playerOneAttackZone.PlaceCard (card, new SynetroVector3(0.ToString()));
						return true;
					} else {
						return false;
					}
				} else {
					if(!playerTwoAttackZone.IsFull()){
						playerTwoAttackZone.PlaceCard (card, new SynetroVector3(0.ToString()));
						return true;
					} else {
						return false;
					}
				}
			case BattlefieldZoneType.Supporter:
				if(card.cardOwnerID == PlayerController.players[0].GetUserID()){
					if (!playerOneSupportZone.IsFull ()) {
						playerOneSupportZone.PlaceCard (card, new SynetroVector3(0.ToString()));
						return true;
					} else {
						return false;
					}
				} else {
					if(!playerTwoSupportZone.IsFull()){
						playerTwoSupportZone.PlaceCard (card, new SynetroVector3(0.ToString()));
						return true;
					} else {
						return false;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The queue does not record which zone held each card, so every object ID is handed to all
		/// four zones. Clearing afterwards means each queued card is processed on one turn change
		/// only. Both arguments are ignored.
		/// </summary>
		private void OnTurnChanged(string currentActivePlayer, int currentTurn){
			for (int i = 0; i < defeatedCardsInTurn.Count; i++) {
				playerOneAttackZone.DestroyCard (defeatedCardsInTurn [i].cardObjectID);
				playerTwoAttackZone.DestroyCard (defeatedCardsInTurn [i].cardObjectID);

				playerOneSupportZone.DestroyCard (defeatedCardsInTurn [i].cardObjectID);
				playerTwoSupportZone.DestroyCard (defeatedCardsInTurn [i].cardObjectID);
			}
			defeatedCardsInTurn.Clear ();
		}

		/// <summary>
		/// Reads each zone's cards list directly and logs name, object ID, current and max health
		/// and attack for every card, defeated ones included.
		/// </summary>
		public void PrintBattlefieldState(){
			RalriRa.Debug.Log ("-------------------------- Battlefield state --------------------------");
			RalriRa.Debug.Log ("Player one (" + playerOneAttackZone.ownerID + ") attack zone: ");
			for (int i = 0; i < playerOneAttackZone.cards.Count; i++) {
				RalriRa.Debug.Log (playerOneAttackZone.cards [i].cardname + " (ID: " + playerOneAttackZone.cards [i].cardObjectID + " HP: " + playerOneAttackZone.cards [i].currentHealth + "/" + playerOneAttackZone.cards [i].currentMaxHealth + " ATT: " + playerOneAttackZone.cards [i].currentAttack + ")");
			}
			RalriRa.Debug.Log ("Player one (" + playerOneSupportZone.ownerID + ") support zone: ");
			for (int i = 0; i < playerOneSupportZone.cards.Count; i++) {
				RalriRa.Debug.Log (playerOneSupportZone.cards [i].cardname + " (ID: "+playerOneSupportZone.cards[i].cardObjectID + " HP: " + playerOneSupportZone.cards [i].currentHealth + "/" + playerOneSupportZone.cards [i].currentMaxHealth + " ATT: " + playerOneSupportZone.cards [i].currentAttack + ")");
			}
			RalriRa.Debug.Log ("Player two (" + playerTwoAttackZone.ownerID + ") attack zone: ");
			for (int i = 0; i < playerTwoAttackZone.cards.Count; i++) {
				RalriRa.Debug.Log (playerTwoAttackZone.cards [i].cardname + " (ID: "+playerTwoAttackZone.cards[i].cardObjectID + " HP: " + playerTwoAttackZone.cards [i].currentHealth + "/" + playerTwoAttackZone.cards [i].currentMaxHealth + " ATT: " + playerTwoAttackZone.cards [i].currentAttack + ")");
			}
			RalriRa.Debug.Log ("Player two (" + playerTwoSupportZone.ownerID + ") support zone: ");
			for (int i = 0; i < playerTwoSupportZone.cards.Count; i++) {
				RalriRa.Debug.Log (playerTwoSupportZone.cards [i].cardname + " (ID: "+playerTwoSupportZone.cards[i].cardObjectID+" HP: " + playerTwoSupportZone.cards [i].currentHealth + "/" + playerTwoSupportZone.cards [i].currentMaxHealth + " ATT: " + playerTwoSupportZone.cards [i].currentAttack + ")");
			}
			RalriRa.Debug.Log ("-------------------------- Battlefield state end --------------------------");
		}

		/// <summary>
		/// Only raises OnCardDefeated, and only when a handler is attached; zone contents are not
		/// changed here.
		/// </summary>
		public void RemoveCardFromBattlefield(Card card){
			if (OnCardDefeated != null) {
				RalriRa.Debug.Log ("Invoke on card defeated from fieldcontroller");
				OnCardDefeated.Invoke (card);
			}

		}

		/// <summary>
		/// Scans all four zones for a living card with cardID FE0098 without stopping at the first
		/// hit, so the result is true if any zone holds one.
		/// </summary>
		public bool RobitaExist(){
			bool exist = false;
			for (int i = 0; i < GetPlayerOneAttacker().Count; i++) {
				if(GetPlayerOneAttacker()[i].cardID == "FE0098" && GetPlayerOneAttacker()[i].currentHealth > 0){
					exist = true;
				}
			}
			for (int i = 0; i < GetPlayerOneSupporter().Count; i++) {
				if(GetPlayerOneSupporter()[i].cardID == "FE0098" && GetPlayerOneSupporter()[i].currentHealth > 0){
					exist = true;
				}
			}
			for (int i = 0; i < GetPlayerTwoAttacker().Count; i++) {
				if(GetPlayerTwoAttacker()[i].cardID == "FE0098" && GetPlayerTwoAttacker()[i].currentHealth > 0){
					exist = true;
				}
			}
			for (int i = 0; i < GetPlayerTwoSupporter().Count; i++) {
				if(GetPlayerTwoSupporter()[i].cardID == "FE0098" && GetPlayerTwoSupporter()[i].currentHealth > 0){
					exist = true;
				}
			}
			return exist;
		}

		/// <summary>
		/// Determines if Sluggo is in the given player's support zone
		/// </summary>
		/// <returns><c>true</c>, if sluggo exists, <c>false</c> otherwise.</returns>
		/// <param name="playerID">Player ID.</param>
		public bool SluggoExist(string playerID){
			// Only the chosen player's support zone is scanned and health is not checked, so a
			// defeated copy still counts. A playerID that does not match players[0] checks player
			// two's zone.
			if (playerID == PlayerController.players [0].GetUserID()) {
				for (int i = 0; i < playerOneSupportZone.cards.Count; i++) {
					if(playerOneSupportZone.cards[i].cardID == "FE0106"){
						return true;
					}
				}
			} else {
				for (int i = 0; i < playerTwoSupportZone.cards.Count; i++) {
					if(playerTwoSupportZone.cards[i].cardID == "FE0106"){
						return true;
					}
				}
			}
			return false;
		}

		public BattlefieldZone GetPlayerOneAttackerZone(){
			return playerOneAttackZone;
		}

		/// <summary>
		/// These list getters return what the zones hand back, with no filtering of defeated cards.
		/// </summary>
		public List<Card> GetPlayerOneAttacker(){
			return playerOneAttackZone.GetCards ();
		}

		public BattlefieldZone GetPlayerOneSupporterZone(){
			return playerOneSupportZone;
		}

		public List<Card> GetPlayerOneSupporter(){
			return playerOneSupportZone.GetCards ();
		}

		public BattlefieldZone GetPlayerTwoAttackerZone(){
			return playerTwoAttackZone;
		}

		public List<Card> GetPlayerTwoAttacker(){
			return playerTwoAttackZone.GetCards ();
		}

		public BattlefieldZone GetPlayerTwoSupporterZone(){
			return playerTwoSupportZone;
		}

		public List<Card> GetPlayerTwoSupporter(){
			return playerTwoSupportZone.GetCards ();
		}

		public List<Card> GetCardOfType(Card.RaceType raceType, Player ofPlayer){
			return new List<Card>();
		}

		/// <summary>
		/// Searches in a fixed order and returns the first card whose object ID matches: player
		/// one's attack zone, then support zone, then player two's attack and support zones, then
		/// each player's hand. Defeated cards still in a zone are found too, and null means no zone
		/// or hand holds the ID.
		/// </summary>
		public Card GetCardByObjID(int objectID){
			for (int i = 0; i < playerOneAttackZone.GetCards ().Count; i++) {
				if (playerOneAttackZone.GetCards () [i].GetCardObjectID () == objectID) {
					return playerOneAttackZone.GetCards () [i];
				}
			}
			for (int i = 0; i < playerOneSupportZone.GetCards ().Count; i++) {
				if (playerOneSupportZone.GetCards () [i].GetCardObjectID () == objectID) {
					return playerOneSupportZone.GetCards () [i];
				}
			}
			for (int i = 0; i < playerTwoAttackZone.GetCards ().Count; i++) {
				if (playerTwoAttackZone.GetCards () [i].GetCardObjectID () == objectID) {
					return playerTwoAttackZone.GetCards () [i];
				}
			}
			for (int i = 0; i < playerTwoSupportZone.GetCards ().Count; i++) {
				if (playerTwoSupportZone.GetCards () [i].GetCardObjectID () == objectID) {
					return playerTwoSupportZone.GetCards () [i];
				}
			}

			// Hands are searched only after no zone matched, which needs both players and their
			// sessions to exist.
			for (int i = 0; i < PlayerController.players[0].GetSession().GetCardsInHand().Count; i++) {
				if(PlayerController.players[0].GetSession().GetCardsInHand()[i].GetCardObjectID() == objectID){
					return PlayerController.players[0].GetSession().GetCardsInHand()[i];
				}
			}
			for (int i = 0; i < PlayerController.players[1].GetSession().GetCardsInHand().Count; i++) {
				if(PlayerController.players[1].GetSession().GetCardsInHand()[i].GetCardObjectID() == objectID){
					return PlayerController.players[1].GetSession().GetCardsInHand()[i];
				}
			}

			return null;
		}
	}
}
