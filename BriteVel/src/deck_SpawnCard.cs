using UnityEngine;
using UnityEngine.UI;

/**
 * @class deck_SpawnCard
 * @brief Spawns a card for the pagination of the cards
 */
public class deck_SpawnCard : MonoBehaviour {

    [SerializeField] GameObject deckcard;           //!< the deckcard object drag prefab
    [SerializeField] GameObject cardZoom;           //!< the card zoom object drag prefab
    deck_CardInfo cardinfo;                         //!< the card info script
    Transform DeckPanel;                            //!< the transform of the deck panel
    int cardID;                                     //!< the card id of the card
    int cardNum;                                    //!< the number of cards
    Text CardName;                                  //!< the name of the cards
    Text CardNum;                                   //!< the number of cards in deck

    /**
     * intializes the cardinfo, name, num, and deck panel
     */
    private void Awake()
    {
        // Finds child objects by name, so children named "Text" and "Number" must exist.
        DeckPanel = deck_UIController.UIController.GetDeckCardsHolder();
        var buffer = transform.Find("Text");
        CardName = buffer.GetComponent<Text>();
        buffer = transform.Find("Number");
        CardNum = buffer.GetComponent<Text>();
        cardinfo = GetComponent<deck_CardInfo>();
    }

    /**
     * @brief Gets the current card amount in deck
     * 
     * @return int current card amount
     */
    public int GetCurrentCardNum()
    {
        // Deck entries are found by the name "Card <id>", which AddCardtoDeck gives them; no entry
        // means zero copies.
        var buffer = GameObject.Find("Card " + cardinfo.GetCardID());

        if (buffer == null)
            return 0;
        else
            return buffer.GetComponent<deck_CardinDeck>().GetCardNum();
    }

    /**
     * @brief For multipurpose programming
     * 
     * @param detail used for extension
     * @return int the information 
     */
    public int GetCardDetails(int detail)
    {
        // Always returns 0 whatever detail is.
        return 0;
    }

    /**
     * @brief Increments the card amount and highlights the card
     * 
     */
    public void IncrementCardNum()
    {
        // Assumes the "Card <id>" entry exists; callers create it first when the count is zero.
        var buffer = GameObject.Find("Card " + cardinfo.GetCardID());
        buffer.GetComponent<deck_CardinDeck>().AddCardNum();
        buffer.GetComponent<deck_CardinDeck>().CardHighlightOn();
    }

    /**
     * @brief Shows the card in a zoom pane
     * 
     */
    public void ShowCard()
    {
        var cardBuffer = Instantiate(cardZoom);
        cardBuffer.GetComponentInChildren<deck_CardInfo>().Setup(all_CardManager.Cardmanager
            .GetCardInformation(cardinfo.GetOrigCardID()));
        cardBuffer.transform.localScale = new Vector3(1f, 1f, 1f);
        cardBuffer.transform.SetParent(deck_UIController.UIController.GetDeckbuilderCanvas(), false);
    }

    /**
     * @brief Adds a card to the deck
     * 
     */
    public void AddCardtoDeck()
    {
        var cardBuffer = Instantiate(deckcard);
        cardBuffer.GetComponent<deck_CardinDeck>().Setup(all_CardManager.Cardmanager.GetCardInformation(cardinfo.GetOrigCardID()));
        // Naming the entry by card ID is what later lookups depend on; two live entries with one
        // ID would make lookups pick either.
        cardBuffer.GetComponent<deck_CardinDeck>().SetGameObjName("Card " + cardinfo.GetCardID().ToString());
        // false keeps local layout values so the entry fits the deck panel's layout.
        cardBuffer.transform.SetParent(DeckPanel, false);
        deck_UIController.UIController.NormalizeScroll();
    }


}
