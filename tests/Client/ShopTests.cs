/*
 * Drives the shop screen through the Menu and Game helpers, which enter the menu, type commands
 * into the running client and read shown texts and account fields. Tiles finds item tiles by the
 * panel they sit under, Buy taps a tile and confirms the prompt, and OpenPack taps through an
 * opened pack and returns the cards it showed. The tests check coins, owned cards and messages
 * after purchases, the store payment flag for coin purchases, and the shop list cached in
 * PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BriteVel.Tests.Client
{
    /// <summary>
    /// J6 shop: items by category from the server, buying with coins, a pack's cards added, coins
    /// before and after; the card limit, missing coins, the store's payment and the stored shop.
    /// </summary>
    public class ShopTests
    {
        private static int OwnedCards()
        {
            // Sums the counts over the player's card set, so copies of one card each count.
            return all_CardManager.Cardmanager.GetPlayersCardSet().Values.Sum();
        }

        private static Shop_ItemInfo[] Tiles(string panel)
        {
            // Tiles are grouped by category under panels named ShopPanel0, 1 and 2.
            return Object.FindObjectsOfType<Shop_ItemInfo>().Where(t => t.transform.parent.name == panel).ToArray();
        }

        /// <summary>The item's tile tapped, then the purchase button of the prompt it opens.</summary>
        private static void Buy(Shop_ItemInfo tile)
        {
            tile.OpenPrompt();
            // Confirms the last prompt found; Game.Settle then runs before the caller checks coins
            // or messages.
            Object.FindObjectsOfType<Shop_ItemDepth>().Last().Purchase();
            Game.Settle();
        }

        /// <summary>The bought pack, opened as the player opens it, a tap at a time until it closes; the cards it showed.</summary>
        public static string[] OpenPack()
        {
            ShowAndMoveCards pack = Object.FindObjectOfType<ShowAndMoveCards>();
            // The IDs of the first five new cards are read before tapping, while the pack still
            // exists.
            string[] shown = pack.NewCards.Take(5).Select(c => c.GetComponentInChildren<deck_CardInfo>().GetOrigCardID()).ToArray();
            // Stops after 100 taps at most; pack compares equal to null once Unity has destroyed
            // it.
            for (int i = 0; i < 100 && pack != null; i++)
            {
                Game.Tap(Camera.main.gameObject);
            }
            Assert.True(pack == null, "the pack did not close");
            return shown;
        }

        [Fact]
        public void TheShopListsItemsByCategorySellsAPackAndAddsItsCards()
        {
            Menu.Enter();
            Game.Type("menu_UiController.OpenShopCanvas false");
            Assert.Equal(2, Tiles("ShopPanel0").Length);
            Assert.Equal(3, Tiles("ShopPanel1").Length);
            Assert.Single(Tiles("ShopPanel2"));
            // The stored shopData equals the server's getShopItems answer.
            Assert.Equal(Game.Post("ShopController.php", "function", "getShopItems"), PlayerPrefs.GetString("shopData"));

            int owned = OwnedCards();
            Game.Type("Shop_ItemInfo.OpenPrompt");
            Game.Type("Shop_ItemDepth.Purchase");
            // The pack costs 100: 1000 becomes 900, in both the player's value and the account
            // field.
            Assert.Equal(900, all_PlayerController.localPlayer.GetAmountOfCurrency());
            Assert.Equal("900", Menu.Account("c_value"));
            Assert.Equal(owned + 5, OwnedCards());
            Assert.Equal(all_CardManager.Cardmanager.GetNewCards().Values, OpenPack());
            Shop_LoadMessage message = Object.FindObjectOfType<Shop_LoadMessage>();
            // The message shows the coins before and after the purchase.
            Assert.Equal(new[] { "Card Pack has been purchased!!!", "1000c", "900c" }, message.GetComponentsInChildren<Text>().Select(t => t.text).Take(3));
        }

        [Fact]
        public void ACardIsSoldOnceAndAnItemNeedsTheCoins()
        {
            Menu.Enter();
            Game.Type("menu_UiController.OpenShopCanvas false");
            Shop_ItemInfo[] cards = Tiles("ShopPanel1");
            Buy(cards[0]);
            Assert.Equal(1, all_CardManager.Cardmanager.GetPlayersCardSet()["FE0139"]);
            Assert.Contains("Card 0139 has been purchased!!!", Menu.Shown());
            // Card FE0139 costs 300: 1000 becomes 700.
            Assert.Equal(700, all_PlayerController.localPlayer.GetAmountOfCurrency());

            Buy(cards[0]);
            // The second purchase is refused and the coins stay at 700.
            Assert.Contains("Already bought this card:Card 0139", Menu.Shown());
            Assert.Equal("700", Menu.Account("c_value"));

            Buy(cards[1]);
            Buy(cards[2]);
            Buy(Tiles("ShopPanel2")[0]);
            Assert.Contains("Cannot buy Avatar Box need 20 Astrocoins", Menu.Shown());
            // After cards[1] and cards[2], 380 coins are left, and the box is refused.
            Assert.Equal("380", Menu.Account("c_value"));
        }

        [Fact]
        public void CoinsAreBoughtOnlyWhenTheStorePaid()
        {
            Menu.Enter();
            Game.Type("all_ConnectionController.BuyWithYen 250");
            Assert.StartsWith("Error 90: Yen / Error 220: Buy check", Game.Prompt());
            // Without the store's payment, an error prompt shows and the coins stay at 1000.
            Assert.Equal("1000", Menu.Account("c_value"));

            // Paid is static, so the finally clears it for other tests.
            Billing.Store.Paid = true;
            try
            {
                Game.Type("all_ConnectionController.BuyWithYen 250");
            }
            finally
            {
                Billing.Store.Paid = false;
            }
            // Once the store has paid, the 250 coins are added to 1000.
            Assert.Equal(1250, all_PlayerController.localPlayer.GetAmountOfCurrency());
            Assert.Equal("1250", Menu.Account("c_value"));
        }

        [Fact]
        public void TheStoredShopIsUsedUntilItsEndAndFetchedAgainAfter()
        {
            Menu.Enter();
            Game.Type("menu_UiController.OpenShopCanvas false");
            string fromServer = PlayerPrefs.GetString("shopData");
            PlayerPrefs.SetString("shopData", "[{\"item_id\":\"010\",\"card_id\":\"FE0139\",\"price\":\"300\",\"set_id\":\"\",\"box\":\"0\",\"enabled\":\"1\"}]");
            Game.Type("menu_UiController.OpenShopCanvas false");
            // The stored one-card list is used instead of being fetched again.
            Assert.Single(Shop_ShopManager.ShopManager.GetShopInfo(1));
            Assert.Empty(Shop_ShopManager.ShopManager.GetShopInfo(0));

            // A past time in the "shop" key makes the next opening fetch the list from the server
            // again.
            PlayerPrefs.SetString("shop", "2000-01-01 00:00:00");
            Game.Type("menu_UiController.OpenShopCanvas false");
            Assert.Equal(3, Shop_ShopManager.ShopManager.GetShopInfo(1).Count);
            Assert.Equal(fromServer, PlayerPrefs.GetString("shopData"));
        }
    }
}
