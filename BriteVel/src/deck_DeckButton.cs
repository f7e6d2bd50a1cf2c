using UnityEngine;
using UnityEngine.UI;

public class deck_DeckButton : MonoBehaviour
{
    public Text buttonText;
    public int deckNumber;

    //sets the deck button number
    public void SetDeckNumber(int deckN)
    {
        deckNumber = deckN;
        buttonText.text = "Deck " + deckN.ToString();
    }

    //sets the deckbutton text
    public void SetText(string textToSet)
    {
        buttonText.text = textToSet;
    }

    //sets the chosen deck name on the parent's text
    public void OnClick() 
    {
        // Writes to the first Text found two levels up, which is assumed to be the chosen-deck
        // label rather than this button's own text.
        transform.parent.parent.GetComponentInChildren<Text>().text = "Deck " + deckNumber.ToString();
    }
}
