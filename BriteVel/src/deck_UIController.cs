/*
 * Holds the deck builder's scene references in one persistent instance and hands them out through
 * getters. It also handles page turning and the sort label. Awake caps the screen's
 * width-to-height ratio and collects CardPanel's children as card pages; Start loads localized
 * sort labels and hides every card page except the first. Both paging pairs wrap between 0 and
 * pageLimit and share the static currentPage. NextPage and PreviousPage bring an expansion page to
 * the front, while the card-page pair switches which page is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class deck_UIController : MonoBehaviour {

  [SerializeField]
  private RectTransform[] ExpansionPage;
  
  [SerializeField]
  private GameObject[] CardPage;

  [SerializeField]
  private GameObject[] WarnMssg;

  [SerializeField]
  private Text PageNumber;
  
  [SerializeField]
  private Transform DeckCardsHolder;

  [SerializeField]
  private GameObject CardHolder;

  [SerializeField]
  private Transform CardHolderChild;

  [SerializeField]
  private GameObject OuterPanel;
  [SerializeField]
  private GameObject OuterPanelController;
  [SerializeField]
  private GameObject OuterPanelCover;

  [SerializeField]
  private GameObject chooseDeckButton;
  
  [SerializeField]
  private GameObject CardPanel;
  [SerializeField]
  private Text SortText;
  [SerializeField]
  private Transform DeckbuilderCanvas;
  [SerializeField]
  private Transform DeckviewCanvas;

  [SerializeField]
  private Transform DeckHolderList;

  [SerializeField]
  private ScrollRect DeckScroll;

  [SerializeField]
  private GameObject LoadingPanel;
  /// <summary>
  /// Static and shared by both paging pairs; reset to 0 in Awake. pageLimit is the last valid
  /// index, inclusive, and comes from SetPageLimit.
  /// </summary>
  public static int currentPage;
  private int pageLimit;

  private float Screenratio;

  /// <summary>
  /// Awake fills one slot per CardPanel child, so the panel's child count must not exceed 15.
  /// </summary>
  private GameObject[] CardPages = new GameObject[15];

  private string pageString;
  private string sortString;
  private string sortHPString;
  private string sortCostString;

  public static deck_UIController UIController { get; private set; }

  private void Awake ()
  {
    // A duplicate destroys its own GameObject and returns, so UIController keeps the first one.
    if (UIController != null && UIController != this)
    {
      Destroy (gameObject);
      return;
    }

    UIController = this;
    DontDestroyOnLoad (gameObject);

    float width = Screen.width;
    float height = Screen.height;

    // Float division avoids integer truncation. A 1080×1920 screen gives 0.5625, which is kept;
    // 1200×1600 gives 0.75, which is capped to 0.625.
    Screenratio = width / height;

    if (Screenratio > 0.625)
    {
      Screenratio = 0.625f;
    }

    for (int i = CardPanel.transform.childCount; i > 0; i--)
    {
      CardPages[i - 1] = CardPanel.transform.GetChild(i - 1).gameObject;
    }

    currentPage = 0;
  }

  private void Start ()
  {
    // Only English, Japanese and German set these strings; any other language leaves them null.
    if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage () == Language.English)
    {
      sortString = all_LocalizationController.Localizationcontroller.GetEnText(19);
      sortCostString = all_LocalizationController.Localizationcontroller.GetEnText(26);
      sortHPString = all_LocalizationController.Localizationcontroller.GetEnText(27);
    }
    else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage () == Language.Japanese)
    {
      sortString = all_LocalizationController.Localizationcontroller.GetJpText(19);
      sortCostString = all_LocalizationController.Localizationcontroller.GetJpText(26);
      sortHPString = all_LocalizationController.Localizationcontroller.GetJpText(27);
    }
    else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage () == Language.German)
    {
      sortString = all_LocalizationController.Localizationcontroller.GetDeText(19);
      sortCostString = all_LocalizationController.Localizationcontroller.GetDeText(26);
      sortHPString = all_LocalizationController.Localizationcontroller.GetDeText(27);
    }
    // Starting at 1 leaves page 0 visible as the opening page.
    for (int i = 1; i < CardPages.Length; i++)
    {
      CardPages[i].SetActive(false);
    }
  }

  public float GetScreenRatio ()
  {
    return Screenratio;
  }

  public GameObject GetLoadingPanel ()
  {
    return LoadingPanel;
  }

  public GameObject GetDeckButton ()
  {
    return chooseDeckButton;
  }

  public Transform GetDeckCardsHolder ()
  {
    return DeckCardsHolder;
  }

  public Transform GetDeckbuilderCanvas ()
  {
    return DeckbuilderCanvas;
  }

  public Transform GetDeckHolderList ()
  {
    return DeckHolderList;
  }

  public GameObject GetOuterPanel ()
  {
    return OuterPanel;
  }

  public GameObject GetOuterPanelController ()
  {
    return OuterPanelController;
  }

  public GameObject GetOuterPanelCover ()
  {
    return OuterPanelCover;
  }

  public GameObject GetCardHolder ()
  {
    return CardHolder;
  }

  public Transform GetCardHolderChild ()
  {
    return CardHolderChild;
  }

  public GameObject GetCardPages (int value)
  {
    return CardPages[value];
  }

  public GameObject GetWardMssg (int value)
  {
    return WarnMssg[value];
  }

  public void NormalizeScroll ()
  {
    DeckScroll.verticalNormalizedPosition = 0;
  }

  public void SetPageLimit (int value)
  {
    pageLimit = value;
  }

  public void SetSortText (int value)
  {
    // 1 shows the HP label, 2 shows the cost label, and any other value shows the general sort
    // label.
    if (value == 1)
    {
      SortText.text = sortHPString;
    }
    else if (value == 2)
    {
      SortText.text = sortCostString;
    }
    else
    {
      SortText.text = sortString;
    }
  }

  public void MenuButton (int value)
  {
    // The menu is closed before the DeckBuilder object is destroyed; value 3 opens the shop and
    // other values go to InvokeMenuButtons.
    Camera.main.GetComponent<menu_UiController>().ClosedMenu();
    var deckBuilder = GameObject.Find ("DeckBuilder");
    Destroy (deckBuilder);

    if (value == 3)
    {
      Camera.main.GetComponent<menu_UiController>().OpenShopCanvas(false);
    }
    else
    {
      Camera.main.GetComponent<menu_UiController>().InvokeMenuButtons (value);
    }
  }

  public void NextPage ()
  {
    // With pageLimit 2 and currentPage 2, page 0 is brought to the front and currentPage wraps to
    // 0.
    int page = currentPage == pageLimit ? 0 : currentPage + 1;

    ExpansionPage [page].SetAsLastSibling ();

    currentPage = currentPage == pageLimit ? 0 : currentPage + 1;
  }

  public void PreviousPage ()
  {
    // From page 0, this wraps to pageLimit.
    int page = currentPage == 0 ? pageLimit : currentPage - 1;

    ExpansionPage [page].SetAsLastSibling();
    currentPage = currentPage == 0 ? pageLimit : currentPage - 1;
  }

  public void NextCardPage ()
  {
    // The current page is hidden before the next one is shown, so only one card page is active at
    // a time.
    CardPages[currentPage].SetActive(false);
    int page = currentPage == pageLimit ? 0 : currentPage + 1;

    CardPages [page].SetActive(true);

    currentPage = currentPage == pageLimit ? 0 : currentPage + 1;
  }

  public void PreviousCardPage ()
  {
    CardPages[currentPage].SetActive(false);
    int page = currentPage == 0 ? pageLimit : currentPage - 1;

    CardPages [page].SetActive(true);
    currentPage = currentPage == 0 ? pageLimit : currentPage - 1;
  }
}
