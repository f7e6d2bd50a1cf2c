/*
 * Drives a computer opponent's turn as a chain of states. An AiStateManager raises
 * OnAiStateChanged; the handler refreshes the cached attacker and supporter cards from the field's
 * enemy lines, waits a random think time and then dispatches to the routine for that state.
 * Routines such as Discard, Mulligan and CheckSurrender call NextAiState on the manager when they
 * finish, which moves the chain on. Turn listening is only hooked up once the scene controller
 * reports one of the two game scenes. Ending a turn waits for the shared ActionController queue to
 * drain before queuing a PreEndTurn action.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class match_AI : all_Player
{
    /// <summary>
    /// These stay Invalid until AiSetup copies values in from an AI record.
    /// </summary>
    public AiDifficulty aiDifficulty = AiDifficulty.Invalid;
    public AiBehavior aiBehavior = AiBehavior.Invalid;
    public List<SkillType> skillsToUse = new List<SkillType>();

    /// <summary>
    /// The cached WaitForSeconds objects are built once in Start from their matching float fields,
    /// so changing a float after Start does not change the wait that coroutines yield on.
    /// </summary>
    public WaitForSeconds yieldWaitBeforeFirstMove;
    public float waitBeforeFirstMove = 1f;

    public WaitForSeconds yieldWaitBeforeFinishTurn;
    public float waitBeforeFinishTurn = 1f;
    public WaitForSeconds yieldWaitBeforeNextStep;
    public float waitBeforeNextStep = 3f;

    public WaitForSeconds yieldWaitBeforeNextAttack;
    public float waitBeforeNextAttack = 2f;

    /// <summary>
    /// Snapshots of the enemy lines, replaced wholesale by GetLatestBattlefieldState on each turn
    /// start and each state change.
    /// </summary>
    private List<match_CardBattlefield> supporterCards = new List<match_CardBattlefield>();
    private List<match_CardBattlefield> attackerCards = new List<match_CardBattlefield>();

    /// <summary>
    /// Bounds for Random.Range in ThinkAndDo; with 0.5 and 1, each state waits between half a
    /// second and one second before acting.
    /// </summary>
    public float minThinkTime = 0.5f;
    public float maxThinkTime = 1f;
    public float randomThinkTime;

    private AiStateManager aiStateManager;
    private match_OpponentInfo matchInfo;

    public AI aiData;

    public void AiSetup(AI aiData)
    {
        // The skill list is assigned by reference, so later edits to aiData.aiSkills show up here
        // too.
        skillsToUse = aiData.aiSkills;
        aiDifficulty = aiData.aiDifficulty;
        aiBehavior = aiData.aiBehaviour;
        this.aiData = aiData;
    }

    /// <summary>
    /// The state manager is created here, so SessionStarts, CheckSurrender and turn handling rely
    /// on Start having run first.
    /// </summary>
    private void Start()
    {
        all_SceneController.OnSceneChangedName += OnSceneChanged;
        matchInfo = GetComponent<match_OpponentInfo>();
        yieldWaitBeforeFinishTurn = new WaitForSeconds(waitBeforeFinishTurn);
        yieldWaitBeforeNextAttack = new WaitForSeconds(waitBeforeNextAttack);
        yieldWaitBeforeFirstMove = new WaitForSeconds(waitBeforeFirstMove);
        yieldWaitBeforeNextStep = new WaitForSeconds(waitBeforeNextStep);
        aiStateManager = new AiStateManager();
        aiStateManager.OnAiStateChanged += OnAiStateChanged;
    }

    /// <summary>
    /// Removes both static subscriptions so the shared events no longer hold this component.
    /// </summary>
    public void UnregisterListener()
    {
        all_SceneController.OnSceneChangedName -= OnSceneChanged;
        match_GameStateMachine.OnTurnChanged -= OnTurnChanged;
    }

    private void OnSceneChanged(string levelName)
    {
        // Turn events are only subscribed after one of these two scenes loads, so before that the
        // AI never reacts to turn changes.
        if (levelName == "GameScene" || levelName == "GameScenePCVer")
        {
            match_GameStateMachine.OnTurnChanged += OnTurnChanged;
            // Board positions are read from the field controller at scene load, so it must already
            // exist by then.
            aiSupporterAreaPos = match_FieldController.fieldController.enemySupporterLine.gameObject.transform.position;
            aiAttackerAreaPos = match_FieldController.fieldController.enemyAttackerLine.gameObject.transform.position;

            StartCoroutine(WaitFewSecondsAtStart());
        }
    }

    private void OnTurnChanged(all_Player currentActive)
    {
        // Turn changes for other players are ignored.
        if (currentActive == this)
        {
            aiStateManager.RestartAiState();
            GetLatestBattlefieldState();
        }
    }

    private void OnAiStateChanged(AiState currentAiState)
    {
        // The snapshot is refreshed before thinking, so each state routine sees the board as it
        // was when the state changed.
        GetLatestBattlefieldState();
        StartCoroutine(ThinkAndDo(currentAiState));
    }

    private IEnumerator WaitFewSecondsAtStart()
    {
        yield return yieldWaitBeforeFirstMove;
    }

    private IEnumerator ThinkAndDo(AiState currentAiState)
    {
        // The random pause is counted down by each frame's delta time, one frame per loop pass, so
        // it follows frame timing rather than a fixed timer.
        randomThinkTime = Random.Range(minThinkTime, maxThinkTime);
        while (randomThinkTime > 0)
        {
            randomThinkTime -= Time.deltaTime;
            yield return null;
        }

        // Any state not listed here falls through with no action and no call to NextAiState.
        switch (currentAiState)
        {
            case AiState.Mulligan:
                Mulligan();
                break;

            case AiState.Discard:
                Discard();
                break;

            case AiState.UseSpells:
                PlaceSkill();
                break;

            case AiState.UseSkill:
                UseSkill();
                break;

            case AiState.Attack:
                Attack();
                break;

            case AiState.PlaceBattlefieldCard:
                PlaceBattlefieldCard();
                break;
        }
    }

    private IEnumerator DelayTillFinishTurn()
    {
        randomThinkTime = 0;
        while (randomThinkTime > 0)
        {
            Debug.Log("thinking about to finish");
            randomThinkTime -= Time.deltaTime;
            yield return null;
        }

        // Holds the turn open while actions are queued or one is still running, so the end of the
        // turn cannot be queued ahead of pending card effects.
        while (ActionController.controller.currentActionList.Count > 0 || ActionController.controller.currentAction != null)
        {
            if (ActionController.controller.currentActionList.Count() > 0 && ActionController.controller.isActionRunning)
            {
                if (all_GameSettings.GameSettings.debugAI)
                {
                    Debug.Log("Queue count: " + ActionController.controller.currentActionList.Count + " running action: " + ActionController.controller.currentAction.actionName + " actionID: " + ActionController.controller.currentAction.actionID);
                }
            }
            else
            {
                if (all_GameSettings.GameSettings.debugAI)
                {
                    Debug.Log("Queue count: " + ActionController.controller.currentActionList.Count);
                    if (ActionController.controller.currentActionList.Count > 0)
                        Debug.Log("[0] action type in queue: " + ActionController.controller.currentActionList[0].actionType);
                    if (ActionController.controller.isActionRunning || ActionController.controller.currentAction != null)
                    {
                        Debug.Log("Current action: " + ActionController.controller.currentAction);
                        Debug.Log("Current action: " + ActionController.controller.currentAction.actionID);
                        Debug.Log("Current action: " + ActionController.controller.currentAction.actionName);
                    }
                }
            }

            yield return null;
        }

        while (randomThinkTime > 0)
        {
            randomThinkTime -= Time.deltaTime;
            yield return null;
        }

        // PreEndTurn is queued under the local player's user ID.
        ActionController.controller.AddUserAction(new UserAction(ActionTypes.PreEndTurn, all_PlayerController.localPlayer.GetUserID()), "match_AI:69");

        // Stops this coroutine and every other coroutine on this component, including any pending
        // ThinkAndDo.
        StopAllCoroutines();
    }

    private void GetLatestBattlefieldState()
    {
        attackerCards = match_FieldController.fieldController.enemyAttackerLine.GetCards();
        supporterCards = match_FieldController.fieldController.enemySupporterLine.GetCards();
    }

    public void SessionStarts()
    {
        aiStateManager.NextAiState();
    }

    public void GameOver()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Raised once on every CheckSurrender call; no reset appears in this code.
    /// </summary>
    public int turnsWithoutPlacingCard = 0;

    private int globalRnd;

    public void CheckSurrender()
    {
        Debug.Log("!!! AI IS CHECKS TO SURRENDER !!!");
        aiStateManager.NextAiState();
        turnsWithoutPlacingCard++;

        bool shouldSurrender = true;

        // With health above 2, a counter of 2 or 3 keeps shouldSurrender true while other counts
        // clear it; for example, health 5 with a counter of 1 ends the turn, while a counter of 2
        // surrenders. Health of 2 or less always surrenders.
        if (GetSessionInfo().GetHealth() > 2)
        {
            if (turnsWithoutPlacingCard == 2)
            {
            }
            else
            if (turnsWithoutPlacingCard == 3)
            {
                shouldSurrender = true;
            }
            else
            {
                shouldSurrender = false;
            }
        }
        else
        {
            shouldSurrender = true;
        }

        Debug.Log("@@@@@ WILL AI SURRENDER?: " + shouldSurrender + " @@@@@");

        if (shouldSurrender)
        {
            match_GameLogic.GameLogic.Surrender(GetUserID());
        }
        else
        {
            // Not surrendering hands over to the normal end-of-turn path.
            StartCoroutine(DelayTillFinishTurn());
        }
    }

    private IEnumerator DiscardRoutine()
    {
        yield return yieldWaitBeforeFirstMove;
        Debug.Log("(AI) Discard start");
        // At most one random card is discarded per run, even when the hand is several cards over
        // the limit; all three difficulties make the same call.
        if (GetSessionInfo().GetCardsInHand().Count > GetSessionInfo().maxCardsInHand)
        {
            switch (aiDifficulty)
            {
                case AiDifficulty.Easy:
                    GetSessionInfo().DiscardRandomCardInHand(false);
                    break;
                case AiDifficulty.Normal:
                    GetSessionInfo().DiscardRandomCardInHand(false);
                    break;
                case AiDifficulty.Hard:
                    GetSessionInfo().DiscardRandomCardInHand(false);
                    break;
            }
        }

        Debug.Log("(AI) Discard done");
        // The state advances whether or not a card was discarded.
        aiStateManager.NextAiState();
    }

    public void Discard()
    {
        StartCoroutine(DiscardRoutine());
    }

    public void Mulligan()
    {
        Debug.Log("(AI) Mulligan start");
        List<match_CardHand> newCardHand = GetSessionInfo().GetCardsInHand();
        List<match_CardHand> dontMulligan = new List<match_CardHand>();
        List<match_CardHand> mulligan = new List<match_CardHand>();

        // The session's Mulligan is only called when at least one card was picked, and it returns
        // a count that is only logged.
        if (mulligan.Count > 0)
        {
            int mulliganedCards = GetSessionInfo().Mulligan(mulligan);
            Debug.Log(mulliganedCards);
        }

        Debug.Log("(AI) Mulligan done");
        // The state advances whether or not any cards were swapped.
        aiStateManager.NextAiState();
    }

    public void PlaceBattlefieldCard()
    {
        StartCoroutine(PlaceBattlefieldCardRoutine());
    }

    /// <summary>
    /// Positions of the enemy supporter and attacker lines, captured when a game scene loads.
    /// </summary>
    private Vector3 aiSupporterAreaPos;
    private Vector3 aiAttackerAreaPos;

    private bool aiIsUsingStunArtefact = false;
    private bool artefactWithTargetSel = false;

    /// <summary>
    /// Wraps a single card in a one-item list and forwards it to the list-taking overload.
    /// </summary>
    private match_CardHand SelectArtefact(match_CardHand artefactToUse)
    {
        List<match_CardHand> cardList = new List<match_CardHand>();
        cardList.Add(artefactToUse);

        return SelectArtefact(cardList);
    }
}
