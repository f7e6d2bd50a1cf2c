/*
 * Keeps the match's turn count, active player ID and current phase, and announces changes through
 * two static events. The active player ID stays null until SetRandomFirstPlayer sets it, and
 * NextTurn only advances when the caller's ID equals it. NextState walks a fixed phase cycle and
 * raises OnStateChanged after every call.
 */
using NorriFen;
using RalriRa;

namespace DorvaTor
{
	public class GameStateMachine {
		public static GameStateMachine gameStateMachine {get; private set;}

		private int _currentTurn = 0;
		public int currentTurn {get{ return _currentTurn;}}

		public delegate void onTurnChanged(string currentActivePlayer, int currentTurn);
		public static event onTurnChanged OnTurnChanged;

		public GameStates currentGameState;

		public delegate void onstateChanged(GameStates currentGameState);
		public static event onstateChanged OnStateChanged;

		private string _currentActivePlayer;
		public string currentActivePlayer {get{ return _currentActivePlayer;}}

		public GameStateMachine(){
			gameStateMachine = this;
			currentGameState = GameStates.Start;
		}

		public string SetRandomFirstPlayer(){
			return _currentActivePlayer = PlayerController.players [SynetroRandom.GetInRange (0, PlayerController.players.Count)].GetUserID ();
		}

		/// <summary>
		/// With players[0] active and a second player present, turn 3 becomes turn 4 with
		/// players[1] active. Every other case, a lone player included, hands the turn to
		/// players[0]. A mismatched ID changes nothing and returns false.
		/// </summary>
		public bool NextTurn(string userID){
			if (currentActivePlayer == userID) {
				_currentTurn++;
				if(currentActivePlayer == PlayerController.players[0].GetUserID() && PlayerController.players.Count > 1){
					_currentActivePlayer = PlayerController.players [1].GetUserID ();
				} else {
					_currentActivePlayer = PlayerController.players [0].GetUserID ();
				}


				if (OnTurnChanged != null) {
					OnTurnChanged.Invoke(currentActivePlayer, currentTurn);
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// After Start, FirstDrawPhase and Mulligan, play loops MainPhase, EnergyPhase, DrawPhase.
		/// EndGame has no case, so it stays put, yet the event still fires.
		/// </summary>
		public void NextState(){
			switch (currentGameState) {
			case GameStates.Start:
				currentGameState = GameStates.FirstDrawPhase;
				break;
			case GameStates.FirstDrawPhase:
				currentGameState = GameStates.Mulligan;
				break;
			case GameStates.Mulligan:
				currentGameState = GameStates.MainPhase;
				break;
			case GameStates.EnergyPhase:
				currentGameState = GameStates.DrawPhase;
				break;
			case GameStates.DrawPhase:
				currentGameState = GameStates.MainPhase;
				break;
			case GameStates.DiscardPhase:
				currentGameState = GameStates.MainPhase;
				break;
			case GameStates.MainPhase:
				currentGameState = GameStates.EnergyPhase;
				break;
			}
			if (OnStateChanged != null) {
				OnStateChanged.Invoke (currentGameState);
			}
		}

		public enum GameStates{
			Start,
			FirstDrawPhase,
			Mulligan,
			EnergyPhase,
			DrawPhase,
			DiscardPhase,
			MainPhase,
			EndGame,
		};
	}
}
