/*
 * Looks up and stores this object's GridLayoutGroup when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_SetupButtons : MonoBehaviour {

    private GridLayoutGroup ShopButtons;

	void Start ()
    {
        ShopButtons = gameObject.GetComponent<GridLayoutGroup>();
    }
}
