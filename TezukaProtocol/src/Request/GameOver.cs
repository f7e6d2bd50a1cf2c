/*
 * Request that reports why a game ended, and its Response names a Winner and carries a Reason. The
 * class shares its name with the TezukaEvents.GameOver enum, so the enum is written qualified
 * throughout this file.
 */
using TezukaProtocol.Common;

namespace TezukaProtocol.Request
{
    public class GameOver : Request<GameOver.Response>
    {
        public TezukaEvents.GameOver Reason;

        public GameOver()
        {
        }

        public GameOver(TezukaEvents.GameOver reason, IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
            Reason = reason;
        }

        public struct Response
        {
            public string Winner;
            public TezukaEvents.GameOver Reason;

            public Response(string winner, TezukaEvents.GameOver reason)
            {
                Winner = winner;
                Reason = reason;
            }
        }
    }
}
