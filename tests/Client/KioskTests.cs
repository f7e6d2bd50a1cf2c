/*
 * Drives the kiosk through the same Game helpers a player uses: the kiosk boot, a tap on a deck
 * button, the start button, then turns against the AI until surrender sends the game back to the
 * start screen. The private helpers share the static controllers the game keeps, so each test
 * reads the deck, faction and player state those controllers hold after the engine has run frames.
 * Factions reads the faction of each card from the kiosk's own card data, so the checks don't
 * depend on the backend.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriteVel.Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J14 Comic Expo kiosk: the start's kiosk option, a deck button, the fixed user against the
    /// built-in AI in the PC match scene, and back to the start screen for the next visitor.
    /// </summary>
    public class KioskTests
    {
        /// <summary>The kiosk as the start's --kiosk option boots it.</summary>
        private static void Boot()
        {
            Game.Boot();
            // Only called after Game.Boot, which resets the engine and gives the device a fresh
            // data folder.
            Scenes.Kiosk();
        }

        /// <summary>A tap on the deck panel's button of that deck.</summary>
        private static void PickDeck(DeckType deck)
        {
            // First throws if the deck panel has no button for that deck.
            Game.Tap(match_UiDeck.UiDeckController.deckSelection.First(d => d.target == deck).gameObject);
        }

        /// <summary>A deck picked, then the start button (its onClick is ShowStartMenu), up to the match scene.</summary>
        private static void Play(DeckType deck)
        {
            PickDeck(deck);
            Game.Type("StartSceneManager.ShowStartMenu");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "GameScenePCVer"));
            // The match scene's own start-up runs in these frames, before any test reads its
            // state.
            Game.Settle();
        }

        /// <summary>The factions, as the kiosk's card data numbers them, of the cards these ids (or instance ids) end in.</summary>
        private static string[] Factions(IEnumerable<object> cards)
        {
            // Builds a card_id to faction map from the kiosk's JSON card list.
            Dictionary<string, string> factions = ((List<object>)MiniJSON.Json.Deserialize(all_ConnectionController.Connectioncontroller.comicExpo.GetCardData()))
                .Cast<Dictionary<string, object>>().ToDictionary(c => c["card_id"].ToString(), c => c["faction"].ToString());
            // The last six characters are taken as the card id, so an instance key ending in
            // FE0138 looks up FE0138; Distinct leaves one entry per faction found.
            return cards.Select(c => c.ToString()).Select(c => factions[c.Substring(c.Length - 6)]).Distinct().ToArray();
        }

        /// <summary>
        /// Turns until the AI has a unit on the field and, when the visitor plays (by touch), the
        /// visitor too; each of the AI's turns must end.
        /// </summary>
        private static void TurnsUntilBothPlaced(bool visitorPlays)
        {
            // When the visitor does not play, mine starts true and only the AI's placement is
            // awaited.
            bool mine = !visitorPlays;
            bool ai = false;
            // At most eight turns, so a stalled AI fails the test instead of looping.
            for (int turn = 0; turn < 8 && !(mine && ai); turn++)
            {
                Assert.True(Match.MyTurn(), "the AI's turn did not end");
                // The or-assignment keeps a placement seen once, even if that unit dies later.
                ai |= Match.Field.enemyAttackerLine.GetCards().Count + Match.Field.enemySupporterLine.GetCards().Count > 0;
                if (visitorPlays)
                {
                    Match.PlayTurn();
                    mine |= Match.Field.GetListOfPlayerCardsOnBattlefield().Count > 0;
                }
                // Ending the turn hands control to the AI; the next MyTurn call waits for its turn
                // to end.
                Game.Type("match_TurnController.EndTurnButton");
            }
            Assert.True(mine && ai);
            // Also waits for the AI turn started by the last button press to end.
            Assert.True(Match.MyTurn());
        }

        [Fact]
        public void EachVisitorPicksADeckPlaysTheBuiltInAiAndTheStartScreenTakesTheNextVisitor()
        {
            Boot();
            Play(DeckType.Gear);
            Assert.Equal("ComicExpo2016", all_PlayerController.localPlayer.GetUsername());
            Assert.Equal(Faction.OrderOfTheBurningFeather, all_PlayerController.localPlayer.currentFaction);
            Assert.Equal(new[] { "2" }, Factions(all_CardManager.Cardmanager.GetPlayersSessionDeck().Keys));
            // The AI deck must hold only the enemy faction's cards.
            Assert.Equal(new[] { ((int)all_FactionController.controller.enemyFaction).ToString() }, Factions(all_CardManager.Cardmanager.GetAiSessionDeck().Keys));
            Assert.Equal(25, Match.AiHealth);

            Match.Start(1);
            TurnsUntilBothPlaced(true);
            Game.Type("match_UiController.SurrenderButton");
            // In the kiosk, surrender returns to StartScene rather than the menu.
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "StartScene"));
            Game.Settle();
            // These controllers must survive the return to the start scene, or the next visitor's
            // boot would lack them.
            Assert.True(all_SpriteLoader.SpriteLoader != null && all_StageDataController.StageDataController != null && all_TezukaEventController.TezukaEventController != null && all_PushNotificationController.PushNotificationmanager != null && ObjPoolManager.Manager != null);

            Play(DeckType.Sabotage);
            Assert.Equal(Faction.MinistryOfScience, all_PlayerController.localPlayer.currentFaction);
            Match.Start(2);
            TurnsUntilBothPlaced(false);
            Game.Type("match_UiController.SurrenderButton");
            Assert.True(Game.Until(() => SceneManager.GetActiveScene().name == "StartScene"));

            // The deck selection is expected at Juggernaut after the return, not the Sabotage the
            // last visitor picked.
            Assert.Equal(DeckType.Juggernaut, match_UiDeck.UiDeckController.selectedDeck.target);
            Play(DeckType.Sabotage);
            Assert.Equal(Faction.MinistryOfScience, all_PlayerController.localPlayer.currentFaction);
        }

        [Fact]
        public void EachDeckButtonSetsItsFactionAndThirtyCardsOfIt()
        {
            Boot();
            ComicExpoMain kiosk = all_ConnectionController.Connectioncontroller.comicExpo;
            Dictionary<DeckType, Faction> buttons = new Dictionary<DeckType, Faction>
            {
                { DeckType.Strategem, Faction.GearworkRevolution }, { DeckType.Gear, Faction.OrderOfTheBurningFeather },
                { DeckType.Sabotage, Faction.MinistryOfScience }, { DeckType.Juggernaut, Faction.KingsSyndicate9 }
            };
            foreach (KeyValuePair<DeckType, Faction> button in buttons)
            {
                PickDeck(button.Key);
                Assert.Equal(button.Value, all_FactionController.controller.playerFaction);
                // Each button builds a thirty-card deck, all of the faction it sets.
                Assert.Equal(30, kiosk.GetSessionDeck().Count);
                Assert.Equal(new[] { ((int)button.Value).ToString() }, Factions(kiosk.GetSessionDeck().Values));
            }
        }

        [Fact]
        public void TheKioskSkipsTheContentCheckAndLogsInWithItsBuiltInUserAndData()
        {
            Boot();
            // A one-frame limit: upToDate must already hold, so no content check ran.
            Assert.True(Game.Until(() => all_ConnectionController.Connectioncontroller.upToDate, 1));
            Play(DeckType.Strategem);
            Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "Downloads")));
            // No cards pref was written, so nothing was cached from the backend.
            Assert.False(PlayerPrefs.HasKey("cards"));
            Assert.Equal("ccc0ae31-2157-11e6-b3d3-0606a3c72f67", all_PlayerController.localPlayer.GetUserID());
            Assert.Equal(6, all_GameSaveController.LoadAIData().Count);
            Assert.Equal("練習ロボット", all_PlayerController.opponentPlayer.GetUsername());
            Assert.Equal(87, all_CardManager.Cardmanager.GetCardInformation().Count);
            Assert.NotNull(all_SkillController.Skillcontroller.GetSkill(26));
        }
    }
}
