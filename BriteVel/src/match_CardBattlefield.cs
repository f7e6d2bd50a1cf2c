/*
 * Runs a card placed on the battlefield. It links the card model in the inherited card field to
 * the on-screen text, lights, gauge and effects, and turns input into attacks or support skills.
 * SetupCard subscribes to the static state, turn, scene and input events and loads the model.
 * OnEnable then runs the placement steps, which either call PlaceInBfFinished directly or queue a
 * summon effect first. Each turn change readies the card, updates its lights, expires
 * modifications and fills a supporter's gauge. Damage goes through DealDamageLogic and then
 * DealDamageVisuals, which queues the destruction that DestroyRoutine completes; DestroyCard and
 * ReturnToOwnersHand remove the handlers SetupCard added.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NorriFen;
using UnityEngine.UI;

/// <summary>
/// SetupCard subscribes this component to static events. UnregisterEventHandler must remove the
/// same handlers before the object goes away, and DestroyCard and ReturnToOwnersHand call it.
/// </summary>
public class match_CardBattlefield : match_Card {

    private int rarity;

    /// <summary>
    /// Checked in SetupCard: a starting Cost modification changes the model's current cost only
    /// while this value is above zero.
    /// </summary>
    public int cost;

    /// <summary>
    /// stunned is read in OnTurnChanged to turn the lights off instead of blinking on the owner's
    /// turn. The stun visuals follow the model through Stun and ApplyLatestState.
    /// </summary>
    [Header("Status")]
    public bool stunned;

    [Header("Images")]

    public SpriteRenderer skull;

    public SpriteRenderer damagedSprite;

    public GameObject selectedSprite;

    /// <summary>
    /// Show the model's current health and attack. UpdateHealthValueVisual and
    /// UpdateAttackValueVisual also tint them against the base values.
    /// </summary>
    public Text HealthValue, attackValue;

    public GameObject targetHighlight;

    /// <summary>
    /// Set in SetupCard only for Supporter cards whose support_id is not -1. It routes clicks and
    /// drags to the support skill, makes the gauge grow on each own turn and keeps the corner
    /// lights inactive.
    /// </summary>
    public bool supporterWithSkill;

    /// <summary>
    /// Prebuilt bars for gauge maxima 1 to 4. SetUpGaugeMeter activates the one that matches the
    /// max; SetGaugeBarOff treats the four as a set and deactivates them all when the first is
    /// assigned.
    /// </summary>
    public GameObject gauge1bar, gauge2bar, gauge3bar, gauge4bar;

    public SpriteRenderer[] cardLights;

    /// <summary>
    /// The active gauge bar. Each of its children is a gauge slot with a light at child index 1,
    /// which IncreseGaugeVisualIE turns on and ResetGaugeVisual turns off.
    /// </summary>
    private GameObject cardsOwnGaugeBar;

    private int skillEffectUsedInTurn, skillEffectValue;

    private GameObject cardExplosion;

    /// <summary>
    /// The looping skull fade built in Start. Auto-kill is off so it can be paused in OnTurnChanged
    /// and resumed later.
    /// </summary>
    private Sequence alphaPingPong;

    /// <summary>
    /// A running total fed by AddToTotalPreviewDamage.
    /// </summary>
    private int totalDmgPreview;

    private int tempTopDef, tempRightDef, tempBottomDef, tempLeftDef;

    /// <summary>
    /// The line container this card sits in. It is compared against the field controller's support
    /// and attacker lines to choose light, camouflage and notification behaviour.
    /// </summary>
    public BfCardContainer bfContainer;

    /// <summary>
    /// OnEnable runs its placement sequence only when this is true.
    /// </summary>
    public bool onBf;

    /// <summary>
    /// Read by OnDragEnd when this card is the attacker: an extra double attack FX action is queued
    /// before the destination is set. SetupCard and OnTurnChanged set it from the Special skill ID.
    /// </summary>
    public bool doubleAttack;

    public GameObject supportAnim;

    public GameObject stunAnim;

    /// <summary>
    /// DestroyRoutine waits frame by frame while this is true before it starts the defeat
    /// animation.
    /// </summary>
    public bool onShatter;

    public bool tanozukeSkilled;

    /// <summary>
    /// When true, PlayFlashSound postpones the flash effect by one second and clears this flag.
    /// </summary>
    public bool delayFlash;

    public GameObject camoEffect;

    /// <summary>
    /// Holds the endless light sequences created by BlinkLights; KillBlinkSequence kills them and
    /// clears the list.
    /// </summary>
    private List<Sequence> blinkSeqList = new List<Sequence>();

    /// <summary>
    /// Effect objects attached to the card, keyed by their pool type so RemoveEffectOnGameObject
    /// and DestroyEffectsOnCard can hand them back to the object pool.
    /// </summary>
    public List<KeyValuePair<ObjectType, GameObject>> effectsOnCard = new List<KeyValuePair<ObjectType, GameObject>>();

    private List<CardMod> cardModList = new List<CardMod>();

    /// <summary>
    /// Pooled description boxes shown on hover. HideDetails hides and clears them, and OnMouseEnter
    /// builds boxes only when the card has more skills than entries here.
    /// </summary>
    private List<GameObject> cardDescBox = new List<GameObject>();

    /// <summary>
    /// Gates the hover details. DisableDetails sets it to false when a drag starts on the card.
    /// </summary>
    private bool ShowDetails = true;

    /// <summary>
    /// Text tint for values above their base; debufColor on the next line is used for values below
    /// base.
    /// </summary>
    private Color bufColor = new Color(79.0f / 255.0f, 204.0f / 255.0f, 1, 1);
    private Color debufColor = new Color(1, 59.0f / 255.0f, 59.0f / 255.0f, 1);

    /// <summary>
    /// Reads and writes the model's gauge meter through its GAUGEMETER filter, so the value is
    /// stored in the model and not in this component.
    /// </summary>
    public int skillMeter
    {
        get
        {
            return card.GetCurrentValue(Card.FilterTypes.GAUGEMETER);
        }
        set
        {
            card.SetValueTo(value, filterType: Card.FilterTypes.GAUGEMETER);
        }
    }

    /// <summary>
    /// Builds a three-second skull fade loop that runs 1.5 s to transparent and 1.5 s back, repeats
    /// without end, and starts paused.
    /// </summary>
    void Start()
    {

        Color fadeOut = new Color(1, 1, 1, 0);
        Color fadeIn = new Color(1, 1, 1, 1);

        // Auto-kill is off so the paused sequence survives and can be played again; a killed
        // sequence could not be resumed.
        alphaPingPong = DOTween.Sequence().SetAutoKill(false);

        alphaPingPong.Append(skull.DOColor(fadeOut, 1.5f));
        alphaPingPong.Append(skull.DOColor(fadeIn, 1.5f));

        alphaPingPong.SetLoops(-1);

        alphaPingPong.Pause();

    }

    /// <summary>
    /// If the first bar is assigned, all four bars are deactivated together.
    /// </summary>
    void SetGaugeBarOff()
    {
        if(gauge1bar != null)
        {
            gauge1bar.SetActive(false);
            gauge2bar.SetActive(false);
            gauge3bar.SetActive(false);
            gauge4bar.SetActive(false);
        }
    }

    /// <summary>
    /// Runs each time the card is enabled on the battlefield while a game logic instance exists.
    /// The steps are: fade in, flash readiness, camouflage state, summon skill or placement events,
    /// then the placed scale and readiness visuals. The order matters: HasFlash turns the lights
    /// off before it decides whether to light them, and HasMoved reads the readiness that HasFlash
    /// may have just set.
    /// </summary>
    void OnEnable()
    {
        if (match_GameLogic.GameLogic != null && onBf)
        {
            FadeInCard();

            HasFlash();

            HasCamouflage();

            HasSummon();

            HasMoved();

            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Card Played has Special: " + card.HasCardSkill(Card.CardSkillType.Special));
        }
        
    }

    void FadeInCard()
    {
        this.GetComponent<Animator>().SetTrigger("FadeIn");
    }

    /// <summary>
    /// Fires the skill events for a card coming to rest: support line placement, summoning, and the
    /// general summon-or-placed event. It then registers this card's event skills with the skill
    /// controller. A card with PlacedType Invalid raises nothing. HasSummon calls this directly
    /// when there is no summon skill to run.
    /// </summary>
    public void PlaceInBfFinished(match_Card card)
    {
        if (all_GameSettings.GameSettings.debug)
        {
            Debug.Log("PlaceInBfFinished");
            Debug.Log("this.card.placedType " + this.card.placedType + " and has objectID " + this.card.cardObjectID);
        }
        if (this.card.placedType != Card.PlacedType.Invalid)
        {
            if (match_FieldController.fieldController.playerSupporterLine == this.bfContainer)
            {
                // set skill events for script skill from cards in own support line
                all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.CardPlacedInOwnSupport, card, -999, null);
            }
            else if (match_FieldController.fieldController.enemySupporterLine == this.bfContainer)
            {
                // The enemy support line raises the same CardPlacedInOwnSupport event type as the
                // player's own line.
                all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.CardPlacedInOwnSupport, card, -999, null);
            }

            // Only summoned cards also raise UnitSummoned.
            if (this.card.placedType == Card.PlacedType.Summoned)
            {
                all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.UnitSummoned, this, -999, null);
                Debug.Log("<b><color=#ff0000>" + this.card.cardname + " has been summoned </color></b>");
            }

            all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.EnemyUnitSummonOrPlaced, this, -999, null);


            if (this.card.HasCardSkill(Card.CardSkillType.Special) && this.card.GetCardSkill(Card.CardSkillType.Special) != null)
            {
                Debug.Log("eventType: " + this.card.GetCardSkill(Card.CardSkillType.Special).skillType);
                Debug.Log("Card HasEventSkill: " + HasEventSkill());
                // Event skills of type OwnNumberOfQuantum and NumberOfUnitsInPlay are not added to
                // the controller here; the other entries of cardsEventSkills are. SetupCard fills
                // that list from the card's skill_event_type entry.
                if (HasEventSkill())
                {
                    for (int i = 0; i < cardsEventSkills.Count; i++)
                    {
                        if(cardsEventSkills[i].eventType != SkillEventType.OwnNumberOfQuantum && cardsEventSkills[i].eventType != SkillEventType.NumberOfUnitsInPlay)
                        {
                            all_SkillController.Skillcontroller.AddEventSkill(cardsEventSkills[i]);
                        }
                    }
                }
            }
        }
    }

    void OnSpellActivation(int skillID)
    {

    }

    /// <summary>
    /// Subscribed to every game state change. The model drops the modifications that have expired
    /// at the current turn count and returns them, and only those get their visuals reverted.
    /// </summary>
    public void OnStateChanged(GameStates currentGameState)
    {
        List<Card.CardModification> cardMods = card.CheckResetCardMod(match_GameStateMachine.GamestateMachine.GetCurrentNumberOfTurns());
        CheckCardModVisualsToRevert(cardMods);
    }

    /// <summary>
    /// Only the Stun case does visual work. It returns the stun effect to the pool, stops the stun
    /// sound and clears stunAnim so a later Stun can create a fresh effect. The other modification
    /// kinds pass through unchanged.
    /// </summary>
    void CheckCardModVisualsToRevert(List<Card.CardModification> modList)
    {
        foreach (Card.CardModification cardMod in modList)
        {
            switch (cardMod)
            {
                case Card.CardModification.AttackDown:
                    {

                        break;

                    }
                case Card.CardModification.Hp:
                    {

                        break;
                    }
                case Card.CardModification.Stun:
                    {
                        if (stunAnim != null)
                        {
                            RemoveEffectOnGameObject(ObjectType.FX_Stun);
                            all_SoundController.SoundController.StopTempSfxSourceIE(SFX.Stun);
                            stunAnim = null;
                        }
                        break;
                    }
                case Card.CardModification.AttackUp:
                    {

                        break;
                    }
                case Card.CardModification.Cost:
                    {

                        break;
                    }
                case Card.CardModification.CamouflageOnOff:
                    {
                        break;
                    }
                default:
                    {

                        break;
                    }
            }
        }

    }

    /// <summary>
    /// Starts an action when the local player, on their own turn, presses this card. An attacker
    /// opens the action line and begins looking for an attack target. A supporter with a full gauge
    /// selects its support skill. In other cases a notification explains why nothing happens.
    /// </summary>
    private void OnDragStart(GameObject hitGameObject)
    {
        if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
        {
            // Goes ahead when no drag is running, or when one is running while the game logic is
            // looking for a target. Otherwise the card moves to layer 2, Unity's Ignore Raycast
            // layer, so raycasts from the ongoing drag pass through it.
            if (!all_TouchController.drag || (all_TouchController.drag && match_GameLogic.GameLogic.lookingForTarget))
            {
                if (hitGameObject != null)
                {
                    // Back on the Default layer so the card can be hit as a drop target.
                    this.gameObject.layer = 0;
                    if (hitGameObject == this.gameObject && cardOwner == all_PlayerController.localPlayer)
                    {
                        // Only a ready, unstunned card acts. For the other cases the else-if chain
                        // below picks one notification, checked in this order: not ready and
                        // stunned; not ready and not ready to defend; stunned; supporter; anything
                        // else.
                        if (card.IsReadyToUse() && !card.IsStunned())
                        {
                            if (all_GameSettings.GameSettings.debug)
                                Debug.Log(card.GetCardname() + " is ready to use");
                            // An attacker starts targeting only when no skill is currently
                            // selected in the skill controller.
                            if (card.cardType == Card.CardType.Attacker && all_SkillController.Skillcontroller.selectedSkillGameObject == null)
                            {
                                if (all_GameSettings.GameSettings.debug)
                                    Debug.Log("CALLED HERE!!!!!!!!!!!!!!!");
                                match_UiController.controller.ShowActionLine(this.gameObject);
                                // Sets the selected card, the origin object ID and the targeting
                                // flag together. OnDragEnd later reads actionOrigin to find the
                                // attacker.
                                all_SoundController.SoundController.loopingSfxSource.Play();
                                cardOwner.GetSessionInfo().SetCurrentSelectedCard(this.gameObject);
                                match_GameLogic.GameLogic.SetOrigin(card.GetCardObjectID(), this);
                                match_GameLogic.GameLogic.SetLookingForAttackTarget(true);
                            }
                            else if (supporterWithSkill && IsGaugeReady())
                            {
                                if (all_GameSettings.GameSettings.debug)
                                    Debug.Log("support_id is " + support_id);
                                cardOwner.GetSessionInfo().SetCurrentSelectedCard(this.gameObject);
                                all_SkillController.Skillcontroller.SkillSelected(card.GetCardSkill(Card.CardSkillType.Support).skillID, this, null, -999, null);
                            }
                            else if (!supporterWithSkill)
                            {
                                match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsNotSupporter);
                            }
                            else if (!IsGaugeReady())
                            {
                                match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsNotReadyYet);
                            }
                        }
                        else if (!card.IsReadyToUse() && card.IsStunned())
                        {
                            match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.InsufficientQuantum);
                        }
                        else if (!card.IsReadyToUse() && !card.IsReadyToDefend())
                        {
                            // IsMoved is shown only while the not-ready overlay is visible;
                            // otherwise this branch shows nothing.
                            if (notReadyToUseRenderer.gameObject.activeSelf)
                                match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsMoved);
                        }
                        else if (card.IsStunned())
                        {
                            match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsStunned);
                        }
                        else if (card.cardType == Card.CardType.Supporter)
                        {
                            match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsNotSupporter);
                        }
                        else
                        {
                            match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsNotReadyYet);
                        }
                    }
                    // Suppresses hover details for the rest of the drag. Most paths in OnDragEnd
                    // turn them back on.
                    DisableDetails(false);
                }
            }
            else
            {
                this.gameObject.layer = 2;
            }
        }
    }

    /// <summary>
    /// Handles a drop. If the raycast result's parent is this card and a non-artefact card is
    /// selected, an enemy card with health left becomes the attack destination of the current
    /// action origin.
    /// </summary>
    void OnDragEnd(GameObject rayCastResults)
    {

        this.gameObject.layer = 0;
        if (GetParent(rayCastResults) == this.gameObject)
        {
            if (all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj() != null)
            {
                if (!all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_Card>().isArtefact)
                {
                    if (match_GameLogic.GameLogic.lookingForTarget)
                    {
                        this.gameObject.layer = 0;
                    }

                    // Dropping the local player's own selected card back onto itself during their
                    // turn does nothing.
                    if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer && this.gameObject == all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj())
                    {
                    }
                    else if (this.card.currentHealth > 0 && match_GameLogic.GameLogic.actionOrigin != null)
                    {
                        match_Card attacker = match_GameLogic.GameLogic.actionOrigin.cardObj;

                        // Attacks are accepted only against a card with a different owner.
                        if (attacker.cardOwner != this.cardOwner)
                        {
                            // A double-attack attacker first queues a Skill action that plays the
                            // double attack FX for the attacker's object ID. That action is
                            // therefore in the queue before SetDestination runs.
                            if (attacker != null && attacker.GetComponent<match_CardBattlefield>() != null && attacker.GetComponent<match_CardBattlefield>().doubleAttack)
                            {
                                SkillStruct doubleAttackSkill = new SkillStruct();
                                doubleAttackSkill.objectiveObjectID = attacker.card.GetCardObjectID();
                                ActionController.controller.AddUserAction(new UserAction(ActionTypes.Skill, new ActionParticipant(all_SkillController.Skillcontroller.MakeDoubleAttackFX, doubleAttackSkill), all_PlayerController.localPlayer.GetUserID(), false), "match_CardBattlefield:208");
                            }

                            match_GameLogic.GameLogic.SetDestination(card.GetCardObjectID(), this, "match_CardBattlefield:186");
                        }
                    }
                    DisableDetails(true);
                }
                else
                {
                    DisableDetails(true);
                }
            }
        }
        else
        {
            DisableDetails(true);
        }
    }

    /// <summary>
    /// Refreshes the card when a turn begins. On the owner's turn the card becomes ready, and its
    /// lights show its state: steady in a support line, off when stunned, blinking otherwise. On
    /// the opponent's turn the lights stay steady. Expired modifications are then cleared, and a
    /// skill supporter gains one gauge point per own turn.
    /// </summary>
    public void OnTurnChanged(all_Player currentActivePlayer)
    {
        tanozukeSkilled = false;

        SetIsDisable(false);
        if (currentActivePlayer == cardOwner)
        {
            SetAsReady();

            if (match_FieldController.fieldController.playerSupporterLine == this.bfContainer || match_FieldController.fieldController.enemySupporterLine == this.bfContainer)
            {
                TurnLightsOn();
            }
            else if (stunned)
            {
                TurnLightsOff();
            }
            else
            {
                BlinkLights();
            }
        }
        else // rest all lights off
        {
            TurnLightsOn();
        }
        // Runs after the lights are set, so expiry is checked on every turn change, for either
        // player's turn.
        CheckResetCardMod();

        if (currentActivePlayer != cardOwner)
        {
            alphaPingPong.Pause();
            SetIsDisable(false);
            skull.gameObject.SetActive(false);
        }
        else if (supporterWithSkill)
        {
            // Example: a supporter with max 3 that starts from 0 fills after three of its owner's
            // turns, and IncreseGauge then shows the support animation.
            IncreseGauge();
        }

        // Checked on every turn, so doubleAttack is set again for a card whose Special skill ID is
        // 24; nothing here clears it.
        if (this.card.HasCardSkill(Card.CardSkillType.Special) && this.card.GetCardSkill(Card.CardSkillType.Special).skillID == 24)
        {
            doubleAttack = true;
        }

    }

    /// <summary>
    /// Applies damage to the model only; DealDamageVisuals handles the text and the death. Health
    /// can drop below zero here, e.g. 2 health and 3 damage leave -1. The health change event
    /// receives the negated damage.
    /// </summary>
    public void DealDamageLogic(int value)
    {
        if (all_GameSettings.GameSettings.debug)
        {
            Debug.Log("card.currentHealth " + this.card.currentHealth);
            Debug.Log("value " + value);
        }

        card.currentHealth -= value;

        if (all_GameSettings.GameSettings.debug)
            Debug.Log(this.card.currentHealth);

        all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.CardHealthChange, this, -value, null);
    }

    /// <summary>
    /// Three 0.1 s shakes one after another, about 0.3 s in all.
    /// </summary>
    IEnumerator ShakeCard()
    {
        transform.DOShakePosition(0.1f, 0.1f, 10);
        yield return new WaitForSeconds(0.1f);

        transform.DOShakePosition(0.1f, 0.1f, 10);
        yield return new WaitForSeconds(0.1f);

        transform.DOShakePosition(0.1f, 0.1f, 10);
        yield return new WaitForSeconds(0.1f);

    }

    /// <summary>
    /// Registered as an effect so DealDamageVisuals can return it to the pool when the halo is
    /// spent.
    /// </summary>
    void AddHaloEffect()
    {
        this.AddEffectOnGameObject(all_SkillController.Skillcontroller.InstantiateEffectOnCard(this.gameObject, ObjectType.FX_FeatherFollower_Halo, true), ObjectType.FX_FeatherFollower_Halo);
    }

    /// <summary>
    /// Shows the current health and resolves a kill. A card at or below zero whose dead visuals are
    /// not yet marked is set to 0. If it has a Halo skill, the halo saves it at 1 health and is
    /// removed; otherwise its destroy actions are queued. Example: -1 health after DealDamageLogic
    /// is shown as 0 and, without Halo, queues the destruction once.
    /// </summary>
    public void DealDamageVisuals(bool shakeCard = false)
    {
        Debug.Log("DealDamageVisuals");

        if (shakeCard)
        {
            try
            {
                StartCoroutine(ShakeCard());
            }
            catch
            {
                Debug.Log("Probably Aldavel error");
            }
        }

        // Negative health is not written here; the death branch below writes 0 instead.
        if (card.currentHealth >= 0)
        {
            HealthValue.text = this.card.currentHealth.ToString();
        }

        if (all_GameSettings.GameSettings.debug)
            Debug.Log("DealDamageVisuals card.currentHealt " + card.currentHealth);
        // The dead-visuals flag makes this branch run at most once until the flag is cleared. The
        // Halo path clears it so the card can die later.
        if (card.currentHealth <= 0 && !card.IsCardDeadVisualsShowing())
        {
            card.SetCardDeadVisuals(true);

            card.currentHealth = 0;
            HealthValue.text = this.card.currentHealth.ToString();

            if (card.HasCardSkill(Card.CardSkillType.Halo))
            {
                this.RemoveEffectOnGameObject(ObjectType.FX_FeatherFollower_Halo);
                Debug.Log("has halo");
                card.isCardDeadVisuals = false;
                card.RemoveCardSkill(Card.CardSkillType.Halo);
                card.currentHealth = 1;
                HealthValue.text = this.card.currentHealth.ToString();
            }
            else
            {
                Debug.Log("goign to die");

                StopInGameIdleAnim();

                // Death events and actions are raised only on the path without Halo.
                all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.BioSerumUnit, this, -999, null);

                Debug.Log("card.IsCardDeadVisualsShowing() " + card.IsCardDeadVisualsShowing());

                List<UserAction> destroyActionList = new List<UserAction>();

                // A Defeat skill puts its FX action ahead of the destroy action in the same list,
                // with this card as both origin and objective.
                if (card.GetCardSkill(Card.CardSkillType.Defeat) != null)
                {
                    cardOwner.GetSessionInfo().SetCurrentSelectedCard(this.gameObject);
                    SkillStruct shatterSkill = new SkillStruct();
                    shatterSkill.objectiveObjectID = match_FieldController.fieldController.GetIdFromObject(this.gameObject);
                    shatterSkill.originObjectID = match_FieldController.fieldController.GetIdFromObject(this.gameObject);
                    shatterSkill.skillID = this.gameObject.GetComponent<match_Card>().defeat_id;
                    if (all_GameSettings.GameSettings.debug)
                        Debug.Log("added Fx shatter to actionlist");
                    destroyActionList.Add(new UserAction(ActionTypes.Skill, new ActionParticipant(all_SkillController.Skillcontroller.MakeDefeatFX, shatterSkill), all_PlayerController.localPlayer.GetUserID(), true));
                }

                // Counts a pending death; DestroyRoutine decrements the count once the card is
                // gone.
                ActionController.controller.deathCount++;

                destroyActionList.Add(new UserAction(ActionTypes.DestroyCard, new ActionParticipant(this.card.GetCardObjectID(), this), all_PlayerController.localPlayer.GetUserID(), false));

                // Both actions go to the action controller as one list through
                // AddDestroyAtCurrent.
                ActionController.controller.AddDestroyAtCurrent(destroyActionList);


                if (all_GameSettings.GameSettings.debug)
                    Debug.Log("<b><color=#ff0000>Add destroy of</color></b> " + card.GetCardname());
            }
        }
    }

    /// <summary>
    /// Overwrites the model with an incoming card state. Stats and readiness are copied, stun is
    /// applied or reverted to match, the text is refreshed, and the gauge is moved toward the
    /// incoming value.
    /// </summary>
    public void ApplyLatestState(Card cardState)
    {
        card.currentHealth = cardState.currentHealth;
        card.currentAttack = cardState.currentAttack;
        card.currentCost = cardState.currentCost;
        card.currentMaxHealth = cardState.currentMaxHealth;
        card.doubleAttack = cardState.doubleAttack;

        card.SetCardReady(cardState.IsReadyToUse());
        card.SetCardReadyToDefend(cardState.IsReadyToDefend());

        // Stun is reconciled through the model's own calls. A newly stunned card is stunned at the
        // current turn count, and a cleared stun also drops its effect.
        if (cardState.IsStunned() && !card.IsStunned())
        {
            card.Stun(match_GameStateMachine.GamestateMachine.GetCurrentNumberOfTurns());
        }
        else if (!cardState.IsStunned() && card.IsStunned())
        {
            card.RevertStunned();
            RemoveEffectOnGameObject(ObjectType.FX_Stun);
            stunAnim = null;
        }

        UpdateAttackValueVisual();
        UpdateHealthValueVisual();

        // A gauge of zero or less resets the gauge; otherwise the difference is passed to
        // IncreseGauge. Example: incoming 3 and local 1 add 2, which IncreseGauge applies only
        // while the local gauge is below its max.
        if (cardState.currentGaugeMeter <= 0) // if card was stunned by attack from card with gauge skill
        {
            ResetGauge();
        }
        else
        {
            IncreseGauge(cardState.currentGaugeMeter - card.currentGaugeMeter);
        }
    }

    /// <summary>
    /// Counts as full only when current and max are exactly equal.
    /// </summary>
    bool IsGaugeReady()
    {
        return (card.currentGaugeMeterMax == card.currentGaugeMeter);
    }

    /// <summary>
    /// The same expiry check as OnStateChanged, but the returned list is ignored, so no visuals are
    /// reverted here.
    /// </summary>
    public void CheckResetCardMod()
    {
        card.CheckResetCardMod(match_GameStateMachine.GamestateMachine.GetCurrentNumberOfTurns());
    }

    /// <summary>
    /// Passes the current turn count to the model together with the duration and value.
    /// </summary>
    public void AddCardMod(Card.CardModification cardMod, int duration, int value)
    {
        card.AddCardModification(cardMod, match_GameStateMachine.GamestateMachine.GetCurrentNumberOfTurns(), duration, value);
    }

    /// <summary>
    /// Changes only this component's owner reference; the model is not touched.
    /// </summary>
    public void OwnerChange(all_Player newOwner, int turns)
    {

        cardOwner = newOwner;
    }

    /// <summary>
    /// Stuns the model at the current turn and dims the lights. The stun effect and sound are
    /// created only when none is active, so repeated stuns do not stack effects.
    /// </summary>
    public void Stun()
    {
        card.Stun(match_GameStateMachine.GamestateMachine.GetCurrentNumberOfTurns());

        TurnLightsOff();

        if (stunAnim == null)
        {
            // initiate thunder
            stunAnim = all_SkillController.Skillcontroller.InstantiateEffectOnCard(this.gameObject, ObjectType.FX_Stun, true);
            AddEffectOnGameObject(stunAnim, ObjectType.FX_Stun);
            all_SoundController.SoundController.PlaySfx(SFX.Stun);
        }

    }

    public void AttackBuffPermanent(int value)
    {
        card.AttackBuffPermanent(value);
    }

    /// <summary>
    /// Clamps to max health. Example: 3 of 5 healed by 4 gives 5; healed by 1 gives 4.
    /// </summary>
    public void HealCard(int value)
    {
        if (card.currentHealth + value > card.currentMaxHealth)
        {
            card.currentHealth = card.currentMaxHealth;
        }
        else
        {
            card.currentHealth += value;
        }
        all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.CardHealthChange, this, -999, null);
    }

    /// <summary>
    /// Unlike HealCard, this is not capped by max health and raises no health change event.
    /// </summary>
    public void OverHealCard(int value)
    {
        card.currentHealth += value;
    }

    public void RiseCardMaxHP(int value)
    {

    }

    public void AttackedCard(int value, bool rangeAttack, string attackerID, bool preCalculate = false, bool resetPreview = false)
    {
        if (attackerID != cardOwner.GetUserID())
        {
        }

    }

    public void AttackerAnimCast(int fieldID)
    {

    }

    /// <summary>
    /// Starts the red damage flash and spawns a new attack effect at the card's position.
    /// </summary>
    public void ShowAttackEffect()
    {
        StartCoroutine(DamagedLayerAnimIE());
        GameObject effect = Instantiate(Resources.Load("BattlefieldAssets/AttackEffect", typeof(GameObject))) as GameObject;
        effect.transform.position = this.transform.position;
    }

    public void AddToTotalPreviewDamage(int value)
    {
        totalDmgPreview += value;
    }



    /// <summary>
    /// Fades the damage overlay from red to fully transparent red over 0.5 s, then hides it.
    /// Example: at 0.25 s the lerp factor is 0.5, so the alpha is 0.5.
    /// </summary>
    IEnumerator DamagedLayerAnimIE()
    {

        damagedSprite.gameObject.SetActive(true);
        Color endColor = new Color(1, 0, 0, 0);
        float animTime = 0.5f;
        float timer = 0;
        damagedSprite.color = Color.red;
        while (timer < animTime)
        {
            timer += Time.deltaTime;
            damagedSprite.color = Color.Lerp(Color.red, endColor, timer / animTime);
            yield return null;
        }
        damagedSprite.color = endColor;
        damagedSprite.gameObject.SetActive(false);

        yield return null;
    }

    private void OnSceneWillChange()
    {
        UnregisterEventHandler();
    }

    /// <summary>
    /// Starts the defeat routine and then unsubscribes at once, so the card stops reacting to
    /// turns, state changes and input while the routine plays out.
    /// </summary>
    public void DestroyCard()

    {
        if (all_GameSettings.GameSettings.debug)
            Debug.Log("Destroy: " + card.GetCardname());

        try
        {
            StartCoroutine(DestroyRoutine());
        }
        catch
        {
            Debug.Log("Probably Aldavel error");
        }

        UnregisterEventHandler();
    }

    /// <summary>
    /// Removes exactly the handlers that SetupCard adds. The two lists must stay in step, or a
    /// removed card keeps receiving static events.
    /// </summary>
    public override void UnregisterEventHandler()
    {
        match_GameStateMachine.OnGameStateChanged -= OnStateChanged;
        match_GameStateMachine.OnTurnChanged -= OnTurnChanged;

        all_SceneController.OnSceneWillChange -= OnSceneWillChange;

        all_TouchController.OnDragStart -= OnDragStart;
        all_TouchController.OnDragEndObj -= OnDragEnd;
        all_TouchController.OnMouseClick -= OnMouseClick;
    }

    /// <summary>
    /// Hides the hover boxes, corner lights, gauge bars and not-ready overlay, and returns the
    /// attached effects to the pool.
    /// </summary>
    void TurnOffComponentsForDefeat()
    {
        HideDetails();
        SetLightsInActive();
        SetGaugeBarOff();
        notReadyToUseRenderer.gameObject.SetActive(false);
        DestroyEffectsOnCard();
    }

    /// <summary>
    /// Waits for any shatter to finish and plays Defeat. After 0.2 s it removes the card from the
    /// field. After another 0.55 s it completes the bookkeeping: graveyard entry, event skill
    /// removal, deathCount decrement, DestroyActionDone and the UnitDied event. The decrement pairs
    /// with the increment in DealDamageVisuals.
    /// </summary>
    IEnumerator DestroyRoutine()
    {
       while(onShatter)
        {
            yield return null;
        }
        TurnOffComponentsForDefeat();
        if (GetComponent<Animator>() != null)
            GetComponent<Animator>().SetTrigger("Defeat");
        yield return new WaitForSeconds(0.2f);
        match_FieldController.fieldController.RemoveCardFromBattlefield(this);
        yield return new WaitForSeconds(0.55f);

        if (supporterWithSkill)
        {
            supportAnim.SetActive(false);
        }
        match_FieldController.fieldController.DestroyedCard(this);

        AddCardToGraveyard();

        if (card.GetCardSkill(Card.CardSkillType.Special) != null)
        {
            // Event skills are removed only for cards with a Special skill.
            all_SkillController.Skillcontroller.RemoveFromEventSkill(this);
        }

        ActionController.controller.deathCount--;
        Debug.Log("<b><color=#ff0000>deathCount-- of card " + cardName + "</color></b>");
        // The action controller is signalled only after the graveyard and the event skill list are
        // updated.
        ActionController.controller.DestroyActionDone();

        all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.UnitDied, this, -999, null);
    }

    public void DestroyCardFromAnimator()
    {
        HideDetails();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Builds a fresh model from the card's catalogue information, so damage and modifications are
    /// not carried into the graveyard. Type, placement and object ID are kept.
    /// </summary>
    public void AddCardToGraveyard()
    {
        Card temp = new Card();
        temp.SetupCard(all_CardManager.Cardmanager.GetCardInformation(card.GetCardID()), card.cardOwnerID, card.placedType, cardType: card.cardType);
        temp.cardType = card.cardType;
        temp.SetCardObjectID(card.GetCardObjectID());
        cardOwner.GetSessionInfo().PutToGraveyard(temp);
    }

    /// <summary>
    /// Hides the card's first child and heals by the base HP, which HealCard caps at max. After 0.7
    /// s it spawns the revive animation; 0.25 s later it shows the card again and makes it ready.
    /// </summary>
    IEnumerator ReviveRoutine()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        HealCard(card.GetBaseValue(Card.FilterTypes.HP));
        UpdateHealthValueVisual();
        yield return new WaitForSeconds(0.7f);
        GameObject healExplosion = (GameObject)Instantiate(Resources.Load("SkillAnimations/card_Reviving", typeof(GameObject)));
        yield return new WaitForSeconds(0.25f);
        transform.GetChild(0).gameObject.SetActive(true);
        SetAsReady();
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Prepares a card being put on the battlefield. It subscribes to state, turn, scene and input
    /// events and takes a new object ID. It applies an optional starting modification, picks the
    /// owner by user ID, loads the catalogue data into the model through SetInfo, and sets up the
    /// gauge for skill supporters.
    /// </summary>
    public override void SetupCard(string userID, string cardID, Card.CardType cardType, Card.PlacedType placedType, CardMod cardmod = null)
    {
        match_GameStateMachine.OnGameStateChanged += OnStateChanged;
        match_GameStateMachine.OnTurnChanged += OnTurnChanged;
        all_SceneController.OnSceneWillChange += OnSceneWillChange;

        all_TouchController.OnDragStart += OnDragStart;
        all_TouchController.OnDragEndObj += OnDragEnd;
        all_TouchController.OnMouseClick += OnMouseClick;

        card.SetCardObjectID(match_GameLogic.GameLogic.GetNextCardObjectID());

        card.cardType = cardType;

        if (cardmod != null)
        {
            // The modification is recorded in the model and then applied to the current stats for
            // Cost, AttackUp and Hp; other kinds are only recorded. A Cost mod subtracts its
            // value, e.g. 4 minus 1 gives 3.
            card.AddCardModification(cardmod);

            switch (cardmod.modType)
            {
                case Card.CardModification.Cost:
                    {
                        if (cost > 0)
                        {
                            card.currentCost -= cardmod.value;
                        }
                        break;
                    }
                case Card.CardModification.AttackUp:
                    {
                        card.currentAttack += cardmod.value;
                        break;
                    }
                case Card.CardModification.Hp:
                    {
                        card.currentMaxHealth += cardmod.value;
                        break;
                    }
                default:
                    break;
            }
        }

        // The owner must be known before SetInfo, which passes the owner's user ID to the model.
        if (all_PlayerController.PlayerController.GetLocalPlayer().GetUserID() == userID)
        {
            cardOwner = all_PlayerController.localPlayer;
        }
        else
        {
            cardOwner = all_PlayerController.opponentPlayer;
        }

        cardExplosion = (GameObject)Resources.Load("CardExplosion", typeof(GameObject));

        // A newly placed or summoned card starts not ready; PlacedType Invalid skips this.
        if (card.placedType != Card.PlacedType.Invalid)
        {
            SetAsNotReady();
        }

        SetIsDisable(false);
        
        skull.gameObject.SetActive(false);

        SetGaugeBarOff();

        Dictionary<string, object> cardReference = new Dictionary<string, object>();

        // An empty cardID leaves the dictionary empty, so SetInfo is skipped and the
        // missing-information message is logged.
        if (cardID != string.Empty)
        {
            Debug.Log("Get cardinfo for: " + cardID);
            cardReference = all_CardManager.Cardmanager.GetCard(cardID);
        }


        if (cardReference.Count > 0)
        {
            SetInfo(cardReference, placedType, cardType);
        }
        else
        {
            Debug.Log("<color=#ff0000>Missing card information</color>");
        }
        // Must follow SetInfo, which fills support_id from the model's Support skill or sets it to
        // -1.
        if (cardType == Card.CardType.Supporter && support_id != -1)
        {
            Debug.Log("is support");
            SetUpGaugeMeter();
            Debug.Log(card.currentGaugeMeterMax + " is the currentGaugeMeterMax");
            supporterWithSkill = true;
            SetLightsInActive();
        }

        object skilltype;
        // A skill_event_type entry other than -1 becomes an EventSkill tied to the Special skill's
        // ID. This line reads the Special skill, so such cards are expected to have one.
        // PlaceInBfFinished later hands these entries to the skill controller.
        if (cardReference.TryGetValue("skill_event_type", out skilltype) && Convert.ToInt32(skilltype) != -1)
        {
            eventSkillType = (SkillEventType)Convert.ToInt32(skilltype);
            cardsEventSkills.Add(new EventSkill(eventSkillType, this, card.GetCardSkill(Card.CardSkillType.Special).skillID));
        }

        if (this.card.HasCardSkill(Card.CardSkillType.Special) && this.card.GetCardSkill(Card.CardSkillType.Special).skillID == 24)
        {
            doubleAttack = true;
        }
    }

    /// <summary>
    /// Picks the gauge bar that matches a max of 1 to 4 and activates it. A max outside that range
    /// selects no bar here.
    /// </summary>
    void SetUpGaugeMeter()
    {
        if (card.currentGaugeMeterMax == 1)
        {
            gauge1bar.SetActive(true);
            cardsOwnGaugeBar = gauge1bar;
        }
        else if (card.currentGaugeMeterMax == 2)
        {
            gauge2bar.SetActive(true);
            cardsOwnGaugeBar = gauge2bar;
        }
        else if (card.currentGaugeMeterMax == 3)
        {
            gauge3bar.SetActive(true);
            cardsOwnGaugeBar = gauge3bar;

        }
        else if (card.currentGaugeMeterMax == 4)
        {
            gauge4bar.SetActive(true);
            cardsOwnGaugeBar = gauge4bar;
        }

        cardsOwnGaugeBar.SetActive(true);
    }

    /// <summary>
    /// Adds to the gauge only while it is below max, and starts the slot lights from the old value.
    /// Whenever the gauge is full afterwards, the support animation is shown and BlinkLights is
    /// called, which for skill supporters stops blinking and hides the lights.
    /// </summary>
    void IncreseGauge(int value = 1)
    {
        if (card.currentGaugeMeter < card.currentGaugeMeterMax)
        {
            int gaugeStatusFromBefore = card.currentGaugeMeter; // check if full
            card.IncreaseGaugeMeter(value);
            StartCoroutine(IncreseGaugeVisualIE(gaugeStatusFromBefore));
        }

        if (card.currentGaugeMeter == card.currentGaugeMeterMax)
        {
            supportAnim.SetActive(true);
            BlinkLights();
        }
    }

    /// <summary>
    /// Lights one slot per frame, from the old value up to the current one. Example: old 1 and
    /// current 3 turn on slot 1, then slot 2, over two frames. Each pass also starts a flicker on
    /// the active slot lights and, once the gauge is full, tints them to the parsed color.
    /// </summary>
    IEnumerator IncreseGaugeVisualIE(int oldGaugeStatus)
    {
        while (oldGaugeStatus < card.currentGaugeMeter)
        {
            cardsOwnGaugeBar.transform.GetChild(oldGaugeStatus).GetChild(1).gameObject.SetActive(true);
            foreach (Transform child in cardsOwnGaugeBar.transform)
            {
                Sequence tempSec = DOTween.Sequence();
                if (child.gameObject.activeInHierarchy)
                {
                    var lightSprite = child.GetChild(1).GetComponent<SpriteRenderer>();
                    tempSec.Append(lightSprite.DOFade(1, 0.2f)).Append(lightSprite.DOFade(0.75f, 0.08f)).Append(lightSprite.DOFade(1, 0.08f)).Append(lightSprite.DOFade(0.75f, 0.08f)).Append(lightSprite.DOFade(1, 0.08f)).Append(lightSprite.DOFade(0.75f, 0.08f)).Append(lightSprite.DOFade(1, 0.08f));
                }
                var tempColor = new Color();
                if (card.currentGaugeMeter == card.currentGaugeMeterMax && ColorUtility.TryParseHtmlString("#7EFF5DFF", out tempColor))
                {
                    tempSec.Append(child.GetChild(1).GetComponent<SpriteRenderer>().DOColor(tempColor, 0.5f));
                }
            }
            oldGaugeStatus += 1;
            yield return null;
        }
    }

    /// <summary>
    /// Only skill supporters have a gauge to reset. The model is reset first, then the slot lights.
    /// </summary>
    public void ResetGauge()
    {
        if (supporterWithSkill)
        {
            card.ResetSkillMeter();
            ResetGaugeVisual();
        }
    }

    /// <summary>
    /// Turns off each slot light, drops its alpha to 0 at once and restores its parsed base color,
    /// then hides the support animation.
    /// </summary>
    void ResetGaugeVisual()
    {
        foreach (Transform child in cardsOwnGaugeBar.transform)
        {
            child.GetChild(1).gameObject.SetActive(false);
            child.GetChild(1).GetComponent<SpriteRenderer>().DOFade(0, 0f);
            var tempColor = new Color();
            if (ColorUtility.TryParseHtmlString("#FFB15DFF", out tempColor))
            {
                child.GetChild(1).GetComponent<SpriteRenderer>().color = tempColor;
            }
        }
        supportAnim.SetActive(false);
    }

    /// <summary>
    /// Loads the catalogue data into the model and copies IDs, name, race, rarity and stats into
    /// the base fields. A missing skill sets its ID to -1. The text is then refreshed and the card
    /// is registered with the field controller for its owner.
    /// </summary>
    void SetInfo(Dictionary<string, object> cardReference, Card.PlacedType placedType, Card.CardType cardType)
    {
        String icon = all_GameConstants.GameConstants.GetIconPath(IconSprite.Status_Icon);

        card.SetupCard(cardReference, cardOwner.GetUserID(), placedType, cardType, true);
        card.SetGameObjectInstanceID(this.gameObject.GetInstanceID());

        currentAttack = card.GetCurrentValue(Card.FilterTypes.DMG);
        currentHealth = card.GetCurrentValue(Card.FilterTypes.HP);

        // The battlefield picture is loaded from Resources under BfCardPics, named bf_ followed by
        // the card ID.
        cardPictureRenderer.sprite = Resources.Load<Sprite>("BfCardPics/bf_" + card.GetCardID());

        cardID = card.GetCardID();
        securityCardID = card.GetCardSecID();

        raceType = card.race;
        cardRarity = card.rarity;
        cardName = card.GetCardname();


        if (card.HasCardSkill(Card.CardSkillType.Summon))
        {
            summon_id = card.GetCardSkill(Card.CardSkillType.Summon).skillID;
        }
        else
        {
            summon_id = -1;
        }

        if (card.HasCardSkill(Card.CardSkillType.Support))
        {
            support_id = card.GetCardSkill(Card.CardSkillType.Support).skillID;
        }
        else
        {
            support_id = -1;
        }

        if (card.HasCardSkill(Card.CardSkillType.Defeat))
        {
            defeat_id = card.GetCardSkill(Card.CardSkillType.Defeat).skillID;
        }
        else
        {
            defeat_id = -1;
        }

        if (card.HasCardSkill(Card.CardSkillType.Special))
        {
            special_id = card.GetCardSkill(Card.CardSkillType.Special).skillID;
        }
        else
        {
            special_id = -1;
        }

        originAttack = card.GetBaseValue(Card.FilterTypes.DMG);
        currentAttack = card.GetCurrentValue(Card.FilterTypes.DMG);
        originCost = card.GetBaseValue(Card.FilterTypes.COST);
        currentCost = card.GetCurrentValue(Card.FilterTypes.COST);
        originHealth = card.GetBaseValue(Card.FilterTypes.HP);
        currentHealth = card.GetCurrentValue(Card.FilterTypes.HP);

        originMaxSkillMeter = card.GetBaseValue(Card.FilterTypes.GAUGEMETERMAXorigin);
        currentSkillMeter = card.GetCurrentValue(Card.FilterTypes.GAUGEMETER);

        UpdateAttackValueVisual();
        UpdateHealthValueVisual();

        // The card is registered on the field only after its stats and text are set.
        match_FieldController.fieldController.PlacedCardOnBattlefield(this, cardOwner);

        switch (placedType)
        {
            case Card.PlacedType.Placed:
                {
                    break;
                }
            case Card.PlacedType.Summoned:
                {

                    break;
                }
        }

    }

    /// <summary>
    /// Shows the current attack, tinted against the base DMGorigin value: lower uses debufColor,
    /// higher uses bufColor, equal is white. Example: base 3 and current 2 get debufColor.
    /// </summary>
    public void UpdateAttackValueVisual()
    {
        attackValue.text = card.currentAttack.ToString();
        if (card.GetCurrentValue(Card.FilterTypes.DMG) < card.GetBaseValue(Card.FilterTypes.DMGorigin))
            attackValue.color = debufColor;
        else if (card.GetCurrentValue(Card.FilterTypes.DMG) > card.GetBaseValue(Card.FilterTypes.DMGorigin))
            attackValue.color = bufColor;
        else 
            attackValue.color = Color.white;
    }

    /// <summary>
    /// Uses the same scheme for health. The first test reads currentHealth; the second reads the
    /// model's HP filter value.
    /// </summary>
    public void UpdateHealthValueVisual()
    {
        HealthValue.text = card.currentHealth.ToString();
        if (card.currentHealth < card.GetBaseValue(Card.FilterTypes.HPorigin))
            HealthValue.color = debufColor;
        else if (card.GetCurrentValue(Card.FilterTypes.HP) > card.GetBaseValue(Card.FilterTypes.HPorigin))
            HealthValue.color = bufColor;
        else
            HealthValue.color = Color.white;
    }

    /// <summary>
    /// Clamps the value to the range 0 to 9: 12 becomes 9, -3 becomes 0.
    /// </summary>
    void CheckMinAndMax(ref int value)
    {
        if (value > 9)
        {
            value = 9;
        }
        else if (value < 0)
        {
            value = 0;
        }
    }

    /// <summary>
    /// Shows the selection layer and fades its image alpha to 1 over 0.2 s, ignoring the time
    /// scale.
    /// </summary>
    public void EnableSelectedLayer()
    {
        selectedSprite.SetActive(true);
        selectedSprite.GetComponent<Image>().CrossFadeAlpha(1, 0.2f, true);
    }

    public void DisableSelectedLayer()
    {
        selectedSprite.SetActive(false);
    }

    /// <summary>
    /// Takes the card off the field and creates a hand card for its owner in its place. A local
    /// owner with room in hand gets the card animated into the hand; with a full hand it is
    /// discarded. An opponent's card is handed back to the enemy. Cost effects from certain cards
    /// on the field are then applied before this object is destroyed.
    /// </summary>
    public void ReturnToOwnersHand()
    {
        if (card.GetCardSkill(Card.CardSkillType.Special) != null)
        {
            // Event skills are removed only for cards with a Special skill, the same condition
            // DestroyRoutine uses.
            all_SkillController.Skillcontroller.RemoveFromEventSkill(this);
        }

        // Unsubscribes first, so no turn or input event reaches this card while it is being taken
        // apart.
        UnregisterEventHandler();

        TurnOffComponentsForDefeat();
        match_FieldController.fieldController.RemoveCardFromBattlefield(this);
        StopInGameIdleAnim();
        DestroyEffectsOnCard();

        GameObject tempInstance = all_CardManager.Cardmanager.GetCard(cardOwner.GetUserID(),
                            card.GetCardID(), Card.CardType.HandCard, Card.PlacedType.Summoned, this);

        // The hand card starts invisible, with its inner card centred, turned 180 degrees around
        // Y, and its first inner child hidden.
        tempInstance.GetComponent<LayerOrderer>().FadeOutAllLayers(0f);

        tempInstance.transform.GetChild(0).transform.localPosition = Vector3.zero;
        tempInstance.transform.localRotation = Quaternion.Euler(180 * Vector3.up);
        tempInstance.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

        if (cardOwner == all_PlayerController.localPlayer)
        {
            // The hand limit decides between adding the card and discarding it.
            if (cardOwner.GetSessionInfo().GetHandCount() < cardOwner.GetSessionInfo().maxCardsInHand)
            {
                tempInstance.transform.localPosition = new Vector3(3.32f, -5.12f);
                tempInstance.transform.GetChild(0).transform.localScale = new Vector3(0.55f, 0.55f);
                tempInstance.GetComponent<LayerOrderer>().FadeInAllLayers(0.7f);
                GetComponent<match_Card>().cardOwner.GetSessionInfo().AddCardToHandAnim(tempInstance, true);
            }
            else
            {
                tempInstance.GetComponent<DrawCardAnim>().DiscardDrawnCard(false);
            }
        }
        else
        {
            // The opponent's card is placed far off screen before it is handed back.
            tempInstance.transform.position = new Vector3(1000, 1000);
            tempInstance.GetComponent<LayerOrderer>().FadeInAllLayers(0.7f);
            GetComponent<match_Card>().cardOwner.GetSessionInfo().ReturnCardToEnemy(tempInstance);
        }
        // The loop variable shadows the card field and walks the battlefield cards. A card with ID
        // FE0056 adds a +1 cost modification to a non-artefact returned card and shows an effect
        // on itself. That modification is keyed by the source card's object ID, so each source
        // applies it only once. FE0044 lowers a Machine card's cost by 1 with no such check.
        foreach (var card in match_FieldController.fieldController.GetListOfCardsOnBattlefield())
        {
            if (card.cardID == "FE0056")
            {
                if (!tempInstance.GetComponent<match_CardHand>().card.isArtefact)
                {
                    CardMod temp = new CardMod(Card.CardModification.Cost, 99, 1);
                    temp.modID = card.GetComponent<match_Card>().card.GetCardObjectID();
                    if (!tempInstance.GetComponent<match_CardHand>().card.HasCardMod(temp.modID))
                    {
                        card.GetComponent<match_CardBattlefield>().AddEffectOnGameObject(all_SkillController.Skillcontroller.InstantiateEffectOnCard(card.gameObject, ObjectType.FX_ActiveSkill, true), ObjectType.FX_ActiveSkill);

                        temp.value = 1;
                        tempInstance.GetComponent<match_CardHand>().card.AddCardModification(temp);
                        tempInstance.GetComponent<match_CardHand>().cost = tempInstance.GetComponent<match_CardHand>().card.GetCurrentValue(Card.FilterTypes.COST) + 1;
                        tempInstance.GetComponent<match_CardHand>().UpdateCostVisual();
                    }
                }
            }
            else if ((card.cardID == "FE0044") && (tempInstance.GetComponent<match_CardHand>().card.race == Card.RaceType.Machine))
            {
                CardMod temp = new CardMod(Card.CardModification.Cost, 99, 1);
                temp.modID = card.GetComponent<match_Card>().card.GetCardObjectID();
                temp.value = -1;
                tempInstance.GetComponent<match_CardHand>().card.AddCardModification(temp);
                tempInstance.GetComponent<match_CardHand>().cost = tempInstance.GetComponent<match_CardHand>().card.GetCurrentValue(Card.FilterTypes.COST) - 1;
                tempInstance.GetComponent<match_CardHand>().UpdateCostVisual();
            }
        }

        // The unit count has changed, so NumberOfUnitsInPlay is raised with no card before this
        // object is destroyed.
        tempInstance.GetComponent<match_CardHand>().SetDraw();
        all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.NumberOfUnitsInPlay, null, -999, null);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Handles clicks from the local owner while dragging is allowed. A full, unstunned skill
    /// supporter launches its support skill directly only for target types Anywhere and Himself;
    /// other target types do nothing on click. A skill supporter in a support line that cannot act
    /// shows why.
    /// </summary>
    void OnMouseClick(GameObject clickedObject)
    {
        if (cardOwner == all_PlayerController.localPlayer && clickedObject == this.gameObject && all_TouchController.TouchController.dragAllowed)
        {


            if (supporterWithSkill && IsGaugeReady() && !card.IsStunned())
            {
                Debug.Log("clicked supporter ready and with skill");
                TargetType tType = all_SkillController.Skillcontroller.GetSkill(card.GetCardSkill(Card.CardSkillType.Support).skillID).targetType;
                if (tType == TargetType.Anywhere || tType == TargetType.Himself)
                {
                    Debug.Log("clicked supporter launch skill");
                    all_SkillController.Skillcontroller.SkillSelected(card.GetCardSkill(Card.CardSkillType.Support).skillID, this, null, -999, null);
                }
            }
            else if (supporterWithSkill)
            {
                if (match_FieldController.fieldController.playerSupporterLine == this.bfContainer
                    || match_FieldController.fieldController.enemySupporterLine == this.bfContainer)
                {
                    // Messages in order: not full and stunned; not full with the overlay showing;
                    // not full otherwise; full, which reaches this point only when stunned.
                    if (!IsGaugeReady() && card.IsStunned())
                    {
                        match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.InsufficientQuantum);
                    }
                    else if (!IsGaugeReady())
                    {
                        if (notReadyToUseRenderer.gameObject.activeSelf)
                            match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsMoved);
                        else
                        {
                            match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsNotReadyYet);
                        }
                    }
                    else if (IsGaugeReady())
                    {
                        match_UiController.controller.SetNotifyText((int)match_UiController.NotifyMessId.IsStunned);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows skill description boxes and the detail panel on hover. This happens only while the
    /// session is running, details are enabled and the game state comes after EndGame in the enum.
    /// </summary>
    void OnMouseEnter()
    {
        if (!match_GameLogic.GameLogic.sessionDone)
        {
            BoxPosition boxSide = BoxPosition.Invalid;
            if (ShowDetails && match_GameStateMachine.currentGameState > GameStates.EndGame)
            {

                // Boxes are built only when there are more skills than boxes already shown, so
                // entering again before HideDetails does not duplicate them.
                if (card.NumberOfCardSkills() > cardDescBox.Count)
                {
                    GameObject cardDesc;
                    if (card.NumberOfCardSkills() > 1 || tempSkillsAdded.Count > 0)
                    {
                        int position = 0;
                        // The parity of regular plus temporary skills picks the layout. Example: 2
                        // skills and 1 temporary give 3, which is odd; the regular boxes take
                        // positions 0 and 1 and the temporary box takes position 2.
                        if ((card.NumberOfCardSkills() + tempSkillsAdded.Count) % 2 == 0)
                        {
                            boxSide = BoxPosition.Evennumber;
                        }
                        else
                        {
                            boxSide = BoxPosition.Oddnumber;
                        }
                        for (int i = 0; i < card.NumberOfCardSkills(); i++)
                        {
                            cardDesc = ObjPoolManager.Manager.objectPool.GetInstance((int)PoolType.CardDesc);
                            cardDescBox.Add(cardDesc);
                            cardDesc.GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 2, 1, boxSide, card, i, card.NumberOfCardSkills() + tempSkillsAdded.Count);
                            position++;
                        }
                        for (int i = 0; i < tempSkillsAdded.Count; i++)
                        {
                            cardDesc = ObjPoolManager.Manager.objectPool.GetInstance((int)PoolType.TempCardDesc);
                            cardDescBox.Add(cardDesc);
                            cardDesc.GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 2, 1, boxSide, card, position, card.NumberOfCardSkills() + tempSkillsAdded.Count, tempSkillsAdded[i]);
                            position++;
                        }
                    }
                    else
                    {
                        // A single skill with no temporary ones gets one box on the right.
                        cardDesc = ObjPoolManager.Manager.objectPool.GetInstance((int)PoolType.CardDesc);
                        cardDescBox.Add(cardDesc);
                        cardDesc.GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 2, 1, BoxPosition.Right, card);
                    }
                }

                // The detail panel goes on the left and is requested only when it is not already
                // shown.
                if (!match_UiController.controller.descCard.IsDescCardShown())
                {
                    match_UiController.controller.descCard.ShowDescCard(cardOwner.GetUserID(), all_CardManager.Cardmanager.GetCard(card.GetCardID()), this.gameObject.transform.position, 2.5f, BoxPosition.Left);
                }
            }
        }
    }

    void OnMouseExit()
    {
        HideDetails();
    }

    /// <summary>
    /// Toggles the hover details here and sets the shared detail panel's Disabled flag to the
    /// opposite value.
    /// </summary>
    void DisableDetails(bool value)
    {
        ShowDetails = value;
        match_UiController.controller.descCard.Disabled = !value;
    }

    /// <summary>
    /// Hides each hover box through HideDescBox and empties the list so OnMouseEnter builds them
    /// again later. Then hides the detail panel.
    /// </summary>
    public void HideDetails()
    {
        for (int i = 0; i < cardDescBox.Count; i++)
        {
            cardDescBox[i].GetComponent<match_UiDescBox>().HideDescBox();
        }
        cardDescBox.Clear();

        match_UiController.controller.descCard.HideDescCard();
    }

    public void SetHighlightTarget(bool set)
    {
        if (targetHighlight != null)
        {
            targetHighlight.SetActive(set);
        }
        else
        {
            Debug.Log("SetHighlightTarget to NULL object?");
        }
    }

    public void PlaySummonSound()
    {
        all_SoundController.SoundController.PlaySfx(SFX.PlaceCard1);
    }

    /// <summary>
    /// Plays the flash effect and sound for a Flash card when no delay is requested. Otherwise it
    /// clears delayFlash and calls itself by name one second later through Invoke.
    /// </summary>
    public void PlayFlashSound()
    {
        if (card.HasCardSkill(Card.CardSkillType.Flash) && !delayFlash)
        {
            all_SkillController.Skillcontroller.InstantiateEffectOnCard(this.gameObject, ObjectType.FX_Flash, true);
            all_SoundController.SoundController.PlaySfx(SFX.FlashSkill);
        }
        else
        {
            delayFlash = false;
            this.Invoke("PlayFlashSound", 1f);
        }
    }
    
    public void PlayCamoSound()
    {
        if (card.HasCardSkill(Card.CardSkillType.Camouflage))
        {
            all_SoundController.SoundController.PlaySfx(SFX.CamoSkill);
        }
    }

    public void PlayDefeatSound()
    {
        all_SoundController.SoundController.PlayRandomCardDestroySound();
    }

    /// <summary>
    /// Handle of the running idle coroutine, so a restart can stop the previous one.
    /// </summary>
    Coroutine animEnum;

    /// <summary>
    /// Unity cannot start coroutines on an inactive object, hence the check. Any earlier idle loop
    /// is stopped so only one runs.
    /// </summary>
    public void StartInGameIdleAnim()
    {
        if (this.gameObject.activeInHierarchy)
        {
            if (animEnum != null)
            {
                StopCoroutine(animEnum);
            }
            animEnum = StartCoroutine(InGameIdleAnim());
        }
    }

    /// <summary>
    /// Fires the InPlayAnim trigger at random intervals. The integer Random.Range excludes its
    /// upper bound, so the first wait is 8 to 11 seconds and later waits are 5 to 11.
    /// </summary>
    IEnumerator InGameIdleAnim()
    {
        float randomTime = UnityEngine.Random.Range(8, 12);
        float timer = 0f;
        while (true)
        {
            if (randomTime < timer)
            {
                randomTime = UnityEngine.Random.Range(5, 12);
                timer = 0f;
                if (GetComponent<Animator>() != null)
                    GetComponent<Animator>().SetTrigger("InPlayAnim");
            }
            timer += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Any exception from stopping the coroutine is logged and not rethrown.
    /// </summary>
    public void StopInGameIdleAnim()
    {
        if (this.gameObject.activeInHierarchy)
        {
            try
            {
                StopCoroutine(animEnum);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// Kills the blink loops first. The 0.8 fade started by KillBlinkSequence is then cancelled by
    /// DOKill, so the lights end at 0 over 0.6 s.
    /// </summary>
    public void TurnLightsOff()
    {
        KillBlinkSequence();
        for (int i = 0; i < cardLights.Length; i++)
        {
            cardLights[i].DOKill(false);
            cardLights[i].DOFade(0, 0.6f);
        }
    }

    /// <summary>
    /// Also restarts the idle loop; the lights settle at 0.8 alpha.
    /// </summary>
    public void TurnLightsOn()
    {
        StartInGameIdleAnim();
        KillBlinkSequence();
        for (int i = 0; i < cardLights.Length; i++)
        {
            cardLights[i].DOKill(false);
            cardLights[i].DOFade(0.8f, 0.6f);
        }
    }

    /// <summary>
    /// Cards without a supporter skill get one endless loop per light, from alpha 1 to 0.6, 1.2 s
    /// per cycle, stored in blinkSeqList. Skill supporters stop blinking and hide their lights
    /// instead.
    /// </summary>
    public void BlinkLights()
    {
        if (!supporterWithSkill)
        {
            StartInGameIdleAnim();
            for (int i = 0; i < cardLights.Length; i++)
            {
                Sequence tempSeq = DOTween.Sequence();
                tempSeq.Append(cardLights[i].DOFade(1, 0.6f));
                tempSeq.Append(cardLights[i].DOFade(0.6f, 0.6f));
                tempSeq.SetLoops(-1);
                blinkSeqList.Add(tempSeq);
            }
        }
        else
        {
            KillBlinkSequence();
            SetLightsInActive();
        }
    }
    /// <summary>
    /// Kills the stored sequences without completing them, fades the lights toward 0.8, and clears
    /// the list.
    /// </summary>
    void KillBlinkSequence()
    {
        for (int i = 0; i < blinkSeqList.Count; i++)
        {
            blinkSeqList[i].Kill(false);
        }
        for (int i = 0; i < cardLights.Length; i++)
        {
            cardLights[i].DOFade(0.8f, 0.6f);
        }
        blinkSeqList.Clear();

    }

    /// <summary>
    /// Skill supporters keep their lights hidden.
    /// </summary>
    public void SetLightsActive()
    {
        if (!supporterWithSkill)
        {
            for (int i = 0; i < cardLights.Length; i++)
            {
                cardLights[i].gameObject.SetActive(true);
            }
        }
    }

    void SetLightsInActive()
    {
        for (int i = 0; i < cardLights.Length; i++)
        {
            cardLights[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Takes a summon particle system from the pool, plays it, and moves it to the card's local
    /// position.
    /// </summary>
    public void CreateSummonParticles()
    {
        GameObject SPObj = ObjPoolManager.Manager.objectPool.GetInstance((int)PoolType.SummonPart);
        SPObj.GetComponent<ParticleSystem>().Play();
        SPObj.transform.localPosition = this.gameObject.transform.localPosition;
    }

    public void CreateDefeatParticles()
    {
        GameObject DPObj1 = ObjPoolManager.Manager.objectPool.GetInstance((int)PoolType.DefeatPart);
        DPObj1.transform.localPosition = this.gameObject.transform.localPosition;
        // Range(0, 4) yields 0 to 3, picking one of four flips so the defeat particles vary.
        int rand = UnityEngine.Random.Range(0, 4);
        if (rand == 0)
        {
            DPObj1.transform.localRotation = Quaternion.Euler(new Vector3(0, 180f, 0));
        }
        else if (rand == 1)
        {
            DPObj1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else if (rand == 2)
        {
            DPObj1.transform.localRotation = Quaternion.Euler(new Vector3(180f, 0, 0));
        }
        else if (rand == 3)
        {
            DPObj1.transform.localRotation = Quaternion.Euler(new Vector3(180f, 180f, 0));
        }
    }

    /// <summary>
    /// A summoned card with a Summon skill queues the summon FX at the front of the generated
    /// actions, with this card as origin and objective. Any other card finishes placement at once
    /// through PlaceInBfFinished.
    /// </summary>
    void HasSummon()
    {
        if (card.GetCardSkill(Card.CardSkillType.Summon) != null && card.placedType == Card.PlacedType.Summoned)
        {
            cardOwner.GetSessionInfo().SetCurrentSelectedCard(this.gameObject);
            SkillStruct tempSummonSkill = new SkillStruct();
            tempSummonSkill.objectiveObjectID = match_FieldController.fieldController.GetIdFromObject(this.gameObject);
            tempSummonSkill.originObjectID = match_FieldController.fieldController.GetIdFromObject(this.gameObject);
            ActionController.controller.AddGeneratedActionFirst(new UserAction(ActionTypes.Skill, new ActionParticipant(all_SkillController.Skillcontroller.MakeSummonFX, tempSummonSkill), all_PlayerController.localPlayer.GetUserID(), false), "cardBF hasSummon");
        }
        else
        {

            PlaceInBfFinished(GetComponent<match_Card>());
        }
    }

    /// <summary>
    /// Flash makes a just-placed card ready to attack and defend at once. It is lit steady in a
    /// support line and blinks elsewhere.
    /// </summary>
    void HasFlash()
    {
        TurnLightsOff();
        if (card.HasCardSkill(Card.CardSkillType.Flash) && card.placedType != Card.PlacedType.Invalid)
        {
            card.SetCardReady(true);
            card.SetCardReadyToDefend(true);
            if (match_FieldController.fieldController.playerSupporterLine == this.bfContainer
                || match_FieldController.fieldController.enemySupporterLine == this.bfContainer)
            {
                TurnLightsOn();
            }
            else
            {
                BlinkLights();
            }
            SetAsReady();
        }
    }

    /// <summary>
    /// Spawns the follower effect, then adds the halo effect two seconds later through Invoke.
    /// </summary>
    void HasHalo()
    {
        if (card.HasCardSkill(Card.CardSkillType.Halo))
        {
            all_SkillController.Skillcontroller.InstantiateEffectOnCard(this.gameObject, ObjectType.FX_FeatherFollower, true);
            this.Invoke("AddHaloEffect", 2f);
        }
    }

    /// <summary>
    /// Camouflage shows only in attacker lines; any other card or line gets the Normal trigger.
    /// </summary>
    void HasCamouflage()
    {
        if (GetComponent<Animator>() != null)
        {
            if (card.HasCardSkill(Card.CardSkillType.Camouflage) && ((match_FieldController.fieldController.playerAttackerLine == this.bfContainer) || (match_FieldController.fieldController.enemyAttackerLine == this.bfContainer)))
            {
                GetComponent<Animator>().SetTrigger("Camo");
            }
            else
            {
                GetComponent<Animator>().SetTrigger("Normal");
            }
        }
    }

    /// <summary>
    /// A placed card snaps to 0.8 scale and tweens to 0.5 over 0.25 s. The not-ready ping-pong and
    /// the idle loop start for placed cards, or while the overlay is visible. A card with
    /// PlacedType Invalid that is ready blinks.
    /// </summary>
    void HasMoved()
    {
        if (card.placedType != Card.PlacedType.Invalid)
        {
            this.transform.DOScale(Vector3.one * 0.8f, 0);
            this.transform.DOScale(Vector3.one * 0.5f, 0.25f);
        }
        
        if (card.placedType != Card.PlacedType.Invalid || notReadyToUseRenderer.gameObject.activeInHierarchy)
        {
            LaunchNotReadyPingPong();
            StartInGameIdleAnim();
        }
        if (card.placedType == Card.PlacedType.Invalid && card.IsReadyToUse())
        {
            BlinkLights();
        }
    }

    public void CamoAttackAnimOnOff(bool value)
    {
        if (value)
        {
            GetComponent<Animator>().SetTrigger("CamoAttack");
        }
        else
        {
            GetComponent<Animator>().SetTrigger("CamoAttackEnd");
        }
    }

    /// <summary>
    /// Keyed by type so removal and cleanup can hand each object back to the right pool.
    /// </summary>
    public void AddEffectOnGameObject(GameObject effect, ObjectType gameObjType)
    {
        effectsOnCard.Add(new KeyValuePair<ObjectType, GameObject>(gameObjType, effect));
    }

    /// <summary>
    /// Walks the list; an entry whose key matches has its object returned to the pool and is
    /// removed.
    /// </summary>
    void RemoveEffectOnGameObject(ObjectType gameObjType)
    {
        for (int i = 0; i < effectsOnCard.Count; i++)
        {
            if (gameObjType == effectsOnCard[i].Key)
            {
                ObjPoolManager.Manager.ReturnObject(effectsOnCard[i].Value, effectsOnCard[i].Key);
                effectsOnCard.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns every tracked effect to its pool, clears the list, and destroys the camouflage
    /// effect if there is one.
    /// </summary>
    public void DestroyEffectsOnCard()
    {
        for (int i = 0; i < effectsOnCard.Count; i++)
        {
            ObjPoolManager.Manager.ReturnObject(effectsOnCard[i].Value, effectsOnCard[i].Key);
        }
        effectsOnCard.Clear();
        if (camoEffect != null)
        {
            Destroy(camoEffect);
        }
    }

    /// <summary>
    /// The duration picks the animator path. Above 0.5 triggers FadeOut; exactly 0.4 also adds
    /// FadeOutFast; anything else, including the default 0.5, disables the Animator. The layers
    /// then fade over the duration and the card's components are switched off.
    /// </summary>
    public void FadeOutCard(float duration = 0.5f)
    {
        SetLightsInActive();
        if (duration > 0.5f)
        {
            this.GetComponent<Animator>().SetTrigger("FadeOut");
        }
        else if (duration == 0.4f)
        {
            this.GetComponent<Animator>().SetTrigger("FadeOut");
            this.GetComponent<Animator>().SetTrigger("FadeOutFast");
        }
        else
        {
            this.GetComponent<Animator>().enabled = false;
        }
        this.GetComponent<LayerOrderer>().FadeOutAllLayers(duration);
        TurnOffComponentsForDefeat();
    }

    /// <summary>
    /// Tweens the uniform scale to endvalue over duration.
    /// </summary>
    public void ShrinkCard(float endvalue = 0.3f, float duration = 0.5f)
    {
        this.gameObject.transform.DOScale(endvalue, duration); 
    }
}
