/*
 * Implements card skills 57 through 70 as methods of a partial skill controller, each applying one
 * effect to cards, lines or a player's session. Most skills follow one chain: Skill_N either calls
 * LookForTarget or fills the shared tempSkillStruct, enqueues it and executes it. Skill_NTwo then
 * turns the struct's object IDs back into GameObjects through the field controller and skips the
 * cast when the game type is Replay. Skill_NCast starts the matching coroutine, which applies the
 * effect between timed waits and ends with FinishCurrentSkill, or with SkillCanceled when a
 * required object is null. The shared fields tempSkillStruct, selectedSkillGameObject and
 * isAnimating tie the skills together, and most coroutines clear isAnimating at the end.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NorriFen;

public partial class all_SkillController : MonoBehaviour {

    /// <summary>
    /// Runs the skill as a coroutine on this MonoBehaviour, so Unity stops it if this component is
    /// destroyed or its GameObject is deactivated.
    /// </summary>
    public void Skill_57Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_57CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Lowers the cost by one for every Machine-race card in the hand of the origin card's owner,
    /// but never below zero. Only originGO is null-checked.
    /// </summary>
    private IEnumerator Skill_57CastIE(GameObject originGO, GameObject targetGO) {
        if (originGO != null) {
            SubstrackQuantumIfArtefact();
            Debug.Log("originGO: " + originGO.name);
            // Spawns the active-skill effect on the origin card and registers it on that card
            // under the FX_ActiveSkill type.
            originGO.GetComponent<match_CardBattlefield>().AddEffectOnGameObject(InstantiateEffectOnCard(originGO, ObjectType.FX_ActiveSkill, true), ObjectType.FX_ActiveSkill);
            // modID ties this modification to the origin card's object ID. The value given to the
            // constructor is then overwritten to -1 below.
            CardMod tempMod = new CardMod(Card.CardModification.Cost, 99, 1);
            tempMod.modID = originGO.GetComponent<match_Card>().card.GetCardObjectID();
            if (all_GameSettings.GameSettings.debugSkillController)
            {
                Debug.Log("add mod with this ID: " + tempMod.modID);
            }
            tempMod.value = -1;
            // One CardMod instance is added to every matching card. The hand is reached through
            // the origin card's owner, not through the active player.
            foreach (match_CardHand handCard in originGO.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo().GetCardsInHand()) {
                Debug.Log(handCard.card.GetCardname() + " is machine?: " + handCard.card.race);
                if (handCard.card.race == Card.RaceType.Machine) {        
                    handCard.card.AddCardModification(tempMod);
                    // The modification is recorded even when the cost is already zero, but only a
                    // positive cost is lowered and redrawn. For example, a cost of 3 becomes 2 and
                    // its visual updates, while a cost of 0 stays 0.
                    if (handCard.card.currentCost > 0) {
                        Debug.Log("Cost from " + handCard.card.currentCost + " to: " + (handCard.card.currentCost-1));
                        handCard.card.currentCost = handCard.card.currentCost-1;
                        Debug.Log("After applied change: " + handCard.card.currentCost);
                        handCard.UpdateCostVisual();
                    }
                }
            }
            // Waits until the end of the current frame before the skill is finished.
            yield return new WaitForEndOfFrame();
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        // Reached on both the success and the cancel branch, so the animating flag is cleared
        // either way.
        isAnimating = false;
        yield return null;
    }
    
    /// <summary>
    /// Self-targeted skill: the selected skill object is both origin and objective. Execution
    /// starts immediately instead of waiting for a target.
    /// </summary>
    private void Skill_58() {
        if (all_GameSettings.GameSettings.debugSkillController)
        {
            Debug.Log("on Skill_58");
        }
        tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        // The ID comes from the struct returned by EnqueueSkillStruc, so ExecuteSkill refers to
        // the queued entry.
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ExecuteSkill(tempSkillStruct.skillStructID);
    }
    private void Skill_58Two(SkillStruct skillStruct) {
        if (all_GameSettings.GameSettings.debugSkillController)
        {
            Debug.Log("on Skill_58Two");
        }
        // In a replay nothing is cast, and the Cast method is never reached.
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            // The IDs are resolved back to GameObjects here. A null result is handled by the
            // coroutine's cancel branch.
            Skill_58Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_58Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_58CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Raises the origin card's attack, max health and current health by the number of Machine
    /// cards on the active player's side, minus one.
    /// </summary>
    private IEnumerator Skill_58CastIE(GameObject originGO, GameObject targetGO) {
        if (all_GameSettings.GameSettings.debugSkillController)
        {
            Debug.Log("on Skill_58CastIE");
        }
        if (originGO != null) {
            SubstrackQuantumIfArtefact();
            // Starting at -1 makes the result one less than the number of Machine cards found. For
            // example, three Machines give counter 2 and a +2/+2 buff, and a single Machine gives
            // 0, which means no buff.
            int counter = -1;
            List<match_CardBattlefield> usercards = null;
            // The side is chosen by turn, not by the origin card's owner. If the local player is
            // active, the user's cards are counted; otherwise the enemy's cards are counted.
            if (match_GameStateMachine.currentActivePlayer==all_PlayerController.localPlayer)
            {
                usercards = match_FieldController.fieldController.GetUserCards();
            }
            else
            {
                usercards = match_FieldController.fieldController.GetEnemyCards();
            }
            for (int i = 0; i < usercards.Count; i++)
            {
                if (usercards[i].card.race == Card.RaceType.Machine)
                {
                    counter++;
                }
            }
            // Only a positive count changes anything, so with zero or one Machine the skill just
            // finishes.
            if (counter > 0) {
                CardMod tempMod = new CardMod(Card.CardModification.AttackUp, 99, counter);
                CardMod tempMod2 = new CardMod(Card.CardModification.Hp, 99, counter);
                tempMod.modID = originGO.GetComponent<match_Card>().card.GetCardObjectID();
                tempMod.value = counter;
                originGO.GetComponent<match_CardBattlefield>().card.AddCardModification(tempMod);
                originGO.GetComponent<match_CardBattlefield>().card.AddCardModification(tempMod2);
                // Stats are changed directly next to the recorded modifications. Both max and
                // current health go up, so the card gains health as well as capacity.
                originGO.GetComponent<match_CardBattlefield>().card.currentAttack += counter;
                originGO.GetComponent<match_CardBattlefield>().card.currentMaxHealth += counter;
                originGO.GetComponent<match_CardBattlefield>().card.currentHealth += counter;
                originGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();
                originGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();
            }
            if (all_GameSettings.GameSettings.debugSkillController)
            {
                Debug.Log("counter: " + counter);
            }
            // With no wait before this call, the skill finishes on the coroutine's first step.
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
        yield return null;
    }

    /// <summary>
    /// Targeted skill: target selection is handed to LookForTarget along with the struct ID.
    /// </summary>
    private void Skill_59(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_59Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            // Only the origin matters for this skill, so the objective ID is not resolved.
            Skill_59Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID));
        }
    }
    public void Skill_59Cast(GameObject originGO) {
        StartCoroutine(Skill_59CastIE(originGO));
    }

    /// <summary>
    /// For the origin card owner's session, draws as many cards as there are free hand slots,
    /// capped by the quantum left. It then removes all of that quantum.
    /// </summary>
    private IEnumerator Skill_59CastIE(GameObject originGO) {
        if (originGO != null) {
            // The session belongs to the owner of the origin card, whichever player is currently
            // active.
            match_Session targetSession = originGO.GetComponent<match_Card>().cardOwner.GetSessionInfo();
            SubstrackQuantumIfArtefact();
            // Quantum is read after SubstrackQuantumIfArtefact, so anything that call removes is
            // no longer counted for draws.
            int quantumleft = targetSession.GetQuantum();
            // The effect variant depends on whether the session owner is the local player.
            if (targetSession.GetSessionOwner() == all_PlayerController.localPlayer) {
                InstantiateEffect(ObjectType.FX_DataLibrary, true);
            }
            else {
                InstantiateEffect(ObjectType.FX_DataLibrary_Up, true);
            }
            // Example: maxCardsInHand 10 with 7 in hand and 5 quantum gives min(3, 5) = 3 draws,
            // and with 2 quantum gives 2 draws. If the hand is already full or over the limit, the
            // result is zero or negative and the loop below does not run.
            int numberOfCardsToDraw = Mathf.Min(targetSession.maxCardsInHand-targetSession.GetCardsInHand().Count, quantumleft);
            yield return waitQuarterSecond;
            // Each draw is followed by one and a quarter seconds of waiting, so the draws are
            // shown one at a time.
            while (numberOfCardsToDraw > 0) {
                targetSession.DrawCard();
                yield return waitFor1Second;
                yield return waitQuarterSecond;
                numberOfCardsToDraw--;
            }
            // The amount read before drawing is removed, not the number of cards drawn. With 5
            // quantum and only 3 free slots, all 5 are still spent.
            targetSession.IncreaseQuantum(-quantumleft);
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }

    private void Skill_60(int skillStructID) {
        LookForTarget(skillStructID);
    }

    /// <summary>
    /// Passes both IDs through, though the coroutine only requires the objective to exist.
    /// </summary>
    private void Skill_60Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_60Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_60Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_60CastIE(originGO, targetGO));
    }

    private IEnumerator Skill_60CastIE(GameObject originGO, GameObject targetGO) {
        // Only the target is checked. originGO is not used in this branch and may be null.
        if (targetGO != null) {
            SubstrackQuantumIfArtefact();
            // Registers a BioSerumUnit event on the target card, passing 61, the number of the
            // skill implemented below.
            AddEventSkill(new EventSkill(SkillEventType.BioSerumUnit, targetGO.GetComponent<match_Card>(), 61));
            // The temporary serum effect is attached to the target and registered under its effect
            // type.
            targetGO.GetComponent<match_CardBattlefield>().AddEffectOnGameObject(
                InstantiateEffectOnCard(targetGO, ObjectType.FX_BioSerumTemp, true), ObjectType.FX_BioSerumTemp);
            yield return waitFor1Second;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
        yield return null;
    }
    
    /// <summary>
    /// Sets origin and objective to the selected skill object and enqueues the struct. Unlike
    /// Skill_58, it does not call ExecuteSkill here.
    /// </summary>
    private void Skill_61() {
        tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        EnqueueSkillStruc(tempSkillStruct);
    }

    private void Skill_61Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            // Passes the struct itself, because the coroutine reads its session instead of
            // resolving object IDs.
            Skill_61Cast(skillStruct);
        }
    }
    public void Skill_61Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_61CastIE(skillStruct));
    }

    /// <summary>
    /// Draws two cards for the session stored in the struct. It waits half a second first and one
    /// and a quarter seconds after each draw.
    /// </summary>
    private IEnumerator Skill_61CastIE(SkillStruct skillStruct) {
        match_Session targetSession = skillStruct.session;
        // The cancel branch depends only on the struct's session being null. No GameObject is
        // looked up.
        if (targetSession != null) {
            SubstrackQuantumIfArtefact();
            yield return waitHalfSecond;
            targetSession.DrawCard();
            yield return waitFor1Second;
            yield return waitQuarterSecond;
            targetSession.DrawCard();
            yield return waitFor1Second;
            yield return waitQuarterSecond;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
        yield return null;
    }
    
    private void Skill_62(int skillStructID) {
        LookForTarget(skillStructID);
    }
    
    private void Skill_62Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_62Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_62Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_62CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Fires an electroshock beam from the origin, or from the artefact position, to the target. It
    /// then deals skill 62's value as damage and finally stuns the target.
    /// </summary>
    private IEnumerator Skill_62CastIE(GameObject originGO, GameObject targetGO) {
        if (targetGO != null 
		&& originGO != null) {
            SubstrackQuantumIfArtefact();
            // The beam starts from the position this helper returns for originGO, not directly
            // from originGO's transform.
            Vector3 originPos = GetOriginPosIfArtefact(originGO);
            float constantdistanceratio = 7.65f;
            GameObject ElectroShot = InstantiateEffect(ObjectType.FX_Electroshock_Shot, true);
            float angleInDegrees = GetAngleBetweenGameObjects(originPos, targetGO.transform.position);
            float distance = GetDistanceBetweenGameObjects(originPos, targetGO.transform.position);
            angleInDegrees += 90;
            // The effect's children are scaled by distance divided by 7.65. For example, a
            // distance of 15.3 gives a scale of 2.
            ElectroShot.GetComponent<all_ControlParticleTransform>().ResizeTargetChildren(distance / constantdistanceratio);
            // The angle is offset by 90 degrees before it becomes the first child's z rotation;
            // for example, 30 becomes 120.
            ElectroShot.transform.GetChild(0).rotation = Quaternion.Euler(0, 0, angleInDegrees);
            yield return waitHalfSecond;
            // Damage lands half a second after the beam appears. The stun follows three quarters
            // of a second later, on the same target object.
            DealDamageToObjective(targetGO, GetSkill(62).GetSkillValue(), true);
            InstantiateEffectOnCard(targetGO, ObjectType.FX_Electroshock, false);
            yield return waitHalfSecond;
            yield return waitQuarterSecond;
            targetGO.GetComponent<match_CardBattlefield>().Stun();
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }

    private void Skill_63(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_63Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_63Cast(skillStruct);
        }
    }
    public void Skill_63Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_63CastIE(skillStruct));
    }

    /// <summary>
    /// Swaps the attacker and supporter lines on both sides. It collects each moved card's
    /// counterpart and then reveals them at half scale in two groups.
    /// </summary>
    private IEnumerator Skill_63CastIE(SkillStruct skillStruct) {
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        if (originGO != null) {
            SubstrackQuantumIfArtefact();
            // The parallax effect is placed at the world origin rather than on a card.
            InstantiateEffect(ObjectType.FX_ParallaxEngine, true).transform.position = Vector3.zero;
            yield return waitQuarterSecond;
            List<GameObject> opponentNewSupport = new List<GameObject>();
            List<GameObject> opponentNewAttack = new List<GameObject>();
            List<GameObject> playerNewSupport = new List<GameObject>();
            List<GameObject> playerNewAttack = new List<GameObject>();
            // Both supporter lines are copied before any attacker moves. This way the later pass
            // moves only cards that were supporters when the skill began.
            List<GameObject> enemyOLDSupport = new List<GameObject>();
            enemyOLDSupport.AddRange(match_FieldController.fieldController.enemySupporterLine.GetCardObjects());
            List<GameObject> playerOLDSupport = new List<GameObject>();
            playerOLDSupport.AddRange(match_FieldController.fieldController.playerSupporterLine.GetCardObjects());
            yield return waitHalfQuarterSecond;
            yield return waitQuarterQuarterSecond;
            yield return new WaitForSeconds(0.025F);
            // Attacker lines are read directly, not copied. Indexing down from the end keeps the
            // remaining indices valid if SwapZone removes cards from this list while the loop
            // runs.
            List<GameObject> currentList = match_FieldController.fieldController.enemyAttackerLine.GetCardObjects();
            for (int i = currentList.Count; i > 0; i--) {
                GameObject currentCard = currentList[i-1];
                // SwapZone returns an object for the card's new zone. It is stored here and
                // activated later, not at once.
                opponentNewSupport.Add(SwapZone(currentCard, 0.4f));
            }
            currentList = match_FieldController.fieldController.playerAttackerLine.GetCardObjects();
            for (int i = currentList.Count; i > 0; i--) {
                GameObject currentCard = currentList[i-1];
                playerNewSupport.Add(SwapZone(currentCard, 0.4f));
            }
            yield return waitHalfQuarterSecond;
            // Reuses currentList for the snapshots, so these loops move the former supporters to
            // the attacker lines.
            currentList = enemyOLDSupport;
            for (int i = currentList.Count; i > 0; i--) {
                GameObject currentCard = currentList[i-1];
                opponentNewAttack.Add(SwapZone(currentCard, 0.4f));
            }
            currentList = playerOLDSupport;
            for (int i = currentList.Count; i > 0; i--) {
                GameObject currentCard = currentList[i-1];
                playerNewAttack.Add(SwapZone(currentCard, 0.4f));
            }
            yield return waitHalfSecond;
            yield return waitTenthSecond;
            // Cards moving to the supporter lines appear first at half scale. Cards moving to the
            // attacker lines appear after a short wait.
            foreach (GameObject currentCard in opponentNewSupport) {
                currentCard.transform.localScale = Vector3.one * 0.5f;
                currentCard.SetActive(true);
            }
            foreach (GameObject currentCard in playerNewSupport) {
                currentCard.transform.localScale = Vector3.one * 0.5f;
                currentCard.SetActive(true);
            }
            yield return waitHalfQuarterSecond;
            foreach (GameObject currentCard in opponentNewAttack) {
                currentCard.transform.localScale = Vector3.one * 0.5f;
                currentCard.SetActive(true);
            }
            foreach (GameObject currentCard in playerNewAttack) {
                currentCard.transform.localScale = Vector3.one * 0.5f;
                currentCard.SetActive(true);
            }
            yield return waitHalfSecond;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }

    private void Skill_64(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_64Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_64Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_64Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_64CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Gives +2 attack and +2 current health to every Machine card in the target line. targetGO is
    /// a card container here, not a single card.
    /// </summary>
    private IEnumerator Skill_64CastIE(GameObject originGO, GameObject targetGO) {
        if (targetGO != null && originGO != null) {
            // Both originGO and targetGO are checked, so originGO can be used here.
            int originGOCardObjectID = originGO.GetComponent<match_Card>().card.GetCardObjectID();
            SubstrackQuantumIfArtefact();
            yield return waitQuarterSecond;
            // First pass: only effects are spawned on the Machine cards, a quarter second before
            // any stats change.
            foreach (match_CardBattlefield card in targetGO.GetComponent<BfCardContainer>().GetCards()) {
                if (card.card.race == Card.RaceType.Machine) {
                    InstantiateEffectOnCard(card.gameObject, ObjectType.FX_ReinforcedPlating, true);
                }
            }
            yield return waitQuarterSecond;
            // Both modifications carry the origin card's ID and a value of 2. Unlike Skill_58, max
            // health is not raised here, only current health.
            CardMod tempMod = new CardMod(Card.CardModification.AttackUp, 99, 2);
            CardMod tempMod2 = new CardMod(Card.CardModification.Hp, 99, 2);
            tempMod.modID = originGOCardObjectID;
            tempMod.value = 2;
            tempMod2.modID = originGOCardObjectID;
            tempMod2.value = 2;
            // Second pass over the container's current cards. A card added or removed during the
            // wait would change which cards get the buff.
            foreach (match_CardBattlefield card in targetGO.GetComponent<BfCardContainer>().GetCards()) {
                if (card.card.race == Card.RaceType.Machine) {
                    card.GetComponent<match_CardBattlefield>().card.AddCardModification(tempMod);
                    card.GetComponent<match_CardBattlefield>().card.AddCardModification(tempMod2);
                    card.GetComponent<match_CardBattlefield>().card.currentAttack += 2;
                    card.GetComponent<match_CardBattlefield>().card.currentHealth += 2;
                    card.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();
                    card.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();
                }
            }
            yield return waitHalfSecond;
            yield return waitQuarterSecond;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }

    private void Skill_65(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_65Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_65Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_65Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_65CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Plays the temporal gate on the target, shrinks and fades it over one second, then returns it
    /// to its owner's hand.
    /// </summary>
    private IEnumerator Skill_65CastIE(GameObject originGO, GameObject targetGO) {
        if (originGO != null
            && targetGO != null) {
            SubstrackQuantumIfArtefact();
            InstantiateEffectOnCard(targetGO, ObjectType.FX_TemporalGate, false);
            yield return waitHalfQuarterSecond;
            targetGO.GetComponent<match_CardBattlefield>().ShrinkCard(0.3f, 1f);
            // The fade is given one second, and the return waits one and a quarter seconds, which
            // covers that duration.
            targetGO.GetComponent<match_CardBattlefield>().FadeOutCard(1f);
            yield return waitFor1Second;
            yield return waitQuarterSecond;
            targetGO.GetComponent<match_CardBattlefield>().ReturnToOwnersHand();
            yield return waitFor1Second;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
    }

    private void Skill_66(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_66Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_66Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_66Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_66CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Deals 2 damage to the target and then gives it +2 attack, recorded as a modification from
    /// the origin card.
    /// </summary>
    private IEnumerator Skill_66CastIE(GameObject originGO, GameObject targetGO) {
        if (targetGO != null
            && originGO != null) {
            SubstrackQuantumIfArtefact();
            // The origin's ID is read before any wait, so building the modification later does not
            // touch originGO again.
            int originObjId = originGO.GetComponent<match_Card>().card.GetCardObjectID();
            InstantiateEffectOnCard(targetGO, ObjectType.FX_Whip_of_Reaffirmation, true);
            yield return waitHalfSecond;
            // Damage comes before the buff, so the code after it assumes the target still has a
            // match_CardBattlefield component.
            DealDamageToObjective(targetGO, 2, true);
            yield return waitHalfQuarterSecond;
            CardMod tempMod = new CardMod(Card.CardModification.AttackUp, 99, 2);
            tempMod.modID = originObjId;
            tempMod.value = 2;
            targetGO.GetComponent<match_CardBattlefield>().card.AddCardModification(tempMod);
            targetGO.GetComponent<match_CardBattlefield>().card.currentAttack += tempMod.value;
            targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();
            InstantiateEffectOnCard(targetGO, ObjectType.FX_AttackUp, true);
            yield return waitHalfSecond;
            yield return waitQuarterSecond;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }

    private void Skill_67(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_67Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_67Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_67Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_67CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Gives the target the Camouflage skill, both as its card skill and as a temporary skill, and
    /// plays its "Camo" animation. Only targetGO is null-checked.
    /// </summary>
    private IEnumerator Skill_67CastIE(GameObject originGO, GameObject targetGO) {
        if (targetGO != null) {
            SubstrackQuantumIfArtefact();
            // Overwrites the shared selectedSkillGameObject field, which other skills here read as
            // their origin.
            selectedSkillGameObject = originGO;
            InstantiateEffectOnCard(targetGO, ObjectType.FX_SmokeandMirrors, true);
            yield return waitHalfSecond;
            yield return waitQuarterSecond;
            targetGO.GetComponent<match_CardBattlefield>().card.SetCardSkill(Card.CardSkillType.Camouflage);
            targetGO.GetComponent<match_CardBattlefield>().AddTempSkill(Card.CardSkillType.Camouflage);
            targetGO.GetComponent<match_CardBattlefield>().GetComponent<Animator>().SetTrigger("Camo");
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
        yield return null;
    }

    private void Skill_68(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_68Two(SkillStruct skillStruct) {
        // The target container is looked up before the replay check, so this lookup and
        // GetComponent run even in a replay.
        BfCardContainer targetContainer = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).GetComponent<BfCardContainer>();
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            // The new card's starting point is fixed at six units along the x axis.
            Skill_68Cast(Vector3.right * 6, targetContainer);
        }
    }
    public void Skill_68Cast(Vector3 originPos, BfCardContainer container) {
        StartCoroutine(Skill_68CastIE(originPos, container));
    }

    /// <summary>
    /// If the container has room, creates one of two fixed cards for the active player and places
    /// it into the container.
    /// </summary>
    private IEnumerator Skill_68CastIE(Vector3 originPos, BfCardContainer container) {
        // Quantum is subtracted before the capacity check, so a full container still pays and just
        // finishes with nothing placed.
        SubstrackQuantumIfArtefact();
        if (container.GetCardObjects().Count < container.maxCardNumber) {
            all_Player owner = match_GameStateMachine.currentActivePlayer;
            List<GameObject> cardsToPlace = new List<GameObject>();
            string newCardID = string.Empty;
            // The integer Random.Range excludes its upper bound, so the result is 0 or 1 and each
            // card ID has an even chance.
            if (Random.Range(0, 2) == 0) {
                newCardID = "FE0206";
            } else {
                newCardID = "FE0205";
            }
            // The card is created for the current active player, regardless of which side the
            // container is on.
            GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), newCardID, container.areaType, Card.PlacedType.Placed, null, false);
			newCard.transform.position = originPos;
            cardsToPlace.Add(newCard);
            // Always true here, since exactly one card was just added.
            if (cardsToPlace.Count > 0) {
                container.PlaceCardsFromLogic(Vector3.right * 10, cardsToPlace, false);
                yield return waitHalfSecond;
            }
        }
        // There is no cancel branch, so this skill always finishes and clears the animating flag.
        FinishCurrentSkill();
        isAnimating = false;
    }
    
    /// <summary>
    /// Unlike Skill_58, originObjectID is not set here. The struct's existing origin ID is reused
    /// as the objective, and the skill executes at once.
    /// </summary>
    private void Skill_69() {
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ExecuteSkill(tempSkillStruct.skillStructID);
    }
    private void Skill_69Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
            // The same object is passed as origin and target, matching the objective set in
            // Skill_69.
            Skill_69Cast(originGO, originGO);
        }
    }
    public void Skill_69Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_69CastIE(originGO, targetGO));
    }

    private IEnumerator Skill_69CastIE(GameObject originGO, GameObject targetGO) {
        if (originGO != null) {
            SubstrackQuantumIfArtefact();
            yield return null;
            // Deals skill 69's value as damage to each card in the field controller's opponent
            // list. No target selection is involved.
            foreach (match_CardBattlefield cardBf in match_FieldController.fieldController.opponentCardsOnBattlefield) {
                DealDamageToObjective(cardBf.gameObject, GetSkill(69).GetSkillValue(), true);
            }
            yield return waitQuarterSecond;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }

    private void Skill_70(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_70Two(SkillStruct skillStruct) {
        if (all_PhotonController.PhotonController.currentGameType == GameType.Replay) {
            return;
        } else {
            Skill_70Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
                match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
        }
    }
    public void Skill_70Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_70CastIE(originGO, targetGO));
    }

    /// <summary>
    /// Moves the target card to the other line on its own side, if that line holds fewer than five
    /// cards. It then shifts the card and reveals its counterpart.
    /// </summary>
    private IEnumerator Skill_70CastIE(GameObject originGO, GameObject targetGO) {
        if (targetGO != null
            && originGO != null) {
            SubstrackQuantumIfArtefact();
            yield return waitHalfQuarterSecond;
            BfCardContainer cardCurrentContainer = targetGO.GetComponent<match_CardBattlefield>().bfContainer;
            // The default of 10 means a card outside the four known lines never passes the check
            // below and stays where it is.
            int targetLineCount = 10;
            //判斷向前移動與否
            bool guardianZone = false; //是否在Guardian區。
            // Example: a card in the player's attacker line moves only while the player's
            // supporter line holds 0 to 4 cards. With 5 it stays.
            if (cardCurrentContainer == match_FieldController.fieldController.playerAttackerLine) {
                targetLineCount = match_FieldController.fieldController.playerSupporterLine.GetCardObjects().Count;
            } else if (cardCurrentContainer == match_FieldController.fieldController.playerSupporterLine) {
                targetLineCount = match_FieldController.fieldController.playerAttackerLine.GetCardObjects().Count;
                guardianZone = true;
            } else if (cardCurrentContainer == match_FieldController.fieldController.enemyAttackerLine) {
                targetLineCount = match_FieldController.fieldController.enemySupporterLine.GetCardObjects().Count;
            } else if (cardCurrentContainer == match_FieldController.fieldController.enemySupporterLine) {
                targetLineCount = match_FieldController.fieldController.enemyAttackerLine.GetCardObjects().Count;
                guardianZone = true;
            }
            // Only the card count of the destination line is checked.
            if (targetLineCount < 5) {
                GameObject otherZoneCard = SwapZone(targetGO, 0.4f);
                // Picks the Guardian variant of the effect when the card started in a supporter
                // line.
                if (guardianZone) {
                    InstantiateEffectOnCard(targetGO, ObjectType.FX_ShadowStep_Guardian, false);
                } else {
                    InstantiateEffectOnCard(targetGO, ObjectType.FX_ShadowStep, false);
                }
                // A DOTween move slides the original object two units right in local x over half a
                // second. Its counterpart in the new line is shown at half scale.
                targetGO.transform.DOLocalMoveX(targetGO.transform.localPosition.x + 2f, 0.5f);
                otherZoneCard.transform.localScale = Vector3.one * 0.5f;
                otherZoneCard.SetActive(true);
            }
            yield return waitHalfSecond;
            yield return waitQuarterSecond;
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }
    
}
