/*
 * Runs a scripted tutorial battle as a scene-wide singleton. Field drops and attack presses are
 * checked against the battle manager's currently allowed action, then play out fixed outcomes:
 * spawning the player's card or skills on the pressed field, setting hard-coded health values,
 * destroying the two enemy cards in turn and stepping through the tutorial messages. Private
 * counters choose between the first and any later occurrence of each step. The loaded scene name
 * chooses which script runs, so calls must arrive in the order the tutorial expects.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Tutorial_FieldController : MonoBehaviour {

	public static Tutorial_FieldController fieldController
	{
		get; private set;
	}

	/// <summary>
	/// The first instance claims the static reference; any later instance destroys its own whole
	/// game object, so other scripts always reach the first controller.
	/// </summary>
	void Awake () 
	{
		if (fieldController != null && fieldController != this)
			Destroy(this.gameObject);
		else 
			fieldController = this;
	}

	public Tutorial_GameField	 		targetPlacingField;
	
	/// <summary>
	/// The two enemy cards scripted for the first tutorial scene: the first attack destroys nora1,
	/// and a later attack destroys nora2.
	/// </summary>
	public Tutorial_CardBattle 			nora1;
	public Tutorial_CardBattle			nora2;
	public Tutorial_CardBattle			longRangeCard;
	
	//prefabs, we instantiate them at runtime
	public GameObject tutorialBattleCardPrefab;
	public GameObject AiTutorialBattleCard;
	public GameObject SniperSkill;
	public GameObject AiLongRangeBattleCard;
	public GameObject tutorialFreezeSkillCardPrefab;
	public GameObject tutorialMortarSkillCardPrefab;
	
	public Tutorial_GameLogic 			gameLogic;
	
	/// <summary>
	/// Searched cell by cell by ResetFieldColor; it must be assigned before that method runs,
	/// because GetLength is called on it directly.
	/// </summary>
	public Tutorial_GameField[,] 		battlefield;

	/// <summary>
	/// Read by fixed positions 4, 7 and 8 below, so the list order matters and it needs at least
	/// nine entries.
	/// </summary>
	public List<Tutorial_GameField> 	tutorialGameFields = new List<Tutorial_GameField>();
	
	
	public List<Tutorial_GameField> 	listOfSkillFields = new List<Tutorial_GameField>();
	public List<Tutorial_GameField> 	listOfEnemySkillFields = new List<Tutorial_GameField>();
	public List<Tutorial_CardBattle> 	listOfCardsOnBattlefield = new List<Tutorial_CardBattle>();

	/// <summary>
	/// Each counter goes from 0 to 1 only in its first branch and is never reset, so it works as a
	/// first-time flag: 0 takes the first path, and every later call takes the other.
	/// </summary>
	private int 			attacked;
	private int 			skillUsed;
	private int 			skillsPlaced;
	private int 	aiAttacks;
	
	public List<Tutorial_GameField> GetUserSkillBar(){
		return listOfSkillFields;
	}
	
	public List<Tutorial_GameField> GetEnemySkillBar(){
		return listOfEnemySkillFields;
	}
	
	/// <summary>
	/// Only the first allowed action that matches is handled (place card, then place skill, then
	/// use skill). The placing branches also need a dragged object and a TaskItem on this field
	/// matching the manager's current target ID.
	/// </summary>
	public void FieldButtonPressed(Tutorial_GameField field)
	{
		if(Tutorial_BattleManager.tutorialBattleManager.GetAllowedAction().Contains(AllowedAction.PlaceBattleCard)){
		
		if(all_TouchController.currentSelectObject != null){
			TaskItem task = field.TryToFindTask(Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID());
			
			if(task != null){
				all_SoundController.SoundController.PlaySfx(SFX.SuperRare, false);
				// The card is spawned at the origin and moved onto the field's position once its
				// state is set.
				GameObject battleCard = Instantiate(tutorialBattleCardPrefab, new Vector3(0,0,0), Quaternion.identity);
				
				if(all_PlayerController.PlayerController != null){
					// Field 7 is tinted, not necessarily the field that was pressed.
					tutorialGameFields[7].SetFieldColor(all_PlayerController.PlayerController.clientColor);
				}
				Tutorial_BattleManager.tutorialBattleManager.astroCard = battleCard.GetComponent<Tutorial_CardBattle>();
				// The player's card starts disabled and not ready; AiAttack later marks it ready.
				Tutorial_BattleManager.tutorialBattleManager.astroCard.SetIsDisable(true);
				Tutorial_BattleManager.tutorialBattleManager.astroCard.SetAsNotReady();
				battleCard.transform.position = field.transform.position;
			}
		} 
		}
		else if(Tutorial_BattleManager.tutorialBattleManager.GetAllowedAction().Contains(AllowedAction.PlaceSkill)){
			if(all_TouchController.currentSelectObject != null){
			TaskItem task = field.TryToFindTask(Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID());
							
				if(task != null){
					all_SoundController.SoundController.PlaySfx(SFX.PlaceSkill, false);
					
					// The first skill placed is the mortar and every later one is the freeze
					// skill, so a second freeze placement replaces the stored freezeSkill
					// reference.
					if(skillsPlaced == 0){
						GameObject skill = Instantiate(tutorialMortarSkillCardPrefab, Vector3.zero, Quaternion.identity);
						
						skill.GetComponent<Tutorial_CardSkill>().isSelected = false;
						
						Tutorial_BattleManager.tutorialBattleManager.mortarSkill = skill.GetComponent<Tutorial_CardSkill>();
						
						skill.transform.position = field.transform.position;
						
						skillsPlaced++;
						
					}else{
						GameObject skill = Instantiate(tutorialFreezeSkillCardPrefab, Vector3.zero, Quaternion.identity);
						
						skill.GetComponent<Tutorial_CardSkill>().isSelected = false;
						
						Tutorial_BattleManager.tutorialBattleManager.freezeSkill = skill.GetComponent<Tutorial_CardSkill>();
						
						skill.transform.position = field.transform.position;
					}
				}
			}
		}
		else if(Tutorial_BattleManager.tutorialBattleManager.GetAllowedAction().Contains(AllowedAction.UseSkill)) {
			if(all_TouchController.currentSelectObject != null){
				Debug.Log("trying to use skill");
				// The long-range card's target layer is hidden on every use attempt, even when the
				// field is not an attacker area.
				longRangeCard.DisableTargetLayer();
				if(field.fieldType == AreaType.AttackerArea){
					Debug.Log("Should spawn skill etc.");
					
					if(skillUsed == 0){
						Tutorial_BattleManager.tutorialBattleManager.mortarSkill.coolDownTime = 3;
						// Appending 3 to the number sprite path makes the digit shown match the
						// cooldown of 3 set just above.
						Tutorial_BattleManager.tutorialBattleManager.mortarSkill.coolDownDisplayNumber.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers",  all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Black_S)+3);
						Tutorial_BattleManager.tutorialBattleManager.mortarSkill.StartCooldown();
						Tutorial_BattleManager.tutorialBattleManager.mortarSkill.SetIsSelected(false);
						Tutorial_BattleManager.tutorialBattleManager.mortarSkill.CallMortarAnim();
						
						skillUsed++;
					}else{
						Tutorial_BattleManager.tutorialBattleManager.freezeSkill.coolDownTime = 3;
						Tutorial_BattleManager.tutorialBattleManager.freezeSkill.coolDownDisplayNumber.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers",  all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Black_S)+3);
						Tutorial_BattleManager.tutorialBattleManager.freezeSkill.StartCooldown();
						Tutorial_BattleManager.tutorialBattleManager.freezeSkill.SetIsSelected(false);
						Tutorial_BattleManager.tutorialBattleManager.freezeSkill.CallFreezeAnim();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The scripted enemy attack on the player's card. The first call uses nora1 and leaves the
	/// player card at health 6, and later calls use nora2 and leave it at 5. The second scene has
	/// no enemy attack.
	/// </summary>
	public void AiAttack(){
		if(Application.loadedLevelName == "Tutorial_GameScene"){
			
			if(aiAttacks == 0){
				Tutorial_BattleManager.tutorialBattleManager.astroCard.SetAsReady();
				nora1.AttackerAnimCast();
				nora1.SetIsDisable(true);
				Tutorial_BattleManager.tutorialBattleManager.astroCard.AttackEffect();
				Tutorial_BattleManager.tutorialBattleManager.astroCard.currentCardHealth = 6;

				aiAttacks++;
			}else{
				Tutorial_BattleManager.tutorialBattleManager.astroCard.SetAsReady();
				nora2.AttackerAnimCast();
				nora2.SetIsDisable(true);
				Tutorial_BattleManager.tutorialBattleManager.astroCard.AttackEffect();
				Tutorial_BattleManager.tutorialBattleManager.astroCard.currentCardHealth = 5;
			}
			
		}else if(Application.loadedLevelName == "Tutorial_GameScene2"){
				
		}
	}
	
	/// <summary>
	/// The player's attack. It runs only while Attack is allowed, and then advances the tutorial
	/// task whichever scene is loaded.
	/// </summary>
	public void TutorialPressAll(){

		if(Tutorial_BattleManager.tutorialBattleManager.GetAllowedAction().Contains(AllowedAction.Attack)){
			
			Tutorial_BattleManager.tutorialBattleManager.astroCard.AttackerAnimCast();
			
			if(Application.loadedLevelName == "Tutorial_GameScene"){
				// First attack: both enemies show the hit, nora1 is destroyed, nora2 is left at 2
				// and the enemy HP digit shows 2. Any later attack destroys nora2 and the HP digit
				// shows 0.
				if(attacked == 0){
					Tutorial_BattleManager.tutorialBattleManager.astroCard.SetIsDisable(true);
					nora1.AttackEffect();
					nora2.AttackEffect();
					nora1.currentCardHealth = 0;
					
					nora1.UnregisterEventHandler();
					nora1.DestroyCard();
					all_SoundController.SoundController.PlayRandomCardDestroySound();
					// ResetField stops every coroutine on the field, so it has to come before
					// ShowCracks or the crack fade would be stopped at once.
					tutorialGameFields[4].ResetField();
					tutorialGameFields[4].ShowCracks();
					
					nora2.currentCardHealth = 2;
					
					Tutorial_BattleManager.tutorialBattleManager.enemyHP.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Pink_L)+2);
					
					attacked++;
				}else{
					
					Tutorial_BattleManager.tutorialBattleManager.astroCard.SetIsDisable(true);
					nora2.AttackEffect();
					nora2.currentCardHealth = 0;
					nora2.UnregisterEventHandler();
					nora2.DestroyCard();
					all_SoundController.SoundController.PlayRandomCardDestroySound();
					tutorialGameFields[8].ResetField();
					tutorialGameFields[8].ShowCracks();
					
					Tutorial_BattleManager.tutorialBattleManager.enemyHP.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Pink_L)+0);
				}
			}else if(Application.loadedLevelName == "Tutorial_GameScene2"){
				Tutorial_BattleManager.tutorialBattleManager.longRangeCard.AttackEffect();
				Tutorial_BattleManager.tutorialBattleManager.longRangeCard.currentCardHealth = 3;
			}
			
			// Shows the next message of the current task while any remain; otherwise it moves to
			// the next task. With 3 messages, progress goes 0 to 1, then 1 to 2, and at 2
			// GetNextTask is called.
			if(Tutorial_BattleManager.tutorialBattleManager.currentTaskProgress < Tutorial_BattleManager.tutorialBattleManager.currentTask.messages.Length-1){
				Tutorial_BattleManager.tutorialBattleManager.currentTaskProgress ++;
				Tutorial_BattleManager.tutorialBattleManager.ShowMessage();
			}else
				Tutorial_BattleManager.tutorialBattleManager.GetNextTask();
			
		}else
		{
			// If attacking is not allowed, nothing changes apart from the log line.
			Debug.Log("Brzzz, I didn't tell you to attack! ...idiot...");
		}
		
		
	}
	 
	
	public int GetNumberOfCardsOnBattlefield(){
		return listOfCardsOnBattlefield.Count;
	}
	
	public List<Tutorial_CardBattle> GetListOfCardsOnBattlefield(){
		return listOfCardsOnBattlefield;
	}
	
	public void PlacedCardOnBattlefield(Tutorial_CardBattle card){
		listOfCardsOnBattlefield.Add(card);
	}
	
	/// <summary>
	/// List.Remove returns false and leaves the list unchanged when the card is absent.
	/// </summary>
	public void RemoveCardFromBattlefield(Tutorial_CardBattle card){
		listOfCardsOnBattlefield.Remove(card);
	}
	
	/// <summary>
	/// Compares every grid cell by reference and resets each one equal to the given field. If the
	/// field is not in the grid, nothing is reset.
	/// </summary>
	public void ResetFieldColor(Tutorial_GameField field)
  	{
	    Tutorial_GameField fieldRef;
	    Tutorial_GameField[,] tempBattlefield = battlefield;
	    
	    int xLenght = tempBattlefield.GetLength(0);
	    int yLenght = tempBattlefield.GetLength(1);
	 
	    for (int x = 0; x < xLenght; x++)
	    {
	      for (int y = 0; y < yLenght; y++)
	      {
	        fieldRef = tempBattlefield[x, y];
	 
	        if (fieldRef == field)
	        {
	          fieldRef.ResetField();
	        }
	      }
	    }
  	}
  	
  	/// <summary>
  	/// The ref parameter is never reassigned. The coroutine runs on this controller, but
  	/// SetFieldColor starts the colour animation on the field itself, so that field's ResetField
  	/// can stop it.
  	/// </summary>
  	public void TintField(ref Tutorial_GameField field){
  		StartCoroutine(IETintField(field));
  	}
  	
  	public void DefaultTint(ref Tutorial_GameField field){
  		field.ResetField();
  	}
  	
  	IEnumerator IETintField(Tutorial_GameField field){
			field.SetFieldColor(all_PlayerController.localPlayer.GetUserColor());
		yield return null;
	}
	
}
