using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J7 campaign map: locations, markers and links drawn from the player's progress, a stage
    /// played through its conversations up to the battle, cleared, the next one open, and the last
    /// stage kept for the next login. The match itself is J8's; its result is reported as the
    /// match reports it.
    /// </summary>
    public class MapTests
    {
        private static Button[] Markers()
        {
            return Object.FindObjectsOfType<Button>().Where(b => b.name == "Level_gmobj(Clone)").ToArray();
        }

        private static Text Conversation
        {
            get { return menu_ConversationController.ConversatioController.textField; }
        }

        private static bool Shows(string phrase)
        {
            return Game.Until(() => Conversation.text == phrase, 500);
        }

        /// <summary>The match won, as the match reports it, and its return to the menu.</summary>
        private static void WinTheBattle()
        {
            Game.Type("all_StageDataController.LastBattleWon");
            Game.Type("all_SceneController.ChangeToScene MenuScene");
            Game.Until(() => SceneManager.GetActiveScene().name == "MenuScene" && all_MapController.Mapmanager != null);
            Game.Settle();
        }

        private static string StageStatus()
        {
            return Game.Post("DataController.php", "function", "getUserStageInfo", "user_id", all_PlayerController.localPlayer.GetUserID());
        }

        [Fact]
        public void AStageIsPlayedThroughItsConversationsToTheBattleAndClearedOpensTheNext()
        {
            Menu.Enter();
            Button marker = Markers().Single();
            Assert.Equal(new Vector3(120, 80, 0), marker.transform.localPosition);
            Assert.Equal(new Vector3(120, 80, 0), all_MapController.Mapmanager.token.transform.localPosition);

            marker.onClick.Invoke();
            Game.Settle();
            Assert.True(all_MapController.Mapmanager.mapSelectionMenu.activeSelf);
            Game.Type("all_MapController.PlayStage");
            Assert.True(Shows("Welcome to the harbour. Let us see what your cards can do."));
            Game.Type("menu_ConversationController.EndConversation");
            Assert.Equal("Training Drone", all_PlayerController.opponentPlayer.GetUsername());
            Assert.True(all_StageDataController.StageDataController.playingBattles);

            WinTheBattle();
            Assert.Equal("[{\"stage_id\":\"0\",\"status\":\"1\"},{\"stage_id\":\"1\",\"status\":\"0\"}]", StageStatus());
            Assert.True(Shows("Well played. The docks are next."));
            Game.Type("menu_ConversationController.EndConversation");

            // A clear the server does not take (stage 3 is not open yet) ends the loading too.
            Game.Type("all_ConnectionController.StageCleared 3");
            Assert.False(all_ConnectionController.Connectioncontroller.loadingData);
        }

        [Fact]
        public void ClearedStagesLinkTheirLocationsAndTheLastStageIsKeptForTheNextLogin()
        {
            string name = Menu.Enter();
            Assert.DoesNotContain(Object.FindObjectsOfType<GameObject>(), g => g.name == "Line_gmobj(Clone)");
            Markers().Single().onClick.Invoke();
            Game.Type("all_MapController.PlayStage");
            Game.Type("menu_ConversationController.EndConversation");
            WinTheBattle();
            Game.Type("menu_ConversationController.EndConversation");

            Markers().Single().onClick.Invoke();
            Game.Type("all_MapController.PlayStage");
            Assert.Equal("1", Menu.Account("last_stage_id"));
            Assert.Equal(1, PlayerPrefs.GetInt("lastStageLocal"));
            Game.Type("menu_ConversationController.EndConversation");
            Assert.Equal("Dock Scavenger", all_PlayerController.opponentPlayer.GetUsername());
            WinTheBattle();
            Assert.Equal(2, Markers().Length);
            Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Line_gmobj(Clone)"));

            Menu.Restart();
            Menu.LogIn(name);
            Assert.Equal(1, all_StageDataController.StageDataController.GetLastStage().stageID);
            Assert.Equal(new Vector3(120, 80, 0), all_MapController.Mapmanager.token.transform.localPosition);
        }
    }
}
