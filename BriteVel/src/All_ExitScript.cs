/*
 * Quits the application when CloseApplication is called, and shows the assigned in-game menu
 * whenever Escape is pressed.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;



public class All_ExitScript : MonoBehaviour {

	public GameObject InGameMenu;


	public void CloseApplication()
	{
		Application.Quit();
	}

    private void Update()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
        {
			InGameMenu.SetActive(true);
        }
    }


}
