/*
 * Runs the AI's card play for one turn step as a coroutine, in passes that each wait for actions
 * and skill animations to settle. A pass lets ready units with two specific card IDs act, may
 * shoot an alpha companion, resolves a summon skill left pending by the previous placement through
 * an enqueued SkillStruct, then budgets the session's quantum over affordable hand cards. It then
 * uses one artefact or places the first usable card, card-specific rules first and temperament
 * rules last. Local flags such as placedCard, usedGear and hadSummonEffect carry state between
 * passes. After the loops it waits for animations and advances the AI state manager, as the
 * stuck-guard also does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorriFen;
using static NorriFen.Card;
using TezukaEffects;
using DorvaTor;
using UnityEngine;
using UnityEngine.UI;

public partial class match_AI : all_Player
{
    /// <summary>
    /// Coroutine that plays the AI's cards for one turn step. Each pass fires ready attackers,
    /// resolves any pending summon effect, collects affordable hand cards, then places or uses one
    /// of them. It advances the AI state machine exactly once on every exit path, either at the
    /// stuck-guard or after the final animation wait.
    /// </summary>
    private IEnumerator PlaceBattlefieldCardRoutine()
    {
        // Only some logs are gated on debugAI. The many plain Debug.Log calls in this routine
        // write on every pass, whatever the setting.
        if (all_GameSettings.GameSettings.debugAI)
        {
            Debug.Log("(AI) Place card start");
        }

        // This is the live hand list, so cards placed in earlier passes are gone from it when it
        // is re-scanned on the next pass.
        List<match_CardHand> listOfHandCards = GetSessionInfo().GetCardsInHand();
        // Cards chosen for play in the current pass, rebuilt from scratch each pass. Index 0 is
        // the card that every placement rule acts on. The list's count is half of the inner loop's
        // exit test, so an empty list ends the loop even after a successful action.
        List<match_CardHand> useableCards = new List<match_CardHand>();
        // Every affordable artefact seen in the hand this pass, kept apart from useableCards. The
        // artefact decision asks SelectArtefact to pick from this whole list, including artefacts
        // that the per-card check did not accept.
        List<match_CardHand> artefactsToUse = new List<match_CardHand>();
        // artefactToUse and skill are reset every pass. Both must end up non-null for the artefact
        // branch to run.
        match_CardHand artefactToUse = null;
        all_Skill skill = null;
        // True when the pass did something worth another pass: an attack target was set, a summon
        // skill was executed, a card was placed or gear was used. It must be true, with cards
        // still usable, for the inner loop to repeat.
        bool placedCard = false;
        // Carries the previous pass's gear result into the next pass. It adds the step delay,
        // makes later artefacts pass selection only on a 70% roll, and decides whether the
        // stuck-guard applies its 3-pass or its 10-pass limit.
        bool usedGear = false;
        // Set, together with summonSkill, right after a placed card turns out to have a Summon
        // card skill. The pending effect is handled in the next pass, after the wait, in the
        // summon-effect block.
        bool hadSummonEffect = false;
        // The skill looked up from that Summon card skill id. Its id selects the targeting case
        // below, and its targetType must not be Invalid for any targeting to happen.
        all_Skill summonSkill = null;
        // Read only in the artefact decision, where it must be false for the branch that uses an
        // artefact while units are also affordable.
        bool playedArtefact = false;
        // Set only after a shot at the alpha companion in this round. It is the one condition
        // that lets the outer loop run another round.
        bool actionAgainstAlpha = false;
        // Counts passes across both loops and is never reset, so it caps the total work done by
        // this routine.
        int checkedCounter = 0;
        // Working quantum budget for selection. It is refreshed from the session each pass and
        // reduced by each accepted card's cost. A card is accepted only when its cost fits what is
        // left, so acceptance alone never takes the budget below zero.
        int quantumAvailable = 0;
        // Set only by the stuck-guard. It stops the outer loop after NextAiState has already been
        // called there.
        bool leavePlacing = false;

        // The outer loop repeats only after an action against the alpha companion. That action
        // ends the inner loop with an empty usable list, so it needs its own way back in.
        do
        {
            // Cleared at the top of each outer round, so that only a shot fired in this round can
            // send control around the outer loop again.
            actionAgainstAlpha = false;

            // The inner loop repeats while the last pass placed something and cards were still
            // usable. A "continue" jumps straight to this condition, using the usable list built
            // in that same pass.
            do
            {
                // Counted before the guard, so the guard on pass n sees n. At that moment
                // placedCard and usedGear still describe pass n-1, because placedCard is only
                // reset after the wait below and usedGear only after selection.
                checkedCounter++;
                Debug.Log("<b>(AI) Anti-Stuck-in-loop-counter:</b> " + checkedCounter + " <b>placed card == false? > </b> " + placedCard + " <b>used gear == false? > </b> " + usedGear);

                // The stuck-guard. It gives up after 3 passes if nothing was ever placed or used,
                // or after 10 passes if something was. For example, placing on passes 1 to 9 still
                // allows pass 10, but three idle passes end at the third. "&&" binds tighter than
                // "||", so the two cases are evaluated separately.
                if (checkedCounter >= 3 && !placedCard && !usedGear || checkedCounter >= 10 && (placedCard || usedGear))
                {
                    // The state is advanced here, so the final NextAiState after the loops is not
                    // reached on this path. The break only leaves the inner loop, and leavePlacing
                    // then stops the outer one.
                    aiStateManager.NextAiState();
                    leavePlacing = true;
                    break;
                }

                // The usable list is rebuilt from scratch every pass. Any branch that uses
                // "continue" before the rebuild leaves it empty, and that ends the inner loop.
                useableCards.Clear();

                // The step delay is only inserted after something actually happened, so the first
                // pass starts without delay.
                if (usedGear || placedCard)
                {
                    Debug.Log("used gear or placed card. before yield wait > time: " + Time.time);
                    // yieldWaitBeforeNextStep is a wait object held by the class. Yielding it
                    // pauses the coroutine for whatever delay that object defines before the next
                    // decision is made.
                    yield return yieldWaitBeforeNextStep;
                    Debug.Log("used gear or placed card. after yield wait > time: " + Time.time);
                }

                // Board and skill state must settle before new decisions are made; otherwise line
                // counts and quantum would be read mid-action.
                while (match_GameLogic.GameLogic.IsActionRunning() || all_SkillController.Skillcontroller.isAnimating)
                {
                    if (all_GameSettings.GameSettings.debugAI)
                    {
                        Debug.Log("<b><color=#ffff00>(AI) waiting to place next card cause still animations running</color></b>");

                        // The loop also runs while only the skill controller is animating, so
                        // currentAction is checked for null before its name is logged.
                        if (ActionController.controller.currentAction != null)
                        {
                            Debug.Log("Current action: " + ActionController.controller.currentAction.actionName);
                        }
                    }

                    // After a placement, a skill action that is current but not animating is
                    // waiting for this routine to choose its summon target. Leaving the wait here
                    // lets the summon-effect block below supply that target instead of waiting
                    // forever.
                    if (ActionController.controller.currentAction != null && placedCard && ActionController.controller.currentAction.actionType == ActionTypes.Skill && !all_SkillController.Skillcontroller.isAnimating)
                    {
                        break;
                    }

                    // One frame per check. The loop polls both flags every frame until neither is
                    // set, or until the summon-target exit above fires.
                    yield return null;
                }

                // Reset after the wait so that placedCard reflects only what this pass does. The
                // value from the previous pass has already been used by the wait above.
                placedCard = false;

                // Ready FE0025 units fire before any card is placed. They hit the hero when its
                // health is no more than their attack and a direct attack is allowed; otherwise
                // they pick a target in the opposing lines.
                for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
                {
                    // The AI's attacker line is scanned on every pass, and a unit acts only if its
                    // card ID matches and it reports ready. Any number of such units may act in
                    // one pass, and each sets placedCard.
                    if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.GetCardID() == "FE0025" && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.IsReadyToUse())
                    {
                        // Example: with the local player's hero at 4 health and this unit at 5
                        // attack, the unit goes for the hero when CanAttackDirect allows it. At 6
                        // health it looks for a card target instead. SetTargetCard takes the
                        // target first and the acting unit second.
                        if (all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack && CanAttackDirect())
                        {
                            // The hero is passed as all_PlayerController.localPlayer, the same
                            // object whose health was just compared.
                            SetTargetCard(all_PlayerController.localPlayer, match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                            placedCard = true;
                        }
                        else
                        {
                            // Both finders receive the same unit, DESCENDING order and the DMG
                            // filter, one finder for each opposing line. Either may yield null.
                            // The unit is left without a target only when both do.
                            match_CardBattlefield attackerTarget = TryFindBestAttackerOpponent(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i], SortingOrder.DESCENDING, FilterTypes.DMG);
                            match_CardBattlefield supporterTarget = TryFindBestSupporterOpponent(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i], SortingOrder.DESCENDING, FilterTypes.DMG);

                            if (attackerTarget != null && supporterTarget != null)
                            {
                                // When both candidates are at least RARE, the choice is a coin
                                // flip, 50/50. Otherwise the one with the higher current attack is
                                // chosen, and a tie goes to the supporter.
                                if (attackerTarget.card.rarity >= CardRarityTypes.Rare && supporterTarget.card.rarity >= CardRarityTypes.Rare)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < 50)
                                    {
                                        SetTargetCard(attackerTarget, match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                                        placedCard = true;
                                    }
                                    else
                                    {
                                        SetTargetCard(supporterTarget, match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                                        placedCard = true;
                                    }
                                }
                                else if (attackerTarget.card.currentAttack > supporterTarget.card.currentAttack)
                                {
                                    SetTargetCard(attackerTarget, match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                                    placedCard = true;
                                }
                                else
                                {
                                    // Ties also land here. With targets at 4 and 4 attack, this
                                    // unit goes for the supporter; only 5 against 4 would have
                                    // picked the attacker above.
                                    SetTargetCard(supporterTarget, match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                                    placedCard = true;
                                }
                            }
                            else if (attackerTarget != null)
                            {
                                // With a single candidate there is no rarity or attack comparison,
                                // and it is attacked as found.
                                SetTargetCard(attackerTarget, match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                                placedCard = true;
                            }
                            else if (supporterTarget != null)
                            {
                                SetTargetCard(supporterTarget, match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                                placedCard = true;
                            }
                        }
                    }
                }

                // Nuriko-woman mind control effect direct target!
                for (int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
                {
                    // The result of TryUseBaro overwrites placedCard, so a true value set by the
                    // FE0025 loop above can become false here. Only the last FE0035 in the line
                    // decides the value.
                    if (match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.GetCardID() == "FE0035")
                    {
                        // Each card with this ID in the AI's supporter line gets one TryUseBaro
                        // call per pass. The boolean result becomes this pass's placedCard.
                        placedCard = TryUseBaro(match_FieldController.fieldController.enemySupporterLine.GetCards()[i]);
                    }
                }

                // shoot directly against trigger units to get in the attack zone - alpha companion
                if (CanFindAlphaCompanion() != null)
                {
                    // Rebuilt from the AI's attacker line each time a companion is found. Its
                    // attack test reads currentAttack from the battlefield entry, while the stun
                    // and readiness tests read the card.
                    List<match_CardBattlefield> possibleAttacker = new List<match_CardBattlefield>();

                    // The whole line is scanned each time. More than one unit may qualify, but
                    // only one is spent on the companion per outer round.
                    for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
                    {
                        // Only ready, non-stunned attackers with an attack of 3 or more qualify to
                        // shoot the companion.
                        if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].currentAttack >= 3 && !match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.IsStunned() && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.IsReadyToUse())
                        {
                            possibleAttacker.Add(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
                        }
                    }

                    // Ascending by attack, so the weakest qualifying attacker is spent on the
                    // companion.
                    SortList(ref possibleAttacker, SortingOrder.ASCENDING, FilterTypes.DMG);

                    // Without a qualifying unit, nothing is fired at the companion.
                    // actionAgainstAlpha stays false and the pass carries on to quantum and
                    // selection.
                    if (possibleAttacker.Count > 0)
                    {
                        // CanFindAlphaCompanion is called again here to get the target; the first
                        // call above served only as a presence test. Example: qualifying attacks
                        // of 5, 3 and 4 sort to 3, 4, 5, so the 3-attack unit shoots.
                        SetTargetCard(CanFindAlphaCompanion(), possibleAttacker[0]);
                        placedCard = true;
                        actionAgainstAlpha = true;
                        // The usable list is still empty from the clear above, so this continue
                        // ends the inner loop. actionAgainstAlpha then sends control through the
                        // outer loop for a fresh pass.
                        continue;
                    }
                }

                // The quantum is read after the attacks and waits, so anything spent earlier in
                // the pass is already deducted from it.
                quantumAvailable = GetSessionInfo().session.GetQuantum();

                if (all_GameSettings.GameSettings.debugAI)
                {
                    Debug.Log("<b>WAIT BEFORE PLACING NEXT CARD</b>");
                    Debug.Log("Had summon effect? " + hadSummonEffect);
                }

                // hasArtefact and hasBfCard are set for every affordable card before the
                // board-full and random checks. They can therefore be true even when nothing of
                // that kind was added to useableCards.
                bool hasArtefact = false;
                bool hasBfCard = false;
                // Decided below from those flags. It can still be reset to false if no artefact or
                // skill was found.
                bool useArtefact = false;

                // Cleared every pass, so that an artefact or skill chosen earlier cannot drive
                // this pass's decision.
                artefactsToUse.Clear();
                artefactToUse = null;
                skill = null;

                // Summon effect (not only artefacts, units as well)
                if (hadSummonEffect && summonSkill.targetType != TargetType.Invalid)
                {
                    // Only a pending summon whose skill has a valid target type reaches this
                    // block. The switch then picks the targeting rule by skill id.
                    Debug.Log("Summon skill ID: " + summonSkill.GetSkillID());
                    // target is the GameObject published as selectedSkillTarget, and tempStruct
                    // carries the origin, skill and objective ids into the skill queue. The
                    // matching case fills both.
                    GameObject target = null;
                    SkillStruct tempStruct = null;

                    // Each case builds a SkillStruct, enqueues it, publishes the target on the
                    // skill controller and executes it by the enqueued id. The enqueue must come
                    // first, because execution looks the skill up by that id.
                    switch (summonSkill.GetSkillID())
                    {
                        // For this skill the objective is a line code, not a card id, and the line
                        // is always one of the AI's own.
                        case 73:
                        {
                            // kahala
                            if (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                            {
                                // This waits without a timeout until the placed card registers as
                                // the skill source. The origin id below is read from that object.
                                while (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                                {
                                    yield return null;
                                }
                            }

                            tempStruct = new SkillStruct();
                            tempStruct.originObjectID = all_SkillController.Skillcontroller.selectedSkillGameObject.GetComponent<match_Card>().card.GetCardObjectID();
                            // The skill id comes from the pending summonSkill, so the queued
                            // struct runs the same skill that was found on the placed card.
                            tempStruct.skillID = summonSkill.GetSkillID();

                            // The target line is chosen by comparing the AI's own attacker and
                            // supporter counts. On a tie, globalRnd picks the line.
                            if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count)
                            {
                                // Example: 1 AI attacker and 3 AI supporters pick the attacker
                                // line, so the smaller of the AI's lines receives the effect; 3
                                // attackers and 1 supporter pick the supporter line.
                                target = match_FieldController.fieldController.enemyAttackerLine.gameObject;
                                // Objective codes are SkillObjective values cast to int. This case
                                // only ever writes the two codes for the AI's lines.
                                tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_ATTACKERENEMY;
                            }
                            else if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > match_FieldController.fieldController.enemySupporterLine.GetCards().Count)
                            {
                                target = match_FieldController.fieldController.enemySupporterLine.gameObject;
                                tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_SUPPORTERENEMY;
                            }
                            else
                            {
                                // globalRnd is a class field that is read as it stands and not
                                // rolled here. A tie goes to the attacker line whenever its
                                // current value is below 50.
                                if (globalRnd < 50)
                                {
                                    target = match_FieldController.fieldController.enemyAttackerLine.gameObject;
                                    tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_ATTACKERENEMY;
                                }
                                else
                                {
                                    target = match_FieldController.fieldController.enemySupporterLine.gameObject;
                                    tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_SUPPORTERENEMY;
                                }
                            }

                            // The id assigned by the queue replaces the local one and is the only
                            // id passed to ExecuteSkill.
                            tempStruct.skillStructID = all_SkillController.Skillcontroller.EnqueueSkillStruc(tempStruct).skillStructID;

                            // The target object and foundAtarget are written on the controller
                            // before ExecuteSkill is called. Every SkillStruct-based case here
                            // keeps this order.
                            all_SkillController.Skillcontroller.selectedSkillTarget = target;
                            all_SkillController.Skillcontroller.foundAtarget = true;

                            all_SkillController.Skillcontroller.ExecuteSkill(tempStruct.skillStructID);

                            // Counts the effect as this pass's action.
                            placedCard = true;

                            // useableCards is still empty from the clear at the top of the pass,
                            // so this continue ends the inner loop. actionAgainstAlpha is false on
                            // this path, so the outer loop ends too. The routine then goes to its
                            // final wait and state change, and hadSummonEffect is left set but is
                            // no longer read.
                            continue;
                        }

                        // Healing skill. The objective becomes either a hero objective code or the
                        // object id of a unit returned by the heal finders.
                        case 101:
                        {
                            // heal case Ouro
                            if (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                            {
                                while (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                                {
                                    yield return null;
                                }
                            }

                            // Declared before the branch, so both stay null when the hero is
                            // chosen.
                            match_CardBattlefield healTargetCardAttacker = null;
                            match_CardBattlefield healTargetCardSupporter = null;

                            tempStruct = new SkillStruct();
                            tempStruct.originObjectID = all_SkillController.Skillcontroller.selectedSkillGameObject.GetComponent<match_Card>().card.GetCardObjectID();
                            tempStruct.skillID = summonSkill.GetSkillID();

                            // Random.Range(0, 11) returns 0 to 10. The hero is healed when the
                            // AI's health is below that roll, or when no unit qualifies. For
                            // example, at health 3 the hero is chosen on rolls 4 to 10, which is 7
                            // of 11. At health 10 or more, the hero is chosen only when no unit
                            // can be healed.
                            if (GetSessionInfo().GetHealth() < UnityEngine.Random.Range(0, 11) || (FindBestAttackCardToHeal(2) == null && FindBestSupportCardToHeal(2) == null))
                            {
                                // The same playerTarget UI object is also the target in the
                                // Yamanote case; here it is paired with the CENTER_CARD_HERO_ENEMY
                                // objective.
                                target = match_UiController.controller.playerTarget.gameObject;
                                tempStruct.objectiveObjectID = (int)SkillObjective.CENTER_CARD_HERO_ENEMY;
                            }
                            else
                            {
                                // The argument 2 is passed unchanged to both finders. When both
                                // return a card, the choice between them is a 50/50 roll.
                                healTargetCardAttacker = FindBestAttackCardToHeal(2);
                                // Both finders are called again here rather than reusing the
                                // results from the condition above.
                                healTargetCardSupporter = FindBestSupportCardToHeal(2);

                                // The else is entered only when the condition above failed, which
                                // means at least one finder returned a card there. One of the
                                // three branches below is therefore expected to set target and
                                // objective.
                                if (healTargetCardAttacker != null && healTargetCardSupporter != null)
                                {
                                    if (UnityEngine.Random.Range(0, 100) < 50)
                                    {
                                        // objectiveObjectID holds the unit's card object id and
                                        // target holds its GameObject; both describe the same
                                        // unit.
                                        tempStruct.objectiveObjectID = healTargetCardAttacker.card.GetCardObjectID();
                                        target = healTargetCardAttacker.gameObject;
                                    }
                                    else
                                    {
                                        tempStruct.objectiveObjectID = healTargetCardSupporter.card.GetCardObjectID();
                                        target = healTargetCardSupporter.gameObject;
                                    }
                                }
                                else if (healTargetCardAttacker != null)
                                {
                                    tempStruct.objectiveObjectID = healTargetCardAttacker.card.GetCardObjectID();
                                    target = healTargetCardAttacker.gameObject;
                                }
                                else if(healTargetCardSupporter != null)
                                {
                                    tempStruct.objectiveObjectID = healTargetCardSupporter.card.GetCardObjectID();
                                    target = healTargetCardSupporter.gameObject;
                                }
                            }

                            tempStruct.skillStructID = all_SkillController.Skillcontroller.EnqueueSkillStruc(tempStruct).skillStructID;

                            all_SkillController.Skillcontroller.selectedSkillTarget = target;
                            all_SkillController.Skillcontroller.foundAtarget = true;

                            all_SkillController.Skillcontroller.ExecuteSkill(tempStruct.skillStructID);

                            placedCard = true;

                            // As in the kahala case, useableCards is empty here, so this continue
                            // ends both loops for the rest of this step.
                            continue;
                        }

                        // trapper fox
                        case 21:
                        {
                            // The inner test repeats the case label's value, so this block always
                            // runs when case 21 is reached.
                            if (summonSkill.GetSkillID() == 21)
                            {
                                if (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                                {
                                    while (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                                    {
                                        yield return null;
                                    }
                                }

                                tempStruct = new SkillStruct();
                                tempStruct.originObjectID = all_SkillController.Skillcontroller.selectedSkillGameObject.GetComponent<match_Card>().card.GetCardObjectID();
                                tempStruct.skillID = summonSkill.GetSkillID();
                                Debug.Log("Skill 21");

                                // These counts are for the human player's lines, unlike the kahala
                                // case, which counts the AI's own lines.
                                int attCount = match_FieldController.fieldController.playerAttackerLine.GetCards().Count;
                                int supCount = match_FieldController.fieldController.playerSupporterLine.GetCards().Count;

                                // These are the human player's lines, and the larger one is
                                // chosen. Example: 3 player attackers and 1 supporter send the
                                // effect to the attacker line, while 1 and 3 send it to the
                                // supporter line.
                                if (attCount > supCount)
                                {
                                    Debug.Log("Fox goes attacker line");
                                    target = match_FieldController.fieldController.playerAttackerLine.gameObject;
                                    tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_ATTACKERPLAYER;
                                }
                                else if (attCount < supCount)
                                {
                                    Debug.Log("Fox goes supporter line");
                                    target = match_FieldController.fieldController.playerSupporterLine.gameObject;
                                    tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_SUPPORTERPLAYER;
                                }
                                else if (attCount == 0 && supCount == 0)
                                {
                                    // Both counts at 0 is also a tie. This branch catches it
                                    // before the random tie-break, so an empty player board always
                                    // means the attacker line.
                                    Debug.Log("Fox goes attacker line even it's empty");
                                    target = match_FieldController.fieldController.playerAttackerLine.gameObject;
                                    tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_ATTACKERPLAYER;
                                }
                                else
                                {
                                    // Non-empty ties, such as 2 and 2, are a 50/50 roll in which 0
                                    // to 49 picks the supporter line.
                                    if (UnityEngine.Random.Range(0, 100) < 50)
                                    {
                                        Debug.Log("Fox goes supporter line");
                                        target = match_FieldController.fieldController.playerSupporterLine.gameObject;
                                        tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_SUPPORTERPLAYER;
                                    }
                                    else
                                    {
                                        Debug.Log("Fox goes attacker line");
                                        target = match_FieldController.fieldController.playerAttackerLine.gameObject;
                                        tempStruct.objectiveObjectID = (int)SkillObjective.TARGETLINE_ATTACKERPLAYER;
                                    }
                                }

                                tempStruct.skillStructID = all_SkillController.Skillcontroller.EnqueueSkillStruc(tempStruct).skillStructID;

                                all_SkillController.Skillcontroller.selectedSkillTarget = target;
                                all_SkillController.Skillcontroller.foundAtarget = true;

                                all_SkillController.Skillcontroller.ExecuteSkill(tempStruct.skillStructID);
                            }

                            // Set outside the id test, so reaching this case always counts as the
                            // pass's action.
                            placedCard = true;

                            continue;
                        }

                        // Noitoida's ribbon
                        case 39:
                            // No target is chosen for skill 39. The flags are simply cleared
                            // below, and the pass goes on to normal card selection.
                            break;

                        // Goblich
                        case 32:
                        {
                            // The id test again matches the case label and always holds here.
                            if (summonSkill.GetSkillID() == 32)
                            {
                                // This wait has no outer null check, but it returns at once when
                                // the source object already exists.
                                while (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                                {
                                    yield return null;
                                }

                                Debug.Log("Skill 32");
                                // Without a card to stun, no target is set.
                                match_CardBattlefield stunTarget = ShouldStun();
                                // This SetTargetCard overload receives the target object, the
                                // placed card as source and the skill itself. This case therefore
                                // builds no SkillStruct and calls neither EnqueueSkillStruc nor
                                // ExecuteSkill directly.
                                SetTargetCard(stunTarget != null ? stunTarget.gameObject : null, all_SkillController.Skillcontroller.selectedSkillGameObject.GetComponent<match_Card>(), summonSkill);
                            }

                            placedCard = true;

                            continue;
                        }

                        // Yamanote & Satellite-laser
                        case 31:
                        // Skill ids 0 and 31 share one rule: a finishing shot at the human hero,
                        // otherwise the best damage target in the player's attacker line, then in
                        // the supporter line, then the hero.
                        case 0:
                        {
                            Debug.Log("Skill 0 or 31");
                            if (summonSkill.GetSkillID() == 0 || summonSkill.GetSkillID() == 31)
                            {
                                if (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                                {
                                    while (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                                    {
                                        yield return null;
                                    }
                                }

                                // Stays null in both hero branches, which lets the null branch
                                // below supply the playerTarget object.
                                match_CardBattlefield targetCard = null;

                                tempStruct = new SkillStruct();
                                tempStruct.originObjectID = all_SkillController.Skillcontroller.selectedSkillGameObject.GetComponent<match_Card>().card.GetCardObjectID();
                                tempStruct.skillID = summonSkill.GetSkillID();

                                // At exactly 1 health the human hero is shot directly, ahead of
                                // any unit target.
                                if (all_PlayerController.localPlayer.GetSessionInfo().GetHealth() == 1)
                                {
                                    Debug.Log("Yamanote > shoot directly to player");
                                    target = match_UiController.controller.playerTarget.gameObject;
                                    tempStruct.objectiveObjectID = (int)SkillObjective.CENTER_CARD_HERO;
                                }
                                else if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
                                {
                                    Debug.Log("Yamanote > shoot a attack card");
                                    // The skill value is passed as the damage amount. If the
                                    // finder returns null, the shot falls back to the player
                                    // target below with whatever objective was set before.
                                    targetCard = FindBestAttackerPlayerForDD(summonSkill.GetSkillValue(), false);
                                }
                                else if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
                                {
                                    Debug.Log("Yamanote > shoot a supporter card");
                                    // Supporters are tried only when the player's attacker line is
                                    // empty. A non-empty attacker line whose finder returns null
                                    // goes to the hero fallback, not to supporters.
                                    targetCard = FindBestSupporterPlayerForDD(summonSkill.GetSkillValue(), false);
                                }
                                else
                                {
                                    Debug.Log("Yamanote > shoot directly to player");
                                    // An empty player board sets only the objective here. The
                                    // target object comes from the null-targetCard branch below.
                                    tempStruct.objectiveObjectID = (int)SkillObjective.CENTER_CARD_HERO;
                                }

                                // A found card replaces both the target object and the objective,
                                // which becomes that card's object id.
                                if (targetCard != null)
                                {
                                    target = targetCard.gameObject;
                                    tempStruct.objectiveObjectID = targetCard.card.GetCardObjectID();
                                }
                                else
                                {
                                    target = match_UiController.controller.playerTarget.gameObject;
                                }

                                tempStruct.skillStructID = all_SkillController.Skillcontroller.EnqueueSkillStruc(tempStruct).skillStructID;

                                all_SkillController.Skillcontroller.selectedSkillTarget = target;
                                all_SkillController.Skillcontroller.foundAtarget = true;

                                all_SkillController.Skillcontroller.ExecuteSkill(tempStruct.skillStructID);
                            }

                            placedCard = true;

                            continue;
                        }
                    }

                    // Reached only by cases that do not "continue", such as skill 39 or an unknown
                    // id. The pending effect is dropped so that it is not retried.
                    hadSummonEffect = false;
                    // Clearing here means a skill-39 summon, or any id without a case, is looked
                    // at exactly once and then forgotten.
                    summonSkill = null;
                }
                else
                {
                    // Also reached when a pending summon's skill has an Invalid target type, so
                    // such a summon is dropped without any targeting.
                    hadSummonEffect = false;
                    summonSkill = null;
                }

                Debug.Log("Checking useable cards. Available quantum: " + quantumAvailable);

                // Cards are collected in hand order, and each accepted card reserves its cost. For
                // example, with 5 quantum and costs 2, 2 and 3, the first two cards are taken, 1
                // quantum is left, and the 3-cost card is skipped.
                for (int i = 0; i < listOfHandCards.Count; i++)
                {
                    Debug.Log("Check: " + listOfHandCards[i].card.cardname + " Cost: " + listOfHandCards[i].card.currentCost);

                    // Hand order matters, because the test uses the running budget, so an
                    // expensive card early in the hand can price out cheaper ones after it.
                    // Example: with 4 quantum and costs 4 then 1, only the first is affordable. A
                    // card that does not fit sets no flag and is not collected.
                    if (listOfHandCards[i].card.currentCost <= quantumAvailable)
                    {
                        if (listOfHandCards[i].card.isArtefact)
                        {
                            // Adding an artefact here reserves no quantum. Only acceptance into
                            // useableCards below subtracts its cost.
                            artefactsToUse.Add(listOfHandCards[i]);

                            if (all_GameSettings.GameSettings.debugAI)
                            {
                                Debug.Log("found an artefact: " + listOfHandCards[i].card.cardname + " card objID: " + listOfHandCards[i].card.cardObjectID);
                            }

                            hasArtefact = true;
                        }
                        else
                        {
                            hasBfCard = true;
                        }

                        if (all_GameSettings.GameSettings.debugAI)
                        {
                            Debug.Log("AI has " + quantumAvailable + " quantum and found a card with cost: " + listOfHandCards[i].card.currentCost + " Card: " + listOfHandCards[i].card.cardname);
                        }

                        // Nothing is collected once both of the AI's lines are full, so a full
                        // board ends the inner loop with an empty list.
                        if (!match_FieldController.fieldController.enemySupporterLine.IsFull() || !match_FieldController.fieldController.enemyAttackerLine.IsFull())
                        {
                            // Rolled for every affordable card while a line has room, but it only
                            // decides anything for artefacts after a pass that used gear.
                            int rnd = UnityEngine.Random.Range(0, 100);

                            Debug.Log("Is artefact: " + listOfHandCards[i].card.isArtefact + " used gear: " + usedGear + " || Is artefact: " + listOfHandCards[i].card.isArtefact + " rnd: " + rnd + " < 70");

                            // Units always pass this check. Artefacts pass when no gear was used
                            // on the previous pass, or otherwise on a roll below 70, which is a
                            // 70% chance.
                            if ((listOfHandCards[i].card.isArtefact && !usedGear) || (listOfHandCards[i].card.isArtefact && rnd < 70 || !listOfHandCards[i].card.isArtefact))
                            {
                                Debug.Log("(AI) 1");
                                // An artefact counts as usable only if SelectArtefact returns a
                                // choice for it. It is still added to artefactsToUse above,
                                // regardless of this check.
                                if (listOfHandCards[i].card.isArtefact && SelectArtefact(listOfHandCards[i]) != null)
                                {
                                    Debug.Log("Adding artefact to useable cards");
                                    Debug.Log("available quantum before adding: " + quantumAvailable);
                                    // The artefact's cost is reserved as soon as SelectArtefact
                                    // accepts it. It shrinks the budget for units later in the
                                    // hand even if a unit is placed in the end.
                                    quantumAvailable -= listOfHandCards[i].card.currentCost;
                                    useableCards.Add(listOfHandCards[i]);
                                    Debug.Log("available quantum after adding: " + quantumAvailable);
                                }
                                else if (!listOfHandCards[i].card.isArtefact)
                                {
                                    Debug.Log("(AI) 2");
                                    // Four card IDs and summon skill 60 have their own acceptance
                                    // rules, and every other unit is accepted on cost alone. A
                                    // unit rejected by its rule reserves no quantum, which leaves
                                    // the budget for later cards.
                                    if (listOfHandCards[i].card.GetCardID() == "FE0013")
                                    {
                                        Debug.Log("Check placing haf way. Enforcer full: " + match_FieldController.fieldController.enemyAttackerLine.IsFull() + " Support full: " + match_FieldController.fieldController.enemySupporterLine.IsFull());

                                        // FE0013 is only considered while both of the AI's lines
                                        // have room.
                                        if (!match_FieldController.fieldController.enemyAttackerLine.IsFull() && !match_FieldController.fieldController.enemySupporterLine.IsFull())
                                        {
                                            Debug.Log("Adding haf way to useable cards");
                                            Debug.Log("available quantum before adding: " + quantumAvailable);
                                            quantumAvailable -= listOfHandCards[i].card.currentCost;
                                            useableCards.Add(listOfHandCards[i]);
                                            Debug.Log("available quantum after adding: " + quantumAvailable);
                                        }
                                    }
                                    else if (listOfHandCards[i].card.GetCardID() == "FE0110")
                                    {
                                        // FE0110 needs room in the supporter line.
                                        if (!match_FieldController.fieldController.enemySupporterLine.IsFull())
                                        {
                                            Debug.Log("Adding Sentinel to useable cards");
                                            Debug.Log("available quantum before adding: " + quantumAvailable);
                                            quantumAvailable -= listOfHandCards[i].card.currentCost;
                                            useableCards.Add(listOfHandCards[i]);
                                            Debug.Log("available quantum after adding: " + quantumAvailable);
                                        }
                                    }
                                    else if (listOfHandCards[i].card.GetCardID() == "FE0072")
                                    {
                                        // FE0072 needs at least one machine that the AI controls.
                                        if (AiControledMachines() >= 1)
                                        {
                                            Debug.Log("Adding Robot Troop to useable cards");
                                            Debug.Log("available quantum before adding: " + quantumAvailable);
                                            quantumAvailable -= listOfHandCards[i].card.currentCost;
                                            useableCards.Add(listOfHandCards[i]);
                                            Debug.Log("available quantum after adding: " + quantumAvailable);
                                        }
                                    }
                                    else if (listOfHandCards[i].card.GetCardID() == "FE0132")
                                    {
                                        // The chance starts at 100 and drops once for every card
                                        // in the hand, by 5 for COMMON, 15 for RARE and 30 for
                                        // SUPERHELD. The rarity is read from listOfHandCards[i],
                                        // not [h]. For example, with 4 cards of RARE rarity the
                                        // result is 100 - 60 = 40, which is above 0, so the card
                                        // is added.
                                        int chanceToUse = 100;

                                        for (int h = 0; h < listOfHandCards.Count; h++)
                                        {
                                            switch (listOfHandCards[i].card.rarity)
                                            {
                                                case CardRarityTypes.Common:
                                                    chanceToUse -= 5;
                                                    break;
                                                case CardRarityTypes.Rare:
                                                    chanceToUse -= 15;
                                                    break;
                                                case CardRarityTypes.SuperRare:
                                                    chanceToUse -= 30;
                                                    break;
                                            }
                                        }

                                        // chanceToUse is only compared with 0 and never rolled
                                        // against. Example: if this card is SuperRare and the hand
                                        // holds 4 cards, 100 - 120 = -20, so it is skipped. A
                                        // Common card needs 20 hand cards to reach 0, which also
                                        // skips it. Rarities outside the three cases subtract
                                        // nothing.
                                        if(chanceToUse > 0)
                                        {
                                            Debug.Log("Adding Real Estate Agent to useable cards");
                                            Debug.Log("available quantum before adding: " + quantumAvailable);
                                            quantumAvailable -= listOfHandCards[i].card.currentCost;
                                            useableCards.Add(listOfHandCards[i]);
                                            Debug.Log("available quantum after adding: " + quantumAvailable);
                                        }
                                    }
                                    // Karindou
                                    else if (listOfHandCards[i].card.HasCardSkill(CardSkillType.Summon))
                                    {
                                        // Only summon skill 60 has an extra condition. A card with
                                        // any other summon skill is accepted like a plain unit.
                                        if (listOfHandCards[i].card.GetCardSkill(CardSkillType.Summon).skillID == 60)
                                        {
                                            // A card with summon skill 60 is only played when the
                                            // hand holds 4 cards or fewer.
                                            if(GetSessionInfo().listOfCardsInHand.Count <= 4)
                                            {

                                                // The hand size for this rule comes from the
                                                // session's listOfCardsInHand, not from the
                                                // listOfHandCards variable this loop walks. Example:
                                                // a hand of 5 leaves the card out this pass.
                                                Debug.Log("Adding unit-card to useable cards");
                                                Debug.Log("available quantum before adding: " + quantumAvailable);
                                                quantumAvailable -= listOfHandCards[i].card.currentCost;
                                                useableCards.Add(listOfHandCards[i]);
                                                Debug.Log("available quantum after adding: " + quantumAvailable);
                                            }
                                        }
                                        else
                                        {
                                            Debug.Log("Adding unit-card to useable cards");
                                            Debug.Log("available quantum before adding: " + quantumAvailable);
                                            quantumAvailable -= listOfHandCards[i].card.currentCost;
                                            useableCards.Add(listOfHandCards[i]);
                                            Debug.Log("available quantum after adding: " + quantumAvailable);
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log("Adding unit-card to useable cards");
                                        Debug.Log("available quantum before adding: " + quantumAvailable);
                                        quantumAvailable -= listOfHandCards[i].card.currentCost;
                                        useableCards.Add(listOfHandCards[i]);
                                        Debug.Log("available quantum after adding: " + quantumAvailable);
                                    }
                                }
                            }
                        }
                    }
                }

                // Cleared before the decision below. Its value from the previous pass was only
                // used for the 70% artefact roll above.
                usedGear = false;

                // decide if use artefact or place card
                if (hasArtefact && !playedArtefact && hasBfCard)
                {
                    // Taken when affordable artefacts and units both exist. SelectArtefact chooses
                    // from the whole artefactsToUse list, so the chosen artefact need not be one
                    // that entered useableCards.
                    Debug.Log("<b>(AI) Try to use an artefact and try to place card as well.</b>");

                    // SelectArtefact has a single-card form used during selection and this list
                    // form used for the decision. A null result here leaves useArtefact false.
                    artefactToUse = SelectArtefact(artefactsToUse);

                    if (artefactToUse != null)
                    {
                        Debug.Log("AI: trying to get skill with id: " + artefactToUse.card.GetCardSkill(CardSkillType.Summon).skillID);
                        // An artefact's effect is the skill behind its Summon card skill id.
                        skill = all_SkillController.Skillcontroller.GetSkill(artefactToUse.card.GetCardSkill(CardSkillType.Summon).skillID);
                        useArtefact = true;
                    }
                    else
                    {
                        useArtefact = false;
                    }
                }
                else if (hasArtefact && !hasBfCard)
                {
                    // No affordable unit exists, so only the artefact path is possible this pass.
                    Debug.Log("Use only artefact");

                    artefactToUse = SelectArtefact(artefactsToUse);

                    if (artefactToUse != null)
                    {
                        Debug.Log("AI: trying to get skill with id: " + artefactToUse.card.GetCardSkill(CardSkillType.Summon).skillID);
                        skill = all_SkillController.Skillcontroller.GetSkill(artefactToUse.card.GetCardSkill(CardSkillType.Summon).skillID);
                        useArtefact = true;
                    }
                    else
                    {
                        useArtefact = false;
                    }

                    if (all_GameSettings.GameSettings.debugAI)
                    {
                        Debug.Log("<b>(AI) Just use an Artefact.</b>");
                    }
                }
                else if (hasBfCard)
                {
                    // Also taken when artefacts are affordable but playedArtefact is true. Neither
                    // artefactToUse nor skill is set on this path, so the check below keeps
                    // useArtefact false.
                    if (all_GameSettings.GameSettings.debugAI)
                    {
                        Debug.Log("<b>(AI) Just place a card.</b>");
                    }

                    useArtefact = false;
                }

                if (all_GameSettings.GameSettings.debugAI)
                {
                    Debug.Log("<b>(AI) Usable cards: </b>" + useableCards.Count);
                    Debug.Log("<b>(AI) UseArtefact: </b>" + useArtefact);
                }

                // Both the chosen artefact and its skill must exist; otherwise the pass falls
                // through to placing units.
                if (artefactToUse == null || skill == null)
                {
                    useArtefact = false;
                }

                // On this path the pass uses gear instead of placing useableCards[0]. Only FE0101
                // may still be placed alongside it.
                if (useArtefact)
                {
                    // check for kobold first
                    for (int i = 0; i < GetSessionInfo().listOfCardsInHand.Count; i++)
                    {
                        // FE0101 is played first only if there is a usable card, the quantum
                        // left after paying for it still covers the first usable card, and the
                        // supporter line has room.
                        if (GetSessionInfo().listOfCardsInHand[i].card.GetCardID() == "FE0101" && useableCards.Count > 0 && GetSessionInfo().GetQuantum() - GetSessionInfo().listOfCardsInHand[i].card.currentCost >= useableCards[0].card.currentCost && !match_FieldController.fieldController.enemySupporterLine.IsFull())
                        {
                            match_CardHand kobold = GetSessionInfo().listOfCardsInHand[i];
                            // Placement calls here pass only a position and a line, so the card
                            // placed is the one just selected on the session; selection and
                            // placement must stay paired. The loop does not stop after placing,
                            // and each further FE0101 is checked against quantum read fresh from
                            // the session.
                            GetSessionInfo().SetCurrentSelectedCard(kobold.gameObject);
                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                            // summon skill?
                            if (kobold.card.HasCardSkill(CardSkillType.Summon))
                            {
                                // A kobold with a summon skill leaves its effect pending for the
                                // next pass, even though the artefact is also used in this one.
                                // useableCards is non-empty on this path, so a true placedCard
                                // lets that next pass run.
                                hadSummonEffect = true;
                                summonSkill = all_SkillController.Skillcontroller.GetSkill(kobold.card.GetCardSkill(CardSkillType.Summon).skillID);
                            }

                            placedCard = true;
                        }
                    }

                    if (all_GameSettings.GameSettings.debugAI)
                    {
                        Debug.Log("<b>(AI) Using artefact.</b>");
                    }

                    // UseArtefact returns whether the gear was actually used. A false result
                    // leaves placedCard as it was.
                    usedGear = UseArtefact(artefactToUse, skill);

                    if (usedGear)
                    {
                        // When UseArtefact fails, placedCard is true only if FE0101 was placed
                        // above; otherwise the inner loop ends after this pass.
                        placedCard = true;
                    }
                }
                else
                {
                    // From here on, the first card of the usable list is the one that gets placed.
                    // Reordering or replacing index 0 decides which card is played.
                    if (useableCards.Count > 0 && !useableCards[0].isArtefact)
                    {
                        // The companion lookup is used directly as a condition through an implicit
                        // bool conversion, which is true while a companion is found.
                        if (CanFindAlphaCompanion())
                        {
                            // With a companion present, a first card with 3 or 4 current health is
                            // swapped for a cheap trigger card if one exists. The swapped-in
                            // card's cost was not reserved in the budget above.
                            if (useableCards[0].card.currentHealth == 3 || useableCards[0].card.currentHealth == 4)
                            {
                                // TryGetCheapTriggerCard may return null, and then the 3- or
                                // 4-health card stays at index 0. Example: a first card with 5
                                // health is never swapped.
                                match_CardHand triggerCard = TryGetCheapTriggerCard();

                                if (triggerCard != null)
                                {
                                    // Only slot 0 changes, so the card that was first is left out
                                    // of this pass's list.
                                    useableCards[0] = triggerCard;
                                }
                            }

                            // The attacker line is preferred, then the supporter line. If both are
                            // full, the pass continues into normal placement.
                            if (!match_FieldController.fieldController.enemyAttackerLine.IsFull())
                            {
                                Debug.Log("place alpha companion trigger card in attacker line");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                // While a companion exists, the unit at index 0 is placed here as
                                // long as either line has room, before any card-specific or
                                // temperament rule is consulted.
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                // Each placement branch checks the card just placed for a Summon
                                // card skill. Finding one leaves the effect pending for the next
                                // pass, which resolves it after the wait.
                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                // The list still holds cards, so with placedCard true the inner
                                // loop runs another pass. That pass rebuilds the selection from
                                // the hand as it stands after this placement.
                                continue;
                            }
                            else if (!match_FieldController.fieldController.enemySupporterLine.IsFull())
                            {
                                Debug.Log("place alpha companion trigger card in supporter line");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                        }

                        // Holds the last FE0085 found, and only when more than one card is usable.
                        match_CardHand uraji = null;

                        for (int i = 0; i < useableCards.Count; i++)
                        {
                            // FE0085 is moved to the front only when another usable card exists,
                            // so that it lands before the cards that follow it.
                            if (useableCards[i].card.GetCardID() == "FE0085" && useableCards.Count > 1)
                            {
                                uraji = useableCards[i];
                            }
                        }

                        if (uraji != null)
                        {
                            // The list is reordered in place through ref, so every rule below sees
                            // that card at index 0.
                            MoveCardToBeginning(ref useableCards, uraji);
                        }

                        Debug.Log("Try place: " + useableCards[0].card.cardname);

                        // Artefact is not in use here

                        if (all_GameSettings.GameSettings.debugAI)
                        {
                            Debug.Log("<b>(AI) Don't use artefact.</b>");
                            Debug.Log(useableCards.Count + " usable cards");
                        }

                        // A camouflage card goes to the attacker line while IsFull(1) is false.
                        // The argument is passed as-is to the line.
                        if (!match_FieldController.fieldController.enemyAttackerLine.IsFull(1) && useableCards[0].card.HasCardSkill(CardSkillType.Camouflage))
                        {
                            // This test comes first, so a camouflage card with 0 attack or a
                            // support-only zone still goes to the attacker line while IsFull(1)
                            // reports room.
                            Debug.Log("place Camouflage card in attacker");
                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                            match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                            if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                            {
                                hadSummonEffect = true;
                                summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                            }

                            placedCard = true;

                            continue;
                        }
                        else if (useableCards[0].card.currentAttack == 0 && !match_FieldController.fieldController.enemySupporterLine.IsFull())
                        {
                            // A zero-attack unit facing a full supporter line skips this branch
                            // and goes on through the later rules.
                            Debug.Log("enemy support line is not full > place card with 0 attack in support");
                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                            if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                            {
                                hadSummonEffect = true;
                                summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                            }

                            placedCard = true;

                            continue;
                        }
                        else if (useableCards[0].card.allowedZone == Zone.SupportZone && !match_FieldController.fieldController.enemySupporterLine.IsFull())
                        {
                            // The inner test repeats this branch's own condition, so entering the
                            // branch always places the card.
                            Debug.Log("Tries to place bodyguard unit");

                            if (!match_FieldController.fieldController.enemySupporterLine.IsFull())
                            {
                                Debug.Log("enemy support line is not full > place bodyguard unit");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                        }
                        else if (useableCards[0].card.GetCardID() == "FE0013")
                        {
                            // The attacker line is tried first, then the supporter line. With both
                            // full, the card drops through to the general rules below.
                            if (!match_FieldController.fieldController.enemyAttackerLine.IsFull())
                            {
                                Debug.Log("place haf way in attacker");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                            else if (!match_FieldController.fieldController.enemySupporterLine.IsFull())
                            {
                                Debug.Log("place haf way in supporter");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                        }
                        else if (useableCards[0].card.GetCardID() == "FE0056")
                        {
                            // Counts the entries after index 0; starting at 1 keeps FE0056 itself
                            // out of the count.
                            int numberOfUseableUnits = 0;

                            // find all cards that can be placed
                            for (int i = 1; i < useableCards.Count; i++)
                            {
                                // The count turns positive as soon as any later entry passes this
                                // test, and only then is FE0056 moved to the back.
                                if (!useableCards[i].isArtefact || useableCards[i].GetCardID() != "FE0005")
                                {
                                    numberOfUseableUnits++;
                                }
                            }

                            if (numberOfUseableUnits > 0)
                            {
                                // There is no continue here, so after FE0056 is moved back, the
                                // new first card goes on through the placement rules below in this
                                // same pass.
                                MoveCurrentCardToEnd(ref useableCards);
                            }
                        }
                        else if (useableCards[0].card.GetCardID() == "FE0041")
                        {
                            // FE0041 attacks only when the AI already has a supporter. With an
                            // empty supporter line, it takes that line instead. In all other cases
                            // it falls through.
                            if (!match_FieldController.fieldController.enemyAttackerLine.IsFull(2) && match_FieldController.fieldController.enemySupporterLine.GetCards().Count != 0)
                            {
                                Debug.Log("enemy support line is not full > place Robot Fareman");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                            else if (match_FieldController.fieldController.enemySupporterLine.GetCards().Count == 0)
                            {
                                Debug.Log("enemy support line is not full > place Robot Fareman");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                        }
                        else if (useableCards[0].card.GetCardID() == "FE0059")
                        {
                            // Only the first machine card in the graveyard is checked. An attack
                            // above 3, on a card without ARTEFACT, favours the attacker line;
                            // otherwise the supporter line is tried first.
                            List<NorriFen.Card> machineCardsInGraveyard = GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Machine);

                            if (machineCardsInGraveyard.Count > 0)
                            {
                                if (machineCardsInGraveyard[0].currentAttack > 3 && !machineCardsInGraveyard[0].isArtefact)
                                {
                                    // Whichever order applies, a card for which both IsFull(2)
                                    // checks report full falls through to the general rules below.
                                    if (!match_FieldController.fieldController.enemyAttackerLine.IsFull(2))
                                    {
                                        Debug.Log("enemy support line is not full > place jankovitch");
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }
                                    else if (!match_FieldController.fieldController.enemySupporterLine.IsFull(2))
                                    {
                                        Debug.Log("enemy support line is not full > place jankovitch");
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }
                                }
                                else
                                {
                                    if (!match_FieldController.fieldController.enemySupporterLine.IsFull(2))
                                    {
                                        Debug.Log("enemy support line is not full > place jankovitch");
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }
                                    else if (!match_FieldController.fieldController.enemyAttackerLine.IsFull(2))
                                    {
                                        Debug.Log("enemy support line is not full > place jankovitch");
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // no other options cause no cards in graveyard

                                if (useableCards[0].card.GetCardID() == "FE0013")
                                {
                                    Debug.Log("place haf way always in attacker zone");
                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                    {
                                        hadSummonEffect = true;
                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                    }

                                    placedCard = true;

                                    continue;
                                }
                                else if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count == 0 && match_FieldController.fieldController.enemySupporterLine.GetCards().Count == 0)
                                {
                                    // Reached for FE0059 only with an empty machine graveyard and
                                    // both AI lines empty. A supporter-only card goes straight to
                                    // support.
                                    if (useableCards[0].card.allowedZone == Zone.SupportZone)
                                    {
                                        Debug.Log("defensive random goes support line cause both zones were empty");
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }
                                    else
                                    {
                                        // Temperament sets the support chance on an empty board,
                                        // using a roll from 0 to 99: Defensive below 70, Normal
                                        // below 50 and Offensive below 20, so 70%, 50% and 20%.
                                        // The rest go to the attacker line. Every case ends in a
                                        // continue on both branches.
                                        switch (aiBehavior)
                                        {
                                            case AiBehavior.Defensive:
                                                if (UnityEngine.Random.Range(0, 100) < 70)
                                                {
                                                    Debug.Log("defensive random goes support line cause both zones were empty");
                                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                    {
                                                        hadSummonEffect = true;
                                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                    }

                                                    placedCard = true;

                                                    continue;
                                                }
                                                else
                                                {
                                                    Debug.Log("defensive random goes attacker line cause both zones were empty");
                                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                    {
                                                        hadSummonEffect = true;
                                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                    }

                                                    placedCard = true;

                                                    continue;
                                                }

                                            case AiBehavior.Normal:
                                                if (UnityEngine.Random.Range(0, 100) < 50)
                                                {
                                                    Debug.Log("enemy support line is not full > place jankovitch");
                                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                    {
                                                        hadSummonEffect = true;
                                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                    }

                                                    placedCard = true;

                                                    continue;
                                                }
                                                else
                                                {
                                                    Debug.Log("enemy support line is not full > place jankovitch");
                                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                    {
                                                        hadSummonEffect = true;
                                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                    }

                                                    placedCard = true;

                                                    continue;
                                                }

                                            case AiBehavior.Offensive:
                                                if (UnityEngine.Random.Range(0, 100) < 20)
                                                {
                                                    Debug.Log("enemy support line is not full > place jankovitch");
                                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                    {
                                                        hadSummonEffect = true;
                                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                    }

                                                    placedCard = true;

                                                    continue;
                                                }
                                                else
                                                {
                                                    Debug.Log("enemy support line is not full > place jankovitch");
                                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                    {
                                                        hadSummonEffect = true;
                                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                    }

                                                    placedCard = true;

                                                    continue;
                                                }
                                        }
                                    }
                                }
                            }
                        }

                        // When the human player has no attackers, units that can attack go to the
                        // AI's attacker line. If that line is full, there is a 40% roll to use
                        // support instead; on a failed roll, the code falls through.
                        if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count == 0 && useableCards[0].card.allowedZone != Zone.SupportZone)
                        {
                            Debug.Log("Enemy attacker line full? " + match_FieldController.fieldController.enemyAttackerLine.IsFull() + " Count: " + match_FieldController.fieldController.enemyAttackerLine.GetCards().Count);

                            // Example: when the player has no attackers and the AI's attacker line
                            // has room, the card is placed there whatever its attack.
                            if (!match_FieldController.fieldController.enemyAttackerLine.IsFull())
                            {
                                Debug.Log("place card in attacker since player has nothing in attack zone");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                            else
                            {
                                // Example: a roll of 25 with room in the supporter line places the
                                // card there. A roll of 40 or more, or a full supporter line,
                                // leaves it for the general rules below.
                                int rnd = UnityEngine.Random.Range(0, 100);
                                Debug.Log("rnd to place card in support zone cause attacker is full");

                                if (rnd < 40 && !match_FieldController.fieldController.enemySupporterLine.IsFull())
                                {
                                    Debug.Log("ATTACKZONE FULL, rnd < 40 == true so try support zone >");
                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                    {
                                        hadSummonEffect = true;
                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                    }

                                    placedCard = true;

                                    continue;
                                }
                            }
                        }

                        // Do we havwe a full space in supp or atk line?
                        if (!match_FieldController.fieldController.enemySupporterLine.IsFull() || !match_FieldController.fieldController.enemyAttackerLine.IsFull())
                        {
                            // A supporter-only card is placed in support here whenever that line
                            // has room.
                            if (useableCards[0].card.allowedZone == Zone.SupportZone)
                            {
                                Debug.Log("Tries to place bodyguard card in support || attack - statement");

                                if (!match_FieldController.fieldController.enemySupporterLine.IsFull())
                                {
                                    Debug.Log("enemy support line is not full > place bodyguard card");
                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                    {
                                        hadSummonEffect = true;
                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                    }

                                    placedCard = true;

                                    continue;
                                }
                            }

                            // Any FE0085 in the usable list overwrites slot 0. The last match
                            // wins.
                            for (int i = 0; i < useableCards.Count; i++)
                            {
                                if (useableCards[i].card.GetCardID() == "FE0085")
                                {
                                    // Slot 0 is overwritten, not swapped, so the card that was
                                    // first drops out and FE0085 can appear in the list twice.
                                    useableCards[0] = useableCards[i];
                                }
                            }

                            // Invalid means no FE0085 was found in a line with room, which leaves
                            // the decision to the temperament switch.
                            BattlefieldZoneType foundUraji = BattlefieldZoneType.Invalid;
                            bool foundUrajiInBothZones = false;

                            // Finds which of the AI's own lines already holds FE0085, counting
                            // only lines that still have room and only when there is more than one
                            // usable card. The new card then goes next to it.
                            if (!match_FieldController.fieldController.enemyAttackerLine.IsFull())
                            {
                                // Any FE0085 in the attacker line counts, and later matches just
                                // set the same value again.
                                for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
                                {
                                    if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.GetCardID() == "FE0085" && useableCards.Count > 1)
                                    {
                                        foundUraji = BattlefieldZoneType.Attacker;
                                    }
                                }
                            }

                            if (!match_FieldController.fieldController.enemySupporterLine.IsFull())
                            {
                                for (int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
                                {
                                    if (match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.GetCardID() == "FE0085" && useableCards.Count > 1)
                                    {
                                        // A supporter-line match after an attacker-line match sets
                                        // the both-lines flag, and foundUraji stays Attacker.
                                        if (foundUraji == BattlefieldZoneType.Attacker)
                                        {
                                            foundUrajiInBothZones = true;
                                        }
                                        else
                                        {
                                            foundUraji = BattlefieldZoneType.Supporter;
                                        }
                                    }
                                }
                            }

                            if (foundUrajiInBothZones)
                            {
                                // When FE0085 is in both lines, the emptier line takes the card.
                                // On equal counts, an odd roll from 0 to 99 means attacker, which
                                // is 50/50.
                                if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count)
                                {
                                    // Example: with FE0085 in both lines, 2 AI attackers and 3
                                    // supporters, the card goes to the attacker line.
                                    Debug.Log("place card in attacker zone where Uraji is located");
                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                    {
                                        hadSummonEffect = true;
                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                    }

                                    placedCard = true;

                                    continue;
                                }
                                else if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > match_FieldController.fieldController.enemySupporterLine.GetCards().Count)
                                {
                                    Debug.Log("place card in suppporter zone where Uraji is located");
                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                    {
                                        hadSummonEffect = true;
                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                    }

                                    placedCard = true;

                                    continue;
                                }
                                else
                                {
                                    if (UnityEngine.Random.Range(0, 100) % 2 != 0)
                                    {
                                        Debug.Log("place card in attacker zone where Uraji is located");
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }
                                    else
                                    {
                                        Debug.Log("place card in suppporter zone where Uraji is located");
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }
                                }
                            }
                            else if (foundUraji == BattlefieldZoneType.Attacker)
                            {
                                // FE0085 was found only in the attacker line, or the supporter
                                // line was full and never scanned, so the card joins the attacker
                                // line.
                                Debug.Log("place card in attacker zone where Uraji is located");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }
                            else if (foundUraji == BattlefieldZoneType.Supporter)
                            {
                                // Only the supporter line held FE0085, so the card is placed
                                // there.
                                Debug.Log("place card in suppporter zone where Uraji is located");
                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                {
                                    hadSummonEffect = true;
                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                }

                                placedCard = true;

                                continue;
                            }

                            // Reached only when no special rule placed a card. What follows is
                            // temperament-specific placement.
                            switch (aiBehavior)
                            {
                                case AiBehavior.Defensive:
                                    if (all_GameSettings.GameSettings.debugAI)
                                    {
                                        Debug.Log("Ai is defensive");
                                    }

                                    // One roll serves the whole Defensive case. It is only used
                                    // for the odd-value test in the support rule below.
                                    int rnd = UnityEngine.Random.Range(0, 100);

                                    if (all_GameSettings.GameSettings.debugAI)
                                    {
                                        Debug.Log("RND: " + rnd);
                                    }

                                    // flash
                                    if (useableCards.Count > 0)
                                    {
                                        // FLASH cards go to the attacker line unless they are
                                        // supporter-only.
                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Flash) && useableCards[0].card.allowedZone != Zone.SupportZone)
                                        {
                                            // No room test is made here. The enclosing block only
                                            // guarantees that at least one of the AI's lines has
                                            // room.
                                            Debug.Log("place card with flash into enforcer zone");
                                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                            if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            placedCard = true;

                                            continue;
                                        }
                                        else if (useableCards[0].card.HasCardSkill(CardSkillType.Flash) && useableCards[0].card.allowedZone == Zone.SupportZone)
                                        {
                                            // Supporter-only flash cards go to the AI's supporter
                                            // line instead.
                                            Debug.Log("place card with flash into enforcer zone");
                                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                            if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            placedCard = true;

                                            continue;
                                        }
                                        else if (useableCards[0].card.currentAttack == 0 && !match_FieldController.fieldController.enemySupporterLine.IsFull())
                                        {
                                            // A zero-attack unit without flash takes support while
                                            // that line has room, ahead of the odd-roll rule.
                                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                            if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            placedCard = true;

                                            continue;
                                        }
                                    }

                                    // support
                                    if ((!match_FieldController.fieldController.enemySupporterLine.IsFull() && useableCards[0].card.allowedZone == Zone.SupportZone) || useableCards[0].card.allowedZone == Zone.All)
                                    {
                                        // Defensive play supports on an odd roll, but only while
                                        // the AI has fewer supporters than the player has
                                        // attackers. For example, with 1 supporter against 3
                                        // player attackers and a roll of 37, it supports.
                                        if ((rnd % 2 != 0) && match_FieldController.fieldController.enemySupporterLine.GetCards().Count < match_FieldController.fieldController.playerAttackerLine.cardsInBf.Count)
                                        {
                                            if (all_GameSettings.GameSettings.debugAI)
                                            {
                                                Debug.Log("ai support line cards (" + match_FieldController.fieldController.enemySupporterLine.GetCards().Count + ") < player attacker line cards (" + match_FieldController.fieldController.playerAttackerLine.cardsInBf.Count + ")");
                                                Debug.Log("RND: " + rnd + "  <? 25 && Allowed zone: " + useableCards[0].card.allowedZone + " =? SupportZone || All");
                                            }

                                            // check for cards with support effect
                                            List<match_CardHand> cardsWithSupp = FindCardsWithSupportSkill(useableCards);

                                            // Support-skill cards are drawn from all usable cards,
                                            // not only from index 0, so the card placed can differ
                                            // from the one that passed the zone test.
                                            if (cardsWithSupp.Count > 0)
                                            {
                                                if(all_GameSettings.GameSettings.debugAI)
                                                {
                                                    Debug.Log("At least one card with support skill found");
                                                }

                                                // The card with the strongest support is placed
                                                // first. Without any support-skill card, the
                                                // highest-health usable card is placed instead.
                                                SortList(ref cardsWithSupp, SortingOrder.DESCENDING, FilterTypes.GAUGEMETERMAX);
                                                // The chosen support-skill card always goes to the
                                                // AI's supporter line.
                                                GetSessionInfo().SetCurrentSelectedCard(cardsWithSupp[0].gameObject);
                                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                if (cardsWithSupp[0].card.HasCardSkill(CardSkillType.Summon))
                                                {
                                                    hadSummonEffect = true;
                                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(cardsWithSupp[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                }

                                                placedCard = true;

                                                continue;
                                            }
                                            else
                                            {
                                                // useableCards is known to be non-empty here,
                                                // because index 0 was read to enter this block.
                                                if (useableCards.Count > 0)
                                                {
                                                    if (all_GameSettings.GameSettings.debugAI)
                                                    {
                                                        Debug.Log("still usable cards");
                                                    }

                                                    // The HP sort reorders the shared list, so the
                                                    // highest-health card becomes index 0 for both the
                                                    // placement and the summon check.
                                                    SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.HP);
                                                    GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                    match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                    if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                    {
                                                        hadSummonEffect = true;
                                                        summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                    }

                                                    placedCard = true;

                                                    continue;
                                                }
                                            }
                                        }
                                    }

                                    // attacker
                                    if (all_GameSettings.GameSettings.debugAI)
                                    {
                                        Debug.Log("Check for placing attacker cards");
                                    }

                                    // Reached when the roll was even, when the AI's supporters
                                    // already matched the player's attackers, or when the card's
                                    // zone did not qualify, because the support rule always places
                                    // a card once it is entered.
                                    if (useableCards.Count > 0)
                                    {
                                        // Iterates backwards so that removing an entry does not
                                        // shift the indices still to be visited.
                                        for (int i = useableCards.Count - 1; i > -1; i--)
                                        {
                                            // Units with no attack and supporter-only units are
                                            // dropped, so that only real attackers are ranked.
                                            if(useableCards[i].card.currentAttack == 0 || useableCards[i].card.allowedZone == Zone.SupportZone)
                                            {
                                                useableCards.Remove(useableCards[i]);
                                            }
                                        }

                                        // If every card was removed, the list is empty and the
                                        // inner loop ends after this pass, whatever placedCard
                                        // holds.
                                        if (useableCards.Count > 0)
                                        {
                                            if (all_GameSettings.GameSettings.debugAI)
                                            {
                                                Debug.Log("still usable cards");
                                            }

                                            // Example: usable cards with attacks 0, 3 and 5 keep 3
                                            // and 5 after the filter, and the DMG sort puts the
                                            // 5-attack card first, so that card is placed.
                                            SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.DMG);
                                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                            if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            placedCard = true;

                                            continue;
                                        }
                                    }

                                    // Every difficulty case is empty, so difficulty has no effect
                                    // on placement here.
                                    switch (aiDifficulty)
                                    {
                                        case AiDifficulty.Easy:
                                            break;
                                        case AiDifficulty.Normal:
                                            break;
                                        case AiDifficulty.Hard:
                                            break;
                                    }
                                    // Reaching here means nothing was placed, so placedCard stays
                                    // false and the inner loop stops.
                                    break;

                                // The Normal temperament tries flash first, then two support
                                // rules, then the highest-attack card in the attacker line.
                                case AiBehavior.Normal:
                                    if (all_GameSettings.GameSettings.debugAI)
                                    {
                                        Debug.Log("Ai is normal");
                                    }

                                    if (useableCards.Count > 0)
                                    {
                                        // Here FLASH is detected through the GIMMICK skill's type,
                                        // not through a FLASH skill as in Defensive. The summon
                                        // flag is not set on this path.
                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Flash) && useableCards[0].card.GetCardSkill(CardSkillType.Flash).skillType == CardSkillType.Flash)
                                        {
                                            Debug.Log("place card with flash into enforcer zone");
                                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                            placedCard = true;
                                            continue;
                                        }
                                    }

                                    // Normal play supports once the player's attackers exceed the
                                    // AI's supporters by more than one. For example, with 1
                                    // supporter against 3 attackers it supports, because 1 < 2.
                                    // The second case covers more than 2 AI attackers with no
                                    // support at all.
                                    if (match_FieldController.fieldController.enemySupporterLine.cardsInBf.Count < match_FieldController.fieldController.playerAttackerLine.cardsInBf.Count - 1)
                                    {
                                        // check for cards with supp effect
                                        List<match_CardHand> cardsWithSupp = FindCardsWithSupportSkill(useableCards);

                                        // The card placed can be any usable card with a support
                                        // skill, namely the one ranked highest by GAUGEMETERMAX.
                                        if (cardsWithSupp.Count > 0)
                                        {
                                            SortList(ref cardsWithSupp, SortingOrder.DESCENDING, FilterTypes.GAUGEMETERMAX);
                                            GetSessionInfo().SetCurrentSelectedCard(cardsWithSupp[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                            if (cardsWithSupp[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(cardsWithSupp[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            placedCard = true;

                                            continue;
                                        }
                                        else
                                        {
                                            if (useableCards.Count > 0)
                                            {
                                                SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.HP);
                                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                {
                                                    hadSummonEffect = true;
                                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                }

                                                placedCard = true;

                                                continue;
                                            }
                                        }
                                    }
                                    else if (match_FieldController.fieldController.enemyAttackerLine.cardsInBf.Count > 2 && match_FieldController.fieldController.enemySupporterLine.cardsInBf.Count == 0)
                                    {
                                        // check for cards with support effect
                                        List<match_CardHand> cardsWithSupp = FindCardsWithSupportSkill(useableCards);

                                        // Example: 3 AI attackers and no AI supporter trigger this
                                        // second support rule even when the player's attacker
                                        // count would not trigger the first one.
                                        if (cardsWithSupp.Count > 0)
                                        {
                                            SortList(ref cardsWithSupp, SortingOrder.DESCENDING, FilterTypes.GAUGEMETERMAX);
                                            GetSessionInfo().SetCurrentSelectedCard(cardsWithSupp[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                            if (cardsWithSupp[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(cardsWithSupp[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            placedCard = true;

                                            continue;
                                        }
                                        else
                                        {
                                            if (useableCards.Count > 0)
                                            {
                                                SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.HP);
                                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                {
                                                    hadSummonEffect = true;
                                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                }

                                                placedCard = true;

                                                continue;
                                            }
                                        }
                                    }
                                    else if (useableCards.Count > 0)
                                    {
                                        // With neither support rule met, the highest-attack usable
                                        // card goes to the attacker line. Unlike the Defensive
                                        // case, no zero-attack or supporter-only cards are
                                        // filtered out first.
                                        SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.DMG);
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }

                                    switch (aiDifficulty)
                                    {
                                        case AiDifficulty.Easy:
                                            break;
                                        case AiDifficulty.Normal:
                                            break;
                                        case AiDifficulty.Hard:
                                            break;
                                    }
                                    // Reached only when no branch above continued, which leaves
                                    // placedCard false, so the inner loop ends.
                                    break;

                                // The Offensive temperament has the same shape as Normal, but it
                                // needs a wider attacker gap before it adds support.
                                case AiBehavior.Offensive:
                                    if (all_GameSettings.GameSettings.debugAI)
                                    {
                                        Debug.Log("Ai is offensive");
                                    }

                                    if (useableCards.Count > 0)
                                    {
                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Flash) && useableCards[0].card.GetCardSkill(CardSkillType.Flash).skillType == CardSkillType.Flash)
                                        {
                                            Debug.Log("place card with flash into enforcer zone");
                                            GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                            placedCard = true;

                                            continue;
                                        }
                                    }

                                    // Offensive play waits for a larger gap of more than two. For
                                    // example, 1 supporter against 3 attackers does not trigger
                                    // support (1 < 1 is false), but against 4 attackers it does.
                                    if (match_FieldController.fieldController.enemySupporterLine.cardsInBf.Count < match_FieldController.fieldController.playerAttackerLine.cardsInBf.Count - 2)
                                    {
                                        // check for cards with supp effect
                                        List<match_CardHand> cardsWithSupp = FindCardsWithSupportSkill(useableCards);

                                        if (cardsWithSupp.Count > 0)
                                        {
                                            SortList(ref cardsWithSupp, SortingOrder.DESCENDING, FilterTypes.GAUGEMETERMAX);
                                            GetSessionInfo().SetCurrentSelectedCard(cardsWithSupp[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                            if (cardsWithSupp[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(cardsWithSupp[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            placedCard = true;

                                            continue;
                                        }
                                        else
                                        {
                                            if (useableCards.Count > 0)
                                            {
                                                SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.HP);
                                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                {
                                                    hadSummonEffect = true;
                                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                }

                                                placedCard = true;

                                                continue;
                                            }
                                        }
                                    }
                                    else if (match_FieldController.fieldController.enemyAttackerLine.cardsInBf.Count > 2 && match_FieldController.fieldController.enemySupporterLine.cardsInBf.Count == 0)
                                    {
                                        // check for cards with support effect
                                        List<match_CardHand> cardsWithSupp = FindCardsWithSupportSkill(useableCards);

                                        // The second rule matches the Normal case: more than 2 AI
                                        // attackers and an empty AI supporter line.
                                        if (cardsWithSupp.Count > 0)
                                        {
                                            SortList(ref cardsWithSupp, SortingOrder.DESCENDING, FilterTypes.GAUGEMETERMAX);
                                            GetSessionInfo().SetCurrentSelectedCard(cardsWithSupp[0].gameObject);
                                            match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                            // placedCard is set before the summon check here. Both
                                            // happen before the continue, so their order has no
                                            // effect.
                                            placedCard = true;

                                            if (cardsWithSupp[0].card.HasCardSkill(CardSkillType.Summon))
                                            {
                                                hadSummonEffect = true;
                                                summonSkill = all_SkillController.Skillcontroller.GetSkill(cardsWithSupp[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                            }

                                            continue;
                                        }
                                        else
                                        {
                                            if (useableCards.Count > 0)
                                            {
                                                SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.HP);
                                                GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                                match_FieldController.fieldController.PlaceBattlefieldCard(aiSupporterAreaPos, match_FieldController.fieldController.enemySupporterLine);

                                                if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                                {
                                                    hadSummonEffect = true;
                                                    summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                                }

                                                placedCard = true;

                                                continue;
                                            }
                                        }
                                    }
                                    else if (useableCards.Count > 0)
                                    {
                                        // Offensive placement falls back to the highest-attack
                                        // card in the attacker line, as in the Normal case.
                                        SortList(ref useableCards, SortingOrder.DESCENDING, FilterTypes.DMG);
                                        GetSessionInfo().SetCurrentSelectedCard(useableCards[0].gameObject);
                                        match_FieldController.fieldController.PlaceBattlefieldCard(aiAttackerAreaPos, match_FieldController.fieldController.enemyAttackerLine);

                                        if (useableCards[0].card.HasCardSkill(CardSkillType.Summon))
                                        {
                                            hadSummonEffect = true;
                                            summonSkill = all_SkillController.Skillcontroller.GetSkill(useableCards[0].card.GetCardSkill(CardSkillType.Summon).skillID);
                                        }

                                        placedCard = true;

                                        continue;
                                    }

                                    switch (aiDifficulty)
                                    {
                                        case AiDifficulty.Easy:
                                            break;
                                        case AiDifficulty.Normal:
                                            break;
                                        case AiDifficulty.Hard:
                                            break;
                                    }
                                    break;
                            }
                        }
                    }

                    // Only the unit path reaches this log, and only when no branch above placed a
                    // card and continued: an empty usable list, an artefact at index 0, full
                    // lines, or a temperament case that chose nothing.
                    Debug.Log("(AI) End of PlaceCard while >> usable cards count: " + useableCards.Count + " placed a card: " + placedCard + " used gear: " + usedGear);
                }
            } while (useableCards.Count > 0 && placedCard);
        } while (!leavePlacing && actionAgainstAlpha);

        // Both loops exit into this code however they end, including the stuck-guard's break with
        // leavePlacing set, because nothing from here to the final NextAiState checks
        // leavePlacing.
        if (all_GameSettings.GameSettings.debugAI)
        {
            Debug.Log("(AI) Place card done");
        }

        // All animations and actions must finish before the state advances; otherwise the next
        // state would start during an action.
        while (all_SkillController.Skillcontroller.isAnimating || ActionController.controller.isActionRunning)
        {
            // This wait reads isActionRunning on ActionController, whereas the wait inside the
            // loop calls GameLogic.IsActionRunning().
            yield return null;
        }

        // This is the normal exit. The stuck-guard path never reaches here.
        aiStateManager.NextAiState();

        // One more frame passes after the state change before the coroutine finishes.
        yield return null;
    }
}
