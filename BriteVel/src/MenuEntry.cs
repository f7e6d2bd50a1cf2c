using UnityEngine;
using System.Collections.Generic;

public class MenuEntry : MonoBehaviour {

    /// <summary>
    /// The entry is shown when the current menu is menuToOpen or any menu in activeIn; it is hidden
    /// for every other menu.
    /// </summary>
    public Menus menuToOpen = Menus.Invalid;
    public List<Menus> activeIn = new List<Menus>();

    void Start()
    {
        // It subscribes before hiding itself, because events still reach inactive objects. The
        // handler is removed in OnDestroy, so it is not called after this object is destroyed.
        menu_UiController.OnMenuChanged += OnMenuChange;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        menu_UiController.OnMenuChanged -= OnMenuChange;
    }

    void OnMenuChange(Menus currentMenuType)
    {
        bool openMenu = false;
        for(int i=0;i<activeIn.Count; i++)
        {
            if(currentMenuType == activeIn[i])
            {
                openMenu = true;
                break;
            }
        }
        if(currentMenuType == menuToOpen)
        {
            openMenu = true;
        }
        if(openMenu)
        {
            gameObject.SetActive(true);
        }
        else
        {
            // This compares against Unity's overloaded null, which is true once the object is
            // destroyed, so a handler left on a destroyed entry is skipped.
            if(gameObject!=null)
            gameObject.SetActive(false);
        }
    }
}
