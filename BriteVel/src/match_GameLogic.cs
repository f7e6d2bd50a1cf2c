/*
 * Runs one card-battle match as a static singleton. Start subscribes to scene, touch, turn and
 * action events, sets up health, and then picks the first player after a dice animation. Player
 * input arrives through SetOrigin and the SetDestination overloads, which build ActionParticipant
 * pairs and queue UserActions on the ActionController. When the controller starts an action,
 * ExecuteAction dispatches on its type to attack animations, field containers, skill callbacks or
 * the turn machine, and completions go back through ActionDone one frame later. Health changes
 * feed CheckWinningConditions, which sets sessionDone and the winner and then either calls
 * GameOver or halts play behind the subscription panel.
 */
using UnityEngine;
using System.Collections;
using static NorriFen.Card;
using ExitGames.Client.Photon;

using System.Collections.Generic;
using UnityEngine.UI;

public class match_GameLogic : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Awake. PrepareMatch and RollDice start their coroutines on this instance,
    /// and GameOver starts GameOverRoutine on it.
    /// </summary>
    public static match_GameLogic GameLogic
    {
        get;
        private set;
    }
    public match_Chat Chat;
    private bool phaseDone = false;
    public bool isSinglePlayerGame = false;

    /// <summary>
    /// These are selection modes. OnMouseUp clears the first three on every pointer release, while
    /// lookingForSkillTarget is not cleared by any method in this class.
    /// </summary>
    public bool lookingForTarget = false;
    public bool lookingForAttackTarget = false;
    public bool lookingForFreeArea = false;
    public bool lookingForSkillTarget = false;
    public bool confirmed = false;
    /// <summary>
    /// These are per-turn flags, cleared by OnTurnChanged and CancelCurrentUserAction. When
    /// usedCard, placedCardOnBattlefield, placedCardOnSkillBar and usedSkill are all true, the
    /// end-turn hint plays. replacedSkill is not part of that check.
    /// </summary>
    public bool usedCard = false;
    public bool placedCardOnBattlefield = false;
    public bool placedCardOnSkillBar = false;
    public bool usedSkill = false;
    public bool replacedSkill = false;
    /// <summary>
    /// Set to 0 by PrepareMatch and raised by one in every OnTurnChanged. GetNumberOfTurns returns
    /// it.
    /// </summary>
    private int turnCounter = 0;

    /// <summary>
    /// True stops Update from counting time and keeps CheckWinningConditions from deciding twice.
    /// It is set when CheckWinningConditions finds a result and again by GameOverRoutine. That
    /// second point covers Surrender, which never passes through CheckWinningConditions.
    /// </summary>
    public bool sessionDone = false;
    /// <summary>
    /// Seconds of the match so far, summed in Update over both players' turns until sessionDone.
    /// GetSessionTime returns it.
    /// </summary>
    private float sessionTime = 0;

    /// <summary>
    /// Written by Attack as the attacker's attack minus the target's HP before the exchange, then
    /// read by AttackVisual. Attack must therefore run before AttackVisual for the same pair of
    /// cards.
    /// </summary>
    public int juggDamage;

    public string JsonString = string.Empty;

    [Space]
    private ActionParticipant _actionOrigin;
    /// <summary>
    /// The setter only logs. This class mostly writes _actionOrigin directly, so those writes leave
    /// no log line.
    /// </summary>
    public ActionParticipant actionOrigin
    {
        get { return _actionOrigin; }
        set
        {
            Debug.Log("Assining new value to action origin.");
            _actionOrigin = value;
        }
    }

    private ActionParticipant _actionTarget;

    /// <summary>
    /// Like actionOrigin, the setter only adds a log line. The SetDestination overloads and the
    /// reset code write _actionTarget directly.
    /// </summary>
    public ActionParticipant actiontarget
    {
        get { return _actionTarget; }
        set
        {
            Debug.Log("Assining new value to action target.");
            _actionTarget = value;
        }
    }

    /// <summary>
    /// PrepareMatch copies this value into turnTimer at the start of the match.
    /// </summary>
    public float timePerTurn = 45f;
    private float turnTimer = 30f;

    /// <summary>
    /// Serialized so it shows in the inspector. Start replaces it with a new ActionController, so
    /// any editor value is discarded, and GetActionController and IsActionRunning depend on Start
    /// having run.
    /// </summary>
    [Space]
    [SerializeField]
    private ActionController actionController;

    /// <summary>
    /// Seed of the card object ID counter. Each read of cardObjectID advances it.
    /// </summary>
    [Space]
    [SerializeField]
    private int _cardObjectID = 0;

    /// <summary>
    /// Reading this property has a side effect: it returns the current value and then increments
    /// it. Starting from 0, two reads give 0 and then 1, and the field holds 2. GetNextCardObjectID
    /// is its only reader.
    /// </summary>
    private int cardObjectID
    {
        get { return _cardObjectID++; }
    }

    private int matchID;
    /// <summary>
    /// GameOver falls back to this text when it is called without a reason. CheckWinningConditions
    /// overwrites it before calling GameOver with two arguments.
    /// </summary>
    private string reason = "winning reason not set!";
    private bool PlayersAreSynced = false;

    public bool gameSceneDebug;
    public match_UiController match_UiController;
    /// <summary>
    /// Set by Surrender and CheckWinningConditions, and returned by GetWinner. It stays null until
    /// one of them decides the match.
    /// </summary>
    private all_Player winner;
    public match_EndButtonController endBtnCtr;
    private bool localPlayerReady = false;
    private bool opponentReady;
    private bool opponentInScene;
    public WaitForSeconds waitTillStart = new WaitForSeconds(2.0f);

    /// <summary>
    /// Cached yield instruction reused by GameOverRoutine. It holds the game over screen back 2.4
    /// seconds after GameOver is called.
    /// </summary>
    public WaitForSeconds waitTillShowGameOverScreen = new WaitForSeconds(2.4f);
    /// <summary>
    /// Describes how the match ended and is read through GetWinningCondition. The
    /// CheckWinningConditions parameter has the same name, which is why that method writes
    /// this.winningCondition.
    /// </summary>
    private string winningCondition = string.Empty;

    private float timeWithNoAction = 0f;
    private float maxTimeWithNoAction = 10f;

    private void Awake()
    {
        // Keeps the first instance as the static GameLogic; a duplicate removes only its own
        // component and returns.
        if (GameLogic != null && GameLogic != this)
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("Destroy gamelogic obj");
            }

            Destroy(this);
            return;
        }
        // Unity's overloaded null check treats a destroyed earlier instance as null. An instance
        // in a later scene therefore passes the check above and takes over the static slot.
        GameLogic = this;
        sessionDone = false;
    }


    // Use this for initialization
    private void Start()
    {
        // Built in Start rather than Awake. Anything that calls GetActionController,
        // IsActionRunning or the SetDestination overloads before Start would see the serialized
        // value instead.
        actionController = new ActionController();

        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
        {
            match_UiController.UpdatePlayersDeckNumber(all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount());
        }

        // Touch, scene, turn and action events are all unsubscribed in OnSceneWillChange.
        all_SceneController.OnSceneWillChange += OnSceneWillChange;
        all_TouchController.OnMouseUp += OnMouseUp;

        match_GameStateMachine.OnTurnChanged += OnTurnChanged;
        ActionController.OnActionDone += OnUserActionDone;
        ActionController.OnActionStart += OnUserActionStarted;

        match_UiController.SetOpponentInfo(all_PlayerController.opponentPlayer);

        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
        {
            // In single player both sides get their health here, before PrepareMatch. The local
            // player gets 25 and the opponent gets the hp from its AI data. Networked matches keep
            // whatever health is already set.
            all_PlayerController.localPlayer.GetSessionInfo().SetHealth(25);

            all_PlayerController
                        .opponentPlayer
                        .GetComponent<match_OpponentInfo>().SetHealth(all_PlayerController.opponentPlayer.GetComponent<match_AI>().aiData.hp);

            match_UiController.UpdateEnemysHealthValue();
        }
        // Runs last so that health, the opponent info and all event subscriptions are in place
        // before the dice roll starts.
        PrepareMatch();
    }

    private void OnSceneWillChange()
    {
        // The events are reached through type names, so they are static and outlive this
        // component. Removing each handler, including this one, keeps a later scene from calling
        // into a destroyed object and makes this run only once.
        all_SceneController.OnSceneWillChange -= OnSceneWillChange;
        all_TouchController.OnMouseUp -= OnMouseUp;

        match_GameStateMachine.OnTurnChanged -= OnTurnChanged;
        ActionController.OnActionDone -= OnUserActionDone;
        ActionController.OnActionStart -= OnUserActionStarted;
    }

    /// <summary>
    /// execute logic according to the action being called
    /// </summary>
    private void OnUserActionStarted(UserAction userActionStarted)
    {
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("Goind to execute action now");
        }

        // Every action the controller starts comes through here. This is the only call site of
        // ExecuteAction.
        ExecuteAction(userActionStarted);
    }

    /// <summary>
    /// Listen to the event 'userActionDone'
    /// act unsing this actions as a base and have only a few scenarios that need to be taken into consideration always
    /// </summary>
    private void OnUserActionDone(UserAction userActionDone)
    {
        switch (userActionDone.actionType)
        {
            case ActionTypes.AttackPlayer:


                break;

            case ActionTypes.DestroyCard:


                break;

            case ActionTypes.PlaceCard:


                break;

            case ActionTypes.Skill:


                break;
        }
    }

    /// <summary>
    /// reset seletion state to false
    /// </summary>
    /// <param name="hit"></param>
    private void OnMouseUp(GameObject hit)
    {
        // The hit object is ignored. Any pointer release ends attack, target and free-area
        // selection, whether or not the release landed on something.
        SetLookingForTarget(false);
        SetLookingForFreeArea(false);
        SetLookingForAttackTarget(false);
    }

    /// <summary>
    /// when the turn is changed, unity can use this method to change variables check for winning condition and so on
    /// </summary>
    /// <param name="currentActivePlayer"></param>
    private void OnTurnChanged(all_Player currentActivePlayer)
    {
        // The per-turn reset writes the backing fields, so the property setters' log lines do not
        // appear.
        _actionOrigin = null;
        _actionTarget = null;
        turnCounter++;
        confirmed = false;

        // Only lookingForTarget is cleared here. The attack-target and free-area modes are cleared
        // by the next OnMouseUp.
        SetLookingForTarget(false);

        // Passing false skips callEndButtonHintIfNeeded and, in SetUsedCardFlag, the disabling of
        // battlefield cards. So these calls only clear the flags.
        SetUsedCardFlag(false);
        SetSkillFlag(false);
        SetReplacedSkillFlag(false);
        SetPlacedCardOnBattlefieldFlag(false);
        SetPlacedCardOnSkillFlag(false);
        timeWithNoAction = 0;

        all_SkillController.Skillcontroller.ResetSkillInfo();

        all_PlayerController.localPlayer.GetSessionInfo().SetCurrentSelectedCard(null);

        // Only on the local turn are the faction uses reset to 1, the deck sound and faction
        // effects played, and UpdatePlayerQuantum called. On the opponent's turn its faction
        // effect is returned and its quantum maximum is raised and refilled.
        if (currentActivePlayer == all_PlayerController.localPlayer)
        {
            all_PlayerController.localPlayer.GetSessionInfo().FactionTimesToUse = 1;

            all_SoundController.SoundController.PlayRandomDeckSelectionSound();

            match_UiController.controller.StartFactionAnim();
            match_UiController.controller.ActivateFactionIconEffect();

            match_UiController.UpdatePlayerQuantum();
        }
        else
        {

            match_UiController.controller.ReturnFactionIconEffect();
            RiseRefillEnemyQuantum();
        }
    }

    /// <summary>
    /// update session time and turn time for the active player
    /// </summary>
    private void Update()
    {
        // After the match is decided, neither session time nor idle time advances.
        if (sessionDone)
        {
            return;
        }

        // Session time counts on every frame, whichever player's turn it is.
        sessionTime += Time.deltaTime;

        if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
        {

            // Counts idle time only during the local player's turn; after 10 seconds the player's
            // bubble says there is nothing to do. Touches reset it through ResetNoActionCounter.
            timeWithNoAction += Time.deltaTime;

            if (timeWithNoAction > maxTimeWithNoAction)
            {
                timeWithNoAction = 0f;
                Chat.ShowNoActionText();
            }
        }
    }

    public void CancelCurrentUserAction()
    {
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("CancelCurrentUserAction called");
        }

        // This clears the current selection, the per-turn flags and any drag in progress. Unlike
        // the ActionController's CancelUserActions, it does not touch the queued actions, and it
        // leaves lookingForAttackTarget and lookingForFreeArea as they are.
        _actionOrigin = null;
        _actionTarget = null;
        lookingForTarget = false;
        SetUsedCardFlag(false);
        SetSkillFlag(false);
        SetReplacedSkillFlag(false);
        SetPlacedCardOnBattlefieldFlag(false);
        SetPlacedCardOnSkillFlag(false);

        all_PlayerController.localPlayer.GetSessionInfo().SetCurrentSelectedCard(null);

        // Dropping the drag object and the drag flag stops the touch controller from moving a card
        // after the cancel.
        all_TouchController.objectToDrag = null;
        all_TouchController.drag = false;
        match_UiController.HideActionLine();
    }

    /// gettter and setters
    public ActionController GetActionController()
    {
        return actionController;
    }

    public void SetOrigin(int? battlecardID, match_Card cardObj)
    {
        // The origin is cleared only when both arguments are null. If either one is given, a
        // participant is built and the other may be null. No action is queued here; the
        // SetDestination overloads do that.
        if (battlecardID == null && cardObj == null)
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("action origin reset, no battlecardID and no cardObj");
            }
            _actionOrigin = null;
        }
        else
        {
            _actionOrigin = new ActionParticipant(battlecardID, cardObj);
        }
    }

    public void SetDestination(System.Action<int> callback, SkillStruct skillStruct)
    {
        // A null callback clears the target and queues nothing. The skillStruct is ignored in that
        // case.
        if (callback == null)
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("calbbac null");
            }
            _actionTarget = null;
        }
        else
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("SET DESTINATION WITH CALLBACK");
            }
            // The queued Skill action carries the local player's ID. When it starts, ExecuteAction
            // calls this callback with skillStruct.skillStructID.
            _actionTarget = new ActionParticipant(callback, skillStruct);

            actionController.AddUserAction(new UserAction(ActionTypes.Skill, _actionTarget, all_PlayerController.localPlayer.GetUserID(), false), "GameLogic:265");
        }
    }

    public void SetDestination(all_Player directTarget, string calledFrom)
    {
        Debug.Log("Direct target: " + directTarget.GetUsername() + " called from: " + calledFrom);
        _actionTarget = new ActionParticipant(directTarget);

        // _actionOrigin and its cardObj must be set, because both are dereferenced. A living
        // battlefield attacker spends its attack here, when the action is queued and before
        // ExecuteAction's supporter check. With doubleAttack it uses up the second attack and
        // stays ready; otherwise it is marked not ready.
        if (_actionOrigin.cardObj.GetComponent<match_CardBattlefield>() != null && _actionOrigin.cardObj.currentHealth > 0)
        {
            if (_actionOrigin.cardObj.GetComponent<match_CardBattlefield>().doubleAttack)
            {
                _actionOrigin.cardObj.GetComponent<match_CardBattlefield>().doubleAttack = false;
            }
            else
            {
                _actionOrigin.cardObj.GetComponent<match_CardBattlefield>().card.SetCardReady(false);
            }
        }
        // After queuing, both fields are cleared. The queued UserAction keeps its own references
        // to the two participants, so the next selection starts empty.
        actionController.AddUserAction(new UserAction(ActionTypes.TryAttackPlayer, _actionOrigin, _actionTarget, all_PlayerController.localPlayer.GetUserID()), "GameLogic:305");

        _actionOrigin = null;
        _actionTarget = null;
    }

    public void SetDestination(int? battlecardID, match_Card cardObj, string calledFrom)
    {
        Debug.Log("Set destination called from: " + calledFrom);
        // A target is built only when at least one argument is given. cardObj is dereferenced for
        // the log line and for its card type, so a caller that passes only battlecardID cannot use
        // this path.
        if (battlecardID == null && cardObj == null)
        {
            _actionTarget = null;
        }
        else
        {
            Debug.Log("SetDestination cardObj name: " + cardObj.name);
            // Without a card behind the origin, nothing is queued and the target fields stay as
            // they were.
            if (_actionOrigin.cardObj != null)
            {
                //Damage to the card in the battlefield
                if (_actionOrigin.cardObj.GetComponent<match_CardBattlefield>() != null && _actionOrigin.cardObj.currentHealth > 0)
                {
                    if (_actionOrigin.cardObj.GetComponent<match_CardBattlefield>().doubleAttack)
                    {
                        _actionOrigin.cardObj.GetComponent<match_CardBattlefield>().doubleAttack = false;
                    }
                    else
                    {
                        _actionOrigin.cardObj.GetComponent<match_CardBattlefield>().card.SetCardReady(false);
                    }
                }

                _actionTarget = new ActionParticipant(battlecardID, cardObj);

                // The target's card type picks the action. Supporter targets give
                // AttackCardSupporter and any other type gives AttackCardAttacker. ExecuteAction
                // runs the same AttackCard call for both, and both are sent over Photon.
                if (cardObj.card.cardType == CardType.Supporter)
                {
                    actionController.AddUserAction(new UserAction(ActionTypes.AttackCardSupporter, _actionOrigin, _actionTarget, all_PlayerController.localPlayer.GetUserID()), "GameLogic:337");
                }
                else
                {
                    actionController.AddUserAction(new UserAction(ActionTypes.AttackCardAttacker, _actionOrigin, _actionTarget, all_PlayerController.localPlayer.GetUserID()), "GameLogic:341");
                }
                // Clearing these does not affect the queued action, which already holds both
                // participants.
                _actionOrigin = null;
                _actionTarget = null;
            }
        }
    }

    public void NewAction(ActionTypes actionType, match_CardBattlefield card)
    {

    }

    public void NewAction(ActionTypes actionType, match_CardHand card)
    {

    }

    public void ActionDone(UserAction userActionDone, string calledFrom)
    {
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("(GameLogic) Action done called from: " + calledFrom);
            Debug.Log(" passed actionID: " + userActionDone.actionID);
        }
        // Completion is deferred through a coroutine, so this returns at once. The controller
        // learns that the action finished on a later frame.
        StartCoroutine(ActionDoneIE(userActionDone, calledFrom));
    }

    private IEnumerator ActionDoneIE(UserAction userActionDone, string calledFrom)
    {
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("ACTIONDONEIE called from " + calledFrom);
        }
        // Waiting one frame means the controller marks the action done outside the call chain that
        // started it, for example after ExecuteAction has queued EndTurn or called NextTurn.
        yield return null;
        actionController.ActionDone(userActionDone, calledFrom);
    }

    public bool IsActionRunning()
    {
        // The result is the controller's isActionRunning flag. The currentAction check only
        // chooses which log line to write.
        if (actionController.currentAction != null)
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("<b><color=#ff0000>Is action running?: </color></b> " + actionController.currentAction.actionName);
            }
        }
        else
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("<b><color=#00ff00>No action running: </color></b> " + actionController.isActionRunning);
            }
        }

        return actionController.isActionRunning;
    }


    /// <summary>
    /// Hit the buttons
    /// virtual button pointers
    /// if action type is ready
    /// start the coroutine for the action to be executed
    /// </summary>
    /// <param name="action"></param>
    private void ExecuteAction(UserAction action)
    {
        // A null action is ignored without a log line.
        if (action != null)
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("Executing action type: " + action.actionType);
            }
            // Over Photon the local player's attacks go to the match server as they are carried out.
            if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer && action.playerID == all_PlayerController.localPlayer.GetUserID()
                && (action.actionType == ActionTypes.AttackPlayer || action.actionType == ActionTypes.AttackCardAttacker || action.actionType == ActionTypes.AttackCardSupporter))
            {
                all_PhotonController.PhotonController.SendCommand(PhotonCommunication.Photon_Command.Attack, action);
            }
            switch (action.actionType)
            {
                // A tick has no effect of its own; it is only reported done.
                case ActionTypes.UserActionTick:
                    ActionDone(action, "UserActionTick Done directly");
                    break;
                case ActionTypes.PreEndTurn:
                    // Before the turn ends, the size of each side's battlefield is stored on the
                    // field controller. The local count comes from GetUserCards and the opponent's
                    // from opponentCardsOnBattlefield.
                    match_FieldController.fieldController.endTurnLocalPlayerUnits = match_FieldController.fieldController.GetUserCards().Count;
                    match_FieldController.fieldController.endTurnOpponentPlayerUnits = match_FieldController.fieldController.opponentCardsOnBattlefield.Count;

                    int opponentUnits = match_FieldController.fieldController.opponentCardsOnBattlefield.Count;

                    ActionDone(action, "PreEndturn");
                    Debug.Log("<b><color=#ff0000>ActionTypes.PreEndTurn set as done</color></b>");
                    // EndTurn is queued in this frame on the static controller rather than on the
                    // actionController field. PreEndTurn's completion is only reported a frame
                    // later by ActionDone.
                    ActionController.controller.AddUserAction(new UserAction(ActionTypes.EndTurn, all_PlayerController.localPlayer.GetUserID()), "TurnController:100");
                    break;

                case ActionTypes.EndTurn:
                    ActionDone(action, "EndTurn,GameLogic:387");

                    // NextTurn runs at once, while EndTurn's completion reaches the controller on
                    // the next frame.
                    match_GameStateMachine.GamestateMachine.NextTurn();
                    break;

                case ActionTypes.DestroyCard:
                    // The target must be a battlefield card. This case does not call ActionDone
                    // itself.
                    action.target.cardObj.GetComponent<match_CardBattlefield>().DestroyCard();

                    break;

                case ActionTypes.Skill:

                    // Only the first non-null callback runs, checked in the order callback,
                    // callback2, skillCallback. callback gets the skill struct's ID, callback2
                    // gets nothing and skillCallback gets the whole struct. If all three are null,
                    // the action does nothing here.
                    if (action.target.callback != null)
                    {
                        action.target.callback(action.target.skillStruct.skillStructID);
                    }
                    else if (action.target.callback2 != null)
                    {
                        action.target.callback2();
                    }
                    else if (action.target.skillCallback != null)
                    {
                        action.target.skillCallback(action.target.skillStruct);
                    }

                    break;

                case ActionTypes.ReorderBfCards:
                    // With a card list, only the action's container is reordered, with a delay of
                    // 0. Without one, every container on the field is reordered.
                    if (action.cardList != null)
                    {
                        action.bfContainer.ReorderCards(action.cardList, 0f, true);
                    }
                    else
                    {
                        Debug.Log("Calling ReorderAllContainers");
                        match_FieldController.fieldController.ReorderAllContainers();
                    }

                    break;

                case ActionTypes.PlaceCard:

                    // The container places the action's cards at the drop position it carries.
                    action.bfContainer.PlaceCardsFromLogic(action.dropVector, action.cardList, true);

                    break;

                case ActionTypes.TryAttackPlayer:

                    if (action.target.directTarget == all_PlayerController.opponentPlayer)
                    {
                        if (all_GameSettings.GameSettings.debugGameLogic)
                        {
                            Debug.Log("Exec 2");
                        }

                        // Against the opponent, any active enemy supporter blocks a direct attack
                        // unless the attacker has Camouflage. When blocked, a notice is shown and
                        // every queued action is cancelled.
                        if (match_FieldController.fieldController.HasEnemyActiveSupporters() && !action.origin.cardObj.card.HasCardSkill(CardSkillType.Camouflage))
                        {
                            match_UiController.controller.SetNotifyText(68);

                            actionController.CancelUserActions();
                        }
                        else if (action.origin.cardObj != null)
                        {
                            if (action.origin.cardObj.GetComponent<AttackCardAnim>() != null)
                            {
                                // The real attack is queued before the TryAttackPlayer step is
                                // finished. It is finished by calling actionController.ActionDone
                                // on the controller's currentAction directly, without this class's
                                // one-frame delay.
                                actionController.AddUserAction(new UserAction(ActionTypes.AttackPlayer, action.origin, action.target, all_PlayerController.localPlayer.GetUserID()), "attackAction added by user");
                                actionController.ActionDone(actionController.currentAction, "tryAttackPlayer");
                            }
                        }
                        else
                        {
                            actionController.CancelUserActions();
                        }
                    }
                    else if (action.target.directTarget == all_PlayerController.localPlayer)
                    {

                        // When the local player is the target, no supporter check is made. If the
                        // origin card has no AttackCardAnim, nothing is queued and this step is
                        // not reported done here.
                        if (action.origin.cardObj != null)
                        {
                            if (action.origin.cardObj.GetComponent<AttackCardAnim>() != null)
                            {
                                actionController.AddUserAction(new UserAction(ActionTypes.AttackPlayer, action.origin, action.target, all_PlayerController.localPlayer.GetUserID()), "useraction attack");
                                actionController.ActionDone(actionController.currentAction, "tryAttackPlayer");
                            }
                        }
                        else
                        {
                            actionController.CancelUserActions();
                        }
                    }

                    break;

                case ActionTypes.AttackPlayer:
                    if (action.target.directTarget == all_PlayerController.opponentPlayer)
                    {

                        if (action.origin.cardObj != null)
                        {
                            if (action.origin.cardObj.GetComponent<AttackCardAnim>() != null)
                            {
                                // The first argument is true when the opponent is hit and false
                                // when the local player is. The damage is the card's current DMG
                                // value, and the action is handed to the animation along with it.
                                action.origin.cardObj.GetComponent<AttackCardAnim>().AttackCardPlayer(true, action.origin.cardObj.card.GetCurrentValue(FilterTypes.DMG), action);
                            }
                        }
                        else
                        {
                            actionController.CancelUserActions();
                        }
                    }
                    else if (action.target.directTarget == all_PlayerController.localPlayer)
                    {
                        Debug.Log(1);

                        if (action.origin.cardObj != null)
                        {
                            Debug.Log(2);
                            if (action.origin.cardObj.GetComponent<AttackCardAnim>() != null)
                            {
                                Debug.Log(3);

                                action.origin.cardObj.GetComponent<AttackCardAnim>().AttackCardPlayer(false, action.origin.cardObj.card.GetCurrentValue(FilterTypes.DMG), action);
                            }
                        }
                        else
                        {
                            Debug.Log(1);
                            actionController.CancelUserActions();
                        }
                    }

                    break;

                case ActionTypes.AttackCardAttacker:

                    // Only the target's card is checked for null here; the origin's cardObj is
                    // used directly. Both card-attack types end in the same AttackCard call.
                    if (action.target.cardObj != null)
                    {

                        if (action.origin.cardObj.GetComponent<AttackCardAnim>() != null)
                        {
                            action.origin.cardObj.GetComponent<AttackCardAnim>().AttackCard(action, action.target);
                        }
                    }
                    else
                    {
                        actionController.CancelUserActions();
                    }

                    break;

                case ActionTypes.AttackCardSupporter:

                    if (action.target.cardObj != null)
                    {
                        if (action.origin.cardObj.GetComponent<AttackCardAnim>() != null)
                        {
                            action.origin.cardObj.GetComponent<AttackCardAnim>().AttackCard(action, action.target);
                        }
                    }
                    else
                    {
                        actionController.CancelUserActions();
                    }

                    break;
            }
        }
    }


    public void AttackVisual(ref UserAction action)
    {
        // Both cards must be battlefield cards. Both play hit effects, since in Attack they damage
        // each other.
        match_CardBattlefield originCard = action.origin.cardObj.GetComponent<match_CardBattlefield>();
        match_CardBattlefield targetCard = action.target.cardObj.GetComponent<match_CardBattlefield>();

        //Play damage VFX
        targetCard.DealDamageVisuals(false);

        //Play damage VFX
        originCard.DealDamageVisuals(false);
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("DIRECT DAMAGE:" + juggDamage);
        }

        // Overflow reaches a player only when juggDamage is positive, the attacker has Juggernaut
        // and the target is a Supporter. For example, attack 7 on a supporter with 4 HP leaves
        // juggDamage at 3. If the attacker is the local player's, the opponent loses 3; otherwise
        // the local player does.
        if (juggDamage > 0 && originCard.card.HasCardSkill(CardSkillType.Juggernaut) && targetCard.card.cardType == CardType.Supporter)
        {
            //Damage to the owner of the attacked card
            if (originCard.cardOwner == all_PlayerController.localPlayer)
            {
                DecreaseEnemyHealth(juggDamage, true, true);
            }
            else
            {
                DecreaseLocalPlayerHealth(juggDamage, true, true);
            }
        }
    }

    public void Attack(ref UserAction action)
    {
        match_CardBattlefield originCard = action.origin.cardObj.GetComponent<match_CardBattlefield>();
        match_CardBattlefield targetCard = action.target.cardObj.GetComponent<match_CardBattlefield>();
        // The target's HP is read before any damage, so juggDamage is the overflow of this
        // exchange. With attack 3 against 5 HP it is -2, and AttackVisual then ignores it.
        juggDamage = originCard.card.currentAttack - targetCard.card.GetCurrentValue(FilterTypes.HP);

        //Damage the target
        targetCard.DealDamageLogic(originCard.card.currentAttack);

        //Damage the origin
        originCard.DealDamageLogic(targetCard.card.currentAttack);
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("Origin currenthealth: " + originCard.card.currentHealth);
            Debug.Log("target currenthealth: " + targetCard.card.currentHealth);
        }
    }

    public int GetNextCardObjectID()
    {
        return cardObjectID;
    }

    public void SendActionMessage(string message, int skillID)
    {
        // The popup only appears while the opponent is the active player. The local player's own
        // actions produce no message.
        if (match_GameStateMachine.currentActivePlayer != all_PlayerController.localPlayer)
        {
            KeyValuePair<string, int> kvp = new KeyValuePair<string, int>(message, skillID);
            match_EnemyActionPopup.EnemyPopUp.AddActionNews(kvp);
        }
    }

    public void ServerInScene()
    {
        opponentInScene = true;
    }

    public void PrepareMatch()
    {
        turnTimer = timePerTurn;
        turnCounter = 0;

        // The dice roll starts here only when showTutorials is 0. Otherwise RollDice must be
        // called to start the match.
        if (match_UiTutorialPanel.showTutorials == 0)
        {
            GameLogic.StartCoroutine(RollDiceIE());
        }

    }

    public void RollDice()
    {
        GameLogic.StartCoroutine(RollDiceIE());
    }

    IEnumerator RollDiceIE()
    {

        // Random.Range with int bounds excludes the upper bound, so the roll is 0 to 3. The
        // trigger added to it names DiceEnd1 to DiceEnd4.
        int randomNumber = UnityEngine.Random.Range(0, 4);
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("< color =#ff0000> RAND NUM:</color>" + randomNumber);
        }

        match_UiController.controller.diceController.SetTrigger("DiceEnd" + (randomNumber + 1));

        yield return new WaitForSeconds(4f);

        match_UiController.controller.diceController.gameObject.SetActive(false);
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer)
        {
            // In networked games the dice are only shown. The local player goes first when the
            // starting hand holds exactly 4 cards, and the opponent goes first for any other
            // count.
            if (all_CardManager.Cardmanager.startHand.Count == 4)
            {
                match_GameStateMachine.GamestateMachine.SetFirstPlayer(all_PlayerController.localPlayer);
            }
            else
            {
                match_GameStateMachine.GamestateMachine.SetFirstPlayer(all_PlayerController.opponentPlayer);
            }

        }
        else
        {
            // In single player an even roll lets the local player start. Rolls 0 and 2, shown as
            // faces 1 and 3, give the local player the first turn; rolls 1 and 3 give it to the
            // opponent.
            if ((randomNumber % 2) == 0)
            {
                match_GameStateMachine.GamestateMachine.SetFirstPlayer(all_PlayerController.localPlayer);
            }
            else
            {
                match_GameStateMachine.GamestateMachine.SetFirstPlayer(all_PlayerController.opponentPlayer);
            }
        }

        // Advancing the phase only happens after the 4-second dice wait, so the first player is
        // always set before the next phase begins.
        match_GameStateMachine.GamestateMachine.NextPhase();
    }

    public void StartFirstTurn()
    {
        // Gives whoever moves first an opening quantum increase. In this class, later increases
        // happen only for the opponent, in OnTurnChanged.
        if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
        {
            RiseRefillPlayerQuantum();
        }
        else
        {
            RiseRefillEnemyQuantum();
        }
    }

    private void RiseRefillPlayerQuantum()
    {
        all_PlayerController.localPlayer.GetSessionInfo().RiseMaxQuantum(1);
        all_PlayerController.localPlayer.GetSessionInfo().RefillQuantum();
        match_UiController.controller.AnimQuantumIcon(all_PlayerController.localPlayer);
    }

    private void RiseRefillEnemyQuantum()
    {
        all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().RiseMaxQuantum(1);
        all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().RefillQuantum();
        match_UiController.controller.AnimQuantumIcon(all_PlayerController.opponentPlayer);
    }

    /// <summary>
    /// Marked as a Photon RPC so it can also be called remotely. OnMouseUp and OnTurnChanged call
    /// these setters locally.
    /// </summary>
    [PunRPC]
    public void SetLookingForTarget(bool flag)
    {
        lookingForTarget = flag;
    }

    [PunRPC]
    public void SetLookingForFreeArea(bool flag)
    {
        lookingForFreeArea = flag;
    }

    [PunRPC]
    public void SetLookingForAttackTarget(bool flag)
    {
        lookingForAttackTarget = flag;
    }

    /// <summary>
    /// The winner is whoever did not surrender, the AI as well as a networked opponent.
    /// </summary>
    public void Surrender(string surrendererID)
    {

        winner = null;
        // This local variable hides the reason field, which stays unchanged. The text is passed to
        // GameOver explicitly instead.
        string reason = null;
        // Any ID other than the opponent's, an unknown one included, counts as the local player
        // surrendering.
        if (surrendererID == all_PlayerController.opponentPlayer.GetUserID())
        {

            winner = all_PlayerController.localPlayer;
            reason = "Opponent surrendered";
        }
        else
        {
            winner = all_PlayerController.opponentPlayer;
            reason = "You surrendered";

        }
        GameOver(winner.GetUsername(), winner.GetUserID(), reason);
    }

    public void SetFirstPlayer(int firstPlayer)
    {

        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("Set first player (RPC)");
        }

        all_Player firstPlayerObj = null;

        // 0 selects the local player. Any other value selects the opponent through
        // GetOpponentPlayer.
        if (firstPlayer == 0)
        {
            firstPlayerObj = all_PlayerController.localPlayer;
        }
        else
        {
            firstPlayerObj = all_PlayerController.PlayerController.GetOpponentPlayer();
        }
        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("firstPLayer: " + firstPlayerObj.GetUsername());
        }
        match_GameStateMachine.GamestateMachine.SetFirstPlayer(firstPlayerObj);

    }

    public void StartMatch()
    {
        //gamelogic event after dicenumbers
        match_GameStateMachine.GamestateMachine.NextPhase();
    }


    public float GetSessionTime()
    {
        return sessionTime;
    }

    public void EnemyDrawCard()
    {
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().ReduceNumberOfCardsInDeck(1);
        // The deck always loses one card, but a hand card is only added while the opponent holds 7
        // or fewer. At 7 it still draws; at 8 the deck shrinks and no card object is created.
        if (all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().GetNumberOfCardsInHand() <= 7)
        {
            Debug.Log("<color=#ff0000>ENEMY DRAW CARD</color>");
            GameObject card = ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.EnemyCardDraw);
            all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().AddCardtoEnemyHand(card);
            card.GetComponent<DrawEnemyCard>().AnimDraw(all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().GetNumberOfCardsInHand(), false);
            all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().AddOneCardToEnemyHandCount();
        }
    }

    public void EnemyGetCard()
    {
        Debug.Log("<color=#ff0000>ENEMY SHOULD GET A CARD</color>");
        // Unlike EnemyDrawCard, this does not reduce the deck and has no hand limit. It passes
        // true as the second AnimDraw argument.
        GameObject card = ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.EnemyCardDraw);
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().AddCardtoEnemyHand(card);
        card.GetComponent<DrawEnemyCard>().AnimDraw(all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().GetNumberOfCardsInHand(), true);
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().AddOneCardToEnemyHandCount();
    }

    public int GetNumberOfTurns()
    {
        return turnCounter;
    }

    public void ResetNoActionCounter()
    {
        timeWithNoAction = 0f;
    }
    /// <summary>
    /// this method looks if any of the parties can make an attack
    /// </summary>
    /// <returns></returns>
    public bool canAnyoneAttack()
    {
        bool canAttack = false;  //see if someone is able to attack
        List<match_CardBattlefield> cardOnBf = match_FieldController.fieldController.playerCardsOnBattlefield;

        foreach (match_CardBattlefield card in cardOnBf)
        {
            // Only cards in playerCardsOnBattlefield that belong to the active player count. A
            // card counts if it is an Attacker, ready to use and not stunned. The first match
            // returns true, and an empty list gives false.
            if (card.cardOwner == match_GameStateMachine.currentActivePlayer &&
                card.card.cardType == CardType.Attacker &&
                card.card.IsReadyToUse() &&
                !card.stunned)
            {
                canAttack = true;
                break;
            }
        }

        return canAttack;
    }


    public void DecreaseEnemyHealth(int value, bool enemyCard, bool cameraShake = true)
    {
        if (all_PlayerController.opponentPlayer != null)
        {
            all_PlayerController.opponentPlayer.GetSessionInfo().DecreaseHealth(value, cameraShake);

            // The life bar gets the share of maximum health that this hit removes, not the health
            // that is left. For example, 5 damage against a maximum of 25 gives 0.2. No win check
            // is made here.
            float damage = (float)value / (float)all_PlayerController.opponentPlayer.GetSessionInfo().maxHealth;

            match_UiController.controller.enemyLifebar.SetLifeAmount(damage, enemyCard);

            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("HP to decrese" + damage);
            }
        }
    }

    public void IncreaseEnemyHealth(int value)
    {
        if (all_PlayerController.opponentPlayer != null)
        {
            float valueAfterTransaction = all_PlayerController.opponentPlayer.GetSessionInfo().IncreaseHealth(value);


            // If IncreaseHealth returns 0, the bar is given 1. Otherwise it gets the heal as a
            // share of the maximum; a heal of 5 on a maximum of 20 gives 0.25, and that fraction
            // is what gets logged.
            if (valueAfterTransaction == 0)
            {
                match_UiController.controller.enemyLifebar.SetLifeAmount(1);
            }
            else
            {
                valueAfterTransaction = (float)value / (float)all_PlayerController.opponentPlayer.GetSessionInfo().maxHealth;
                match_UiController.controller.enemyLifebar.SetLifeAmount(valueAfterTransaction);
            }

            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("HP to Increase" + valueAfterTransaction);
            }
        }
    }

    public void DecreaseLocalPlayerHealth(int value, bool enemyCard, bool cameraShake = true)
    {
        all_PlayerController.localPlayer.GetSessionInfo().DecreaseHealth(value, cameraShake);

        int health = all_PlayerController.localPlayer.GetSessionInfo().GetHealth();

        // Health of 5 or less after the hit starts the warning animation on the health text.
        if (health < 6)
        {
            match_UiController.playerHealthValue.GetComponent<all_GameObjectUtils>().StartColorPingPongText();
        }

        // The win check runs with the health after the hit and before the life bar changes. A
        // lethal hit can therefore end the match before the bar animates.
        CheckWinningConditions(WinningCondition.HP);

        // As for the enemy, this is the hit's share of maximum health. For example, 3 damage
        // against 25 gives 0.12.
        float damage = (float)value / (float)all_PlayerController.localPlayer.GetSessionInfo().maxHealth;

        if (all_GameSettings.GameSettings.debugGameLogic)
        {
            Debug.Log("HP to decrese" + damage);
        }

        match_UiController.controller.playerLifebar.SetLifeAmount(damage, enemyCard);
    }

    public void IncreaseLocalPlayerHealth(int value)
    {
        // Healing only happens while an opponent object exists. The rest matches
        // IncreaseEnemyHealth, applied to the local player's bar.
        if (all_PlayerController.opponentPlayer != null)
        {
            float valueAfterTransaction = all_PlayerController.localPlayer.GetSessionInfo().IncreaseHealth(value);

            if (valueAfterTransaction == 0)
            {
                match_UiController.controller.playerLifebar.SetLifeAmount(1);
            }
            else
            {
                valueAfterTransaction = (float)value / (float)all_PlayerController.localPlayer.GetSessionInfo().maxHealth;
                match_UiController.controller.playerLifebar.SetLifeAmount(valueAfterTransaction);
            }

            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("HP to Increase" + valueAfterTransaction);
            }
        }
    }

    public void PhaseDoneButton()
    {
        PhaseDone();
    }

    public void PhaseDone()
    {
        phaseDone = true;
    }

    public void CheckWinningConditions(WinningCondition winningCondition)
    {
        if (!sessionDone)
        {
            // The local player's health is checked first, regardless of the condition passed in.
            // If both sides are at 0, the opponent wins.
            if ((all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= 0))
            {
                if (all_GameSettings.GameSettings.debugGameLogic)
                {
                    Debug.Log("Lost by death");
                }

                this.winningCondition = "Finished by death";
                reason = "You lost all your health points";

                sessionDone = true;
                winner = all_PlayerController.opponentPlayer;

                all_SoundController.SoundController.StopMusic();
                all_SoundController.SoundController.PlaySfx(UI_SFX.LoseSound);
            }
            else if (all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetHealth() <= 0)
            {
                switch (winningCondition)
                {
                    case WinningCondition.HP:

                        if (all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= 0)
                        {

                            if (all_GameSettings.GameSettings.debugGameLogic)
                            {
                                Debug.Log("Lost by death");
                            }

                            this.winningCondition = "Finished by death";
                            reason = "You lost all your health points";

                            sessionDone = true;
                            winner = all_PlayerController.opponentPlayer;

                            all_SoundController.SoundController.StopMusic();
                            all_SoundController.SoundController.PlaySfx(UI_SFX.LoseSound);
                        }
                        else if (all_PlayerController.opponentPlayer.GetComponent<match_OpponentInfo>().GetHealth() <= 0)
                        {
                            if (all_GameSettings.GameSettings.debugGameLogic)
                            {
                                Debug.Log("Won by death");
                            }

                            this.winningCondition = "Finished by death";
                            reason = "Won by opponent defeat";

                            sessionDone = true;
                            winner = all_PlayerController.localPlayer;

                            all_SoundController.SoundController.StopMusic();
                            all_SoundController.SoundController.PlaySfx(UI_SFX.WinSound);
                        }
                        break;

                    case WinningCondition.OutOfCards:

                        // A side has run out when both its deck count and its hand count are at 0
                        // or below. The local side is checked before the opponent.
                        if (all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() <= 0 && all_PlayerController.localPlayer.GetSessionInfo().GetHandCount() <= 0)
                        {

                            if (all_GameSettings.GameSettings.debugGameLogic)
                            {
                                Debug.Log("Won by running out of cards");
                            }

                            this.winningCondition = "Finished by running out of cards";
                            reason = "You run out of cards to draw from deck";

                            sessionDone = true;

                            winner = all_PlayerController.PlayerController.GetOpponentPlayer();
                        }
                        else if (all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetNumberOfCardsInDeck() <= 0 &&
                            all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetNumberOfCardsInHand() <= 0)
                        {

                            if (all_GameSettings.GameSettings.debugGameLogic)
                            {
                                Debug.Log("Won by running out of cards");
                            }

                            this.winningCondition = "Finished by running out of cards";
                            reason = "Won by opponent running out of cards in deck";

                            sessionDone = true;
                            winner = all_PlayerController.localPlayer;
                        }

                        break;
                }
            }

            // Once a result is set, battle music, the faction effect and card effects stop.
            // Whether subscribeDone is set then decides between a normal game over and halting
            // play in place.
            if (sessionDone)
            {
                all_SoundController.SoundController.StopBattleMusic();
                match_UiController.controller.ReturnFactionIconEffect();
                all_SkillController.Skillcontroller.StopAllCardEffects();

                if (all_GameConstants.GameConstants.subscribeDone)
                {
                    // No reason is passed, so GameOver falls back to the reason field set above.
                    GameOver(GetWinner().GetUsername(), GetWinner().GetUserID());
                }
                else
                {
                    // Without calling GameOver, this branch stops play where it stands. It
                    // unregisters the handlers of every battlefield card and of both hands,
                    // cancels queued actions, stops the AI if the opponent has one and shows the
                    // subscription panel.
                    foreach (match_CardBattlefield card in match_FieldController.fieldController.GetListOfCardsOnBattlefield())
                    {
                        card.UnregisterEventHandler();
                    }
                    foreach (match_CardHand card in all_PlayerController.localPlayer.GetSessionInfo().GetCardsInHand())
                    {
                        card.UnregisterEventHandler();
                    }
                    foreach (match_CardHand card in all_PlayerController.opponentPlayer.GetSessionInfo().GetCardsInHand())
                    {
                        card.UnregisterEventHandler();
                    }

                    actionController.CancelUserActions();
                    // Against the AI, the AI stops too; over Photon the opponent has none.
                    if (all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_AI>() != null)
                    {
                        all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_AI>().GameOver();
                    }

                    match_UiController.controller.subscriptionPanel.SetActive(true);
                }
            }
        }
    }

    public all_Player GetWinner()
    {
        return winner;
    }


    public string GetWinningCondition()
    {
        return winningCondition;
    }

    private IEnumerator AnimeExpoGameOver()
    {
        // With the animeExpo flag set, the match ends after 2 seconds without a game over screen
        // or statistics. Listeners are cleared, the start scene is loaded, the player session is
        // closed and the local player object is destroyed.
        yield return new WaitForSeconds(2f);
        //complete the end game phases
        actionController.ClearListener();
        all_SceneController.Scenecontroller.ChangeToScene("StartScene");
        all_PlayerController.PlayerController.SessionDone();
        all_PlayerController.PlayerController.ClearParticipantsList();
        Destroy(all_PlayerController.PlayerController.GetLocalPlayerObject());
    }

    /// <summary>
    /// after the obj is gone it means that the game is over and all vars need to be crrected.
    /// </summary>
    /// <param name="winner"></param>
    public void GameOver(string winnerName, string winnerID, string reason = "")
    {
        // Only an empty string falls back to the field; a null reason is kept as null. Surrender
        // always passes its own text.
        if (reason == string.Empty)
        {
            reason = this.reason;
        }

        if (all_ConnectionController.Connectioncontroller.animeExpo)
        {
            StartCoroutine(AnimeExpoGameOver());
        }
        else
        {
            // Disabling the GraphicRaycaster on the main camera's first child stops UI clicks on
            // that canvas for the rest of the match. The camera must have such a child at index 0.
            Camera.main.transform.GetChild(0).GetComponent<GraphicRaycaster>().enabled = false;
            match_GameStateMachine.GamestateMachine.EndGame(); // Our OnGameEnded Event
            all_ConnectionController.Connectioncontroller.SendLastSkills();
            match_Statistic statistic = new match_Statistic();
            statistic.SetStatistics();
            statistic.SendStatistics();
            // Statistics and last skills are sent at once, but the screen waits in the coroutine.
            // IsGameOver stays false during that wait unless CheckWinningConditions already set
            // sessionDone.
            GameLogic.StartCoroutine(GameOverRoutine(winnerName, winnerID, reason));
        }




    }



    private IEnumerator GameOverRoutine(string winnerName, string winnerID, string reason)
    {
        yield return waitTillShowGameOverScreen;

        sessionDone = true;

        reason = "\n " + reason;
        // For winner "Ana" with reason "You surrendered", the text reads "Ana has won the match! "
        // followed by a line break and " You surrendered".
        string gameOverText = winnerName + " has won the match! " + reason;
        match_UiController.ShowGameOverScreen(gameOverText, winnerID);
    }



    /// <summary>
    /// returns the game over or not state
    /// </summary>
    public bool IsGameOver()
    {
        // This turns true when CheckWinningConditions decides the match, or when GameOverRoutine
        // runs after its 2.4-second delay.
        return sessionDone;
    }

    public void SetPlacedCardOnBattlefieldFlag(bool flag)
    {
        placedCardOnBattlefield = flag;
        // Only setting a flag to true triggers the hint check, so resets never play it.
        if (flag)
        {
            callEndButtonHintIfNeeded();
        }
    }

    public void SetReplacedSkillFlag(bool flag)
    {
        replacedSkill = flag;
    }

    public void SetPlacedCardOnSkillFlag(bool flag)
    {
        placedCardOnSkillBar = flag;
        if (flag)
        {
            callEndButtonHintIfNeeded();
        }
    }

    public void SetUsedCardFlag(bool flag)
    {
        usedCard = flag;

        if (flag)
        {
            callEndButtonHintIfNeeded();

            // Using a card disables every non-null card in the player battlefield list that
            // belongs to the active player. Passing false does not enable them again.
            List<match_CardBattlefield> cardsOnBattlefield = match_FieldController.fieldController.GetListOfPlayerCardsOnBattlefield();


            foreach (match_CardBattlefield cardOnBattlefield in cardsOnBattlefield)
            {
                if (cardOnBattlefield != null)
                {
                    match_CardBattlefield card = cardOnBattlefield.GetComponent<match_CardBattlefield>();
                    if (card.cardOwner == match_GameStateMachine.currentActivePlayer)
                    {
                        card.SetIsDisable(true);
                    }
                }
            }
        }
    }

    public void SetSkillFlag(bool flag)
    {
        usedSkill = flag;
        if (flag)
        {
            callEndButtonHintIfNeeded();
        }
    }

    // add situations where flags are set and after this function is called last - call endButtonhint animation

    private void callEndButtonHintIfNeeded()
    {

        // The hint needs all four flags; replacedSkill plays no part. While all four stay true,
        // every further setter call with true plays the hint again.
        if (placedCardOnBattlefield && placedCardOnSkillBar && usedCard && usedSkill)
        {
            if (all_GameSettings.GameSettings.debugGameLogic)
            {
                Debug.Log("INIFcallEndButtonHintIfNeeded");
            }

            endBtnCtr.HintEndTurnButton();
        }
    }

}
