/*
 * Request carrying one user ID. Its Response holds OpponentData records in a dictionary keyed by
 * string, stored as passed in.
 */
using System.Collections.Generic;
using NorriFen;
using TezukaProtocol.Data;

namespace TezukaProtocol.Request
{
	public class OpponentDataEvent : Request<OpponentDataEvent.Response>
	{
		public string UserID;
		public OpponentDataEvent() { }

		public OpponentDataEvent(string userID, IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
           UserID = userID;
		}

		public struct Response
		{
			public Dictionary<string, OpponentData> dict;

			public Response(Dictionary <string, OpponentData> oponentData)
			{
				dict = oponentData;
			}
			
			
		}
	}
}
