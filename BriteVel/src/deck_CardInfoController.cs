/*
 * Loads the player's decks and lays out the deck-building screen. GetDeck reads every saved deck
 * into a subDeck slot and picks the active one. BuildCards fills the collection panel with pooled
 * cards the player owns, and BuildDeck splits the deck string into card ids, showing one pooled
 * view per distinct id. Start calls them in that order, and SplitDeck depends on the trailing
 * comma that BuildCards appends. The deck string and card list are shared between calls, and
 * pooled objects are returned before each rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class deck_CardInfoController : MonoBehaviour
{

    public static deck_CardInfoController cardInfoController { get; private set; }

    [SerializeField]
    GameObject buildCard;
    [SerializeField]
    GameObject deckCard;
    string FullDeck;
    string TempDeck;
    GameObject target;
    string userId;
    int deckNum;
    int lastStorednumberofCards;
    /// <summary>
    /// Ten slots indexed by deck number, so deck numbers must lie in 0–9 or the index fails.
    /// </summary>
    string[] subDeck = new string[10];
    Dictionary<string, object> cardinfo = new Dictionary<string, object>();
    List<CardBuild> DeckCardReference = new List<CardBuild>();
    List<string> Cards = new List<string>();
    string id = string.Empty;

    void Awake()
    {
        if (cardInfoController != null && cardInfoController != this)
        {
            Destroy(gameObject);
            return;
        }
        cardInfoController = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Stores the deck in its slot and also saves it and its number in PlayerPrefs as the last
    /// chosen deck, which BuildCards reads back.
    /// </summary>
    public void SetSubDeck(int value, string deck)
    {
        subDeck[value] = deck;
        PlayerPrefs.SetString("Player_Deck", deck);
        PlayerPrefs.SetInt("Deck_Number", value);
    }

    public string GetSubDeck(int value)
    {
        return subDeck[value];
    }

    public string GetTempDeck()
    {
        return TempDeck;
    }
    public void SetTempDeck(string deck)
    {
        TempDeck = deck;
    }


    void Start()
    {
        GetDeck();
        BuildCards();
        BuildDeck();

    }

    /// <summary>
    /// Reads checker card records from FullDeck and consumes the string as it goes. Each record is
    /// 43 characters, and the card id is the 6 characters after the first 36. For two records, the
    /// first pass keeps characters 36–41 and drops 43, so the second record then starts at position
    /// 0. A string shorter than checker × 43 makes Remove throw ArgumentOutOfRangeException.
    /// </summary>
    void SplitDeck(bool updateDeck = false, bool overwriteupdate = true)
    {
        string orginalID = string.Empty;
        Cards.Clear();
        int checker = 0;
        // Without updateDeck the deck is taken to be full, at the deck limit. With updateDeck, the
        // builder's current count is used when overwriteupdate is set, and otherwise the count
        // stored by the previous call.
        if (updateDeck)
        {
            checker = lastStorednumberofCards;
            if (overwriteupdate)
            {
                FullDeck = deck_DeckBuilderController.controller.GetDeckStack();
                checker = deck_DeckBuilderController.controller.GetCardNumber();
            }

        }
        else
        {
            checker = deck_DeckBuilderController.controller.GetDeckLimit();
        }
        lastStorednumberofCards = checker;
        // The whole string is saved as TempDeck before the loop consumes it, so BuildCards can
        // restore it later.
        SetTempDeck(FullDeck);
        // At the deck limit the add-card control is turned off; BuildDeck turns it back on before
        // calling here.
        if (checker == deck_DeckBuilderController.controller.GetDeckLimit())
        {
            deck_UIControllerN.UIController.TurnOnOffAddCard(false);
        }
        for (int j = 0; j < checker; j++)
        {
            orginalID = FullDeck.Remove(0, 36);
            Cards.Add(orginalID.Remove(6, orginalID.Length - 6));
            FullDeck = FullDeck.Remove(0, 43);
        }

    }
    public string GetFullDeck()
    {
        return FullDeck;
    }


    public void GetDeck()
    {
        object val = null;
        int a = 0;

        // Records with active equal to 1 set the active deck number and FullDeck; other records
        // only fill their own slot. Records without an active key contribute only user_id, and the
        // last user_id seen wins.
        foreach (Dictionary<string, object> presentInfo in all_CardManager.Cardmanager.GetDeckInfo())
        {
            if (presentInfo.TryGetValue("active", out val))
            {
                if (Convert.ToInt32(val) == 1)
                {
                    if (presentInfo.TryGetValue("deck_number", out val))
                    {
                        deckNum = Convert.ToInt32(val);
                        deck_DeckBuilderController.controller.SetActiveDeck(deckNum);
                        if (presentInfo.TryGetValue("cards_in_deck", out val))
                        {
                            subDeck[deckNum] = val.ToString();
                            FullDeck = subDeck[deckNum];
                        }
                    }

                }
                else
                {
                    if (presentInfo.TryGetValue("deck_number", out val))
                    {
                        a = Convert.ToInt32(val);
                        if (presentInfo.TryGetValue("cards_in_deck", out val))
                        {
                            subDeck[a] = val.ToString();
                        }
                    }
                }
            }
            if (presentInfo.TryGetValue("user_id", out val))
            {
                userId = val.ToString();
            }
        }
    }

    public void BuildCards(int value = 0, bool useSubdeck = false, bool tempdeck = false)
    {
        object val = null;

        ResetCardPool();

        // FullDeck comes from a subdeck slot when one other than the last saved number is
        // requested. Otherwise it comes from the saved deck string if that is non-empty, and
        // failing both it keeps its current value.
        if (useSubdeck && PlayerPrefs.GetInt("Deck_Number") != value)
        {
            FullDeck = subDeck[value];
        }
        else if (PlayerPrefs.GetString("Player_Deck") != string.Empty)
        {
            FullDeck = PlayerPrefs.GetString("Player_Deck");
            deck_DeckBuilderController.controller.SetActiveDeck(PlayerPrefs.GetInt("Deck_Number"));
        }

        if (FullDeck != string.Empty)
        {
            // The trailing comma completes the last 43-character record, so SplitDeck can drop it
            // like the others.
            FullDeck += ",";
            Debug.Log(FullDeck);
        }

        // tempdeck overrides every choice above with the string saved by the last SplitDeck, which
        // already carries its comma.
        if (tempdeck)
        {
            FullDeck = GetTempDeck();
        }

       

        Debug.Log(FullDeck);

        Dictionary<string, int> playersCards = all_CardManager.Cardmanager.GetPlayersCardSet();

        foreach (Dictionary<string, object> presentInfo in all_CardManager.Cardmanager.GetCardInformation())
        {
            // A record without card_id gets an empty id and is not shown.
            id = string.Empty;
            if (presentInfo.TryGetValue("card_id", out val))
            {
                id = val.ToString();
            }

            bool isPlayerCard = false;

            // A card is shown only if its id is a key in the player's owned set.
            foreach (KeyValuePair<string, int> item in playersCards)
            {
                if (item.Key == id)
                {
                    isPlayerCard = true;
                }
            }

            // New build cards stop being added once the builder's list holds as many cards as the
            // player owns distinct ones.
            if (isPlayerCard && deck_DeckBuilderController.controller.GetListCount() < playersCards.Count)
            {
                target = ObjPoolManager.Manager.objectPool.GetInstance(ObjectType.CardDeckBuild);
                deck_DeckBuilderController.controller.SetCardReference(id, target);
                deck_DeckBuilderController.controller.SetinfofromDB(id);
                target.GetComponent<deck_CardInfo>().Setup(presentInfo);
                deck_DeckBuilderController.controller.listOfDeckCards.Add(target.GetComponent<deck_CardInfo>());
                target.transform.localScale = new Vector3(1, 1);
                target.transform.SetParent(deck_UIControllerN.UIController.GetBuildCardH(), false);
            }
            // Runs once per card record: value 0 uses the active deck's number, and any other
            // value is passed on as the deck number.
            if (value == 0)
            {
                deck_DeckBuilderController.controller.SetUserDetails(userId, deck_DeckBuilderController.controller.GetActiveDeck());
            }
            else
            {
                deck_DeckBuilderController.controller.SetUserDetails(userId, value);
            }
        }
    }

    public void ResetDeck()
    {
        ResetDeckPool();
        deck_DeckBuilderController.controller.RemoveAllCards();
    }

    public void BuildDeck(bool updateDeck = false, bool overwriteupdate = true)
    {
        deck_UIControllerN.UIController.TurnOnOffAddCard(true);
        SplitDeck(updateDeck, overwriteupdate);
        ResetDeck();
        Debug.Log("COOOOOOOOOOOOOUNT : " + Cards.Count);
        for(int a=0;a<Cards.Count; a++)
        {
            id = Cards[a];
            bool foundCard = false;
            int foundIndex = 0;

            for (int t = 0; t < DeckCardReference.Count; t++)
            {
                if (DeckCardReference[t].cardid == id)
                {
                    foundCard = true;
                    foundIndex = t;
                }
            }

            // A repeated id reuses the view already created via AddCard, so copies of one card
            // share a single pooled object.
            if (!foundCard)
            {
                
                target = ObjPoolManager.Manager.objectPool.GetInstance(ObjectType.CardDeckView);
                target.GetComponent<deck_CardInfo>().Setup(all_CardManager.Cardmanager.GetCardInformation(Cards[a]));
                // In update mode a new view gets ResetCard instead of AddCard.
                if (updateDeck)
                {
                    target.GetComponent<deck_CardInfo>().ResetCard();                   
                }
                else
                {
                    target.GetComponent<deck_CardInfo>().AddCard();
                }
						target.transform.SetParent(deck_UIControllerN.UIController.GetDeckCardH(), false);
                target.transform.localScale = new Vector3(1, 1);
                DeckCardReference.Add(new CardBuild(target,id));
            }
            else
            {
				
                DeckCardReference[foundIndex].cardreference.GetComponent<deck_CardInfo>().AddCard();
            }

        }
    }


    /// <summary>
    /// Returns every deck view to the pool and forgets them, so BuildDeck's duplicate lookup starts
    /// empty.
    /// </summary>
    void ResetDeckPool()
    {
        for (int a = 0; a < DeckCardReference.Count; a++)
        {
            ObjPoolManager.Manager.ReturnObject(DeckCardReference[a].cardreference, ObjectType.CardDeckView, false);
        }
        DeckCardReference.Clear();
    }

    /// <summary>
    /// Returns every build card to the pool, then clears the builder's list so BuildCards starts
    /// from nothing.
    /// </summary>
    void ResetCardPool()
    {
        for(int a=0; a < deck_DeckBuilderController.controller.GetCardList().Count; a++)
        {
            ObjPoolManager.Manager.ReturnObject(deck_DeckBuilderController.controller.GetCardList()[a].cardreference, ObjectType.CardDeckBuild, true);
        }
        deck_DeckBuilderController.controller.GetCardList().Clear();
    }
}
