/*
 * Request that names a user and a list of card object IDs for a mulligan. Its Response gives a
 * success flag and a list of UserAction entries in newCards.
 */
using System.Collections.Generic;
using DorvaTor;

namespace TezukaProtocol.Request
{
	public class Mulligan : Request<Mulligan.Response>
	{
        public string userID;
        public List<int> mulliganCardObjectIDs;

        public Mulligan() {}

		/// <summary>
		/// The ID list is stored by reference, not copied.
		/// </summary>
		public Mulligan(string userID, List<int> mulliganCardObjectIDs, IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
            this.userID = userID;

            this.mulliganCardObjectIDs = mulliganCardObjectIDs;
        }

        public struct Response
        {
            public bool success;
            public List<UserAction> newCards;

            public Response(bool success, List<UserAction> newCards)
            {
                this.success = success;
                this.newCards = newCards;
            }
        }
    }
}
