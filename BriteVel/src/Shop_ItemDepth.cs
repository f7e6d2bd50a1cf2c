/*
 * Drives one shop item tile. SetinfofromDB copies the ID, name, price, description or card data,
 * and the sale flag from a dictionary into the tile's fields and UI, then picks an icon by item
 * type. Purchase blocks further UI button actions and asks the connection controller to buy the
 * item, with CheckPrice as the callback. CheckPrice charges through the shop manager, shows a
 * result message, and for cards marks the main card sold out or for packs opens the pack. It
 * always ends by unblocking buttons and refreshing the currency display.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Shop_ItemDepth : MonoBehaviour {

    [SerializeField]Image[] SaleNew;
    [SerializeField]Image ItemImage;
    [SerializeField]Text ItemName;
    [SerializeField]Text Price;
    [SerializeField]Text Description;
    [SerializeField]GameObject PromptMessage;
    [SerializeField]Button Purchasebtn;
    [SerializeField]private GameObject cardDetail;

    string shpItemName;
    string shpItemID;
    int shpItemPrice;
    int shpItemIDint;
    string shpItemDesc;
    int itemType;
    GameObject mainCard;
    int coinvalue;
    int box = 0;
    int set = 0;

    static Dictionary<string, int> px;

    public void SetItemIcon()
    {
        if (itemType == 4)
        {
        }

        // Type 0 loads the pack sprite, types 2 and 3 share the box sprite, and type 4 loads the
        // coin sprite. Type 1, or any other value, keeps whatever sprite ItemImage already has.
        // The paths are resolved under a Resources folder.
        switch (itemType)
        {
            case 0: //packs
               ItemImage.sprite = Resources.Load("Shop/Pack1", typeof(Sprite)) as Sprite;
               break;
            case 1: //card
               break;
            case 2: //boosterbox of packs
               ItemImage.sprite = Resources.Load("Shop/Box1", typeof(Sprite)) as Sprite;
               break;
            case 3: //boosterbox of cards
               ItemImage.sprite = Resources.Load("Shop/Box1", typeof(Sprite)) as Sprite;
               break;
            case 4: //coins
               ItemImage.sprite = Resources.Load("Shop/Coin1", typeof(Sprite)) as Sprite;
               break;
        }
    }

    /// <summary>
    /// Every key is optional. A missing key leaves the matching field and label at its previous
    /// value. itemType comes from the caller, not from the dictionary.
    /// </summary>
    public void SetinfofromDB(Dictionary<string, object> iteminfo, int num, GameObject card = null)
    {
        object value = null;

        itemType = num;
        mainCard = card;

        if (iteminfo.TryGetValue("item_id", out value))
        {
            value = iteminfo["item_id"];
            shpItemID = value.ToString();
        }

        if (iteminfo.TryGetValue("name", out value))
        {
            value = iteminfo["name"];
            shpItemName = value.ToString();
            ItemName.text = shpItemName;
        }

        if (iteminfo.TryGetValue("price", out value))
        {

            value = iteminfo["price"];
            // Convert.ToInt32 throws if the price value cannot be converted to an integer.
            shpItemPrice = System.Convert.ToInt32(value);
            Price.text = value.ToString();
            // Coin items (type 4) get " Yen" after the price and every other type gets "c". For
            // example, 300 on a pack shows "300c".
            if (itemType == 4)
            {
                Price.text = Price.text + " Yen";
            }
            else
            {
                Price.text = Price.text + "c";
            }
        }

        if (iteminfo.TryGetValue("card_id", out value))
        {
            value = iteminfo["card_id"];
            // A non-empty card_id hands the whole dictionary to the card detail view. The
            // description is used only when card_id is present but empty.
            if (value.ToString() != string.Empty)
            {
                cardDetail.GetComponent<deck_CardInfo>().Setup(iteminfo);
            }
            else if (iteminfo.TryGetValue("description", out value))
            {
                value = iteminfo["description"];
                SetDescription(value.ToString());
            }
        }

        int on_sale = 0;

        if (iteminfo.TryGetValue("on_sale_flag", out value))
        {
            on_sale = System.Convert.ToInt32(value);
            // A flag of 1 shows every SaleNew marker and 0 hides them all. Any other value leaves
            // them as they were.
            if (on_sale == 0)
            {
                for (int i = 0; i < SaleNew.Length; i++)
                {
                    SaleNew[i].gameObject.SetActive(false);
                }
            }
            if (on_sale == 1)
            {
                for (int i = 0; i < SaleNew.Length; i++)
                {
                    SaleNew[i].gameObject.SetActive(true);
                }
            }
        }

        // This runs last because the icon choice depends on itemType, which was set at the top.
        SetItemIcon();
    }

    public void SetItemName(string value)
    {
        shpItemName = value;
        ItemName.text = shpItemName;
    }

    void SetDescription(string value)
    {
        shpItemDesc = value;

        // The description is split on backticks. The first part is the main text and the second is
        // appended after "Contains:". For example, "Starter`5 cards" shows "Starter\nContains: 5
        // cards". Any parts after the second are ignored.
        string[] Description_pages = shpItemDesc.Split(new[] { "`" }, System.StringSplitOptions.None);

        // An empty first part leaves the previous description text in place.
        if (Description_pages[0] != string.Empty)
        {
            Description.text = Description_pages[0];
        }

        if (Description_pages.Length > 1)
        {
            Description.text = Description.text + "\nContains: " + Description_pages[1];
        }
        else
        {
            SetContains(string.Empty);
        }
    }

    public void SetContains(string value)
    {
    }

    public void SetPurchaseButton(bool value)
    {
        Purchasebtn.interactable = value;
    }

    public void Purchase()
    {
        // Buttons are blocked before the request is sent. Repeated taps are then ignored until
        // CheckPrice calls StopBlockingButtonActions.
        if (!Shop_UIController.UIController.ButtonActionsBlocked())
        {
            Debug.Log("i am allowed cause is button blocked?: " + Shop_UIController.UIController.ButtonActionsBlocked());

            Shop_UIController.UIController.BlockButtonActions();

            all_ConnectionController.Connectioncontroller.BuyItem(shpItemID, CheckPrice);
        }
    }

    public void PurchaseCoins()
    {
        Debug.Log("itemID? : " + shpItemIDint);
        // Item IDs "030" to "033" map to 250, 1500, 3500 and 8500 coins. Any other ID keeps
        // coinvalue from the previous call (0 at first), and BuyWithYen is still called with it.
        switch (shpItemID)
        {
            case "030":
                coinvalue = 250;
            break;
            case "031":
                coinvalue = 1500;
            break;
            case "032":
                coinvalue = 3500;
            break;
            case "033":
                coinvalue = 8500;
            break;
        }
        all_ConnectionController.Connectioncontroller.BuyWithYen(coinvalue);
    }

    void CheckPrice()
    {
        // Cards, type 1, go through the card-limit check first. Every other type goes straight to
        // PurchaseItem.
        if (itemType == 1)
        {
            if (!Shop_ShopManager.ShopManager.IsCardLimit())
            {
                // The "purchased" message appears only when PurchaseItem returns true. The main
                // card is marked sold out in either case.
                if (Shop_ShopManager.ShopManager.PurchaseItem(shpItemPrice))
                {
                    Shop_UIController.UIController.ShowMessage(shpItemName + " has been purchased!!!", shpItemPrice);
                }

                mainCard.GetComponent<Shop_ItemInfo>().Soldout();
            }
            else if (Shop_ShopManager.ShopManager.IsCardLimit())
            {
                Shop_UIController.UIController.ShowMessage("Already bought this card:" + shpItemName, 0);
                mainCard.GetComponent<Shop_ItemInfo>().Soldout();
            }
            else
            {
                Shop_UIController.UIController.ShowMessage("Cannot buy " + shpItemName + " need " + (shpItemPrice - Shop_ShopManager.ShopManager.GetMoney()).ToString() + " Astrocoins", 0);
            }
        }
        else
        {
            if (Shop_ShopManager.ShopManager.PurchaseItem(shpItemPrice))
            {
                // After a successful buy, packs (type 0) also open the pack view. Types above 1
                // only show the message.
                if (itemType == 0)
                {
                    Shop_UIController.UIController.ShowMessage(shpItemName + " has been purchased!!!", shpItemPrice);

                    Shop_UIController.UIController.OpenPack();
                }
                else if (itemType > 1)
                {
                    Shop_UIController.UIController.ShowMessage(shpItemName + " has been purchased!!!", shpItemPrice);
                    Debug.LogWarning("Still don't have something for boxes yet!");
                }
            }
            else
            {
                // The shortfall is price minus current money. For example, price 500 with 320
                // money shows "need 180".
                Shop_UIController.UIController.ShowMessage("Cannot buy " + shpItemName + " need " + (shpItemPrice - Shop_ShopManager.ShopManager.GetMoney()).ToString() + " Astrocoins", 0);
            }
        }

        // This runs on every path, so it always pairs with the BlockButtonActions call in
        // Purchase.
        Shop_UIController.UIController.StopBlockingButtonActions();
        Shop_UIController.UIController.UpdateCurrency();
    }
}
