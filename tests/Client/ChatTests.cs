using System.Collections.Generic;
using System.Linq;
using BriteVel.Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J15 in-match chat and enemy action popup: the chat bubbles and avatar faces, the chat menu
    /// and its entries, and the popup that tells the player what the AI did, in the game scene.
    /// </summary>
    public class ChatTests
    {
        /// <summary>
        /// The lines a bubble may show when its side has no move; the first test checks that the
        /// player's idle bubble shows one of them.
        /// </summary>
        private static readonly string[] NoMoveLines = { "I can't do anything right now.", "No moves for me this turn.", "Hmm... I will wait for my chance." };

        private static match_Chat Chat
        {
            get { return (match_Chat)Commands.Loaded(typeof(match_Chat)); }
        }

        private static match_EnemyActionPopup Popup
        {
            get { return match_EnemyActionPopup.EnemyPopUp; }
        }

        /// <summary>A touch on a UI object, handed to its handlers as the event system would; the stand-in has no input module.</summary>
        private static PointerEventData Pointer
        {
            // A new event for each access, so no pointer state carries over from one handler call
            // to the next.
            get { return new PointerEventData(EventSystem.current); }
        }

        /// <summary>The chat menu's entry of that key, in its message box as the scene holds it.</summary>
        private static match_SendMessage Entry(string key)
        {
            // Inactive children are searched too, since the menu starts hidden; Single throws
            // unless exactly one entry has the key.
            return Chat.messageBox.GetComponentsInChildren<match_SendMessage>(true).Single(e => e.Localize.Key == key);
        }

        private static match_OpenChatMenu ChatButton
        {
            get { return (match_OpenChatMenu)Commands.Loaded(typeof(match_OpenChatMenu)); }
        }

        /// <summary>From the menu into the stage battle, the bubbles and the chat menu hidden as the scene starts them.</summary>
        private static void ToBattle()
        {
            Match.ToBattle();
            // Each test that uses this starts with nothing shown, so its activeSelf checks prove
            // what its own steps did.
            Chat.playerChat.SetActive(false);
            Chat.enemyChat.SetActive(false);
            Chat.messageBox.SetActive(false);
        }

        [Fact]
        public void TheChatMenuSendsALineWithItsFaceAndAnAiPlacementIsNotCalledADiscard()
        {
            ToBattle();
            Match.Start(1);
            Assert.True(Match.MyTurn());
            match_OpenChatMenu button = ChatButton;
            match_SendMessage grr = Entry("039");
            Assert.False(grr.gameObject.activeInHierarchy);
            // The send takes three steps in this order: pressing the chat button opens the menu,
            // entering an entry and dropping on it picks that entry, and ending the drag on the
            // button sends the entry's line and closes the menu.
            button.OnPointerDown(Pointer);
            Assert.True(Chat.messageBox.activeSelf);
            grr.OnPointerEnter(Pointer);
            grr.OnDrop(Pointer);
            button.OnEndDrag(Pointer);
            Assert.False(Chat.messageBox.activeSelf);
            Assert.True(Chat.playerChat.activeSelf);
            Assert.Equal("Grr! You will pay for that!", Chat.playerText.text);
            Assert.Equal("Mad", Chat.playerAvatar.sprite.name);
            // The bubble must close within 110 frames, and the face goes back to Default once it
            // does.
            Assert.True(Game.Until(() => !Chat.playerChat.activeSelf, 110));
            Assert.Equal("Default", Chat.playerAvatar.sprite.name);

            Assert.True(Game.Until(() => Chat.playerChat.activeSelf, 600), "ten idle seconds in the player's turn");
            Assert.Contains(Chat.playerText.text, NoMoveLines);

            // Ends turns, at most four, until the enemy's attacker and supporter lines together
            // hold more cards, which shows that the AI placed a unit; the popup for that turn must
            // not call it a discard.
            System.Func<int> enemyUnits = () => Match.Field.enemyAttackerLine.GetCards().Count + Match.Field.enemySupporterLine.GetCards().Count;
            int units = enemyUnits();
            for (int turn = 0; turn < 4 && enemyUnits() == units; turn++)
            {
                Game.Type("match_TurnController.EndTurnButton");
                Assert.True(Match.MyTurn());
            }
            Assert.True(enemyUnits() > units);
            Assert.DoesNotContain("discarded", Popup.actionText.text);
        }

        [Fact]
        public void TheEnemysLinePicksTextAndFaceByKeyUnlessMutedAndALetGoOffTheEntriesSendsNothing()
        {
            ToBattle();
            // A typed key puts the enemy's line and its face in the enemy bubble; key 101 gives a
            // no-move line with the Default face.
            Game.Type("match_Chat.SendChat 036");
            Assert.True(Chat.enemyChat.activeSelf);
            Assert.Equal("Well played!", Chat.enemyText.text);
            Assert.Equal("Happy", Chat.enemyAvatar.sprite.name);
            Game.Type("match_Chat.SendChat 101");
            Assert.Equal("No moves for me this turn.", Chat.enemyText.text);
            Assert.Equal("Default", Chat.enemyAvatar.sprite.name);

            match_SendMessage mute = Entry("048");
            // One press on the mute entry turns muting on and relabels the entry; a second press
            // turns it off.
            mute.OnPointerDown(Pointer);
            Assert.True(match_Chat.enemyMuted);
            Assert.Equal("Unmute", mute.Localize.GetComponent<Text>().text);
            // Waiting for the bubble to close first means that activeSelf staying false after the
            // send shows the line was held back, and the unchanged text and face show it was not
            // written either.
            Assert.True(Game.Until(() => !Chat.enemyChat.activeSelf));
            Game.Type("match_Chat.SendChat 037");
            Assert.False(Chat.enemyChat.activeSelf);
            Assert.Equal("No moves for me this turn.", Chat.enemyText.text);
            Assert.Equal("Default", Chat.enemyAvatar.sprite.name);
            mute.OnPointerDown(Pointer);
            Assert.False(match_Chat.enemyMuted);
            Assert.Equal("Mute", mute.Localize.GetComponent<Text>().text);
            Game.Type("match_Chat.SendChat 037");
            Assert.Equal("Sad", Chat.enemyAvatar.sprite.name);

            string said = Chat.playerText.text;
            // A press and a let go without entering any entry close the menu and send nothing.
            ChatButton.OnPointerDown(Pointer);
            ChatButton.OnEndDrag(Pointer);
            Assert.False(Chat.messageBox.activeSelf);
            Assert.Equal(said, Chat.playerText.text);
        }

        [Fact]
        public void ActionsThatComeWhileThePopupShowsOrFadesAreEachHeldAndThePlayersOwnAreNotShown()
        {
            Match.ToBattle();
            Match.Start(1);
            Assert.True(Match.MyTurn());
            // An action the player makes is not shown in the popup.
            Game.Type("match_GameLogic.SendActionMessage \"I drew a card.\" 101");
            Assert.NotEqual("I drew a card.", Popup.actionText.text);

            // The second news item arrives while the first is on show; it is held and shown once
            // the first is done.
            Popup.AddActionNews(new KeyValuePair<string, int>("It drew a card.", 101));
            Popup.AddActionNews(new KeyValuePair<string, int>("It discarded a card from hand.", -1));
            Assert.Equal("It drew a card.", Popup.actionText.text);
            Assert.True(Game.Until(() => Popup.actionText.text == "It discarded a card from hand."));
            // This only runs 50 frames; its result is ignored. The alpha check after it shows the
            // held item started at full alpha.
            Game.Until(() => false, 50);
            Assert.True(Popup.actionText.color.a > 0.99f);

            // When news comes in while the popup fades (alpha below 0.9), it is shown afresh at
            // full alpha. The popup's background then closes.
            Assert.True(Game.Until(() => Popup.actionText.color.a < 0.9f));
            Popup.AddActionNews(new KeyValuePair<string, int>("It drew a card.", 101));
            Assert.True(Game.Until(() => Popup.actionText.color.a > 0.99f));
            Assert.Equal("It drew a card.", Popup.actionText.text);
            Assert.True(Game.Until(() => !Popup.popupBackground.gameObject.activeSelf));
        }
    }
}
