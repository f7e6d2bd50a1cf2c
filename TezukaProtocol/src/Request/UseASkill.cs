/*
 * Request carrying a UserAction. Its Response has the same shape as Attack and PlaceACard: lists
 * of actions to execute under string keys, plus originalAction. The parameterless constructor
 * leaves both the action and the subscriber unset.
 */
using System.Collections.Generic;
using DorvaTor;

namespace TezukaProtocol.Request
{
    public class UseASkill : Request<UseASkill.Response>
	{
        public UserAction action;

        public UseASkill()
        {
        }

        public UseASkill(UserAction action, IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
            this.action = action;
        }
        
        public struct Response
        {
            public Dictionary<string, List<UserAction>> actionsToExecute;
            
			public UserAction originalAction;

            public Response(Dictionary <string, List<UserAction>> actionsToExecute,
                UserAction originalAction)
            {
                this.actionsToExecute = actionsToExecute;
                this.originalAction = originalAction;
            }
        }
    }
}
