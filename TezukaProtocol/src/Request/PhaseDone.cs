/*
 * Request carrying a UserAction. Its Response names the next active player, lists actions to
 * execute, echoes originalAction and gives current and maximum quantum for two users.
 */
using System.Collections.Generic;
using DorvaTor;

namespace TezukaProtocol.Request
{
    public class PhaseDone : Request<PhaseDone.Response>
    {
        public UserAction action;
        public PhaseDone() { }

        public PhaseDone(UserAction action, IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
            this.action = action;
        }

        public struct Response
        {
            public UserAction originalAction;

            public List<UserAction> actionToExecute;

            public string nextActivePlayerUserID;

            public NewPhaseUser newPhaseUser;
            public NewPhaseUser opponentUser;

            /// <summary>
            /// Argument order sets the roles: the User1 values fill newPhaseUser and the User2
            /// values fill opponentUser. For example, Response("p2", list, act, "p2", 3, 5, "p1",
            /// 4, 5) gives newPhaseUser p2 with 3 of 5 quantum and opponentUser p1 with 4 of 5;
            /// nothing checks that User1ID equals nextActivePlayerUserID.
            /// </summary>
            public Response(string nextActivePlayerUserID, List<UserAction> actionToExecute, UserAction originalAction,
                string User1ID, int User1Quantum, int User1MaxQuantum,
                string User2ID, int User2Quantum, int User2MaxQuantum)
            {
                newPhaseUser = new NewPhaseUser();
                newPhaseUser.userID = User1ID;
                newPhaseUser.currentQuantum = User1Quantum;
                newPhaseUser.maxQuantum = User1MaxQuantum;

                opponentUser = new NewPhaseUser();
                opponentUser.userID = User2ID;
                opponentUser.currentQuantum = User2Quantum;
                opponentUser.maxQuantum = User2MaxQuantum;

                this.originalAction = originalAction;

                this.actionToExecute = actionToExecute;

                this.nextActivePlayerUserID = nextActivePlayerUserID;
			}
		}

		public struct NewPhaseUser
		{
			public string userID;
			public int currentQuantum;
			public int maxQuantum;
		}
	}
}
