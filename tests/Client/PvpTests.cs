using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using TezukaProtocol;
using TezukaProtocol.Common;
using TezukaProtocol.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J9 PvP over Photon: the client under test looks for an opponent from the menu; a second
    /// Photon client in this process is the other player's device, and the test plays the match
    /// server through the room registry, answering through the protocol what the client sends.
    /// (Two full clients cannot share this process: all_PhotonController.PhotonController,
    /// all_PlayerController.localPlayer and the other singletons are static.)
    /// </summary>
    public class PvpTests : IDisposable
    {
        private const byte TezukaEvent = 50;

        private readonly MatchServer server = new MatchServer();
        private readonly List<string> log = new List<string>();

        public PvpTests()
        {
            Application.logMessageReceived += Log;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            RoomRegistry.ServerEventReceived = null;
            RoomRegistry.Clear();
        }

        private void Log(string message, string stackTrace, LogType type)
        {
            log.Add(type == LogType.Exception ? "Exception: " + message + "\n" + stackTrace : message);
        }

        private static all_PhotonController Photon
        {
            get { return all_PhotonController.PhotonController; }
        }

        private static string LocalId
        {
            get { return all_PlayerController.localPlayer.GetUserID(); }
        }

        /// <summary>A new account, its tutorial done, logged in on the menu, connected to Photon.</summary>
        private static string ToMenu()
        {
            string name = Menu.Enter();
            Assert.True(Game.Until(() => Photon.State == ClientState.JoinedLobby));
            return name;
        }

        private static OpponentData Data(string userId, string name)
        {
            return new OpponentData(userId, name, "3", 120, 4, 2, 9);
        }

        private static NorriFen.Player Player(string userId, string name)
        {
            NorriFen.Player player = new NorriFen.Player();
            player.SetupPlayer(new Dictionary<string, object> { { "user_id", userId }, { "username", name } });
            player.CreateSession(20);
            return player;
        }

        /// <summary>
        /// The match server's matchmaking part: the room's creator gets the room confirmed, the
        /// player who joins it its match data; user and match data requests are answered by id,
        /// and the opponent data goes to both players as a server event too.
        /// </summary>
        private void ServeMatchmaking(string name, Peer other, bool localCreates)
        {
            server.Joined = actor =>
            {
                if (actor == 1)
                {
                    server.Push(new TezukaProtocol.Request.CreateGame.Response(localCreates ? LocalId : other.UserId, true, "cp", "cs", "pp", "ps"), actor);
                }
                else
                {
                    server.Push(new TezukaProtocol.Request.SetUser.Response(true, localCreates ? Player(other.UserId, other.Name) : Player(LocalId, name)), actor);
                }
            };
            server.Requested = (actor, request) =>
            {
                if (request.type == typeof(TezukaProtocol.Request.SetUser))
                {
                    server.Reply(actor, request, new TezukaProtocol.Request.SetUser.Response(true, Player(request.userID, name)));
                }
                else if (request.type == typeof(TezukaProtocol.Request.OpponentDataEvent))
                {
                    TezukaProtocol.Request.OpponentDataEvent.Response both = new TezukaProtocol.Request.OpponentDataEvent.Response(
                        new Dictionary<string, OpponentData> { { name, Data(LocalId, name) }, { other.Name, Data(other.UserId, other.Name) } });
                    server.Reply(actor, request, both);
                    server.Push(both);
                }
                else if (request.type == typeof(TezukaProtocol.Request.RequestMatch))
                {
                    List<Dictionary<string, int>> hand = new List<Dictionary<string, int>> { new Dictionary<string, int> { { "FE0001", 1 } }, new Dictionary<string, int> { { "FE0002", 2 } } };
                    server.Reply(actor, request, new TezukaProtocol.Request.RequestMatch.Response(true, request.userID, 20, new TezukaProtocol.Request.RequestMatch.MatchData(request.userID, hand)));
                }
                else if (request.type == typeof(TezukaProtocol.Request.StartGame))
                {
                    server.Reply(actor, request, new TezukaProtocol.Request.StartGame.Response(true));
                }
            };
        }

        [Fact]
        public void TwoPlayersFindEachOtherInARoomAndTheMatchServerAnswersTheirRequests()
        {
            string name = ToMenu();
            Peer other = new Peer(Menu.NewName());
            ServeMatchmaking(name, other, true);

            // No room is offered yet: this player opens one, which the server confirms and the
            // backend then offers to the other player.
            Game.Type("menu_UiController.LookForOpponent");
            Assert.Equal(ClientState.Joined, Photon.State);
            Assert.True(Photon.createdRoom);
            string room = Photon.CurrentRoom.Name;
            Assert.Contains("\"room_name\":\"" + room + "\"", Game.Post("MatchController.php", "function", "lookForOpponent", "user_id", other.UserId));

            // The other device joins it and asks for its opponent's data, which the server sends to both.
            other.Enter(room);
            other.Send(-1, new TezukaProtocol.Request.OpponentDataEvent { UserID = other.UserId });
            Game.Settle();

            Assert.Equal(room, other.CurrentRoom.Name);
            Assert.Equal(2, RoomRegistry.GetRoom(room).PlayerCount);
            Assert.DoesNotContain(room, Game.Post("MatchController.php", "function", "lookForOpponent", "user_id", other.UserId));
            Assert.Equal(other.Name, all_PlayerController.opponentPlayer.GetUsername());
            Assert.Equal(new[] { typeof(TezukaProtocol.Request.SetUser), typeof(TezukaProtocol.Request.RequestMatch), typeof(TezukaProtocol.Request.StartGame) },
                server.From(1).Select(r => r.type));
            Assert.All(server.From(1), r => Assert.Equal(LocalId, r.userID));
            Assert.Contains("Handcards for: " + LocalId, log);
            Assert.Contains(log, l => l.Contains("OnStartGameResponse (success: True)"));
            Assert.Equal(LocalId, other.Received<TezukaProtocol.Request.OpponentDataEvent.Response>().dict[name].userID);

            // The arena transition ends by loading the game scene (its animation event, typed).
            Game.Type("menu_AnimateProfilePanel.ChangeScene");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "GameScene"));
        }

        /// <summary>
        /// The other device opens a room and registers it; this player's search finds it and
        /// joins, the other device takes its room off the list, and the match scene loads.
        /// </summary>
        private Peer JoinOthersMatch(string name)
        {
            Peer other = new Peer(Menu.NewName());
            string room = "room-" + other.Name;
            ServeMatchmaking(name, other, false);
            other.Open(room);
            Game.Post("MatchController.php", "function", "registerServer", "user_id", other.UserId, "room_name", room);
            Game.Type("menu_UiController.LookForOpponent");
            Game.Post("MatchController.php", "function", "dropServer", "user_id", other.UserId, "room_name", room);
            Game.Type("menu_AnimateProfilePanel.ChangeScene");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "GameScene"));
            return other;
        }

        /// <summary>A card of the match, as the card manager makes it, under the object id the server gave it.</summary>
        private static match_Card Card(string cardId, int objectId, string owner)
        {
            match_Card card = all_CardManager.Cardmanager.GetCard(owner, cardId, NorriFen.Card.CardType.HandCard, NorriFen.Card.PlacedType.Invalid, null).GetComponent<match_Card>();
            card.card.cardObjectID = objectId;
            return card;
        }

        private static DorvaTor.UserAction Valid(DorvaTor.UserAction action)
        {
            action.actionValid = true;
            return action;
        }

        [Fact]
        public void EachMatchRequestGoesWithItsActionAndItsAnswerReachesItsHandlerById()
        {
            string name = ToMenu();
            Peer other = JoinOthersMatch(name);
            Assert.Equal(other.CurrentRoom.Name, Photon.CurrentRoom.Name);
            Assert.False(Photon.createdRoom);
            Assert.Equal(LocalId, server.Read<TezukaProtocol.Request.OpponentDataEvent>(2).UserID);
            Assert.Contains(log, l => l.Contains("OnOpponentInfoResponse"));
            Assert.Equal(other.Name, all_PlayerController.opponentPlayer.GetUsername());

            match_Card own = Card("FE0001", 5, LocalId);
            match_Card enemy = Card("FE0002", 7, other.UserId);
            BfCardContainer row = match_FieldController.fieldController.playerSupporterLine;
            row.areaType = AreaType.SupporterArea;
            SkillStruct skill = new SkillStruct { skillID = 12, originObjectID = 5, objectiveObjectID = 7 };
            server.Requested = (actor, request) =>
            {
                if (request.type == typeof(TezukaProtocol.Request.DrawCard))
                {
                    DorvaTor.UserAction drawn = Valid(new DorvaTor.UserAction(new Dictionary<string, int> { { "FE0003", 9 } }, LocalId));
                    server.Reply(actor, request, new TezukaProtocol.Request.DrawCard.Response(new List<DorvaTor.UserAction> { drawn }, drawn));
                }
                else if (request.type == typeof(TezukaProtocol.Request.PlaceACard))
                {
                    server.Reply(actor, request, new TezukaProtocol.Request.PlaceACard.Response(null, Valid(Protocol.DeserializeData<TezukaProtocol.Request.PlaceACard>(request.data).action)));
                }
                else if (request.type == typeof(TezukaProtocol.Request.Attack))
                {
                    server.Reply(actor, request, new TezukaProtocol.Request.Attack.Response(null, Valid(Protocol.DeserializeData<TezukaProtocol.Request.Attack>(request.data).action)));
                }
                else if (request.type == typeof(TezukaProtocol.Request.UseASkill))
                {
                    server.Reply(actor, request, new TezukaProtocol.Request.UseASkill.Response(null, Valid(Protocol.DeserializeData<TezukaProtocol.Request.UseASkill>(request.data).action)));
                }
                else if (request.type == typeof(TezukaProtocol.Request.Mulligan))
                {
                    server.Reply(actor, request, new TezukaProtocol.Request.Mulligan.Response(true, new List<DorvaTor.UserAction> { new DorvaTor.UserAction(new Dictionary<string, int> { { "FE0004", 10 } }, LocalId) }));
                }
                else if (request.type == typeof(TezukaProtocol.Request.PhaseDone))
                {
                    DorvaTor.UserAction endTurn = Protocol.DeserializeData<TezukaProtocol.Request.PhaseDone>(request.data).action;
                    server.Respond(actor, request, new TezukaProtocol.Request.PhaseDone.Response(other.UserId, null, endTurn, other.UserId, 3, 3, LocalId, 2, 2));
                }
            };
            int start = log.Count;

            // As the match scripts send them: each command with the client's action or data.
            Photon.SendCommand(PhotonCommunication.Photon_Command.DrawCard);
            Photon.SendCommand(PhotonCommunication.Photon_Command.PlaceCardBattlefield, new UserAction(ActionTypes.PlaceCard, new Vector3(1f, 2f, 0f), new List<GameObject> { own.gameObject }, row, LocalId));
            Photon.SendCommand(PhotonCommunication.Photon_Command.Attack, new UserAction(ActionTypes.AttackCardAttacker, new ActionParticipant(5, own), new ActionParticipant(7, enemy), LocalId));
            Photon.SendCommand(PhotonCommunication.Photon_Command.UseSkill, new UserAction(ActionTypes.Skill, new ActionParticipant((SkillStruct s) => { }, skill), LocalId));
            Photon.SendCommand(PhotonCommunication.Photon_Command.Mulligan, new List<NorriFen.Card> { own.card });
            Photon.SendCommand(PhotonCommunication.Photon_Command.EndTurn);
            Game.Settle();

            Assert.Equal(DorvaTor.ActionTypes.DrawCard, server.Read<TezukaProtocol.Request.DrawCard>(2).action.actionType);
            DorvaTor.UserAction place = server.Read<TezukaProtocol.Request.PlaceACard>(2).action;
            Assert.Equal(DorvaTor.ActionTypes.PlaceCard, place.actionType);
            Assert.Equal(DorvaTor.BattlefieldZoneType.Supporter, place.bfContainer);
            Assert.Equal(new List<int> { 5 }, place.cardList);
            DorvaTor.UserAction attack = server.Read<TezukaProtocol.Request.Attack>(2).action;
            Assert.Equal(DorvaTor.ActionTypes.AttackCardAttacker, attack.actionType);
            Assert.Equal(LocalId, attack.playerID);
            Assert.Equal(5, attack.origin.cardID);
            Assert.Equal("FE0001", attack.origin.cardObj.GetCardID());
            Assert.Equal(7, attack.target.cardObj.GetCardObjectID());
            BribeRo.SkillStruct used = server.Read<TezukaProtocol.Request.UseASkill>(2).action.target.skillStruct;
            Assert.Equal(new[] { 12, 5, 7 }, new[] { used.skillID, used.originObjectID, used.objectiveObjectID });
            Assert.Equal(new List<int> { 5 }, server.Read<TezukaProtocol.Request.Mulligan>(2).mulliganCardObjectIDs);
            Assert.Equal(DorvaTor.ActionTypes.EndTurn, server.Read<TezukaProtocol.Request.PhaseDone>(2).action.actionType);

            // The answers came back by id, one of them as an operation response.
            List<string> handled = log.Skip(start).Select(Unmarked).ToList();
            Assert.Contains(handled, l => l.Contains("OnDrawCardResponse (requested by: " + LocalId + " success: True"));
            Assert.Contains(handled, l => l.Contains("OnPlaceCardResponse (requested by: " + LocalId + " success: True)"));
            Assert.Contains(handled, l => l.Contains("OnAttackResponse (requested by: " + LocalId + ") Valid?: True"));
            Assert.Contains(handled, l => l.Contains("OnUseSkillResponse (requested by: " + LocalId + ")"));
            Assert.Contains("mulligan response card: FE0004 ID: 10", handled);
            Assert.Contains(handled, l => l.Contains("OnEndTurnResponse (next active user: " + other.UserId + " success: False)"));
            Assert.DoesNotContain(handled, l => l.StartsWith("Exception"));

            // An answer under an id that waits for nothing reaches no handler.
            server.Reply(2, 77, new TezukaProtocol.Request.StartGame.Response(true));
            Game.Settle();
            Assert.DoesNotContain(log.Skip(start), l => l.Contains("OnStartGameResponse") || l.StartsWith("Exception"));
            Assert.Contains("response id: 77", log);
        }

        [Fact]
        public void ServerEventsReachTheirHandlerByTypeAndAPayloadThatFailsToDeserializeIsLoggedAndPassedOver()
        {
            string name = ToMenu();
            Peer other = JoinOthersMatch(name);
            match_Card enemy = Card("FE0002", 7, other.UserId);
            List<UserAction> started = new List<UserAction>();
            ActionController.onActionStart onStart = started.Add;
            ActionController.OnActionStart += onStart;
            int start = log.Count;

            // The opponent placed a card on its attacker line, then attacked this player with it.
            DorvaTor.UserAction placed = Valid(new DorvaTor.UserAction(DorvaTor.ActionTypes.PlaceCard, "", new List<int> { 7 }, DorvaTor.BattlefieldZoneType.Attacker, other.UserId));
            placed.cardToDrawID = new Dictionary<string, int> { { "FE0002", 7 } };
            server.Push(new TezukaProtocol.Request.PlaceACard.Response(null, placed));
            DorvaTor.UserAction attack = Valid(new DorvaTor.UserAction(DorvaTor.ActionTypes.AttackPlayer, new DorvaTor.ActionParticipant(7, enemy.card), new DorvaTor.ActionParticipant(Player(LocalId, name)), other.UserId));
            attack.matchState = new DorvaTor.LatestMatchState(null, Player(LocalId, name), Player(other.UserId, other.Name));
            server.Push(new TezukaProtocol.Request.Attack.Response(null, attack));
            Game.Settle();

            ActionController.OnActionStart -= onStart;
            Assert.Contains("enemyAttackerLine.PlaceCards", log.Skip(start));
            UserAction played = started.Single(a => a.actionType != ActionTypes.UserActionTick);
            Assert.Equal(ActionTypes.AttackPlayer, played.actionType);
            Assert.Same(enemy, played.origin.cardObj);
            Assert.Same(all_PlayerController.localPlayer, played.target.directTarget);
            start = log.Count;

            // A payload of a type the protocol does not know, then one that is no zip: each is
            // logged as an exception and the events after them are handled.
            Dictionary<byte, object> unknownType = Protocol.Serialize(TezukaEvents.EventOrigin.Server, 0, "server", new TezukaProtocol.Request.StartGame.Response(true)).dictionary;
            unknownType[0xF5] = 9999;
            server.Raise(unknownType);
            Dictionary<byte, object> broken = Protocol.Serialize(TezukaEvents.EventOrigin.Server, 0, "server", new TezukaProtocol.Request.StartGame.Response(true)).dictionary;
            broken[0xF6] = new byte[] { 1, 2, 3 };
            server.Raise(broken);
            DorvaTor.UserAction skill = Valid(new DorvaTor.UserAction(DorvaTor.ActionTypes.Skill, new DorvaTor.ActionParticipant(new BribeRo.SkillStruct(12, 7, -100)), other.UserId));
            server.Push(new TezukaProtocol.Request.UseASkill.Response(null, skill));
            Game.Settle();

            List<string> after = log.Skip(start).Select(Unmarked).ToList();
            Assert.Equal(2, after.Count(l => l.StartsWith("Exception")));
            Assert.Contains(after, l => l.StartsWith("Exception: ArgumentNullException"));
            Assert.Contains(after, l => l.StartsWith("Exception: ZipException"));
            Assert.Contains(after, l => l.Contains("HandlerUseSkill (Requested by: " + other.UserId + " success: True)"));
        }

        private static string Unmarked(string line)
        {
            return System.Text.RegularExpressions.Regex.Replace(line, "<[^>]*>", string.Empty);
        }

        /// <summary>
        /// The match server's part, through the room registry: it keeps what it is sent, and the
        /// test answers a request by its id or pushes a server event.
        /// </summary>
        private sealed class MatchServer
        {
            private readonly List<KeyValuePair<int, DeserializeResult>> received = new List<KeyValuePair<int, DeserializeResult>>();
            private Room room;

            public Action<int> Joined;
            public Action<int, DeserializeResult> Requested;

            public MatchServer()
            {
                RoomRegistry.Clear();
                RoomRegistry.ServerEventReceived = Receive;
            }

            /// <summary>What the actor sent, in order.</summary>
            public List<DeserializeResult> From(int actor)
            {
                return received.Where(r => r.Key == actor).Select(r => r.Value).ToList();
            }

            public T Read<T>(int actor)
            {
                return Protocol.DeserializeData<T>(From(actor).Last(r => r.type == typeof(T)).data);
            }

            private void Receive(Room eventRoom, EventData data)
            {
                room = eventRoom;
                if (data.Code == EventCode.Join)
                {
                    if (Joined != null)
                    {
                        Joined(data.Sender);
                    }
                    return;
                }
                DeserializeResult request = Protocol.Deserialize(data.Parameters);
                received.Add(new KeyValuePair<int, DeserializeResult>(data.Sender, request));
                if (Requested != null)
                {
                    Requested(data.Sender, request);
                }
            }

            /// <summary>The answer to a user request, under its id.</summary>
            public void Reply(int actor, DeserializeResult request, object response)
            {
                Reply(actor, (int)request.id, response);
            }

            public void Reply(int actor, int id, object response)
            {
                RoomRegistry.RaiseEvent(room, TezukaEvent, Protocol.Serialize(TezukaEvents.EventOrigin.Client, id, "server", response).dictionary, new[] { actor });
            }

            /// <summary>The answer to a user request as an operation response (return code 1, successful).</summary>
            public void Respond(int actor, DeserializeResult request, object response)
            {
                OperationResponse answer = new OperationResponse { OperationCode = 253, ReturnCode = 1 };
                answer.Parameters = Protocol.Serialize(TezukaEvents.EventOrigin.Client, (int)request.id, "server", response).dictionary;
                RoomRegistry.SendOperationResponse(room, actor, answer);
            }

            /// <summary>An event as the server raises it, with its payload's entries as given.</summary>
            public void Raise(Dictionary<byte, object> parameters)
            {
                RoomRegistry.RaiseEvent(room, TezukaEvent, parameters, null);
            }

            /// <summary>A server event to the given actors, or to all.</summary>
            public void Push(object response, params int[] actors)
            {
                RoomRegistry.RaiseEvent(room, TezukaEvent, Protocol.Serialize(TezukaEvents.EventOrigin.Server, 0, "server", response).dictionary, actors.Length > 0 ? actors : null);
            }
        }

        /// <summary>The other player's device: an account on the backend and its own Photon client.</summary>
        private sealed class Peer : LoadBalancingClient
        {
            private readonly List<EventData> events = new List<EventData>();

            public Peer(string name) : base(ConnectionProtocol.Udp)
            {
                Name = name;
                Game.Post("registerUser.php", "username", name, "password", "secret", "email", name + "@example.org");
                UserId = Game.Post("UserController.php", "function", "loginUser", "username", name, "password", "secret").Trim();
                Connect("127.0.0.1:5055", "Master", "1.0.0.0", name, new AuthenticationValues(UserId));
                Pump();
            }

            public string Name { get; private set; }
            public string UserId { get; private set; }

            public override void OnEvent(EventData photonEvent)
            {
                events.Add(photonEvent);
            }

            public void Open(string roomName)
            {
                OpCreateRoom(roomName, new RoomOptions { MaxPlayers = 2 }, TypedLobby.Default);
                Pump();
            }

            public void Enter(string roomName)
            {
                OpJoinRoom(roomName);
                Pump();
            }

            public void Send(int id, object request)
            {
                OpRaiseEvent(TezukaEvent, Protocol.Serialize(TezukaEvents.EventOrigin.Client, id, UserId, request).dictionary, false, new RaiseEventOptions { TargetActors = new int[1] });
            }

            /// <summary>The last server event of that type this device received.</summary>
            public T Received<T>()
            {
                Pump();
                return Protocol.DeserializeData<T>(events.Where(e => e.Code == TezukaEvent).Select(e => Protocol.Deserialize(e.Parameters)).Last(r => r.type == typeof(T)).data);
            }

            private void Pump()
            {
                for (int i = 0; i < 3; i++)
                {
                    Service();
                }
            }
        }
    }
}
