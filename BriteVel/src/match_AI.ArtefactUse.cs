/*
 * Picks a target for an artefact card that the AI wants to play, and reports whether it found one.
 * UseArtefact first resolves the skill, falling back to the card's Summon skill when none is
 * passed. It then switches on aiBehavior and, inside each behaviour, runs an else-if chain on the
 * skill ID. That chain reads the four battlefield lines from match_FieldController, plus session
 * data such as health, deck count, hand count and graveyard. A chosen line, card or player is
 * handed to SetTargetCard and true is returned; a branch that finds nothing falls through to
 * return false. Two fields outlive a single call: globalRnd is written by one skill's tie roll and
 * read by another skill without rolling, and aiIsUsingStunArtefact is raised before the last
 * ShouldStun call on some paths and is not reset in this method.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using static NorriFen.Card;
using DorvaTor;

public partial class match_AI : all_Player
{
	// - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	// - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	//									Use Artefact
	// - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	// - - - - - - - - - - - - - - - - - - - - - - - - - - - -

	private bool UseArtefact(match_CardHand artefactToUse, all_Skill skill)
	{
		// This log runs on every call, whatever the debugAI setting; the per-behaviour log just
		// below is printed only when debugAI is on.
		Debug.Log("<b>(AI) USE ARTEFACT()</b>");
		// A null skill means the caller did not pick one, so the card's BATTLE skill is looked up
		// by its ID. Every branch below needs skill to be non-null, for GetSkillID and for
		// SetTargetCard.
		if( skill == null ) skill = all_SkillController.Skillcontroller.GetSkill( artefactToUse.card.GetCardSkill(NorriFen.Card.CardSkillType.Summon).skillID );

		// All three behaviour cases run the same per-skill rules; the zone choice for Cross Zone
		// Belt is the only place aiBehavior is read again. A change to one case's rules must be
		// copied to the other two, or the behaviours will drift apart.
		switch(this.aiBehavior) 
		{ 
		// ==========================================================================
		// ==========================================================================
		//									NORMAL BEHAVIOR
		// ==========================================================================
		// ==========================================================================

		case AiBehavior.Normal:
			// Skill IDs are tested as a chain of else-ifs, so only the first matching ID runs. Any
			// ID not listed here reaches the final else, where every path sets a target and
			// returns true. A new skill therefore needs its own branch in this chain, or it gets
			// the default direct-damage handling.
			if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Artefact normal behaviour:</b>");
			// Skill 35 targets a whole player line, never a single card, by passing the line's
			// GameObject to SetTargetCard. The attacker line is tested first, and the supporter
			// line is tried only when the attacker test fails.
			if( skill.GetSkillID() == 35 ) 
			{
				// The six counters are local to this branch and start at 0 on every call. The
				// attacker set and the supporter set are filled by two separate loops, and both
				// sets are only compared in the final tests.
				int totalDmgAtt  = 0;
				int numberOfKillAtt = 0;
				int attPotentialKill = 0;
				int totalDmgSup = 0;
				int numberOfKillSup = 0;
				int supPotentialKill = 0;
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) 
				{
					// Each card adds the 2 damage this skill is scored with, whether or not the
					// card dies.
					attPotentialKill += 2;
					// A card counts as killed when 2 damage takes it to 0 or below, that is, when
					// its health is at most 2. Its attack is added to the damage that killing it
					// removes.
					if(match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentHealth-2 <= 0)
					{ 
						// totalDmgAtt sums the current attack of the killable attackers only.
						// Example: killable attackers with attack 1 and 3 give 4, which alone
						// meets the attacker test below, even if no other attacker is on the
						// field.
						totalDmgAtt += match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentAttack; 
						numberOfKillAtt ++; 
					}
				}
				
				// The supporter loop uses the same 2-damage kill test as the attacker loop. Its
				// counts feed the else-if below and also the numberOfKillSup == 0 clause of the
				// attacker test, so supporters can block the attacker line from being picked.
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i ++) 
				{
					supPotentialKill += 2;
					if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentHealth-2 <= 0) 
					{ 
						totalDmgSup += match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentAttack; 
						numberOfKillSup ++; 
					}
				}
				
				// && binds tighter than ||, so the last test is (attPotentialKill > 2 &&
				// numberOfKillSup == 0). attPotentialKill grows by 2 per card, so "> 2" means at
				// least two attackers. Example: attackers with health 1, 2, 5 and attack 3, 2, 4
				// give numberOfKillAtt = 2, so the attacker line is picked.
				if(numberOfKillAtt >= 2 || totalDmgAtt >= 4 || attPotentialKill > 2 && numberOfKillSup == 0) 
				{ 
					SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); 
					
					return true; 
				}
				else if( numberOfKillSup >= 1 || totalDmgSup >= 3 || supPotentialKill > 2 ) 
				{ 
					// This is reached only when the attacker test failed. Example: one player
					// attacker with health 4 and two supporters with health 5 give
					// attPotentialKill = 2, so the attacker test fails, and supPotentialKill = 4
					// picks the supporter line.
					SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); 
					
					return true; 
				} 
			}
			else if( skill.GetSkillID() == 77 )                 // skill die bombe heißt
			{
				// Skill 77 walks the enemy attackers in line order and takes the first Machine
				// card with attack 3 or more; the enemy supporter line is never searched. When no
				// attacker matches, the loop ends, the branch is left and false is returned.
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++) 
				{
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack >= 3 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.race == RaceType.Machine) 
					{ 
						// The single card's GameObject is passed here, not the line's, so the
						// skill is aimed at that one card.
						SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].gameObject, artefactToUse, skill );
						
						return true;
					} 
				} 
			}
			else if( skill.GetSkillID() == 80 )             // skill anti body heißt
			{
				// selectedCard starts null and stays null unless some enemy attacker passes all
				// three tests; the null check after the loop relies on this to decide between
				// targeting and returning false.
				match_CardBattlefield selectedCard = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++) 
				{
					// The health percentage uses integer division, so it truncates. Example: 7 of
					// 20 gives 35 and qualifies; 8 of 22 gives 36 and does not. Only MACHINE cards
					// of rarity SR or lower qualify.
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.race == RaceType.Machine && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth*100 / match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentMaxHealth <= 35 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.rarity <= NorriFen.Card.CardRarityTypes.SuperRare) 
					{
						// No break here, so when several cards match, the last one in line order
						// is kept.
						selectedCard = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i];
					} 
				}
				
				// With no qualifying enemy attacker, this test fails and the branch ends with
				// false; the enemy supporter line is never searched for skill 80.
				if(selectedCard != null) {
					SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; 
				} 
			}
			else if (skill.GetSkillID() == 43)                 // skill meddipack heißt
			{
				// The heal amount passed to FindBestAttackCardToHeal is 3.
				SetTargetCard( FindBestAttackCardToHeal( 3 ).gameObject, artefactToUse, skill ); return true; 
			}
			else if( skill.GetSkillID() == 73 )                         // skill Öl heißt
			{
				// The enemy line with fewer cards is picked. On a tie, a coin flip is stored in
				// globalRnd, and Cruel Wind later reads that value again.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				else { globalRnd = Random.Range( 0, 100 ); if(globalRnd < 50) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; } else { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; } }
			}
			else if( skill.GetSkillID() == 75 )     // skill Vampirestein heißt
			{
				// Skill 75 has no condition. The enemy supporter line is the target every time, so
				// this branch returns true even when that line holds no cards.
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 66 )   // skill Vampire Ressurrection heißt
			{
				// Searched in order: a player attacker with health exactly 2, then a player
				// supporter with health below 2, then an AI supporter costing less than 2.
				match_CardBattlefield bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker);
				// Each fallback lookup runs only when the one before it returned null. A player
				// attacker match therefore wins over a player supporter match, even when both
				// exist.
				if(bestUnitToTarget == null) bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Less, PreferedZone.Supporter);
				// The third lookup uses TryFindAiCardWithMatchingValue instead of the player
				// variant, and filters by COST instead of HP. When all three lookups return null,
				// the branch ends and false is returned.
				if(bestUnitToTarget == null) bestUnitToTarget = TryFindAiCardWithMatchingValue(2, FilterTypes.COST, Equality.Less, PreferedZone.Supporter);
				if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 40 )			// skill Teufels Vibe heißt
			{
				// Skill 40 targets the enemy supporter line with no test, the same as skills 75
				// and 38.
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 38 )			// skill Strom Hammer heißt
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 67 )     // skill Purple-Band of Trinity heißt
			{
				// Only one candidate is fetched for skill 67. If that card is not ready to use, no
				// other card is tried, so one unready card is enough to make the method return
				// false.
				match_CardBattlefield cardToTarget = null;
				cardToTarget = TryFindAiCardWithMatchingValue(3, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker);
				// The card is targeted only when IsReadyToUse is true; otherwise false is
				// returned.
				if(cardToTarget != null && cardToTarget.card.IsReadyToUse()) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
				
			}
			else if( skill.GetSkillID() == 70) 				   // Hammer of Magnetics
			{
				// The supporter path runs when the enemy has more than 2 supporters and at most 1
				// attacker. It looks only at supporters without a PASSIVE skill, sorted
				// descending.
				if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 2 && match_FieldController.fieldController.enemyAttackerLine.GetCards().Count <= 1) // choose supporter card
				{
					// The candidate list is built fresh on each call, in line order. The sort that
					// follows, not the line order, decides which candidate sits at index 0 and
					// gets targeted.
					List<match_CardBattlefield> possibleCardsToTarget = new List<match_CardBattlefield>();
					for(int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
					{
						// Cards that have a Support skill are left out here. The attacker path
						// below does the opposite: there, a Support skill is one of the ways for a
						// card to qualify.
						if(!match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.HasCardSkill(CardSkillType.Support))
							possibleCardsToTarget.Add(match_FieldController.fieldController.enemySupporterLine.GetCards()[i]);
					}

					// With three or more enemy supporters that all have a Support skill, the list
					// stays empty and false is returned. The attacker path is not tried in that
					// case, because it is an else-if of the supporter test.
					if(possibleCardsToTarget.Count > 0) 
					{
						// The target is whatever SortList places first under DESCENDING order by
						// DMG; with a single candidate the sort has no effect on the pick.
						SortList(ref possibleCardsToTarget, SortingOrder.DESCENDING, FilterTypes.DMG);
						SetTargetCard( possibleCardsToTarget[0].gameObject, artefactToUse, skill ); return true;
					}
				}
				else if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0) // choose attacker card
				{

					// This path runs when the supporter test failed and at least one enemy
					// attacker exists. Example: 3 supporters and 2 attackers fail the supporter
					// test, because 2 is more than 1, and land here.
					List<match_CardBattlefield> possibleCardsToTarget = new List<match_CardBattlefield>();
					for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
					{
						// Attackers with a PASSIVE skill or attack below 4 qualify; they are
						// sorted ascending and the first is taken.
						if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.HasCardSkill(CardSkillType.Support) || match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack < 4 )
							possibleCardsToTarget.Add(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
					}

					if(possibleCardsToTarget.Count > 0) 
					{
						// Under ASCENDING order by DMG, the first element after sorting is the one
						// that gets targeted. With a single qualifying attacker the sort has no
						// effect on the pick.
						SortList(ref possibleCardsToTarget, SortingOrder.ASCENDING, FilterTypes.DMG);
						SetTargetCard( possibleCardsToTarget[0].gameObject, artefactToUse, skill ); return true;
					}
				}
			}
			else if( skill.GetSkillID() == 87 )                   // disassembly machine ray
			{
				// With fewer than 3 Demon cards, this test fails and the whole branch is skipped,
				// so false is returned whatever the enemy lines hold.
				if(GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count >= 3)
				{
					// This branch runs only with at least 3 DEVIL cards in the AI's graveyard. The
					// test "5 - count" compares a line's remaining room, out of 5, with the devil
					// count minus one. Example: 2 attackers and 4 devils give 3 >= 3, so the
					// attacker line is picked.
					if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count <= 1) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
					else if((5 - match_FieldController.fieldController.enemyAttackerLine.GetCards().Count) >= GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count-1) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
					else if((5 - match_FieldController.fieldController.enemySupporterLine.GetCards().Count) >= GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count-1) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				}
			}	
			else if( skill.GetSkillID() == 89 )         // Schutzbarriere heißt
			{
				
				// Skill 89 has no condition, so the enemy supporter line is the target and true is
				// returned on every call that reaches this branch.
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 90 )                      // Doppelschwert heißt
			{
				// Attackers are scanned in line order and the first match returns. A later
				// attacker with a bigger health-over-attack margin is never preferred over an
				// earlier match.
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					// Each enemy attacker is checked in order, and the first whose health exceeds
					// its attack by 3 or more is picked. Supporters need a margin of 4, and only
					// when no attacker matched. Example: health 6 and attack 2 gives 4.
					if( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth-match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack >= 3 ) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; }
				}
				
				// This loop is reached only when no enemy attacker met the margin of 3. A
				// supporter with health 5 and attack 2 has a margin of 3 and does not qualify
				// here, because supporters need 4.
				for(int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
				{
					if( match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentHealth-match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentAttack >= 4 ) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 65 )               // hammer figter heißt
			{
				// Find a card that can be killed before regenerating and remove it automatically (or the one with the less regeneracy turns?)
				match_CardBattlefield selectedCard = null; selectedCard = TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker);
				// Same 35% test as for anti body, but in float, so 7 of 20 (35.0) passes and 36 of
				// 100 fails. The card with this ID is never picked here.
				if(selectedCard != null && selectedCard.card.currentHealth*100f/selectedCard.card.currentMaxHealth <= 35f && selectedCard.card.GetCardID() != "FE0015") { Debug.Log("found ai card (" + selectedCard.card.cardname + ") as target: HP Max: " + selectedCard.card.currentMaxHealth + " Current HP: " + selectedCard.card.currentHealth + " Difference: " + (selectedCard.card.currentMaxHealth-selectedCard.card.currentHealth)); SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				// This loop runs only when the AI-card test above did not return. It can overwrite
				// selectedCard, so a matching player supporter replaces an AI card that was found
				// but failed the 35% test.
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) 
				{
					// A supporter qualifies when its cost is above 2 and its gauge is at most one
					// step from full. Example: gauge 4 of 5 qualifies. The loop keeps the last
					// supporter that matches.
					if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentCost > 2 && (match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentGaugeMeterMax-match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentGaugeMeter) <= 1) 
					{ 
						Debug.Log("Found player support card to put back"); 
						selectedCard = match_FieldController.fieldController.playerSupporterLine.GetCards()[i]; 
					}
				}

				// selectedCard may still hold the AI card from the first lookup when it failed the
				// 35% test and no supporter matched. In that case that AI card is the target here.
				if(selectedCard != null) 
				{
					Debug.Log("Found any player card with 4 or more attack to put back");
					SetTargetCard( selectedCard.gameObject, artefactToUse, skill );
					return true;
				}
				else
				{
					// Otherwise, find the highest player attacker and set PB for this machine
					selectedCard = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker);
					// This lookup runs only when the AI lookup and the supporter loop both left
					// selectedCard null. A null result here ends the branch, and false is
					// returned.
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
			} 
			else if( skill.GetSkillID() == 63 ) 			// Tank
			{
				// Skill 63 targets the enemy supporter line with no test, the same as skills 75,
				// 40, 38 and 89 above, and skills 47, 59 and 12 below.
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; 
			}
			else if( skill.GetSkillID() == 62 )             // psycho saw heißt
			{
				// bestTime holds each candidate in turn. The four search paths below differ only
				// in which player line is searched and in the attack threshold used by the
				// fragile-card test.
				match_CardBattlefield bestTime = null;
				// When only one player line has cards, that line is searched and no coin is
				// flipped. When neither line has cards, no path runs and false is returned.
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					// This roll is local and is not stored in globalRnd, unlike the tie roll in
					// the skill 73 branch.
					if(UnityEngine.Random.Range(0,100) < 50)
					{
						// A coin flip decides which player line is tried first when both are
						// occupied. The candidate is taken if it is also the stun choice, or if it
						// is a strong but fragile card. Attackers need attack 3+ and health 2 or
						// less; supporters need attack 2+.
						bestTime = FindBestAttackerPlayerForDD(2, true);
						// The first test asks whether the card found for 2 damage is the same
						// object that ShouldStun returns. If FindBestAttackerPlayerForDD returns
						// null, this test and the fragile-card test are both skipped, and control
						// reaches the ShouldStun fallback.
						if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						// Example: a card with attack 4 and health 2 passes this test. A card with
						// attack 4 and health 3 does not, and neither does a card with attack 2
						// and health 1.
						if(bestTime != null && bestTime.card.currentAttack >= 3 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						// The flag is raised before ShouldStun is called again as the last
						// fallback, so that call runs with it set. The earlier ShouldStun
						// comparisons run with the flag as it was.
						aiIsUsingStunArtefact = true;
						bestTime = ShouldStun();
						if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						// The supporter path calls FindBestSupporterPlayerForDD with the same
						// arguments, 2 and true, that the attacker path passes to its own finder.
						bestTime = FindBestSupporterPlayerForDD(2, true);
						if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						// Supporters need only attack 2 here, against attack 3 for attackers; both
						// paths require health 2 or less.
						if(bestTime != null && bestTime.card.currentAttack >= 2 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						// As on the attacker path, the flag stays true after this point, whether
						// or not ShouldStun then finds a card.
						aiIsUsingStunArtefact = true;
						bestTime = ShouldStun();
						if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 )
				{
					// This is the same three-step sequence as the coin-flip attacker path. It is
					// used when the player's supporter line is empty.
					bestTime = FindBestAttackerPlayerForDD(2, true);
					if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					if(bestTime != null && bestTime.card.currentAttack >= 3 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					aiIsUsingStunArtefact = true;
					bestTime = ShouldStun();
					if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					// This is the same three-step sequence as the coin-flip supporter path. It is
					// used when the player's attacker line is empty.
					bestTime = FindBestSupporterPlayerForDD(2, true);
					if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					if(bestTime != null && bestTime.card.currentAttack >= 2 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					aiIsUsingStunArtefact = true;
					bestTime = ShouldStun();
					// If ShouldStun also returns null, control leaves the branch and false is
					// returned, with aiIsUsingStunArtefact left set to true.
					if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 39 )     // Cruel Wind
			{
				// With both player lines occupied, Cruel Wind searches only the player supporter
				// zone. globalRnd decides nothing more than whether a health test is added to the
				// result.
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					match_CardBattlefield bestUnitToTarget = null;
					// globalRnd is not rolled in this branch. It holds whatever value was last
					// stored in the field, for example by the Öl branch. Both paths search the
					// supporter zone; only the second one also requires the target's health to be
					// above 2.
					if( globalRnd < 50 )
					{
						// Example: a found supporter with health 2 is taken on this path. The same
						// card would be rejected on the other path, where health must be above 2.
						bestUnitToTarget = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter);
						if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						bestUnitToTarget = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter);
						// A found card with health 2 or less is rejected here, and no other card
						// is searched for, so the branch ends and false is returned.
						if(bestUnitToTarget != null && bestUnitToTarget.card.currentHealth > 2) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else
				{
					// Only one of the player's lines is occupied here, so the search zone follows
					// whichever line has cards.
					if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { SetTargetCard( TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker).gameObject, artefactToUse, skill ); return true; }
					else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { SetTargetCard( TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter).gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if ( skill.GetSkillID() == 60 )         // skill Cross Zone Belt
			{
				// set target that is not blocked for attacking to direct next turn and if not, to supporter
				PreferedZone cardToTarget = PreferedZone.Invalid;
				// Normal picks attacker or supporter 50/50; Defensive and Offensive always pick
				// attacker. Since this runs inside the Normal case, aiBehavior is Normal here.
				switch(aiBehavior)
				{
				case AiBehavior.Normal:
					// Random.Range with int bounds never returns 100, so the values 0 to 49, which
					// are 50 of the 100 possible, give the Attacker zone. This roll is local and
					// does not touch globalRnd.
					if(Random.Range(0,100) < 50)  cardToTarget = PreferedZone.Attacker; else cardToTarget = PreferedZone.Supporter;
					break;
				case AiBehavior.Defensive:
					cardToTarget = PreferedZone.Attacker;
					break;
				case AiBehavior.Offensive:
					cardToTarget = PreferedZone.Attacker;
					break;
				}
				
				// When the local player's deck has 4 or fewer cards, one of the player's cards is
				// targeted; otherwise one of the AI's own cards is. Without a card of 2 health there
				// the gear is not used.
				match_CardBattlefield bestUnitToTarget = null;
				// The deck count read here is the local player's, taken from
				// all_PlayerController.localPlayer, not the AI's own. Example: a local deck of 4
				// cards sends the search to the player's cards; a deck of 5 sends it to
				// TryFindAiCardWithMatchingValue.
				if(all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() <= 4) bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, cardToTarget);
				else				bestUnitToTarget = TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, cardToTarget);
				// The zone passed to the lookup is never PreferedZone.Invalid here, because inside
				// the Normal case the inner switch lands on the Normal label, and that label sets
				// a zone on both sides of its roll.
				if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 64)	// Boiler devastator
			{
				// A line counts here only when it holds at least two AI-controlled machines. When
				// both lines do, a coin flip picks one.
				if( AiControledMachines(BattlefieldZoneType.Attacker) >= 2 && AiControledMachines(BattlefieldZoneType.Supporter) >= 2 )
				{
					// When both zone counts reach 2, the roll gives the attacker line for values 0
					// to 49 and the supporter line otherwise, so the odds are even.
					if(UnityEngine.Random.Range(0,100) < 50) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				}
				else if( AiControledMachines(BattlefieldZoneType.Attacker) >= 2 ) 		{ SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if( AiControledMachines(BattlefieldZoneType.Supporter) >= 2 ) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 47)	// Lithium battery power			
			{
				// Skills 47 and 59 target the enemy supporter line with no test; this log line is
				// printed for 47 only.
				Debug.Log("actiave lithium battery");
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if(skill.GetSkillID() == 59)	// Q-regenerator
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			} 
			else if(skill.GetSkillID() == 49) // High temperature azazel relayer
			{
				// selectedCard is used only after the two ID scans. The scans return directly when
				// they match, and they never set this variable.
				match_CardBattlefield selectedCard = null;
				// A player card with this ID is targeted first, searching attackers before
				// supporters. Only after that are damage totals compared.
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) { if(match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.GetCardID() == "FE0116") { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; } }
				// The supporter scan runs only when no player attacker has that ID, so a matching
				// attacker always wins over a matching supporter.
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) { if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.GetCardID() == "FE0116") { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; } }

				// This is reached when no player card has that ID. The lookups below pass an HP
				// test with value 3 and Equality.Equals, followed by a second DMG filter with
				// value 2 and Equality.Less.
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					// The player line that deals more damage is searched. On a tie, the supporter
					// line is searched.
					if(GetPlayerAttackerDamage() > GetPlayerSupporterDamage())
					{
						// Example: player attacker damage 7 against supporter damage 5 sends the
						// search to the attacker zone. If nothing matches there, the supporter
						// zone is not tried, and false is returned.
						selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.Less);
						if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.Less);
						if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 )
				{
					// With only one player line occupied, that line's zone is searched with the
					// same pair of filters as in the both-lines case.
					selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.Less);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.Less);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 45 )
			{
				// Used only while the AI holds 4 or fewer cards in hand; otherwise it returns
				// false.
				if(GetSessionInfo().listOfCardsInHand.Count <= 4)
				{
					// Example: with 4 cards in the AI's hand the enemy supporter line is targeted;
					// with 5 cards the test fails and the branch ends with false.
					SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
				}
			}
			else if( skill.GetSkillID() == 41 )                 // rem 9 beam heißt
			{
				// Example: player attacker damage 5 and supporter damage 5 tie, so the else below
				// runs, and the supporter finder is called with 4.
				if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					// With both player lines occupied, the damage passed in is fixed at 4. With
					// only one line occupied, the skill's own value is used instead.
					if( GetPlayerAttackerDamage() > GetPlayerSupporterDamage() ) { SetTargetCard( FindBestAttackerPlayerForDD(4).gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( FindBestSupporterPlayerForDD(4).gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { SetTargetCard( FindBestAttackerPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { SetTargetCard( FindBestSupporterPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 37 )					 // be nice afterburner heißt
			{
				// When the local player has exactly 1 health, the player is targeted directly
				// through the overload that takes no skill.
				if(all_PlayerController.localPlayer.GetSessionInfo().GetHealth() == 1) { SetTargetCard( all_PlayerController.localPlayer, artefactToUse ); return true; }
				else if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					// A tie in the two damage totals goes to the supporter finder here, as it does
					// for skill 41, but both finders get a fixed 2 in this branch.
					if(GetPlayerAttackerDamage() > GetPlayerSupporterDamage()) { SetTargetCard( FindBestAttackerPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( FindBestSupporterPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { Debug.Log("Attacker"); SetTargetCard( FindBestAttackerPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { Debug.Log("Supporter"); SetTargetCard( FindBestSupporterPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				else { Debug.Log("Direct to player"); SetTargetCard( match_UiController.controller.playerTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 36 )					 // skill 9 tentacule heißt
			{
				// cardToTarget is overwritten on every pass of the loop. After a failed test, the
				// next enemy attacker's threshold is tried; when the line is empty, the loop never
				// runs and false is returned.
				match_CardBattlefield cardToTarget = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					// For each enemy attacker, the threshold is that attacker's attack plus 3. The
					// first result with attack above 3 is taken.
					cardToTarget = FindStrongestCardCanDestroy( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack + 3 );
					// Example: enemy attackers with attack 1 and 4 give thresholds 4 and 7. If the
					// first search returns a card with attack 3, that card is skipped, and the
					// search with threshold 7 is tried next.
					if(cardToTarget.card.currentAttack > 3) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 34 )                                    // skill 8 Unendlichen Tentakel
			{
				// When the enemy attacker line is empty, or every card in it has attack 3 or less,
				// cardToTarget is never set and the branch returns false.
				match_CardBattlefield cardToTarget = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					// A card with attack above 3 always replaces the current choice. A weaker card
					// replaces it only when a choice already exists and the new card is stronger.
					// The final test accepts attack 3 or more.
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack > 3) { cardToTarget = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]; }
					else if(cardToTarget != null && cardToTarget.card.currentAttack < match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack) { cardToTarget = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]; }
				}
				
				// Example: enemy attackers with attack 2, 5 and 4, in that order. The 2 is skipped
				// while nothing is held, the 5 is taken, then the 4 replaces it because it also
				// exceeds 3, so the card with attack 4 is targeted.
				if(cardToTarget != null && cardToTarget.card.currentAttack >= 3) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 25)                                    // egoist eraser
			{
				
				// When both enemy lines hold fewer than 3 cards, the supporter line is picked.
				// Otherwise the smaller line is picked, with the supporter line winning ties.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < 3 && match_FieldController.fieldController.enemySupporterLine.GetCards().Count < 3) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				// Example: 4 enemy attackers and 5 supporters fail the first test, because neither
				// count is below 3, and 4 < 5 picks the attacker line.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				// This is reached when the attacker line is not the smaller one. Example: 5
				// attackers and 3 supporters pick the supporter line. This branch returns true on
				// every path.
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 12 )                                               // Skill Stiff Taxation
			{
				// Skill 12 targets the enemy supporter line with no test.
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 15 )                              // Skill Tempered Officer
			{
				// playerAtkArt sums the current attack of the player attacker line, and
				// playerAtkSup does the same for the player supporter line. An empty line adds
				// nothing, so its total stays 0.
				int playerAtkArt = 0;
				int playerAtkSup = 0;
				// Example: totals of 6 and 6 tie, so the roll decides. Here the test is <= 50, so
				// the values 0 to 50, which are 51 of the 100 possible, pick the attacker line.
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) { playerAtkArt += match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentAttack; }
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) { playerAtkSup += match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentAttack; }
				// The player line with the larger total attack is picked. When both totals are 0,
				// nothing is targeted and false is returned.
				if(playerAtkArt > playerAtkSup) { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if(playerAtkArt < playerAtkSup) { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); return true; }
				else if(playerAtkArt == 0 && playerAtkSup == 0) {}
				else { if(UnityEngine.Random.Range(0,100) <= 50) { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); return true; } else { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); return true; } }
			}
			
			// ==========================================================================
			// ==========================================================================
			//									BURN EVERYTHING SKILL 
			// ==========================================================================
			// ==========================================================================
			
			else
			{ 
				// If life under threshold, set to direct
				if(all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= skill.GetSkillValue()) 				{ SetTargetCard( all_PlayerController.localPlayer, artefactToUse ); return true; }
				else if(match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count > 0) 									{ if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for attacker</b>"); SetTargetCard( FindBestAttackerPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; } // If there are attackers alive, set to the best attacker
				else if(match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count > 0) 									{ if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for supporter</b>"); SetTargetCard( FindBestSupporterPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }  // If there are supporters alive, set to the best supporter
				else { if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for direct (no attackers available)</b>"); SetTargetCard( match_UiController.controller.playerTarget.gameObject, artefactToUse, skill ); return true; }							// Else we just set to direct
			}
			// Each skill branch either returns or falls through to here, which ends in return
			// false.
			break;

		// ==========================================================================
		// ==========================================================================
		//									DEFENSIVE BEHAVIOR
		// ==========================================================================
		// ==========================================================================

		case AiBehavior.Defensive:
			// Same rules as the Normal case.
			if( skill.GetSkillID() == 35 ) 
			{
				// Skill 35 in the Defensive case. The counters are reset on every call, so nothing
				// is carried over from an earlier use of this skill.
				int totalDmgAtt  = 0;
				int numberOfKillAtt = 0;
				int attPotentialKill = 0;
				int totalDmgSup = 0;
				int numberOfKillSup = 0;
				int supPotentialKill = 0;
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) 
				{
					attPotentialKill += 2;
					if(match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentHealth-2 <= 0)
					{ 
						// Example: a single killable attacker with attack 4 sets totalDmgAtt to 4,
						// which meets the attacker test, even though only one card would die.
						totalDmgAtt += match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentAttack; 
						numberOfKillAtt ++; 
					}
				}
				
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i ++) 
				{
					supPotentialKill += 2;
					if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentHealth-2 <= 0) 
					{ 
						// Any killable supporter makes numberOfKillSup at least 1. That fails the
						// last clause of the attacker test, and it also satisfies the supporter
						// test if the attacker line is not picked.
						totalDmgSup += match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentAttack; 
						numberOfKillSup ++; 
					}
				}
				
				// Example: player attackers with health 2 and 6 and no supporters give
				// numberOfKillAtt = 1 and attPotentialKill = 4; since numberOfKillSup is 0, the
				// attacker line is chosen.
				if(numberOfKillAtt >= 2 || totalDmgAtt >= 4 || attPotentialKill > 2 && numberOfKillSup == 0) 
				{ 
					SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); 
					
					return true; 
				}
				else if( numberOfKillSup >= 1 || totalDmgSup >= 3 || supPotentialKill > 2 ) 
				{ 
					// With no player cards at all, every counter stays 0 and neither test passes,
					// so the branch reaches the break and false is returned.
					SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); 
					
					return true; 
				} 
			}
			else if( skill.GetSkillID() == 77 )                 // skill die bombe heißt
			{
				// Skill 77 ignores the enemy supporter line. A Machine with attack 3 qualifies; a
				// Machine with attack 2 does not, and neither does a non-Machine card with attack
				// 9.
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++) 
				{
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack >= 3 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.race == RaceType.Machine) 
					{ 
						SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].gameObject, artefactToUse, skill );
						
						return true;
					} 
				} 
			}
			else if( skill.GetSkillID() == 80 )             // skill anti body heißt
			{
				// Example for the health test below: a Machine at 3 of 10 health gives 30 and
				// qualifies; at 4 of 10 it gives 40 and is skipped.
				match_CardBattlefield selectedCard = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++) 
				{
					// All three tests must hold. A card that is not a Machine, or whose rarity is
					// above SuperRare, is skipped whatever its health.
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.race == RaceType.Machine && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth*100 / match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentMaxHealth <= 35 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.rarity <= NorriFen.Card.CardRarityTypes.SuperRare) 
					{
						selectedCard = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i];
					} 
				}
				
				if(selectedCard != null) {
					SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; 
				} 
			}
			else if (skill.GetSkillID() == 43)                 // skill meddipack heißt
			{
				// The heal amount is fixed at 3 and no condition is checked first, so the card
				// that FindBestAttackCardToHeal returns is passed straight to SetTargetCard.
				SetTargetCard( FindBestAttackCardToHeal( 3 ).gameObject, artefactToUse, skill ); return true; 
			}
			else if( skill.GetSkillID() == 73 )                         // skill Öl heißt
			{
				// Example for skill 73: 2 enemy attackers and 4 enemy supporters pick the attacker
				// line; 3 and 3 tie, go to the roll, and overwrite globalRnd.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				else { globalRnd = Random.Range( 0, 100 ); if(globalRnd < 50) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; } else { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; } }
			}
			else if( skill.GetSkillID() == 75 )     // skill Vampirestein heißt
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 66 )   // skill Vampire Ressurrection heißt
			{
				match_CardBattlefield bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker);
				// Example: a player attacker with health 3 does not match the first lookup, which
				// wants health exactly 2, so a player supporter with health 1 can be found by this
				// second lookup.
				if(bestUnitToTarget == null) bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Less, PreferedZone.Supporter);
				if(bestUnitToTarget == null) bestUnitToTarget = TryFindAiCardWithMatchingValue(2, FilterTypes.COST, Equality.Less, PreferedZone.Supporter);
				if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 40 )			// skill Teufels Vibe heißt
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 38 )			// skill Strom Hammer heißt
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 67 )     // skill Purple-Band of Trinity heißt
			{
				match_CardBattlefield cardToTarget = null;
				cardToTarget = TryFindAiCardWithMatchingValue(3, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker);
				// IsReadyToUse is checked only on the card the lookup returned; when the lookup
				// gives null, that call is skipped by the && test.
				if(cardToTarget != null && cardToTarget.card.IsReadyToUse()) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
				
			}
			else if( skill.GetSkillID() == 70) 				   // Hammer of Magnetics
			{
				// Example: 3 enemy supporters and 1 attacker take the supporter path; 3 supporters
				// and 2 attackers take the attacker path instead.
				if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 2 && match_FieldController.fieldController.enemyAttackerLine.GetCards().Count <= 1) // choose supporter card
				{
					List<match_CardBattlefield> possibleCardsToTarget = new List<match_CardBattlefield>();
					for(int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
					{
						if(!match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.HasCardSkill(CardSkillType.Support))
							possibleCardsToTarget.Add(match_FieldController.fieldController.enemySupporterLine.GetCards()[i]);
					}

					if(possibleCardsToTarget.Count > 0) 
					{
						SortList(ref possibleCardsToTarget, SortingOrder.DESCENDING, FilterTypes.DMG);
						SetTargetCard( possibleCardsToTarget[0].gameObject, artefactToUse, skill ); return true;
					}
				}
				else if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0) // choose attacker card
				{

					List<match_CardBattlefield> possibleCardsToTarget = new List<match_CardBattlefield>();
					for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
					{
						// Example: an attacker with attack 5 and a Support skill qualifies; an
						// attacker with attack 5 and no Support skill does not.
						if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.HasCardSkill(CardSkillType.Support) || match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack < 4 )
							possibleCardsToTarget.Add(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
					}

					if(possibleCardsToTarget.Count > 0) 
					{
						SortList(ref possibleCardsToTarget, SortingOrder.ASCENDING, FilterTypes.DMG);
						SetTargetCard( possibleCardsToTarget[0].gameObject, artefactToUse, skill ); return true;
					}
				}
			}
			else if( skill.GetSkillID() == 87 )                   // disassembly machine ray
			{
				// Example: 2 Demon cards in the graveyard skip this branch; with 3, the test
				// passes and the line checks below run.
				if(GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count >= 3)
				{
					// A supporter line of 0 or 1 cards is chosen before any room check is made,
					// whatever the Demon count is.
					if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count <= 1) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
					else if((5 - match_FieldController.fieldController.enemyAttackerLine.GetCards().Count) >= GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count-1) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
					else if((5 - match_FieldController.fieldController.enemySupporterLine.GetCards().Count) >= GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count-1) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				}
			}	
			else if( skill.GetSkillID() == 89 )         // Schutzbarriere heißt
			{
				
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 90 )                      // Doppelschwert heißt
			{
				// Example: enemy attackers with health 4 and attack 3 (margin 1), then health 7
				// and attack 4 (margin 3): the first is skipped and the second is targeted.
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					if( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth-match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack >= 3 ) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; }
				}
				
				for(int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
				{
					if( match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentHealth-match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentAttack >= 4 ) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 65 )               // hammer figter heißt
			{
				// Find a card that can be killed before regenerating and remove it automatically (or the one with the less regeneracy turns?)
				match_CardBattlefield selectedCard = null; selectedCard = TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker);
				// Example: if the AI card found has health 2 and max health 8, 200/8 gives 25 and
				// it is targeted. With max health 5, 200/5 gives 40, the test fails and the
				// supporter loop runs.
				if(selectedCard != null && selectedCard.card.currentHealth*100f/selectedCard.card.currentMaxHealth <= 35f && selectedCard.card.GetCardID() != "FE0015") { Debug.Log("found ai card (" + selectedCard.card.cardname + ") as target: HP Max: " + selectedCard.card.currentMaxHealth + " Current HP: " + selectedCard.card.currentHealth + " Difference: " + (selectedCard.card.currentMaxHealth-selectedCard.card.currentHealth)); SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				// The supporter loop ignores player supporters of cost 2 or less, however full
				// their gauge is.
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) 
				{
					// Example: cost 3 with gauge 3 of 5 fails, because 2 steps are left; cost 3
					// with gauge 5 of 5 passes, because none are left.
					if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentCost > 2 && (match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentGaugeMeterMax-match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentGaugeMeter) <= 1) 
					{ 
						Debug.Log("Found player support card to put back"); 
						selectedCard = match_FieldController.fieldController.playerSupporterLine.GetCards()[i]; 
					}
				}

				if(selectedCard != null) 
				{
					Debug.Log("Found any player card with 4 or more attack to put back");
					SetTargetCard( selectedCard.gameObject, artefactToUse, skill );
					return true;
				}
				else
				{
					// Otherwise, find the highest player attacker and set PB for this machine
					selectedCard = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
			} 
			else if( skill.GetSkillID() == 63 ) 			// Tank
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; 
			}
			else if( skill.GetSkillID() == 62 )             // psycho saw heißt
			{
				// Each path returns on its first success, so at most one SetTargetCard call is
				// made for skill 62 per call of this method.
				match_CardBattlefield bestTime = null;
				// Example: 2 player attackers and no player supporters skip the roll and use the
				// attacker-only path below.
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					if(UnityEngine.Random.Range(0,100) < 50)
					{
						bestTime = FindBestAttackerPlayerForDD(2, true);
						// If the found card and the card ShouldStun picks differ, the fragile-card
						// test is tried before falling back to whatever ShouldStun picks.
						if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						if(bestTime != null && bestTime.card.currentAttack >= 3 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						aiIsUsingStunArtefact = true;
						bestTime = ShouldStun();
						if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						bestTime = FindBestSupporterPlayerForDD(2, true);
						if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						// Example: a player supporter with attack 2 and health 2 passes; one with
						// attack 1 and health 1 does not.
						if(bestTime != null && bestTime.card.currentAttack >= 2 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						aiIsUsingStunArtefact = true;
						bestTime = ShouldStun();
						if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 )
				{
					bestTime = FindBestAttackerPlayerForDD(2, true);
					if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					if(bestTime != null && bestTime.card.currentAttack >= 3 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					aiIsUsingStunArtefact = true;
					bestTime = ShouldStun();
					if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					bestTime = FindBestSupporterPlayerForDD(2, true);
					if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					if(bestTime != null && bestTime.card.currentAttack >= 2 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					aiIsUsingStunArtefact = true;
					bestTime = ShouldStun();
					if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 39 )     // Cruel Wind
			{
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					match_CardBattlefield bestUnitToTarget = null;
					// Example: if the last tie roll for skill 73 stored 30, the first path is
					// taken here; a stored 70 takes the second path, which adds the health test.
					if( globalRnd < 50 )
					{
						bestUnitToTarget = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter);
						if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						bestUnitToTarget = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter);
						if(bestUnitToTarget != null && bestUnitToTarget.card.currentHealth > 2) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else
				{
					// Only one player line is occupied in this else. With both lines empty,
					// neither test passes and false is returned.
					if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { SetTargetCard( TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker).gameObject, artefactToUse, skill ); return true; }
					else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { SetTargetCard( TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter).gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if ( skill.GetSkillID() == 60 )         // skill Cross Zone Belt
			{
				// set target that is not blocked for attacking to direct next turn and if not, to supporter
				PreferedZone cardToTarget = PreferedZone.Invalid;
				// In the Defensive case this switch lands on the Defensive label, so the zone is
				// always Attacker and no roll is made.
				switch(aiBehavior)
				{
				case AiBehavior.Normal:
					if(Random.Range(0,100) < 50)  cardToTarget = PreferedZone.Attacker; else cardToTarget = PreferedZone.Supporter;
					break;
				case AiBehavior.Defensive:
					cardToTarget = PreferedZone.Attacker;
					break;
				case AiBehavior.Offensive:
					cardToTarget = PreferedZone.Attacker;
					break;
				}
				
				match_CardBattlefield bestUnitToTarget = null;
				// Example: a local deck of 3 cards searches the player attacker zone for a card
				// with health 2; a deck of 10 uses TryFindAiCardWithMatchingValue in the attacker
				// zone instead.
				if(all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() <= 4) bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, cardToTarget);
				else				bestUnitToTarget = TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, cardToTarget);
				if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 64)	// Boiler devastator
			{
				// Example: 2 machines counted in the attacker zone and 1 in the supporter zone
				// pick the enemy attacker line, with no roll.
				if( AiControledMachines(BattlefieldZoneType.Attacker) >= 2 && AiControledMachines(BattlefieldZoneType.Supporter) >= 2 )
				{
					if(UnityEngine.Random.Range(0,100) < 50) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				}
				else if( AiControledMachines(BattlefieldZoneType.Attacker) >= 2 ) 		{ SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if( AiControledMachines(BattlefieldZoneType.Supporter) >= 2 ) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 47)	// Lithium battery power			
			{
				Debug.Log("actiave lithium battery");
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if(skill.GetSkillID() == 59)	// Q-regenerator
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			} 
			else if(skill.GetSkillID() == 49) // High temperature azazel relayer
			{
				match_CardBattlefield selectedCard = null;
				// The ID scans return on the first match, before any damage totals are computed or
				// compared.
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) { if(match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.GetCardID() == "FE0116") { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; } }
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) { if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.GetCardID() == "FE0116") { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; } }

				// Example: with no card of that ID, player attacker damage 3 and supporter damage
				// 3 tie, so the supporter zone is searched.
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					if(GetPlayerAttackerDamage() > GetPlayerSupporterDamage())
					{
						selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.Less);
						if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.Less);
						if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 )
				{
					selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.Less);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.Less);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 45 )
			{
				// The hand count here comes from this AI's own GetSessionInfo, not from the local
				// player's session used by other branches.
				if(GetSessionInfo().listOfCardsInHand.Count <= 4)
				{
					SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
				}
			}
			else if( skill.GetSkillID() == 41 )                 // rem 9 beam heißt
			{
				// Example: with both player lines occupied, 4 is passed even when the skill value
				// is 6; with only player attackers on the field, 6 would be passed.
				if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					if( GetPlayerAttackerDamage() > GetPlayerSupporterDamage() ) { SetTargetCard( FindBestAttackerPlayerForDD(4).gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( FindBestSupporterPlayerForDD(4).gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { SetTargetCard( FindBestAttackerPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { SetTargetCard( FindBestSupporterPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 37 )					 // be nice afterburner heißt
			{
				// Example: a local player at 1 health is targeted directly; at 2 health the line
				// checks below run instead.
				if(all_PlayerController.localPlayer.GetSessionInfo().GetHealth() == 1) { SetTargetCard( all_PlayerController.localPlayer, artefactToUse ); return true; }
				else if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					if(GetPlayerAttackerDamage() > GetPlayerSupporterDamage()) { SetTargetCard( FindBestAttackerPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( FindBestSupporterPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { Debug.Log("Attacker"); SetTargetCard( FindBestAttackerPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { Debug.Log("Supporter"); SetTargetCard( FindBestSupporterPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				else { Debug.Log("Direct to player"); SetTargetCard( match_UiController.controller.playerTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 36 )					 // skill 9 tentacule heißt
			{
				// FindStrongestCardCanDestroy is called once per enemy attacker, with a threshold
				// set by that attacker's attack. An empty enemy attacker line skips the loop, and
				// false is returned.
				match_CardBattlefield cardToTarget = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					cardToTarget = FindStrongestCardCanDestroy( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack + 3 );
					if(cardToTarget.card.currentAttack > 3) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 34 )                                    // skill 8 Unendlichen Tentakel
			{
				// Example: enemy attacks of 4 and then 3. The 4 is taken, the 3 fails both tests,
				// and the card with attack 4 is targeted.
				match_CardBattlefield cardToTarget = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack > 3) { cardToTarget = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]; }
					else if(cardToTarget != null && cardToTarget.card.currentAttack < match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack) { cardToTarget = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]; }
				}
				
				if(cardToTarget != null && cardToTarget.card.currentAttack >= 3) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 25)                                    // egoist eraser
			{
				
				// Example: 2 enemy attackers and 2 enemy supporters are both under 3, so the
				// supporter line is chosen at once.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < 3 && match_FieldController.fieldController.enemySupporterLine.GetCards().Count < 3) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				// Example: equal counts of 4 and 4 fail this test, and control reaches the
				// supporter line on the next line.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 12 )                                               // Skill Stiff Taxation
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 15 )                              // Skill Tempered Officer
			{
				// Example: player attackers with attack 2 and 3 give a total of 5, and a single
				// supporter with attack 4 gives 4, so the attacker line is picked.
				int playerAtkArt = 0;
				int playerAtkSup = 0;
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) { playerAtkArt += match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentAttack; }
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) { playerAtkSup += match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentAttack; }
				// A tie at 0 matches the empty block and falls through to false; a tie above 0
				// goes to the roll.
				if(playerAtkArt > playerAtkSup) { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if(playerAtkArt < playerAtkSup) { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); return true; }
				else if(playerAtkArt == 0 && playerAtkSup == 0) {}
				else { if(UnityEngine.Random.Range(0,100) <= 50) { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); return true; } else { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); return true; } }
			}
			else
			{ 
				// If life under threshold, set to direct
				if(all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= skill.GetSkillValue()) 				{ SetTargetCard( all_PlayerController.localPlayer, artefactToUse ); return true; }
				else if(match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count > 0) 									{ if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for attacker</b>"); SetTargetCard( FindBestAttackerPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; } // If there are attackers alive, set to the best attacker
				else if(match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count > 0) 									{ if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for supporter</b>"); SetTargetCard( FindBestSupporterPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }  // If there are supporters alive, set to the best supporter
				else { if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for direct (no attackers available)</b>"); SetTargetCard( match_UiController.controller.playerTarget.gameObject, artefactToUse, skill ); return true; }							// Else we just set to direct
			}
			// The Defensive case ends here as the Normal case does: only branches that set no
			// target reach this break.
			break;

		// ==========================================================================
		// ==========================================================================
		//									OFFENSIVE BEHAVIOR
		// ==========================================================================
		// ==========================================================================

		case AiBehavior.Offensive:
			// Same rules as the Normal case.
			if( skill.GetSkillID() == 35 ) 
			{
				int totalDmgAtt  = 0;
				int numberOfKillAtt = 0;
				int attPotentialKill = 0;
				int totalDmgSup = 0;
				int numberOfKillSup = 0;
				int supPotentialKill = 0;
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) 
				{
					attPotentialKill += 2;
					if(match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentHealth-2 <= 0)
					{ 
						totalDmgAtt += match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentAttack; 
						numberOfKillAtt ++; 
					}
				}
				
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i ++) 
				{
					supPotentialKill += 2;
					if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentHealth-2 <= 0) 
					{ 
						totalDmgSup += match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentAttack; 
						numberOfKillSup ++; 
					}
				}
				
				// Example: three player attackers with health 5 and two supporters with health 1.
				// No attacker dies, and numberOfKillSup is 2, so the last clause fails and the
				// supporter line is picked.
				if(numberOfKillAtt >= 2 || totalDmgAtt >= 4 || attPotentialKill > 2 && numberOfKillSup == 0) 
				{ 
					SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); 
					
					return true; 
				}
				else if( numberOfKillSup >= 1 || totalDmgSup >= 3 || supPotentialKill > 2 ) 
				{ 
					SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); 
					
					return true; 
				} 
			}
			else if( skill.GetSkillID() == 77 )                 // skill die bombe heißt
			{
				// Only the first qualifying enemy attacker is used; any other qualifying Machine
				// later in the line is ignored.
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++) 
				{
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack >= 3 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.race == RaceType.Machine) 
					{ 
						SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].gameObject, artefactToUse, skill );
						
						return true;
					} 
				} 
			}
			else if( skill.GetSkillID() == 80 )             // skill anti body heißt
			{
				match_CardBattlefield selectedCard = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++) 
				{
					// The Machine test comes first in the && chain, so the health division is
					// evaluated only for Machine cards.
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.race == RaceType.Machine && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth*100 / match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentMaxHealth <= 35 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.rarity <= NorriFen.Card.CardRarityTypes.SuperRare) 
					{
						selectedCard = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i];
					} 
				}
				
				if(selectedCard != null) {
					SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; 
				} 
			}
			else if (skill.GetSkillID() == 43)                 // skill meddipack heißt
			{
				SetTargetCard( FindBestAttackCardToHeal( 3 ).gameObject, artefactToUse, skill ); return true; 
			}
			else if( skill.GetSkillID() == 73 )                         // skill Öl heißt
			{
				// Neither enemy line is checked for emptiness. With both lines empty, 0 equals 0,
				// so the roll picks a line and writes globalRnd.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				else { globalRnd = Random.Range( 0, 100 ); if(globalRnd < 50) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; } else { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; } }
			}
			else if( skill.GetSkillID() == 75 )     // skill Vampirestein heißt
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 66 )   // skill Vampire Ressurrection heißt
			{
				// The three lookups all use the value 2 but differ in filter, equality and zone,
				// and the third uses the AI lookup instead of the player lookup.
				match_CardBattlefield bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker);
				if(bestUnitToTarget == null) bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Less, PreferedZone.Supporter);
				if(bestUnitToTarget == null) bestUnitToTarget = TryFindAiCardWithMatchingValue(2, FilterTypes.COST, Equality.Less, PreferedZone.Supporter);
				if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 40 )			// skill Teufels Vibe heißt
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 38 )			// skill Strom Hammer heißt
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 67 )     // skill Purple-Band of Trinity heißt
			{
				match_CardBattlefield cardToTarget = null;
				cardToTarget = TryFindAiCardWithMatchingValue(3, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker);
				if(cardToTarget != null && cardToTarget.card.IsReadyToUse()) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
				
			}
			else if( skill.GetSkillID() == 70) 				   // Hammer of Magnetics
			{
				// Both conditions must hold for the supporter path. Example: 5 supporters and 0
				// attackers take it; 5 supporters and 2 attackers do not.
				if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 2 && match_FieldController.fieldController.enemyAttackerLine.GetCards().Count <= 1) // choose supporter card
				{
					List<match_CardBattlefield> possibleCardsToTarget = new List<match_CardBattlefield>();
					for(int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
					{
						if(!match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.HasCardSkill(CardSkillType.Support))
							possibleCardsToTarget.Add(match_FieldController.fieldController.enemySupporterLine.GetCards()[i]);
					}

					if(possibleCardsToTarget.Count > 0) 
					{
						SortList(ref possibleCardsToTarget, SortingOrder.DESCENDING, FilterTypes.DMG);
						SetTargetCard( possibleCardsToTarget[0].gameObject, artefactToUse, skill ); return true;
					}
				}
				else if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0) // choose attacker card
				{

					List<match_CardBattlefield> possibleCardsToTarget = new List<match_CardBattlefield>();
					for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
					{
						// The || means either test is enough. An attacker with attack 3 qualifies
						// even without a Support skill.
						if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.HasCardSkill(CardSkillType.Support) || match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack < 4 )
							possibleCardsToTarget.Add(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]);
					}

					// When no attacker qualifies, for example when all have attack 4 or more and
					// none has a Support skill, the list is empty and false is returned.
					if(possibleCardsToTarget.Count > 0) 
					{
						SortList(ref possibleCardsToTarget, SortingOrder.ASCENDING, FilterTypes.DMG);
						SetTargetCard( possibleCardsToTarget[0].gameObject, artefactToUse, skill ); return true;
					}
				}
			}
			else if( skill.GetSkillID() == 87 )                   // disassembly machine ray
			{
				// Example: with 3 Demon cards, count − 1 is 2. Three enemy attackers leave room 2
				// and pick the attacker line; 4 attackers leave room 1 and move on to the
				// supporter test.
				if(GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count >= 3)
				{
					if(match_FieldController.fieldController.enemySupporterLine.GetCards().Count <= 1) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
					else if((5 - match_FieldController.fieldController.enemyAttackerLine.GetCards().Count) >= GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count-1) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
					else if((5 - match_FieldController.fieldController.enemySupporterLine.GetCards().Count) >= GetSessionInfo().session.GetCardsFromGraveyardByRace(NorriFen.Card.RaceType.Demon).Count-1) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				}
			}	
			else if( skill.GetSkillID() == 89 )         // Schutzbarriere heißt
			{
				
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 90 )                      // Doppelschwert heißt
			{
				// Example: a single enemy attacker with health 3 and attack 1 has a margin of 2
				// and is skipped, so the supporter scan runs next.
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					if( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentHealth-match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack >= 3 ) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; }
				}
				
				for(int i = 0; i < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; i++)
				{
					if( match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentHealth-match_FieldController.fieldController.enemySupporterLine.GetCards()[i].card.currentAttack >= 4 ) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 65 )               // hammer figter heißt
			{
				// Find a card that can be killed before regenerating and remove it automatically (or the one with the less regeneracy turns?)
				match_CardBattlefield selectedCard = null; selectedCard = TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker);
				// The card ID test is last in the && chain, so the null and percentage tests are
				// checked before the ID is compared.
				if(selectedCard != null && selectedCard.card.currentHealth*100f/selectedCard.card.currentMaxHealth <= 35f && selectedCard.card.GetCardID() != "FE0015") { Debug.Log("found ai card (" + selectedCard.card.cardname + ") as target: HP Max: " + selectedCard.card.currentMaxHealth + " Current HP: " + selectedCard.card.currentHealth + " Difference: " + (selectedCard.card.currentMaxHealth-selectedCard.card.currentHealth)); SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) 
				{
					// A gauge of 5 of 5 leaves a gap of 0, which passes the at-most-one test, as
					// long as the card's cost is above 2.
					if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentCost > 2 && (match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentGaugeMeterMax-match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentGaugeMeter) <= 1) 
					{ 
						Debug.Log("Found player support card to put back"); 
						selectedCard = match_FieldController.fieldController.playerSupporterLine.GetCards()[i]; 
					}
				}

				if(selectedCard != null) 
				{
					Debug.Log("Found any player card with 4 or more attack to put back");
					SetTargetCard( selectedCard.gameObject, artefactToUse, skill );
					return true;
				}
				else
				{
					// Otherwise, find the highest player attacker and set PB for this machine
					selectedCard = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
			} 
			else if( skill.GetSkillID() == 63 ) 			// Tank
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; 
			}
			else if( skill.GetSkillID() == 62 )             // psycho saw heißt
			{
				// Skill 62 uses the same coin flip and thresholds in all three behaviours, so the
				// behaviour has no effect on its target.
				match_CardBattlefield bestTime = null;
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					if(UnityEngine.Random.Range(0,100) < 50)
					{
						bestTime = FindBestAttackerPlayerForDD(2, true);
						if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						if(bestTime != null && bestTime.card.currentAttack >= 3 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						aiIsUsingStunArtefact = true;
						bestTime = ShouldStun();
						if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						bestTime = FindBestSupporterPlayerForDD(2, true);
						if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						if(bestTime != null && bestTime.card.currentAttack >= 2 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
						aiIsUsingStunArtefact = true;
						bestTime = ShouldStun();
						if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 )
				{
					bestTime = FindBestAttackerPlayerForDD(2, true);
					if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					if(bestTime != null && bestTime.card.currentAttack >= 3 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					aiIsUsingStunArtefact = true;
					bestTime = ShouldStun();
					if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					bestTime = FindBestSupporterPlayerForDD(2, true);
					if(bestTime != null && bestTime == ShouldStun()) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					if(bestTime != null && bestTime.card.currentAttack >= 2 && bestTime.card.currentHealth <= 2) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
					aiIsUsingStunArtefact = true;
					bestTime = ShouldStun();
					if(bestTime != null) { SetTargetCard( bestTime.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 39 )     // Cruel Wind
			{
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					match_CardBattlefield bestUnitToTarget = null;
					if( globalRnd < 50 )
					{
						bestUnitToTarget = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter);
						if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						bestUnitToTarget = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter);
						if(bestUnitToTarget != null && bestUnitToTarget.card.currentHealth > 2) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else
				{
					// Example: player attackers present and no player supporters search the
					// attacker zone; the lookup result is passed straight to SetTargetCard.
					if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { SetTargetCard( TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Attacker).gameObject, artefactToUse, skill ); return true; }
					else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { SetTargetCard( TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.Less, PreferedZone.Supporter).gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if ( skill.GetSkillID() == 60 )         // skill Cross Zone Belt
			{
				// set target that is not blocked for attacking to direct next turn and if not, to supporter
				PreferedZone cardToTarget = PreferedZone.Invalid;
				// In the Offensive case this switch lands on the Offensive label, so Attacker is
				// used and no roll is made.
				switch(aiBehavior)
				{
				case AiBehavior.Normal:
					if(Random.Range(0,100) < 50)  cardToTarget = PreferedZone.Attacker; else cardToTarget = PreferedZone.Supporter;
					break;
				case AiBehavior.Defensive:
					cardToTarget = PreferedZone.Attacker;
					break;
				case AiBehavior.Offensive:
					cardToTarget = PreferedZone.Attacker;
					break;
				}
				
				match_CardBattlefield bestUnitToTarget = null;
				if(all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() <= 4) bestUnitToTarget = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, cardToTarget);
				else				bestUnitToTarget = TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.Equals, cardToTarget);
				if(bestUnitToTarget != null) { SetTargetCard( bestUnitToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 64)	// Boiler devastator
			{
				// AiControledMachines is called again in each test of this branch, up to four
				// times in one call.
				if( AiControledMachines(BattlefieldZoneType.Attacker) >= 2 && AiControledMachines(BattlefieldZoneType.Supporter) >= 2 )
				{
					if(UnityEngine.Random.Range(0,100) < 50) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				}
				else if( AiControledMachines(BattlefieldZoneType.Attacker) >= 2 ) 		{ SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if( AiControledMachines(BattlefieldZoneType.Supporter) >= 2 ) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 47)	// Lithium battery power			
			{
				Debug.Log("actiave lithium battery");
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if(skill.GetSkillID() == 59)	// Q-regenerator
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			} 
			else if(skill.GetSkillID() == 49) // High temperature azazel relayer
			{
				match_CardBattlefield selectedCard = null;
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) { if(match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.GetCardID() == "FE0116") { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; } }
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) { if(match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.GetCardID() == "FE0116") { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.GetCards()[i].gameObject, artefactToUse, skill ); return true; } }

				// With neither player line occupied and no ID match, no condition in this block
				// holds, and false is returned.
				if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					if(GetPlayerAttackerDamage() > GetPlayerSupporterDamage())
					{
						selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.Less);
						if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
					}
					else
					{
						selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.Less);
						if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
					}
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 )
				{
					selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.Less);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 )
				{
					selectedCard = TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.Equals, PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.Less);
					if(selectedCard != null) { SetTargetCard( selectedCard.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 45 )
			{
				if(GetSessionInfo().listOfCardsInHand.Count <= 4)
				{
					SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
				}
			}
			else if( skill.GetSkillID() == 41 )                 // rem 9 beam heißt
			{
				if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					if( GetPlayerAttackerDamage() > GetPlayerSupporterDamage() ) { SetTargetCard( FindBestAttackerPlayerForDD(4).gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( FindBestSupporterPlayerForDD(4).gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { SetTargetCard( FindBestAttackerPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { SetTargetCard( FindBestSupporterPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 37 )					 // be nice afterburner heißt
			{
				// GetHealth is compared with 1 exactly, so a local player health of 0 does not
				// take this direct path.
				if(all_PlayerController.localPlayer.GetSessionInfo().GetHealth() == 1) { SetTargetCard( all_PlayerController.localPlayer, artefactToUse ); return true; }
				else if(match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					if(GetPlayerAttackerDamage() > GetPlayerSupporterDamage()) { SetTargetCard( FindBestAttackerPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
					else { SetTargetCard( FindBestSupporterPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				}
				else if( match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 ) { Debug.Log("Attacker"); SetTargetCard( FindBestAttackerPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				else if( match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 ) { Debug.Log("Supporter"); SetTargetCard( FindBestSupporterPlayerForDD(2).gameObject, artefactToUse, skill ); return true; }
				else { Debug.Log("Direct to player"); SetTargetCard( match_UiController.controller.playerTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if( skill.GetSkillID() == 36 )					 // skill 9 tentacule heißt
			{
				// Each iteration replaces cardToTarget with a new search result, and only the
				// attack > 3 test decides whether that result is used.
				match_CardBattlefield cardToTarget = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					cardToTarget = FindStrongestCardCanDestroy( match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack + 3 );
					if(cardToTarget.card.currentAttack > 3) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
				}
			}
			else if( skill.GetSkillID() == 34 )                                    // skill 8 Unendlichen Tentakel
			{
				match_CardBattlefield cardToTarget = null;
				for(int i = 0; i < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; i++)
				{
					// A card with attack exactly 3 never enters cardToTarget through the first
					// test. An enemy line whose strongest attacker has attack 3 therefore returns
					// false.
					if(match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack > 3) { cardToTarget = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]; }
					else if(cardToTarget != null && cardToTarget.card.currentAttack < match_FieldController.fieldController.enemyAttackerLine.GetCards()[i].card.currentAttack) { cardToTarget = match_FieldController.fieldController.enemyAttackerLine.GetCards()[i]; }
				}
				
				if(cardToTarget != null && cardToTarget.card.currentAttack >= 3) { SetTargetCard( cardToTarget.gameObject, artefactToUse, skill ); return true; }
			}
			else if(skill.GetSkillID() == 25)                                    // egoist eraser
			{
				
				// Example: 0 enemy attackers and 4 supporters fail this test, because 4 is not
				// below 3. Then 0 < 4 picks the attacker line, even though it is empty.
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < 3 && match_FieldController.fieldController.enemySupporterLine.GetCards().Count < 3) { SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true; }
				if(match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < match_FieldController.fieldController.enemySupporterLine.GetCards().Count) { SetTargetCard( match_FieldController.fieldController.enemyAttackerLine.gameObject, artefactToUse, skill ); return true; }
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 12 )                                               // Skill Stiff Taxation
			{
				SetTargetCard( match_FieldController.fieldController.enemySupporterLine.gameObject, artefactToUse, skill ); return true;
			}
			else if( skill.GetSkillID() == 15 )                              // Skill Tempered Officer
			{
				int playerAtkArt = 0;
				int playerAtkSup = 0;
				for(int i = 0; i < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; i++) { playerAtkArt += match_FieldController.fieldController.playerAttackerLine.GetCards()[i].card.currentAttack; }
				for(int i = 0; i < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; i++) { playerAtkSup += match_FieldController.fieldController.playerSupporterLine.GetCards()[i].card.currentAttack; }
				// Example: an attacker total of 0 and a supporter total of 3 pick the supporter
				// line, with no roll.
				if(playerAtkArt > playerAtkSup) { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); return true; }
				else if(playerAtkArt < playerAtkSup) { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); return true; }
				else if(playerAtkArt == 0 && playerAtkSup == 0) {}
				else { if(UnityEngine.Random.Range(0,100) <= 50) { SetTargetCard( match_FieldController.fieldController.playerAttackerLine.gameObject, artefactToUse, skill ); return true; } else { SetTargetCard( match_FieldController.fieldController.playerSupporterLine.gameObject, artefactToUse, skill ); return true; } }
			}
			else
			{ 
				// If life under threshold, set to direct
				if(all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= skill.GetSkillValue()) 				{ SetTargetCard( all_PlayerController.localPlayer, artefactToUse ); return true; }
				else if(match_FieldController.fieldController.playerAttackerLine.GetAliveCards().Count > 0) 									{ if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for attacker</b>"); SetTargetCard( FindBestAttackerPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; } // If there are attackers alive, set to the best attacker
				else if(match_FieldController.fieldController.playerSupporterLine.GetAliveCards().Count > 0) 									{ if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for supporter</b>"); SetTargetCard( FindBestSupporterPlayerForDD(skill.GetSkillValue()).gameObject, artefactToUse, skill ); return true; }  // If there are supporters alive, set to the best supporter
				else { if(all_GameSettings.GameSettings.debugAI) Debug.Log("<b>(AI) Defensive random goes for direct (no attackers available)</b>"); SetTargetCard( match_UiController.controller.playerTarget.gameObject, artefactToUse, skill ); return true; }							// Else we just set to direct
			}
			// Last break of the switch. An aiBehavior value outside the three labels skips every
			// case, so it also reaches return false with no target set.
			break;
		}
		// Reached only when the matching skill branch found no target and fell through to its
		// break. False tells the caller that no target was set for this artefact.
		return false;
	}
}
