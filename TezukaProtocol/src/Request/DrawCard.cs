/*
 * Request carrying a UserAction and a player ID. Unlike Attack, its Response returns one flat list
 * of actions to execute, plus originalAction.
 */
using System.Collections.Generic;
using DorvaTor;

namespace TezukaProtocol.Request
{
	public class DrawCard : Request<DrawCard.Response>
	{
		public UserAction action;

        public string playerID;

        /// <summary>
        /// Leaves action, playerID and the subscriber all unset.
        /// </summary>
        public DrawCard()
        {
        }

		public DrawCard(UserAction action, string playerID, IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
            this.action = action;

            this.playerID = playerID;
        }

        public struct Response
        {
            public List<UserAction> actionsToExecute;

            public UserAction originalAction;

            public Response(List<UserAction> actionsToExecute,
                UserAction originalAction)
            {
                this.actionsToExecute = actionsToExecute;

                this.originalAction = originalAction;
            }
        }
    }
}
