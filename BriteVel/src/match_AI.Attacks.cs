/*
 * Chooses targets for the AI's battlefield attackers during its turn and passes each choice to
 * SetTargetCard. Attack starts the AttackRoutine coroutine, which walks attackerCards again and
 * again. For each card it waits for running actions and skill animations to finish, refreshes the
 * board with GetLatestBattlefieldState, and then works down a priority cascade: a lethal direct
 * hit, a safe trade, camouflage and special-card cases, and finally choices that depend on the AI
 * behavior. The helpers read the shared match_FieldController lines to judge survival, blockers
 * and targets, and use SortList to rank candidates. Once no ready card remains, or three checks in
 * a row change nothing, the routine starts DelayTillFinishTurn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static NorriFen.Card;
using DorvaTor;
using UnityEngine;

public partial class match_AI : all_Player
{
    // Filters supporter cards having "Support"-Skill
    private List<match_CardHand> FindCardsWithSupportSkill(List<match_CardHand> cardsInHand)
    {
        // Returns a new list, so the caller's hand list is never modified. Matching cards keep
        // their hand order, and an empty hand gives an empty list.
        List<match_CardHand> supporterCards = new List<match_CardHand>();

        for (int i = 0; i < cardsInHand.Count; i++)
        {
            if (cardsInHand[i].card.HasCardSkill(CardSkillType.Support))
                supporterCards.Add(cardsInHand[i]);
        }

        return supporterCards;
    }

    // Sorting here works on match_CardHand level
    private void SortList(ref List<match_CardHand> cardsInHand, SortingOrder sortingOrder, FilterTypes filterType)
    {
        switch (sortingOrder)
        {
            case SortingOrder.ASCENDING:
                // OrderBy is a stable sort, so cards with equal values keep their previous
                // relative order.
                cardsInHand = cardsInHand.OrderBy(o => o.card.GetCurrentValue(filterType)).ToList();
                break;

            case SortingOrder.DESCENDING:
                cardsInHand = cardsInHand.OrderByDescending(o => o.card.GetCurrentValue(filterType)).ToList();
                break;
        }
    }

    // Sorting here works on match_CardBattlefield level
    private void SortList(ref List<match_CardBattlefield> battlefieldCards, SortingOrder sortingOrder, FilterTypes filterType)
    {
        switch (sortingOrder)
        {
            case SortingOrder.ASCENDING:
                battlefieldCards = battlefieldCards.OrderBy(o => o.GetCurrentValue(filterType)).ToList();
                break;

            case SortingOrder.DESCENDING:
                battlefieldCards = battlefieldCards.OrderByDescending(o => o.GetCurrentValue(filterType)).ToList();
                break;
        }
    }

    /// <summary>
    /// AttackRoutine uses this as the condition for its outer loop: the loop keeps running while at
    /// least one attacker is both ready to use and not stunned. An empty attackerCards list returns
    /// false.
    /// </summary>
    private bool AnyCardReady()
    {
        for (int i = 0; i < attackerCards.Count; i++)
        {
            if (attackerCards[i].card.IsReadyToUse() && !attackerCards[i].card.IsStunned())
                return true;
        }

        return false;
    }

    private IEnumerator EasyNormalAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator EasyOffensiveAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator EasyDefensiveAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator NormalNormalAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator NormalOffensiveAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator NormalDefensiveAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator HardNormalAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator HardOffensiveAttackRoutine()
    {
        yield return null;
    }

    private IEnumerator HardDefensiveAttackRoutine()
    {
        yield return null;
    }

    /// <summary>
    /// Attack is the entry point that starts the turn's attack sequence.
    /// </summary>
    public void Attack()
    {
        switch (aiDifficulty)
        {
            case AiDifficulty.Easy:

                switch (aiBehavior)
                {
                    case AiBehavior.Normal:
                        break;

                    case AiBehavior.Offensive:
                        break;

                    case AiBehavior.Defensive:
                        break;
                }

                break;

            case AiDifficulty.Normal:
                switch (aiBehavior)
                {
                    case AiBehavior.Normal:
                        break;

                    case AiBehavior.Offensive:
                        break;

                    case AiBehavior.Defensive:
                        break;
                }

                break;

            case AiDifficulty.Hard:
                switch (aiBehavior)
                {
                    case AiBehavior.Normal:
                        break;

                    case AiBehavior.Offensive:
                        break;

                    case AiBehavior.Defensive:
                        break;
                }

                break;
        }

        // Whatever the difficulty and behavior, the attacks run through AttackRoutine, started as
        // a Unity coroutine so it can wait across frames.
        StartCoroutine(AttackRoutine());
    }

    /// <summary>
    /// Adds up currentAttack for the ready cards in the enemy attacker line; cards that are not
    /// ready add nothing. AttackRoutine compares this total with the local player's health through
    /// CanKillPlayer.
    /// </summary>
    private int AccumulatePossibleAttackerDamage()
    {
        int possibleCardDamage = 0;
        for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
        {
            if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.IsReadyToUse())
                possibleCardDamage = possibleCardDamage + match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack;
        }

        return possibleCardDamage;
    }

    /// <summary>
    /// Returns true when damage reaches or exceeds the local player's health. With health 5, damage
    /// 5 returns true and damage 4 returns false.
    /// </summary>
    private bool CanKillPlayer(int damage)
    {
        if (damage >= all_PlayerController.localPlayer.GetSessionInfo().GetHealth())
            return true;
        else
            return false;
    }

    /// <summary>
    /// Starts as true and flips to false if any player supporter is alive, ready to defend and not
    /// stunned. An empty supporter line therefore allows a direct attack. The loop never exits
    /// early, but one blocker is enough to make the result false.
    /// </summary>
    private bool CanAttackDirect()
    {
        bool canAttackDirectly = true;

        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++)
        {
            if (match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentHealth > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.IsReadyToDefend() && !match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.IsStunned())
                canAttackDirectly = false;
        }

        return canAttackDirectly;
    }


    private IEnumerator AttackRoutine()
    {
        if (all_GameSettings.GameSettings.debugAI)
            Debug.Log("Attack routine started");

        if (all_GameSettings.GameSettings.debugAI)
            Debug.Log("Attacker cards: " + attackerCards.Count);

        // With no attackers the whole loop is skipped and the routine goes straight to finishing
        // the turn.
        if (attackerCards.Count > 0)
        {
            if (all_GameSettings.GameSettings.debugAI)
                Debug.Log("has attackers");

            // didAnything records whether the previous card was given a target.
            // checksWithoutDoingAnything counts the card checks since the last action.
            bool didAnything = false;

            int checksWithoutDoingAnything = 0;

            while (AnyCardReady())
            {
                // The counter is only tested here, at the start of each full pass. Each card check
                // that follows a check without an action adds one, so after a pass of three or
                // more idle checks the loop stops even if cards still report ready.
                if (checksWithoutDoingAnything >= 3)
                    break;

                for (int i = 0; i < attackerCards.Count; i++)
                {

                    // Placed at the top of the loop so that, after a target is set and continue
                    // jumps here, the routine pauses for yieldWaitBeforeNextAttack before judging
                    // the next card.
                    if (didAnything)
                    {
                        checksWithoutDoingAnything = 0;
                        Debug.Log("wait for next attack action (Time: " + Time.time);
                        yield return yieldWaitBeforeNextAttack;
                        Debug.Log("next attack action starts (Time: " + Time.time);
                        didAnything = false;
                    }
                    else
                    {
                        // The first check of every pass also counts here unless the previous check
                        // acted, because didAnything starts false.
                        checksWithoutDoingAnything++;
                    }


                    // Yields one frame at a time until the running action and skill animations
                    // end, so each decision sees the board after the previous attack has resolved.
                    while (match_GameLogic.GameLogic.IsActionRunning() || all_SkillController.Skillcontroller.isAnimating)
                    {
                        if (all_GameSettings.GameSettings.debugAI)
                        {
                            Debug.Log("<b><color=#ffff00>(AI) waiting to attack cause still animations running</color></b>");
                            if (ActionController.controller.currentAction != null)
                                Debug.Log("Current running action: " + ActionController.controller.currentAction.actionName + " ID: " + ActionController.controller.currentAction.actionID);
                        }

                        yield return null;
                    }

                    // The refresh can shrink attackerCards, for example when a card died in the
                    // previous attack. Without the index check below, attackerCards[i] could be
                    // out of range.
                    GetLatestBattlefieldState();

                    // Breaking here ends the current pass only. The outer while then calls
                    // AnyCardReady again on the refreshed list.
                    if (attackerCards.Count <= i)
                        break;

                    if (all_GameSettings.GameSettings.debugAI)
                    {
                        Debug.Log("Check attacker card " + i);
                        Debug.Log(attackerCards[i].card.GetCardname() + " ready to use? (match_Card)" + attackerCards[i].card.IsReadyToUse() + " (.card)" + attackerCards[i].card.IsReadyToUse());
                    }
                    // A card is considered only if it is ready, alive, has attack above zero and
                    // is not stunned. Otherwise it falls through to the debug line at the end of
                    // the loop body.
                    if (attackerCards[i].card.IsReadyToUse() && attackerCards[i].card.currentHealth > 0 && attackerCards[i].card.currentAttack > 0 && !attackerCards[i].card.IsStunned())
                    {
                        // This is a lethal shortcut. If nothing can block and this card's attack
                        // alone covers the player's remaining health, it hits the player. For
                        // example, health 3 and attack 4 means a direct hit.
                        if (CanAttackDirect() && all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= attackerCards[i].card.currentAttack)
                        {
                            SetTargetCard(all_PlayerController.localPlayer, attackerCards[i]);
                            didAnything = true;
                            continue;
                        }

                        if (all_GameSettings.GameSettings.debugAI)
                            Debug.Log(attackerCards[i].card.GetCardname() + " is ready");

                        // && binds tighter than ||, so this reads as: the card survives, and at
                        // least one of three things holds. Either the player has more attackers
                        // than the enemy line, or the player's attacker damage is higher, or the
                        // AI's own health is 6 or less.
                        if (CanAttackWithoutDying(attackerCards[i]) && match_FieldController.fieldController.playerAttackerLine.GetCards().Count > match_FieldController.fieldController.enemyAttackerLine.GetCards().Count || (CanAttackWithoutDying(attackerCards[i]) && GetPlayerAttackerDamage() > GetAIAttackerDamage() || CanAttackWithoutDying(attackerCards[i]) && GetSessionInfo().GetHealth() <= 6))
                        {
                            List<match_CardBattlefield> targets = null;

                            for (int j = 0; j < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; j++)
                            {
                                // Candidates are living player attackers whose attack is lower
                                // than this card's health, so this card survives the exchange.
                                if (match_FieldController.fieldController.playerAttackerLine.GetCards()[j].card.currentHealth > 0 && match_FieldController.fieldController.playerAttackerLine.GetCards()[j].card.currentAttack < attackerCards[i].card.currentHealth)
                                {
                                    if (targets == null)
                                        targets = new List<match_CardBattlefield>();

                                    targets.Add(match_FieldController.fieldController.playerAttackerLine.GetCards()[j]);
                                }
                            }

                            if (targets != null && targets.Count > 0)
                            {
                                // Among the survivable trades, the candidate with the highest
                                // damage is picked. If none qualifies, control falls through to
                                // the checks below.
                                SortList(ref targets, SortingOrder.DESCENDING, FilterTypes.DMG);
                                SetTargetCard(targets[0], attackerCards[i]);
                                didAnything = true;
                                continue;
                            }
                        }

                        // A camouflaged card that would not survive a trade goes for the player
                        // directly instead.
                        if (attackerCards[i].card.HasCardSkill(CardSkillType.Camouflage) && !CanAttackWithoutDying(attackerCards[i]))
                        {
                            Debug.Log("Attacking card has camouflage > attack player directly");

                            SetTargetCard(all_PlayerController.localPlayer, attackerCards[i]);
                            didAnything = true;
                            continue;
                        }

                        // A camouflaged card also attacks directly when its attack alone reaches
                        // the player's health, even if it could survive a trade.
                        if (attackerCards[i].card.HasCardSkill(CardSkillType.Camouflage) && CanKillPlayer(attackerCards[i].card.currentAttack))
                        {
                            Debug.Log("Attacking card has camouflage and can defeat player");

                            SetTargetCard(all_PlayerController.localPlayer, attackerCards[i]);
                            didAnything = true;
                            continue;
                        }

                        // This path applies only to the card with ID FE0056, and only while it
                        // survives. It asks TryFindPlayerCardWithMatchingValue for a player
                        // attacker-zone card, comparing DMG with GreaterEquals against this card's
                        // current health.
                        if (attackerCards[i].card.GetCardID() == "FE0056" && CanAttackWithoutDying(attackerCards[i]))
                        {
                            match_CardBattlefield target = TryFindPlayerCardWithMatchingValue(attackerCards[i].card.currentHealth, FilterTypes.DMG, Equality.GreaterEquals, PreferedZone.Attacker);
                            if (target != null)
                            {
                                SetTargetCard(target, attackerCards[i]);
                                didAnything = true;
                                continue;
                            }
                            else
                            {
                                // When no matching card is found, a direct hit is made only if the
                                // player has no attacker or supporter cards at all. Otherwise the
                                // general rules below decide.
                                if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count == 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count == 0)
                                {
                                    SetTargetCard(all_PlayerController.localPlayer, attackerCards[i]);
                                    didAnything = true;
                                    continue;
                                }
                            }
                        }

                        // This branch runs only when the player has attacker cards. With an empty
                        // player attacker line, the final else sends the card to
                        // AttackSummonerOrDirect.
                        if (match_FieldController.fieldController.playerAttackerLine.HasCards())
                        {
                            // Because of the trailing || CanAttackDirect(), this branch is taken
                            // whenever CanAttackDirect is true, whatever the kill check returns.
                            if (CanAttackDirect() && CanKillPlayer(AccumulatePossibleAttackerDamage()) || CanAttackDirect())
                            {
                                AttackSummonerOrDirect(attackerCards[i]);
                                didAnything = true;
                                continue;
                            }
                            else if (match_FieldController.fieldController.playerAttackerLine.cardsInBf.Count > 3)
                            {
                                if (all_GameSettings.GameSettings.debugAI)
                                    Debug.Log("player attacker > 3");

                                match_CardBattlefield target = TryFindBestAttackerOpponent(attackerCards[i], SortingOrder.ASCENDING, FilterTypes.HP);
                                // Both branches target the same card once it is non-null. A null
                                // target falls through to the end of the loop body without acting.
                                if (target != null && target.card.currentHealth - attackerCards[i].card.currentAttack <= 0 && target.card.currentAttack > attackerCards[i].card.currentAttack)
                                {
                                    SetTargetCard(target, attackerCards[i]);
                                    didAnything = true;
                                    continue;
                                }
                                else if (target != null)
                                {
                                    SetTargetCard(target, attackerCards[i]);
                                    didAnything = true;
                                    continue;
                                }

                            }
                            else if (GetSessionInfo().GetHealth() / 3 <= CalcPlayerAttackPower())
                            {
                                if (all_GameSettings.GameSettings.debugAI)
                                    Debug.Log("player att > hp / 3");

                                // This case needs exactly one player supporter that is alive and
                                // whose attack is below this card's health.
                                if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count == 1 && match_FieldController.fieldController.playerSupporterLine.GetCards()[0].card.currentAttack < attackerCards[i].card.currentHealth && match_FieldController.fieldController.playerSupporterLine.GetCards()[0].card.currentHealth > 0)
                                {
                                    // A supporter that can defend is attacked first. Otherwise it
                                    // cannot block, so the player is hit directly.
                                    if (match_FieldController.fieldController.playerSupporterLine.GetCards()[0].card.IsReadyToDefend())
                                    {
                                        SetTargetCard(match_FieldController.fieldController.playerSupporterLine.GetCards()[0], attackerCards[i]);
                                        didAnything = true;
                                        continue;
                                    }
                                    else
                                    {
                                        SetTargetCard(all_PlayerController.localPlayer, attackerCards[i]);
                                        didAnything = true;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // With several supporters, or one this card would not survive,
                                    // the lowest-HP living player attacker is targeted when one
                                    // exists.
                                    match_CardBattlefield target = TryFindBestAttackerOpponent(attackerCards[i], SortingOrder.ASCENDING, FilterTypes.HP);
                                    if (target != null)
                                    {
                                        SetTargetCard(target, attackerCards[i]);
                                        didAnything = true;
                                        continue;
                                    }
                                }
                            }

                            else if (CanAttackWithoutDying(attackerCards[i]))
                            {
                                if (all_GameSettings.GameSettings.debugAI)
                                    Debug.Log("can attack without dying");

                                // This choice runs only when the card survives a trade and none of
                                // the earlier branches applied.
                                switch (aiBehavior)
                                {
                                    case AiBehavior.Defensive:
                                        if (all_GameSettings.GameSettings.debugAI)
                                            Debug.Log("defensive");
                                        // Defensive behavior trades with the lowest-HP player
                                        // attacker. If there is none, it falls back to
                                        // AttackSummonerOrDirect.
                                        match_CardBattlefield target = TryFindBestAttackerOpponent(attackerCards[i], SortingOrder.ASCENDING, FilterTypes.HP);
                                        if (target != null)
                                        {
                                            SetTargetCard(target, attackerCards[i]);
                                            didAnything = true;
                                            continue;
                                        }
                                        else
                                        {
                                            AttackSummonerOrDirect(attackerCards[i]);
                                            didAnything = true;
                                            continue;
                                        }

                                    case AiBehavior.Normal:
                                        if (all_GameSettings.GameSettings.debugAI)
                                            Debug.Log("normal");
                                        // Random.Range with int bounds returns 0 to 99, so values
                                        // 50 to 99 pass, giving a 50 percent chance. On the other
                                        // half no target is set for this card in this check.
                                        if (Random.Range(0, 100) > 49)
                                        {
                                            // This loop does not stop at the first match.
                                            // SetTargetCard is called for every living player
                                            // attacker whose attack is below this card's health,
                                            // in line order. Afterwards the break leaves the
                                            // switch without continue.
                                            for (var j = 0; j < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; j++)
                                            {
                                                if (match_FieldController.fieldController.playerAttackerLine.GetCards()[j].card.currentHealth > 0 && attackerCards[i].currentHealth > match_FieldController.fieldController.playerAttackerLine.GetCards()[j].currentAttack)
                                                {
                                                    SetTargetCard(match_FieldController.fieldController.playerAttackerLine.GetCards()[j], attackerCards[i]);
                                                    didAnything = true;
                                                }
                                            }
                                        }

                                        break;

                                    case AiBehavior.Offensive:
                                        if (all_GameSettings.GameSettings.debugAI)
                                            Debug.Log("offensive");

                                        if (match_FieldController.fieldController.HasPlayerActiveSupporters())
                                        {
                                            // Offensive behavior first picks the first living
                                            // supporter, in line order, whose attack is below this
                                            // card's health. The inner break ends the search at
                                            // that supporter.
                                            for (var j = 0; j < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; j++)
                                            {
                                                if (match_FieldController.fieldController.playerSupporterLine.GetCards()[j].card.currentHealth > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards()[j].currentAttack < attackerCards[i].currentHealth)
                                                {
                                                    SetTargetCard(match_FieldController.fieldController.playerSupporterLine.GetCards()[j], attackerCards[i]);
                                                    didAnything = true;
                                                    break;
                                                }
                                            }
                                            if (didAnything)
                                                continue;
                                            // Otherwise, the living supporter with the lowest health
                                            // that can defend is set as the target.
                                            List<match_CardBattlefield> playerSupporterLine = match_FieldController.fieldController.playerSupporterLine.GetCards().Where(c => c.card.currentHealth > 0 && c.card.IsReadyToDefend()).ToList();
                                            // If no supporter is alive and able to defend, the
                                            // card falls back to AttackSummonerOrDirect.
                                            if (playerSupporterLine.Count == 0)
                                            {
                                                AttackSummonerOrDirect(attackerCards[i]);
                                                didAnything = true;
                                                continue;
                                            }
                                            SortList(ref playerSupporterLine, SortingOrder.ASCENDING, FilterTypes.HP);
                                            SetTargetCard(playerSupporterLine[0], attackerCards[i]);
                                            didAnything = true;
                                            continue;
                                        }
                                        else
                                        {
                                            // With no active player supporters, offensive behavior
                                            // hits the player directly.
                                            SetTargetCard(all_PlayerController.localPlayer, attackerCards[i]);
                                            didAnything = true;
                                            continue;
                                        }

                                    // Invalid and unknown behaviors set no target, so the card
                                    // falls through and the loop moves on to the next index.
                                    case AiBehavior.Invalid:
                                        if (all_GameSettings.GameSettings.debugAI)
                                            Debug.Log("invalid behavior");
                                        break;

                                    default:
                                        if (all_GameSettings.GameSettings.debugAI)
                                            Debug.Log("default case");

                                        break;

                                }
                            }
                            else
                            {
                                // This is reached when the player has attackers, a direct attack
                                // is blocked, the player has three or fewer attackers, AI health
                                // is high enough, and this card would not survive a trade.
                                if (all_GameSettings.GameSettings.debugAI)
                                    Debug.Log("else?");
                                AttackSummonerOrDirect(attackerCards[i]);
                                didAnything = true;
                                continue;
                            }

                        }
                        else
                        {
                            AttackSummonerOrDirect(attackerCards[i]);
                            didAnything = true;
                            continue;
                        }


                    }
                    // Reached only when no continue ran: the card was not eligible, no branch
                    // found a target, or the Normal behavior path finished through break.
                    if (all_GameSettings.GameSettings.debugAI)
                        Debug.Log("Here even with continue??");

                }
            }
        }

        if (all_GameSettings.GameSettings.debugAI)
            Debug.Log("Attack routine done");

        // Ending the turn is handed to a separate coroutine. This routine then yields once and
        // ends.
        StartCoroutine(DelayTillFinishTurn());

        yield return null;
    }

    /// <summary>
    /// Picks a target in tiers once active player supporters exist, and otherwise hits the player.
    /// The tiers are reached only in order, and each runs only when the shared candidate list is
    /// still empty, so it never carries candidates over. The first match in a tier ends the method.
    /// </summary>
    private void AttackSummonerOrDirect(match_CardBattlefield attacker)
    {
        if (all_GameSettings.GameSettings.debugAI)
            Debug.Log("attack supporter/directly");

        if (match_FieldController.fieldController.HasPlayerActiveSupporters())
        {
            if (all_GameSettings.GameSettings.debugAI)
                Debug.Log("1");

            List<match_CardBattlefield> attackableSupporters = new List<match_CardBattlefield>();
            List<match_CardBattlefield> playerSupporterLines = match_FieldController.fieldController.playerSupporterLine.GetCards();

            for (int i = 0; i < playerSupporterLines.Count; i++)
            {
                // Tier one holds supporters that this attacker both survives and kills. For
                // example, an attacker with 4 attack and 5 health qualifies against a supporter
                // with 3 attack and 4 health, since 5 > 3 and 4 <= 4. The highest-damage candidate
                // is chosen.
                if (attacker.card.currentHealth > 0 && playerSupporterLines[i].card.currentHealth > 0 && attacker.card.currentHealth > playerSupporterLines[i].card.currentAttack && playerSupporterLines[i].card.currentHealth <= attacker.card.currentAttack && playerSupporterLines[i].card.IsReadyToDefend())
                    attackableSupporters.Add(playerSupporterLines[i]);
            }
            if (attackableSupporters.Count > 0)
            {
                if (all_GameSettings.GameSettings.debugAI)
                    Debug.Log("2");

                SortList(ref attackableSupporters, SortingOrder.DESCENDING, FilterTypes.DMG);
                SetTargetCard(attackableSupporters[0], attacker);
                return;
            }
            for (int i = 0; i < playerSupporterLines.Count; i++)
            {
                // Tier two drops the kill requirement: a living, defending supporter is enough if
                // this attacker survives its attack.
                if (attacker.card.currentHealth > 0 && playerSupporterLines[i].card.currentHealth > 0 && attacker.card.currentHealth > playerSupporterLines[i].card.currentAttack && playerSupporterLines[i].card.IsReadyToDefend())
                    attackableSupporters.Add(playerSupporterLines[i]);
            }
            if (attackableSupporters.Count > 0)
            {
                if (all_GameSettings.GameSettings.debugAI)
                    Debug.Log("2");

                SortList(ref attackableSupporters, SortingOrder.DESCENDING, FilterTypes.DMG);
                SetTargetCard(attackableSupporters[0], attacker);
                return;
            }

            for (int i = 0; i < playerSupporterLines.Count; i++)
            {
                // Tier three holds Support-skill supporters that would kill the attacker. The one
                // with the lowest HP is chosen.
                if (attacker.card.currentHealth > 0 && playerSupporterLines[i].card.HasCardSkill(CardSkillType.Support) && playerSupporterLines[i].card.currentAttack >= attacker.card.currentHealth && playerSupporterLines[i].card.currentHealth > 0 && playerSupporterLines[i].card.IsReadyToDefend())
                {
                    attackableSupporters.Add(playerSupporterLines[i]);
                }
            }
            if (attackableSupporters.Count > 0)
            {
                if (all_GameSettings.GameSettings.debugAI)
                    Debug.Log("3");

                SortList(ref attackableSupporters, SortingOrder.ASCENDING, FilterTypes.HP);
                SetTargetCard(attackableSupporters[0], attacker);
                return;
            }

            for (int i = 0; i < playerSupporterLines.Count; i++)
            {
                // Tier four takes any Support-skill supporter that can defend, with no health
                // checks, and picks the highest damage.
                if (playerSupporterLines[i].card.HasCardSkill(CardSkillType.Support) && playerSupporterLines[i].card.IsReadyToDefend())
                {
                    attackableSupporters.Add(playerSupporterLines[i]);
                }
            }
            if (attackableSupporters.Count > 0)
            {
                if (all_GameSettings.GameSettings.debugAI)
                    Debug.Log("4");

                SortList(ref attackableSupporters, SortingOrder.DESCENDING, FilterTypes.DMG);
                SetTargetCard(attackableSupporters[0], attacker);
                return;
            }

            // The final fallback ranks the whole supporter line by damage and targets the top
            // card, whatever its health or readiness. SortList replaces only the local variable,
            // so the line's own order is untouched.
            SortList(ref playerSupporterLines, SortingOrder.DESCENDING, FilterTypes.DMG);
            SetTargetCard(playerSupporterLines[0], attacker);
            return;
        }
        else
        {
            if (all_GameSettings.GameSettings.debugAI)
                Debug.Log("1.2");

            // Reached only when the player has no active supporters.
            SetTargetCard(all_PlayerController.localPlayer, attacker);
        }
    }

    /// <summary>
    /// Returns true as soon as the player supporter line has no cards. Otherwise it looks at the
    /// lowest-DMG living player attacker and returns false when that card is alive and its attack
    /// exceeds the attacker's health. For example, 3 attack against 2 health returns false.
    /// </summary>
    private bool CanAttackWithoutDying(match_CardBattlefield attacker)
    {
        if (!match_FieldController.fieldController.playerSupporterLine.HasCards())
            return true;

        switch (aiBehavior)
        {
            case AiBehavior.Defensive:
                // target is declared in this switch section and reused in the others, because all
                // sections share one scope. The Defensive, Normal and Offensive cases apply the
                // same test.
                match_CardBattlefield target = TryFindBestAttackerOpponent(attacker, SortingOrder.ASCENDING, FilterTypes.DMG);
                if (target != null)
                {
                    if (target.currentAttack > attacker.currentHealth && target.currentHealth > 0)
                        return false;
                    else
                        return true;
                }
                else
                    return true;

            case AiBehavior.Normal:
                target = TryFindBestAttackerOpponent(attacker, SortingOrder.ASCENDING, FilterTypes.DMG);
                if (target != null)
                {
                    if (target.currentAttack > attacker.currentHealth && target.currentHealth > 0)
                        return false;
                    else
                        return true;
                }
                else
                    return true;

            case AiBehavior.Offensive:
                target = TryFindBestAttackerOpponent(attacker, SortingOrder.ASCENDING, FilterTypes.DMG);
                if (target != null)
                {
                    if (target.currentAttack > attacker.currentHealth && target.currentHealth > 0)
                        return false;
                    else
                        return true;
                }
                else
                    return true;

            // Any other behavior value, including Invalid, returns false, which makes every caller
            // treat the card as unable to survive.
            default:
                return false;
        }
    }

    /// <summary>
    /// To find best supporter that can be attacked with the power of current attacker card
    /// </summary>
    /// <param name="attacker">The attacker we pass to the function to search a enemy card that can be attacked without loosing control</param>
    /// <param name="sortingOrder">If attacker cards should be sorted in a ascending or a descending order based on value from PriorityValue FilterType</param>
    /// <param name="priority">A FilterType to set up a prioritized attribute based on which the cards should be sorted when searching which card to attack (e.g. look at the highest attack or highest health first)</param>
    private match_CardBattlefield TryFindBestSupporterOpponent(match_CardBattlefield attacker, SortingOrder sortingOrder, FilterTypes priority)
    {
        match_CardBattlefield targetCard = null;
        List<match_CardBattlefield> supporterLines = match_FieldController.fieldController.playerSupporterLine.GetCards();

        // Iterating backwards keeps the indices valid while entries are removed. After filtering,
        // the first card in the chosen sort order is returned, or null when no living supporter
        // remains.
        for (int i = supporterLines.Count - 1; i > -1; i--)
        {
            if (supporterLines[i].currentHealth <= 0)
                supporterLines.Remove(supporterLines[i]);
        }

        if (supporterLines.Count > 0)
        {
            SortList(ref supporterLines, sortingOrder, priority);
            targetCard = supporterLines[0];
        }

        return targetCard;

    }

    /// <summary>
    /// To find best attacker that can be attacked with the power of current attacker card
    /// </summary>
    /// <param name="attacker">The attacker we pass to the function to search a enemy card that can be attacked without loosing control</param>
    /// <param name="sortingOrder">If attacker cards should be sorted in a ascending or a descending order based on value from PriorityValue FilterType</param>
    /// <param name="priority">A FilterType to set up a prioritized attribute based on which the cards should be sorted when searching which card to attack (e.g. look at the highest attack or highest health first)</param>
    private match_CardBattlefield TryFindBestAttackerOpponent(match_CardBattlefield attacker, SortingOrder sortingOrder, FilterTypes priority)
    {
        match_CardBattlefield targetCard = null;
        // Starts from the alive cards and also drops entries whose battlefield currentHealth is
        // zero or below. The result is the first card after sorting, or null when none remain.
        List<match_CardBattlefield> attackerLines = match_FieldController.fieldController.playerAttackerLine.GetAliveCards();

        for (int i = attackerLines.Count - 1; i > -1; i--)
        {
            if (attackerLines[i].currentHealth <= 0)
                attackerLines.Remove(attackerLines[i]);
        }

        if (attackerLines.Count > 0)
        {
            SortList(ref attackerLines, sortingOrder, priority);
            targetCard = attackerLines[0];
        }

        return targetCard;
    }

    /// <summary>
    /// Counts the living Machine-race cards across both enemy lines.
    /// </summary>
    private int AiControledMachines()
    {
        int amountOfMachines = 0;
        for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
        {
            if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth > 0 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.race == RaceType.Machine && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth > 0)
                amountOfMachines++;
        }

        for (int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
        {
            if (match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentHealth > 0 && match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.race == RaceType.Machine && match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentHealth > 0)
                amountOfMachines++;
        }

        return amountOfMachines;
    }

    /// <summary>
    /// Counts the living Machine-race cards in one enemy line. Attacker selects the attacker line,
    /// and every other zone value selects the supporter line.
    /// </summary>
    private int AiControledMachines(BattlefieldZoneType zoneType)
    {
        int amountOfMachines = 0;
        BfCardContainer container = null;

        if (zoneType == BattlefieldZoneType.Attacker)
            container = match_FieldController.fieldController.enemyAttackerLine;
        else
            container = match_FieldController.fieldController.enemySupporterLine;

        for (int i = 0; i < container.GetCards().Count; i++)
        {
            if (container.GetCards()[i].card.race == RaceType.Machine && container.GetCards()[i].card.currentHealth > 0)
                amountOfMachines++;
        }

        return amountOfMachines;
    }

    /// <summary>
    /// Adds up currentAttack for the player's living attacker-line cards. AttackRoutine compares
    /// this sum with a third of the AI's health.
    /// </summary>
    private int CalcPlayerAttackPower()
    {
        int playerAttackPower = 0;
        List<match_CardBattlefield> playerAttackerLines = match_FieldController.fieldController.playerAttackerLine.GetAliveCards();

        for (int i = 0; i < playerAttackerLines.Count; i++)
        {
            if (playerAttackerLines[i].card.currentHealth > 0)
                playerAttackPower += playerAttackerLines[i].card.currentAttack;
        }

        return playerAttackPower;
    }

    public void PlaceSkill()
    {
        // Placing a skill does nothing here beyond moving the AI state machine to its next state.
        aiStateManager.NextAiState();
    }

    public void UseSkill()
    {
        if (all_GameSettings.GameSettings.debugAI)
            Debug.Log("UseSkill()");

        // Skill use runs in the UseSkillRoutine coroutine, so this method returns right away.
        StartCoroutine(UseSkillRoutine());
    }
}
