using System.Collections.Generic;
using System.Linq;
using NorriFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J8 single-player match: from a stage on the menu's map into the game scene, played by
    /// touch through the engine stand-in against the AI, as the start joins it.
    /// </summary>
    public class MatchTests
    {
        private static match_FieldController Field
        {
            get { return match_FieldController.fieldController; }
        }

        private static match_Session Me
        {
            get { return all_PlayerController.localPlayer.GetSessionInfo(); }
        }

        private static int AiHealth
        {
            get { return all_PlayerController.opponentPlayer.GetSessionInfo().GetHealth(); }
        }

        /// <summary>From the menu, the first stage's battle: its conversation, the panel's animation, the game scene.</summary>
        private static void ToBattle()
        {
            Menu.Enter();
            Game.Type("all_StageDataController.SetLastStageLocal 0");
            Game.Type("all_StageDataController.PlayStage");
            Game.Type("menu_ConversationController.EndConversation");
            Game.Type("menu_AnimateProfilePanel.ChangeScene");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "GameScene"));
            Game.Settle();
        }

        /// <summary>The dice decide who starts; the mulligan keeps the hand. The seed fixes dice, shuffles and the AI's choices.</summary>
        private static void Start(int seed)
        {
            UnityEngine.Random.InitState(seed);
            Session.rnd = new System.Random(seed);
            Game.Type("match_GameLogic.RollDice");
            Assert.True(Game.Until(() => match_GameStateMachine.currentGameState == GameStates.Mulligan));
            Game.Type("match_MulliganBtn.PerformMulligan");
        }

        /// <summary>Waits for the local player's main phase with nothing left in the action queue.</summary>
        private static bool MyTurn()
        {
            return Game.Until(() => match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer
                && match_GameStateMachine.currentGameState == GameStates.MainPhase
                && ActionController.controller.currentAction == null && ActionController.controller.currentActionList.Count == 0);
        }

        /// <summary>An enemy unit when there is one, else the enemy's profile.</summary>
        private static GameObject EnemyTarget(bool defendersOnly)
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
        /// summon's target tapped), each ready attacker dragged onto a defender or the enemy.
        /// </summary>
        private static void PlayTurn()
        {
            foreach (match_CardHand card in Me.listOfCardsInHand.ToArray())
            {
                if (card.card.currentCost <= Me.GetQuantum())
                {
                    BfCardContainer row = card.card.allowedZone == Card.Zone.SupportZone ? Field.playerSupporterLine : Field.playerAttackerLine;
                    Game.Drag(card.gameObject, row.gameObject);
                    if (Game.Until(() => match_GameLogic.GameLogic.lookingForTarget, 300))
                    {
                        Game.Tap(EnemyTarget(false));
                    }
                }
            }
            foreach (match_CardBattlefield unit in Field.playerAttackerLine.GetCards().ToArray())
            {
                if (unit.card.IsReadyToUse() && !unit.card.IsStunned())
                {
                    Game.Drag(unit.gameObject, EnemyTarget(true));
                }
            }
        }

        [Fact]
        public void AStageBattleIsPlayedAgainstTheAiAndSurrenderEndsItWithItsStatistics()
        {
            ToBattle();
            Assert.Equal(15, AiHealth);
            Start(1);
            int placed = 0;
            int aiUnits = 0;
            for (int turn = 0; turn < 8 && (placed == 0 || AiHealth == 15 || aiUnits == 0); turn++)
            {
                Assert.True(MyTurn(), "the AI's turn did not end");
                aiUnits = System.Math.Max(aiUnits, Field.enemyAttackerLine.GetCards().Count + Field.enemySupporterLine.GetCards().Count);
                int before = Field.GetListOfPlayerCardsOnBattlefield().Count;
                PlayTurn();
                placed += Field.GetListOfPlayerCardsOnBattlefield().Count - before;
                Game.Type("match_TurnController.EndTurnButton");
                Assert.True(Game.Until(() => match_GameStateMachine.currentActivePlayer != all_PlayerController.localPlayer));
            }
            Assert.True(placed > 0 && aiUnits > 0 && AiHealth < 15);

            Assert.True(MyTurn());
            Game.Type("match_UiController.SurrenderButton");
            Assert.Equal(GameStates.EndGame, match_GameStateMachine.currentGameState);
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "MenuScene"));
            Assert.Equal("1", Menu.Account("total_games"));
            Assert.Equal("0", Menu.Account("total_wins"));
        }
    }
}
