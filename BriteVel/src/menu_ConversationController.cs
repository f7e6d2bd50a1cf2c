/*
 * Plays scripted dialogue scenes on a canvas. At startup every phrase is attached to its
 * conversation, and StartConversation then subscribes to the global click event and runs the
 * ManageConversation coroutine. That coroutine either shows up to four choice buttons, whose
 * handlers start the chosen branch, or steps through the phrases. Each phrase goes through
 * ManagePhrase (background and sliding character portraits) and then ShowText (a typewriter
 * tween). A click completes a running text tween or, once the text is finished, lets the coroutine
 * advance; after the last phrase the chain moves to next_conv_id, or EndConversationIE tears the
 * UI down and routes to a battle, the map or a tutorial step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class menu_ConversationController : MonoBehaviour
{
    /// <summary>
    /// Copied from each StartConversation call and passed on through chained and branched
    /// conversations; EndConversationIE reads it to choose between going to battle and the map or
    /// tutorial handling.
    /// </summary>
    public bool hasBattleAfter;

    /// <summary>
    /// Set in Awake to the first instance; other scripts reach the active controller through it.
    /// </summary>
    public static menu_ConversationController ConversatioController { get; private set; }

    // Must have vars
    public GameObject convCanvas;
    public GameObject side0Char;
    public GameObject side1Char;
    public GameObject mainBox;
    public GameObject storyTextBox;
    public GameObject conversationBox;
    public GameObject optionsBox;
    public GameObject background, loadingBackground;
    public GameObject clickIcon;
    public GameObject skipStoryBtn;
    public GameObject skipConversationBtn;
    public Image blackFadePanel;

    public Text textField;
    public Text storyTextField;
    public Text nameField;

    public GameObject endButton;

    public Text subjectText;
    /// <summary>
    /// Not serialized: Awake fills these four from fixed child indices of optionsBox.
    /// </summary>
    GameObject option1Button;
    GameObject option2Button;
    GameObject option3Button;
    GameObject option4Button;

    // Animation constants vars
    public float textBoxAnimTime = 0.5f;
    public float moveFrontBackTime = 0.3f;
    public float showHideTime = 0.5f;
    /// <summary>
    /// Both speeds are used with SetSpeedBased, so they are rates, not durations. ShowText passes
    /// storyTextSpeed to the dialogue box tween and textSpeed to the story text tween.
    /// </summary>
    public float textSpeed = 25;
    public float storyTextSpeed = 18;
    public float timeBetweenPhrases = 0.5f;
    public float fromShowToSpeakTime = 0.3f;

    // CHARACTERS
    Vector3 showPos0 = new Vector3(-1.5f, -1.5f, 0);
    Vector3 halfWayBack0 = new Vector3(-1.5f, -1.5f, 0);
    Vector3 hidePos0 = new Vector3(-6, -1.5f, 0);
    Vector3 showPos1 = new Vector3(1.5f, -1.5f, 0);
    Vector3 halfWayBack1 = new Vector3(1.5f, -1.5f, 0);
    Vector3 hidePos1 = new Vector3(6, -1.5f, 0);

    // CONTROL VARS
    SpriteRenderer side0Renderer;
    SpriteRenderer side1Renderer;
    /// <summary>
    /// -1 means no side is in front or no character is recorded on that side. TakeBackIfNeeded and
    /// HideAllChars skip sides whose ID is -1.
    /// </summary>
    int ctl_frontSide = -1;
    int ctl_side0charID = -1;
    int ctl_side1charID = -1;
    /// <summary>
    /// True while a phrase's portrait and text animation run. ShowText clears it, and
    /// ManageConversation waits on it before waiting for a click.
    /// </summary>
    bool playingPhrase = false;
    bool ctl_animatingText = false;
    bool ctl_animatingChar = false;
    /// <summary>
    /// Starts true, so isConversationEnd reports no running conversation before the first
    /// StartConversation.
    /// </summary>
    bool ctl_convEnd = true;
    /// <summary>
    /// Set by the click handler once the text has finished; ManageConversation waits on it to go to
    /// the next phrase.
    /// </summary>
    bool ctl_showNextPhrase = false;
    /// <summary>
    /// Chooses which of the two tweens the click handler inspects.
    /// </summary>
    bool ctl_isStory = false;
    Tween textFieldTween = null;
    Tween storyTextTween = null;
    Phrase currentPhrase;
    /// <summary>
    /// Starts empty, so the first non-empty background ID always triggers a fade.
    /// </summary>
    string currentBackgroundID = string.Empty;
    Conversation currentConversation;
    List<Conversation> gameConversations = new List<Conversation>();

    // Animation vars
    Vector2 mainShowBoxMinAnchors = new Vector2(0.075f, 0.04f);
    Vector2 mainShowBoxMaxAnchors = new Vector2(0.915f, 0.3f);
    Vector2 mainHideBoxMinAnchors = new Vector2(0.075f, -0.44f);
    Vector2 mainHideBoxMaxAnchors = new Vector2(0.915f, -0.1f);

    // Use this for initialization

    void Awake()
    {
        // A second instance is destroyed and returns before reassigning the static, so the first
        // Awake keeps the static.
        if(ConversatioController != null && ConversatioController != this)
        {
            Destroy (this.gameObject);
            return;
        }
        ConversatioController = this;

        // Conversations are loaded once here. GetConversation only searches this list afterwards.
        LoadAllConversationInfo();

        side0Renderer = side0Char.GetComponent<SpriteRenderer>();
        side1Renderer = side1Char.GetComponent<SpriteRenderer>();
        // Children 0 and 1 of optionsBox are skipped. Children 2 to 5 must be the four option
        // buttons, each with its label Text as child 0 (see ManageOptionsBox).
        option1Button = optionsBox.transform.GetChild(2).gameObject;
        option2Button = optionsBox.transform.GetChild(3).gameObject;
        option3Button = optionsBox.transform.GetChild(4).gameObject;
        option4Button = optionsBox.transform.GetChild(5).gameObject;

        // The fade panel is optional, and every use of it checks for null.
        if(blackFadePanel != null)
        {
            blackFadePanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handler for all_TouchController.OnMouseClick, subscribed in StartConversation. A click while
    /// text is still typing completes the tween with callbacks, so OnComplete shows the click icon
    /// and ShowText's wait ends. A click after that sets ctl_showNextPhrase, which releases
    /// ManageConversation to the next phrase.
    /// </summary>
    void OnMouseClick (GameObject hit)
    {
        // With both tweens null, as right after a hand-over to the next conversation, both
        // branches fail and clicks are ignored until ShowText creates a new tween.
        if(
            (ctl_isStory == false) &&
            (textFieldTween != null)
            )
        {
            if (textFieldTween.IsPlaying() == true)
            {

                textFieldTween.Complete(true);
                ctl_animatingText = false;
            }
            else
            if (textFieldTween.IsPlaying() == false)
            {
                ctl_showNextPhrase = true;
            }
        }
        else
        if((ctl_isStory == true) && (storyTextTween != null))
        {
            if (storyTextTween.IsPlaying() == true)
            {

                storyTextTween.Complete(true);
                ctl_animatingText = false;
            }
            else
                if (storyTextTween.IsPlaying() == false)
            {
                ctl_showNextPhrase = true;
            }
        }
        
    }

    /// <summary>
    /// Attaches each loaded phrase to every conversation whose conv_id matches its conversation_id.
    /// A phrase is skipped when the conversation already holds one with the same
    /// order_conversation, so the first of two duplicates wins. For example, phrases (conv 5, order
    /// 1), (conv 5, order 2) and (conv 5, order 1) leave conversation 5 with only the first two.
    /// Phrases with no matching conversation are dropped.
    /// </summary>
    public void LoadAllConversationInfo()
    {
        Dialogues dial = all_GameSaveController.LoadDialogues();

        gameConversations = dial.conversations;
        List<Phrase> allPhrases = dial.phrases;

        // This loop variable shadows the currentPhrase field; the field is not changed here.
        foreach (Phrase currentPhrase in allPhrases)
        {
            foreach (Conversation currentConv in gameConversations)
            {
                if (currentPhrase.conversation_id == currentConv.conv_id)
                {
                    bool alreadyIn = false;
                    foreach (Phrase convPhrase in currentConv.phrasesInConv)
                    {
                        if(convPhrase.order_conversation == currentPhrase.order_conversation)
                        {
                            alreadyIn = true;
                        }
                    }
                    if(alreadyIn == false)
                    {
                        currentConv.AddPhrase(currentPhrase);
                    }
                    
                }
            }
        }
    }
    /// <summary>
    /// Linear search that returns the first match. Callers in this class use the result without a
    /// null check, so every ID passed here must exist in gameConversations.
    /// </summary>
    public Conversation GetConversation(int conversation_id)
    {
        foreach (Conversation currentConv in gameConversations)
        {
            if (currentConv.conv_id == conversation_id)
            {
                return currentConv;
            }
        }
        Debug.LogWarning("asked for a conversation not in gameConversations list!");
        return null;
    }

    /// <summary>
    /// Used from outside and for chaining (next_conv_id, option buttons, tutorial steps). Each call
    /// subscribes OnMouseClick again, so every internal path that calls it first unsubscribes,
    /// which keeps a single subscription.
    /// </summary>
    public void StartConversation(int conversation_id, bool hasBattle)
    {
        // The skip button belongs to the tutorial controller and is toggled only when that
        // controller and its button exist. It is hidden for the listed IDs and shown for all
        // others; for example, 2002 is not listed, so the button shows during it.
        if (tutorial_ConversationController.ConversatioController != null && tutorial_ConversationController.ConversatioController.skipConversationBtn != null)
        {
            Debug.Log("conv ID: " + conversation_id);
            if (conversation_id == 1002 || conversation_id == 1101 || conversation_id == 2001 || conversation_id == 1001 || conversation_id == 2003 || conversation_id == 2004 || conversation_id == 2006 || conversation_id == 2007 || conversation_id == 2008)
            {
                Debug.Log("TURN OFF SKIP BUTTON ###########################");
                tutorial_ConversationController.ConversatioController.skipConversationBtn.SetActive(false);
            }
            else
            {
                Debug.Log("TURN ON SKIP BUTTON ###########################");
                tutorial_ConversationController.ConversatioController.skipConversationBtn.SetActive(true);
            }
        }
        hasBattleAfter = hasBattle;
        Debug.Log ("startedCOnv: ID " + conversation_id);

        // In the menu scene, or while the tutorial flag is below 5, the single-player canvas is
        // opened and the menu game object canvas is turned off. GoToMap turns that canvas back on.
        if(Application.loadedLevelName == "MenuScene" || all_ConnectionController.Connectioncontroller.tutorialFlag < 5)
        {
            menu_UiController.UIController.OpenSinglePlayerCanvas();
            menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, false);
        }

        convCanvas.SetActive(true);
        side0Char.SetActive(true);
        side1Char.SetActive(true);
        // From here until EndConversationIE, isConversationEnd returns false.
        ctl_convEnd = false;
        currentConversation = GetConversation(conversation_id);
        all_TouchController.OnMouseClick += OnMouseClick;

        // A conversation started by chaining runs in a new coroutine, while the previous one only
        // has its last lines left to run.
        StartCoroutine(ManageConversation(currentConversation));
    }

    /// <summary>
    /// True before the first conversation and again after EndConversationIE; false in between,
    /// including across chained conversations.
    /// </summary>
    public bool isConversationEnd()
    {
        if (ctl_convEnd == true)
        {
            return true;
        }
        else
        return false;
    }
    IEnumerator ManageConversation(Conversation current)
    {
        textField.text = string.Empty;

        Debug.Log("current: " + current);
        Debug.Log("current bg id: " + current.background_id);
        LoadBackground(current.background_id);
        ShowClickIcon(false);

        // A conversation with option1 set is a choice node. It shows the buttons and the coroutine
        // ends here without playing its phrases; flow resumes only when a PressedOption handler
        // runs.
        if (current.option1_conv_id != -1)
        {
            ShowMainBox(true);
            ShowConversationBox(false);
            ShowOptionsBox(true);
            ManageOptionsBox(current);
        }
        else
        {
            // The layout is chosen from the first phrase alone and kept for the whole
            // conversation. A non-choice conversation must therefore hold at least one phrase.
            if(current.phrasesInConv[0].storyPhrase == true)
            {
                ShowStoryTextField(true);
                ctl_isStory = true;
            }
            else
            {
                ShowMainBox(true);
                ShowConversationBox(true);
                ShowOptionsBox(false);
                ShowStoryTextField(false);
                ctl_isStory = false;
            }
            foreach (Phrase currentPhrase in current.phrasesInConv)
            {
                textField.text = string.Empty;
                // Set before ManagePhrase starts so that the wait below cannot pass before
                // ShowText clears it.
                playingPhrase = true;
                ctl_showNextPhrase = false;
                this.currentPhrase = currentPhrase;
                StartCoroutine(ManagePhrase());
                while (playingPhrase == true)
                {
                    yield return null;
                }
                // A second click is required after the text completes, and the skip sound plays
                // once for each advanced phrase.
                while (ctl_showNextPhrase == false)
                {
                    yield return null;
                }
                all_SoundController.SoundController.PlaySfx(UI_SFX.TextSkip);
            }


            ShowStoryTextField(false);
            ShowMainBox(false);
            if (current.next_conv_id != -1)
            {
                Debug.Log("exist next conversation!, manage it");
                Debug.Log("next conversation id: " + current.next_conv_id);
                // Unsubscribing first keeps StartConversation's new subscription single. Nulling
                // the tweens makes clicks do nothing until the next text starts.
                all_TouchController.OnMouseClick -= OnMouseClick;
                textFieldTween = null;
                storyTextTween = null;
                StartConversation(current.next_conv_id, hasBattleAfter);
            }
            else
            {
                Debug.Log("conversation end");
                // With the text box already hidden, the click icon is shown before teardown, and
                // EndConversationIE leaves it as it is.
                ShowClickIcon(true);
                EndConversation();
            }
        }
    }

    /// <summary>
    /// Clears the per-conversation flags and hides the options. ctl_isStory, the background ID and
    /// the tweens are left as they are. It sets ctl_convEnd to false, so EndConversationIE must set
    /// it to true after this call.
    /// </summary>
    void ResetControlVars()
    {
        ctl_frontSide = -1;
        ctl_side0charID = -1;
        ctl_side1charID = -1;
        playingPhrase = false;
        ctl_animatingText = false;
        ctl_animatingChar = false;
        ctl_convEnd = false;
        ctl_showNextPhrase = false;
        ShowOptionsBox(false);
    }

    /// <summary>
    /// Hides all four buttons, then shows each button whose option ID is not -1, labelled with that
    /// target conversation's subject. For example, option1 = 10, option2 = 11 and the rest -1 shows
    /// two buttons, labelled with the subjects of conversations 10 and 11.
    /// </summary>
    void ManageOptionsBox(Conversation convWithOptions)
    {
        currentConversation = convWithOptions;
        subjectText.text = convWithOptions.subject;
        option1Button.SetActive(false);
        option2Button.SetActive(false);
        option3Button.SetActive(false);
        option4Button.SetActive(false);
        if (convWithOptions.option1_conv_id != -1)
        {
            option1Button.SetActive(true);
            option1Button.transform.GetChild(0).GetComponent<Text>().text = GetConversation(convWithOptions.option1_conv_id).subject;
        }
        if (convWithOptions.option2_conv_id != -1)
        {
            option2Button.SetActive(true);
            option2Button.transform.GetChild(0).GetComponent<Text>().text = GetConversation(convWithOptions.option2_conv_id).subject;
        }
        if (convWithOptions.option3_conv_id != -1)
        {
            option3Button.SetActive(true);
            option3Button.transform.GetChild(0).GetComponent<Text>().text = GetConversation(convWithOptions.option3_conv_id).subject;
        }
        if (convWithOptions.option4_conv_id != -1)
        {
            option4Button.SetActive(true);
            option4Button.transform.GetChild(0).GetComponent<Text>().text = GetConversation(convWithOptions.option4_conv_id).subject;
        }

    }
    void ShowOptionsBox(bool show)
    {
        if (show)
        {
            Debug.Log("show textBox");
            optionsBox.SetActive(true);
        }
        else
        {
            Debug.Log("hide textBox");
            optionsBox.SetActive(false);
        }
    }

    /// <summary>
    /// Button handler. The option conversation only supplies the label; its next_conv_id is what
    /// plays. For example, option1_conv_id 10 with next_conv_id 12 starts conversation 12 and keeps
    /// hasBattleAfter. Options 2 to 4 work the same way.
    /// </summary>
    public void PressedOption1()
    {
        Debug.Log("Pressed Opt 1");
        all_TouchController.OnMouseClick -= OnMouseClick;
        ShowOptionsBox(false);
        StartConversation(GetConversation(currentConversation.option1_conv_id).next_conv_id, hasBattleAfter);
    }
    public void PressedOption2()
    {
        Debug.Log("Pressed Opt 2");
        all_TouchController.OnMouseClick -= OnMouseClick;
        ShowOptionsBox(false);
        StartConversation(GetConversation(currentConversation.option2_conv_id).next_conv_id, hasBattleAfter);
    }
    public void PressedOption3()
    {
        Debug.Log("Pressed Opt 3");
        all_TouchController.OnMouseClick -= OnMouseClick;
        ShowOptionsBox(false);
        StartConversation(GetConversation(currentConversation.option3_conv_id).next_conv_id, hasBattleAfter);
    }
    public void PressedOption4()
    {
        Debug.Log("Pressed Opt 4");
        all_TouchController.OnMouseClick -= OnMouseClick;
        ShowOptionsBox(false);
        StartConversation(GetConversation(currentConversation.option4_conv_id).next_conv_id, hasBattleAfter);
    }
    /// <summary>
    /// Starts a fade only when the ID differs from the last applied one. currentBackgroundID is
    /// updated only after the 0.3 s fade-in, so a second call with the same new ID within that
    /// window starts another fade.
    /// </summary>
    void LoadBackground(string bgId)
    {
        if (bgId != currentBackgroundID)
        {
            StartCoroutine(ChangeBackground(bgId));
        }
    }

    /// <summary>
    /// Timeline: 0.3 s fade to black, swap the sprites, then a 1 s fade back, for 1.3 s in total.
    /// Without the panel it still waits 0.3 s before swapping.
    /// </summary>
    IEnumerator ChangeBackground(string id)
    {
        if (blackFadePanel != null)
        {
            // Alpha is forced to 0 before activation so the panel does not appear at its previous
            // opacity.
            blackFadePanel.CrossFadeAlpha(0, 0f, false);
            blackFadePanel.gameObject.SetActive(true);
            blackFadePanel.CrossFadeAlpha(1, 0.3f, false);
        }
        yield return new WaitForSeconds(0.3f);
        background.SetActive(true);

        background.GetComponent<Image>().sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.backgroundsprites, id);
        // The loading background gets the same sprite as the main background.
        loadingBackground.GetComponent<Image>().sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.backgroundsprites, id);
        currentBackgroundID = id;
        if (blackFadePanel != null)
        {
            blackFadePanel.CrossFadeAlpha(0, 1f, false);
            yield return new WaitForSeconds(1f);
            blackFadePanel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Any exception from the toggle is logged and not rethrown, so the calling coroutine carries
    /// on.
    /// </summary>
    void ShowStoryTextField(bool isForward)
    {
        try
        {
            if (isForward)
            {
                storyTextBox.SetActive(true);
            }
            else
            {
                storyTextBox.SetActive(false);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
    void ShowMainBox(bool isForward)
    {
        if (isForward)
        {
            mainBox.SetActive(true);
        }
        else
        {
            mainBox.SetActive(false);
        }
    }
    void ShowConversationBox(bool show)
    {
        if (show)
        {
            // Text is cleared before showing so the previous phrase does not reappear.
            textField.text = string.Empty;
            conversationBox.SetActive(true);
        }
        else
        {
            conversationBox.SetActive(false);
        }
    }

    /// <summary>
    /// Per-phrase sequence: load the phrase's background, slide out both portraits when neither
    /// side has a character (narration), and bring the speaking side forward. After a pause of
    /// fromShowToSpeakTime, ShowText starts in its own coroutine; ShowText, not this method, clears
    /// playingPhrase.
    /// </summary>
    IEnumerator ManagePhrase()
    {
        LoadBackground(currentPhrase.backgroundID);
        playingPhrase = true;

        if (currentPhrase.charId0 == -1 && currentPhrase.charId1 == -1)
        {
            Tween hideChar0Tween = side0Char.transform.DOMove(hidePos0, showHideTime, false);
            Tween hideChar1Tween = side1Char.transform.DOMove(hidePos1, showHideTime, false);
        }

        // Any side value other than 0 is treated as side 1.
        if (currentPhrase.side == 0)
        {
            MakeCharToFront(currentPhrase.side, currentPhrase.charId0, currentPhrase.mood0);
        }
        else
        {
            MakeCharToFront(currentPhrase.side, currentPhrase.charId1, currentPhrase.mood1);
        }

        while (ctl_animatingChar == true)
        {
            yield return null;
        }

        yield return new WaitForSeconds(fromShowToSpeakTime);
        StartCoroutine(ShowText(currentPhrase));
    }

    /// <summary>
    /// When the side's recorded character differs from charID, ShowCharOnSide slides the portrait
    /// out, swaps it and slides it back in. Otherwise only the mood sprite changes and
    /// TakeSideToFront raises it. The sprite keys are built from currentPhrase, not from the
    /// parameters.
    /// </summary>
    void MakeCharToFront(int side, int charID, int mood)
    {
        Debug.Log("MakeCharToFront > side: " + side + " charID: " + charID + " mood: " + mood);
        ctl_animatingChar = true;
        if (side == 0)
        {
            if (ctl_side0charID != charID)
            {
                StartCoroutine(ShowCharOnSide(0, charID,mood));
            }
            else
            {
                // Key pattern is "char{id}_{mood}_{side}"; for example, charId0 3 with mood0 2
                // gives "char3_2_0".
                side0Renderer.sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.charactersprites, "char" + currentPhrase.charId0 + "_" + currentPhrase.mood0 + "_0");

                TakeSideToFront(0);
            }
        }
        else if (side == 1)
        {
            if (ctl_side1charID != charID)
            {
                StartCoroutine(ShowCharOnSide(1, charID,mood));
            }
            else
            {
                side1Renderer.sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.charactersprites, "char" + currentPhrase.charId1 + "_" + currentPhrase.mood1 + "_1");

                TakeSideToFront(1);
            }
        }
        //char name correction
        if (currentPhrase.side == 0)
        {
            if (currentPhrase.charId0 == 0 || currentPhrase.characterName == "player")
            {
                nameField.text = all_PlayerController.localPlayer.GetUsername();
            }
            else
            {
                nameField.text = currentPhrase.characterName;
            }
        }
        else
        {
            if (currentPhrase.charId1 == 0 || currentPhrase.characterName == "player")
            {
                nameField.text = all_PlayerController.localPlayer.GetUsername();
            }
            else
            {
                nameField.text = currentPhrase.characterName;
            }
        }
        ctl_animatingChar = false;
    }

    /// <summary>
    /// Gives the speaker full colour, scale 0.6 and sorting order 5, then dims the other side. The
    /// tweens are started, not awaited, so ctl_animatingChar is false again when this returns.
    /// </summary>
    void TakeSideToFront(int side)
    {
        ctl_animatingChar = true;
        if (side == 0)
        {
            side0Renderer.DOColor(Color.white, moveFrontBackTime);
            side0Renderer.transform.DOScale(Vector3.one * 0.6f, moveFrontBackTime);
            side0Renderer.transform.DOLocalMove(halfWayBack0, moveFrontBackTime / 2).SetEase(Ease.OutBack);
            side0Renderer.sortingOrder = 5;
            side0Renderer.transform.DOLocalMove(showPos0, moveFrontBackTime / 2).SetEase(Ease.InBack);
            TakeBackIfNeeded(1);


        }
        else if (side == 1)
        {
            side1Renderer.DOColor(Color.white, moveFrontBackTime);
            side1Renderer.transform.DOScale(Vector3.one * 0.6f, moveFrontBackTime);
            side1Renderer.transform.DOLocalMove(halfWayBack1, moveFrontBackTime / 2).SetEase(Ease.OutBack);
            side1Renderer.sortingOrder = 5;
            side1Renderer.transform.DOLocalMove(showPos1, moveFrontBackTime / 2).SetEase(Ease.InBack);
            TakeBackIfNeeded(0);
        }
        ctl_frontSide = side;
        ctl_animatingChar = false;
    }

    /// <summary>
    /// Waits for the slide-out so the sprite swap happens off-screen. If the phrase has no
    /// character on this side (-1), the side stays hidden and the recorded ID becomes that -1,
    /// marking the side empty.
    /// </summary>
    IEnumerator ShowCharOnSide(int side, int charID,int mood)
    {
        ctl_animatingChar = true;
        if (side == 0)
        {
            Tween hideChar0Tween = side0Char.transform.DOMove(hidePos0, showHideTime, false);
            yield return hideChar0Tween.WaitForCompletion();

            if (currentPhrase.charId0 != -1)
            {
                side0Renderer.sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.charactersprites, "char" + currentPhrase.charId0 + "_" + currentPhrase.mood0 + "_0");
                side0Renderer.DOColor(Color.white, moveFrontBackTime);
                // Duration 0 sets the scale at once, since the portrait is off-screen.
                side0Renderer.transform.DOScale(Vector3.one * 0.6f, 0f);
                side0Renderer.sortingOrder = 5;
                side0Char.transform.DOMove(showPos0, showHideTime, false);
            }
            ctl_side0charID = charID;
            // The other side is dimmed only when this phrase also places a character there.
            if (currentPhrase.charId1 != -1)
            {
                TakeBackIfNeeded(1);
            }
        }
        else if (side == 1)
        {
            Tween hideChar1Tween = side1Char.transform.DOMove(hidePos1, showHideTime, false);
            yield return hideChar1Tween.WaitForCompletion();

            if (currentPhrase.charId1 != -1)
            {
                side1Renderer.DOColor(Color.white, moveFrontBackTime);
                side1Renderer.transform.DOScale(Vector3.one * 0.6f, 0f);
                side1Renderer.sortingOrder = 5;
                side1Renderer.sprite = all_SpriteLoader.SpriteLoader.GetSprite(SpriteBundleName.charactersprites, "char" + currentPhrase.charId1 + "_" + currentPhrase.mood1 + "_1");
                side1Char.transform.DOMove(showPos1, showHideTime, false);
            }

            ctl_side1charID = charID;
            if (currentPhrase.charId0 != -1)
            {
                TakeBackIfNeeded(0);
            }
        }
        ctl_animatingChar = false;
        yield return null;
    }

    /// <summary>
    /// Greys the side and shrinks it to 0.48, which is 80% of the front scale 0.6. Sorting order 4
    /// draws it behind the speaker at 5. A side with no recorded character is left alone.
    /// </summary>
    void TakeBackIfNeeded(int side)
    {
        ctl_animatingChar = true;
        if (side == 0)
        {
            if (ctl_side0charID != -1)
            {
                side0Renderer.DOColor(Color.grey, moveFrontBackTime);
                side0Renderer.transform.DOScale(Vector3.one * 0.48f, moveFrontBackTime);
                side0Renderer.transform.DOLocalMove(halfWayBack0, moveFrontBackTime / 2).SetEase(Ease.OutBack);
                side0Renderer.sortingOrder = 4;
                side0Renderer.transform.DOLocalMove(showPos0, moveFrontBackTime / 2).SetEase(Ease.InBack);
            }
        }
        else if (side == 1)
        {
            if (ctl_side1charID != -1)
            {
                side1Renderer.DOColor(Color.grey, moveFrontBackTime);
                side1Renderer.transform.DOScale(Vector3.one * 0.48f, moveFrontBackTime);
                side1Renderer.transform.DOLocalMove(halfWayBack1, moveFrontBackTime / 2).SetEase(Ease.OutBack);
                side1Renderer.sortingOrder = 4;
                side1Renderer.transform.DOLocalMove(showPos1, moveFrontBackTime / 2).SetEase(Ease.InBack);
            }
        }
        ctl_animatingChar = false;
    }

    /// <summary>
    /// Starts slide-outs only for sides with a recorded character; it does not wait for them.
    /// </summary>
    void HideAllChars()
    {
        ctl_animatingChar = true;
        if (ctl_side0charID != -1)
        {
            Tween hideChar0Tween = side0Char.transform.DOMove(hidePos0, showHideTime, false);
        }
        if (ctl_side1charID != -1)
        {
            Tween hideChar1Tween = side1Char.transform.DOMove(hidePos1, showHideTime, false);
        }
        ctl_animatingChar = false;
    }

    /// <summary>
    /// Types the phrase into the box that matches storyPhrase. The third DOText argument enables
    /// rich text. A click's Complete(true) fires OnComplete, so the click icon appears and the wait
    /// returns at once. Then the flags are cleared, which lets ManageConversation wait for the
    /// advancing click.
    /// </summary>
    IEnumerator ShowText(Phrase textToShow)
    {
        ShowClickIcon(false);
        ctl_animatingText = true;

        // start texto
        if (textToShow.storyPhrase == false)
        {
            // Because of SetSpeedBased, the number is a rate of text progress, so longer phrases
            // take longer.
            textFieldTween = textField.DOText(textToShow.phrase, storyTextSpeed, true).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
            {
                ShowClickIcon(true);
            });
            // wait until text is showed completely
            yield return textFieldTween.WaitForCompletion();
        }
        else
        {
            ShowStoryTextField(true);
            storyTextTween = storyTextField.DOText(textToShow.phrase, textSpeed, true).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
            {
                ShowClickIcon(true);
            });
            // wait until text is showed completely
            yield return storyTextTween.WaitForCompletion();
        }

        ctl_animatingText = false;
        playingPhrase = false;
    }

    void ShowClickIcon(bool show)
    {
        if (show)
        {
            clickIcon.SetActive(true);
        }
        else
        {
            clickIcon.SetActive(false);
        }
    }
    public void EndConversation()
    {
        Debug.Log("end conversation pressed!");
        // Teardown runs as a coroutine.
        StartCoroutine(EndConversationIE());
    }

    IEnumerator EndConversationIE()
    {
        // Unsubscribes first so that clicks during teardown no longer reach OnMouseClick.
        all_TouchController.OnMouseClick -= OnMouseClick;

        bool closeConvCanvas = true;

        background.SetActive(false);

        endButton.SetActive(false);
        ShowMainBox(false);
        HideAllChars();
        side0Char.SetActive(false);
        side1Char.SetActive(false);


        // The order matters: ResetControlVars sets ctl_convEnd to false, and the next line marks
        // the end.
        ResetControlVars();
        ctl_convEnd = true;
        Debug.Log("has battle after? " + hasBattleAfter);
        if (hasBattleAfter == false)
        {
            // Outside the tutorial map, a conversation without a battle always returns to the map.
            if (Application.loadedLevelName != "Tutorial_Map")
            {
                GoToMap();
            }
            else
            {
                Debug.Log("current conv id: " + currentConversation.conv_id);
                // On the tutorial map, the ending conversation's ID picks the next tutorial
                // action. Some IDs chain another conversation, for example 2001 → 2002 → 2003 and
                // 2004 → 2005. Those branches set closeConvCanvas to false because
                // StartConversation has just reactivated the canvas.
                if (currentConversation.conv_id == 1200 || currentConversation.conv_id == 1201)
                {
                    Debug.Log("Go to battle tutorial scene");
                    all_SceneController.Scenecontroller.ChangeToScene("Tutorial_GameScene");
                }
                else if (currentConversation.conv_id == 1202)
                {
                    all_ConnectionController.Connectioncontroller.UpdateTutorialFlag(Tutorial.MapTutorial2);
                    all_MapController.Mapmanager.SinglePlayerCanvas.SetActive(true);
                    Debug.Log("Singleplayer canvas active?: " + all_MapController.Mapmanager.SinglePlayerCanvas.activeSelf);
                }
                else if(currentConversation.conv_id == 1101)
                {
                    tutorial_ConversationController.ConversatioController.ShowShopButton();
                }
                else if(currentConversation.conv_id == 1001)
                {
                    ShopTutorial.shopTutorial.cardSet.TurnOnOffHighlight(true);
                }
                else if(currentConversation.conv_id == 1002)
                {
                    tutorial_ConversationController.ConversatioController.ShowDeckButton();
                }
                else if(currentConversation.conv_id == 2001)
                {
                    DeckbuilderTutorial.deckTutorial.HighlightDeckNum1(true);
                    StartConversation(2002, false);
                    closeConvCanvas = false;
                }
                else if(currentConversation.conv_id == 2002)
                {
                    DeckbuilderTutorial.deckTutorial.HighlightDeckNum1(false);
                    StartConversation(2003, false);
                    closeConvCanvas = false;
                }
                else if(currentConversation.conv_id == 2003)
                {
                    DeckbuilderTutorial.deckTutorial.HighlightAddCard(true);
                }
                else if(currentConversation.conv_id == 2004)
                {
                    DeckbuilderTutorial.deckTutorial.HighlightBlueNum(true);
                    StartConversation(2005, false);
                    closeConvCanvas = false;
                }
                else if(currentConversation.conv_id == 2005)
                {
                    DeckbuilderTutorial.deckTutorial.HighlightBlueNum(false);
                    DeckbuilderTutorial.deckTutorial.HighlightLastCard(true);
                }
                else if(currentConversation.conv_id == 2006)
                {
                    DeckbuilderTutorial.deckTutorial.HighlightDeckNum2(false);
                    DeckbuilderTutorial.deckTutorial.HighlightUploadDeck(true);
                }
                else if(currentConversation.conv_id == 2007)
                {
                    DeckbuilderTutorial.deckTutorial.HighlightSaveDeck(true);
                }
                else if(currentConversation.conv_id == 2008)
                {
                    all_SceneController.Scenecontroller.ChangeToScene("MenuScene");
                }
            }
        }
        else // if has battle after
        {
            // With a battle pending, the stage data controller takes over, whatever the scene.
            all_StageDataController.StageDataController.GoToBattle();
        }

        // Skipped when a chained tutorial conversation is already using the canvas.
        if(closeConvCanvas == true)
        convCanvas.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Undoes StartConversation's menu setup: it reopens the single-player canvas, turns the menu
    /// game object canvas back on and re-enables map scrolling.
    /// </summary>
    void GoToMap()
    {
        menu_UiController.UIController.OpenSinglePlayerCanvas();
        menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, true);

        all_MapController.Mapmanager.mapScroll.enabled = true;
        convCanvas.SetActive(false);
    }
}
