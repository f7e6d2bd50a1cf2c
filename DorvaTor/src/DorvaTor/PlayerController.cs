using System.Collections.Generic;
using NorriFen;
using RalriRa;

namespace DorvaTor
{
	public class PlayerController {
		//All players in the game, either one (bot) or two. In the future we might make it possible to play more than two at the same time.
		public static List<Player> players = new List<Player>();
		public List<string> playerOneDeck;
		public List<string> playerTwoDeck;

		public static PlayerController controller {get; private set;}

		public PlayerController(){
			controller = this;
			GameStateMachine.OnStateChanged += OnGameStateChanged;
		}

		/// <summary>
		/// Gets the actor ID.
		/// </summary>
		/// <returns>The actor ID.</returns>
		/// <param name="userID">User ID.</param>
		public int GetActorID(string userID){
			for (int i = 0; i < players.Count; i++) {
				if(players[i].GetUserID() == userID){
					return players[i].actorID;
				}
			}
			// -1 marks an unknown user ID, so callers must not treat it as a real actor ID.
			return -1;
		}

		/// <summary>
		/// Gets a list containing one Actor ID based on a PlayerID
		/// Used for limitations of SendDataToPeer.
		/// </summary>
		/// <returns>The actor ID.</returns>
		/// <param name="userID">User ID.</param>
		public List<int> GetActorIDInList(string userID){
			for (int i = 0; i < players.Count; i++) {
				if(players[i].GetUserID() == userID){
					var tmp = new List<int>(1);
					tmp.Add (players [i].actorID);
					return tmp;
				}
			}
			// Null, not an empty list, when no player matches.
			return null;
		}

		/// <summary>
		/// Gets all actor IDs.
		/// </summary>
		/// <returns>All actor IDs.</returns>
		public List<int> GetAllActorIDs(){
			var tmp = new List<int>();

			for (int i = 0; i < players.Count; i++) {
				tmp.Add(players[i].actorID);
			}
			return tmp;
		}

		public Player GetPlayerByActorID(int actorID){
			for (int i = 0; i < players.Count; i++) {
				if(players[i].actorID == actorID){
					return players[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the player list containing only one player - by their ID.
		/// Used for limitations of SendDataToPeer.
		/// </summary>
		/// <returns>The player by actor ID in list.</returns>
		/// <param name="actorID">Actor ID.</param>
		public List<Player> GetPlayerByActorIDInList(int actorID){
			for (int i = 0; i < players.Count; i++) {
				if(players[i].actorID == actorID){
					var tmp = new List<Player>(1);
					tmp.Add (players[i]);
					return tmp;
				}
			}
			return null;
		}

		public Player GetPlayerByUserID(string userID){
			for (int i = 0; i < players.Count; i++) {
				if(players[i].GetUserID() == userID){
					return players[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the player in list - makes it possible to return one player as a list.
		/// Used for limitations of SendDataToPeer.
		/// </summary>
		/// <returns>The player in list.</returns>
		/// <param name="userID">User ID.</param>
		public List<Player> GetPlayerInList(string userID){
			var tmp = new List<Player>(1);
			// GetUserByID never returns null, so an unknown ID yields player two rather than an
			// empty list.
			tmp.Add(GetUserByID(userID));
			return tmp;
		}

		/// <summary>
		/// Gets the player list.
		/// </summary>
		/// <returns>The player list.</returns>
		public List<Player> GetPlayerList(){
			return players;
		}

		public Player GetUserByID(string userID){
			// Any ID that is not player one's returns players[1], which fails when only one player
			// is in the list.
			if (players [0].GetUserID () == userID) {
				return players [0];
			} else {
				return players [1];
			}
		}

		private void OnGameStateChanged(GameStateMachine.GameStates currentGameState){
			switch (currentGameState) {
			case GameStateMachine.GameStates.DrawPhase:
				
				break;
			}
		}

		/// <summary>
		/// Remove player by actor ID.
		/// </summary>
		/// <param name="actorID">Actor ID.</param>
		public void RemovePlayer(int actorID){
			// Iterates backwards so removals do not skip entries; every player with a matching ID
			// is removed, not just the first.
			for (int i = players.Count-1; i > -1; i--) {
				if(players[i].actorID == actorID){
					players.Remove (players[i]);
				}
			}
		}

		/// <summary>
		/// Remove player by user ID.
		/// </summary>
		/// <param name="userID">User ID.</param>
		public void RemovePlayer(string userID){
			for (int i = players.Count-1; i > -1; i--) {
				if(players[i].GetUserID() == userID){
					players.Remove (players[i]);
				}
			}
		}
	}

}
