/*
 * Lets the computer opponent use its supporter cards' skills during its turn, and holds the
 * helpers it uses to choose targets and cards. UseSkillRoutine is a coroutine that walks
 * supporterCards one at a time. It pauses between used skills and while match_GameLogic reports a
 * running action, then picks a target from the skill ID and aiBehavior and passes it to
 * SetTargetCard. SetTargetCard turns the target into a SkillStruct, registers it with
 * all_SkillController and executes it. The remaining helpers compare card stats on the shared
 * field lines or in the hand and return a card, a list or a flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static NorriFen.Card;

public partial class match_AI : all_Player
{
    /// <summary>
    /// Runs one AI skill phase. Each supporter card gets one chance: it needs a Support skill that
    /// all_SkillController can resolve, must be ready and not stunned, and its skill must be ready.
    /// Otherwise only a debug line is logged and the loop moves on. After the loop the routine
    /// always hands over to aiStateManager, so the state machine advances even when no skill was
    /// used.
    /// </summary>
    private IEnumerator UseSkillRoutine()
    {
		GetLatestBattlefieldState ();
		Debug.Log ("Use skill routine > Supporter cards: " + supporterCards.Count);
		bool didAnything = false;
		// Inside the switch below, continue and break lead to the same place because nothing
		// follows the switch in the loop body. Both simply move on to the next supporter card.
		for (int i = 0; i < supporterCards.Count; i++) {
			Debug.Log("Use skill routine before while. did anything? : " + didAnything);
			// A skill used for the previous card is followed by yieldWaitBeforeNextStep so that
			// actions do not fire back to back. The flag is then cleared, so the pause happens
			// once per used skill.
			if(didAnything){
				yield return yieldWaitBeforeNextStep;
				didAnything = false;
			}
			// Polls once per frame until the game logic has no running action, so a new skill is
			// never targeted while the previous one is still being resolved.
			while (match_GameLogic.GameLogic.IsActionRunning ()) {
				if(all_GameSettings.GameSettings.debugAI && ActionController.controller.currentAction != null) {Debug.Log("Waiting in use skill routine for " + ActionController.controller.currentAction.actionType);}
				yield return null;
			}

			Debug.Log("Start checking first support card: " + supporterCards[i].card.cardname);
			if(all_GameSettings.GameSettings.debugAI){Debug.Log("Check supporter card " + i);}

            // skill stays null when the card has no Support skill or when GetSkill returns nothing
            // for the ID; the card is then skipped.
            all_Skill skill = null;
            if (supporterCards[i].card.HasCardSkill(CardSkillType.Support))
            {
                skill = all_SkillController.Skillcontroller.GetSkill(supporterCards[i].card.GetCardSkill(CardSkillType.Support).skillID);
            }

            if(skill != null)
            {
                // Being ready and not stunned is checked before the skill's own readiness. Failing
                // either check only logs in debug mode.
                if(supporterCards[i].card.IsReadyToUse() && !supporterCards[i].card.IsStunned())
                {
                    if(supporterCards[i].card.IsSkillReady())
                    {
                        if (all_GameSettings.GameSettings.debugAI) { Debug.Log ("> SkillSwitch"); }
						// Skill IDs are grouped by how the AI picks a target. Any ID not listed
						// here only logs in debug mode.
						switch(skill.GetSkillID())
						{
						// These IDs are handled as damage skills: GetSkillValue is compared with
						// the local player's health and is passed as the damage amount to the
						// FindBest...ForDD helpers.
						case 0:
						case 1:
						case 2:
						case 31:
						case 37:
						case 41:
						case 94:
							if(all_GameSettings.GameSettings.debugAI){Debug.Log("(Ai) skillID = " + skill.GetSkillID());}
							// aiBehavior decides which player zone is tried first. All three
							// behaviours start with the same lethal-damage check against the local
							// player's health.
							switch(aiBehavior)
							{
							case AiBehavior.Normal:
    							Debug.Log("Behaviour normal");
                                // The lethal check comes first. With a skill value of 5 and the
                                // player at 5 health, the player is hit directly, whatever the
                                // random roll would have chosen.
                                if(skill.GetSkillValue() >= all_PlayerController.localPlayer.GetSessionInfo().GetHealth())
                                {
                                    Debug.Log("Player as target");
                                    SetTargetCard(match_UiController.controller.playerTarget.gameObject, supporterCards[i], skill);
                                    didAnything = true;
                                }
                                else
                                {
                                    // With int bounds, Random.Range returns 0..99 here. About 40%
                                    // of rolls try a player attacker, 30% try a player supporter
                                    // and 30% hit the player directly. If the chosen zone is empty
                                    // or no card is found, the skill is not used for this card,
                                    // and no other zone is tried.
                                    int rnd = Random.Range(0, 100);
                                    if (rnd < 40)
                                    {
                                        if (match_FieldController.fieldController.GetCardCountPlayerAttacker() > 0)
                                        {
                                            //assign direct target
                                            if(all_GameSettings.GameSettings.debugAI){Debug.Log("<b>(AI)</b> Set target: player card in attack zone");}
											// The helper gets the skill value as damage and false
											// as the second argument. If it returns null, this
											// branch leaves the card unused.
											match_CardBattlefield tCard = FindBestAttackerPlayerForDD (skill.GetSkillValue (), false);
											if (tCard != null) {
												SetTargetCard (tCard.gameObject, supporterCards [i], skill);
												didAnything = true;
												continue;
											}
                                        }
									} else if (rnd >= 40 && rnd < 70) {
										// The supporter branch also requires the AI to have at
										// least one attacker of its own in attackerCards.
										if (attackerCards.Count > 0 && match_FieldController.fieldController.GetCardCountPlayerSupporter () > 0) {
											//assign direct target
											if (all_GameSettings.GameSettings.debugAI) {
												Debug.Log ("<b>(AI)</b> Set target: player card in support zone");
											}
											match_CardBattlefield tCard = FindBestSupporterPlayerForDD (skill.GetSkillValue (), false);
											if (tCard != null) {
												SetTargetCard (tCard.gameObject, supporterCards [i], skill);
												didAnything = true;
												continue;
											}
										}
									} else{
                                        //direct
										if(all_GameSettings.GameSettings.debugAI){Debug.Log("<b>(AI)</b> Set target: player direct");}
										SetTargetCard(match_UiController.controller.playerTarget.gameObject, supporterCards[i], skill);
										didAnything = true;
										continue;
									}
								}
								// Reached when a random branch found no target; didAnything stays
								// false for this card.
								break;
							// Defensive tries the player's attack zone first, then the support
							// zone, then the player. Each step is tried only when the zone before
							// it is empty. A non-empty zone where no fitting card is found ends
							// the attempt with nothing used.
							case AiBehavior.Defensive:
								Debug.Log("Behaviour Defensive");
								if(skill.GetSkillValue() >= all_PlayerController.localPlayer.GetSessionInfo().GetHealth())
								{
									Debug.Log("Player as target");
									SetTargetCard(match_UiController.controller.playerTarget.gameObject, supporterCards[i], skill);
									didAnything = true;
									continue;
								}
								if (match_FieldController.fieldController.GetCardCountPlayerAttacker () > 0) {
									//assign direct target
									if(all_GameSettings.GameSettings.debugAI){Debug.Log("<b>(AI)</b> Set target: player card in attack zone");}
									match_CardBattlefield tCard = FindBestAttackerPlayerForDD (skill.GetSkillValue (), false);
									if(tCard != null){
										SetTargetCard (tCard.gameObject, supporterCards [i], skill);
										didAnything = true;
										continue;										
									}
								} else if (match_FieldController.fieldController.GetCardCountPlayerSupporter () > 0) {
									match_CardBattlefield tCard = FindBestSupporterPlayerForDD (skill.GetSkillValue (), false);
									if(tCard != null){
										SetTargetCard (tCard.gameObject, supporterCards [i], skill);
										didAnything = true;
										continue;
									}
								} else {
									SetTargetCard (match_UiController.controller.playerTarget.gameObject, supporterCards [i], skill);
									didAnything = true;
									continue;
								}
                                break;
							// Offensive uses the same lethal check and fallback rule as Defensive,
							// but in the reverse zone order: the player's support zone, then the
							// attack zone, then the player.
							case AiBehavior.Offensive:
								Debug.Log("Behaviour Offensive");
								if(skill.GetSkillValue() >= all_PlayerController.localPlayer.GetSessionInfo().GetHealth())
								{
									Debug.Log("Player as target");
									SetTargetCard(match_UiController.controller.playerTarget.gameObject, supporterCards[i], skill);
									didAnything = true;
									continue;
								}
								if (match_FieldController.fieldController.GetCardCountPlayerSupporter () > 0) {
									//assign direct target
									if(all_GameSettings.GameSettings.debugAI){Debug.Log("<b>(AI)</b> Set target: player card in support zone");}
									match_CardBattlefield tCard = FindBestSupporterPlayerForDD (skill.GetSkillValue (), false);
									if(tCard != null){
										SetTargetCard (tCard.gameObject, supporterCards [i], skill);
										didAnything = true;
										continue;
									}
								} else if (match_FieldController.fieldController.GetCardCountPlayerAttacker () > 0) {
									match_CardBattlefield tCard = FindBestAttackerPlayerForDD (skill.GetSkillValue (), false);
									if(tCard != null){
										SetTargetCard (tCard.gameObject, supporterCards [i], skill);
										didAnything = true;
										continue;
									}
								} else{
									SetTargetCard(match_UiController.controller.playerTarget.gameObject, supporterCards[i], skill);
									didAnything = true;
									continue;
								}
								break;
							}
							break;
						// didAnything takes TryUseBaro's result directly, so it reports whether
						// that call acted for this card.
						case 23:
                            if (skill.GetSkillID() == 23)
                            {
                                didAnything = TryUseBaro(supporterCards[i]);
                            }
							break;
						// ShouldStun chooses the target. When it returns null, the card keeps its
						// skill unused.
						case 3://stun
							if (skill.GetSkillID() == 3) {
								match_CardBattlefield stunTarget = ShouldStun ();
								if(stunTarget != null){
									SetTargetCard (stunTarget.gameObject, supporterCards [i], skill);
									didAnything = true;
								}
							}
                            break;
                        case 24:
                            match_CardBattlefield targetCard = GetAttackerCardByValue(FilterTypes.DMG, SortingOrder.DESCENDING);

                            break;
                        case 6:
                            //heal
                            match_CardBattlefield healTargetCardAttacker = null;
                            match_CardBattlefield healTargetCardSupporter = null;
                            // Targets enemyTarget when GetHealth is below a roll of 0..10, or when
                            // neither heal finder returns a card for the argument 2. Example: at
                            // health 3 the roll beats 3 for the values 4..10, so 7 of 11 rolls
                            // pick enemyTarget. At health 10 or more, the roll alone never
                            // triggers this branch.
                            if (GetSessionInfo().GetHealth() < Random.Range(0, 11) || (FindBestAttackCardToHeal(2) == null && FindBestSupportCardToHeal(2) == null))
                            {
								SetTargetCard(match_UiController.controller.enemyTarget.gameObject, supporterCards[i], skill);
								didAnything = true;
								continue;
							}
                            // Both finders are called again here, because the earlier calls only
                            // tested for null. When both return a card, a 50/50 roll decides
                            // between them; otherwise whichever one exists is used.
                            healTargetCardAttacker = FindBestAttackCardToHeal(2);
                            healTargetCardSupporter = FindBestSupportCardToHeal(2);
                            if (healTargetCardAttacker != null && healTargetCardSupporter != null)
                            {
                                if (Random.Range(0, 100) < 50)
                                {
                                    SetTargetCard(healTargetCardAttacker.gameObject, supporterCards[i], skill);
                                    didAnything = true;
                                    continue;
								}
                                else
                                {
									SetTargetCard(healTargetCardSupporter.gameObject, supporterCards[i], skill);
									didAnything = true;
									continue;
								}
                            } else if(healTargetCardAttacker!=null)
                            {
								SetTargetCard(healTargetCardAttacker.gameObject, supporterCards[i], skill);
								didAnything = true;
								continue;
							} else
                            {
                                if(healTargetCardSupporter != null)
                                {
									SetTargetCard(healTargetCardSupporter.gameObject, supporterCards[i], skill);
									didAnything = true;
									continue;
								}
                            }
							break;
						default:
							if(all_GameSettings.GameSettings.debugAI){Debug.Log("no case found");}
							break;
						}//end switch
                    }
                    else { if (all_GameSettings.GameSettings.debugAI) { Debug.Log ("> skill not ready"); } }
                }
                else { if (all_GameSettings.GameSettings.debugAI) { Debug.Log ("> not ready to use"); } }
            } else { if (all_GameSettings.GameSettings.debugAI) { Debug.Log ("> skill == null"); } }
        }
		// The last used skill gets the same pause as the earlier ones before the next AI state
		// begins.
		if(didAnything){
			yield return yieldWaitBeforeNextStep;
			didAnything = false;
		}
		// Advancing the state is what moves the AI on, and it happens whether or not any skill was
		// used.
		aiStateManager.NextAiState();
		yield return null;
    }

    #region Utilities

    /// <summary>
    /// Returns the player's alive card, from either line, that the damage would finish
    /// (currentHealth &lt;= damageValue) and that has the highest currentAttack. The attacker line
    /// is scanned first, and a later card replaces the pick only with strictly higher attack, so
    /// ties keep the earlier card. Example: damage 3, attacker A (hp 2, atk 4), supporter B (hp 3,
    /// atk 4), supporter C (hp 5, atk 9). C survives and B only ties A, so A is returned. Returns
    /// null when no card qualifies.
    /// </summary>
    private match_CardBattlefield FindStrongestCardCanDestroy(int damageValue)
    {
        match_CardBattlefield aCard = null;
        for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count; i++)
        {
            if(match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentHealth <= damageValue)
            {
                if(aCard == null)
                {
                    aCard = match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i];
                }
                else
                {
                    if(aCard.card.currentAttack < match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentAttack)
                    {
                        aCard = match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i];
                    }
                }
            }
        }
        for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
        {
            if(match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentHealth <= damageValue)
            {
                if(aCard == null)
                {
                    aCard = match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i];
                }
                else
                {
                    if(aCard.card.currentAttack < match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentAttack)
                    {
                        aCard = match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i];
                    }
                }
            }
        }
        return aCard;
    }

    /// <summary>
    /// Collects hand cards whose rarity ranks below Common in the CardRarityTypes order, that are
    /// not artefacts and whose currentCost is at most 1. After sorting by cost it returns the
    /// cheapest one, or null when none match.
    /// </summary>
    private match_CardHand TryGetCheapTriggerCard()
    {
        List<match_CardHand> cardsInHand = new List<match_CardHand>();
        for(int i = 0; i < GetSessionInfo().listOfCardsInHand.Count; i++)
        {
            if (GetSessionInfo().listOfCardsInHand[i].card.rarity < CardRarityTypes.Common && !GetSessionInfo().listOfCardsInHand[i].card.isArtefact && GetSessionInfo().listOfCardsInHand[i].card.currentCost <= 1)
            {
                cardsInHand.Add(GetSessionInfo().listOfCardsInHand[i]);
            }
        }
        SortList(ref cardsInHand, SortingOrder.ASCENDING, FilterTypes.COST);
        if(cardsInHand.Count > 0)
        {
            return cardsInHand[0];
        }
        return null;
    }

    /// <summary>
    /// Returns true as soon as any alive player attacker has currentHealth at or below damageValue.
    /// Returns false when no such card exists, including when the line is empty.
    /// </summary>
    private bool CanDestroyAttackerWithArtefact(int damageValue)
    {
        for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count; i++)
        {
            if(match_FieldController.fieldController.playerAttackerLine.GetAliveCards()[i].card.currentHealth <= damageValue)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test as the attacker version, applied to the player's supporter line.
    /// </summary>
    private bool CanDestroySupporterWithArtefact(int damageValue)
    {
        for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count; i++)
        {
            if(match_FieldController.fieldController.playerSupporterLine.GetAliveCards()[i].card.currentHealth <= damageValue)
            {
                return true;
            }
        }
        return false;
    }

    //returns card with highest value (sorting order = descending)
    private match_CardHand GetBestCard(ref List<match_CardHand> cards, FilterTypes priority)
    {
        // Only cards whose cost fits the current quantum are considered. The one with the highest
        // GetCurrentValue(priority) wins, and a later card replaces it only with a strictly higher
        // value, so ties keep the first. Returns null when nothing is affordable.
        match_CardHand returnCard = null;
        for(int i = 0; i < cards.Count; i++)
        {
            if(returnCard == null)
            {
                if(cards[i].cost <= GetSessionInfo().GetQuantum())
                {
                    returnCard = cards[i];
                }
            }
            else
            {
                if(cards[i].cost <= GetSessionInfo().GetQuantum() && returnCard.GetCurrentValue(priority) < cards[i].GetCurrentValue(priority))
                {
                    returnCard = cards[i];
                }
            }
        }
        return returnCard;
    }

    /// <summary>
    /// Picks cards greedily by cost. After an ascending sort, each card that still fits the
    /// remaining quantum is taken and its cost subtracted. Example: quantum 5 with costs 1, 2 and 3
    /// gives 1 and 2 (2 left), and 3 is skipped. The sort goes through the ref parameter, so the
    /// caller's list comes back in ascending cost order.
    /// </summary>
    private List<match_CardHand> GetAsManyAsPossible(ref List<match_CardHand> cards)
    {
        SortList(ref cards, SortingOrder.ASCENDING, FilterTypes.COST);
        List<match_CardHand> returnCards = new List<match_CardHand>();
        int quantum = GetSessionInfo().GetQuantum();
        for(int i = 0; i < cards.Count; i++)
        {
            if(cards[i].cost <= quantum)
            {
                returnCards.Add(cards[i]);
                quantum -= cards[i].cost;
            }
        }
        return returnCards;
    }

    /// <summary>
    /// Removes the first occurrence of card and appends it at the end of the list. If card was not
    /// in the list, it is still appended.
    /// </summary>
    private void MoveCardToBeginning(ref List<match_CardHand> cards, match_CardHand card)
    {
        cards.Remove(card);
        cards.Add(card);
    }

    /// <summary>
    /// Rotates the list by one so that the first card goes to the end. The list must not be empty,
    /// because cards[0] throws on an empty list.
    /// </summary>
    private void MoveCurrentCardToEnd(ref List<match_CardHand> cards)
    {
        match_CardHand aCard = cards[0];
        cards.Remove(aCard);
        cards.Insert(cards.Count, aCard);
    }

    #region AI Centralized Card Targeting
    /// <summary>
    /// Turns a chosen GameObject into a skill use. Scene objects with the fixed names below map to
    /// negative sentinel IDs; any other object must carry a match_Card, whose card object ID is
    /// used. The struct then takes one of two paths, is registered with EnqueueSkillStruc and is
    /// executed by its skillStructID. A null target only logs in debug mode.
    /// </summary>
    void SetTargetCard(GameObject target, match_Card originCard, all_Skill skill)
    {
        if (target != null)
        {
            if(all_GameSettings.GameSettings.debugAI){Debug.Log("(AI) Set as target: " + target.name + " for skillID: " + skill.GetSkillID() + " from: " + originCard.name + " card objID: " + originCard.card.cardObjectID);}
            SkillStruct aInfo = new SkillStruct();
            aInfo.originObjectID = originCard.card.GetCardObjectID();

			// Names are compared exactly, so any object whose name differs goes to the last branch
			// and is read as a card.
			if (target.name == "PlayerPosition") {
				aInfo.objectiveObjectID = -100;
			} else if (target.name == "EnemyProfile") {
				aInfo.objectiveObjectID = -101;
			} else if (target.name == "Battleground_PlayerAttacker") {
                aInfo.objectiveObjectID = -200;
			} else if (target.name == "Battleground_PlayerSupporter") {
                aInfo.objectiveObjectID = -201;
			} else if (target.name == "BattleGround_EnemyAttacker") {
                aInfo.objectiveObjectID = -202;
			} else if (target.name == "BattleGround_EnemySupporter") {
                aInfo.objectiveObjectID = -203;
			} else {
				aInfo.objectiveObjectID = target.GetComponent<match_Card> ().card.GetCardObjectID();
			}

			aInfo.skillID = skill.GetSkillID ();
			//check if player places card, if so -> add generated action
			if (!originCard.isArtefact && skill.GetIsSummon () && originCard.card.placedType == PlacedType.Summoned) {
				// For a summoned non-artefact card with a summon skill, a generated Skill action
				// is added through AddGeneratedActionFirst. That action runs MakeSummonFX with
				// this struct under the local player's user ID. Other skills go straight to
				// SkillSelected with the objective ID.
				Debug.Log ("(AI) Add generated action first");
				ActionController.controller.AddGeneratedActionFirst (
					new UserAction (ActionTypes.Skill, 
						new ActionParticipant(all_SkillController.Skillcontroller.MakeSummonFX, aInfo)
						, all_PlayerController.localPlayer.GetUserID(), false), "matchAi");
			} else { 
				Debug.Log ("(AI) Skill selected");
				all_SkillController.Skillcontroller.SkillSelected (aInfo.skillID, originCard, null, -999, null, aInfo.objectiveObjectID);
			}
            Debug.Log("objective object ID: " + aInfo.objectiveObjectID);
            // The skill controller's selected target and found flag are set on both paths, before
            // the struct is enqueued.
            all_SkillController.Skillcontroller.selectedSkillTarget = target;
			all_SkillController.Skillcontroller.foundAtarget = true;
			// EnqueueSkillStruc returns the stored entry, and its skillStructID is copied back so
			// that ExecuteSkill below runs with that same ID.
			aInfo.skillStructID = all_SkillController.Skillcontroller.EnqueueSkillStruc (aInfo).skillStructID;

			all_SkillController.Skillcontroller.ExecuteSkill(aInfo.skillStructID);
			Debug.Log("ai struct ID: " + aInfo.skillStructID);
        }
        else { if (all_GameSettings.GameSettings.debugAI) { Debug.Log("Didn't find a target for skillID: " + skill.GetSkillID()); } }
    }
    /// <summary>
    /// Targets a player instead of a card. The origin is set on match_GameLogic before the
    /// destination, and nothing is set unless both arguments are non-null.
    /// </summary>
    void SetTargetCard(all_Player target, match_Card originCard)
    {
        if(target!=null && originCard != null)
        {
            if(all_GameSettings.GameSettings.debugAI){Debug.Log("(AI) Set as target: " + target.player.GetUsername() + " from: " + originCard.name);}
			match_GameLogic.GameLogic.SetOrigin(originCard.card.GetCardObjectID(), originCard);
			match_GameLogic.GameLogic.SetDestination (target, "match_AI:1713");
        }
        else { if (all_GameSettings.GameSettings.debugAI) { Debug.Log("Didn't find a target for card: " + (originCard != null ? originCard.card.GetCardname() : "null")); } }
    }
    /// <summary>
    /// Card-to-card version of the overload above, with the same origin-then-destination order. A
    /// null argument is ignored without any log.
    /// </summary>
    void SetTargetCard(match_CardBattlefield targetCard, match_Card originCard)
    {
       
        if (targetCard!=null && originCard != null)
        {
            if(all_GameSettings.GameSettings.debugAI){Debug.Log("(AI) Set as target: " + targetCard.card.GetCardname() + " from: " + originCard.name);}
            
			match_GameLogic.GameLogic.SetOrigin(originCard.card.GetCardObjectID(), originCard);
			match_GameLogic.GameLogic.SetDestination(targetCard.card.GetCardObjectID(), targetCard, "match_AI:4362");
        }
	}

    #endregion

    #region General Filtering, Selecting and Setting

    /// <summary>
    /// Picks one line to search according to preferedZone and returns that line's first alive card
    /// whose GetCurrentValue(filterType) passes the comparison with value. The first line that
    /// holds any cards is chosen, even when all of them are dead.
    /// </summary>
    private match_CardBattlefield FindAICardWithMatchingValue(int value, FilterTypes filterType, Equality matchingType, PreferedZone preferedZone)
    {
        BfCardContainer container = null;
        // Attacker preference order: enemy attacker, enemy supporter, player attacker, player
        // supporter.
        if(preferedZone == PreferedZone.Attacker)
        {
            if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.enemyAttackerLine;
            }
            else if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.enemySupporterLine;
            }
            else if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.playerAttackerLine;
            }
            else if(match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.playerSupporterLine;
            }
        }
        else
        {
            // Otherwise the order is enemy supporter, then enemy attacker, then the same two
            // player lines.
            if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.enemySupporterLine;
            }
            else if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.enemyAttackerLine;
            }
            else if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.playerAttackerLine;
            }
            else if(match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
            {
                container = match_FieldController.fieldController.playerSupporterLine;
            }
        }

        if(container != null)
        {
            for(int i = 0; i < container.GetCards().Count; i++)
            {
                // Cards with currentHealth at 0 or below are skipped, even though they still count
                // toward GetCards.
                if(container.GetCards()[i].card.currentHealth > 0)
                {
                    switch(matchingType)
                    {
                        case Equality.Equals:
                            if(container.GetCards()[i].card.GetCurrentValue(filterType) == value)
                            {
                                return container.GetCards()[i];
                            }
                            break;
                        case Equality.Greater:
                            if(container.GetCards()[i].card.GetCurrentValue(filterType) > value)
                            {
                                return container.GetCards()[i];
                            }
                            break;
                        case Equality.Less:
                            if(container.GetCards()[i].card.GetCurrentValue(filterType) < value)
                            {
                                return container.GetCards()[i];
                            }
                            break;
                        case Equality.GreaterEquals:
                            if(container.GetCards()[i].card.GetCurrentValue(filterType) >= value)
                            {
                                return container.GetCards()[i];
                            }
                            break;
                        case Equality.LessEquals:
                            if(container.GetCards()[i].card.GetCurrentValue(filterType) <= value)
                            {
                                return container.GetCards()[i];
                            }
                            break;
                    }
                }
            }
        }
        // If the preferred search finds nothing, the result is random. One of the non-empty lines
        // among all four is chosen, then a random alive card from it. When that line holds only
        // dead cards, null is returned without trying another line.
        List<BfCardContainer> containers = new List<BfCardContainer>();
        if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
        {containers.Add(match_FieldController.fieldController.playerAttackerLine);}
        if(match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
        {containers.Add(match_FieldController.fieldController.playerSupporterLine);}
        if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
        {containers.Add(match_FieldController.fieldController.enemyAttackerLine);}
        if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 0)
        {containers.Add(match_FieldController.fieldController.enemySupporterLine);}
        if(containers.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so every index from 0 to
            // Count-1 can be picked.
            int index = UnityEngine.Random.Range(0, containers.Count);
            if(containers[index].GetCards().Count > 0)
            {
                List<match_CardBattlefield> cards = new List<match_CardBattlefield>();
                for(int i = 0; i < containers[index].GetCards().Count; i++)
                {
                    if(containers[index].GetCards()[i].card.currentHealth > 0)
                    {
                        cards.Add(containers[index].GetCards()[i]);
                    }
                }
                if(cards.Count > 0)
                {
                    return  cards[UnityEngine.Random.Range(0, cards.Count)];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Searches only the enemy attacker line (for PreferedZone.Attacker) or the enemy supporter
    /// line (otherwise), with no fallback to other lines. Returns the first alive card that passes
    /// the main test and, when optFilter is set, the optional test as well. Returns null if no card
    /// passes, or if matchingType is Invalid, which no case handles.
    /// </summary>
    private match_CardBattlefield TryFindAiCardWithMatchingValue(int value, FilterTypes filterType, Equality matchingType, PreferedZone preferedZone, FilterTypes optFilter = FilterTypes.Invalid, int optValue = 0, Equality optEquality = Equality.Invalid)
    {
        BfCardContainer container = null;
        if(preferedZone == PreferedZone.Attacker)
        {
            container = match_FieldController.fieldController.enemyAttackerLine;
        }
        else
        {
            container = match_FieldController.fieldController.enemySupporterLine;
        }

        // Example: value 2, FilterTypes.DMG, GreaterEquals, optFilter COST, optEquality Less,
        // optValue 3. A card with damage 4 and cost 5 fails the second test, so the scan goes on.
        // A later card with damage 2 and cost 1 passes both tests and is returned.
        for(int i = 0; i < container.GetCards().Count; i++)
        {
            if(container.GetCards()[i].card.currentHealth > 0)
            {
                // Every case applies the same optional second test; only the main comparison
                // differs.
                switch(matchingType)
                {
                    case Equality.Equals:
                        if(container.GetCards()[i].card.GetCurrentValue(filterType) == value)
                        {
                            // When a second filter is given, its value is compared against
                            // optValue. If optEquality is NONE, the first card that
                            // passes the main test ends the search with null.
                            if(optFilter != FilterTypes.Invalid)
                            {
                                switch(optEquality)
                                {
                                    case Equality.Equals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Greater:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.GreaterEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Less:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.LessEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    default:
                                        return null;
                                }
                            }
                            else
                            {
                                return container.GetCards()[i];
                            }
                        }
                        break;
                    case Equality.Greater:
                        if(container.GetCards()[i].card.GetCurrentValue(filterType) > value)
                        {
                            if(optFilter != FilterTypes.Invalid)
                            {
                                switch(optEquality)
                                {
                                    case Equality.Equals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Greater:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.GreaterEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Less:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.LessEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    default:
                                        return null;
                                }
                            }
                            else
                            {
                                return container.GetCards()[i];
                            }
                        }
                        break;
                    case Equality.GreaterEquals:
                        if(container.GetCards()[i].card.GetCurrentValue(filterType) >= value)
                        {
                            if(optFilter != FilterTypes.Invalid)
                            {
                                switch(optEquality)
                                {
                                    case Equality.Equals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Greater:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.GreaterEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Less:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.LessEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    default:
                                        return null;
                                }
                            }
                            else
                            {
                                return container.GetCards()[i];
                            }
                        }
                        break;
                    case Equality.Less:
                        if(container.GetCards()[i].card.GetCurrentValue(filterType) < value)
                        {
                            if(optFilter != FilterTypes.Invalid)
                            {
                                switch(optEquality)
                                {
                                    case Equality.Equals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Greater:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.GreaterEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Less:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.LessEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    default:
                                        return null;
                                }
                            }
                            else
                            {
                                return container.GetCards()[i];
                            }
                        }
                        break;
                    case Equality.LessEquals:
                        if(container.GetCards()[i].card.GetCurrentValue(filterType) <= value)
                        {
                            if(optFilter != FilterTypes.Invalid)
                            {
                                switch(optEquality)
                                {
                                    case Equality.Equals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) == optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Greater:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) > optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.GreaterEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) >= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.Less:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) < optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    case Equality.LessEquals:
                                        if(container.GetCards()[i].card.GetCurrentValue(optFilter) <= optValue)
                                        {
                                            return container.GetCards()[i];
                                        }
                                        break;
                                    default:
                                        return null;
                                }
                            }
                            else
                            {
                                return container.GetCards()[i];
                            }
                        }
                        break;
                }
            }
        }
        // Reached when no alive card in the line passed the tests, which includes an empty line.
        return null;
    }

    #endregion

#endregion

}
