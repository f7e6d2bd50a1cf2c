/*
 * Lets the player drag a hand card during the tutorial, but only while the tutorial manager
 * permits hand-card dragging and its current target ID matches this card's targetID. Start
 * registers the drag, mouse-up and scene-change handlers. A matching drag start hands the object
 * to the touch controller, and a mouse-up on the card snaps it back to resetPosition.
 * UnregisterEventHandler, which also runs on scene change, removes all three handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class Tutorial_CardHand : match_Card
{
	public Tutorial_Session session;
	/// <summary>
	/// Compared against the tutorial manager's current target ID; only the card that matches can be
	/// dragged.
	/// </summary>
	public int targetID;

	public GameObject resetPosition;

	public int healValue;
	public int cardHealth;
	public int cost;
	public Image topTypeIcon;
	public Image topTypeValue;
	public int topValue;
	public Image rightTypeIcon;
	public Image rightTypeValue;
	public int rightValue;
	public Image bottomTypeIcon;
	public Image bottomTypeValue;
	public int bottomValue;
	public Image leftTypeIcon;
	public Image leftTypeValue;
	public int leftValue;
	public Image cardHealthValue;
	public Image cardCostValue;
	public Image skillTypeIcon;
	all_Skill skill;
	match_UiController matchUiController;

	// Use this for initialization
	public void Start ()
	{
		card.cardType = NorriFen.Card.CardType.HandCard;

		matchUiController = Camera.main.GetComponent<match_UiController> ();

		cardOwner = all_PlayerController.localPlayer;
		Debug.Log("ADD TOUCH CONTROLLER LISTENER");
		all_TouchController.OnDragStartUI += this.OnDragStart;
		all_SceneController.OnSceneWillChange += this.OnSceneWillChange;
		all_TouchController.OnMouseUpUI += this.OnMouseUp;

	}

	/// <summary>
	/// Assumes a non-empty hit list; the hit is a child of the card, so its parent is checked for
	/// this component.
	/// </summary>
	void OnMouseUp(List<GameObject> uiHitResults)
	{
		if (uiHitResults [0].transform.parent.gameObject.GetComponent<Tutorial_CardHand> () == this) {

			transform.position = resetPosition.transform.position;

		}

	}
		
	public override void UnregisterEventHandler()
	{
		all_TouchController.OnDragStartUI -= this.OnDragStart;
		all_SceneController.OnSceneWillChange -= this.OnSceneWillChange;
		all_TouchController.OnMouseUpUI -= this.OnMouseUp;
	}

	void OnSceneWillChange()
	{
		UnregisterEventHandler ();
	}

	/// <summary>
	/// Passes through nested gates: no drag already in progress, the hit belongs to this card,
	/// DragHandCard is allowed, and the target IDs match. A failed action or ID check only logs.
	/// </summary>
	private void OnDragStart(List<GameObject> uiHitResults)
	{
		if (!all_TouchController.drag)
		{
			if (uiHitResults[0].transform.parent.gameObject.GetComponent<Tutorial_CardHand>() == this)
			{
				if (Tutorial_BattleManager.tutorialBattleManager.GetAllowedAction().Contains(AllowedAction.DragHandCard))
				{
					if (Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID() == targetID)
					{
						if (uiHitResults[0].transform.parent.gameObject.GetComponent<Tutorial_CardHand>() == this)
						{
							all_SoundController.SoundController.loopingSfxSource.Play();
									
							
							all_TouchController.TouchController.SetObjectToDrag(gameObject);
						}

					}
					else
					{
						Debug.Log("Wrong card mtf... Current target ID: "+Tutorial_BattleManager.tutorialBattleManager.GetCurrentTargetID()+" and this is: "+targetID);
					}
				}
				else
				{
					Debug.Log("Wrong action mtf...");
				}
			}
		}
	}

	public all_Skill GetCardSkill()
	{
		return this.skill;
	}

	public void ShowAsDisabled()
	{
	}

	public void ShowAsEnabled()
	{
	}

	private void SetTextColor(Text text, Color textColor)
	{
		text.color = textColor;
	}
}
