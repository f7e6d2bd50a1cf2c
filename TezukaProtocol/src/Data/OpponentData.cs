/*
 * Plain record of an opponent's profile and standing: identifiers, name, avatar, and point, win,
 * rank and game counts. OpponentDataEvent.Response returns these records in a dictionary keyed by
 * string.
 */
namespace TezukaProtocol.Data
{
	public struct OpponentData{

		public string userID;
        public string name;
        public string avatarId;
        public int points;
        public int totalWins;
        public int rank;
        public int totalGames;

		public OpponentData(string userID, string name, string avatarId, int points, int totalWins, int rank, int totalGames)
		{
            this.userID     = userID;
            this.name       = name;
            this.avatarId   = avatarId;
            this.points     = points;
            this.totalWins  = totalWins;
            this.rank       = rank;
            this.totalGames = totalGames;

		}


	}
}
