/*
 * A single, scene-persistent controller receives game actions through its static OnEvent, maps
 * each action type to a skill event type, and starts skill checks for the cards whose event skills
 * it has registered. Cards register entries with AddEventSkill; a few skill IDs also call
 * SkillSelected straight away. Removal runs as a coroutine that waits until checksInProgress drops
 * to zero, then walks the list from the end and reverts hand cost mods for skill IDs 33 and 57.
 * Each scene change clears selection and queue state, and game scenes also hook the turn and touch
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public partial class all_SkillController : MonoBehaviour {
    /// <summary>
    /// Shared signature of both static events: the mapped event type plus the action that caused
    /// it.
    /// </summary>
    public delegate void onEvent(SkillEventType eventType, UserAction userAction);
    /// <summary>
    /// Raised only by InvokeOnEvent; Awake subscribes OnEventListener, so every action passed to
    /// InvokeOnEvent also reaches this controller's own listener.
    /// </summary>
    public static event onEvent OnEvent;

    public static event onEvent OnSkillEvent;

    /// <summary>
    /// Set in Awake by the first instance; any later instance destroys its own GameObject instead
    /// of replacing this.
    /// </summary>
    public static all_SkillController Skillcontroller { get; private set; }

    public GameObject selectedSkillGameObject;
    public GameObject selectedSkillGameObjectToExecute;
    bool objectsSelected = false;

    List<EventSkill> eventSkillCards = new List<EventSkill>();
    List<all_Skill> skillList = new List<all_Skill>();

    public Queue<SkillStruct> skillQueue = new Queue<SkillStruct>();

    /// <summary>
    /// Both RemoveFromEventSkillIE coroutines poll this once per frame and touch eventSkillCards
    /// only once it is zero or below.
    /// </summary>
    public int checksInProgress = 0;

    int _skillStructID = 0;

    SkillStruct tempSkillStruct = new SkillStruct();
    /// <summary>
    /// Keyed by skillStructID and cleared on every scene change; Dictionary.Add throws
    /// ArgumentException if a struct with an ID already present is added.
    /// </summary>
    public Dictionary<int, SkillStruct> skillsToExecute = new Dictionary<int, SkillStruct>();
    public void AddSkillToExecute(SkillStruct skillStruct) {
        Debug.Log("Add skill to execute: ID: " + skillStruct.skillStructID + " origin: " + skillStruct.originObjectID + " objective: " + skillStruct.objectiveObjectID);
        skillsToExecute.Add(skillStruct.skillStructID, skillStruct);
    }
    /// <summary>
    /// Returns the current counter and then advances it, so reads return 0, 1, 2 and so on; each
    /// read uses up an ID. OnSceneChanged does not reset the counter.
    /// </summary>
    public int GetSkillStructID {
        get {
            int tempValue = _skillStructID;
            _skillStructID += 1;
            return tempValue;
        }
    }

    /// <summary>
    /// Reset to null on every scene change.
    /// </summary>
    int? currentNeededSkillStructID = null;

    all_Skill _selectedSkill;
    public all_Skill selectedSkill {
        get => _selectedSkill; set {
            _selectedSkill = value;
        }
    }

    public all_Skill selectedSkillToExecute;

    public GameObject selectedSkillTarget;
    public GameObject selectedSkillTargetToExecute;

    bool isPasive = false;
    bool successfullSkill = false;

    public bool isAnimating;

    IEnumerator lookForTargetRoutine;
    match_UiController uiController;

    public float timeTillNextSkillUpdateRpc = 0f;

    UserAction currentUserAction = null;

    int skillsInQueue = 0;

    bool YamanobeInPlay = false;
    bool DoctorInPlay = false;

    /// <summary>
    /// Cleared on every turn change and every scene change.
    /// </summary>
    List<int> biwaNiappa = new List<int>();

    public bool sendingRpcs = false;
    /// <summary>
    /// A duplicate returns before subscribing, so the handlers below are added once, by the
    /// surviving instance only. DontDestroyOnLoad keeps this object alive across scenes, which is
    /// why OnSceneChanged resets its state by hand.
    /// </summary>
    void Awake() {

        if (Skillcontroller != null && Skillcontroller != this) {
            Destroy(gameObject);
            return;
        }
        Skillcontroller = this;
        DontDestroyOnLoad(gameObject);

        all_SceneController.OnSceneChangedName += OnSceneChanged;

        all_SkillController.OnEvent += OnEventListener;
    }
    /// <summary>
    /// Clears biwaNiappa before calling ResetSkillInfo when the turn passes to another player.
    /// </summary>
    void OnTurnChanged(all_Player currentPlayer) {
        biwaNiappa.Clear();
        ResetSkillInfo();
    }
    /// <summary>
    /// Only skill actions replace currentUserAction; any other type leaves the previous value in
    /// place.
    /// </summary>
    void OnActionStart(UserAction userAction) {
        if (userAction.actionType == ActionTypes.Skill) {
            currentUserAction = userAction;
        }
    }

    bool showingLayer;

    /// <summary>
    /// The turn and touch handlers are added on every entry into a game scene; that scene's
    /// match_GameStateMachine and all_TouchController clear those static events as they wake.
    /// </summary>
    void OnSceneChanged(string levelName) {
        if ("GameScene" == levelName || levelName == "GameScenePCVer") {
            // Camera.main finds only a camera tagged MainCamera, and GetComponent gives null when
            // that camera has no match_UiController.
            uiController = Camera.main.GetComponent<match_UiController>();
            match_GameStateMachine.OnTurnChanged += OnTurnChanged;
            all_TouchController.OnDragEndObj += OnDragEndObj;
            all_TouchController.OnMouseClick += OnMouseDownObj;
        }
        // These resets run for every scene, game or not, so no selection, queued skill or event
        // entry survives a scene change. tempSkillStruct starts as a new instance but is null
        // after any scene change.
        eventSkillCards.Clear();
        tempSkillStruct = null;
        selectedSkillGameObject = null;
        selectedSkillGameObjectToExecute = null;

        selectedSkill = null;
        selectedSkillTarget = null;

        selectedSkillTargetToExecute = null;
        selectedSkillToExecute = null;

        currentUserAction = null;
        currentNeededSkillStructID = null;
        skillsToExecute.Clear();
        biwaNiappa.Clear();
    }

    public float timeTillNextSkillUpdateController;
    public bool foundAtarget = false;
    /// <summary>
    /// Reacts only to actions not yet marked as checked. Event types with no case here, such as
    /// DrawCard and Invalid, fall through the switch and do nothing.
    /// </summary>
    void OnEventListener(SkillEventType eventType, UserAction userAction) {
        if (all_GameSettings.GameSettings.debug && all_GameSettings.GameSettings.debugSkillController) {
            Debug.Log("OnEventListener on SkillController");
        }
        // InvokeOnEvent raises the event only for a non-null userAction, so this dereference holds
        // for events raised from there.
        if (userAction.checkedAction == false) {
            switch (eventType) {

                case SkillEventType.EndTurn:
                    if (all_GameSettings.GameSettings.debugSkillController) {
                        Debug.Log("<b><color=#ff0000>SkillEventType.EndTurn</color></b>");
                    }
                    // The three checks are started in this order, each as its own coroutine. Each
                    // runs until its first yield before the next starts, and after that their
                    // bodies may interleave.
                    CheckSkillEventType(SkillEventType.EndTurn);
                    CheckSkillEventType(SkillEventType.OwnTurnEnd);
                    CheckSkillEventType(SkillEventType.EndTurnDestroyCard);

                    break;

                case SkillEventType.PlaceCard:
                    break;

                case SkillEventType.AttackAttacker:
                    if (all_GameSettings.GameSettings.debugSkillController) {
                        Debug.Log("<b>(SkillController)</b> EventSkillType: Attack attacker");
                    }
                    if (userAction.origin.cardObj != null) {
                        if (all_GameSettings.GameSettings.debugSkillController) {
                            Debug.Log("<b>(SkillController)</b>userAction.origin.cardObj: " + userAction.origin.cardObj);
                        }

                        // The same card ID test appears in all three attack cases: the attacking
                        // card is set not ready before skill 22 is selected with it as origin.
                        if (userAction.origin.cardObj.card.GetCardID() == "FE0138") {
                            if (all_GameSettings.GameSettings.debugSkillController) {
                                Debug.Log("Tanosuke is attacking attacker");
                            }
                            userAction.origin.cardObj.card.SetCardReady(false);
                            SkillSelected(22, userAction.origin.cardObj);
                        }
                    }
                    break;

                case SkillEventType.AttackSupporter:
                    if (all_GameSettings.GameSettings.debugSkillController) {
                        Debug.Log("<b>(SkillController)</b> EventSkillType: Attack supporter");
                    }
                    if (userAction.origin.cardObj != null && userAction.origin.cardObj.card.GetCardID() == "FE0138") {
                        if (all_GameSettings.GameSettings.debugSkillController) {
                            Debug.Log("Tanosuke is attacking attacker");
                        }
                        userAction.origin.cardObj.card.SetCardReady(false);
                        SkillSelected(22, userAction.origin.cardObj);
                    }
                    break;

                case SkillEventType.AttackPlayer:
                    if (all_GameSettings.GameSettings.debugSkillController) {
                        Debug.Log("<b>(SkillController)</b> EventSkillType: Attack player");
                    }
                    if (userAction.origin.cardObj != null && userAction.origin.cardObj.card.GetCardID() == "FE0138") {
                        if (all_GameSettings.GameSettings.debugSkillController) {
                            Debug.Log("Tanosuke is attacking attacker");
                        }
                        userAction.origin.cardObj.card.SetCardReady(false);
                        SkillSelected(22, userAction.origin.cardObj);
                    }
                    break;

                case SkillEventType.DestroyCard:
                    if (all_GameSettings.GameSettings.debugSkillController) {
                        Debug.Log("SkillEventType.DestroyCard");
                    }
                    break;

                case SkillEventType.UnitDied:
                    // CheckSkillEventType also starts a NumberOfUnitsInPlay check for UnitDied, so
                    // one death starts two checks.
                    CheckSkillEventType(SkillEventType.UnitDied);
                    break;

                case SkillEventType.Skill:
                    break;
            }
        }
    }

    /// <summary>
    /// Always returns true, whether or not anything was raised. The event fires only when it has
    /// subscribers and userAction is non-null. The action type is first mapped by GetEventType.
    /// </summary>
    public bool InvokeOnEvent(UserAction userAction) {
        if (all_GameSettings.GameSettings.debug && all_GameSettings.GameSettings.debugSkillController) {
            Debug.Log("Inside InvokeOnEvent on SkillController with userAction: " + userAction);
        }
        if (OnEvent != null && userAction != null) {
            if (all_GameSettings.GameSettings.debug && all_GameSettings.GameSettings.debugSkillController) {
                Debug.Log("SkillController invoke");
            }
            OnEvent(GetEventType(userAction.actionType), userAction);
            if (all_GameSettings.GameSettings.debug && all_GameSettings.GameSettings.debugSkillController) {
                Debug.Log("SkillController invoked event");
            }
        }
        return true;
    }

    public bool InvokeOnSkillEvent(SkillEventType skillEventType) {
        if (OnSkillEvent != null) {
            if (all_GameSettings.GameSettings.debug && all_GameSettings.GameSettings.debugSkillController) {
                Debug.Log("skillEvent invoked");
            }
            if (all_GameSettings.GameSettings.debug && all_GameSettings.GameSettings.debugSkillController) {
                Debug.Log("skillEvent invoked event");
            }
        }
        return true;
    }

    /// <summary>
    /// PreEndTurn maps to EndTurn, so OnEventListener's end-of-turn checks run on the pre-end-turn
    /// action. Any action type not listed maps to Invalid, which the listener ignores.
    /// </summary>
    SkillEventType GetEventType(ActionTypes actionType) {
        switch (actionType) {
            case ActionTypes.AttackCardAttacker:
                return SkillEventType.AttackAttacker;
            case ActionTypes.AttackCardSupporter:
                return SkillEventType.AttackSupporter;
            case ActionTypes.AttackPlayer:
                return SkillEventType.AttackPlayer;
            case ActionTypes.DestroyCard:
                return SkillEventType.DestroyCard;
            case ActionTypes.DrawCard:
                return SkillEventType.DrawCard;
            case ActionTypes.PreEndTurn:
                return SkillEventType.EndTurn;
            case ActionTypes.PlaceCard:
                return SkillEventType.PlaceCard;
            case ActionTypes.Skill:
                return SkillEventType.Skill;
            default:
                return SkillEventType.Invalid;
        }
    }
    //Gets called on eventcard because it has Event
    public void AddEventSkill(EventSkill cardsEventSkill) {
        if (all_GameSettings.GameSettings.debugSkillController) {
            Debug.Log("AddEventSkill type: " + cardsEventSkill.eventType + " from cardID: " + cardsEventSkill.card.cardID + " name " + cardsEventSkill.card.cardName);
        }
        eventSkillCards.Add(cardsEventSkill);
        switch (cardsEventSkill.skillID) {
            case 27:  //Meganeko
                SkillSelected(cardsEventSkill.skillID, cardsEventSkill.card);
                break;
            case 33:
                SkillSelected(cardsEventSkill.skillID, cardsEventSkill.card);
                break;
            case 57: //Kanemaru
                SkillSelected(cardsEventSkill.skillID, cardsEventSkill.card);
                break;
            case 93: //Drop
                SkillSelected(cardsEventSkill.skillID, cardsEventSkill.card);
                break;
            default: {
                    break; //Exit switch
                }
        }
    }

    /// <summary>
    /// Returns before removal happens, because the coroutine first waits for checksInProgress to
    /// reach zero. An entry can therefore still be in the list on the caller's next lines.
    /// </summary>
    public void RemoveFromEventSkill(match_Card card, SkillEventType objetiveSkillEvent = SkillEventType.Invalid) {
        StartCoroutine(RemoveFromEventSkillIE(card, objetiveSkillEvent));
    }

    /// <summary>
    /// card must be non-null, since its cardObjectID is read for every entry that still has a card.
    /// </summary>
    IEnumerator RemoveFromEventSkillIE(match_Card card, SkillEventType objetiveSkillEvent = SkillEventType.Invalid) {
        if (all_GameSettings.GameSettings.debugSkillController) {
            Debug.Log("Removing event for card " + card.cardName + " " + card.gameObject.name);
        }
        if (all_GameSettings.GameSettings.debugSkillController) {
            Debug.Log("eventSkillCards.Count " + eventSkillCards.Count);
        }
        Debug.Log("<b><color=#ff0000>RemoveFromEventSkillIE checksInProgress " + checksInProgress + "</color></b>");
        while (checksInProgress > 0) {
            yield return null;
        }

        // Walks from the end so that RemoveAt does not shift entries not yet visited. Entries
        // whose card is null are dropped on every call, whatever card or type was asked for.
        for (int i = eventSkillCards.Count - 1; i >= 0; i--) {
            if (eventSkillCards[i].card == null) {
                if (all_GameSettings.GameSettings.debugSkillController) {
                    Debug.Log("card is null, removing");
                }
                eventSkillCards.RemoveAt(i);
            } else if (eventSkillCards[i].card.cardObjectID == card.cardObjectID) {
                // Cost mods are only reverted for entries that this call removes.
                if (objetiveSkillEvent == SkillEventType.Invalid || objetiveSkillEvent == eventSkillCards[i].eventType) {
                switch (eventSkillCards[i].skillID) {
                    case 33: //Eishima 
                        if (all_GameSettings.GameSettings.debugSkillController) {
                            Debug.Log("revert mod with this ID: " + eventSkillCards[i].card.card.GetCardObjectID());
                        }
                        // Skill 33 reverts on both players' hands, and skill 57 on the local
                        // player's hand only. Each revert passes the source card's object ID, so
                        // only mods tied to that card are targeted. UpdateCostVisual then redraws
                        // each hand card's cost.
                        foreach (match_CardHand handCard in all_PlayerController.localPlayer.GetSessionInfo().GetCardsInHand()) {
                            string revertResult = string.Empty;
                            revertResult = handCard.card.RevertMod(eventSkillCards[i].card.card.GetCardObjectID());
                            Debug.Log(revertResult);
                            handCard.UpdateCostVisual();
                        }
                        foreach (match_CardHand handCard in all_PlayerController.opponentPlayer.GetSessionInfo().GetCardsInHand()) {
                            string revertResult = string.Empty;
                            handCard.card.RevertMod(eventSkillCards[i].card.card.GetCardObjectID());
                            Debug.Log(revertResult);
                            handCard.UpdateCostVisual();
                        }
                        break;
                    case 57://cost mod
                        if (all_GameSettings.GameSettings.debugSkillController) {
                            Debug.Log("revert mod with this ID: " + eventSkillCards[i].card.card.GetCardObjectID());
                        }
                        foreach (match_CardHand handCard in all_PlayerController.localPlayer.GetSessionInfo().GetCardsInHand()) {
                            string revertResult = string.Empty;
                            handCard.card.RevertMod(eventSkillCards[i].card.card.GetCardObjectID());
                            Debug.Log(revertResult);
                            handCard.UpdateCostVisual();
                        }
                        break;
                }
                }

                if (all_GameSettings.GameSettings.debugSkillController) {
                    Debug.Log("cardFound, removing " + eventSkillCards[i].card.cardName);
                }
                // A specific event type removes only the first matching entry from the end and
                // stops; Invalid, the default, removes every entry of this card. Any other type
                // that does not match leaves the entry and its cost mods in place.
                if (objetiveSkillEvent == eventSkillCards[i].eventType) {
                    eventSkillCards.RemoveAt(i);
                    break;
                } else if (objetiveSkillEvent == SkillEventType.Invalid) {
                    eventSkillCards.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Matches entries by object ID alone, so it can be called with only the ID rather than a
    /// match_Card.
    /// </summary>
    public void RemoveFromEventSkill(int cardObjectID, SkillEventType objetiveSkillEvent = SkillEventType.Invalid) {
        StartCoroutine(RemoveFromEventSkillIE(cardObjectID, objetiveSkillEvent));
    }

    /// <summary>
    /// Unlike the card overload, this one leaves entries with a null card in the list.
    /// </summary>
    IEnumerator RemoveFromEventSkillIE(int cardObjectID, SkillEventType objetiveSkillEvent = SkillEventType.Invalid) {
        while (checksInProgress > 0) {
            yield return null;
        }
        for (int i = eventSkillCards.Count - 1; i >= 0; i--) {
            // Entries whose card is gone are skipped, since their cardObjectID cannot be read.
            if (eventSkillCards[i].card != null && eventSkillCards[i].card.cardObjectID == cardObjectID) {
                // Cost mods are only reverted for entries that this call removes.
                if (objetiveSkillEvent == SkillEventType.Invalid || objetiveSkillEvent == eventSkillCards[i].eventType) {
                switch (eventSkillCards[i].skillID) {
                    case 33: //Eishima 
                        if (all_GameSettings.GameSettings.debugSkillController) {
                            Debug.Log("revert mod with this ID: " + eventSkillCards[i].card.card.GetCardObjectID());
                        }
                        foreach (match_CardHand handCard in all_PlayerController.localPlayer.GetSessionInfo().GetCardsInHand()) {
                            string revertResult = string.Empty;
                            handCard.card.RevertMod(eventSkillCards[i].card.card.GetCardObjectID());
                            Debug.Log(revertResult);
                            handCard.UpdateCostVisual();
                        }
                        foreach (match_CardHand handCard in all_PlayerController.opponentPlayer.GetSessionInfo().GetCardsInHand()) {
                            string revertResult = string.Empty;
                            handCard.card.RevertMod(eventSkillCards[i].card.card.GetCardObjectID());
                            Debug.Log(revertResult);
                            handCard.UpdateCostVisual();
                        }
                        break;
                    case 57://cost mod
                        if (all_GameSettings.GameSettings.debugSkillController) {
                            Debug.Log("revert mod with this ID: " + eventSkillCards[i].card.card.GetCardObjectID());
                        }
                        // Here skill 57 reverts on the current active player's hand, not the local
                        // player's as in the card overload.
                        foreach (match_CardHand handCard in match_GameStateMachine.currentActivePlayer.GetSessionInfo().GetCardsInHand()) {
                            string revertResult = string.Empty;
                            handCard.card.RevertMod(eventSkillCards[i].card.card.GetCardObjectID());
                            Debug.Log(revertResult);
                            handCard.UpdateCostVisual();
                        }
                        break;
                }
                }

                if (all_GameSettings.GameSettings.debugSkillController) {
                    Debug.Log("cardFound, removing " + eventSkillCards[i].card.cardName);
                }
                // As in the overload taking a card, a specific event type removes only the first
                // matching entry from the end; Invalid removes every entry of this card.
                if (objetiveSkillEvent == eventSkillCards[i].eventType) {
                    eventSkillCards.RemoveAt(i);
                    break;
                } else if (objetiveSkillEvent == SkillEventType.Invalid) {
                    eventSkillCards.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Matches on the ID stored on the entry itself, not on its card, so entries whose card
    /// reference is null or stale can be pointed at cardToFind again. Every matching entry is
    /// relinked.
    /// </summary>
    void RelinkCardToSkillEventOnList(int cardID, match_Card cardToFind) {
        for (int i = 0; i < eventSkillCards.Count; i++) {
            if (eventSkillCards[i].cardObjectID == cardToFind.cardObjectID) {
                eventSkillCards[i].card = cardToFind;
            }
        }
    }

    /// <summary>
    /// Starts the check coroutine and returns at once. UnitDied and EnemyUnitSummonOrPlaced also
    /// start a NumberOfUnitsInPlay check with the same arguments. That call does not branch again,
    /// because NumberOfUnitsInPlay is neither of those types. value and session are passed through
    /// unchanged, with -999 as the default value.
    /// </summary>
    public void CheckSkillEventType(SkillEventType eventType, match_Card triggerCard = null, int value = -999, match_Session session = null) {
        StartCoroutine(CheckSkillEventTypeIE(eventType, triggerCard, value, session));
        if (eventType == SkillEventType.UnitDied || eventType == SkillEventType.EnemyUnitSummonOrPlaced) {
            CheckSkillEventType(SkillEventType.NumberOfUnitsInPlay, triggerCard, value, session);
        }
    }

    List<KeyValuePair<int, string>> RpcInfoList = new List<KeyValuePair<int, string>>();

    /// <summary>
    /// These cached waits are reused across yields, so no new WaitForSeconds is allocated for each
    /// pause. The values are 1, 0.5, 0.25, 0.125, 0.1 and 0.06 seconds.
    /// </summary>
    WaitForSeconds waitFor1Second = new WaitForSeconds(1f);
    WaitForSeconds waitHalfSecond = new WaitForSeconds(.5f);
    WaitForSeconds waitQuarterSecond = new WaitForSeconds(.25f);
    WaitForSeconds waitHalfQuarterSecond = new WaitForSeconds(.125f);
    WaitForSeconds waitTenthSecond = new WaitForSeconds(.1f);
    WaitForSeconds waitQuarterQuarterSecond = new WaitForSeconds(.06f);
}
