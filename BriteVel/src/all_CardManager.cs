/*
 * Keeps the card catalogue, the player's owned copies and the per-match decks in one persistent
 * instance, and builds the card GameObjects a match shows. Card info dictionaries reach
 * listOfCards through AddCard or AddCardInfo, and every lookup, filter and rarity check scans that
 * list linearly by its "card_id" entry. Complete card strings are split into a trailing
 * six-character card id and a leading security part; the pairs go to cardSecurityID for owned
 * cards and battleSecID for match hand cards, while PlayersCardSet counts copies per id.
 * CreateSessionDeck turns a card_0 to card_29 dictionary into per-id counts for the player or the
 * AI. GetCard picks a prefab by card type and rarity, registers the instance in cardMaster and
 * charges the originating card's cost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System;
using NorriFen;

/// <summary>
/// Most methods hand out the live collections rather than copies, so callers that change a returned
/// list or dictionary change this manager's state.
/// </summary>
public class all_CardManager : MonoBehaviour {
	public GameObject handCardPrefab;
	public GameObject skillCardPrefab;
	public GameObject battlefieldCardAttackNormal;
	public GameObject battlefieldCardAttackSilver;
	public GameObject battlefieldCardAttackGolden;
	public GameObject battlefieldCardAttackPlatinum;
	public GameObject battlefieldCardDefenseNormal;
	public GameObject battlefieldCardDefenseSilver;
	public GameObject battlefieldCardDefenseGolden;
	public GameObject battlefieldCardDefensePlatinum;
	public GameObject detailedPrefab;
	public GameObject hiddenSkillPrefab;

	public ObjPoolManager objManager;
	public match_GameLogic gameLogic;

	/// <summary>
	/// Set in Awake by the first instance to wake; later instances destroy their own GameObject.
	/// </summary>
	public static all_CardManager Cardmanager { get; private set; } // singleton

	private bool FirstTimeSaveDone;
	/// <summary>
	/// Cards from the last shop purchase, keyed 0, 1, 2… in purchase order, with the six-character
	/// card id as value.
	/// </summary>
	private Dictionary<int,string> NewCards = new Dictionary<int, string>();

	public List<Dictionary<string,object>> listOfDeck = new List<Dictionary<string, object>>();
	private List<Dictionary<string,object>> listOfCards = new List<Dictionary<string,object>>();
	/// <summary>
	/// Card id to number of owned copies; AddPlayerCards and AddCard both raise these counts.
	/// </summary>
	private Dictionary<string,int> PlayersCardSet = new Dictionary<string, int>();
	private Dictionary<string,int> playersSessionDeck = new Dictionary<string, int>();
	private Dictionary<string,int> aiSessionDeck = new Dictionary<string, int>();
	/// <summary>
	/// One entry per owned copy, so the same card id can appear several times; the lookups below
	/// rely on the list's order to tell copies apart.
	/// </summary>
	private List<KeyValuePair<string,string>> cardSecurityID = new List<KeyValuePair<string, string>>();
	/// <summary>
	/// Security parts of the cards dealt into the current match hand, filled by AddPlayerCard and
	/// kept apart from the owned-card list.
	/// </summary>
	private List<KeyValuePair<string,string>> battleSecID = new List<KeyValuePair<string, string>>();
	private List<string[]> all_PlayersDecks = new List<string[]>();
	private Dictionary<string,object> tutorialDeck = new Dictionary<string, object>();
	public Dictionary<string,object> aiDeck = new Dictionary<string, object>();

	private string LocalCardList = string.Empty;
	private string LocalDeck = string.Empty;
	public string currentDetailedCardId = string.Empty;

	public List<string> startHand = new List<string>();
	/// <summary>The object ids the match server gave the start hand's cards, in startHand's order.</summary>
	public List<int> startHandObjectIDs = new List<int>();
	/// <summary>
	/// Every hand and battlefield card built by GetCard, keyed by Unity's GetInstanceID; detailed
	/// views are not registered.
	/// </summary>
	private Dictionary<int, GameObject> cardMaster = new Dictionary<int, GameObject>();

	/// <summary>
	/// Adds keys card_0 to card_24 with values "FE0001" to "FE0008", since Random.Range on ints
	/// excludes its upper bound. Dictionary.Add rejects repeated keys, so this must run on an empty
	/// aiDeck.
	/// </summary>
	public void CreateTempAiTestDeck() {
		for(int i = 0; i < 25; i++) {
			aiDeck.Add("card_" + i, "FE000" + UnityEngine.Random.Range(1,9));
		}
	}

	/// <summary>
	/// Fills 25 fixed entries card_0 to card_24; as with the AI test deck, a second call on the
	/// same dictionary fails on the first repeated key.
	/// </summary>
	public void PrepareTutorialDeck() {
		tutorialDeck.Add("card_0", "130E2AFE0001");
		tutorialDeck.Add("card_1","820725FE0001");
		tutorialDeck.Add("card_2","E7A08AFE0001");
		tutorialDeck.Add("card_3","0548B7FE0007");
		tutorialDeck.Add("card_4","0DFF66FE0007");
		tutorialDeck.Add("card_5","FA77E8FE0007");
		tutorialDeck.Add("card_6","DB118CFE0028");
		tutorialDeck.Add("card_7","67BED0FE0028");
		tutorialDeck.Add("card_8","7DC87FFE0028");
		tutorialDeck.Add("card_9","25E708FE0029");
		tutorialDeck.Add("card_10","F55BC8FE0029");
		tutorialDeck.Add("card_11","CC4313FE0029");
		tutorialDeck.Add("card_12","51DF6BFE0032");
		tutorialDeck.Add("card_13","614AF1FE0033");
		tutorialDeck.Add("card_14","40A221FE0033");
		tutorialDeck.Add("card_15","BECCF6FE0033");
		tutorialDeck.Add("card_16","0F25AAFE0035");
		tutorialDeck.Add("card_17","6C2038FE0035");
		tutorialDeck.Add("card_18","BE4D27FE0035");
		tutorialDeck.Add("card_19","A20AC1FE0017");
		tutorialDeck.Add("card_20","8ACDF0FE0017");
		tutorialDeck.Add("card_21","DC25A3FE0017");
		tutorialDeck.Add("card_22","F6AAC2FE0018");
		tutorialDeck.Add("card_23","B0A15BFE0018");
		tutorialDeck.Add("card_24","A17A5DFE0018");
	}

	/// <summary>
	/// Keeps exactly one manager alive across scene loads: a duplicate that wakes later removes its
	/// whole GameObject and returns before taking the static slot.
	/// </summary>
	void Awake() {
		if (Cardmanager != null && Cardmanager != this) { Destroy(this.gameObject); return; }
		Cardmanager = this;
		DontDestroyOnLoad (gameObject);
	}

	/// <summary>
	/// Only stores the flag and the raw deck string; GetDeckList hands the string back unchanged.
	/// </summary>
	public void SetLoad(bool FirstSave, string DeckList) {
		FirstTimeSaveDone = FirstSave;
		LocalDeck = DeckList;
	}
	public string GetDeckList() {
		return LocalDeck;
	}

	/// <summary>
	/// Passes false as playerDeck, so CreateSessionDeck keeps each AI entry whole instead of
	/// cutting it down to its last six characters.
	/// </summary>
	public void LoadAiDeck(AI aiData) {
		Debug.Log("<color=#ff0000>aiData.deck:</color> " + aiData.newAIDeck);
		CreateSessionDeck(aiData.newAIDeck, false);
	}

	public Dictionary<string, int> GetAiSessionDeck() {
		return aiSessionDeck;
	}

	public Dictionary<string, int> GetPlayersSessionDeck() {
		return playersSessionDeck;
	}
	/// <summary>
	/// Drops the owned-card security ids and copy counts but leaves the card catalogue, battleSecID
	/// and NewCards as they are.
	/// </summary>
	public void RemoveAllCardList() {
		cardSecurityID.Clear();
		PlayersCardSet.Clear();
	}
	public void RemoveCardList() {
		listOfCards.Clear();
	}
	public void ClearNewCardList() {
		NewCards.Clear();
	}
	public void ClearNewDeckList() {
		listOfDeck.Clear();
	}
	public void AddCardInfo(Dictionary<string, object> cardInfo)
	{
		listOfCards.Add(cardInfo);
	}
	
	/// <summary>
	/// Requires at least six characters. For a string of length n, characters n-6 to n-1 become the
	/// card id and the rest the security part.
	/// </summary>
	public void AddPlayerCard(string completeCardID) {
		string lastPart = completeCardID.Substring(completeCardID.Length - 6, 6);
		string secPart = completeCardID.Substring(0, completeCardID.Length - 6);
		Debug.Log("<b>Add secID:</b> " + secPart);
		battleSecID.Add(new KeyValuePair<string, string>(lastPart,secPart));
	}

	/// <summary>
	/// Takes a comma-separated list of complete card strings. The loop stops before the last split
	/// piece, which for input ending in a comma is the empty string after it.
	/// </summary>
	public void AddPlayerCards(string playersCards, bool Shop = false)
	{
		string[] cards = playersCards.Split(',');
		int counter = 0;
		// Example: "A,B,C," splits into four pieces, so i runs 0 to 2 and the empty fourth piece
		// is never cut.
		for (int i = 0; i < cards.Length - 1; i++) {
			string lastPart = cards[i].Substring(cards[i].Length - 6, 6);
			string secPart = cards[i].Substring(0, cards[i].Length - 6);
			if(Shop){
				// Keys restart at 0 on every call, so ClearNewCardList has to run between shop
				// calls or Dictionary.Add fails on key 0.
				NewCards.Add(counter, lastPart);
				counter++;
			}
			bool found = false;
			// The loop only runs when the set already holds ids; it checks the id once and stops,
			// and on an empty set found stays false so the id is added with count 1.
			for(int k = 0; k < PlayersCardSet.Count; k++) {
				int a = 0;
				if(PlayersCardSet.TryGetValue(lastPart, out a)) {
					a++;
					PlayersCardSet[lastPart] = a;
					found = true;
					break;
				}
			}
			if( !found ) {
				PlayersCardSet.Add(lastPart, 1);
			}
			cardSecurityID.Add(new KeyValuePair<string, string>(lastPart,secPart));
		}
		if(Shop){
			// Five cards make one pack: ten card strings with a trailing comma split into 11
			// pieces, and (11 - 1) / 5 gives 2 packs.
			Shop_UIController.UIController.SetNumberOfPacksToOpen((cards.Length-1)/5);
		}
	}
	
	/// <summary>
	/// Registers a card info dictionary in the catalogue and counts a copy. An "enabled" value of 0
	/// rejects the card; any other value, or no such key, lets it through.
	/// </summary>
	public void AddCard(Dictionary<string,object> cardInfo, bool New = false)
	{
		string cardID = "ST0000";
		string tempID = string.Empty;
		bool alreadyExists = false;

		bool allowed = true;
		object objCheck = null;
		if (cardInfo.TryGetValue ("enabled", out objCheck)) {
			if (Convert.ToInt32 (objCheck) == 0) {
				allowed = false;
			} else if (Convert.ToInt32 (objCheck) == 1) {
				allowed = true;
			}
		} else {
		}
		object sec_id;
		// A "sec_card_id" holds the security part in its first 36 characters and the card id in
		// its last six; the derived id is written back into cardInfo, which therefore must not
		// already contain "card_id".
		if (cardInfo.TryGetValue("sec_card_id", out sec_id)) {
			cardID = sec_id.ToString().Substring(sec_id.ToString().Length - 6, 6);
			string securityID = sec_id.ToString().Substring(0, 36);
			cardInfo.Add("card_id", cardID);
			cardSecurityID.Add(new KeyValuePair<string, string>(cardID,securityID));
		} else if (cardInfo.TryGetValue("card_id", out sec_id)) {
			cardID = sec_id.ToString();
		}
		if (allowed) {
			// The scan has no break, so every catalogue entry is compared even after a match.
			foreach (Dictionary<string,object> dic in listOfCards) {
				object temp = null;
				if(dic.TryGetValue("card_id",out temp)) {
					tempID = temp.ToString();
					if (cardID == tempID)
						alreadyExists = true;
				}
			}
			if(!alreadyExists) {
				// A first copy is counted only when New is false; an already catalogued id only
				// has its count raised if PlayersCardSet has an entry for it.
				if(!New) {
					PlayersCardSet.Add(cardID, 1);
				}
				listOfCards.Add(cardInfo);
			} else {
				int count = 0;
				if(PlayersCardSet.TryGetValue(cardID, out count)) {
					count++;
					PlayersCardSet[cardID] = count;
				}
			}
		} else {
			Debug.LogWarning("Card is not allowed!");
		}
	}

	/// <summary>
	/// Uses the dictionary indexer, so an id not built by GetCard throws KeyNotFoundException
	/// rather than returning null.
	/// </summary>
	public GameObject GetCardObjectByInstanceID(int instanceID) {
		return cardMaster[instanceID];
	}

	/// <summary>
	/// Linear scan over every built card comparing the id set on its match_Card; returns the first
	/// match, or null when none has that id.
	/// </summary>
	public GameObject GetCardObjectByCardObjectID(int cardObjectID) {
		foreach(KeyValuePair<int, GameObject> Pair in cardMaster) {
			if(Pair.Value.GetComponent<match_Card>().card.GetCardObjectID() == cardObjectID) {
				return Pair.Value;
			}
		}
		return null;
	}

	public void listDeckInfo (Dictionary<string, object> listDeckInfo)
	{
		listOfDeck.Add (listDeckInfo);
	}

	public Dictionary<string, object> GetDeckInfo (int userID)
	{
		return new Dictionary<string, object> ();
	}

	public List<Dictionary<string,object>> GetDeckInfo () {
		return listOfDeck;
	}

	public Dictionary<int, string> GetNewCards() {
		return NewCards;
	}

	public List<Dictionary<string,object>> GetCardInformation()
	{
		return listOfCards;
	}

	/// <summary>
	/// Returns the stored dictionary itself for the first entry whose "card_id" text equals cardID,
	/// or a new empty dictionary when none matches.
	/// </summary>
	public Dictionary<string,object> GetCardInformation(string cardID)
	{
		Dictionary<string,object> Card = new Dictionary<string, object>();
		object temp = null;
		string tempID = string.Empty;
		foreach (Dictionary<string,object> dic in listOfCards) {
			if(dic.TryGetValue("card_id",out temp)) {
				tempID = temp.ToString();
				if (cardID == tempID) {
					Card = dic;
					break;
				}
			}
		}
		return Card;
	}

	/// <summary>
	/// Matches by comparing the stored "race_type" text with the enum member's name, so the
	/// catalogue must hold names, not numbers.
	/// </summary>
	public List<string> GetCardsByRace(Card.RaceType race) {
		object info;
		
		List<string> cards = new List<string>();
		IEnumerable<Dictionary<string,object>> cardQuery = null;
		// Where builds a lazy query that runs in the foreach below; all lambdas share the one
		// captured info variable, which is fine because each call evaluates synchronously.
		cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString());
		
		foreach (var card in cardQuery)
		{
			cards.Add(card["card_id"].ToString());
		}
		return cards;
	}

	/// <summary>
	/// Keeps cards whose numeric "faction" equals the enum's integer value and whose "is_artefact"
	/// is 1; cards missing either key are left out.
	/// </summary>
	public List<string> GetGearCardsByFaction(Card.Faction faction) {
		object info;
		
		List<string> cards = new List<string>();
		IEnumerable<Dictionary<string,object>> cardQuery = null;
		cardQuery = listOfCards.Where(card =>
		                              card.TryGetValue("faction", out info) && Convert.ToInt32(info) == (int)faction && 
		                              card.TryGetValue("is_artefact",out info) && Convert.ToInt32(info) == 1);
		
		foreach (var card in cardQuery)
		{
			cards.Add(card["card_id"].ToString());
		}
		return cards;
	}

	/// <summary>
	/// Same race match as above, further narrowed by comparing HP, attack or cost with value;
	/// Greater and Less are strict, so value itself is excluded.
	/// </summary>
	public List<string> GetCardsByRace(Card.RaceType race, Card.Equality equality, Card.FilterTypes filterType, int value) {
		object info;
		
		List<string> cards = new List<string>();
		IEnumerable<Dictionary<string,object>> cardQuery = null;
		
		// Only the three Equality cases combined with the HP, DMG and COST filter types assign
		// cardQuery.
		switch(equality) {
		case Card.Equality.Equals:
			if(filterType == Card.FilterTypes.HP) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() && 
				                              card.TryGetValue("hp_value",out info) && Convert.ToInt32(info) == value);
			}else if (filterType == Card.FilterTypes.DMG) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("attack_value",out info) && Convert.ToInt32(info) == value);
			}else if (filterType == Card.FilterTypes.COST) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("cost",out info) && Convert.ToInt32(info) == value);
			}
			break;
		case Card.Equality.Greater:
			if(filterType == Card.FilterTypes.HP) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("hp_value",out info) && Convert.ToInt32(info) > value);
			}else if (filterType == Card.FilterTypes.DMG) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("attack_value",out info) && Convert.ToInt32(info) > value);
			}else if (filterType == Card.FilterTypes.COST) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("cost",out info) && Convert.ToInt32(info) > value);
			}
			break;
		case Card.Equality.Less:
			if(filterType == Card.FilterTypes.HP) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("hp_value",out info) && Convert.ToInt32(info) < value);
			}else if (filterType == Card.FilterTypes.DMG) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("attack_value",out info) && Convert.ToInt32(info) < value);
			}else if (filterType == Card.FilterTypes.COST) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("race_type", out info) && info.ToString() == race.ToString() &&
				                              card.TryGetValue("cost",out info) && Convert.ToInt32(info) < value);
			}
			break;
		}
		foreach (var card in cardQuery)
		{
			// Each matching entry must carry a "card_id" key, since the indexer is used here
			// rather than TryGetValue.
			cards.Add(card["card_id"].ToString());
		}
		return cards;
	}
	
	/// <summary>
	/// The race-free version of the filter above: cost Greater 3 keeps cards costing 4 or more,
	/// Less 3 keeps those costing 2 or less.
	/// </summary>
	public List<string> GetCardsByValue(Card.Equality equality, Card.FilterTypes filterType, int value) {
		object info;
		
		List<string> cards = new List<string>();
		IEnumerable<Dictionary<string,object>> cardQuery = null;
		
		switch(equality) {
		case Card.Equality.Equals:
			if(filterType == Card.FilterTypes.HP) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("hp_value",out info) && Convert.ToInt32(info) == value);
			}else if (filterType == Card.FilterTypes.DMG) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("attack_value",out info) && Convert.ToInt32(info) == value);
			}else if (filterType == Card.FilterTypes.COST) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("cost",out info) && Convert.ToInt32(info) == value);
			}
			break;
		case Card.Equality.Greater:
			if(filterType == Card.FilterTypes.HP) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("hp_value",out info) && Convert.ToInt32(info) > value);
			}else if (filterType == Card.FilterTypes.DMG) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("attack_value",out info) && Convert.ToInt32(info) > value);
			}else if (filterType == Card.FilterTypes.COST) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("cost",out info) && Convert.ToInt32(info) > value);
			}
			break;
		case Card.Equality.Less:
			if(filterType == Card.FilterTypes.HP) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("hp_value",out info) && Convert.ToInt32(info) < value);
			}else if (filterType == Card.FilterTypes.DMG) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("attack_value",out info) && Convert.ToInt32(info) < value);
			}else if (filterType == Card.FilterTypes.COST) {
				cardQuery = listOfCards.Where(card => card.TryGetValue("cost",out info) && Convert.ToInt32(info) < value);
			}
			break;
		}
		foreach (var card in cardQuery)
		{
			cards.Add(card["card_id"].ToString());
		}
		return cards;
	}

	/// <summary>
	/// The loop does not stop at a match, so the last pair added for this id wins; an unknown id
	/// returns an empty string.
	/// </summary>
	public string GetBattleSecurityID(string cardID) {
		string list = string.Empty;
		foreach (KeyValuePair<string,string> pair in battleSecID) {
			if(pair.Key == cardID) {
				list = pair.Value;
			}
		}
		return list;
	}

	/// <summary>
	/// Like GetBattleSecurityID, this returns the security part of the last copy of the id in
	/// cardSecurityID.
	/// </summary>
	public string GetCardSecurityID(string cardID)
	{
		string list = string.Empty;
		foreach (KeyValuePair<string,string> pair in cardSecurityID) {
			if(pair.Key == cardID) {
				list = pair.Value;
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the security part of the copy at zero-based position count among entries with this
	/// id. Example: with copies S1, S2, S3, count 1 skips S1 and returns S2; count 3 finds no
	/// fourth copy and returns an empty string.
	/// </summary>
	public string GetCardSecurityID(string cardID, int count)
	{
		string list = string.Empty;
		int i = 0;
		bool flag = false;
		foreach (KeyValuePair<string,string> pair in cardSecurityID) {
			if(pair.Key == cardID && flag == false) {
				if(i < count){
					i++;
				} else {
					flag = true;
					list = pair.Value;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the first count copies of this id, each as "security + id + ,".
	/// </summary>
	public string GetCardSecurityID(string cardID, int count, bool getall)
	{
		string list = string.Empty;
		int i = 0;
		foreach (KeyValuePair<string,string> pair in cardSecurityID) {
			if(pair.Key == cardID && i < count){
				list += pair.Value + cardID + ",";
				i++;
			}
		}
		return list;
	}
	
	/// <summary>
	/// Maps the attacker and supporter areas onto the matching card type; any other area returns
	/// null without building anything.
	/// </summary>
	public GameObject GetCard(string userID, string cardID, AreaType areaType, Card.PlacedType placeType, match_Card originCard, bool hasCost = true, CardMod cardmod = null)
	{
		switch (areaType) {
		case AreaType.AttackerArea:
			return GetCard (userID, cardID, Card.CardType.Attacker, placeType, originCard, hasCost, cardmod);
		case AreaType.SupporterArea:
			return GetCard (userID, cardID, Card.CardType.Supporter, placeType, originCard, hasCost, cardmod);
		}
		return null;
	}
	
	/// <summary>
	/// Builds and registers one card object by type. Battlefield types pick one of four prefabs by
	/// rarity 0 to 3, are deactivated before setup, and charge originCard's currentCost when
	/// hasCost is true, so originCard must be given in that case.
	/// </summary>
	public GameObject GetCard(string userID, string cardID, Card.CardType cardType, Card.PlacedType placeType, match_Card originCard, bool hasCost = true, CardMod cardmod = null)
	{
		GameObject card = null;
		int rarity = 0;
		switch (cardType) {
		case Card.CardType.HandCard:
			// Spawned at (500, 500, 0); SetupCard receives the catalogue dictionary, which is
			// empty for an unknown id.
			card = Instantiate(handCardPrefab,new Vector3(500,500,0),Quaternion.identity);
			cardMaster.Add(card.GetInstanceID(),card);
			card.GetComponent<match_CardHand>().SetupCard(userID, GetCardInformation(cardID));
			break;
		case Card.CardType.Supporter:
			// GetRarity falls back to 0, the normal prefab, when the catalogue entry or its
			// "rarity" key is missing.
			rarity = GetRarity(cardID);
			if(rarity == 3) {
				card = Instantiate(battlefieldCardDefensePlatinum, new Vector3(0, 0, 0), Quaternion.identity);
			} else if(rarity == 2) {
				card = Instantiate(battlefieldCardDefenseGolden, new Vector3(0, 0, 0), Quaternion.identity);
			} else if(rarity == 1) {
				card = Instantiate(battlefieldCardDefenseSilver, new Vector3(0, 0, 0), Quaternion.identity);
			} else if(rarity == 0) {
				card = Instantiate(battlefieldCardDefenseNormal, new Vector3(0, 0, 0), Quaternion.identity);
			}
			cardMaster.Add(card.GetInstanceID(),card);
			card.SetActive(false);
			match_CardBattlefield BField = card.GetComponent<match_CardBattlefield>();
			if(cardmod == null) {
				BField.SetupCard(userID, cardID, cardType, placeType);
			} else {
				BField.SetupCard(userID, cardID, cardType, placeType, cardmod);
			}
			if(BField.card.rarity == Card.CardRarityTypes.SuperRare) {
				all_SoundController.SoundController.PlaySfx(SFX.SuperRare);
			} else {
			}
			// The cost goes to the local player's session quantum when the card belongs to the
			// local user and to the opponent's match_OpponentInfo otherwise; the local branch also
			// records the card as the last one placed.
			if(userID == all_PlayerController.localPlayer.GetUserID()) {
				match_FieldController.fieldController.SetLastPlacedCard(BField);
				if(hasCost) {
					Debug.Log("want to pay " + BField.GetCurrentValue(Card.FilterTypes.COST) + " for " + BField.gameObject.name);
				} else {
					Debug.Log("No quantum paid");
				}
				// With hasCost false the card is placed for free and originCard's cost is never
				// read.
				if(hasCost) {
					all_PlayerController.localPlayer.GetSessionInfo().DecreaseQuantum(originCard.card.currentCost);
				}
			} else {
				if(hasCost) {
					all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().DecreaseQuantum(originCard.card.currentCost);
				}
			}
			break;
		case Card.CardType.Attacker:
			rarity = GetRarity(cardID);
			if(rarity == 3) {
				card = Instantiate(battlefieldCardAttackPlatinum, new Vector3(0, 0, 0), Quaternion.identity);
			} else if(rarity == 2) {
				card = Instantiate(battlefieldCardAttackGolden, new Vector3(0, 0, 0), Quaternion.identity);
			} else if(rarity == 1) {
				card = Instantiate(battlefieldCardAttackSilver, new Vector3(0, 0, 0), Quaternion.identity);
			} else if(rarity == 0) {
				card = Instantiate(battlefieldCardAttackNormal, new Vector3(0, 0, 0), Quaternion.identity);
			}
			cardMaster.Add(card.GetInstanceID(),card);
			card.SetActive(false);
			match_CardBattlefield IField = card.GetComponent<match_CardBattlefield>();
			if(cardmod == null) {
				IField.SetupCard(userID, cardID, cardType, placeType);
			} else {
				IField.SetupCard(userID, cardID, cardType, placeType, cardmod);
			}
			if(IField.card.rarity == Card.CardRarityTypes.SuperRare) {
				all_SoundController.SoundController.PlaySfx(SFX.SuperRare);
			} else {
			}
			if(userID == all_PlayerController.localPlayer.GetUserID()) {
				match_FieldController.fieldController.SetLastPlacedCard(IField);
				if(hasCost) {
					all_PlayerController.localPlayer.GetSessionInfo().DecreaseQuantum(originCard.card.currentCost);
				}
			} else {
				if(hasCost) {
					all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().DecreaseQuantum(originCard.card.currentCost);
				}
			}
			break;
		case Card.CardType.Detailed:
			// A new detailed view is built only when cardID differs from currentDetailedCardId;
			// ResetCurrentDetailedCardId empties that id so any card can be shown again.
			if(currentDetailedCardId != cardID) {
				// Instantiate appends "(Clone)" to the prefab name, so this finds and removes an
				// earlier detailed view before the new one is created at (0, -600, 0).
				Destroy(GameObject.Find ("Card_Detailed(Clone)"));
				card = Instantiate(detailedPrefab, new Vector3(0, -600, 0), Quaternion.identity);
				card.GetComponent<match_CardDetailed>().SetupCard(GetCardInformation(cardID));
				card.GetComponent<match_CardDetailed>().StartCoroutine(card.GetComponent<match_CardDetailed>().ShowDetailed());
			}
			break;
		}
		// Runs for every card type, so the placed type is set on hand cards as well as battlefield
		// cards.
		card.GetComponent<match_Card>().card.placedType = placeType;
		// Over Photon a card played from the hand keeps the object id the match server knows it by.
		if(originCard != null && all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {
			card.GetComponent<match_Card>().cardObjectID = originCard.cardObjectID;
		}
		return card;
	}

	public void ResetCurrentDetailedCardId() {
		currentDetailedCardId = string.Empty;
	}

	/// <summary>
	/// The same first-match lookup as GetCardInformation(string), returning the stored dictionary
	/// or a new empty one.
	/// </summary>
	public Dictionary<string,object> GetCard(string cardID)
	{
		Dictionary<string,object> Card = new Dictionary<string, object>();
		object temp = null;
		string tempID = string.Empty;
		foreach (Dictionary<string,object> dic in listOfCards) {
			if(dic.TryGetValue("card_id",out temp)) {
				tempID = temp.ToString();
				if (cardID == tempID) {
					Card = dic;
					break;
				}
			}
		}
		return Card;
	}

	public Dictionary<string,int> GetPlayersCardSet() {
		return PlayersCardSet;
	}
	public void InsertDeck() {

	}

	/// <summary>
	/// Indexes all_PlayersDecks directly, so an id outside the list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public string[] GetDeck(int deckID) {
		return all_PlayersDecks[deckID];
	}

	/// <summary>
	/// Each complete string is split into battleSecID through AddPlayerCard, and its last six
	/// characters are appended to startHand in the hand's order; both lists only grow here.
	/// </summary>
	public void CreateHand(List<string> hand) {
		for(int i = 0; i < hand.Count; i++) {
			AddPlayerCard(hand[i]);
			startHand.Add(hand[i].Substring(hand[i].Length - 6, 6));
		}
	}

	/// <summary>
	/// Fills tutorialDeck and counts it as the player's session deck, where each entry is cut to
	/// its last six characters.
	/// </summary>
	public void CreateTutorialDeck() {
		PrepareTutorialDeck();
		CreateSessionDeck(tutorialDeck);
	}

	/// <summary>
	/// Reads keys card_0 to card_29, skipping missing ones, strips all whitespace from each value
	/// and counts copies per id. Example: card_0 "X", card_1 "Y", card_2 "X" give {X: 2, Y: 1}.
	/// </summary>
	public void CreateSessionDeck(Dictionary<string, object> sessionDeckInfo, bool playerDeck = true) {
		bool exists = false;
		string raw = string.Empty;
		string cardId = string.Empty;
		Dictionary<string, int>tempDeck = new Dictionary<string, int>();
		object temp = null;
		// The key range caps a session deck at 30 entries; keys from card_30 on are ignored.
		for (int i = 0; i < 30; i++) {
			if(sessionDeckInfo.TryGetValue("card_" + i, out temp)) {
				raw = Regex.Replace(temp.ToString(), @"\s+", string.Empty);
				if(playerDeck) {
					// Player entries must hold at least six characters after whitespace removal.
					cardId = raw.Substring(raw.Length - 6, 6);
				} else {
					cardId = raw;
				}
				// The first card meets an empty tempDeck and keeps exists false; after that the
				// scan always runs, so exists is reset for each card.
				foreach (KeyValuePair<string,int> dic in tempDeck) {
					if (dic.Key != cardId) {
						exists = false;
					} else {
						exists = true;
						break;
					}
				}
				if(!exists) {
					tempDeck.Add(cardId,1);
				} else {
					int count = tempDeck[cardId];
					tempDeck[cardId] = count + 1;
				}
			}
		}
		// The counts replace the earlier session deck instead of merging with it.
		if (playerDeck) {
			playersSessionDeck = tempDeck;
		} else {
			aiSessionDeck = tempDeck;
		}
	}

	/// <summary>
	/// Converts the catalogue's "rarity" entry to an int, used by GetCard to choose among prefabs 0
	/// to 3.
	/// </summary>
	private int GetRarity(string id) {
		int rarity = 0;
		Dictionary<string,object> Card = GetCardInformation(id);
		object temp = new object();
		if(Card.TryGetValue("rarity",out temp)) {
			rarity = Convert.ToInt32(temp);
		}
		return rarity;
	}
}
