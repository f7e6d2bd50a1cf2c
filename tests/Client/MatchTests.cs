using System.Collections.Generic;
using System.Linq;
using NorriFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// The way into a single-player match that the match's tests share, and a turn played as a
    /// player plays it, by touch through the engine stand-in.
    /// </summary>
    public static class Match
    {
        public static match_FieldController Field
        {
            get { return match_FieldController.fieldController; }
        }

        public static match_Session Me
        {
            get { return all_PlayerController.localPlayer.GetSessionInfo(); }
        }

        public static int AiHealth
        {
            get { return all_PlayerController.opponentPlayer.GetSessionInfo().GetHealth(); }
        }

        /// <summary>From the menu, a stage's battle (the first one's by default): its conversation, the panel's animation, the game scene.</summary>
        public static void ToBattle(int stage = 0)
        {
            Menu.Enter();
            FromMenuToBattle(stage);
        }

        public static void FromMenuToBattle(int stage)
        {
            Game.Type("all_StageDataController.SetLastStageLocal " + stage);
            Game.Type("all_StageDataController.PlayStage");
            Game.Type("menu_ConversationController.EndConversation");
            Game.Type("menu_AnimateProfilePanel.ChangeScene");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "GameScene"));
            Game.Settle();
        }

        /// <summary>The dice decide who starts; the mulligan keeps the hand. The seed fixes dice, shuffles and the AI's choices.</summary>
        public static void Start(int seed)
        {
            UnityEngine.Random.InitState(seed);
            Session.rnd = new System.Random(seed);
            Game.Type("match_GameLogic.RollDice");
            Assert.True(Game.Until(() => match_GameStateMachine.currentGameState == GameStates.Mulligan));
            Game.Type("match_MulliganBtn.PerformMulligan");
        }

        /// <summary>Waits for the local player's main phase with nothing left in the action queue.</summary>
        public static bool MyTurn()
        {
            return Game.Until(() => match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer
                && match_GameStateMachine.currentGameState == GameStates.MainPhase
                && ActionController.controller.currentAction == null && ActionController.controller.currentActionList.Count == 0);
        }

        /// <summary>An enemy unit when there is one, else the enemy's profile.</summary>
        public static GameObject EnemyTarget(bool defendersOnly)
        {
            List<match_CardBattlefield> units = Field.enemySupporterLine.GetCards().Where(c => c.card.IsReadyToDefend() && !c.card.IsStunned()).ToList();
            if (!defendersOnly)
            {
                units.AddRange(Field.enemyAttackerLine.GetCards());
                units.AddRange(Field.enemySupporterLine.GetCards());
            }
            return units.Count > 0 ? units[0].gameObject : GameObject.Find("EnemyProfile");
        }

        /// <summary>
        /// One turn as a player plays it: each card the quantum pays for dragged to its row (and a
        /// summon's target tapped) or, a skill card, onto an enemy unit or the enemy, then each
        /// ready attacker dragged onto a defender or the enemy.
        /// </summary>
        public static void PlayTurn(bool attack = true)
        {
            foreach (match_CardHand card in Me.listOfCardsInHand.ToArray())
            {
                if (card.card.currentCost <= Me.GetQuantum())
                {
                    BfCardContainer row = card.card.allowedZone == Card.Zone.SupportZone ? Field.playerSupporterLine : Field.playerAttackerLine;
                    Game.Drag(card.gameObject, card.isArtefact ? EnemyTarget(false) : row.gameObject);
                    if (Game.Until(() => match_GameLogic.GameLogic.lookingForTarget, 300))
                    {
                        Game.Tap(EnemyTarget(false));
                    }
                }
            }
            foreach (match_CardBattlefield unit in Field.playerAttackerLine.GetCards().ToArray())
            {
                if (attack && unit.card.IsReadyToUse() && !unit.card.IsStunned())
                {
                    Game.Drag(unit.gameObject, EnemyTarget(true));
                }
            }
        }
    }

    /// <summary>
    /// J8 single-player match: from a stage on the menu's map into the game scene, played
    /// against the AI, as the start joins it.
    /// </summary>
    public class MatchTests
    {
        private static void EndTurn()
        {
            Game.Type("match_TurnController.EndTurnButton");
            Assert.True(Game.Until(() => match_GameStateMachine.currentActivePlayer != all_PlayerController.localPlayer));
        }

        [Fact]
        public void AStageBattleIsPlayedAgainstTheAiAndSurrenderEndsItWithItsStatistics()
        {
            Match.ToBattle();
            Assert.Equal(15, Match.AiHealth);
            Match.Start(1);
            int placed = 0;
            int aiUnits = 0;
            for (int turn = 0; turn < 8 && (placed == 0 || Match.AiHealth == 15 || aiUnits == 0); turn++)
            {
                Assert.True(Match.MyTurn(), "the AI's turn did not end");
                aiUnits = System.Math.Max(aiUnits, Match.Field.enemyAttackerLine.GetCards().Count + Match.Field.enemySupporterLine.GetCards().Count);
                int before = Match.Field.GetListOfPlayerCardsOnBattlefield().Count;
                Match.PlayTurn();
                placed += Match.Field.GetListOfPlayerCardsOnBattlefield().Count - before;
                EndTurn();
            }
            Assert.True(placed > 0 && aiUnits > 0 && Match.AiHealth < 15);

            Assert.True(Match.MyTurn());
            Game.Type("match_UiController.SurrenderButton");
            Assert.Equal(GameStates.EndGame, match_GameStateMachine.currentGameState);
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "MenuScene"));
            Assert.Equal("1", Menu.Account("total_games"));
            Assert.Equal("0", Menu.Account("total_wins"));

            // The next match hears each action once: quantum still grows by one a turn.
            Match.FromMenuToBattle(0);
            Match.Start(1);
            Assert.True(Match.MyTurn());
            int quantum = Match.Me.GetQuantum();
            EndTurn();
            Assert.True(Match.MyTurn());
            Assert.Equal(quantum + 1, Match.Me.GetQuantum());
        }

        [Fact]
        public void TheAiAtNoHealthLosesAndTheDemoAsksForTheSubscriptionInsteadOfTheGameOverScreen()
        {
            Match.ToBattle();
            Match.Start(1);
            Assert.True(Match.MyTurn());
            match_GameLogic.GameLogic.DecreaseEnemyHealth(Match.AiHealth, true);
            Assert.True(match_GameLogic.GameLogic.IsGameOver());
            Assert.Same(all_PlayerController.localPlayer, match_GameLogic.GameLogic.GetWinner());
            Assert.True(match_UiController.controller.subscriptionPanel.activeSelf);
            Assert.NotEqual(GameStates.EndGame, match_GameStateMachine.currentGameState);
        }

        [Fact]
        public void QuantumGrowsByOneEachTurnAndACardDrawnIntoAFullHandIsDiscarded()
        {
            Match.ToBattle();
            Match.Start(1);
            int hand = 0;
            int deck = 0;
            bool full = false;
            for (int turn = 1; turn <= 5; turn++)
            {
                Assert.True(Match.MyTurn());
                Assert.Equal(turn, Match.Me.GetMaxQuantum());
                Assert.Equal(turn, Match.Me.GetQuantum());
                if (hand == Match.Me.maxCardsInHand)
                {
                    full = true;
                    Assert.Equal(hand, Match.Me.GetHandCount());
                    Assert.Equal(deck - 1, Match.Me.GetDeckCount());
                }
                hand = Match.Me.GetHandCount();
                deck = Match.Me.GetDeckCount();
                EndTurn();
            }
            Assert.True(full);
        }

        /// <summary>
        /// Stage 3's warden plays FE0138, whose skill 22 is not cast against the AI, and attacks
        /// with it and with an attacker after it: the AI's turn still ends, every time, up to the
        /// end of the match.
        /// </summary>
        [Fact]
        public void TheAisTurnEndsAfterAnAttackByAUnitWhoseSkillIsNotCastAgainstTheAi()
        {
            Match.ToBattle(3);
            Match.Start(5);
            bool both = false;
            for (int turn = 0; turn < 20 && !match_GameLogic.GameLogic.IsGameOver(); turn++)
            {
                Assert.True(Match.MyTurn() || match_GameLogic.GameLogic.IsGameOver(), "the AI's turn did not end");
                List<match_CardBattlefield> row = Match.Field.enemyAttackerLine.GetCards();
                both |= row.Count > 1 && row[0].card.GetCardID() == "FE0138";
                Match.PlayTurn();
                Game.Type("match_TurnController.EndTurnButton");
            }
            Assert.True(both && match_GameLogic.GameLogic.IsGameOver());
        }

        /// <summary>
        /// A skill card dropped on the player's own attackers' row misses: it stays in the hand, the
        /// quantum is kept. Cast then in the same turn on an enemy unit that it kills, it leaves the
        /// player's input on once it has played, and an attack by drag after it lands.
        /// </summary>
        [Fact]
        public void ASkillCardDroppedOnTheOwnRowStaysInTheHandAndTheTurnGoesOn()
        {
            Match.ToBattle(3);
            Match.Start(7);
            for (int turn = 0; turn < 8; turn++)
            {
                Assert.True(Match.MyTurn());
                match_CardHand skill = Match.Me.listOfCardsInHand.FirstOrDefault(c => c.isArtefact && c.card.currentCost <= Match.Me.GetQuantum());
                match_CardBattlefield attacker = Match.Field.playerAttackerLine.GetCards().FirstOrDefault(c => c.card.IsReadyToUse() && !c.card.IsStunned());
                int damage = skill == null ? 0 : all_SkillController.Skillcontroller.GetSkill(skill.card.GetCardSkill(Card.CardSkillType.Summon).skillID).GetSkillValue();
                match_CardBattlefield enemy = Match.Field.enemyAttackerLine.GetCards().Concat(Match.Field.enemySupporterLine.GetCards()).FirstOrDefault(c => c.card.currentHealth <= damage);
                if (attacker != null && enemy != null)
                {
                    int quantum = Match.Me.GetQuantum();
                    Game.Drag(skill.gameObject, Match.Field.playerAttackerLine.gameObject);
                    Assert.Contains(skill, Match.Me.listOfCardsInHand);
                    Assert.Equal(quantum, Match.Me.GetQuantum());
                    Game.Drag(skill.gameObject, enemy.gameObject);
                    Assert.DoesNotContain(skill, Match.Me.listOfCardsInHand);
                    Assert.True(Game.Until(() => !all_SkillController.Skillcontroller.IsAnimating()) && Match.MyTurn());
                    Game.Drag(attacker.gameObject, Match.EnemyTarget(true));
                    Assert.False(attacker.card.IsReadyToUse());
                    return;
                }
                Match.PlayTurn();
                EndTurn();
            }
            Assert.Fail("no turn had a skill card, a ready attacker and an enemy unit the skill kills");
        }

        [Fact]
        public void AReadyDefenderTurnsAnAttackOnThePlayerAwayUntilItIsAttackedItself()
        {
            Match.ToBattle();
            Match.Start(1);
            for (int turn = 0; turn < 8; turn++)
            {
                Assert.True(Match.MyTurn());
                match_CardBattlefield attacker = Match.Field.playerAttackerLine.GetCards().FirstOrDefault(c => c.card.IsReadyToUse() && !c.card.IsStunned());
                GameObject defender = Match.EnemyTarget(true);
                if (attacker != null && defender.name != "EnemyProfile")
                {
                    int health = Match.AiHealth;
                    int defence = defender.GetComponent<match_CardBattlefield>().card.currentHealth;
                    Game.Drag(attacker.gameObject, GameObject.Find("EnemyProfile"));
                    Assert.Equal(health, Match.AiHealth);
                    Assert.True(attacker.card.IsReadyToUse());
                    Game.Drag(attacker.gameObject, defender);
                    Assert.True(defender == null || defender.GetComponent<match_CardBattlefield>().card.currentHealth < defence);
                    Assert.Equal(health, Match.AiHealth);
                    return;
                }
                Match.PlayTurn(false);
                EndTurn();
            }
            Assert.Fail("no turn had a ready attacker against a ready defender");
        }
    }
}
