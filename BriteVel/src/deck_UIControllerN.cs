/*
 * Keeps one persistent instance holding the deck screens' UI references and swaps between the deck
 * view and deck builder canvases. A swap fires "Exit" on the outgoing canvas's Animator, then
 * Invoke switches which canvas is active 0.5 seconds later. Awake stores a capped width-to-height
 * ratio. ShowCardDetails copies a card's sprites and texts into the detail panel. The menu
 * handlers destroy the object named "DeckBuilder" and pass control to menu_UiController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class deck_UIControllerN : MonoBehaviour
{
	[SerializeField]
	private GameObject[]	WarnMssg;

	[SerializeField]
	private Transform		DeckCardsHolder;

	[SerializeField]
	private Transform		CardHolder;

	[SerializeField]
	private Transform		DeckbuilderCanvas;

	[SerializeField]
	private Transform		DeckviewCanvas;

	[SerializeField]
	private GameObject		EquipDeckbtn;

	[SerializeField]
	private GameObject		DeckEquippedbtn;

	[SerializeField]
	private Button[]		DeckSelection;

	[SerializeField]
	private GameObject		AddNewCardbtn;

	[SerializeField]
	private Button			UpdateDeckbtn;

	[SerializeField]
	[Header("CARD DETAILS")]
	private GameObject		CardDetails;

	[SerializeField]
	private Image[]			CardTypesIcons;

	[SerializeField]
	private Image[]			CardTypesValues;

	[SerializeField]
	private Image			SkillIcon;

	[SerializeField]
	private Text			SkillDesc;

	[SerializeField]
	private Text			CardName;

	[SerializeField]
	private Image			CardRarity;

	public static int		currentPage;
	private int				pageLimit;
	/// <summary>
	/// Width over height, capped at 0.625: 1080x1920 gives 0.5625 and stays, while 1200x1600 gives
	/// 0.75 and becomes 0.625.
	/// </summary>
	private float			Screenratio;

	private string			pageString;
	private string			sortString;
	private string			sortHPString;
	private string			sortCostString;

	public static deck_UIControllerN UIController { get; private set; }

	public float GetScreenRatio(){return Screenratio;}
	public Transform GetDeckCardH(){return DeckCardsHolder;}
	public Transform GetBuildCardH(){return CardHolder;}
	public Transform GetDeckviewCanvas(){return DeckviewCanvas;}
	public Button GetUpdateDeckbtn(){return UpdateDeckbtn;}

	public void TurnOnOffAddCard(bool active)
	{
		AddNewCardbtn.SetActive(active);
	}

	private void Awake()
	{
		// A second instance destroys its own object and returns, so UIController keeps the first.
		if(UIController != null && UIController != this)
		{
			Destroy(gameObject);
			return;
		}

		UIController = this;
		// Keeps this object and its references alive across scene loads.
		DontDestroyOnLoad(gameObject);

		float width = Screen.width;
		float height = Screen.height;
		Screenratio = width / height;

		if(Screenratio > 0.625f)
		{
			Screenratio = 0.625f;
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// An index outside WarnMssg throws.
	/// </summary>
	public GameObject GetWardMssg(int value){return WarnMssg[value];}

	public void NormalizeScroll()
	{
	}

	/// <summary>
	/// Value 3 opens the shop canvas; any other value goes to InvokeMenuButtons, after the menu
	/// closes and the deck builder object is destroyed.
	/// </summary>
	public void MenuButton(int value)
	{
		Camera.main.GetComponent<menu_UiController>().ClosedMenu();
		GameObject deckBuilder = GameObject.Find("DeckBuilder");
		Destroy(deckBuilder);

		if(value == 3)
		{
			Camera.main.GetComponent<menu_UiController>().OpenShopCanvas(false);
		}
		else
		{
			Camera.main.GetComponent<menu_UiController>().InvokeMenuButtons(value);
		}
	}

	public void GobackMainMenu()
	{
		GameObject deckBuilder = GameObject.Find("DeckBuilder");
		Destroy(deckBuilder);

		menu_UiController.UIController.ClosedMenu();
		menu_UiController.UIController.PreviousMenu(true);
	}

	public void OpenDeckBuilder()
	{
		CloseDVDelayed();
		// The string must match a method name on this class; the canvases swap 0.5 seconds after
		// the Exit trigger fires.
		Invoke("OpenDBDelayed", 0.5f);
	}

	private void OpenDBDelayed()
	{
		DeckviewCanvas.gameObject.SetActive(false);
		DeckbuilderCanvas.gameObject.SetActive(true);
	}

	private void OpenDVDelayed()
	{
		DeckbuilderCanvas.gameObject.SetActive(false);
		DeckviewCanvas.gameObject.SetActive(true);
	}

	public void CloseDeckBuilder()
	{
		CloseDBDelayed();
		Invoke("OpenDVDelayed", 0.5f);
	}

	private void CloseDBDelayed()
	{
		DeckbuilderCanvas.gameObject.GetComponent<Animator>().SetTrigger("Exit");
	}

	private void CloseDVDelayed()
	{
		DeckviewCanvas.gameObject.GetComponent<Animator>().SetTrigger("Exit");
	}

	/// <summary>
	/// Needs at least ten sprites and two texts: sprites 0 to 3 are type icons, 4 to 7 type values,
	/// 8 the skill icon and 9 the rarity; text 0 is the name and 1 the skill description.
	/// </summary>
	public void ShowCardDetails(deck_CardInfo Card)
	{
		List<Sprite> sprites = Card.GetCardSprites();
		List<string> texts = Card.GetCardText();

		CardDetails.SetActive(true);

		CardTypesIcons[0].sprite = sprites[0];
		CardTypesIcons[1].sprite = sprites[1];
		CardTypesIcons[2].sprite = sprites[2];
		CardTypesIcons[3].sprite = sprites[3];

		CardTypesValues[0].sprite = sprites[4];
		CardTypesValues[1].sprite = sprites[5];
		CardTypesValues[2].sprite = sprites[6];
		CardTypesValues[3].sprite = sprites[7];

		SkillIcon.sprite = sprites[8];
		CardRarity.sprite = sprites[9];

		CardName.text = texts[0];
		SkillDesc.text = texts[1];
	}
}
