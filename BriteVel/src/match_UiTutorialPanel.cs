/*
 * Runs a paged tutorial overlay at match start and from the pause menu, with a stored preference
 * that can skip it. When tutorials are shown, Awake disables the match animators and decks, and
 * StartAnimators re-enables them while hiding the overlay. Each page change moves an index between
 * 0 and maxTutorial, reloads the page sprite and fades the arrows. On the last page the start
 * button appears unless the match has already begun.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class match_UiTutorialPanel : MonoBehaviour {
    public Image arrowRight;
    public Image arrowLeft;
    public Image tutorialPage;
    public GameObject startGame;
    public GameObject resumeGame;
    public Animator[] animatorsToStart;
    public GameObject[] decks;
    public Toggle showTutorials_tgle;

    Vector3 origLeftPos;
    Vector3 origRightPos;

    private int currentpage;
    /// <summary>
    /// Index of the last page, so pages run 0 to 7, eight in all.
    /// </summary>
    private int maxTutorial = 7;
    Sequence moveright;
	Sequence moveleft;
    bool inGame = false;

    /// <summary>
    /// 1 shows the tutorial on load and 0 skips it; Awake replaces it with the stored PlayerPrefs
    /// value when the key exists.
    /// </summary>
    public static int showTutorials = 1;

    void Awake() {
        //get the player pref if there is a preference for showing tutorials
        if (PlayerPrefs.HasKey("showTutorials"))
        {
            showTutorials = PlayerPrefs.GetInt("showTutorials");
        }

        // Disable game objects on scene load
        if (showTutorials == 1)
        {
            for (int i = 0; i < animatorsToStart.Length; i++)
            {
                animatorsToStart[i].enabled = false;
            }
            for (int i = 0; i < decks.Length; i++)
            {
                decks[i].SetActive(false);
            }
        }

        if (showTutorials == 1)
        {
            // The toggle means "don't show", so its state is the inverse of showTutorials.
            showTutorials_tgle.isOn = false;
        }
        else if(showTutorials == 0)
        {
            showTutorials_tgle.isOn = true;
        }
    }

    void Start()
    {
		moveright = DOTween.Sequence ();
		moveleft = DOTween.Sequence ();
        currentpage = 0;
        ChangePage();
        CheckLeftArrow();
        CheckRightArrow();
        origRightPos = arrowRight.transform.localPosition;
        origLeftPos = arrowLeft.transform.localPosition;

        // Each loop moves the arrow 30 units outward and back over one second, repeating forever
        // because of -1.
        moveright.Append (arrowRight.transform.DOLocalMoveX (origRightPos.x + 30, 0.5f));
        moveright.Append (arrowRight.transform.DOLocalMoveX (origRightPos.x, 0.5f));
        moveright.SetLoops (-1);

        moveleft.Append(arrowLeft.transform.DOLocalMoveX(origLeftPos.x - 30, 0.5f));
        moveleft.Append(arrowLeft.transform.DOLocalMoveX(origLeftPos.x, 0.5f));
        moveleft.SetLoops (-1);
    }

    void OnEnable() {
        currentpage = 0;
        ChangePage();
        CheckLeftArrow();
        CheckRightArrow();
    }

    //On Tutorial Panel
    public void ToggleShowTutorial (Toggle toggle)
    {
        // Only PlayerPrefs is written; the static showTutorials keeps its value until the next
        // Awake reads the key.
        if (toggle.isOn)
        {
            PlayerPrefs.SetInt("showTutorials", 0);
        }else
        {
            PlayerPrefs.SetInt("showTutorials", 1);
        }
    }

    public void NextPage() {
        // Clamped at maxTutorial, so extra presses on the last page only refresh the arrows and
        // the sprite.
        if (currentpage < maxTutorial) {
            currentpage++;
        }
        CheckLeftArrow();
        CheckRightArrow ();
        ChangePage();
    }

    public void PreviousPage() {
        if (currentpage > 0) {
            currentpage--;
        }
        CheckLeftArrow();
        CheckRightArrow ();
        ChangePage();
    }

    void CheckRightArrow() {
        if (currentpage < maxTutorial) {
			arrowRight.DOFade (1.0f, 0.1f);
		} else if (currentpage == maxTutorial) {
			arrowRight.DOFade (0.0f, 0.1f);
			// inGame keeps the start button hidden when the overlay is reopened during a match.
			if(!inGame)
				startGame.SetActive (true);			
		}
	}

    void CheckLeftArrow () {
        if (currentpage > 0) {
 			arrowLeft.DOFade (1.0f, 0.1f);
        }
        else if(currentpage == 0) {			
            arrowLeft.DOFade(0.0f, 0.1f);
        }
    }

    void ChangePage() {
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            // Page 3 loads Resources/Tutorial/tute3 in English and Tutorial/tute3Jp in any other
            // language.
            tutorialPage.sprite = Resources.Load<Sprite>("Tutorial/tute" + currentpage);
        }
        else {
            tutorialPage.sprite = Resources.Load<Sprite>("Tutorial/tute" + currentpage+"Jp");
        }
    }

    public void StartAnimators() {
        for (int i = 0; i < animatorsToStart.Length; i++) {
            animatorsToStart[i].enabled = true;
        }
        for (int i = 0; i < decks.Length; i++) {
            decks[i].SetActive(true);
        }
        // Child 0 holds the overlay; after this, inGame stops the start button from reappearing on
        // the last page.
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        inGame = true;
    }

    //called from Pause menu
    public void TurnOn() {
        // Ignored until the game state is past Start.
        if (match_GameStateMachine.currentGameState > GameStates.Start) {
            currentpage = 0;
            ChangePage();
            CheckLeftArrow();
            CheckRightArrow();
            this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
            for (int i = 0; i < decks.Length-1; i++)
            {
                decks[i].SetActive(false);
            }
            startGame.SetActive(false);
            resumeGame.SetActive(true);
        }
    }

    //called from turn off button
    public void TurnOff()
    {
        for (int i = 0; i < decks.Length-1; i++)
        {
            decks[i].SetActive(true);
        }
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }
}
