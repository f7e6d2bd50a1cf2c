/*
 * Implements card skills 0 to 18 of a Unity card battle, one region per skill. For most skills the
 * flow is in three steps. Skill_N starts targeting with LookForTarget. Skill_NTwo resolves the
 * origin and target objects from the SkillStruct object IDs and, only in single-player games,
 * calls Skill_NCast. Skill_NCast starts the coroutine Skill_NCastIE, which checks its objects,
 * calls SubstrackQuantumIfArtefact, plays effects with timed waits, applies the game effect, and
 * then calls FinishCurrentSkill, or SkillCanceled if the check fails. The coroutines share
 * controller state such as isAnimating, selectedSkillGameObject and YamanobeInPlay, and most of
 * them clear isAnimating on exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using static NorriFen.Card;
using TezukaProtocol;
using UnityEngine.UI;

using TezukaProtocol;
using NorriFen;

public partial class all_SkillController : MonoBehaviour {

		#region Yamanobe

			/// <summary>
			/// Returns right away; the effect runs as a coroutine over later frames. Skill 0 has no
			/// Skill_0 or Skill_0Two step here, so callers start it through this public method.
			/// </summary>
			public void Skill_0Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_0CastIE(originGO, targetGO) );
			}


			/// <summary>
			/// Waits a quarter second before the null check, so the check sees both objects after
			/// the delay. A Unity object destroyed in that time compares equal to null and sends
			/// the cast to SkillCanceled.
			/// </summary>
			IEnumerator Skill_0CastIE(GameObject originGO, GameObject targetGO){

				yield return waitQuarterSecond;

				if(originGO != null && targetGO != null)
				{
					// Only the success branch calls SubstrackQuantumIfArtefact, so a canceled cast
					// makes no deduction in this method.
					SubstrackQuantumIfArtefact();

					InstantiateEffectOnCard(targetGO, ObjectType.FX_Masato_Yamanobe, true);
						
					yield return waitQuarterSecond;

					// DOTween shake: 0.12 s long, strength 0.15, vibrato 2, randomness 30, no
					// snapping. Damage follows in the same frame.
					targetGO.transform.DOShakePosition(0.12f, 0.15f, 2, 30, false);

					// The damage amount is the value of skill 0.
					DealDamageToObjective(targetGO, GetSkill(0).GetSkillValue(), true);
			
					yield return waitFor1Second;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
	
				// Both the finished and the canceled path reset YamanobeInPlay and isAnimating.
				YamanobeInPlay = false;

				isAnimating = false;

				yield return null;
			}

		#endregion


		#region Machine_Grenade


			/// <summary>
			/// Only starts targeting; the cast itself comes later through Skill_1Two.
			/// </summary>
			void Skill_1(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			void Skill_1Two(SkillStruct skillStruct)
			{	
				if (all_GameSettings.GameSettings.debugSkillController)
				{
					Debug.Log("grenadeTWO");
				}

				// In any game type other than single-player this returns before casting.
				// Skill_1Cast is public, so other callers can start the cast directly.
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_1Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) );

			}


			public void Skill_1Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_1CastIE(originGO, targetGO) );
			}


			IEnumerator Skill_1CastIE(GameObject originGO, GameObject targetGO)
			{
				if (all_GameSettings.GameSettings.debugSkillController)
				{
						Debug.Log("grenade casteffectandAnim");
				}
				
				// A missing origin or target cancels the skill without launching the grenade.
				if(originGO == null || targetGO == null)
				{
					SkillCanceled();
				}
				else
				{
					SubstrackQuantumIfArtefact();

					// The flight starts at the position returned by GetOriginPosIfArtefact, not
					// necessarily at the origin's transform.
					Vector3 originPos = GetOriginPosIfArtefact(originGO);

					GameObject grenade = ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.FX_Grenade);
					grenade.transform.position = originPos;

					// Reference distance for one leg of the flight: 15 world units take 1 second.
					float distanceToEnemy = 15f;

					float currentDistance = Vector3.Distance(originPos, targetGO.transform.position);

					// Each leg lasts distance / 15 seconds, so the grenade moves at a steady
					// speed. Example: at 7.5 units each leg takes 0.5 s and the whole flight 1 s;
					// at 30 units each leg takes 2 s.
					float timePerPart = currentDistance / distanceToEnemy * 1f;
					
					// The bend point is computed relative to the camera with an offset of 4.35.
					// The two linear legs through it give the throw an arc.
					Vector3 halfWayPos = GetMidPointRelativeToCam(originPos, targetGO.transform.position, 4.35f);
					
					Sequence movementSec = DOTween.Sequence();

					movementSec.Append( grenade.transform.DOMove(halfWayPos, timePerPart).SetEase(Ease.Linear))
								.Append( grenade.transform.DOMove(targetGO.transform.position, timePerPart).SetEase(Ease.Linear));
					

					all_SoundController.SoundController.PlaySfx(SFX.GranadeStart);
					
 					// The coroutine waits here until both legs finish, so the explosion and the
 					// damage land on arrival.
 					yield return movementSec.WaitForCompletion();

					Destroy(grenade);

					InstantiateEffectOnCard(targetGO, ObjectType.FX_Explosion, true);

					DealDamageToObjective(targetGO, GetSkill(1).GetSkillValue() , true);

					yield return waitFor1Second;

					FinishCurrentSkill();
				}
				
				// Cleared on both the canceled and the finished path.
				isAnimating = false;
			}


		#endregion


		#region Guinea_Pig

			/// <summary>
			/// Starts targeting; the fireball cast comes later through Skill_2Two.
			/// </summary>
			void Skill_2(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			void Skill_2Two(SkillStruct skillStruct)
			{
				// Outside single-player this returns without casting.
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_2Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) );

			}
			


			public void Skill_2Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_2CastIE(originGO, targetGO) );
			}



			IEnumerator Skill_2CastIE(GameObject originGO, GameObject targetGO)
			{
				if(originGO == null || targetGO == null)
				{
					SkillCanceled();
				}
				else
				{
					SubstrackQuantumIfArtefact();

					all_SoundController.SoundController.PlaySfx(SFX.RoboWhaleSkill);
					// The first of three fireballs, launched a quarter second apart at speed 18
					// from the origin toward the target.
					GameObject fireball = InstantiateEffectOnCard(originGO, ObjectType.FX_FireBallTemp, false);
					Proyectile(fireball, originGO.transform.position, targetGO.transform.position, 18, ObjectType.FX_FireBallTemp);

					yield return waitQuarterSecond;

					GameObject fireball1 = InstantiateEffectOnCard(originGO, ObjectType.FX_FireBallTemp, false);
					Proyectile(fireball1, originGO.transform.position, targetGO.transform.position, 18, ObjectType.FX_FireBallTemp);

					yield return waitQuarterSecond;

					GameObject fireball2 = InstantiateEffectOnCard(originGO, ObjectType.FX_FireBallTemp, false);
					Proyectile(fireball2, originGO.transform.position, targetGO.transform.position, 18, ObjectType.FX_FireBallTemp);

					yield return waitQuarterSecond;

					// Damage is applied once, after the third launch about 0.5 s after the first,
					// not once per fireball.
					DealDamageToObjective(targetGO, GetSkill(2).GetSkillValue(), true);

					// Waits for the end of the frame before the skill is finished.
					yield return new WaitForEndOfFrame();

					FinishCurrentSkill();

				}
			
				// Reset on both branches.
				isAnimating = false;
			}


		#endregion


		#region Stunner


			/// <summary>
			/// Starts targeting; the stun comes later through Skill_3Two.
			/// </summary>
			void Skill_3(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			/// <summary>
			/// Like the other Two steps, it casts only in single-player games.
			/// </summary>
			void Skill_3Two(SkillStruct skillStruct)
			{
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_3Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) );

			}


			public void Skill_3Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_3CastIE(originGO, targetGO) );
			}


			IEnumerator Skill_3CastIE(GameObject originGO, GameObject targetGO)
			{

				// Yields one frame before checking the objects.
				yield return null;

				if(targetGO != null && originGO != null)
				{
					SubstrackQuantumIfArtefact();

					// The target must carry a match_CardBattlefield, because the result of
					// GetComponent is used without a check.
					targetGO.GetComponent<match_CardBattlefield>().Stun();

					// The two waits together hold the skill open for 0.75 s after the stun.
					yield return waitHalfSecond;

					yield return waitQuarterSecond;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}

				isAnimating = false;
			}


		#endregion


		#region SmokeScreen


			/// <summary>
			/// Starts targeting; the smoke effect comes later through Skill_4Two.
			/// </summary>
			void Skill_4(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			void Skill_4Two(SkillStruct skillStruct)
			{	
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_4Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) );

			}


			public void Skill_4Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_4CastIE(originGO, targetGO) );
			}


			/// <summary>
			/// On success the target leaves the battlefield. The effect plays first, and the card
			/// is returned to its owner's hand 1.25 s later.
			/// </summary>
			IEnumerator Skill_4CastIE(GameObject originGO, GameObject targetGO)
			{
				if(originGO != null && targetGO != null)
				{
					SubstrackQuantumIfArtefact();

					GameObject smoke = InstantiateEffectOnCard(targetGO, ObjectType.FX_SmokeandMirrors, false);

					yield return waitFor1Second;

					yield return waitQuarterSecond;

					// The target must carry a match_CardBattlefield component.
					targetGO.GetComponent<match_CardBattlefield>().ReturnToOwnersHand();

					// Gives the return to the hand a second before the skill is finished.
					yield return waitFor1Second;
					
					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
			}


		#endregion


		#region Arekuru

			/// <summary>
			/// Starts targeting; the debuff comes later through Skill_5Two.
			/// </summary>
			void Skill_5(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			void Skill_5Two(SkillStruct skillStruct)
			{
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_5Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) );

			}

	
			public void Skill_5Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_5CastIE(originGO, targetGO) );
			}


			IEnumerator Skill_5CastIE(GameObject originGO, GameObject targetGO)
			{
				// Only the target is checked; originGO is not used by this coroutine.
				if(targetGO != null)
				{
					SubstrackQuantumIfArtefact();

					// Here isAnimating is cleared on the success branch only, before the debuff,
					// with no wait in between.
					isAnimating = false;
	
					// Lowers the target's attack by 1 permanently.
					targetGO.GetComponent<match_CardBattlefield>().AttackBuffPermanent(-1);

					FinishCurrentSkill();
				}
				else
				{	
					SkillCanceled();
				}

				// The two frame yields come after the skill is already finished or canceled.
				yield return null;

				yield return null;
			}


		#endregion


		#region Fairy_Dust	

			/// <summary>
			/// Starts targeting; the heal comes later through Skill_6Two.
			/// </summary>
			void Skill_6(int skillStructID)
			{
				LookForTarget(skillStructID);

			}


			void Skill_6Two(SkillStruct skillStruct)
			{	
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_6Cast(skillStruct);

			}


			public void Skill_6Cast(SkillStruct skillStruct)
			{
				StartCoroutine( Skill_6CastIE(skillStruct) );
			}


			/// <summary>
			/// Resolves both objects from the struct when the coroutine runs, not when it is
			/// started. The origin is stored in selectedSkillGameObject before any check.
			/// </summary>
			IEnumerator Skill_6CastIE(SkillStruct skillStruct)
			{
				GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) ;

				GameObject targetGO = match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) ;

				selectedSkillGameObject = originGO;

				if(targetGO != null)
				{
					SubstrackQuantumIfArtefact();

					yield return waitQuarterSecond;

					// Heals by the value of skill 6, then waits a second before refreshing the
					// health display.
					RecoverHpToObjective(targetGO, GetSkill(6).GetSkillValue());

					yield return waitFor1Second;

					// The display refresh is skipped if the target is not a battlefield card.
					if(targetGO.GetComponent<match_CardBattlefield>() != null)
						targetGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;

				yield return null;
			}


		#endregion


		#region CamoFurniture


			/// <summary>
			/// Starts targeting; the draw comes later through Skill_7Two.
			/// </summary>
			void Skill_7(int skillStructID)
			{
				LookForTarget(skillStructID);
			}
			
			
			void Skill_7Two(SkillStruct skillStruct)
			{	
				// The owner's session is looked up from the origin before the game-type check, so
				// the lookup runs even when the method returns early.
				match_Session session = GetGameObjectOwner( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) ).GetSessionInfo();

				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_7Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , session);

			}


			public void Skill_7Cast(GameObject originGO, match_Session targetSession)
			{
				StartCoroutine( Skill_7CastIE(originGO, targetSession) );
			}


			/// <summary>
			/// Only the session is checked; originGO is not used here.
			/// </summary>
			IEnumerator Skill_7CastIE(GameObject originGO, match_Session targetSession)
			{
				if(targetSession != null)
				{
					SubstrackQuantumIfArtefact();

					yield return waitHalfSecond;

					all_SoundController.SoundController.PlaySfx(SFX.CamoSkill);

					// Draws one card into the session of the origin's owner, after a half-second
					// wait.
					targetSession.DrawCard();
		
					// The two waits hold the skill open for 1.5 s after the draw.
					yield return waitFor1Second;

					yield return waitHalfSecond;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;
		
				yield return null;
			}


		#endregion


		#region Spearman

			void Skill_8(int skillStructID)
			{
				// Skips targeting: it enqueues tempSkillStruct and executes it right away by the
				// ID that EnqueueSkillStruc returns.
				ExecuteSkill(EnqueueSkillStruc(tempSkillStruct).skillStructID);
			}


			/// <summary>
			/// This method has no game-type check, so it casts every time it is called.
			/// </summary>
			void Skill_8Two(SkillStruct skillStruct)
			{
				Skill_8Cast(skillStruct);

			}


			public void Skill_8Cast(SkillStruct skillStruct)
			{
				StartCoroutine( Skill_8CastIE(skillStruct) );
			}


			/// <summary>
			/// The target is not taken from the struct: a random unit is picked from the side
			/// opposite the caster's owner.
			/// </summary>
			IEnumerator Skill_8CastIE(SkillStruct skillStruct)
			{
				GameObject targetGO = null;
				match_CardBattlefield randomCard = null;


				selectedSkillGameObject = match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) ;

				// selectedSkillGameObject and its match_CardBattlefield are used without a null
				// check, so the origin must exist here. A local caster targets the opponent; any
				// other caster targets the local player.
				if(selectedSkillGameObject.GetComponent<match_CardBattlefield>().cardOwner == all_PlayerController.localPlayer )
				{
					randomCard = GetRandomUnitFromPlayer( all_PlayerController.opponentPlayer ); 
				
					if(randomCard != null)
						targetGO = randomCard.gameObject;
				}
				else
				{
					randomCard = GetRandomUnitFromPlayer( all_PlayerController.localPlayer ); 
				
					if(randomCard != null)
						targetGO = randomCard.gameObject;
				}




				// Looks up the same origin ID again; this value is the one checked below.
				GameObject originGO = match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID );

				if(all_GameSettings.GameSettings.debugSkillController)
					Debug.Log("<b><color=#ff0000>SKILL_8</color></b>");

				if(all_GameSettings.GameSettings.debugSkillController)
					Debug.Log("<b><color=#ff0000>targetGOtargetGOtargetGOtargetGOtargetGOtargetGOtargetGOtargetGOtargetGOtargetGO " + targetGO + "</color></b>");

				if(all_GameSettings.GameSettings.debugSkillController)
					Debug.Log("<b><color=#ff0000>originGOoriginGOoriginGOoriginGOoriginGOoriginGOoriginGOoriginGOoriginGOoriginGO " + originGO + "</color></b>");

				// If no random unit was found, targetGO stays null and the skill is canceled.
				if(targetGO != null && originGO != null)
				{
					SubstrackQuantumIfArtefact();

					yield return waitHalfSecond;

					yield return waitHalfQuarterSecond;

					// The spear shot plays 0.625 s after the start, and the hit effect and damage
					// follow a second later.
					InstantiateEffectOnCard(originGO, ObjectType.FX_Spearman_SpearShot, true);

					yield return waitFor1Second;

					GameObject hit = InstantiateEffectOnCard(targetGO, ObjectType.FX_Spearman_SpearHit, true);
					hit.transform.localRotation = Quaternion.Euler( hit.transform.localRotation.x , hit.transform.localRotation.y , hit.transform.localRotation.z - 180 );

					DealDamageToObjective(targetGO, GetSkill(8).GetSkillValue(), true);

					yield return waitFor1Second;

					// When currentNeededSkillStructID has a value, that specific struct is
					// finished; otherwise the current skill is.
					if(currentNeededSkillStructID != null)
						FinishCurrentSkill(currentNeededSkillStructID.Value);
					else
						FinishCurrentSkill();

					yield return waitHalfQuarterSecond;
				}
				else
				{
					// The canceled path also waits half a second before SkillCanceled.
					yield return waitHalfSecond;

					SkillCanceled();
				}
				
				isAnimating = false;
			}


		#endregion

	    #region Rookie

			/// <summary>
			/// Starts targeting; the summon comes later through Skill_9Two.
			/// </summary>
			void Skill_9(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			void Skill_9Two(SkillStruct skillStruct)
			{
				// The owner is read from selectedSkillGameObjectToExecute, not from the struct's
				// origin, and before the game-type check. That object must carry a match_Card.
				all_Player owner = selectedSkillGameObjectToExecute.GetComponent<match_Card>().cardOwner;
				
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;
				
				Skill_9Cast(match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID), owner);

			}



			public void Skill_9Cast(GameObject originGO, all_Player owner)
			{
				StartCoroutine( Skill_9CastIE(originGO, owner) );
			}


			IEnumerator Skill_9CastIE(GameObject originGO, all_Player owner)
			{
				if(originGO != null)
				{
					SubstrackQuantumIfArtefact();

					// The summon uses the caster's own card ID, so it creates another copy of the
					// same card.
					string cardID = originGO.GetComponent<match_CardBattlefield>().card.GetCardID();

					// A local owner summons onto the player supporter line, any other owner onto
					// the enemy supporter line. Both calls pass the count argument 1.
					if(owner == all_PlayerController.localPlayer)
					{
						match_FieldController.fieldController.SummonInBattlefield(match_FieldController.fieldController.playerSupporterLine.pos6 + (Vector3.right), match_FieldController.fieldController.playerSupporterLine, cardID, owner, 1);
					}
					else 
					{
						match_FieldController.fieldController.SummonInBattlefield(match_FieldController.fieldController.playerSupporterLine.pos6 + (Vector3.right), match_FieldController.fieldController.enemySupporterLine, cardID, owner, 1);
					}

					yield return waitFor1Second;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;
			}


		#endregion

		#region Looper

			/// <summary>
			/// Starts targeting; the effect comes later through Skill_10Two.
			/// </summary>
			void Skill_10(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			void Skill_10Two(SkillStruct skillStruct)
			{
				// The session belongs to the owner of selectedSkillGameObjectToExecute, read
				// before the game-type check.
				match_Session session = GetGameObjectOwner( selectedSkillGameObjectToExecute ).GetSessionInfo();
				
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;
				
				Skill_10Cast( match_FieldController.fieldController.GetObjectByObjectID(skillStruct.originObjectID) , session);

			}


			public void Skill_10Cast(GameObject originGO, match_Session targetSession)
			{
				StartCoroutine( Skill_10CastIE(originGO, targetSession) );
			}


			IEnumerator Skill_10CastIE(GameObject originGO, match_Session targetSession)
			{
				if(originGO != null && targetSession != null)
				{
					SubstrackQuantumIfArtefact();

					// Deals the value of skill 10 as damage to the owner's own session object,
					// then draws that owner one card.
					if(targetSession.GetSessionOwner() == all_PlayerController.localPlayer)
						DealDamageToObjective(targetSession.gameObject, GetSkill(10).GetSkillValue(), false);
					else
						DealDamageToObjective(targetSession.gameObject, GetSkill(10).GetSkillValue(), false);

					targetSession.DrawCard();

					// The two waits hold the skill open for 1.25 s.
					yield return waitFor1Second;

					yield return waitQuarterSecond;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;

				yield return null;
			}


		#endregion


		#region Imel 

			/// <summary>
			/// Starts targeting; the buff comes later through Skill_11Two.
			/// </summary>
			void Skill_11(int skillStructID)
			{
				LookForTarget(skillStructID);
				
			}
			
			
			void Skill_11Two(SkillStruct skillStruct)
			{	
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				// The origin is passed as both origin and target, so the caster buffs itself.
				Skill_11Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) );

			}
			
			
			public void Skill_11Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_11CastIE(originGO, targetGO) );
			}


			IEnumerator Skill_11CastIE(GameObject originGO, GameObject targetGO)
			{
				if(originGO != null)
				{
					SubstrackQuantumIfArtefact();

					int numberOfMachines = 0;

					match_Session userSession = GetGameObjectOwner(originGO).GetSessionInfo();

					// Counts Machine-race cards on the caster owner's side, including the caster
					// if it is a Machine. Example: 3 Machines give +3 attack and heal 3.
					if(GetGameObjectOwner(originGO) == all_PlayerController.localPlayer)
					{
						foreach(match_CardBattlefield card in match_FieldController.fieldController.GetUserCards())
						{
							if(card.card.race == RaceType.Machine)
								numberOfMachines++;
						}
					}
					else
					{
						foreach(match_CardBattlefield card in match_FieldController.fieldController.GetEnemyCards())
						{
							if(card.card.race == RaceType.Machine)
								numberOfMachines++;
						}
					}

					// targetGO is not null-checked; via Skill_11Two it is the same object as the
					// checked origin.
					targetGO.GetComponent<match_CardBattlefield>().AttackBuffPermanent( numberOfMachines);

					targetGO.GetComponent<match_CardBattlefield>().HealCard( numberOfMachines);

					targetGO.GetComponent<match_CardBattlefield>().UpdateHealthValueVisual();

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}

				// Yields one frame before clearing isAnimating, on both branches.
				yield return null;

				isAnimating = false;

			   yield return null;
			}


		#endregion
		

		#region Aki

			/// <summary>
			/// Starts targeting; the draws come later through Skill_12Two.
			/// </summary>
			void Skill_12(int skillStructID)
			{
				LookForTarget(skillStructID);

			}
			
			
			void Skill_12Two(SkillStruct skillStruct)
			{	
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_12Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) );

			}
			

			public void Skill_12Cast(GameObject originGO)
			{
				StartCoroutine( Skill_12CastIE(originGO) );
			}


			IEnumerator Skill_12CastIE(GameObject originGO)
			{
				if(originGO != null)
				{
					// The session belongs to the caster's owner; the origin must carry a
					// match_Card.
					match_Session targetSession = originGO.GetComponent<match_Card>().cardOwner.GetSessionInfo();

					SubstrackQuantumIfArtefact();

					

					yield return waitQuarterSecond;

					// Draws 3 cards unless the hand holds more than 4, then tops the hand up to 7.
					// Example: hand 5 draws 2, hand 6 draws 1, hand 7 draws none; hand 4 draws 3
					// and ends at 7.
					int numberOfCardsToDraw = 3;
					
					if(targetSession.GetHandCount() > 4)
					{	
						numberOfCardsToDraw = 7 - targetSession.GetHandCount();
					}

					// A count of zero or less skips the loop. Each draw is followed by a 1.5 s
					// pause.
					while(numberOfCardsToDraw > 0)
					{
						targetSession.DrawCard();

						yield return waitFor1Second;

						yield return waitHalfSecond;

						numberOfCardsToDraw--;
					}

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
								
				isAnimating = false;
			}


		#endregion


		#region Raymond

			/// <summary>
			/// Starts targeting; the damage comes later through Skill_13Two.
			/// </summary>
			void Skill_13(int skillStructID)
			{
				LookForTarget(skillStructID);

			}
	
	
			void Skill_13Two(SkillStruct skillStruct)
			{
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_13Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) );

			}


			public void Skill_13Cast(GameObject originGO)
			{
				StartCoroutine( Skill_13CastIE(originGO) );
			}


			IEnumerator Skill_13CastIE(GameObject originGO)
			{
				if(originGO != null)
				{
					SubstrackQuantumIfArtefact();

					yield return null;

					// Damages every card GetListOfCardsOnBattlefield returns by the value of skill
					// 13, with no filter by side.
					foreach(match_CardBattlefield card in match_FieldController.fieldController.GetListOfCardsOnBattlefield())
					{
						DealDamageToObjective(card.gameObject, GetSkill(13).GetSkillValue(), true);
					}

					yield return waitHalfSecond;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;
			}


		#endregion


		#region Miyuki

			/// <summary>
			/// Starts targeting; the buff comes later through Skill_14Two.
			/// </summary>
			void Skill_14(int skillStructID)
			{
				LookForTarget(skillStructID);
			}
			
			
			void Skill_14Two(SkillStruct skillStruct)
			{
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_14Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) );

			}


			public void Skill_14Cast(GameObject originGO)
			{
				StartCoroutine( Skill_14CastIE(originGO) );
			}


			IEnumerator Skill_14CastIE(GameObject originGO)
			{
				if(originGO != null)
				{
					// An origin without a match_CardBattlefield cancels the skill just like a null
					// origin. This coroutine does not touch isAnimating.
					if(originGO.GetComponent<match_CardBattlefield>() != null)
					{
						SubstrackQuantumIfArtefact();

						match_CardBattlefield originCard = originGO.GetComponent<match_CardBattlefield>();

						yield return null;

						List<match_CardBattlefield> allyCards = GetGameObjectOwner(originGO) == all_PlayerController.localPlayer ? match_FieldController.fieldController.GetUserCards() : match_FieldController.fieldController.GetEnemyCards();

						foreach(match_CardBattlefield card in allyCards)
						{

							// Every friendly card except the caster gains 1 attack and heals 1.
							// The cards are taken from the side of the caster's owner.
							if(card != originCard)
							{

								card.AttackBuffPermanent( 1);

								card.HealCard( 1);

								card.UpdateHealthValueVisual();

							}
								
						}

						FinishCurrentSkill();
					}
					else
					{
						SkillCanceled();
					}

				}
				else
				{
					SkillCanceled();
				}
			}


		#endregion


		#region Comosa

			/// <summary>
			/// Starts targeting; the stun comes later through Skill_15Two.
			/// </summary>
			void Skill_15(int skillStructID)
			{
				LookForTarget(skillStructID);
			}

			
			void Skill_15Two(SkillStruct skillStruct)
			{
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
				
				Skill_15Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ), match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) );

			}


			public void Skill_15Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_15CastIE(originGO, targetGO) );
			}


			IEnumerator Skill_15CastIE(GameObject originGO, GameObject targetGO)
			{

				// Here the target is a card container (BfCardContainer), not a single card. Only
				// it is checked; originGO is not used.
				if(targetGO != null)
				{
					SubstrackQuantumIfArtefact();

					yield return waitQuarterSecond;

					// Marks every card in the container first, then stuns them all 1.25 s later.
					// GetCards is read again for the stun loop.
					foreach(match_CardBattlefield card in targetGO.GetComponent<BfCardContainer>().GetCards())
					{

						InstantiateEffectOnCard(card.gameObject, ObjectType.FX_ElectrifiedMesh, true);

					}

					yield return waitFor1Second;

					yield return waitQuarterSecond;

					foreach(match_CardBattlefield card in targetGO.GetComponent<BfCardContainer>().GetCards())
					{

						card.Stun();

					}


					yield return waitHalfSecond;

					yield return waitQuarterSecond;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;
			}


		#endregion


		#region NineTailedFox

			/// <summary>
			/// Starts targeting; the damage comes later through Skill_16Two.
			/// </summary>
			void Skill_16(int skillStructID)
			{
				LookForTarget(skillStructID);
			}

			
			void Skill_16Two(SkillStruct skillStruct)
			{
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	

				Skill_16Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , match_FieldController.fieldController.GetObjectByObjectID( skillStruct.objectiveObjectID ) );

			}


			public void Skill_16Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_16CastIE(originGO, targetGO) );
			}


			IEnumerator Skill_16CastIE(GameObject originGO, GameObject targetGO)
			{
				if(targetGO != null && originGO != null)
				{
					SubstrackQuantumIfArtefact();

					// The effect is moved to one unit along negative z from the targeted
					// container's position.
					GameObject foxFX = InstantiateEffectOnCard(targetGO, ObjectType.FX_NineTailedFox, false);
					foxFX.transform.position = targetGO.transform.position - Vector3.forward;
					

					// Every card in the targeted container takes the value of skill 16 as damage.
					foreach(match_CardBattlefield card in targetGO.GetComponent<BfCardContainer>().GetCards())
					{
	
						DealDamageToObjective(card.gameObject, GetSkill(16).GetSkillValue(), true);					

					}

					yield return waitHalfSecond;

					yield return waitQuarterSecond;

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;
			}


		#endregion


		#region Zondi

			/// <summary>
			/// Starts targeting; Skill_17Two then picks its own target.
			/// </summary>
			void Skill_17(int skillStructID)
			{
				LookForTarget(skillStructID);

			}


			void Skill_17Two(SkillStruct skillStruct)
			{
				// Picks at random from enemy cards with currentCost of 3 or less. Random.Range
				// with int bounds excludes the upper bound, so the index is always valid. If no
				// card qualifies, the method neither casts nor cancels.
				if(match_FieldController.fieldController.GetEnemyCards().Count > 0)
				{
					List<GameObject> cards = new List<GameObject>();

					foreach(match_CardBattlefield card in match_FieldController.fieldController.GetEnemyCards())
					{

						if(card.card.currentCost <= 3)
						{
							cards.Add(card.gameObject);
						}

					}

					if(cards.Count > 0)
					{
						GameObject targetCard = cards[UnityEngine.Random.Range(0, cards.Count)];

						// The random pick happens before this check, so it runs in every game
						// type.
						if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
							return;	
						
						Skill_17Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) , targetCard );
					}	
				}
			}


			public void Skill_17Cast(GameObject originGO, GameObject targetGO)
			{
				StartCoroutine( Skill_17CastIE(originGO, targetGO) );
			}


			IEnumerator Skill_17CastIE(GameObject originGO, GameObject targetGO)
			{
				if(targetGO != null)
				{
					SubstrackQuantumIfArtefact();

					yield return null;

					// Applies 99 damage directly through the card's logic and visual calls, not
					// through DealDamageToObjective.
					targetGO.GetComponent<match_CardBattlefield>().DealDamageLogic(99);
					targetGO.GetComponent<match_CardBattlefield>().DealDamageVisuals(true);

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;
			}


		#endregion


		#region Ara

			/// <summary>
			/// Starts targeting; the attack change comes later through Skill_18Two.
			/// </summary>
			void Skill_18(int skillStructID)
			{
				LookForTarget(skillStructID);
			}


			void Skill_18Two(SkillStruct skillStruct)
			{
				if(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
					return;	
	
				Skill_18Cast( match_FieldController.fieldController.GetObjectByObjectID( skillStruct.originObjectID ) );

			}


			public void Skill_18Cast(GameObject originGO)
			{
				StartCoroutine( Skill_18CastIE(originGO) );
			}


			IEnumerator Skill_18CastIE(GameObject originGO)
			{
				// The enemy attacker line is read before the origin check, on both paths.
				GameObject enemyAttackerLine = match_FieldController.fieldController.enemyAttackerLine.gameObject;

				if(originGO != null)
				{
					SubstrackQuantumIfArtefact();

					yield return null;

					foreach(match_CardBattlefield card in enemyAttackerLine.GetComponent<BfCardContainer>().GetCards())
					{

						// Sets attack to exactly 1, not lowered by an amount, so a card with
						// attack 0 rises to 1.
						card.currentAttack = 1;
						
					}

					FinishCurrentSkill();
				}
				else
				{
					SkillCanceled();
				}
				
				isAnimating = false;
			}


		#endregion


}
