/*
 * Runs the battle tutorial's match as a single shared instance. Start subscribes to the state
 * machine's turn changes, and each change increments the turn counter, clears targeting,
 * confirmation, the selected card and all per-turn tutorial flags, and resets the timer. The four
 * tutorial flags (card used, card on battlefield, card on skill bar, skill used) each re-check,
 * when set to true, whether all four hold, and if so hint the end-turn button; setting the
 * card-used flag also disables the active player's battlefield cards. A match ends through
 * CheckWinningConditions or Surrender, which pick a winner and call GameOver. GameOver blocks UI
 * clicks, ends the state machine, sends the last skills, and after 2.3 s shows the game-over
 * screen. Readiness and opponent-presence flags are only set here, by outside callers or by
 * StartSession.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// BasicMechanicTutorial

public class Tutorial_GameLogic : MonoBehaviour
{
    public static Tutorial_GameLogic GameLogic { get; private set; }

    bool phaseDone;

    public bool isSinglePlayerGame;
    public bool lookingForTarget = false;

    public bool confirmed = false;

    public bool usedCard = false;
    public bool placedCardOnBattlefield = false;
    public bool placedCardOnSkillBar = false;
    public bool usedSkill = false;
    public bool replacedSkill = false;

    public float timePerTurn = 45f;
    /// <summary>
    /// Starts at 30, but every turn change replaces it with timePerTurn.
    /// </summary>
    float turnTimer = 30f;

    int turnCounter = 0;

    public bool sessionDone = false;
    float sessionTime = 0.0f;

    string winningCondition = string.Empty;
    int matchID;

    public match_UiController match_UiController;

    bool PlayersAreSynced = false;

    public bool gameSceneDebug;

    all_Player winner;
    public match_EndButtonController endBtnCtr;

    //Star Session
    private bool localPlayerReady = false;
    private bool opponentReady  = false;

    private bool opponentInScene = false;

    public string JsonString = string.Empty;

    void Awake()
    {
        // session control

        if (GameLogic != null && GameLogic != this)
        {
            Debug.Log("Destroy gamelogic obj");
            // Destroy(this) removes only this component; the GameObject and its other components
            // stay.
            Destroy(this);
        }
        else
        {
            GameLogic = this;
            sessionDone = false;
        }
    }

    void Start()
    {
        // In debug mode the deck count is not pushed to the UI, but the turn subscription and the
        // opponent info below still run.
        if (!gameSceneDebug)
        {
            if (all_PlayerController.PlayerController != null)
            {
                match_UiController.UpdatePlayersDeckNumber(all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount());
            }
        }

        match_GameStateMachine.OnTurnChanged += OnTurnChanged;

        match_UiController.SetOpponentInfo(all_PlayerController.opponentPlayer);

        if (isSinglePlayerGame)
        {
        }
    }

    public void SendActionMessage(string message, int skillID)
    {
        // News is queued only while the local player is not the active player, so it reports the
        // opponent's actions.
        if (match_GameStateMachine.currentActivePlayer != all_PlayerController.localPlayer)
        {
            KeyValuePair<string, int> action = new KeyValuePair<string, int>(message, skillID);

            match_EnemyActionPopup.EnemyPopUp.AddActionNews(action);
        }
    }

    public void ClientInScene()
    {
        opponentInScene = true;
    }

    public void ServerInScene()
    {
        // Sets the same flag as ClientInScene, so either side reports the opponent's arrival the
        // same way.
        opponentInScene = true;
    }

    void OnTurnChanged(all_Player currentActivePlayer)
    {
        // Counts turn changes since the last PrepareMatch reset.
        turnCounter++;
        //always reset when turn changes
        confirmed = false;
        lookingForTarget = false;
        ResetTimer();
        // Clearing flags with false never triggers the end-turn hint, because the setters check it
        // only when a flag becomes true.
        SetUsedCardFlag(false);
        SetSkillFlag(false);
        SetReplacedSkillFlag(false);
        SetPlacedCardOnBattlefieldFlag(false);
        SetPlacedCardOnSkillFlag(false);
        all_SkillController.Skillcontroller.ResetSkillInfo();

        // The local player's selection is cleared on every turn change, including the opponent's
        // turns.
        all_PlayerController.localPlayer.GetSessionInfo().SetCurrentSelectedCard(null);

        if (currentActivePlayer == all_PlayerController.localPlayer)
        {
        }
    }

    public void PrepareMatch()
    {
        // The counter goes back to 0 here, so GetNumberOfTurns counts from the latest
        // PrepareMatch.
        turnCounter = 0;

        Debug.Log("First player: " + match_GameStateMachine.currentActivePlayer);

        if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
        {
        }
        else
        {
        }
    }

    public IEnumerator DirtyResetSkillInfo()
    {
        //Wait the end of the frame. Because the skillController unsubscribes from all_touchController after the card area is clicked

        yield return new WaitForEndOfFrame();
        SetLookingForTarget(false);
    }

    public void SetLookingForTarget(bool flag)
    {
        lookingForTarget = flag;
    }

    void SetFPlayerTest(int fP)
    {
        all_Player firstPlayer = null;

        // 0 picks the local player and any other value picks the opponent.
        if (fP == 0)
        {
            firstPlayer = all_PlayerController.localPlayer;
        }
        else
        {
            firstPlayer = all_PlayerController.opponentPlayer;
        }

        match_GameStateMachine.GamestateMachine.SetFirstPlayer(firstPlayer);
    }

    public void Surrender(string surrendererID)
    {
        winner = null;

        string reason = null;

        // In a single-player game surrendererID is not read, and the opponent is always recorded
        // as winner.
        if (isSinglePlayerGame)
        {
            winner = all_PlayerController.opponentPlayer;
            reason = "Opponent surrendered";
            GameOver(winner.GetUsername(), winner.GetUserID(), reason);
        }
        else
        {
            // An ID matching the opponent's means the local player wins; any other ID, including
            // an unknown one, counts as the local player surrendering.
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


    }

    //Using for Debug Purpose locally
    //SetFirstPlayer(0) will set the localPlayer to first player
    //SetFirstPlayer(1) will set the opponentPlayer to first player
    public void SetFirstPlayer(int firstPlayer)
    {
        Debug.Log("Set first player (RPC)");
        all_Player firstPlayerToSet = null;

        if (firstPlayer == 0)
        {
            firstPlayerToSet = all_PlayerController.localPlayer;
        }
        else
        {
            firstPlayerToSet = all_PlayerController.PlayerController.GetOpponentPlayer();
        }

        Debug.Log("firstPLayer: " + firstPlayerToSet.GetUsername());
        match_GameStateMachine.GamestateMachine.SetFirstPlayer(firstPlayerToSet);
    }

    public void OpponentIsReady()
    {
        opponentReady = true;
    }

    public bool IsOpponentReady()
    {
        return opponentReady;
    }

    public void LocalPlayerIsReady()
    {
        localPlayerReady = true;
    }

    IEnumerator StartSession()
    {
        // The local player is marked ready only after a 2-second wait.
        yield return new WaitForSeconds(2);

        LocalPlayerIsReady();
    }

    public float GetSessionTime()
    {
        return sessionTime;
    }

    public void EnemyDrewCard()
    {
        // One card moves from the opponent's deck count to their hand count.
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().ReduceNumberOfCardsInDeck(1);
        all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().AddOneCardToEnemyHandCount();
    }

    public int GetNumberOfTurns()
    {
        return turnCounter;
    }

    public void CountTimer()
    {
        if (!sessionDone)
        {
            // Acts only while the session is running and turnTimer is at most 1; nothing in this
            // class lowers turnTimer.
            if (turnTimer <= 1)
            {
                if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
                {
                    //turn ended and you didn't play a card

                    //first: discard card if needed
                    if(all_PlayerController.localPlayer.GetSessionInfo().GetHandCount() == 6)
                    {
                        Debug.Log("Discard random card in hand.");
                        all_PlayerController.localPlayer.GetSessionInfo().DiscardRandomCardInHand(true);
                    }

                    // The selected hand card is only logged here, not played.
                    if (all_TouchController.currentSelectObject != null && all_TouchController.currentSelectObject.GetComponent<match_CardHand>())
                    {
                        Debug.Log("added hand card");
                    }
                }
            }
        }
    }

    void ResetTimer()
    {
        turnTimer = timePerTurn;
    }

    public bool canAnyoneAttack()
    {
        // An empty battlefield, or one with no ready and unstunned card of the active player,
        // returns false; the loop stops at the first card that can attack.
        bool canAttackFlag = false;

        foreach (match_CardBattlefield card in match_FieldController.fieldController.playerCardsOnBattlefield)
        {
            if (card.cardOwner == match_GameStateMachine.currentActivePlayer)
            {
                if (card.card.IsReadyToUse())
                {
                    if (!card.stunned)
                    {
                        canAttackFlag = true;
                        break;
                    }
                }
            }
        }

        return canAttackFlag;
    }

    public void PhaseDoneButton()
    {
        PhaseDone();
    }

    public void PhaseDone()
    {
        phaseDone = true;
    }

    /// <summary>
    /// This function checks the winning conditions.
    /// Each time this function is called it checks if one of the player has 0 health
    /// if yes -> sessionDone = true;
    /// </summary>
    public void CheckWinningConditions()
    {
        // Stays as the reason only if sessionDone was already true and neither health check
        // matched.
        string reason = "winning reason not set!";

        // Local health is checked first, so if both players are at 0 the opponent is recorded as
        // winner.
        if (all_PlayerController.localPlayer.GetSessionInfo().GetHealth() <= 0)
        {
            Debug.Log("Won by death");
            winningCondition = "Finished by death";
            reason = "You lost all your health points";
            sessionDone = true;
            winner = all_PlayerController.opponentPlayer;
        }
        else if (all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetHealth() <= 0)
        {
            Debug.Log("Won by death");
            winningCondition = "Finished by death";
            reason = "Won by opponent defeat";
            sessionDone = true;
            winner = all_PlayerController.localPlayer;
        }

        // sessionDone stays true once set, so a later call runs GameOver again with the stored
        // winner.
        if (sessionDone)
            GameOver(winner.GetUsername(), winner.GetUserID(), reason);
    }


    public all_Player GetWinner()
    {
        return winner;
    }

    public string GetWinningCondition()
    {
        return winningCondition;
    }

    public void GameOver(string winnerName, string winnerID, string reason)
    {

        //disable raycaster of uiCanvas so nothing can be clicked
        Camera.main.transform.GetChild(0).GetComponent<GraphicRaycaster>().enabled = false;

        // The state machine ends before the last skills are sent, and both happen at once; only
        // the screen waits.
        match_GameStateMachine.GamestateMachine.EndGame();
        all_ConnectionController.Connectioncontroller.SendLastSkills();

        StartCoroutine(GameOverRoutine(winnerName, winnerID, reason));
    }

    IEnumerator GameOverRoutine(string winnerName, string winnerID, string reason)
    {
        // For a surrender, IsGameOver still returns false during this 2.3 s wait, because
        // sessionDone is set only afterwards.
        yield return new WaitForSeconds(2.3f);

        sessionDone = true;
        reason = "\n " + reason;

        // Produces "<winner> has won the match! " followed by a newline, a space and the reason.
        string gameOverText = winnerName + " has won the match! " + reason;

        match_UiController.ShowGameOverScreen(gameOverText, winnerID);
    }

    public bool IsGameOver()
    {
        return sessionDone;
    }


    //Tutorial specialized methods

    public void SetPlacedCardOnBattlefieldFlag(bool flag)
    {
        placedCardOnBattlefield = flag;

        // Only setting the flag to true can trigger the hint.
        if (flag)
            callEndButtonHintIfNeeded();
    }

    public void SetReplacedSkillFlag(bool flag)
    {
        replacedSkill = flag;
    }

    public void SetPlacedCardOnSkillFlag(bool flag)
    {
        placedCardOnSkillBar = flag;

        if (flag)
            callEndButtonHintIfNeeded();
    }

    public void SetUsedCardFlag(bool flag)
    {
        usedCard = flag;

        if (flag)
        {
            // The hint check runs before the battlefield cards are disabled.
            callEndButtonHintIfNeeded();

            //Dirty way to get each players cards on battlefield separated through the combine logic
            List<match_CardBattlefield> tempList = match_FieldController.fieldController.GetListOfPlayerCardsOnBattlefield();

            // Null entries are skipped; only cards owned by the current active player are
            // disabled.
            foreach (match_CardBattlefield card in tempList)
            {
                if (card != null)
                {
                    match_CardBattlefield xcard = card.GetComponent<match_CardBattlefield>();
                    if (xcard.cardOwner == match_GameStateMachine.currentActivePlayer)
                    {
                        xcard.SetIsDisable(true);
                    }
                }
            }
        }
    }

    public void SetSkillFlag(bool flag)
    {
        usedSkill = flag;

        if (flag)
            callEndButtonHintIfNeeded();
    }

    void callEndButtonHintIfNeeded()
    {
        // All four must be true; for example, after placing on the battlefield, placing on the
        // skill bar and using a skill, the card-used call triggers the hint, and each later true
        // call repeats it.
        if (placedCardOnBattlefield && placedCardOnSkillBar && usedCard && usedSkill)
        {
            Debug.Log("INIFcallEndButtonHintIfNeeded");
            endBtnCtr.HintEndTurnButton();
        }
    }
}
