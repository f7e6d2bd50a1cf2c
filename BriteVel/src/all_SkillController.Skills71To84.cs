/*
 * Runs the card skills numbered 71 to 84, each as a chain of up to four steps. Skill_N prepares
 * the shared tempSkillStruct and then does one of three things: it enqueues the struct and hands
 * ExecuteSkill to the action controller, it calls ExecuteSkill at once, or it starts target
 * selection through LookForTarget. Skill_NTwo receives the stored struct and, for most skills,
 * does nothing unless the game type is single player; otherwise it calls the public Skill_NCast,
 * which starts the Skill_NCastIE coroutine. Each coroutine looks up its cards by object ID,
 * charges quantum through SubstrackQuantumIfArtefact, plays effects and waits, then ends with
 * FinishCurrentSkill or SkillCanceled(true) and clears isAnimating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorriFen;
using System;
using DG.Tweening;

public partial class all_SkillController : MonoBehaviour 
{
	/* BRADBURY 71 */
	private void Skill_71()
	{
		// The skill targets its own card, so objective and origin share one object ID; the ID
		// returned by the queue is written back so the action carries the enqueued struct.
		tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;

		// The action wraps ExecuteSkill with this struct and is owned by the local player's user
		// ID, so the skill runs when the action controller processes it rather than here.
		ActionParticipant participant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
		ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, participant, all_PlayerController.localPlayer.GetUserID()), "Bradbury");
	}

	private void Skill_71Two(SkillStruct skillStruct)
	{
		// Outside single player this step returns without casting; Skill_71Cast is public and
		// starts the same coroutine on its own.
		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}

		Skill_71Cast(skillStruct);
	}

	public void Skill_71Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_71CastIE(skillStruct));
	}

	/// <summary>
	/// Gives the origin card a +2 attack mod while it is damaged and removes it once health is back
	/// at maximum, keyed by the card's own object ID so at most one such mod sits on it. Example:
	/// at 3 of 5 health with no mod, attack 4 becomes 6; later at 5 of 5 health with the mod,
	/// RevertMod takes it back and the attack visual is refreshed.
	/// </summary>
	private IEnumerator Skill_71CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(all_GameSettings.GameSettings.debugSkillController)
		{
			Debug.Log("IN BRADBURY Skill_71CastIE");
		}

		if(originGO != null)
		{
			match_CardBattlefield bradburyCard = originGO.GetComponent<match_CardBattlefield>();

			if(all_GameSettings.GameSettings.debugSkillController)
			{
				Debug.Log("bradburyCard name: "+ bradburyCard.cardName);
			}

			if(bradburyCard != null)
			{
				if(all_GameSettings.GameSettings.debugSkillController)
				{
					Debug.Log("bradburyCard found");
				}
				// Quantum is charged as soon as the card is found, whether or not the mod changes.
				SubstrackQuantumIfArtefact();

				// Full health means the bonus no longer applies.
				if(bradburyCard.card.currentHealth == bradburyCard.card.currentMaxHealth)
				{
					if(all_GameSettings.GameSettings.debugSkillController)
					{
						Debug.Log("Not damaged bradbury");
					}

					// HasCardMod is asked with the card's object ID, the same value set as modID
					// when the mod is added below, so this finds that bonus.
					if(bradburyCard.card.HasCardMod(bradburyCard.card.GetCardObjectID()))
					{
						if(all_GameSettings.GameSettings.debugSkillController)
						{
							Debug.Log("Revert mod bradbury");
						}

						bradburyCard.card.RevertMod(bradburyCard.card.GetCardObjectID());
						bradburyCard.UpdateAttackValueVisual();
					}
				}
				else
				{
					if(!bradburyCard.card.HasCardMod(bradburyCard.card.GetCardObjectID()))
					{
						Debug.Log("add mod bradbury");
						// The constructor gets skillStruct.value, but the value field is then set
						// to 2, the same amount currentAttack is raised by, so the mod and the
						// attack change match.
						CardMod attackUpMod = new CardMod(Card.CardModification.AttackUp, 99, skillStruct.value);
						attackUpMod.modID = bradburyCard.card.GetCardObjectID();
						attackUpMod.value = 2;
						bradburyCard.card.AddCardModification(attackUpMod);
						bradburyCard.card.currentAttack += 2;
						InstantiateEffectOnCard(originGO, ObjectType.FX_AttackUp, true);
						// The half second lets the attack-up effect play before the number on the
						// card is redrawn.
						yield return waitHalfSecond;

						bradburyCard.UpdateAttackValueVisual();
						yield return waitHalfSecond;
					}
					else
					{
						Debug.Log("already has mod bradbury");
					}
				}

				// Both the damaged and undamaged paths end here, one frame later, with
				// FinishCurrentSkill.
				yield return new WaitForEndOfFrame();
				FinishCurrentSkill();
			}
			else
			{
				// A card without a battlefield component cancels the skill, just as a missing
				// origin object does.
				SkillCanceled(true);
			}
		}
		else
		{
			SkillCanceled(true);
		}

		// isAnimating is cleared on finish and on cancel alike.
		isAnimating = false;
		yield return null;
	}

	/* BIWA HOSHI 72 */
	private void Skill_72()
	{
		// The objective is the card itself, and the skill is queued only when the trigger is this
		// same card; any other trigger leaves the struct unenqueued and nothing runs.
		tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;

		if(tempSkillStruct.originObjectID == tempSkillStruct.triggerObjectID)
		{
			tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
			ActionParticipant participant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
			ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, participant, all_PlayerController.localPlayer.GetUserID()), "biwa");
		}
	}

	private void Skill_72Two(SkillStruct skillStruct)
	{
		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}

		Skill_72Cast(skillStruct);
	}

	public void Skill_72Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_72CastIE(skillStruct));
	}

	/// <summary>
	/// Raises the origin card's attack by the size of a negative skillStruct.value: for example, -3
	/// gives an AttackUp mod of 3, and attack 4 becomes 7. The values -999 and -99, and any value
	/// of zero or above, skip the buff, though the skill still finishes.
	/// </summary>
	private IEnumerator Skill_72CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(all_GameSettings.GameSettings.debugSkillController)
		{
			Debug.Log("On biwa Skill_72CastIE Skill struct ID: " + skillStruct.skillStructID);
		}

		if(originGO != null)
		{
			if(skillStruct.value < 0 && skillStruct.value != -999 && skillStruct.value != -99)
			{
				// biwaNiappa holds the IDs of structs already applied, so one struct buffs at most
				// once even if this coroutine runs again for it; a card with no health left gets
				// nothing.
				if(!biwaNiappa.Contains(skillStruct.skillStructID) && originGO.GetComponent<match_Card>().card.currentHealth > 0)
				{
					biwaNiappa.Add(skillStruct.skillStructID);

					SubstrackQuantumIfArtefact();

					Debug.Log("value: " + skillStruct.value);

					CardMod attackUpMod = new CardMod(Card.CardModification.AttackUp, 99, skillStruct.value);
					attackUpMod.modID = originGO.GetComponent<match_Card>().card.GetCardObjectID();
					// Negating turns the negative value into a positive buff; currentAttack is
					// lowered by that same negative value below, which adds the same amount.
					attackUpMod.value = -skillStruct.value;

					originGO.GetComponent<match_CardBattlefield>().card.AddCardModification(attackUpMod);

					InstantiateEffectOnCard(originGO, ObjectType.FX_AttackUp, true);

					Debug.Log("Biwa Hoshi ATT before: " + originGO.GetComponent<match_CardBattlefield>().card.currentAttack);

					originGO.GetComponent<match_CardBattlefield>().card.currentAttack -= skillStruct.value;

					Debug.Log("Biwa Hoshi ATT after: " + originGO.GetComponent<match_CardBattlefield>().card.currentAttack);



					yield return waitHalfSecond;

					originGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();
					yield return waitHalfSecond;
				}
			}

			// Reached whether or not the buff applied, so an ignored value still ends the skill
			// normally.
			FinishCurrentSkill();
		}
		else
		{
			SkillCanceled(true);
		}

		isAnimating = false;
		yield return null;
	}

	/* 73 */
	private void Skill_73(int skillStructID)
	{
		// Target selection is left to LookForTarget; the chosen container is read back from
		// objectiveObjectID in the next step.
		LookForTarget(skillStructID);
	}

	private void Skill_73Two(SkillStruct skillStruct)
	{
		// The objective is read as a battlefield container, the line the summoned cards go into.
		BfCardContainer randomContainer = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).GetComponent<BfCardContainer>();

		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}
		else
		{
			// New cards are created at Vector3.right * 6 before the container places them.
			Skill_73Cast(Vector3.right * 6, randomContainer);
		}
	}

	public void Skill_73Cast(Vector3 originPos, BfCardContainer container)
	{
		StartCoroutine(Skill_73CastIE(originPos, container));
	}

	/// <summary>
	/// Fills free slots of the container with cards of ID FE0208 for the active player, at most
	/// three. Example: maxCardNumber 5 with 1 card gives 4 free slots, capped to 3 new cards; a
	/// full container gives 0, so nothing is placed and the skill just finishes.
	/// </summary>
	private IEnumerator Skill_73CastIE(Vector3 originPos, BfCardContainer container)
	{
		SubstrackQuantumIfArtefact();

		// The summons belong to whoever is the active player when the coroutine starts, not to an
		// owner read from a card.
		all_Player owner = match_GameStateMachine.currentActivePlayer;

		GameObject horn = InstantiateEffect(ObjectType.FX_ChiseledHorn, true);
		horn.transform.position = container.gameObject.transform.position;

		yield return waitHalfSecond;

		// Free slots are counted after the horn effect's half-second wait.
		int numberOfUnitsToSummon = container.maxCardNumber - container.GetCardObjects().Count;
		List<GameObject> cardsToPlace = new List<GameObject>();

		if(numberOfUnitsToSummon > 3)
		{
			numberOfUnitsToSummon = 3;
		}

		while(numberOfUnitsToSummon > 0)
		{
			GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), "FE0208", container.areaType, Card.PlacedType.Summoned, null);
			newCard.transform.position = originPos;
			cardsToPlace.Add(newCard);
			numberOfUnitsToSummon--;
		}

		if(cardsToPlace.Count > 0)
		{
			// The skill finishes three seconds after placement starts.
			container.PlaceCardsFromLogic(Vector3.right * 10, cardsToPlace, false);

			yield return waitFor1Second;
			yield return waitFor1Second;
			yield return waitFor1Second;
		}

		FinishCurrentSkill();
		isAnimating = false;
	}

	/* SALVAGE RIG 74 */
	private void Skill_74()
	{
		// The struct targets its own card and is executed at once instead of being queued through
		// the action controller.
		tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
		ExecuteSkill(tempSkillStruct.skillStructID);
	}

	private void Skill_74Two(SkillStruct skillStruct)
	{
		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}

		Skill_74Cast(skillStruct);
	}

	public void Skill_74Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_74CastIE(skillStruct));
	}

	private IEnumerator Skill_74CastIE(SkillStruct skillStruct)
	{
		// Because the objective is the origin card itself, ownersSession is that card owner's
		// session.
		match_Session ownersSession = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID).GetComponent<match_Card>().cardOwner.GetSessionInfo();
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		// newOwner is whichever of the two players does not own that session, decided by comparing
		// it with the local player's session.
		all_Player newOwner = null;

		//Evitar pegarle al propio owner
		if(ownersSession == all_PlayerController.localPlayer.GetSessionInfo())
		{
			newOwner = all_PlayerController.opponentPlayer;
		}
		else
		{
			newOwner = all_PlayerController.localPlayer;
		}

		if(originGO != null && ownersSession != null)
		{
			SubstrackQuantumIfArtefact();

			yield return waitHalfSecond;

			if(ownersSession.GetHandCount() > 0) //Si tiene cartas en la mano
			{
				// Random.Range with int bounds excludes the upper bound, so the index always falls
				// within the hand.
				match_CardHand randomCard = ownersSession.GetCardsInHand()[UnityEngine.Random.Range(0, ownersSession.GetCardsInHand().Count)];

				// Only the animation depends on the receiving side: a card leaving the local
				// player plays AnimGiveCardFromPlayer, and one leaving the opponent plays
				// AnimGiveCardFromEnemy.
				if(newOwner == all_PlayerController.opponentPlayer)
				{
					randomCard.GetComponent<DrawCardAnim>().AnimGiveCardFromPlayer();
				}
				else
				{
					randomCard.GetComponent<DrawCardAnim>().AnimGiveCardFromEnemy();
				}

				yield return waitFor1Second;
				yield return waitHalfSecond;
			}

			// An empty hand skips the transfer, but the skill still finishes.
			FinishCurrentSkill();
		}
		else
		{
			SkillCanceled(true);
		}

		isAnimating = false;
		yield return null;
	}


	/* ALSOAN ENFORCER and GUARDIAN 75 */
	private void Skill_75(int skillStructID)
	{
		// The unit to move is chosen through LookForTarget.
		LookForTarget(skillStructID);
	}

	private void Skill_75Two(SkillStruct skillStruct)
	{
		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}

		Skill_75Cast(skillStruct);
	}

	public void Skill_75Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_75CastIE(skillStruct));
	}

	/// <summary>
	/// Moves the targeted unit to the other line of its own side, Enforcer (attacker) to Guardian
	/// (supporter) or back, when that line has a free slot. The Alsoan effect plays on the card it
	/// leaves: the Enforcer one out of an attacker line, the Guardian one out of a supporter line.
	/// A full line moves nothing but the skill still finishes. A target that is not a battlefield
	/// card, or a missing origin, cancels the skill.
	/// </summary>
	private IEnumerator Skill_75CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);

		if(originGO != null && targetGO != null && targetGO.GetComponent<match_CardBattlefield>() != null)
		{
			SubstrackQuantumIfArtefact();

			GameObject newAlsoan = null;
			match_FieldController field = match_FieldController.fieldController;
			BfCardContainer currentContainer = targetGO.GetComponent<match_CardBattlefield>().bfContainer;

			// Line capacity is checked after this short wait, so it counts the cards in place at
			// that moment.
			yield return waitHalfQuarterSecond;

			// Each branch moves a unit only to the other line of its own side; a target in any
			// other container, or one whose destination line is full, leaves newAlsoan null.
			if(currentContainer == field.playerAttackerLine && field.playerSupporterLine.GetCardObjects().Count < field.playerSupporterLine.maxCardNumber)
			{
				// SwapZone returns the copy in the new line, which is made active further down.
				newAlsoan = SwapZone(targetGO, 0.4f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Enforcer, false);
			}
			else if(currentContainer == field.playerSupporterLine && field.playerAttackerLine.GetCardObjects().Count < field.playerAttackerLine.maxCardNumber)
			{
				newAlsoan = SwapZone(targetGO, 0.4f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Guardian, false);
			}
			else if(currentContainer == field.enemyAttackerLine && field.enemySupporterLine.GetCardObjects().Count < field.enemySupporterLine.maxCardNumber)
			{
				newAlsoan = SwapZone(targetGO, 0.4f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Enforcer, false);
			}
			else if(currentContainer == field.enemySupporterLine && field.enemyAttackerLine.GetCardObjects().Count < field.enemyAttackerLine.maxCardNumber)
			{
				newAlsoan = SwapZone(targetGO, 0.4f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Guardian, false);
			}

			if(newAlsoan != null)
			{
				// The old card slides aside while it fades out, and the moved copy shows up at
				// half scale in its new line.
				targetGO.transform.DOLocalMoveX(targetGO.transform.localPosition.x + 2f, 0.5f);
				newAlsoan.transform.localScale = Vector3.one * 0.5f;
				newAlsoan.SetActive(true);
			}

			// The skill finishes after three quarters of a second whether or not a move happened.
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

	/* SHADOWSTEP 76 */
	private void Skill_76()
	{
		// As with skill 71, the struct targets its own card and is queued through the action
		// controller rather than run at once.
		tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;

		ActionParticipant participant = new ActionParticipant(ExecuteSkill, tempSkillStruct);
		ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, participant, all_PlayerController.localPlayer.GetUserID()), "shadowStep");
	}

	private void Skill_76Two(SkillStruct skillStruct)
	{
		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}

		Skill_76Cast(skillStruct);
	}

	public void Skill_76Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_76CastIE(skillStruct));
	}

	/// <summary>
	/// Moves the origin card itself to the other line of its side when that line has room, using
	/// the same four-way choice as skill 75. SwapZone gets 0.01f here instead of 0.4f, and the copy
	/// is activated only after a half-second wait, then shown at half scale.
	/// </summary>
	private IEnumerator Skill_76CastIE(SkillStruct skillStruct)
	{
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(targetGO != null)
		{
			SubstrackQuantumIfArtefact();

			GameObject newAlsoan = null;
			match_FieldController field = match_FieldController.fieldController;
			BfCardContainer currentContainer = targetGO.GetComponent<match_CardBattlefield>().bfContainer;

			if(currentContainer == field.playerAttackerLine && field.playerSupporterLine.GetCardObjects().Count < field.playerSupporterLine.maxCardNumber)
			{
				newAlsoan = SwapZone(targetGO, 0.01f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Enforcer, false);
			}
			else if(currentContainer == field.playerSupporterLine && field.playerAttackerLine.GetCardObjects().Count < field.playerAttackerLine.maxCardNumber)
			{
				newAlsoan = SwapZone(targetGO, 0.01f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Guardian, false);
			}
			else if(currentContainer == field.enemyAttackerLine && field.enemySupporterLine.GetCardObjects().Count < field.enemySupporterLine.maxCardNumber)
			{
				newAlsoan = SwapZone(targetGO, 0.01f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Enforcer, false);
			}
			else if(currentContainer == field.enemySupporterLine && field.enemyAttackerLine.GetCardObjects().Count < field.enemyAttackerLine.maxCardNumber)
			{
				newAlsoan = SwapZone(targetGO, 0.01f);
				InstantiateEffectOnCard(targetGO, ObjectType.FX_AlsoanBoy_Guardian, false);
			}

			// With no free line newAlsoan stays null, the reveal is skipped, and only the final
			// three-quarter-second wait runs.
			if(newAlsoan != null)
			{
				yield return waitHalfSecond;

				newAlsoan.SetActive(true);
				newAlsoan.transform.localScale = Vector3.one * 0.5f;

				yield return waitQuarterSecond;
			}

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

	/* MACHINE GUN URAN TANK 77 */
	private void Skill_77(int skillStructID)
	{
		// The unit to buff is chosen through LookForTarget.
		LookForTarget(skillStructID);
	}

	private void Skill_77Two(SkillStruct skillStruct)
	{
		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}

		Skill_77Cast(skillStruct);
	}

	public void Skill_77Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_77CastIE(skillStruct));
	}

	/// <summary>
	/// Doubles the target's attack with an AttackUp mod equal to its current attack, so attack 5
	/// gets a mod of 5 and becomes 10. The mod's modID is the origin card's object ID, which ties
	/// the buff to the card using the skill rather than to the target.
	/// </summary>
	private IEnumerator Skill_77CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);

		if(targetGO != null && originGO != null)
		{
			int cardsObjID = originGO.GetComponent<match_Card>().card.GetCardObjectID();

			SubstrackQuantumIfArtefact();

			InstantiateEffectOnCard(targetGO, ObjectType.FX_UransHolyCross, true);

			// Attack is read once before the mod is added, so a target at 0 gains nothing.
			int machineCurrentAttack = targetGO.GetComponent<match_CardBattlefield>().card.currentAttack;
			CardMod machineAttackUp = new CardMod(Card.CardModification.AttackUp, 99, machineCurrentAttack);
			machineAttackUp.modID = cardsObjID;
			machineAttackUp.value = machineCurrentAttack;
			targetGO.GetComponent<match_CardBattlefield>().card.AddCardModification(machineAttackUp);
			targetGO.GetComponent<match_CardBattlefield>().card.currentAttack += machineAttackUp.value;

			yield return waitHalfSecond;

			targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();
			yield return waitHalfSecond;

			FinishCurrentSkill();
		}
		else
		{
			SkillCanceled(true);
		}

		isAnimating = false;
	}

	/* ARTEFACT HUNTERS 78 */
	private void Skill_78()
	{
		// The origin is taken from the card the player selected for the skill; with no selection
		// the skill is canceled.
		if(selectedSkillGameObject != null)
		{
			tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
			int structID = EnqueueSkillStruc(tempSkillStruct).skillStructID;

			// ExecuteSkill is given the ID from the queue directly; tempSkillStruct keeps its
			// earlier skillStructID.
			ExecuteSkill(structID);
		}
		else
		{
			SkillCanceled(true);
		}
	}

	private void Skill_78Two(SkillStruct skillStruct)
	{
		// A missing origin cancels here, before the game-type check, so this cancel also happens
		// outside single player.
		if(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID) != null)
		{
			if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
			{
				return;
			}

			Skill_78Cast(skillStruct);
		}
		else
		{
			SkillCanceled(true);
		}
	}

	public void Skill_78Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_78CastIE(skillStruct));
	}

	/// <summary>
	/// Draws one card for the origin card's owner after a short delay.
	/// </summary>
	private IEnumerator Skill_78CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(originGO != null)
		{
			SubstrackQuantumIfArtefact();
			match_Session ownerSession = originGO.GetComponent<match_CardBattlefield>().cardOwner.GetSessionInfo();

			yield return waitHalfSecond;
			yield return waitHalfQuarterSecond;

			ownerSession.DrawCard();

			yield return waitFor1Second;

			// When currentNeededSkillStructID holds a value, that struct is finished instead of
			// the current one.
			if(currentNeededSkillStructID != null)
			{
				FinishCurrentSkill(currentNeededSkillStructID.Value);
			}
			else
			{
				FinishCurrentSkill();
			}
		}
		else
		{
			SkillCanceled(true);
		}

		isAnimating = false;
	}

	/* BAINELINGS REDCOAT 79 */
	private void Skill_79()
	{
		// As with skill 78, the selected object supplies the origin and the skill runs at once,
		// but here the queue's ID is also written back into tempSkillStruct.
		if(selectedSkillGameObject != null)
		{
			tempSkillStruct.originObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);
			tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;

			ExecuteSkill(tempSkillStruct.skillStructID);
		}
		else
		{
			SkillCanceled(true);
		}
	}

	private void Skill_79Two(SkillStruct skillStruct)
	{
		if(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID) != null)
		{
			if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
			{
				return;
			}

			Skill_79Cast(skillStruct);
		}
		else
		{
			SkillCanceled(true);
		}
	}

	public void Skill_79Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_79CastIE(skillStruct));
	}

	/// <summary>
	/// Summons one FE0207 card for the origin card's owner into the origin's own line. The
	/// single-item list is always non-empty, so the placement and its wait always run.
	/// </summary>
	private IEnumerator Skill_79CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(originGO != null)
		{
			SubstrackQuantumIfArtefact();

			BfCardContainer container = originGO.GetComponent<match_CardBattlefield>().bfContainer;
			all_Player owner = originGO.GetComponent<match_CardBattlefield>().cardOwner;

			yield return waitHalfSecond;
			yield return waitHalfQuarterSecond;

			List<GameObject> cardsToPlace = new List<GameObject>();

			GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), "FE0207", container.areaType, Card.PlacedType.Summoned, null);

			List<GameObject> cards = new List<GameObject>();
			cards.Add(newCard);

			if(cards.Count > 0)
			{
				container.PlaceCardsFromLogic(Vector3.right * 10f, cards, false);
				yield return waitHalfSecond;
			}

			FinishCurrentSkill();
		}
		else
		{
			SkillCanceled(true);
		}

		isAnimating = false;
	}

	/* TEDDY BEAR POPPER 80 */
	private void Skill_80(int skillStructID)
	{
		// The card to hit is chosen through LookForTarget.
		LookForTarget(skillStructID);
	}

	/// <summary>
	/// Unlike most skills here, this step casts in every game type.
	/// </summary>
	private void Skill_80Two(SkillStruct skillStruct)
	{
		Skill_80Cast(skillStruct);
	}

	public void Skill_80Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_80CastIE(skillStruct));
	}

	/// <summary>
	/// Deals 99 damage to the chosen target, then has the origin card's owner draw one card.
	/// </summary>
	private IEnumerator Skill_80CastIE(SkillStruct skillStruct)
	{
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(originGO != null && targetGO != null)
		{
			match_Session ownerSession = originGO.GetComponent<match_Card>().cardOwner.GetSessionInfo();

			InstantiateEffectOnCard(targetGO, ObjectType.FX_SalvageRig);
			SubstrackQuantumIfArtefact();

			yield return waitHalfSecond;
			yield return waitQuarterSecond;

			// Damage lands after the effect has played for three quarters of a second, and the
			// draw follows a quarter second later.
			DealDamageToObjective(targetGO, 99, true);

			yield return waitQuarterSecond;

			ownerSession.DrawCard();

			yield return waitFor1Second;

			FinishCurrentSkill();
		}
		else
		{
			SkillCanceled(true);
		}

		isAnimating = false;
	}

	/* BASE BUILDER 81 */
	private void Skill_81()
	{
		// The struct is only enqueued; unlike the other skills here, this step neither executes it
		// nor queues an action.
		EnqueueSkillStruc(tempSkillStruct);
	}

	/// <summary>
	/// Casts in every game type.
	/// </summary>
	private void Skill_81Two(SkillStruct skillStruct)
	{
		Skill_81Cast(skillStruct);
	}

	public void Skill_81Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_81CastIE(skillStruct));
	}

	/// <summary>
	/// Plays the trigger effect on the origin, then summons one FE0207 card for its owner into the
	/// origin's line, the same summon as skill 79.
	/// </summary>
	private IEnumerator Skill_81CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(originGO != null)
		{
			SubstrackQuantumIfArtefact();

			InstantiateEffectOnCard(originGO, ObjectType.FX_Trigger, true);

			BfCardContainer container = originGO.GetComponent<match_CardBattlefield>().bfContainer;
			all_Player owner = originGO.GetComponent<match_CardBattlefield>().cardOwner;

			yield return waitHalfSecond;

			List<GameObject> cardsToPlace = new List<GameObject>();

			GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), "FE0207", container.areaType, Card.PlacedType.Summoned, null);

			List<GameObject> cards = new List<GameObject>();
			cards.Add(newCard);

			if(cards.Count > 0)
			{
				container.PlaceCardsFromLogic(Vector3.right * 10f, cards, false);
				yield return waitHalfSecond;
			}

			FinishCurrentSkill();
		}
		else
		{
			SkillCanceled(true);
		}

		isAnimating = false;
	}

	/* THE GREAT PHOENIX 82 */
	private void Skill_82()
	{
		tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
		ExecuteSkill(tempSkillStruct.skillStructID);
	}

	private void Skill_82Two(SkillStruct skillStruct)
	{
		Skill_82Cast(skillStruct);
	}

	public void Skill_82Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_82CastIE(skillStruct));
	}

	/// <summary>
	/// Brings back one Machine card from the origin owner's graveyard: the last card in the list
	/// that GetCardsFromGraveyardByRace returns is removed, and a new card with its cardID is
	/// summoned into the origin's line. With no Machine card in the graveyard nothing is summoned
	/// and the skill finishes at once.
	/// </summary>
	private IEnumerator Skill_82CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(originGO != null)
		{
			SubstrackQuantumIfArtefact();
			match_Session ownerSession = originGO.GetComponent<match_Card>().cardOwner.GetSessionInfo();

			List<Card> graveCards = ownerSession.session.GetCardsFromGraveyardByRace(Card.RaceType.Machine);

			if(graveCards.Count > 0)
			{
				// The ID is read before the card is removed from the graveyard.
				string idToSummon = graveCards[graveCards.Count -1].cardID;
				ownerSession.session.RemoveCardFromGraveyard(graveCards[graveCards.Count - 1]);

				BfCardContainer container = originGO.GetComponent<match_CardBattlefield>().bfContainer;
				all_Player owner = originGO.GetComponent<match_CardBattlefield>().cardOwner;

				yield return waitHalfSecond;

				List<GameObject> cardsToPlace = new List<GameObject>();

				GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(), idToSummon, container.areaType, Card.PlacedType.Summoned, null);

				List<GameObject> cards = new List<GameObject>();
				cards.Add(newCard);

				if(cards.Count > 0)
				{
					container.PlaceCardsFromLogic(Vector3.right * 10f, cards, false);
					yield return waitHalfSecond;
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

	/* SALVAGE CART 83 */
	private void Skill_83()
	{
		// The objective is left as it was set before; the cast reads only the origin.
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
		ExecuteSkill(tempSkillStruct.skillStructID);
	}

	private void Skill_83Two(SkillStruct skillStruct)
	{
		if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
		{
			return;
		}

		Skill_83Cast(skillStruct);
	}

	public void Skill_83Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_83CastIE(skillStruct));
	}

	/// <summary>
	/// Draws one card from the deck of the player who does not own the origin card and animates it
	/// toward the origin owner's side. The effect appears at the avatar position of the side the
	/// card is taken from.
	/// </summary>
	private IEnumerator Skill_83CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(originGO != null)
		{
			SubstrackQuantumIfArtefact();

			Vector3 targetPos = Vector3.zero;
			match_Session objSession;
			// objSession and targetPos are chosen by comparing the owner with the opponent player;
			// any other owner falls into the else branch.
			if(originGO.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.opponentPlayer)
			{
				objSession = all_PlayerController.localPlayer.GetSessionInfo();
				targetPos = GameObject.Find("PlayerAvatarPosition").transform.position;
			}
			else
			{
				objSession = all_PlayerController.opponentPlayer.GetSessionInfo();
				targetPos = GameObject.Find("EnemyAvatarPosition").transform.position;
			}

			if(objSession.GetDeckCount() > 0)
			{
				// The card drawn from that session is looked up by its instance ID to find the
				// object to animate.
				GameObject card = all_CardManager.Cardmanager.GetCardObjectByInstanceID(objSession.session.DrawCard().gameObjectInstanceID);

				GameObject newEffect = InstantiateEffect(ObjectType.FX_HibukuroThief, true);
				newEffect.transform.position = new Vector3(targetPos.x, targetPos.y, targetPos.z);

				// When the local player owns the origin, the card flies in from the enemy and the
				// opponent's shown deck count drops by one; otherwise it flies from the player and
				// the local deck is rescaled.
				if(originGO.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.localPlayer)
				{
					card.GetComponent<DrawCardAnim>().AnimDrawFromEnemy();
					all_PlayerController.opponentPlayer.GetComponent<match_OpponentInfo>().ReduceNumberOfCardsInDeck(1);
					objSession.ScaleEnemyDeck();
				}
				else
				{
					card.GetComponent<DrawCardAnim>().AnimDrawFromPlayer();
					objSession.ScaleDeck(0);
				}

				all_SoundController.SoundController.PlayRandomCardDrawSound();

				yield return waitQuarterSecond;
				yield return waitHalfSecond;
			}
			else
			{
				// With an empty deck nothing is taken; on the opponent's turn the same
				// three-quarter-second wait runs and isAnimating is cleared here.
				if(match_GameStateMachine.currentActivePlayer == all_PlayerController.opponentPlayer)
				{
					yield return waitQuarterSecond;
					yield return waitHalfSecond;
					isAnimating = false;
				}
			}

			FinishCurrentSkill();
		}
		else
		{
			SkillCanceled(true);
		}

		// isAnimating is cleared at the end only on the local player's turn; on the opponent's
		// turn it is cleared only in the empty-deck branch above.
		if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
		{
			isAnimating = false;
		}
	}

	/* MARMOT FACTORY 84 */
	private void Skill_84(int skillStructID)
	{
		// The target is chosen through LookForTarget.
		LookForTarget(skillStructID);
	}

	private void Skill_84Two(SkillStruct skillStruct)
	{
		// With no cards on the battlefield the skill finishes without casting; otherwise this step
		// casts in every game type.
		if(match_FieldController.fieldController.GetListOfCardsOnBattlefield().Count > 0 )
		{
			Skill_84Cast(skillStruct);
		}
		else
		{
			FinishCurrentSkill();
		}
	}

	public void Skill_84Cast(SkillStruct skillStruct)
	{
		StartCoroutine(Skill_84CastIE(skillStruct));
	}
}
