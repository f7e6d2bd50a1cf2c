/*
 * Shows a single skill description popup that closes itself after a few seconds. The first
 * instance registers itself in the static property on Start, and any later copy destroys its own
 * object. Every show restarts the close timer. A card shown through the card path is told when its
 * popup opens and when it closes. The showing flag is static and shared by all instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class match_SkillInfoPopup : MonoBehaviour {

    public Image skillInfoBackground;
    public Text skillDescription;
    private float timeTillClose = 3; // the time in seconds the popup is being shown
    private match_Card cardReference;
    public static match_SkillInfoPopup SkillInfoPopUp { get; private set; }

    private static bool isShowing = false;

    private void Start() {
        if(SkillInfoPopUp != null) { // if already there destroy the gameobject
            if(SkillInfoPopUp != this) {
                Destroy(this.gameObject);
                return;
            }
        } else { // if not set the instance variable
            SkillInfoPopUp = this;
        }

        this.CloseInfoPopUp(); // start in the closed state
    }

    public void ShowSkillInfoPopUp(all_Skill skill, match_Card cardReference) {
        Debug.Log("open info popup");
        // close old info popup
        if(this.cardReference != null) {
            this.cardReference.ClosedPopUp();
        }
        isShowing = true;
        this.cardReference = cardReference;
        this.cardReference.ShowingPopUp();
        skillDescription.text = skill.GetSkillText();
        skillInfoBackground.gameObject.SetActive(true);
        
        // Restarting the countdown gives every show a full timeTillClose seconds, however close
        // the previous one was to closing.
        this.StopAllCoroutines();// stop last closing coroutine
        StartCoroutine(this.CloseCountDown());
    }

    public void ShowSkillInfoPopUpFromSkillID(int skillID)
    {
        Debug.Log(skillID);
        isShowing = true;
        all_Skill skill = all_SkillController.Skillcontroller.GetSkill(skillID);
        skillDescription.text = skill.GetSkillText();
        skillInfoBackground.gameObject.SetActive(true);

        this.StopAllCoroutines();// stop last closing coroutine
        StartCoroutine(this.CloseCountDown());
    }

    public static bool IsShowing() {
        return isShowing;
    }

    public void CloseInfoPopUp() {
        // The flag is raised on every close, including the timed close and the initial close in
        // Start.
        all_TouchController.TouchController.infoPopUpClosedWithThisClick = true;
        if(cardReference != null) {
            cardReference.ClosedPopUp();
            cardReference = null;
        }
        isShowing = false;
        skillInfoBackground.gameObject.SetActive(false);
        skillDescription.text = string.Empty;
    }

    private IEnumerator CloseCountDown() {
       float countDown = 0;

       // The countdown adds scaled frame time, so it pauses while Time.timeScale is 0; at 60
       // frames per second it closes after about 180 frames.
       while(countDown < timeTillClose) {
           countDown += Time.deltaTime;
           yield return null;
       }

       this.CloseInfoPopUp();
    }
}
