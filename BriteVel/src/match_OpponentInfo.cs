/*
 * Keeps the opponent's deck, hand and skill bar counts, and manages the card objects shown for the
 * opponent's hand. Deck count changes are pushed straight to the match_UiController on the main
 * camera. Removing or stealing a hand card picks a random card object, passes it the running
 * cardsToPlay counter and drops it from the list. ReorderEnemyHand then starts a coroutine that
 * waits, spreads the remaining cards around x = 0 and sets their layers. CleanEnemyCardHand
 * returns the objects to the pool before the list is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class match_OpponentInfo : match_Session
{
    int numberOfCardsInHand = 0;
    int numberOfSkillsInSkillbar = 0;
    /// <summary>
    /// Starts at 30 until SetNumberOfCardsInDeck assigns it; ReduceNumberOfCardsInDeck subtracts
    /// with no lower bound.
    /// </summary>
    int numberOfCardsInDeck = 30;

    /// <summary>
    /// Starts at -1 and is incremented before each removal, so the first removed card receives 0,
    /// the next 1, and so on.
    /// </summary>
    public int cardsToPlay = -1;

    /// <summary>
    /// GetEnemySkillObjects hands out this same list object, so callers' changes show up here.
    /// </summary>
    public List<GameObject> enemySkillCards = new List<GameObject>();
    /// <summary>
    /// In the order added; when laid out, index 0 sits furthest right and the last index furthest
    /// left.
    /// </summary>
    private List<GameObject> enemyCardsinHand = new List<GameObject>();

    public int GetNumberOfCardsInDeck()
    {
        return numberOfCardsInDeck;
    }

    public void SetCardstoPlay(int value)
    {
        // Adds to the counter rather than assigning it; for example, -1 with a value of 2 gives 1.
        cardsToPlay += value;
    }

    public void ReduceNumberOfCardsInDeck(int value)
    {
        numberOfCardsInDeck -= value;
        // Needs Camera.main to exist and carry a match_UiController, or this call throws.
        Camera.main.GetComponent<match_UiController>().UpdateEnemysDeckNumber(numberOfCardsInDeck);
    }
    public void SetNumberOfCardsInDeck(int cardsInDeck)
    {
        numberOfCardsInDeck = cardsInDeck;
        Camera.main.GetComponent<match_UiController>().UpdateEnemysDeckNumber(numberOfCardsInDeck);
    }

    public int GetNumberOfCardsInHand()
    {
        // Reads listOfCardsInHand, so the setters below, which change numberOfCardsInHand, do not
        // alter this result.
        return listOfCardsInHand.Count;
    }
    public void SetNumberOfCardsInHand(int cardsInHand)
    {
        numberOfCardsInHand = cardsInHand;
    }
    public void ReduceNumberOfCardsInHand(int value)
    {
        numberOfCardsInHand -= value;
    }
    public void AddOneCardToEnemyHandCount()
    {
        numberOfCardsInHand++;
    }

    public int GetNumberOfSkillsInSkillbar()
    {
        return numberOfSkillsInSkillbar;
    }
    public void SetNumberOfSkillsInSkillbar(int skillsInBar)
    {
        numberOfSkillsInSkillbar = skillsInBar;
    }
    
    public List<GameObject> GetEnemySkillObjects()
    {
        return enemySkillCards;
    }

    public void AddCardtoEnemyHand(GameObject card)
    {
        enemyCardsinHand.Add(card);
    }

    /// <summary>
    /// Bumps cardsToPlay first so the faded card gets the new count; the hand is re-laid out even
    /// when it was already empty.
    /// </summary>
    public void RemoveCardtoEnemyHand(int index, AreaType area)
    {
        cardsToPlay++;
        if (enemyCardsinHand.Count > 0)
        {
            // The int overload excludes the upper bound, so with 3 cards this yields 0, 1 or 2.
            int rndCardToRemove = Random.Range(0, enemyCardsinHand.Count);
            enemyCardsinHand[rndCardToRemove].GetComponent<DrawEnemyCard>().
                FadeOutCard(false, area, cardsToPlay);
            // Taken out of the list right after its fade starts, so the re-layout below no longer
            // positions it.
            enemyCardsinHand.RemoveAt(rndCardToRemove);
        }
        ReorderEnemyHand();
    }

    /// <summary>
    /// Same flow as RemoveCardtoEnemyHand, but the chosen card runs RemoveFadeoutCard, which takes
    /// no target area.
    /// </summary>
    public void CardStolenfromEnemyHand(int index)
    {
        cardsToPlay++;
        if (enemyCardsinHand.Count > 0)
        {
            int rndCardToRemove = Random.Range(0, enemyCardsinHand.Count);
            enemyCardsinHand[rndCardToRemove].GetComponent<DrawEnemyCard>().
                RemoveFadeoutCard(false, cardsToPlay);
            enemyCardsinHand.RemoveAt(rndCardToRemove);
        }
        ReorderEnemyHand();
    }

    public void ClearEnemyHand()
    {
        enemyCardsinHand.Clear();
    }

    public void CleanEnemyCardHand()
    {
        for (int i = 0; i < enemyCardsinHand.Count; i++)
        {
            // Each object goes back to the pool as EnemyCardDraw; ClearEnemyHand on its own only
            // drops the references.
            ObjPoolManager.Manager.ReturnObject(enemyCardsinHand[i], ObjectType.EnemyCardDraw, false);
        }
        ClearEnemyHand();
    }

    #region Reposition Enemy Hand
    public void ReorderEnemyHand()
    {
        // Runs as a coroutine, so positions change only after its wait; each call starts a
        // separate run.
        StartCoroutine(ReorderEnemyHandIE());
    }
    #endregion

    public void SetEnemySkill(int fieldID)
    {
    }

    private void AddHiddenSkill(int fieldID)
    {
    }

    public void UnhideSkill(string userID, int fieldID, string skillCardID)
    {
    }

    public bool SkillHidden(int fieldID)
    {
        return false;
    }

    public void UnhideAiSkill(int fieldID, GameObject skillCard)
    {
    }

    #region Reposition Enemy Hand
    IEnumerator ReorderEnemyHandIE()
    {
        float repositionSpeed = 0.3f;

        if (enemyCardsinHand.Count > 0)
        {
            float gap;
            // Below 4 cards the gap is fixed; from 4 up it is 24.96 / (3.5805 × count), so 4 cards
            // give about 1.743 and 7 about 0.996.
            if (enemyCardsinHand.Count < 4)
            {
                gap = 1.7427733f;
            }
            else
            {
                gap = (24.96f / (3.5805f * enemyCardsinHand.Count));
            }
            if (gap > 3.5805f)
            {
                gap = 3.5805f;
            }
            // Nothing moves until 0.95 s have passed; the card count is read again after this
            // wait.
            yield return new WaitForSeconds(0.95f);

            int cardNumber = enemyCardsinHand.Count;
            // Cards land at y 6.31, spaced by gap and centred on x = 0, highest index leftmost;
            // for example, 3 cards go to -gap, 0 and +gap. A count above 7 matches no branch, so
            // no card moves, but layers are still set below.
            if (cardNumber == 1)
            {
                enemyCardsinHand[0].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(0, 6.31f, 0.01f), repositionSpeed);
            }
            else if (cardNumber == 2)
            {
                enemyCardsinHand[1].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap / 2, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[0].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(0 + gap / 2, 6.31f, 0.01f), repositionSpeed);
            }
            else if (cardNumber == 3)
            {
                enemyCardsinHand[2].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[1].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(0, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[0].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap, 6.31f, 0.01f), repositionSpeed);
            }
            else if (cardNumber == 4)
            {
                enemyCardsinHand[3].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 1.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[2].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 0.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[1].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 0.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[0].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 1.5f, 6.31f, 0.01f), repositionSpeed);
            }
            else if (cardNumber == 5)
            {

                enemyCardsinHand[4].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 2, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[3].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 1, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[2].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 0, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[1].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 1, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[0].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 2, 6.31f, 0.01f), repositionSpeed);
            }
            else if (cardNumber == 6)
            {

                enemyCardsinHand[5].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 2.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[4].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 1.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[3].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 0.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[2].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 0.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[1].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 1.5f, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[0].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 2.5f, 6.31f, 0.01f), repositionSpeed);
            }
            else if (cardNumber == 7)
            {

                enemyCardsinHand[6].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 3, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[5].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 2, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[4].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 1, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[3].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(-gap * 0, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[2].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 1, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[1].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 2, 6.31f, 0.01f), repositionSpeed);
                enemyCardsinHand[0].GetComponent<DrawEnemyCard>().
                MoveToHandPos(new Vector3(gap * 3, 6.31f, 0.01f), repositionSpeed);
            }
            //Set layers for each card
            for (int i = 0; i < enemyCardsinHand.Count; i++)
            {
                // Layer follows list index, so the rightmost card, index 0, gets layer 0.
                enemyCardsinHand[i].GetComponent<DrawEnemyCard>().SetLayer(i);
            }
        }
        yield return new WaitForEndOfFrame();
    }
    #endregion
}
