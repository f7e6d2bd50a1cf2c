/*
 * Holds the cast logic for skills 33 to 44 and the coroutine body of skill 32, as one part of a
 * MonoBehaviour skill controller. Most skills follow one chain. Skill_N picks a target through
 * LookForTarget or builds the skill struct itself. Skill_NTwo turns the struct's object IDs back
 * into GameObjects through the field controller, and several of these return at once outside
 * single-player games. Skill_NCast starts the Skill_NCastIE coroutine, which checks its inputs,
 * calls SubstrackQuantumIfArtefact, plays effects between timed waits, applies damage, healing,
 * buffs or cost changes, and ends with FinishCurrentSkill or SkillCanceled. The shared isAnimating
 * flag is cleared at or near the end of each coroutine, and tempSkillStruct and
 * selectedSkillGameObject carry state between the start and cast steps.
 */
using NorriFen;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public partial class all_SkillController : MonoBehaviour {

    /// <summary>
    /// Needs both origin and target. It stuns the target's battlefield card and waits
    /// waitHalfSecond then waitQuarterSecond before finishing. If either object is null, the skill
    /// is cancelled and nothing is stunned.
    /// </summary>
    private IEnumerator Skill_32CastIE(GameObject originGO, GameObject targetGO) {
        if(targetGO != null && originGO != null) {
            SubstrackQuantumIfArtefact();
            targetGO.GetComponent<match_CardBattlefield>().Stun();
            yield return waitHalfSecond;
            yield return waitQuarterSecond;
            FinishCurrentSkill();
        } else {
            SkillCanceled();
        }
        // Cleared on both the finish and the cancel path, after the skill has been resolved.
        isAnimating = false;
    }

    #region Skill_33
    /// <summary>
    /// Needs no target selection. The struct is built from selectedSkillGameObject, enqueued,
    /// wrapped in an ActionParticipant that calls back into ExecuteSkill, and handed to
    /// AddGeneratedActionFirst as a Skill-type UserAction owned by the local player.
    /// </summary>
    private void Skill_33() {
        Debug.Log(match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject) + "originID for brokinin");
        tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        // Origin and objective get the same ID because the effect works on both hands rather than
        // on a chosen card.
        tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
        // The ID assigned by EnqueueSkillStruc is written back so the struct given to the
        // ActionParticipant below carries it.
        tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
        ActionParticipant actionParticipant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
        UserAction useractionSkill = new UserAction(ActionTypes.Skill, actionParticipant, all_PlayerController.localPlayer.GetUserID());
        ActionController.controller.AddGeneratedActionFirst(useractionSkill, "brokinin");
    }

    private void Skill_33Two(SkillStruct skillStruct) {
        // Outside single-player games this returns with nothing cast.
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_33Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_33Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_33CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// Only the origin is checked, because targetGO is never used. Every non-artefact card in
    /// either hand gets a cost modifier tagged with the origin card's object ID.
    /// </summary>
    private IEnumerator Skill_33CastIE(GameObject originGO, GameObject targetGO) {
        if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("Skill_33CastIE: brokini");
        if(originGO != null) {
            SubstrackQuantumIfArtefact();
            

            // After construction the modID is overwritten with the source card's object ID and
            // value is set to 1. The tag is what HasCardMod checks below, so one source card adds
            // its modifier to a given hand card at most once, however often the skill runs.
            CardMod cardMod = new CardMod(Card.CardModification.Cost, 99, 1);
            cardMod.modID = originGO.GetComponent<match_Card>().card.GetCardObjectID();
            originGO.GetComponent<match_CardBattlefield>().AddEffectOnGameObject(InstantiateEffectOnCard(originGO, ObjectType.FX_ActiveSkill, makeParent: true), ObjectType.FX_ActiveSkill);
            if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("add mod with this ID: " + cardMod.modID);
            cardMod.value = 1;

            // Local hand: artefacts are skipped, and so are cards already tagged with this modID.
            // currentCost becomes GetCurrentValue(COST) read after the mod is added, plus 1. For
            // example, a read of 3 sets currentCost to 4 and the cost label is refreshed.
            foreach(match_CardHand handCard in all_PlayerController.localPlayer.GetSessionInfo().GetCardsInHand()) {
                if(!handCard.card.isArtefact && !handCard.card.HasCardMod(cardMod.modID)) {
                    handCard.card.AddCardModification(cardMod);
                    handCard.card.currentCost = handCard.card.GetCurrentValue(Card.FilterTypes.COST) + 1;
                    handCard.UpdateCostVisual();
                }
            }

            // Same rule for the opponent's hand, so both players' cards get the increase.
            foreach(match_CardHand handCard in all_PlayerController.opponentPlayer.GetSessionInfo().GetCardsInHand()) {
                if(!handCard.card.isArtefact && !handCard.card.HasCardMod(cardMod.modID)) {
                    handCard.card.AddCardModification(cardMod);
                    handCard.card.currentCost = handCard.card.GetCurrentValue(Card.FilterTypes.COST) + 1;
                    handCard.UpdateCostVisual();
                }
            }


            // Waits one end-of-frame before FinishCurrentSkill so the cost visuals are updated
            // first.
            yield return new WaitForEndOfFrame();
            FinishCurrentSkill();
        } else {
            SkillCanceled();
        }
        isAnimating = false;
        yield return null;
    }
    #endregion

    #region Skill_34
    /// <summary>
    /// The target is chosen through LookForTarget, keyed by the skill struct ID.
    /// </summary>
    private void Skill_34(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_34Two(SkillStruct skillStruct) {
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_34Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_34Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_34CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// Only the target is checked; originGO may be null and is only stored as
    /// selectedSkillGameObject. An EndTurnDestroyCard EventSkill bound to the target and skill 34
    /// is registered. The target then gets +3 permanent attack, an accelerant effect and Flash both
    /// as a card skill and as a temp skill.
    /// </summary>
    private IEnumerator Skill_34CastIE(GameObject originGO, GameObject targetGO) {
        if(targetGO != null) {
            SubstrackQuantumIfArtefact();
            selectedSkillGameObject = originGO;
            EventSkill eventskill = new EventSkill(SkillEventType.EndTurnDestroyCard, targetGO.GetComponent<match_CardBattlefield>(), 34);
            AddEventSkill(eventskill);
            targetGO.GetComponent<match_CardBattlefield>().AttackBuffPermanent(3);
            targetGO.GetComponent<match_CardBattlefield>().AddEffectOnGameObject(InstantiateEffectOnCard(targetGO, ObjectType.FX_UnstableAccelerant, makeParent: true), ObjectType.FX_UnstableAccelerant);
            // The attack label is rewritten from card.currentAttack before UpdateAttackValueVisual
            // so the +3 shows at once.
            targetGO.GetComponent<match_CardBattlefield>().attackValue.text = targetGO.GetComponent<match_CardBattlefield>().card.currentAttack + "";
            targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();
            targetGO.GetComponent<match_CardBattlefield>().card.SetCardSkill(Card.CardSkillType.Flash);
            targetGO.GetComponent<match_CardBattlefield>().AddTempSkill(Card.CardSkillType.Flash);
            // A summon-sick target is blinked, set ready and has summonSickness cleared. Without
            // this it would keep its summon-sick state for the rest of the turn despite getting
            // Flash.
            if(targetGO.GetComponent<match_CardBattlefield>().card.summonSickness) {
                targetGO.GetComponent<match_CardBattlefield>().BlinkLights();
                targetGO.GetComponent<match_CardBattlefield>().SetAsReady();
                targetGO.GetComponent<match_CardBattlefield>().card.summonSickness = false;
            }
            // Two waitHalfQuarterSecond pauses frame the Flash effect before the skill finishes.
            yield return waitHalfQuarterSecond;

            InstantiateEffectOnCard(targetGO, ObjectType.FX_Flash, makeParent: true);
            yield return waitHalfQuarterSecond;
            FinishCurrentSkill();
        } else {
            SkillCanceled();
        }
        isAnimating = false;
        yield return null;
    }
    #endregion

    #region Skill_35
    /// <summary>
    /// The chosen target is expected to be a battlefield line container rather than a single card.
    /// </summary>
    private void Skill_35(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_35Two(SkillStruct skillStruct) {
        // These debug logs run before the game-type check and read the looked-up object's name.
        if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("obj ID: " + skillStruct.objectiveObjectID);
        if(all_GameSettings.GameSettings.debugSkillController) Debug.Log(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).name + " objetiveName");
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_35Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_35Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_35CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// Only the origin is null-checked. The target's BfCardContainer is compared with the four
    /// field lines. Enemy lines get the beam unrotated, and player lines get it rotated 180 degrees
    /// around Z so it crosses the board the other way.
    /// </summary>
    private IEnumerator Skill_35CastIE(GameObject originGO, GameObject targetGO) {
        if(originGO != null) {
            SubstrackQuantumIfArtefact();
            BfCardContainer target = null;
            all_SoundController.SoundController.PlaySfx(SFX.PhotonLaserSkill, false);
            if(targetGO.GetComponent<BfCardContainer>() == match_FieldController.fieldController.enemyAttackerLine) {
                target = match_FieldController.fieldController.enemyAttackerLine;
                InstantiateEffect(ObjectType.FX_Laserbeam_Attackline, playsound: true);
            } else if(targetGO.GetComponent<BfCardContainer>() == match_FieldController.fieldController.enemySupporterLine) {
                target = match_FieldController.fieldController.enemySupporterLine;
                InstantiateEffect(ObjectType.FX_Laserbeam_Supportline, playsound: true);
            } else if(targetGO.GetComponent<BfCardContainer>() == match_FieldController.fieldController.playerAttackerLine) {
                target = match_FieldController.fieldController.playerAttackerLine;
                GameObject fx = InstantiateEffect(ObjectType.FX_Laserbeam_Attackline, playsound: true);
                fx.transform.localRotation = Quaternion.Euler(Vector3.forward * 180);
            } else if(targetGO.GetComponent<BfCardContainer>() == match_FieldController.fieldController.playerSupporterLine) {
                target = match_FieldController.fieldController.playerSupporterLine;
                GameObject fx = InstantiateEffect(ObjectType.FX_Laserbeam_Supportline, playsound: true);
                fx.transform.localRotation = Quaternion.Euler(Vector3.forward * 180);
            }
            // Two one-second waits let the laser play before damage lands.
            yield return waitFor1Second;
            yield return waitFor1Second;
            // Every card currently in the chosen line takes skill 35's value as damage.
            foreach(match_CardBattlefield card in target.GetCards()) DealDamageToObjective(card.gameObject, GetSkill(35).GetSkillValue(), true);
            FinishCurrentSkill();
        } else {
            SkillCanceled();
        }
        isAnimating = false;
    }
    #endregion

    #region Skill_36
    private void Skill_36(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_36Two(SkillStruct skillStruct) {
        if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("obj ID: " + skillStruct.objectiveObjectID);
        if(all_GameSettings.GameSettings.debugSkillController) Debug.Log(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).name + " objetiveName");
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_36Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_36Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_36CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// Railgun: the beam starts at the artefact-aware origin position, shifted by (0.7, 0.7). The
    /// shift is subtracted when the target belongs to the local player and added otherwise. The
    /// target card is hit first, and then a second beam from the same spot hits the target owner's
    /// profile for the same skill 36 value.
    /// </summary>
    private IEnumerator Skill_36CastIE(GameObject originGO, GameObject targetGO) {
        if(originGO != null && targetGO != null) {
            SubstrackQuantumIfArtefact();
            // Beam length is scaled as distance divided by this ratio. For example, a distance of
            // 16 gives ResizeTargetChildren(2).
            float constantdistanceratio = 8f;
            Vector3 originPos = GetOriginPosIfArtefact(originGO);
            match_Session ownerSession = targetGO.GetComponent<match_Card>().cardOwner.GetSessionInfo();
            if(ownerSession.GetSessionOwner() == all_PlayerController.localPlayer) {
                originPos -= new Vector3(0.7f, 0.7f);
            } else {
                originPos += new Vector3(0.7f, 0.7f);
            }
            all_SoundController.SoundController.PlaySfx(SFX.MountedRailgunSkill, false);
            GameObject railgun = InstantiateEffect(ObjectType.FX_Railgun, playsound: true);
            railgun.transform.position = originPos;

            float angleInDegrees = GetAngleBetweenGameObjects(originPos, targetGO.transform.position);
            float distance = GetDistanceBetweenGameObjects(originPos, targetGO.transform.position);
            // The angle from GetAngleBetweenGameObjects is offset by 90 degrees before it is
            // applied as the beam's Z rotation.
            angleInDegrees += 90f;

            railgun.GetComponent<all_ControlParticleTransform>().ResizeTargetChildren(distance / constantdistanceratio);
            railgun.transform.rotation = Quaternion.Euler(0, 0, angleInDegrees);
            // Damage is applied only after the half-second beam travel.
            yield return waitHalfSecond;
            InstantiateEffectOnCard(targetGO, ObjectType.FX_Railgun_Damage, makeParent: true);
            DealDamageToObjective(targetGO, GetSkill(36).GetSkillValue(), true);
            GameObject fx = InstantiateEffect(ObjectType.FX_Railgun, playsound: true);
            if(ownerSession.GetSessionOwner() == all_PlayerController.localPlayer) {
                // The aim point is the PlayerProfile position shifted by (2.5, 2.5). The angle
                // offset here is 94, not 90, and the beam is resized against the new distance.
                Vector3 targetPos = GameObject.Find("PlayerProfile").transform.position;
                targetPos += new Vector3(2.5f, 2.5f);
                fx.transform.position = originPos;
                angleInDegrees = GetAngleBetweenGameObjects(originPos, targetPos);
                angleInDegrees += 94;
                fx.transform.rotation = Quaternion.Euler(0, 0, angleInDegrees);
                distance = GetDistanceBetweenGameObjects(originPos, targetPos);
                fx.GetComponent<all_ControlParticleTransform>().ResizeTargetChildren(distance / constantdistanceratio);
                yield return waitHalfSecond;
                // Player health is reduced only after the second beam's half-second wait.
                match_GameLogic.GameLogic.DecreaseLocalPlayerHealth(GetSkill(36).GetSkillValue(), true, true);
            } else {
                // Mirror of the branch above: the aim point is EnemyProfile shifted the other way,
                // and enemy health is reduced.
                Vector3 targetPos = GameObject.Find("EnemyProfile").transform.position;
                targetPos -= new Vector3(2.5f, 2.5f);
                fx.transform.position = originPos;
                angleInDegrees = GetAngleBetweenGameObjects(originPos, targetPos);
                angleInDegrees += 94;
                fx.transform.rotation = Quaternion.Euler(0, 0, angleInDegrees);
                distance = GetDistanceBetweenGameObjects(originPos, targetPos);
                fx.GetComponent<all_ControlParticleTransform>().ResizeTargetChildren(distance / constantdistanceratio);
                yield return waitHalfSecond;
                match_GameLogic.GameLogic.DecreaseEnemyHealth(GetSkill(36).GetSkillValue(), true, true);
            }
            FinishCurrentSkill();
        } else {
            SkillCanceled();
        }
        isAnimating = false;
    }
    #endregion

    #region Skill_37
    private void Skill_37(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_37Two(SkillStruct skillStruct) {
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_37Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_37Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_37CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// Deals 1 damage to the target after the dagger effect. Then one card is drawn from the deck
    /// of the player who is not currently active, with the draw animation and deck scaling picked
    /// by whose turn it is.
    /// </summary>
    private IEnumerator Skill_37CastIE(GameObject originGO, GameObject targetGO) {
        if(originGO != null && targetGO != null) {
            SubstrackQuantumIfArtefact();
            InstantiateEffectOnCard(targetGO, ObjectType.FX_DororoDagger, makeParent: true);
            yield return waitFor1Second;

            // Called without the third argument used by the other skills, so that parameter keeps
            // its default here.
            DealDamageToObjective(targetGO, 1);
            yield return waitQuarterSecond;

            match_Session objSession;
            if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer) {
                objSession = all_PlayerController.opponentPlayer.GetSessionInfo();
            } else {
                objSession = all_PlayerController.localPlayer.GetSessionInfo();
            }
            
            // Nothing is drawn from an empty deck. On the opponent's turn the same 1.25 seconds of
            // waits still pass and isAnimating is cleared inside that branch.
            if(objSession.GetDeckCount() > 0) {
                GameObject card = all_CardManager.Cardmanager.GetCardObjectByInstanceID(objSession.session.DrawCard().gameObjectInstanceID);
                if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer) {
                    // On the local player's turn the card leaves the opponent's deck, so the
                    // opponent's shown deck count is reduced by 1 and the enemy deck is rescaled.
                    card.GetComponent<DrawCardAnim>().AnimDrawFromEnemy();
                    all_PlayerController.opponentPlayer.GetComponent<match_OpponentInfo>().ReduceNumberOfCardsInDeck(1);
                    objSession.ScaleEnemyDeck();
                } else {
                    card.GetComponent<DrawCardAnim>().AnimDrawFromPlayer();
                    objSession.ScaleDeck();
                }
                all_SoundController.SoundController.PlayRandomCardDrawSound();
                yield return waitQuarterSecond;
                yield return waitFor1Second;
            } else if(match_GameStateMachine.currentActivePlayer == all_PlayerController.opponentPlayer) {
                yield return waitQuarterSecond;
                yield return waitFor1Second;
                isAnimating = false;
            }
            FinishCurrentSkill();
        } else {
            SkillCanceled();
        }
        // The final reset happens only when the local player is active. On the opponent's turn
        // isAnimating is cleared here only through the empty-deck branch above.
        if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer) {
            isAnimating = false;
        }
    }
    #endregion

    #region Skill_38
    private void Skill_38(int skillStructID) {
        LookForTarget(skillStructID);
    }

    /// <summary>
    /// Unlike most skills, there is no game-type check here; the struct is passed through
    /// unchanged.
    /// </summary>
    private void Skill_38Two(SkillStruct skillStruct) {
        Skill_38Cast(skillStruct);
    }

    public void Skill_38Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_38CastIE(skillStruct));
    }
    
    /// <summary>
    /// The objective in the struct is not used. The target is a random card from the attacker line
    /// facing the origin's owner: the enemy attacker line for the local player, and the player
    /// attacker line for the opponent. Random.Range with int arguments excludes the maximum, so a
    /// line of 3 yields an index from 0 to 2. An empty line leaves the target null and cancels the
    /// skill.
    /// </summary>
    private IEnumerator Skill_38CastIE(SkillStruct skillStruct) {
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        GameObject targetGO = null;
        if(originGO != null) {
            if(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID).GetComponent<match_Card>().cardOwner == all_PlayerController.localPlayer && match_FieldController.fieldController.enemyAttackerLine.GetCardObjects().Count > 0) {
                targetGO = match_FieldController.fieldController.enemyAttackerLine.GetCardObjects()[Random.Range(0, match_FieldController.fieldController.enemyAttackerLine.GetCardObjects().Count)];
            } else if(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID).GetComponent<match_Card>().cardOwner == all_PlayerController.opponentPlayer && match_FieldController.fieldController.playerAttackerLine.GetCardObjects().Count > 0) {
                targetGO = match_FieldController.fieldController.playerAttackerLine.GetCardObjects()[Random.Range(0, match_FieldController.fieldController.playerAttackerLine.GetCardObjects().Count)];
            }
            if(targetGO != null) {
                SubstrackQuantumIfArtefact();
                SetDetonateLights(targetGO.GetComponent<match_CardBattlefield>());
                yield return waitFor1Second;
                yield return waitQuarterSecond;
                InstantiateEffectOnCard(targetGO, ObjectType.FX_LandMine, makeParent: true);
                yield return waitQuarterSecond;
                yield return waitHalfSecond;
                // 99 damage follows the detonate lights and the land-mine effect, after 2 seconds
                // of waits in total.
                DealDamageToObjective(targetGO, 99, true);
                FinishCurrentSkill();
            } else {
                SkillCanceled();
            }
        } else {
            SkillCanceled();
        }
        // A one-frame yield comes before isAnimating is cleared on every path.
        yield return null;
        isAnimating = false;
    }
    #endregion

    #region Skill_39
    private void Skill_39(int skillStructID) {
        LookForTarget(skillStructID);
    }

    /// <summary>
    /// No game-type check; the IDs are resolved and passed straight to the cast.
    /// </summary>
    private void Skill_39Two(SkillStruct skillStruct) {
        Skill_39Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_39Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_39CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// Needs both objects. After the assassin effect and 2 seconds of waits in total, the target
    /// takes 99 damage.
    /// </summary>
    private IEnumerator Skill_39CastIE(GameObject originGO, GameObject targetGO) {
        if(originGO != null && targetGO != null) {
            SubstrackQuantumIfArtefact();
            yield return waitHalfSecond;
            InstantiateEffectOnCard(targetGO, ObjectType.FX_CyborgAssassin, makeParent: true);
            yield return waitFor1Second;
            yield return waitHalfSecond;
            DealDamageToObjective(targetGO, 99, true);
            FinishCurrentSkill();
        } else {
            SkillCanceled();
        }
        isAnimating = false;
    }
    #endregion

    #region Skill_40
    private void Skill_40(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_40Two(SkillStruct skillStruct) {
        // The origin must exist. The objective ID may be -666, which is accepted without any
        // object lookup, or it must resolve to an object. Any object carrying match_CardHand is
        // refused, so cards in a hand cannot be chosen.
        if(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID) != null && (match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID) != null || skillStruct.objectiveObjectID == -666)) {
            if(skillStruct.objectiveObjectID == -666 || (match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID) != null && match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).GetComponent<match_CardHand>() == null)) {
                Skill_40Cast(skillStruct);
            } else {
                SkillCanceled();
            }
        } else {
            SkillCanceled();
        }
    }

    public void Skill_40Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_40CastIE(skillStruct));
    }
    
    /// <summary>
    /// No null checks here; it relies on Skill_40Two having filtered the struct. The nail bomb is
    /// placed at world origin moved one unit along -forward. After half a second, every card from
    /// GetListOfCardsOnBattlefield takes skill 40's value as damage.
    /// </summary>
    private IEnumerator Skill_40CastIE(SkillStruct skillStruct) {
        SubstrackQuantumIfArtefact();
        yield return waitHalfQuarterSecond;
        GameObject Nailbomb = InstantiateEffect(ObjectType.FX_NailBomb, playsound: true);
        Nailbomb.transform.position = Vector3.zero - Vector3.forward;
        yield return waitHalfSecond;
        foreach(match_Card card in match_FieldController.fieldController.GetListOfCardsOnBattlefield()) {
            DealDamageToObjective(card.gameObject, GetSkill(40).GetSkillValue(), true);
        }
        // FinishCurrentSkill runs before the last short wait, and isAnimating is cleared only
        // after that wait.
        FinishCurrentSkill();
        yield return waitHalfQuarterSecond;
        isAnimating = false;
    }
    #endregion

    #region Skill_41
    private void Skill_41(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_41Two(SkillStruct skillStruct) {
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_41Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_41Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_41CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// The origin must carry match_CardHand, because its cardOwner is read from that component. An
    /// arrow-shot effect is placed at the origin, turned toward the target. A knife sprite then
    /// travels to the target at 20 units per second, so a 10-unit path takes 0.5 seconds.
    /// </summary>
    private IEnumerator Skill_41CastIE(GameObject originGO, GameObject targetGO) {
        if(originGO == null || targetGO == null) {
            SkillCanceled();
        } else {
            SubstrackQuantumIfArtefact();
            Vector3 originPos = GetOriginPosIfArtefact(originGO);
            float angleInDegrees = GetAngleBetweenGameObjects(originPos, targetGO.transform.position);
            if(originGO.GetComponent<match_CardHand>().cardOwner == all_PlayerController.localPlayer) {
                InstantiateEffectOnCard(originGO, ObjectType.FX_Arrow_ArrowShot, rotationZ: angleInDegrees).transform.position = originPos;
            } else {
                InstantiateEffectOnCard(originGO, ObjectType.FX_Arrow_ArrowShot, rotationZ: angleInDegrees).transform.position = originPos;
            }
            GameObject knife = InstantiateEffect(ObjectType.FX_ThrowingKnife_sprite, playsound: true);
            knife.transform.position = originPos;
            Vector3 halfWayPos = GetMidPointRelativeToCam(originPos, targetGO.transform.position, 4.35f);
            Tween moveArrow = knife.transform.DOMove(targetGO.transform.position, 20f).SetSpeedBased();
            // Damage waits for the tween to complete; the knife is returned to the object pool
            // before the hit effect spawns.
            yield return moveArrow.WaitForCompletion();
            ObjPoolManager.Manager.ReturnObject(knife, ObjectType.FX_ThrowingKnife_sprite);
            // The hit effect is turned 90 degrees past the flight angle.
            angleInDegrees += 90;
            InstantiateEffectOnCard(targetGO, ObjectType.FX_ThrowingKnife_KnifeHit, rotationZ: angleInDegrees);
            DealDamageToObjective(targetGO, GetSkill(41).GetSkillValue(), true);
            yield return waitHalfSecond;
            FinishCurrentSkill();
        }
        isAnimating = false;
    }
    #endregion

    /// <summary>
    /// Needs no target. If the selected object still resolves, the struct gets its ID from
    /// GetSkillStructID, is enqueued and is executed at once through ExecuteSkill. Otherwise the
    /// current user action is cancelled through GameLogic, not through SkillCanceled.
    /// </summary>
    private void Skill_42() {
        tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
        if(match_FieldController.fieldController.GetObjectByObjectID(tempSkillStruct.originObjectID) != null) {
            tempSkillStruct.skillStructID = GetSkillStructID;
            ExecuteSkill(EnqueueSkillStruc(tempSkillStruct).skillStructID);
        } else {
            match_GameLogic.GameLogic.CancelCurrentUserAction();
        }
    }

    private void Skill_42Two(SkillStruct skillStruct) {
        // Casts only if the origin still exists on the field; otherwise the skill is cancelled.
        if(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID) != null) {
            Skill_42Cast(skillStruct);
        } else {
            SkillCanceled();
        }
    }

    #region Skill_42
    public void Skill_42Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_42CastIE(skillStruct));
    }
    
    /// <summary>
    /// The target list is taken once before any damage. On the local player's turn it comes from
    /// GetUserCards, and otherwise from GetListOfCardsOnBattlefield. Explosions spawn on every
    /// listed card first. Half a second later each of those same cards takes skill 42's value as
    /// damage.
    /// </summary>
    private IEnumerator Skill_42CastIE(SkillStruct skillStruct) {
        SubstrackQuantumIfArtefact();
        yield return waitHalfQuarterSecond;
        List<match_CardBattlefield> targetfield = new List<match_CardBattlefield>();
        if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer) {
            targetfield = match_FieldController.fieldController.GetUserCards();
        } else {
            targetfield = match_FieldController.fieldController.GetListOfCardsOnBattlefield();
        }
        foreach(match_CardBattlefield card in targetfield) InstantiateEffectOnCard(card.gameObject, ObjectType.FX_Explosion, makeParent: true);
        yield return waitHalfSecond;
        foreach(match_CardBattlefield card in targetfield) DealDamageToObjective(card.gameObject, GetSkill(42).GetSkillValue(), true);
        FinishCurrentSkill();
        yield return waitHalfQuarterSecond;
        isAnimating = false;
    }
    #endregion

    #region Skill_43
    private void Skill_43(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_43Two(SkillStruct skillStruct) {
        // Outside single-player games this returns with nothing cast.
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_43Cast(skillStruct);
    }

    public void Skill_43Cast(SkillStruct skillStruct) {
        StartCoroutine(Skill_43CastIE(skillStruct));
    }
    
    /// <summary>
    /// Yields one frame first and only then resolves the IDs, so the lookups see the field as it is
    /// on the next frame. If either object is missing, the skill is cancelled.
    /// </summary>
    private IEnumerator Skill_43CastIE(SkillStruct skillStruct) {
        yield return null;
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);
        if(originGO == null || targetGO == null) {
            if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("originGO == null || targetGO == null");
            SkillCanceled();
        } else {
            SubstrackQuantumIfArtefact();
            // Heals by skill 43's value. The health label is refreshed after half a second, and
            // only when the target has a match_CardBattlefield component.
            RecoverHpToObjective(targetGO, GetSkill(43).GetSkillValue());
            yield return waitHalfSecond;
            if(targetGO.GetComponent<match_CardBattlefield>() != null) targetGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();
            yield return waitHalfSecond;
            yield return waitQuarterSecond;
            FinishCurrentSkill();
        }
        isAnimating = false;
    }
    #endregion

     #region Skill_44
    private void Skill_44(int skillStructID) {
        LookForTarget(skillStructID);
    }

    private void Skill_44Two(SkillStruct skillStruct) {
        // Outside single-player games this returns with nothing cast.
        if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) return;
        Skill_44Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_44Cast(GameObject originGO, GameObject targetGO) {
        StartCoroutine(Skill_44CastIE(originGO, targetGO));
    }
    
    /// <summary>
    /// Same heal pattern as skill 43 with skill 44's value, but the objects are resolved before the
    /// one-frame yield and the skill finishes with no further waits. isAnimating is cleared just
    /// before FinishCurrentSkill on the success path only; the cancel path leaves it untouched.
    /// </summary>
    private IEnumerator Skill_44CastIE(GameObject originGO, GameObject targetGO) {
        yield return null;
        if(originGO == null || targetGO == null) {
            SkillCanceled();
        } else {
            SubstrackQuantumIfArtefact();
            RecoverHpToObjective(targetGO, GetSkill(44).GetSkillValue());
            if(targetGO.GetComponent<match_CardBattlefield>() != null) targetGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();
            isAnimating = false;
            FinishCurrentSkill();
        }
    }
    #endregion
}
