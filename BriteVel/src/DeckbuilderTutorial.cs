/*
 * Drives the deck builder tutorial as a single shared instance: each step method starts a numbered
 * dialogue on the menu conversation controller, and some of them switch highlights from the
 * finished step to the next. The highlight methods show or hide an overlay image and make the
 * matching button interactable. For the two deck counters they also tween the counter down to
 * local y -150 at 1.5x scale, or back to a resting y at 1x. HighlightDeckNum2(false) reuses the
 * resting y that HighlightDeckNum1(false) stores in positiony, so the order of these calls decides
 * where totalCards2 returns.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// DeckTutorial

public class DeckbuilderTutorial : MonoBehaviour {

    public Image cardNumH, cardNumH2, addCardH, blueNumH, lastCardH, updateDeckH, saveDeckH;
    public Button addCardbtn, Cardbtn, Updatebtn, Savebtn;
    public GameObject totalCards, totalCards2;
    public Transform position;
    public float positiony;
    /// <summary>
    /// Set by Awake to the first instance; later instances destroy themselves.
    /// </summary>
    public static DeckbuilderTutorial deckTutorial { get; private set; }
    public static bool movedone = false;

    void Awake()
    {
        // A duplicate destroys its object and returns, so deckTutorial keeps the first one.
        if (deckTutorial != null && deckTutorial != this)
        {
            Destroy(gameObject);
            return;
        }
        deckTutorial = this;
    }



    public void AddCard()
    {
        menu_ConversationController.ConversatioController.StartConversation(2004, false);
    }
    public void AddLastCard()
    {
        menu_ConversationController.ConversatioController.StartConversation(2006, false);
        // Moves the player on to the second deck counter and takes the highlight off the last
        // card.
        HighlightDeckNum2(true);
        HighlightLastCard(false);
    }
    public void UpdateDeck()
    {
        menu_ConversationController.ConversatioController.StartConversation(2007, false);
        HighlightUploadDeck(false);
    }
    public void SaveDeck()
    {
        // The DeckTutorial flag is recorded before dialogue 2008 starts.
        all_ConnectionController.Connectioncontroller.UpdateTutorialFlag(Tutorial.DeckTutorial);
        menu_ConversationController.ConversatioController.StartConversation(2008, false);
        HighlightSaveDeck(false);
    }


    public void HighlightDeckNum1(bool value)
    {

        cardNumH.gameObject.SetActive(value);
        if (value)
        {
            // Duration 1 second, no snapping; the move and the scale tween run together.
            totalCards.transform.DOLocalMoveY(-150, 1, false);
            totalCards.transform.DOScale(new Vector3(1.5f, 1.5f), 1);
        }
        else
        {
            // Reads the resting height from the position marker and keeps it in positiony for
            // HighlightDeckNum2.
            positiony = position.localPosition.y;
            totalCards.transform.DOLocalMoveY(positiony, 1, false);
            totalCards.transform.DOScale(new Vector3(1, 1), 1);
        }

    }
    public void HighlightAddCard(bool value)
    {
        // The button is made interactable whether the highlight is being shown or hidden.
        addCardbtn.interactable = true;
        addCardH.gameObject.SetActive(value);
    }
    public void HighlightDeckNum2(bool value)
    {
        cardNumH2.gameObject.SetActive(value);
        if (value)
        {
            totalCards2.transform.DOLocalMoveY(-150, 1, false);
            totalCards2.transform.DOScale(new Vector3(1.5f, 1.5f), 1);
        }
        else
        {
            // Uses whatever positiony holds, which is the inspector value until
            // HighlightDeckNum1(false) has run.
            totalCards2.transform.DOLocalMoveY(positiony, 1, false);
            totalCards2.transform.DOScale(new Vector3(1, 1), 1);
        }
    }

    public void HighlightBlueNum(bool value)
    {
        blueNumH.gameObject.SetActive(value);
    }
    public void HighlightLastCard(bool value)
    {
        // As with the other highlight methods, hiding the highlight still leaves the button
        // interactable.
        Cardbtn.interactable = true;
        lastCardH.gameObject.SetActive(value);
    }
    public void HighlightUploadDeck(bool value)
    {
        Updatebtn.interactable = true;
        updateDeckH.gameObject.SetActive(value);
    }
    public void HighlightSaveDeck(bool value)
    {
        Savebtn.interactable = true;
        saveDeckH.gameObject.SetActive(value);
    }
}
