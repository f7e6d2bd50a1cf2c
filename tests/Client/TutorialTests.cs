/*
 * Drives the tutorial end to end through a running client and checks the account's tutorial_flag
 * on the server after each step. The helpers tap, drag hand cards or type lines until one of three
 * things reaches an expected state: the battle's current task and progress, the active scene, or
 * the open conversation. The battle and board managers are read from static fields on each access,
 * so they follow scene changes. Each test registers its own new account, and the first test chains
 * ToFirstBattle and ToShopTutorial in that order.
 */
using System;
using System.Linq;
using BriteVel.Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J10 tutorial: a new account's story, the two tutorial battles, the shop and deck builder
    /// tutorials, each step's tutorial flag on the server; played by touch and typed lines.
    /// </summary>
    public class TutorialTests
    {
        /// <summary>
        /// Read afresh on each access instead of being cached, so it reflects whichever battle
        /// scene is loaded; At and Tap check it for null.
        /// </summary>
        private static Tutorial_BattleManager Battle
        {
            get { return Tutorial_BattleManager.tutorialBattleManager; }
        }

        private static Tutorial_FieldController Board
        {
            get { return Tutorial_FieldController.fieldController; }
        }

        private static string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// True only when a battle exists, has a current task, and both the task ID and its
        /// progress counter match; the null checks let it be polled while scenes change.
        /// </summary>
        private static bool At(int task, int progress)
        {
            return Battle != null && Battle.currentTask != null && Battle.currentTask.ID == task && Battle.currentTaskProgress == progress;
        }

        /// <summary>A tap on the screen: on a battle's board, else anywhere.</summary>
        private static void Tap()
        {
            // Taps the normal view of the first board field when a board exists, else the main
            // camera's object, so one helper advances text both in battle and out of it.
            Game.Tap(Board != null ? Board.tutorialGameFields[0].fieldNormal.gameObject : Camera.main.gameObject);
        }

        /// <summary>Taps, as the player reads on, until the tutorial has got there.</summary>
        private static void TapUntil(Func<bool> there)
        {
            // At most 40 taps, with the condition checked before each one, so a state already
            // reached costs no tap; for example, a state reached after 3 taps ends the loop at i =
            // 3. The assert fails the test if 40 taps were not enough.
            for (int i = 0; i < 40 && !there(); i++)
            {
                Tap();
            }
            Assert.True(there());
        }

        private static void TapTo(int task, int progress)
        {
            TapUntil(() => At(task, progress));
        }

        private static bool ConversationOpen()
        {
            return menu_ConversationController.ConversatioController.convCanvas.activeSelf;
        }

        /// <summary>The hand card of that task target dragged onto the field.</summary>
        private static void Drag(int card, Tutorial_GameField field)
        {
            // First throws if no hand card has that target ID, so a card already played or never
            // dealt fails here; the drag starts from the card's health value object.
            Tutorial_CardHand hand = UnityEngine.Object.FindObjectsOfType<Tutorial_CardHand>().First(c => c.targetID == card);
            Game.Drag(hand.cardHealthValue.gameObject, field.fieldNormal.gameObject);
        }

        /// <summary>The button a conversation points at lights up before it is pressed.</summary>
        private static void ButtonLightsUp()
        {
            // The condition never holds, so this can only wait out the limit of 100, and its
            // result is ignored.
            Game.Until(() => false, 100);
        }

        private static void LogIn(string name)
        {
            Game.Type("StartSceneManager.SetUsername " + name);
            Game.Type("StartSceneManager.SetPassword secret");
            Game.Type("StartSceneManager.SwitchLogin");
        }

        /// <summary>A new account, its story read: the first battle's scene.</summary>
        private static string ToFirstBattle()
        {
            string name = Menu.NewName();
            Game.BootUpToDate();
            Game.Register(name);
            // Registration lands on the map first; taps then read the story until the first battle
            // scene is active and its manager exists, so the caller gets a usable Battle.
            Assert.True(Game.Until(() => Scene == "Tutorial_Map"));
            TapUntil(() => Scene == "Tutorial_GameScene" && Battle != null);
            return name;
        }

        /// <summary>
        /// The fights against the AI end on the demo gate (a won fight shows the subscription
        /// panel), so their step is marked done as a won fight would; logged in again, the shop
        /// tutorial's conversations are read and its shop opened.
        /// </summary>
        private static void ToShopTutorial(string name)
        {
            Game.Type("all_ConnectionController.UpdateTutorialFlag Fights");
            LogIn(name);
            // Logging in opens a conversation, which must be read before the shop button is
            // pressed.
            TapUntil(() => !ConversationOpen());
            ButtonLightsUp();
            Game.Type("tutorial_ConversationController.LoadShopTutorial");
            TapUntil(() => !ConversationOpen());
            // Opens the card set's purchase prompt and confirms it, leaving the bought pack for
            // the caller to open.
            ShopTutorial.shopTutorial.cardSet.OpenPrompt();
            Game.Type("Shop_ItemDepth.Purchase");
        }

        [Fact]
        public void ANewAccountPlaysTheStoryBothBattlesTheShopAndTheDeckBuilderIntoTheMenu()
        {
            string name = ToFirstBattle();
            // Task 2 waits at progress 0 for the player's card; dragging card 1 onto field 7
            // advances it, and taps then reach progress 3, where the turn can end.
            TapTo(2, 0);
            Drag(1, Board.tutorialGameFields[7]);
            TapTo(2, 3);
            Game.Type("Tutorial_BattleManager.EndTurn");
            TapTo(4, 4);
            // Pressing all fields at task 4, progress 4 leaves nora2 at 2 health; the second
            // press, at task 6, brings it to 0.
            Game.Type("Tutorial_FieldController.TutorialPressAll");
            Assert.Equal(2, Board.nora2.currentCardHealth);
            Game.Type("Tutorial_BattleManager.EndTurn");
            TapTo(6, 0);
            Game.Type("Tutorial_FieldController.TutorialPressAll");
            Assert.Equal(0, Board.nora2.currentCardHealth);
            TapUntil(() => Scene == "Tutorial_GameScene2" && Battle != null);
            // Winning the first battle leads to the second battle scene while the flag still reads
            // 0.
            Assert.Equal("0", Menu.Account("tutorial_flag"));

            // Task IDs start again in the second battle, so task 1 here is that battle's first
            // task.
            TapTo(1, 0);
            Drag(1, Board.tutorialGameFields[7]);
            TapTo(1, 3);
            Drag(2, Board.listOfSkillFields[0]);
            // Tapping the skill opens its info popup, whose description must match.
            Game.Tap(Battle.mortarSkill.gameObject);
            Assert.Equal("Return a unit to its owner's hand.", match_SkillInfoPopup.SkillInfoPopUp.skillDescription.text);
            Game.Type("Tutorial_BattleManager.EndTurn");
            TapTo(2, 3);
            Game.Type("Tutorial_FieldController.TutorialPressAll");
            // Dragging the skill onto field 8 must bring longRangeCard to 0 health.
            Game.Drag(Battle.mortarSkill.gameObject, Board.tutorialGameFields[8].fieldNormal.gameObject);
            Assert.Equal(0, Battle.longRangeCard.currentCardHealth);
            TapUntil(() => Scene == "Tutorial_Map");
            Assert.Equal("3", Menu.Account("tutorial_flag"));

            ToShopTutorial(name);
            Assert.Equal("5", Menu.Account("tutorial_flag"));
            // The opened pack must hold exactly the cards the card manager records as new, and
            // opening it moves the flag from 5 to 6.
            Assert.Equal(all_CardManager.Cardmanager.GetNewCards().Values, ShopTests.OpenPack());
            Assert.Equal("6", Menu.Account("tutorial_flag"));
            TapUntil(() => !ConversationOpen());
            ButtonLightsUp();
            // Each deck builder action is followed by reading its conversation before the next
            // action is typed.
            Game.Type("tutorial_ConversationController.LoadDeckTutorial");
            TapUntil(() => !ConversationOpen());
            Game.Type("DeckbuilderTutorial.AddCard");
            TapUntil(() => !ConversationOpen());
            Game.Type("DeckbuilderTutorial.AddLastCard");
            TapUntil(() => !ConversationOpen());
            Game.Type("DeckbuilderTutorial.UpdateDeck");
            TapUntil(() => !ConversationOpen());
            Game.Type("deck_DeckBuilderController.SaveDeck");
            TapUntil(() => Scene == "MenuScene");
            Assert.Equal("7", Menu.Account("tutorial_flag"));
        }

        [Fact]
        public void EachTutorialFlagStartsItsStepALostFightKeepsItAndTheTutorialCanBeSkipped()
        {
            string name = Menu.NewName();
            Game.BootUpToDate();
            Game.Register(name);
            Assert.True(Game.Until(() => Scene == "Tutorial_Map"));
            // With the flag set to MapTutorial1, a fresh login goes straight to the second battle
            // at task 0, so the flag decides where the tutorial resumes.
            Game.Type("all_ConnectionController.UpdateTutorialFlag MapTutorial1");
            LogIn(name);
            Assert.Equal("Tutorial_GameScene2", Scene);
            Assert.Equal(0, Battle.currentTask.ID);

            Game.Type("all_ConnectionController.UpdateTutorialFlag MapTutorial2");
            // After a restart and a login under MapTutorial2, the map opens with the single player
            // canvas shown and no conversation.
            Menu.Restart();
            Game.Type("StartSceneManager.Login");
            Assert.Equal("Tutorial_Map", Scene);
            Assert.True(all_MapController.Mapmanager.SinglePlayerCanvas.activeSelf);
            Assert.False(ConversationOpen());
            tutorial_ConversationController map = tutorial_ConversationController.ConversatioController;
            Game.Type("MapTutorial.StartLastConversation");
            Assert.True(Game.Until(() => map.text.text == "Open the deck builder and save a deck of 25 cards."));
            TapUntil(() => map.isConversationEnd());
            // Stage 0 is played as a real match and surrendered on the player's first turn; this
            // lost fight must leave the flag at 4.
            Game.Type("all_StageDataController.SetLastStageLocal 0");
            Game.Type("all_StageDataController.PlayStage");
            Game.Type("menu_AnimateProfilePanel.ChangeScene");
            Assert.True(Game.Until(() => Scene == "GameScene"));
            Match.Start(1);
            Assert.True(Match.MyTurn());
            Game.Type("match_UiController.SurrenderButton");
            Assert.True(Game.Until(() => Scene == "Tutorial_Map"));
            Assert.Equal("4", Menu.Account("tutorial_flag"));

            // Skipping goes straight to the menu and sets the same flag, 7, that finishing the
            // deck builder does.
            Game.Type("menu_UiController.SkipTutorial");
            Assert.Equal("MenuScene", Scene);
            Assert.Equal("7", Menu.Account("tutorial_flag"));
        }

        [Fact]
        public void ABattleStepTakesOnlyTheActionItAsksFor()
        {
            ToFirstBattle();
            TapTo(2, 0);
            // Taps only once the step's text is done, so the tutorial is waiting on its action.
            Assert.True(Game.Until(() => Battle.textDone));
            Tap();
            // Wrong card, pressing all and ending the turn are each ignored: the step stays at (2,
            // 0) and both hand cards remain.
            Drag(2, Board.tutorialGameFields[7]);
            Game.Type("Tutorial_FieldController.TutorialPressAll");
            Game.Type("Tutorial_BattleManager.EndTurn");
            Assert.True(At(2, 0));
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Tutorial_CardHand>().Length);

            Drag(1, Board.tutorialGameFields[7]);
            Assert.True(At(2, 1));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Tutorial_CardHand>());
            // Ending the turn at progress 1 is ignored as well.
            Game.Type("Tutorial_BattleManager.EndTurn");
            Assert.True(At(2, 1));
            TapTo(2, 3);
            Assert.True(Game.Until(() => Battle.textDone));
            // At progress 3 a tap does not advance the step, and no target is set.
            Tap();
            Assert.True(At(2, 3));
            Assert.Equal(0, Battle.GetCurrentTargetID());
        }
    }
}
