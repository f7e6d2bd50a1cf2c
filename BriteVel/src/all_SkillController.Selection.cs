/*
 * Reacts to game events by firing the skills of cards registered in eventSkillCards, then builds,
 * queues and targets the resulting skill structs. CheckSkillEventTypeIE walks a copy of the
 * registered event skills and, for each entry matching the event type, either edits card state
 * directly or calls SkillSelected. SkillSelected fills the shared tempSkillStruct and
 * selectedSkillGameObject and hands off to SkillSelectedSwitch. When the player then drags or
 * clicks onto a target, OnDragEndObj or OnMouseDownObj copies tempSkillStruct into a new struct
 * and registers it through EnqueueSkillStruc. After that the struct is run at once or passed to
 * SetDestination with ExecuteSkill as the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using NorriFen;
using TezukaProtocol;
using UnityEngine.UI;

public partial class all_SkillController : MonoBehaviour {

	/// Check if all eventTypes over the table are activated  
	IEnumerator CheckSkillEventTypeIE(SkillEventType eventType, match_Card triggerCard = null, int value = -999, match_Session session = null){
		// Raised here and lowered only after the loop finishes, so a non-zero checksInProgress
		// means at least one event check coroutine is still walking its list.
		checksInProgress++;
		// The walk runs over a copy because handlers can change eventSkillCards mid-walk (for
		// example RemoveFromEventSkill below), and changing a List<T> that a foreach is
		// enumerating throws InvalidOperationException.
		List<EventSkill> tempList = new List<EventSkill> ();
		tempList.AddRange (eventSkillCards);
		Debug.Log("<b><color=#ff0000>tempList count: " + tempList.Count + " checking eventype "+ eventType + " </color></b>");
		if (triggerCard != null) {
			Debug.Log("<b><color=#ff0000>triggerCard is :" + triggerCard.cardName + " with cardObjectID: "+triggerCard.card.cardObjectID+" and placedType " +triggerCard.card.placedType+"</color></b>");
		}
		// Every entry yields WaitForEndOfFrame at least once, and entries with a card yield twice,
		// so a check over n entries spreads across at least n frames and other code runs between
		// entries.
		foreach (EventSkill eventS in tempList) {
			
			// Entries whose card is null do nothing, but they still cost one frame wait.
			if (eventS.card != null){
				if (eventS.eventType == eventType ) {
					
					Debug.Log("found card with same eventType: "+ eventS.card.cardName +" and objectID "+ eventS.card.cardObjectID + " and skillID "+ eventS.skillID+ " and GameObject "+ eventS.card.gameObject.name);
					
					Debug.Log ("eventS.eventType: " + eventS.eventType);
					Debug.Log ("eventType: " + eventType);
					
					if (eventS.card.gameObject != null) {
						// Only battlefield cards are handled. RemoveFromEventSkill is called
						// before damage so that the card's entry is dealt with before the 99
						// damage logic and visuals run on it.
						if (eventS.eventType == SkillEventType.EndTurnDestroyCard) {
							if (eventS.card.GetComponent<match_CardBattlefield> () != null) {
								RemoveFromEventSkill (eventS.card, SkillEventType.Invalid);
								eventS.card.GetComponent<match_CardBattlefield> ().DealDamageLogic (99);
								eventS.card.GetComponent<match_CardBattlefield> ().DealDamageVisuals (true);
							}
						} else if (eventS.eventType == SkillEventType.NumberOfUnitsInPlay) {
							// For this event type, only entries with skill 93 do anything; entries
							// with any other skill are ignored.
							if (eventS.skillID == 93) {
								selectedSkillGameObject = eventS.card.gameObject;
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card, triggerCard, value);
							}
						}else if (eventS.eventType == SkillEventType.CardDoesDamage) {
							//Action for skills that must execute when a certain card deals damage
							//Gelinos start late, animations, nuclear shield
							if (eventS.card == triggerCard) {
								// The trigger is matched by reference equality, so the skill fires
								// only when its own card instance is the one dealing damage.
								objectsSelected = true;

								if (all_GameSettings.GameSettings.debugSkillController)
									Debug.Log (triggerCard.cardName + " Did Damage");
								
								selectedSkillGameObject = eventS.card.gameObject;
								
								if (all_GameSettings.GameSettings.debugSkillController)
									Debug.Log ("eventS.card " + selectedSkillGameObject.name + " and SkillID: " + eventS.skillID);
								
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card, triggerCard, value, session);
							}
						} else if (eventS.eventType == SkillEventType.UnitSummoned) {

							if (all_GameSettings.GameSettings.debugSkillController)
								Debug.Log ("found card with same eventType UnitSummoned"+ eventS.card.cardName +" and skillID "+ eventS.skillID + " and trigget " + triggerCard.cardName);
							
							// This branch reads triggerCard.cardName and cardOwner without a null
							// check, so UnitSummoned checks need a non-null triggerCard.
							if(eventS.card.cardID == "FE0025" && triggerCard.cardID == "FE0201"){ // ATIKA SPECIAL CASE
								// This continue skips only this entry; later event skills in the
								// list are still checked for this summon.
								continue; //Atika should only call another card when ppl summons, any time-skips this entry and does nothing
							}

							// Skill 76 fires only for a summon by the same owner of a card with a
							// different object ID. Example: its own summon has the same
							// cardObjectID and is skipped, while another card of the same owner
							// triggers it.
							if (eventS.skillID == 76) { // Sparta special case 
								if (all_GameSettings.GameSettings.debugSkillController)
									Debug.Log ("alsoan found");

								if (eventS.card.cardOwner == triggerCard.cardOwner) {

									if (all_GameSettings.GameSettings.debugSkillController)
										Debug.Log ("right trigget owner");
									
									if (eventS.card.cardObjectID != triggerCard.card.cardObjectID) {

										if (all_GameSettings.GameSettings.debugSkillController)	
											Debug.Log ("not calling himslef");
										
										objectsSelected = true;
										selectedSkillGameObject = eventS.card.gameObject;
										objectsSelected = true;
										SkillSelected (eventS.skillID, eventS.card, triggerCard, value);
									}
								}
							} else {

								// Every other UnitSummoned skill fires on every summon, whatever
								// the owner, and passes the session on.
								if (all_GameSettings.GameSettings.debugSkillController)
									Debug.Log("other case with trigger: "+triggerCard.cardName);
								
								selectedSkillGameObject = eventS.card.gameObject;
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card, triggerCard, value, session);
							}
						} else if (eventS.eventType == SkillEventType.CardHealthChange){ 
							//Action for skills that must execute when a certain card change health
							//Gelinos
							if ( triggerCard != null && triggerCard.card.GetCardObjectID() == eventS.cardObjectID) {
								
								if (all_GameSettings.GameSettings.debugSkillController)
									Debug.Log (triggerCard.cardName + " GotDamaged");
								
								// Unlike CardDoesDamage, the match here compares the trigger's
								// object ID with the ID stored on the entry, not with the card
								// reference.
								selectedSkillGameObject = eventS.card.gameObject;
								
								if (all_GameSettings.GameSettings.debugSkillController)
									Debug.Log ("eventS.card " + selectedSkillGameObject.name + " and SkillID: " + eventS.skillID);
								
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card, triggerCard, value);
							}					
						} else if (eventS.eventType == SkillEventType.DrawCard) { // draw a card, discard a card or put a card on deck routine
							// Skills 33 and 57 change the drawn card's cost here without going
							// through SkillSelected. Every other DrawCard skill takes the default
							// path.
							CardMod cardMod = null;
							
							if (all_GameSettings.GameSettings.debugSkillController)
								Debug.Log ("eventS.card.objectID " + eventS.card.cardObjectID + " whith skillID" + eventS.skillID);
							
							switch(eventS.skillID){
							case 33: // Brokini
										if (all_GameSettings.GameSettings.debugSkillController)
											Debug.Log("check players last drawn card");
										
										if(triggerCard != null){
											
											if (all_GameSettings.GameSettings.debugSkillController)
												Debug.Log("brokini change cost to " + triggerCard.cardName );
											
											if(!triggerCard.card.isArtefact){
												match_CardHand cardHand = triggerCard.GetComponent<match_CardHand>();
												cardMod = new CardMod(Card.CardModification.Cost, 99, 1);
												// The modification is keyed by the object ID of the
												// skill's own card. UnitDied below passes a dying
												// card's object ID to RevertMod, which ties this
												// change to that card's removal.
												cardMod.modID = eventS.card.card.GetCardObjectID();
												cardMod.value = 1;
												cardHand.card.AddCardModification(cardMod);
												// The cost is raised both in the modification record
												// and in currentCost, and then redrawn. Example: a
												// card costing 3 ends at 4. Artefact cards are left
												// unchanged.
												cardHand.card.currentCost = cardHand.card.currentCost + 1;
												cardHand.UpdateCostVisual ();
											}
										}
										
										break;
							case 57: // 57 Teseo
										// This runs only while the local player is the active
										// player.
										if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer){
											// The owner of the skill's card is looked up through
											// the field controller by the entry's object ID, not
											// read from eventS.card.
											if(triggerCard != null && triggerCard.cardOwner == match_FieldController.fieldController.GetObjectByObjectID(eventS.cardObjectID).GetComponent<match_Card>().cardOwner){ //Teseo
												
													if(triggerCard.card.race == Card.RaceType.Machine){
														match_CardHand cardHand = triggerCard.GetComponent<match_CardHand>();
														cardMod = new CardMod(Card.CardModification.Cost, 99, 1);
														cardMod.modID = eventS.card.card.GetCardObjectID();
														
														// The cost never drops below zero. Example: cost 2
														// becomes 1 and the record stores -1; cost 0 stays 0
														// and the record stores 0 but is still added.
														if(cardHand.card.currentCost > 0){
															cardMod.value = -1;
															cardHand.card.currentCost = cardHand.card.currentCost - 1;
														} else {
															cardMod.value = 0;
														}
														
														cardHand.card.AddCardModification(cardMod);
														cardHand.UpdateCostVisual ();
													}
												} 
											}
										break;
							default:
										if (all_GameSettings.GameSettings.debugSkillController)
											Debug.Log("<b><color=#ff0000> DRAWCARD</color></b>");
										
										selectedSkillGameObject = eventS.card.gameObject;
										objectsSelected = true;
										SkillSelected (eventS.skillID, eventS.card, triggerCard, value, session);
										break;
							}
						} else if (eventS.eventType == SkillEventType.CardPlacedInOwnSupport) {
							// The owner is matched by cardOwnerID, so only cards placed by the
							// same owner as the skill card trigger it.
							if (triggerCard != null && triggerCard.card.cardOwnerID == eventS.card.card.cardOwnerID) { //Rimlock
								selectedSkillGameObject = eventS.card.gameObject;
								
								if (all_GameSettings.GameSettings.debugSkillController)
									Debug.Log ("eventS.card " + selectedSkillGameObject.name + " and SkillID: " + eventS.skillID);
								
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card);
							}
						} else if (eventS.eventType == SkillEventType.OwnTurnEnd) {
							//Action for skill that needs to execute with his own turn ends, Critias, ferox, quelonia
							if(eventS.card.cardOwner == match_GameStateMachine.currentActivePlayer){ 
								// This handler only fires for cards owned by the active player.
								// After SkillSelected, the struct is fetched by the returned ID,
								// registered, and put at the front of the generated actions with
								// ExecuteSkill as the callback.
								selectedSkillGameObject = eventS.card.gameObject;
								objectsSelected = true;
								int skillStructID = SkillSelected (eventS.skillID, eventS.card);
								SkillStruct skillStruct = GetSkillStruct(skillStructID);

								// GetSkillStruct can return null, and in that case nothing is
								// queued.
								if(skillStruct != null){
									AddSkillToExecute (skillStruct);
									ActionParticipant _actionTarget = new ActionParticipant(ExecuteSkill, skillStruct);
									ActionController.controller.AddGeneratedActionFirst (new UserAction (ActionTypes.Skill, _actionTarget, all_PlayerController.localPlayer.GetUserID(), false), "ownEndTurn");
								}
							}
						} else if (eventS.eventType == SkillEventType.BioSerumUnit) { //Biosérum
							
							if( all_GameSettings.GameSettings.debugSkillController)
								Debug.Log("<b><color=#ff0000> SkillEventType.BioSerumUnit</color></b>");
							
							if( all_GameSettings.GameSettings.debugSkillController) 
								Debug.Log("triggerCard "+ triggerCard.name);
							
							if( all_GameSettings.GameSettings.debugSkillController) 
								Debug.Log("eventS.card "+ eventS.card.name);
							
							// The trigger must be this very card instance. The skill ID passed is
							// fixed at 61 rather than taken from the entry, and both origin and
							// trigger are the card itself, using its owner's session.
							if(triggerCard == eventS.card) { // ONLY this card can trigger biosérum
								
								if( all_GameSettings.GameSettings.debugSkillController) 
									Debug.Log("card with bioserum and session: "+ triggerCard.cardOwner.GetSessionInfo());
								
								selectedSkillGameObject = eventS.card.gameObject;
								objectsSelected = true;
								// -999 is the sentinel that SkillSelected treats as no value, so
								// the struct's value stays at its default.
								int skillStructID = SkillSelected (61, eventS.card, eventS.card, -999, eventS.card.cardOwner.GetSessionInfo());
								SkillStruct skillStruct = GetSkillStruct(skillStructID);

								if(skillStruct != null){
									AddSkillToExecute(skillStruct);
									ActionParticipant _actionTarget = new ActionParticipant(ExecuteSkill, skillStruct);
									ActionController.controller.AddGeneratedActionFirst (new UserAction (ActionTypes.Skill, _actionTarget, all_PlayerController.localPlayer.GetUserID(), true), "BioSerumUnit");
								}

							}
						
						} else if (eventS.eventType == SkillEventType.DestroyCard) {
							 // THIS SKILL CONDITIONS ARE PARTICULAR ASK TEAM BEFORE MAKING CHANGES!
							if(all_GameSettings.GameSettings.debugSkillController) 
								Debug.Log("SkillEventType.DestroyCard with card: "+eventS.card.cardName);
							
							// No condition is checked here. Every DestroyCard entry queues a
							// generated action for its card first and then runs SkillSelected.
							selectedSkillGameObject = eventS.card.gameObject;
							
							ActionController.controller.AddGeneratedActionFirst (new UserAction (ActionTypes.Skill,
							new ActionParticipant (eventS.card.card.GetCardObjectID(), eventS.card), 
							all_PlayerController.localPlayer.GetUserID(), false),"CheckSkillEventTypeIE DestroyCard");
							objectsSelected = true;
							SkillSelected (eventS.skillID, eventS.card);
						
						} else if (eventS.eventType == SkillEventType.UnitDied) {
							//Action for skills that need must execute when a specific card die
							//Toxi, Orson, tohil
							if (triggerCard != null) {
								// Every UnitDied entry reverts the modifications keyed by the
								// dying card's object ID. Hand cards redraw their cost afterwards
								// so the revert is visible.
								eventS.card.card.RevertMod(triggerCard.card.GetCardObjectID());
								if(eventS.card.card.cardType == Card.CardType.HandCard){
									eventS.card.GetComponent<match_CardHand>().UpdateCostVisual ();
								}
								
							}
							// Entries with skillID -1 exist only for the revert above and never
							// reach SkillSelected.
							if( eventS.skillID != -1) {
								
								if(all_GameSettings.GameSettings.debugSkillController) 
									Debug.Log("SkillEventType.UnitDied check please: "+eventS.card.cardName);
								
								selectedSkillGameObject = eventS.card.gameObject;
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card);
							}
						} else if (eventS.eventType == SkillEventType.OwnNumberOfQuantum) {
							// For this event type, only skill 27 does anything.
							if (eventS.skillID == 27) { //Gasto justo
								selectedSkillGameObject = eventS.card.gameObject;
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card);
							}
						} else if (eventS.eventType == SkillEventType.PlayerUsesGear) { // Dione
							// This fires only for cards owned by the active player, and it
							// forwards trigger, value and session.
							if(eventS.card.cardOwner == match_GameStateMachine.currentActivePlayer){
								selectedSkillGameObject = eventS.card.gameObject;
								objectsSelected = true;
								SkillSelected (eventS.skillID, eventS.card, triggerCard, value, session);
							}
						} else{
							if (all_GameSettings.GameSettings.debugSkillController)
								Debug.Log("Not programed case for this Eventype: "+eventS.eventType + ". High chances of this not working rigth. Ask the magic imps to fix it");
							
							// Any event type without its own branch is handled the same way as
							// DestroyCard: a generated action first, then SkillSelected.
							selectedSkillGameObject = eventS.card.gameObject;
							ActionController.controller.AddGeneratedActionFirst (new UserAction (ActionTypes.Skill,
							new ActionParticipant (eventS.card.card.GetCardObjectID(), eventS.card), 
							all_PlayerController.localPlayer.GetUserID(), false), "CheckSkillEventTypeIE others");
							objectsSelected = true;
							SkillSelected (eventS.skillID, eventS.card);
						}
					}
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			if (all_GameSettings.GameSettings.debugSkillController)
				Debug.Log("<b><color=#ff0000>FINISHED CHECKINGSKILLEVENTLIST: eventType: " + eventType + " and list size: " + eventSkillCards.Count + "</color></b>");
		}
		checksInProgress--;
	} /// End of CheckSkillEventTypeIE

	/// <summary>
	/// Each dictionary becomes one all_Skill through SetupSkill and is appended to the list.
	/// Nothing checks for duplicate skill IDs.
	/// </summary>
	public void CreateSkills(List<Dictionary<string,object>> listOfSkills){
		foreach (Dictionary<string,object> skillInfo in listOfSkills) {
			all_Skill skill = new all_Skill ();
			skill.SetupSkill (skillInfo);
			skillList.Add (skill);
		}
	}

	public List<all_Skill> GetSkillList(){
		return skillList;
	}

	/// <summary>
	/// The whole list is scanned, and the last skill with a matching ID wins. The result is null if
	/// there is no match or the list is empty.
	/// </summary>
	public all_Skill GetSkill(int skillID){
		all_Skill skill = null;
		if (skillList.Count > 0) {
			foreach (all_Skill temp in skillList) {
				if (temp.skillID == skillID) {
					skill = temp;
				}
			}
		}

		return skill;
	}

	private void AddSkill(all_Skill newSkill){
		skillList.Add (newSkill);	
	}
	
	/// Get the Current selected Skill Card
	public GameObject GetCurrentSelectedSkillCard() {
		return selectedSkillGameObject;
	}

	/// SkillSelected is called when every skill is selected, generates the skillStruct and store it.
	public int SkillSelected(int skillID, match_Card originCard, match_Card triggerCard = null, int value = -999, match_Session session = null, int aiObjectiveID = -1) {
		// isPasive is reset on every selection, so a passive flag from an earlier selection does
		// not carry over.
		isPasive = false;

		if (all_GameSettings.GameSettings.debugSkillController) 
			Debug.Log("<b><color=#ff0000> SkillSelected SkillID " + skillID + " </color></b>");
		
		if (all_GameSettings.GameSettings.debugSkillController) 
			Debug.Log("originCard "+ originCard.gameObject.name);
		
		// The action line is shown only on the local player's turn, only for cards not in hand,
		// and only when the target type needs a target. GetSkill must find the ID here, or reading
		// targetType fails on null.
		if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer && originCard.GetComponent<match_CardHand>() == null){
			
			TargetType targetType = GetSkill(skillID).targetType;
			Debug.Log("originCard "+originCard.cardName + " and targetType "+ targetType + " on skill id "+ skillID);
			//Mira en el skill. No debe aparecer el icono en 0,6, Neither himself neither artifacts or no-targetable skills
			if(targetType != TargetType.Anywhere && targetType != TargetType.Himself && targetType != TargetType.Invalid){
				match_UiController.controller.ShowActionLine(originCard.gameObject);
			}
		}

		all_SoundController.SoundController.PlaySfx(UI_SFX.TextSkip);
		selectedSkill = GetSkill (skillID);
		tempSkillStruct = new SkillStruct ();
		selectedSkillGameObject = originCard.gameObject;
		tempSkillStruct.originObjectID = originCard.card.GetCardObjectID ();
		tempSkillStruct.skillID = skillID;
		// tempSkillStruct is shared state. Each call replaces it, and OnDragEndObj and
		// OnMouseDownObj later copy from it.
		tempSkillStruct.skillStructID = GetSkillStructID;
		
		// -1 means no AI objective, so human selections leave objectiveObjectID untouched.
		if (aiObjectiveID != -1) {
			tempSkillStruct.objectiveObjectID = aiObjectiveID;
		}
		
		// Artefact structs are registered in skillsToExecute right away. Other cards are
		// registered later by EnqueueSkillStruc once a target is chosen.
		if (originCard.isArtefact) {
			AddSkillToExecute (tempSkillStruct);
		}
		
		if (all_GameSettings.GameSettings.debugSkillController) 
			Debug.Log("On SkillSelected triggerCard: "+ triggerCard);
		
		if (triggerCard != null) {
			tempSkillStruct.triggerObjectID = triggerCard.card.GetCardObjectID();
		}
		// -999 is the "no value" default, so a caller has to pass another number for value to be
		// stored.
		if (value != -999) {
			tempSkillStruct.value = value;
		}
		if (session != null) {
			tempSkillStruct.session = session;	
		}
		SkillSelectedSwitch (skillID, tempSkillStruct.skillStructID); ///See its the skill is a summon, a generic skill or something other, and act consequently
		// The returned ID lets callers such as the OwnTurnEnd and BioSerumUnit handlers fetch the
		// struct with GetSkillStruct.
		return tempSkillStruct.skillStructID;
	}

	public void ShowTargetLayer(TargetType targetType) {
		// showingLayer is set after any target type, including Anywhere and types with no case, so
		// later calls do nothing until showingLayer is cleared elsewhere.
		if (all_PlayerController.localPlayer == match_GameStateMachine.currentActivePlayer && !showingLayer) {
			switch (targetType) {
				case TargetType.Anywhere:
					break;

				case TargetType.AnyCharacterOnPlay:
					match_FieldController.fieldController.EnableTargetLayerInEnemyCards ();
					match_FieldController.fieldController.EnableTargetLayerInOwnCards ();
					match_UiController.controller.EnableTargetBothPlayers ();
					break;

				case TargetType.AnyUnitOnPlay:
					match_FieldController.fieldController.EnableTargetLayerInEnemyCards ();
					match_FieldController.fieldController.EnableTargetLayerInOwnCards ();
					break;

				case TargetType.OwnSoldierUnitOnPlay:
					match_FieldController.fieldController.EnableTargetInUnitOfRace (Card.RaceType.Soldier, match_GameStateMachine.currentActivePlayer);
					break;

				case TargetType.MachineUnit:
					// The two machine cases differ only in the player argument: null here, and the
					// active player in OwnMachineUnitOnPlay.
					match_FieldController.fieldController.EnableTargetInUnitOfRace (Card.RaceType.Machine, null);
					break;
				case TargetType.AnyZone:
					match_UiController.controller.showTargetEnemyAttack = true;
					match_UiController.controller.showTargetEnemySupport = true;
					match_UiController.controller.showTargetPlayerAttack = true;
					match_UiController.controller.showTargetPlayerSupport = true;
					break;
				case TargetType.OwnZone:
					match_UiController.controller.showTargetPlayerAttack = true;
					match_UiController.controller.showTargetPlayerSupport = true;
					break;
				
				case TargetType.OwnUnit:
					match_FieldController.fieldController.EnableTargetLayerInOwnCards();
					break;

				case TargetType.EnemyZone:
					match_UiController.controller.showTargetEnemyAttack = true;
					match_UiController.controller.showTargetEnemySupport = true;
					break;

				case TargetType.OwnMachineUnitOnPlay:
					match_FieldController.fieldController.EnableTargetInUnitOfRace(Card.RaceType.Machine,match_GameStateMachine.currentActivePlayer);
					break;

			}

			showingLayer = true;
		}
	}

	private void OnDragEndObj(GameObject obj) {
		
		if (all_GameSettings.GameSettings.debugSkillController)
			Debug.Log("selectedSkillTarget " + selectedSkillTarget + "selectedSkill "+ selectedSkill);
		
		// This acts only while a skill and its origin are selected and no target has yet been
		// fixed. OnMouseDownObj sets selectedSkillTarget on a hit, which makes this method skip.
		if (selectedSkillTarget == null && selectedSkill != null && selectedSkillGameObject != null) {
		
			if (all_GameSettings.GameSettings.debugSkillController)
				Debug.Log(1);
			
			if (all_GameSettings.GameSettings.debugSkillController)
				Debug.Log("selectedSkillID " + selectedSkill.skillID);

			// foundAtarget is cleared before the test, so a miss here always leaves it false.
			foundAtarget = false;
			if(IsRightTarget(obj, selectedSkill.targetType)) {

				Debug.Log(2);
				
				if( all_GameSettings.GameSettings.debug) 
					Debug.Log("is right target selectedSkillID: "+selectedSkill.skillID);
				
				foundAtarget = true;

				SkillStruct newStruct = new SkillStruct();
				
				if( all_GameSettings.GameSettings.debug) 
					Debug.Log("this is the target for the struct: "+obj.name);
				
				// Only origin, objective and skill ID are copied from tempSkillStruct. Trigger,
				// value and session are not carried into the queued struct.
				newStruct.originObjectID = tempSkillStruct.originObjectID;
				newStruct.objectiveObjectID = tempSkillStruct.objectiveObjectID;
				newStruct.skillID = tempSkillStruct.skillID;
				newStruct.skillStructID = GetSkillStructID;
				newStruct = EnqueueSkillStruc (newStruct);
				// A battlefield card runs its own summon skill at once. Any other skill is handed
				// to SetDestination with ExecuteSkill as the callback. Artefacts run at once.
				if (selectedSkillGameObject.GetComponent<match_CardBattlefield> () != null) {
					if (tempSkillStruct.skillID == selectedSkillGameObject.GetComponent<match_CardBattlefield> ().summon_id) { // Summon a pelo in place
						if (all_GameSettings.GameSettings.debugSkillController)
							Debug.Log ("Summon in OndragEnd");
						
						ExecuteSkill (newStruct.skillStructID);
					} else {
						if (all_GameSettings.GameSettings.debugSkillController)
							Debug.Log ("Not summon in OndragEnd");
						
						match_GameLogic.GameLogic.SetDestination (ExecuteSkill, newStruct);
					}
				} else if (selectedSkillGameObject.GetComponent<match_Card>() != null && selectedSkillGameObject.GetComponent<match_Card>().isArtefact) { 
					ExecuteSkill(newStruct.skillStructID);
				}

					
				DisableAllTargetLayers ();
			} else {

				if( all_GameSettings.GameSettings.debug)
					Debug.Log("not found target at the end :(");

				match_FieldController.fieldController.rightTargetsChosen = false;
				match_FieldController.fieldController.activationSkillTargetChosen = true;
				// A miss clears the skill info and the struct a skill card queued, so the player has
				// to pick the skill again.
				skillsToExecute.Remove (tempSkillStruct.skillStructID);
				ResetSkillInfo ();	
			}
			
			// The targeting marker is hidden whether or not a target was found.
			uiController.targettingMarker.SetActive(false);
		}
	}

	/// <summary>
	/// A field-by-field copy is built, registered in skillsToExecute and added to skillQueue.
	/// Callers must use the returned struct's ID, because it can differ from the one passed in.
	/// </summary>
	public SkillStruct EnqueueSkillStruc (SkillStruct thisStruct){
		
		if (all_GameSettings.GameSettings.debugSkillController)
			Debug.Log("<b><color=#ff0000>-----------------ENQUEUE-------------------</color></b>");
		
		if (all_GameSettings.GameSettings.debugSkillController)
			Debug.Log("<b><color=#ff0000>"+thisStruct.skillID+" is the skillID</color></b>");
		
		if (all_GameSettings.GameSettings.debugSkillController)
			Debug.Log("<b><color=#ff0000>"+thisStruct.originObjectID+" is the originObjectID</color></b>");
		
		SkillStruct newStruct = new SkillStruct ();
		newStruct.originObjectID = thisStruct.originObjectID;
		newStruct.objectiveObjectID = thisStruct.objectiveObjectID;
		newStruct.skillID = thisStruct.skillID;
		newStruct.session = thisStruct.session;
		newStruct.triggerObjectID = thisStruct.triggerObjectID;
		newStruct.value = thisStruct.value;
		
		// The given ID is kept unless it is -1. Example: ID 7 stays 7, while -1 gets a fresh one
		// from GetSkillStructID.
		if (thisStruct.skillStructID != -1) {
			newStruct.skillStructID = thisStruct.skillStructID;
		}else{
			newStruct.skillStructID = GetSkillStructID;
		}
		
		// skillsToExecute is keyed by struct ID. If the ID is already taken, a fresh one is drawn
		// so the earlier entry is not overwritten.
		if (skillsToExecute.ContainsKey(newStruct.skillStructID)) {
			newStruct.skillStructID = GetSkillStructID;
		}
		
		AddSkillToExecute (newStruct);
		skillQueue.Enqueue (newStruct);
		skillsInQueue++;
		
		// skillsInQueue counts every enqueue, and objectsSelected is cleared, which ends the
		// selection that produced this struct.
		objectsSelected = false;
		
		return newStruct;
	}

	/// OnMouseDownObj is called when OS registers a mouse click on a match_unit. It executes the skill to the gameobject of the unit.
	private void OnMouseDownObj(GameObject obj) { 

		if (selectedSkillGameObject != null ) {

			// Click targeting is handled only for battlefield origin cards. Artefacts reach
			// execution through OnDragEndObj or SkillSelected instead.
			if(selectedSkillGameObject.GetComponent<match_CardBattlefield>() != null && selectedSkillTarget == null && selectedSkill != null) {
				
				if (all_GameSettings.GameSettings.debugSkillController) 
					Debug.Log("onMouseDown going to check if right target");

				if(IsRightTarget(obj, selectedSkill.targetType)) {

					if (all_GameSettings.GameSettings.debugSkillController) 
						Debug.Log("set found a target true");

					foundAtarget = true;
					// Setting selectedSkillTarget marks the target as fixed, which stops
					// OnDragEndObj from handling the same selection again.
					selectedSkillTarget = obj;
					SkillStruct newStruct = new SkillStruct();
					
					newStruct.originObjectID = tempSkillStruct.originObjectID;
					newStruct.objectiveObjectID = tempSkillStruct.objectiveObjectID;
					newStruct.skillID = tempSkillStruct.skillID;
					newStruct.skillStructID = GetSkillStructID;
					newStruct = EnqueueSkillStruc (newStruct);

					// The same summon-or-deferred choice as the drag path: the card's own summon
					// skill runs at once, and anything else waits on SetDestination.
					if (tempSkillStruct.skillID == selectedSkillGameObject.GetComponent<match_CardBattlefield>().summon_id) { // Summon a pelo in place
						if (all_GameSettings.GameSettings.debugSkillController) 
							Debug.Log("Summon in onclick");
						
						ExecuteSkill(newStruct.skillStructID);
					} else {
						if (all_GameSettings.GameSettings.debugSkillController) 
							Debug.Log("Not summon in onclick");
						
						match_GameLogic.GameLogic.SetDestination (ExecuteSkill, newStruct);
					}

					DisableAllTargetLayers();
				}else{
					if( all_GameSettings.GameSettings.debug)
						Debug.Log("3 no Isrighttarget");
					Debug.Log("3 no Isrighttarget");
				}
				uiController.targettingMarker.SetActive(false);
				if(!foundAtarget){

					if( all_GameSettings.GameSettings.debug)
						Debug.Log("not found target at the end :(");

					match_FieldController.fieldController.rightTargetsChosen = false;
					match_FieldController.fieldController.activationSkillTargetChosen = true;
					// On a miss, the action is cancelled and marked done only when the skill is
					// the card's own summon and the card is not an artefact. Other skills stay
					// selected.
					if (selectedSkillGameObject.GetComponent<match_Card>().summon_id == selectedSkill.skillID &&
						!selectedSkillGameObject.GetComponent<match_Card>().isArtefact) {
						SkillCanceled (false);
						SetSkillActionDone ();
					}
				}
				match_UiController.controller.HideActionLine();
			}
			// The selected origin is cleared after any click made while one was set, even when the
			// battlefield guard above did not pass.
			selectedSkillGameObject = null;
		}
	}

	/// <summary>
	/// The game logic is flagged as looking for a target. The coroutine is kept in
	/// lookForTargetRoutine so the running search can be reached later, and the optional callback
	/// is passed on to it.
	/// </summary>
	public void LookForTarget(int skillStructID, Action callback = null) {
		if( all_GameSettings.GameSettings.debug)
			Debug.Log("Look for target");
		match_GameLogic.GameLogic.SetLookingForTarget(true);
		lookForTargetRoutine = LookForTargetRoutine(skillStructID, callback);
		StartCoroutine(lookForTargetRoutine);
	}
}
