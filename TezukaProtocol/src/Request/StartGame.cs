/*
 * Request carrying a user ID. Its Response holds only a success flag, set from isSucess.
 */
using NorriFen;

namespace TezukaProtocol.Request
{
	public class StartGame : Request<StartGame.Response>
	{
		public string userID;

		public StartGame() { }

		public StartGame(string userID, IRequestSubscriber<Response> subscriber) : base(subscriber)
		{
			this.userID = userID;
		}

		public struct Response
        {
            public bool sucess;
            
			public Response(bool isSucess)
            {
                sucess = isSucess;
			}
		}
	}
}
