/*
 * Holds the price, item ID and main card for a shop card-detail panel. Purchase sends the ID to
 * the connection controller's BuyItem with CheckPrice as the callback, and CheckPrice then marks
 * the main card sold out. SetItemID must be called before a purchase completes, because CheckPrice
 * uses mainCard.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_CardDepth : MonoBehaviour {

    [SerializeField] Text Price;
    [SerializeField] Button Purchasebtn;

    int shpItemPrice;
    string shpItemID;
    string shpItemName;

    GameObject mainCard;

    /// <summary>
    /// Stores the price and shows it with the "Buy - Price" prefix. For example, 300 becomes "Buy -
    /// Price 300".
    /// </summary>
    public void SetPrice(int value)
    {
        shpItemPrice = value;
        Price.text = "Buy - Price " + value.ToString();
    }

    public void SetItemID(string value, string value2, GameObject gmobj_value)
    {
        shpItemID = value;
        shpItemName = value2;
        mainCard = gmobj_value;
    }

    public void SetPurchaseButton(bool value)
    {
        Purchasebtn.interactable = value;
    }

    public void Purchase()
    {
        all_ConnectionController.Connectioncontroller.BuyItem(shpItemID, CheckPrice);
    }

    void CheckPrice()
    {
        // In both branches the main card's Shop_ItemInfo is marked sold out, whatever IsCardLimit
        // reports.
        if (!Shop_ShopManager.ShopManager.IsCardLimit())
        {
            mainCard.GetComponent<Shop_ItemInfo>().Soldout();
        }
        else if (Shop_ShopManager.ShopManager.IsCardLimit())
        {
            mainCard.GetComponent<Shop_ItemInfo>().Soldout();
        }
        else
        {
        }
    }
}
