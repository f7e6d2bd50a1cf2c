/*
 * Drives the turn and phase cycle of a match through static state: the current phase, the active
 * player and two events that other code subscribes to. NextPhase advances along a fixed table, and
 * JumpToPhase sets any phase directly. NextTurn hands play to the other player and restarts the
 * cycle at the energy phase. Awake resets all static state, so a new instance starts without the
 * handlers or phase of an earlier one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class match_GameStateMachine : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake becomes the global one.
    /// </summary>
    public static match_GameStateMachine GamestateMachine { get; private set; }
    public static GameStates currentGameState = GameStates.Start;
    public delegate void onGameStateChanged(GameStates currentGamePahse);
    public static event onGameStateChanged OnGameStateChanged;

    public delegate void onTurnChanged(all_Player currentActivePlayer);
    public static event onTurnChanged OnTurnChanged;

    /// <summary>
    /// Incremented once per NextTurn, and 0 during the opening turn.
    /// </summary>
    private int numberOfTurns = 0;
    private all_Player firstActivePlayer;
    private static all_Player _currentActivePlayer;


    public static all_Player currentActivePlayer
    {
        get { return _currentActivePlayer; }
        set { _currentActivePlayer = value; }
    }

    private void Awake()
    {
        GamestateMachine = this;
        OnGameStateChanged = null;
        OnTurnChanged = null;
        currentGameState = GameStates.Start;

        if (all_GameSettings.GameSettings.debugGameStateMachine)
            Debug.Log("current phase: " + currentGameState);
    }

    /// <summary>
    /// Stores the starting player twice: as the active player, which NextTurnRoutine later toggles,
    /// and as firstActivePlayer, which stays fixed.
    /// </summary>
    public void SetFirstPlayer(all_Player firstPlayer)
    {
        all_Player localPlayer = all_PlayerController.PlayerController.GetLocalPlayer();

        currentActivePlayer = firstPlayer;
        firstActivePlayer = firstPlayer;

        // Only the local deck is prepared, except in single-player fights, where the AI opponent's
        // deck is built on this client as well.
        localPlayer.GetSessionInfo().PrepareDeck();
        
        if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
        {
            all_PlayerController.opponentPlayer.GetSessionInfo().PrepareDeck();
        }
    }

    /// <summary>
    /// Start goes to FirstDrawPhase, then Mulligan, then MainPhase. After that, MainPhase,
    /// EnergyPhase and DrawPhase repeat in a loop, and DiscardPhase returns to MainPhase. Any other
    /// phase, such as EndGame, is left unchanged, but the event is still raised.
    /// </summary>
    public void NextPhase()
    {
        switch (currentGameState)
        {
            case (GameStates.Start):
                {
                    currentGameState = GameStates.FirstDrawPhase;
                    break;
                }
            case (GameStates.FirstDrawPhase):
                {
                    currentGameState = GameStates.Mulligan;
                    break;
                }
            case (GameStates.Mulligan):
                {
                    currentGameState = GameStates.MainPhase;
                    break;
                }
            case (GameStates.EnergyPhase): // EnergyPhase into Draw phase
                {
                    currentGameState = GameStates.DrawPhase;
                    break;
                }
            case (GameStates.DrawPhase): // DrawPhase into MainPhase
                {
                    currentGameState = GameStates.MainPhase;
                    break;
                }
            case (GameStates.DiscardPhase):
                {
                    currentGameState = GameStates.MainPhase;
                    break;
                }
            case (GameStates.MainPhase): // MainPhase into Energy phase / When main Phase is over
                {
                    currentGameState = GameStates.EnergyPhase;
                    break;
                }
        }
        if (all_GameSettings.GameSettings.debugGameStateMachine)
            Debug.Log("current phase: " + currentGameState);

        // Raised without a null check, unlike OnTurnChanged, so a handler must be subscribed
        // before phases change. JumpToPhase and EndGame work the same way.
        OnGameStateChanged(currentGameState);
    }
        

    public void NextTurn()
    {
        StartCoroutine(NextTurnRoutine());
    }

    IEnumerator NextTurnRoutine()
    {
        // The turn change waits, polling once per frame, until no skill checks are in progress.
        while (all_SkillController.Skillcontroller.checksInProgress != 0)
        {
            yield return null;
        }
        numberOfTurns++;
        Debug.Log("TURN: " + numberOfTurns);

        // Any active player other than the local one, including null, is replaced by the local
        // player.
        if (currentActivePlayer == all_PlayerController.PlayerController.GetLocalPlayer())
        {
            currentActivePlayer = all_PlayerController.PlayerController.GetOpponentPlayer();
        }
        else
        {
            currentActivePlayer = all_PlayerController.PlayerController.GetLocalPlayer();
        }

        if (all_GameSettings.GameSettings.debugGameStateMachine)
            Debug.Log("############ current active player: " + currentActivePlayer);

        // The phase becomes EnergyPhase before OnTurnChanged fires, and phase handlers already see
        // the new active player.
        JumpToPhase(GameStates.EnergyPhase);
        
        if (OnTurnChanged != null)
        {
            OnTurnChanged(currentActivePlayer);
        }
       
    }

    public int GetCurrentNumberOfTurns()
    {
        return numberOfTurns;
    }

    public void JumpToPhase(GameStates nextGameState)
    {
        currentGameState = nextGameState;
        OnGameStateChanged(currentGameState);
    }

    public all_Player GetFirstActivePlayer()
    {
        return firstActivePlayer;
    }

    public int GetNumberOfTurns()
    {
        return numberOfTurns;
    }
    public void EndGame()
    {
        currentGameState = GameStates.EndGame;
        Debug.Log("current phase: " + currentGameState);
        OnGameStateChanged(currentGameState);
    }
}
