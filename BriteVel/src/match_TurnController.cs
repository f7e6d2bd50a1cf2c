/*
 * Drives the local end-turn button and a scrolling hint background. It listens for turn changes to
 * play the end-turn sound and to reset a per-turn flag. The button ends the turn only in playable
 * phases and only on the local player's turn. Ending the turn first trims an oversized hand. It
 * then either sends an end-turn command to the network room or, offline, queues a PreEndTurn
 * action once per turn.
 */
using UnityEngine;

using UnityEngine.UI;

public class match_TurnController : MonoBehaviour
{

    public match_UiController uiController;
    public GameObject endButon;
    public Image _glow;
    public Text _buttonText;
    float lerpTime = 1;
    public float speed = 2, backgroundSpeed = .2f;
    public bool playerTurn, enemyTurn, hint;
    public RawImage hintBackgroundImage;
    public bool moveBackground;
    bool addedEndTurnAction = false;
    public GameObject TurnPanel;
    void Start()
    {
        match_GameStateMachine.OnTurnChanged += OnTurnChanged;
    }

    void OnTurnChanged(all_Player currentActivePlayer)
    {
        // Resetting here is what lets the offline PreEndTurn action be queued again on each new
        // turn.
        addedEndTurnAction = false;
        if (currentActivePlayer == all_PlayerController.PlayerController.GetLocalPlayer())
        {
        }
        else
        {
            all_SoundController.SoundController.PlaySfx(UI_SFX.EndTurn);
        }
    }

    void Update()
    {
        if (moveBackground)
        {
            // Scrolls the texture horizontally and wraps past 1: x 0.95 with speed 0.2 and a 0.5 s
            // frame gives 1.05, stored as 0.05.
            float UVpos = hintBackgroundImage.uvRect.x + backgroundSpeed * Time.deltaTime;
            if (UVpos > 1)
            {
                UVpos--;
            }
            hintBackgroundImage.uvRect = new Rect(UVpos, 0, 1, 1);
        }
    }

    public void EndTurnButton() //button action 
    {
        if(match_GameStateMachine.currentGameState != GameStates.Mulligan && match_GameStateMachine.currentGameState != GameStates.Start 
            && match_GameStateMachine.currentGameState != GameStates.EnergyPhase && match_GameStateMachine.currentGameState != GameStates.FirstDrawPhase
            && match_GameStateMachine.currentGameState != GameStates.DiscardPhase && match_GameStateMachine.currentGameState != GameStates.DrawPhase && match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
        {
           EndTurn();
        }
    }

    void EndTurn()
    {
        if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
        {
            // A hand of more than seven cards loses one random card, so a hand of 9 ends the turn
            // with 8.
            if (all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().GetHandCount() > 7)
            {
               
                all_PlayerController.PlayerController.GetLocalPlayer().GetSessionInfo().DiscardRandomCardInHand(true);
            }

            // A current room means a networked match; without one the turn is ended through the
            // local action queue.
            if (all_PhotonController.PhotonController.CurrentRoom != null)
            {
                all_PhotonController.PhotonController.SendCommand(PhotonCommunication.Photon_Command.EndTurn);
            }
            else // single player mode 
            {
                if (!addedEndTurnAction)
                {
                    ActionController.controller.AddUserAction(new UserAction(ActionTypes.PreEndTurn, all_PlayerController.localPlayer.GetUserID()), "TurnController:100");
                    addedEndTurnAction = true;
                }
            }
        }
    }


}
