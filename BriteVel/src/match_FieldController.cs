/*
 * Manages the four battlefield rows of a card match (attacker and supporter rows for the local
 * player and for the enemy) through one static instance set in Awake. Cards enter the rows through
 * PlaceBattlefieldCard, which plays the selected hand card, or through SummonInBattlefield, which
 * creates a card directly. They are also tracked in two per-side lists filled by
 * PlacedCardOnBattlefield. RemoveCardFromBattlefield takes a card out of both the lists and its
 * row, then queues a ReorderBfCards action, the action type that ReorderAllContainersIE completes.
 * GetObjectByObjectID and GetIdFromObject translate between GameObjects and integer IDs, with
 * reserved negative IDs for avatars and rows, while the rest queries units per side and toggles
 * target highlights and colliders.
 */
using UnityEngine;
using System.Collections;
using PhotonCommunication;
using NorriFen;
using System.Collections.Generic;

public class match_FieldController : MonoBehaviour {

	/// <summary>
	/// Static access point assigned in Awake; later scripts reach the field through this property
	/// rather than through a scene reference.
	/// </summary>
	public static match_FieldController fieldController { get; private set;}
	
	//Container for cards on battlefield
	public BfCardContainer enemyAttackerLine;
	public BfCardContainer enemySupporterLine;
	public BfCardContainer playerAttackerLine;
	public BfCardContainer playerSupporterLine;

	/// <summary>
	/// Per-side tracking lists, separate from the row containers; highlight methods and
	/// GetBattlecard read these lists, while the unit queries read the rows.
	/// </summary>
	public List<match_CardBattlefield> playerCardsOnBattlefield = new List<match_CardBattlefield>();
	public List<match_CardBattlefield> opponentCardsOnBattlefield = new List<match_CardBattlefield>();
	
    public match_UiController matchUiController;

	
	public delegate void onCalculatePreview();
	public static event onCalculatePreview OnCalculatePreview;

    public bool activationSkillTargetChosen;
    public bool rightTargetsChosen;

	/// <summary>
	/// Cached yield instructions, so each coroutine run reuses one instance instead of allocating a
	/// new wait each time.
	/// </summary>
	WaitForSeconds waitFor1Second = new WaitForSeconds (1);
	WaitForSeconds waitHalfSecond = new WaitForSeconds (0.5f);

	private all_Player _currentPlayer;
	public all_Player currentPlayer{
		get{ return _currentPlayer; }
		set{ _currentPlayer = value; }
	}

	private match_CardHand _currentCardHand;
	public match_CardHand currentCardHand{
		get{ return _currentCardHand; }
		set{ _currentCardHand = value; }
	}
	
	public int endTurnLocalPlayerUnits = 0;
	public int endTurnOpponentPlayerUnits = 0;
    /// <summary>
    /// Set by SetLastPlacedCard and read by LastAttackerCardWasInvalid; it stays null until the
    /// first call to SetLastPlacedCard.
    /// </summary>
    match_CardBattlefield lastPlacedAttackerCard;

    /// <summary>
    /// Keeps a single controller: a second instance destroys its own GameObject, and the static
    /// reference keeps pointing at the first.
    /// </summary>
    void Awake()
	{
		if (fieldController != null && fieldController != this) 
		{
			Destroy(gameObject);
		}
		else 
		{
			fieldController = this;		
		}
	}

    /// <summary>
    /// Registers for turn changes so per-turn selection state is reset when the active player
    /// changes.
    /// </summary>
    void Start()
    {
        match_GameStateMachine.OnTurnChanged += OnTurnChanged;
    }

    /// <summary>
    /// Clears the chosen player, the hand card and both target flags, so nothing selected in one
    /// turn carries into the next.
    /// </summary>
    void OnTurnChanged(all_Player currentActivePlayer)
    {
        currentPlayer = null;
        currentCardHand = null;

        activationSkillTargetChosen = false;
        rightTargetsChosen = false;

        StopCoroutine("PlacingBattlefieldCard");
    }

    public void SetLastPlacedCard(match_CardBattlefield card)
    {
        this.lastPlacedAttackerCard = card;
    }

    /// <summary>
    /// Requires SetLastPlacedCard to have been called first; with no stored card the field is null
    /// and the call throws.
    /// </summary>
    public void LastAttackerCardWasInvalid()
    {
        this.lastPlacedAttackerCard.DestroyCard();
    }

	/// <summary>
	/// True when the enemy supporter row holds any card, whether or not those cards can defend.
	/// </summary>
	public bool HasEnemySupporters()
	{
		return enemySupporterLine.HasCards();
	}

    /// <summary>
    /// Returns on the first enemy supporter that is not stunned and is ready to defend, logging its
    /// name; an empty row or a row of stunned or unready cards gives false.
    /// </summary>
    public bool HasEnemyActiveSupporters()
    {
		for (int i = 0; i < enemySupporterLine.GetCards().Count; i++) 
		{
			if(!enemySupporterLine.GetCards()[i].card.IsStunned() && enemySupporterLine.GetCards()[i].card.IsReadyToDefend())
            {
				Debug.Log(enemySupporterLine.GetCards()[i].card.GetCardname() + " is ready: " + enemySupporterLine.GetCards()[i].card.IsReadyToDefend());
                return true;
            }
        }
        Debug.Log("No enemy active supporters");
        return false;
    }

    /// <summary>
    /// Same test for the local side, but it reads the stunned flag on the battlefield component
    /// instead of calling IsStunned on the card.
    /// </summary>
    public bool HasPlayerActiveSupporters()
    {
		for (int i = 0; i < playerSupporterLine.GetCards().Count; i++) 
		{
			if(!playerSupporterLine.GetCards()[i].stunned && playerSupporterLine.GetCards()[i].card.IsReadyToDefend())
            {
                return true;
            }
        }
        return false;
    }
	
	/// <summary>
	/// Routes the destroyed card's GameObject to the row that matches its owner and type; any card
	/// type other than Attacker or Supporter falls through both switches and no row is changed.
	/// </summary>
	public void DestroyedCard(match_CardBattlefield destroyedCard)
	{
		if(destroyedCard.cardOwner == all_PlayerController.localPlayer)
		{
			switch (destroyedCard.card.cardType) 
			{
			case Card.CardType.Attacker:
				playerAttackerLine.CardDestroyed(destroyedCard.gameObject);
				break;
			case Card.CardType.Supporter:
				playerSupporterLine.CardDestroyed(destroyedCard.gameObject);
				break;
            }
		}
		else // Enemy player
		{
			switch (destroyedCard.card.cardType) 
			{
			case Card.CardType.Attacker:
				enemyAttackerLine.CardDestroyed(destroyedCard.gameObject);
				break;
			case Card.CardType.Supporter:
				enemySupporterLine.CardDestroyed(destroyedCard.gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the tracking list itself, not a copy, so changes made by the caller change the
	/// field's own list.
	/// </summary>
	public List<match_CardBattlefield> GetUserCards()
	{
		return playerCardsOnBattlefield;
	}
	
	public List<match_CardBattlefield> GetEnemyCards()
	{
		return opponentCardsOnBattlefield;
	}
	
	public void EnemyPlacedCard(string userID, string cardID, Card.CardType cardType, Card.PlacedType placeType, match_Card originCard)
	{
		string newUserID = "-1";
		
		newUserID = userID;
			
		all_CardManager.Cardmanager.GetCard(newUserID, cardID, cardType, placeType, originCard);
	}

    /// <summary>
    /// Plays the active player's selected hand card into a row. It only proceeds when the selected
    /// object has a match_CardHand and its COST value fits the player's quantum: with quantum 3 and
    /// cost 4, 3 &gt;= 4 fails and the local hand is only repositioned. Artefact cards pass the
    /// cost check but are not placed here. Single-player games place locally only; other game types
    /// also send a PlaceCardBattlefield command through Photon.
    /// </summary>
    public void PlaceBattlefieldCard(Vector3 dropPosition, BfCardContainer area, Card.PlacedType placeType = default(Card.PlacedType))
    {
        if (match_GameStateMachine.currentActivePlayer.GetSessionInfo().GetCurrentSelectedCardObj() != null 
            && match_GameStateMachine.currentActivePlayer.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardHand>() != null)
        {
            int currentQuantum = match_GameStateMachine.currentActivePlayer.GetSessionInfo().GetQuantum();
            int cardQuantum = match_GameStateMachine.currentActivePlayer.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardHand>().GetCurrentValue(Card.FilterTypes.COST);
            if (currentQuantum >= cardQuantum)
            {
                if (!match_GameStateMachine.currentActivePlayer.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardHand>().isArtefact)
                {
                    List<GameObject> newCards = new List<GameObject>();

                    match_CardHand cardInHand = match_GameStateMachine.currentActivePlayer.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardHand>();

                    // The hand card is removed from the hand list only when the row has room for
                    // one more card; a full row leaves the hand as it was.
                    if (!area.IsFull(1))
                    {
                        match_GameStateMachine.currentActivePlayer.GetSessionInfo().RemovedHandCard(cardInHand);
                    }

                    if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
                    {
                        if (cardInHand.card.HasCardSkill(Card.CardSkillType.Flash))
                        {
                            // With copyNumber 1 the loop below runs once with i = 0, so the copy
                            // lands exactly at dropPosition.
                            int copyNumber = 1;

                            if (!area.IsFull(copyNumber))
                            {
                                // Dragging is switched off unless the summon skill targets
                                // Anywhere or Himself, so a targeted skill can take its target
                                // before another drag starts.
                                if(all_SkillController.Skillcontroller.GetSkill(cardInHand.summon_id).targetType != TargetType.Anywhere &&
                                   all_SkillController.Skillcontroller.GetSkill(cardInHand.summon_id).targetType != TargetType.Himself)
                                {
                                    all_TouchController.TouchController.dragAllowed = false;
                                }

                                for (int i = 0; i < copyNumber; i++)
                                {
                                    // The card manager builds the battlefield card from the hand
                                    // card; it is positioned here before PlaceCards arranges it in
                                    // the row.
                                    GameObject newCard = all_CardManager.Cardmanager.GetCard(match_GameStateMachine.currentActivePlayer.GetUserID(), cardInHand.card.GetCardID(), area.areaType, placeType, cardInHand, true, null);
                                    newCard.transform.position = dropPosition + Vector3.right * i;

                                    newCards.Add(newCard);
                                }

                                area.PlaceCards(dropPosition, newCards);
                                // Clears the selection before discarding, so no later input acts
                                // on a hand card that has already left play.
                                cardInHand.cardOwner.GetSessionInfo().SetCurrentSelectedCard(null);

                                cardInHand.cardOwner.GetSessionInfo().DiscardFromHand(cardInHand.gameObject, area.areaType, false);
                            }
                        }
                        else
                        {
                            if (!area.IsFull(1))
                            {
                                GameObject newCard = all_CardManager.Cardmanager.GetCard(match_GameStateMachine.currentActivePlayer.GetUserID(), cardInHand.card.GetCardID(), area.areaType, placeType, cardInHand, true, null);
                                newCard.transform.position = dropPosition;

                                newCards.Add(newCard);

                                area.PlaceCards(dropPosition, newCards);
                                cardInHand.cardOwner.GetSessionInfo().SetCurrentSelectedCard(null);

                                cardInHand.cardOwner.GetSessionInfo().DiscardFromHand(cardInHand.gameObject, area.areaType, false);
                            }
                        }
                    }
                    else
                    {
                        if (cardInHand.card.HasCardSkill(Card.CardSkillType.Flash))
                        {
                            int copyNumber = 1;
                            if (!area.IsFull(copyNumber))
                            {
                                for (int i = 0; i < copyNumber; i++)
                                {
                                    GameObject newCard = all_CardManager.Cardmanager.GetCard(match_GameStateMachine.currentActivePlayer.GetUserID(), cardInHand.card.GetCardID(), area.areaType, placeType, cardInHand, true, null);
                                    newCard.transform.position = dropPosition + Vector3.right * i;

                                    newCards.Add(newCard);
                                }

                                area.PlaceCards(dropPosition, newCards);
                                cardInHand.cardOwner.GetSessionInfo().SetCurrentSelectedCard(null);

                                cardInHand.cardOwner.GetSessionInfo().DiscardFromHand(cardInHand.gameObject, area.areaType, false);
                            }
                        }
                        else
                        {
                            if (!area.IsFull(1))
                            {
                                // Unlike the other three branches, this one always passes
                                // PlacedType.Placed instead of the placeType argument.
                                GameObject newCard = all_CardManager.Cardmanager.GetCard(match_GameStateMachine.currentActivePlayer.GetUserID(), cardInHand.card.GetCardID(), area.areaType, Card.PlacedType.Placed, cardInHand, true, null);
                                newCard.transform.position = dropPosition;

                                newCards.Add(newCard);

                                area.PlaceCards(dropPosition, newCards);
                                cardInHand.cardOwner.GetSessionInfo().SetCurrentSelectedCard(null);

                                cardInHand.cardOwner.GetSessionInfo().DiscardFromHand(cardInHand.gameObject, area.areaType, false);
                            }
                        }
                                
						// Builds a card ID prefixed with the battle security ID of the card.
						string cardIDForPhoton = all_CardManager.Cardmanager.GetBattleSecurityID(cardInHand.card.GetCardID()) + cardInHand.card.GetCardID();
                        Dictionary<string, object> parameterTable1 = new Dictionary<string, object>();
                        parameterTable1.Add("cardObjID", cardInHand);
                        parameterTable1.Add("cardID", cardIDForPhoton);
                        // The command is sent after either branch runs, so if the row was full it
                        // carries an empty newCards list.
                        all_PhotonController.PhotonController.SendCommand(Photon_Command.PlaceCardBattlefield, new UserAction(ActionTypes.PlaceCard, dropPosition, newCards, area, all_PlayerController.localPlayer.GetUserID()));
                    }//PlaceCardBattlefield 
                }
            }
            else
            {
                // Insufficient quantum: the selected card is not played, and the local hand is
                // laid out again so the dragged card goes back to its slot.
                all_PlayerController.localPlayer.GetSessionInfo().RepositionCardsInHand("match_FieldController:273");
            }
        }
    }

    /// <summary>
    /// Creates a card from an ID for the given owner, with no hand card and no cost, and places it
    /// in the row. The card is created before the room check, so every full-row branch destroys it
    /// again. Flash cards are offset slightly to the right (1.0001 units in single-player, 0.1 in
    /// other modes) and also clear the active player's selection; non-Flash cards do neither.
    /// </summary>
    public void SummonInBattlefield(Vector3 dropPosition, BfCardContainer area, string newCardId, all_Player owner, int numberOfCopies = 1)
    {
        GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), newCardId, area.areaType, Card.PlacedType.Placed, null);
		match_CardBattlefield cardInBF = newCard.GetComponent<match_CardBattlefield>();

        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
        {
			if (cardInBF.card.HasCardSkill(Card.CardSkillType.Flash))
            {
			List<GameObject> newCards = new List<GameObject>();
			
                int copyNumber = 1;

                if (!area.IsFull(copyNumber))
                {

                    newCard.transform.position = dropPosition + Vector3.right * 1.0001f;
                    newCards.Add(newCard);

                    area.PlaceCards(dropPosition, newCards);
                    match_GameStateMachine.currentActivePlayer.GetSessionInfo().SetCurrentSelectedCard(null);
                }
                else
                {
                    Destroy(newCard);
                }
            }
            else
            {
                if (!area.IsFull(1))
                {
					List<GameObject> newCards = new List<GameObject>();

                    newCard.transform.position = dropPosition;
                    newCards.Add(newCard);

                    area.PlaceCards(dropPosition, newCards);
                }
                else
                {
                    Destroy(newCard);
                }
            }
        }
        else
        {
			if (cardInBF.card.HasCardSkill(Card.CardSkillType.Flash))
            {
                int copyNumber = 1;

                if (!area.IsFull(copyNumber))
                {
                    // As in the Joint branch, a full row destroys newCard.
                    newCard.transform.position = dropPosition + Vector3.right * 0.1f;

					List<GameObject> newCards = new List<GameObject>();
                    newCards.Add(newCard);

                    area.PlaceCards(dropPosition, newCards);
                    match_GameStateMachine.currentActivePlayer.GetSessionInfo().SetCurrentSelectedCard(null);
                }
                else
                {
                    Destroy(newCard);
                }
            }
            else
            {
                if (!area.IsFull(1))
                {
					List<GameObject> newCards = new List<GameObject>();

                    newCard.transform.position = dropPosition;
                    newCards.Add(newCard);

                    area.PlaceCards(dropPosition, newCards);
                }
                else
                {
                    Destroy(newCard);
                }
            }
        }
    }
	
	/// <summary>
	/// Starts the reorder coroutine, so callers return right away and the rows move over the next
	/// frames.
	/// </summary>
	public void ReorderAllContainers()
	{
		StartCoroutine(ReorderAllContainersIE());
	}
	
	/// <summary>
	/// Waits half a second, reorders all four rows, then waits 0.7 seconds before marking the
	/// current action done. The action is completed only when it is a ReorderBfCards action; any
	/// other action, or none at all, is only logged and left pending.
	/// </summary>
	IEnumerator ReorderAllContainersIE()
	{
        yield return waitHalfSecond;

		enemySupporterLine.ReorderCards(null);
		enemyAttackerLine.ReorderCards(null);
		playerSupporterLine.ReorderCards(null);
		playerAttackerLine.ReorderCards(null);
        Debug.Log("starting reorderAll waitTime");
        yield return new WaitForSeconds(0.7f);

        if (ActionController.controller.currentAction != null)
        {
            if (ActionController.controller.currentAction.actionType == ActionTypes.ReorderBfCards)
            {
                match_GameLogic.GameLogic.ActionDone(ActionController.controller.currentAction, "fieldcontrollet reorderAll:522");
            }
            else
            {
                Debug.Log("error on reordeing IE, cant set action done cause not reorder type");
            }
        }
        else
        {
            Debug.Log("Reordered but no current action");
        }
	}

	/// <summary>
	/// Resolves an ID to a scene object. -100 and -101 map to the player and enemy avatars, and
	/// -200 to -203 map to the four rows. Any other ID is searched card by card in player
	/// attackers, player supporters, enemy attackers, enemy supporters, then the local hand and the
	/// opponent hand. The first match wins, and null is returned when nothing matches.
	/// </summary>
	public GameObject GetObjectByObjectID(int objectID)
	{
		if(objectID == -100)
		{
			return match_UiController.controller.playerAvatar.gameObject;
		}
		else if(objectID == -101)
		{
			return match_UiController.controller.enemyAvatar.gameObject;
		}
		else if(objectID == -200)
		{
			return playerAttackerLine.gameObject;
		}
		else if(objectID == -201)
		{
			return playerSupporterLine.gameObject;
		}else if(objectID == -202)
		{
			return enemyAttackerLine.gameObject;
		}
		else if(objectID == -203)
		{
			return enemySupporterLine.gameObject;
		}

        for (int i = 0; i < playerAttackerLine.GetCards().Count; i++)
        {
             if (playerAttackerLine.GetCards()[i].card.GetCardObjectID() == objectID)
             {
                 return playerAttackerLine.GetCards()[i].gameObject;
             }
        }

        for (int i = 0; i < playerSupporterLine.GetCards().Count; i++)
        {
             if (playerSupporterLine.GetCards()[i].card.GetCardObjectID() == objectID)
             {
                 return playerSupporterLine.GetCards()[i].gameObject;
             }
        }

        for (int i = 0; i < enemyAttackerLine.GetCards().Count; i++)
        {
             if (enemyAttackerLine.GetCards()[i].card.GetCardObjectID() == objectID)
             {
                 return enemyAttackerLine.GetCards()[i].gameObject;
             }
        }

        for (int i = 0; i < enemySupporterLine.GetCards().Count; i++)
        {
             if (enemySupporterLine.GetCards()[i].card.GetCardObjectID() == objectID)
             {
                 return enemySupporterLine.GetCards()[i].gameObject;
             }
        }
		
		for(int i = 0; i < all_PlayerController.localPlayer.GetSessionInfo().listOfCardsInHand.Count; i++)
		{
			if(all_PlayerController.localPlayer.GetSessionInfo().listOfCardsInHand[i].card.GetCardObjectID() == objectID)
			{
				return all_PlayerController.localPlayer.GetSessionInfo().listOfCardsInHand[i].gameObject;
			}
		}

		for(int i = 0; i < all_PlayerController.opponentPlayer.GetSessionInfo().listOfCardsInHand.Count; i++)
		{
			if(all_PlayerController.opponentPlayer.GetSessionInfo().listOfCardsInHand[i].card.GetCardObjectID() == objectID)
			{
				return all_PlayerController.opponentPlayer.GetSessionInfo().listOfCardsInHand[i].gameObject;
			}
		}

        Debug.Log("Object not found while looking for ID (" + objectID + "), returning null");
		return null;
	}
	
	/// <summary>
	/// Inverse lookup. The object must not be null, because its name is logged first. Player
	/// objects give -100 and -101 and rows give -200 to -203; any object with a match_Card gives
	/// that card's object ID, and every other object gives -666. The -100 and -101 tests compare
	/// against the player objects, while GetObjectByObjectID returns the UI avatars for the same
	/// IDs.
	/// </summary>
	public int GetIdFromObject(GameObject obj)
	{
        Debug.Log("want id for obj with name: " + obj.name);
		if(obj == all_PlayerController.localPlayer.gameObject)
		{
			return -100;
		}else if(obj == all_PlayerController.opponentPlayer.gameObject)
		{
			return -101;
		}
		else if(obj == fieldController.playerAttackerLine.gameObject)
		{
			return -200;
		}
		else if(obj == fieldController.playerSupporterLine.gameObject)
		{
			return -201;
		}
		else if (obj == fieldController.enemyAttackerLine.gameObject)
		{
			return -202;
		}
		else if(obj == fieldController.enemySupporterLine.gameObject)
		{
			return -203;
		}
		else if(obj.GetComponent<match_Card>() != null)
		{
			return obj.GetComponent<match_Card>().card.GetCardObjectID();
		}
		
		return -666;
	}
	
	/// <summary>
	/// Searches the player list first and the opponent list only if nothing was found there. The
	/// loops do not break, so if one list holds two cards with the same ID, the later one is
	/// returned. Returns null when neither list matches.
	/// </summary>
	public match_CardBattlefield GetBattlecard(int targetBattlecardID)
	{
		match_CardBattlefield targetBattlecard = null;
		for(int i = 0; i < playerCardsOnBattlefield.Count; i++)
		{
			if(playerCardsOnBattlefield[i].card.GetCardObjectID() == targetBattlecardID)
			{	
				targetBattlecard = playerCardsOnBattlefield[i];
			}
		}
		
		if(targetBattlecard == null)
		{
			for(int i = 0; i < opponentCardsOnBattlefield.Count; i++)
			{
				if(opponentCardsOnBattlefield[i].card.GetCardObjectID() == targetBattlecardID)
				{	
					targetBattlecard = opponentCardsOnBattlefield[i];
				}
			}
		}
		
		return targetBattlecard;
	}

	public int GetNumberOfUserCardsOnBattlefield()
	{
		return playerCardsOnBattlefield.Count;
	}
	
	/// <summary>
	/// Returns a new list with the player cards first and then the enemy cards; changing it does
	/// not change the tracking lists.
	/// </summary>
	public List<match_CardBattlefield> GetListOfCardsOnBattlefield()
	{
		List<match_CardBattlefield> listOfCards = new List<match_CardBattlefield>();
		listOfCards.AddRange(GetListOfPlayerCardsOnBattlefield());
		listOfCards.AddRange(GetEnemyCards());
		
		return listOfCards;
	}
	
	public List<match_CardBattlefield> GetListOfPlayerCardsOnBattlefield()
	{
		return playerCardsOnBattlefield;
	}
	
	/// <summary>
	/// Adds the card to the list for its owner; the Contains check keeps a card from being listed
	/// twice, and any owner other than the local player counts as the opponent.
	/// </summary>
	public void PlacedCardOnBattlefield(match_CardBattlefield card, all_Player owner)
	{
		if(owner == all_PlayerController.localPlayer)
		{
			if(!playerCardsOnBattlefield.Contains(card))
			{
				playerCardsOnBattlefield.Add(card);
			}
		}
		else
		{
			if(!opponentCardsOnBattlefield.Contains(card))
			{
				opponentCardsOnBattlefield.Add(card);
			}
		}
	}

	public int GetCardCountPlayerAttacker()
	{
		return playerAttackerLine.GetCards().Count;
	}
	
	public int GetCardCountPlayerSupporter()
	{
		return playerSupporterLine.GetCards().Count;
	}
	
	public int GetCardCountEnemyAttacker()
	{
		return enemyAttackerLine.GetCards().Count;
	}
	
	public int GetCardCountEnemySupporter()
	{
		return enemySupporterLine.GetCards().Count;
	}
	
	/// <summary>
	/// Removes the card from both tracking lists without checking which side owns it, then searches
	/// the rows in order: player attackers, player supporters, enemy attackers, enemy supporters.
	/// Once a row held the card, the later rows are skipped. Each loop walks backwards so RemoveAt
	/// does not shift entries that are still to be checked.
	/// </summary>
	public void RemoveCardFromBattlefield(match_CardBattlefield card)
	{
        Debug.Log("<color=#ff0000>RemoveCardFromBattlefield " +
            card.cardName + 
			" playerCardsOnBattlefield: " + playerCardsOnBattlefield.Count + 
            " opponentCardsOnBattlefield " + opponentCardsOnBattlefield.Count + 
            "</color>");

        playerCardsOnBattlefield.Remove(card);
        opponentCardsOnBattlefield.Remove(card);

        match_CardBattlefield temp;
        
        bool found = false;
        var list = playerAttackerLine.GetCards();
        for (int i = list.Count - 1; i > -1; i--)
        {
			temp = list[i];

			if (temp == card)
            {
                // Removes the card both from the row's GameObject list and from the list GetCards
                // returned, so it is gone from both views of the row.
                playerAttackerLine.cardsInBf.Remove(card.gameObject);
                list.RemoveAt(i);
                found = true;
                Debug.Log(card.cardName + " removed");
            }
        }

        if (!found)
        {
            list = playerSupporterLine.GetCards();
            for (int i = list.Count - 1; i > -1; i--)
            {
				temp = list[i];
                if (temp == card)
                {
                    playerSupporterLine.cardsInBf.Remove(card.gameObject);
                    list.RemoveAt(i);
                    found = true;
                    Debug.Log(card.cardName + " removed");

                }
            }
        }

        if (!found)
        {

            list = enemyAttackerLine.GetCards();
            for (int i = list.Count - 1; i > -1; i--)
            {
				temp = list[i];
                if (temp == card)
                {
                    enemyAttackerLine.cardsInBf.Remove(card.gameObject);
                    list.RemoveAt(i);
                    found = true;
                }
            }
        }

        if (!found)
        {
            list = enemySupporterLine.GetCards();
            for (int i = list.Count - 1; i > -1; i--)
            {
				temp = list[i];
                if (temp == card)
                {
                    enemySupporterLine.cardsInBf.Remove(card.gameObject);
                    list.RemoveAt(i);
                    found = true;
                }
            }
        }
		
		// A reorder action is queued only when a row actually lost a card; a card held in no row
		// changes only the tracking lists.
		if(found)
		{
			ActionController.controller.AddGeneratedActionLast(new UserAction(ActionTypes.ReorderBfCards, Vector3.zero, null, null, all_PlayerController.localPlayer.GetUserID()), "remove card from bf");
		}

        Debug.Log("<color=#ff0000>RemoveCardFromBattlefield found" + found + 
            " playerCardsOnBattlefield: " + playerCardsOnBattlefield.Count +
            " opponentCardsOnBattlefield " + opponentCardsOnBattlefield.Count + 
			"</color>");
	}
		
	public List<match_CardBattlefield> GetAdjacentUnit(match_CardBattlefield card, all_Player ownerSide)
	{
	 	List<match_CardBattlefield> adjacentCards = null;
	 	
	 	return adjacentCards;
	}
	
	/// <summary>
	/// Keeps the opponent's hand count in two places: the count on the opponent's
	/// match_OpponentInfo component and the count shown in the match UI.
	/// </summary>
	public void UpdateEnemyCardInHand(int cardsInHand)
	{
		match_OpponentInfo opponentScript =	all_PlayerController.opponentPlayer.GetComponent<match_OpponentInfo>();
		opponentScript.SetNumberOfCardsInHand(cardsInHand);
		matchUiController.ShowEnemyCardsInHand(cardsInHand);
	}

    /// <summary>
    /// Compares the active player's user ID with the local player's. When the local player is
    /// active, this returns the enemy rows; otherwise it returns the local rows. Attackers come
    /// before supporters, in a new list.
    /// </summary>
    public List<match_CardBattlefield> GetUnitsOfNotActivePlayer()
    {
        List<match_CardBattlefield> unitsOfActivePlayer = new List<match_CardBattlefield>();
        if(match_GameStateMachine.currentActivePlayer.GetUserID() == all_PlayerController.localPlayer.GetUserID())
        {
            for (int i = 0; i < enemyAttackerLine.GetCards().Count; i++)
            {
                unitsOfActivePlayer.Add(enemyAttackerLine.GetCards()[i]);
            }
            for (int i = 0; i < enemySupporterLine.GetCards().Count; i++)
            {
                unitsOfActivePlayer.Add(enemySupporterLine.GetCards()[i]);
            }
        }
        else
        {
            for (int i = 0; i < playerAttackerLine.GetCards().Count; i++)
            {
                unitsOfActivePlayer.Add(playerAttackerLine.GetCards()[i]);
            }
            for (int i = 0; i < playerSupporterLine.GetCards().Count; i++)
            {
                unitsOfActivePlayer.Add(playerSupporterLine.GetCards()[i]);
            }
        }
        return unitsOfActivePlayer;
    }

    /// <summary>
    /// Mirror of GetUnitsOfNotActivePlayer: returns the active side's rows, attackers first, in a
    /// new list.
    /// </summary>
    public List<match_CardBattlefield> GetUnitsOfActivePlayer()
    {
        List<match_CardBattlefield> unitsOfActivePlayer = new List<match_CardBattlefield>();
        if (match_GameStateMachine.currentActivePlayer.GetUserID() == all_PlayerController.localPlayer.GetUserID())
        {
            for (int i = 0; i < playerAttackerLine.GetCards().Count; i++)
            {
				unitsOfActivePlayer.Add(playerAttackerLine.GetCards()[i]);
            }
            for (int i = 0; i < playerSupporterLine.GetCards().Count; i++)
            {
                unitsOfActivePlayer.Add(playerSupporterLine.GetCards()[i]);
            }
        }
        else
        {
            for (int i = 0; i < enemyAttackerLine.GetCards().Count; i++)
            {
				unitsOfActivePlayer.Add(enemyAttackerLine.GetCards()[i]);
            }
            for (int i = 0; i < enemySupporterLine.GetCards().Count; i++)
            {
				unitsOfActivePlayer.Add(enemySupporterLine.GetCards()[i]);
            }
        }
        
		return unitsOfActivePlayer;
    }

    /// <summary>
    /// Any user ID other than the local player's returns the enemy rows, so an unknown ID is
    /// treated as the opponent.
    /// </summary>
    public List<match_CardBattlefield> GetUnitsOfPlayer(string userID)
    {
        List<match_CardBattlefield> unitsOfPlayer = new List<match_CardBattlefield>();
        if (userID == all_PlayerController.localPlayer.GetUserID())
        {
            for (int i = 0; i < playerAttackerLine.GetCards().Count; i++)
            {
				unitsOfPlayer.Add(playerAttackerLine.GetCards()[i]);
            }
            for (int i = 0; i < playerSupporterLine.GetCards().Count; i++)
            {
                unitsOfPlayer.Add(playerSupporterLine.GetCards()[i]);
            }
        }
        else
        {
            for (int i = 0; i < enemyAttackerLine.GetCards().Count; i++)
            {
				unitsOfPlayer.Add(enemyAttackerLine.GetCards()[i]);
			}
            for (int i = 0; i < enemySupporterLine.GetCards().Count; i++)
            {
				unitsOfPlayer.Add(enemySupporterLine.GetCards()[i]);
            }
        }
        return unitsOfPlayer;
    }  



	/// <summary>
	/// Clears every highlight the enable methods below can set: cards in both tracking lists, all
	/// four rows and both avatars.
	/// </summary>
	public void DisableAllTargetLayers()
	{
		DisableTargetLayerInAllCards();
		DisableTargetLayerInAllZones();
        DisableTargetLayerInPlayer();
    }	
		
	public void DisableTargetLayerInAllCards()
	{
		for(int i = 0; i < playerCardsOnBattlefield.Count; i++)
        {
        	playerCardsOnBattlefield[i].SetHighlightTarget(false);
        }
		
		for(int i = 0; i < opponentCardsOnBattlefield.Count; i++)
        {
        	opponentCardsOnBattlefield[i].SetHighlightTarget(false);
        }
	}
	
	public void DisableTargetLayerInAllZones()
	{
		playerAttackerLine.SetHighlightTarget(false);
		playerSupporterLine.SetHighlightTarget(false);
		enemyAttackerLine.SetHighlightTarget(false);
		enemySupporterLine.SetHighlightTarget(false);
	}
	
	public void DisableTargetLayerInPlayer()
	{
                match_UiController.controller.SetHighlightTargetPlayer(false);
                match_UiController.controller.SetHighlightTargetEnemy(false);
	}
	
	/// <summary>
	/// Skips null entries. When the current selection is a battlefield card, that card is left
	/// unlit so it cannot be chosen as its own target; every other own card is highlighted.
	/// </summary>
	public void EnableTargetLayerInOwnCards()
	{
		for(int i = 0; i < playerCardsOnBattlefield.Count; i++)
		{
			if(playerCardsOnBattlefield[i] != null)
			{
				if (playerCardsOnBattlefield[i].cardOwner.GetSessionInfo().GetCurrentSelectedCardObj() != null 
				    && playerCardsOnBattlefield[i].cardOwner.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardBattlefield>() != null)
				{
					if (playerCardsOnBattlefield[i].cardOwner.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardBattlefield>() != playerCardsOnBattlefield[i])
					{
						playerCardsOnBattlefield[i].SetHighlightTarget(true);
					}
				}
				else
				{
					playerCardsOnBattlefield[i].SetHighlightTarget(true);
				}
			}
		}
	}
	
	public void EnableTargetLayerInEnemyCards()
	{
		for(int i = 0; i < opponentCardsOnBattlefield.Count; i++)
        {
        	opponentCardsOnBattlefield[i].SetHighlightTarget(true);
        }
	}
	
	/// <summary>
	/// Filters the opponent tracking list by card type; the rows are not read here.
	/// </summary>
	public void EnableTargetInEnemySupporterCards()
	{
		for(int i = 0; i < opponentCardsOnBattlefield.Count; i++)
        {
			if(opponentCardsOnBattlefield[i].card.cardType == Card.CardType.Supporter)
			{
			    opponentCardsOnBattlefield[i].SetHighlightTarget(true);
			}
        }	
	}
	
	public void EnableTargetInEnemyAttackerCards()
	{
		for(int i = 0; i < opponentCardsOnBattlefield.Count; i++)
        {
			if(opponentCardsOnBattlefield[i].card.cardType == Card.CardType.Attacker)
			{
			    opponentCardsOnBattlefield[i].SetHighlightTarget(true);
			}
        }
	}
	
	/// <summary>
	/// A side that is neither the local player nor the opponent, for example null, highlights
	/// matching units on both sides through GetListOfCardsOnBattlefield.
	/// </summary>
	public void EnableTargetInUnitOfRace(Card.RaceType race, all_Player playerSide)
	{
		if(playerSide == all_PlayerController.localPlayer)
		{
			for(int i = 0; i < playerCardsOnBattlefield.Count; i++)
			{
				if(playerCardsOnBattlefield[i].card.race == race)
				{
					playerCardsOnBattlefield[i].SetHighlightTarget(true);
				}
			}
		}
		else if(playerSide == all_PlayerController.opponentPlayer)
		{
			for(int i = 0; i < opponentCardsOnBattlefield.Count; i++)
	        {
				if(opponentCardsOnBattlefield[i].card.race == race)
				{
	        	    opponentCardsOnBattlefield[i].SetHighlightTarget(true);
				}
	        }	
		}
		else
		{
			List<match_CardBattlefield> listOfPlayerCards = GetListOfCardsOnBattlefield();
			for(int i = 0; i < listOfPlayerCards.Count; i++)
			{
				if(listOfPlayerCards[i].card.race == race)
				{	
					listOfPlayerCards[i].SetHighlightTarget(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Only AttackerArea and SupporterArea light a row; other area values do nothing. Any side
	/// other than the local player lights an enemy row.
	/// </summary>
	public void EnableTargetLayerInZone(AreaType area, all_Player playerSide)
	{
		if(playerSide == all_PlayerController.localPlayer)
		{
			switch (area) 
			{
			case AreaType.AttackerArea:
				playerAttackerLine.SetHighlightTarget(true);
				break;			
			case AreaType.SupporterArea:
				playerSupporterLine.SetHighlightTarget(true);
				break;
            }
		}
		else
		{
			switch (area) 
			{
			case AreaType.AttackerArea:
				enemyAttackerLine.SetHighlightTarget(true);
				break;			
			case AreaType.SupporterArea:
				enemySupporterLine.SetHighlightTarget(true);
				break;
			}
		}
	}
	
	public void EnableTargetLayerInAvatar(all_Player playerSide)
	{
		if(playerSide == all_PlayerController.localPlayer)
		{
                        match_UiController.controller.SetHighlightTargetPlayer(true);
		}
		else
		{
                        match_UiController.controller.SetHighlightTargetEnemy(true);
		}
	}
	
	/// <summary>
	/// Enables or disables the BoxCollider on every tracked battlefield card, skipping null entries
	/// and cards without a BoxCollider.
	/// </summary>
	public void TurnOnOffBoxColliderAllCards(bool value)
	{
		var list = GetListOfCardsOnBattlefield();
		match_CardBattlefield temp;
		for(int i = 0; i < list.Count; i++)
		{
			temp = list[i];
			if(temp != null && temp.GetComponent<BoxCollider>() != null)
			{
				temp.GetComponent<BoxCollider>().enabled = value;
			}
		}
	}
}
