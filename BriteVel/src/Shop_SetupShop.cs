/*
 * At Start, sets the grid's constraint count from the shop screen ratio: 3 when the ratio exceeds
 * 0.7, otherwise 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_SetupShop : MonoBehaviour {

    private GridLayoutGroup shopGrid;

	void Start ()
    {
        shopGrid = gameObject.GetComponent<GridLayoutGroup>();

        if (Shop_UIController.UIController.GetScreenRatio() > .7f)
        {
            shopGrid.constraintCount = 3;
        }
        else
        {
            shopGrid.constraintCount = 2;
        }

    }
}
