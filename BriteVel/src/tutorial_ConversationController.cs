/*
 * Runs the tutorial's opening story text and its character conversations. Start reads the tutorial
 * flag from all_ConnectionController and picks one path: it types the story lines one tap at a
 * time, switches to the battle scene, hides canvases for the map steps, loads stage data for
 * fights, or passes the shop and deck steps to menu_ConversationController. A conversation takes
 * the loaded phrases that carry one id and opens the message box. For each phrase it slides a
 * character in on that phrase's side, pushes the other character back, types the text and waits
 * for a tap. The coroutines coordinate through shared flags and the current character ids, where
 * -1 marks an empty slot, and taps arrive through all_TouchController.OnMouseClick, which is
 * subscribed while a story or conversation runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class tutorial_ConversationController : MonoBehaviour
{
    public Text storyTextObj;
    public GameObject storyCanvas;
    public GameObject skipStoryBtn;
    public GameObject skipConversationBtn;
    public Image storyPanel;
    public GameObject tapHint;

    /// <summary>
    /// Set once the story hands off to the next conversation. ShowStoryText checks it after its
    /// fade and stops, and OnMouseClick checks it so the hand-off starts only once.
    /// </summary>
    public bool changeSceneCalled;

    /// <summary>
    /// ConversatioController(singleton)
    /// </summary>
    public static tutorial_ConversationController ConversatioController { get; private set; }

    // black screen
    //panel
    public Image blackPanel;

    /// <summary>
    /// Story lines are consumed from the front by GetNextStoryText, so the list shrinks by one on
    /// each tap and is empty after the story.
    /// </summary>
    public List<string> story = new List<string>();
    /// <summary>
    /// With SetSpeedBased on the DOText tween, this is a rate rather than a duration, so longer
    /// lines take longer to type.
    /// </summary>
    public float speed = 1f;

    /// <summary>
    /// True while no conversation runs. ManageConversation clears it and FinishConversationIE sets
    /// it again after both characters have left.
    /// </summary>
    private bool conversationEnded = true;

    [Header("SHOP TUT PREFAB")]
    public GameObject shopTutorialPrefab;
    public GameObject shopHighlight;
    public GameObject shop_btn;
    public Button shop_name_btn;

    [Header("DECK TUT PREFAB")]
    public GameObject deckTutorialPrefab;
    public GameObject deckHighlight;
    public GameObject deck_btn;
    public Button deck_name_btn;

    //current story stuff
    private string currentPhrase = string.Empty;
    private string textToShow = string.Empty;
    private string exampleText = "This is some random stuff that some character is saying";
    private List<Phrase> conversation = new List<Phrase>();
    private List<Phrase> Allconversations = new List<Phrase>();

    //character stuff
    public int currentLeftCharId = -1;
    public int currentRightCharId = -1;
    /// <summary>
    /// The side (0 left, 1 right) currently drawn at full size and colour, or -1 when no one is
    /// shown.
    /// </summary>
    public int currentFrontSide = -1;
    /// <summary>
    /// Filled by CalcVars from the main camera's viewport, so they stay zero until CalcVars runs.
    /// </summary>
    private Vector3 leftStartPos = Vector3.zero;
    private Vector3 rightStartPos = Vector3.zero;
    private Vector3 leftEndingPos = Vector3.zero;
    private Vector3 rightEndingPos = Vector3.zero;
    private Vector3 frontScaleLeft = Vector3.zero;
    private Vector3 backScaleLeft = Vector3.zero;
    private Vector3 frontScaleRight = Vector3.zero;
    private Vector3 backScaleRight = Vector3.zero;

    //customization stuff
    [Header("Customization Vars")]
    //the higher the faster
    public float textSpeed;
    //how fast the chars get out and in
    public float charShowingSpeed;
    //how fast the box of text gets up and down
    public float boxShowingSpeed;
    //how much it has to wait before the text animation starts
    public float waitTimeBeforeTextAnim;
    //the time to scale it down or up
    public float scalingTime;
    //when it goes to back, how darker is it the colored changed
    public Color backColor;

    //references
    [Header("References")]
    public Text text;
    public GameObject loadingCanv;
    public GameObject character1;
    public GameObject character2;
    public GameObject onIcon;
    public GameObject offIcon;
    public GameObject SinglePlayerCanvas;
    public RectTransform MessageBoxTransForm;
    
    public GameObject ConversationCanvas;
    public Image conversationBackGround;

    //private flags
    private bool isCurrentAfterBattle;
    /// <summary>
    /// animatingPhrase stays true from the start of a phrase until its text is fully written.
    /// ManageConversation and AnimateTouchIcon both poll it.
    /// </summary>
    private bool animatingPhrase;
    /// <summary>
    /// Cleared by a tap while typing, which makes ShowAnimText stop adding characters and write the
    /// whole phrase.
    /// </summary>
    private bool animatingText;
    /// <summary>
    /// Set before a slide-in starts and cleared when the character reaches its end position.
    /// AnimPhrase waits on it before typing.
    /// </summary>
    private bool moovingChar;
    private bool hidingChar;
    /// <summary>
    /// Shared by GoFrontIE and GoBackIE. The first of the two to finish clears it, and that ends
    /// the other's loop on its next frame.
    /// </summary>
    private bool scalingChar;
    private bool skipTextAnim;
    /// <summary>
    /// Set by a tap once a phrase is fully shown. ManageConversation moves on only when it is true.
    /// </summary>
    private bool showNextPhrase;
    private SpriteRenderer char1Srenderer;
    private SpriteRenderer char2Srenderer;
    private GameObject shop_gmobj;

    /// <summary>
    /// False while a story line is still typing, true once it has finished. It tells OnMouseClick
    /// whether a tap completes the line or advances to the next one.
    /// </summary>
    private bool done = false;

    #region initialization

    /// <summary>
    /// Sets up the singleton of the class and all the vars that has to have the character scripts
    /// </summary>
    void Awake()
    {
        // A second instance destroys its own object and returns, so the first one stays the
        // singleton.
        if (ConversatioController != null && ConversatioController != this)
        {
            // The duplicate destroys its own object and returns before it can overwrite the static
            // reference or cache renderers.
            Destroy(gameObject);
            return;
        }
        ConversatioController = this;

        // Cached here because the slide and scale coroutines recolour and swap sprites on every
        // frame. Both character objects need a SpriteRenderer.
        char1Srenderer = character1.GetComponent<SpriteRenderer>();
        char2Srenderer = character2.GetComponent<SpriteRenderer>();
    }
    void Start()
	{
		// Reset clears done and hides the tap hint before any story line is typed.
		Reset ();
		// Every phrase of every conversation is loaded once. LoadCurrentConversation later filters
		// this list by conversation id.
		Allconversations = all_GameSaveController.LoadDialogues().phrases;

	    menu_ConversationController.ConversatioController.skipConversationBtn.SetActive(false);
        Debug.Log("############ Current tutorial: " + (Tutorial)all_ConnectionController.Connectioncontroller.tutorialFlag);

        // The tutorial flag is stored as an int and cast to Tutorial, so a value outside the enum
        // matches no case and nothing is started.
        switch ((Tutorial)all_ConnectionController.Connectioncontroller.tutorialFlag)
        {
            case Tutorial.StoryIntro:
                StartCoroutine(ShowStoryText());
                break;
            case Tutorial.BattleTutorial:
                // The battle tutorial loads a different scene, so none of this controller's UI is
                // set up.
                all_SceneController.Scenecontroller.ChangeToScene("Tutorial_GameScene");
                break;
            case Tutorial.MapTutorial1:
                skipConversationBtn.SetActive(false);
                storyCanvas.SetActive(false);
                ConversationCanvas.SetActive(false);
                break;
            case Tutorial.MapTutorial2:
                skipConversationBtn.SetActive(false);
                storyCanvas.SetActive(false);
                ConversationCanvas.SetActive(false);
                break;
            case Tutorial.Fights:
                // Restores stage and location data from the save and then sets the last stage from
                // the local player's last stage id, so the map opens where the player left off.
                all_StageDataController.StageDataController.SetAllStagesData(all_GameSaveController.GameSavemanager.GetStageData());
                all_StageDataController.StageDataController.SetLocationData(all_GameSaveController.GameSavemanager.GetLocationData());
                all_StageDataController.StageDataController.SetLastStage(all_StageDataController.StageDataController.GetStage(all_PlayerController.localPlayer.GetLastStageID()));
                menu_ConversationController.ConversatioController.convCanvas.SetActive(false);
                menu_ConversationController.ConversatioController.storyTextBox.SetActive(false);
                menu_ConversationController.ConversatioController.background.SetActive(false);
                all_MapController.Mapmanager.SinglePlayerCanvas.SetActive(true);
                break;
            case Tutorial.ShopTutorial:
                // Errors from the shop start are only logged, so a failure leaves the scene
                // without a conversation instead of stopping Start.
                try
                {
                    skipStoryBtn.SetActive(false);
                    menu_ConversationController.ConversatioController.StartConversation(1101, false);
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex.Message);
                }
                break;
            case Tutorial.DeckTutorial:
                try
                {
                    // The deck highlight is shown before the deck conversation starts.
                    // LoadDeckTutorial hides it again later.
                    deckHighlight.SetActive(true);
                    menu_ConversationController.ConversatioController.StartConversation(1002, false);
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex.Message);
                }
                break;
        }
	}

	/// <summary>
	/// Fades the story panel and text in over one second, then subscribes to taps and shows the
	/// first line.
	/// </summary>
	IEnumerator ShowStoryText()
	{
		storyCanvas.SetActive (true);

		// A zero-duration cross-fade to alpha 0 hides both at once, so the following one-second
		// fade starts from fully transparent.
		storyPanel.CrossFadeAlpha (0f, 0f, false);
		storyTextObj.CrossFadeAlpha (0f, 0f, false);

        storyPanel.CrossFadeAlpha(1f, 1f, false);
        storyTextObj.CrossFadeAlpha(1f, 1f, false);
		
		yield return new WaitForSeconds(1.0f);

        // If SkipStory ran during the fade, the coroutine stops here, so no tap handler is added
        // after SkipStory removed it.
        if (changeSceneCalled)
            yield break;

        all_TouchController.OnMouseClick += OnMouseClick;

        // done must be true before the simulated click, or OnMouseClick would only complete a
        // tween instead of starting the first line.
        done = true;

		// Simulate click to start story.
		OnMouseClick (null);
	}

	/// <summary>
	/// Ends the story at once: it stops listening to taps, marks the hand-off as done so the fade
	/// and click handler stay quiet, and starts the follow-up conversation.
	/// </summary>
	public void SkipStory()
	{
        all_TouchController.OnMouseClick -= OnMouseClick;
        changeSceneCalled = true;

        menu_ConversationController.ConversatioController.skipStoryBtn.SetActive(false);
        menu_ConversationController.ConversatioController.StartConversation(1200, false);
    }

    #endregion initialization

    #region story text

    /// <summary>
    /// Handles a tap during the story. The hit object is never read, so ShowStoryText can pass null
    /// to simulate a tap.
    /// </summary>
    void OnMouseClick(GameObject hit)
	{
		if (!done) 
		{
			// Completing the tween with callbacks writes the whole line and runs TextDone, so the
			// next tap moves on.
			storyTextObj.DOComplete(true);
		} 
		else 
		{
            all_SoundController.SoundController.PlaySfx(UI_SFX.TextSkip);

			// Cleared before the tween starts so DOText types into an empty field rather than
			// extending the previous line.
			storyTextObj.text = string.Empty;

			if (story.Count > 0) 
			{
				// GetNextStoryText resets done, so taps during typing go to the completion branch
				// until TextDone runs.
				storyTextObj.DOText (GetNextStoryText(), speed, true).SetSpeedBased ().SetEase (Ease.Linear).OnComplete(new TweenCallback(TextDone));
			} 
			else if (!changeSceneCalled) 
			{
                // After the last line, the next tap starts the follow-up conversation once.
                // Removing the handler and setting changeSceneCalled stops further taps from
                // starting it again.
                menu_ConversationController.ConversatioController.StartConversation(1200, false);
                all_TouchController.OnMouseClick -= OnMouseClick;
                changeSceneCalled = true;
            }
		}
	}

	/// <summary>
	/// Tween completion callback: it marks the line finished and shows the tap hint.
	/// </summary>
	void TextDone()
	{
		done = true;
		tapHint.SetActive (true);
	}

	/// <summary>
	/// Puts the story back into its typing state, with done false and the tap hint hidden.
	/// </summary>
	void Reset()
	{
		done = false;
		tapHint.SetActive (false);
	}

	/// <summary>
	/// Takes the first story line and removes it, returning an empty string when no lines are left.
	/// For example, with story = [A, B] it returns A and leaves [B].
	/// </summary>
	string GetNextStoryText()
	{
		Reset ();

		string storyText = string.Empty;

		if (story.Count > 0) 
		{
			storyText = story [0];
			// Remove deletes the first equal entry, which is index 0 here, so duplicate lines are
			// still shown once each in order.
			story.Remove (storyText);
		}
		return storyText;
	}

    #endregion story text

    #region conversation

    void OnEnable()
    {
    }

    /// <summary>
    /// Sets the position of ther vars.
    /// </summary>
    private void SetUp()
    {
        //calculate the left and right side start asn ending positions
        CalcVars();
        //Sets the charactr ready to the main row positions
        character1.transform.localPosition = leftStartPos;
        // Places both characters at their off-screen start points so later slides begin out of
        // view.
        character2.transform.localPosition = rightStartPos;
        character1.SetActive(true);
        character2.SetActive(true);

        //sets the message box scale to 0 in the y axis
        MessageBoxTransForm.localScale = new Vector3(1, 0, 1);
    }

    /// <summary>
    /// Rebuilds the phrase list for one conversation id. Phrases keep the order they have in
    /// Allconversations, and an id with no phrases leaves the list empty.
    /// </summary>
    private void
	        LoadCurrentConversation(int conversation_id)
    {
        conversation.Clear();
        Debug.Log("Conversation cleared");

        // The box animation runs alongside the filtering and the first phrase, so the box grows
        // while the conversation begins.
        StartCoroutine(ShowConversationBox());
        foreach (Phrase phrase in Allconversations)
        {
            if (phrase.conversation_id == conversation_id)
            {
                conversation.Add(phrase);
                Debug.Log("added into Conversation");
            }
        }
        Debug.Log("current conversation loaded");
    }

    /// <summary>
    /// Opens the message box, subscribes to taps and runs the phrases in order. ManageConversation
    /// removes the tap handler at the end.
    /// </summary>
    public void StartConversation(int conversation_id)
    {
        MessageBoxTransForm.gameObject.SetActive(true);
        all_TouchController.OnMouseClick += OnConversationClick;
        LoadCurrentConversation(conversation_id);
        StartCoroutine(ManageConversation());
        Debug.Log("start current conversation");
    }

    void OnDisable()
    {
    }

    private void CalcVars()
    {
        // Viewport x values of -0.3 and 1.3 lie outside the screen, and 0.2 and 0.8 lie inside, so
        // characters slide from off-screen to a fifth of the width from each edge. All four use a
        // height of one third and a depth of 1 from the camera.
        leftStartPos = Camera.main.ViewportToWorldPoint(new Vector3(-.30f, .33f, 1));
        rightStartPos = Camera.main.ViewportToWorldPoint(new Vector3(1.3f, .33f, 1));

        leftEndingPos = Camera.main.ViewportToWorldPoint(new Vector3(.2f, .33f, 1));
        rightEndingPos = Camera.main.ViewportToWorldPoint(new Vector3(.8f, .33f, 1));

        frontScaleLeft = character1.transform.localScale;
        // The back scale is 80% of each character's current scale, for example (1,1,1) becomes
        // (0.8,0.8,0.8), so CalcVars must run while both are at front size.
        backScaleLeft = frontScaleLeft * .8f;

        frontScaleRight = character2.transform.localScale;
        backScaleRight = frontScaleRight * .8f;
    }

    public void SetCurrentStageBackGroundOn()
    {
        conversationBackGround.gameObject.SetActive(true);
        menu_UiController.UIController.MenuGameobjectCanvas.SetActive(false);
    }
    /// <summary>
    /// Plays the loaded phrases one after another. For each phrase it resets the per-phrase flags
    /// and starts AnimPhrase, then waits until the text has finished and a tap has asked for the
    /// next phrase. With no phrases it goes straight to the finish.
    /// </summary>
    private IEnumerator ManageConversation()
    {
        conversationEnded = false;
        Debug.Log("number of phrases in conversarion: " + conversation.Count);
        foreach (Phrase tempPhrase in conversation)
        {
            // Both advance icons are hidden so they only blink once the new phrase is fully
            // written.
            text.text = string.Empty;
            offIcon.SetActive(false);
            onIcon.SetActive(false);
            textToShow = tempPhrase.phrase;
            animatingPhrase = true;
            showNextPhrase = false;
            skipTextAnim = false;
            StartCoroutine(AnimPhrase(tempPhrase));

            //wait until the player pass to the next phrase
            while (animatingPhrase || !showNextPhrase)
            {
                yield return null;
            }
        }
        // The tap handler is removed before the exit animation so late taps don't change the flags
        // FinishConversationIE relies on.
        text.text = string.Empty;
        all_TouchController.OnMouseClick -= OnConversationClick;
        StartCoroutine(FinishConversationIE());
        yield return null;
    }

    /// <summary>
    /// A tap in a conversation: while the phrase is typing it writes the whole phrase at once,
    /// once the phrase stands it goes on to the next one.
    /// </summary>
    void OnConversationClick(GameObject hit)
    {
        if (animatingText)
        {
            // ShowAnimText sees this after its current wait, stops adding characters and writes
            // the full phrase.
            animatingText = false;
        }
        else if (!animatingPhrase)
        {
            // Taps only advance once the phrase has finished, so a tap during a character slide is
            // ignored.
            showNextPhrase = true;
        }
    }

    /// <summary>
    /// Grows the box vertically at boxShowingSpeed / 2 per second. With boxShowingSpeed 4 it
    /// reaches full height after 0.5 s and is then snapped to exactly 1. A speed of zero keeps the
    /// loop running.
    /// </summary>
    private IEnumerator ShowConversationBox()
    {
        float timer = 0f;
        while (MessageBoxTransForm.localScale.y < 1)
        {
            MessageBoxTransForm.localScale = new Vector3(1, timer * boxShowingSpeed / 2, 1);
            timer += Time.deltaTime;
            yield return null;
        }
        MessageBoxTransForm.localScale = Vector3.one;
        yield return null;
    }

    /// <summary>
    /// Mirrors ShowConversationBox, shrinking the height from 1 to 0 at the same rate and then
    /// snapping it to 0.
    /// </summary>
    private IEnumerator HideConversationBox()
    {
        float timer = 0f;
        while (MessageBoxTransForm.localScale.y > 0)
        {
            MessageBoxTransForm.localScale = new Vector3(1, 1 - timer * boxShowingSpeed / 2, 1);
            timer += Time.deltaTime;
            yield return null;
        }
        MessageBoxTransForm.localScale = new Vector3(1, 0, 1);
        yield return null;
    }

    /// <summary>
    /// Prepares the speaking side before the text is typed. If the same character is already there,
    /// it is only brought forward. If the slot is empty, the character slides in. If someone else
    /// holds the slot, that character is hidden first and the new one slides in once the slot reads
    /// -1. A side other than 0 or 1 skips straight to the text.
    /// </summary>
    private IEnumerator AnimPhrase(Phrase tempPhrase)
    {
        
        if (tempPhrase.side == 0)
        {
            if (currentLeftCharId == tempPhrase.charId0)
            {
                if (currentFrontSide != tempPhrase.side)
                {
                    StartCoroutine(GoFrontIE(tempPhrase.side));
                }
            }
            else if (currentLeftCharId == -1)
            {
                Debug.Log("empty, show char");
                ShowChar(tempPhrase.charId0, 0, tempPhrase.side);
            }
            else
            {
                HideChar(tempPhrase.side);
                // HideCharIE sets the slot to -1 once it is done, and only then is the new
                // character shown.
                while (currentLeftCharId != -1)
                {
                    yield return null;
                }
                ShowChar(tempPhrase.charId0, 0, tempPhrase.side);
            }
        }
        else if (tempPhrase.side == 1)
        {
            if (currentRightCharId == tempPhrase.charId1)
            {
                if (currentFrontSide != tempPhrase.side)
                {
                    StartCoroutine(GoFrontIE(tempPhrase.side));
                }
            }
            else if (currentRightCharId == -1)
            {
                ShowChar(tempPhrase.charId1, 0, tempPhrase.side);
            }
            else
            {
                HideChar(tempPhrase.side);
                while (currentRightCharId != -1)
                {
                    yield return null;
                }
                ShowChar(tempPhrase.charId1, 0, tempPhrase.side);
            }
            
        }
        // Text starts only once any slide-in has ended, so typing never overlaps the entrance.
        while (moovingChar)
        {
            yield return null;
        }
        StartCoroutine(ShowAnimText());
        yield return null;
    }

    /// <summary>
    /// Types textToShow one character per wait after a short delay. The wait is 10 * deltaTime /
    /// textSpeed, so at a 0.016 s frame and textSpeed 2 each character takes about 0.08 s.
    /// </summary>
    private IEnumerator ShowAnimText()
    {
        Debug.Log("skipTextAnim" + skipTextAnim);
        animatingText = true;
        yield return new WaitForSeconds(waitTimeBeforeTextAnim);
        string partialText = string.Empty;
        text.text = partialText;
        char[] tempCharArray = textToShow.ToCharArray();
        foreach (char c in tempCharArray)
        {
            partialText += c;
            text.text = partialText;
            yield return new WaitForSeconds(10f * Time.deltaTime / textSpeed);

            // The flag is checked after each wait, so a tap takes effect at the next character
            // step.
            if (!animatingText)
            {
                break;
            }
        }
        // The full phrase is always written at the end, whether typing finished or was cut short.
        // Clearing animatingPhrase then lets ManageConversation accept the next tap.
        text.text = textToShow;
        animatingText = false;
        animatingPhrase = false;
        StartCoroutine(AnimateTouchIcon());
        yield return null;
     }

    /// <summary>
    /// moovingChar is raised before the coroutine starts, because ShowCharIE's slide loop runs only
    /// while it is true.
    /// </summary>
    public void ShowChar(int charId, int mood, int side)
    {
        moovingChar = true;
        StartCoroutine(ShowCharIE(charId, mood, side));
    }

    /// <summary>
    /// Slides a character in from its start point. The sprite is loaded from Resources by id, so
    /// charId 3 loads "Conversation/Characters/char3". The other side is pushed back at the same
    /// time.
    /// </summary>
    private IEnumerator ShowCharIE(int charId, int mood, int side)
    {
        // The speaking side counts as front from the start of the slide, so AnimPhrase won't start
        // a GoFrontIE for it.
        currentFrontSide = side;
        if (side == 0)
        {
            //take the image and change the sprite
            char1Srenderer.sprite = (Sprite)Resources.Load("Conversation/Characters/char" + charId, typeof(Sprite));
            char1Srenderer.color = Color.white;
            character1.transform.localScale = frontScaleLeft;
            character1.transform.localPosition = leftStartPos;

            StartCoroutine(GoBackIE(1));
            while (moovingChar)
            {
                character1.transform.Translate(Vector3.right * Time.deltaTime * charShowingSpeed);

                // The slide ends on the first frame past the end point, and the position is
                // snapped back to the exact end point below.
                if (character1.transform.localPosition.x > leftEndingPos.x)
                {
                    moovingChar = false;
                }
                yield return null;
            }
            // The slot id is set only after arrival, so it still shows the old value during the
            // slide.
            currentLeftCharId = charId;
            character1.transform.localPosition = leftEndingPos;
        }
        else if(side == 1)
        {
            //take the image and change the sprite
            char2Srenderer.sprite = (Sprite)Resources.Load("Conversation/Characters/char" + charId, typeof(Sprite));
            char2Srenderer.color = Color.white;
            character2.transform.localScale = frontScaleRight;
            character2.transform.localPosition = rightStartPos;
            

            StartCoroutine(GoBackIE(0));
            while (moovingChar)
            {
                character2.transform.Translate(Vector3.left * Time.deltaTime * charShowingSpeed);
                if (character2.transform.localPosition.x < rightEndingPos.x)
                {
                    moovingChar = false;
                }
                yield return null;
            }
            currentRightCharId = charId;
            character2.transform.localPosition = rightEndingPos;
        }
        yield return null;
    }

    public void HideChar(int side)
    {
        StartCoroutine(HideCharIE(side));
    }

    /// <summary>
    /// Slides a character back out to its start point. Its loop runs only while moovingChar is set.
    /// Otherwise the character is placed at the start point and its slot is cleared at once, which
    /// releases AnimPhrase's wait.
    /// </summary>
    private IEnumerator HideCharIE(int side)
    {
        hidingChar = true;
        if (side == 0)
        {
            while (moovingChar)
            {
                character1.transform.Translate(Vector3.left * Time.deltaTime * charShowingSpeed);
                if (character1.transform.localPosition.x > leftStartPos.x)
                {
                    hidingChar = false;
                }
                yield return null;
            }
            currentLeftCharId = -1;
            character1.transform.localPosition = leftStartPos;
        }
        else if (side == 1)
        {
            while (moovingChar)
            {
                character2.transform.Translate(Vector3.right * Time.deltaTime * charShowingSpeed);
                if (character2.transform.localPosition.x < rightStartPos.x)
                {
                    hidingChar = false;
                }
                yield return null;
            }
            currentRightCharId = -1;
            character2.transform.localPosition = rightStartPos;
        }
        yield return null;
    }

    /// <summary>
    /// Brings one side to full size and white. It lerps from the back values to the front values
    /// over scalingTime while GoBackIE pushes the other side back. With scalingTime 0.5 and 0.25 s
    /// passed, a (1,1,1) front and (0.8,0.8,0.8) back give (0.9,0.9,0.9).
    /// </summary>
    private IEnumerator GoFrontIE(int side)
    {
        float scalingTimeCounter = 0;
        Debug.Log("called front side: " + side);
        scalingChar = true;
        if (side == 0)
        {
            StartCoroutine( GoBackIE(1));
            currentFrontSide = side;
            //first colors the image 
            //color fade to normal
            while (scalingTimeCounter < scalingTime)
            {
                char1Srenderer.color = Color.Lerp(backColor, Color.white, scalingTimeCounter / scalingTime);
                //offset in the scale
                character1.transform.localScale = backScaleLeft + (scalingTimeCounter / scalingTime) * (frontScaleLeft - backScaleLeft);
                scalingTimeCounter += Time.deltaTime;
                // GoBackIE shares scalingChar, so whichever coroutine finishes first ends the
                // other early. The snap below still sets the final scale and colour.
                if (!scalingChar)
                {
                    break;
                }
                yield return null;
            }

            
            character1.transform.localScale = frontScaleLeft;
            char1Srenderer.color = Color.white;
            scalingChar = false;
        }
        else
        {
            StartCoroutine(GoBackIE(0));
            currentFrontSide = side;
            //first colors the image 
            while (scalingTimeCounter < scalingTime)
            {
                char2Srenderer.color = Color.Lerp(backColor, Color.white, scalingTimeCounter / scalingTime);
                character2.transform.localScale = backScaleRight + (scalingTimeCounter / scalingTime) * (frontScaleRight - backScaleRight);
                scalingTimeCounter += Time.deltaTime;
                if (!scalingChar)
                {
                    break;
                }
                yield return null;
            }
            character2.transform.localScale = frontScaleRight;
            char2Srenderer.color = Color.white;
            scalingChar = false;
        }
        yield return null;
    }

    /// <summary>
    /// Reverse of GoFrontIE: it lerps a side from front size and white to back size and backColor
    /// over scalingTime, then snaps to the back values.
    /// </summary>
    private IEnumerator GoBackIE(int side)
    {
        float scalingTimeCounter = 0;
        scalingChar = true;
        Debug.Log("called back side: " + side);
        if (side == 0)
        {
            while (scalingTimeCounter < scalingTime)
            {
                char1Srenderer.color = Color.Lerp(Color.white, backColor, scalingTimeCounter / scalingTime);
                //offset in the scale
                character1.transform.localScale = frontScaleLeft - (scalingTimeCounter / scalingTime) * (frontScaleLeft - backScaleLeft);
                scalingTimeCounter += Time.deltaTime;
                if (!scalingChar)
                {
                    break;
                }
                yield return null;
            }
            character1.transform.localScale = backScaleLeft;
            char1Srenderer.color = backColor;
            scalingChar = false;
        }
        else
        {
            while (scalingTimeCounter < scalingTime)
            {
                char2Srenderer.color = Color.Lerp(Color.white, backColor, scalingTimeCounter / scalingTime);
                character2.transform.localScale = frontScaleRight - (scalingTimeCounter / scalingTime) * (frontScaleRight - backScaleRight);
                scalingTimeCounter += Time.deltaTime;
                if (!scalingChar)
                {
                    break;
                }
                yield return null;
            }
            character2.transform.localScale = backScaleRight;
            char2Srenderer.color = backColor;
            scalingChar = false;
        }


        yield return null;
    }

    /// <summary>
    /// Closes the conversation. It hides the box, slides both characters off-screen, clears the
    /// slot ids and then runs the next tutorial step.
    /// </summary>
    private IEnumerator FinishConversationIE()
    {
        // Setting this flag ends AnimateTouchIcon's blink loop.
        animatingPhrase = true;

        //set the icons of advance to false
        onIcon.SetActive(false);
        offIcon.SetActive(false);
        //character backward

        bool near = false;

        StartCoroutine(HideConversationBox());
        // Both characters move every frame, but only the left one's position ends the loop. Both
        // are then snapped to their start points.
        while (!near)
        {
            character1.transform.Translate(Vector3.left * Time.deltaTime * charShowingSpeed);
            character2.transform.Translate(Vector3.right * Time.deltaTime * charShowingSpeed);
            if (character1.transform.localPosition.x < leftStartPos.x)
            {
                near = true;
            }

            yield return null;
        }

        character1.transform.localPosition = leftStartPos;
        character2.transform.localPosition = rightStartPos;
        currentLeftCharId = -1;
        currentRightCharId = -1;
        currentFrontSide = -1;
        conversationEnded = true;
        // Needs an object named "MapTutorial1" with a MapTutorial component in the scene.
        MapTutorial mapTutorialS = GameObject.Find("MapTutorial1").GetComponent<MapTutorial>();

        // Tag 0 leads to the battle stage tutorial, and only otherwise is the tutorial flag
        // checked for the shop or deck step.
        if (mapTutorialS.tutorialTag == 0)
        {
            mapTutorialS.ShowTutorialBattleStage();
        }
        else if (all_ConnectionController.Connectioncontroller.tutorialFlag == (int)Tutorial.ShopTutorial)
        {
            Debug.Log("showShopppp!!!");
        }
        else if (all_ConnectionController.Connectioncontroller.tutorialFlag == (int)Tutorial.DeckTutorial)
        {
            ShowDeckButton();
        }
    }

    public void ShowDeckButton()
    {
        StartCoroutine(AnimDeckButton());
    }


    /// <summary>
    /// After one second it fades the deck button toward white and its highlight toward red, then
    /// enables the button and starts the highlight's ping-pong.
    /// </summary>
    private IEnumerator AnimDeckButton()
    {
        yield return new WaitForSeconds(1f);
        float animTime = 0.8f;
        float timer = 0;
        Image deckImage = deck_btn.GetComponent<Image>();
        deck_name_btn.interactable = true;
        Image highlightImage = deckHighlight.GetComponent<Image>();
        Color startColor = deckImage.color;
        Color highlightStart = highlightImage.color;
        // timer / 0.8 < 0.8 holds until timer reaches 0.64 s, so the lerp stops at 0.8 of the way
        // and the button is snapped to white afterwards.
        while (timer / animTime < animTime)
        {
            deckImage.color = Color.Lerp(startColor, new Color(1, 1, 1, 1),
                Mathf.Clamp01(timer / animTime));

            highlightImage.color = Color.Lerp(highlightStart, Color.red,
                Mathf.Clamp01(timer / animTime));
            timer += Time.deltaTime;
            yield return null;
        }
        deck_btn.GetComponent<Button>().enabled = true;
        deckHighlight.GetComponent<all_GameObjectUtils>().StartColorPingPong();
        deckImage.color = Color.white;
        yield return null;
    }
    
    public void ShowShopButton()
    {
        StartCoroutine(AnimShopButton());
    }

    /// <summary>
    /// Same sequence as AnimDeckButton, applied to the shop button and its highlight.
    /// </summary>
    private IEnumerator AnimShopButton()
    {
        yield return new WaitForSeconds(1f);
        float animTime = 0.8f;
        float timer = 0;
        Image shopImage = shop_btn.GetComponent<Image>();
        shop_name_btn.interactable = true;
        Image highlightImage = shopHighlight.GetComponent<Image>();
        Color startColor = shopImage.color;
        Color highlightStart = highlightImage.color;
        while(timer / animTime < animTime)
        {
            shopImage.color = Color.Lerp(startColor, new Color(1, 1, 1, 1),
                Mathf.Clamp01(timer / animTime));

            highlightImage.color = Color.Lerp(highlightStart, Color.red,
                Mathf.Clamp01(timer / animTime));
            timer += Time.deltaTime;
            yield return null;
        }
        shop_btn.GetComponent<Button>().enabled = true;
        shopHighlight.GetComponent<all_GameObjectUtils>().StartColorPingPong();
        shopImage.color = Color.white;
        yield return null;
    }

    /// <summary>
    /// After 0.25 s it blinks the advance icons, alternating the off icon alone and both icons
    /// every 0.4 s. It stops once animatingPhrase is set by the next phrase or by
    /// FinishConversationIE.
    /// </summary>
    private IEnumerator AnimateTouchIcon()
    {
        yield return new WaitForSeconds(0.25f);
        while (!animatingPhrase)
        {
            if (!animatingPhrase)
            {
                onIcon.SetActive(false);
                offIcon.SetActive(true);
                yield return new WaitForSeconds(.4f);
            }
            if (!animatingPhrase)
            {
                offIcon.SetActive(true);
                onIcon.SetActive(true);
                yield return new WaitForSeconds(.4f);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Reports true before the first conversation and again once FinishConversationIE has finished.
    /// </summary>
    public bool isConversationEnd()
    {
        return conversationEnded;
    }

    public void GoBackToMap()
    {

        conversationBackGround.gameObject.SetActive(false);
        menu_UiController.UIController.OpenSinglePlayerCanvas();

        // Turns the first and third children of the menu canvas back on by index, so the order of
        // that canvas's children matters here.
        menu_UiController.UIController.MenuGameobjectCanvas.transform.GetChild(0).gameObject.SetActive(true);
        menu_UiController.UIController.MenuGameobjectCanvas.transform.GetChild(2).gameObject.SetActive(true);
        all_MapController.Mapmanager.mapScroll.enabled = true;
        ConversationCanvas.SetActive(false);
    }
    #endregion conversation

    #region Load tutorial scenes
    /// <summary>
    /// Creates the shop panel, hides the map canvas and keeps a reference so LoadDeckTutorial can
    /// remove the shop later.
    /// </summary>
    public void LoadShopTutorial()
    {
        //Instantiate shop into scene
        GameObject shopPanel = Instantiate(shopTutorialPrefab);

        all_MapController.Mapmanager.SinglePlayerCanvas.SetActive(false);

        shop_gmobj = shopPanel;

        shopPanel.name = "MainShop";
        Canvas theShopCanvas = shopPanel.GetComponentInChildren<Canvas>();
        // The panel's canvas is tied to the main camera after it is created.
        theShopCanvas.worldCamera = Camera.main;

        shopHighlight.SetActive(false);
        // The shop button is disabled but given a white disabled colour, so it keeps looking
        // normal while taps are blocked.
        shop_btn.GetComponent<Button>().interactable = false;
        ColorBlock tmpBlock = shop_btn.GetComponent<Button>().colors;
        tmpBlock.disabledColor = Color.white;

        shop_btn.GetComponent<Button>().colors = tmpBlock;

        menu_ConversationController.ConversatioController.StartConversation(1001, false);
    }
    #endregion Load tutorial scenes

    #region deck tuts
    /// <summary>
    /// Removes the shop panel if one was made, then sets up the deck panel the same way the shop
    /// one was set up.
    /// </summary>
    public void LoadDeckTutorial()
    {
        if (shop_gmobj != null)
        {
            Destroy(shop_gmobj);
        }
        GameObject deckPanel = Instantiate(deckTutorialPrefab);

        all_MapController.Mapmanager.SinglePlayerCanvas.SetActive(false);

        deckPanel.name = "DeckBuilder";
        Canvas theDeckCanvas = deckPanel.GetComponentInChildren<Canvas>();
        theDeckCanvas.worldCamera = Camera.main;

        deckHighlight.SetActive(false);
        deck_btn.GetComponent<Button>().interactable = false;
        ColorBlock tmpBlock = deck_btn.GetComponent<Button>().colors;
        tmpBlock.disabledColor = Color.white;

        deck_btn.GetComponent<Button>().colors = tmpBlock;

        //reset shop button
        tmpBlock = shop_btn.GetComponent<Button>().colors;
        // The shop button's disabled colour goes back to gray, so it now looks disabled while the
        // deck step runs.
        tmpBlock.disabledColor = Color.gray;

        shop_btn.GetComponent<Button>().colors = tmpBlock;

        menu_ConversationController.ConversatioController.StartConversation(2001, false);
    }
    #endregion deck tuts
}
