using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drop target for cards dragged in from the card pages; drops of cards already in the deck are
/// ignored via onTransfer.
/// </summary>
public class deck_DeckAdd : MonoBehaviour, IDropHandler
{
    /// <summary>
    /// Set once the deck-full warning is spawned so repeated drops on a full deck spawn only one
    /// warning; nothing in this class resets it.
    /// </summary>
    public static bool warnSent = false;
    /// <summary>
    /// True while a card from the deck itself is being dragged, set by deck_RemoveCard, so such a
    /// drop adds nothing.
    /// </summary>
    public static bool onTransfer = false;

    deck_SpawnCard targetCard;
    int targetID;
    string targetOrigID = string.Empty;
    string DeckStack = string.Empty;

    // get event data and add card to deck, if card is dropped
    public void OnDrop(PointerEventData eventData)
    {
        // Fetched before the onTransfer check, so the deck_SpawnCard lookup runs even when the
        // drop is ignored.
        targetCard = deck_AddCardDrag.cardSelected.GetComponent<deck_SpawnCard>();
        // if a card from the deck is not being transferred
        if (!onTransfer)
        {
            targetID = deck_AddCardDrag.cardSelected.GetComponent<deck_CardInfo>().GetCardID();
            targetOrigID = deck_AddCardDrag.cardSelected.GetComponent<deck_CardInfo>().GetOrigCardID();
            // Deck limit counts all cards; the per-card limit below counts copies of one card.
            if (deck_DeckBuilderController.controller.GetCardNumber() < deck_DeckBuilderController.controller.GetDeckLimit())
            {
                Debug.Log("CARD DROPPED");
                // if there is currently no card in the deck, add card
                if (targetCard.GetCurrentCardNum() == 0)
                {
                    // With zero copies no deck entry exists yet, so one is created first; AddCard
                    // then raises its count, which IncrementCardNum finds by name.
                    targetCard.AddCardtoDeck();
                    AddCard();
                }
                // if card does not exceed upper limit
                else if (targetCard.GetCurrentCardNum() < deck_DeckBuilderController.controller.GetCardLimit())
                {
                    AddCard();
                }
                // if the same card has reached the upper limit
                else
                {
                    string mssg = "Can't add same card again. Max " + deck_DeckBuilderController.controller.GetCardLimit() + 
                        " per deck.";
                    deck_DeckBuilderController.controller.ShowMessage(mssg, (int)BasicButton.OK);
                }
                
            }
            else
            {

                // if warning warn not sent, spawn warning
                if (!warnSent)
                {
                    // Only the deck-full branch uses a spawned warning; the per-card limit goes
                    // through ShowMessage instead.
                    var mssg = Instantiate(deck_UIController.UIController.GetWardMssg((int)deck_Messages.MAX1));
                    mssg.transform.SetParent(deck_UIController.UIController.GetDeckbuilderCanvas(), false);
                    warnSent = true;
                }
                Debug.Log("DECK FULL");
            }
        }
    }

    // increments the card count in the deck and adds the card to the deck being built
    void AddCard()
    {
        targetCard.IncrementCardNum();
        deck_DeckBuilderController.controller.CardAdded(targetOrigID);
    }
}
