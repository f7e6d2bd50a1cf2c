/*
 * Carries out skills 19 to 32 for cards in a match. Most skills follow one chain: an entry method
 * fills the shared tempSkillStruct and either enqueues it (then executes it, queues an action, or
 * hands it to game logic) or calls LookForTarget. ExecuteSkill then calls the matching "Two"
 * method. That method calls SkillNotCast when the game type is SinglePlayer, and otherwise calls
 * the public Cast method, which starts a coroutine. Each coroutine shown applies the effect and
 * ends with FinishCurrentSkill, SkillCanceled or ResetSkillInfo, then sets the shared isAnimating
 * flag to false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static NorriFen.Card;
using DG.Tweening;
using NorriFen;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class all_SkillController : MonoBehaviour {

    #region SKILL ID 19
    /// <summary>
    /// Self-targeted skill: the objective is set to the origin, so the struct is enqueued and
    /// executed at once, without any target picking.
    /// </summary>
    private void Skill_19() { //Called from PlacedContr or network.
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        ExecuteSkill(EnqueueSkillStruc(tempSkillStruct).skillStructID);
    }
    private void Skill_19Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        // The session is looked up from the origin card's owner before the game type check, so the
        // origin object must resolve and must carry a match_Card component even when the skill
        // ends up not cast.
        match_Session session = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID).GetComponent<match_Card>().cardOwner.GetSessionInfo();

        // Only non-AI games cast from here. In PLAYER_VS_AI games the skill ends without a cast.
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_19Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), session);
        }
    }

    public void Skill_19Cast(GameObject originGO, match_Session session) { //Called from mold PlacedController card
        StartCoroutine(Skill_19CastIE(originGO, session));
    }

    IEnumerator Skill_19CastIE(GameObject originGO, match_Session session) {
        // Waiting one frame first means no quantum change happens in the same frame the coroutine
        // was started.
        yield return null;
        
        if(session != null) {
            
            SubstrackQuantumIfArtefact();
            // Lowers the session's maximum quantum by one, for example from 5 to 4. The lock that
            // follows then uses the new value, 4.
            session.RiseMaxQuantum(-1);
            
            // The UI refresh for both players waits until the end of the frame, after the maximum
            // has been changed.
            yield return new WaitForEndOfFrame();
            uiController.UpdatePlayerQuantum();
            uiController.UpdateOpponentQuantum();
            
            // Locks quanta for the session's own owner, up to the reduced maximum read back from
            // the session.
            session.LockQuanta(session.GetSessionOwner(), session.GetMaxQuantum());
            
            if (all_GameSettings.GameSettings.debugSkillController) {
                Debug.Log("new max quantum: " + all_PlayerController.localPlayer.GetSessionInfo().GetMaxQuantum());
            }
            
            yield return waitHalfSecond;
            
            FinishCurrentSkill();
        } else {
            if (all_GameSettings.GameSettings.debugSkillController) {
                Debug.Log("THIS SHOULD BE HAPPENING!!");
            }
            // A null session only resets the skill info; it doesn't call FinishCurrentSkill or
            // SkillCanceled.
            ResetSkillInfo();
        }
        isAnimating = false;
        
    }
    
    #endregion
    #region SKILL ID 20
    
    /// <summary>
    /// Skill 20 needs a chosen target, so it starts target lookup with the given struct ID instead
    /// of building the struct here.
    /// </summary>
    private void Skill_20(int skillStructID) { //Called from PlacedContr or network. Specific to Skill 20.
        LookForTarget(skillStructID);
    }
    private void Skill_20Two() { //Called from ExecuteSkill
        // Reads the origin from the selectedSkillGameObjectToExecute field rather than from a
        // SkillStruct, so that field must already be set when ExecuteSkill runs this.
        all_Player player = selectedSkillGameObjectToExecute.GetComponent<match_Card>().cardOwner;

        List<string> beasts = all_CardManager.Cardmanager.GetCardsByRace(RaceType.Beast);
        // Random.Range with ints excludes the upper bound, so the index falls in 0..Count-1; for
        // example, with 3 beasts it is 0, 1 or 2. The beast list must not be empty.
        string beastID = beasts[Random.Range(0, beasts.Count)];
        if (all_GameSettings.GameSettings.debugSkillController) {
            Debug.Log("summon beast with ID: " + beastID);
        }
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_20Cast(selectedSkillGameObjectToExecute.transform.position, beastID, player);
        }
    }

    public void Skill_20Cast(Vector3 originPos, string beastID, all_Player ownerSession) {
        StartCoroutine(Skill_20CastIE(originPos, beastID, ownerSession));
    }

    /// <summary>
    /// Summons one copy of the chosen beast from the origin's position into the attacker line on
    /// the owner's side. A null owner cancels the skill.
    /// </summary>
    IEnumerator Skill_20CastIE(Vector3 originPos, string beastID, all_Player owner) {

        if (owner != null) {
            SubstrackQuantumIfArtefact();
            yield return null;

            // The local player's beasts go to playerAttackerLine and anyone else's to
            // enemyAttackerLine. The final argument of 1 is passed unchanged to
            // SummonInBattlefield.
            if (owner == all_PlayerController.localPlayer) {
                match_FieldController.fieldController.SummonInBattlefield(originPos, match_FieldController.fieldController.playerAttackerLine, beastID, owner, 1);
            } else {
                match_FieldController.fieldController.SummonInBattlefield(originPos, match_FieldController.fieldController.enemyAttackerLine, beastID, owner, 1);
            }
            FinishCurrentSkill();
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
    }

    #endregion
    #region SKILL ID 21
    private void Skill_21(int skillStructID) { //Called from PlacedContr or network. Specific to Skill 21.
        LookForTarget(skillStructID);
    }
    
    
    private void Skill_21Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_21Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }

    public void Skill_21Cast(GameObject originGO, GameObject targetGO) { //Called from mold PlacedController card
        StartCoroutine(Skill_21CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Damages every card in the targeted container, not a single card, so the objective object
    /// must carry a BfCardContainer component.
    /// </summary>
    IEnumerator Skill_21CastIE(GameObject originGO, GameObject targetGO) {
        if (originGO != null && targetGO != null) {
            SubstrackQuantumIfArtefact();
            
            GameObject foxFX = InstantiateEffectOnCard(targetGO, ObjectType.FX_NineTailedFox, false);
            all_SoundController.SoundController.PlaySfx(SFX.FoxSlashSkill);
            
            // Each card in the container takes the value of skill 21 through
            // DealDamageToObjective. An empty container still plays the effect and finishes the
            // skill.
            foreach (match_CardBattlefield card in targetGO.GetComponent<BfCardContainer>().GetCards()) {
                DealDamageToObjective(card.gameObject, GetSkill(21).GetSkillValue());
            }
            
            yield return waitHalfQuarterSecond;
            
            yield return waitQuarterSecond;
            
            FinishCurrentSkill();
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
    }
    #endregion
    #region SKILL ID 22
    /// <summary>
    /// Enqueues a self-targeted struct and wraps ExecuteSkill in a generated action placed first,
    /// instead of executing it right away.
    /// </summary>
    private void Skill_22() {
        
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        
        
        var actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
        
        
        ActionController.controller.AddGeneratedActionFirst(
            new UserAction(ActionTypes.Skill, 
                actionParticipant, 
                all_PlayerController.localPlayer.GetUserID(), false), "GameLogic:265");
        
        // Called after the action is added, so the swap works on a queue that already holds this
        // skill action.
        ActionController.controller.SwapWithLatest(true);
    }

    
    private void Skill_22Two() { //Called from ExecuteSkill
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            // Takes origin and target from the selected-to-execute fields instead of the struct,
            // so both must already be set before ExecuteSkill reaches this.
            Skill_22Cast(selectedSkillGameObjectToExecute, selectedSkillTargetToExecute);
        }
    }

    public void Skill_22Cast(GameObject originGO, GameObject targetGO) { //Called from mold PlacedController card
        StartCoroutine(Skill_22CastIE(originGO, targetGO));
    }

    IEnumerator Skill_22CastIE(GameObject originGO, GameObject targetGO) {
        
        if(targetGO != null) {
            // The tanozukeSkilled flag stays true for the one-second wait, so a second cast on the
            // same card during that second skips the buff. Because the flag is still true at the
            // finish check below, that second cast doesn't call FinishCurrentSkill either.
            if (!targetGO.GetComponent<match_CardBattlefield>().tanozukeSkilled) {
                targetGO.GetComponent<match_CardBattlefield>().tanozukeSkilled = true;
                SubstrackQuantumIfArtefact();
                InstantiateEffectOnCard(targetGO, ObjectType.FX_AttackUp);
                // Adds a permanent +1 attack. Then the attack text is rewritten from currentAttack
                // and refreshed, so the label shows the buffed value.
                targetGO.GetComponent<match_CardBattlefield>().AttackBuffPermanent(1);

                targetGO.GetComponent<match_CardBattlefield>().attackValue.text =
                    targetGO.GetComponent<match_CardBattlefield>().card.currentAttack.ToString();
                targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();

                yield return waitFor1Second;

                targetGO.GetComponent<match_CardBattlefield>().tanozukeSkilled = false;
            }


            // Reached after the flag was reset, so a cast that applied the buff always finishes
            // the skill here.
            if (!targetGO.GetComponent<match_CardBattlefield>().tanozukeSkilled) {

                FinishCurrentSkill();


            }
            yield return waitHalfSecond;
           
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
    }

    #endregion
    #region SKILL ID 23
    /// <summary>
    /// Both origin and objective come from the selected card's ID. The struct goes to
    /// SetDestination together with ExecuteSkill, so game logic decides when it runs.
    /// </summary>
    private void Skill_23() {

        tempSkillStruct.objectiveObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        tempSkillStruct.originObjectID = tempSkillStruct.objectiveObjectID;
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;

        match_GameLogic.GameLogic.SetDestination(ExecuteSkill, tempSkillStruct);
    }
    
    private void Skill_23Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_23Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }

    public void Skill_23Cast(GameObject originGO, GameObject targetGO) { //Called from mold PlacedController card
        StartCoroutine(Skill_23CastIE(originGO, targetGO));
    }

    IEnumerator Skill_23CastIE(GameObject originGO, GameObject targetGO) {
        Vector3 originPos = originGO != null ? originGO.transform.position : Vector3.zero;
        if(originGO != null && targetGO != null) {
            
            SubstrackQuantumIfArtefact();

            match_CardBattlefield baroCard = originGO.GetComponent<match_CardBattlefield>();

            var hadHalo = false;
            // Without the Halo skill, the origin card is taken off the battlefield logic first:
            // its event handler is removed, it is removed from the field, marked destroyed and
            // sent to the graveyard. Its GameObject is still used afterwards to play the
            // animation.
            if (!baroCard.card.HasCardSkill(CardSkillType.Halo)) {
                baroCard.UnregisterEventHandler();
         
                match_FieldController.fieldController.RemoveCardFromBattlefield(baroCard);
               
                baroCard.HideDetails();
                match_FieldController.fieldController.DestroyedCard(baroCard);
          
                baroCard.AddCardToGraveyard();
            }
            else {
                hadHalo = true;
            }

            // Raises the origin's layer order by 20 so it draws above the other cards while it
            // moves.
            originGO.GetComponent<LayerOrderer>().AddToLayerOrder(20);

            Vector3 midPos = GetMidPointRelativeToCam(originGO.transform.position, Vector3.zero, 1.5f);

            var movementSec = DOTween.Sequence();
            // SetSpeedBased makes DOTween read 0.35 as a speed in units per second rather than a
            // duration. Moves that are longer therefore take more time: first to a camera-relative
            // midpoint, then to just in front of the world origin.
            movementSec.Append(originGO.transform.DOMove(midPos, 0.35f).SetSpeedBased().SetEase(Ease.Linear));
            movementSec.Append(originGO.transform.DOMove(Vector3.zero - Vector3.forward, 0.35f).SetSpeedBased().SetEase(Ease.Linear));
            
            yield return movementSec.WaitForCompletion();

            yield return waitHalfSecond;
            GameObject SuperWave =  InstantiateEffectOnCard(targetGO, ObjectType.FX_Baro, false);
            all_SoundController.SoundController.PlaySfx(SFX.BaroExplosionSkill);
            // The wave effect is spawned on the target but then moved to the same point in front
            // of the origin where the card ended its flight.
            SuperWave.transform.position = Vector3.zero - Vector3.forward;
            
            yield return waitFor1Second;

            BfCardContainer playerAttackerLine = match_FieldController.fieldController.playerAttackerLine;
            BfCardContainer enemyAttackerLine = match_FieldController.fieldController.enemyAttackerLine;
            BfCardContainer enemySupporterLine = match_FieldController.fieldController.enemySupporterLine;
            BfCardContainer playerSupporterLine = match_FieldController.fieldController.playerSupporterLine;
            
            yield return waitQuarterSecond;

            // Every battlefield card takes skill 23's value through DealDamageLogic with visuals.
            // The loops that follow call DealDamageToObjective with 0 damage only to trigger
            // per-card handling while each card is pushed.
            foreach (match_CardBattlefield cards in match_FieldController.fieldController.GetListOfCardsOnBattlefield()) {
                
                cards.DealDamageLogic(GetSkill(23).GetSkillValue());
                cards.DealDamageVisuals(true);
                
            }

            foreach (GameObject card in playerAttackerLine.GetCardObjects()) {
                DealDamageToObjective(card, 0, false);

                // The punch direction is minus the card's normalized position, which points from
                // the card toward the world origin where the wave sits.
                card.transform.DOPunchPosition(-Vector3.Normalize(card.transform.position), 0.3f, 10, 1, false);

            }

            foreach (GameObject card in enemyAttackerLine.GetCardObjects()) {
                DealDamageToObjective(card, 0, false);
                card.transform.DOPunchPosition(-Vector3.Normalize(card.transform.position), 0.3f, 10, 1, false);
            }
            


            yield return waitQuarterSecond;

            // Supporter lines are hit a quarter second after the attacker lines, so the shockwave
            // appears to travel outward.
            foreach (GameObject card in enemySupporterLine.GetCardObjects()) {
                DealDamageToObjective(card, 0, false);
                card.transform.DOPunchPosition(-Vector3.Normalize(card.transform.position), 0.3f, 10, 1, false);
            }

            foreach (GameObject card in playerSupporterLine.GetCardObjects()) {
                DealDamageToObjective(card, 0, false);
                card.transform.DOPunchPosition(-Vector3.Normalize(card.transform.position), 0.3f, 10, 1, false);
            }

            yield return waitQuarterSecond;

            // Finally deals 99 damage to the origin card itself, after the wave has hit the rest
            // of the battlefield.
            originGO.GetComponent<match_CardBattlefield>().DealDamageLogic(99);
            originGO.GetComponent<match_CardBattlefield>().DealDamageVisuals(false);
            if (hadHalo) {
            }
            hadHalo = false;
            FinishCurrentSkill();
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
        
        yield return null;
    }


    #endregion
    #region SKILL ID 25
    private void Skill_25(int skillStructID) { //Called from PlacedContr or network. Specific to Skill 25.
        LookForTarget(skillStructID);
    }
    private void Skill_25Two(SkillStruct skillStruct) { //Called from ExecuteSkill

        // The objective must be a container. The cast fills that container from a fixed spawn
        // point, Vector3.right * 6, instead of from the origin card.
        BfCardContainer target = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).GetComponent<BfCardContainer>();


        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_25Cast(Vector3.right * 6f, target);
        }
    }

    public void Skill_25Cast(Vector3 originPos, BfCardContainer container) { //Called from mold PlacedController card
        StartCoroutine(Skill_25CastIE(originPos, container));
    }

    /// <summary>
    /// The owner of the new cards is the current active player, read when the coroutine starts, not
    /// the owner of the origin card.
    /// </summary>
    IEnumerator Skill_25CastIE(Vector3 originPos, BfCardContainer container) {
        
        SubstrackQuantumIfArtefact();

        var owner = match_GameStateMachine.currentActivePlayer;

        // Fills the free slots. For example, if maxCardNumber is 4 and 1 card is present, 3 cards
        // are created. A full container gives 0, nothing is placed, and the skill still finishes.
        int numberOfUnitsToSummon = container.maxCardNumber - container.GetCardObjects().Count;
        
        GameObject spawnFX = InstantiateEffect(ObjectType.FX_AlsoanSpores);
        spawnFX.transform.position = container.gameObject.transform.position;

        var cardsToPlace = new List<GameObject>();

        yield return waitHalfSecond;

        yield return waitQuarterSecond;

        yield return waitTenthSecond;

        while (numberOfUnitsToSummon > 0) {
            // Each new card is created for the owner with the fixed card ID, in the container's
            // area type and already marked as placed. It is then moved to the spawn point so the
            // placement animation starts there.
            GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), "FE0200", container.areaType, PlacedType.Placed, null, false);
            match_CardBattlefield cardBF = newCard.GetComponent<match_CardBattlefield>();

            newCard.transform.position = originPos;
            
            cardsToPlace.Add(newCard);
            numberOfUnitsToSummon--;
        }

        if (cardsToPlace.Count > 0) {
            // All new cards are placed in one call, which also receives a second offset,
            // Vector3.right * 10.
            container.PlaceCardsFromLogic(Vector3.right * 10, cardsToPlace, false);
            yield return waitHalfSecond;
        }

        FinishCurrentSkill();
        
        isAnimating = false;
    }

    #endregion
    #region SKILL ID 26
    /// <summary>
    /// Sets the objective from the selected card but leaves the origin as already stored in
    /// tempSkillStruct. The struct is queued through a generated action placed first, with no swap
    /// afterwards.
    /// </summary>
    private void Skill_26() {

        tempSkillStruct.objectiveObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;

        
        var actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
         ActionController.controller.AddGeneratedActionFirst(
             new UserAction(ActionTypes.Skill, 
                 actionParticipant, 
                 all_PlayerController.localPlayer.GetUserID(), false), "skill26 grim");
        
        
        
    }

    private void Skill_26Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        // Unlike most skills here, there is no game type check, so the cast starts in every game
        // type.
        Skill_26Cast(skillStruct);
    }

    public void Skill_26Cast(SkillStruct skillStruct) { //Called from mold PlacedController card
        StartCoroutine(Skill_26CastIE(skillStruct));
    }

    IEnumerator Skill_26CastIE(SkillStruct skillStruct) {
        GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);
        if(targetGO != null) {
            
            SubstrackQuantumIfArtefact();
            InstantiateEffectOnCard(targetGO, ObjectType.FX_GrimReaper);
            yield return waitHalfSecond;

            yield return waitHalfQuarterSecond;
            // Raises currentAttack by one directly instead of calling AttackBuffPermanent, then
            // rewrites the attack label so it matches.
            targetGO.GetComponent<match_CardBattlefield>().card.currentAttack++;
            
            targetGO.GetComponent<match_CardBattlefield>().attackValue.text = targetGO.GetComponent<match_CardBattlefield>().card.currentAttack.ToString();
            targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();

            yield return waitHalfSecond;
            yield return waitHalfQuarterSecond;

            FinishCurrentSkill();
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
    }

    #endregion
    #region SKILL ID 27
    /// <summary>
    /// Marked passive and run directly with tempSkillStruct, with no enqueue and no ExecuteSkill.
    /// </summary>
    private void Skill_27() {
        isPasive = true;
        Skill_27Two(tempSkillStruct);
    }

    private void Skill_27Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        isPasive = true;

        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_27Cast(skillStruct);
        }
    }

    public void Skill_27Cast(SkillStruct skillStruct) { //Called from mold PlacedController card
        StartCoroutine(Skill_27CastIE(skillStruct));
    }

    IEnumerator Skill_27CastIE(SkillStruct skillStruct) {

        if (all_GameSettings.GameSettings.debugSkillController) { Debug.Log("Skill_27CastIE");  }
        
        // The affected card is the origin object, and only a card in hand, one with
        // match_CardHand, is changed. Any other case just resets the skill info.
        GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        if(targetGO != null) {
            
            if (all_GameSettings.GameSettings.debugSkillController) { 
                Debug.Log("targetFound on Robita, name: " + targetGO.name);
            }
            
                if(targetGO.GetComponent<match_CardHand>() != null) {
                    
                    SubstrackQuantumIfArtefact();
                    
                    match_CardHand robitaCard = targetGO.GetComponent<match_CardHand>();
                    
                    if (all_GameSettings.GameSettings.debugSkillController) { 
                        Debug.Log("baseCostValue of Robita " + robitaCard.card.GetBaseValue(FilterTypes.COST));
                    }
                    
                    if (all_GameSettings.GameSettings.debugSkillController) { 
                        Debug.Log("GetMaxQuantum " + robitaCard.cardOwner.GetSessionInfo().GetMaxQuantum());
                    }
                    
                    // New cost = base cost minus the owner's maximum quantum, clamped at 0, and
                    // then every Cost modification is added. For example, base 7 and max 4 give 3,
                    // and a +1 mod makes it 4. Base 3 and max 5 clamp to 0 before the mods.
                    int quantumValue = Mathf.Max(robitaCard.card.GetBaseValue(FilterTypes.COST) - robitaCard.cardOwner.GetSessionInfo().GetMaxQuantum(), 0);
                    robitaCard.card.currentCost = quantumValue;
         
                    //now check if it has robita mods
                    for (int i = 0; i < robitaCard.card.cardModList.Count; i++) {
                        if (robitaCard.card.cardModList[i].modType == CardModification.Cost) {
                            robitaCard.card.currentCost += robitaCard.card.cardModList[i].value;
                        }
                    }
                    
                    robitaCard.UpdateCostVisual();
                    
                    if (all_GameSettings.GameSettings.debugSkillController) { 
                        Debug.Log("current of Robita " + robitaCard.card.GetCurrentValue(FilterTypes.COST));
                    }
                    
                    robitaCard.UndoDissolveHandCard(0.5f);
                    yield return new WaitForEndOfFrame();
                }
        }

        if (all_GameSettings.GameSettings.debugSkillController) {
            Debug.Log("Set is animating to false in skill27");            
        }
        isAnimating = false;
        // Every path ends with ResetSkillInfo rather than FinishCurrentSkill or SkillCanceled.
        ResetSkillInfo();
        yield return null;
    }
    #endregion
    #region SKILL ID 28
    /// <summary>
    /// Self-targeted: it enqueues and then executes the stored struct ID at once.
    /// </summary>
    private void Skill_28() {
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ExecuteSkill(tempSkillStruct.skillStructID);
    }
    private void Skill_28Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        // The drawing session belongs to the owner of the objective object, which here is the same
        // as the origin.
        match_Session session = GetGameObjectOwner(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID)).GetSessionInfo();
        

        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_28Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), session);
        }
    }

    public void Skill_28Cast(GameObject originGO, match_Session targetSession) { //Called from mold PlacedController card
        StartCoroutine(Skill_28CastIE(originGO, targetSession));
    }

    IEnumerator Skill_28CastIE(GameObject originGO, match_Session targetSession) {
        if(targetSession != null) {
            
            SubstrackQuantumIfArtefact();

            yield return waitQuarterSecond;

            // The target session draws one card. A null session cancels the skill.
            targetSession.DrawCard();

            yield return waitFor1Second;

            FinishCurrentSkill();
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
    }


    #endregion
    #region SKILL ID 29
    /// <summary>
    /// Origin, objective and selectedSkillTarget all point at the selected card. The struct is
    /// queued with AddUserAction, unlike the generated first-place actions of skills 22 and 26.
    /// </summary>
    private void Skill_29() {
        selectedSkillTarget = selectedSkillGameObject;
        tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        

        var actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
        ActionController.controller.AddUserAction(
            new UserAction(ActionTypes.Skill, 
                actionParticipant, 
                all_PlayerController.localPlayer.GetUserID(), false), "random stun");


    }
    
    private void Skill_29Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_29Cast(skillStruct);
        }
    }

    public void Skill_29Cast(SkillStruct skillStruct) { //Called from mold PlacedController card
        StartCoroutine(Skill_29CastIE(skillStruct));
    }

    IEnumerator Skill_29CastIE(SkillStruct skillStruct) {
        match_CardBattlefield targetCard = null;
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

        if(originGO != null) {
            // Fires only when the origin's owner is the current active player. The random target
            // is then taken from the other player, and only if the origin's battlefield owner
            // matches that active player. Every other case leaves targetCard null, or skips the
            // branch, and cancels.
            if (originGO.GetComponent<match_Card>().cardOwner == match_GameStateMachine.currentActivePlayer) {
                //GRAB A RANDOM ENEMY UNIT 
                if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer) {
                    if (all_GameSettings.GameSettings.debugSkillController) { 
                        Debug.Log("localPlayer looking for any enemyCard");
                    }
                    if(originGO.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.localPlayer) {
                        if (all_GameSettings.GameSettings.debugSkillController) { 
                            Debug.Log("localPlayer looking for any enemyCard2");
                        }
                        targetCard = GetRandomUnitFromPlayer(all_PlayerController.opponentPlayer);
                    }
                } else if(match_GameStateMachine.currentActivePlayer == all_PlayerController.opponentPlayer) {
                    if (all_GameSettings.GameSettings.debugSkillController) { 
                        Debug.Log("opponent looking for any enemyCard");   
                    }
                    if(originGO.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.opponentPlayer) {
                        if (all_GameSettings.GameSettings.debugSkillController) { 
                            Debug.Log("opponent looking for any enemyCard2");
                        }
                        targetCard = GetRandomUnitFromPlayer(all_PlayerController.localPlayer);
                    }
                }
            
                if(targetCard == null) {
                    if (all_GameSettings.GameSettings.debugSkillController) { 
                        Debug.Log("targetCard null on slug skill");    
                    }
                    SkillCanceled(true);
                } else {
                    SubstrackQuantumIfArtefact();
                    if (all_GameSettings.GameSettings.debugSkillController) { 
                        Debug.Log("Slug skill ok");
                    }
             
                    GameObject slugoBase = InstantiateEffectOnCard(originGO, ObjectType.FX_SluggoErectus_Base);
                    slugoBase.transform.LookAt(targetCard.transform);
            
                    GameObject bullet =  InstantiateEffectOnCard(originGO, ObjectType.FX_SluggoErectus_SpitShot, false);
                    bullet.transform.position = originGO.transform.position;
                    bullet.transform.LookAt(targetCard.transform);

                    var distanceToEnemy = 13.57f;
                    float currentDistance = Vector3.Distance(originGO.transform.position, targetCard.transform.position);
                    // Each leg of the flight lasts the distance divided by 13.57 seconds. For
                    // example, a distance of 6.785 gives 0.5 s per leg, 1 s in total.
                    float timePerPart = currentDistance / distanceToEnemy * 1;
                
                    Vector3 halfWayPos = GetMidPointRelativeToCam(originGO.transform.position, targetCard.transform.position, 1f);
                    var movementSec = DOTween.Sequence();
                    movementSec.Append(bullet.transform.DOMove(halfWayPos, timePerPart * 1).SetEase(Ease.Linear));
                    movementSec.Append(bullet.transform.DOMove(targetCard.transform.position, timePerPart * 1).SetEase(Ease.Linear));
            
                    yield return movementSec.WaitForCompletion();
                    
                    // The bullet goes back to the object pool once the flight is done, and the
                    // splat and stun are applied only after that.
                    ObjPoolManager.Manager.ReturnObject(bullet, ObjectType.FX_SluggoErectus_SpitShot, false);
                    InstantiateEffectOnCard(targetCard.gameObject, ObjectType.FX_SluggoErectus_Splat);
                    
                    targetCard.Stun();
                    yield return waitFor1Second;

                    FinishCurrentSkill();
                }
            } else {
                SkillCanceled(true);
            }
        } else {
            if (all_GameSettings.GameSettings.debugSkillController) {
                Debug.Log("slug skill origin null");
            }
            SkillCanceled(true);
        }
        isAnimating = false;
    }
    #endregion
    #region SKILL ID 30
    /// <summary>
    /// Only enqueues the self-targeted struct. Unlike Skill_28, it doesn't call ExecuteSkill here.
    /// </summary>
    private void Skill_30() {
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        EnqueueSkillStruc(tempSkillStruct);
    }
    private void Skill_30Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        match_Card card = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).GetComponent<match_Card>();
        match_Session session = card.cardOwner.GetSessionInfo();

        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_30Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), session);
        }
    }

    public void Skill_30Cast(GameObject originGO, match_Session ownersSession) { //Called from mold PlacedController card
        StartCoroutine(Skill_30CastIE(originGO, ownersSession));
    }

    IEnumerator Skill_30CastIE(GameObject originGO, match_Session ownersSession) {
        if(originGO != null && ownersSession != null) {
            
            SubstrackQuantumIfArtefact();
            
            InstantiateEffectOnCard(originGO, ObjectType.FX_SpecialTemp);
            yield return waitHalfSecond;
                // With cards in hand, one random card is discarded, followed by a three-second
                // wait. A card is drawn either way, so an empty hand just gains one card.
                if(ownersSession.GetHandCount() > 0) { //will just exchange hand if there's any card left
                    ownersSession.DiscardRandomCardInHand(true);
                    yield return waitFor1Second;
                    yield return waitFor1Second;
                    yield return waitFor1Second;
                }

                ownersSession.DrawCard();
                yield return waitFor1Second;
                yield return waitFor1Second;
            FinishCurrentSkill();
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
        yield return null;         
    }

    #endregion
    #region SKILL ID 31
    /// <summary>
    /// Skill 31 needs a chosen target, so it starts target lookup for the given struct.
    /// </summary>
    private void Skill_31(int skillStructID) { //Called from PlacedContr or network. Specific to Skill 31.
        LookForTarget(skillStructID);
    }
    
    
    private void Skill_31Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            Skill_31Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }

    public void Skill_31Cast(GameObject originGO, GameObject targetGO) { //Called from mold PlacedController card
        StartCoroutine(Skill_31CastIE(originGO, targetGO));
    }

    IEnumerator Skill_31CastIE(GameObject originGO, GameObject targetGO) {
        if (targetGO != null) {
            SubstrackQuantumIfArtefact();
            
            InstantiateEffectOnCard(targetGO, ObjectType.FX_Masato_Yamanobe);
            
            yield return waitQuarterSecond;
            
            // A short shake (0.12 s, strength 0.15, 2 vibrations, randomness 30) plays before the
            // damage is dealt.
            targetGO.transform.DOShakePosition(0.12f, 0.15f, 2, 30);
            
            // The damage value is read from skill 31.
            DealDamageToObjective(targetGO, GetSkill(31).GetSkillValue());
            
            yield return waitFor1Second;
            
            FinishCurrentSkill();
        } else {
            SkillCanceled(true);
        }
        isAnimating = false;
        
        yield return null;
    }
    #endregion
    #region SKILL ID 32
    /// <summary>
    /// Skill 32 also needs a chosen target and starts target lookup for the given struct.
    /// </summary>
    private void Skill_32(int skillStructID) { //Called from PlacedContr or network. Specific to Skill 32.
        LookForTarget(skillStructID);
    }
    
    
    private void Skill_32Two(SkillStruct skillStruct) { //Called from ExecuteSkill
        
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
            SkillNotCast();
        } else {
            // Origin and target are resolved from the struct's object IDs and passed to the cast.
            // A missing object reaches the cast as null.
            Skill_32Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }

    public void Skill_32Cast(GameObject originGO, GameObject targetGO) { //Called from mold PlacedController card
        StartCoroutine(Skill_32CastIE(originGO, targetGO));
    }
    #endregion
}
