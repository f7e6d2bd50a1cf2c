/*
 * On Awake it fills one card from a serialized reference, looked up by original ID through
 * all_CardManager: the icon card feeds this object's deck_CardinDeck, otherwise the name card
 * feeds the child deck_CardInfo.
 */
using UnityEngine;

public class deck_CardDetailSetter : MonoBehaviour
{

	[SerializeField]
	private deck_CardInfo		  MainCardwithIcon;

	[SerializeField]
	private deck_CardinDeck		  MainCardwithName;

    private void Awake()
    {
		if(MainCardwithIcon)
		{
        	GetComponent<deck_CardinDeck>().Setup(all_CardManager.Cardmanager.GetCardInformation(MainCardwithIcon.GetOrigCardID()));
		}else if(MainCardwithName)
		{
			GetComponentInChildren<deck_CardInfo>().Setup(all_CardManager.Cardmanager.GetCardInformation(MainCardwithName.GetOrigCardID()));
		}
    }
}
