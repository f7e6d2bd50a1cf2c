/*
 * Drives the shop screen through a single persistent instance reached via UIController. It
 * switches which shop tab is visible, spawns prompts under the front panel, shows the coin total
 * and runs a chain of pack-opening animations. Other scripts share the button-block flag and the
 * pack count through the paired set and get methods here. ShowMessage must run before OpenPack,
 * because OpenPack hides the prompt that ShowMessage created.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_UIController : MonoBehaviour
{
    [SerializeField]
    private Toggle[] ShopButtons;
    [SerializeField]
    private GameObject[] Shops;
    [SerializeField]
    private ScrollRect ShopScoll;
    [SerializeField]
    private GameObject[] PromptMssg;
    [SerializeField]
    private Transform FrontPanel;
    private float Screenratio;
    [SerializeField]
    private GameObject CardPack;
    [SerializeField]
    private Text Timeleft;
    [SerializeField]
    private Text Astrocoins;
    GameObject targetprompt;
    private bool blockButton = false;
	private int numberOfPacksToOpen;
    public static Shop_UIController UIController { get; private set; }

    void Awake()
    {
        // A second copy destroys its own GameObject, so only the first instance survives scene
        // loads.
        if (UIController != null && UIController != this)
        {
            Destroy(gameObject);
            return;
        }
        UIController = this;
        DontDestroyOnLoad(gameObject);

        //Calculate Screen Ratio
        float width = Screen.width;
        float height = Screen.height;
        // Computed once here, e.g. a 1920×1080 screen gives about 1.78; later window size changes
        // are not picked up.
        Screenratio = width / height;
    }

    // Use this for initialization
    void OnEnable()
    {
        UpdateCurrency();
    }

    void Start()
    {
        // After half a second the first tab's object is deactivated and then reactivated, which
        // makes Unity run its OnDisable and OnEnable again.
        Invoke("TurnShopButtonOn", 0.5f);
    }

	void TurnShopButtonOn(){
		ShopButtons [0].gameObject.SetActive (false);
		ShopButtons [0].gameObject.SetActive (true);
	}

    public Transform GetFrontPanel()
    {
        return FrontPanel;
    }

    public void UpdateCurrency()
    {
        menu_UiController.UIController.UpdateUserInfo();
        Astrocoins.text = all_PlayerController.localPlayer.GetAmountOfCurrency().ToString();
    }

    public void BlockButtonActions()
    {
        blockButton = true;
    }

    public void StopBlockingButtonActions()
    {
        blockButton = false;
    }

    public bool ButtonActionsBlocked()
    {
        return blockButton;
    }

    public float GetScreenRatio()
    {
        return Screenratio;
    }
	
	public void MenuButton(int value){
	}

    public void GobackMainMenu()
    {
		Destroy (GameObject.Find ("MainShop"));
        menu_UiController.UIController.ClosedMenu();
        menu_UiController.UIController.PreviousMenu(true);
    }

    /// <summary>
    /// Shows only the shop at targetshop and points the scroll view at its RectTransform; an index
    /// outside the array hides every shop and leaves the scroll content as it was.
    /// </summary>
    public void Select(int targetshop)
    {
        for (int i = 0; i < Shops.Length; i++)
        {
            if (targetshop != i)
            {
                Shops[i].SetActive(false);
            }
            else
            {
                Shops[i].SetActive(true);
                ShopScoll.content = Shops[i].GetComponent<RectTransform>();
            }
        }
    }

    public void OpenPrompt(int promptindex)
    {
        GameObject targetPopup = Instantiate(PromptMssg[promptindex]);
        targetPopup.transform.SetParent(FrontPanel, false);

    }

    /// <summary>
    /// A zero price picks prompt 3 and any other price picks prompt 2, so PromptMssg needs at least
    /// four entries; the price is passed negated as the change against the player's current coins.
    /// </summary>
    public void ShowMessage(string message, int price = 0)
    {
        if (price == 0)
        {
            targetprompt = Instantiate(PromptMssg[3]);
        }
        else
        {
            targetprompt = Instantiate(PromptMssg[2]);
        }
        targetprompt.GetComponent<Shop_LoadMessage>().LoadMessage(message, all_PlayerController.localPlayer.GetAmountOfCurrency(), -price);
        targetprompt.transform.SetParent(FrontPanel, false);
    }

    public void Back()
    {
        menu_UiController.UIController.ClosedMenu();
        menu_UiController.UIController.GotoMainMenu();
		Destroy (GameObject.Find ("MainShop"));
    }

	public void SetNumberOfPacksToOpen(int numberOfPacks){
		numberOfPacksToOpen = numberOfPacks;
	}

	public int GetNumberOfPacksToOpen(){
		return numberOfPacksToOpen;
	}

    public void OpenPack()
    {
        targetprompt.SetActive(false);
		GameObject CardPackObject = Instantiate(CardPack);
		CardPackObject.transform.SetParent(FrontPanel, false);
    }

	/// <summary>
	/// Each call opens one more pack while the count is above 1. Starting from 3, the first call
	/// opens a pack and drops the count to 2, the second opens one and drops it to 1, and the third
	/// opens none. Only on that last call, and only once the tutorial is past the deck step, is the
	/// hidden prompt shown again.
	/// </summary>
	public void FinishedOpenPack(){
		if (numberOfPacksToOpen > 1) {
			OpenPack ();
			numberOfPacksToOpen--;					
		}else if(all_ConnectionController.Connectioncontroller.tutorialFlag > (int)Tutorial.DeckTutorial){
			targetprompt.SetActive(true);
		}
	}

}
