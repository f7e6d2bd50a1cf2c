/*
 * Ends, cancels and resets skills for the skill controller, and holds helpers that skills use to
 * move cards, heal, measure positions and pick random targets. A skill in progress lives in shared
 * fields such as selectedSkillGameObject, selectedSkillGameObjectToExecute,
 * selectedSkillToExecute, isPasive, isAnimating, skillQueue and skillsInQueue. FinishCurrentSkill
 * and a dequeuing SkillCanceled remove a queue entry, decrement skillsInQueue and call
 * SetSkillActionDone, which clears those fields through ResetSkillInfo and then advances the
 * ActionController. The prophetic draw coroutine follows the usual order: spend the artefact, play
 * effects and draws across timed waits, then finish, or cancel if its origin object is gone.
 * SwapZone moves a battlefield unit to its other line by spawning a new card, copying state into
 * it with CopyComponent and removing the old object.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using NorriFen;
using UnityEngine;
using UnityEngine.UI;

public partial class all_SkillController : MonoBehaviour
{
    /// <summary>
    /// Signature for handlers that receive a skill event.
    /// </summary>
    public delegate void onSkillEvent(EventSkill evetSkill);

    /// <summary>
    /// Works only when the pending object is a hand card: its owner pays the card's current cost in
    /// quantum, the card is discarded with no target area, and the owner's selected card is
    /// cleared.
    /// </summary>
    public void DrawSkillDiscardCurrentHandCard()
    {
        if (selectedSkillGameObjectToExecute != null && selectedSkillGameObjectToExecute.GetComponent<match_CardHand>() != null)
        {
            // The session is taken from the card's owner, which need not be the local player.
            match_Session ownerDrawSession = selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().cardOwner.GetSessionInfo();
            //----- Discard card
            ownerDrawSession.DecreaseQuantum(selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().card.currentCost);
            ownerDrawSession.DiscardFromHand(selectedSkillGameObjectToExecute, AreaType.None);
            ownerDrawSession.SetCurrentSelectedCard(null);
            Debug.Log("DrawSkillDiscardCurrentHandCard working");
        }
        // Cleared even when there was no hand card, so a second call does nothing until a new
        // object is set.
        selectedSkillGameObjectToExecute = null;
    }

    /// <summary>
    /// Plays the landmine reaction on a battlefield card: the "LandMine" animator trigger, an
    /// optional sound, then a flash on every card light; a null card does nothing.
    /// </summary>
    public void SetDetonateLights(match_CardBattlefield cardbf, bool playsound = true)
    {
        if (cardbf != null)
        {
            cardbf.GetComponent<Animator>().SetTrigger("LandMine");

            if (playsound)
            {
                all_SoundController.SoundController.PlaySfx(SFX.LandmineSkill);
            }

            cardbf.SetLightsActive();
            for (int i = 0; i < cardbf.cardLights.Length; i++)
            {
                // Each light is tinted red while its material colour is set to white, so the red
                // comes from the light's own colour.
                cardbf.cardLights[i].color = Color.red;
                cardbf.cardLights[i].material.color = Color.white;

                // Four fades give out 0.35s, in 0.35s, out 0.35s, in 0.45s, about 1.5s in all,
                // ending at full alpha so the lights stay visible; the sequence is not stored, so
                // nothing here can stop it.
                Sequence s = DOTween.Sequence();
                s.Append(cardbf.cardLights[i].DOFade(0, 0.35f));
                s.Append(cardbf.cardLights[i].DOFade(1, 0.35f));
                s.Append(cardbf.cardLights[i].DOFade(0, 0.35f));
                s.Append(cardbf.cardLights[i].DOFade(1, 0.45f));

            }
        }
    }

    /// <summary>
    /// With dequeue set, drops the head of skillQueue, decrements skillsInQueue and later calls
    /// SetSkillActionDone; with dequeue false only the local cleanup runs and the action controller
    /// is not advanced. In both cases input is restored, target search is stopped, dragged hand
    /// cards go back to the hand and ResetSkillInfo runs.
    /// </summary>
    void SkillCanceled(bool dequeue = true)
    {
        if (dequeue)
        {
            // Guarded because Queue.Dequeue throws on an empty queue.
            if (skillQueue.Count > 0)
            {
                skillQueue.Dequeue();
            }
            // Decremented even when the queue was empty.
            skillsInQueue--;
        }

        all_TouchController.TouchController.SetAllowPlayerInput(true);
        Debug.Log("SkillCanceled selectedSkillGameObject is: " + selectedSkillGameObject);
        Debug.Log("SkillCanceled selectedSkillGameObjectToExecute is: " + selectedSkillGameObjectToExecute);
        match_GameLogic.GameLogic.SetLookingForTarget(false);

        if (selectedSkillGameObjectToExecute != null)
        {
            if (selectedSkillGameObjectToExecute.GetComponent<match_CardHand>() != null)
            {
                // The local player's selected card is cleared only when it is this same hand card,
                // so a different selected card is left alone.
                if (all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().GetCurrentSelectedCardObj() != null)
                {
                    if (all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardHand>() != null)
                    {
                        if (all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().GetCurrentSelectedCardObj() == selectedSkillGameObjectToExecute)
                        {
                            all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().SetCurrentSelectedCard(null);
                        }
                    }
                }

                Debug.Log("was handcard skill");

                // Only the local player's own card is moved: it is placed at the targeting marker
                // and the hand is laid out again. Any exception is logged and swallowed so the
                // cleanup below still runs.
                try
                {

                    if (selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().cardOwner == all_PlayerController.localPlayer)
                    {
                        selectedSkillGameObjectToExecute.transform.position = uiController.targettingMarker.transform.position;
                        selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().cardOwner.GetSessionInfo().RepositionCardsInHand("skillCtl", false);
                    }
                }
                catch (Exception e)
                {                 
                    Debug.Log("Right now I don't know how to fix that problem :D > " + e.Message);
                }
            }
            // Cleared whether or not it was a hand card.
            selectedSkillGameObjectToExecute = null;
        }

        // For the other tracked object, a non-passive hand card is snapped back to the hand as
        // above, while a passive one has its dissolve undone instead.
        if (selectedSkillGameObject != null && selectedSkillGameObject.GetComponent<match_CardHand>() != null)
        {
            Debug.Log("6");
            if (!isPasive)
            {
                try
                {

                    if (selectedSkillGameObject.GetComponent<match_CardHand>().cardOwner == all_PlayerController.localPlayer)
                    {
                        selectedSkillGameObject.transform.position = uiController.targettingMarker.transform.position;
                        selectedSkillGameObject.GetComponent<match_CardHand>().cardOwner.GetSessionInfo().RepositionCardsInHand("SkillCtl", false);
                    }
                }
                catch (Exception e)
                {
                    if (all_GameSettings.GameSettings.debug)
                    {
                        Debug.Log("Right now I don't know how to fix that problem :D > " + e.Message);
                    }                    
                }
            }
            else
            {
                selectedSkillGameObject.GetComponent<match_CardHand>().UndoDissolveHandCard();
            }
            selectedSkillGameObject = null;

        }

        // SetSkillActionDone starts a coroutine whose first step is ResetSkillInfo, and that step
        // runs before this call returns, so with dequeue the reset below runs a second time.
        if (dequeue)
        {
            SetSkillActionDone();
        }

        // Runs even when dequeue is false, so the selection fields, marker and target layers are
        // always cleared.
        ResetSkillInfo();
    }


    /// <summary>
    /// Ends a skill that this game type does not cast: it is cancelled, and nothing waits on its
    /// animation.
    /// </summary>
    void SkillNotCast()
    {
        isAnimating = false;
        SkillCanceled();
    }

    /// <summary>
    /// Charges and discards the pending card only when it is a non-passive artefact in hand: the
    /// owner pays its current cost, the card leaves the hand, and a PlayerUsesGear event is raised
    /// with the owner's session. It does not clear selectedSkillGameObjectToExecute;
    /// FinishCurrentSkill clears it later.
    /// </summary>
    void SubstrackQuantumIfArtefact()
    {
        // If used skill is a artefact
        if (selectedSkillGameObjectToExecute != null)
        {
            if (selectedSkillGameObjectToExecute.GetComponent<match_CardHand>() != null)
            {
                Debug.Log("is pasive: " + isPasive);
                if (!isPasive)
                {
                    if (selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().isArtefact)
                    {
                        match_Session ownerDrawSession = selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().cardOwner.GetSessionInfo();
                        ownerDrawSession.DecreaseQuantum(selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().card.currentCost);
                        ownerDrawSession.DiscardFromHand(selectedSkillGameObjectToExecute, AreaType.None);
                        CheckSkillEventType(SkillEventType.PlayerUsesGear, null, -999, ownerDrawSession);                        
                        if (all_GameSettings.GameSettings.debug)
                        {
                            Debug.Log("used artefact, destroy it and discard handCard on finishSkill");
                        }
                    }
                }
            }
        }
        else
        {
            // Player Use this Skill not from hand
            Debug.Log("check this, could be a problem");
        }
    }

    /// <summary>
    /// Completes the running skill: finishes a summon's placement, resets a support unit's gauge
    /// when its own skill ended, removes the skill from the queue and releases the action. With the
    /// default -1 the queue head is removed; any other value removes every queued entry with that
    /// skillStructID.
    /// </summary>
    void FinishCurrentSkill(int skillStructID = -1)
    {

        successfullSkill = true;

        if (all_GameSettings.GameSettings.debug)
        {
            Debug.Log("FinishCurrentSkill, is pasiv= "+isPasive);
            Debug.Log("selectedSkillGameObjectToExecute "+ selectedSkillGameObjectToExecute);
        }
        Debug.Log("1");
        // Set here so IsAnimating reports true while finishing; ResetSkillInfo, reached through
        // SetSkillActionDone, sets it back to false.
        isAnimating = true;
        if (selectedSkillToExecute != null)
        {
            // A summon only completes its battlefield placement when the executing object is a
            // battlefield card.
            if (selectedSkillToExecute.GetIsSummon())
            {
                // Set Unit ready to attack, just play if it has no skills
                if (selectedSkillGameObjectToExecute != null && selectedSkillGameObjectToExecute.GetComponent<match_CardBattlefield>() != null)
                {
                    selectedSkillGameObjectToExecute.GetComponent<match_CardBattlefield>().PlaceInBfFinished(selectedSkillGameObjectToExecute.GetComponent<match_Card>());
                }
            }
        }
        else
        {
            Debug.Log("selectedSkillToExecute null?");
        }

        Debug.Log("2");

        if (selectedSkillGameObjectToExecute != null)
        {
            Debug.Log("selectedSkillGameObjectToExecute"+selectedSkillGameObjectToExecute.name);
            if (selectedSkillGameObjectToExecute.GetComponent<match_CardBattlefield>() != null)
            {
                if (selectedSkillGameObjectToExecute.GetComponent<match_CardBattlefield>().card.HasCardSkill(Card.CardSkillType.Support))
                {
                    if (all_GameSettings.GameSettings.debug)
                    {
                        Debug.Log(selectedSkillToExecute);
                    }                   
                    if (selectedSkillToExecute != null)
                    {
                        // Only when the finished skill is this unit's own Ex skill is its gauge
                        // reset; the action is released once, at the end of this method.
                        if (selectedSkillGameObjectToExecute.GetComponent<match_CardBattlefield>().card.GetCardSkill(Card.CardSkillType.Support).skillID == selectedSkillToExecute.GetSkillID())
                        {
                            selectedSkillGameObjectToExecute.GetComponent<match_CardBattlefield>().ResetGauge();
                        }
                    }
                }
            }
            selectedSkillGameObjectToExecute = null;
        }

        if (successfullSkill)
        {
            // Example: queue IDs [4,7,4,9] and skillStructID 4. The first loop empties skillQueue
            // into temp as [7,9], the second loop refills skillQueue with [7,9] in the same order;
            // both 4s go, but skillsInQueue drops by only one.
            if (skillStructID != -1)
            {
                Queue<SkillStruct> skillQueueTemp = new Queue<SkillStruct>();
                // The count is taken before the loop because each Dequeue shrinks the queue;
                // looping on skillQueue.Count would stop halfway.
                int fullQueueCount = skillQueue.Count;
                for (int i = 0; i < fullQueueCount; i++)
                {
                    if (skillQueue.Peek().skillStructID == skillStructID)
                    {
                        //Do not save skillstruct that matches structid
                        skillQueue.Dequeue();
                    }
                    else
                    {
                        //Save skillstruct that does not match skillstruct and remove from queue
                        skillQueueTemp.Enqueue(skillQueue.Dequeue());
                    }
                }

                //Reset skillQueue, skillQueue only storing skillStructs that do not match skillstructid
                fullQueueCount = skillQueueTemp.Count;
                for (int i = 0; i < fullQueueCount; i++)
                {
                    skillQueue.Enqueue(skillQueueTemp.Dequeue());
                }

                skillsInQueue--;
                successfullSkill = false;
                SetSkillActionDone();
            }
            else
            {
                if (all_GameSettings.GameSettings.debugSkillController)
                {
                    Debug.Log("skillQueue count be dequeueIn " + skillQueue.Count + "and setting action done ");
                }

                // Guarded because Dequeue throws on an empty queue; the counter is still
                // decremented.
                if (skillQueue.Count > 0)
                {
                    skillQueue.Dequeue();
                }
                skillsInQueue--;
                successfullSkill = false;
                SetSkillActionDone();
            }
        }
        // Input is re-enabled on every path through the method.
        all_TouchController.TouchController.SetAllowPlayerInput(true);
    }
    /// <summary>
    /// Gives the origin card's owner up to two random gear cards from the other side's faction,
    /// animating each draw. If the origin object can no longer be found by its ID, the skill is
    /// cancelled instead. Both paths end with isAnimating cleared.
    /// </summary>
    IEnumerator ExecuteSkillDrawNewCardIEnum(SkillStruct skillStruct)
    {
        if (match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID) != null)
        {
            all_Player owner = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID).GetComponent<match_Card>().cardOwner;

            match_Session ownerSession = owner.GetSessionInfo();
            //----- Discard card
            SubstrackQuantumIfArtefact();
            InstantiateEffect(ObjectType.FX_PropheticScroll, true);

            Faction getCardFaction;
            // The pool is the opponent's faction: a local owner draws from the enemy faction, any
            // other owner from the local player's faction.
            if (owner == all_PlayerController.localPlayer)
            {
                getCardFaction = all_FactionController.controller.enemyFaction;
            }
            else
            {
                getCardFaction = all_PlayerController.localPlayer.currentFaction;
            }

            List<string> cardPool = all_CardManager.Cardmanager.GetGearCardsByFaction((Card.Faction)getCardFaction);
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to
            // Count-1; the two picks are independent and may be the same card.
            string drawCardID = cardPool[UnityEngine.Random.Range(0, cardPool.Count)];
            yield return waitQuarterQuarterSecond;
            string drawCardID2 = cardPool[UnityEngine.Random.Range(0, cardPool.Count)];
            yield return waitHalfSecond;
            // For a local owner each new card is added to listOfCardsInHand here, and the hand
            // size is checked before each draw. Example with maxCardsInHand 7: from 5 cards the
            // first draw makes 6 with no reorder and the second makes 7 and reorders; from 6 the
            // first draw makes 7 and reorders and the second is skipped.
            if (owner == all_PlayerController.localPlayer)
            {
                if (ownerSession.listOfCardsInHand.Count < ownerSession.maxCardsInHand)
                {
                    GameObject card = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), drawCardID, Card.CardType.HandCard, Card.PlacedType.Invalid, null);
                    ownerSession.listOfCardsInHand.Add(card.GetComponent<match_CardHand>());
                    card.GetComponent<match_CardHand>().SetDraw();
                    card.GetComponent<DrawCardAnim>().PlayerGetNewCard(false);

                    yield return waitHalfSecond;

                    if (ownerSession.listOfCardsInHand.Count == ownerSession.maxCardsInHand)
                    {
                        // Toggling the card off and on, then waiting a quarter second, comes
                        // before the hand is reordered.
                        card.SetActive(false);
                        card.SetActive(true);
                        yield return waitQuarterSecond;
                        ownerSession.ReorderHandFromLogic(false, "SkillCtl");
                    }
                }
                if (ownerSession.listOfCardsInHand.Count < ownerSession.maxCardsInHand)
                {
                    GameObject card = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), drawCardID2, Card.CardType.HandCard, Card.PlacedType.Invalid, null);
                    ownerSession.listOfCardsInHand.Add(card.GetComponent<match_CardHand>());
                    card.GetComponent<match_CardHand>().SetDraw();
                    card.GetComponent<DrawCardAnim>().PlayerGetNewCard(true);
                    yield return waitHalfSecond;
                    card.SetActive(false);
                    card.SetActive(true);
                    yield return waitQuarterSecond;
                    ownerSession.ReorderHandFromLogic(false, "SkillCtl");
                }
            }
            else
            {
                // For the other player, this code itself does not add the cards to
                // listOfCardsInHand; it only spawns them and plays the enemy draw animation.
                if (ownerSession.listOfCardsInHand.Count < ownerSession.maxCardsInHand)
                {
                    GameObject card = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), drawCardID, Card.CardType.HandCard, Card.PlacedType.Invalid, null);
                    card.GetComponent<match_CardHand>().SetDraw();
                    card.GetComponent<DrawCardAnim>().EnemyGetNewCard(true);
                    yield return waitQuarterSecond;
                    yield return waitHalfQuarterSecond;
                }
                if (ownerSession.listOfCardsInHand.Count < ownerSession.maxCardsInHand)
                {
                    GameObject card = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), drawCardID2, Card.CardType.HandCard, Card.PlacedType.Invalid, null);
                    card.GetComponent<match_CardHand>().SetDraw();
                    card.GetComponent<DrawCardAnim>().EnemyGetNewCard(false);
                    yield return waitFor1Second;
                }        
            }
            // FinishCurrentSkill is called with the default ID, so it removes the queue head.
            yield return waitHalfSecond;
            FinishCurrentSkill();
        }
        else
        {
            SkillCanceled();
        }

        isAnimating = false;
    }

    /// <summary>
    /// Sends a dragged hand card back the same way SkillCanceled does, then clears every selection
    /// and skill field, hides the targeting marker, disables all target layers and re-enables
    /// input. Both cancel and finish reach it through SetSkillActionDone.
    /// </summary>
    public void ResetSkillInfo()
    {
        Debug.Log("Reset skill info");

        if (selectedSkillGameObject != null && selectedSkillGameObject.GetComponent<match_CardHand>() != null)
        {
            Debug.Log("6");
            if (!isPasive)
            {
                try
                {
                    if (selectedSkillGameObject.GetComponent<match_CardHand>().cardOwner == all_PlayerController.localPlayer)
                    {
                        selectedSkillGameObject.transform.position = uiController.targettingMarker.transform.position;
                        selectedSkillGameObject.GetComponent<match_CardHand>().cardOwner.GetSessionInfo().RepositionCardsInHand("SkillCtl", false);
                    }
                }
                catch (Exception e)
                {
                    if (all_GameSettings.GameSettings.debug)
                    {
                        Debug.Log("Right now I don't know how to fix that problem :D > " + e.Message);
                    }
                }
            }
            else
            {
             selectedSkillGameObject.GetComponent<match_CardHand>().UndoDissolveHandCard();
            }
            selectedSkillGameObject = null;
        }

        all_TouchController.TouchController.SetAllowPlayerInput(true);
        selectedSkill = null;
        isPasive = false;
        showingLayer = false;
        isAnimating = false;
        selectedSkillGameObject = null;
        selectedSkillToExecute = null;
        selectedSkillTarget = null;
        selectedSkillTargetToExecute = null;
        uiController.targettingMarker.SetActive(false);
        selectedSkillGameObject = null;
        DisableAllTargetLayers();
        objectsSelected = false;
    }
    /// <summary>
    /// Waits a single frame and does nothing else.
    /// </summary>
    IEnumerator WaitUntilAnimEnd()
    {
        yield return null;
    }
    /// <summary>
    /// Moves a battlefield unit to the other line on its own side. destinyContainer is the line the
    /// card is in now and initialContainer the opposite line, where the new card is created.
    /// Example: a player attacker gives destinyContainer playerAttackerLine and initialContainer
    /// playerSupporterLine. Returns the new card; the old GameObject is destroyed.
    /// </summary>
    GameObject SwapZone(GameObject targetGO, float fadeDuration = 0.01f)
    {
        BfCardContainer initialContainer = null;
        BfCardContainer destinyContainer = null;
        match_CardBattlefield og_bf = targetGO.GetComponent<match_CardBattlefield>();
        if (og_bf.bfContainer == match_FieldController.fieldController.playerAttackerLine)
        {
            destinyContainer = match_FieldController.fieldController.playerAttackerLine;
            initialContainer = match_FieldController.fieldController.playerSupporterLine;
        }
        else if(og_bf.bfContainer == match_FieldController.fieldController.playerSupporterLine)
        {
            destinyContainer = match_FieldController.fieldController.playerSupporterLine;
            initialContainer = match_FieldController.fieldController.playerAttackerLine;
        }
        else if(og_bf.bfContainer == match_FieldController.fieldController.enemyAttackerLine)
        {
            destinyContainer = match_FieldController.fieldController.enemyAttackerLine;
            initialContainer = match_FieldController.fieldController.enemySupporterLine;
        }
        else if (og_bf.bfContainer == match_FieldController.fieldController.enemySupporterLine)
        {
            destinyContainer = match_FieldController.fieldController.enemySupporterLine;
            initialContainer = match_FieldController.fieldController.enemyAttackerLine;
        }
        // The old card's object ID is saved and both ID fields on it are overwritten with -9999
        // before the new card exists; CopyComponent then gives the saved ID to the new card, so
        // the unit keeps its ID.
        int recoveredObjectCardID = og_bf.cardObjectID;
        og_bf.cardObjectID = -9999;
        og_bf.card.cardObjectID = -9999;

        GameObject newCard = all_CardManager.Cardmanager.GetCard(og_bf.cardOwner.GetUserID(), og_bf.cardID, initialContainer.areaType, Card.PlacedType.Moved, null, false);
        match_CardBattlefield newbfcard = newCard.GetComponent<match_CardBattlefield>();

        newCard.GetComponent<match_CardBattlefield>().bfContainer = initialContainer;
        newCard.transform.position = initialContainer.transform.position;

        // Added to the container's list before reordering so the new card is included in the
        // layout.
        initialContainer.cardsInBf.Add(newCard);

        CopyComponent(newbfcard, og_bf, recoveredObjectCardID);

        // The old card stops handling events and is removed from the battlefield, and
        // RelinkCardToSkillEventOnList at the end ties skill events for the kept ID to the new
        // card.
        og_bf.UnregisterEventHandler();
        targetGO.GetComponent<match_CardBattlefield>().FadeOutCard(fadeDuration);
        match_FieldController.fieldController.RemoveCardFromBattlefield(targetGO.GetComponent<match_CardBattlefield>());
        newCard.GetComponent<match_CardBattlefield>().TurnLightsOn();
        initialContainer.ReorderCards(null, 0f, true);
        destinyContainer.ReorderCards(null, 0f, true);

        // With the default 0.01 the old object is destroyed at once; a longer fade delays
        // destruction until the fade time has passed.
        if (fadeDuration > 0.01f)
        {
            StartCoroutine(DelayedDestroyedIE(targetGO, fadeDuration));
        }
        else
        {
            Destroy(targetGO);
        }
        RelinkCardToSkillEventOnList(newbfcard.cardObjectID, newbfcard);
        return newCard;
    }

    /// <summary>
    /// Destroys the target after the given number of seconds.
    /// </summary>
    IEnumerator DelayedDestroyedIE(GameObject target, float delaytime)
    {
        yield return new WaitForSeconds(delaytime);

        Destroy(target);
    }

    /// <summary>
    /// Moves a unit's state onto the new card. The card data is assigned from the origin and its
    /// type is flipped: Attacker becomes Supporter and any other type becomes Attacker. It also
    /// copies stats and their text, stun, temporary skills and readiness, moves the origin's
    /// effects, then registers the new card as placed.
    /// </summary>
    void CopyComponent(match_CardBattlefield destiny, match_CardBattlefield origin, int recoveredObjectCardID)
    {
        Debug.Log("recoveredObjectCardID " + recoveredObjectCardID);

        //Card members
        destiny.card = origin.card;
        if (origin.card.cardType == Card.CardType.Attacker)
        {
            destiny.card.cardType = Card.CardType.Supporter;
        }
        else
        {
            destiny.card.cardType = Card.CardType.Attacker;
        }

        int replacedObjectCardID = destiny.cardObjectID;
        destiny.cardObjectID = recoveredObjectCardID;
        destiny.card.cardObjectID = recoveredObjectCardID;

        //Placement script ints
        destiny.cardID = origin.cardID;
        destiny.currentAttack = origin.currentAttack;
        destiny.currentHealth = origin.currentHealth;
        destiny.HealthValue.text = origin.HealthValue.text;
        destiny.HealthValue.color = origin.HealthValue.color;
        destiny.attackValue.text = origin.attackValue.text;
        destiny.attackValue.color = origin.attackValue.color;
        destiny.raceType = origin.raceType;

        destiny.stunned = origin.stunned;
        destiny.stunAnim = origin.stunAnim;

        destiny.tempSkillsAdded = origin.tempSkillsAdded;

        destiny.UpdateAttackValueVisual();
        destiny.UpdateHealthValueVisual();

        // A unit ready to use or to defend stays ready, with the flag telling which; otherwise it
        // is set not ready and starts the not-ready ping-pong.
        if (origin.card.IsReadyToUse() || origin.card.IsReadyToDefend())
        {
            destiny.SetAsReady(origin.card.IsReadyToUse());
        }
        else
        {
            destiny.SetAsNotReady();
            destiny.LaunchNotReadyPingPong();
        }

        //Move card effects

        int originEffectCount = origin.effectsOnCard.Count;

        Debug.Log("<b><color=#ff0000>NUMBER " + originEffectCount + "</color></b>");

        // Walks the effects from last to first so that RemoveAt on the last index never shifts the
        // ones still to visit; with 3 effects the indices are 2, 1, 0.
        for (; originEffectCount > 0; originEffectCount--)
        {
            Debug.Log("<b><color=#ff0000>NUMBER " + originEffectCount + "</color></b>");
            destiny.AddEffectOnGameObject(origin.effectsOnCard[originEffectCount - 1].Value, origin.effectsOnCard[originEffectCount - 1].Key);
            // Setting transform.parent keeps the world transform by default and so changes
            // localScale; the saved local scale is put back after the move and the effect is
            // centred on the new card.
            Vector3 originalScale = origin.effectsOnCard[originEffectCount - 1].Value.transform.localScale;

            origin.effectsOnCard[originEffectCount - 1].Value.transform.parent = destiny.transform;
            origin.effectsOnCard[originEffectCount - 1].Value.transform.localPosition = Vector3.zero;
            origin.effectsOnCard[originEffectCount - 1].Value.transform.localScale = originalScale;

            origin.effectsOnCard.RemoveAt(originEffectCount - 1);
        }
        // Marked as on the battlefield with placedType Moved before the field controller registers
        // it for its owner.
        destiny.onBf = true;
        destiny.card.placedType = Card.PlacedType.Moved;
        match_FieldController.fieldController.PlacedCardOnBattlefield(destiny, destiny.cardOwner);
    }

    /// <summary>
    /// Runs the release as a coroutine so it can wait for the current action.
    /// </summary>
    void SetSkillActionDone()
    {
        StartCoroutine(SetSkillActionDoneIE());
    }

    /// <summary>
    /// Resets skill state first, then advances the action system. If an action is running, it waits
    /// frame by frame until that action is a Skill or is gone, and reports ActionDone only for a
    /// Skill action. With no current action it starts the next queued action, else runs the death
    /// list, else destroys cards.
    /// </summary>
    IEnumerator SetSkillActionDoneIE()
    {
        ResetSkillInfo();
        if (ActionController.controller.currentAction != null)
        {
            while (ActionController.controller.currentAction != null && ActionController.controller.currentAction.actionType != ActionTypes.Skill)
            {
                Debug.Log("YOLO!!!!!");
                yield return null;
            }
            if (ActionController.controller.currentAction != null)
            {
                Debug.Log("YOLO~!!!!!");
                if (ActionController.controller.currentAction.actionType == ActionTypes.Skill)
                {
                    Debug.Log("YOLO~!!!!!");
                    match_GameLogic.GameLogic.ActionDone(ActionController.controller.currentAction, "SkillController");
                }
            }
        }
        else if (ActionController.controller.currentActionList.Count > 0 || ActionController.controller.mainActionList.Count > 0)
        {
            ActionController.controller.GetNextAction("Skill Controller");
        }
        else if (ActionController.controller.deathList.Count > 0)
        {
            ActionController.controller.ExecuteDeathList();
        }
        else
        {
            ActionController.controller.DoDestroyCards();
        }
    }

    /// <summary>
    /// Angle in degrees of the direction from the target to the origin, in the range -180 to 180
    /// with z ignored. Example: origin (0,1) and target (0,0) give Atan2(1,0), which is 90.
    /// </summary>
    float GetAngleBetweenGameObjects(GameObject originGO, GameObject targetGO)
    {
        float yDif = originGO.transform.position.y - targetGO.transform.position.y;
        float xDif = originGO.transform.position.x - targetGO.transform.position.x;

        float angle = Mathf.Atan2(yDif, xDif) * 180f / Mathf.PI;
        return angle;
    }
    /// <summary>
    /// Same angle as above, from two positions.
    /// </summary>
    float GetAngleBetweenGameObjects(Vector3 originPos, Vector3 targetPos)
    {
        float yDif = originPos.y - targetPos.y;
        float xDif = originPos.x - targetPos.x;

        float angle = Mathf.Atan2(yDif, xDif) * 180f / Mathf.PI;
        return angle;
    }

    /// <summary>
    /// Distance in the x-y plane with z ignored; offsets of 3 and 4 give 5.
    /// </summary>
    float GetDistanceBetweenGameObjects(GameObject originGO, GameObject targetGO)
    {
        float distance = Mathf.Sqrt(Mathf.Pow(originGO.transform.position.x - targetGO.transform.position.x, 2) + Mathf.Pow(originGO.transform.position.y - targetGO.transform.position.y, 2));

        return distance;
    }
    /// <summary>
    /// Same x-y distance as above, from two positions.
    /// </summary>
    float GetDistanceBetweenGameObjects(Vector3 originPos, Vector3 targetPos)
    {
        float distance = Mathf.Sqrt(Mathf.Pow(originPos.x - targetPos.x, 2) + Mathf.Pow(originPos.y - targetPos.y, 2));

        return distance;
    }

    /// <summary>
    /// Clears target highlights both on battlefield cards and in the UI.
    /// </summary>
    void DisableAllTargetLayers()
    {
        match_FieldController.fieldController.DisableTargetLayerInAllCards();
        uiController.DisableAllTargetsFromUI();
    }

    /// <summary>
    /// Picks one random living unit (HP above 0) from the local player's cards when objPlayer is
    /// the local player, and from the enemy list for any other player; returns null when none
    /// qualify. Null entries are first removed from both lists.
    /// </summary>
    match_CardBattlefield GetRandomUnitFromPlayer(all_Player objPlayer)
    {
        match_CardBattlefield cardObjective = null;
        List<match_CardBattlefield> bfCards = new List<match_CardBattlefield>();
        // Iterates backward so that RemoveAt does not shift entries still to be checked.
        for (int i = match_FieldController.fieldController.GetUserCards().Count - 1; i >= 0; i--)
        {
            if (match_FieldController.fieldController.GetUserCards()[i] == null)
            {
                match_FieldController.fieldController.GetUserCards().RemoveAt(i);
                if (all_GameSettings.GameSettings.debugSkillController)
                {
                    Debug.Log("<color=#ff0000>ERROR! NOT SHOULD HAPPEN</color>");
                }
            }
        }
        for (int i = match_FieldController.fieldController.GetEnemyCards().Count - 1; i >= 0; i--)
        {
            if (match_FieldController.fieldController.GetEnemyCards()[i] == null)
            {
                match_FieldController.fieldController.GetEnemyCards().RemoveAt(i);
                if (all_GameSettings.GameSettings.debugSkillController)
                {
                    Debug.Log("<color=#ff0000>ERROR! NOT SHOULD HAPPEN</color>");
                }
            }
        }

        if (objPlayer == all_PlayerController.localPlayer)
        {
            foreach (match_CardBattlefield card in match_FieldController.fieldController.GetUserCards())
            {
                if (card.card.GetCurrentValue(Card.FilterTypes.HP) > 0)
                {
                    bfCards.Add(card);
                }
            }
        }
        else
        {
            foreach (match_CardBattlefield card in match_FieldController.fieldController.GetEnemyCards())
            {
                Debug.Log("bfcard name " + card.gameObject.name + " with health " + card.card.GetCurrentValue(Card.FilterTypes.HP));
                if (card.card.GetCurrentValue(Card.FilterTypes.HP) > 0)
                {
                    bfCards.Add(card);
                }
            }
        }
        int bfCardsCount = bfCards.Count;
        if (bfCardsCount > 0)
        {
            cardObjective = bfCards[UnityEngine.Random.Range(0, bfCardsCount)];
        }
        return cardObjective;
    }

    /// <summary>
    /// Heals a battlefield card directly; otherwise the GameObject name picks the local or enemy
    /// avatar, and any other object is left unchanged.
    /// </summary>
    void RecoverHpToObjective(GameObject targetGO, int value)
    {
        if (targetGO.GetComponent<match_CardBattlefield>() != null)
        {
            targetGO.GetComponent<match_CardBattlefield>().HealCard(value);
            InstantiateEffectOnCard(targetGO, ObjectType.FX_PhoenixFeather, true);
        }
        else if (targetGO.name == "PlayerAvatarPosition")
        {
            match_GameLogic.GameLogic.IncreaseLocalPlayerHealth(value);
            InstantiateEffectOnCard(targetGO, ObjectType.FX_PhoenixFeather_avatar, true);
        }
        else if (targetGO.name == "EnemyAvatarPosition")
        {
            match_GameLogic.GameLogic.IncreaseEnemyHealth(value);
            InstantiateEffectOnCard(targetGO, ObjectType.FX_PhoenixFeather_avatar, true);
        }
    }

    /// <summary>
    /// Returns null for a null object or one without a match_Card component.
    /// </summary>
    all_Player GetGameObjectOwner(GameObject selected)
    {
        all_Player returnPlayer = null;
        if (selected != null)
        {
            if (selected.GetComponent<match_Card>() != null)
            {
                returnPlayer = selected.GetComponent<match_Card>().cardOwner;
            }
        }
        return returnPlayer;
    }
    /// <summary>
    /// Reports whether a skill is animating; FinishCurrentSkill sets this flag and ResetSkillInfo
    /// clears it.
    /// </summary>
    public bool IsAnimating()
    {
        return isAnimating;
    }
}
