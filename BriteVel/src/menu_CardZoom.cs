/*
 * Opens an enlarged copy of a card under TargetPanel and hides PaneltoToggle. SetParent and
 * SetPaneltoToggle must be called first, which menu_CardCollection.BuildCards does for each card.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_CardZoom : MonoBehaviour {

	public GameObject cardZoom;
	Transform TargetPanel;
	GameObject PaneltoToggle;

	public void ShowCard (deck_CardInfo cardinfo)
	{
        GameObject tempCardZoom = Instantiate(cardZoom, gameObject.transform.position, gameObject.transform.rotation);
        tempCardZoom.GetComponentInChildren<deck_CardInfo>().Setup(all_CardManager.Cardmanager.GetCardInformation(cardinfo.GetOrigCardID()));   //gets original value ofcard, not the one that has been modified by a card
		tempCardZoom.transform.SetParent (TargetPanel, false);
		// The zoom copy is given the same panel that the next line hides.
		tempCardZoom.GetComponent<deck_DestroyPanel>().SetPaneltoToggle(PaneltoToggle);
		PaneltoToggle.SetActive(false);
	}

	public void SetParent(Transform target)
	{
		TargetPanel = target;
	}

	public void SetPaneltoToggle(GameObject target)
	{
		PaneltoToggle = target;
	}
}
