/*
 * Tests of the card collection and the deck builder. Menus are opened with typed command lines.
 * Cards are moved by calling the drag and drop handlers in the order the event system would, and
 * the backend is queried directly through Game.Post to see what was stored. The builder controller
 * is static and is read anew on each access. Deck 1 is built afresh each time through
 * BuildNewDeck, which relies on AddToDeck, which relies on DragAndDrop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriteVel.Start;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J5 card collection and deck builder: the owned cards listed and sorted, a deck built by
    /// dragging cards in and out, saved and read back, and the rules and refusals on the way.
    /// </summary>
    public class DeckTests
    {
        private static deck_DeckBuilderController Builder
        {
            // The builder's static controller, read anew on each access so that it always belongs
            // to the scene now loaded.
            get { return deck_DeckBuilderController.controller; }
        }

        private static void OpenDeckBuilder()
        {
            // The order matters: the menu first, then the deck builder canvas, then the builder
            // inside it.
            Menu.Enter();
            Game.Type("menu_UiController.OpenDeckBuilderCanvas");
            Game.Type("deck_UIControllerN.OpenDeckBuilder");
        }

        /// <summary>
        /// A drag as the event system hands it on: the dragged card's handler begins, the drop
        /// area under the pointer takes the drop, the drag ends.
        /// </summary>
        private static void DragAndDrop(GameObject card, Type handler, IDropHandler dropArea)
        {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            // The same event passes through begin, drop and end. Settle then runs frames until the
            // game is quiet, so the deck count is up to date before the next step reads it.
            Component drag = card.GetComponent(handler);
            ((IBeginDragHandler)drag).OnBeginDrag(pointer);
            dropArea.OnDrop(pointer);
            ((IEndDragHandler)drag).OnEndDrag(pointer);
            Game.Settle();
        }

        private static void AddToDeck(int owned)
        {
            // The index counts into the builder's list of owned cards; that card's object is
            // dropped on the deck's add area.
            DragAndDrop(Builder.GetCardList()[owned].cardreference, typeof(deck_AddCardDrag), (deck_DeckAdd)Commands.Loaded(typeof(deck_DeckAdd)));
        }

        private static void RemoveFromDeck(string cardId)
        {
            // A card in the deck is found by name, with the two-letter prefix dropped: "FE0029"
            // gives "0029", then 29, then "Card 29".
            DragAndDrop(GameObject.Find("Card " + Convert.ToInt32(cardId.Substring(2))), typeof(deck_RemoveCard), (deck_DeckRemove)Commands.Loaded(typeof(deck_DeckRemove)));
        }

        /// <summary>Deck 1, empty, filled with the three copies of each owned card until it holds 25.</summary>
        private static void BuildNewDeck()
        {
            Game.Type("deck_DeckBuilderController.EquipDeck 1");
            for (int owned = 0; owned < Builder.GetCardList().Count; owned++)
            {
                // There are at most three copies of each card, and the loop stops at 25. With the
                // ten owned cards, if each add lands, the first eight give 24 and the ninth gives
                // one more, for 25.
                for (int copy = 0; copy < 3 && Builder.GetCardNumber() < 25; copy++)
                {
                    AddToDeck(owned);
                }
            }
        }

        private static string Decks()
        {
            // The user's decks as the backend returns them, as raw text, so a test can compare
            // them before and after a save.
            return Game.Post("DeckController.php", "function", "getUsersDecks", "user_id", all_PlayerController.localPlayer.GetUserID());
        }

        [Fact]
        public void OwnedCardsAreListedSortedAndADeckIsDraggedTogetherSavedAndReadBack()
        {
            Menu.Enter();
            // The ten card ids the new account owns, in sorted order, to compare with sorted lists
            // of what is shown.
            string[] owned = { "FE0001", "FE0007", "FE0013", "FE0017", "FE0018", "FE0028", "FE0029", "FE0032", "FE0033", "FE0035" };
            Game.Type("menu_UiController.OpenMenu CardCollection");
            Game.Type("menu_CardCollection.BuildCards");
            menu_CardCollection collection = Object.FindObjectOfType<menu_CardCollection>();
            List<Dictionary<string, object>> library = all_CardManager.Cardmanager.GetCardInformation();
            // Every card in the library has its own card_id.
            Assert.Equal(library.Count, library.Select(card => card["card_id"]).Distinct().Count());
            Assert.Equal(owned, collection.GetComponentsInChildren<deck_CardInfo>().Select(c => c.GetOrigCardID()).OrderBy(id => id));
            // The sorts run by cost and then by HP; only the last sort sets the order that is
            // checked below, highest HP first.
            foreach (FilterType sort in new[] { FilterType.Cost, FilterType.HP })
            {
                SortEntry entry = new GameObject("SortBy" + sort).AddComponent<SortEntry>();
                entry.type = sort;
                collection.Sort(entry);
            }
            int[] hps = owned.Select(id => Convert.ToInt32(all_CardManager.Cardmanager.GetCardInformation(id)["hp_value"])).OrderByDescending(hp => hp).ToArray();
            Assert.Equal(hps, collection.GetComponentsInChildren<deck_CardInfo>().Select(c => c.GetHP()));
            Game.Type("menu_UiController.OpenDeckBuilderCanvas");
            Game.Type("deck_UIControllerN.OpenDeckBuilder");
            Assert.Equal(owned, Builder.GetCardList().Select(c => c.cardid).OrderBy(id => id));
            deck_UIController pages = Object.FindObjectOfType<deck_UIController>();
            // With one card to a page, moving to the next page shows page 1 and hides page 0.
            Game.Type("deck_UIController.SetPageLimit 1");
            Game.Type("deck_UIController.NextCardPage");
            Assert.True(pages.GetCardPages(1).activeSelf);
            Assert.False(pages.GetCardPages(0).activeSelf);
            SortEntry byCost = new GameObject("SortByCost").AddComponent<SortEntry>();
            byCost.type = FilterType.Cost;
            Builder.Sort(byCost);
            int[] costs = Builder.listOfDeckCards.Select(c => c.GetCost()).ToArray();
            // The builder's cards, once sorted by cost, must already run from the highest cost to
            // the lowest.
            Assert.Equal(costs.OrderByDescending(c => c), costs);

            BuildNewDeck();
            Assert.Equal(25, Builder.GetCardNumber());
            // One copy is taken out and put back; the deck is back at 25 after UpdateDeck.
            RemoveFromDeck("FE0001");
            Assert.Equal(24, Builder.GetCardNumber());
            AddToDeck(Builder.GetCardList().FindIndex(c => c.cardid == "FE0001"));
            Game.Type("deck_DeckBuilderController.UpdateDeck");
            Assert.Equal(25, Builder.GetCardNumber());
            Game.Type("deck_DeckBuilderController.SaveDeck");

            Assert.Contains("Deck has been saved and set as current", Menu.Shown());
            // The builder's stack ends in a comma that the server's cards_in_deck does not have,
            // so it is trimmed before the two are compared.
            string saved = Builder.GetDeckStack().TrimEnd(',');
            Assert.Contains("{\"active\":\"1\",\"deck_number\":\"1\",\"cards_in_deck\":\"" + saved + "\"", Decks());
            // The decks are read back from the backend into the card manager; the saved deck 1
            // must be active and hold the same cards.
            Game.Type("all_ConnectionController.GetAllUserDeck");
            Dictionary<string, object> deck = all_CardManager.Cardmanager.GetDeckInfo().Single(d => d["deck_number"].ToString() == "1");
            Assert.Equal("1", deck["active"].ToString());
            Assert.Equal(saved, deck["cards_in_deck"].ToString());
        }

        [Fact]
        public void TheDeckKeepsItsLimitsAndOnlyAFullDeckIsSaved()
        {
            OpenDeckBuilder();
            BuildNewDeck();
            int fe0001 = Builder.GetCardList().FindIndex(c => c.cardid == "FE0001");
            // The deck is full and this card is already at its limit, so the add is refused and a
            // warning object is made.
            AddToDeck(fe0001);
            Assert.Equal(25, Builder.GetCardNumber());
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<GameObject>(), g => g.name == "WarnMssg0(Clone)");

            RemoveFromDeck("FE0029");
            Assert.Equal(24, Builder.GetCardNumber());
            // Now there is room, yet a further copy of this card is still refused, so the count
            // stays at 24.
            AddToDeck(fe0001);
            Assert.Equal(24, Builder.GetCardNumber());

            Game.Type("deck_DeckBuilderController.UpdateDeck");
            Assert.Equal(24, Builder.GetCardNumber());
            string before = Decks();
            // Saving 24 cards shows both refusals and leaves the backend's decks unchanged.
            Game.Type("deck_DeckBuilderController.SaveDeck");
            Assert.Contains("Can't add same card again. Max 3 per deck.", Menu.Shown());
            Assert.Contains("Need 25 cards to complete Deck", Menu.Shown());
            Assert.Equal(before, Decks());
        }

        [Fact]
        public void TheServersRefusalsOfADeckAreShown()
        {
            Menu.Enter();
            string before = Decks();
            // The cards of deck 0 as the card manager holds them. Each list below keeps 24 of them
            // and adds one entry in the same shape, ending in a card code the server should
            // refuse.
            List<string> copies = all_CardManager.Cardmanager.GetDeckInfo().Single(d => d["deck_number"].ToString() == "0")["cards_in_deck"].ToString().Split(',').ToList();
            List<string> fourTimes = copies.Take(24).Concat(new[] { "00000000-0000-0000-0000-000000000000FE0001" }).ToList();
            List<string> notOwned = copies.Take(24).Concat(new[] { "00000000-0000-0000-0000-000000000000FE0032" }).ToList();

            // Both uploads are answered with the same error, and neither changes what the backend
            // holds.
            Assert.Equal("Error while saving deck", Upload(string.Join(",", fourTimes)));
            Assert.Equal("Error while saving deck", Upload(string.Join(",", notOwned)));
            Assert.Equal(before, Decks());
        }

        /// <summary>A deck uploaded as the deck builder uploads it; what the upload hands back to be shown.</summary>
        private static string Upload(string deck)
        {
            // Console output is captured while the upload runs, and the old writer is put back
            // even if Type throws.
            TextWriter console = Console.Out;
            StringWriter shown = new StringWriter();
            Console.SetOut(shown);
            try
            {
                Game.Type("all_ConnectionController.UploadDeck 1 \"" + deck + "\"");
            }
            finally
            {
                Console.SetOut(console);
            }
            // The last line marked "[shown] " holds what the upload shows, with the 8-character
            // mark cut off; Last throws if no such line was written.
            return shown.ToString().Split('\n').Last(l => l.StartsWith("[shown] ")).Substring(8).Trim();
        }
    }
}
