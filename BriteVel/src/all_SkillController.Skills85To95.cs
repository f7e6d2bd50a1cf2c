using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NorriFen;

public partial class all_SkillController : MonoBehaviour {

	#region Skill_84
	/// <summary>
	/// FE0084 - Proto Gauntlet
	/// Effect: Randomly chooses one card from each Support Line and Attack Line of each player and destroys it.
	/// </summary>
	private IEnumerator Skill_84CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
		GameObject currentTarget = null;
		// Get the origin player
		if(originGO != null)
		{
			SubstrackQuantumIfArtefact();
			yield return waitHalfSecond;

			if(match_FieldController.fieldController.GetListOfCardsOnBattlefield().Count > 0)
			{
				// The shake lasts four seconds and is killed once the last line has been hit, so
				// it never outlasts the destruction sequence.
				Camera.main.transform.DOShakePosition(4,0.3f,10,90,false);

				// Check for enemy support line cards
				if(match_FieldController.fieldController.enemySupporterLine.GetCardObjects().Count > 0)
				{
					// One random card per non-empty line; 99 damage is dealt with the intent of
					// destroying it outright. Empty lines are skipped without any delay.
					currentTarget = match_FieldController.fieldController.enemySupporterLine.GetCardObjects()[Random.Range(0,match_FieldController.fieldController.enemySupporterLine.GetCardObjects().Count)];
					DealDamageToObjective(currentTarget,99,true);
					InstantiateEffectOnCard(currentTarget,ObjectType.FX_ProtoGauntlet_CardCrack,true);
					yield return waitHalfSecond;

				}

				// Check for enemy attack line cards
				if(match_FieldController.fieldController.enemyAttackerLine.GetCardObjects().Count > 0)
				{
					currentTarget = match_FieldController.fieldController.enemyAttackerLine.GetCardObjects()[Random.Range(0,match_FieldController.fieldController.enemyAttackerLine.GetCardObjects().Count)];
					DealDamageToObjective(currentTarget,99,true);
					InstantiateEffectOnCard(currentTarget,ObjectType.FX_ProtoGauntlet_CardCrack,true);
					yield return waitHalfSecond;

				}

				// Check for player attack line cards
				if(match_FieldController.fieldController.playerAttackerLine.GetCardObjects().Count > 0)
				{
					currentTarget = match_FieldController.fieldController.playerAttackerLine.GetCardObjects()[Random.Range(0,match_FieldController.fieldController.playerAttackerLine.GetCardObjects().Count)];
					DealDamageToObjective(currentTarget,99,true);
					InstantiateEffectOnCard(currentTarget,ObjectType.FX_ProtoGauntlet_CardCrack,true);
					yield return waitHalfSecond;

				}

				// Check for player support line cards
				if(match_FieldController.fieldController.playerSupporterLine.GetCardObjects().Count > 0)
				{
					currentTarget = match_FieldController.fieldController.playerSupporterLine.GetCardObjects()[Random.Range(0,match_FieldController.fieldController.playerSupporterLine.GetCardObjects().Count)];
					DealDamageToObjective(currentTarget,99,true);
					InstantiateEffectOnCard(currentTarget,ObjectType.FX_ProtoGauntlet_CardCrack,true);
					yield return waitHalfSecond;

				}
			
				DOTween.Kill(Camera.main.transform);
			}

			// Finishes even when the battlefield is empty, so the cost is spent without any card
			// being destroyed.
			FinishCurrentSkill();
		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);

		}
		isAnimating = false;
	}
	#endregion

	#region Skill_85
	/// <summary>
	/// FE0085 - Mr. Putler
	/// Effect: Deals 4 damage to player
	/// </summary>
	private void Skill_85()
	{
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
		ActionParticipant ap = new ActionParticipant (ExecuteSkill, tempSkillStruct);
		ActionController.controller.AddGeneratedActionFirst( new UserAction( ActionTypes.Skill, ap, all_PlayerController.localPlayer.GetUserID(),false ),"Putler");
	}

	private void Skill_85Two(SkillStruct skillStruct)
	{
		Skill_85Cast (skillStruct);
	}

	public void Skill_85Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_85CastIE(skillStruct));
	}

	private IEnumerator Skill_85CastIE(SkillStruct skillStruct)
	{
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
		match_Session enemySession = skillStruct.session;
		if (originGO != null) 
		{

			Debug.Log (" Mr. Putler owner: "+originGO.GetComponent<match_Card> ().cardOwner);
			if (enemySession != null)
				Debug.Log (" enemySession owner: "+enemySession.GetSessionOwner());
		
		}

		if(originGO != null && enemySession != null)
		{
			// The damage only applies when the card's owner differs from the targeted session;
			// otherwise the skill is cancelled.
			if(originGO.GetComponent<match_Card>().cardOwner.GetSessionInfo() != enemySession)
			{
				InstantiateEffectOnCard(originGO,ObjectType.FX_Trigger,true);
				yield return waitQuarterSecond;


				// The local and enemy sides use separate health calls and separate effects, chosen
				// by which session is targeted.
				if(enemySession == all_PlayerController.localPlayer.GetSessionInfo())
				{
					InstantiateEffect(ObjectType.FX_MrPutler,true);
					match_GameLogic.GameLogic.DecreaseLocalPlayerHealth(GetSkill(85).GetSkillValue(), false, true);
				}
				else
				{
					InstantiateEffect(ObjectType.FX_MrPutler_Up,true);
					match_GameLogic.GameLogic.DecreaseEnemyHealth(GetSkill(85).GetSkillValue(), false, true);
				}

				yield return waitFor1Second;
				yield return waitQuarterSecond;

				FinishCurrentSkill();
			}
			else
			{
				// Skill couldn't be executed
				SkillCanceled(true);
			}
		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);
		}
		isAnimating = false;
	}
	#endregion

	#region Skill_86
	/// <summary>
	/// FE0086 - Dororo
	/// Effect: Puts the owner of this card's top card of the deck from the owner's opponent to their hand.
	/// </summary>
	private void Skill_86()
	{
		match_CardBattlefield bfCard = match_FieldController.fieldController.GetObjectByObjectID(tempSkillStruct.originObjectID).GetComponent<match_CardBattlefield>();
		Debug.Log("name of dororoCard: "+ bfCard.cardName);
		// The session stored in the struct is always the opponent of the card owner, so the draw
		// comes from the opposing deck.
		if (bfCard.cardOwner == all_PlayerController.localPlayer) {
			tempSkillStruct.session = all_PlayerController.opponentPlayer.GetSessionInfo ();
		} else {
			tempSkillStruct.session = all_PlayerController.localPlayer.GetSessionInfo ();
		}
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
		ActionParticipant ap = new ActionParticipant (ExecuteSkill, tempSkillStruct);
		ActionController.controller.AddGeneratedActionFirst( new UserAction( ActionTypes.Skill, ap, all_PlayerController.localPlayer.GetUserID(),false ),"Dororo");
	}

	private void Skill_86Two(SkillStruct skillStruct)
	{
		Skill_86Cast (skillStruct);
	}

	public void Skill_86Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_86CastIE(skillStruct));
	}

	private IEnumerator Skill_86CastIE(SkillStruct skillStruct)
	{
		match_Session objSession = skillStruct.session;

		if(objSession != null)
		{
			// An empty deck draws nothing but the skill still finishes instead of cancelling.
			if(objSession.GetDeckCount() > 0)
			{
				// Success
				GameObject card = all_CardManager.Cardmanager.GetCardObjectByInstanceID(objSession.session.DrawCard().gameObjectInstanceID);
				Vector3 targetPos = Vector3.zero;

				// For the opponent's deck the shown card count is reduced by hand, since only the
				// local deck is rescaled from its data.
				if(objSession.GetSessionOwner() == all_PlayerController.opponentPlayer)
				{
					card.GetComponent<DrawCardAnim>().AnimDrawFromEnemy();
					all_PlayerController.opponentPlayer.GetComponent<match_OpponentInfo>().ReduceNumberOfCardsInDeck(1);
					objSession.ScaleEnemyDeck();
					targetPos = GameObject.Find("EnemyAvatarPosition").transform.position;
				}
				else
				{
					card.GetComponent<DrawCardAnim>().AnimDrawFromPlayer();
					objSession.ScaleDeck(0);
					targetPos = GameObject.Find("PlayerAvatarPosition").transform.position;
				}
					
				InstantiateEffect(ObjectType.FX_Dororo,true).transform.position = targetPos;

				// Play sound effects
				all_SoundController.SoundController.PlayRandomCardDrawSound();

				yield return waitQuarterSecond;


				yield return waitFor1Second;


			}

			FinishCurrentSkill();

		}
		else
		{
			// Skill couldn't be executed
			SkillCanceled(true);

		}


		// store skill when is not your turn
		if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
		{
			isAnimating = false;
		}
		else
		{
			SkillCanceled(false);
		}

		isAnimating = false;
	}

	#endregion

	#region Skill_87
	/// <summary>
	/// FE0087 - Dark Conclave
	/// Effect: Begin your Start Phase: Put cards with the "Mutant" race type with its level number in Cost into the CP Zone from your Graveyard
	/// </summary>
	private void Skill_87(int skillStructID)
	{
		LookForTarget(skillStructID);

	}

	private void Skill_87Two(SkillStruct skillStruct)
	{
		Skill_87Cast (skillStruct);
		
	}

	public void Skill_87Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_87CastIE(skillStruct));
	}

	private IEnumerator Skill_87CastIE(SkillStruct skillStruct)
	{
		// Get the origin card
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);

		BfCardContainer container;

		if(targetGO != null)
		{

			SubstrackQuantumIfArtefact();

			container = targetGO.GetComponent<BfCardContainer>();

			InstantiateEffect(ObjectType.FX_DarkConclave, true).transform.position = container.gameObject.transform.position;

		}

		if(originGO != null && targetGO != null)
		{

			// Get the owner of this card
			all_Player owner = originGO.GetComponent<match_Card>().cardOwner;

			// get the sessionInfo of that user
			match_Session ownerSession = owner.GetSessionInfo();

			container = targetGO.GetComponent<BfCardContainer>();

			// Iterate Graveyard cards and filter the mutants				
			List<Card> graveCards = new List<Card>();
			for (int i = 0 ; i < ownerSession.session.graveyard.Count ; i++) {
				if(ownerSession.session.graveyard[i].race == Card.RaceType.Demon)
				{
					graveCards.Add(ownerSession.session.graveyard[i]);
				}
			}

			// iterate and remove equips/artefacts
			for (int i = graveCards.Count - 1 ; i > -1 ; i--) {
				if(graveCards[i].cardType == Card.CardType.SpellCard || graveCards[i].cardType == Card.CardType.SpellCard)
				{
					graveCards.Remove(graveCards[i]);
				}
			}


			// Only get cards if there is a mutant in the graveyard
			if(graveCards.Count > 0)
			{

				yield return waitHalfSecond;

				// Mutants are summoned only into free slots of the chosen container; with zero
				// free slots nothing is placed but the skill still finishes.
				int emptySpace = container.maxCardNumber-container.GetCardObjects().Count;

				List<GameObject> cards = new List<GameObject>();

				// Check all the free spaces of your support zone
				while(emptySpace > 0 && graveCards.Count > 0)
				{
					// Take a random mutant 
					int randomPos = Random.Range(0,graveCards.Count);
					string idToSummon = graveCards[randomPos].cardID;

					// Pop a card
					GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(),idToSummon,container.areaType, Card.PlacedType.Placed, null, false);

					cards.Add(newCard);

					// remove it from the graveyard
					ownerSession.session.RemoveCardFromGraveyard(graveCards[randomPos]);
					graveCards.RemoveAt(randomPos);

					emptySpace--;
				}

				yield return waitHalfSecond;

				if(cards.Count > 0)
				{

					// Call to PlaceCardsAqui & update visual in the field
					container.PlaceCardsFromLogic(Vector3.right * 10,cards);

					yield return waitHalfSecond;

				}

				FinishCurrentSkill();
			}
			else
			{
				SkillCanceled(true);

			}
		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);

		}
		isAnimating = false;
	}
	#endregion

	#region Skill_88
	private void Skill_88()
	{
		// The card targets itself, so the target check in the cast always sees the origin card.
		tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
		tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
		// Runs at once instead of being queued first in the action list like the other skills.
		ExecuteSkill(tempSkillStruct.skillStructID);
	}

	private void Skill_88Two(SkillStruct skillStruct)
	{
		Skill_88Cast (skillStruct);
	}

	public void Skill_88Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_88CastIE(skillStruct));
	}

	private IEnumerator Skill_88CastIE(SkillStruct skillStruct)
	{
		// Get the origin player
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);

		if(originGO != null && targetGO != null)
		{

			SubstrackQuantumIfArtefact();

			all_Player owner = originGO.GetComponent<match_Card>().cardOwner;
			BfCardContainer container = null;

			// Check space in play area
			if(owner == all_PlayerController.localPlayer)
			{
				container = match_FieldController.fieldController.playerSupporterLine;
			}
			else
			{
				container = match_FieldController.fieldController.enemySupporterLine;
			}

			// Get amount of free space 
			int emptySpace = container.maxCardNumber-container.GetCardObjects().Count;
			// At most two guards are summoned, fewer when the support line has less room; a full
			// line summons none and the skill still finishes.
			int maxUnits = Mathf.Min(emptySpace,2);

			List<GameObject> cards = new List<GameObject>();

			// Check all the free spaces of your support zone
			string idToSummon = "FE0090";

			while(maxUnits > 0)
			{
				// Pop a card
				GameObject newCard = all_CardManager.Cardmanager.GetCard(owner.GetUserID(),idToSummon,container.areaType, Card.PlacedType.Placed, null, false);

				cards.Add(newCard);
				maxUnits--;
			}

			// Call to PlaceCardsAqui & update visual in the field
			if(cards.Count > 0)
			{

				container.PlaceCardsFromLogic(Vector3.right * 10,cards);

				foreach(GameObject card in cards)
				{
					InstantiateEffectOnCard(card,ObjectType.FX_CaptainoftheGuard,true).transform.localScale = Vector3.one * 2;
					// Parry is set on the card data and also added as a temporary skill on the
					// battlefield card.
					card.GetComponent<match_CardBattlefield>().card.SetCardSkill(Card.CardSkillType.Flash);
					card.GetComponent<match_CardBattlefield>().AddTempSkill(Card.CardSkillType.Flash);
					card.GetComponent<match_CardBattlefield>().BlinkLights();
					// Summoned guards are marked ready so they can act at once.
					card.GetComponent<match_CardBattlefield>().SetAsReady(true);
					card.GetComponent<match_CardBattlefield>().delayFlash = true;

				}

			}


			yield return waitHalfSecond;

			FinishCurrentSkill();

		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);

		}
		isAnimating = false;
	}
	#endregion

	#region Skill_89
	/// <summary>
	/// Effect: When this card comes into play, a random enemy card in play is chosen and dealt 99 points of damage.
	/// </summary>
	private void Skill_89(int skillStructID)
	{
		LookForTarget(skillStructID);

	}

	private void Skill_89Two(SkillStruct skillStruct)
	{
		Skill_89Cast (skillStruct);
		
	}

	public void Skill_89Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_89CastIE(skillStruct));
	}

	private IEnumerator Skill_89CastIE(SkillStruct skillStruct)
	{
		// Get the origin card
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);

		if(originGO != null)
		{

			GameObject targetGO = null;

			// Get the owner of this card
			all_Player owner = originGO.GetComponent<match_Card>().cardOwner;

			SubstrackQuantumIfArtefact();

			// The target is picked from the side opposing the card owner, so either player's card
			// can cast it.
			if(owner == all_PlayerController.localPlayer)
			{			
				if(match_FieldController.fieldController.GetEnemyCards().Count > 0)
				{
					targetGO = match_FieldController.fieldController.GetEnemyCards()[Random.Range(0,match_FieldController.fieldController.GetEnemyCards().Count)].gameObject;
				}
			}
			else
			{
				if(match_FieldController.fieldController.playerCardsOnBattlefield.Count > 0)
				{
					targetGO = match_FieldController.fieldController.playerCardsOnBattlefield[Random.Range(0,match_FieldController.fieldController.playerCardsOnBattlefield.Count)].gameObject;
				}
			}

			// Check if there is a card to kill
			if(targetGO != null)
			{
				InstantiateEffectOnCard(targetGO,ObjectType.FX_Misfortune_ExclamationMark,true);

				if(owner == all_PlayerController.localPlayer)
				{
					for(int i = 0 ; i < match_FieldController.fieldController.GetEnemyCards().Count ; i++)
					{
						// Every other card on the opposing side shows a question mark, and only
						// the chosen one an exclamation mark.
						if(match_FieldController.fieldController.GetEnemyCards()[i] != targetGO.GetComponent<match_CardBattlefield>())
						{
							InstantiateEffectOnCard(match_FieldController.fieldController.GetEnemyCards()[i].gameObject,ObjectType.FX_Misfortune_QuestionMark,true);
						}
					}
				}
				else
				{
					
					for(int i = 0 ; i < match_FieldController.fieldController.playerCardsOnBattlefield.Count ; i++)
					{
						if(match_FieldController.fieldController.playerCardsOnBattlefield[i].gameObject != targetGO)
						{
							InstantiateEffectOnCard(match_FieldController.fieldController.playerCardsOnBattlefield[i].gameObject,ObjectType.FX_Misfortune_QuestionMark,true);
						}
					}
					
				}
				yield return waitFor1Second;

				yield return waitHalfSecond;
				// Damage lands only after the one and a half second reveal, so the markers are
				// seen first.
				DealDamageToObjective(targetGO,99,true);

				FinishCurrentSkill();
			}
			else
			{
				// No target found, unable to execute skill
				SkillCanceled(true);
			}
		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);

		}
		
		yield return null;
		isAnimating = false;
	}
	#endregion

	#region Skill_90
	/// <summary>
	/// Effect (object Scientist): When entering the field, you can select a 1 card that is equal to this card's original Attack and add Attack = Health of that card
	/// </summary>
	private void Skill_90(int skillStructID)
	{
		LookForTarget(skillStructID);
		
	}

	private void Skill_90Two(SkillStruct skillStruct)
	{
		// Outside single player the cast is not run from here.
		if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {return;}
		Skill_90Cast (skillStruct);
		
	}

	public void Skill_90Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_90CastIE(skillStruct));
	}

	private IEnumerator Skill_90CastIE(SkillStruct skillStruct)
	{
		// Get the origin and target objects
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID);

		if(targetGO != null && originGO != null)
		{
			
			// The mod is keyed by the origin card's object ID, so the target can later drop or
			// find it by that ID.
			int cardModID = originGO.GetComponent<match_Card>().card.GetCardObjectID();

			SubstrackQuantumIfArtefact();

			InstantiateEffectOnCard(targetGO ,ObjectType.FX_CrimsonCrystalShards, true);

			yield return waitHalfSecond;

			// Amount that makes attack equal health, e.g. health 5 and attack 2 gives 3, so attack
			// becomes 5. If attack already exceeds health the value is negative and attack drops.
			int value = targetGO.GetComponent<match_Card>().card.currentHealth - targetGO.GetComponent<match_Card>().card.currentAttack;

			yield return waitQuarterSecond;

			CardMod cardMod = new CardMod(Card.CardModification.AttackUp,99,value);
			cardMod.modID = cardModID;
			cardMod.value = value;
			targetGO.GetComponent<match_CardBattlefield>().card.AddCardModification(cardMod);

			targetGO.GetComponent<match_CardBattlefield>().card.currentAttack += value;
			targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();

			yield return waitQuarterSecond;

			FinishCurrentSkill();
		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);

		}
		isAnimating = false;
	}
	#endregion

	#region Skill_91
	/// <summary>
	/// FE0091 - Mutant Space Prisoner
	/// Effect (Effect object Mutant Space Prisoner): Select a 1 card of your oppent side of the field,as long as it is not an Artifact: the ATK and LIFE of that card increase for 1.
	/// </summary>
	private void Skill_91()
	{
		// Nothing is queued when no card is selected, so the skill neither runs nor cancels.
		if (selectedSkillGameObject != null) 
		{

			tempSkillStruct.objectiveObjectID = match_FieldController.fieldController.GetIdFromObject(selectedSkillGameObject);

			tempSkillStruct.skillStructID = EnqueueSkillStruc(tempSkillStruct).skillStructID;
			ActionParticipant ap = new ActionParticipant (ExecuteSkill, tempSkillStruct);
			ActionController.controller.AddGeneratedActionFirst( new UserAction( ActionTypes.Skill, ap, all_PlayerController.localPlayer.GetUserID(),false ),"mutant");
		}	
	}

	private void Skill_91Two(SkillStruct skillStruct)
	{
		if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {			
			Skill_91Cast (skillStruct);
		} else {
			Skill_91Cast (skillStruct);			
		}
		
	}

	public void Skill_91Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_91CastIE(skillStruct));
	}

	private IEnumerator Skill_91CastIE(SkillStruct skillStruct)
	{
		// Get the origin and target objects
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID);



		if(targetGO != null)
		{

			SubstrackQuantumIfArtefact();

			match_CardBattlefield bfCard = targetGO.GetComponent<match_CardBattlefield>();

			InstantiateEffectOnCard(targetGO ,ObjectType.FX_MutatedSpacePrisoner, true);

			yield return waitHalfSecond;

			yield return waitHalfQuarterSecond;

			// add the modification
			CardMod cardMod = new CardMod(Card.CardModification.AttackUp,99,1);
			// Both mods share the card's own object ID, one for attack and one for health, each
			// worth 1.
			cardMod.modID = bfCard.card.GetCardObjectID();
			cardMod.value = 1;
			bfCard.card.AddCardModification(cardMod);

			// Create a mod for the Health of the card
			CardMod cardMod1 = new CardMod(Card.CardModification.Hp,99,1);
			cardMod1.modID = bfCard.card.GetCardObjectID();
			cardMod1.value = 1;
			bfCard.card.AddCardModification(cardMod1);


			// Update Attack Value
			targetGO.GetComponent<match_CardBattlefield>().card.currentAttack++;
			targetGO.GetComponent<match_CardBattlefield>().attackValue.text = targetGO.GetComponent<match_CardBattlefield>().card.currentAttack.ToString();
			targetGO.GetComponent<match_CardBattlefield>().UpdateAttackValueVisual();

			// Update Health Value
			targetGO.GetComponent<match_CardBattlefield>().card.currentMaxHealth++;
			targetGO.GetComponent<match_CardBattlefield>().card.currentHealth++;
			targetGO.GetComponent<match_CardBattlefield>().attackValue.text = targetGO.GetComponent<match_CardBattlefield>().card.currentAttack.ToString();
			targetGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();

			yield return waitHalfSecond;

			yield return waitHalfQuarterSecond;

			FinishCurrentSkill();
		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);

		}
		isAnimating = false;
	}
	#endregion

	#region Skill_92
	/// <summary>
	/// Skill 92 - robotank
	/// Effect Pasive: Increases the LIFE of your Leader by the skill value.
	/// </summary>
	private void Skill_92()
	{
		tempSkillStruct.skillStructID = EnqueueSkillStruc (tempSkillStruct).skillStructID;
		ExecuteSkill (tempSkillStruct.skillStructID);
	}

	private void Skill_92Two(SkillStruct skillStruct)
	{
		if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {return;}
		Skill_92Cast (skillStruct);
	}

	public void Skill_92Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_92CastIE(skillStruct));
	}

	private IEnumerator Skill_92CastIE(SkillStruct skillStruct)
	{

		// Waits one frame before reading the origin card.
		yield return null;

		// Get the origin object
		GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID (skillStruct.originObjectID);
		if (originGO != null) {

			SubstrackQuantumIfArtefact();

			match_Session ownerSession = originGO.GetComponent<match_CardBattlefield> ().cardOwner.GetSessionInfo();

			// The owner's leader gains health equal to the skill's value, whichever side owns the
			// card.
			ownerSession.IncreaseHealth(GetSkill(92).GetSkillValue());


			yield return waitFor1Second;

			FinishCurrentSkill ();
		}
		else
		{
			// skill couldn't be executed
			SkillCanceled(true);

		}
		isAnimating = false;
	}
	#endregion

	#region Skill_93
	/// <summary>
	/// Skill 93 - mayfreshy
	/// Effect Pasive: Reduces the cost of this card in hand by 1 for each of your Machine cards in play.
	/// </summary>
	private void Skill_93()
	{
		isPasive = true;
		// The struct targets its own card; the skill is run directly and not queued as an action.
		tempSkillStruct.objectiveObjectID = tempSkillStruct.originObjectID;
		tempSkillStruct.skillStructID = GetSkillStructID;
		Skill_93Two (tempSkillStruct);
	}
	private void Skill_93Two(SkillStruct skillStruct)
	{
		isPasive = true;
		// Outside single player the cast is skipped here, and isPasive is still set.
		if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {return;}
		Skill_93Cast (skillStruct);
	}

	public void Skill_93Cast(SkillStruct skillStruct)
	{
		StartCoroutine (Skill_93CastIE(skillStruct));
	}

	private IEnumerator Skill_93CastIE(SkillStruct skillStruct)
	{
		// Message Log
		if (all_GameSettings.GameSettings.debugSkillController) {
			Debug.Log ("KUROBE SKILL");
		}
		// Geting target that my ultimate receive
		GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID (skillStruct.originObjectID);

		// Check for both, the kurobe card that summon and be targeted and the manager of all the cards
		if (targetGO != null && targetGO.GetComponent<match_CardHand> () != null) {
			
			SubstrackQuantumIfArtefact();

			// Creteated variable for the kurobe card
			match_CardHand kurobeCard = targetGO.GetComponent<match_CardHand> (); 

			// Creteated variable for the owner of hte card Kurobe (Player 1, or 2)
			all_Player owner = kurobeCard.cardOwner;

			int numberOfRobots = 0;

			foreach (match_CardBattlefield card in match_FieldController.fieldController.GetListOfPlayerCardsOnBattlefield()) {
				// HasCardMod with the machine's object ID keeps each machine counted once per hand
				// card, so calling this again on later board changes only adds mods for new
				// machines.
				if ((card.cardOwner == owner) && card.card.race == Card.RaceType.Machine && !kurobeCard.card.HasCardMod(card.card.GetCardObjectID())) {

					numberOfRobots += 1;

					// add the modification
					CardMod cardMod = new CardMod(Card.CardModification.Cost,99,1);
					cardMod.modID = card.card.GetCardObjectID();

					// IF card cost is higher than 0, we know that we can need to reduce the cost of the card when put it on the board
					if (kurobeCard.card.currentCost > 0) {

						cardMod.value = -1;

						Debug.Log ("Cost from " + kurobeCard.card.currentCost + " to: " + (kurobeCard.card.currentCost - 1)); 

						kurobeCard.card.currentCost = kurobeCard.card.currentCost - 1;

						Debug.Log ("After applied change: " + kurobeCard.card.currentCost);
						

					} else {

						cardMod.value = 0;
						
					}
					kurobeCard.card.AddCardModification(cardMod);

				}
			}
			kurobeCard.UpdateCostVisual();
			Debug.Log("Machines found " + numberOfRobots);
			Debug.Log("current cost of Kurobe " + kurobeCard.card.currentCost);
			// Runs even when no machine was found, so the hand card always gets its dissolve
			// undone.
			kurobeCard.UndoDissolveHandCard(0.5f);

			// wait
			yield return new WaitForEndOfFrame();
		}



		// Clean info about the Card that i summoned
		ResetSkillInfo();

		isAnimating = false;

		yield return null;
	}
	#endregion

	#region Skill_94
	/// <summary>
	/// Effect (FE0094): Choose one card of the enemy to deal 3 damage to it
	/// </summary>
	/// <param name="skillStructID">Skill struct identifier.</param>
	private void Skill_94(int skillStructID)
	{
		LookForTarget(skillStructID);
	}

	private void Skill_94Two(SkillStruct skillStruct)
	{
		if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {return;}
		Skill_94Cast (match_FieldController.fieldController.GetObjectByObjectID (skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID (skillStruct.objectiveObjectID));
	}

	public void Skill_94Cast(GameObject originGO,GameObject targetGO)
	{
		StartCoroutine (Skill_94CastIE(originGO,targetGO));
	}

	private IEnumerator Skill_94CastIE(GameObject originGO,GameObject targetGO)
	{
		if (originGO == null || targetGO == null) 
		{
			// skill couldn't be executed
			SkillCanceled(true);
		}
		else
		{
			SubstrackQuantumIfArtefact();

			GameObject shot = InstantiateEffectOnCard( originGO, ObjectType.FX_Rocket_Shot, true);
			float angleInDegrees = GetAngleBetweenGameObjects(originGO, targetGO);
			float distance = GetDistanceBetweenGameObjects(originGO, targetGO);
			shot.transform.rotation = Quaternion.Euler(0, 0, angleInDegrees + 90);

			GameObject rocket = InstantiateEffectOnCard( originGO, ObjectType.FX_RoboTankRocket, true);
			// Speed based tween at 30 units per second, so the flight time grows with distance;
			// InCubic makes the rocket speed up near the target.
			Tween moveRocket = rocket.transform.DOMove (targetGO.transform.position, 30f).SetSpeedBased().SetEase(Ease.InCubic);
			rocket.transform.rotation = Quaternion.Euler( 0, 0, angleInDegrees+90);

			// Damage is dealt only when the rocket arrives.
			yield return moveRocket.WaitForCompletion();
			rocket.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
			InstantiateEffectOnCard( targetGO, ObjectType.FX_Explosion, true);
			DealDamageToObjective(targetGO, GetSkill(94).GetSkillValue(), true);
			yield return waitHalfSecond;
			// The rocket sprite is turned back on before it returns to the pool, so a reused
			// rocket starts visible.
			rocket.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
			ObjPoolManager.Manager.ReturnObject(rocket, ObjectType.FX_RoboTankRocket);
			FinishCurrentSkill();
		}

		isAnimating = false;
	}
	#endregion
	#region Skill_95
	/// <summary>
	/// Only targeting and casting entry points exist for this skill.
	/// </summary>
	private void Skill_95(int skillStructID)
	{
		LookForTarget (skillStructID);
	}
	private void Skill_95Two(SkillStruct skillStruct)
	{
		if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {return;}
		Skill_95Cast (match_FieldController.fieldController.GetObjectByObjectID (skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID (skillStruct.objectiveObjectID));
	}

	public void Skill_95Cast(GameObject originGO,GameObject targetGO)
	{
		StartCoroutine (Skill_95CastIE(originGO,targetGO));
	}

	#endregion
}
