/*
 * Implements card skills 95 to 101 on the shared skill controller, along with helpers for summon,
 * defeat and double-attack effects, pooled effect spawning with sound, curved projectile flights
 * and damage routing. Each numbered skill follows one pattern: Skill_N asks for a target through
 * LookForTarget, Skill_NTwo gets the resolved SkillStruct and, in single-player games only, calls
 * Skill_NCast, which starts a coroutine. That coroutine pays the artefact cost through
 * SubstrackQuantumIfArtefact, waits on the controller's cached wait objects, applies the effect
 * and calls FinishCurrentSkill, or calls SkillCanceled(true) when a required object is missing.
 * Every cast coroutine clears isAnimating at its end on both branches. Effects come from
 * ObjPoolManager by ObjectType, and PlayEffectSound picks the matching sound.
 */
using UnityEngine;
using System.Collections;
using NorriFen;
using TezukaProtocol;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

public partial class all_SkillController : MonoBehaviour {

    //95
    IEnumerator Skill_95CastIE(GameObject originGO, GameObject targetGO)
    {
        // Only the target is checked here; originGO is stored in selectedSkillGameObject as given,
        // even when it is null.
        if (targetGO != null)
        {
            SubstrackQuantumIfArtefact();
            selectedSkillGameObject = originGO;

            // Flash is set on the card data and also registered through AddTempSkill on the
            // battlefield component; the same pair of calls appears in skill 96 with Halo.
            targetGO.GetComponent<match_CardBattlefield>().card.SetCardSkill(Card.CardSkillType.Flash);
            targetGO.GetComponent<match_CardBattlefield>().AddTempSkill(Card.CardSkillType.Flash);

            // A card still under summon sickness is made ready at once: its lights blink,
            // SetAsReady(true) is called and the flag is cleared. A card that is already ready
            // gets only the skill.
            if (targetGO.GetComponent<match_CardBattlefield>().card.summonSickness == true)
            {
                targetGO.GetComponent<match_CardBattlefield>().BlinkLights();
                targetGO.GetComponent<match_CardBattlefield>().SetAsReady(true);

                targetGO.GetComponent<match_CardBattlefield>().card.summonSickness = false;

            }



            // One short cached wait runs before the skill is reported finished.
            yield return waitHalfQuarterSecond;

            FinishCurrentSkill();

        }
        else
        {
            SkillCanceled(true);
        }
        // Reached after both the success and the cancel branch, so the animating flag never stays
        // set once this coroutine ends.
        isAnimating = false;
        yield return null;
    }



    //96 FlyingAlter
    void Skill_96(int skillStructID)
    {
        LookForTarget(skillStructID);
    }

    void Skill_96Two(SkillStruct skillStruct)
    {
        // Outside single-player games this method returns without casting anything; Skill_96Cast
        // is public and can still be called directly.
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            return;
        }

        // Object IDs from the struct are resolved to scene objects here, so the coroutine gets
        // GameObjects; either lookup can yield null, and only the target is checked later.
        Skill_96Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
            match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_96Cast(GameObject originGO, GameObject targetGO)
    {
        StartCoroutine(Skill_96CastIE(originGO, targetGO));
    }

    IEnumerator Skill_96CastIE(GameObject originGO, GameObject targetGO)
    {
        if (targetGO != null)
        {
            SubstrackQuantumIfArtefact();
            selectedSkillGameObject = originGO;


            // Halo is applied the same way as Flash in skill 95: on the card data and as a
            // temporary skill.
            targetGO.GetComponent<match_CardBattlefield>().card.SetCardSkill(Card.CardSkillType.Halo);
            targetGO.GetComponent<match_CardBattlefield>().AddTempSkill(Card.CardSkillType.Halo);
            // The feather effect starts on the card, then two one-second waits (two seconds in
            // all) pass before the halo effect appears.
            InstantiateEffectOnCard(targetGO, ObjectType.FX_FeatherFollower);
            yield return waitFor1Second;
            yield return waitFor1Second;
            // The halo effect is spawned as a child of the card, since makeParent defaults to
            // true, and is registered with the card through AddEffectOnGameObject together with
            // its type.
            targetGO.GetComponent<match_CardBattlefield>().AddEffectOnGameObject(
                                InstantiateEffectOnCard(targetGO, ObjectType.FX_FeatherFollower_Halo),
            ObjectType.FX_FeatherFollower_Halo);
            FinishCurrentSkill();
        }
        else
        {
            SkillCanceled(true);
        }
        isAnimating = false;
        yield return null;
    }




    //97 EnvelopingShade
    void Skill_97(int skillStructID)
    {
        LookForTarget(skillStructID);
    }

    void Skill_97Two(SkillStruct skillStruct)
    {
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            return;
        }

        Skill_97Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID),
            match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
    }

    public void Skill_97Cast(GameObject originGO, GameObject targetGO)
    {
        StartCoroutine(Skill_97CastIE(originGO, targetGO));
    }

    IEnumerator Skill_97CastIE(GameObject originGO, GameObject targetGO)
    {
        // This skill needs both the origin and the target; a missing one cancels it.
        if (targetGO != null && originGO != null)
        {
            SubstrackQuantumIfArtefact();

            yield return waitHalfQuarterSecond;

            // The line the target stands in decides which other line is checked for room.
            BfCardContainer cardCurrentContainer = targetGO.GetComponent<match_CardBattlefield>().bfContainer;

            // 10 is kept when the container matches none of the four lines; because 10 is not
            // below 5, no swap happens then and the skill simply finishes.
            int targetLineCount = 10;
            bool guardianZone = false;
            // Each line is paired with the other line on the same side: an attacker-line card
            // checks the supporter line's count and a supporter-line card checks the attacker
            // line's count. guardianZone is true only when the card starts in a supporter line.
            if (cardCurrentContainer == match_FieldController.fieldController.playerAttackerLine)
            {
                targetLineCount = match_FieldController.fieldController.playerSupporterLine.GetCardObjects().Count;

            }
            else if (cardCurrentContainer == match_FieldController.fieldController.playerSupporterLine)
            {
                targetLineCount = match_FieldController.fieldController.playerAttackerLine.GetCardObjects().Count;
                guardianZone = true;

            }
            else if (cardCurrentContainer == match_FieldController.fieldController.enemyAttackerLine)
            {
                targetLineCount = match_FieldController.fieldController.enemySupporterLine.GetCardObjects().Count;

            }
            else if (cardCurrentContainer == match_FieldController.fieldController.enemySupporterLine)
            {
                targetLineCount = match_FieldController.fieldController.enemyAttackerLine.GetCardObjects().Count;
                guardianZone = true;
            }


            // The swap happens only when the paired line holds fewer than 5 cards; for example, an
            // attacker-line target with 4 supporters swaps, while with 5 supporters nothing moves
            // but the skill still finishes.
            if (targetLineCount < 5)
            {
                // SwapZone is given 0.4f and returns a card object for the other zone, which is
                // later shown at half scale.
                GameObject otherZoneCard = SwapZone(targetGO, 0.4f);

                if (guardianZone==true)
                {
                    // The effect is placed at the card's world position without parenting (false),
                    // so it stays where the card began instead of following it.
                    InstantiateEffectOnCard(targetGO, ObjectType.FX_ShadowStep_Guardian, false);
                }
                else
                {

                    InstantiateEffectOnCard(targetGO, ObjectType.FX_ShadowStep, false);
                }

                // The target slides 2 units along local X over half a second.
                targetGO.transform.DOLocalMoveX(targetGO.transform.localPosition.x + 2, 0.5f);

                // The returned object is set to half scale before it is activated.
                otherZoneCard.transform.localScale = Vector3.one * 0.5f;
                otherZoneCard.SetActive(true);

            }

            // Three quarters of a second pass before finishing, whether or not a swap took place.
            yield return waitHalfSecond;

            yield return waitQuarterSecond;

            FinishCurrentSkill();
        }
        else
        {
            SkillCanceled(true);
        }
        isAnimating = false;
    }









    //98 Walkyrie
    void Skill_98(int skillStructID)
    {
        LookForTarget(skillStructID);
    }

    void Skill_98Two(SkillStruct skillStruct)
    {
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            return;
        }

        // Only the origin is resolved; this skill does not use the objective ID.
        Skill_98Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID));
    }

    public void Skill_98Cast(GameObject originGO)
    {
        StartCoroutine(Skill_98CastIE(originGO));
    }

    IEnumerator Skill_98CastIE(GameObject originGO)
    {
        // Only the origin is needed, because the effect falls on cards in its owner's hand rather
        // than on a chosen target.
        if (originGO != null)
        {
            // The owner's session and the origin's object ID are read before the wait, while the
            // origin is known to exist.
            match_Session session = originGO.GetComponent<match_Card>().cardOwner.GetSessionInfo();

            // This ID becomes the modID of every modification this skill adds, linking them to
            // this source card.
            int originCardID = originGO.GetComponent<match_Card>().card.GetCardObjectID();

            SubstrackQuantumIfArtefact();

            yield return waitHalfQuarterSecond;


            // Only non-artefact Soldier cards in the owner's hand are changed; an empty hand just
            // leads to FinishCurrentSkill.
            foreach (match_CardHand cardHand in session.GetCardsInHand())
            {
                if (cardHand.isArtefact == false && cardHand.card.race == Card.RaceType.Soldier)
                {
                    // The modification is built with 99 and 1 as given, and its value is then set
                    // to -2 after construction.
                    CardMod cardMod = new CardMod(Card.CardModification.Cost, 99, 1);

                    cardMod.modID = originCardID;

                    cardMod.value = -2;

                    cardHand.card.AddCardModification(cardMod);

                    // The new cost is the card's current COST value plus -2, floored at 0: a value
                    // of 5 gives 3, a value of 1 gives -1, which is raised to 0.
                    int newCost = cardHand.card.GetCurrentValue(Card.FilterTypes.COST) + cardMod.value;

                    if (newCost < 0)
                    {
                        newCost = 0;
                    }


                    cardHand.card.currentCost = newCost;

                    cardHand.card.currentCost = newCost;
                    // The cost shown on the hand card is refreshed after currentCost changes.
                    cardHand.UpdateCostVisual();


                }
            }



            FinishCurrentSkill();

        }
        else
        {
            SkillCanceled(true);
        }

        isAnimating = false;
    }





    //99 BorderGuardian
    void Skill_99(int skillStructID)
    {
        LookForTarget(skillStructID);
    }

    void Skill_99Two(SkillStruct skillStruct)
    {
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            return;
        }

        Skill_99Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID));
    }

    public void Skill_99Cast(GameObject originGO)
    {
        StartCoroutine(Skill_99CastIE(originGO));
    }

    IEnumerator Skill_99CastIE(GameObject originGO)
    {
        if (originGO != null)
        {
            match_Session session = originGO.GetComponent<match_Card>().cardOwner.GetSessionInfo();

            int originCardID = originGO.GetComponent<match_Card>().card.GetCardObjectID();

            SubstrackQuantumIfArtefact();

            yield return waitHalfQuarterSecond;


            foreach (match_CardHand cardHand in session.GetCardsInHand())
            {
                // Unlike skill 98 there is no artefact check, so every Soldier card in the owner's
                // hand gets the bonus.
                if (cardHand.card.race == Card.RaceType.Soldier)
                {
                    // Two modifications, +1 attack and +1 health, both tied to the origin card
                    // through modID.
                    CardMod cardMod = new CardMod(Card.CardModification.AttackUp, 99, 1);
                    CardMod cardMod2 = new CardMod(Card.CardModification.Hp, 99, 1);

                    cardMod.modID = originCardID;
                    cardMod.value = 1;

                    cardMod2.modID = originCardID;
                    cardMod2.value = 1;

                    cardHand.card.AddCardModification(cardMod);
                    cardHand.card.AddCardModification(cardMod2);

                    // Both the hand card's display fields and the card data are set from
                    // GetCurrentValue plus 1; for example, a DMG value of 3 gives attack and
                    // currentAttack of 4, and an HP value of 5 gives health and currentMaxHealth
                    // of 6.
                    cardHand.attack = cardHand.card.GetCurrentValue(Card.FilterTypes.DMG) + cardMod.value;
                    cardHand.card.currentAttack = cardHand.card.GetCurrentValue(Card.FilterTypes.DMG) + cardMod.value;

                    cardHand.health = cardHand.card.GetCurrentValue(Card.FilterTypes.HP) + cardMod2.value;
                    cardHand.card.currentMaxHealth = cardHand.card.GetCurrentValue(Card.FilterTypes.HP) + cardMod2.value;

                    // UpdateCostVisual is the only visual refresh called after these stat changes.
                    cardHand.UpdateCostVisual();

                }
            }



            FinishCurrentSkill();

        }
        else
        {
            SkillCanceled(true);
        }

        isAnimating = false;
    }












    //100 CrossHeal
    void Skill_100(int skillStructID)
    {
        LookForTarget(skillStructID);
    }

    void Skill_100Two(SkillStruct skillStruct)
    {
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            return;
        }

        // Unlike skills 96 and 97, the whole struct is passed on and the IDs are resolved inside
        // the coroutine when it starts.
        Skill_100Cast(skillStruct);
    }

    public void Skill_100Cast(SkillStruct skillStruct)
    {
        StartCoroutine(Skill_100CastIE(skillStruct));
    }

    IEnumerator Skill_100CastIE(SkillStruct skillStruct)
    {
        // Both objects are looked up at coroutine start; if either is missing the skill is
        // cancelled.
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);
        if (targetGO != null && originGO != null)
        {
            // Both the origin and the target are tested, so the origin still exists when this
            // runs.
            int originGOCardObjectID =   originGO.GetComponent<match_Card>().card.GetCardObjectID();

            SubstrackQuantumIfArtefact();

            yield return waitQuarterSecond;

            // The holy cross effect plays only for Soldier targets; for any other race the waits
            // still run and the skill finishes with no change.
            if (targetGO.GetComponent<match_CardBattlefield>().card.race == Card.RaceType.Soldier)
            {
                InstantiateEffectOnCard(targetGO, ObjectType.FX_UransHolyCross, true);
            }



            yield return waitQuarterSecond;

            // +2 attack and +2 health modifications, built with 2 as the last argument and tied to
            // the origin through modID.
            CardMod cardMod = new CardMod(Card.CardModification.AttackUp, 99, 2);
            CardMod cardMod2 = new CardMod(Card.CardModification.Hp, 99, 2);

            cardMod.modID = originGOCardObjectID;
            cardMod.value = 2;

            cardMod2.modID = originGOCardObjectID;
            cardMod2.value = 2;

            // Race is checked again after the waits, and the stat change applies only to Soldiers.
            if (targetGO.GetComponent<match_CardBattlefield>().card.race == Card.RaceType.Soldier)
            {
                targetGO.GetComponent<match_CardBattlefield>().card.AddCardModification(cardMod);
                targetGO.GetComponent<match_CardBattlefield>().card.AddCardModification(cardMod2);


                // Unlike skill 99, the current values are raised by 2 directly instead of being
                // recomputed: currentAttack 3 becomes 5 and currentHealth 4 becomes 6.
                targetGO.GetComponent<match_CardBattlefield>().card.currentAttack = targetGO.GetComponent<match_CardBattlefield>().card.currentAttack + 2;
                
                targetGO.GetComponent<match_CardBattlefield>().card.currentHealth = targetGO.GetComponent<match_CardBattlefield>().card.currentHealth + 2;
                
                // Both displayed values are refreshed after the changes.
                targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();
                targetGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();

            }


            // From start to finish the skill takes 1.25 seconds: two quarter-second waits, then
            // half a second and another quarter second.
            yield return waitHalfSecond;

            yield return waitQuarterSecond;

            FinishCurrentSkill();
        }
        else
        {
            SkillCanceled(true);
        }

        isAnimating = false;
    }





    //101 MarinDoctor
    void Skill_101(int skillStructID)
    {
        // DoctorInPlay is set when targeting starts and is cleared only at the end of
        // Skill_101CastIE, on both its success and cancel branches.
        DoctorInPlay = true;
        LookForTarget(skillStructID);

    }


    void Skill_101Two(SkillStruct skillStruct)
    {
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            return;
        }

        Skill_101Cast(skillStruct);
    }

    public void Skill_101Cast(SkillStruct skillStruct)
    {
        StartCoroutine(Skill_101CastIE(skillStruct));
    }

    IEnumerator Skill_101CastIE(SkillStruct skillStruct)
    {
        GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
        GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);
        // Assigned before the null check, so selectedSkillGameObject may be set to null when the
        // origin is not found.
        selectedSkillGameObject = originGO;
        if (targetGO != null)
        {
            SubstrackQuantumIfArtefact();
            yield return waitQuarterSecond;
            // The heal amount comes from GetSkill(6).GetSkillValue(), not from a value held in
            // this skill's struct.
            RecoverHpToObjective(targetGO, GetSkill(6).GetSkillValue());
            yield return waitFor1Second;
            // The health display is refreshed only when the target has a match_CardBattlefield;
            // other targets skip this step.
            if (targetGO.GetComponent<match_CardBattlefield>() != null)
            {
                targetGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();
            }
            FinishCurrentSkill();
        }
        else
        {
            SkillCanceled(true);
        }

        DoctorInPlay = false;
        isAnimating = false;
        yield return null;
    }


    public void MakeSummonFX(SkillStruct myStruct)
    {
        // The objective's match_CardBattlefield is used as a match_Card; the lookup result is used
        // with no null check, so the objective must resolve to an object.
        match_Card cardBF = match_FieldController.fieldController.GetObjectByObjectID(myStruct.objectiveObjectID).GetComponent<match_CardBattlefield>();

        // The card is marked as its owner's current selected card before the effect starts.
        cardBF.cardOwner.GetSessionInfo().SetCurrentSelectedCard(cardBF.gameObject);

        StartCoroutine(MakeSummonFXIE(cardBF));
    }

    IEnumerator MakeSummonFXIE(match_Card originCard)
    {
        Debug.Log("Summon");
        // Artefacts skip straight to their summon skill. Other cards first disable player input,
        // play the summon effect and wait half a second; input is not turned back on in this
        // method.
        if (originCard.isArtefact == false)
        {
            all_TouchController.TouchController.SetAllowPlayerInput(false);
            Debug.Log("Summon not artefact");
            InstantiateEffectOnCard(originCard.gameObject, ObjectType.FX_Summon, true);
            yield return waitHalfSecond;
        }

        // Runs the card's summon skill by its summon_id, with the card as origin.
        SkillSelected(originCard.summon_id, originCard, null);
    }

    /// <summary>
    /// Shatter FX
    /// </summary>
    /// <param name="myStruct"></param>
    public void MakeDefeatFX(SkillStruct myStruct)
    {
        // When the objective is gone the action is still marked done through SetSkillActionDone,
        // after a log line.
        if (match_FieldController.fieldController.GetObjectByObjectID(myStruct.objectiveObjectID) != null)
        {
            // The defeat effect is spawned on the origin here, and the coroutine spawns it a
            // second time on the objective card.
            InstantiateEffectOnCard(match_FieldController.fieldController.GetObjectByObjectID(myStruct.originObjectID), ObjectType.FX_Defeat, true);

            match_CardBattlefield cardBF = match_FieldController.fieldController.GetObjectByObjectID(myStruct.objectiveObjectID).GetComponent<match_CardBattlefield>();

            // onShatter stays true for the half-second effect and is cleared in the coroutine
            // before the defeat skill runs.
            cardBF.onShatter = true;
            StartCoroutine(MakeDefeatFXIE(cardBF, myStruct));




        }
        else
        {
            Debug.Log("check this, might be an error");
            SetSkillActionDone();
        }

    }
    IEnumerator MakeDefeatFXIE(match_CardBattlefield originCard, SkillStruct skillStruct)
    {//Es el Shatter
        InstantiateEffectOnCard(originCard.gameObject, ObjectType.FX_Defeat, true);

        // The defeat skill ID is read from the card before the wait.
        int defeat_id = originCard.defeat_id;

        yield return waitHalfSecond;

        originCard.onShatter = false;

        if (all_GameSettings.GameSettings.debugSkillController)
        {
            Debug.Log("Shatter from origincard " + originCard.cardName + " with skillID " + defeat_id);
        }


        // Starts the card's defeat skill; this coroutine does not call SetSkillActionDone itself.
        SkillSelected(defeat_id, originCard, null);



        if (all_GameSettings.GameSettings.debugSkillController)
        {
            Debug.Log("actionDone Fx shatter in actionlist");
        }

    }



    public void MakeDoubleAttackFX(SkillStruct myStruct)
    {
        match_Card cardBF = match_FieldController.fieldController.GetObjectByObjectID(myStruct.objectiveObjectID).GetComponent<match_CardBattlefield>();

        // Calls the coroutine overload that takes a match_Card; the two overloads differ only by
        // parameter type.
        StartCoroutine(MakeDoubleAttackFX(cardBF));
    }

    /// <summary>
    /// Plays the summon effect, waits 1.25 seconds, then marks the action done.
    /// </summary>
    IEnumerator MakeDoubleAttackFX(match_Card originCard)
    {
        InstantiateEffectOnCard(originCard.gameObject, ObjectType.FX_Summon, true);

        yield return waitFor1Second;
        yield return waitQuarterSecond;
        SetSkillActionDone();
    }

    
    /***
        Begin instance an FX on card
    ***/

    /// <summary>
    /// Instantiates a GameObject from a ObjectType. Spawns in the given <paramref name="card"/>
    /// </summary>
    /// <param name="card">The given card in which the GameObject will spawn.</param>
    /// <param name="Effect">The FX that will be instantiated.</param>
    /// <param name="makeParent">When set to <c>true</c>, the instantiated GameObject will be parented to the given <paramref name="card"/>. When set to <c>false</c> will only spawn over the card as a child of the current scene.</param>
    public GameObject InstantiateEffectOnCard(GameObject card, ObjectType Effect = ObjectType.Invalid, bool makeParent = true, float rotationX = 0f, float rotationZ = 0f)
    {
        // The effect object is taken from the pool by its type; Effect defaults to
        // ObjectType.Invalid when no type is given.
        GameObject fx = ObjPoolManager.Manager.GetObject(Effect);

        // When parented, a zero local position puts the effect at the card's pivot, and it follows
        // the card. Otherwise only the world position is copied once and the parent is left as the
        // pool returned it.
        if (makeParent == true)
        {
            fx.transform.parent = card.transform;
            fx.transform.localPosition = Vector3.zero;
        }
        else
        {
            fx.transform.position = card.transform.position;
        }

        // In both branches the world rotation is replaced by Euler angles (rotationX, 0,
        // rotationZ), overriding any rotation the pooled object had.
        fx.transform.rotation = Quaternion.Euler(rotationX, 0f, rotationZ);

        // The sound runs as its own coroutine, so sounds that wait do not delay the return of the
        // effect.
        StartCoroutine(PlayEffectSound(Effect));

        return fx;
    }

    /// <summary>
    /// Instantiates a GameObject from a ObjectType and returns it. The function only instantiates the GameObject leaving the transformations to the user.
    /// </summary>
    /// <param name="Effect">The FX that will be instantiated.</param>
    public GameObject InstantiateEffect(ObjectType Effect, bool playsound = true)
    {
        // No position, parent or rotation is set here; the caller places the object.
        GameObject fx = ObjPoolManager.Manager.GetObject(Effect);

        // With playsound false the effect is spawned silently.
        if (playsound == true)
        {
            StartCoroutine(PlayEffectSound(Effect));
        }

        return fx;
    }

    private IEnumerator PlayEffectSound(ObjectType Effect, string extrasound = "")
    {
        // Maps each effect type to a sound; types with no case play nothing. FX_AttackUp and
        // FX_HyperbaricChamber wait half a second and FX_DororoDagger waits one second before
        // playing, and several types share one sound.
        switch (Effect)
        {
            #region Sound
            // Skill/Creation sounds
            //ALPHA COMPANION

            case ObjectType.FX_AttackUp:
                yield return waitHalfSecond;
                all_SoundController.SoundController.PlaySfx(SFX.AttackUp, false);
                break;

            case ObjectType.FX_GrimReaper:
                all_SoundController.SoundController.PlaySfx(SFX.GrimReaperSkill, false);
                break;

            case ObjectType.FX_Defeat:
                all_SoundController.SoundController.PlaySfx(SFX.Shatter, false);
                break;

            case ObjectType.FX_Masato_Yamanobe:
                all_SoundController.SoundController.PlaySfx(SFX.YamanobeSkill, false);
                break;

            case ObjectType.FX_Explosion:
                all_SoundController.SoundController.PlaySfx(SFX.GranadeEnd, false);
                break;

            case ObjectType.FX_LandMine:
                all_SoundController.SoundController.PlaySfx(SFX.GranadeEnd, false);
                break;

            //ALPHA SOLDIER

            case ObjectType.FX_Summon:
                all_SoundController.SoundController.PlaySfx(SFX.Constuct, false);
                break;

            case ObjectType.FX_Spearman_SpearShot:
                all_SoundController.SoundController.PlaySfx(SFX.SpearShatterSkill, false);
                break;

            case ObjectType.FX_SluggoErectus_Splat:
                all_SoundController.SoundController.PlaySfx(SFX.SlugSpitSkillEnd, false);
                break;

            case ObjectType.FX_SluggoErectus_Base:
                all_SoundController.SoundController.PlaySfx(SFX.SlugSpitSkillStart, false);
                break;

            case ObjectType.FX_ElectrifiedMesh:
                all_SoundController.SoundController.PlaySfx(SFX.ElectricMeshSkill, false);
                break;

            case ObjectType.FX_DororoDagger:
                yield return waitFor1Second;
                all_SoundController.SoundController.PlaySfx(SFX.DororoDag, false);
                break;

            //ALPHA ENGINEER
            case ObjectType.FX_UnstableAccelerant:
                all_SoundController.SoundController.PlaySfx(SFX.UnstableAccelSkill, false);
                break;

            case ObjectType.FX_HyperbaricChamber:
                yield return waitHalfSecond;
                all_SoundController.SoundController.PlaySfx(SFX.HyperbaricChamberSkill, false);
                break;

            case ObjectType.FX_ChiseledHorn:
                all_SoundController.SoundController.PlaySfx(SFX.ChiseledHornSkill, false);
                break;

            //ALPHA PROPAGANDIST
            case ObjectType.FX_Electroshock:
                all_SoundController.SoundController.PlaySfx(SFX.ElectroshockSkill, false);
                break;

            case ObjectType.FX_Brainwasher:
                all_SoundController.SoundController.PlaySfx(SFX.BrainwasherSkill, false);
                break;

            case ObjectType.FX_CyborgAssassin:
                all_SoundController.SoundController.PlaySfx(SFX.CyborgAssassinSkill, false);
                break;

            case ObjectType.FX_NailBomb:
                all_SoundController.SoundController.PlaySfx(SFX.NailBombSkill, false);
                break;

            case ObjectType.FX_ProtoGauntlet_CardCrack:
                all_SoundController.SoundController.PlaySfx(SFX.ProtoGaunletSkill, false);
                break;

            //ALPHA ARCHITECH
            case ObjectType.FX_ReinforcedPlating:
                all_SoundController.SoundController.PlaySfx(SFX.ReinforcedPlatingSkill, false);
                break;

            case ObjectType.FX_SmokeandMirrors:
                all_SoundController.SoundController.PlaySfx(SFX.SmokeandMirrorsSkill, false);
                break;

            case ObjectType.FX_TemporalGate:
                all_SoundController.SoundController.PlaySfx(SFX.TemporalGateSkill, false);
                break;

            case ObjectType.FX_ParallaxEngine:
                all_SoundController.SoundController.PlaySfx(SFX.ParallaxEngineSkill, false);
                break;



            case ObjectType.FX_AlsoanBoy_Enforcer:
                all_SoundController.SoundController.PlaySfx(SFX.AlsoanBoySkill, false);
                break;

            case ObjectType.FX_AlsoanBoy_Guardian:
                all_SoundController.SoundController.PlaySfx(SFX.AlsoanBoySkill, false);
                break;

            case ObjectType.FX_Trigger:
                all_SoundController.SoundController.PlaySfx(SFX.TriggerSkill, false);
                break;


            case ObjectType.FX_BioSerumTemp:
                all_SoundController.SoundController.PlaySfx(SFX.BioSerumSkill, false);
                break;


            //ALPHA AGENTS
            case ObjectType.FX_ShadowStep:
                all_SoundController.SoundController.PlaySfx(SFX.ShadowstepSkill, false);
                break;

            case ObjectType.FX_ShadowStep_Guardian:
                all_SoundController.SoundController.PlaySfx(SFX.ShadowstepSkill, false);
                break;

            case ObjectType.FX_HibukuroThief:
                all_SoundController.SoundController.PlaySfx(SFX.CoinSkill, false);
                break;

            case ObjectType.FX_Dororo:
                all_SoundController.SoundController.PlaySfx(SFX.CoinSkill, false);
                break;

            case ObjectType.FX_Whip_of_Reaffirmation:
                all_SoundController.SoundController.PlaySfx(SFX.WhipOfReaffirmationSkill, false);
                break;

            case ObjectType.FX_Arrow_ArrowShot:

                all_SoundController.SoundController.PlaySfx(SFX.UrajiArrowflySkill, false);
                break;

            case ObjectType.FX_Arrow_ArrowHit:
                all_SoundController.SoundController.PlaySfx(SFX.UrajiArrowimpactSkill, false);
                break;

            //HERO ARTEFACTS
            case ObjectType.FX_SalvageRig:
                all_SoundController.SoundController.PlaySfx(SFX.SalvageRigSkill, false);
                break;

            case ObjectType.FX_Rocket_Shot:
                all_SoundController.SoundController.PlaySfx(SFX.RoboTankSkill, false);
                break;

            case ObjectType.FX_QuantumCell:
                all_SoundController.SoundController.PlaySfx(SFX.QuantumCellSkill, false);
                break;

            case ObjectType.FX_PhoenixFeather:
                all_SoundController.SoundController.PlaySfx(SFX.PheonixFeatherSkill, false);
                break;

            case ObjectType.FX_PhoenixFeather_avatar :
                all_SoundController.SoundController.PlaySfx(SFX.PheonixFeatherSkill, false);
                break;

            case ObjectType.FX_MrPutler:
                all_SoundController.SoundController.PlaySfx(SFX.MrPutlerSkill, false);
                break;

            case ObjectType.FX_MrPutler_Up:
                all_SoundController.SoundController.PlaySfx(SFX.MrPutlerSkill, false);
                break;

            case ObjectType.FX_Misfortune_ExclamationMark:
                all_SoundController.SoundController.PlaySfx(SFX.MisfortuneSkill, false);
                break;

            case ObjectType.FX_CrimsonCrystalShards:
                all_SoundController.SoundController.PlaySfx(SFX.CrimsonCrystalShardSkill, false);
                break;

            case ObjectType.FX_DarkConclave:
                all_SoundController.SoundController.PlaySfx(SFX.DarkConclaveSkill, false);
                break;

            case ObjectType.FX_PropheticScroll:
                all_SoundController.SoundController.PlaySfx(SFX.PropheticScrollSkill, false);
                break;

            case ObjectType.FX_ThrowingKnife_KnifeHit:
                all_SoundController.SoundController.PlaySfx(SFX.UrajiArrowimpactSkill, false);
                break;

            //-------------------------------------------------------------
            //SKILL SOUNDS

            case ObjectType.FX_UransHolyCross:
                all_SoundController.SoundController.PlaySfx(SFX.UranHolyCrossSkill, false);
                break;

            case ObjectType.FX_FeatherFollower:
                all_SoundController.SoundController.PlaySfx(SFX.FeatherFollowerSkill, false);
                break;

            //-------------------------------------------------------------
            #endregion
            case ObjectType.Invalid:
                // For Invalid the sound is chosen by the extrasound name; only the two listed
                // names play anything.
                switch (extrasound)
                {
                    case "AlphaCompanion":
                        all_SoundController.SoundController.PlaySfx(SFX.AlphaCompanionSkill, false);
                        break;
                    case "Agent":
                        all_SoundController.SoundController.PlaySfx(SFX.AgentSkill, false);
                        break;
                }
                break;

        }
    }


    

    /// <summary>
    /// Returns true at the first card from GetUserCards with the given race, and false when none
    /// matches or the list is empty.
    /// </summary>
    bool ControlsRaceTypeLocalPlayer(Card.RaceType raceToCheck)
    {
        foreach (match_CardBattlefield cardBF in match_FieldController.fieldController.GetUserCards())
        {
            if (cardBF.card.race == raceToCheck)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Battlefield objects use their own position; a hand card uses the profile position of its
    /// owner's side instead.
    /// </summary>
    Vector3 GetOriginPosIfArtefact(GameObject originGO)
    {
        Vector3 originPos = originGO.transform.position;

        Debug.Log("originGO name "+ originGO.name);
        if (originGO.GetComponent<match_CardHand>() != null)
        {
            Debug.Log("is handcard");

            // A hand card owned by the local player uses PlayerProfile; a hand card with any other
            // owner uses EnemyProfile, both found by name with GameObject.Find.
            if (originGO.GetComponent<match_CardHand>().cardOwner == all_PlayerController.localPlayer)
            {
                originPos = GameObject.Find("PlayerProfile").transform.position;
            }
            else
            {
                originPos = GameObject.Find("EnemyProfile").transform.position;
            }
        }

        return originPos;
    }


    void Proyectile(GameObject proyectile, Vector3 startPos, Vector3 endPos, float speed, ObjectType objectT = ObjectType.Invalid)
    {
        StartCoroutine(ProyectileIE(proyectile, startPos, endPos, speed, objectT));
    }

    IEnumerator ProyectileIE(GameObject proyectile, Vector3 startPos, Vector3 endPos, float speed, ObjectType objectT = ObjectType.Invalid)
    {
      

        // A random bend of 10 to 45 degrees; Range(0, 2) on ints returns 0 or 1, so the sign flips
        // half the time.
        float randomVar = UnityEngine.Random.Range(10f, 45f);
        if (UnityEngine.Random.Range(0, 2) == 0) randomVar *= -1;

        // The middle control point is 80% of the start-to-end vector, turned about the Z axis by
        // that angle and added to the start: start (0,0,0), end (10,0,0) and 30 degrees give
        // (8,0,0) turned to (6.93,4,0).
        Vector3 midPos = 0.8f * (endPos - startPos);
        midPos = Quaternion.AngleAxis(randomVar, Vector3.forward) * midPos;
        
        Vector3[] way = new Vector3[3];
        way[0] = startPos;
        way[1] = startPos + midPos;
        way[2] = endPos;
        Debug.Log("startPos " + startPos + " midPos " + midPos + " endPos " + endPos);

        // A Catmull-Rom path through the three points with resolution 10; SetSpeedBased makes the
        // speed argument a rate of travel instead of a duration, so longer paths take longer.
        Tween movement = proyectile.transform.DOLocalPath(way, speed, PathType.CatmullRom, PathMode.Full3D, 10).SetSpeedBased<TweenerCore<Vector3, Path, PathOptions>>();       

        // Cleanup waits until the tween has completed.
        yield return movement.WaitForCompletion();


        // With a type given, the object goes back to that type's pool; with Invalid it is
        // destroyed, so pooled projectiles need their matching type passed in.
        if (objectT != ObjectType.Invalid)
        {
            ObjPoolManager.Manager.ReturnObject(proyectile, objectT);
        }
        else
        {
            Destroy(proyectile);
        }
    }

    /// <summary>
    /// Takes the midpoint, points a unit vector from it toward the main camera, drops the
    /// midpoint's z to 0 and moves it height along that vector: ini (0,0,0), end (4,0,0), camera
    /// (2,0,-10) and height 3 give (2,0,-3).
    /// </summary>
    Vector3 GetMidPointRelativeToCam(Vector3 ini, Vector3 end, float height)
    {
        Vector3 mid = ini + (end - ini) / 2;
        Vector3 up = Vector3.Normalize(Camera.main.transform.position - mid);
        Vector3 midRel = new Vector3(mid.x, mid.y, 0) + height * up;
        return midRel;
    }

    /// <summary>
    /// Battlefield cards get damage logic and then damage visuals; profile and avatar objects are
    /// matched by name to lower the local or enemy player's health; any other object is left
    /// unchanged.
    /// </summary>
    void DealDamageToObjective(GameObject targetGO, int value, bool shakeCard = false)
    {
        Debug.Log("Deal damage to " + targetGO.name);
        if (targetGO.GetComponent<match_CardBattlefield>() != null)
        {
            targetGO.GetComponent<match_CardBattlefield>().DealDamageLogic(value);
            targetGO.GetComponent<match_CardBattlefield>().DealDamageVisuals();
        }
        else if ((targetGO.name == "PlayerProfile" || targetGO.name == "PlayerAvatarPosition"))
        {
            match_GameLogic.GameLogic.DecreaseLocalPlayerHealth(value, true);
        }
        else if ((targetGO.name == "EnemyProfile" || targetGO.name == "EnemyAvatarPosition"))
        {
            match_GameLogic.GameLogic.DecreaseEnemyHealth(value, true);
        }
    }
}
