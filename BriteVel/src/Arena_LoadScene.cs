using UnityEngine;

public class Arena_LoadScene : MonoBehaviour {
    public menu_AnimateProfilePanel controller;

    // Use this for initialization
    void Start () {
        // The scene change is handed to the profile panel controller as soon as this object
        // starts.
        controller.ChangeScene();
	}
}
