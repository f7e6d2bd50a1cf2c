/*
 * Checks the three registration fields in order and stops with a message at the first empty one.
 * When all are filled, it passes the trimmed values to the shared connection controller's
 * Register, along with callbacks that clear the username and e-mail fields. While the controller's
 * registerAcc flag is set, a press is only logged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Registration : MonoBehaviour
{
    [Header("REGISTRATION")]
    public Text enteredUsername;
    public Text enteredPassword;
    public Text enteredEmailAddress;

    public void RegisterButton()
    {
        // A field holding only spaces passes these checks, because trimming happens only when the
        // values are handed on.
        if (enteredUsername.text == string.Empty)
        {
            all_ConnectionController.Connectioncontroller.ShowMessage("Please enter a username."); 
            return;
        }
        if (enteredPassword.text == string.Empty)
        {
            all_ConnectionController.Connectioncontroller.ShowMessage("Please enter a password"); 
            return;
        }
        if (enteredEmailAddress.text == string.Empty)
        {
            all_ConnectionController.Connectioncontroller.ShowMessage("Please enter an e-mail address."); 
            return;
        }

        if (!all_ConnectionController.Connectioncontroller.registerAcc)
        {
            all_ConnectionController.Connectioncontroller.Register(enteredUsername.text.Trim(), enteredPassword.text.Trim(), enteredEmailAddress.text.Trim(), ResetUsernameField, ResetEmailField);
        }
        else
        {
            Debug.Log("Still registering. Calm down...");
        }
    }

    public void ResetUsernameField()
    {
        enteredUsername.text = string.Empty;
    }

    public void ResetEmailField()
    {
        enteredEmailAddress.text = string.Empty;
    }
}
