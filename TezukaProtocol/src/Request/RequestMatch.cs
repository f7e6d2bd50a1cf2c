/*
 * Request with no payload of its own. Its Response reports success, the first player's ID, the
 * starting player health and a MatchData, which holds a user ID and card data as a list of
 * string-to-int dictionaries.
 */
using System.Collections.Generic;

namespace TezukaProtocol.Request
{
	public class RequestMatch : Request<RequestMatch.Response>
    {
        public RequestMatch() { }

        public RequestMatch(IRequestSubscriber<Response> subscriber) : base(subscriber) { }

		public struct MatchData
        {
			public string UserId;
            public List<Dictionary<string, int>> Cards;

            public MatchData(string user, List<Dictionary<string, int>> cards) {

				UserId = user;
                Cards = cards;
            }
        }

		public struct Response
		{
			public bool Sucess;
            public MatchData Data;
            public string firstPlayerID;
            public int playerStartHealth;

            /// <summary>
            /// Parameter order differs from field order: matchData comes last but fills Data.
            /// </summary>
            public Response(bool isSucess, string firstPlayerID, int playerStartHealth, MatchData matchData)
			{
				Sucess = isSucess;
                Data = matchData;
                this.firstPlayerID = firstPlayerID;
                this.playerStartHealth = playerStartHealth;
			}
		}
	}
}
