/*
 * Singleton controller for the deck selection screen. Deck tiles reach it through the static
 * UiDeckController to update the shared title, description, card image, difficulty stars and start
 * button. Awake keeps the first instance across scene loads and destroys any later copy. The
 * language toggles call ChangeLanguage, which refreshes the title on every tile.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

	public class match_UiDeck : MonoBehaviour
	{
		public match_UiDeckSelection selectedDeck;

		public static match_UiDeck UiDeckController { get; private set; }
		public Text deckTypeText;
		public Text descriptionText;
		public Image selectedDeckImage;
		public GameObject deckImageHolder;
		public Button startButton;
		public Image highlightDeckImage;
		public Image[] difficultyStar;
		public Sprite openStar;
		public Sprite closedStar;
		public Font japaneseFont;
		public Font englishFont;
		public Toggle japaneseDefault;
		public Toggle englishDefault;
		public match_UiDeckSelection[] deckSelection;
		public SpriteRenderer darkPanel;
		private void Awake()
		{
			// A second instance destroys its own GameObject and returns before it can overwrite
			// the static reference, so the first instance survives.
			if (UiDeckController != null && UiDeckController != this)
			{
				Destroy(this.gameObject);
				return;
			}

			UiDeckController = this;
			DontDestroyOnLoad(this.gameObject);
			japaneseFont = Resources.GetBuiltinResource<Font>("Arial.ttf");


		}

		void OnEnable()
		{
			// The GraphicRaycaster is switched on only in the completion callback, 0.75 seconds
			// after the object is enabled.
			darkPanel.DOColor(Color.clear, 0.75f).OnComplete(EnableGraphicRaycaster);
		}

		void EnableGraphicRaycaster()
		{
			this.GetComponent<GraphicRaycaster>().enabled = true;
		}

		private void Start()
		{
			if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
			{
				englishDefault.isOn = true;
			}
			else
			{
				japaneseDefault.isOn = true;
			}
		}

		public void AdjustDifficulty(int difficulty = 1)
		{
			if (difficulty == 1)
			{
				difficultyStar[1].sprite = closedStar;
				difficultyStar[2].sprite = closedStar;
			}
			else if (difficulty == 2)
			{
				difficultyStar[1].sprite = openStar;
				difficultyStar[2].sprite = closedStar;
			}
			else
			{
				difficultyStar[1].sprite = openStar;
				difficultyStar[2].sprite = openStar;
			}
		}
		public void ChangeLanguage(int chosenlanguage)
		{
			all_LocalizationController.Localizationcontroller.SetCurrentLanguage(chosenlanguage);
			for (var i = 0; i < deckSelection.Length; i++)
			{
				deckSelection[i].LocalizeDeckTitle();
			}
		}
	}
