/*
 * Sets this card row's minimum layout size to 448 by 112, scaled by the deck UI screen ratio, once
 * at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class deck_SetupCard : MonoBehaviour {

    LayoutElement Card;

    // Use this for initialization
    void Start () {
        Card = gameObject.GetComponent<LayoutElement>();
        Card.minWidth = 448 * deck_UIController.UIController.GetScreenRatio();
        Card.minHeight = 112 * deck_UIController.UIController.GetScreenRatio();
	}
}
