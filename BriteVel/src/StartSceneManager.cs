/*
 * Runs the start screen. Start shows the saved account name or "Sign up", hides the switch
 * canvases and begins an asset bundle check. Button handlers then swap between the start,
 * switch-account and switch-decision canvases and an instantiated registration canvas. Login waits
 * for upToDate, then logs in with the saved account or opens registration. A support form sends
 * its title, category, description and e-mail flag as one ticket.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartSceneManager : MonoBehaviour
{
    public GameObject RegistrationPrefab;

    public Image playerAvatar;
    public Text username;

    public GameObject startCanvas;
    public GameObject startScreen;
    public GameObject switchDecisionCanvas;
    public GameObject switchCanvas;
    public InputField enteredNameText;
    public InputField enteredPwText;

    /// <summary>
    /// Each canvas switch method destroys this instance and nulls the reference.
    /// </summary>
    private GameObject registerCanvas;

    [Header("CUSTOMER SUPPORT")]
    public InputField enteredTitle;
    public InputField enteredDescription;
    public Text enteredCategory;
    public Text placeholderDescription;

    private string category;
    private int categorytype;

    /// <summary>
    /// Set after the first animeExpo login in ShowStartMenu and never reset in this class.
    /// </summary>
    private bool clicked;

    [Header("TERMS AND CONDITIONS")]
    public Text terms_conditions;

    /// <summary>
    /// Filled by SetUsername and SetPassword and read by SwitchLogin; Switch clears them.
    /// </summary>
    private string enteredUsername = string.Empty;
    private string enteredPassword = string.Empty;

    /// <summary>
    /// Holds 1 or 0, is flipped by SetSendEmail and is sent with the ticket. ResetCustomerSupport
    /// restores 1.
    /// </summary>
    private int sendEmail = 1;

    private void Start()
    {
        if (all_ConnectionController.Connectioncontroller.LookForAccount())
        {
            string user = all_ConnectionController.Connectioncontroller.GetLoginCredentials().Key;
            username.text = user;
        }
        else
        {
            username.text = "Sign up";
        }

        switchCanvas.SetActive(false);
        switchDecisionCanvas.SetActive(false);
        all_ConnectionController.Connectioncontroller.CheckAssetBundleInformation();
        LoadTerms();
    }

    public void Login()
    {
        StartCoroutine(LoginRoutine());
    }

    public void SwitchLogin()
    {
        all_ConnectionController.Connectioncontroller.Login(enteredUsername, enteredPassword);
    }

    public void StopBGM()
    {
        all_SoundController.SoundController.StopMusic();
    }
    
    /// <summary>
    /// Waits for client to be up to date with current version of the app
    /// </summary>
    IEnumerator LoginRoutine()
    {
        // Polls once per frame; if upToDate never turns true, the routine keeps waiting.
        while (!all_ConnectionController.Connectioncontroller.upToDate)
        {
            yield return null;
        }

        if (all_ConnectionController.Connectioncontroller.LookForAccount())
        {
            all_ConnectionController.Connectioncontroller.Login();
        }
        else
        {
            Register();
        }
    }

    public void ShowStartMenu()
    {
        // After the animeExpo login, presses are ignored. Before the client is up to date, a press
        // reruns the asset bundle check instead of opening the menu.
        if (!clicked)
        {
            if (all_ConnectionController.Connectioncontroller.upToDate)
            {
                if (all_ConnectionController.Connectioncontroller.animeExpo)
                {
                    all_ConnectionController.Connectioncontroller.Login();
                    // Only clicked once will not let you click
                    clicked = true;
                }
                else
                {
                    startScreen.SetActive(false);
                    startCanvas.SetActive(true);
                }
            }
            else
            {
                all_ConnectionController.Connectioncontroller.CheckAssetBundleInformation();
            }
        }
    }

    public void SetUsername(Text input)
    {
        enteredUsername = input.text;
    }

    public void SetPassword(Text input)
    {
        enteredPassword = input.text;
    }

    public void Register()
    {
        // Hides both switch canvases but leaves startCanvas as it was.
        registerCanvas = Instantiate(RegistrationPrefab);
        switchCanvas.SetActive(false);
        switchDecisionCanvas.SetActive(false);
    }

    public void SwitchDecision()
    {
        if (registerCanvas != null)
        {
            Destroy(registerCanvas);
            registerCanvas = null;
        }

        startCanvas.SetActive(false);
        switchCanvas.SetActive(false);
        switchDecisionCanvas.SetActive(true);
    }

    public void Switch()
    {
        // Clears both the visible fields and the cached copies so SwitchLogin can't reuse old
        // credentials.
        enteredNameText.text = string.Empty;
        enteredPwText.text = string.Empty;

        enteredUsername = string.Empty;
        enteredPassword = string.Empty;

        if (registerCanvas != null)
        {
            Destroy(registerCanvas);
            registerCanvas = null;
        }

        startCanvas.SetActive(false);
        switchDecisionCanvas.SetActive(false);
        switchCanvas.SetActive(true);
    }

    public void StartScreen()
    {
        if (registerCanvas != null)
        {
            Destroy(registerCanvas);
            registerCanvas = null;
        }

        switchCanvas.SetActive(false);
        switchDecisionCanvas.SetActive(false);
        startCanvas.SetActive(true);
    }

    public void OpenURL()
    {
        Application.OpenURL("www.game-site.example");
    }

    public void SendCustomerSuppButton()
    {
        // category is whatever SetCategory stored last, or null if it was never called. The form
        // is reset as soon as SendTicket returns.
        all_ConnectionController.Connectioncontroller.SendTicket(enteredTitle.text, category, enteredDescription.text, sendEmail);
        ResetCustomerSupport();
    }

    public void ResetCustomerSupport()
    {
        enteredTitle.text = string.Empty;
        enteredDescription.text = string.Empty;
        
        // Restores localized text entries 31 and 30 for English, Japanese or German; any other
        // language keeps the current texts.
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            placeholderDescription.text = all_LocalizationController.Localizationcontroller.GetEnText(31);
            enteredCategory.text = all_LocalizationController.Localizationcontroller.GetEnText(30);
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese)
        {
            placeholderDescription.text = all_LocalizationController.Localizationcontroller.GetJpText(31);
            enteredCategory.text = all_LocalizationController.Localizationcontroller.GetJpText(30);
        }
        else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.German)
        {
            placeholderDescription.text = all_LocalizationController.Localizationcontroller.GetDeText(31);
            enteredCategory.text = all_LocalizationController.Localizationcontroller.GetDeText(30);
        }
        sendEmail = 1;
    }

    public void SetCategory(string chosencategory)
    {
        category = chosencategory;
    }

    public void SetSendEmail()
    {
        if(sendEmail == 1)
        {
            sendEmail = 0;
        }
        else
        {
            sendEmail = 1;
            
        }
        
    }

    public void SetDesciption(int description)
    {
        string tempDescription = string.Empty;
        // Indexes 0, 1 and 2 choose an example text; any other index sets an empty placeholder.
        if(description == 0)
        {
            tempDescription = "Give us as many details as possible.Please, BE SPECIFIC! Take screenshots if applicable; they might come handy later.Examples seen below:\n-Non - specific: My game froze when I was playing the campaign.\n-Specific: My game froze with a waiting for player message during the discard phase on the 3rd turn as I was playing against Dr.Tenma in campaign mode.This is the 2nd time it occured.";
        }
        else if(description == 1)
        {
            tempDescription = "Give us as many details as possible.Please, BE SPECIFIC! Take screenshots if applicable; they might come handy later.Examples seen below:\n-Non - specific: My account's profile photo is stupid sometimes.\n-Specific: My account's profile photo changes whenever I chat with a friend and returns when I play campaign.This is the 2nd time it occured.";
        }
        else if(description == 2)
        {
            tempDescription = "Give us as many details as possible.Please, BE SPECIFIC! Take screenshots if applicable; they might come handy later.Examples seen below:\n-Non - specific: My account's money is gone.\n-Specific: My account's money is not accurate after buying a promo item Blue Knight which should be 30 coins cheaper.This is the 2nd time it occured.";
        }

        placeholderDescription.text = tempDescription;
    }

    void LoadTerms()
    {
        TextAsset fullTerms = Resources.Load<TextAsset>(all_GameConstants.GameConstants.GetTermsPath());
        // If the Resources path finds no asset, fullTerms is null and this line throws.
        terms_conditions.text = fullTerms.ToString();
    }
}
