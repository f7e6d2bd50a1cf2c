/*
 * Chooses targets and makes yes-or-no decisions for the AI by reading the four battlefield lines
 * on match_FieldController.fieldController: two for the player and two labelled enemy, which are
 * treated here as the AI's own. Most helpers filter a line by health, attack or skill data, order
 * what is left with SortList and return the first card, or null when nothing qualifies; some add a
 * UnityEngine.Random coin flip. TryUseBaro commits its choice itself through
 * all_SkillController.Skillcontroller.SkillSelected. Shared class state includes aiBehavior, the
 * attackerCards and supporterCards lists that some helpers reorder by reference, and the
 * aiIsUsingStunArtefact flag that ShouldStun clears.
 */
using System.Collections.Generic;
using UnityEngine;
using static NorriFen.Card;
using TezukaProtocol;
using System;

public partial class match_AI : all_Player
{
    //General Method for finding a player card with a matching number
    match_CardBattlefield TryFindPlayerCardWithMatchingValue(int value, FilterTypes filterType, Equality matchingType, PreferedZone preferedZone, FilterTypes optFilter = FilterTypes.Invalid, int optValue = 0, Equality optEquality = Equality.Invalid)
    {
        // Only one player line is searched: the attacker line for PreferedZone.Attacker and the
        // supporter line for every other zone value. Unlike FindPlayerCardWithMatchingValue there
        // is no fallback to other lines or to a random card, so the result is either a card
        // meeting every requested comparison or null.
        BfCardContainer cardContainer = null;
        if (preferedZone == PreferedZone.Attacker)
        {
            cardContainer = match_FieldController.fieldController.playerAttackerLine;
        }
        else
        {
            cardContainer = match_FieldController.fieldController.playerSupporterLine;
        }

        // Cards are checked in container order and the first one passing both tests is returned,
        // so line order decides between several matches. Example: value 3, DMG, Greater, with an
        // optional HP LessEquals 2. A living card with DMG 4 and HP 5 fails the second test and is
        // passed over, and a later card with DMG 4 and HP 2 is returned.
        for (int i = 0; i < cardContainer.GetCards().Count; i++)
        {
            // Cards at zero health can still be in the container, so they are skipped here instead
            // of relying on the container to hold only living cards.
            if (cardContainer.GetCards()[i].card.currentHealth > 0)
            {
                // Only the five comparison values have a case. Any other matchingType, such as
                // Equality.Invalid, matches no case, so every card is skipped and the method ends
                // with null.
                switch (matchingType)
                {
                    case Equality.Equals:
                        {
                            if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) == value)
                            {
                                // FilterTypes.Invalid for optFilter, the default, means the
                                // primary comparison alone decides and the card is returned at
                                // once. With a real optFilter the card must also pass the optValue
                                // comparison chosen by optEquality.
                                if (optFilter != FilterTypes.Invalid)
                                {
                                    // When the second comparison fails, the inner break leaves
                                    // only this inner switch. The outer break below then ends the
                                    // case, so the loop moves on to the next card instead of
                                    // stopping.
                                    switch (optEquality)
                                    {
                                        case Equality.Equals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Greater:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.GreaterEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Less:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.LessEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        default:
                                            // Returning here ends the whole search, not just this
                                            // card, so later cards in the line are never checked.
                                            return null;
                                    }
                                }
                                else
                                {
                                    return cardContainer.GetCards()[i];
                                }
                            }
                            // Reached both when the primary comparison fails and when the optional
                            // one fails; either way the next card in the line is tried.
                            break;
                        }
                    // This case and the three after it repeat the same optional-filter block as
                    // Equals and differ only in the operator applied to the primary value.
                    case Equality.Greater:
                        {
                            if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) > value)
                            {
                                if (optFilter != FilterTypes.Invalid)
                                {
                                    switch (optEquality)
                                    {
                                        case Equality.Equals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Greater:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.GreaterEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Less:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.LessEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        default:
                                            return null;
                                    }
                                }
                                else
                                {
                                    return cardContainer.GetCards()[i];
                                }
                            }
                            break;
                        }
                    // GreaterEquals includes the boundary and Greater does not: with value 3, a
                    // card whose filtered value is 3 is returned here but skipped by the Greater
                    // case.
                    case Equality.GreaterEquals:
                        {
                            if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) >= value)
                            {
                                if (optFilter != FilterTypes.Invalid)
                                {
                                    switch (optEquality)
                                    {
                                        case Equality.Equals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Greater:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.GreaterEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Less:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.LessEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        default:
                                            return null;
                                    }
                                }
                                else
                                {
                                    return cardContainer.GetCards()[i];
                                }
                            }
                            break;
                        }
                    // Less and LessEquals differ in the same way: with value 3, a card whose
                    // filtered value is 3 passes LessEquals but not Less.
                    case Equality.Less:
                        {
                            if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) < value)
                            {
                                if (optFilter != FilterTypes.Invalid)
                                {
                                    switch (optEquality)
                                    {
                                        case Equality.Equals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Greater:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.GreaterEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Less:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.LessEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        default:
                                            return null;
                                    }
                                }
                                else
                                {
                                    return cardContainer.GetCards()[i];
                                }
                            }
                            break;
                        }
                    case Equality.LessEquals:
                        {
                            if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) <= value)
                            {
                                if (optFilter != FilterTypes.Invalid)
                                {
                                    switch (optEquality)
                                    {
                                        case Equality.Equals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Greater:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.GreaterEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.Less:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        case Equality.LessEquals:
                                            {
                                                if (cardContainer.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                                {
                                                    return cardContainer.GetCards()[i];
                                                }
                                                break;
                                            }
                                        default:
                                            return null;
                                    }
                                }
                                else
                                {
                                    return cardContainer.GetCards()[i];
                                }
                            }
                            break;
                        }
                }
            }
        }
        // Null when the chosen line is empty, holds no card above zero health, or has no card
        // meeting the comparisons.
        return null;
    }

    //Attempts to use BARO on a card depending on AI Behavior
    bool TryUseBaro(match_CardBattlefield baroCard)
    {
        // The card must be ready, not stunned and have its skill charged. Otherwise nothing is
        // counted and the method returns false.
        if (baroCard.card.IsReadyToUse() && !baroCard.card.IsStunned() && baroCard.card.IsSkillReady())
        {
            // The four counts and two attack totals start at zero on every call, so no tally
            // carries over from one decision to the next.
            int numOfPlayerAttackerToDie = 0;
            int numOfEnemyAttackerToDie = 0;
            int numOfPlayerSupporterToDie = 0;
            int numOfEnemySupporterToDie = 0;

            int playerDamage = 0;
            int enemyDamage = 0;

            // Each branch rebuilds the same tallies before applying its own rule. An aiBehavior
            // other than Normal, Defensive or Offensive matches no branch, so no skill is selected
            // and the method ends with false.
            switch (aiBehavior)
            {
                case AiBehavior.Normal:
                    {
                        // A card counts as low when its currentHealth is 4 or less. Each low card
                        // adds one to its line's count and adds its currentAttack to its side's
                        // total: player lines feed playerDamage and enemy lines feed enemyDamage.
                        // Example: player attackers at health 3 with attack 2 and at health 6 with
                        // attack 5 give a count of 1 and a playerDamage of 2.
                        for (int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfPlayerAttackerToDie += 1;
                                playerDamage += match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfPlayerSupporterToDie += 1;
                                playerDamage += match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        // The two enemy-line loops fill the AI-side counts and enemyDamage, which
                        // the Normal rule weighs against the player side.
                        for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.enemyAttackerLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfEnemyAttackerToDie += 1;
                                enemyDamage += match_FieldController.fieldController.enemyAttackerLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.enemySupporterLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfEnemySupporterToDie += 1;
                                enemyDamage += match_FieldController.fieldController.enemySupporterLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        // Normal fires when fewer AI cards than player cards are at 4 health or
                        // less. On a tie it fires only if the player's low cards carry more
                        // attack. Example: player 3 low cards with 7 attack against AI 3 low cards
                        // with 5 attack fires. AI 4 against player 3 does not.
                        if ((numOfEnemyAttackerToDie + numOfEnemySupporterToDie) < (numOfPlayerAttackerToDie + numOfPlayerSupporterToDie) || (numOfEnemyAttackerToDie + numOfEnemySupporterToDie) == (numOfPlayerAttackerToDie + numOfPlayerSupporterToDie) && playerDamage > enemyDamage)
                        {
                            // Skill 23 is selected with the card itself as source and no target
                            // card.
                            all_SkillController.Skillcontroller.SkillSelected(23, baroCard, null);
                            // Returns true straight after the selection so the caller learns a
                            // skill was chosen; no other branch runs.
                            return true;
                        }
                        break;
                    }
                // The Defensive branch gathers all six tallies, but its rule reads only
                // playerDamage.
                case AiBehavior.Defensive:
                    {
                        for (int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfPlayerAttackerToDie += 1;
                                playerDamage += match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfPlayerSupporterToDie += 1;
                                playerDamage += match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.enemyAttackerLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfEnemyAttackerToDie += 1;
                                enemyDamage += match_FieldController.fieldController.enemyAttackerLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.enemySupporterLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfEnemySupporterToDie += 1;
                                enemyDamage += match_FieldController.fieldController.enemySupporterLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        // Defensive ignores the AI's own losses and fires once the player's
                        // low-health cards carry more than 5 attack in total. Example: two player
                        // cards at 4 health with 3 attack each sum to 6 and fire.
                        if (playerDamage > 5)
                        {
                            all_SkillController.Skillcontroller.SkillSelected(23, baroCard, null);
                            return true;
                        }
                        break;
                    }
                // Of its tallies, the Offensive branch reads only the player supporter count and
                // the enemy attacker count.
                case AiBehavior.Offensive:
                    {
                        for (int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfPlayerAttackerToDie += 1;
                                playerDamage += match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfPlayerSupporterToDie += 1;
                                playerDamage += match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.enemyAttackerLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfEnemyAttackerToDie += 1;
                                enemyDamage += match_FieldController.fieldController.enemyAttackerLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        for (int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetAliveCards().Count; i++)
                        {
                            if (match_FieldController.fieldController.enemySupporterLine.GetAliveCards()[i].card.currentHealth <= 4)
                            {
                                numOfEnemySupporterToDie += 1;
                                enemyDamage += match_FieldController.fieldController.enemySupporterLine.GetAliveCards()[i].card.currentAttack;
                            }
                        }
                        // Offensive fires when every living player supporter, or all but one, is
                        // at 4 health or less, and at least one AI attacker is above that line.
                        // The AI attacker count uses GetCards, so cards at zero health that are
                        // still in the line count toward the "at least one" rule. With no living
                        // player supporters the first test reads 0 >= -1 and always passes.
                        if (numOfPlayerSupporterToDie >= (match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count - 1) && (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count - numOfEnemyAttackerToDie) >= 1)
                        {
                            all_SkillController.Skillcontroller.SkillSelected(23, baroCard, null);
                            return true;
                        }
                        break;
                    }
            }
        }
        else
        {
            // False here means the card could not act at all, whatever the behavior.
            return false;
        }
        // Reached when the card could act but the active behavior's rule did not fire.
        return false;
    }

    //method for finding a player card with a matching number
    match_CardBattlefield FindPlayerCardWithMatchingValue(int value, FilterTypes filterType, Equality matchingType, PreferedZone preferedZone)
    {
        // Lines are tried in a fixed order and the first non-empty one is searched. For
        // PreferedZone.Attacker the order is player attacker, player supporter, then the two enemy
        // lines. Because the enemy lines are in the chain, a field with no player cards leads the
        // search, and the result, into the AI's own lines. cardContainer stays null when all four
        // lines are empty.
        BfCardContainer cardContainer = null;
        if (preferedZone == PreferedZone.Attacker)
        {
            // Emptiness is judged by GetCards, which the health check below shows can include
            // cards at zero health. A line holding only such cards is therefore still chosen and
            // then yields no match.
            if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.playerAttackerLine;
            }
            else if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.playerSupporterLine;
            }
            else if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.enemyAttackerLine;
            }
            else if (match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.enemySupporterLine;
            }
        }
        else
        {
            // For any zone other than Attacker only the first two lines swap places; the enemy
            // lines keep the same order.
            if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.playerSupporterLine;
            }
            else if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.playerAttackerLine;
            }
            else if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.enemyAttackerLine;
            }
            else if (match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 0)
            {
                cardContainer = match_FieldController.fieldController.enemySupporterLine;
            }
        }

        // Only the first non-empty line is searched for a match. Other lines are reached only
        // through the random fallback below.
        if (cardContainer != null)
        {
            for (int i = 0; i < cardContainer.GetCards().Count; i++)
            {
                if (cardContainer.GetCards()[i].card.currentHealth > 0)
                {
                    // Unlike TryFindPlayerCardWithMatchingValue there is no optional second
                    // filter. A matchingType with no case, such as Equality.Invalid, matches
                    // nothing and sends the call to the random fallback.
                    switch (matchingType)
                    {
                        case Equality.Equals:
                            {
                                if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) == value)
                                {
                                    return cardContainer.GetCards()[i];
                                }
                                break;
                            }
                        case Equality.Greater:
                            {
                                if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) > value)
                                {
                                    return cardContainer.GetCards()[i];
                                }
                                break;
                            }
                        case Equality.Less:
                            {
                                if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) < value)
                                {
                                    return cardContainer.GetCards()[i];
                                }
                                break;
                            }
                        case Equality.GreaterEquals:
                            {
                                if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) >= value)
                                {
                                    return cardContainer.GetCards()[i];
                                }
                                break;
                            }
                        case Equality.LessEquals:
                            {
                                if (cardContainer.GetCards()[i].card.GetCurrentValue(filterType) <= value)
                                {
                                    return cardContainer.GetCards()[i];
                                }
                                break;
                            }
                    }
                }
            }
        }

        // This fallback also runs when the first line had cards but none matched, so the returned
        // card may not meet the requested comparison.
        List<BfCardContainer> cardContainers = new List<BfCardContainer>();

        // Lines are added in a fixed order, player lines first, and only when GetCards is
        // non-empty. Each listed line is then equally likely whatever its size: with a five-card
        // player attacker line and a one-card enemy supporter line, each line has a one-in-two
        // chance.
        if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
        {
            cardContainers.Add(match_FieldController.fieldController.playerAttackerLine);
        }
        if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
        {
            cardContainers.Add(match_FieldController.fieldController.playerSupporterLine);
        }
        if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
        {
            cardContainers.Add(match_FieldController.fieldController.enemyAttackerLine);
        }
        if (match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 0)
        {
            cardContainers.Add(match_FieldController.fieldController.enemySupporterLine);
        }

        // False only when all four lines are empty.
        if (cardContainers.Count > 0)
        {
            // The line is chosen before checking for living cards. A line holding only dead cards
            // still counts as non-empty, so this step can return null while another line has
            // living cards.
            BfCardContainer tempBufcardContainer = cardContainers[UnityEngine.Random.Range(0, (cardContainers.Count))];
            // Always true for a line taken from this list, since only non-empty lines were added;
            // the living-card filter below does the real work.
            if (tempBufcardContainer.GetCards().Count > 0)
            {
                // Collects only cards above zero health, so the random pick below cannot land on a
                // card at zero.
                List<match_CardBattlefield> tempList = new List<match_CardBattlefield>();
                for (int i = 0; i < tempBufcardContainer.GetCards().Count; i++)
                {
                    if (tempBufcardContainer.GetCards()[i].card.currentHealth > 0)
                    {
                        tempList.Add(tempBufcardContainer.GetCards()[i]);
                    }
                }
                if (tempList.Count > 0)
                {
                    // The int overload of Random.Range excludes its upper bound, so every index
                    // from 0 to Count minus 1 is possible and each is equally likely.
                    return tempList[UnityEngine.Random.Range(0, (tempList.Count))];
                }
            }
        }
        // Null when all four lines are empty or when the randomly chosen line had no card above
        // zero health.
        return null;
    }

    //tries to find the best card to heal
    match_CardBattlefield FindBestAttackCardToHeal(int healValue)
    {
        // Works on the class's attackerCards list, the same one GetAttackerCardByValue sorts. A
        // card qualifies only when it is below currentMaxHealth and its missing health is at most
        // healValue, so the heal is never larger than the gap it fills. Example with healValue 4:
        // a card at 5 of 8 is missing 3 and qualifies. A card at 2 of 8 is missing 6 and does not,
        // and a card at full health fails the first test.
        List<match_CardBattlefield> attackerF = new List<match_CardBattlefield>();

        for (int i = 0; i < attackerCards.Count; i++)
        {
            if (attackerCards[i].card.currentHealth < attackerCards[i].card.currentMaxHealth && (attackerCards[i].card.currentMaxHealth - attackerCards[i].card.currentHealth) <= healValue)
            {
                attackerF.Add(attackerCards[i]);
            }
        }

        if (attackerF.Count > 0)
        {
            // Among qualifying cards, the one SortList puts first by descending DMG is returned.
            // Cards are copied into attackerF first, so the order of attackerCards is untouched
            // here.
            SortList(ref attackerF, SortingOrder.DESCENDING, FilterTypes.DMG);
            return attackerF[0];
        }
        else
        {
            // Null when no card is damaged by an amount the heal can cover, including when
            // attackerCards is empty.
            return null;
        }
    }

    //try's to find the best support card to heal
    match_CardBattlefield FindBestSupportCardToHeal(int healValue)
    {
        // Uses a different test from FindBestAttackCardToHeal: the gap is measured from the card's
        // base HP value rather than currentMaxHealth, and it must be at least healValue, so the
        // whole heal is used. Example with healValue 3: a supporter at 2 with base HP 6 is missing
        // 4 and qualifies, and one at 4 with base 6 is missing 2 and does not. With healValue 0, a
        // card at exactly its base HP also qualifies.
        List<match_CardBattlefield> supporterF = new List<match_CardBattlefield>();

        for (int i = 0; i < supporterCards.Count; i++)
        {
            if ((supporterCards[i].card.GetBaseValue(FilterTypes.HP) - supporterCards[i].card.currentHealth) >= healValue)
            {
                supporterF.Add(supporterCards[i]);
            }
        }

        if (supporterF.Count > 0)
        {
            // As in the attacker version, the filtered copy is sorted by descending DMG and its
            // first card returned, leaving supporterCards in its existing order.
            SortList(ref supporterF, SortingOrder.DESCENDING, FilterTypes.DMG);
            return supporterF[0];
        }
        else
        {
            return null;
        }
    }

    //finds the most viable attacker using a given direct damage number
    match_CardBattlefield FindBestAttackerPlayerForDD(int directDamage, bool filterZeroAttack = false)
    {
        // This local shadows the class field attackerCards, so everything below reads the player's
        // attacker line from GetAliveCards, not the AI's list.
        List<match_CardBattlefield> attackerCards = match_FieldController.fieldController.playerAttackerLine.GetAliveCards();
        List<match_CardBattlefield> killableCards = new List<match_CardBattlefield>();

        // A card is killable when its currentHealth is no more than directDamage; with
        // filterZeroAttack set, cards with no attack are left out. The loop runs from the end of
        // the line, so killableCards holds cards in reverse line order. Example with directDamage
        // 3: cards at health 2 with DMG 5, health 3 with DMG 1 and health 6 with DMG 7. The first
        // two are killable, and the DMG 5 card is returned even though the DMG 7 card is stronger.
        for (int i = (attackerCards.Count - 1); i > -1; i--)
        {
            if ((attackerCards[i].card.currentHealth <= directDamage))
            {
                if (!filterZeroAttack)
                    killableCards.Add(attackerCards[i]);
                else
                {
                    if (attackerCards[i].card.currentAttack > 0)
                        killableCards.Add(attackerCards[i]);
                }
            }
        }

        if (killableCards.Count > 0)
        {
            // Prefers a card the damage removes, taking the one SortList ranks first by descending
            // DMG.
            SortList(ref killableCards, SortingOrder.DESCENDING, FilterTypes.DMG);
            return killableCards[0];
        }
        else
        {
            // When nothing can be killed, a card is picked from the whole line instead; an empty
            // line leads to null at the end.
            if (attackerCards.Count > 0)
            {
                if (filterZeroAttack)
                {
                    // With filterZeroAttack set, only cards with positive currentAttack are
                    // candidates for the random-key pick.
                    List<match_CardBattlefield> attackList = new List<match_CardBattlefield>();
                    for (int i = 0; i < attackerCards.Count; i++)
                    {
                        if (attackerCards[i].card.currentAttack > 0)
                            attackList.Add(attackerCards[i]);
                    }
                    if (attackList.Count > 0)
                    {
                        // Range(0, 2) returns 0 or 1, so each sort key has an even chance.
                        if (UnityEngine.Random.Range(0, 2) > 0)
                            SortList(ref attackList, SortingOrder.DESCENDING, FilterTypes.DMG);
                        else
                            SortList(ref attackList, SortingOrder.DESCENDING, FilterTypes.HP);
                        return attackList[0];
                    }
                }

                // Without the filter, the whole living line is sorted by the randomly chosen key;
                // the list is the local returned by GetAliveCards, passed by ref.
                if (!filterZeroAttack)
                {
                    if (UnityEngine.Random.Range(0, 2) > 0)
                        SortList(ref attackerCards, SortingOrder.DESCENDING, FilterTypes.DMG);
                    else
                        SortList(ref attackerCards, SortingOrder.DESCENDING, FilterTypes.HP);
                    return attackerCards[0];
                }
                // Reached only when filterZeroAttack is set and every living card has zero attack.
                return null;
            }
            // Null only when the player has no living attacker.
            return null;
        }
    }

    //finds the best card to stun
    match_CardBattlefield FindBestCardToStun()
    {
        //check player cards
        List<match_CardBattlefield> attackerCards = match_FieldController.fieldController.playerAttackerLine.GetAliveCards();
        // Both locals shadow the class fields of the same names and hold the player's living
        // cards, not the AI's.
        List<match_CardBattlefield> supporterCards = match_FieldController.fieldController.playerSupporterLine.GetAliveCards();

        List<match_CardBattlefield> attackerList = new List<match_CardBattlefield>();
        List<match_CardBattlefield> supporterList = new List<match_CardBattlefield>();

        //Check if there is anyone that can be stunned from the list (not already stunned)
        for (int i = 0; i < attackerCards.Count; i++)
        {
            // Checked against the current turn number so that a stun already pending for the next
            // turn is not wasted on the same card.
            if (!attackerCards[i].card.IsStunnedNextTurn(match_GameStateMachine.GamestateMachine.GetCurrentNumberOfTurns()))
            {
                attackerList.Add(attackerCards[i]);
            }
        }
        for (int i = 0; i < supporterCards.Count; i++)
        {
            if (!supporterCards[i].card.IsStunnedNextTurn(match_GameStateMachine.GamestateMachine.GetCurrentNumberOfTurns()))
            {
                supporterList.Add(supporterCards[i]);
            }
        }
        // Logs how many candidates each line produced; it does not affect the choice.
        Debug.Log(attackerList.Count + " attacker found and " + supporterList.Count + " supporter found");
        // Sorting both lists before branching means index 0 is the first card by descending DMG in
        // whichever list is picked.
        SortList(ref attackerList, SortingOrder.DESCENDING, FilterTypes.DMG);
        SortList(ref supporterList, SortingOrder.DESCENDING, FilterTypes.DMG);

        // The chain covers every mix of empty and non-empty lists: none gives null, one side gives
        // its top card, and both go to a weighted draw.
        if (attackerList.Count == 0 && supporterList.Count == 0)
        {
            //cant stun anyone return null
            return null;
        }
        else if (attackerList.Count > 0 && supporterList.Count == 0)
        {
            Debug.Log("Only attacker targets available");
            return attackerList[0];
        }
        else if (attackerList.Count == 0 && supporterList.Count > 0)
        {
            Debug.Log("Only supporter targets available");
            return supporterList[0];
        }
        else if (attackerList.Count > 0 && supporterList.Count > 0)
        {
            Debug.Log("Attacker and supporter targets available, random goes for...");
            // Range(0, 100) yields 0 to 99, so values 0 to 74 pick the supporter. That is a 75 in
            // 100 chance, and the attacker takes the other 25.
            if (UnityEngine.Random.Range(0, 100) < 75)
            {
                Debug.Log("...supporter target.");
                return supporterList[0];
            }
            else
            {
                Debug.Log("...attacker target.");
                return attackerList[0];
            }
        }
        return null;
    }

    //finds the most viable support using a given direct damage number
    match_CardBattlefield FindBestSupporterPlayerForDD(int directDamage, bool filterZeroAttack = false)
    {
        // Mirrors FindBestAttackerPlayerForDD on the player's supporter line; this local also
        // shadows the class field supporterCards.
        List<match_CardBattlefield> supporterCards = match_FieldController.fieldController.playerSupporterLine.GetAliveCards();
        List<match_CardBattlefield> killableCards = new List<match_CardBattlefield>();

        // Same killable test and reverse scan: with directDamage 4, a supporter at health 4
        // qualifies and one at health 5 does not.
        for (int i = (supporterCards.Count - 1); i > -1; i--)
        {
            if ((supporterCards[i].card.currentHealth <= directDamage))
            {
                if (!filterZeroAttack)
                    killableCards.Add(supporterCards[i]);
                else
                {
                    if (supporterCards[i].card.currentAttack > 0)
                        killableCards.Add(supporterCards[i]);
                }
            }
        }

        // Returns the killable supporter ranked first by descending DMG.
        if (killableCards.Count > 0)
        {
            SortList(ref killableCards, SortingOrder.DESCENDING, FilterTypes.DMG);
            return killableCards[0];
        }
        else
        {
            if (supporterCards.Count > 0)
            {
                // With filterZeroAttack, only supporters with positive currentAttack are
                // candidates, and the same coin flip chooses DMG or HP as the descending key.
                if (filterZeroAttack)
                {
                    List<match_CardBattlefield> attackList = new List<match_CardBattlefield>();
                    for (int i = 0; i < supporterCards.Count; i++)
                    {
                        if (supporterCards[i].card.currentAttack > 0)
                            attackList.Add(supporterCards[i]);
                    }
                    if (attackList.Count > 0)
                    {
                        if (UnityEngine.Random.Range(0, 2) > 0)
                            SortList(ref attackList, SortingOrder.DESCENDING, FilterTypes.DMG);
                        else
                            SortList(ref attackList, SortingOrder.DESCENDING, FilterTypes.HP);
                        return attackList[0];
                    }
                }

                if (!filterZeroAttack)
                {
                    if (UnityEngine.Random.Range(0, 2) > 0)
                        SortList(ref supporterCards, SortingOrder.DESCENDING, FilterTypes.DMG);
                    else
                        SortList(ref supporterCards, SortingOrder.DESCENDING, FilterTypes.HP);
                    return supporterCards[0];
                }
                // Reached when filterZeroAttack is set and no living supporter has positive
                // attack.
                return null;
            }
            return null;
        }
    }

    //Gets the highest value card the player owns (ATTACKER)
    match_CardBattlefield GetAttackerPlayerCardByValue(FilterTypes priority, SortingOrder sortingOrder)
    {
        // sortingOrder decides which end is returned: DESCENDING gives the highest value for
        // priority and ASCENDING the lowest. Null when the player has no living attacker.
        List<match_CardBattlefield> attackerCards = match_FieldController.fieldController.playerAttackerLine.GetAliveCards();
        if (attackerCards.Count > 0)
        {
            SortList(ref attackerCards, sortingOrder, priority);
            return attackerCards[0];
        }
        return null;
    }

    //Gets the players attacker on field with the highest damage.
    int GetPlayersHighestAttackerDamage()
    {
        // The card is ranked by the DMG filter, but the figure returned is its currentAttack. The
        // result is 0 when the player has no living attacker, so ShouldStun's comparison treats an
        // empty line as zero damage.
        match_CardBattlefield tempCard = GetAttackerPlayerCardByValue(FilterTypes.DMG, SortingOrder.DESCENDING);
        if (tempCard != null)
        {
            return tempCard.card.currentAttack;
        }
        return 0;
    }

    //Gets the highest value card the player owns (Supporter)
    match_CardBattlefield GetSupporterPlayerCardByValue(FilterTypes priority, SortingOrder sortingOrder)
    {
        // Same as the attacker version but over the player's living supporters; ShouldStun calls
        // it with HP descending to take the healthiest one.
        List<match_CardBattlefield> supporterCards = match_FieldController.fieldController.playerSupporterLine.GetAliveCards();
        if (supporterCards.Count > 0)
        {
            SortList(ref supporterCards, sortingOrder, priority);
            return supporterCards[0];
        }
        return null;
    }

    //Gets the highest value card the Enemy (AI) owns (Supporter)
    match_CardBattlefield GetSupporterCardByValue(FilterTypes priority, SortingOrder sortingOrder)
    {
        // Unlike the player-side helpers, this reads the class field supporterCards and passes it
        // by ref. SortList therefore works on the class's own list, and later readers see whatever
        // order it leaves.
        if (supporterCards.Count > 0)
        {
            SortList(ref supporterCards, sortingOrder, priority);
            return supporterCards[0];
        }
        return null;
    }

    //Gets the highest value card the Enemy (AI) owns (Attacker)
    match_CardBattlefield GetAttackerCardByValue(FilterTypes priority, SortingOrder sortingOrder)
    {
        // Same as above for the class field attackerCards, with the same effect on that field's
        // order for later readers.
        if (attackerCards.Count > 0)
        {
            SortList(ref attackerCards, sortingOrder, priority);
            return attackerCards[0];
        }
        return null;
    }

    //Decides if drawcard should be used
    bool ShouldUseDrawCardSkill(int healthToLose, int numOfCardsToDraw)
    {
        // The deck must hold strictly more cards than the draw asks for: with numOfCardsToDraw 2,
        // a deck of 2 returns false and a deck of 3 goes on to the checks below.
        if (GetSessionInfo().session.GetDeckCount() > numOfCardsToDraw)
        {
            // The certain yes needs both a hand under 3 cards and health no greater than
            // healthToLose. Example: hand 2, health 4 and healthToLose 5 return true; hand 3 with
            // the same health falls through to the coin flip.
            if (GetSessionInfo().GetHandCount() < 3 && GetSessionInfo().GetHealth() <= healthToLose)
            {
                return true;
            }
            else
            {
                // Otherwise a 50 in 100 draw decides, so once the deck is large enough the answer
                // is never a guaranteed no.
                int randNum = UnityEngine.Random.Range(0, 100);
                if (randNum < 50)
                {
                    return true;
                }

                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Later rules overwrite earlier ones. The lethal-supporter choice from the first check is
    /// always replaced by one of the three branches below, and those branches may set null. When
    /// the stun artefact flag is set and nothing was chosen, a random player attacker is taken, or
    /// else a random player supporter. Cards at zero health still in the line can be picked. The
    /// flag is cleared after one use.
    /// </summary>
    match_CardBattlefield ShouldStun()
    {
        // Stays null unless a rule below sets it; null is the result when no rule picks a card and
        // the artefact fallback does not apply.
        match_CardBattlefield stunChoice = null;

        // Applies when the AI's estimated damage reaches the player's health and the player has
        // exactly one supporter. That supporter, the highest-health one, is the pick.
        if (PossibleDamageToPlayer() >= all_PlayerController.localPlayer.GetSessionInfo().GetHealth() && match_FieldController.fieldController.playerSupporterLine.GetCards().Count == 1)
        {
            // Takes the supporter with the highest HP from the living list. The count test above
            // uses GetCards, so when the single supporter is at zero health this returns null.
            stunChoice = GetSupporterPlayerCardByValue(FilterTypes.HP, SortingOrder.DESCENDING);
        }

        // When the player's attackers can deal at least the AI's health plus its supporter health,
        // the strongest attacker is stunned only if removing its attack alone brings the total
        // under that sum. Example: health 5 plus supporters 3 is 8 against attack 10; an attacker
        // with 4 leaves 6, which is under 8, so it is chosen.
        if (GetSessionInfo().GetHealth() + GetSupporterHealth() <= GetPlayerAttackerDamage())
        {
            // The player's top attacker by descending DMG; its attack is the amount the check
            // below subtracts.
            match_CardBattlefield card = GetAttackerPlayerCardByValue(FilterTypes.DMG, SortingOrder.DESCENDING);

            if (GetSessionInfo().GetHealth() + GetSupporterHealth() > GetPlayerAttackerDamage() - card.currentAttack)
            {
                stunChoice = card;
            }
        }
        else if (GetPlayersHighestDirectDamageSkillValue() > GetPlayersHighestAttackerDamage())
        {
            stunChoice = GetPlayersHighestDirectDamageSkillCard();
        }
        else
        {
            // Otherwise the strongest player attacker is taken; this is null when the player has
            // no living attacker.
            stunChoice = GetAttackerPlayerCardByValue(FilterTypes.DMG, SortingOrder.DESCENDING);
        }

        if (aiIsUsingStunArtefact)
        {
            //find any targets
            if (stunChoice == null)
            {
                // An attacker is tried first; the supporter line is reached only if the attacker
                // line is empty and stunChoice is still null.
                if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
                    stunChoice = match_FieldController.fieldController.playerAttackerLine.GetCards()[UnityEngine.Random.Range(0, match_FieldController.fieldController.playerAttackerLine.GetCards().Count)];
                if (stunChoice == null && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
                    stunChoice = match_FieldController.fieldController.playerSupporterLine.GetCards()[UnityEngine.Random.Range(0, match_FieldController.fieldController.playerSupporterLine.GetCards().Count)];
            }
            // Cleared here so the random fallback runs for one stun decision only.
            aiIsUsingStunArtefact = false;
        }
        return stunChoice;
    }

    //Get Players support card that has the highest amount of directdamage off their skill
    match_CardBattlefield GetPlayersHighestDirectDamageSkillCard()
    {
        // Scans the player's living supporters whose skill is ready next turn and that carry a
        // Support skill, keeping the one whose DirectDamage skill has the greatest value. Null
        // when no supporter meets all three conditions.
        match_CardBattlefield HighestCard = null;

        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
        {
            match_CardBattlefield supportCard = match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i];

            if (supportCard.card.IsSkillReadyNextTurn() && supportCard.card.HasCardSkill(CardSkillType.Support))
            {
                // The card holds only a skill ID; the skill object, with its type and value, is
                // fetched from the skill controller.
                all_Skill tempSkill = all_SkillController.Skillcontroller.GetSkill(supportCard.card.GetCardSkill(CardSkillType.Support).skillID);

                if (tempSkill.GetSkillType() == SkillType.DirectDamage)
                {
                    if (HighestCard != null)
                    {
                        // The current best's skill is looked up again for each comparison. The
                        // test is strict, so on equal values the earlier supporter in the line is
                        // kept.
                        if (all_SkillController.Skillcontroller.GetSkill(HighestCard.card.GetCardSkill(CardSkillType.Support).skillID).GetSkillValue() < tempSkill.GetSkillValue())
                        {
                            HighestCard = supportCard;
                        }
                    }
                    else
                    {
                        HighestCard = supportCard;
                    }

                }
            }
        }

        // Uses the same filters as GetPlayersHighestDirectDamageSkillValue, so when that value is
        // positive this card carries it; ShouldStun relies on that pairing.
        return HighestCard;
    }

    //Get Players total directDamage amount from the combinations of his skills
    int GetPlayersDirectDamageSkillValue()
    {
        // Adds up every qualifying skill value instead of keeping the largest. Supporters with
        // ready direct-damage skills of 2 and 3 give 5 here, where
        // GetPlayersHighestDirectDamageSkillValue gives 3. Returns 0 when none qualify.
        int totalDdValue = 0;

        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
        {
            match_CardBattlefield supportCard = match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i];

            if (supportCard.card.IsSkillReadyNextTurn() && supportCard.card.HasCardSkill(CardSkillType.Support))
            {
                all_Skill tempSkill = all_SkillController.Skillcontroller.GetSkill(supportCard.card.GetCardSkill(CardSkillType.Support).skillID);

                if (tempSkill.GetSkillType() == SkillType.DirectDamage)
                {
                    totalDdValue += tempSkill.GetSkillValue();
                }
            }
        }
        return totalDdValue;
    }

    //Get Players highest directDamage value
    int GetPlayersHighestDirectDamageSkillValue()
    {
        // Starts at 0, so the result is 0 when no supporter qualifies and never drops below 0.
        int highestValue = 0;

        for (int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
        {
            match_CardBattlefield bfCard = match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i];

            if (bfCard.card.IsSkillReadyNextTurn() && bfCard.card.HasCardSkill(CardSkillType.Support))
            {
                all_Skill skill = all_SkillController.Skillcontroller.GetSkill(bfCard.card.GetCardSkill(CardSkillType.Support).skillID);
                if (skill.GetSkillType() == SkillType.DirectDamage)
                {
                    if (highestValue < skill.GetSkillValue())
                    {
                        highestValue = skill.GetSkillValue();
                    }
                }
            }
        }
        return highestValue;
    }

    //Gets the possible damage AI can do to player with a calc from directDamage skills and the supportAttack damage
    int PossibleDamageToPlayer()
    {
        // Adds the GetDirectDamageSkillDamage value to the amount by which GetAIAttackerDamage
        // exceeds GetPlayerSupporterHealth. The difference is not clamped, so supporter health
        // above the attack lowers the total: 3 + (10 - 6) gives 7, while 3 + (4 - 6) gives 1.
        // ShouldStun compares the result with the local player's health.
        return GetDirectDamageSkillDamage() + (GetAIAttackerDamage() - GetPlayerSupporterHealth());
    }
}
