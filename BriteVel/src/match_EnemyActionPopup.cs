/*
 * Shows the opponent's actions one at a time in a popup that fades in, holds and fades out.
 * AddActionNews appends a text/number pair to listOfActions. It starts ShowActionPopUp when
 * nothing is showing, restarts it during a fade-out, and only queues while the popup is visible.
 * ShowActionPopUp takes entries from the front, shows each for showMessageForSeconds and then
 * starts FadeOutPopUp, with the two flags recording which phase is running. Start publishes the
 * single instance as EnemyPopUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class match_EnemyActionPopup : MonoBehaviour {

    public Text actionText = null;
    public Image popupBackground = null;
    public float showMessageForSeconds = 1.5f;
    public Image skillIcon = null;
    private bool popupFadingInOrVisible = false;
    private bool popupFadingOut = false;

    public static match_EnemyActionPopup EnemyPopUp { get; private set; }

    private List<KeyValuePair<string, int>> listOfActions = new List<KeyValuePair<string, int>>();

    private void Start() {
        if (EnemyPopUp != null && EnemyPopUp != this) {
            Destroy(gameObject);
            return;
        }
        EnemyPopUp = this;
    }

    public void AddActionNews(KeyValuePair<string, int> whatDidYouDo) {
        listOfActions.Add(whatDidYouDo);
        if (popupFadingInOrVisible == false) {
            StartCoroutine(ShowActionPopUp());
        }
        else {
            if (popupFadingOut) {
                // Stopping by name works because FadeOutPopUp is started with its string name; the
                // new show then fades in from whatever alpha the fade-out had reached.
                StopCoroutine("FadeOutPopUp");
                StartCoroutine(ShowActionPopUp());
            }
        }

    }

    IEnumerator ShowActionPopUp() {
        popupBackground.gameObject.SetActive(true);
        popupFadingInOrVisible = true;
        popupFadingOut = false;

        float fadingDuration = 0.5f;
        float currentTime = 0f;

        KeyValuePair<string, int> nextAction = GetNextAction();
        actionText.text = nextAction.Key;
        // Numbers above 99 load a skill icon, e.g. 105 loads sprite "SkillIcon_105" from "skills";
        // for lower numbers the icon keeps its previous sprite.
        if (nextAction.Value > 99) {
            skillIcon.sprite = all_SpriteLoader.SpriteLoader.GetSprite("skills", "SkillIcon_" + nextAction.Value);
        }

        while (currentTime < fadingDuration) {
            float currentAlpha = actionText.color.a;
            // Lerping from the current alpha toward 1 with a growing fraction makes the fade ease
            // out and continue smoothly from a partly faded state.
            float newAlpha = Mathf.Lerp(currentAlpha, 1f, currentTime / fadingDuration);
            actionText.color = new Color(actionText.color.r, actionText.color.g, actionText.color.b, newAlpha);
            popupBackground.color = new Color(popupBackground.color.r, popupBackground.color.g, popupBackground.color.b, newAlpha);

            if (skillIcon.sprite != null) {
                skillIcon.color = new Color(skillIcon.color.r, skillIcon.color.g, skillIcon.color.b, newAlpha);
            }

            currentTime += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(showMessageForSeconds);

        // Actions queued meanwhile are shown in turn, each held as long as the first.
        while (listOfActions.Count > 0) {
            nextAction = GetNextAction();
            actionText.text = nextAction.Key;
            yield return new WaitForSeconds(showMessageForSeconds);
        }

        StartCoroutine("FadeOutPopUp");
    }

    IEnumerator FadeOutPopUp() {
        popupFadingOut = true;
        popupFadingInOrVisible = false;
        float fadingDuration = 0.5f;
        float currentTime = 0f;

        while (currentTime < fadingDuration) {
            float newAlpha = Mathf.Lerp(1f, 0f, currentTime / fadingDuration);

            actionText.color = new Color(actionText.color.r, actionText.color.g, actionText.color.b, newAlpha);
            popupBackground.color = new Color(popupBackground.color.r, popupBackground.color.g, popupBackground.color.b, newAlpha);
            skillIcon.color = new Color(skillIcon.color.r, skillIcon.color.g, skillIcon.color.b, newAlpha);

            currentTime += Time.deltaTime;
            yield return null;
        }

        popupBackground.gameObject.SetActive(false);
        yield return null;
    }

    private KeyValuePair<string, int> GetNextAction() {
        // Callers read from the list only right after an Add or a Count check; on an empty list
        // this index would throw ArgumentOutOfRangeException.
        KeyValuePair<string, int> value = listOfActions[0];
        listOfActions.Remove(value);
        return value;
    }

}
