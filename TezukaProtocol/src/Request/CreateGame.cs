/*
 * Request with no payload of its own. Its Response reports a success flag plus a user name and two
 * password and salt pairs.
 */
namespace TezukaProtocol.Request
{
    public class CreateGame : Request<CreateGame.Response>
    {
        public CreateGame()
        {
        }

        public CreateGame(IRequestSubscriber<Response> subscriber) : base(subscriber)
        {
        }

        public struct Response
        {
            public bool sucess;
            public string userName, communicationPassword, communicationSalt, playerPassword, playerSalt;

            /// <summary>
            /// The userId argument is stored in userName and isSucess in sucess; the other four
            /// strings are stored unchanged.
            /// </summary>
            public Response(string userId, bool isSucess, string communicationPassword, string communicationSalt, string playerPassword, string playerSalt)
            {
                this.userName = userId;
                this.sucess = isSucess;
                this.communicationPassword = communicationPassword;
                this.communicationSalt = communicationSalt;
                this.playerPassword = playerPassword;
                this.playerSalt = playerSalt;
            }
        }
    }
}
