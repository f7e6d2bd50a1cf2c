/*
 * Request carrying an int UserID, where Mulligan and StartGame use strings. Its Response holds
 * only a Success flag.
 */
namespace TezukaProtocol.Request
{
	public class TempReq : Request<TempReq.Response>
	{
		public int UserID;
		public TempReq() { }

		public TempReq(int userID, IRequestSubscriber<Response> subscriber) : base(subscriber)
		{
			UserID = userID;
		}

		public struct Response
		{
			public bool Success;

			public Response(bool sucess)
			{
				Success = sucess;
			}
		}
	}
}
