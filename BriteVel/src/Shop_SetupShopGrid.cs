/*
 * At Start, picks a cell size: 937 by 319 when the ratio exceeds 0.7, otherwise 1085 by 374.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_SetupShopGrid : MonoBehaviour {

    private GridLayoutGroup shopGrid;

	void Start ()
    {
        shopGrid = gameObject.GetComponent<GridLayoutGroup>();

        if (Shop_UIController.UIController.GetScreenRatio() > .7f)
        {
            // The threshold reads the shop controller's ratio while the sizes read the menu
            // controller's, so both must exist here.
            shopGrid.cellSize = new Vector2(menu_UiController.UIController.GetScreenRatio() * 937, menu_UiController.UIController.GetScreenRatio() * 319);
        }
        else
        {
            shopGrid.cellSize = new Vector2(menu_UiController.UIController.GetScreenRatio() * 1085, menu_UiController.UIController.GetScreenRatio() * 374);
        }
    }
}
