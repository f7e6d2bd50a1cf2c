/*
 * Checks the match protocol by serializing each request into the byte-keyed event dictionary and
 * reading it back as the server would. A response is then serialized under the received id and fed
 * to the request's HandleResponse. RoundTrip carries one request and response pair through both
 * directions and returns what the subscriber received, so each call can check fields on both
 * sides. A second test damages the type index and the payload to check the failure paths.
 */
using System;
using System.Collections.Generic;
using DorvaTor;
using NorriFen;
using TezukaProtocol;
using TezukaProtocol.Common;
using TezukaProtocol.Data;
using TezukaProtocol.Request;
using Xunit;

namespace BriteVel.Tests.Library
{
    // The client assembly holds global copies of these library types; the library's own are meant.
    using ActionParticipant = DorvaTor.ActionParticipant;
    using ActionTypes = DorvaTor.ActionTypes;
    using SkillStruct = BribeRo.SkillStruct;
    using UserAction = DorvaTor.UserAction;

    /// <summary>
    /// J18: each request and its response through the Photon event dictionary and back, as the
    /// client and the match server exchange them.
    /// </summary>
    public class ProtocolTests
    {
        /// <summary>
        /// Every action built here shares the same participants and action ID 9, which the checks
        /// on target.cardID (7) and originalAction.actionID rely on.
        /// </summary>
        private static UserAction Action(ActionTypes type)
        {
            UserAction action = new UserAction(type, new ActionParticipant(4, BattlefieldZoneType.Attacker, "11"), new ActionParticipant(7, BattlefieldZoneType.Supporter, "22"), "11");
            action.SetActionID(9);
            return action;
        }

        /// <summary>
        /// The client serializes the request, the server reads it back by its type index and
        /// answers with a response under the same id, which reaches the request's subscriber.
        /// </summary>
        private static TResponse RoundTrip<TRequest, TResponse>(TRequest request, TResponse response, Action<TRequest> checkRequest) where TRequest : Request<TResponse>
        {
            // Client side: request id 31 and user "11", which must both survive the trip to the
            // server and back.
            Dictionary<byte, object> sent = Protocol.Serialize(TezukaEvents.EventOrigin.Client, 31, "11", request).dictionary;
            DeserializeResult atServer = Protocol.Deserialize(sent);
            Assert.True(atServer.isSuccessful);
            // The server learns the request type only from the dictionary, so this check proves
            // the type index maps back to TRequest before the data is read.
            Assert.Equal(typeof(TRequest), atServer.type);
            Assert.Equal("11", atServer.userID);
            checkRequest(Protocol.DeserializeData<TRequest>(atServer.data));

            // The answer reuses the id and user the server read, not the client's own values, so a
            // mismatch in either would show at the client.
            SerializeResult answer = Protocol.Serialize(TezukaEvents.EventOrigin.Server, (int)atServer.id, atServer.userID, response);
            DeserializeResult atClient = Protocol.Deserialize(answer.dictionary);
            Assert.Equal(31, atClient.id);
            Assert.Equal(TezukaEvents.EventOrigin.Server, atClient.evOrigin);
            Assert.Equal(typeof(TResponse), atClient.type);
            TResponse received = default(TResponse);
            bool called = false;
            // HandleResponse is called through IRequest with the raw data; the flag proves the
            // subscriber ran and that received is not just its default.
            request.SetSubscriber(r => { received = r; called = true; });
            ((IRequest)request).HandleResponse(atClient.data);
            Assert.True(called);
            return received;
        }

        [Fact]
        public void EachRequestAndResponseCrossesTheWire()
        {
            // One map of follow-up actions, keyed by user "22", is shared by the Attack,
            // PlaceACard and UseASkill responses.
            Dictionary<string, List<UserAction>> toExecute = new Dictionary<string, List<UserAction>> { { "22", new List<UserAction> { Action(ActionTypes.DestroyCard) } } };

            Attack.Response attacked = RoundTrip(new Attack { action = Action(ActionTypes.AttackCardAttacker) }, new Attack.Response(toExecute, Action(ActionTypes.AttackCardAttacker)),
                r => Assert.Equal(7, r.action.target.cardID));
            Assert.Equal(ActionTypes.DestroyCard, attacked.actionsToExecute["22"][0].actionType);
            Assert.Equal(9, attacked.originalAction.actionID);

            Assert.Equal("u-11", RoundTrip(new CreateGame(), new CreateGame.Response("u-11", true, "cp", "cs", "pp", "ps"), r => { }).userName);

            // A draw action built from a card-to-count map; the request check reads the count 3
            // back.
            UserAction draw = new UserAction(new Dictionary<string, int> { { "FE0001", 3 } }, "11");
            DrawCard.Response drawn = RoundTrip(new DrawCard { action = draw, playerID = "11" }, new DrawCard.Response(new List<UserAction> { draw }, draw),
                r => Assert.Equal(3, r.action.cardToDrawID["FE0001"]));
            Assert.Equal(ActionTypes.DrawCard, drawn.actionsToExecute[0].actionType);

            GameOver.Response over = RoundTrip(new GameOver { Reason = TezukaEvents.GameOver.OutOfCards }, new GameOver.Response("22", TezukaEvents.GameOver.OutOfCards),
                r => Assert.Equal(TezukaEvents.GameOver.OutOfCards, r.Reason));
            Assert.Equal("22", over.Winner);

            Mulligan.Response mulligan = RoundTrip(new Mulligan { userID = "11", mulliganCardObjectIDs = new List<int> { 2, 5 } }, new Mulligan.Response(true, new List<UserAction> { draw }),
                r => Assert.Equal(new List<int> { 2, 5 }, r.mulliganCardObjectIDs));
            Assert.True(mulligan.success);

            OpponentDataEvent.Response opponent = RoundTrip(new OpponentDataEvent { UserID = "11" },
                new OpponentDataEvent.Response(new Dictionary<string, OpponentData> { { "22", new OpponentData("22", "bob", "4", 120, 3, 2, 9) } }),
                r => Assert.Equal("11", r.UserID));
            Assert.Equal("bob", opponent.dict["22"].name);

            PhaseDone.Response phase = RoundTrip(new PhaseDone { action = new UserAction(ActionTypes.EndTurn, "11") },
                new PhaseDone.Response("22", new List<UserAction>(), new UserAction(ActionTypes.EndTurn, "11"), "22", 3, 3, "11", 2, 2),
                r => Assert.Equal(ActionTypes.EndTurn, r.action.actionType));
            Assert.Equal("22", phase.nextActivePlayerUserID);
            Assert.Equal(3, phase.newPhaseUser.maxQuantum);

            UserAction place = new UserAction(ActionTypes.PlaceCard, "0", new List<int> { 8 }, BattlefieldZoneType.Supporter, "11");
            PlaceACard.Response placed = RoundTrip(new PlaceACard { action = place }, new PlaceACard.Response(toExecute, place),
                r => Assert.Equal(BattlefieldZoneType.Supporter, r.action.bfContainer));
            Assert.Equal(8, placed.originalAction.cardList[0]);

            RequestMatch.Response match = RoundTrip(new RequestMatch(),
                new RequestMatch.Response(true, "22", 20, new RequestMatch.MatchData("11", new List<Dictionary<string, int>> { new Dictionary<string, int> { { "FE0001", 1 } } })), r => { });
            Assert.Equal(20, match.playerStartHealth);
            Assert.Equal(1, match.Data.Cards[0]["FE0001"]);

            // The player needs a session before the response is built, because the check reads the
            // session's health, 20, after the round trip.
            Player player = new Player();
            player.SetupPlayer(new Dictionary<string, object> { { "user_id", "11" }, { "username", "alice" } });
            player.CreateSession(20);
            Assert.Equal(20, RoundTrip(new SetUser(), new SetUser.Response(true, player), r => { }).UserData.GetSession().GetHealth());

            Assert.True(RoundTrip(new StartGame { userID = "11" }, new StartGame.Response(true), r => Assert.Equal("11", r.userID)).sucess);

            // The skill struct's first and last values come back as skillID 3 and
            // objectiveObjectID 7.
            UserAction skill = new UserAction(ActionTypes.Skill, new ActionParticipant(new BribeRo.SkillStruct(3, 4, 7)), "11");
            UseASkill.Response used = RoundTrip(new UseASkill { action = skill }, new UseASkill.Response(toExecute, skill),
                r => Assert.Equal(3, r.action.target.skillStruct.skillID));
            Assert.Equal(7, used.originalAction.target.skillStruct.objectiveObjectID);
        }

        [Fact]
        public void AnUnknownTypeOrABrokenPayloadFailsToDeserialize()
        {
            Dictionary<byte, object> sent = Protocol.Serialize(TezukaEvents.EventOrigin.Client, 1, "11", new StartGame { userID = "11" }).dictionary;
            // Overwriting this key with 9999 makes deserialization fail with an index-type error
            // and no type, so this key carries the type index.
            sent[0xF5] = 9999;
            DeserializeResult result = Protocol.Deserialize(sent);
            Assert.False(result.isSuccessful);
            Assert.Equal("Index - Type error", result.errorMessage);
            Assert.Null(result.type);

            // Three arbitrary bytes are not a valid StartGame payload; any exception type passes.
            Assert.ThrowsAny<Exception>(() => Protocol.DeserializeData<StartGame>(new byte[] { 1, 2, 3 }));
        }
    }
}
