/*
 * Drives the menu scene's canvas: a singleton MonoBehaviour holds inspector references to input
 * fields, sliders, texts and images, and callers reach most of them through enum-keyed switches
 * (SetInterfaceElementOn, SetText, GetImage). Navigation is event-based: OpenMenu raises the
 * static OnMenuChanged event with the new Menus value, pushes the menu being left onto menuHistory
 * unless it is listed in menusToIgnoreForHistory, and PreviousMenu later pops that history.
 * Several transitions first fire an "Exit" trigger on the current menu's Animator and switch 0.5
 * seconds later through Invoke, so targetMenus and currentActiveMenu carry state between the two
 * halves. Start fills the header with the local player's avatar, rank and currency, applies saved
 * sound settings and picks tablet or phone options by screen ratio, while the InvokeMenu coroutine
 * opens the first menu at the end of the frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// UI for the main menu, but will be opened in different scenes.
/// </summary>
public class menu_UiController : MonoBehaviour {

    public bool DebugMode;
    #region SPECIFIC INTERFACE ELEMENTS

    /// <summary>
    /// Prefabs cloned on demand: MakeDeckBuilder clones deckBuilderCanvas, MakeShop clones
    /// shopCanvas or shopCanvasCard, and ShowMessage clones promptMssg once per message.
    /// </summary>
    [Header ("MENUS TO INSTANTIATE")]
    public GameObject deckBuilderCanvas;
    public GameObject shopCanvas;
    public GameObject shopCanvasCard;
    public GameObject promptMssg;

    //Menu references

    //Registration
    [Header ("REGISTRATION")]
    public InputField enteredUsername;
    public InputField enteredPassword;
    public InputField enteredEmailAddress;

    //Options
    [Header ("Option Elements")]
    public Slider musicVolumeSlider;
    public Slider soundVolumeSlider;
    public Toggle musicMuteToggle;
    public Toggle soundMuteToggle;

    //CS
    [Header ("CUSTOMER SUPPORT")]
    public InputField enteredTitle;
    public InputField enteredDescription;
    public Text enteredCategory;
    public Text placeholderDescription;
    /// <summary>
    /// Set by SetCategory and sent as the ticket category in SendCustomerSuppButton; as a string
    /// field it stays null until a category is chosen.
    /// </summary>
    string category;
		int categorytype;

    //Status text referenece
    [Header ("LOADING SCREEN TEXT")]
    public Text statusText;
		//references for User Currency UI
		public Image[] currencyImages;

    //Waiting screen to look for opponents
    public Button stopServerBtn;
    [Header ("VERSUS MODE")]
    public GameObject statusTextObject;
    public GameObject waitingPanel;
    public Image searchingbar;
    public Text hintText;

    //MAIN MENU
    [Header ("MENUS BUTTONS")]
    //UI Elements in Side panel
    public Image[] AvatarImage;
    public Image RankImage;
    public Image RankBar;
    public GameObject MenuGameobjectCanvas;
		/// <summary>
		/// ResetMenuButtons walks indices 0 to 6, so this array needs at least seven entries.
		/// OpenPreviousMenuDelayed disables 0 for SinglePlayer, 1 for PvPArena, 2 for Deckbuilder,
		/// 3 for Shop, 4 for FriendList, 5 for CoinShop and 6 for GameModes.
		/// </summary>
		public Button[] MenuButtons;

		/// <summary>
		/// Blocks OpenLeaderboardsCanvas while set; the deck builder, shop and leaderboard openers
		/// set it, and only ClosedMenu clears it.
		/// </summary>
		private bool menuOpened;

    public GameObject MenuOpenButton;
    public GameObject MenuCloseButton;

    [Header ("STAGE SELECTION")]
    public Text StageName;

    public Text StageDescription;
    public GameObject StageSelection;
    /// <summary>
    /// Handed out through GetImage for callers to fill; nothing in this class assigns their
    /// sprites.
    /// </summary>
    public Image StagePrizeHundreds, StagePrizeTens, StagePrizeOnes, StageBattles;
		[Header ("PROMO CARD")]
		public GameObject PromoPanel;
    public Image cardIcon;
    public Text timeLeft;

    /// <summary>
    /// Width divided by height, captured once in Awake and read in Start to choose between the
    /// tablet and phone options panels.
    /// </summary>
    private float Screenratio;

    #endregion SPECIFIC INTERFACE ELEMENTS
    /// <summary>
    /// Keep track which canvas is currently active.
    /// </summary>
    private Menus targetMenus;

    [Header ("CURRENT LEVEL")]
    public Image AreaLevel;

    public Image StageLevel;
		[Header ("ANIMATION CONTROLLER")]
		public Animator[] MenuAnimator;

		[Header ("TABLET MENUS")]
		public GameObject Options_Tablet;

		public Text CurLang_Tablet;
		[Header ("PHONE MENUS")]
		public GameObject Options_Phone;

		public Text CurLang_Phone;

		[Header ("MySiteNotification")]
		public Image notificationNumber;
    #region Terms
		[Header ("Terms")]
		public Text terms_conditions;
    #endregion Terms
    #region Events
    /// <summary>
    /// Subscribers receive the Menus value that should become current; this class raises the event
    /// and tracks history but shows no panel itself on a menu change.
    /// </summary>
    public delegate void onMenuChanged (Menus currentMenuType);

    /// <summary>
    /// Static, so handlers survive the instance; Awake resets it to null, removing any handlers
    /// attached before that point. OpenMenu only updates history and currentActiveMenu when at
    /// least one handler is attached.
    /// </summary>
    public static event onMenuChanged OnMenuChanged;

    public delegate void onPromptCall (string promptMessage);

    public static event onPromptCall OnPromptCall;

    public delegate void onDecisionCall (string question, Action callbackForNo, Action callbackForYes);

    public static event onDecisionCall OnDecisionCall;

    #endregion Events

    #region Properties

    /// <summary>
    /// A singleton (easy access from anywhere the Manager type is used)
    /// </summary>
    public static menu_UiController UIController {
      get;
      private set;
    }

    /// <summary>
    /// Show message box in the canvas.
    /// </summary>
    public void ShowMessageBox (string t) {
    }

    /// <summary>
    /// Set the interface element active or disable.
    /// </summary>
    public void SetInterfaceElementOn (MenuInterfaces target, bool active) {
      // Only stopServerBtn and MenuGameobjectCanvas are null-checked, so they are the only
      // references here that may be left unassigned in a scene; the other cases fail on a missing
      // reference. Values without a case fall to default and do nothing.
      switch (target) {
        case MenuInterfaces.enteredUsername:
          enteredUsername.gameObject.SetActive(active);
          break;

        case MenuInterfaces.enteredPassword:
          enteredPassword.gameObject.SetActive(active);
          break;

        case MenuInterfaces.enteredEmailAddress:
          enteredEmailAddress.gameObject.SetActive(active);
          break;

				case MenuInterfaces.musicVolumeSlider:
					musicVolumeSlider.gameObject.SetActive (active);
					break;

				case MenuInterfaces.soundVolumeSlider:
					soundVolumeSlider.gameObject.SetActive (active);
					break;

				case MenuInterfaces.musicMuteToggle:
					musicMuteToggle.gameObject.SetActive (active);
					break;

				case MenuInterfaces.soundMuteToggle:
					soundMuteToggle.gameObject.SetActive (active);
					break;

				case MenuInterfaces.enteredTitle:
					enteredTitle.gameObject.SetActive (active);
					break;

				case MenuInterfaces.enteredDescription:
					enteredDescription.gameObject.SetActive (active);
					break;

				case MenuInterfaces.enteredCategory:
					enteredCategory.gameObject.SetActive (active);
					break;

				case MenuInterfaces.placeholderDescription:
					placeholderDescription.gameObject.SetActive (active);
					break;

				case MenuInterfaces.statusText:
					statusText.gameObject.SetActive (active);
					break;

				case MenuInterfaces.stopServerBtn:
					if (stopServerBtn != null) {
						stopServerBtn.gameObject.SetActive (active);
					}
					break;

				case MenuInterfaces.statusTextObject:
					statusTextObject.SetActive (active);
					break;

				case MenuInterfaces.waitingPanel:
					waitingPanel.SetActive (active);
					break;

				case MenuInterfaces.searchingbar:
					searchingbar.gameObject.SetActive (active);
					break;

				case MenuInterfaces.hintText:
					hintText.gameObject.SetActive (active);
					break;

				case MenuInterfaces.RankImage:
					RankImage.gameObject.SetActive (active);
					break;

        case MenuInterfaces.RankBar:
          RankBar.gameObject.SetActive(active);
          break;
		case MenuInterfaces.MenuGameobjectCanvas:
			if (MenuGameobjectCanvas != null) {
						MenuGameobjectCanvas.SetActive (active);
					}

          break;

        case MenuInterfaces.StageName:
          StageName.gameObject.SetActive(active);
          break;

        case MenuInterfaces.StageDescription:
          StageDescription.gameObject.SetActive(active);
          break;

        case MenuInterfaces.StageSelection:
          StageSelection.SetActive(active);
          break;

        case MenuInterfaces.cardIcon:
          cardIcon.gameObject.SetActive(active);
          break;

        case MenuInterfaces.timeLeft:
          timeLeft.gameObject.SetActive(active);
          break;

        case MenuInterfaces.MenuOpenButton:
          MenuOpenButton.gameObject.SetActive(active);
          break;

        case MenuInterfaces.MenuCloseButton:
          MenuCloseButton.gameObject.SetActive(active);
          break;

        default:
          break;
      }
    }

    /// <summary>
    /// Set the text element of the interface on.
    /// </summary>
    public void SetText (MenuText target, string input = "") {
      // input defaults to the empty string, so SetText(target) clears that field. Only the two
      // language labels are null-checked, and any target without a case is ignored.
      switch (target) {
        case MenuText.statusText:
          statusText.text = input;
          break;

        //Hint text to show status texts
        case MenuText.hintText:
          hintText.text = input;
          break;

        case MenuText.StageName:
          StageName.text = input;
          break;

        case MenuText.StageDescription:
          StageDescription.text = input;
          break;

        case MenuText.timeLeft:
          timeLeft.text = input;
          break;

        //Username
        case MenuText.enteredUsername:
          enteredUsername.text = input;
          break;

        //Password
        case MenuText.enteredPassword:
          enteredPassword.text = input;
          break;

        case MenuText.enteredEmailAddress:
          enteredEmailAddress.text = input;
          break;

        //CS
        case MenuText.enteredTitle:
          enteredTitle.text = input;
          break;

        case MenuText.enteredDescription:
          enteredDescription.text = input;
          break;

        case MenuText.enteredCategory:
          enteredCategory.text = input;
          break;

        case MenuText.placeholderDescription:
          placeholderDescription.text = input;
          break;

				case MenuText.CurLang_Tablet:
					if (CurLang_Tablet != null) {
						CurLang_Tablet.text = input;
					}
					break;
				
				case MenuText.CurLang_Phone:
					if (CurLang_Phone != null) {
						CurLang_Phone.text = input;
					}
					break;
      }
    }

    public void PlayMatchMakingMusic () {
      // ChangeMusic is called before PlayMusic, the same order used in Start and LookForOpponent.
      all_SoundController.SoundController.ChangeMusic(all_SoundController.SoundController.GetMusicClip(BGM.MatchMaking, "music01"));
      all_SoundController.SoundController.PlayMusic();
    }

    /// <summary>
    /// Get animation controller of the menu.
    /// </summary>
    public Animator GetAnimationController (Menus target) {
      // Indexes MenuAnimator by the enum's integer value, so the array order must follow the Menus
      // declaration; a value past the end of the array throws IndexOutOfRangeException. Callers
      // never pass Deckbuilder or Shop.
      return MenuAnimator[(int)target];
    }

    /// <summary>
    /// Get image component of the menu.
    /// </summary>
    public Image GetImage (MenuImage target) {
      // Any MenuImage without a case yields null, so callers have to check the result.
      switch (target) {
        case MenuImage.searchingbar:
          return searchingbar;

        case MenuImage.RankImage:
          return RankImage;

        case MenuImage.RankBar:
          return RankBar;

        case MenuImage.StagePrizeHundreds:
          return StagePrizeHundreds;
        case MenuImage.StagePrizeTens:
          return StagePrizeTens;
        case MenuImage.StagePrizeOnes:
          return StagePrizeOnes;
        case MenuImage.StageBattles:
          return StageBattles;
        default:
          return null;
      }
    }

    /// <summary>
    /// Called when the object becomes enabled and active.
    /// </summary>
    private void Awake () {
      // This reset runs before the duplicate check, so a second controller also clears
      // OnMenuChanged before it destroys itself.
      OnMenuChanged = null;
      // A second controller destroys its own GameObject and returns, so the singleton keeps the
      // first one.
      if (UIController != null && UIController != this) {
        Destroy(gameObject);
        return;
      }
      UIController = this;

      //Reset delegate
      OnMenuChanged = null;
      OnPromptCall = null;

      // Get screen ratio
      float Width = Screen.width;
      float Height = Screen.height;
      Screenratio = Width / Height;
    }

    /// <summary>
    /// Zero hides the badge; any other count loads a sprite from the "numbers" set named "RedL_"
    /// plus the count, so 3 loads "RedL_3".
    /// </summary>
    public void SetRequestNotificationNumber (int requests) {
      if (requests == 0) {
        notificationNumber.gameObject.SetActive(false);
      } else {
        notificationNumber.gameObject.SetActive(true);
        notificationNumber.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", "RedL_" + requests);
      }
    }

    public float GetScreenRatio () {
      return Screenratio;
    }

    /// <summary>
    /// Start with Menu Initialization, triggered after 1 frame.
    /// </summary>
    private void Start () {
      // The coroutine runs until its WaitForEndOfFrame and then returns here, so the rest of Start
      // (header, settings, options panel, terms and menu music) completes before the first menu is
      // opened.
      StartCoroutine(InvokeMenu());
      SetInterfaceElementOn(MenuInterfaces.stopServerBtn, false);
      //Updates the relevant userinformation
      if (all_PlayerController.PlayerController.GetLocalPlayer() != null) {
        UpdateUserInfo();
      }
      SetupSettings();

      shop_TimeCountdown.TimeCountdown.Setup(false);

      if (PromoPanel != null) {
        PromoPanel.SetActive(false);
      }

      if (cardIcon != null) {
        cardIcon.sprite = all_SpriteLoader.SpriteLoader.GetSprite("cardpictures", Shop_ShopManager.ShopManager.GetRarestCardID());
      }

      // Enable UI depending on Screen ratio
      if (GetScreenRatio() > 0.6) {
        TurnOnTabletAssets();
      } else {
        TurnOnPhoneAssets();
      }
			LoadTerms ();
			all_SoundController.SoundController.ChangeMusic(all_SoundController.SoundController.menuMusic);
			all_SoundController.SoundController.PlayMusic();
    }
		/// <summary>
		/// A missing Options_Tablet is swallowed silently here, while the phone variant below logs
		/// the exception message.
		/// </summary>
		private void TurnOnTabletAssets(){
			try{
			Options_Tablet.SetActive (true);
			}catch (Exception)  {
			}
		}
		private void TurnOnPhoneAssets(){
			try {
			Options_Phone.SetActive (true);
			}catch (Exception e)
			{
				Debug.Log (e.Message);
			}
		}

    /// <summary>
    /// Invoke first menu of Main Menu.
    /// </summary>
    private System.Collections.IEnumerator InvokeMenu () {
      // Waiting for the end of the frame lets this Start and the other scripts' Start calls of the
      // same frame finish before any menu is opened or OnMenuChanged is raised.
      yield return new WaitForEndOfFrame();

      // Single-player path: open the stage map, then resume the stage when the wins so far differ
      // from the number of AI IDs in the last stage and the map reports a pending battle (2 wins
      // against 3 IDs resumes), and hide the main canvas while a conversation is still running.
      if (all_StageDataController.StageDataController.GetPlayingSinglePlayer()) {
        OpenSinglePlayerCanvas();

        // if the stage is not ended go to stage
        if(all_StageDataController.StageDataController.winsOnStage != all_StageDataController.StageDataController.lastStage.ai_ID.Count
          &&all_MapController.Mapmanager.checkBattle){
          SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, false);
          all_StageDataController.StageDataController.PlayStage();
        }
        if (!menu_ConversationController.ConversatioController.isConversationEnd()) {
          SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, false);
        }
      } else {
        /// Sethe the first active menu.
        firstActiveMenu = Menus.GameModes;

        // Non-single-player path: GameModes is the first menu, so the countdown is told the player
        // is in the menu and the main canvas is shown before opening it.
        shop_TimeCountdown.TimeCountdown.NowInMenu(true);

        SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, true);

        /// Open the first active menu that user can see when on the scene,
        /// if no first active menu set, will remain the same.
        if (firstActiveMenu != Menus.Invalid) {
          OpenMenu(firstActiveMenu);
        } else {
          Debug.Log("No first active menu set.");
        }
      }
      yield return null;
    }

    /// <summary>
    /// Writes the deck tutorial flag through the connection controller before reloading MenuScene.
    /// </summary>
    public void SkipTutorial () {
      Debug.Log("Skip whole tutorial");

      all_ConnectionController.Connectioncontroller.UpdateTutorialFlag(Tutorial.DeckTutorial);

      all_SceneController.Scenecontroller.ChangeToScene("MenuScene");
    }

    /// <summary>
    /// OnEnable runs after Awake and before Start, and again on every later enable, so the currency
    /// digits are redrawn whenever this object is re-shown; failures are caught inside
    /// UpdateUserCurrency.
    /// </summary>
    private void OnEnable () {
      UpdateUserCurrency();
    }


    #endregion Properties

    /// <summary>
    /// A menu listed here is not pushed onto menuHistory when it is left, so PreviousMenu steps
    /// over it.
    /// </summary>
    public List<Menus> menusToIgnoreForHistory = new List<Menus>();
    /// <summary>
    /// Back stack with the newest entry last; OpenMenu pushes and OpenPreviousMenuDelayed pops.
    /// </summary>
    public List<Menus> menuHistory = new List<Menus>();

    /// <summary>
    /// Open menu by menu type on the menu canvasXX.
    /// </summary>
    public void OpenMenu (Menus menuType) {
      // Destroy
      DestroyShopDeckbuilder();
      /// Broadcast the change menu event.
      if (OnMenuChanged != null) {
        OnMenuChanged(menuType);
        bool shouldSave = true;
        // Linear scan of the ignore list; a duplicate entry has no further effect.
        for (int i = 0; i < menusToIgnoreForHistory.Count; i++) {
          if (currentActiveMenu == menusToIgnoreForHistory[i]) {
            shouldSave = false;
          }
        }
        if (shouldSave) {
          menuHistory.Add(currentActiveMenu);
        }
        currentActiveMenu = menuType;
      }
      // NowInMenu(true) is sent only for GameModes, false for every other menu.
      if (menuType == Menus.GameModes) {
        shop_TimeCountdown.TimeCountdown.NowInMenu(true);
      } else {
        shop_TimeCountdown.TimeCountdown.NowInMenu(false);
      }
    }

    /// <summary>
    /// Plays Exit on the current menu, stores the target in targetMenus and opens it 0.5 s later.
    /// Two calls within that delay schedule two OpenMenuDelayed runs, and both read the later
    /// target.
    /// </summary>
    public void OpenMenu (MenuEntry menu) {
      if (currentActiveMenu != Menus.Deckbuilder && currentActiveMenu != Menus.Shop) {
        GetAnimationController(currentActiveMenu).SetTrigger("Exit");
      }

      SetTargetMenu(menu.menuToOpen);

      // Invoke takes the method name as a string, so renaming OpenMenuDelayed breaks this call
      // without a compile error.
      Invoke("OpenMenuDelayed", 0.5f);
    }

    private void SetTargetMenu (Menus menuType) {
      targetMenus = menuType;
    }

    private void OpenMenuDelayed () {
      OpenMenu(targetMenus);
    }

    /// <summary>
    /// The delegate function to wait after menu is closed.
    /// </summary>
    private void OpenPreviousMenuDelayed () {
      // Reads the last history entry without checking the count or the event for null;
      // PreviousMenu schedules this only when both exist. Handlers are told the target before
      // currentActiveMenu is updated and the entry is removed.
      OnMenuChanged(menuHistory[menuHistory.Count - 1]); //leave one above
      currentActiveMenu = menuHistory[menuHistory.Count - 1]; //remove current menu history
      menuHistory.RemoveAt(menuHistory.Count - 1);

      // For GameModes, ResetMenuButtons is called here with 1 and again below with 6; the second
      // call wins, leaving only button 6 disabled.
      if (currentActiveMenu == Menus.GameModes) {
        shop_TimeCountdown.TimeCountdown.NowInMenu(true);
        ResetMenuButtons(1);
      } else {
        shop_TimeCountdown.TimeCountdown.NowInMenu(false);
      }

      //sets buttons interactable when returning
      if (currentActiveMenu == Menus.FriendList) {
        ResetMenuButtons(4);
      } else if (currentActiveMenu == Menus.SinglePlayer) {
        ResetMenuButtons(0);
      } else if (currentActiveMenu == Menus.CoinShop) {
        ResetMenuButtons(5);
      } else if (currentActiveMenu == Menus.GameModes) {
        ResetMenuButtons(6);
      } else if (currentActiveMenu == Menus.PvPArena) {
        ResetMenuButtons(1);
      } else if (currentActiveMenu == Menus.Deckbuilder) {
        // Deckbuilder and Shop need their canvases built again because OpenMenu destroyed them on
        // the way out; the shop comes back with the general prefab, not the card one.
        OpenDeckBuilderCanvas();
        ResetMenuButtons(2);
      } else if (currentActiveMenu == Menus.Shop) {
        OpenShopCanvas(false);
        ResetMenuButtons(3);
      }
    }

    /// <summary>
    /// Back to previous menu.
    /// </summary>
    public void PreviousMenu (bool openMainMenu) {
      // The Enter animation on the main canvas plays even when nothing is popped. Without a
      // handler or with an empty history nothing else happens.
      if (openMainMenu) {
        MenuGameobjectCanvas.GetComponent<Animator>().SetTrigger("Enter");
      }
      Debug.Log("previous please");
      if (OnMenuChanged != null) {
        Debug.Log("listener available");
        if (menuHistory.Count > 0 && !IsInvoking("OpenPreviousMenuDelayed")) {
          if (currentActiveMenu != Menus.Deckbuilder && currentActiveMenu != Menus.Shop) {
            GetAnimationController(currentActiveMenu).SetTrigger("Exit");
          }
          Debug.Log("history exist, open: " + menuHistory[menuHistory.Count - 1]);
          // The history entry is popped only after the delay, so a second call within 0.5 seconds
          // is ignored while a pop is still pending.
          Invoke("OpenPreviousMenuDelayed", 0.5f);
        }
      }
    }

    /// <summary>
    /// Unlike PreviousMenu, this leaves menuHistory as it is; the delayed half sets GameModes
    /// directly. Each call within the 0.5 s delay schedules one more GotoMainMenuDelayed.
    /// </summary>
    public void GotoMainMenu () {
      if (currentActiveMenu != Menus.Deckbuilder && currentActiveMenu != Menus.Shop) {
        GetAnimationController(currentActiveMenu).SetTrigger("Exit");
      }

      Debug.Log("previous please");
      Invoke("GotoMainMenuDelayed", 0.5f);
    }

    private void GotoMainMenuDelayed () {
      Debug.Log("previous please");
      if (OnMenuChanged != null) {
        OnMenuChanged(Menus.GameModes);
        currentActiveMenu = Menus.GameModes;
        // Only buttons 0, 1 and 4 are touched here; the others keep their current interactable
        // state.
        MenuButtons[0].interactable = true;
        MenuButtons[1].interactable = false;
        MenuButtons[4].interactable = true;
      }
    }

    /// <summary>
    /// Stop the server and go back to menu, while wait for opponent to join.
    /// </summary>
    public void StopServer () {
			all_SoundController.SoundController.ChangeMusic(all_SoundController.SoundController.menuMusic);
      SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, true);

      SetInterfaceElementOn(MenuInterfaces.stopServerBtn, false);

      // Close both connection
      all_ConnectionController.Connectioncontroller.CloseConnections();

      // Retry photon connection
      all_PhotonController.PhotonController.ConnectToPhotonServer();

      OpenMenu(Menus.GameModes);
    }

    /// <summary>
    /// The main canvas is hidden and the waiting panel and Loading menu shown before the search
    /// request is sent.
    /// </summary>
    public void LookForOpponent () {
			all_SoundController.SoundController.ChangeMusic(all_SoundController.SoundController.matchMaking);
			all_SoundController.SoundController.PlayMusic();
      SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, false);
      SearchingOpponent();
      OpenMenu(Menus.Loading);
      all_ConnectionController.Connectioncontroller.LookForOpponent();
    }

    /// <summary>
    /// Wait for friend to join.
    /// </summary>
    public void WaitForFriend () {
      SetInterfaceElementOn(MenuInterfaces.stopServerBtn, true);
      SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, false);
      SearchingOpponent();
      OpenMenu(Menus.Loading);
    }

    /// <summary>
    /// ResetUsernameField and ResetEmailField are passed as callbacks, so the connection controller
    /// decides when each field is cleared.
    /// </summary>
    public void RegisterButton () {
      all_ConnectionController.Connectioncontroller.Register(enteredUsername.text, enteredPassword.text, enteredEmailAddress.text, ResetUsernameField, ResetEmailField);
    }

    /// <summary>
    /// The ticket is sent with the current field values before ResetCustomerSupport clears them and
    /// sets sendEmail back to 1; PreviousMenu(true) then returns with the main canvas Enter
    /// animation.
    /// </summary>
    public void SendCustomerSuppButton () {
      all_ConnectionController.Connectioncontroller.SendTicket(enteredTitle.text, category, enteredDescription.text, sendEmail);
      ResetCustomerSupport();
      PreviousMenu(true);
    }

    public void DeleteAccButton () {
      all_ConnectionController.Connectioncontroller.DeleteAccount();
    }

    public void SearchingOpponent () {
      waitingPanel.SetActive(true);
      statusTextObject.SetActive(false);
    }

    /// <summary>
    /// Loadscene is forwarded to EnemyFound on the waiting panel, which must carry a
    /// menu_AnimateProfilePanel component.
    /// </summary>
    public void FoundOpponent (bool Loadscene = true) {
      Debug.Log("Found opponent");
      waitingPanel.SetActive(true);
      waitingPanel.GetComponent<menu_AnimateProfilePanel>().EnemyFound(Loadscene);
    }

    public void SetHintText (string newLoadingText) {
      hintText.text = newLoadingText;
    }

    public void SetLoadingText (string newLoadingText) {
      statusText.text = newLoadingText;
    }

    public void ShowLoadingScreen (string loadingText) {
      OpenMenu(Menus.Loading);
      SetText(MenuText.statusText, loadingText);
    }

    public void LoggingIn () {
      OpenMenu(Menus.Loading);

      SetText(MenuText.statusText, "...connecting to server...");
    }

    /// <summary>
    /// Called form external server connection client, open the open and update the user info.
    /// </summary>
    public void LoggedIn () {
      OpenMenu(Menus.GameModes);

      //Updates the relevant userinformation
      SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, true);
      UpdateUserInfo();
    }

    /// <summary>
    /// The int goes straight to the localization controller; the language label is then refreshed
    /// from whatever language it reports.
    /// </summary>
    public void ChangeLanguage (int chosenlanguage) {
      all_LocalizationController.Localizationcontroller.SetCurrentLanguage(chosenlanguage);
			SetLanguageText ();
    }

    public void ShowGameTypes () {
      SetInterfaceElementOn(MenuInterfaces.stopServerBtn, false);
      OpenMenu(Menus.GameModes);
    }

    public void Cancel () {
      all_ConnectionController.Connectioncontroller.CloseConnections();
    }

		/// <summary>
		/// OpenMenu destroys any existing shop or deck-builder canvas before MakeDeckBuilder
		/// instantiates a fresh one; menuOpened then stays set until ClosedMenu.
		/// </summary>
		public void OpenDeckBuilderCanvas(){
			OpenMenu (Menus.Deckbuilder);
			menuOpened = true;
			MakeDeckBuilder ();
		}
		/// <summary>
		/// The shop canvas is built only once GetAllShopItems calls MakeShop back, which uses
		/// openCardsMenu to pick the card prefab or the general one.
		/// </summary>
		public void OpenShopCanvas(bool openCardsMenu){
      OpenMenu (Menus.Shop);
			menuOpened = true;
      all_ConnectionController.Connectioncontroller.GetAllShopItems(MakeShop, openCardsMenu);
		}

		public void OpenLeaderboards(){
			all_ConnectionController.Connectioncontroller.GetAllLeaderboards(OpenLeaderboardsCanvas);
		}

		/// <summary>
		/// Does nothing while a conversation is still running.
		/// </summary>
		public void OpenSinglePlayerCanvas(){
		  if(menu_ConversationController.ConversatioController.isConversationEnd()){
			  OpenMenu(Menus.SinglePlayer);
      }
		}

    public List<menu_LoadRank> RankList = new List<menu_LoadRank>();
    [Header ("ObjectPoolParents")]
    public Transform RankParent;
    public Transform MessagesParent;
    public Transform NewsParent;

    /// <summary>
    /// Shows exactly one of the open and close buttons; closing also enables every menu button,
    /// because -1 matches no index in ResetMenuButtons.
    /// </summary>
    public void OpenMenuButton(bool Open)
    {
      SetInterfaceElementOn(MenuInterfaces.MenuOpenButton, Open);
      SetInterfaceElementOn(MenuInterfaces.MenuCloseButton, !Open);
      if (!Open)
      {
        ResetMenuButtons(-1);
      }
    }

    public void ClosedMenu()
    {
			menuOpened = false;
    }

    private void OpenLeaderboardsCanvas(){
			if (menuOpened == false) {
				OpenMenu (Menus.Leaderboards);
				menuOpened = true;
				// Fills positions 1 to 20. A row is taken from the pool for index i only while the
				// pool still has Ranking instances; otherwise RankList[i] must already exist from
				// an earlier opening. Each row then gets Position i + 1 and loads its data.
				for(int i = 0; i<20; i++){
					if(ObjPoolManager.Manager.objectPool.Count((int)ObjectType.Ranking)>0){
						RankList.Add(ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.Ranking).GetComponent<menu_LoadRank>());
						RankList[i].gameObject.transform.SetParent (RankParent, false);
					}
					RankList [i].Position = i + 1;
					RankList [i].LoadRank ();
				}
			}
		}

    private void GetUserCards () {
      all_ConnectionController.Connectioncontroller.GetAllUserCards(MakeDeckBuilder);
    }

    /// <summary>
    /// Instantiates a fresh deck-builder canvas, plays Exit on the main menu canvas, and sets
    /// Camera.main as the world camera of the new child Canvas so its world-space UI renders and
    /// takes input through that camera.
    /// </summary>
    private void MakeDeckBuilder () {
      // Get rid off the prefab(s) that are already loaded in the scene
      DestroyShopDeckbuilder();
      // Destroy deckbuilder canvas.
      if (ShopDeckbuilderCanvas != null) {
        Destroy(ShopDeckbuilderCanvas);
      }
      // Create the shop/deckbuilder UI in virutal world space.
      GameObject canv = Instantiate(deckBuilderCanvas);
      MenuGameobjectCanvas.gameObject.GetComponent<Animator>().SetTrigger("Exit");
      canv.name = "DeckBuilder";
      // Set reference of camera object to controller
      canv.GetComponentInChildren<Canvas>().worldCamera = Camera.main;

      ShopDeckbuilderCanvas = canv;
    }

    /// <summary>
    /// Holds at most one instantiated shop or deck-builder canvas. It is never set to null by hand;
    /// Unity's overloaded null check reports it as null once the destroyed object is gone.
    /// </summary>
    private GameObject ShopDeckbuilderCanvas;

    /// <summary>
    /// openCardsMenu picks shopCanvasCard or shopCanvas; both copies are named "MainShop".
    /// </summary>
    private void MakeShop (bool openCardsMenu) {
      // Get rid off the prefab(s) that are already loaded in the scene
      DestroyShopDeckbuilder();
      // Create the shop/deckbuilder UI in virutal world space.
      GameObject canv;
      if (openCardsMenu) {
        canv = Instantiate(shopCanvasCard);
      } else {
        canv = Instantiate(shopCanvas);
      }
      MenuGameobjectCanvas.gameObject.GetComponent<Animator>().SetTrigger("Exit");
      canv.name = "MainShop";
      // Set reference of camera object to controller
      canv.GetComponentInChildren<Canvas>().worldCamera = Camera.main;

      ShopDeckbuilderCanvas = canv;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old canvas still exists for the rest of
    /// the calling frame.
    /// </summary>
    private void DestroyShopDeckbuilder () {
      if (ShopDeckbuilderCanvas != null) {
        Destroy(ShopDeckbuilderCanvas);
      }
    }

    /// <summary>
    /// Updates the relevant userinformation on the header of the UI.
    /// </summary>
    public void UpdateUserInfo () {
      SetUserAvatarImage();
      UpdateUserCurrency();
      SetUserRankImage(all_PlayerController.localPlayer.GetUserRank());

      SetUserRankBar();
			SetLanguageText ();
      SetStageLevel();
    }

    /// <summary>
    /// An exception from the rank sprite lookup is logged and the previous sprite is kept.
    /// </summary>
    public void SetUserRankImage (int rank) {
      try {
      RankImage.sprite = all_GameConstants.GameConstants.GetAiRank(rank); 
      } catch (Exception e) {
        Debug.Log(e.Message);
      }
    }

    private void SetUserRankBar () {
      try {
      int rank = all_PlayerController.localPlayer.GetUserRank();
      // Fill is the points threshold of the current rank divided by that of the next rank;
      // thresholds of 200 and 500 give 0.4.
      RankBar.fillAmount = ((float)all_GameConstants.GameConstants.GetPointsLimitsfromRank(rank) / (float)all_GameConstants.GameConstants.GetPointsLimitsfromRank(rank + 1));
      } catch (Exception e) {
        Debug.Log(e.Message);
      }
    }
		/// <summary>
		/// Each language takes its name from its own table at its own index (43, 44 or 45); any
		/// other language shows the fixed fallback text. Both labels are written, and SetText skips
		/// whichever one is unassigned.
		/// </summary>
		private void SetLanguageText (){
			Language language = all_LocalizationController.Localizationcontroller.GetCurrentLanguage ();
			string languageText;
			if (language == Language.English) {
				languageText = all_LocalizationController.Localizationcontroller.GetEnText (43);
			} else if (language == Language.Japanese) {
				languageText = all_LocalizationController.Localizationcontroller.GetJpText (44);
			} else if (language == Language.German) {
				languageText = all_LocalizationController.Localizationcontroller.GetDeText (45);
			} else {
				languageText = "Not yet loaded";
			}
			SetText(MenuText.CurLang_Tablet, languageText);
			SetText(MenuText.CurLang_Phone, languageText);
		}

    private void SetStageLevel () {
			Stage recentStage = null;
    }

    /// <summary>
    /// Both avatar slots get the same default-emotion sprite. The entries are null-checked but the
    /// length is not, so the array needs at least two elements.
    /// </summary>
    public void SetUserAvatarImage () {
      if (AvatarImage[0] != null) {
        AvatarImage[0].sprite = all_PlayerController.localPlayer.GetAvatar(AvatarSpriteEmotions.Default);
      }
      if (AvatarImage[1] != null) {
        AvatarImage[1].sprite = all_PlayerController.localPlayer.GetAvatar(AvatarSpriteEmotions.Default);
      }
    }
    /// <summary>
    /// Draws the currency one digit per image, ones digit first: the decimal string is reversed, so
    /// 1250 becomes '0','5','2','1' in currencyImages[0] to [3]. Digit images get full alpha and
    /// the surplus images are made transparent, so with six images the last two are hidden. With
    /// more digits than images nothing is redrawn and only a log line is written.
    /// </summary>
    public void UpdateUserCurrency () {
      try {
        //Retrieve all number as char[]
        char[] money = all_PlayerController.localPlayer.GetAmountOfCurrency().ToString().ToCharArray();
        Array.Reverse(money);

        if (money.Length > currencyImages.Length) {
          Debug.Log("To much money to get displayed!");
        } else {
          // tempColor keeps the first image's RGB. Once alpha drops to 0 it stays 0, which only
          // affects images past the last digit.
          Color tempColor = currencyImages[0].color;
          tempColor.a = 1f;
          for (int i = 0; i < currencyImages.Length; i++) {
            if(i < money.Length){                 
            // The sprite name is the Silver number path followed by the digit character.
            currencyImages[i].sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Silver) + money[i]);
            currencyImages[i].color = tempColor;
            } else {
              tempColor.a = 0f;
              currencyImages[i].color = tempColor;
            }
          }
        }
      } catch (Exception e) {
        Debug.Log(e.Message);
      }
    }

    public void ResetUsernameField () {
      SetText(MenuText.enteredUsername, string.Empty);
    }

    public void ResetEmailField () {
      SetText(MenuText.enteredEmailAddress, string.Empty);
    }

    /// <summary>
    /// Clears the title and description and resets the placeholder and category label to entries 31
    /// and 30 of the current language's table; for any other language those two labels keep their
    /// text. sendEmail always returns to 1.
    /// </summary>
    public void ResetCustomerSupport () {
      SetText(MenuText.enteredTitle, string.Empty);
      SetText(MenuText.enteredDescription, string.Empty);
			if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage () == Language.English) {
				SetText (MenuText.placeholderDescription, all_LocalizationController.Localizationcontroller.GetEnText (31));
				SetText (MenuText.enteredCategory, all_LocalizationController.Localizationcontroller.GetEnText (30));
			} else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage () == Language.Japanese) {
				SetText (MenuText.placeholderDescription, all_LocalizationController.Localizationcontroller.GetJpText (31));
				SetText (MenuText.enteredCategory, all_LocalizationController.Localizationcontroller.GetJpText (30));
			} else if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage () == Language.German) {
				SetText (MenuText.placeholderDescription, all_LocalizationController.Localizationcontroller.GetDeText (31));
				SetText (MenuText.enteredCategory, all_LocalizationController.Localizationcontroller.GetDeText (30));
			}
			sendEmail = 1;
    }

    public void SetCategory (string chosencategory) {
      category = chosencategory;
    }

    /// <summary>
    /// Used as a 1/0 flag and passed to SendTicket; SetSendEmail flips it and ResetCustomerSupport
    /// sets it back to 1.
    /// </summary>
    int sendEmail = 1;

    public void SetSendEmail () {
      if (sendEmail == 1) {
        sendEmail = 0;
      } else {
        sendEmail = 1;
      }
    }

    /// <summary>
    /// InvokeMenu sets this to GameModes on the non-single-player path right before opening it.
    /// </summary>
    public Menus firstActiveMenu = Menus.Invalid;
    /// <summary>
    /// Starts as Invalid; OpenMenu changes it only when a handler is attached, and the
    /// Exit-animation and history code read it.
    /// </summary>
    public Menus currentActiveMenu = Menus.Invalid;

    /// <summary>
    /// onClick.Invoke runs the button's listeners as if it were clicked, even while the button is
    /// not interactable.
    /// </summary>
    public void InvokeMenuButtons (int butn_index) {
      MenuButtons[butn_index].onClick.Invoke();
    }

    /// <summary>
    /// Disables the button at value and enables the others among indices 0 to 6; a value outside
    /// that range, such as -1, enables all seven.
    /// </summary>
    public void ResetMenuButtons (int value) {
      for (int i = 0; i < 7; i++) {
        if (i == value) {
          MenuButtons[i].interactable = false;
        } else {
          MenuButtons[i].interactable = true;
        }
      }
    }

    /// <summary>
    /// 0, 1 and 2 select the example text for each ticket kind; any other value sets an empty
    /// placeholder. These texts are literals, so they do not follow the localization tables.
    /// </summary>
    public void SetDesciption (int description) {
      string descriptionstring = string.Empty;

      //set description for bug report
      if (description == 0) {
        descriptionstring = "Give us as many details as possible.Please, BE SPECIFIC! Take screenshots if applicable; they might come handy later.Examples seen below:\n-Non - specific: My game froze when I was playing the campaign.\n-Specific: My game froze with a waiting for player message during the discard phase on the 3rd turn as I was playing against Dr.Tenma in campaign mode.This is the 2nd time it occured.";
      }
      //set description for account issue
      else if (description == 1) {
        descriptionstring = "Give us as many details as possible.Please, BE SPECIFIC! Take screenshots if applicable; they might come handy later.Examples seen below:\n-Non - specific: My account's profile photo is stupid sometimes.\n-Specific: My account's profile photo changes whenever I chat with a friend and returns when I play campaign.This is the 2nd time it occured.";

      }
      //set description for money issue
      else if (description == 2) {
        descriptionstring = "Give us as many details as possible.Please, BE SPECIFIC! Take screenshots if applicable; they might come handy later.Examples seen below:\n-Non - specific: My account's money is gone.\n-Specific: My account's money is not accurate after buying a promo item Blue Knight which should be 30 coins cheaper.This is the 2nd time it occured.";

      }
      SetText(MenuText.placeholderDescription, descriptionstring);
    }

    /// <summary>
    /// Toggles based on the stored setting in all_GameSettings, not on the toggle's own isOn value.
    /// </summary>
    public void TurnMusicOnOff () {
      if (all_GameSettings.GameSettings.IsMusicOn()) {
        all_SoundController.SoundController.TurnMusicOnOff(false);
      } else {
        all_SoundController.SoundController.TurnMusicOnOff(true);
      }
    }
    public void TurnSoundOnOff () {
      if (all_GameSettings.GameSettings.IsSoundOn()) {
        all_SoundController.SoundController.TurnSoundOnOff(false);
      } else {
        all_SoundController.SoundController.TurnSoundOnOff(true);
      }
    }

  
    /// <summary>
    /// Applies a new volume through the sound controller, while SetMusicVolumeSlider only moves the
    /// slider. Setting Slider.value to a different value fires onValueChanged, so any handler wired
    /// to that event runs again.
    /// </summary>
    public void SetMusicVolume (float newVolume) {
      all_SoundController.SoundController.SetMusicVolume(newVolume);
    }
    public void SetMusicVolumeSlider (float savedVolume) {
      musicVolumeSlider.value = savedVolume;
    }

    public void SetSoundVolume (float newVolume) {
      all_SoundController.SoundController.SetSoundVolume(newVolume);

    }
    public void SetSoundVolumeSlider (float savedVolume) {
      soundVolumeSlider.value = savedVolume;
    }
    /// <summary>
    /// Copies saved toggles and volumes into the controls; assigning a different isOn or value
    /// raises their change events. A missing control stops the remaining assignments, and the catch
    /// only logs it.
    /// </summary>
    private void SetupSettings () {
      try {
        musicMuteToggle.isOn = all_GameSettings.GameSettings.IsMusicOn();
        soundMuteToggle.isOn = all_GameSettings.GameSettings.IsSoundOn();
        soundVolumeSlider.value = all_GameSettings.GameSettings.GetSoundVolume();
        musicVolumeSlider.value = all_GameSettings.GameSettings.GetMusicVolume();
      } catch (Exception e) {
        Debug.Log(e.Message);
      }
    }

		/// <summary>
		/// The text asset is loaded from Resources using the terms path from the game constants and
		/// is read only when a terms label is assigned; ToString on a TextAsset returns its text.
		/// </summary>
		private void LoadTerms(){
			TextAsset txtAsset = Resources.Load<TextAsset> (all_GameConstants.GameConstants.GetTermsPath());
			if (terms_conditions != null) {
				terms_conditions.text = txtAsset.ToString();
			}
		}

    /// <summary>
    /// Each call creates a new prompt under parent; passing false to SetParent keeps the prefab's
    /// local layout. price defaults to 0 and goes to Shop_LoadMessage together with the player's
    /// current currency.
    /// </summary>
    public void ShowMessage (string message, Transform parent, int price = 0) {
      GameObject msg = Instantiate(promptMssg);
      msg.GetComponent<Shop_LoadMessage>().LoadMessage(message, all_PlayerController.localPlayer.GetAmountOfCurrency(), price);
      msg.transform.SetParent(parent, false);
    }
  }
