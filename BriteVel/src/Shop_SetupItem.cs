/*
 * At Start, sizes this item's LayoutElement to a 528 by 640 base scaled by the shop screen ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_SetupItem : MonoBehaviour {

    private LayoutElement Item;
	void Start ()
    {
        Item = gameObject.GetComponent<LayoutElement>();

        Item.minWidth = Shop_UIController.UIController.GetScreenRatio() * 528;
        Item.minHeight = Shop_UIController.UIController.GetScreenRatio() * 640;
	}
}
