/*
 * Provides button hooks for a deck-builder panel: destroying the panel, reopening the menu canvas,
 * showing a linked card panel, or leaving to the main menu.
 */
using UnityEngine;

public class deck_DestroyPanel : MonoBehaviour {

    GameObject PaneltoToggle;
	public  void SetPaneltoToggle(GameObject target){
		PaneltoToggle = target;
	}

	public void Destroypanel(){
        // Only this variant clears the static deck_DeckAdd.warnSent flag. DestroypanelInstant
        // leaves it as it is.
        deck_DeckAdd.warnSent = false; 
		Destroy(gameObject);
	}

    public void DestroypanelInstant()
    {
        Destroy(gameObject);
    }

    public void OpenMenu(){
        // The canvas is switched off and then on again within the same call.
        menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, false);
        menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, true);
    }

    public void OpenCardPanel(){
        // SetPaneltoToggle must be called first, or there is no panel to show.
        PaneltoToggle.SetActive(true);
    }

    public void DestroyRoot(){
        GameObject root = GameObject.Find("DeckBuilder");
        // The menu controller is told to close and go to the main menu before the DeckBuilder root
        // is destroyed.
        Camera.main.GetComponent<menu_UiController>().ClosedMenu();
        Camera.main.GetComponent<menu_UiController>().GotoMainMenu();
        Destroy(root);
    }
}
