using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The yes/no message box. DecisionCall shows a question and keeps one callback for each answer;
/// the box's two buttons call DecisionYes and DecisionNo, which close the box and run the
/// matching callback. Like Prompt, the box hides itself when it wakes.
/// </summary>
public class menu_DecisionPrompt : MonoBehaviour {

    public Text messageText;

    private Action callbackForNo;
    private Action callbackForYes;

    void Awake()
    {
        // The buttons carry Text labels too, so the first Text in the children is only taken
        // when none was assigned in the Inspector.
        if (messageText == null)
        {
            messageText = gameObject.GetComponentInChildren<Text>();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the question and remembers the callbacks. A later call replaces callbacks that were
    /// never answered. Either callback may be null, in which case that answer only closes the box.
    /// </summary>
    /// <param name="question">Text to show in the prompt</param>
    /// <param name="callbackForNo">Run when the player answers no</param>
    /// <param name="callbackForYes">Run when the player answers yes</param>
    public void DecisionCall(string question, Action callbackForNo, Action callbackForYes)
    {
        this.callbackForNo = callbackForNo;
        this.callbackForYes = callbackForYes;

        if (messageText != null)
        {
            messageText.text = question;
        }
        else
        {
            Debug.LogWarning("Couldn't find message text component in decision prompt object.");
        }
        gameObject.SetActive(true);
    }

    public void DecisionYes()
    {
        Answer(callbackForYes);
    }

    public void DecisionNo()
    {
        Answer(callbackForNo);
    }

    /// <summary>
    /// Both callbacks are cleared and the box closed before the chosen one runs, so a callback
    /// that opens a new decision keeps the box open with its own callbacks.
    /// </summary>
    private void Answer(Action chosen)
    {
        callbackForNo = null;
        callbackForYes = null;
        gameObject.SetActive(false);

        if (chosen != null)
        {
            chosen();
        }
    }
}
