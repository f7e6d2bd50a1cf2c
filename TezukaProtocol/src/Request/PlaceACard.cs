/*
 * Request carrying a UserAction, with the same Response shape as Attack: lists of actions to
 * execute under string keys, plus originalAction. DorvaTor.UserAction is written fully qualified
 * because the file has no using directive for DorvaTor.
 */
using System.Collections.Generic;

namespace TezukaProtocol.Request
{
	public class PlaceACard : Request<PlaceACard.Response>
	{
		public DorvaTor.UserAction action;

		public PlaceACard()
		{
		}

		public PlaceACard(DorvaTor.UserAction action, IRequestSubscriber<Response> subscriber) : base(subscriber)
		{
			this.action = action;

		}

        public struct Response
        {
            public Dictionary<string, List<DorvaTor.UserAction>> actionsToExecute;

            public DorvaTor.UserAction originalAction;

            public Response(Dictionary<string, List<DorvaTor.UserAction>> actionsToExecute,
                DorvaTor.UserAction originalAction)
            {
                this.actionsToExecute = actionsToExecute;
                this.originalAction = originalAction;
            }
        }
    }
}
