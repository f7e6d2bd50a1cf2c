/*
 * Provides UI hooks that show or hide this object and reorder it among its siblings. The last
 * sibling is drawn on top.
 */
using UnityEngine;

public class TogglePanel : MonoBehaviour {
    public void ShowHidePanel(bool input){
        gameObject.SetActive(input);
    }

    public void MoveTop(){
        this.transform.SetAsLastSibling();
    }

    public void MoveBottom(){
        transform.SetAsFirstSibling();
    }
}
