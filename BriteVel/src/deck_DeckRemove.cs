using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drop target that takes one copy of a dragged deck card out of the deck.
/// </summary>
public class deck_DeckRemove : MonoBehaviour, IDropHandler {

    public void OnDrop(PointerEventData eventData) 
    {
        deck_CardinDeck targetCard = deck_RemoveCard.cardBeingDragged.GetComponent<deck_CardinDeck>();


        // if card exists on deck
        if (deck_DeckBuilderController.controller.GetCardNumber() > 0)
        {
            Debug.Log("CARD REMOVED");
            string cardName = string.Empty;

            // Restore runs before the count check, so it happens for the last copy too, and the
            // copy leaves the deck being built.
            targetCard.RestoreCards();
            deck_DeckBuilderController.controller.CardRemoved(targetCard.GetOrigCardID());
            // if there are more than 1 card in deck, reduce by one
            if (targetCard.GetCardNum() > 1)
            {
                targetCard.SubtractCardNum();
            }
            // if only one left in deck, destroy the card object
            else
            {
                // Removing the last copy destroys the whole entry; the short delay defers the
                // destroy past this event.
                Destroy(deck_RemoveCard.cardBeingDragged, 0.01f);
            }
        }
        else
        {
            Debug.Log("DECK EMPTY");
        }

    }
}
