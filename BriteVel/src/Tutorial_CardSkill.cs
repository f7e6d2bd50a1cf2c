/*
 * Controls a skill button in the tutorial: its ready and cooldown display, a tap that opens an
 * info popup, and dragging a skill icon toward the enemy long-range card. Start calls
 * SetupSkillCard, which subscribes to drag, mouse-up and scene-change events and resets the
 * visuals; UnregisterEventHandler removes those subscriptions. A drag start that passes the
 * tutorial's allowed-action and target-ID checks spawns a draggable icon, which destroys itself
 * and hides the target layer once dragging ends. StartCooldown, repeated CheckCooldown calls and
 * FinishCooldown make up the cooldown cycle, while the mortar and freeze coroutines play
 * projectile animations and apply their results to the long-range card.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

public class Tutorial_CardSkill : MonoBehaviour {

	public TaskItem task;

	[Header("SkillCard Vars")]
	public all_Skill skill;
	public int skillID;
	public bool readyToUse;
	public bool coolDown ;
	public int coolDownTime;
	/// <summary>
	/// Tutorial target IDs this skill responds to; TryGetTargetID searches this list.
	/// </summary>
	public List<int> targetID = new List<int> ();
	public SkillType skillType = SkillType.None;
	public int skillValue;
	public bool isSelected;
	public int skillPosIndex;
	bool mouseDown;
	public float timeMouseDown;
	public float holdTime = .5f;
	public float tapTime = .2f;
	public GameObject draggableIcon;
	[Header("Images")]
	public Image numberImage;
	public Image highLightImage;
	public GameObject coolDownTextContainer;
	public Image coolDownImage;
	public Image coolDownDisplayNumber;
	public Image disabledLayer;
	private bool isDisabled;
	
	public void UnregisterEventHandler()
	{
		all_TouchController.OnDragStart -= this.OnDragStart;
		all_TouchController.OnMouseUp -= this.OnPointerUp;
		all_SceneController.OnSceneWillChange -= this.OnSceneWillChange;
	}

	// Use this for initialization
	void Start () {
		this.SetupSkillCard ();
	}

	void OnSceneWillChange()
	{
		UnregisterEventHandler ();
	}

	public void ClickedOnSkill()
	{
		SetIsSelected (true);
	}

	public void SetIsSelected (bool isSelected)
	{
		if (isSelected) {
			this.highLightImage.CrossFadeAlpha (1, 0, true);
		} else {
			this.highLightImage.CrossFadeAlpha (0, 0, true);
		}

		this.isSelected = isSelected;
	}

	public void StartCooldown()
	{
		StartCoroutine (this.ShowCooldownDisplay());
		SetIsSelected (false);
	}

	/// <summary>
	/// Hides the number, shows the remaining count, marks the skill unusable and fades the disabled
	/// and cooldown images in over 1 s of scaled time, then shows the countdown text once that
	/// second has passed.
	/// </summary>
	IEnumerator ShowCooldownDisplay()
	{
		this.numberImage.enabled = false;
		SetCoolDownTimeImage ();
		readyToUse = false;
		SetIsSelected (false);
		coolDown = true;
		this.disabledLayer.CrossFadeAlpha (1, 1, false);
		this.coolDownImage.CrossFadeAlpha (1, 1, false);
		yield return new WaitForSeconds (1);
		coolDownTextContainer.SetActive (true);
	}

	public void SetCoolDownTimeImage()
	{
		coolDownDisplayNumber.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Blue_L)+coolDownTime);

	}

	/// <summary>
	/// Called once per tick and decrements first: with coolDownTime 2, the first call shows 1, and
	/// the second shows 0 and then ends the cooldown.
	/// </summary>
	public void CheckCooldown()
	{
		coolDownTime--;
		SetCoolDownTimeImage ();
		if (coolDownTime <= 0)
		{
			FinishCooldown ();
		}
	}

	public void FinishCooldown()
	{
		this.numberImage.enabled = true;
		readyToUse = true;
		coolDown = false;
		coolDownTextContainer.SetActive (false);
		this.disabledLayer.CrossFadeAlpha (0, 1, false);
		this.coolDownImage.CrossFadeAlpha (0, 1, false);
	}

	/// <summary>
	/// Proceeds only when no drag is running, DragSkill is allowed and the current target ID
	/// appears in targetID; the clone of draggableIcon becomes the dragged object, not this button.
	/// </summary>
	private void OnDragStart(GameObject currentSelected)
	{
		if (!all_TouchController.drag)
		{
			
			if (Tutorial_BattleManager.tutorialBattleManager.GetAllowedAction().Contains(AllowedAction.DragSkill))
			{
				int matchedTargetID = TryGetTargetID(Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID());
				Debug.Log("Allowed ID: "+Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID()+" itemID: "+ matchedTargetID);

				if (matchedTargetID != -999)
				{
					Debug.Log("right ID");

						if (currentSelected == this.gameObject)
						{
							Tutorial_FieldController.fieldController.longRangeCard.EnableTargetLayer();
							Debug.Log($"current selected: {this.gameObject}");
							GameObject go = Instantiate (draggableIcon, transform.position, Quaternion.identity);
							all_TouchController.TouchController.SetObjectToDrag(go);
							ClickedOnSkill ();
						}
				}
			}
		}
	}

	/// <summary>
	/// Linear search that returns the matching ID itself, or -999 when it is absent; callers treat
	/// -999 as no match.
	/// </summary>
	int TryGetTargetID (int target) {
		for (int i = 0; i < targetID.Count; i++)
		{
			if (targetID [i] == target)
			{
				return targetID [i];
			}
		}
		return -999;
	}

	public void SetupSkillCard()
	{
		all_TouchController.OnDragStart +=this.OnDragStart;
		all_TouchController.OnMouseUp +=this.OnPointerUp;
		all_SceneController.OnSceneWillChange += this.OnSceneWillChange;
		readyToUse = false;
		coolDownTextContainer.SetActive (false);
		this.highLightImage.CrossFadeAlpha (0, 0, true);
		this.coolDownImage.CrossFadeAlpha (0, 0, false);
		// Shows the small black digit 3 on the button whatever coolDownTime holds.
		numberImage.sprite = all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Black_S)+ 3);
	}

	public void CallMortarAnim()
	{
		StartCoroutine(this.MortarAnimIE());
	}
	
	/// <summary>
	/// Moves a fireball from the button to the field at index 8 at 5 units per second until it is
	/// within 0.1, so a 10-unit trip takes about 2 s, then explodes there and applies the result.
	/// </summary>
	IEnumerator MortarAnimIE()
	{
		all_SoundController.SoundController.PlaySfx (SFX.UseSkill, false);
		Vector3 startPos = this.transform.position;

		Vector3 objPos = Tutorial_FieldController.fieldController.tutorialGameFields[8].transform.position;
		GameObject ballGameObject = Instantiate(Resources.Load("SkillAnimations/ball_FireBall", typeof(GameObject))) as GameObject;
		ballGameObject.transform.position = startPos;
		float speed = 5;
		float startTime = Time.time;
		float journeyLength = Vector3.Distance(startPos, objPos);
		while (Vector3.Distance(ballGameObject.transform.position, objPos) > 0.1)
		{
			float step = speed * Time.deltaTime;
			ballGameObject.transform.position = Vector3.MoveTowards (ballGameObject.transform.position, objPos, step);
			yield return new WaitForEndOfFrame ();
		}

		Destroy (ballGameObject);
		GameObject explosion = Instantiate(Resources.Load("SkillAnimations/card_FireExplosion", typeof(GameObject))) as GameObject;
		explosion.transform.position = objPos;

		// Setting health through the property also updates the card's health sprite before the
		// card is destroyed; enemyHP is set to the pink 0 sprite, and the field at index 1 is
		// reset and shown cracked.
		Tutorial_BattleManager.tutorialBattleManager.longRangeCard.currentCardHealth=0;
		Tutorial_BattleManager.tutorialBattleManager.enemyHP.sprite =all_SpriteLoader.SpriteLoader.GetSprite ("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Pink_L) + 0);
		Tutorial_BattleManager.tutorialBattleManager.longRangeCard.DestroyCard ();
		all_SoundController.SoundController.PlayRandomCardDestroySound ();
		Tutorial_FieldController.fieldController.tutorialGameFields [1].ResetField ();
		Tutorial_FieldController.fieldController.tutorialGameFields [1].ShowCracks ();
		yield return null;
	}

	public void CallFreezeAnim()
	{
		StartCoroutine(this.FreezeAnimIE());
	}

	/// <summary>
	/// Uses the same projectile travel as the mortar but aimed at the field at index 1, then waits
	/// 0.2 s after the ice explosion before freezing the long-range card.
	/// </summary>
	IEnumerator FreezeAnimIE()
	{
		Debug.Log ("CryogenicStasis animation");
		Vector3 startPos = this.transform.position;

		Vector3 objPos = Tutorial_FieldController.fieldController.tutorialGameFields[1].transform.position;
		GameObject ballGameObject = Instantiate(Resources.Load("SkillAnimations/ball_IceBall", typeof(GameObject))) as GameObject;
		ballGameObject.transform.position = startPos;
		float speed = 5;
		float startTime = Time.time;
		float journeyLength = Vector3.Distance(startPos, objPos);
		while (Vector3.Distance(ballGameObject.transform.position, objPos) > 0.1)
		{
			float step = speed * Time.deltaTime;
			ballGameObject.transform.position = Vector3.MoveTowards (ballGameObject.transform.position, objPos, step);
			yield return new WaitForEndOfFrame ();
		}

		Destroy (ballGameObject);
		GameObject explosion = Instantiate(Resources.Load("SkillAnimations/card_IceExplosion", typeof(GameObject))) as GameObject;
		explosion.transform.position = objPos;

		yield return new WaitForSeconds (0.2f);
		Tutorial_FieldController.fieldController.longRangeCard.Freeze();
		yield return null;
	}

	/// <summary>
	/// A tap with no drag running opens the info popup only when ReadSkillInfo is allowed, and
	/// reports task to the manager first; the popup content comes from the skill controller lookup,
	/// not from the skill field.
	/// </summary>
	void OnPointerUp (GameObject hit)
	{

		if (hit != null && hit == this.gameObject) {
			if (!all_TouchController.drag)
			{

				Debug.Log("open skill info of freeze");
				if (Tutorial_BattleManager.tutorialBattleManager.GetAllowedAction().Contains(AllowedAction.ReadSkillInfo))
				{
					Tutorial_BattleManager.tutorialBattleManager.CheckAction(task);
					match_Card card = new match_Card ();
					match_SkillInfoPopup.SkillInfoPopUp.ShowSkillInfoPopUp (all_SkillController.Skillcontroller.GetSkill(4), card);
				}
			}
		}
	}
}
