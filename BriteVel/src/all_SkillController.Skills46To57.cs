/*
 * Implements card skills 46 through 57 as a staged pipeline. A first-stage method Skill_N records
 * or queues a SkillStruct, through LookForTarget, EnqueueSkillStruc or a UserAction handed to
 * ActionController. Skill_NTwo later receives that struct, turns its object IDs back into
 * GameObjects through match_FieldController, and passes them to Skill_NCast, which only starts the
 * coroutine Skill_NCastIE. Each coroutine applies the effect with timed pauses between visual
 * effects, sounds and state changes. Most coroutines end with FinishCurrentSkill on success or
 * SkillCanceled when a required object or session is missing, then clear the shared isAnimating
 * flag. Several Two methods stop early unless the Photon game type is Unranked, and the
 * first-stage methods fill in the shared tempSkillStruct, often from selectedSkillGameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static NorriFen.Card;
using DG.Tweening;
using System.Linq;

public partial class all_SkillController : MonoBehaviour {

    /// <summary>
    /// Card Id 46
    /// Name: Ricardo v1.3
    /// Type of skill: 0
    /// Skill that draws the player 2 cards
    /// </summary>
    private void Skill_46(int skillStructID) {
        // Only the struct ID is handed to LookForTarget; the draws happen later, when Skill_46Two
        // receives the resolved SkillStruct.
        LookForTarget(skillStructID);
    }

    private void Skill_46Two(SkillStruct skillStruct) {
        // The session belongs to the owner of the origin card, found through GetGameObjectOwner.
        // This lookup runs before the game type check, so it happens in every game type.
        match_Session objectiveSession = GetGameObjectOwner(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID)).GetSessionInfo();

        // For any game type other than Unranked the method returns here, so neither the cast
        // coroutine nor FinishCurrentSkill or SkillCanceled is reached from this call.
        if (all_PhotonController.PhotonController.currentGameType != GameType.Unranked) {
            return;
        }
        Skill_46Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), objectiveSession);
    }

    public void Skill_46Cast(GameObject originGO, match_Session targetSession) {
        StartCoroutine(Skill_46CastIE(originGO, targetSession));
    }

    private IEnumerator Skill_46CastIE(GameObject originGO, match_Session targetSession) {
        // Yielding null first delays the whole effect by one frame after StartCoroutine returns.
        yield return null;
        // A null session cancels the skill instead of drawing anything.
        if (targetSession != null) {            
            SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.

            yield return waitHalfSecond;

            targetSession.DrawCard();

            // The waitFor1Second and waitQuarterSecond pair separates the two draws, so they
            // happen one after the other rather than in the same frame.
            yield return waitFor1Second;
            yield return waitQuarterSecond;

            targetSession.DrawCard();

            yield return waitFor1Second;
            yield return waitQuarterSecond;

            // FinishCurrentSkill is reached only after both draws and their pauses have completed.
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        // isAnimating is cleared on both the success path and the cancel path.
        isAnimating = false;
        yield return null;
    }


    /// <summary>
    /// Card number 47. 
    /// Name: Rusty v.1.3
    /// Skill type 1. This skill increases the target player 
    /// by one magic
    /// </summary>
    private void Skill_47(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_47Two(SkillStruct skillStruct) {
        // Here the session comes from the match_Card component's cardOwner, so the origin object
        // is expected to carry match_Card. This lookup also runs before the game type check.
        match_Session objectiveSession = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID).GetComponent<match_Card>().cardOwner.GetSessionInfo();

        if (all_PhotonController.PhotonController.currentGameType != GameType.Unranked) {
            return;
        }
        Skill_47Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), objectiveSession);
    }

    public void Skill_47Cast(GameObject originGO, match_Session session) {
        StartCoroutine(Skill_47CastIE(originGO, session));
    }

    private IEnumerator Skill_47CastIE(GameObject originGO, match_Session session) {
        yield return null;
        if (session != null) {
            SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.

            // Quantum rises by exactly 1 here, but the UI labels and the sync call below only pick
            // up the new value after the pause.
            session.IncreaseQuantum(1);   //Increase by 1 the session quantum    

            // The only difference between the two calls is the final argument: 0 when the session
            // belongs to the local player and 180 otherwise. Either way, the effect's position is
            // then forced to the world origin rather than left at the card.
            if (session.GetSessionOwner() == all_PlayerController.localPlayer) {
                InstantiateEffectOnCard(originGO, ObjectType.FX_QuantumCell, false, 0, 0).transform.position = Vector3.zero;
            }
            else {
                InstantiateEffectOnCard(originGO, ObjectType.FX_QuantumCell, false, 0, 180).transform.position = Vector3.zero;
            }


            yield return waitFor1Second;
            yield return waitQuarterSecond;

            // Both quantum labels are refreshed, because the session may belong to either player.
            uiController.UpdatePlayerQuantum();
            uiController.UpdateOpponentQuantum();

            // UpdateQuanta receives the session owner and the already increased quantum, so it
            // gets the value after the skill.
            session.UpdateQuanta(session.GetSessionOwner(), session.GetQuantum());

            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }

        isAnimating = false;
    }



    /// <summary>
    /// Card Id 49
    /// Name: Niran v1.3
    /// Type of skill: 2
    /// Skill that deal's 1 damege to a unit. 
    /// If the unit survives, the active player gets 1 card.
    /// </summary>
    private void Skill_49(int skillStructID) {
        // As with Skill_46, targeting goes through LookForTarget, and the damage comes later in
        // Skill_49Two.
        LookForTarget(skillStructID);
    }

    private void Skill_49Two(SkillStruct skillStruct) {
        // Unlike 46 and 47, nothing is looked up before this check; both origin and objective IDs
        // are resolved only in Unranked games.
        if (all_PhotonController.PhotonController.currentGameType != GameType.Unranked) {
            return;
        }
        Skill_49Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_49Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_49CastIE(originGO, targetGO));
    }

    private IEnumerator Skill_49CastIE(GameObject originGO, GameObject targetGO) {
        // There is no leading one-frame yield here; a missing origin or target cancels
        // immediately.
        if (originGO != null && targetGO != null) {

            SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.
            // The chamber effect plays on the target first, and damage lands only after the pause.
            InstantiateEffectOnCard(targetGO, ObjectType.FX_HyperbaricChamber);
            yield return waitFor1Second;
            // The damage amount is GetSkill(49).GetSkillValue(), applied to the objective unit.
            DealDamageToObjective(targetGO, GetSkill(49).GetSkillValue(), true);


            yield return waitFor1Second;
            yield return waitFor1Second;

            // Survival is read from the target's match_CardBattlefield after two pauses. Example:
            // with a skill value of 1, a unit at 3 health drops to 2 and triggers the draw, while
            // a unit at 1 drops to 0 and does not.
            if (targetGO.GetComponent<match_CardBattlefield>().card.currentHealth > 0) {
                // The card goes to the current active player from match_GameStateMachine, which is
                // not necessarily the owner of the skill's card.
                match_GameStateMachine.currentActivePlayer.GetSessionInfo().DrawCard();

                yield return waitFor1Second;
                yield return waitHalfSecond;
            }
            // The skill finishes whether or not the extra draw happened.
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }

    /// <summary>
    /// Card Id 51. 
    /// Name: Red Chip v1.3
    /// Type of skill: 2
    /// Skill that gives a card to its owner
    /// </summary>

    private void Skill_51() {

        // Origin and objective are both the selected skill card, so the struct points at the card
        // itself.
        tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;

        // EnqueueSkillStruc returns a struct whose skillStructID is copied back, so the action
        // built below carries the queued entry's ID.
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ActionParticipant actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
        // Unlike Skill_55, which calls ExecuteSkill directly, this method passes ExecuteSkill and
        // the struct to ActionController as a UserAction under the local player's user ID.
        ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, actionParticipant, all_PlayerController.localPlayer.GetUserID()), "roboCompanion");
    }

    /// <summary>
    /// There is no game type check here, so this skill casts in every game type.
    /// </summary>
    private void Skill_51Two(SkillStruct skillStruct) {     
        Skill_51Cast(skillStruct);
    }

    public void Skill_51Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_51CastIE(skillStruct));
    }

    private IEnumerator Skill_51CastIE(SkillStruct skillStruct) {
        // Only the origin ID is resolved, because the objective was set to the same object in
        // Skill_51.
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

        if (originGO != null) {
            // The owner's session is taken from the battlefield component. The draw happens only
            // when that session equals the session stored in the struct; otherwise the skill is
            // canceled.
            match_Session lambdaCardOwnerSession= originGO.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo();
            // FX_Trigger plays before the owner check, so it also shows when the skill ends up
            // canceled.
            InstantiateEffectOnCard(originGO, ObjectType.FX_Trigger);
            if (lambdaCardOwnerSession == skillStruct.session) {
                SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.
                yield return waitHalfSecond;

                lambdaCardOwnerSession.DrawCard();

                yield return waitHalfSecond;
                yield return waitHalfSecond;
                yield return waitQuarterSecond;

                // On this path isAnimating is cleared before FinishCurrentSkill is called.
                isAnimating = false;
                FinishCurrentSkill();
            }
            else {
                SkillCanceled();
            }
        }
        else {
            SkillCanceled();
        }
    }


    /// <summary>
    /// Card Id 52. 
    /// Name: Smoke v1.3
    /// Type of skill: 1
    /// Returns a unit to the hand.
    /// </summary>
    private void Skill_52() {
        // Skill_52 only queues tempSkillStruct; it adds no action and does not call ExecuteSkill
        // here.
        EnqueueSkillStruc(tempSkillStruct);
    }

    private void Skill_52Two(SkillStruct skillStruct) {        
        // Other game types return before any cast starts.
        if (all_PhotonController.PhotonController.currentGameType != GameType.Unranked) {
            return;
        }
        Skill_52Cast(skillStruct);
    }

    public void Skill_52Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_52CastIE(skillStruct));
    }

    private IEnumerator Skill_52CastIE(SkillStruct skillStruct) {
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

        if (originGO != null) {
            // The unit can go back only if its owner's hand holds strictly fewer cards than
            // maxCardsInHand. Example: with a limit of 10 and 10 cards held, the effect is
            // skipped, yet the skill still finishes rather than canceling.
            if (originGO.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo().listOfCardsInHand.Count < originGO.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo().maxCardsInHand) {
                SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.

                GameObject smoke = InstantiateEffect(ObjectType.FX_SmokeandMirrors);
                all_SoundController.SoundController.PlaySfx(SFX.AgentSkill);

                // The smoke effect is placed at the unit's world position, and the agent sound
                // starts together with it.
                smoke.transform.position = originGO.transform.position;

                yield return waitFor1Second;
                yield return waitHalfQuarterSecond;
                // The return to hand happens after the pause, while the smoke effect is already
                // showing at the unit's spot.
                originGO.GetComponent<match_CardBattlefield>().ReturnToOwnersHand();
            }

            // This is reached whether or not the unit was returned.
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }


    /// <summary>
    /// Card Id 53. 
    /// Name: Alpha Companion v1.3
    /// Type of skill: 1
    /// Deals damage to a unit [1], Kills self
    /// </summary>
    private void Skill_53() {

        tempSkillStruct.skillStructID = GetSkillStructID;
        // The ID from GetSkillStructID is set first and then replaced by the ID returned from
        // EnqueueSkillStruc.
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ActionParticipant actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
        // This UserAction gets an extra true argument that the other skills in this class do not
        // pass.
        ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, actionParticipant, all_PlayerController.localPlayer.GetUserID(), true), "Alpha Companion");

    }

    private void Skill_53Two(SkillStruct skillStruct) {

        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        // The target comes from triggerObjectID, not objectiveObjectID.
        GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.triggerObjectID);

        if (originGO != null) {
            if (targetGO != null) {
                // The blast goes only at a unit with a different owner. A same-owner trigger, a
                // missing origin or a missing target each cancels the skill.
                if (originGO.GetComponent<match_CardBattlefield>().cardOwner != targetGO.GetComponent<match_CardBattlefield>().cardOwner) {
                    Skill_53Cast(originGO, targetGO);
                }
                else {
                    SkillCanceled();
                }
            }
            else {
                SkillCanceled();
            }
        }
        else {
            SkillCanceled();
        }

    }

    public void Skill_53Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_53CastIE(originGO, targetGO));
    }

    private IEnumerator Skill_53CastIE(GameObject originGO, GameObject targetGO) {
        // Skill_53Two only calls this method with both objects non-null. The other branches are
        // reached only when Skill_53Cast is called with a null target.
        if (originGO != null && targetGO != null) {

            // An origin at 0 health or below skips the whole blast but still finishes the skill
            // rather than canceling.
            if (originGO.GetComponent<match_Card>().card.currentHealth > 0) {
                // The card is removed from the UnitSummoned event skills before it is used up.
                RemoveFromEventSkill(originGO.GetComponent<match_Card>(), SkillEventType.UnitSummoned);
                SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.
                // The detonate lights on the battlefield card are switched off before the move
                // begins.
                SetDetonateLights(originGO.GetComponent<match_CardBattlefield>(), false);

                // The layer order goes up by 50 before the card moves across the field.
                originGO.GetComponent<LayerOrderer>().AddToLayerOrder(50);

                // DOMove tweens the card onto the target's position over one second with an
                // InCubic ease. The coroutine does not wait on the tween itself but on
                // waitFor1Second.
                originGO.transform.DOMove(targetGO.transform.position, 1).SetEase(Ease.InCubic);

                yield return waitFor1Second;
                all_SoundController.SoundController.PlaySfx(SFX.AlphaCompanionSkill);


                yield return waitHalfSecond;

                GameObject landminePrefab = InstantiateEffect(ObjectType.FX_LandMine);
                // By now the origin has moved onto the target, so the landmine effect appears at
                // the point of impact.
                landminePrefab.transform.position = originGO.transform.position;

                // The origin takes 99 damage before the target takes the skill value, so the
                // self-destruct is applied first.
                DealDamageToObjective(originGO, 99, true);

                DealDamageToObjective(targetGO, GetSkill(53).GetSkillValue(), true);
                yield return waitHalfSecond;
            }

            FinishCurrentSkill();
        }
        else if (originGO != null && targetGO == null) {//If no one is in the field, then deal damage to itself.
            SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.

            if (originGO.GetComponent<match_Card>().card.currentHealth > 0) {
                yield return waitFor1Second;
                all_SoundController.SoundController.PlaySfx(SFX.AlphaCompanionSkill);
                yield return waitHalfSecond;

                GameObject tempFX = InstantiateEffect(ObjectType.FX_LandMine);
                
                tempFX.transform.position = originGO.transform.position;
                
                yield return waitHalfSecond;

                // Only the origin is damaged here, after the landmine effect and a further pause.
                DealDamageToObjective(originGO, 99, true);
            }
            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        isAnimating = false;
    }


    /// <summary>
    /// Card Id 54. 
    /// Name: Uraji v.1.3
    /// Type of skill: 2
    /// Deals damage to a unit
    /// </summary>
    private void Skill_54() {
        if (all_GameSettings.GameSettings.debugSkillController == true)
            Debug.Log("Skill_54");

        // The returned ID is copied back so the UserAction below carries the queued struct's ID.
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ActionParticipant actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
        ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, actionParticipant, all_PlayerController.localPlayer.GetUserID()), "Uraji");
        
    }

    private void Skill_54Two(SkillStruct skillStruct) {
        // There is no game type check before this cast.
        Skill_54Cast(skillStruct);            
    }

    public void Skill_54Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_54CastIE(skillStruct));
    }

    private IEnumerator Skill_54CastIE(SkillStruct skillStruct) {

        if (all_GameSettings.GameSettings.debugSkillController == true)
            Debug.Log("<b><color=#ff0000>URAJI SKILL</color></b>");

        GameObject targetGO = null;
        match_CardBattlefield randomCard = null;

        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        // The trigger object must sit in the same bfContainer as the origin. If it does not, or
        // either object is missing, no target is chosen and the skill cancels.
        GameObject triggerGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.triggerObjectID);

        if (originGO != null && triggerGO != null && originGO.GetComponent<match_CardBattlefield>().bfContainer == triggerGO.GetComponent<match_CardBattlefield>().bfContainer) {

            if (all_GameSettings.GameSettings.debugSkillController == true)
                Debug.Log("<b><color=#ff0000>1</color></b>");

            if (originGO.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.localPlayer) {
                // The shot effect plays before a target is known, so it shows even when the skill
                // later cancels for lack of a unit to hit. The 180 variant is used when the origin
                // is not the local player's.
                InstantiateEffectOnCard(originGO, ObjectType.FX_Arrow_ArrowShot);
            }
            else {
                InstantiateEffectOnCard(originGO, ObjectType.FX_Arrow_ArrowShot, false, 0, 180);
            }

            if (originGO.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.localPlayer) {

                if (all_GameSettings.GameSettings.debugSkillController == true)
                    Debug.Log("<b><color=#ff0000>2</color></b>");

                // The target is a random unit from the other side: the opponent's units when the
                // origin belongs to the local player, the local player's units otherwise. A null
                // result leaves targetGO null and leads to the cancel branch.
                randomCard = GetRandomUnitFromPlayer(all_PlayerController.opponentPlayer);

                if (randomCard != null) {

                    if (all_GameSettings.GameSettings.debugSkillController == true)
                        Debug.Log("<b><color=#ff0000>3</color></b>");

                    targetGO = randomCard.gameObject;
                }
            }
            else {
                if (all_GameSettings.GameSettings.debugSkillController == true)
                    Debug.Log("<b><color=#ff0000>4</color></b>");

                randomCard = GetRandomUnitFromPlayer(all_PlayerController.localPlayer);

                if (randomCard != null) {

                    if (all_GameSettings.GameSettings.debugSkillController == true)
                        Debug.Log("<b><color=#ff0000>5</color></b>");

                    targetGO = randomCard.gameObject;
                }

            }
        }

        if (originGO != null && targetGO != null) {
            SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.

            // The angle from GetAngleBetweenGameObjects gets a 90 degree offset before it is used
            // for both the arrow sprite and the hit effect. Example: 0 becomes 90.
            float angleInDegrees = GetAngleBetweenGameObjects(originGO, targetGO);
            angleInDegrees += 90;

            GameObject arrow = InstantiateEffectOnCard(originGO, ObjectType.FX_Arrow_Sprite, false, 0, angleInDegrees);
            // SetSpeedBased makes 20 a speed in units per second rather than a duration, so
            // farther targets take longer to reach. The coroutine waits for the tween to complete
            // before the hit.
            Tween moveArrow = arrow.transform.DOMove(targetGO.transform.position, 20).SetSpeedBased().SetEase(Ease.InCubic);
            yield return moveArrow.WaitForCompletion();

            InstantiateEffectOnCard(targetGO, ObjectType.FX_Arrow_ArrowHit, false, 0, angleInDegrees);
            // The arrow goes back to ObjPoolManager under the same ObjectType it was created with,
            // after the hit effect has been spawned.
            ObjPoolManager.Manager.ReturnObject(arrow, ObjectType.FX_Arrow_Sprite);

            // Damage equals the value of skill 54 and is applied to the randomly chosen unit.
            DealDamageToObjective(targetGO, GetSkill(54).GetSkillValue(), true);
            yield return waitHalfSecond;
            FinishCurrentSkill();
        }
        else {

            if (all_GameSettings.GameSettings.debugSkillController == true)
                Debug.Log("<b><color=#ff0000>CANCEL URAJI NO TARGET</color></b>");

            if (all_GameSettings.GameSettings.debugSkillController == true)
                Debug.Log("<b><color=#ff0000>originGO here " + originGO + "</color></b>");

            SkillCanceled();
        }
        isAnimating = false;
    }



    /// <summary>
    /// Card Id 55. 
    /// Name: Hafsa v1.3
    /// Type of skill: 1
    /// Summons a unit in an empty space of the opposite line.
    /// </summary>
    private void Skill_55() {
        // Origin and objective are the same card.
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;

        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        // ExecuteSkill is called directly right after queueing, instead of going through
        // ActionController.
        ExecuteSkill(tempSkillStruct.skillStructID);


    }

    private void Skill_55Two(SkillStruct skillStruct) {
        // Other game types return before the cast starts.
        if (all_PhotonController.PhotonController.currentGameType != GameType.Unranked) {
            return;
        }
        // Both IDs resolve to the same object, as set in Skill_55.
        Skill_55Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_55Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_55CastIE(originGO, targetGO));
    }

    private IEnumerator Skill_55CastIE(GameObject originGO, GameObject targetGO) { //The originGO and targetGO is the same.

        if (all_GameSettings.GameSettings.debugSkillController == true)
            Debug.Log("Haf originGO: " + originGO);

        // Only the origin is checked; targetGO is not used by the effect.
        if (originGO != null) {
            SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.

            BfCardContainer objContainer = null;
            List<GameObject> cardsToPlace = new List<GameObject>();

            GameObject newCard = null;

            // The four branches map the origin's line to the other line on the same side: player
            // attacker to player supporter, player supporter to player attacker, enemy supporter
            // to enemy attacker, and enemy attacker to enemy supporter. An origin in none of these
            // lines leaves newCard null.
            if (originGO.GetComponent<match_CardBattlefield>().bfContainer == match_FieldController.fieldController.playerAttackerLine) {              
                objContainer = match_FieldController.fieldController.playerSupporterLine;

                // Placement needs the opposite line to hold fewer than maxCardNumber cards; a full
                // line leaves newCard null.
                if (objContainer.GetCardObjects().Count < objContainer.maxCardNumber) {
                    // The new card is created for the origin owner's user ID, using the fixed card
                    // ID string and the AreaType that matches the chosen line.
                    newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0201", AreaType.SupporterArea, PlacedType.Placed, null, false);
                }
            }
            else if (originGO.GetComponent<match_CardBattlefield>().bfContainer == match_FieldController.fieldController.playerSupporterLine) {               
                objContainer = match_FieldController.fieldController.playerAttackerLine;

                if (objContainer.GetCardObjects().Count < objContainer.maxCardNumber) {
                    newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0201", AreaType.AttackerArea, PlacedType.Placed, null, false);
                }
            }
            else if (originGO.GetComponent<match_CardBattlefield>().bfContainer == match_FieldController.fieldController.enemySupporterLine) {
                objContainer = match_FieldController.fieldController.enemyAttackerLine;

                if (objContainer.GetCardObjects().Count < objContainer.maxCardNumber) {
                    newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0201", AreaType.AttackerArea, PlacedType.Placed, null, false);
                }
            }
            else if (originGO.GetComponent<match_CardBattlefield>().bfContainer == match_FieldController.fieldController.enemyAttackerLine) {
                objContainer = match_FieldController.fieldController.enemySupporterLine;

                if (objContainer.GetCardObjects().Count < objContainer.maxCardNumber) {
                    newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0201", AreaType.SupporterArea, PlacedType.Placed, null, false);
                }
            }

            // Without a new card nothing is placed, but the skill still finishes rather than
            // canceling.
            if (newCard != null) {
                List<GameObject> cards = new List<GameObject>();
                cards.Add(newCard);

                objContainer.PlaceCardsFromLogic(Vector3.right * 10, cards );
                yield return waitHalfSecond;
            }

            FinishCurrentSkill();
        }
        else {
            SkillCanceled();
        }
        yield return null;
        isAnimating = false;

    }

    /// <summary>
    /// Card Id 56. 
    /// Name: Domino v1.3
    /// Type of skill: 1
    /// Summons an unit. Only works if the owner had no more units than the opponent at the end of the turn.
    /// </summary>
    private void Skill_56() {
        // Origin and objective are the same card, and the struct is only queued.
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        EnqueueSkillStruc(tempSkillStruct);
    }

    private void Skill_56Two(SkillStruct skillStruct) {
        // A missing objective cancels the skill before the game type check, so this cancel happens
        // in every game type.
        if (match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID) != null) {
            match_Session objectiveSession = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).GetComponent<match_Card>().cardOwner.GetSessionInfo();

            if (all_PhotonController.PhotonController.currentGameType != GameType.Unranked) {
                return;
            }
            Skill_56Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), objectiveSession);
        }
        else {
            SkillCanceled();
        }
    }

    public void Skill_56Cast(GameObject originGO, match_Session ownersSession) {
        StartCoroutine(Skill_56CastIE(originGO, ownersSession));
    }

    private IEnumerator Skill_56CastIE(GameObject originGO, match_Session ownersSession) {
        if (originGO != null && ownersSession != null) {
            // The skill acts only on its owner's turn; otherwise it is canceled.
            if (match_GameStateMachine.currentActivePlayer.GetSessionInfo() == ownersSession) {
                SubstrackQuantumIfArtefact();//Removes the quantum, if there's an artefact on the field.                

                bool skillConditionMet = false;

                if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer) {
                    // The active player's unit count at the end of the turn must not exceed the
                    // other side's. Example: 2 against 3 meets the condition, equal counts also
                    // meet it, and 4 against 3 cancels the skill.
                    if (match_FieldController.fieldController.endTurnLocalPlayerUnits <= match_FieldController.fieldController.endTurnOpponentPlayerUnits) {
                        skillConditionMet = true;
                    }
                }
                else {
                    if (match_FieldController.fieldController.endTurnOpponentPlayerUnits <= match_FieldController.fieldController.endTurnLocalPlayerUnits) {
                        skillConditionMet = true;
                    }
                }

                if (skillConditionMet == true) {

                    InstantiateEffectOnCard(originGO, ObjectType.FX_Trigger);
                    yield return waitQuarterSecond;

                    if (all_GameSettings.GameSettings.debugSkillController)
                        Debug.Log(1);

                    GameObject newCard = null;
                    BfCardContainer objContainer = null;

                    if (all_GameSettings.GameSettings.debugSkillController)
                        Debug.Log("Current active player: " + match_GameStateMachine.currentActivePlayer);


                    // Random.Range with int arguments excludes 100 and yields 0 to 99. Odd
                    // results, 50 of the 100, try the attacker line first; even results try the
                    // supporter line first.
                    if (UnityEngine.Random.Range(0, 100) % 2 != 0) { //50/50 chances.
                        // The lines searched belong to the origin card's owner: the player lines
                        // for the local player, the enemy lines otherwise.
                        if (originGO.GetComponent<match_Card>().cardOwner == all_PlayerController.localPlayer) {

                            if (match_FieldController.fieldController.playerAttackerLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(2);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.AttackerArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.playerAttackerLine;
                            }
                            else if (match_FieldController.fieldController.playerSupporterLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(3);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.SupporterArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.playerSupporterLine;
                            }
                        }
                        else {
                            if (match_FieldController.fieldController.enemyAttackerLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(2);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.AttackerArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.enemyAttackerLine;
                            }
                            else if (match_FieldController.fieldController.enemySupporterLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(3);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.SupporterArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.enemySupporterLine;
                            }
                        }
                    }
                    else {
                        //Unit in the other array
                        if (originGO.GetComponent<match_Card>().cardOwner == all_PlayerController.localPlayer) {

                            if (match_FieldController.fieldController.playerSupporterLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(4);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.SupporterArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.playerSupporterLine;
                            }
                            else if (match_FieldController.fieldController.playerAttackerLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(5);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.AttackerArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.playerAttackerLine;
                            }
                        }
                        else {
                            if (match_FieldController.fieldController.enemySupporterLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(3);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.SupporterArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.enemySupporterLine;
                            }
                            else if (match_FieldController.fieldController.enemyAttackerLine.IsFull() == false) {
                                if (all_GameSettings.GameSettings.debugSkillController)
                                    Debug.Log(2);

                                newCard = all_CardManager.Cardmanager.GetCard(originGO.GetComponent<match_Card>().cardOwner.GetUserID(), "FE0017", AreaType.AttackerArea, PlacedType.Placed, null, false);
                                objContainer = match_FieldController.fieldController.enemyAttackerLine;
                            }

                        }
                    }

                    // If both lines are full, newCard and objContainer stay null. The list then
                    // holds a null entry, but the container check below skips placement and the
                    // skill still finishes.
                    List<GameObject> cardsToPlace = new List<GameObject> { newCard };

                    if (all_GameSettings.GameSettings.debugSkillController)
                        Debug.Log("<b><color=#ff0000>Going to add: " + cardsToPlace.Count + "</color></b>");

                    if (objContainer != null) {
                        // Here PlaceCards is used with a right offset of 20 and a true flag,
                        // whereas Skill_55 uses PlaceCardsFromLogic.
                        objContainer.PlaceCards(Vector3.right * 20, cardsToPlace,true);
                    }
                    FinishCurrentSkill();
                }
                else {
                    SkillCanceled();
                }
            }
            else {
                SkillCanceled();
            }
        }
        else {
            if (all_GameSettings.GameSettings.debugSkillController)
                Debug.Log("domino FAIL");

            SkillCanceled();
        }
        isAnimating = false;
        yield return null;
    }



    /// <summary>
    /// Card Id 57. 
    /// Name: TobaKoh v1.3
    /// Type of skill: 2
    /// boosts the skill value and life. Searches for a shorties in the deck and puts in hands.
    /// </summary>
    
    private void Skill_57() {

        if (all_GameSettings.GameSettings.debugSkillController)
            Debug.Log(match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject) + "originID for TobaKoh");

        // The skill ID is set explicitly, and origin and objective both point at the selected
        // TobaKoh card.
        tempSkillStruct.skillID = 57;
        tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;

        // The returned ID is copied back before the struct is wrapped, so the action refers to the
        // queued entry.
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ActionParticipant actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
        // ExecuteSkill reaches ActionController as a UserAction under the local player's user ID,
        // in the same way as Skill_51 and Skill_54.
        ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, actionParticipant, all_PlayerController.localPlayer.GetUserID()), "TobaKoh");
    }

    private void Skill_57Two(SkillStruct skillStruct) {
        // Other game types return without casting.
        if (all_PhotonController.PhotonController.currentGameType != GameType.Unranked) {
            return;
        }
        // Both IDs refer to the TobaKoh card, since Skill_57 set them to the same object.
        Skill_57Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }
}
