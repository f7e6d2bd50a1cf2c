/*
 * Runs the library's battle rules directly on shared singletons: players and sessions, both
 * battlefields, cards built from server-style dictionaries, attacks, direct and zone damage,
 * turns, phases, timed card modifiers and defeat. The constructor clears the static player list
 * and creates fresh controller, state machine, action pool and skill instances. It then adds two
 * players with twenty health and sets up both battlefields, so every test starts from the same
 * state. NewCard turns plain values into the dictionary SetupCard reads, and Place puts a card in
 * a zone and readies it. The AttackOn overloads wrap a card-on-card or card-on-player attack as a
 * UserAction for BattleLogic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BribeRo;
using DorvaTor;
using NorriFen;
using Xunit;

namespace BriteVel.Tests.Library
{
    // The client assembly holds global copies of these library types; the library's own are meant.
    using ActionParticipant = DorvaTor.ActionParticipant;
    using ActionTypes = DorvaTor.ActionTypes;
    using SkillStruct = BribeRo.SkillStruct;
    using UserAction = DorvaTor.UserAction;

    /// <summary>
    /// J17: the battle rules as the match server joins them: players and sessions, both
    /// battlefields, cards set up from server data, attacks, direct damage, turns and phases.
    /// </summary>
    public class BattleRulesTests
    {
        private readonly Player one;
        private readonly Player two;
        private readonly BattleLogic logic = new BattleLogic();
        /// <summary>
        /// Object IDs start at 1 and rise with each card NewCard makes, so every card in a test has
        /// its own ID for attack participants and lookups.
        /// </summary>
        private int nextObjectID = 1;

        public BattleRulesTests()
        {
            // The players list is static and would otherwise keep players from earlier tests.
            // Clearing it leaves only the two players added below.
            PlayerController.players.Clear();
            new PlayerController();
            new FieldController();
            new GameStateMachine();
            new ActionIdPool();
            new SkillController();
            one = NewPlayer("11", "alice");
            two = NewPlayer("22", "bob");
            FieldController.controller.InitializePlayerOneBattlefield();
            FieldController.controller.InitializePlayerTwoBattlefield();
        }

        private static Player NewPlayer(string id, string name)
        {
            Player player = new Player();
            // The user ID is passed as text and as its parsed integer, so IDs must be numeric.
            // CreateSession(20) gives the twenty health that the damage checks count down from.
            player.SetupPlayer(new Dictionary<string, object> { { "user_id", id }, { "username", name }, { "rank", "3" }, { "c_value", "50" } }, int.Parse(id));
            player.CreateSession(20);
            PlayerController.players.Add(player);
            return player;
        }

        private Card NewCard(Player owner, string cardID, int attack, int hp, Card.CardType type = Card.CardType.Attacker, string extraKey = null)
        {
            // Every value is a string, as SetupCard reads it. The secondary ID is abcdef plus the
            // card ID, yet the first test expects cardSecID to read abcdef alone.
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "card_id", cardID }, { "sec_card_id", "abcdef" + cardID }, { "name", "card " + cardID },
                { "attack_value", attack.ToString() }, { "hp_value", hp.ToString() }, { "cost", "2" },
                { "gauge_meter", "3" }, { "faction", "2" }, { "race_type", "Beast" }, { "rarity", "1" },
                { "zone", "1" }, { "summon_id", "-1" }, { "defeat_id", "-1" }, { "special_id", "-1" }, { "support_id", "-1" },
                { "skill_event_type", "-1" }, { "is_artefact", "0" }
            };
            // Adds one extra flag with value "1", such as is_juggernaught or is_immortal, to
            // switch on that card skill.
            if (extraKey != null)
            {
                info[extraKey] = "1";
            }
            Card card = new Card();
            card.SetupCard(info, owner.GetUserID(), Card.PlacedType.Placed, type);
            card.SetCardObjectID(nextObjectID++);
            return card;
        }

        private Card Place(Player owner, string cardID, int attack, int hp, BattlefieldZoneType zone = BattlefieldZoneType.Attacker, string extraKey = null)
        {
            // The Attacker zone makes an attacker card and any other zone a supporter. Placement
            // must succeed, and the card is readied afterwards so it can act in the same turn.
            Card card = NewCard(owner, cardID, attack, hp, zone == BattlefieldZoneType.Attacker ? Card.CardType.Attacker : Card.CardType.Supporter, extraKey);
            Assert.True(FieldController.controller.TryPlaceCard(card, new SynetroVector3("0"), zone));
            card.SetCardReady(true);
            return card;
        }

        private static UserAction AttackOn(Card attacker, Card defender)
        {
            // Both overloads name the attacker's owner as the acting user. The player overload
            // wraps the defending player with no object ID.
            return new UserAction(ActionTypes.AttackCardAttacker, new ActionParticipant(attacker.GetCardObjectID(), attacker), new ActionParticipant(defender.GetCardObjectID(), defender), attacker.cardOwnerID);
        }

        private static UserAction AttackOn(Card attacker, Player defender)
        {
            return new UserAction(ActionTypes.AttackPlayer, new ActionParticipant(attacker.GetCardObjectID(), attacker), new ActionParticipant(defender), attacker.cardOwnerID);
        }

        [Fact]
        public void AMatchRunsThroughTheRules()
        {
            Card mine = Place(one, "FE0001", 3, 5);
            Card theirs = Place(two, "FE0002", 2, 4);
            Assert.Equal(2, FieldController.controller.GetUserCards("11").Count + FieldController.controller.GetUserCards("22").Count);
            Assert.Equal(Card.RaceType.Beast, mine.race);
            Assert.Equal(3, mine.currentGaugeMeterMax);
            Assert.Equal("abcdef", mine.cardSecID);

            // A 3/5 card attacks a 2/4 card. Each loses the other's attack, leaving 3 and 1
            // health, with no follow-up actions, and the attacker is spent for the turn.
            List<UserAction> extra = logic.Attack(AttackOn(mine, theirs));
            Assert.Empty(extra);
            Assert.Equal(3, mine.currentHealth);
            Assert.Equal(1, theirs.currentHealth);
            Assert.False(mine.IsReadyToUse());

            // The 2-attack card hits player one directly, taking twenty health to 18.
            logic.AttackPlayer(AttackOn(theirs, one));
            Assert.Equal(18, one.GetSession().GetHealth());

            // Skill 1 with value 4 must be in the library before use. Target -101 hits the
            // opposing player, taking player two from 20 to 16. Aiming at the card instead takes
            // its last 1 health to 0.
            SkillController.skillController.AddSkillToLibrary(new Dictionary<string, object> { { "skill_id", "1" }, { "skill_value", "4" }, { "skill_type", "6" } });
            logic.DealDirectDamage(new SkillStruct(1, mine.GetCardObjectID(), -101), "11");
            Assert.Equal(16, two.GetSession().GetHealth());
            logic.DealDirectDamage(new SkillStruct(1, mine.GetCardObjectID(), theirs.GetCardObjectID()), "11");
            Assert.Equal(0, theirs.currentHealth);

            GameStateMachine states = GameStateMachine.gameStateMachine;
            string first = states.SetRandomFirstPlayer();
            string second = first == "11" ? "22" : "11";
            // Only the first player can end the turn. A call from the other returns false, and the
            // true call hands the turn over and counts turn 1.
            Assert.False(states.NextTurn(second));
            Assert.True(states.NextTurn(first));
            Assert.Equal(second, states.currentActivePlayer);
            Assert.Equal(1, states.currentTurn);
            GameStateMachine.GameStates[] phases = new GameStateMachine.GameStates[5];
            // Five NextState calls walk the phases in order: first draw, mulligan, main, energy
            // and draw.
            for (int i = 0; i < phases.Length; i++)
            {
                states.NextState();
                phases[i] = states.currentGameState;
            }
            Assert.Equal(new[] { GameStateMachine.GameStates.FirstDrawPhase, GameStateMachine.GameStates.Mulligan, GameStateMachine.GameStates.MainPhase, GameStateMachine.GameStates.EnergyPhase, GameStateMachine.GameStates.DrawPhase }, phases);

            Session session = one.GetSession();
            // Six deck cards get attacks 0 through 5 and health 1 through 6. After the shuffle one
            // is drawn, leaving five.
            for (int i = 0; i < 6; i++)
            {
                session.PutCardOnDeck(NewCard(one, "FE01" + i, i, i + 1));
            }
            session.ShuffleDeck();
            Assert.Equal(6, session.GetDeckCount());
            Card top = session.GetTopCard();
            Assert.Same(top, session.DrawCard());
            Assert.True(session.IsCardInHand(top.GetCardObjectID()));
            Assert.Equal(5, session.GetDeckCount());
            // Only the cards with attack 3, 4 and 5 exceed 2. If the drawn card was one of them,
            // two remain in the deck, otherwise three. The repeated query returns the same count,
            // so filtering leaves the deck unchanged.
            List<Card> strong = session.GetCardsFromDeck(Card.Equality.Greater, Card.FilterTypes.DMG, 2);
            Assert.Equal(top.originAttack > 2 ? 2 : 3, strong.Count);
            Assert.All(strong, c => Assert.True(c.originAttack > 2));
            Assert.Equal(strong.Count, session.GetCardsFromDeck(Card.Equality.Greater, Card.FilterTypes.DMG, 2).Count);
            session.PutToGraveyard(theirs);
            // The defeated card has 0 current health, yet the HP filter for 4 finds it, so the
            // graveyard lookup compares against its original health.
            Assert.Same(theirs, session.GetCardFromGraveyard(Card.CardType.Attacker, Card.Equality.Equals, Card.FilterTypes.HP, 4));
            Assert.Same(theirs, session.GetFirstCardFromGraveyardByRace(Card.RaceType.Beast));
        }

        [Fact]
        public void CardModsAndStunRevertWhenTheirTurnComes()
        {
            Card card = Place(one, "FE0003", 5, 7);
            // Starting from 5 attack, a buff of 2 and a debuff of 3 leave 4. The check at turn 2
            // removes the buff, giving 2, and the check at turn 3 removes the debuff, giving 5.
            card.AttackBuff(2, 1, 1);
            card.AttackDebuff(3, 1, 2);
            Assert.Equal(4, card.currentAttack);
            card.CheckResetCardMod(2);
            Assert.Equal(2, card.currentAttack);
            card.CheckResetCardMod(3);
            Assert.Equal(5, card.currentAttack);

            // Health set to one returns to the full 7 at the turn-4 check.
            card.SetHpToOne(3);
            Assert.Equal(1, card.currentHealth);
            card.CheckResetCardMod(4);
            Assert.Equal(7, card.currentHealth);

            // Ownership passes to player two and returns at the turn-5 check. The stun from turn 4
            // counts as next-turn only for turn 5, still holds after turn 5, and clears at turn 6,
            // leaving no modifiers.
            card.OwnerChange("22", 4, 1);
            Assert.Equal("22", card.cardOwnerID);
            card.Stun(4);
            Assert.True(card.IsStunned());
            Assert.False(card.IsStunnedNextTurn(4));
            Assert.True(card.IsStunnedNextTurn(5));
            card.CheckResetCardMod(5);
            Assert.Equal("11", card.cardOwnerID);
            Assert.True(card.IsStunned());
            card.CheckResetCardMod(6);
            Assert.False(card.IsStunned());
            Assert.False(card.HasCardMods());
        }

        [Fact]
        public void SpecialAttackersQueueTheirSkillWithoutACallback()
        {
            Card twice = Place(one, "FE0063", 1, 9);
            Card bonus = Place(one, "FE0138", 2, 9);
            Card target = Place(two, "FE0004", 0, 9);
            twice.doubleAttack = true;

            // With doubleAttack, the first attack queues one action carrying skill 24 and leaves
            // the card ready. The second queues nothing and spends the card.
            List<UserAction> first = logic.Attack(AttackOn(twice, target));
            Assert.Equal(24, Assert.Single(first).target.skillStruct.skillID);
            Assert.True(twice.IsReadyToUse());
            Assert.Empty(logic.Attack(AttackOn(twice, target)));
            Assert.False(twice.IsReadyToUse());

            // This 2-attack card queues skill 22, and player two still drops from 20 to 17.
            List<UserAction> hit = logic.AttackPlayer(AttackOn(bonus, two));
            Assert.Equal(22, Assert.Single(hit).target.skillStruct.skillID);
            Assert.Equal(17, two.GetSession().GetHealth());
        }

        [Fact]
        public void JuggernautOverflowReachesThePlayerOnlyThroughASupporter()
        {
            Card jugger = Place(one, "FE0005", 7, 9, extraKey: "is_juggernaught");
            Card supporter = Place(two, "FE0006", 1, 4, BattlefieldZoneType.Supporter);
            Card attacker = Place(two, "FE0007", 1, 4);
            // The 7-attack juggernaut exceeds the 4-health attacker by 3, yet the player stays at
            // 20. It is readied again because that attack spent it. The same overflow against the
            // supporter does reach the player, taking 20 to 17.
            logic.Attack(AttackOn(jugger, attacker));
            Assert.Equal(20, two.GetSession().GetHealth());
            jugger.SetCardReady(true);
            logic.Attack(AttackOn(jugger, supporter));
            Assert.Equal(17, two.GetSession().GetHealth());
            // The is_immortal flag sets the Immortal skill on a card that was never placed.
            Assert.True(NewCard(one, "FE0008", 1, 1, extraKey: "is_immortal").HasCardSkill(Card.CardSkillType.Immortal));
        }

        [Fact]
        public void ADefeatedCardGoesToItsOwnersGraveyard()
        {
            Card card = Place(two, "FE0009", 1, 3);
            List<UserAction> reported = null;
            card.OnDefeated += (actions, shatter) => reported = actions;
            Card defeated = null;
            FieldController.controller.OnCardDefeated += c => defeated = c;
            // Five damage to a 3-health card stops at 0 and fires both events. OnDefeated reports
            // one DestroyCard action, and the card lands in player two's graveyard.
            card.DecreaseHealth(5);
            Assert.Equal(0, card.currentHealth);
            Assert.Same(card, defeated);
            Assert.Equal(ActionTypes.DestroyCard, Assert.Single(reported).actionType);
            Assert.Contains(card, two.GetSession().graveyard);
        }

        [Fact]
        public void ZoneDamageHitsEveryCardOfTheZone()
        {
            Card a = Place(two, "FE0010", 1, 3);
            Card b = Place(two, "FE0011", 1, 6);
            Card safe = Place(two, "FE0012", 1, 6, BattlefieldZoneType.Supporter);
            SkillController.skillController.AddSkillToLibrary(new Dictionary<string, object> { { "skill_id", "21" }, { "skill_value", "4" } });
            // Skill 21 with value 4 aimed at -202 hits the opposing attacker zone. The 3-health
            // card falls to 0 and the 6-health one to 2, while the supporter keeps 6.
            logic.DealDirectDamage(new SkillStruct(21, -1, -202), "11");
            Assert.Equal(0, a.currentHealth);
            Assert.Equal(2, b.currentHealth);
            Assert.Equal(6, safe.currentHealth);
            Assert.Null(FieldController.controller.GetRandomCardWithHealth(1, two));
        }

        [Fact]
        public void AFullZoneAndAnEmptyDeckRefuse()
        {
            // Five attackers fill the zone, so a sixth placement is refused.
            for (int i = 0; i < 5; i++)
            {
                Place(one, "FE002" + i, 1, 1);
            }
            Assert.False(FieldController.controller.TryPlaceCard(NewCard(one, "FE0030", 1, 1), new SynetroVector3("0"), BattlefieldZoneType.Attacker));
            // Player two's deck was never filled, so the top card is null and a draw throws
            // InvalidOperationException.
            Session session = two.GetSession();
            Assert.Null(session.GetTopCard());
            Assert.Throws<InvalidOperationException>(() => session.DrawCard());
        }
    }
}
