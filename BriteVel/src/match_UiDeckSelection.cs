/*
 * One selectable deck tile on the deck screen. Hovering fades its highlight in and plays a sound,
 * and leaving fades it out. Clicking swaps the shared selection held in
 * match_UiDeck.UiDeckController.selectedDeck, deactivating the previous tile and activating this
 * one. Activation fills the shared panel with the deck's localized title and description, card
 * art, stars and highlight colour, tells ComicExpoMain which deck index to use, and enables the
 * start button. The title object shown follows the current language.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

	public class match_UiDeckSelection : MonoBehaviour
	{

		/// <summary>
		/// Every per-deck value in SetDescription is chosen from this field, and clicks compare it
		/// with the target of the current selection.
		/// </summary>
		public DeckType target = DeckType.None;

		public Image selectedHighlight;
		public Image screen;
		public Image icon;
		public Material selectedMaterial;

		public GameObject deckTitleEn;
		public GameObject deckTitleJp;

		string title = string.Empty;
		string desc = string.Empty;

		List<string> prominentcards = new List<string>();

		private void Awake()
		{
			// Running this in Awake makes the tile show the title for whichever language is
			// current when the tile is created.
			LocalizeDeckTitle();
		}
		public void LocalizeDeckTitle()
		{
			if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
			{
				deckTitleEn.SetActive(true);
				deckTitleJp.SetActive(false);
			}
			else
			{
				deckTitleJp.SetActive(true);
				deckTitleEn.SetActive(false);
			}
		}

		void OnMouseEnter()
		{
			AnimateOn();
			all_SoundController.SoundController.PlayRandomDeckSelectionSound();
		}

		void OnMouseExit()
		{
			AnimateOff();
		}


		void OnMouseUp()
		{
			if (match_UiDeck.UiDeckController.selectedDeck.target != target)
			{
				match_UiDeck.UiDeckController.selectedDeck.Deactivate();
			}
			if (match_UiDeck.UiDeckController.selectedDeck != this)
			{
				Activate();
				all_SoundController.SoundController.PlaySfx(UI_SFX.ButtonTap);
			}
			match_UiDeck.UiDeckController.selectedDeck = this;
		}

		void Activate()
		{
			FadeSelectedHighlight(1, 0f);
			screen.material = selectedMaterial;
			icon.DOColor(Color.white, 0.3f);

			SetDescription(target);
			match_UiDeck.UiDeckController.startButton.interactable = true;
		}

		public void Deactivate()
		{
			FadeSelectedHighlight(0, 0f);
			icon.DOColor(Color.gray, 0.3f);

			screen.material = null;
		}

		void AnimateOn()
		{
			FadeSelectedHighlight(1, 0.3f);
		}

		void AnimateOff()
		{
			FadeSelectedHighlight(0, 0.3f);
		}

		void FadeSelectedHighlight(float endvalue, float duration = 0)
		{
			// DOKill first stops any fade already running on the highlight, so an unfinished hover
			// fade cannot override the new target alpha.
			selectedHighlight.DOKill();
			selectedHighlight.DOFade(endvalue, duration);
		}

		void SetDescription(DeckType type)
		{
			Color newcolor;
			var cardID = string.Empty;
			var hexColor = string.Empty;
			var textIDDesc = 0;
			var textIDTitle = 0;
			var difficulty = 1;
			switch (type)
			{
				case DeckType.Sabotage:
					textIDDesc = 85;
					textIDTitle = 81;
					cardID = "FE0016";
					all_ConnectionController.Connectioncontroller.gameObject.GetComponent<ComicExpoMain>().ChangeDeck(3);
					hexColor = "#675481FF";
					difficulty = 3;

					break;
				case DeckType.Juggernaut:
					textIDDesc = 84;
					textIDTitle = 80;
					cardID = "FE0132";
					all_ConnectionController.Connectioncontroller.gameObject.GetComponent<ComicExpoMain>().ChangeDeck(0);
					hexColor = "#CE3F3FFF";
					difficulty = 1;
					break;
				case DeckType.Gear:
					textIDDesc = 86;
					textIDTitle = 82;
					cardID = "FE0092";
					all_ConnectionController.Connectioncontroller.gameObject.GetComponent<ComicExpoMain>().ChangeDeck(2);
					hexColor = "#D7D457FF";
					difficulty = 2;
					break;
				case DeckType.Strategem:
					textIDDesc = 87;
					textIDTitle = 83;
					cardID = "FE0074";
					all_ConnectionController.Connectioncontroller.gameObject.GetComponent<ComicExpoMain>().ChangeDeck(1);
					hexColor = "#358EACFF";
					difficulty = 2;
					break;
				default:
					break;
			}

			if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
			{
				title = all_LocalizationController.Localizationcontroller.GetEnText(textIDTitle);
				desc = all_LocalizationController.Localizationcontroller.GetEnText(textIDDesc);
				match_UiDeck.UiDeckController.deckTypeText.font = match_UiDeck.UiDeckController.englishFont;
				match_UiDeck.UiDeckController.descriptionText.font = match_UiDeck.UiDeckController.englishFont;
			}
			else
			{
				title = all_LocalizationController.Localizationcontroller.GetJpText(textIDTitle);
				desc = all_LocalizationController.Localizationcontroller.GetJpText(textIDDesc);
				match_UiDeck.UiDeckController.deckTypeText.font = match_UiDeck.UiDeckController.japaneseFont;
				match_UiDeck.UiDeckController.descriptionText.font = match_UiDeck.UiDeckController.japaneseFont;
			}


			// The label keys follow the same IDs used for the text, so Juggernaut stores "80" and
			// "84".
			match_UiDeck.UiDeckController.deckTypeText.gameObject.GetComponent<all_LocalizeTextSprite>().Key = textIDTitle.ToString();
			match_UiDeck.UiDeckController.descriptionText.gameObject.GetComponent<all_LocalizeTextSprite>().Key = textIDDesc.ToString();
			match_UiDeck.UiDeckController.deckTypeText.text = title;
			match_UiDeck.UiDeckController.descriptionText.text = desc;


			// The holder is reset to zero scale before the sprite is swapped, then tweened to 1
			// over 0.2 seconds, so the new art grows in instead of appearing at full size.
			match_UiDeck.UiDeckController.deckImageHolder.transform.localScale = Vector3.zero;
			match_UiDeck.UiDeckController.selectedDeckImage.sprite = Resources.Load<Sprite>("HandCardPics/" + cardID);
			match_UiDeck.UiDeckController.deckImageHolder.transform.DOScale(1, 0.2f);

			match_UiDeck.UiDeckController.AdjustDifficulty(difficulty);
			match_UiDeck.UiDeckController.selectedDeckImage.color = Color.white;
			// The highlight colour changes only when the hex string parses; otherwise it keeps its
			// previous colour.
			if (ColorUtility.TryParseHtmlString(hexColor, out newcolor))
			{
				match_UiDeck.UiDeckController.highlightDeckImage.color = newcolor;
			}

		}

		string GetProminentCards(DeckType type)
		{
			var prominentCardsDesc = "\n\nProminent Cards:";

			switch (type)
			{
				case DeckType.Juggernaut:
					prominentCardsDesc += "\n-Brando" + "\n-Zair-A" + "\n-Pluto";
					break;
				case DeckType.Strategem:
					prominentCardsDesc += "\n-Masato Yamanobe" + "\n-Baro" + "\n-Box";
					break;
				case DeckType.Gear:
					prominentCardsDesc += "\n-Alsoan Spores" + "\n-Landmine" + "\n-Robita";
					break;
				case DeckType.Sabotage:
					prominentCardsDesc += "\n-Dororo's Dagger" + "\n-Number 17" + "\n-Gang Boss";
					break;
				default:
					break;
			}
			return prominentCardsDesc;
		}

		IEnumerator AnimateDeckImage(string cardID)
		{
			Tween ScaleImage = match_UiDeck.UiDeckController.deckImageHolder.transform.DOScale(0, 0.2f);
			match_UiDeck.UiDeckController.deckImageHolder.transform.localScale = Vector3.zero;
			yield return ScaleImage.WaitForCompletion();

			match_UiDeck.UiDeckController.selectedDeckImage.sprite = Resources.Load<Sprite>("HandCardPics/" + cardID);
			match_UiDeck.UiDeckController.deckImageHolder.transform.DOScale(1, 0.2f);
		}
	}
