/*
 * Keeps the shop catalogue in a singleton that persists across scenes. AddItem sorts server row
 * dictionaries into category lists, and GetShopInfo returns a list by number (0 sets, 1 cards, 2
 * avatar, 3 decks, 4 coins). The lookup methods search those lists by item_id. Rows only
 * accumulate until ShopClear empties the lists, so reloading without clearing duplicates entries.
 * Money checks and deductions go through the local player.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop_ShopManager : MonoBehaviour {

    public static Shop_ShopManager ShopManager { get; private set; }

    List<Dictionary<string, object>> listOfItemsOnDecks = new List<Dictionary<string, object>>();
    List<Dictionary<string, object>> listOfItemsOnCards = new List<Dictionary<string, object>>();
    List<Dictionary<string, object>> listOfItemsOnSets = new List<Dictionary<string, object>>();
    List<Dictionary<string, object>> listOfItemsOnAvatar = new List<Dictionary<string, object>>();
    List<Dictionary<string, object>> listOfItemsOnCoins = new List<Dictionary<string, object>>();

    private int currentMoney;
    private string endTime;
    private bool CardLimit;

    private void Awake()
    {
        // A second instance destroys its own GameObject, so the first one keeps the static
        // reference across scene loads.
        if (ShopManager != null && ShopManager != this)
        {
            Destroy(gameObject);
            return;
        }
        ShopManager = this;
        DontDestroyOnLoad(gameObject);
        // Returned by GetCurrentEndTime until AddItem reads an end_time from a card row.
        endTime = "1 8:00:00";
    }

    // Getting current Player's money
    public int GetMoney()
    {
        return all_PlayerController.PlayerController.GetLocalPlayer().GetAmountOfCurrency();
    }

    public bool IsCardLimit()
    {
        return CardLimit;
    }

    public void SetCardLimit(bool value)
    {
        CardLimit = value;
    }

    public string GetCurrentEndTime()
    {
        return endTime;
    }

    /// <summary>
    /// Subtracts only after the currency check passes and returns that result, so false means
    /// nothing was deducted.
    /// </summary>
    public bool PurchaseItem(int value)
    {
        bool returnval = all_PlayerController.localPlayer.CheckAmountOfCurrency(value);
        if (returnval)
        {
            all_PlayerController.localPlayer.SubtractAmountOfCurrency(value);
        }

        return returnval;
    }

    /// <summary>
    /// Same check without deducting; Shop_ItemInfo uses it to set the prompt's purchase button.
    /// </summary>
    public bool CheckIfCanBuy(int price)
    {
        bool returnval = all_PlayerController.localPlayer.CheckAmountOfCurrency(price);

        return returnval;
    }


    // adds items to the shop inventory in category
    public void AddItem(Dictionary<string, object> itemInfo)
    {
        // card id is a string to keep track if its a promo card, if not it'll be empty string
        string cardid = "ST0000";
        // set_id is integer if not empty to track if it's a booster or needs to be purchased as individual card
        string setID = "0";

        // value is an auxilliary variable to read values in the dictionary
        object value = null;

        // One row can enter several lists: a nonempty card_id adds it to cards, a nonempty set_id
        // to sets, and box 1 or 2 to avatar or coins. This method never fills the decks list. The
        // enabled flag switches this whole component, so the last row read decides it.
        if (itemInfo.TryGetValue("enabled", out value))
        {
            if (System.Convert.ToInt32(value) == 0)
            {
                this.enabled = false;
            }
            else if (System.Convert.ToInt32(value) == 1)
            {
                this.enabled = true;
            }
        }
        else
        {
            Debug.LogWarning(@"Couldn't find key ""enabled"".");
        }

        if (itemInfo.TryGetValue("card_id", out value))
        {
            if (value.ToString() != string.Empty)
            {
                cardid = value.ToString();
                listOfItemsOnCards.Add(itemInfo);
            }

            // Only rows with a card_id key are read here, and each overwrites endTime, so the last
            // such row wins.
            if (itemInfo.TryGetValue("end_time", out value))
            {
                endTime = value.ToString();
            }
        }

        if (itemInfo.TryGetValue("set_id", out value))
        {
            if (value.ToString() != string.Empty)
            {
                setID = value.ToString();
                listOfItemsOnSets.Add(itemInfo);
            }
        }

        if (itemInfo.TryGetValue("box", out value))
        {
            // A non-numeric box value throws, and values other than 1 or 2 add nothing.
            if (System.Convert.ToInt32(value) == 1)
            {
                listOfItemsOnAvatar.Add(itemInfo);
            }
            else if(System.Convert.ToInt32(value) == 2)
            {
                listOfItemsOnCoins.Add(itemInfo);
            }
        }
    }

    public void ShopClear()
    {
        listOfItemsOnDecks.Clear();
        listOfItemsOnCards.Clear();
        listOfItemsOnSets.Clear();
        listOfItemsOnAvatar.Clear();
        listOfItemsOnCoins.Clear();
    }

    // Returns the list categorized by the shop type
    public List<Dictionary<string, object>> GetShopInfo(int value, List<Dictionary<string, object>> Empty = null)
    {
        // An unknown number returns the caller's Empty argument, which is null by default.
        switch (value)
        {
            case 0:
                return listOfItemsOnSets;
            case 1:
                return listOfItemsOnCards;
            case 2:
                return listOfItemsOnAvatar;
            case 3:
                return listOfItemsOnDecks;
            case 4:
                return listOfItemsOnCoins;
            default:
                return Empty;
        }
    }

    /// <summary>
    /// Get an item form all of the lists to compare
    /// </summary>
    public Dictionary<string, object> GetItemByID(string itemID)
    {
        // Searches cards, then coins, then sets, then avatar, and stops at the first list with a
        // match. Within a list the last matching row wins because the loop never breaks. Decks are
        // not searched, and a miss returns a new empty dictionary.
        Dictionary<string, object> newItem = new Dictionary<string, object>();

        object value = null;

        foreach (Dictionary<string, object> cardInfo in listOfItemsOnCards)
        {
            if (cardInfo.TryGetValue("item_id", out value))
            {
                if (value.ToString() == itemID)
                {
                    newItem = cardInfo;
                }
            }
        }

        if (newItem.Count == 0)
        {
            foreach (Dictionary<string, object> deckInfo in listOfItemsOnCoins)
            {
                if (deckInfo.TryGetValue("item_id", out value))
                {
                    if (value.ToString() == itemID)
                    {
                        newItem = deckInfo;
                    }
                }
            }
        }

        if (newItem.Count == 0)
        {
            foreach (Dictionary<string, object> deckInfo in listOfItemsOnSets)
            {
                if (deckInfo.TryGetValue("item_id", out value))
                {
                    if (value.ToString() == itemID)
                    {
                        newItem = deckInfo;
                    }
                }
            }
        }

        if (newItem.Count == 0)
        {
            foreach (Dictionary<string, object> deckInfo in listOfItemsOnAvatar)
            {
                if (deckInfo.TryGetValue("item_id", out value))
                {
                    if (value.ToString() == itemID)
                    {
                        newItem = deckInfo;
                    }
                }
            }
        }

        return newItem;
    }

    public Dictionary<string, object> GetItemInformation(string itemID, int value)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        List<Dictionary<string, object>> shopList = new List<Dictionary<string, object>>();
        object itemidVal = null;
        string id = string.Empty;

        // Only the chosen category is searched, and the first match is returned. An unknown
        // category yields null from GetShopInfo, and the foreach then throws.
        shopList = GetShopInfo(value);

        foreach (Dictionary<string, object> list in shopList)
        {
            if (list.TryGetValue("item_id", out itemidVal))
            {
                id = itemidVal.ToString();
                if (id == itemID)
                {
                    result = list;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// The card_id is taken whenever rarity sets a new maximum; the cost check runs only then and
    /// tracks the highest cost seen so far.
    /// </summary>
    public string GetRarestCardID()
    {
        object value = null;
        string cardid = string.Empty;

        int rarity = 0;
        int cost = 0;

        // Example with rows (rarity 2, cost 5, A), (3, 4, B) and (3, 9, C): A sets rarity 2 and
        // cost 5. B raises rarity to 3 and is taken, though its cost 4 isn't higher. C's rarity
        // isn't greater, so B is returned. With no rarity above 0 the result is an empty string.
        foreach (Dictionary<string, object> cardInfo in listOfItemsOnCards)
        {
            if (cardInfo.TryGetValue("rarity", out value))
            {
                if (System.Convert.ToInt32(value.ToString()) > rarity)
                {
                    rarity = System.Convert.ToInt32(value.ToString());

                    if (cardInfo.TryGetValue("card_id", out value))
                    {
                        cardid = value.ToString();
                    }

                    if (cardInfo.TryGetValue("cost", out value))
                    {
                        if (System.Convert.ToInt32(value.ToString()) > cost)
                        {
                            cost = System.Convert.ToInt32(value.ToString());

                            if (cardInfo.TryGetValue("card_id", out value))
                            {
                                cardid = value.ToString();
                            }
                        }
                    }
                }
            }
        }


        return cardid;

    }
}
