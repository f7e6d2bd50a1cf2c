/*
 * Picks which artefact card the AI plays, by walking the candidate list in order and returning the
 * first one whose test for its summon_id passes against the current field, hand, graveyard, deck
 * and health values, or null when none passes. Each known summon_id has its own branch, read from
 * match_FieldController.fieldController's four lines (player and enemy, attacker and supporter)
 * and from GetSessionInfo() and all_PlayerController.localPlayer. An id with no branch of its own
 * falls to a shared test on its summon skill's type, value and skillID. Several branches roll
 * UnityEngine.Random, so the same board can give different picks, and one of them overwrites the
 * globalRnd field.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using NorriFen;
using static NorriFen.Card;
using DorvaTor;
using UnityEngine;
using UnityEngine.UI;

public partial class match_AI : all_Player
{
	/// <summary>
	/// List order is the priority: the first artefact whose test passes is returned and later ones
	/// are never looked at. An id whose own branch fails does not fall through to the shared skill
	/// test at the end; it moves on to the next list entry. An empty list returns null at once.
	/// </summary>
	private match_CardHand SelectArtefact(List<match_CardHand> artefactsToUse)
	{
		for (int i = 0; i < artefactsToUse.Count; i++)
		{
			// Logs every candidate before its test, so the log shows how far down the list the
			// search got before it returned.
			Debug.Log("Decide to select skill: " + artefactsToUse[i].summon_id);
			if (artefactsToUse[i].summon_id == 35)
			{
				Debug.Log("AI checking if shall use PhotonBeam (ID 35)");
				// Each player card is treated as taking 2 beam damage. The "killable" counters
				// track the cards whose health would drop to 0 or below, and the summed attack of
				// those cards.
				int killableAttackerAttack = 0;
				int killableAttackerCount = 0;
				int attackerBeamDamage = 0;
				int killableSupporterAttack = 0;
				int killableSupporterCount = 0;
				int supporterBeamDamage = 0;
				// Example: player attackers with health/attack 1/3, 2/2 and 5/4 give
				// attackerBeamDamage 6, killableAttackerCount 2 and killableAttackerAttack 5.
				for (int j = 0; j < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; j++)
				{
					attackerBeamDamage += 2;
					if (match_FieldController.fieldController.playerAttackerLine.GetCards()[j].card.currentHealth - 2 <= 0)
					{
						killableAttackerAttack += match_FieldController.fieldController.playerAttackerLine.GetCards()[j].card.currentAttack;
						killableAttackerCount++;
					}
				}
				for (int k = 0; k < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; k++)
				{
					supporterBeamDamage += 2;
					if (match_FieldController.fieldController.playerSupporterLine.GetCards()[k].card.currentHealth - 2 <= 0)
					{
						killableSupporterAttack += match_FieldController.fieldController.playerSupporterLine.GetCards()[k].card.currentAttack;
						killableSupporterCount++;
					}
				}
				// attackerBeamDamage > 2 means at least two player attackers. So the beam is used
				// when two attackers would die, when the dying attackers carry 4+ attack between
				// them, or when there are two or more attackers and no supporter would die.
				if (killableAttackerCount >= 2 || killableAttackerAttack >= 4 || (attackerBeamDamage > 2 && killableSupporterCount == 0))
				{
					Debug.Log("Use photon beam");
					return artefactsToUse[i];
				}
				// supporterBeamDamage > 2 holds whenever there are two or more player supporters.
				// This test therefore passes for any two supporters, even if none of them would
				// die.
				if (killableSupporterCount >= 1 || killableSupporterAttack >= 3 || supporterBeamDamage > 2)
				{
					Debug.Log("Use photon beam");
					return artefactsToUse[i];
				}
				// When id 35 fails its test, the search moves on to the next artefact in the
				// list.
				continue;
			}
			else if (artefactsToUse[i].summon_id == 87)
			{
				// Needs at least 3 Demon cards in the graveyard. Then it passes if the enemy
				// supporter line holds at most one card, or if 5 minus either enemy line's card
				// count is at least the demon count minus 1. Example: 4 demons and 2 enemy
				// attackers give 5 - 2 = 3 >= 4 - 1 = 3, which passes. The graveyard is queried
				// again for each comparison.
				if (GetSessionInfo().session.GetCardsFromGraveyardByRace(RaceType.Demon).Count >= 3)
				{
					if (match_FieldController.fieldController.enemySupporterLine.GetCards().Count <= 1)
					{
						return artefactsToUse[i];
					}
					if (5 - match_FieldController.fieldController.enemyAttackerLine.GetCards().Count >= GetSessionInfo().session.GetCardsFromGraveyardByRace(RaceType.Demon).Count - 1)
					{
						return artefactsToUse[i];
					}
					if (5 - match_FieldController.fieldController.enemySupporterLine.GetCards().Count >= GetSessionInfo().session.GetCardsFromGraveyardByRace(RaceType.Demon).Count - 1)
					{
						return artefactsToUse[i];
					}
				}
			}
			else if (artefactsToUse[i].summon_id == 89)
			{
				// Total player attacker damage must be strictly above 4, but supporter damage only
				// needs to reach 4.
				if (GetPlayerAttackerDamage() > 4)
				{
					return artefactsToUse[i];
				}
				if (GetPlayerSupporterDamage() >= 4)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 90)
			{
				// Passes on the first enemy attacker whose health exceeds its attack by 3 or more
				// (for example health 5, attack 2), or on the first enemy supporter whose margin
				// is 4 or more.
				for (int l = 0; l < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; l++)
				{
					if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[l].card.currentHealth - match_FieldController.fieldController.enemyAttackerLine.GetCards()[l].card.currentAttack >= 3)
					{
						return artefactsToUse[i];
					}
				}
				for (int m = 0; m < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; m++)
				{
					if (match_FieldController.fieldController.enemySupporterLine.GetCards()[m].card.currentHealth - match_FieldController.fieldController.enemySupporterLine.GetCards()[m].card.currentAttack >= 4)
					{
						return artefactsToUse[i];
					}
				}
			}
			else if (artefactsToUse[i].summon_id == 77)
			{
				// Only an enemy attacker of the Machine race with 3 or more attack qualifies.
				// Supporters are not checked.
				for (int n = 0; n < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; n++)
				{
					if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[n].card.currentAttack >= 3 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[n].card.race == RaceType.Machine)
					{
						return artefactsToUse[i];
					}
				}
			}
			else if (artefactsToUse[i].summon_id == 80)
			{
				for (int attackerIndex = 0; attackerIndex < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; attackerIndex++)
				{
					Debug.Log("SALVAGE RIG HP CHECK >> MaxHP: " + match_FieldController.fieldController.enemyAttackerLine.GetCards()[attackerIndex].card.currentMaxHealth + " current HP: " + match_FieldController.fieldController.enemyAttackerLine.GetCards()[attackerIndex].card.currentHealth);
					// The health percentage uses integer division, so it truncates. Example: 3 of
					// 10 gives 30 and passes, 7 of 20 gives exactly 35 and passes, and 4 of 10
					// gives 40 and fails. The card must also be a Machine and have a rarity whose
					// enum value is at most 1.
					if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[attackerIndex].card.race == RaceType.Machine && match_FieldController.fieldController.enemyAttackerLine.GetCards()[attackerIndex].card.currentHealth * 100 / match_FieldController.fieldController.enemyAttackerLine.GetCards()[attackerIndex].card.currentMaxHealth <= 35 && (int)match_FieldController.fieldController.enemyAttackerLine.GetCards()[attackerIndex].card.rarity <= 1)
					{
						return artefactsToUse[i];
					}
				}
			}
			else if (artefactsToUse[i].summon_id == 43)
			{
				// Passes whenever FindBestAttackCardToHeal returns any card for the argument 3.
				if (FindBestAttackCardToHeal(3) != null)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 73)
			{
				// Random.Range on ints excludes the upper bound, so the attacker threshold is 0 to
				// 2 and the supporter threshold is 0 or 1. An empty enemy line always passes,
				// because 0 is at most any roll.
				if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count <= UnityEngine.Random.Range(0, 3) || match_FieldController.fieldController.enemySupporterLine.GetCards().Count <= UnityEngine.Random.Range(0, 2))
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 75)
			{
				// Counts every card in the hand whose isArtefact flag is set. The test passes when
				// the count is 2 or less.
				int artefactCount = 0;
				for (int handIndex = 0; handIndex < GetSessionInfo().listOfCardsInHand.Count; handIndex++)
				{
					if (GetSessionInfo().listOfCardsInHand[handIndex].isArtefact)
					{
						artefactCount++;
					}
				}
				if (artefactCount <= 2)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 66)
			{
				// Checked in this order: a player attacker found with HP at most 2, then a player
				// supporter found the same way, then an AI attacker with at least 2 damage whose
				// health is above 2. The first hit returns.
				match_CardBattlefield foundCard = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.LessEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid);
				if (foundCard != null && foundCard.card.currentHealth <= 3)
				{
					Debug.Log("WHIP found best player attacker for dd");
					return artefactsToUse[i];
				}
				foundCard = TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.LessEquals, match_AI.PreferedZone.Supporter, FilterTypes.Invalid, 0, Equality.Invalid);
				if (foundCard != null && foundCard.card.currentHealth <= 3)
				{
					Debug.Log("WHIP found best player attacker for dd");
					return artefactsToUse[i];
				}
				foundCard = TryFindAiCardWithMatchingValue(2, FilterTypes.DMG, Equality.GreaterEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid);
				if (foundCard != null && foundCard.card.currentHealth > 2)
				{
					Debug.Log("Boost own card without killing");
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 41)
			{
				// Uses a looser HP limit for player attackers (3) than for player supporters (2).
				if (TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.LessEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid) != null)
				{
					return artefactsToUse[i];
				}
				if (TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.LessEquals, match_AI.PreferedZone.Supporter, FilterTypes.Invalid, 0, Equality.Invalid) != null)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 40)
			{
				// Compares how many cards sitting at exactly 1 health each side has, and a
				// weighted value of those cards. The player side is summed into player*, and the
				// enemy lines into enemy*.
				int enemyDyingCount = 0;
				int enemyDyingValue = 0;
				int playerDyingCount = 0;
				int playerDyingValue = 0;
				for (int attackerIndex = 0; attackerIndex < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; attackerIndex++)
				{
					// Only cards at exactly 1 health count: health above 0 and health minus 1
					// equal to 0.
					if (match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentHealth > 0 && match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentHealth - 1 == 0)
					{
						playerDyingCount++;
						// Rarity points run Common 1, Rare 2, SuperRare 3 and Legend 4. Any other
						// rarity value adds nothing.
						switch (match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.rarity)
						{
						case CardRarityTypes.Common:
							playerDyingValue++;
							break;
						case CardRarityTypes.Rare:
							playerDyingValue += 2;
							break;
						case CardRarityTypes.SuperRare:
							playerDyingValue += 3;
							break;
						case CardRarityTypes.Legend:
							playerDyingValue += 4;
							break;
						}
						// Attack band points run 0–2 → 1, 3–4 → 2 and 5+ → 3. A negative attack
						// adds nothing. Example: a Rare attacker at 1 health with 4 attack scores
						// 2 + 2 = 4.
						if (match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentAttack >= 0 && match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentAttack <= 2)
						{
							playerDyingValue++;
						}
						else if (match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentAttack >= 3 && match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentAttack <= 4)
						{
							playerDyingValue += 2;
						}
						else if (match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentAttack >= 5)
						{
							playerDyingValue += 3;
						}
					}
				}
				for (int supporterIndex = 0; supporterIndex < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; supporterIndex++)
				{
					if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentHealth > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentHealth - 1 == 0)
					{
						playerDyingCount++;
						switch (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.rarity)
						{
						case CardRarityTypes.Common:
							playerDyingValue++;
							break;
						case CardRarityTypes.Rare:
							playerDyingValue += 2;
							break;
						case CardRarityTypes.SuperRare:
							playerDyingValue += 3;
							break;
						case CardRarityTypes.Legend:
							playerDyingValue += 4;
							break;
						}
						if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentAttack >= 0 && match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentAttack <= 2)
						{
							playerDyingValue++;
						}
						else if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentAttack >= 3 && match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentAttack <= 4)
						{
							playerDyingValue += 2;
						}
						else if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentAttack >= 5)
						{
							playerDyingValue += 3;
						}
						// Supporters with the Support skill get 2 more points. Example: a Common
						// supporter with 1 attack and Support scores 1 + 1 + 2 = 4.
						if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.HasCardSkill(CardSkillType.Support))
						{
							playerDyingValue += 2;
						}
					}
				}
				for (int enemyAttackerIndex = 0; enemyAttackerIndex < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; enemyAttackerIndex++)
				{
					if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.currentHealth > 0 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.currentHealth - 1 == 0)
					{
						enemyDyingCount++;
						switch (match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.rarity)
						{
						case CardRarityTypes.Common:
							enemyDyingValue++;
							break;
						case CardRarityTypes.Rare:
							enemyDyingValue += 2;
							break;
						case CardRarityTypes.SuperRare:
							enemyDyingValue += 3;
							break;
						case CardRarityTypes.Legend:
							enemyDyingValue += 4;
							break;
						}
						if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.currentAttack >= 0 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.currentAttack <= 2)
						{
							enemyDyingValue++;
						}
						else if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.currentAttack >= 3 && match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.currentAttack <= 4)
						{
							enemyDyingValue += 2;
						}
						else if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyAttackerIndex].card.currentAttack >= 5)
						{
							enemyDyingValue += 3;
						}
					}
				}
				for (int enemySupporterIndex = 0; enemySupporterIndex < match_FieldController.fieldController.enemySupporterLine.GetCards().Count; enemySupporterIndex++)
				{
					if (match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.currentHealth > 0 && match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.currentHealth - 1 == 0)
					{
						enemyDyingCount++;
						switch (match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.rarity)
						{
						case CardRarityTypes.Common:
							enemyDyingValue++;
							break;
						case CardRarityTypes.Rare:
							enemyDyingValue += 2;
							break;
						case CardRarityTypes.SuperRare:
							enemyDyingValue += 3;
							break;
						case CardRarityTypes.Legend:
							enemyDyingValue += 4;
							break;
						}
						if (match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.currentAttack >= 0 && match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.currentAttack <= 2)
						{
							enemyDyingValue++;
						}
						else if (match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.currentAttack >= 3 && match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.currentAttack <= 4)
						{
							enemyDyingValue += 2;
						}
						else if (match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.currentAttack >= 5)
						{
							enemyDyingValue += 3;
						}
						if (match_FieldController.fieldController.enemySupporterLine.GetCards()[enemySupporterIndex].card.HasCardSkill(CardSkillType.Support))
						{
							enemyDyingValue += 2;
						}
					}
				}
				// Passes if the player side has more dying cards or a higher dying value. Example:
				// one dying player Legend with 5 attack (value 7) against two dying enemy Commons
				// with 1 attack (value 4) passes on value, even though the count is lower.
				if (playerDyingCount > enemyDyingCount || playerDyingValue > enemyDyingValue)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 70)
			{
				// Adds up the attack of the player attackers that have the Juggernaut skill.
				int pierceDamage = 0;
				for (int attackerIndex = 0; attackerIndex < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; attackerIndex++)
				{
					if (match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.HasCardSkill(CardSkillType.Juggernaut))
					{
						pierceDamage += match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentAttack;
					}
				}
				// GetPlayerAttackerDamage() > 4 is tested first, so the percentage division never
				// runs with a zero divisor. Example: total 8 and Juggernaut 3 give 300 / 8 = 37,
				// below 50, which passes if there is more than one enemy attacker and no enemy
				// supporter.
				if (GetPlayerAttackerDamage() > 4 && match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 1 && match_FieldController.fieldController.enemySupporterLine.GetCards().Count == 0 && pierceDamage * 100 / GetPlayerAttackerDamage() < 50)
				{
					return artefactsToUse[i];
				}
				// The second way to pass is three or more enemy supporters with at most one enemy
				// attacker.
				if (match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 2 && match_FieldController.fieldController.enemyAttackerLine.GetCards().Count <= 1)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 67)
			{
				// Needs an AI attacker with damage of at least 3 that also reports IsReadyToUse.
				match_CardBattlefield foundCard = TryFindAiCardWithMatchingValue(3, FilterTypes.DMG, Equality.GreaterEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid);
				if (foundCard != null && foundCard.card.IsReadyToUse())
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 38)
			{
				// Passes with two or more player attackers, or with total player attacker damage
				// of at least 4.
				if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count >= 2 || GetPlayerAttackerDamage() >= 4)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 39)
			{
				// When both player lines have cards, a coin flip picks which line to search, and
				// the found card must also have health above 2. When only one line is filled, that
				// line is searched without the health check.
				if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					match_CardBattlefield foundCard = null;
					// The roll is stored in the globalRnd field rather than in a local, so other
					// code reading that field sees this value.
					globalRnd = UnityEngine.Random.Range(0, 100);
					if (globalRnd < 50)
					{
						foundCard = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.GreaterEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid);
						if (foundCard != null && foundCard.card.currentHealth > 2)
						{
							return artefactsToUse[i];
						}
					}
					else
					{
						foundCard = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.GreaterEquals, match_AI.PreferedZone.Supporter, FilterTypes.Invalid, 0, Equality.Invalid);
						if (foundCard != null && foundCard.card.currentHealth > 2)
						{
							return artefactsToUse[i];
						}
					}
				}
				else if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
				{
					if (TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.GreaterEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid) != null)
					{
						return artefactsToUse[i];
					}
				}
				else if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 && TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.GreaterEquals, match_AI.PreferedZone.Supporter, FilterTypes.Invalid, 0, Equality.Invalid) != null)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 64)
			{
				// Passes when the AI controls two or more machines in either zone, as counted by
				// AiControledMachines.
				if (AiControledMachines(BattlefieldZoneType.Attacker) >= 2 || AiControledMachines(BattlefieldZoneType.Supporter) >= 2)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 49)
			{
				// A card with ID FE0116 on either player line makes the test pass at once, before
				// any damage comparison.
				for (int attackerIndex = 0; attackerIndex < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; attackerIndex++)
				{
					if (match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.GetCardID() == "FE0116")
					{
						return artefactsToUse[i];
					}
				}
				for (int supporterIndex = 0; supporterIndex < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; supporterIndex++)
				{
					if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.GetCardID() == "FE0116")
					{
						return artefactsToUse[i];
					}
				}
				// With both lines filled, the line with more damage is searched. A tie goes to the
				// supporter line. Both searches look for a card with HP at least 3 and damage at
				// least 2.
				if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					if (GetPlayerAttackerDamage() > GetPlayerSupporterDamage())
					{
						if (TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.GreaterEquals, match_AI.PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.GreaterEquals) != null)
						{
							return artefactsToUse[i];
						}
					}
					else if (TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.GreaterEquals, match_AI.PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.GreaterEquals) != null)
					{
						return artefactsToUse[i];
					}
				}
				else if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
				{
					if (TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.GreaterEquals, match_AI.PreferedZone.Attacker, FilterTypes.DMG, 2, Equality.GreaterEquals) != null)
					{
						return artefactsToUse[i];
					}
				}
				else if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 && TryFindPlayerCardWithMatchingValue(3, FilterTypes.HP, Equality.GreaterEquals, match_AI.PreferedZone.Supporter, FilterTypes.DMG, 2, Equality.GreaterEquals) != null)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 59)
			{
				// Three conditions must all hold. First, the deck count must be at least
				// GetQuantum() minus this artefact's cost. Second, the session's own quantum must
				// be above 3. Third, the hand must hold at most 2 cards, since 7 - count >= 5.
				// Example: quantum 6, cost 2 and deck 4 meet the first test (4 >= 4).
				if (GetSessionInfo().GetDeckCount() >= GetSessionInfo().GetQuantum() - artefactsToUse[i].card.currentCost && GetSessionInfo().session.GetQuantum() > 3 && 7 - GetSessionInfo().listOfCardsInHand.Count >= 5)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 65)
			{
				// The AI attacker's health share is computed in floats. Example: 2 of 6 gives 33.3
				// and passes, and 2 of 5 gives 40 and fails. Cards with ID FE0015 are skipped in
				// every check of this branch.
				match_CardBattlefield foundCard = TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.LessEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid);
				if (foundCard != null && (float)foundCard.card.currentHealth * 100f / (float)foundCard.card.currentMaxHealth <= 35f && foundCard.card.GetCardID() != "FE0015")
				{
					Debug.Log(string.Concat(new object[]
					{
						"found ai card (",
						foundCard.card.cardname,
						") as target: HP Max: ",
						foundCard.card.currentMaxHealth,
						" Current HP: ",
						foundCard.card.currentHealth,
						" Difference: ",
						foundCard.card.currentMaxHealth - foundCard.card.currentHealth
					}));
					return artefactsToUse[i];
				}
				// The later checks are only tried when the player supporter line is not empty.
				// That includes the attacker search at the end.
				if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					for (int supporterIndex = 0; supporterIndex < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; supporterIndex++)
					{
						// Looks for a player supporter that costs more than 2 and whose gauge is
						// within 1 of its maximum.
						if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentCost > 2 && match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentGaugeMeterMax - match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentGaugeMeter <= 1 && match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.GetCardID() != "FE0015")
						{
							Debug.Log("Found player support card to put back");
							return artefactsToUse[i];
						}
					}
					// The last check is any player attacker with damage of at least 4.
					foundCard = TryFindPlayerCardWithMatchingValue(4, FilterTypes.DMG, Equality.GreaterEquals, match_AI.PreferedZone.Attacker, FilterTypes.Invalid, 0, Equality.Invalid);
					if (foundCard != null && foundCard.card.GetCardID() != "FE0015")
					{
						Debug.Log("Found any player card with 4 or more attack to put back");
						return artefactsToUse[i];
					}
				}
			}
			else if (artefactsToUse[i].summon_id == 63)
			{
				// Counts the player supporters that have the Support skill.
				int strategyCount = 0;
				for (int supporterIndex = 0; supporterIndex < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; supporterIndex++)
				{
					if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.HasCardSkill(CardSkillType.Support))
					{
						strategyCount++;
					}
				}
				Debug.Log("Player attacker <=? 1: " + match_FieldController.fieldController.playerAttackerLine.GetCards().Count + " cards with stratagem: " + strategyCount);
				// The outer test passes when the player has at most one attacker. It also passes
				// when the player has two or more Support-skill supporters, at least one attacker
				// and no more attackers than supporters, while the enemy side has more attackers
				// than supporters. Even then, the artefact is only used if player attacker damage
				// does not exceed supporter damage.
				if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count <= 1 || (strategyCount >= 2 && match_FieldController.fieldController.playerAttackerLine.GetCards().Count <= match_FieldController.fieldController.playerSupporterLine.GetCards().Count && match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > match_FieldController.fieldController.enemySupporterLine.GetCards().Count))
				{
					if (GetPlayerAttackerDamage() <= GetPlayerSupporterDamage())
					{
						return artefactsToUse[i];
					}
				}
			}
			else if (artefactsToUse[i].summon_id == 62)
			{
				// The coin flip here uses a local roll rather than globalRnd. With only one player
				// line filled, that line is searched directly.
				if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0)
				{
					if (UnityEngine.Random.Range(0, 100) < 50)
					{
						if (FindBestAttackerPlayerForDD(2, true) != null)
						{
							return artefactsToUse[i];
						}
					}
					else if (FindBestSupporterPlayerForDD(2, true) != null)
					{
						return artefactsToUse[i];
					}
				}
				else if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0)
				{
					if (FindBestAttackerPlayerForDD(2, true) != null)
					{
						return artefactsToUse[i];
					}
				}
				else if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 && FindBestSupporterPlayerForDD(2, true) != null)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 60)
			{
				// Normal behavior picks a zone with a coin flip, and Defensive and Offensive both
				// pick Attacker. Any other behavior leaves the zone Invalid and passes it to the
				// search as is.
				match_AI.PreferedZone outputZone = match_AI.PreferedZone.Invalid;
				switch (aiBehavior)
				{
				case AiBehavior.Normal:
					if (UnityEngine.Random.Range(0, 100) < 50)
					{
						outputZone = match_AI.PreferedZone.Attacker;
					}
					else
					{
						outputZone = match_AI.PreferedZone.Supporter;
					}
					break;
				case AiBehavior.Defensive:
					outputZone = match_AI.PreferedZone.Attacker;
					break;
				case AiBehavior.Offensive:
					outputZone = match_AI.PreferedZone.Attacker;
					break;
				}
				// When localPlayer's deck count is 4 or less, the search runs on player cards.
				// Otherwise it runs on AI cards. Both searches look for HP at most 2 in the chosen
				// zone.
				if (all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() <= 4)
				{
					if (TryFindPlayerCardWithMatchingValue(2, FilterTypes.HP, Equality.LessEquals, outputZone, FilterTypes.Invalid, 0, Equality.Invalid) != null)
					{
						return artefactsToUse[i];
					}
				}
				else if (TryFindAiCardWithMatchingValue(2, FilterTypes.HP, Equality.LessEquals, outputZone, FilterTypes.Invalid, 0, Equality.Invalid) != null)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 47)
			{
				// Passes whenever the AI's quantum is below 10.
				if (GetSessionInfo().GetQuantum() < 10)
				{
					Debug.Log("use lithium battery");
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 45)
			{
				// Passes when the hand holds 4 or fewer cards. The float comparison gives the same
				// result as an int one.
				if ((float)GetSessionInfo().listOfCardsInHand.Count <= 4f)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 25)
			{
				// Passes if either enemy line holds fewer than 3 cards.
				if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count < 3 || match_FieldController.fieldController.enemySupporterLine.GetCards().Count < 3)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 12)
			{
				Debug.Log("AI checking if shall use Excavation Drill (ID 12)");
				// With 80% odds the hand must be below 5 cards, otherwise below 6. So a hand of 4
				// or fewer always passes, a hand of 5 passes about 20% of the time, and 6 or more
				// never passes.
				if (UnityEngine.Random.Range(0, 100) < 80)
				{
					if (GetSessionInfo().listOfCardsInHand.Count < 5)
					{
						return artefactsToUse[i];
					}
				}
				else if (GetSessionInfo().listOfCardsInHand.Count < 6)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 37)
			{
				// In effect, when any enemy card is on the field the artefact is used if the hand
				// is below 6 or localPlayer's health is exactly 1. With no enemy cards, only the
				// health check applies.
				if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0 || match_FieldController.fieldController.enemySupporterLine.GetCards().Count > 0)
				{
					if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count > 0 && match_FieldController.fieldController.playerSupporterLine.GetCards().Count > 0 && GetSessionInfo().listOfCardsInHand.Count < 6)
					{
						return artefactsToUse[i];
					}
					if (all_PlayerController.localPlayer.GetSessionInfo().GetHealth() == 1)
					{
						return artefactsToUse[i];
					}
					if (GetSessionInfo().listOfCardsInHand.Count < 6)
					{
						return artefactsToUse[i];
					}
				}
				else if (all_PlayerController.localPlayer.GetSessionInfo().GetHealth() == 1)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 36)
			{
				Debug.Log("AI checking if shall use Mounted Railgun (ID 36)");
				// For each enemy attacker, FindStrongestCardCanDestroy is asked for its attack
				// plus 3. The artefact is used as soon as one returned card has attack above 3.
				for (int enemyIndex = 0; enemyIndex < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; enemyIndex++)
				{
					match_CardBattlefield strongestCard = FindStrongestCardCanDestroy(match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyIndex].card.currentAttack + 3);
					if (strongestCard != null && strongestCard.card.currentAttack > 3)
					{
						return artefactsToUse[i];
					}
				}
			}
			else if (artefactsToUse[i].summon_id == 34)
			{
				Debug.Log("AI checking if shall use Unstable Accellerant (ID 34)");
				match_CardBattlefield strongestEnemy = null;
				// A card with attack above 3 is always taken, so the last such card wins. A weaker
				// card can only replace an already chosen one when it hits harder. Net effect: the
				// artefact is used when there are at least two enemy attackers and one of them has
				// attack above 3.
				if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 1)
				{
					for (int enemyIndex = 0; enemyIndex < match_FieldController.fieldController.enemyAttackerLine.GetCards().Count; enemyIndex++)
					{
						if (match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyIndex].card.currentAttack > 3)
						{
							strongestEnemy = match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyIndex];
						}
						else if (strongestEnemy != null && strongestEnemy.card.currentAttack < match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyIndex].card.currentAttack)
						{
							strongestEnemy = match_FieldController.fieldController.enemyAttackerLine.GetCards()[enemyIndex];
						}
					}
				}
				if (strongestEnemy != null && strongestEnemy.card.currentAttack >= 3)
				{
					return artefactsToUse[i];
				}
			}
			else if (artefactsToUse[i].summon_id == 15)
			{
				if (match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
				{
					Debug.Log("AI checking if shall use Electrified Mesh (ID 15)");
					// The sums are each player line's total attack. hasCardInHand records whether
					// the AI holds the card with ID FE0105.
					int attackerDamage = 0;
					int supporterDamage = 0;
					for (int attackerIndex = 0; attackerIndex < match_FieldController.fieldController.playerAttackerLine.GetCards().Count; attackerIndex++)
					{
						attackerDamage += match_FieldController.fieldController.playerAttackerLine.GetCards()[attackerIndex].card.currentAttack;
					}
					for (int supporterIndex = 0; supporterIndex < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; supporterIndex++)
					{
						supporterDamage += match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentAttack;
					}
					bool hasCardInHand = false;
					for (int handIndex = 0; handIndex < GetSessionInfo().listOfCardsInHand.Count; handIndex++)
					{
						if (GetSessionInfo().listOfCardsInHand[handIndex].card.GetCardID() == "FE0105")
						{
							hasCardInHand = true;
						}
					}
					// Equal attacker and supporter damage matches neither branch, so the artefact
					// is not used.
					if (attackerDamage > supporterDamage)
					{
						// The attacker side needs a single player attacker with more than 3
						// damage, and FE0105 must not be in hand.
						if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count == 1 && !hasCardInHand && attackerDamage > 3)
						{
							return artefactsToUse[i];
						}
					}
					else if (attackerDamage < supporterDamage)
					{
						// The supporter side needs two or more player supporters. Then either two
						// of them must be within 1 of a full gauge, or the player must have no
						// attackers at all.
						if (match_FieldController.fieldController.playerSupporterLine.GetCards().Count >= 2)
						{
							int chargedCount = 0;
							for (int supporterIndex = 0; supporterIndex < match_FieldController.fieldController.playerSupporterLine.GetCards().Count; supporterIndex++)
							{
								if (match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentGaugeMeterMax - match_FieldController.fieldController.playerSupporterLine.GetCards()[supporterIndex].card.currentGaugeMeter <= 1)
								{
									chargedCount++;
								}
							}
							if (chargedCount >= 2)
							{
								return artefactsToUse[i];
							}
							if (match_FieldController.fieldController.playerAttackerLine.GetCards().Count == 0 && match_FieldController.fieldController.enemyAttackerLine.GetCards().Count > 0)
							{
								return artefactsToUse[i];
							}
						}
					}
				}
			}
			else if ((all_SkillController.Skillcontroller.GetSkill(artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID).GetSkillType() == SkillType.DirectDamage && all_SkillController.Skillcontroller.GetSkill(artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID).GetSkillValue() >= all_PlayerController.localPlayer.GetSessionInfo().GetHealth()) || CanDestroyAttackerWithArtefact(all_SkillController.Skillcontroller.GetSkill(artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID).GetSkillValue()) || CanDestroySupporterWithArtefact(all_SkillController.Skillcontroller.GetSkill(artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID).GetSkillValue()) || artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID == 1 || artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID == 41 || artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID == 37 || (artefactsToUse[i].card.GetCardSkill(CardSkillType.Summon).skillID == 12 && GetSessionInfo().GetHandCount() < 4))
			{
				// Shared test for ids with no branch above. It passes on a direct-damage summon
				// skill whose value reaches localPlayer's health, or on a skill value that
				// CanDestroyAttackerWithArtefact or CanDestroySupporterWithArtefact accepts. It
				// also passes on summon skillID 1, 41 or 37, or on skillID 12 when the hand count
				// is below 4. These are skill IDs, not summon_ids.
				return artefactsToUse[i];
			}
		}
		// Reached when every candidate failed, or when the list was empty.
		Debug.Log("Return null");
		return null;
	}
}
