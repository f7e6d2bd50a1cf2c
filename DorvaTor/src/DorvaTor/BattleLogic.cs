/*
 * Resolves combat and skill damage against the shared game state reached through
 * FieldController.controller, PlayerController and SkillController.skillController. Attack handles
 * card-versus-card fights and AttackPlayer a card hitting a player directly. Both first settle the
 * attacker's readiness and card-specific skills, then apply damage and store a LatestMatchState on
 * the incoming action. Skills triggered during an attack come back as extra Skill actions that
 * reuse whichever callback the attacking participant carried. DealDirectDamage resolves a skill's
 * target from its objective ID, which is either a card object ID or one of six negative codes read
 * relative to the acting player, and subtracts the skill's value.
 */
using System;
using NorriFen;
using System.Collections.Generic;
using RalriRa;
using BribeRo;

namespace DorvaTor
{
    /// <summary>
    /// Represents trivial systems, such as creating cards and attacking.
    /// </summary>
    [Serializable]
    public class BattleLogic
    {
        /// <summary>
        /// Attack the specified action.
        /// </summary>
        /// <param name="action">Action.</param>
        public List<UserAction> Attack(UserAction action)
        {
            Debug.Log("AttackStart > initialize");
            // The action's origin and target must carry card objects; a null here fails at the
            // first member access below.
            Card cardAttacker = action.origin.cardObj;
            Card cardDefender = action.target.cardObj;
            // Reused by both skill checks; the attacker's card ID can match only one of them, so
            // at most one skill action is added.
            SkillStruct skill = null;
            // Collects follow-up Skill actions for the caller; it stays empty when the attacker
            // triggers no skill.
            List<UserAction> extraActions = new List<UserAction>();

            Debug.Log("Check for flash skill");
            // The card with ID FE0063 can strike twice. While doubleAttack and readyToUse are both
            // set, the first attack only clears doubleAttack and leaves the card ready, so the
            // second attack reaches the branch below that marks it not ready. If the card is not
            // ready, neither branch runs.
            if (cardAttacker.GetCardID() == "FE0063")
            {
                if (cardAttacker.doubleAttack && cardAttacker.readyToUse)
                {
                    Debug.Log(cardAttacker.cardname + " has flash");
                    skill = new SkillStruct();
                    // The skill action's objective is the attacker itself, identified by its
                    // object ID.
                    skill.objectiveObjectID = cardAttacker.GetCardObjectID();
                    skill.skillID = 24;
                    cardAttacker.doubleAttack = false;
                    UserAction newAction = null;

                    // The new Skill action reuses the origin's plain callback if present, else its
                    // SkillStruct callback, else none; the plain callback wins when both are set.
                    if (action.origin.callback != null)
                    {
                        newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.callback, skill), cardAttacker.cardOwnerID);
                    }
                    else if (action.origin.skillCallback != null)
                    {
                        newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.skillCallback, skill), cardAttacker.cardOwnerID);
                    }
                    else
                    {
                        newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(skill), cardAttacker.cardOwnerID);
                    }
                    // This snapshot for the skill action is taken here, before any health changes
                    // in this method.
                    newAction.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
                    extraActions.Add(newAction);
                }
                else if (!cardAttacker.doubleAttack && cardAttacker.readyToUse)
                {
                    // Second strike of a double attack: the card is now spent.
                    cardAttacker.SetCardReady(false);
                }

            }
            else
            {
                // Every other card is used up by a single attack.
                cardAttacker.SetCardReady(false);
            }

            Debug.Log("Check for tanosuke skill");
            // The card with ID FE0138 emits a skill 22 action and gains 1 attack before damage is
            // worked out, so the bonus already counts in this fight; for example, attack 3 becomes
            // 4. The increment is made on currentAttack itself, and nothing here undoes it.
            if (cardAttacker.GetCardID() == "FE0138")
            {
                //Event is called to trigger units health bar semi transparent red on client sides.(IGNORE_ATTACK)
                skill = new SkillStruct();
                skill.objectiveObjectID = cardAttacker.GetCardObjectID();
                skill.skillID = 22;
                UserAction newAction = null;

                if (action.origin.callback != null)
                {
                    newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.callback, skill), cardAttacker.cardOwnerID);
                }
                else if (action.origin.skillCallback != null)
                {
                    newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.skillCallback, skill), cardAttacker.cardOwnerID);
                }
                else
                {
                    newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(skill), cardAttacker.cardOwnerID);
                }
                newAction.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
                extraActions.Add(newAction);
                cardAttacker.currentAttack += 1;

            }


            // The overflow is taken from the defender's HP before any health changes: attack 7
            // against 4 HP gives 3, and attack 2 against 4 HP gives -2.
            int restDirectDamage = cardAttacker.currentAttack - cardDefender.GetCurrentValue(Card.FilterTypes.HP);
            Debug.Log("REST DIRECT DAMAGE:" + restDirectDamage);
            // Both cards hit each other: each takes the other's current attack, so damage is
            // mutual.
            cardAttacker.DecreaseHealth(cardDefender.currentAttack);
            cardDefender.DecreaseHealth(cardAttacker.currentAttack);

            Debug.Log("Reduced health. > check juggernaut");

            // Overflow reaches a player only when it is positive, the attacker has Juggernaut and
            // the defender is a Supporter; with 3 left over, the player opposite the attacker's
            // owner loses 3.
            if (restDirectDamage > 0 && cardAttacker.HasCardSkill(Card.CardSkillType.Juggernaut) && cardDefender.cardType == Card.CardType.Supporter)
            {
                // Any owner ID other than player one's counts as player two, so player one is then
                // the one damaged.
                if (cardAttacker.cardOwnerID == PlayerController.players[0].GetUserID())
                {
                    PlayerController.players[1].GetSession().DecreasePlayerHealth(restDirectDamage);
                }
                else
                {
                    PlayerController.players[0].GetSession().DecreasePlayerHealth(restDirectDamage);
                }
            }

            Debug.Log("Set latest match state");
            // Built after all damage has been applied, unlike the skill action snapshots created
            // above.
            action.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.players[0], PlayerController.players[1]);
            Debug.Log("check target death");
            Debug.Log("Origin currenthealth: " + cardAttacker.currentHealth);
            Debug.Log("target currenthealth: " + cardDefender.currentHealth);
            Debug.Log("Return dictionary");
            // Returns the skill actions created above; the attack action itself is updated in
            // place through its matchState.
            return extraActions;




        }

        /// <summary>
        /// Attack the specified action.
        /// </summary>
        /// <param name="action">Action.</param>
        public List<UserAction> AttackPlayer(UserAction action)
        {
            // target.directTarget must be set; it is dereferenced here for the log and compared
            // below to choose who takes damage.
            Debug.Log("Attack player: " + action.target.directTarget.GetUsername());
            //Certainly not an attack action if the reference of the action origin is null;
            Card cardAttacker = action.origin.cardObj;
            SkillStruct skill = null;
            List<UserAction> extraActions = new List<UserAction>();


            // Same two-strike readiness rules as in Attack for the card with ID FE0063.
            if (cardAttacker.GetCardID() == "FE0063")
            {
                if (cardAttacker.doubleAttack && cardAttacker.readyToUse)
                {

                    skill = new SkillStruct();
                    skill.objectiveObjectID = cardAttacker.GetCardObjectID();
                    skill.skillID = 24;


                    // Clearing the flag while leaving readyToUse set grants exactly one more
                    // attack.
                    cardAttacker.doubleAttack = false;
                    UserAction newAction = null;

                    // Callback preference matches Attack: plain callback, then SkillStruct
                    // callback, then none.
                    if (action.origin.callback != null)
                    {
                        newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.callback, skill), cardAttacker.cardOwnerID);
                    }
                    else if (action.origin.skillCallback != null)
                    {
                        newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.skillCallback, skill), cardAttacker.cardOwnerID);
                    }
                    else
                    {
                        newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(skill), cardAttacker.cardOwnerID);
                    }
                    // This snapshot is taken before the player's health changes.
                    newAction.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
                    extraActions.Add(newAction);

                }
                else if (!cardAttacker.doubleAttack && cardAttacker.readyToUse)
                {
                    cardAttacker.SetCardReady(false);
                }

            }
            else
            {
                cardAttacker.SetCardReady(false);
            }

            // As in Attack, FE0138 gains 1 attack before the hit, so a player struck by a 3-attack
            // card loses 4.
            if (cardAttacker.GetCardID() == "FE0138")
            {
                //Event is called to trigger units health bar semi transparent red on client sides.(IGNORE_ATTACK)
                Debug.Log("Tanosuke is attacking directly");
                skill = new SkillStruct();
                skill.objectiveObjectID = cardAttacker.GetCardObjectID();
                skill.skillID = 22;
                UserAction newAction = null;
                if (action.origin.callback != null)
                {
                    newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.callback, skill), cardAttacker.cardOwnerID);
                }
                else if (action.origin.skillCallback != null)
                {
                    newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(action.origin.skillCallback, skill), cardAttacker.cardOwnerID);
                }
                else
                {
                    newAction = new UserAction(ActionTypes.Skill, new ActionParticipant(skill), cardAttacker.cardOwnerID);
                }
                newAction.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
                extraActions.Add(newAction);
                // This increment lands before the damage below reads currentAttack.
                cardAttacker.currentAttack += 1;

            }
            Debug.Log("Direct damage: " + cardAttacker.currentAttack);
            // This is a reference comparison: only the exact players[0] object routes damage to
            // player one, and any other target object, including a player not in the list, damages
            // players[1].
            if (action.target.directTarget == PlayerController.players[0])
            {
                // The log computes the expected health before the decrease on the same line; for
                // example, 20 HP and 4 attack log 20 > 16.
                Debug.Log(PlayerController.players[0].GetUsername() + "'s HP: " + PlayerController.players[0].GetSession().GetHealth() + " > " + (PlayerController.players[0].GetSession().GetHealth() - cardAttacker.currentAttack)); PlayerController.players[0].GetSession().DecreasePlayerHealth(cardAttacker.currentAttack);
            }
            else
            {
                Debug.Log(PlayerController.players[1].GetUsername() + "'s HP: " + PlayerController.players[1].GetSession().GetHealth() + " > " + (PlayerController.players[1].GetSession().GetHealth() - cardAttacker.currentAttack));
                PlayerController.players[1].GetSession().DecreasePlayerHealth(cardAttacker.currentAttack);
            }

            Debug.Log(PlayerController.players[0].GetUsername() + "'s HP: " + PlayerController.players[0].GetSession().GetHealth());
            Debug.Log(PlayerController.players[1].GetUsername() + "'s HP: " + PlayerController.players[1].GetSession().GetHealth());




            // The snapshot is taken after the player's health drops.
            action.matchState = new LatestMatchState(FieldController.controller.GetBattlefieldState(), PlayerController.controller.GetPlayerList()[0], PlayerController.controller.GetPlayerList()[1]);
            return extraActions;



        }

        /// <summary>
        /// Deal direct damage to either supporter/attacker zone or via player target.
        /// </summary>
        /// <returns>The direct damage.</returns>
        /// <param name="skillStruct">Skill struct.</param>
        /// <param name="playerID">Player I.</param>
        public List<UserAction> DealDirectDamage(SkillStruct skillStruct, string playerID)
        {
            Debug.Log("------------- Deal direct damage start -------------");
            Card skillOrigin = FieldController.controller.GetCardByObjID(skillStruct.originObjectID);
            List<UserAction> extraActions = new List<UserAction>();
            Card skillTarget = null;
            Player skillPlayerTarget = null;
            BattlefieldZone skillFieldTarget = null;
            // The skill definition supplies the damage value; the struct only carries IDs.
            Skill skill = SkillController.skillController.GetSkill(skillStruct.skillID);

            // Skill 23 ignores the objective and skillValue and subtracts a fixed 5 from every
            // card in all four zones, on both players' sides alike.
            if (skill.skillID == 23)
            {
                for (int i = 0; i < FieldController.controller.GetPlayerOneAttacker().Count; i++)
                {
                    FieldController.controller.GetPlayerOneAttacker()[i].DecreaseHealth(5);
                }
                for (int i = 0; i < FieldController.controller.GetPlayerOneSupporter().Count; i++)
                {
                    FieldController.controller.GetPlayerOneSupporter()[i].DecreaseHealth(5);
                }
                for (int i = 0; i < FieldController.controller.GetPlayerTwoAttacker().Count; i++)
                {
                    FieldController.controller.GetPlayerTwoAttacker()[i].DecreaseHealth(5);
                }
                for (int i = 0; i < FieldController.controller.GetPlayerTwoSupporter().Count; i++)
                {
                    FieldController.controller.GetPlayerTwoSupporter()[i].DecreaseHealth(5);
                }
            }
            else if (skillStruct.objectiveObjectID != -100 && skillStruct.objectiveObjectID != -101 && skillStruct.objectiveObjectID != -200 && skillStruct.objectiveObjectID != -201 && skillStruct.objectiveObjectID != -202 && skillStruct.objectiveObjectID != -203)
            {
                //Its a card!
                Debug.Log("Target is a card.");
                // Any objective ID outside the six negative codes is looked up as a card object
                // ID; if the lookup returns null, skillTarget stays null and no card is damaged.
                skillTarget = FieldController.controller.GetCardByObjID(skillStruct.objectiveObjectID);

            }
            else
            {
                //Check for target
                if (skillStruct.objectiveObjectID == -100)
                {
                    //Targets the acting player's own side
                    if (playerID == PlayerController.players[0].GetUserID())
                    {
                        // -100 resolves to the acting player's own side, and the playerID string
                        // decides which side that is.
                        Debug.Log("Target is player one for player one.");
                        skillPlayerTarget = PlayerController.players[0];
                    }
                    else
                    {
                        Debug.Log("Target is player two for player two.");
                        skillPlayerTarget = PlayerController.players[1];
                    }

                }
                // -101 picks the acting player's opponent; as with -100, any playerID that is not
                // player one's counts as player two, so player one is then chosen.
                if (skillStruct.objectiveObjectID == -101)
                {
                    if (playerID == PlayerController.players[0].GetUserID())
                    {
                        Debug.Log("Target is player two for player one.");
                        skillPlayerTarget = PlayerController.players[1];
                    }
                    else
                    {
                        Debug.Log("Target is player one for player two.");
                        skillPlayerTarget = PlayerController.players[0];
                    }

                }
                // -200 to -203 select a whole zone: -200 and -201 the acting player's attacker and
                // supporter zones, -202 and -203 the opponent's attacker and supporter zones.
                if (skillStruct.objectiveObjectID == -200)
                {
                    if (playerID == PlayerController.players[0].GetUserID())
                    {
                        Debug.Log("Target is player one attack zone for player one.");
                        skillFieldTarget = FieldController.controller.GetPlayerOneAttackerZone();
                    }
                    else
                    {
                        Debug.Log("Target is player two attack zone for player two.");
                        skillFieldTarget = FieldController.controller.GetPlayerTwoAttackerZone();
                    }
                }
                if (skillStruct.objectiveObjectID == -201)
                {
                    if (playerID == PlayerController.players[0].GetUserID())
                    {
                        Debug.Log("Target is player one support zone for player one.");
                        skillFieldTarget = FieldController.controller.GetPlayerOneSupporterZone();
                    }
                    else
                    {
                        Debug.Log("Target is player two support zone for player two.");
                        skillFieldTarget = FieldController.controller.GetPlayerTwoSupporterZone();
                    }
                }
                if (skillStruct.objectiveObjectID == -202)
                {
                    if (playerID == PlayerController.players[0].GetUserID())
                    {
                        Debug.Log("Target is player two attack zone for player one.");
                        skillFieldTarget = FieldController.controller.GetPlayerTwoAttackerZone();
                    }
                    else
                    {
                        Debug.Log("Target is player one attack zone for player two.");
                        skillFieldTarget = FieldController.controller.GetPlayerOneAttackerZone();
                    }
                }
                if (skillStruct.objectiveObjectID == -203)
                {
                    if (playerID == PlayerController.players[0].GetUserID())
                    {
                        Debug.Log("Target is player two support zone for player one.");
                        skillFieldTarget = FieldController.controller.GetPlayerTwoSupporterZone();
                    }
                    else
                    {
                        Debug.Log("Target is player one support zone for player two.");
                        skillFieldTarget = FieldController.controller.GetPlayerOneSupporterZone();
                    }
                }

            }

            //Process by type.
            if (skillTarget != null)
            {
                Debug.Log("card.currentHealth " + skillTarget.currentHealth);
                Debug.Log("Deal damage value " + skill.skillValue);
                skillTarget.DecreaseHealth(skill.skillValue);
            }
            // At most one of the three targets is set above, and none after skill 23, so only one
            // kind of damage applies.
            if (skillPlayerTarget != null)
            {
                //Player reference has no other function yet.
                Debug.Log("Deal damage to player: " + skillPlayerTarget.GetUsername());
                skillPlayerTarget.GetSession().DecreasePlayerHealth(skill.skillValue);
            }
            if (skillFieldTarget != null)
            {
                Debug.Log("Deal damage to everything in zone: " + skillFieldTarget.zoneType + " of " + skillFieldTarget.ownerID);
                // Iterates over a copy of the zone's card list, so if DecreaseHealth removes a
                // card from the zone, the foreach enumerator is not invalidated.
                foreach (Card zoneCard in new List<Card>(skillFieldTarget.GetCards()))
                {
                    // Every card in the zone takes the full skill value; it is not split among
                    // them.
                    zoneCard.DecreaseHealth(skill.skillValue);
                }
            }

            Debug.Log("----------- Deal direct damage done -----------");
            return extraActions;


        }

    }
}
