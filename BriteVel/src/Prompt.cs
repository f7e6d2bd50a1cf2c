/*
 * Shows a modal message prompt and, for errors on a local-area network connection, a button that
 * forwards the shown message to all_ConnectionController. Awake binds the text component and hides
 * the object, so callers reveal it only through PromptCall, and ClosePrompt or SendErrorReport
 * hide it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Prompt : MonoBehaviour {

    public Text messageText;
    public Button sendReportBtn;
    void Awake()
    {
        try {
            // Replaces any inspector-assigned Text with the first Text found on this object or its
            // children; the object is still active at this point.
            messageText = gameObject.GetComponentInChildren<Text>();
        }
        catch (System.Exception e) {
            Debug.Log(e.Message);
        }
        gameObject.SetActive(false);
    }

    public void ClosePrompt() {
        gameObject.SetActive(false);
    }

    public void SendErrorReport() {
        gameObject.SetActive(false);
        // Sends the text currently on display, which is whatever the last PromptCall set.
        all_ConnectionController.Connectioncontroller.SendTicket("Error report", "Error", messageText.text, 0);
        ClosePrompt();
    }


    /// <summary>
    /// Shows or hide the UI prompt object
    /// </summary>
    /// <param name="messageText">What text to show in the prompt</param>
    /// <param name="error">Whether there is error or just informational</param>
    public void PromptCall(string messageText, bool error)
    {
        if (this.messageText != null)
        {
            this.messageText.text = messageText;
            gameObject.SetActive(true);
           
            if(sendReportBtn != null)
            {
                // The report button shows only when error is true and a local-area network
                // connection is reported; on carrier data or with no connection it is hidden.
                if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    if(error)
                    {
                        this.sendReportBtn.gameObject.SetActive(true);                  
                    }
                    else
                    {
                        this.sendReportBtn.gameObject.SetActive(false);
                    }
                }
                else
                {
                    this.sendReportBtn.gameObject.SetActive(false);
                }
                
            }
        }
        else
        {
            // The prompt stays hidden in this case, so the message is never shown.
            Debug.LogWarning("Couldn't find message text component in prompt object.");
        }
    }

}
