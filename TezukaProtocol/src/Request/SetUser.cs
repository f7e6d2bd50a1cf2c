/*
 * Request with no payload of its own. Its Response pairs a success flag with a Player record in
 * UserData.
 */
using NorriFen;

namespace TezukaProtocol.Request
{
	public class SetUser : Request<SetUser.Response>
    {
        public SetUser() { }

		public SetUser(IRequestSubscriber<Response> subscriber) : base(subscriber)
		{
		}

		public struct Response
		{
			public bool sucess;
            public Player UserData;

            public Response(bool isSucess, Player userData)
			{
                UserData = userData;
                sucess = isSucess;
			}
		}
	}
}
