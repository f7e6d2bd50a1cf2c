/*
 * Drives one card shown in a player's hand during a match. It builds the card face from a card
 * data dictionary, keeps stat texts and sprite sorting in step with the underlying Card, and
 * reacts to touch events routed by game state. SetupCard must run first. It creates the Card,
 * picks the owner, loads art and text, and subscribes four static touch and scene handlers, which
 * UnregisterEventHandler removes again. Clicks toggle mulligan or faction choice, drag start lifts
 * an affordable card out of the hand, and pointer-up returns it or discards it. Hover drives
 * paused tweens built in SetPosInHand and pooled description boxes, while coroutines flip,
 * dissolve or pulse the visuals.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorriFen;
using TezukaProtocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Members such as card, cardOwner, baseOrder, isArtefact, oldCardID and cardsEventSkills are used
/// without a declaration here, so they come from the match_Card base type.
/// </summary>
public class match_CardHand : match_Card
{
	/// <summary>
	/// Gates hover, drag start and mulligan clicks. OnDragStart clears it when the card is lifted,
	/// and OnPointerUp acts only while it is false.
	/// </summary>
	public bool isInHand;

	/// <summary>
	/// Set by the completion callback of the MoveToHandPos tween. Nothing in this class clears it.
	/// </summary>
	public bool isWaitingTheRestOfHand;

	/// <summary>
	/// Only while true do mulligan clicks toggle this card and mulligan hover show description
	/// boxes.
	/// </summary>
	public bool isInMulligan;

	/// <summary>
	/// Tracks whether this card is currently in the session's mulligan list. OnMouseClick flips it
	/// together with the rotation, and while it is set no mulligan hover boxes appear.
	/// </summary>
	private bool mulled;

	/// <summary>
	/// Rest position recorded by SetPosInHand. The show and hide tweens keep its x and z and change
	/// only y.
	/// </summary>
	private Vector3 posInHand;
    
	public bool repositionThis = true;

	/// <summary>
	/// True while the card is raised by hover. OnMouseOver sets it so the show tween and
	/// description boxes start once per hover, and HideTweens clears it.
	/// </summary>
	public bool detailed;

	/// <summary>
	/// Pooled description-box objects held during a hover, at most two, with list index matching
	/// skill index. OnMouseExit hides them and empties the list.
	/// </summary>
	private List<GameObject> cardDescBox = new List<GameObject>();

	[Header("SpriteRenderers")]
	public SpriteRenderer cardBackRenderer;

	public SpriteRenderer cardBackFrontsideRenderer;

	public SpriteRenderer cardFrameRenderer;

	public SpriteRenderer attackHpBack;

	public SpriteRenderer attackHpBack2;

	public SpriteRenderer attackIcon;

	public SpriteRenderer healthIcon;

	public SpriteRenderer rarityIcon;

	public SpriteRenderer factionIcon;

	public SpriteRenderer specialSkillIcon;

	public SpriteRenderer quantumIcon;

	public SpriteRenderer nameBarLight;

	public SpriteRenderer nameBar;

	/// <summary>
	/// Discard marker toggled by ShowDiscardIcon and HideDiscardIcon, and hidden in SetupCard.
	/// </summary>
	public SpriteRenderer discardRenderer;

	public GameObject attackDefenseIcons;

	/// <summary>
	/// Name-bar colour CheckQuantum applies when the owner can pay the cost; lightOff below is used
	/// when they cannot.
	/// </summary>
	public Color lightOn;

	public Color lightOff;

	/// <summary>
	/// Loop flag for ArtefactAnimIE. The coroutine keeps the name bar pulsing while this is true,
	/// and StopArtefactAnim ends the pulse.
	/// </summary>
	private bool artefactAnim;

	[Header("Text")]
	public Canvas textCanvas;

	public UnityEngine.UI.Text nameText;

	public UnityEngine.UI.Text raceText;

	public UnityEngine.UI.Text skillText;

	public UnityEngine.UI.Text costValueText;

	public UnityEngine.UI.Text attackValueText;

	public UnityEngine.UI.Text healthValueText;

	[Header("dissapearingAnim")]
	private bool disolved;

	/// <summary>
	/// Switched on at the start of the undo and discard animations, and off once the dissolve or
	/// undo has run a frame.
	/// </summary>
	public GameObject dissapearingContainer;

	/// <summary>
	/// Frame and picture materials whose "_SliceAmount" float is driven from 0 upward by
	/// DiscardAnimIE.
	/// </summary>
	public Material frameMat;

	public Material pictureMat;

	public Material backMat;

	public SpriteRenderer DissapearingBack;

	public SpriteRenderer DissapearingFrame;

	public SpriteRenderer DissapearingPicture;

	/// <summary>
	/// Used with SetSpeedBased on the hover tweens, so it is a speed in units per second rather
	/// than a duration.
	/// </summary>
	private float tweenSpeed = 7f;

	/// <summary>
	/// Raise tween for the card; showTween1 scales the first child. Both are created paused and not
	/// auto-killed in SetPosInHand so every hover can restart them, and they are null before that
	/// call.
	/// </summary>
	private Tween showTween;

	private Tween showTween1;

	/// <summary>
	/// Lower tween and its child-scale partner hideTween1, built the same way as the show pair.
	/// </summary>
	private Tween hideTween;

	private Tween hideTween1;

	/// <summary>
	/// Vector3.zero means "not captured yet". The first SetBoxCollider call stores the collider's
	/// original size so ResetBoxCollider can restore it.
	/// </summary>
	private Vector3 OriginalBoxColliderSize = Vector3.zero;

	/// <summary>
	/// Fetched from Camera.main in SetupCard. SetPosInHand reads its handContainer, so SetupCard
	/// must come first.
	/// </summary>
	private match_UiController matchUiController;

	private all_Skill skill;

	/// <summary>
	/// Hand index stored through SetCardPosition. It is not read elsewhere in this class.
	/// </summary>
	private int cardPosition;

	/// <summary>
	/// Pooled glow object for the chosen faction card, or null when none is shown.
	/// ReturnFactionHighlight gives it back to the pool.
	/// </summary>
	private GameObject factionHighlight;

	/// <summary>
	/// Cached transform assigned in SetupCard. LerpToZeroRoutine rotates it.
	/// </summary>
	public Transform trans;

    /// <summary>
    /// Front-side and frame sprites for gear cards. SetupCard picks these or the unit pair from the
    /// "is_artefact" entry.
    /// </summary>
    public Sprite gearBack;
    public Sprite unitBack;
    public Sprite gearFront;
    public Sprite unitFront;


    /// <summary>
    /// Reads and writes HP on the Card. The setter refreshes the text from the value read back from
    /// the Card, not from the value passed in.
    /// </summary>
    public int health
	{
		get
		{
			return this.card.GetCurrentValue(Card.FilterTypes.HP);
		}
		set
		{
			this.card.SetValueTo(value, Card.FilterTypes.HP);
			this.healthValueText.text = this.card.GetCurrentValue(Card.FilterTypes.HP).ToString();
		}
	}

	/// <summary>
	/// Same pattern as health, for the DMG value and attackValueText.
	/// </summary>
	public int attack
	{
		get
		{
			return this.card.GetCurrentValue(Card.FilterTypes.DMG);
		}
		set
		{
			this.card.SetValueTo(value, Card.FilterTypes.DMG);
			this.attackValueText.text = this.card.GetCurrentValue(Card.FilterTypes.DMG).ToString();
		}
	}

	/// <summary>
	/// Unlike health and attack, the setter does not touch any text. Call UpdateCostVisual
	/// afterwards to refresh the number and colour.
	/// </summary>
	public int cost
	{
		get
		{
			return this.card.GetCurrentValue(Card.FilterTypes.COST);
		}
		set
		{
			this.card.SetValueTo(value, Card.FilterTypes.COST);
		}
	}

	/// <summary>
	/// Compares the current cost with the COSTorigin base value. Above base is red, below base uses
	/// the parsed HTML colour (blue if parsing fails), and equal is white. For example, base 3 with
	/// current 5 shows red, and current 2 shows the parsed colour.
	/// </summary>
	public void UpdateCostVisual()
	{
		int currentValue = this.card.GetCurrentValue(Card.FilterTypes.COST);
		this.costValueText.text = currentValue.ToString();
		if (currentValue > this.card.GetBaseValue(Card.FilterTypes.COSTorigin))
		{
			this.costValueText.color = Color.red;
		}
		else if (currentValue < this.card.GetBaseValue(Card.FilterTypes.COSTorigin))
		{
			Color color;
			if (ColorUtility.TryParseHtmlString("#2EFE2E", out color))
			{
				this.costValueText.color = color;
			}
			else
			{
				this.costValueText.color = Color.blue;
			}
		}
		else
		{
			this.costValueText.color = Color.white;
		}
	}

	/// <summary>
	/// Adds a fixed 150 offset before restacking. For example, OnDragStart's 200 gives a baseOrder
	/// of 350, so the card back sits at 360 and the text canvas at 357.
	/// </summary>
	public void SetBaseOrderInLayer(int newBaseOrder)
	{
		this.baseOrder = newBaseOrder + 150;
		this.MoveOrderInLayer(0);
	}

	/// <summary>
	/// Stacks the layers from the front-side back (+1) up to the text canvas (+7). The card back at
	/// +10 lies above everything so a face-down card hides its face. The mod argument shifts the
	/// whole stack: OnMouseOver passes 50 to lift the hovered card over its neighbours, and
	/// HideTweens passes 0.
	/// </summary>
	public void MoveOrderInLayer(int mod)
	{
		this.cardBackRenderer.sortingOrder = this.baseOrder + 10 + mod;
		this.cardBackFrontsideRenderer.sortingOrder = this.baseOrder + 1 + mod;
		this.cardPictureRenderer.sortingOrder = this.baseOrder + 2 + mod;
		this.cardFrameRenderer.sortingOrder = this.baseOrder + 3 + mod;
		this.nameBarLight.sortingOrder = this.baseOrder + 4 + mod;
		this.nameBar.sortingOrder = this.baseOrder + 4 + mod;
		this.rarityIcon.sortingOrder = this.baseOrder + 4 + mod;
		this.quantumIcon.sortingOrder = this.baseOrder + 5 + mod;
		this.attackHpBack.sortingOrder = this.baseOrder + 5 + mod;
		this.attackHpBack2.sortingOrder = this.baseOrder + 5 + mod;
		this.factionIcon.sortingOrder = this.baseOrder + 5 + mod;
		this.attackIcon.sortingOrder = this.baseOrder + 6 + mod;
		this.healthIcon.sortingOrder = this.baseOrder + 6 + mod;
		this.textCanvas.sortingOrder = this.baseOrder + 7 + mod;
	}

	/// <summary>
	/// Only the first call records the original size, so a later ResetBoxCollider restores the
	/// pre-change size even after several calls.
	/// </summary>
	public void SetBoxCollider(Vector3 endSize)
	{
		if (this.OriginalBoxColliderSize == Vector3.zero)
		{
			this.OriginalBoxColliderSize = base.GetComponent<BoxCollider>().size;
		}
		base.GetComponent<BoxCollider>().size = endSize;
	}

	/// <summary>
	/// Does nothing if SetBoxCollider was never called.
	/// </summary>
	public void ResetBoxCollider()
	{
		if (this.OriginalBoxColliderSize != Vector3.zero)
		{
			base.GetComponent<BoxCollider>().size = this.OriginalBoxColliderSize;
		}
	}

	/// <summary>
	/// Because of SetSpeedBased, speed is in units per second. The scale reset happens at once
	/// rather than tweened, and arrival marks the card as waiting for the rest of the hand.
	/// </summary>
	public void MoveToHandPos(Vector3 position, float speed)
	{
		base.transform.DOMove(position, speed, false).SetSpeedBased<Tweener>().OnComplete(new TweenCallback(this.SetAsWaitingForRestOfTheHand));
		base.transform.localScale = Vector3.one;
	}

	public void SetAsWaitingForRestOfTheHand()
	{
		this.isWaitingTheRestOfHand = true;
	}

	public void ShowDiscardIcon()
	{
		this.discardRenderer.gameObject.SetActive(true);
	}

	public void HideDiscardIcon()
	{
		this.discardRenderer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Dims the name bar when the owner's quantum is below the cost, so equal quantum counts as
	/// affordable. For example, quantum 2 with cost 3 dims, and quantum 3 lights. Dimming takes
	/// 0.05 s while lighting takes 0.3 s.
	/// </summary>
	public void CheckQuantum()
	{
		if (this.cardOwner.GetSessionInfo().GetQuantum() < this.cost)
		{
			this.nameBarLight.DOColor(this.lightOff, 0.05f);
			this.nameBar.DOColor(this.lightOff, 0.05f);
		}
		else
		{
			this.nameBarLight.DOColor(this.lightOn, 0.3f);
			this.nameBar.DOColor(this.lightOn, 0.3f);
		}
	}

	/// <summary>
	/// Drops the static subscriptions so the static events no longer call into this card after the
	/// scene changes.
	/// </summary>
	private void OnSceneWillChange()
	{
		this.UnregisterEventHandler();
	}

	private void OnDragStart(GameObject objHitResults)
	{
		// Relies on the GameStates enum order: dragging to play is only possible in states after
		// Mulligan.
		if (match_GameStateMachine.currentGameState > GameStates.Mulligan)
		{
			// Only the local player's own turn starts a drag, and only when no other drag is
			// running.
			if (this.isInHand && match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer && !all_TouchController.drag)
			{
				// Affordability uses card.currentCost against the owner's quantum, so equal values
				// allow the drag.
				if (objHitResults == base.gameObject && this.card.currentCost <= this.cardOwner.GetSessionInfo().GetQuantum())
				{
					// Lifts the card. Clearing isInHand stops hover handling, the sort order jumps
					// above the hand, and the z nudge moves it slightly forward. Layer 2 is
					// Unity's Ignore Raycast layer, so the dragged card does not block hits
					// beneath it.
					this.isInHand = false;
					this.SetBaseOrderInLayer(200);
					base.transform.position -= new Vector3(0f, 0f, 0.001f);
					base.transform.GetChild(0).localScale = Vector3.one * 0.55f;
					base.gameObject.layer = 2;
					// Unit cards follow the pointer, become the session's selected card, and make
					// the game logic look for a free area while both target displays show.
					if (!this.isArtefact)
					{
						match_UiController.controller.follow = true;
						all_SoundController.SoundController.loopingSfxSource.Play();
						all_TouchController.TouchController.SetObjectToDrag(base.gameObject);
						this.cardOwner.GetSessionInfo().SetCurrentSelectedCard(base.gameObject);
						match_GameLogic.GameLogic.SetLookingForFreeArea(true);
						match_UiController.controller.showTargetPlayerAttack = true;
						match_UiController.controller.showTargetPlayerSupport = true;
					}
					else
					{
						// Gear cards with skill targetType 0 are dragged themselves with a pulsing
						// name bar. Any other target type drags the targeting marker instead and
						// dissolves the card. Both cases then report the summon skill to the skill
						// controller.
						int skillID = this.card.GetCardSkill(Card.CardSkillType.Summon).skillID;
						this.cardOwner.GetSessionInfo().SetCurrentSelectedCard(base.gameObject);
						if (all_SkillController.Skillcontroller.GetSkill(skillID).targetType == 0)
						{
							match_UiController.controller.follow = true;
							all_SoundController.SoundController.loopingSfxSource.Play();
							all_TouchController.TouchController.SetObjectToDrag(base.gameObject);
							this.StartArtefactAnim();
						}
						else
						{
							GameObject targettingMarker = match_UiController.controller.targettingMarker;
							targettingMarker.transform.position = base.transform.position;
							match_UiController.controller.follow = false;
							targettingMarker.SetActive(true);
							all_SoundController.SoundController.loopingSfxSource.Play();
							this.DissolveHandCard(0.5f);
							all_TouchController.TouchController.SetObjectToDrag(targettingMarker);
						}
						all_SkillController.Skillcontroller.SkillSelected(skillID, this, null, -999, null, -1);
					}
				}
				else if (objHitResults == base.gameObject && this.card.currentCost > this.cardOwner.GetSessionInfo().GetQuantum())
				{
					// Reached when the tapped card is too expensive, so it shows the
					// insufficient-quantum notice.
					match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.InsufficientQuantum);
				}
			}
		}
	}

	private void OnMouseClick(GameObject objHitResults)
	{
		// Mulligan clicks toggle this card in and out of the session's mulligan list, flipping it
		// with RotateCard so the choice is visible.
		if (this.isInHand && this.cardOwner == all_PlayerController.localPlayer && match_GameStateMachine.currentGameState == GameStates.Mulligan && this.isInMulligan)
		{
			if (objHitResults == base.gameObject)
			{
				if (!this.mulled)
				{
					this.cardOwner.GetSessionInfo().AddCardToMulligan(this);
					this.RotateCard(true, false);
					this.mulled = true;
				}
				else
				{
					this.cardOwner.GetSessionInfo().RemoveCardToMulligan(this);
					this.RotateCard(false, false);
					this.mulled = false;
				}
			}
		}
		else if (this.cardOwner == all_PlayerController.localPlayer && match_GameStateMachine.currentGameState == GameStates.FactionPhase && !this.cardOwner.GetSessionInfo().FactionSwitching && 
            objHitResults == base.gameObject)
		{
			// In the faction phase, choosing a different card flips the previously chosen one back
			// and then selects this one, while clicking the chosen card again deselects it. The
			// FactionSwitching flag set by RotateCard blocks further clicks until the flip
			// coroutine ends.
			if (this.cardOwner.GetSessionInfo().objectToFactionCard != this)
			{
				if (this.cardOwner.GetSessionInfo().objectToFactionCard != null)
				{
					this.cardOwner.GetSessionInfo().objectToFactionCard.RotateCard(false, true);
				}
				this.cardOwner.GetSessionInfo().objectToFactionCard = this;
				this.RotateCard(false, true);
				match_UiController.controller.factionScreen.ActivateAcceptButton(true);
			}
			else
			{
				this.cardOwner.GetSessionInfo().objectToFactionCard = null;
				this.RotateCard(false, true);
				match_UiController.controller.factionScreen.ActivateAcceptButton(false);
			}
		}
	}

	/// <summary>
	/// With faction set, front is ignored and the full spin coroutine runs. Otherwise front rotates
	/// to y 0 and shows the card back, and false rotates to y -180 and hides it. The 0.1 s DOScaleZ
	/// tween serves only as a timer, so its callback toggles the back early in the 0.5 s turn.
	/// </summary>
	public void RotateCard(bool front = true, bool faction = false)
	{
		if (faction)
		{
			this.cardOwner.GetSessionInfo().FactionSwitching = true;
			base.StartCoroutine(this.RotateCardIE());
		}
		else if (front)
		{
			all_SoundController.SoundController.PlaySfx(SFX.Cardflip, false);
			base.gameObject.transform.DORotate(new Vector3(0f, 0f), 0.5f, RotateMode.Fast);
			base.gameObject.transform.DOScaleZ(1f, 0.1f).OnComplete(new TweenCallback(this.ShowCardBack));
		}
		else
		{
			all_SoundController.SoundController.PlaySfx(SFX.Cardflipback, false);
            base.gameObject.transform.DORotate(new Vector3(0f, -180f), 0.5f, RotateMode.Fast);
			base.gameObject.transform.DOScaleZ(1f, 0.1f).OnComplete(new TweenCallback(this.HideCardBack));
		}
	}

	/// <summary>
	/// Stores the first card id seen so revert mode 0 can restore it later. After a 0.3 s wait it
	/// swaps the card data mid-spin. A card that is not a basic faction card uses mode 1. A basic
	/// one uses mode 0 if already used and mode 2 if not. FactionSwitching clears about 0.6 s after
	/// the start.
	/// </summary>
	private IEnumerator RotateCardIE()
	{
		if (this.oldCardID == string.Empty)
		{
			this.oldCardID = this.card.GetCardID();
		}
		base.gameObject.transform.DORotate(new Vector3(0f, 360f), 0.75f, RotateMode.LocalAxisAdd);
		base.gameObject.transform.DOScaleZ(1f, 0.1f).OnComplete(new TweenCallback(this.ShowCardBack));
		yield return new WaitForSeconds(0.3f);
		// The glow is added only for the currently chosen card, and only if it has none yet.
		if (this.factionHighlight == null && this.cardOwner.GetSessionInfo().objectToFactionCard == this)
		{
			this.factionHighlight = all_SkillController.Skillcontroller.InstantiateEffectOnCard(base.gameObject, ObjectType.FX_FactionGlow, false, 0f, 0f);
			this.factionHighlight.transform.localScale = Vector3.one * 1.5f;
		}
		if (!this.isOwnBasicFactionCard(this.card.GetCardID()))
		{
			this.ChangeRevertFactionCard(1);
		}
		else if (this.isOwnBasicFactionCard(this.card.GetCardID()))
		{
			if (this.isFactionUsed)
			{
				this.ChangeRevertFactionCard(0);
			}
			else
			{
				this.ChangeRevertFactionCard(2);
			}
		}
		// Runs after the swap, so deselecting both returns the glow and resets isFactionUsed
		// through ReturnFactionHighlight.
		if (this.cardOwner.GetSessionInfo().objectToFactionCard != this)
		{
			this.ReturnFactionHighlight();
		}
		base.gameObject.transform.DOScaleZ(1f, 0.1f).OnComplete(new TweenCallback(this.HideCardBack));
		yield return new WaitForSeconds(0.3f);
		this.cardOwner.GetSessionInfo().FactionSwitching = false;
		yield break;
	}

	private void OnPointerUp(GameObject hitResult)
	{
		all_TouchController.drag = false;
		match_UiController.controller.SetHighlightIndex(-1);
		// Acts only on a release over this card after it has been lifted out of the hand, which
		// OnDragStart signals by clearing isInHand.
		if (match_GameStateMachine.currentGameState > GameStates.Mulligan && !all_TouchController.drag && hitResult != null && 
            hitResult.transform.gameObject.GetComponent<match_CardHand>() == this && !this.isInHand)
		{
			// A release while this card is still the touch controller's selection puts it back.
			// The hand is repositioned and the add-to-hand animation replays. The string argument
			// is only a caller label.
			if (all_TouchController.currentSelectObject == base.gameObject)
			{
				match_Session sessionInfo = this.cardOwner.GetSessionInfo();
				all_TouchController.currentSelectObject = null;
				sessionInfo.RepositionCardsInHand("match_CardHand (" + this.card.GetCardname() + "):298", false);
				sessionInfo.AddCardToHandAnim(base.gameObject, true);
				if (this.isArtefact)
				{
					this.StopArtefactAnim();
				}
			}
			else if (match_GameStateMachine.currentGameState == GameStates.DiscardPhase)
			{
				// In the discard phase the handlers are removed before discarding so no later
				// input reaches the discarded card.
				this.UnregisterEventHandler();
				this.cardOwner.GetSessionInfo().DiscardFromHand(base.gameObject, AreaType.None, true);
			}
		}
	}

	/// <summary>
	/// Must mirror the four subscriptions made in SetupCard. Each SetupCard call adds them again,
	/// so ChangeRevertFactionCard calls this first to keep one subscription of each.
	/// </summary>
	public override void UnregisterEventHandler()
	{
		all_TouchController.OnDragStart -= new all_TouchController.onDragStart(this.OnDragStart);
		all_SceneController.OnSceneWillChange -= new all_SceneController.onSceneWillChange(this.OnSceneWillChange);
		all_TouchController.OnMouseUp -= new all_TouchController.onMouseUp(this.OnPointerUp);
		all_TouchController.OnMouseClick -= new all_TouchController.onMouseClick(this.OnMouseClick);
	}

	public void SetCardPosition(int value)
	{
		this.cardPosition = value;
	}

	public int GetCardPosition()
	{
		return this.cardPosition;
	}

	public void LerpToZero(Quaternion dest)
	{
		base.StartCoroutine(this.LerpToZeroRoutine(dest));
	}

	/// <summary>
	/// Each frame it lerps from the current rotation by the fixed factor rotSpeed, so the remaining
	/// angle shrinks geometrically. For example, with a factor of 0.2 about 20% of the gap closes
	/// per frame. After roughly one second of frame time it snaps exactly to dest.
	/// </summary>
	private IEnumerator LerpToZeroRoutine(Quaternion dest)
	{
		float time = 0f;
		while (time < 1f)
		{
			this.trans.rotation = Quaternion.Lerp(this.trans.rotation, dest, 
                match_UiController.controller.rotSpeed);
			time += Time.deltaTime;
			yield return null;
		}
		this.trans.rotation = dest;
		yield return null;
	}

	/// <summary>
	/// Scans every entry and keeps overwriting result, so it returns the last entry of the given
	/// type, or null if none matches.
	/// </summary>
	public EventSkill GetCardEventSkill(SkillEventType eventSkillType)
	{
		EventSkill result = null;
		for (int i = 0; i < this.cardsEventSkills.Count; i++)
		{
			if (this.cardsEventSkills[i].eventType == eventSkillType)
			{
				result = this.cardsEventSkills[i];
			}
		}
		return result;
	}

	public override void SetupCard(string userID, Dictionary<string, object> cardReference, CardMod cardmod = null)
	{
		// A fresh Card is built on every call, so a re-setup during a faction swap discards
		// earlier value changes.
		this.card = new Card();
        this.card.SetupCard(cardReference, userID, Card.PlacedType.Invalid, Card.CardType.HandCard, true);
		this.card.SetGameObjectInstanceID(base.gameObject.GetInstanceID());
		// Assigned through the properties so the attack and health texts refresh. The cost text is
		// refreshed separately by UpdateCostVisual.
		this.health = this.card.GetCurrentValue(Card.FilterTypes.HP);
		this.attack = this.card.GetCurrentValue(Card.FilterTypes.DMG);
		this.cost = this.card.GetCurrentValue(Card.FilterTypes.COST);
		// The rarity sprite path uses the rarity's integer enum value.
		this.rarityIcon.sprite = Resources.Load<Sprite>("Rarity/Rarity" + (int)this.card.rarity);
		this.UpdateCostVisual();
		// Each skill id falls back to -1 when the card lacks that skill type.
		if (this.card.HasCardSkill(Card.CardSkillType.Summon))
		{
			this.summon_id = this.card.GetCardSkill(Card.CardSkillType.Summon).skillID;
		}
		else
		{
			this.summon_id = -1;
		}
		if (this.card.HasCardSkill(Card.CardSkillType.Support))
		{
			this.support_id = this.card.GetCardSkill(Card.CardSkillType.Support).skillID;
		}
		else
		{
			this.support_id = -1;
		}
		if (this.card.HasCardSkill(Card.CardSkillType.Defeat))
		{
			this.defeat_id = this.card.GetCardSkill(Card.CardSkillType.Defeat).skillID;
		}
		else
		{
			this.defeat_id = -1;
		}
		if (this.card.HasCardSkill(Card.CardSkillType.Special))
		{
			this.special_id = this.card.GetCardSkill(Card.CardSkillType.Special).skillID;
		}
		else
		{
			this.special_id = -1;
		}
		this.trans = base.transform;
		if (this.notReadyToUseRenderer != null)
		{
			this.notReadyToUseRenderer.gameObject.SetActive(false);
		}
		if (this.discardRenderer != null)
		{
			this.discardRenderer.gameObject.SetActive(false);
		}
		// These subscriptions persist until UnregisterEventHandler runs, whether from a scene
		// change, a discard or a faction swap.
		all_TouchController.OnDragStart += new all_TouchController.onDragStart(this.OnDragStart);
		all_SceneController.OnSceneWillChange += new all_SceneController.onSceneWillChange(this.OnSceneWillChange);
		all_TouchController.OnMouseUp += new all_TouchController.onMouseUp(this.OnPointerUp);
		all_TouchController.OnMouseClick += new all_TouchController.onMouseClick(this.OnMouseClick);
		// A new object id is drawn on every call, including re-setups during faction swaps.
		this.card.SetCardObjectID(match_GameLogic.GameLogic.GetNextCardObjectID());
		this.card.cardType = Card.CardType.HandCard;
		this.matchUiController = Camera.main.GetComponent<match_UiController>();
		object obj = null;
		// Any user id other than the local player's is treated as the opponent's.
		if (userID == all_PlayerController.localPlayer.GetUserID())
		{
			this.cardOwner = all_PlayerController.localPlayer;
		}
		else
		{
			this.cardOwner = all_PlayerController.opponentPlayer;
		}
		string iconPath = all_GameConstants.GameConstants.GetIconPath(IconSprite.Status_Icon);
		if (cardReference.TryGetValue("card_id", out obj))
		{
			// The picture path uses the Card's id, and it is loaded only when the dictionary has a
			// "card_id" key.
			this.cardPictureRenderer.sprite = Resources.Load<Sprite>("HandCardPics/" + this.card.GetCardID());
		}
		if (cardReference.TryGetValue("is_artefact", out obj))
		{
			// A value of "0" means a unit card, and any other value means a gear card, which
			// switches the Card to SpellCard and hides the stat icons. If the key is missing, the
			// previous isArtefact value and sprites stay as they were.
			if (obj.ToString() == "0")
			{
				this.isArtefact = false;
				this.cardBackFrontsideRenderer.sprite = unitBack;
				this.cardFrameRenderer.sprite = unitFront;
                this.card.cardType = Card.CardType.HandCard;
				if (this.attackDefenseIcons != null)
				{
					this.attackDefenseIcons.SetActive(true);
				}
				this.attackValueText.gameObject.SetActive(true);
				this.healthValueText.gameObject.SetActive(true);
			}
			else
			{
				this.isArtefact = true;
				this.cardBackFrontsideRenderer.sprite = gearBack;
				this.cardFrameRenderer.sprite = gearFront;
                this.card.cardType = Card.CardType.SpellCard;
				if (this.attackDefenseIcons != null)
				{
					this.attackDefenseIcons.SetActive(false);
				}
				this.attackValueText.gameObject.SetActive(false);
				this.healthValueText.gameObject.SetActive(false);
			}
		}
		if (cardReference.TryGetValue("name", out obj))
		{
			this.cardName = obj.ToString();
		}
		// Origin and current stats are overwritten from the dictionary. Convert.ToInt32 throws if
		// an entry is not numeric.
		if (cardReference.TryGetValue("hp_value", out obj))
		{
			this.originHealth = Convert.ToInt32(obj);
			this.currentHealth = this.originHealth;
		}
		if (cardReference.TryGetValue("cost", out obj))
		{
			this.originCost = Convert.ToInt32(obj);
			this.currentCost = this.originCost;
		}
		if (cardReference.TryGetValue("attack_value", out obj))
		{
			this.originAttack = Convert.ToInt32(obj);
			this.currentAttack = this.originAttack;
		}
		// The skill meter starts full at the "gauge_meter" value.
		if (cardReference.TryGetValue("gauge_meter", out obj))
		{
			this.originMaxSkillMeter = Convert.ToInt32(obj);
			this.currentSkillMeter = this.originMaxSkillMeter;
		}
		// English uses "name". Japanese uses "name_jp" with font size 22. In any other case the
		// name text keeps its previous content.
		if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
		{
			if (cardReference.TryGetValue("name", out obj))
			{
				this.nameText.text = obj.ToString();
			}
		}
		else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese && 
            cardReference.TryGetValue("name_jp", out obj))
		{
			this.nameText.text = obj.ToString();
			this.nameText.fontSize = 22;
		}
		// Relies on enum order: races below Soldier get empty text, and factions below
		// MinistryOfScience get no icon.
		if (this.card.race >= Card.RaceType.Soldier)
		{
			this.raceText.text = this.SetRace(this.card.race);
		}
		else
		{
			this.raceText.text = string.Empty;
		}
		if (this.card.faction >= Card.Faction.MinistryOfScience)
		{
			this.factionIcon.sprite = (Resources.Load("Faction/faction" + (int)this.card.faction, typeof(Sprite)) as Sprite);
		}
		else
		{
			this.factionIcon.sprite = null;
		}
		this.SetSkillText();
		// A "skill_event_type" of -1 means no event skill. Both handled types are bound to the
		// card's special skill id.
		if (cardReference.TryGetValue("skill_event_type", out obj) && Convert.ToInt32(obj) != -1)
		{
			this.eventSkillType = (SkillEventType)Convert.ToInt32(obj);
			if (this.eventSkillType == SkillEventType.OwnNumberOfQuantum)
			{
				this.cardsEventSkills.Add(new EventSkill(this.eventSkillType, this, this.card.GetCardSkill(Card.CardSkillType.Special).skillID));
			}
			else if (this.eventSkillType == SkillEventType.NumberOfUnitsInPlay)
			{
				this.cardsEventSkills.Add(new EventSkill(this.eventSkillType, this, this.card.GetCardSkill(Card.CardSkillType.Special).skillID));
			}
			// This one card id also gets a UnitDied event skill, created with skill id -1.
			if (this.card.GetCardID() == "FE0068")
			{
				this.cardsEventSkills.Add(new EventSkill(SkillEventType.UnitDied, this, -1));
			}
		}
		this.SetFont();
	}

	/// <summary>
	/// Maps the race to a localization index, with 135 for any race not listed. Text comes from
	/// English when that language is active, and from Japanese for any other language.
	/// </summary>
	private string SetRace(Card.RaceType Race)
	{
		string result = string.Empty;
		int localizedIndex = 0;
		switch (Race)
		{
		case Card.RaceType.Machine:
			localizedIndex = 132;
			break;
		case Card.RaceType.Soldier:
			localizedIndex = 130;
			break;
		case Card.RaceType.Slug:
			localizedIndex = 132;
			break;
		case Card.RaceType.Beast:
			localizedIndex = 133;
			break;
		case Card.RaceType.Outlaw:
			localizedIndex = 134;
			break;
		case Card.RaceType.None:
			localizedIndex = 137;
			break;
		default:
			localizedIndex = 135;
			break;
		}
		if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
		{
			result = all_LocalizationController.Localizationcontroller.GetEnText(localizedIndex);
		}
		else
		{
			result = all_LocalizationController.Localizationcontroller.GetJpText(localizedIndex);
		}
		return result;
	}

	/// <summary>
	/// Only Japanese switches the skill and name texts to the built-in Arial font, so other
	/// languages keep the assigned fonts.
	/// </summary>
	private void SetFont()
	{
		if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
		{
			this.skillText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
			this.nameText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		}
	}

	/// <summary>
	/// Order matters. The zone, Halo, Camouflage, Juggernaut, Flash and Summon checks each assign
	/// the text rather than append, so only the last match among them survives. Defeat, Special and
	/// Support lines are then appended. For example, a card with Halo and a summon skill shows only
	/// the summon line. A Camouflage card in the support zone keeps both its lines.
	/// </summary>
	private void SetSkillText()
	{
		this.skillText.text = string.Empty;

	    if (this.card.allowedZone == Card.Zone.AttackZone)
	    {
	        this.skillText.text = "You can just summon this unit as Enforcer.\n";
	    }

        if (this.card.allowedZone == Card.Zone.SupportZone)
	    {
	        this.skillText.text = "<b>" + LocalizeSkills(121) + " </b>\n";
	    }

	    if (this.card.GetCardSkill(Card.CardSkillType.Halo) != null)
		{
			this.skillText.text = "<b>" + LocalizeSkills(118) + " </b>\n";
		}
		if (this.card.GetCardSkill(Card.CardSkillType.Camouflage) != null)
		{
			this.skillText.text = "<b>" + LocalizeSkills(119) + " </b>\n";
            if (this.card.allowedZone == Card.Zone.SupportZone)
			    this.skillText.text = this.skillText.text + "<b>" + LocalizeSkills(121) + " </b>\n";
		}
        if (this.card.GetCardSkill(Card.CardSkillType.Juggernaut) != null)
        {
            this.skillText.text = "<b>" + LocalizeSkills(117) + " </b>\n";
        }
        if (this.card.GetCardSkill(Card.CardSkillType.Flash) != null)
		{
			this.skillText.text = "<b>" + LocalizeSkills(120) + " </b>\n";
		}
		if (this.card.GetCardSkill(Card.CardSkillType.Summon) != null)
		{
			if (this.isArtefact)
			{
				// Gear cards show the summon skill text without the bold label.
				this.skillText.text = all_SkillController.Skillcontroller.GetSkill(
					this.card.GetCardSkill(Card.CardSkillType.Summon).skillID).GetSkillText() + "\n";
			}
			else
			{
				this.skillText.text = string.Concat(new string[]
				{
					"<b>",
					LocalizeSkills(114),
					": </b>",
					all_SkillController.Skillcontroller.GetSkill(this.card.GetCardSkill(Card.CardSkillType.Summon).skillID).GetSkillText(),
					"\n"
				});
			}
		}
		if (this.card.GetCardSkill(Card.CardSkillType.Defeat) != null)
		{
			this.skillText.text = this.skillText.text + "<b>" + LocalizeSkills(115) + ": </b>" + all_SkillController.Skillcontroller.GetSkill(this.card.GetCardSkill(Card.CardSkillType.Defeat).skillID).GetSkillText() + "\n";
		}
		if (this.card.GetCardSkill(Card.CardSkillType.Special) != null)
		{
			this.skillText.text = this.skillText.text + all_SkillController.Skillcontroller.GetSkill(this.card.GetCardSkill(Card.CardSkillType.Special).skillID).GetSkillText() + "\n";
		}
		if (this.card.GetCardSkill(Card.CardSkillType.Support) != null)
		{
			// The support line ends with the maximum meter in parentheses, for example " (3) ",
			// and gets no trailing newline.
			this.skillText.text = string.Concat(new string[]
			{
				this.skillText.text,
				"<b>",
				LocalizeSkills(116),
				": </b>",
				all_SkillController.Skillcontroller.GetSkill(this.card.GetCardSkill(Card.CardSkillType.Support).skillID).GetSkillText(),
				" (",
				this.originMaxSkillMeter.ToString(),
				") "
			});
		}
	}

	/// <summary>
	/// Any language other than English reads the Japanese table.
	/// </summary>
	private string LocalizeSkills(int localizeID)
	{
		string result = string.Empty;
		if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
		{
			result = all_LocalizationController.Localizationcontroller.GetEnText(localizeID);
		}
		else
		{
			result = all_LocalizationController.Localizationcontroller.GetJpText(localizeID);
		}
		return result;
	}

	/// <summary>
	/// Registers this card's event skills with the skill controller, but only when the card has a
	/// special skill. Each list entry of a handled type registers the entry GetCardEventSkill finds
	/// for that type.
	/// </summary>
	public void SetDraw()
	{
		if (this.card.HasCardSkill(Card.CardSkillType.Special) && this.card.GetCardSkill(Card.CardSkillType.Special) != null)
		{
			for (int i = 0; i < this.cardsEventSkills.Count; i++)
			{
				if (this.cardsEventSkills[i].eventType == SkillEventType.OwnNumberOfQuantum)
				{
					all_SkillController.Skillcontroller.AddEventSkill(this.GetCardEventSkill(SkillEventType.OwnNumberOfQuantum));
				}
				else if (this.cardsEventSkills[i].eventType == SkillEventType.NumberOfUnitsInPlay)
				{
					all_SkillController.Skillcontroller.AddEventSkill(this.GetCardEventSkill(SkillEventType.NumberOfUnitsInPlay));
				}
			}
			if (this.card.GetCardID() == "FE0068")
			{
				all_SkillController.Skillcontroller.AddEventSkill(this.GetCardEventSkill(SkillEventType.UnitDied));
			}
		}
	}

	/// <summary>
	/// Snaps the card to its slot and builds the four hover tweens. Show raises the card to the
	/// container's local y plus 2 and scales the child to 0.75. Hide returns it to the container's
	/// local y at scale 0.55. For example, a container local y of -4 gives -2 for show and -4 for
	/// hide. These are used as world y targets. Must run before any hover, since the mouse handlers
	/// call methods on these tweens.
	/// </summary>
	public void SetPosInHand(Vector3 handPos)
	{
		base.transform.position = handPos;
		this.posInHand = handPos;
		float showY = this.matchUiController.handContainer.transform.localPosition.y + 2f;
		float hideY = this.matchUiController.handContainer.transform.localPosition.y;
        // Show tween
        this.showTween = base.transform.DOMove(new Vector3(this.posInHand.x, showY, this.posInHand.z), this.tweenSpeed, false).SetSpeedBased().SetEase(Ease.OutExpo).SetAutoKill(false);
		this.showTween1 = base.transform.GetChild(0).DOScale(new Vector3(0.75f, 0.75f, 0f), this.tweenSpeed).SetSpeedBased().SetEase(Ease.OutExpo).SetAutoKill(false);
		this.showTween.Pause<Tween>();
		this.showTween1.Pause<Tween>();
		// Hide tween
		this.hideTween = base.transform.DOMove(new Vector3(this.posInHand.x, hideY, this.posInHand.z), this.tweenSpeed, false).SetSpeedBased().SetEase(Ease.OutExpo).SetAutoKill(false);
		this.hideTween1 = base.transform.GetChild(0).DOScale(new Vector3(0.55f, 0.55f, 0f), this.tweenSpeed).SetSpeedBased().SetEase(Ease.OutExpo).SetAutoKill(false);
		this.hideTween.Pause<Tween>();
		this.hideTween1.Pause<Tween>();
	}

	/// <summary>
	/// Unity calls this every frame while the pointer is over the collider, so one-time work is
	/// guarded by detailed and by the box count.
	/// </summary>
	private void OnMouseOver()
	{
		if (!match_GameLogic.GameLogic.sessionDone)
		{
			if (match_GameStateMachine.currentGameState > GameStates.Mulligan)
			{
				if (this.isInHand && !all_TouchController.drag)
				{
					if (!this.hideTween.IsPlaying<Tween>())
					{
						this.hideTween.Pause<Tween>();
						this.hideTween1.Pause<Tween>();
					}
					// Collapses every other card in the owner's hand so only one card is raised at
					// a time.
					using (List<match_CardHand>.Enumerator enumerator = this.cardOwner.GetSessionInfo().listOfCardsInHand.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							match_CardHand handCard = enumerator.Current;
							if (handCard != this)
							{
								handCard.HideTweens();
							}
						}
					}
					if (!this.detailed)
					{
						this.detailed = true;
						if (!this.showTween.IsPlaying<Tween>())
						{
							this.MoveOrderInLayer(50);
							this.ShowTweens();
						}
						// Boxes are added only while the skill count exceeds the boxes held. Two
						// skills give boxes 3.75 and 4.65 units above the card, and extra skills
						// beyond two get no box. Gear cards never get boxes.
						if (this.card.NumberOfCardSkills() > this.cardDescBox.Count && !this.isArtefact)
						{
							this.cardDescBox.Add(ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.DescriptionBox));
							if (this.card.NumberOfCardSkills() > 1)
							{
								this.cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(base.gameObject.transform.position, 3.75f, 1f, BoxPosition.Above, this.card, 0, 0, Card.CardSkillType.None);
								this.cardDescBox.Add(ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.DescriptionBox));
								this.cardDescBox[1].GetComponent<match_UiDescBox>().ShowDescBox(base.gameObject.transform.position, 4.65f, 1f, BoxPosition.Above, this.card, 1, 0, Card.CardSkillType.None);
							}
							else if (this.card.NumberOfCardSkills() > 0)
							{
								this.cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(base.gameObject.transform.position, 3.75f, 1f, BoxPosition.Above, this.card, 0, 0, Card.CardSkillType.None);
							}
						}
					}
				}
			}
			else if (match_GameStateMachine.currentGameState == GameStates.Mulligan && this.isInMulligan && !this.mulled && this.isInHand && this.card.NumberOfCardSkills() > this.cardDescBox.Count && !this.isArtefact)
			{
				// The mulligan layout places the boxes below the card at 2.8 and 3.7 instead, and
				// skips cards already chosen for mulligan.
				this.cardDescBox.Add(ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.DescriptionBox));
				if (this.card.NumberOfCardSkills() > 1)
				{
					this.cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(base.gameObject.transform.position, 2.8f, 1f, BoxPosition.Below, this.card, 0, 0, Card.CardSkillType.None);
					this.cardDescBox.Add(ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.DescriptionBox));
					this.cardDescBox[1].GetComponent<match_UiDescBox>().ShowDescBox(base.gameObject.transform.position, 3.7f, 1f, BoxPosition.Below, this.card, 1, 0, Card.CardSkillType.None);
				}
				else if (this.card.NumberOfCardSkills() > 0)
				{
					this.cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(base.gameObject.transform.position, 2.8f, 1f, BoxPosition.Below, this.card, 0, 0, Card.CardSkillType.None);
				}
			}
		}
	}

	/// <summary>
	/// Stops a running raise and lowers the card. It then hides every held description box and
	/// clears the list, so the next hover fetches new ones.
	/// </summary>
	private void OnMouseExit()
	{
		if (this.isInHand && match_GameStateMachine.currentGameState > GameStates.Mulligan)
		{
			if (this.showTween.IsPlaying<Tween>())
			{
				this.showTween.Pause<Tween>();
				this.showTween1.Pause<Tween>();
			}
			this.HideTweens();
		}
		for (int i = 0; i < this.cardDescBox.Count; i++)
		{
			if (!this.isArtefact)
			{
				this.cardDescBox[i].GetComponent<match_UiDescBox>().HideDescBox();
			}
		}
		this.cardDescBox.Clear();
	}

	/// <summary>
	/// Restart replays both show tweens from the start, whatever their current progress.
	/// </summary>
	public void ShowTweens()
	{
		this.showTween.Restart(true);
		this.showTween1.Restart(true);
	}

	/// <summary>
	/// Restarting and then completing jumps the hide tweens straight to their end, so lowering is
	/// instant. The null check covers cards whose SetPosInHand has not run.
	/// </summary>
	public void HideTweens()
	{
		this.MoveOrderInLayer(0);
		if (this.hideTween != null)
		{
			if (!this.hideTween.IsPlaying<Tween>())
			{
				this.hideTween.Restart(true);
				this.hideTween1.Restart(true);
			}
			this.hideTween.Complete();
			this.hideTween1.Complete();
			this.detailed = false;
		}
	}

	/// <summary>
	/// Places the opponent's gear card at (0, 10) and moves it to (-5.8, 1) over 0.5 s. At the same
	/// time the child turns upright and grows to 0.9. The back fades to opaque over 0.3 s and then
	/// is switched off.
	/// </summary>
	public void OpponentUseGearCard()
	{
		base.transform.localPosition = new Vector3(0f, 0f);
		base.transform.position = new Vector3(0f, 10f);
		base.transform.localScale = Vector3.one;
		base.transform.GetChild(0).localPosition = Vector3.zero;
		base.transform.GetChild(0).localScale = Vector3.one * 0.55f;
		base.GetComponent<LayerOrderer>().AddToLayerOrder(300);
		Sequence sequence = DOTween.Sequence();
		sequence.Append(base.transform.DOMove(new Vector3(-5.8f, 1f), 0.5f, false)).Join(base.transform.GetChild(0).DORotate(new Vector3(0f, 0f), 0.5f, 
                                                RotateMode.Fast)).Join(base.transform.GetChild(0).DOScale(new Vector3(0.9f, 0.9f), 0.5f));
        this.cardBackRenderer.DOFade(1f, 0.3f).OnComplete(new TweenCallback(this.HideAICardBack));
	}

	/// <summary>
	/// Shows the opponent's unit at (-5.8, 1), growing the child from scale 0 to 0.9 over 0.5 s.
	/// ResetVisuals first shows the base cost in white, and the zero-length fade switches the back
	/// off on completion.
	/// </summary>
	public void OpponentUseUnitCard()
	{
		this.UndoDissolveHandCard(0f);
		base.transform.localPosition = new Vector3(0f, 0f);
		base.transform.position = new Vector3(-5.8f, 1f);
		base.transform.localScale = Vector3.one;
		base.transform.GetChild(0).localPosition = Vector3.zero;
		base.transform.GetChild(0).localScale = Vector3.zero;
		base.GetComponent<LayerOrderer>().AddToLayerOrder(300);
		this.ResetVisuals();
		Sequence sequence = DOTween.Sequence();
		sequence.Append(base.transform.GetChild(0).DORotate(new Vector3(0f, 0f), 0.5f, RotateMode.Fast)).Join(base.transform.GetChild(0).DOScale(new Vector3(0.9f, 0.9f), 0.5f));
        this.cardBackRenderer.DOFade(1f, 0f).OnComplete(new TweenCallback(this.HideAICardBack));
	}

	private void HideAICardBack()
	{
		this.cardBackRenderer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs once until UndoDissolveAnimIE clears the flag.
	/// </summary>
	public void DissolveHandCard(float duration = 0.5f)
	{
		if (!this.disolved)
		{
			this.PrepareTextureForMaterials();
			base.StartCoroutine(this.DissolveAnimIE(duration));
			this.disolved = true;
		}
	}

	private IEnumerator DissolveAnimIE(float duration = 0.5f)
	{
		// Durations under 1 s hide the front side, frame and picture at once. At 1 s or more the
		// front side and frame fade instead. After one frame the container is turned off.
		if (duration < 1f)
		{
			this.cardBackFrontsideRenderer.enabled = false;
			this.cardFrameRenderer.enabled = false;
			this.cardPictureRenderer.enabled = false;
		}
		else
		{
			this.cardBackFrontsideRenderer.DOFade(0f, duration);
			this.cardFrameRenderer.DOFade(0f, duration);
			this.cardPictureRenderer.enabled = false;
		}
		this.attackHpBack.DOFade(0f, duration);
		this.attackHpBack2.DOFade(0f, duration);
		this.attackIcon.DOFade(0f, duration);
		this.healthIcon.DOFade(0f, duration);
		this.nameText.DOFade(0f, duration);
		this.skillText.DOFade(0f, duration);
		this.costValueText.DOFade(0f, duration);
		this.attackValueText.DOFade(0f, duration);
		this.healthValueText.DOFade(0f, duration);
		this.rarityIcon.DOFade(0f, duration);
		this.factionIcon.DOFade(0f, duration);
		this.raceText.DOFade(0f, duration);
		this.quantumIcon.DOFade(0f, duration);
		this.nameBarLight.DOFade(0f, duration);
		this.nameBar.DOFade(0f, duration);
		yield return null;
		this.dissapearingContainer.SetActive(false);
		yield break;
	}

	public void DiscardHandCard()
	{
	}

	/// <summary>
	/// Resets the slice to 0 and raises it for 0.3 s. Because of the divide by 2, it ends near 0.5;
	/// for example, at counter 0.15 the percentage is 0.25.
	/// </summary>
	private IEnumerator DiscardAnimIE()
	{
		this.dissapearingContainer.SetActive(true);
        this.attackHpBack.DOFade(0f, 0.5f);
        this.attackHpBack2.DOFade(0f, 0.5f);
        this.attackIcon.DOFade(0f, 0.5f);
        this.healthIcon.DOFade(0f, 0.5f);
        this.nameText.DOFade(0f, 0.5f);
        this.skillText.DOFade(0f, 0.5f);
        this.costValueText.DOFade(0f, 0.5f);
        this.attackValueText.DOFade(0f, 0.5f);
        this.healthValueText.DOFade(0f, 0.5f);
        this.rarityIcon.DOFade(0f, 0.5f);
        this.factionIcon.DOFade(0f, 0.5f);
        this.raceText.DOFade(0f, 0.5f);
        this.quantumIcon.DOFade(0f, 0.5f);
        this.nameBarLight.DOFade(0f, 0.5f);
        this.nameBar.DOFade(0f, 0.5f);
        float timer = 0.3f;
		float counter = 0f;
		float percentage = 0f;
		this.frameMat.SetFloat("_SliceAmount", 0f);
		this.pictureMat.SetFloat("_SliceAmount", 0f);
		while (counter < timer)
		{
			percentage = Mathf.Clamp01(counter / 2f / timer);
			this.frameMat.SetFloat("_SliceAmount", percentage);
			this.pictureMat.SetFloat("_SliceAmount", percentage);
			counter += Time.deltaTime;
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// For the local player it undoes only a card that is dissolved. An opponent's card always runs
	/// the undo, which OpponentUseUnitCard relies on.
	/// </summary>
	public void UndoDissolveHandCard(float duration = 0.5f)
	{
		if (this.cardOwner == all_PlayerController.localPlayer)
		{
			if (this.disolved)
			{
				base.StopCoroutine("DissolveAnimIE");
				base.StartCoroutine(this.UndoDissolveAnimIE(duration));
			}
		}
		else
		{
			base.StartCoroutine(this.UndoDissolveAnimIE(duration));
		}
	}

	/// <summary>
	/// Ends any artefact pulse and fades every detail back in. After one frame it re-enables the
	/// hidden renderers, and CheckQuantum then re-dims the name bar if the cost cannot be paid.
	/// </summary>
	private IEnumerator UndoDissolveAnimIE(float duration = 0.5f)
	{
		this.StopArtefactAnim();
		this.dissapearingContainer.SetActive(true);
		this.disolved = false;
		Debug.Log("in enumerator anim");
		this.attackHpBack.DOFade(1f, duration);
		this.attackHpBack2.DOFade(1f, duration);
		this.attackIcon.DOFade(1f, duration);
		this.healthIcon.DOFade(1f, duration);
		this.nameText.DOFade(1f, duration);
		this.skillText.DOFade(1f, duration);
		this.costValueText.DOFade(1f, duration);
		this.attackValueText.DOFade(1f, duration);
		this.healthValueText.DOFade(1f, duration);
		this.rarityIcon.DOFade(1f, duration);
		this.factionIcon.DOFade(1f, duration);
		this.raceText.DOFade(1f, duration);
		this.quantumIcon.DOFade(1f, duration);
		this.nameBarLight.DOFade(1f, duration);
		this.nameBar.DOFade(1f, duration);
		yield return null;
		this.dissapearingContainer.SetActive(false);
		this.cardBackFrontsideRenderer.enabled = true;
		this.cardFrameRenderer.enabled = true;
		this.cardPictureRenderer.enabled = true;
		this.CheckQuantum();
		yield break;
	}

	public void StartArtefactAnim()
	{
		Debug.Log("StartArtefactAnim");
		base.StartCoroutine(this.ArtefactAnimIE());
	}

	/// <summary>
	/// The yoyo loops run without end between the current alpha and 0.3, every 0.5 s. The coroutine
	/// polls the flag each frame, then pauses both loops and fades the name bar to 0 over 0.1 s.
	/// </summary>
	private IEnumerator ArtefactAnimIE()
	{
		this.artefactAnim = true;
		Tween pingpong = this.nameBarLight.DOFade(0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        Tween pingpong2 = this.nameBar.DOFade(0.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		while (this.artefactAnim)
		{
			yield return null;
		}
		pingpong.Pause<Tween>();
		pingpong2.Pause<Tween>();
		this.nameBarLight.DOFade(0f, 0.1f);
		this.nameBar.DOFade(0f, 0.1f);
		yield break;
	}

	public void StopArtefactAnim()
	{
		this.artefactAnim = false;
	}

	/// <summary>
	/// Shows the base COSTorigin value in white, discarding any cost-modified display.
	/// </summary>
	public void ResetVisuals()
	{
		this.costValueText.text = this.card.GetBaseValue(Card.FilterTypes.COSTorigin).ToString();
		this.costValueText.color = Color.white;
	}

	private void PrepareTextureForMaterials()
	{
	}

	/// <summary>
	/// Checks the id for an "A" and for the digit tied to the local player's faction, each anywhere
	/// in the string. For example, "FA0003" under MinistryOfScience returns true. Any faction not
	/// listed returns false.
	/// </summary>
	private bool isOwnBasicFactionCard(string cardID)
	{
		if (cardID.Contains("A"))
		{
			switch (all_PlayerController.localPlayer.currentFaction)
			{
			case global::Faction.MinistryOfScience:
				if (cardID.Contains("3"))
				{
					return true;
				}
				break;
			case global::Faction.GearworkRevolution:
				if (cardID.Contains("4"))
				{
					return true;
				}
				break;
			case global::Faction.OrderOfTheBurningFeather:
				if (cardID.Contains("2"))
				{
					return true;
				}
				break;
			case global::Faction.KingsSyndicate9:
				if (cardID.Contains("1"))
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Mode 1 picks a faction-specific id and marks the faction as used. Mode 2 picks another
	/// faction-specific id and marks it unused. Mode 0 restores the id stored by RotateCardIE, and
	/// any other value leaves the id empty. The card is then unsubscribed and rebuilt from that
	/// id's data.
	/// </summary>
	public void ChangeRevertFactionCard(int revert = 0)
	{
		string oldCardID = string.Empty;
		if (revert == 1)
		{
			switch (all_PlayerController.localPlayer.currentFaction)
			{
			case global::Faction.MinistryOfScience:
				oldCardID = "FA0003";
				break;
			case global::Faction.GearworkRevolution:
				oldCardID = "FA0004";
				break;
			case global::Faction.OrderOfTheBurningFeather:
				oldCardID = "FA0002";
				break;
			case global::Faction.KingsSyndicate9:
				oldCardID = "FA0001";
				break;
			default:
				oldCardID = "FE0093";
				break;
			}
			this.isFactionUsed = true;
		}
		else if (revert == 2)
		{
			switch (all_PlayerController.localPlayer.currentFaction)
			{
			case global::Faction.MinistryOfScience:
				oldCardID = "FA0007";
				break;
			case global::Faction.GearworkRevolution:
				oldCardID = "FA0008";
				break;
			case global::Faction.OrderOfTheBurningFeather:
				oldCardID = "FA0006";
				break;
			case global::Faction.KingsSyndicate9:
				oldCardID = "FA0005";
				break;
			default:
				oldCardID = "FE0093";
				break;
			}
			this.isFactionUsed = false;
		}
		else if (revert == 0)
		{
			oldCardID = this.oldCardID;
		}
		this.UnregisterEventHandler();
		this.SetupCard(this.cardOwner.GetUserID(), all_CardManager.Cardmanager.GetCardInformation(oldCardID), null);
	}

	/// <summary>
	/// Also resets isFactionUsed, but only when a highlight was present.
	/// </summary>
	public void ReturnFactionHighlight()
	{
		if (this.factionHighlight != null)
		{
			ObjPoolManager.Manager.ReturnObject(this.factionHighlight, ObjectType.FX_FactionGlow, false);
			this.isFactionUsed = false;
			this.factionHighlight = null;
		}
	}

	/// <summary>
	/// Fades only the stat elements. Name, skill and race texts keep their alpha, so a face-down
	/// card can still show them under the back.
	/// </summary>
	public void FadeOutDetails(float time)
	{
		this.attackHpBack.DOFade(0f, time);
		this.attackHpBack2.DOFade(0f, time);
		this.attackIcon.DOFade(0f, time);
		this.healthIcon.DOFade(0f, time);
		this.costValueText.DOFade(0f, time);
		this.attackValueText.DOFade(0f, time);
		this.healthValueText.DOFade(0f, time);
		this.quantumIcon.DOFade(0f, time);
	}

	public void FadeInDetails(float time)
	{
		this.attackHpBack.DOFade(1f, time);
		this.attackHpBack2.DOFade(1f, time);
		this.attackIcon.DOFade(1f, time);
		this.healthIcon.DOFade(1f, time);
		this.costValueText.DOFade(1f, time);
		this.attackValueText.DOFade(1f, time);
		this.healthValueText.DOFade(1f, time);
		this.quantumIcon.DOFade(1f, time);
	}

	/// <summary>
	/// Paired with HideCardBack as RotateCard's tween callbacks. A zero duration makes the detail
	/// fade immediate.
	/// </summary>
	public void ShowCardBack()
	{
		this.cardBackRenderer.gameObject.SetActive(true);
		this.FadeOutDetails(0f);
	}

	public void HideCardBack()
	{
		this.cardBackRenderer.gameObject.SetActive(false);
		this.FadeInDetails(0f);
	}
}
