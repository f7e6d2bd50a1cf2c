/*
 * Sizes a GridLayoutGroup's cells and spacing once at Start, according to the page type and the
 * screen ratio. Every base pixel size is multiplied by the ratio, and 0.7 is the breakpoint
 * between the two layouts.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * @brief Responsible for sizing a card script
 */
public class deck_SetupCardPage : MonoBehaviour {

    GridLayoutGroup deckGrid;
    /// component to be resized
    public CardGroups CardpageType = CardGroups.Invalid;    //!< the type of card to be setup 
    // Use this for initialization
    void Start ()
    {
        // CardpageType defaults to Invalid, and Invalid or any other unlisted type falls through
        // to the last branch: 312-pixel cells with 16 by 70 spacing.
        deckGrid = gameObject.GetComponent<GridLayoutGroup>();

        // setup differently depending on the page type
        if (CardpageType == CardGroups.CardCollection)
        {
            // resize based off screen ratioo
            if (menu_UiController.UIController.GetScreenRatio() < 0.7)
            {
                // Collection pages below a ratio of 0.7 get 196-pixel cells, so a ratio of 0.5
                // yields 98 by 98 cells with 7 by 5.5 spacing.
                deckGrid.cellSize = new Vector2(196 * menu_UiController.UIController.GetScreenRatio(), 196 * menu_UiController.UIController.GetScreenRatio());
                deckGrid.spacing = new Vector2(14 * menu_UiController.UIController.GetScreenRatio(), 11 * menu_UiController.UIController.GetScreenRatio());
            }
            else
            {
                // At a ratio of 0.7 or above, collection pages are fixed at four columns with
                // smaller 147-pixel cells.
                deckGrid.constraintCount = 4;
                deckGrid.cellSize = new Vector2(147 * menu_UiController.UIController.GetScreenRatio(), 147 * menu_UiController.UIController.GetScreenRatio());
                deckGrid.spacing = new Vector2(11 * menu_UiController.UIController.GetScreenRatio(), 11 * menu_UiController.UIController.GetScreenRatio());
            }
        }
        else if (CardpageType == CardGroups.CardDeck || CardpageType == CardGroups.CardBuild)
        {
            // resize based of screen ratio
            if (menu_UiController.UIController.GetScreenRatio() > 0.7)
            {
                // Deck and build pages switch only when the ratio is strictly above 0.7, so
                // exactly 0.7 takes the larger 347-pixel layout below.
                deckGrid.cellSize = new Vector2(284 * menu_UiController.UIController.GetScreenRatio(), 284 * menu_UiController.UIController.GetScreenRatio());
                deckGrid.spacing = new Vector2(13 * menu_UiController.UIController.GetScreenRatio(), 11 * menu_UiController.UIController.GetScreenRatio());
            }
            else
            {
                deckGrid.cellSize = new Vector2(347 * menu_UiController.UIController.GetScreenRatio(), 347 * menu_UiController.UIController.GetScreenRatio());
                deckGrid.spacing = new Vector2(9 * menu_UiController.UIController.GetScreenRatio(), 9 * menu_UiController.UIController.GetScreenRatio());
            }
        }
        else
        {
            // resize based off screen ratio
            deckGrid.cellSize = new Vector2(312 * deck_UIController.UIController.GetScreenRatio(), 312 * deck_UIController.UIController.GetScreenRatio());
            // This fallback reads the ratio from deck_UIController, while the other branches read
            // it from menu_UiController.
            deckGrid.spacing = new Vector2(16 * deck_UIController.UIController.GetScreenRatio(), 70 * deck_UIController.UIController.GetScreenRatio());
        }
    }
}
