/*
 * Builds an end-of-match summary from the running match and hands it to the connection controller.
 * SetStatistics reads session time, turn count, both players' health, the winner and the winning
 * condition from shared singletons. SendStatistics passes this object as it stands, so
 * SetStatistics must run first or the defaults (0 and empty strings) are sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class match_Statistic {
    /// <summary>
    /// player1 is whichever side acted first in the match, paired with that side's health at the
    /// moment SetStatistics ran.
    /// </summary>
    public KeyValuePair<all_Player, int> player1;
    public KeyValuePair<all_Player, int> player2;

    public string winningCondition = "";
    public string winner = "";

    public int matchTime = 0;
    public int numberOfTurns = 0;

    public void SetStatistics() {
        // Session time is rounded up to whole seconds, so 125.2 becomes 126.
        this.matchTime = Mathf.CeilToInt(match_GameLogic.GameLogic.GetSessionTime());
        this.numberOfTurns = match_GameStateMachine.GamestateMachine.GetNumberOfTurns();

        if(match_GameStateMachine.GamestateMachine.GetFirstActivePlayer().GetComponent<match_OpponentInfo>()) {
            this.player1 = new KeyValuePair<all_Player, int>(all_PlayerController.PlayerController.GetOpponentPlayer(), all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetHealth());
            this.player2 = new KeyValuePair<all_Player, int>(all_PlayerController.PlayerController.GetLocalPlayer(), all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().GetHealth());
        } else {
            this.player1 = new KeyValuePair<all_Player, int>(all_PlayerController.PlayerController.GetLocalPlayer(), all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().GetHealth());
            this.player2 = new KeyValuePair<all_Player, int>(all_PlayerController.PlayerController.GetOpponentPlayer(), all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetHealth());
        }

        // Any winner that is not player1's key, including none, is recorded as Player 2.
        if(match_GameLogic.GameLogic.GetWinner() == player1.Key) {
            winner = "Player 1";
        } else {
            winner = "Player 2";
        }

        this.winningCondition = match_GameLogic.GameLogic.GetWinningCondition();
    }

    public void SendStatistics() {
        all_ConnectionController.Connectioncontroller.SendSessionStatistics(this);
    }
}
