/*
 * Moves from this panel into a game scene. EnemyFound records whether a scene should load and
 * turns on the transition Animator. ChangeScene starts a coroutine that waits three seconds, stops
 * the music and, if loading was requested, picks the target scene. Start shows a random hint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class menu_AnimateProfilePanel : MonoBehaviour
{

    public WaitForSeconds waitTimeHighlight = new WaitForSeconds(0.75f);
    public WaitForSeconds waitTime = new WaitForSeconds(0.075f);


	public Animator ArenaTransistion;

	menu_Profile profiletarget;

	Color tempAlpha;

	Color[] childColor;

	int Highlight;
	
	float stopCheck;

	System.Action LastActiontoCall;

	bool Loadscene;


	private float journeyLength;
	private float distCovered;
	private float fracJourney;
	private float startTime;

	private Vector3 OrigPosition;
	private Vector3 TopPosition;

	public UnityEngine.UI.Text hintText;
    private void Start()
    {
        tempAlpha = Color.white;
        tempAlpha.a = 0f;
        Highlight = 0;
		hintText.text = all_GameConstants.GameConstants.GetRandomHint ();
    }

    /// <summary>
    /// animeExpo is checked first. Next, an active room picks the mobile or PC scene; otherwise a
    /// tutorialFlag of 2 or less loads the tutorial. For example, with no room, tutorialFlag 3 and
    /// a non-mobile device, GameScenePCVer loads. When Loadscene is false the music still stops but
    /// no scene loads.
    /// </summary>
    IEnumerator LoadScene()
	{

		yield return new WaitForSeconds (3);
		all_SoundController.SoundController.StopMusic ();
		if (Loadscene) {
			if (all_ConnectionController.Connectioncontroller.animeExpo) {
				all_SceneController.Scenecontroller.ChangeToScene ("GameScenePCVer");
			}
			else if (all_PhotonController.PhotonController.CurrentRoom != null) {
				if (all_GameConstants.GameConstants.IsMobile ()) {
					all_SceneController.Scenecontroller.ChangeToScene ("GameScene");
				} else {
					all_SceneController.Scenecontroller.ChangeToScene ("GameScenePCVer");
				}
			} else {
				if (all_ConnectionController.Connectioncontroller.tutorialFlag <= 2) {
					all_SceneController.Scenecontroller.ChangeToScene ("Tutorial_GameScene");
				}
				else if (all_GameConstants.GameConstants.IsMobile ()) {
					all_SceneController.Scenecontroller.ChangeToScene ("GameScene");
				} else {
					all_SceneController.Scenecontroller.ChangeToScene ("GameScenePCVer");
				}
			}
		}

    }


	public void EnemyFound(bool value = true)
	{
		Loadscene = value;
		ArenaTransistion.enabled = true;
    }

	void FadeInPlayerPanel()
	{
		
	}

	void FadeInEnemyPanel()
	{
		
	}

	void FadeInVS()
	{
		
	}
	

	public void ChangeScene()
	{
		StartCoroutine(LoadScene());
	}

}
