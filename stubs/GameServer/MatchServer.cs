// Stand-in for the game's match server (not rebuilt): the server side (actor 0) of the rooms the
// room server stand-in keeps. It answers the match protocol (TezukaProtocol) with the battle-rules
// library (DorvaTor) doing every rule: the players and their active decks come from the backend's
// accounts, NorriFen sessions deal, draw and hold the quantum, DorvaTor's field controller places,
// its battle logic attacks and deals direct damage, its state machine says whose turn it is, and
// BribeRo's skill controller builds the skills it covers. DorvaTor's controllers are static, so one
// match is played at a time: a room that fills starts a new one.
using System;
using System.Collections.Generic;
using System.Linq;
using BribeRo;
using DorvaTor;
using ExitGames.Client.Photon;
using NorriFen;
using TezukaProtocol;
using TezukaProtocol.Common;
using TezukaProtocol.Data;
using TezukaProtocol.Request;

namespace GameServer
{
    internal class MatchServer
    {
        private const byte TezukaEvent = 50;

        /// <summary>The players' health at the start, as the client's own match starts it (match_GameLogic).</summary>
        private const int StartHealth = 25;

        /// <summary>Cards the player who begins is dealt; the other player gets one more (match_GameLogic.RollDiceIE).</summary>
        private const int FirstHand = 4;

        /// <summary>Object ids start here, above what the clients' own card counters (from 0) reach.</summary>
        private const int FirstObjectID = 1000;

        private readonly Server backend;
        private readonly BattleLogic logic = new BattleLogic();
        private PhotonRoom matchRoom;
        private int nextObjectID;

        /// <summary>The room server that carries the answers; it sets itself here.</summary>
        public RoomServer Rooms;

        public MatchServer(Server backend)
        {
            this.backend = backend;
        }

        /// <summary>A Join event of a room or an event raised for actor 0.</summary>
        public void Receive(PhotonRoom room, byte eventCode, Dictionary<byte, object> parameters, int sender)
        {
            try
            {
                if (eventCode == WireMessage.EventJoin)
                {
                    Joined(room, sender);
                }
                else if (eventCode == TezukaEvent)
                {
                    Answer(room, sender, Protocol.Deserialize(parameters));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("MatchServer: " + e);
            }
        }

        /// <summary>The creator gets its room confirmed; the player who fills the room its own data, and the match starts.</summary>
        private void Joined(PhotonRoom room, int actor)
        {
            string userId = room.Actors[actor].UserId;
            if (room.Actors.Count == 1)
            {
                Push(room, new CreateGame.Response(userId, true, null, null, null, null), actor);
                return;
            }
            Push(room, new SetUser.Response(true, NewPlayer(userId, actor)), actor);
            StartMatch(room);
        }

        /// <summary>Both players with their sessions and shuffled active decks, the first player drawn by lot, the hands dealt.</summary>
        private void StartMatch(PhotonRoom room)
        {
            matchRoom = room;
            nextObjectID = FirstObjectID;
            PlayerController.players.Clear();
            new PlayerController();
            new FieldController();
            new GameStateMachine();
            new ActionIdPool();
            new SkillController();
            foreach (object skill in (List<object>)Content.Parse(backend.Call("DataController.php", "function", "getAllSkills")))
            {
                SkillController.skillController.AddSkillToLibrary((Dictionary<string, object>)skill);
            }
            foreach (KeyValuePair<int, PhotonPeer> actor in room.Actors)
            {
                Player player = NewPlayer(actor.Value.UserId, actor.Key);
                player.CreateSession(StartHealth);
                PlayerController.players.Add(player);
                DealDeck(player);
            }
            FieldController.controller.InitializePlayerOneBattlefield();
            FieldController.controller.InitializePlayerTwoBattlefield();
            FieldController.controller.OnCardDefeated += FieldController.controller.AddDefeatedCard;
            string first = GameStateMachine.gameStateMachine.SetRandomFirstPlayer();
            GameStateMachine.gameStateMachine.NextState();
            // The player who begins has one quantum in the first turn, as the clients start it.
            PlayerController.controller.GetPlayerByUserID(first).GetSession().IncreaseMaxQuantum();
            PlayerController.controller.GetPlayerByUserID(first).GetSession().RefillQuantum();
            foreach (Player player in PlayerController.players)
            {
                for (int i = player.GetUserID() == first ? 1 : 0; i <= FirstHand; i++)
                {
                    player.GetSession().DrawCard();
                }
            }
        }

        /// <summary>The account as the backend gives it (getUserInfo).</summary>
        private Player NewPlayer(string userId, int actor)
        {
            Player player = new Player();
            player.SetupPlayer((Dictionary<string, object>)Content.Parse(backend.Call("UserController.php", "function", "getUserInfo", "user_id", userId)), actor);
            return player;
        }

        /// <summary>The account's active deck, each copy a card of the card library under its own object id.</summary>
        private void DealDeck(Player player)
        {
            List<object> decks = (List<object>)Content.Parse(backend.Call("DeckController.php", "function", "getUsersDecks", "user_id", player.GetUserID()));
            Dictionary<string, object> active = decks.Cast<Dictionary<string, object>>().First(d => Content.Text(d, "active") == "1");
            foreach (string copy in Content.Text(active, "cards_in_deck").Split(','))
            {
                string cardId = copy.Substring(copy.Length - 6);
                List<object> info = (List<object>)Content.Parse(backend.Call("DataController.php", "function", "getCardInfo", "card_id", cardId));
                Dictionary<string, object> cardInfo = new Dictionary<string, object>((Dictionary<string, object>)info[0]);
                cardInfo["sec_card_id"] = copy;
                Card card = new Card();
                card.SetupCard(player.GetUserID(), cardId, Card.CardType.HandCard, Card.PlacedType.Invalid, cardInfo);
                card.SetCardObjectID(nextObjectID++);
                player.GetSession().PutCardOnDeck(card);
            }
            player.GetSession().ShuffleDeck();
        }

        private void Answer(PhotonRoom room, int actor, DeserializeResult request)
        {
            string user = room.Actors[actor].UserId;
            if (request.type == typeof(SetUser))
            {
                Reply(room, actor, request, new SetUser.Response(true, NewPlayer(user, actor)));
                return;
            }
            if (request.type == typeof(OpponentDataEvent))
            {
                OpponentDataEvent.Response both = new OpponentDataEvent.Response(room.Actors.Select(a => NewPlayer(a.Value.UserId, a.Key)).ToDictionary(p => p.GetUsername(),
                    p => new OpponentData(p.GetUserID(), p.GetUsername(), p.GetAvatarID(), p.GetUserPoints(), p.GetUserTotalWins(), p.GetUserRank(), p.GetUserTotalGames())));
                Reply(room, actor, request, both);
                Push(room, both, room.Actors.Keys.ToArray());
                return;
            }
            Player player = room == matchRoom ? PlayerController.controller.GetPlayerByUserID(user) : null;
            if (player == null)
            {
                Console.Error.WriteLine("MatchServer: " + request.type + " from " + user + ", who plays no match here.");
                return;
            }
            Session session = player.GetSession();
            int[] others = room.Actors.Keys.Where(a => a != actor).ToArray();
            Player other = PlayerController.players.First(p => p != player);
            bool active = GameStateMachine.gameStateMachine.currentActivePlayer == user;
            if (request.type == typeof(RequestMatch))
            {
                List<Dictionary<string, int>> hand = session.GetCardsInHand().Select(Drawn).ToList();
                Reply(room, actor, request, new RequestMatch.Response(true, GameStateMachine.gameStateMachine.currentActivePlayer, session.GetHealth(), new RequestMatch.MatchData(user, hand)));
            }
            else if (request.type == typeof(StartGame))
            {
                Reply(room, actor, request, new StartGame.Response(true));
            }
            else if (request.type == typeof(DrawCard))
            {
                UserAction action = Protocol.DeserializeData<DrawCard>(request.data).action;
                List<UserAction> drawn = new List<UserAction>();
                action.actionValid = active && session.GetDeckCount() > 0;
                if (action.actionValid)
                {
                    drawn.Add(new UserAction(Drawn(session.DrawCard()), user) { actionValid = true });
                    Push(room, new DrawCard.Response(null, action), others);
                }
                Reply(room, actor, request, new DrawCard.Response(drawn, action));
            }
            else if (request.type == typeof(PlaceACard))
            {
                UserAction action = Protocol.DeserializeData<PlaceACard>(request.data).action;
                Card card = action.cardList.Count == 1 ? session.GetCardsInHand().Find(c => c.GetCardObjectID() == action.cardList[0]) : null;
                action.actionValid = active && card != null && card.currentCost <= session.GetQuantum()
                    && FieldController.controller.TryPlaceCard(card, new SynetroVector3(action.dropVector), action.bfContainer);
                if (action.actionValid)
                {
                    session.RemoveHandCard(card);
                    session.DecreaseQuantum(card.currentCost);
                    card.cardType = action.bfContainer == BattlefieldZoneType.Attacker ? Card.CardType.Attacker : Card.CardType.Supporter;
                    card.placedType = Card.PlacedType.Placed;
                    action.cardToDrawID = new Dictionary<string, int> { { card.GetCardID(), card.GetCardObjectID() } };
                    Push(room, new PlaceACard.Response(null, action), others);
                }
                Reply(room, actor, request, new PlaceACard.Response(null, action));
            }
            else if (request.type == typeof(Attack))
            {
                UserAction action = Protocol.DeserializeData<Attack>(request.data).action;
                Card attacker = OnField(user, action.origin);
                Card defender = OnField(other.GetUserID(), action.target);
                List<UserAction> extra = new List<UserAction>();
                if (active && attacker != null && attacker.IsReadyToUse() && (defender != null || action.target.directTarget != null))
                {
                    UserAction asked = action;
                    action = defender != null
                        ? new UserAction(asked.actionType, new ActionParticipant(asked.origin.cardID, attacker), new ActionParticipant(asked.target.cardID, defender), user)
                        : new UserAction(ActionTypes.AttackPlayer, new ActionParticipant(asked.origin.cardID, attacker), new ActionParticipant(other), user);
                    action.SetActionID(asked.actionID);
                    action.actionValid = true;
                    extra = defender != null ? logic.Attack(action) : logic.AttackPlayer(action);
                    Push(room, new Attack.Response(new Dictionary<string, List<UserAction>> { { user, extra } }, action), others);
                }
                Reply(room, actor, request, new Attack.Response(new Dictionary<string, List<UserAction>> { { user, extra } }, action));
            }
            else if (request.type == typeof(UseASkill))
            {
                UserAction action = Protocol.DeserializeData<UseASkill>(request.data).action;
                SkillStruct asked = action.target.skillStruct;
                Skill skill = SkillController.skillController.GetSkill(asked.skillID);
                // A skill card is played from the hand: its cost is paid and it goes, and the
                // opponent learns which card it was.
                Card skillCard = session.GetCardsInHand().Find(c => c.GetCardObjectID() == asked.originObjectID);
                bool affordable = skillCard == null || skillCard.currentCost <= session.GetQuantum();
                SkillStruct made = null;
                try
                {
                    made = active && skill != null && affordable ? SkillController.skillController.CreateSkillStruct(asked.skillID, user, asked.objectiveObjectID, asked.originObjectID) : null;
                }
                catch (Exception e)
                {
                    // A skill that DorvaTor cannot build from what was asked is refused as well.
                    Console.Error.WriteLine("MatchServer: skill " + asked.skillID + " not built: " + e.Message);
                }
                action.actionValid = made != null && made.valid;
                if (action.actionValid && skill.skillType == SkillType.DirectDamage)
                {
                    logic.DealDirectDamage(made, user);
                }
                if (action.actionValid && skillCard != null)
                {
                    session.RemoveHandCard(skillCard);
                    session.DecreaseQuantum(skillCard.currentCost);
                    action.cardToDrawID = new Dictionary<string, int> { { skillCard.GetCardID(), skillCard.GetCardObjectID() } };
                }
                // A refused skill is answered under the skill that was asked, which the user's screen cancels.
                action.target.skillStruct = action.actionValid ? made : asked;
                if (action.actionValid)
                {
                    Push(room, new UseASkill.Response(null, action), others);
                }
                Reply(room, actor, request, new UseASkill.Response(null, action));
            }
            else if (request.type == typeof(Mulligan))
            {
                List<Card> back = Protocol.DeserializeData<Mulligan>(request.data).mulliganCardObjectIDs.Select(id => session.GetCardsInHand().Find(c => c.GetCardObjectID() == id)).ToList();
                bool valid = !back.Contains(null) && back.Distinct().Count() == back.Count && back.Count <= session.GetDeckCount();
                List<UserAction> newCards = new List<UserAction>();
                if (valid)
                {
                    back.ForEach(session.RemoveHandCard);
                    back.ForEach(c => newCards.Add(new UserAction(Drawn(session.DrawCard()), user)));
                    session.PutCardsAtDeckEnd(back, true);
                }
                Reply(room, actor, request, new Mulligan.Response(valid, newCards));
            }
            else if (request.type == typeof(PhaseDone))
            {
                UserAction action = Protocol.DeserializeData<PhaseDone>(request.data).action;
                action.actionValid = action.actionType == ActionTypes.EndTurn && GameStateMachine.gameStateMachine.NextTurn(user);
                string next = GameStateMachine.gameStateMachine.currentActivePlayer;
                Reply(room, actor, request, new PhaseDone.Response(next, null, action, user, session.GetQuantum(), session.GetMaxQuantum(),
                    other.GetUserID(), other.GetSession().GetQuantum(), other.GetSession().GetMaxQuantum()));
                if (action.actionValid)
                {
                    // Each side's quantum as the turn ends; the player whose turn begins gets one more, refilled.
                    Push(room, new PhaseDone.Response(next, null, action, other.GetUserID(), other.GetSession().GetQuantum(), other.GetSession().GetMaxQuantum(),
                        user, session.GetQuantum(), session.GetMaxQuantum()), others);
                    other.GetSession().IncreaseMaxQuantum();
                    other.GetSession().RefillQuantum();
                }
            }
        }

        /// <summary>A card of the player's side of the field that the participant names by object id, still standing.</summary>
        private static Card OnField(string userId, ActionParticipant participant)
        {
            int? id = participant == null ? null : participant.cardID ?? (participant.cardObj == null ? (int?)null : participant.cardObj.GetCardObjectID());
            return FieldController.controller.GetUserCards(userId).Find(c => c.GetCardObjectID() == id && c.currentHealth > 0);
        }

        /// <summary>A card that enters a hand, as the client takes it: its owned copy (security id and card id) and its object id.</summary>
        private static Dictionary<string, int> Drawn(Card card)
        {
            return new Dictionary<string, int> { { card.GetCardSecID() + card.GetCardID(), card.GetCardObjectID() } };
        }

        /// <summary>The answer to a player's request, under its id.</summary>
        private void Reply(PhotonRoom room, int actor, DeserializeResult request, object response)
        {
            Rooms.RaiseEvent(room, TezukaEvent, Protocol.Serialize(TezukaEvents.EventOrigin.Client, (int)request.id, "server", response).dictionary, actor);
        }

        /// <summary>A server event to the given actors.</summary>
        private void Push(PhotonRoom room, object response, params int[] actors)
        {
            Rooms.RaiseEvent(room, TezukaEvent, Protocol.Serialize(TezukaEvents.EventOrigin.Server, 0, "server", response).dictionary, actors);
        }
    }
}
