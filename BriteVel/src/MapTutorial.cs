/*
 * Stages the tutorial map by revealing elements and handing control to the next tutorial step.
 * Each Show method starts a coroutine that waits briefly, interpolates a color or scale once per
 * frame using Time.deltaTime, then sets the final value and, for the level marker and shop button,
 * starts a color ping-pong through all_GameObjectUtils. The Load methods instantiate a canvas
 * prefab, rename it, bind its Canvas to the main camera and start a tutorial conversation.
 * GoToTutorialBattle builds a TutorialManager to switch to the battle scene. Only coroutines and
 * instantiated objects hold state; the class keeps none between calls apart from its inspector
 * references.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;


// MapTutorial

public class MapTutorial : MonoBehaviour
{
    public GameObject shopButton;
    public GameObject shopHighlight;
    public GameObject shopCanvas;
    public GameObject deckBuilderCanvas;
    public GameObject LevelMarker;
    public GameObject LevelHighligh;
    public GameObject StageSelect;
    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    public int tutorialTag = 0;

    #region Methods
    void Start()
    {

    }

    public void ShowTutorialBattleStage()
    {
        StartCoroutine(AnimLevelMarker());
    }

    IEnumerator AnimLevelMarker()
    {
        // One second passes before the fade starts.
        yield return new WaitForSeconds(1);
        float animTime = 0.8f;
        float timer = 0;

        // Alpha 0, so the marker starts fully transparent and fades toward opaque white.
        Color startColor = new Color(255, 255, 255, 0);

        Image stageImage = LevelMarker.GetComponent<Image>();
        // The loop ends once timer reaches animTime squared: 0.64 s for animTime 0.8, when the
        // lerp factor is 0.8; the color is then set to white after the loop.
        while ((timer / animTime) < animTime)
        {
            stageImage.color = Color.Lerp(startColor, Color.white, Mathf.Clamp01(timer / animTime));
            timer += Time.deltaTime;
            yield return null;
        }

        // The ping-pong starts only after the marker is fully white.
        LevelHighligh.GetComponent<all_GameObjectUtils>().StartColorPingPong();
        stageImage.color = Color.white;
        yield return null;
    }

    public void ShowStageSelect()
    {
        StartCoroutine(AnimStageSelect());
    }

    IEnumerator AnimStageSelect()
    {
        yield return new WaitForSeconds(0.1f);
        float animTime = 0.2f;
        float timer = 0;
        // Looks the button up by scene object name, so a renamed or missing "StartButton" makes
        // this line throw.
        GameObject.Find("StartButton").GetComponent<Button>().enabled = true;
        Image stageImage = LevelMarker.GetComponent<Image>();
        // With animTime 0.2 the loop ends once timer reaches 0.04 s, when the scale factor is 0.2;
        // the line after the loop sets the full scale.
        while ((timer / animTime) < animTime)
        {
            StageSelect.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Clamp01(timer / animTime));
            timer += Time.deltaTime;
            yield return null;
        }
        StageSelect.transform.localScale = Vector3.one;
        yield return null;
    }

    public void GoToTutorialBattle()
    {
        // The constructor already calls StartTutorial with flag 2 cast to Tutorial before the next
        // line runs.
        TutorialManager manager = new TutorialManager(2);
        manager.StartTutorial(Tutorial.BattleTutorial);
    }

    public void NewsHadBeenChecked()
    {
    }

    public void StartLastConversation()
    {
        StartCoroutine(StartLastConversationIE());
    }

    IEnumerator StartLastConversationIE()
    {
        // Half a second passes before conversation 1002 starts.
        yield return new WaitForSeconds(.5f);
        tutorial_ConversationController.ConversatioController.StartConversation(1002);
    }

    public void ShowShopButton()
    {
        StartCoroutine(AnimShopButton());
    }

    IEnumerator AnimShopButton()
    {
        yield return new WaitForSeconds(1);
        float animTime = 0.8f;
        float timer = 0;
        Image shopImage = shopButton.GetComponent<Image>();
        Image highlightImage = shopHighlight.GetComponent<Image>();
        Color startColor = shopImage.color;
        Color highlightStart = highlightImage.color;
        // Same end condition as the level marker fade: it stops at 0.64 s with a lerp factor of
        // 0.8, and the final white is set afterwards.
        while ((timer / animTime) < animTime)
        {
            shopImage.color = Color.Lerp(startColor, Color.white, Mathf.Clamp01(timer / animTime));
            highlightImage.color = Color.Lerp(highlightStart, Color.red, Mathf.Clamp01(timer / animTime));
            timer += Time.deltaTime;
            yield return null;
        }
        // The button accepts clicks only after the fade, so it can't be pressed while it is still
        // appearing.
        shopButton.GetComponent<Button>().enabled = true;
        shopHighlight.GetComponent<all_GameObjectUtils>().StartColorPingPong();
        shopImage.color = Color.white;
        yield return null;
    }


    public void LoadShopTutorial()
    {
        GameObject shopScene = Instantiate(shopCanvas);
        // The instance is renamed so it doesn't carry the "(Clone)" suffix Unity gives to
        // instantiated objects.
        shopScene.name = "MainShop";
        // Binds the instantiated canvas to the main camera so it renders in the current scene.
        shopScene.GetComponentInChildren<Canvas>().worldCamera = Camera.main;
        tutorial_ConversationController.ConversatioController.StartConversation(1001);
    }

    public void LoadDeckTutorial()
    {
        GameObject DeckScene = Instantiate(deckBuilderCanvas);
        DeckScene.name = "DeckBuilder";
        DeckScene.GetComponentInChildren<Canvas>().worldCamera = Camera.main;
        tutorial_ConversationController.ConversatioController.StartConversation(1003);
    }
    #endregion
}
