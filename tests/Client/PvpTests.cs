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

        /// <summary>The match server's record of a player (DorvaTor's state).</summary>
        private static NorriFen.Session Served(string userId)
        {
            return Rules.controller.GetPlayerByUserID(userId).GetSession();
        }

        private static bool MyTurn()
        {
            return match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer;
        }

        /// <summary>
        /// Both players new accounts with their tutorial done: this one opens a room from the menu,
        /// the other joins it as its client does, each learns the other's name, and the match
        /// scene deals this player's start hand. The seed fixes the match server's shuffles.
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
            Game.Type("menu_AnimateProfilePanel.ChangeScene");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "GameScene"));
            Game.Type("match_GameLogic.RollDice");
            Assert.True(Game.Until(() => match_GameStateMachine.currentGameState == GameStates.Mulligan));
            return other;
        }

        private static IEnumerable<int> Hand()
        {
            return Me.listOfCardsInHand.Select(c => c.cardObjectID).OrderBy(i => i);
        }

        private static IEnumerable<int> ServedHand(string userId)
        {
            return Served(userId).GetCardsInHand().Select(c => c.GetCardObjectID()).OrderBy(i => i);
        }

        /// <summary>
        /// Two players meet and play a match by touch to its end. The start hand is the one the
        /// server dealt from this player's deck, and a tapped card is swapped in the mulligan. The
        /// player who begins places a card costing 1. Each turn this player plays every card the
        /// quantum pays for, a skill card on an enemy, and attacks with every ready unit; the other
        /// device places, uses its skill cards on this player and attacks. Each side sees the
        /// other's moves, and health is alike on this screen and on the match server after each.
        /// </summary>
        [Fact]
        public void TwoPlayersMeetAndPlayAMatchByTouchToItsEndThroughTheMatchServersRules()
        {
            Peer other = Meet(7);
            List<string> tweenFaults = new List<string>();
            Application.LogCallback tweenFault = (message, stack, type) => { if (type == LogType.Exception && stack.Contains("DG.Tweening")) tweenFaults.Add(message); };
            Application.logMessageReceived += tweenFault;
            string deck = Game.Post("DeckController.php", "function", "getUsersDecks", "user_id", LocalId);
            Assert.All(Me.listOfCardsInHand, c => Assert.Contains(all_CardManager.Cardmanager.GetBattleSecurityID(c.card.GetCardID()) + c.card.GetCardID(), deck));
            Assert.Equal(ServedHand(LocalId), Hand());
            match_CardHand mulled = Me.listOfCardsInHand[0];
            Game.Tap(mulled.gameObject);
            Game.Type("match_MulliganBtn.PerformMulligan");
            Assert.True(Game.Until(() => match_GameStateMachine.currentGameState == GameStates.MainPhase));
            Assert.DoesNotContain(mulled.cardObjectID, Hand());
            Assert.Equal(ServedHand(LocalId), Hand());
            all_Player first = match_GameStateMachine.currentActivePlayer;
            Assert.Equal(1, first.GetSessionInfo().GetMaxQuantum());
            Assert.Equal(1, Served(first.GetUserID()).GetMaxQuantum());

            bool myCardSeen = false, theirCardSeen = false, summonThenMore = false;
            for (int turn = 0; turn < 40 && !match_GameLogic.GameLogic.IsGameOver(); turn++)
            {
                if (MyTurn())
                {
                    summonThenMore |= PlayMyTurn(other);
                    Assert.True(turn > 0 || Match.Field.GetListOfPlayerCardsOnBattlefield().Count == 1);
                    myCardSeen |= other.Pushed<PlaceACard.Response>().Any(p => Match.Field.GetListOfPlayerCardsOnBattlefield().Any(c => c.cardObjectID == p.originalAction.cardList[0]));
                    Game.Type("match_TurnController.EndTurnButton");
                    Assert.True(other.Wait(() => !MyTurn() && other.Pushed<PhaseDone.Response>().Any() || match_GameLogic.GameLogic.IsGameOver()));
                }
                else
                {
                    // The other device plays its turn; this screen follows and draws, its quantum
                    // grown by one.
                    int max = Me.GetMaxQuantum();
                    other.PlayTurn();
                    Assert.True(turn > 0 || other.Placed.Count == 1);
                    Assert.True(Game.Until(() => MyTurn() && match_GameStateMachine.currentGameState == GameStates.MainPhase && ActionController.controller.currentAction == null || match_GameLogic.GameLogic.IsGameOver()));
                    AssertAlike();
                    theirCardSeen |= Match.Field.enemyAttackerLine.GetCards().Any(c => other.Placed.Contains(c.cardObjectID));
                    if (!match_GameLogic.GameLogic.IsGameOver())
                    {
                        Assert.Equal(Math.Min(max + 1, 10), Me.GetMaxQuantum());
                        Assert.Equal(Served(LocalId).GetMaxQuantum(), Me.GetMaxQuantum());
                        Assert.Equal(ServedHand(LocalId), Hand());
                    }
                }
            }
            Assert.True(myCardSeen && theirCardSeen && summonThenMore && other.UsedSkill && other.Pushed<UseASkill.Response>().Any());
            Assert.True(match_GameLogic.GameLogic.IsGameOver());
            Assert.True(match_UiController.controller.subscriptionPanel.activeSelf);
            Assert.True(Served(LocalId).GetHealth() <= 0 || Served(other.UserId).GetHealth() <= 0);
            Application.logMessageReceived -= tweenFault;
            Assert.Empty(tweenFaults);
        }

        [Fact]
        public void ACardOrSkillCardTheQuantumCannotPayForIsRefusedAndChangesNothingOnEitherSide()
        {
            Peer other = Meet(12);
            Game.Type("match_MulliganBtn.PerformMulligan");
            if (MyTurn())
            {
                Game.Type("match_TurnController.EndTurnButton");
                Assert.True(other.Wait(() => !MyTurn()));
            }
            int quantum = Served(other.UserId).GetQuantum();
            NorriFen.Card dear = Served(other.UserId).GetCardsInHand().First(c => c.currentCost > quantum && !c.isArtefact);

            PlaceACard.Response answer = other.Ask<PlaceACard.Response>(new PlaceACard { action = new DorvaTor.UserAction(DorvaTor.ActionTypes.PlaceCard, "0", new List<int> { dear.GetCardObjectID() }, DorvaTor.BattlefieldZoneType.Attacker, other.UserId) });
            Game.Settle();

            NorriFen.Card skillCard = Served(other.UserId).GetCardsInHand().First(c => c.isArtefact);
            BribeRo.SkillStruct skill = new BribeRo.SkillStruct(skillCard.GetCardSkill(NorriFen.Card.CardSkillType.Summon).skillID, skillCard.GetCardObjectID(), -101);
            UseASkill.Response used = other.Ask<UseASkill.Response>(new UseASkill { action = new DorvaTor.UserAction(DorvaTor.ActionTypes.Skill, new DorvaTor.ActionParticipant(skill), other.UserId) });
            Game.Settle();

            Assert.False(answer.originalAction.actionValid);
            Assert.False(used.originalAction.actionValid);
            Assert.Contains(dear, Served(other.UserId).GetCardsInHand());
            Assert.Contains(skillCard, Served(other.UserId).GetCardsInHand());
            Assert.Equal(Served(LocalId).GetHealth(), Me.GetHealth());
            Assert.Equal(other.StartHealth, Me.GetHealth());
            Assert.Equal(quantum, Served(other.UserId).GetQuantum());
            Assert.Empty(Match.Field.enemyAttackerLine.GetCards().Concat(Match.Field.enemySupporterLine.GetCards()));
            Assert.Equal(quantum, all_PlayerController.opponentPlayer.GetSessionInfo().GetQuantum());
        }

        /// <summary>
        /// With FE0085 in place of FE0013 in the starter deck: its heal, which DorvaTor does not
        /// build, dropped on a unit is refused, the card goes back to the hand with the quantum kept,
        /// and the match goes on to its end with health alike on both sides.
        /// </summary>
        [Fact]
        public void ASkillCardTheMatchServerRefusesGoesBackToTheHandAndTheMatchGoesOnToItsEnd()
        {
            using (Game.ServeData("account.json", account => account.Replace("\"FE0013\"", "\"FE0085\"")))
            {
                Peer other = Meet(7);
                Game.Type("match_MulliganBtn.PerformMulligan");
                bool refused = false;
                for (int turn = 0; turn < 40 && !match_GameLogic.GameLogic.IsGameOver(); turn++)
                {
                    if (MyTurn())
                    {
                        Assert.True(Game.Until(() => match_GameStateMachine.currentGameState == GameStates.MainPhase && ActionController.controller.currentAction == null));
                        match_CardHand heal = Me.listOfCardsInHand.FirstOrDefault(c => c.card.GetCardID() == "FE0085" && c.card.currentCost <= Me.GetQuantum());
                        match_CardBattlefield unit = Match.Field.GetListOfCardsOnBattlefield().FirstOrDefault();
                        if (heal != null && unit != null)
                        {
                            int quantum = Me.GetQuantum();
                            Game.Drag(heal.gameObject, unit.gameObject);
                            AssertAlike();
                            Assert.Contains(heal, Me.listOfCardsInHand);
                            Assert.Equal(quantum, Me.GetQuantum());
                            refused = true;
                        }
                        PlayMyTurn(other);
                        Game.Type("match_TurnController.EndTurnButton");
                        Assert.True(other.Wait(() => !MyTurn() || match_GameLogic.GameLogic.IsGameOver()));
                    }
                    else
                    {
                        other.PlayTurn();
                        Assert.True(Game.Until(() => MyTurn() && ActionController.controller.currentAction == null || match_GameLogic.GameLogic.IsGameOver()));
                        AssertAlike();
                    }
                }
                Assert.True(refused && match_GameLogic.GameLogic.IsGameOver());
                Assert.True(Served(LocalId).GetHealth() <= 0 || Served(other.UserId).GetHealth() <= 0);
            }
        }

        /// <summary>Each player's and each unit's health the same on this screen and on the match server.</summary>
        private static void AssertAlike()
        {
            Assert.True(Game.Until(() => ActionController.controller.currentAction == null && !all_SkillController.Skillcontroller.IsAnimating()));
            Game.Settle();
            Assert.Equal(Served(LocalId).GetHealth(), Me.GetHealth());
            Assert.Equal(Served(all_PlayerController.opponentPlayer.GetUserID()).GetHealth(), all_PlayerController.opponentPlayer.GetSessionInfo().GetHealth());
            foreach (match_CardBattlefield unit in Match.Field.GetListOfCardsOnBattlefield())
            {
                Assert.Equal(DorvaTor.FieldController.controller.GetCardByObjID(unit.cardObjectID).currentHealth, unit.card.currentHealth);
            }
        }

        /// <summary>
        /// A turn as the player plays it, by touch: each card the quantum pays for dragged to its
        /// row, a skill card onto an enemy unit or the enemy, whose health falls by the skill's
        /// value here, on the server and for the other device; then each ready attacker onto a
        /// defender or the enemy. Each touch is carried out, with health alike on both sides.
        /// Returns whether a summon card was followed by another card and an attack.
        /// </summary>
        private static bool PlayMyTurn(Peer other)
        {
            Assert.True(Game.Until(() => match_GameStateMachine.currentGameState == GameStates.MainPhase && ActionController.controller.currentAction == null && Me.listOfCardsInHand.All(c => c.isInHand)));
            bool summoned = false, followed = false;
            foreach (match_CardHand card in Me.listOfCardsInHand.Where(c => c.card.GetCardID() != "FE0085").OrderBy(c => c.isArtefact || !c.card.HasCardSkill(NorriFen.Card.CardSkillType.Summon)).ToArray())
            {
                if (card.card.currentCost <= Me.GetQuantum())
                {
                    GameObject target = card.isArtefact ? Match.EnemyTarget(false) : (card.card.allowedZone == NorriFen.Card.Zone.SupportZone ? Match.Field.playerSupporterLine : Match.Field.playerAttackerLine).gameObject;
                    NorriFen.Card unit = !card.isArtefact || target.name == "EnemyProfile" ? null : target.GetComponent<match_CardBattlefield>().card;
                    int health = unit == null ? all_PlayerController.opponentPlayer.GetSessionInfo().GetHealth() : unit.currentHealth;
                    Game.Drag(card.gameObject, target);
                    AssertAlike();
                    Assert.DoesNotContain(card, Me.listOfCardsInHand);
                    if (card.isArtefact)
                    {
                        int value = all_SkillController.Skillcontroller.GetSkill(card.card.GetCardSkill(NorriFen.Card.CardSkillType.Summon).skillID).GetSkillValue();
                        Assert.Equal(Math.Max(0, health - value), unit == null ? all_PlayerController.opponentPlayer.GetSessionInfo().GetHealth() : unit.currentHealth);
                        Assert.Contains(other.Pushed<UseASkill.Response>(), used => used.originalAction.target.skillStruct.originObjectID == card.cardObjectID);
                    }
                    followed |= summoned;
                    summoned |= !card.isArtefact && card.card.HasCardSkill(NorriFen.Card.CardSkillType.Summon);
                }
            }
            bool attacked = false;
            foreach (match_CardBattlefield unit in Match.Field.playerAttackerLine.GetCards().ToArray())
            {
                if (unit.card.IsReadyToUse() && !match_GameLogic.GameLogic.IsGameOver())
                {
                    Game.Drag(unit.gameObject, Match.EnemyTarget(true));
                    AssertAlike();
                    Assert.False(unit.card.IsReadyToUse());
                    attacked = true;
                }
            }
            return followed && attacked;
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

            /// <summary>Object ids of the cards this player placed; whether it attacked and used a skill card yet.</summary>
            public List<int> Placed = new List<int>();
            public bool Attacked;
            public bool UsedSkill;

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

            /// <summary>
            /// A draw, a skill card its quantum pays for used on the other player, a card it pays for
            /// placed on its attacker row and, once in the match, an attack on the other player by a
            /// card placed in an earlier turn; then the turn ends, a moment later, as a player's would.
            /// </summary>
            public void PlayTurn()
            {
                Assert.True(Ask<DrawCard.Response>(new DrawCard { playerID = UserId, action = new DorvaTor.UserAction(DorvaTor.ActionTypes.DrawCard, UserId) }).originalAction.actionValid);
                NorriFen.Card attacker = Attacked ? null : Placed.Select(DorvaTor.FieldController.controller.GetCardByObjID).FirstOrDefault(c => c != null && c.currentHealth > 0);
                NorriFen.Card skillCard = Served(UserId).GetCardsInHand().FirstOrDefault(c => c.isArtefact && c.currentCost <= Served(UserId).GetQuantum());
                if (skillCard != null)
                {
                    // A skill card on the other player, whom -101 names from this side.
                    BribeRo.SkillStruct skill = new BribeRo.SkillStruct(skillCard.GetCardSkill(NorriFen.Card.CardSkillType.Summon).skillID, skillCard.GetCardObjectID(), -101);
                    UsedSkill |= Ask<UseASkill.Response>(new UseASkill { action = new DorvaTor.UserAction(DorvaTor.ActionTypes.Skill, new DorvaTor.ActionParticipant(skill), UserId) }).originalAction.actionValid;
                    Game.Settle();
                }
                NorriFen.Card card = Served(UserId).GetCardsInHand().FirstOrDefault(c => !c.isArtefact && c.currentCost <= Served(UserId).GetQuantum());
                if (card != null && Placed.Count < 3)
                {
                    PlaceACard.Response placed = Ask<PlaceACard.Response>(new PlaceACard { action = new DorvaTor.UserAction(DorvaTor.ActionTypes.PlaceCard, "0", new List<int> { card.GetCardObjectID() }, DorvaTor.BattlefieldZoneType.Attacker, UserId) });
                    Assert.True(placed.originalAction.actionValid);
                    Placed.Add(card.GetCardObjectID());
                    Game.Settle();
                }
                if (attacker != null)
                {
                    Attacked = true;
                    DorvaTor.UserAction attack = new DorvaTor.UserAction(DorvaTor.ActionTypes.AttackPlayer, new DorvaTor.ActionParticipant(attacker.GetCardObjectID(), attacker), new DorvaTor.ActionParticipant(Rules.controller.GetPlayerByUserID(LocalId)), UserId);
                    Assert.True(Ask<Attack.Response>(new Attack { action = attack }).originalAction.actionValid);
                    Game.Settle();
                }
                Ask<PhaseDone.Response>(new PhaseDone { action = new DorvaTor.UserAction(DorvaTor.ActionTypes.EndTurn, UserId) });
            }
        }
    }
}
