using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using NorriFen;
using TezukaProtocol;
using TezukaProtocol.Common;
using TezukaProtocol.Request;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BriteVel.Tests.Client
{
    using Rules = DorvaTor.PlayerController;

    /// <summary>
    /// J9 PvP over Photon, through the room server and the match server in this process as the start
    /// reaches them: the client under test looks for an opponent from the menu; a second Photon
    /// client is the other player's device and speaks the match protocol as its client would. (Two
    /// full clients cannot share this process: all_PhotonController.PhotonController,
    /// all_PlayerController.localPlayer and the other singletons are static.)
    /// </summary>
    public class PvpTests
    {
        private static all_PhotonController Photon
        {
            get { return all_PhotonController.PhotonController; }
        }

        private static string LocalId
        {
            get { return all_PlayerController.localPlayer.GetUserID(); }
        }

        private static match_Session Me
        {
            get { return all_PlayerController.localPlayer.GetSessionInfo(); }
        }

        /// <summary>The match server's record of a player (002's state).</summary>
        private static NorriFen.Session Served(string userId)
        {
            return Rules.controller.GetPlayerByUserID(userId).GetSession();
        }

        /// <summary>
        /// Both players new accounts with their tutorial done: this one opens a room from the menu,
        /// the other joins it as its client does, and each learns the other's name. The seed fixes
        /// the match server's shuffles.
        /// </summary>
        private static Peer Meet(int seed)
        {
            string name = Menu.Enter();
            Assert.True(Game.Until(() => Photon.State == ClientState.JoinedLobby));
            Peer other = new Peer(Menu.NewName());
            NorriFen.Session.rnd = new System.Random(seed);
            Game.Type("menu_UiController.LookForOpponent");
            List<object> rooms = null;
            Assert.True(Game.Until(() => (rooms = (List<object>)MiniJSON.Json.Deserialize(Game.Post("MatchController.php", "function", "lookForOpponent", "user_id", other.UserId))).Count > 0));
            other.Enter(((Dictionary<string, object>)rooms[0])["room_name"].ToString());
            Assert.Equal(LocalId, other.Ask<OpponentDataEvent.Response>(-1, new OpponentDataEvent { UserID = other.UserId }).dict[name].userID);
            other.StartHealth = other.Ask<RequestMatch.Response>(new RequestMatch()).playerStartHealth;
            Assert.True(Game.Until(() => all_PlayerController.opponentPlayer != null && all_PlayerController.opponentPlayer.GetUsername() == other.Name));
            return other;
        }

        [Fact]
        public void TwoPlayersMeetInARoomAndTheMatchServerDealsFromTheirDecks()
        {
            Peer other = Meet(6);
            Assert.Equal(9, Served(LocalId).GetCardsInHand().Count + Served(other.UserId).GetCardsInHand().Count);
        }

        /// <summary>The other player's device: an account on the backend and its own Photon client.</summary>
        private sealed class Peer : LoadBalancingClient
        {
            private const byte TezukaEvent = 50;
            private readonly List<DeserializeResult> received = new List<DeserializeResult>();
            private int nextId;

            public Peer(string name) : base(ConnectionProtocol.Udp)
            {
                Name = name;
                Game.Post("registerUser.php", "username", name, "password", "secret", "email", name + "@example.org");
                UserId = Game.Post("UserController.php", "function", "loginUser", "username", name, "password", "secret").Trim();
                Connect(Game.PhotonAddress, "Master", "1.0.0.0", name, new AuthenticationValues(UserId));
                Assert.True(Wait(() => State == ClientState.JoinedLobby));
            }

            public string Name { get; private set; }
            public string UserId { get; private set; }

            public int StartHealth;

            public override void OnEvent(EventData photonEvent)
            {
                if (photonEvent.Code == TezukaEvent)
                {
                    received.Add(Protocol.Deserialize(photonEvent.Parameters));
                }
            }

            public void Enter(string roomName)
            {
                OpJoinRoom(roomName);
                Assert.True(Wait(() => Pushed<SetUser.Response>().Any()));
            }

            public bool Wait(Func<bool> condition)
            {
                return Game.Until(() =>
                {
                    Service();
                    return condition();
                });
            }

            /// <summary>What the server pushed of that type, in order.</summary>
            public IEnumerable<T> Pushed<T>()
            {
                Service();
                return received.Where(r => r.evOrigin == TezukaEvents.EventOrigin.Server && r.type == typeof(T)).Select(r => Protocol.DeserializeData<T>(r.data)).ToList();
            }

            /// <summary>A request as its client sends it to the match server (actor 0), and the answer under its id.</summary>
            public T Ask<T>(object request)
            {
                return Ask<T>(nextId++, request);
            }

            public T Ask<T>(int id, object request)
            {
                OpRaiseEvent(TezukaEvent, Protocol.Serialize(TezukaEvents.EventOrigin.Client, id, UserId, request).dictionary, false, new RaiseEventOptions { TargetActors = new int[1] });
                DeserializeResult answer = default(DeserializeResult);
                Assert.True(Wait(() => (answer = received.LastOrDefault(r => r.evOrigin == TezukaEvents.EventOrigin.Client && r.id == id)).data != null));
                received.Remove(answer);
                return Protocol.DeserializeData<T>(answer.data);
            }
        }
    }
}
