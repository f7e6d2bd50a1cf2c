/*
 * Drives one shop item tile. SetinfofromDB copies a server row dictionary into private state and
 * the tile's labels. It marks the tile sold out when PlayerPrefs already holds that row's end time
 * under the item id, then loads an icon chosen by the item type number. OpenPrompt later spawns a
 * detail prompt from the same row and type, parented to the coin shop canvas for type 4 and to the
 * front panel for every other type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Shop_ItemInfo : MonoBehaviour
{
    [SerializeField]
    private Image[] SaleNew;

    [SerializeField]
    private GameObject PromptMssg;

    [SerializeField]
    private Image ItemImage;

    [SerializeField]
    private Text ItemName;

    [SerializeField]
    private Text Price;

    [SerializeField]
    private GameObject Card;

    [SerializeField]
    private GameObject SoldOut;

    [SerializeField]
    private Button ItemButton;

    [SerializeField]
    private Transform CoinShopCanvas;

    [SerializeField]
    private GameObject TutorialHighlight;

    private string itemName;
    private string desc;
    private string contains;
    private string itemIDstring;
    private string origCardID;
    private string endtime;

    private int price;
    private int yenPrice;
    private int cardID;
    private int itemIDvalue;
    private int itemType;

    private bool cardSoldOut;

    private GameObject target;
    private Transform FrontPanel;

    private Dictionary<string, object> cardinfo;
    private GameTime T;
    private GameTime TargetTime;

    void Start ()
    {
        // itemType still holds 0 here unless SetinfofromDB ran before Start. FrontPanel, the
        // parent OpenPrompt uses for non-coin prompts, is fetched only when no coin shop canvas is
        // assigned.
        if (itemType != 4 && CoinShopCanvas == null)
        {
            FrontPanel = Shop_UIController.UIController.GetFrontPanel();
        }
    }
	
	void Update ()
    {
	}

    /// <summary>
    /// Each part is the raw field difference between TargetTime and T, padded to two digits when
    /// below 10. For example, differences of 5 h, 30 min and 7 s give "05:30:07".
    /// </summary>
    private string AdjustTime()
    {
        string newDate = string.Empty;
        if (TargetTime.GetHour() - T.GetHour() < 10)
        {
            newDate += "0" + (TargetTime.GetHour() - T.GetHour()).ToString() + ":";
        }
        else
        {
            newDate += (TargetTime.GetHour() - T.GetHour()).ToString() + ":";
        }

        if (TargetTime.GetMinute() - T.GetMinute() < 10)
        {
            newDate += "0" + (TargetTime.GetMinute() - T.GetMinute()).ToString() + ":";
        }
        else
        {
            newDate += (TargetTime.GetMinute() - T.GetMinute()).ToString() + ":";
        }

        if (TargetTime.GetSeconds() - T.GetSeconds() < 10)
        {
            newDate += "0" + (TargetTime.GetSeconds() - T.GetSeconds()).ToString();
        }
        else
        {
            newDate += (TargetTime.GetSeconds() - T.GetSeconds()).ToString();
        }

        return newDate;
    }

    private bool CheckTimeOut()
    {
        // The three differences are added without weighting by unit. So 0 h, 0 min and -1 s sum to
        // -1, which marks the item sold out.
        if ((TargetTime.GetHour() - T.GetHour() + (TargetTime.GetMinute() - T.GetMinute()) + (TargetTime.GetSeconds() - T.GetSeconds())) <= -1)
        {
            Soldout();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Storing endtime under the item id lets a later SetinfofromDB with the same end_time show the
    /// tile as sold out again.
    /// </summary>
    public void Soldout()
    {
        PlayerPrefs.SetString(itemIDstring, endtime);
        ItemButton.interactable = false;
        SoldOut.SetActive(true);
        cardSoldOut = true;
    }

    /// <summary>
    /// num is stored before any field is read because the price suffix and SetItemIcon depend on
    /// it. item_id is read first since end_time uses itemIDstring as its PlayerPrefs key. A missing
    /// key leaves the matching field at its default, and a non-numeric value makes Convert.ToInt32
    /// throw.
    /// </summary>
    public void SetinfofromDB(Dictionary<string, object> iteminfo, int num)
    {
        object val = null;
        cardinfo = iteminfo;
        itemType = num;

        if (iteminfo.TryGetValue("item_id", out val))
        {
            val = iteminfo["item_id"];
            itemIDstring = val.ToString();
            itemIDvalue = System.Convert.ToInt32(val);
        }

        if (iteminfo.TryGetValue("name", out val))
        {
            val = iteminfo["name"];
            itemName = val.ToString();
            ItemName.text = itemName;
        }

        if (iteminfo.TryGetValue("price", out val))
        {
            val = iteminfo["price"];
            price = System.Convert.ToInt32(val);
            Price.text = val.ToString();
            
            if (itemType == 4)
            {
                Price.text += " Yen";
            }
            else
            {
                Price.text += "c";
            }
            
        }

        if (iteminfo.TryGetValue("card_id", out val))
        {
            val = iteminfo["card_id"];
            if (val.ToString() != string.Empty)
            {
                origCardID = val.ToString();
                // Drops the first two characters and parses the rest, so "ST0012" gives 12.
                // Shorter or non-digit values throw.
                cardID = System.Convert.ToInt32(origCardID.Substring(2));
            }
        }

        int saleOrNew = 0;

        if (iteminfo.TryGetValue("on_sale_flag", out val))
        {
            saleOrNew = System.Convert.ToInt32(val);
            // A flag of 0 hides every badge and 1 shows them all; any other value leaves them
            // unchanged.
            if (saleOrNew == 0)
            {
                for (int i = 0; i < SaleNew.Length; i++)
                {
                    SaleNew[i].gameObject.SetActive(false);
                }
            }

            if (saleOrNew == 1)
            {
                for (int i = 0; i < SaleNew.Length; i++)
                {
                    SaleNew[i].gameObject.SetActive(true);
                }
            }
        }

        if (iteminfo.TryGetValue("end_time", out val))
        {
            if (val.ToString() != string.Empty)
            {
                endtime = val.ToString();
                if (PlayerPrefs.GetString(itemIDstring) == val.ToString())
                {
                    Soldout();
                }
                else
                {
                    // A different end_time means a new sale window, so the stale stored key is
                    // removed.
                    cardSoldOut = false;
                    PlayerPrefs.DeleteKey(itemIDstring);

                }
                TargetTime = shop_TimeCountdown.TimeCountdown.GetTargetTime();

            }
        }
        SetItemIcon(itemIDvalue, itemType);
    }

    /// <summary>
    /// Type 0 appends the item id to the path, so item 3 loads "Shop/Pack3". Type 1 hands the whole
    /// row to the card display, and unknown types leave the image as it was.
    /// </summary>
    private void SetItemIcon(int itemID, int list)
    {
        switch (list)
        {
            // Set the item icon for a card set?
            case 0:
                ItemImage.sprite = (Sprite)Resources.Load("Shop/Pack" + itemID, typeof(Sprite));
                break;
            // Set the item icon for a card?
            case 1:
                Card.GetComponentInChildren<deck_CardInfo>().Setup(cardinfo);
                break;
            case 2:
                ItemImage.sprite = (Sprite)Resources.Load("Shop/Box1", typeof(Sprite));
                break;
            // Set the item icon for a deck?
            case 3:
                ItemImage.sprite = (Sprite)Resources.Load("Shop/Box1", typeof(Sprite));
                break;
            case 4:
                ItemImage.sprite = (Sprite)Resources.Load("Shop/Coin1", typeof(Sprite));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each call creates a new prompt. Only card prompts receive this tile, and coin prompts skip
    /// the affordability check that sets the purchase button.
    /// </summary>
    public void OpenPrompt()
    {
        target = Instantiate(PromptMssg);
        Shop_ItemDepth iDepthInfo;
        if (itemType == 1)
        {
            iDepthInfo = target.GetComponent<Shop_ItemDepth>();
            iDepthInfo.SetinfofromDB(cardinfo, itemType, this.gameObject);
            iDepthInfo.SetPurchaseButton(Shop_ShopManager.ShopManager.CheckIfCanBuy(price));
            target.transform.SetParent(FrontPanel, false);
        }
        else if (itemType == 4)
        {
            iDepthInfo = target.GetComponent<Shop_ItemDepth>();
            iDepthInfo.SetinfofromDB(cardinfo, itemType, null);
            target.transform.SetParent(CoinShopCanvas, false);
        }
        else
        {
            iDepthInfo = target.GetComponent<Shop_ItemDepth>();
            iDepthInfo.SetinfofromDB(cardinfo, itemType, null);
            iDepthInfo.SetPurchaseButton(Shop_ShopManager.ShopManager.CheckIfCanBuy(price));
            target.transform.SetParent(FrontPanel, false);
        }
    }

    public void TurnOnOffHighlight(bool Active)
    {
        TutorialHighlight.SetActive(Active);
    }

}
