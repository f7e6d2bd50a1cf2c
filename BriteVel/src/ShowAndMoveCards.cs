/*
 * Plays the pack-opening sequence one step per click, driven by the static counter. At −1 it
 * starts the tear animation. MoveHorizontal sets the counter to 0, and from 0 to 5 each click
 * reveals the next of five cards and returns the previous one. At 6 all cards shrink away, and at
 * 7 the shop UI is told the pack is finished and the pack is destroyed. Start loads the five cards
 * for the current pack.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ShowAndMoveCards : MonoBehaviour {

    [SerializeField] MoveHorizontal[] TearPack;

    public Mask[] CardMask;
    [SerializeField] GameObject Hand;
    public GameObject Pack;
    public GameObject[] NewCards;
    public RectTransform[] Waypoints;
    public RectTransform[] Endpoints;
    /// <summary>
    /// This is static so that MoveHorizontal can advance it from outside.
    /// </summary>
    public static int counter;

    RectTransform[] Cards = new RectTransform[5];
    bool Animate = true;

	// Use this for initialization
	void Start () {
        // The sequence starts in the tearing stage. It stays at −1 until a MoveHorizontal without
        // Delay sets it to 0.
        counter = -1;
        GetNewCards();
        for (int i = 0; i < 5; i++)
        {
            Cards[i] = NewCards[i].GetComponent<RectTransform>();
        }
	}
	
	// Update is called once per frame
	void Update () {
       // GetMouseButton is true on every frame the button is held. The Animate gate means only one
       // step runs at a time.
       if (Input.GetMouseButton(0) == true)
       {
           ShowCard();
       }
	}

    void ShowCard()
    {
        if (Animate)
        {
            StartCoroutine(MoveCards());
        }
    }

    IEnumerator MoveCards()
    {
        Animate = false;
        // This stage enables four TearPack movers, so TearPack needs at least four entries, and it
        // removes the hand. The counter itself is not changed here.
        if(counter == -1)
        {
            for (int i = 0; i < 4; i++)
            {
                TearPack[i].enabled = true;
            }
            Destroy(Hand.gameObject);
        }
        else if (counter < 6 && counter >= 0)
        {
            // From the second card on, the previous card first scales back to 1 and moves to its
            // own endpoint.
            if (counter > 0)
            {
                yield return StartCoroutine(EndLerp(counter - 1, counter - 1));
            }
            yield return new WaitForSeconds(1f);

            // At counter 5 there is no sixth card. The step only returns card 4 and advances the
            // counter to 6.
            if (counter < 5)
            {
                // Each card passes through Waypoints 0, 1 and 2. Its mask is disabled before the
                // last leg, which reveals the card, and that leg also scales it to 2.
                yield return StartCoroutine(CallLerp(counter, 0, 0.15f));
                yield return new WaitForSeconds(0.15f);
                yield return StartCoroutine(CallLerp(counter, 1, 0.25f));
                yield return new WaitForSeconds(0.15f);
                CardMask[counter].enabled = false;
                yield return new WaitForSeconds(0.1f);
                yield return StartCoroutine(CallLerp(counter, 2, 0.5f, true));
                yield return new WaitForSeconds(0.5f);
            }
            counter++;
        }
        else if (counter == 6)
        {
            for (int i = 0; i < 5; i++)
            {
                // All five cards shrink to zero and move to Endpoints[5] over 1 second, so
                // Endpoints needs six entries.
                Tween myTween = Cards[i].transform.DOScale(new Vector3(0, 0), 1f);
                Tween myTween2 = Cards[i].transform.DOLocalMove(new Vector3(
                    Endpoints[5].anchoredPosition.x, 
                    Endpoints[5].anchoredPosition.y), 
                    1);
            }

            yield return new WaitForSeconds(0.5f);
            counter++;
        }
        else if (counter == 7)
        {
            Shop_UIController.UIController.FinishedOpenPack();
            DestroyPack();
            // Counter 8 matches no branch, so later clicks do nothing except reset Animate.
            counter++;
            // During the shop tutorial (tutorialFlag 5), it is advanced through BuySetDone.
            if (all_ConnectionController.Connectioncontroller.tutorialFlag == (int)Tutorial.ShopTutorial)
            {
                ShopTutorial.shopTutorial.BuySetDone();
            }
        }
        Animate = true;
        yield return null;
    }

    void DestroyPack()
    {
        Destroy(Pack);
    }

    void GetNewCards()
    {
        string cardid = string.Empty;

        int i = 0;
        int x = 0;
        int y = 0;

        foreach (KeyValuePair<int, string> card in all_CardManager.Cardmanager.GetNewCards())
        {
            // Only the block of five cards for the current pack is kept: indices 5(N−1) to 5N−1
            // when N packs are to be opened. For example, N = 2 uses entries 5 to 9 of the
            // new-cards list.
            if (i < ((5 * Shop_UIController.UIController.GetNumberOfPacksToOpen() )) && i >= ((Shop_UIController.UIController.GetNumberOfPacksToOpen()-1)*5))
            {
                string cardt = card.Value;
                Debug.Log("CARD ID: " + cardt);
                cardid = cardt.ToString();
                NewCards[y].GetComponentInChildren<deck_CardInfo>().Setup(all_CardManager.Cardmanager.GetCard(cardt));
                y++;
            }
            i++;
        }
    }

    IEnumerator CallLerp(int cardNum, int destNum, float duration, bool sizeChange = false)
    {
        // The move tween always lasts 1 second. The duration argument only sets the scale tween's
        // length.
        Tween myTween = Cards[cardNum].transform.DOLocalMove(new Vector3(
            Waypoints[destNum].anchoredPosition.x,
            Waypoints[destNum].anchoredPosition.y),
            1);

        if (sizeChange)
        {
            Tween myTween2 = Cards[cardNum].transform.DOScale(new Vector3(2f,2f), duration);
        }

        // The coroutine returns after one frame while the tweens keep running, so the waits in
        // MoveCards set the pacing.
        yield return new WaitForEndOfFrame();
    }

    IEnumerator EndLerp(int cardNum, int destNum)
    {
        Tween myTween = Cards[cardNum].transform.DOScale(new Vector3(1f,1f), .5f);
        Tween myTween2 = Cards[cardNum].transform.DOLocalMove(new Vector3(
            Endpoints[destNum].anchoredPosition.x,
            Endpoints[destNum].anchoredPosition.y),
            .5f);
        yield return new WaitForEndOfFrame();
    }
}
