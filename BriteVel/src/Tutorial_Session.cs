/*
 * Holds one player's state in the battle tutorial: health starting at 20, the selected card and
 * skill, and the list of cards in hand. Start subscribes to the state machine's turn changes so
 * the selected card is cleared every turn, and reads the all_Player on the same object as
 * sessionOwner. Health can go as low as 0 but has no upper limit. Hand list methods work directly
 * on the public list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System;
using System.Linq;

//BasicMechanicTutorial

public class Tutorial_Session : MonoBehaviour
{

    //List of cards
    //Increase and decrease health
    GameObject currentSelectedCard;
    all_Skill currentSelectedSkill;

    //number of cards in deck
    public List<Tutorial_CardHand> listOfCardsInHand = new List<Tutorial_CardHand>();
    GameObject deckObject;
    all_Player sessionOwner;

    /// <summary>
    /// Starting health; IncreaseHealth can push it past this value.
    /// </summary>
    int playerHealth = 20;

    void Start()
    {
        match_GameStateMachine.OnTurnChanged += OnTurnChanged;
        sessionOwner = GetComponent<all_Player>();
    }

    public void IncreaseHealth(int value)
    {
        playerHealth += value;
    }

    public void DecreaseHealth(int value)
    {
        playerHealth -= value;

        // Health never goes below 0: 3 minus 5 gives -2, which is set to 0.
        if (playerHealth < 0)
            playerHealth = 0;
    }

    public int GetHealth()
    {
        return playerHealth;
    }

    void OnTurnChanged(all_Player currentActivePlayer)
    {
        SetCurrentSelectedCard(null);
    }

    void SetCardSize(GameObject card)
    {
        // Up to four cards in hand gives a 1.25x scale, and five or more gives 1.12x, so cards
        // shrink as the hand grows.
        if (listOfCardsInHand.Count <= 4)
        {
            RectTransform rt = card.GetComponent<RectTransform>();
            rt.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        }
        else
        {
            RectTransform rt = card.GetComponent<RectTransform>();
            rt.localScale = new Vector3(1.12f, 1.12f, 1.12f);
        }
    }

    public void SetCurrentSelectedCard(GameObject newCurrentSelectedCard)
    {
        currentSelectedCard = newCurrentSelectedCard;
    }

    public GameObject GetCurrentSelectedCard()
    {
        return currentSelectedCard;
    }

    public void SetCurrentSelectedSkill(all_Skill newSkill)
    {
        currentSelectedSkill = newSkill;
    }

    public all_Skill GetCurrentSelectedSkill()
    {
        return currentSelectedSkill;
    }

    public List<Tutorial_CardHand> GetCardsInHand()
    {
        // Returns the list itself, so changes made by the caller change the hand.
        return listOfCardsInHand;
    }

    public void AddHandCard(Tutorial_CardHand card)
    { 
        Debug.Log("added hand card in session");
        // The same card can be added more than once; each addition counts in GetHandCount.
        listOfCardsInHand.Add(card);
    }

    public void RemovedHandCard(Tutorial_CardHand card)
    {
        // Removes only the first occurrence, and does nothing if the card is not in the list.
        listOfCardsInHand.Remove(card);
    }

    public int GetHandCount()
    {
        return listOfCardsInHand.Count;
    }

}
