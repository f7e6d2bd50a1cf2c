/*
 * Turns a chosen skill into a cast. LookForTargetRoutine waits each frame while the player picks a
 * target. IsRightTarget checks the pick against the skill's TargetType and stores its object id in
 * tempSkillStruct. Pending SkillStructs wait in skillsToExecute, keyed by struct id, until
 * GetSkillStruct takes each one out. ExecuteSkill finds a struct's origin and target by object id
 * and passes it to CastSkillSwitch, which calls the skill's Two method; SkillSelectedSwitch
 * dispatches by skill id at selection time. Outside single player the local side's skill goes to
 * the match server as a UseSkill command, while the opponent's enters through OpponentSkill and
 * SkillAnswered casts it from AnsweredCasts.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriFen;
using List = System.Collections.Generic.List<object>;
using Hashtable = System.Collections.Hashtable;
using System;
using DG.Tweening;
using UnityEngine.UI;
using TezukaProtocol;


public partial class all_SkillController : MonoBehaviour {

	/// <summary>
	/// Coroutine run after a skill is selected. It loops until selectedSkillTarget is set or
	/// match_GameLogic clears lookingForTarget, then either schedules the cast or cancels the
	/// skill. skillStructID names the entry in skillsToExecute that a found target schedules. When
	/// a callback is given, it replaces that scheduling, and it runs only if a target object was
	/// also set.
	/// </summary>
	private System.Collections.IEnumerator LookForTargetRoutine(int skillStructID, Action callback = null)
	{
		if (all_GameSettings.GameSettings.debugSkillController) { 
				Debug.Log ("Selected skill " + this.selectedSkill.skillID + " with targetype " + this.selectedSkill.targetType + "SelectedSkillGO " + this.selectedSkillGameObject);
		}

        // Held false for the whole search and set back to true at the end on every path, whether
        // or not a target was found.
        match_FieldController.fieldController.activationSkillTargetChosen = false;

		var targetTypeToFind = this.selectedSkill.targetType;

		// Input has to be on for a target to be picked; ExecuteSkill turns it off again once a
		// struct is cast.
		all_TouchController.TouchController.SetAllowPlayerInput(true);


		// Cleared so the loop waits for a fresh pick instead of exiting at once on the previous
		// skill's target.
		this.selectedSkillTarget = null;


		//first we look if we have a target

        while (this.selectedSkillTarget == null && match_GameLogic.GameLogic.lookingForTarget)
        {
            if (this.selectedSkillTarget != null)
            {
                if (all_GameSettings.GameSettings.debugSkillController)
                {
                    Debug.Log("selectedSkillTarget name " + selectedSkillTarget.name);
                }
            }
            // Called on every pass, not once, so the layer for this target type is shown again
            // each frame until the wait ends.
            ShowTargetLayer(targetTypeToFind);

            // Yields one frame per pass so other code can set selectedSkillTarget or clear
            // lookingForTarget in between; without the yield the loop would never return control
            // and never end.
            yield return null;
        }


	
		// Target layers are switched off however the loop ended, before the outcome is checked.
		DisableAllTargetLayers();

		if(all_GameSettings.GameSettings.debugSkillController) Debug.Log ("outside loop match_GameLogic.GameLogic.lookingForTarget " + match_GameLogic.GameLogic.lookingForTarget);


		// The outcome rests on foundAtarget, not on selectedSkillTarget, because the loop also
		// ends when lookingForTarget is cleared without any pick.
		if (this.foundAtarget) {

			if(all_GameSettings.GameSettings.debugSkillController) Debug.Log ("Found target!");

			match_FieldController.fieldController.rightTargetsChosen = true;
            

            if (all_GameSettings.GameSettings.debugSkillController) Debug.Log ("left the LookForTargetRoutine loop");

            //for soul imbuing mage we want to casto ne skill only after the skill card is ensure that it is on the way to destination
            if (callback != null && selectedSkillTarget != null)
            {
                if (all_GameSettings.GameSettings.debugSkillController) Debug.Log("skill callback");
                // With a callback the struct is not taken out of skillsToExecute here; the
                // callback alone decides when the skill is cast.
                callback();
            }
            //otherwise we cast the skill right after the action was added
            else
            {
                if (all_GameSettings.GameSettings.debugSkillController) Debug.Log("skill no callback");
                //we use the destination of the card for every spell
                Debug.Log("skill no callback");
                Debug.Log(skillStructID);
                // A non-summon skill is always scheduled. A summon skill is scheduled only when
                // the selected card is an artefact; any other summon gets nothing scheduled here.
                // GetSkillStruct removes the struct from skillsToExecute before it is handed to
                // SetDestination together with ExecuteSkill. A struct id that is missing yields
                // null, and then nothing is scheduled.
                if (selectedSkill != null && !selectedSkill.GetIsSummon())
                {
                    var skillStruct = GetSkillStruct(skillStructID);

                    if(skillStruct != null) match_GameLogic.GameLogic.SetDestination(ExecuteSkill, skillStruct);
                }
                else if (selectedSkillGameObject != null && selectedSkillGameObject.GetComponent<match_Card>().isArtefact)
                {
                    var skillStruct = GetSkillStruct(skillStructID);
                    
                    if (skillStruct != null) match_GameLogic.GameLogic.SetDestination(ExecuteSkill, skillStruct);
                }
            }

            }//if found a target
            else
            {
                // No target was found. The skill is cancelled only for a non-artefact card whose
                // summon_id equals the selected skill's id; any other card is left as it is and
                // nothing is scheduled.
                if (all_GameSettings.GameSettings.debugSkillController) Debug.Log("Left look for target routine: found target false");

                // we check if the field card is present if it corresponds with the skill ID, speciffically summon id of the card

                if (selectedSkillGameObject != null)
                {
                    if(selectedSkillGameObject.GetComponent<match_Card>().summon_id == selectedSkill.skillID && !selectedSkillGameObject.GetComponent<match_Card>().isArtefact)
                    {
                        // The cancel runs first, then the skill's action is marked done.
                        SkillCanceled(false);
                        SetSkillActionDone();
                    }
                }
                else Debug.Log("selectedSkillGameObject null?");
            }



        
        // Reached on every path, including the cancel and the case where nothing was scheduled.
        match_FieldController.fieldController.activationSkillTargetChosen = true;
     

        if (all_GameSettings.GameSettings.debugSkillController) Debug.Log("##################### Set found a target false");
		
		   
	}

	/// <summary>
	/// Checks whether a clicked object is a valid target for targetType and, on success, writes
	/// that object's field id into tempSkillStruct.objectiveObjectID. The stored object can differ
	/// from the one clicked: a profile is swapped for that player's session object, and for zone
	/// types a battlefield card is swapped for its BfCardContainer. tempSkillStruct must already
	/// hold the skill's originObjectID, because the character checks compare against it.
	/// </summary>
	public bool IsRightTarget(GameObject selectedObject, TargetType targetType)
	{
		bool isRight = false;
		if (selectedObject != null)
		{
			if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("selectedObject " + selectedObject.name + " with targetType " + targetType);

			switch(targetType)
			{
				case TargetType.Anywhere:
					// Anything is accepted except objects named exactly HandContainer or HandCard.
					if (selectedObject.name == "HandContainer" || selectedObject.name == "HandCard")
					{	
						
						Debug.Log("not anywhere but: " + selectedObject.name);
						isRight = false;
					}
					else
					{
						
						isRight = true;
					}
					break;

				case TargetType.AnyCharacterOnPlay:
					{
						if (selectedObject != null)
						{
							// A character is an object named PlayerProfile or EnemyProfile, or any
							// object carrying match_CardBattlefield. The names are compared
							// exactly.
							if ((selectedObject.name == "PlayerProfile" || selectedObject.name == "EnemyProfile" 
									|| selectedObject.GetComponent<match_CardBattlefield>()!=null))
							{

								//if we are correct we still have to convert the object if it is a player
								if (selectedObject.name == "PlayerProfile")
								{
									// Worked case: clicking PlayerProfile stores the local
									// player's session object, so objectiveObjectID becomes the id
									// GetIdFromObject returns for that object, not the profile's
									// id.
									selectedObject = all_PlayerController.localPlayer.GetSessionInfo ().gameObject;
								}
								else if (selectedObject.name == "EnemyProfile")
								{
									selectedObject = all_PlayerController.opponentPlayer.GetSessionInfo ().gameObject;
								}

								// The object the skill comes from is refused, so a character
								// cannot target itself; isRight stays false and nothing is
								// written.
								if(selectedObject != match_FieldController.fieldController.GetObjectByObjectID( tempSkillStruct.originObjectID)) {isRight = true;}
							}
							else 
							{
								// Fallback for a pick that is not a character, used only on the
								// local player's turn. DoctorInPlay redirects the pick to the
								// local avatar; otherwise YamanobeInPlay redirects it to the
								// opponent's avatar. Each shows a notice and applies the same
								// self-target check. DoctorInPlay wins when both are set, and with
								// neither set the pick is refused.
								if(DoctorInPlay)
								{
									if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
									{
										match_UiController.controller.SetNotifyText("Invalid target, selecting avatar instead.");
										selectedObject = all_PlayerController.localPlayer.GetSessionInfo().gameObject;
										if(selectedObject != match_FieldController.fieldController.GetObjectByObjectID( tempSkillStruct.originObjectID)) {isRight = true;}
									}
								}
								else if(YamanobeInPlay)
								{
									if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
									{
										match_UiController.controller.SetNotifyText("Invalid target, selecting avatar instead."); 
										selectedObject = all_PlayerController.opponentPlayer.GetSessionInfo().gameObject;
										if(selectedObject != match_FieldController.fieldController.GetObjectByObjectID( tempSkillStruct.originObjectID)) {isRight = true;}
									}
								}

							}
						}
						else 
						{
							if(DoctorInPlay)
							{
								if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
								{
									match_UiController.controller.SetNotifyText("Invalid target, selecting avatar instead."); 
									selectedObject = all_PlayerController.localPlayer.GetSessionInfo().gameObject;
									if(selectedObject != match_FieldController.fieldController.GetObjectByObjectID( tempSkillStruct.originObjectID)) {isRight = true;}
								}
							}
								else if(YamanobeInPlay)
								{
									if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
									{
										match_UiController.controller.SetNotifyText("Invalid target, selecting avatar instead.");
										selectedObject = all_PlayerController.opponentPlayer.GetSessionInfo().gameObject;
										if(selectedObject != match_FieldController.fieldController.GetObjectByObjectID( tempSkillStruct.originObjectID)) {isRight = true;}
									}
								}
						}
					}
					break;
				case TargetType.AnyUnitOnPlay:
					Debug.Log("aniUnitOnPlay selectedObject: " + selectedObject.name);
					// Any battlefield card is valid, whatever its owner or race.
					if (selectedObject.GetComponent<match_CardBattlefield>() != null)
					{
						isRight = true;
					}
					break;

				case TargetType.OwnSoldierUnitOnPlay:
					if (selectedObject.GetComponent<match_CardBattlefield>() != null)
					{
						match_CardBattlefield card = selectedObject.GetComponent<match_CardBattlefield>();
						// Owner is compared with the owner of the match_Card on
						// selectedSkillGameObject, the card casting the skill, so that object must
						// be set and carry match_Card in this case.
						if (card.card.race == NorriFen.Card.RaceType.Soldier && card.cardOwner == selectedSkillGameObject.GetComponent<match_Card>().cardOwner)
						{
							isRight = true;
						}
					}
					break;

				case TargetType.MachineUnit:
					
					 
					if (selectedObject.GetComponent<match_CardBattlefield>() != null)
					{
						match_CardBattlefield card = selectedObject.GetComponent<match_CardBattlefield>();	
						// Unlike OwnMachineUnitOnPlay there is no owner check: a Machine unit of
						// either side passes.
						if (card.card.race == NorriFen.Card.RaceType.Machine)
						{
							isRight = true;
						}
					}
					break;

				case TargetType.OwnMachineUnitOnPlay:
					if (selectedObject.GetComponent<match_CardBattlefield>() != null)
					{
						match_CardBattlefield card = selectedObject.GetComponent<match_CardBattlefield>();
						
						if (card.card.race == NorriFen.Card.RaceType.Machine && card.cardOwner ==  selectedSkillGameObject.GetComponent<match_Card>().cardOwner)
						{
							isRight = true;
						}
					}
					break;

				case TargetType.AnyZone:
					// The second operand uses a Unity object's implicit bool, which is true when
					// the component exists. A clicked card is replaced by its container, so the
					// stored id is always a zone's.
					if (selectedObject.GetComponent<BfCardContainer>() != null || selectedObject.GetComponent<match_CardBattlefield>())
					{
						if (selectedObject.GetComponent<match_CardBattlefield>() != null)
						{
							selectedObject = selectedObject.GetComponent<match_CardBattlefield>().bfContainer.gameObject;
						}
					

						isRight = true;
					}
					break;
				case TargetType.OwnZone:
					if (selectedObject.GetComponent<BfCardContainer>() != null || selectedObject.GetComponent<match_CardBattlefield>())
					{
						if(selectedObject.GetComponent<match_CardBattlefield>() != null)
						{
							// A local player's card is turned into its container and accepted
							// whatever line that container is. An opponent's card stays a card and
							// passes only if it also carries a BfCardContainer that is one of the
							// player's lines.
							if (selectedObject.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.localPlayer)
							{
								selectedObject = selectedObject.GetComponent<match_CardBattlefield>().bfContainer.gameObject;
								isRight = true;
							}
						}
						if(selectedObject.GetComponent<BfCardContainer>() != null)
						{
							// A clicked container counts as own only if it is the player's
							// attacker line or supporter line.
							if(selectedObject.GetComponent<BfCardContainer>() == match_FieldController.fieldController.playerAttackerLine || selectedObject.GetComponent<BfCardContainer>() == match_FieldController.fieldController.playerSupporterLine)
							{
								isRight = true;
							}
						}
					}
					break;

				case TargetType.OwnUnit:
					if (selectedObject.GetComponent<match_CardBattlefield>() != null)
					{
						match_CardBattlefield card = selectedObject.GetComponent<match_CardBattlefield>();
						// Ownership is compared with currentActivePlayer, the player whose turn it
						// is, not with localPlayer, and it is read from a match_Card on the same
						// object.
						if (match_GameStateMachine.currentActivePlayer == selectedObject.GetComponent<match_Card>().cardOwner)
						{
							isRight = true;
						}
					}
					break;

				case TargetType.EnemyZone:
					if (selectedObject.GetComponent<BfCardContainer>() != null || selectedObject.GetComponent<match_CardBattlefield>())
					{
						if(selectedObject.GetComponent<match_CardBattlefield>()!=null)
						{
							// The card is converted first so that the line comparison below works
							// on its container; a card standing on one of the player's own lines
							// fails.
							selectedObject = selectedObject.GetComponent<match_CardBattlefield>().bfContainer.gameObject;
						}
						if (selectedObject.GetComponent<BfCardContainer>() == match_FieldController.fieldController.enemyAttackerLine || selectedObject.GetComponent<BfCardContainer>() == match_FieldController.fieldController.enemySupporterLine)
						{
							isRight = true;
						}
					}
					break;

				default:
					isRight = false;
					break;
				
			}
		}else{
			// A null pick gets the same avatar fallback as a non-character pick for
			// AnyCharacterOnPlay, whatever targetType was asked for, but only on the local
			// player's turn.
			if(DoctorInPlay)
			{
				if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
				{
					match_UiController.controller.SetNotifyText("Invalid target, selecting avatar instead."); 
					selectedObject = all_PlayerController.localPlayer.GetSessionInfo().gameObject;
					if(selectedObject != match_FieldController.fieldController.GetObjectByObjectID( tempSkillStruct.originObjectID)) {isRight = true;}
				}
			}
				else if(YamanobeInPlay)
				{
					if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
					{
						match_UiController.controller.SetNotifyText("Invalid target, selecting avatar instead.");
						selectedObject = all_PlayerController.opponentPlayer.GetSessionInfo().gameObject;
						if(selectedObject != match_FieldController.fieldController.GetObjectByObjectID( tempSkillStruct.originObjectID)) {isRight = true;}
					}
				}
		}
		if (isRight)
		{
			if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("right target found, with object ID: " + 
																				match_FieldController.fieldController.GetIdFromObject(selectedObject) + " and name " + selectedObject.name );
			// The id is taken from selectedObject after any swap above, so where a swap happened
			// it names the session object or the container.
			tempSkillStruct.objectiveObjectID = match_FieldController.fieldController.GetIdFromObject(selectedObject);
		}
		return isRight;
	}

	/// <summary>
	/// Takes the struct stored under skillStructID out of skillsToExecute and returns it, or
	/// returns null when there is none. Because the entry is removed, each struct can be taken only
	/// once: a second call with the same id logs the miss and returns null.
	/// </summary>
	public SkillStruct GetSkillStruct(int skillStructID)
	{
		Debug.Log("Trying to get skill struct with ID: " + skillStructID);
		SkillStruct currentSkillStruct = null;

		// Scans every entry for the key instead of looking it up directly; dictionary keys are
		// unique, so at most one entry matches.
		foreach (KeyValuePair<int, SkillStruct> kvp in skillsToExecute)
			{
				if(kvp.Key == skillStructID)
				{
					currentSkillStruct = kvp.Value;
				}
			}

		if(currentSkillStruct != null)
		{
			Debug.Log("Found skill struct with ID: " + skillStructID);
			// Removal happens after the loop, so the dictionary is not changed while it is being
			// enumerated, which would throw.
			skillsToExecute.Remove(skillStructID);
		} 
		else{ Debug.Log("Could not find skill struct with ID: " + skillStructID);}

		return currentSkillStruct;
	}

	/// <summary>
	/// Casts the struct with skillStructID. It takes the struct out of skillsToExecute, locks
	/// input, finds origin and target by object id and sends the struct to CastSkillSwitch. When
	/// the queue is empty or the id is missing, it clears the target layers and the marker and, if
	/// the current action is a Skill, reports that action done to match_GameLogic.
	/// </summary>
	public void ExecuteSkill(int skillStructID){

		if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("ON EXECUTE SKILL  queue count is " + skillsToExecute.Count);

		if (skillsToExecute.Count > 0)
		{
			// The struct is removed here, so the log loop below lists only the entries still
			// waiting.
			var foundStruct = GetSkillStruct(skillStructID);

			if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("Looking for skill struct with ID: " + skillStructID+ " structs in dictionary: " + skillsToExecute.Count);

			//we print out the skill structs
			foreach (KeyValuePair<int, SkillStruct> kvp in skillsToExecute)
			{
				Debug.Log("Skill struct dictionary > Found struct with ID: " + kvp.Key + " (struct>> originObjID: " + kvp.Value.originObjectID + 
					" objectiveObjID: " + kvp.Value.objectiveObjectID + 
					" skillID: " + kvp.Value.skillID);
			}

			if (foundStruct != null)
			{
				// Input stays off from here until LookForTargetRoutine turns it on for the next
				// pick.
				all_TouchController.TouchController.SetAllowPlayerInput(false);
				currentNeededSkillStructID = foundStruct.skillStructID;
				selectedSkillToExecute = GetSkill(foundStruct.skillID);
				if(all_GameSettings.GameSettings.debugSkillController) {
					Debug.Log(foundStruct.skillID + " tempStruck.skillID");
					Debug.Log(1);
					Debug.Log(foundStruct.originObjectID + " IS tempStruck.originObjectID");
					Debug.Log(foundStruct.objectiveObjectID + " IS tempStruck.objectiveObjectID");
					Debug.Log(2);
					Debug.Log(3);
				}
				// Both objects are looked up by the ids stored in the struct, not taken from the
				// current selection fields.
				selectedSkillGameObjectToExecute = match_FieldController.fieldController.GetObjectByObjectID(foundStruct.originObjectID);
				selectedSkillTargetToExecute = match_FieldController.fieldController.GetObjectByObjectID(foundStruct.objectiveObjectID);	
					
				// A hand card that cast a non-passive skill stops its artefact animation on both
				// sides, but only the local player's card is dissolved.
				if (selectedSkillGameObjectToExecute!=null && selectedSkillGameObjectToExecute.GetComponent<match_CardHand>()!= null &&!isPasive)
				{
					if (selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().cardOwner == all_PlayerController.localPlayer)
					{	
						selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().DissolveHandCard(.5f);
					}
					selectedSkillGameObjectToExecute.GetComponent<match_CardHand>().StopArtefactAnim();
				}

				// Set before any cast starts, on every path that found a struct.
				isAnimating = true;
				// Over Photon the local player's skill goes to the match server as it is cast; the
				// opponent's came accepted from it and is cast here.
				if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
				{
					// Ownership decides the route. The local player's own skill is sent as
					// UseSkill, wrapped in a UserAction with ExecuteSkill and the struct. A skill
					// from the other side is treated as already accepted and goes straight to
					// SkillAnswered.
					if (GetGameObjectOwner(selectedSkillGameObjectToExecute) == all_PlayerController.localPlayer)
					{
						all_PhotonController.PhotonController.SendCommand(PhotonCommunication.Photon_Command.UseSkill, new UserAction(ActionTypes.Skill, new ActionParticipant(ExecuteSkill, foundStruct), all_PlayerController.localPlayer.GetUserID()));
					}
					else
					{
						SkillAnswered(foundStruct, true);
					}
				}
				// Runs in every game type after the Photon branch; for an opponent skill in
				// AnsweredCasts, SkillAnswered's cast therefore runs first and the skill's Two
				// method second.
				CastSkillSwitch(foundStruct);
			}else{
				if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("Couldn't find skill struct with structID: " + skillStructID);
				// The struct is missing while others still wait: the same cleanup as in the
				// empty-queue branch below.
				DisableAllTargetLayers();
				uiController.targettingMarker.SetActive(false);
		
				if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("ups, no skillStruct in queue look at the end action niapa");
				if(ActionController.controller.currentAction != null)
				{	
					// Only an action of type Skill is closed; any other current action is left
					// alone.
					if(ActionController.controller.currentAction.actionType == ActionTypes.Skill) match_GameLogic.GameLogic.ActionDone(ActionController.controller.currentAction, "SkillController");
				}
			}
		}else{

			DisableAllTargetLayers();
			uiController.targettingMarker.SetActive(false);
			
			if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("ups, no skillStruct in queue look at the end action niapa");
			if(ActionController.controller.currentAction != null)
			{
				if(ActionController.controller.currentAction.actionType == ActionTypes.Skill) match_GameLogic.GameLogic.ActionDone(ActionController.controller.currentAction, "SkillController");
			}
		}

	}


	/// <summary>
	/// Dispatches by skill id at selection time and passes skillStructID on to the methods that
	/// take it. Ids 24 and 50 have no case and 48 has an empty one, so those ids do nothing, as
	/// does any id below 0 or above 101.
	/// </summary>
	private void SkillSelectedSwitch(int skillID, int skillStructID)
	{
		if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("Call skill method for skillID " + skillID);

	
	  switch (skillID)
	  {
		 case 0:
		 	Skill_0(skillStructID);
		 	break;
		 case 1:
		 	Skill_1(skillStructID);	break;
		 case 2:
		 	Skill_2(skillStructID);
		 	break;
		 case 3:
		 	Skill_3(skillStructID);
		 	break;
		 case 4:
		 	Skill_4(skillStructID);
		 	break;
		 case 5:
		 	Skill_5(skillStructID);
		 	break;
		 case 6:
		 	Skill_6(skillStructID);
		 	break;
		 case 7:
		 	Skill_7(skillStructID);
		 	break;
		 case 8:
		 	Skill_8(skillStructID);
		 	break;
		 case 9:
		 	Skill_9(skillStructID);
		 	break;
		 case 10:
		 	Skill_10(skillStructID);
		 	break;
		 case 11:
		 	Skill_11(skillStructID);
		 	break;
		 case 12:
		 	Skill_12(skillStructID);
		 	break;
		 case 13:
		 	Skill_13(skillStructID);
		 	break;
		 case 14:
		 	Skill_14(skillStructID);
		 	break;
		 case 15:
		 	Skill_15(skillStructID);
		 	break;
		 case 16:
		 	Skill_16(skillStructID);
		 	break;
		 case 17:
		 	Skill_17(skillStructID);
		 	break;
		 case 18:
		 	Skill_18(skillStructID);
		 	break;
		 case 19:
		 	// Methods called without skillStructID get no struct id from this dispatch.
		 	Skill_19();
		 	break;
		 case 20:
		 	Skill_20(skillStructID);
		 	break;
		 case 21:
		 	Skill_21(skillStructID);
		 	break;
		 case 22:
		 	Skill_22(); 
		 	break;
		 case 23:
		 	Skill_23(); 
		 	break;
		 case 25:
		 	Skill_25(skillStructID); 
		 	break;
		 case 26:
		 	Skill_26();
		 	break;
		 case 27:
		 	Skill_27();
		 	break;
		 case 28:
		 	Skill_28(); 
		 	break;
		 case 29:
		 	Skill_29();
		 	break;
		 case 30:
		 	Skill_30(); 
		 	break;
		 case 31:
		 	Skill_31(skillStructID); 
		 	break;
		 case 32:
		 	Skill_32(skillStructID);
		 	break;
		 case 33:
		 	Skill_33();
		 	break;
		 case 34:
		 	Skill_34(skillStructID);
		 	break;
		 case 35:
		 	Skill_35(skillStructID);
		 	break;
		 case 36:
		 	Skill_36(skillStructID);
		 	break;
		 case 37:
		 	Skill_37(skillStructID);
		 	break;
		 case 38:
		 	Skill_38(skillStructID);
		 	break;
		 case 39:
		 	Skill_39(skillStructID);
		 	break;
		 case 40:
		 	Skill_40(skillStructID);
		 	break;
		 case 41:
		 	Skill_41(skillStructID);  
		 	break;
		 case 42:
		 	Skill_42();
		 	break;
		 case 43:
		 	Skill_43(skillStructID);
		 	break;
		 case 44:
		 	Skill_44(skillStructID);
		 	break;
		 case 45:
		 	// Skill id 45 runs Skill_7 with its own struct id.
		 	Skill_7(skillStructID);
		 	break;
		 case 46:
		 	Skill_46(skillStructID);
		 	break;
		 case 47:
		 	Skill_47(skillStructID);
		 	break;
		 // Id 48 is matched but calls nothing.
		 case 48:
		 	break;
		 case 49:
		 	Skill_49(skillStructID);
		 	break;
		 case 51:
		 	Skill_51();
		 	break;
		 case 52:
		 	Skill_52();
		 	break;
		 case 53:
		 	Skill_53();
		 	break;
		 case 54:
		 	Skill_54();
		 	break;
		 case 55:
		 	Skill_55();
		 	break;
		 case 56:
		 	Skill_56();
		 	break;
		 case 57:
		 	Skill_57();
		 	break;
		 case 58:
		 	Skill_58();
		 	break;
		 case 59:
		 	Skill_59(skillStructID);
		 	break;
		 case 60:
		 	Skill_60(skillStructID);
		 	break;
		 case 61:
		 	Skill_61();
		 	break;
		 case 62:
		 	Skill_62(skillStructID);
		 	break;
		 case 63:
		 	Skill_63(skillStructID);
		 	break;
		 case 64:
		 	Skill_64(skillStructID);
		 	break;
		 case 65:
		 	Skill_65(skillStructID);
		 	break;
		 case 66:
		 	Skill_66(skillStructID);
		 	break;
		 case 67:
		 	Skill_67(skillStructID);
		 	break;
		 case 68:
		 	Skill_68(skillStructID);
		 	break;
		 case 69:
		 	Skill_69();
		 	break;
		 case 70:
		 	Skill_70(skillStructID);
		 	break;
		 case 71:
		 	Skill_71();
		 	break;
		 case 72:
		 	Skill_72();
		 	break;
		 case 73:
		 	Skill_73(skillStructID);
		 	break;
		 case 74:
		 	Skill_74();
		 	break;
		 case 75:
		 	Skill_75(skillStructID);
		 	break;
		 case 76:
		 	Skill_76();
		 	break;
		 case 77:
		 	Skill_77(skillStructID);
		 	break;
		 case 78:
		 	Skill_78();
		 	break;
		 case 79:
		 	Skill_79(); 
		 	break;
		 case 80:
		 	Skill_80(skillStructID);
		 	break;
		 case 81:
		 	Skill_81();
		 	break;
		 case 82:
		 	Skill_82();
		 	break;
		 case 83:
		 	Skill_83();
		 	break;
		 case 84:
		 	Skill_84(skillStructID);
		 	break;
		 case 85:
		 	Skill_85();
		 	break;
		 case 86:
		 	Skill_86();
		 	break;
		 case 87:
		 	Skill_87(skillStructID);
		 	break;
		 case 88:
		 	Skill_88();
		 	break;
		 case 89:
		 	Skill_89(skillStructID);
		 	break;
		 case 90:
		 	Skill_90(skillStructID);
		 	break;
		 case 91:
		 	Skill_91();
		 	break;
		 case 92:
		 	Skill_92();
		 	break;
		 case 93:
		 	Skill_93();
		 	break;
		 case 94:
		 	Skill_94(skillStructID);
		 	break;
		 case 95:
		 	Skill_95(skillStructID);
		 	break;
		 case 96:
		 	Skill_96(skillStructID);
		 	break;
		 case 97:
		 	Skill_97(skillStructID);
		 	break;
		 case 98:
		 	Skill_98(skillStructID);
		 	break;
		 case 99:
		 	Skill_99(skillStructID);
		 	break;
		 case 100:
		 	Skill_100(skillStructID);
		 	break;
		 case 101:
		 	Skill_101(skillStructID);
		 	break;
		 
		 
	  }

	}

	/// <summary>
	/// Cast-time counterpart of SkillSelectedSwitch, called from ExecuteSkill after the struct has
	/// already been taken out of skillsToExecute. It has the same gaps: 24, 48 and 50 cast nothing,
	/// and 45 uses Skill_7Two.
	/// </summary>
	private void CastSkillSwitch(SkillStruct skillStruct)
	{
		if(all_GameSettings.GameSettings.debugSkillController) Debug.Log("Call skill method for skillID " + skillStruct.skillID);

	  switch (skillStruct.skillID)
	  {
		 case 0:
		 	Skill_0Two(skillStruct);
		 	break;
		 case 1:
		 	Skill_1Two(skillStruct);			
		 	break;
		 case 2:
		 	Skill_2Two(skillStruct);
		 	break;
		 case 3:
		 	Skill_3Two(skillStruct);
		 	break;
		 case 4:
		 	Skill_4Two(skillStruct);
		 	break;
		 case 5:
		 	Skill_5Two(skillStruct);
		 	break;
		 case 6:
		 	Skill_6Two(skillStruct);
		 	break;
		 case 7:
		 	Skill_7Two(skillStruct);
		 	break;
		 case 8:
		 	Skill_8Two(skillStruct);
		 	break;
		 case 9:
		 	Skill_9Two(skillStruct);
		 	break;
		 case 10:
		 	Skill_10Two(skillStruct);
		 	break;
		 case 11:
		 	Skill_11Two(skillStruct);
		 	break;
		 case 12:
		 	Skill_12Two(skillStruct);
		 	break;
		 case 13:
		 	Skill_13Two(skillStruct);
		 	break;
		 case 14:
		 	Skill_14Two(skillStruct);
		 	break;
		 case 15:
		 	Skill_15Two(skillStruct);
		 	break;
		 case 16:
		 	Skill_16Two(skillStruct);
		 	break;
		 case 17:
		 	Skill_17Two(skillStruct);
		 	break;
		 case 18:
		 	Skill_18Two(skillStruct);
		 	break;
		 case 19:
		 	Skill_19Two(skillStruct);
		 	break;
		 case 20:
		 	// Skill_20Two and Skill_22Two receive no struct, so the struct's origin and target ids
		 	// are not passed to them.
		 	Skill_20Two();
		 	break;
		 case 21:
		 	Skill_21Two(skillStruct);
		 	break;
		 case 22:
		 	Skill_22Two();
		 	break;
		 case 23:
		 	Skill_23Two(skillStruct);
		 	break;
		 case 25:
		 	Skill_25Two(skillStruct);
		 	break;
		 case 26:
		 	Skill_26Two(skillStruct);
		 	break;
		 case 27:
		 	Skill_27Two(skillStruct);
		 	break;
		 case 28:
		 	Skill_28Two(skillStruct);
		 	break;
		 case 29:
		 	Skill_29Two(skillStruct);
		 	break;
		 case 30:
		 	Skill_30Two(skillStruct);
		 	break;
		 case 31:
		 	Skill_31Two(skillStruct);
		 	break;
		 case 32:
		 	Skill_32Two(skillStruct);
		 	break;
		 case 33:
		 	Skill_33Two(skillStruct);
		 	break;
		 case 34:
		 	Skill_34Two(skillStruct);
		 	break;
		 case 35:
		 	Skill_35Two(skillStruct);
		 	break;
		 case 36:
		 	Skill_36Two(skillStruct);
		 	break;
		 case 37:
		 	Skill_37Two(skillStruct);
		 	break;
		 case 38:
		 	Skill_38Two(skillStruct);
		 	break;
		 case 39:
		 	Skill_39Two(skillStruct);
		 	break;
		 case 40:
		 	Skill_40Two(skillStruct);
		 	break;
		 case 41:
		 	Skill_41Two(skillStruct);
		 	break;
		 case 42:
		 	Skill_42Two(skillStruct);
		 	break;
		 case 43:
		 	Skill_43Two(skillStruct);
		 	break;
		 case 44:
		 	Skill_44Two(skillStruct);
		 	break;
		 case 45:
		 	Skill_7Two(skillStruct);
		 	break;
		 case 46:
		 	Skill_46Two(skillStruct);
		 	break;
		 case 47:
		 	Skill_47Two(skillStruct);
		 	break;
		
		 // Id 48 has no case here at all; SkillSelectedSwitch matches it but also does nothing.
		 case 49:
		 	Skill_49Two(skillStruct);
		 	break;
		 case 51:
		 	Skill_51Two(skillStruct);
		 	break;
		 case 52:
		 	Skill_52Two(skillStruct);
		 	break;
		 case 53:
		 	Skill_53Two(skillStruct);
		 	break;
		 case 54:
		 	Skill_54Two(skillStruct);
		 	break;
		 case 55:
		 	Skill_55Two(skillStruct);
		 	break;
		 case 56:
		 	Skill_56Two(skillStruct);
		 	break;
		 case 57:
		 	Skill_57Two(skillStruct);
		 	break;
		 case 58:
		 	Skill_58Two(skillStruct);
		 	break;
		 case 59:
		 	Skill_59Two(skillStruct);
		 	break;
		 case 60:
		 	Skill_60Two(skillStruct);
		 	break;
		 case 61:
		 	Skill_61Two(skillStruct);
		 	break;
		 case 62:
		 	Skill_62Two(skillStruct);
		 	break;
		 case 63:
		 	Skill_63Two(skillStruct);
		 	break;
		 case 64:
		 	Skill_64Two(skillStruct);
		 	break;
		 case 65:
		 	Skill_65Two(skillStruct);
		 	break;
		 case 66:
		 	Skill_66Two(skillStruct);
		 	break;
		 case 67:
		 	Skill_67Two(skillStruct);
		 	break;
		 case 68:
		 	Skill_68Two(skillStruct);
		 	break;
		 case 69:
		 	Skill_69Two(skillStruct);
		 	break;
		 case 70:
		 	Skill_70Two(skillStruct);
		 	break;
		 case 71:
		 	Skill_71Two(skillStruct);
		 	break;
		 case 72:
		 	Skill_72Two(skillStruct);
		 	break;
		 case 73:
		 	Skill_73Two(skillStruct);
			break;
		 case 74:
		 	Skill_74Two(skillStruct);
		 	break;
		 case 75:
		 	Skill_75Two(skillStruct);
		 	break;
		 case 76:
		 	Skill_76Two(skillStruct);
		 	break;
		 case 77:
		 	Skill_77Two(skillStruct);
		 	break;
		 case 78:
		 	Skill_78Two(skillStruct);
		 	break;
		 case 79:
		 	Skill_79Two(skillStruct);
		 	break;
		 case 80:
		 	Skill_80Two(skillStruct);
		 	break;
		 case 81:
		 	Skill_81Two(skillStruct);
		 	break;
		 case 82:
		 	Skill_82Two(skillStruct);
		 	break;
		 case 83:
		 	Skill_83Two(skillStruct);
		 	break;
		 case 84:
		 	Skill_84Two(skillStruct);
		 	break;
		 case 85:
		 	Skill_85Two(skillStruct);
		 	break;
		 case 86:
		 	Skill_86Two(skillStruct);
		 	break;
		 case 87:
		 	Skill_87Two(skillStruct);
		 	break;
		 case 88:
		 	Skill_88Two(skillStruct);
		 	break;
		 case 89:
		 	Skill_89Two(skillStruct);
		 	break;
		 case 90:
		 	Skill_90Two(skillStruct);
		 	break;
		 case 91:
		 	Skill_91Two(skillStruct);
		 	break;
		 case 92:
		 	Skill_92Two(skillStruct);
		 	break;
		 case 93:
		 	Skill_93Two(skillStruct);
		 	break;
		 case 94:
		 	Skill_94Two(skillStruct);
		 	break;
		 case 95:
		 	Skill_95Two(skillStruct);
		 	break;
		 case 96:
		 	Skill_96Two(skillStruct);
		 	break;
		 case 97:
		 	Skill_97Two(skillStruct);
		 	break;
		 case 98:
		 	Skill_98Two(skillStruct);
		 	break;
		 case 99:
		 	Skill_99Two(skillStruct);
		 	break;
		 case 100:
		 	Skill_100Two(skillStruct);
		 	break;
		 case 101:
		 	Skill_101Two(skillStruct);
		 	break;
		 
		 
	  }

	}

	/// <summary>
	/// The casts whose Two returns outside single player: over Photon the match server's answer
	/// starts them, with the objects under its object ids, as CastSkillSwitch's Two calls them
	/// offline.
	/// </summary>
	private Dictionary<int, Action<GameObject, GameObject, SkillStruct>> AnsweredCasts
	{
		get
		{
			// The getter builds a new dictionary on every access. Entries differ in what they pass
			// on: some pass origin and target, some only the origin, some only the struct. Entries
			// 7, 9 and 10 take their second argument from the origin's owner, 11 passes the origin
			// twice, and 73 passes the target's BfCardContainer. Ids with no entry, such as 0, 8
			// and 45, are never cast from this table.
			return new Dictionary<int, Action<GameObject, GameObject, SkillStruct>>
			{
				{ 1, (origin, target, skillStruct) => Skill_1Cast(origin, target) },
				{ 2, (origin, target, skillStruct) => Skill_2Cast(origin, target) },
				{ 3, (origin, target, skillStruct) => Skill_3Cast(origin, target) },
				{ 4, (origin, target, skillStruct) => Skill_4Cast(origin, target) },
				{ 5, (origin, target, skillStruct) => Skill_5Cast(origin, target) },
				{ 6, (origin, target, skillStruct) => Skill_6Cast(skillStruct) },
				{ 7, (origin, target, skillStruct) => Skill_7Cast(origin, GetGameObjectOwner(origin).GetSessionInfo()) },
				{ 9, (origin, target, skillStruct) => Skill_9Cast(origin, GetGameObjectOwner(origin)) },
				{ 10, (origin, target, skillStruct) => Skill_10Cast(origin, GetGameObjectOwner(origin).GetSessionInfo()) },
				{ 11, (origin, target, skillStruct) => Skill_11Cast(origin, origin) },
				{ 12, (origin, target, skillStruct) => Skill_12Cast(origin) },
				{ 13, (origin, target, skillStruct) => Skill_13Cast(origin) },
				{ 14, (origin, target, skillStruct) => Skill_14Cast(origin) },
				{ 15, (origin, target, skillStruct) => Skill_15Cast(origin, target) },
				{ 16, (origin, target, skillStruct) => Skill_16Cast(origin, target) },
				{ 18, (origin, target, skillStruct) => Skill_18Cast(origin) },
				{ 33, (origin, target, skillStruct) => Skill_33Cast(origin, target) },
				{ 34, (origin, target, skillStruct) => Skill_34Cast(origin, target) },
				{ 35, (origin, target, skillStruct) => Skill_35Cast(origin, target) },
				{ 36, (origin, target, skillStruct) => Skill_36Cast(origin, target) },
				{ 37, (origin, target, skillStruct) => Skill_37Cast(origin, target) },
				{ 41, (origin, target, skillStruct) => Skill_41Cast(origin, target) },
				{ 43, (origin, target, skillStruct) => Skill_43Cast(skillStruct) },
				{ 44, (origin, target, skillStruct) => Skill_44Cast(origin, target) },
				{ 71, (origin, target, skillStruct) => Skill_71Cast(skillStruct) },
				{ 72, (origin, target, skillStruct) => Skill_72Cast(skillStruct) },
				{ 73, (origin, target, skillStruct) => Skill_73Cast(Vector3.right * 6, target.GetComponent<BfCardContainer>()) },
				{ 74, (origin, target, skillStruct) => Skill_74Cast(skillStruct) },
				{ 75, (origin, target, skillStruct) => Skill_75Cast(skillStruct) },
				{ 76, (origin, target, skillStruct) => Skill_76Cast(skillStruct) },
				{ 77, (origin, target, skillStruct) => Skill_77Cast(skillStruct) },
				{ 78, (origin, target, skillStruct) => Skill_78Cast(skillStruct) },
				{ 79, (origin, target, skillStruct) => Skill_79Cast(skillStruct) },
				{ 83, (origin, target, skillStruct) => Skill_83Cast(skillStruct) },
				{ 90, (origin, target, skillStruct) => Skill_90Cast(skillStruct) },
				{ 92, (origin, target, skillStruct) => Skill_92Cast(skillStruct) },
				{ 93, (origin, target, skillStruct) => Skill_93Cast(skillStruct) },
				{ 94, (origin, target, skillStruct) => Skill_94Cast(origin, target) },
				{ 95, (origin, target, skillStruct) => Skill_95Cast(origin, target) },
				{ 96, (origin, target, skillStruct) => Skill_96Cast(origin, target) },
				{ 97, (origin, target, skillStruct) => Skill_97Cast(origin, target) },
				{ 98, (origin, target, skillStruct) => Skill_98Cast(origin) },
				{ 99, (origin, target, skillStruct) => Skill_99Cast(origin) },
				{ 100, (origin, target, skillStruct) => Skill_100Cast(skillStruct) },
				{ 101, (origin, target, skillStruct) => Skill_101Cast(skillStruct) }
			};
		}
	}

	/// <summary>
	/// The match server's answer to a skill over Photon: accepted, it is cast from the answer's
	/// objects; refused, it is cancelled and the turn goes on. A skill that CastSkillSwitch casts
	/// at once does not wait for the answer.
	/// </summary>
	public void SkillAnswered(SkillStruct skillStruct, bool accepted)
	{
		Action<GameObject, GameObject, SkillStruct> cast;
		// An id without an entry returns here with neither a cast nor a cancel, whatever the value
		// of accepted.
		if (!AnsweredCasts.TryGetValue(skillStruct.skillID, out cast))
		{
			return;
		}
		if (accepted)
		{
			// Origin and target are looked up by the struct's ids at answer time.
			cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID), skillStruct);
		}
		else
		{
			// SkillCanceled is called here with no argument, unlike the SkillCanceled(false) in
			// LookForTargetRoutine.
			SkillCanceled();
		}
	}

	/// <summary>
	/// The opponent's skill that the match server accepted and pushed over Photon runs in the action
	/// queue as a skill of this side does; the skill card it played, which this side does not
	/// hold, comes into its hand first. A skill that both sides cast at once is not run again.
	/// </summary>
	public void OpponentSkill(SkillStruct skillStruct, Dictionary<string, int> skillCard)
	{
		// Only ids in AnsweredCasts are queued; any other opponent skill returns here before its
		// cards are added.
		if (!AnsweredCasts.ContainsKey(skillStruct.skillID))
		{
			return;
		}
		if (skillCard != null)
		{
			foreach (KeyValuePair<string, int> card in skillCard)
			{
				// Each entry builds an opponent hand card from its key, so the card that played
				// the skill exists on this side.
				match_CardHand handCard = all_CardManager.Cardmanager.GetCard(all_PlayerController.opponentPlayer.GetUserID(), card.Key, Card.CardType.HandCard, Card.PlacedType.Invalid, null).GetComponent<match_CardHand>();
				// The value sent with the card becomes its cardObjectID, and the card joins the
				// opponent's listOfCardsInHand before the action is queued.
				handCard.cardObjectID = card.Value;
				all_PlayerController.opponentPlayer.GetSessionInfo().listOfCardsInHand.Add(handCard);
			}
		}
		// The incoming struct id is overwritten with -1 before the struct goes through
		// EnqueueSkillStruc, whose result becomes the action's participant.
		skillStruct.skillStructID = -1;
		// Queued under the opponent's user id. When ExecuteSkill runs a struct whose origin is not
		// the local player's, it takes the SkillAnswered route with accepted set to true.
		ActionController.controller.AddUserAction(new UserAction(ActionTypes.Skill, new ActionParticipant(ExecuteSkill, EnqueueSkillStruc(skillStruct)), all_PlayerController.opponentPlayer.GetUserID()), "SkillController:OpponentSkill");
	}

    /// <summary>
    /// Removes effects from each card returned by GetListOfCardsOnBattlefield; nothing else on the
    /// field is touched here.
    /// </summary>
    public void StopAllCardEffects()
    {
        foreach (match_CardBattlefield card in match_FieldController.fieldController.GetListOfCardsOnBattlefield())
        {
            card.DestroyEffectsOnCard();
        }
    }

	#region Skill_XYZ
	/// <summary>
	/// Sets YamanobeInPlay before the target search. In IsRightTarget, a null pick, or a
	/// non-character pick for AnyCharacterOnPlay, on the local player's turn then falls back to the
	/// opponent's avatar, unless DoctorInPlay is also set.
	/// </summary>
	private void Skill_0(int skillStructID) {

        YamanobeInPlay = true;
		LookForTarget(skillStructID);

	}


	private void Skill_0Two(SkillStruct skillStruct)
	{
		// Outside Ranked games the cast runs here with objects looked up by the struct's ids. In
		// Ranked nothing happens here, and 0 has no AnsweredCasts entry, so SkillAnswered does not
		// cast it either.
		if (all_PhotonController.PhotonController.currentGameType != GameType.Ranked)
		{
			Skill_0Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), match_FieldController.fieldController.GetObjectByObjectID(skillStruct.objectiveObjectID));
		}

	}

	#endregion 
} // Class
