/*
 * Lets a deck card be dragged out of a list by moving a spawned copy rather than the card itself.
 * On drag start it spawns the copy under the holder panel's child and records the original's
 * position and parent. It also shows the cover and holder panels with highlight 0, and hides the
 * original's count while it stops blocking raycasts. During the drag only the copy follows the
 * mouse. On drag end the original snaps back unless its parent changed, the panels hide again and
 * DestroyDuplicate is called on the display panel.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class deck_AddCardDrag : MonoBehaviour, IBeginDragHandler ,IDragHandler ,IEndDragHandler
{
	[SerializeField]
	private GameObject		CardLock;

	/// <summary>
	/// Static, so it is shared by every instance: it holds the dragged card from OnBeginDrag until
	/// OnEndDrag sets it back to null.
	/// </summary>
	public static GameObject  cardSelected;

	private Vector3			startPosition;
	private Transform		startParent;

	private deck_CardInfo	cardinfo;

	public GameObject	    cardSpawn;
	private Transform	    displayPanel;
	private GameObject		CardHolder;
	private GameObject 		OuterPanelCover;

	private GameObject 		CardHolderList;

	private GameObject		target;
	private deck_CardInfo	targetCard, thisCard;
	

	/// <summary>
	/// Needs deck_UIController.UIController already assigned, since every panel reference comes
	/// from it.
	/// </summary>
	private void Awake()
	{
		OuterPanelCover = deck_UIController.UIController.GetOuterPanelCover();
		displayPanel = deck_UIController.UIController.GetCardHolderChild();
		CardHolder = deck_UIController.UIController.GetCardHolder();
		thisCard = GetComponent<deck_CardInfo>();


	}

	private void Start()
	{
		// The holder panel starts hidden and is shown only while a drag is running.
		CardHolder.GetComponent<TogglePanel>().ShowHidePanel(false);
	}

	public GameObject GetCardLock(){return CardLock;}

	public void OnBeginDrag (PointerEventData eventData)
	{

		SpawnTempCard();
		cardSelected = gameObject;
    	startPosition = transform.position;
		startParent = transform.parent;
	
		SetPanels(true);
		// With blocksRaycasts off, pointer raycasts pass through the original, so objects beneath
		// it can receive the drop.
		SetCard(false);
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Converts the mouse's screen position to world space and keeps only x and y, moving the
		// copy rather than the original.
		target.transform.position = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
												Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		
		cardSelected = null;
		
		// A drop handler that reparented the card leaves it where it landed; otherwise it returns
		// to the recorded start position.
		if (transform.parent == startParent)
				transform.position = startPosition;

		SetCard(true);
		SetPanels(false);
	}

	/// <summary>
	/// Builds the dragged copy with the original's size and world scale, filled with card data
	/// fetched by the original's card ID.
	/// </summary>
	private void SpawnTempCard()
	{
		target = Instantiate(cardSpawn, gameObject.transform.position, gameObject.transform.rotation);
		target.GetComponent<RectTransform>().sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;
		

		targetCard = target.GetComponent<deck_CardInfo>();
		targetCard.Setup(all_CardManager.Cardmanager.GetCardInformation(thisCard.GetOrigCardID()));

		
		target.transform.localScale = gameObject.transform.lossyScale;
		// Passing true keeps the copy's world position while it moves under the display panel.
		target.transform.SetParent(displayPanel.transform, true);

		targetCard.SetCardNumber(false);
		
	}

	private void SetPanels(bool value)
	{
		if(value)
		{
			deck_DeckBuilderController.controller.TurnOnHighlight(0);
		}
		else
		{
			deck_DeckBuilderController.controller.TurnOffHighlight();
			// Calls DestroyDuplicate on the first deck_DestroyCard found under the display panel.
			displayPanel.GetComponentInChildren<deck_DestroyCard>().DestroyDuplicate();
		}

		OuterPanelCover.GetComponent<TogglePanel>().ShowHidePanel(value);
		CardHolder.GetComponent<TogglePanel>().ShowHidePanel(value);
	}

	private void SetCard(bool value)
	{
		thisCard.SetNumberCards(value);
		gameObject.GetComponent<CanvasGroup>().blocksRaycasts = value;
	}

}
