/*
 * Runs the shop tutorial as a single shared instance. It fades the shop button to white and its
 * highlight to red after a one-second delay, then enables the button and starts a color ping-pong
 * on the highlight. BuySetDone records the shop tutorial flag, starts the next dialogue and turns
 * off the card set highlight. CleanSet empties the set container except for its first child.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopTutorial : MonoBehaviour
{


    public Image shopButton;
    public Image shopHighlight;
    public Transform setShop;
    public Shop_ItemInfo cardSet;

    public static ShopTutorial shopTutorial { get; private set; }

    void Awake()
    {
        if (shopTutorial != null && shopTutorial != this)
        {
            Destroy(gameObject);
            return;
        }
        shopTutorial = this;
    }

    public void ShowShopButton()
    {
        StartCoroutine(AnimShopButton());
    }

    IEnumerator AnimShopButton()
    {
        yield return new WaitForSeconds(1);
        float animTime = 0.8f;
        float timer = 0;

        Color startColor = shopButton.color;
        Color highlightStart = shopHighlight.color;
        // The loop ends at 0.64 s with a lerp factor of 0.8; the button's final white is set after
        // the loop.
        while ((timer / animTime) < animTime)
        {
            shopButton.color = Color.Lerp(startColor, Color.white, Mathf.Clamp01(timer / animTime));
            shopHighlight.color = Color.Lerp(highlightStart, Color.red, Mathf.Clamp01(timer / animTime));
            timer += Time.deltaTime;
            yield return null;
        }
        shopButton.GetComponent<Button>().enabled = true;
        shopHighlight.GetComponent<all_GameObjectUtils>().StartColorPingPong();
        shopButton.color = Color.white;
        yield return null;
    }

    public void BuySetDone()
    {
        // Records that the shop tutorial is finished before the deck builder's dialogue starts.
        all_ConnectionController.Connectioncontroller.UpdateTutorialFlag(Tutorial.ShopTutorial);
        menu_ConversationController.ConversatioController.StartConversation(1002, false);
        cardSet.TurnOnOffHighlight(false);
    }

    public void CleanSet()
    {
        // Counts down from childCount to 2, so child 0 is kept; with 4 children it destroys
        // indices 3, 2 and 1.
        for (int i = setShop.childCount; i > 1; i--)
        {
            Destroy(setShop.GetChild(i - 1).gameObject);
        }
    }


}
