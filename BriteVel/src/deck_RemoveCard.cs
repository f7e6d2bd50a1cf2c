using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/**
 * @class deck_RemoveCard
 * @brief Removes cards from the deck
 */
public class deck_RemoveCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Static so the drop handlers can reach the dragged card; only one drag at a time is tracked.
    /// </summary>
    public static GameObject cardBeingDragged;      //!< the card currently being dragged
    Vector3 startPosition;                          //!< used to essentially move back the card
    Transform startParent;                          //!< used to essentially move back the card
    GameObject OuterPanel;                          //!< the outer panel of the deck
    GameObject OuterPanelController;                //!< the outer panel leftmenu side
    [SerializeField] GameObject spawnTarget;        //!< the spawning object prefab
    [SerializeField] GameObject cardZoom;           //!< the zoom object prefab
    GameObject targetDuplicate;                     //!< the duplicate created
    deck_CardinDeck duplicateCard;                  //!< the card info component

    /** 
     * Grabs the panel and panelcontroller gameobjects
     */
    private void Awake()
    {
        OuterPanel = deck_UIController.UIController.GetOuterPanel();
        OuterPanelController = deck_UIController.UIController.GetOuterPanelController();
    }

    /**
     * @brief If a drag is started
     * 
     * @param eventData 
     */
    public void OnBeginDrag(PointerEventData eventData)
    {
        //hooray SRP
        cardBeingDragged = gameObject;          
        // Kept so the card can snap back if no drop handler reparented it.
        startPosition = transform.position;     
        startParent = transform.parent;         
        // Turns off raycast blocking on the dragged card so drop targets under it get the drop,
        // and sets onTransfer so deck_DeckAdd ignores it.
        SetCard(false);
        SetPanels(true);
        // The original stays in place; a one-count copy follows the cursor instead.
        SpawnDuplicate();
    }

    /**
     * @brief Brings duplicate along with cursor and switches icons
     * 
     * @param eventData 
     */
    public void OnDrag(PointerEventData eventData)
    {
        // Only x and y are kept, so the duplicate's z is 0 regardless of the camera depth.
        targetDuplicate.transform.position = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
            Camera.main.ScreenToWorldPoint(Input.mousePosition).y);

        //UI ID
        if (targetDuplicate.transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(1,0,0)).x * 0.309)
        {
            duplicateCard.SwitchIcons(true);
        }
        else
        {
            duplicateCard.SwitchIcons(false);
        }
    }

    /**
     * @brief on drag end, restores card position and resets panels, deletes duplicate
     * 
     * @param eventData 
     */
    public void OnEndDrag(PointerEventData eventData)
    {
        // An unchanged parent means no drop target took the card, so it goes back to where it
        // started.
        if (transform.parent == startParent)
        {
            transform.position = startPosition;
        }
        SetCard(true);
        SetPanels(false);
        // Runs after a successful drop too, so the duplicate never outlives the drag.
        DeleteDuplicate();
    }

    /**
     * @brief Spawns a duplicate card for visual const
     * 
     */
    private void SpawnDuplicate()
    {
        targetDuplicate = Instantiate(spawnTarget, gameObject.transform.position, gameObject.transform.rotation);
        duplicateCard = targetDuplicate.GetComponent<deck_CardinDeck>();
        // Built from the original card ID, while the ID set below copies the deck card's own ID.
        duplicateCard.Setup(all_CardManager.Cardmanager.GetCardInformation(GetComponent<deck_CardinDeck>().GetOrigCardID()));
        // for visual const
        duplicateCard.SetCardID(GetComponent<deck_CardinDeck>().GetCardID());
        // Shows a count of one, the single copy being dragged.
        duplicateCard.SetCardNum(1);
        // lossyScale is copied so the duplicate matches the on-screen size of the original after
        // reparenting.
        targetDuplicate.transform.localScale = gameObject.transform.lossyScale;
        // True keeps the world position while moving it under the deck holder list, where
        // DeleteDuplicate looks for it.
        targetDuplicate.transform.SetParent(deck_UIController.UIController.GetDeckHolderList(), true);
    }

    /**
     * @brief Deletes the duplicate card
     * 
     */
    private void DeleteDuplicate()
    {
        // Destroys the first deck_DestroyCard under the deck holder list, which is taken to be
        // this drag's duplicate.
        deck_UIController.UIController.GetDeckHolderList().GetComponentInChildren<deck_DestroyCard>().DestroyDuplicate();
    }

    /**
     * @brief Shows the card in a zoom pane
     * 
     */
    public void ShowCard()
    {
        var cardBuffer = Instantiate(cardZoom);
        cardBuffer.GetComponentInChildren<deck_CardInfo>().Setup(all_CardManager.Cardmanager
            .GetCardInformation(GetComponent<deck_CardinDeck>().GetOrigCardID()));
        // Scale is reset to one before parenting; false keeps local values so the zoom pane sits
        // in canvas space.
        cardBuffer.transform.localScale = new Vector3(1f, 1f, 1f);
        cardBuffer.transform.SetParent(deck_UIController.UIController.GetDeckbuilderCanvas(), false);
    }

    /** 
     * Member functions
     */

    // sets raycast target
    private void SetCard(bool value)
    {
        // Also hides or shows the card's count and sets onTransfer, which deck_DeckAdd checks on
        // drop.
        GetComponent<CanvasGroup>().blocksRaycasts = value;
        GetComponent<deck_CardinDeck>().SetNum(value);
        deck_DeckAdd.onTransfer = !value;
    }

    // Sets the top bottom overriden sorting and the highlight
    private void SetPanels(bool value)
    {
        // Panels move to the top while dragging and back down after, with the Remove highlight
        // shown only during the drag.
        if (value)
        {
            OuterPanel.GetComponent<TogglePanel>().MoveTop();
            OuterPanelController.GetComponent<TogglePanel>().MoveTop();
            deck_DeckBuilderController.controller.TurnOnHighlight((int)HighlightButton.Remove);
        }
        else
        {
            deck_DeckBuilderController.controller.TurnOffHighlight();
            OuterPanel.GetComponent<TogglePanel>().MoveBottom();
            OuterPanelController.GetComponent<TogglePanel>().MoveBottom();
        }
    }


}
