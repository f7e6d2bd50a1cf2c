/*
 * Fills the four shop panels when the scene starts. For each category index 0–3 it fetches that
 * category's records from the shop manager and picks a prefab: the pack prefab for 0 and 2, the
 * card prefab for 1 and the deck prefab for 3. It then creates one item per record and hands the
 * record to the item's Shop_ItemInfo. ShopPanel therefore needs at least four entries, one per
 * category index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shop_InfoController : MonoBehaviour
{

    [SerializeField]
    private Transform[] ShopPanel;
    [SerializeField]
    private GameObject ItemPack;
    [SerializeField]
    private GameObject ItemCard;
    [SerializeField]
    private GameObject ItemDeck;
    List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

    void Start()
    {
        GameObject tempitem;
        GameObject BuildingItem = null;
        for (int i = 0; i < 4; i++)
        {

            list = Shop_ShopManager.ShopManager.GetShopInfo(i, null);
            Debug.Log(list.Count);
            if (i == 0 || i == 2)
            {
                BuildingItem = ItemPack;
            }
            else if (i == 1)
            {
                BuildingItem = ItemCard;
            }
            else if (i == 3)
            {
                BuildingItem = ItemDeck;
            }

            for (int j = 0; j < list.Count; j++)
            {

                // Items are created at this object's position and scale, then reparented with
                // worldPositionStays false, so the panel's layout decides where they end up.
                tempitem = Instantiate(BuildingItem, gameObject.transform.position, gameObject.transform.rotation);
                tempitem.transform.localScale = gameObject.transform.lossyScale;

                // Only the first item of category 0 is given to the shop tutorial, and only while
                // the tutorial flag is at the shop step.
                if(i == 0 && j == 0){

                    if(all_ConnectionController.Connectioncontroller.tutorialFlag == (int)Tutorial.ShopTutorial){
                        ShopTutorial.shopTutorial.cardSet = tempitem.GetComponent<Shop_ItemInfo>();

                    }
                }
                tempitem.GetComponent<Shop_ItemInfo>().SetinfofromDB(list[j], i);
                tempitem.transform.SetParent(ShopPanel[i], false);
            }
        }

    }

}
