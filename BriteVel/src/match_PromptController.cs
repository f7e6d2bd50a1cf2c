using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Use if you need a prompt, seting text and opening it up like (match_PromptController.promptController.SetCustomTextAndShow("Some text"))
/// </summary>
public class match_PromptController : MonoBehaviour
{

    /// <summary>
    /// Only one instance is kept; any later copy destroys itself in Awake.
    /// </summary>
    public static match_PromptController promptController { get; private set; } // this is for the singleton, "is only one instance accessible and can be destroyed internally"
    private RectTransform _rect;

    public GameObject backGround;
    public GameObject text;
    public GameObject button;
    Text _text;
    private bool opened = false;
    /// <summary>
    /// timeToShow is never read here.
    /// </summary>
    private float timeToShow = 0.1f;
    private float timeTillClose = 1.5f;

    private void Awake()
    {
        if (promptController != null && promptController != this) // singleton
        { 
            Destroy(this.gameObject);
            return;
        }
        promptController = this;
    }

    private void Start()
    {
        _rect = GetComponent<RectTransform>();
        _text = text.GetComponent<Text>();
        backGround.SetActive(false);
        text.SetActive(false);
        button.SetActive(false);
    }

    private void Update()
    {
        // While the prompt is open it counts down timeTillClose and hides itself once it reaches
        // zero.
        if (opened)
        {
            if(timeTillClose >0)
            {
                timeTillClose -= Time.deltaTime;
            }
            else
            {
                HidePrompt();
            }
        }
    }

    /// <summary>
    /// Sets the text which should be shown.
    /// </summary>
    /// <param name="customText">The text which should be shown.</param>
    public void SetCustomTextAndShow(string customText)
    {
        // The text and its reference are set in Start, so calling this before Start runs would hit
        // a null _text.
        backGround.SetActive(true);
        text.SetActive(true);
        button.SetActive(true);
        _text.text = customText;
        // Showing the prompt again while it is open does not restart the countdown, so the new
        // text closes when the old timer runs out.
        opened = true;
    }

    /// <summary>
    /// Hides the prompt.
    /// </summary>
    public void HidePrompt()
    {
        backGround.SetActive(false);
        text.SetActive(false);
        button.SetActive(false);
        opened = false;
        // Resets the timer here, so the next prompt gets the full 1.5 seconds.
        timeTillClose = 1.5f;
    }

}
