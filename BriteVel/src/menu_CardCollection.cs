/*
 * Shows the cards the player owns and reorders them on request. BuildCards runs on every enable:
 * it walks all card records from the card manager and keeps those whose card_id is a key in the
 * player's card set. It fills pooled card objects in that order, reusing objects from earlier
 * enables. Sort takes a SortEntry and has Filter reorder listOfDeckCards by the chosen stat. It
 * then rewrites the existing card objects in place in the new order, so the objects keep their
 * hierarchy positions and only their contents change.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class menu_CardCollection : MonoBehaviour {
	
	//Template to clone the cards out of
	public GameObject Card;

	public Transform TargetPanel;

	List<deck_CardInfo> listOfDeckCards = new List<deck_CardInfo>();

    List<string> listofStringCardIDs = new List<string>();

	List<GameObject> listOfCardGameObjects = new List<GameObject>();

    List<Dictionary<string, object>> dictcards = new List<Dictionary<string, object>>();

    /// <summary>
    /// Remembers the last filter applied, so choosing the same one again does nothing.
    /// </summary>
    public FilterType LastFilter;

    void OnEnable()
    {
		BuildCards ();
    }
    
	//Called first off to ctually show the cards
    public void BuildCards()
    {
        listOfDeckCards.Clear();

        string cardtempid = string.Empty;
        System.Object cardtempobjid = null;

        Dictionary<string, int> playerscardset = all_CardManager.Cardmanager.GetPlayersCardSet();
        
		int i = -1;

        foreach (Dictionary<string, object> card in all_CardManager.Cardmanager.GetCardInformation())
        {
            //Get the ID that is inside the dictionary 
            cardtempid = null;
            if (card.TryGetValue("card_id", out cardtempobjid))
            {
                // If an entry has no "card_id", the id stays null and the entry is not shown.
                cardtempid = cardtempobjid.ToString();
            }

            //This sorts through the dictionary cards and makes sure that only the cards that the player owns are shown
            bool targetcard = false;
            // A linear scan of the owned set; only key membership matters, and the count value is
            // not used here.
            foreach (KeyValuePair<string, int> pair in playerscardset)
            {
                if (pair.Key == cardtempid)
                {
                    targetcard = true;
                }
            }

            if (targetcard)
            {
				i++;

				// A new pooled object is taken only while fewer exist than the number of cards the
				// player owns, so later enables reuse the object at index i.
				if(listOfCardGameObjects.Count < playerscardset.Count)
				{
					listOfCardGameObjects.Add(ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.CardCollection));
				}
				listOfCardGameObjects[i].GetComponent<deck_CardInfo>().Setup(card);
				// Each card is told which panel its zoom view opens in, and that this collection
				// is the panel to hide while it is zoomed.
				listOfCardGameObjects[i].GetComponent<menu_CardZoom>().SetParent(TargetPanel);
				listOfCardGameObjects[i].GetComponent<menu_CardZoom>().SetPaneltoToggle(this.gameObject);
				dictcards.Add(card);
				listOfDeckCards.Add(listOfCardGameObjects[i].GetComponent<deck_CardInfo>());

				listOfCardGameObjects[i].transform.SetParent(this.gameObject.transform, false);

            }
        }
    }

	public void Sort(SortEntry sort)
	{
		if (LastFilter != sort.type)
		{

            LastFilter = sort.type;

			Filter (sort.type, FilterOrder.Ascending);
			
			// The IDs are copied out first because the Setup calls below overwrite the same
			// deck_CardInfo components the sorted list points at.
			listofStringCardIDs.Clear ();

			for (int i = 0; i < listOfDeckCards.Count; i++) {
				listofStringCardIDs.Add (listOfDeckCards[i].GetOrigCardID ());
			}
			
			for (int i = 0; i < listofStringCardIDs.Count; i++) {

				Dictionary<string, object> tempcard = all_CardManager.Cardmanager.GetCardInformation (listofStringCardIDs [i]);

				listOfCardGameObjects [i].GetComponent<deck_CardInfo> ().Setup (tempcard);
				// Turning the object off and on runs its OnDisable and OnEnable handlers again
				// after the new data is set.
				listOfCardGameObjects[i].SetActive(false);
				listOfCardGameObjects[i].SetActive(true);
			}
		}
		
	}

	//Filter through list of cards
	private void Filter(FilterType filterType, FilterOrder filterOrder)
	{
		// With an empty list there is nothing to sort, and listOfDeckCards[0] below would fail.
		if (listOfDeckCards.Count == 0)
		{
			return;
		}

        string sortedorder = string.Empty;

		LinkedList<deck_CardInfo> tempLinkedList = new LinkedList<deck_CardInfo> ();
		LinkedListNode<deck_CardInfo> tempLinkedListNode = new LinkedListNode<deck_CardInfo> (listOfDeckCards [0]);

		tempLinkedList.AddFirst (tempLinkedListNode);

		// Copies the list into the linked list in order. ElementAt and Find each walk the list, so
		// this copy and the sorts below are quadratic or worse in the number of cards.
		for (int i = 0; i < listOfDeckCards.Count-1; i++) {
			tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt (i));
			tempLinkedList.AddAfter (tempLinkedListNode, listOfDeckCards[i+1]);
		}
		
		// Each branch is an insertion sort that moves an entry backward while it is greater than
		// the one before it, giving descending order. For example, HP 3, 7, 5 becomes 7, 3, 5 and
		// then 7, 5, 3.
		if (filterType == FilterType.HP) 
		{
			for (int i = 1; i < tempLinkedList.Count; i++)
			{
				for(int j = i; j > 0 && tempLinkedList.ElementAt(j).GetHP() > tempLinkedList.ElementAt(j-1).GetHP(); j--)
				{
					// Swap step: a second node for the previous entry is added after the current
					// one, then Remove drops the first match, which is the old earlier position.
					// This relies on every entry being a distinct object.
					tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt(j));
					tempLinkedList.AddAfter(tempLinkedListNode, tempLinkedList.ElementAt(j-1));
					tempLinkedList.Remove(tempLinkedList.ElementAt(j-1));
				}
			}
		}
		else if (filterType == FilterType.Cost) 
		{
			for (int i = 1; i < tempLinkedList.Count; i++)
			{
				for(int j = i; j > 0 && tempLinkedList.ElementAt(j).GetCost() > tempLinkedList.ElementAt(j-1).GetCost(); j--)
				{
					tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt(j));
					tempLinkedList.AddAfter(tempLinkedListNode, tempLinkedList.ElementAt(j-1));
					tempLinkedList.Remove(tempLinkedList.ElementAt(j-1));
				}
			}
		}
        else if (filterType == FilterType.Attack)
        {
            for (int i = 1; i < tempLinkedList.Count; i++)
            {
                for (int j = i; j > 0 && tempLinkedList.ElementAt(j).GetTotalAtk() > tempLinkedList.ElementAt(j - 1).GetTotalAtk(); j--)
                {
                    tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt(j));
                    tempLinkedList.AddAfter(tempLinkedListNode, tempLinkedList.ElementAt(j - 1));
                    tempLinkedList.Remove(tempLinkedList.ElementAt(j - 1));
                }
            }

            // Logs the sorted names with their attack totals as one comma-separated line.
            for (int j = 0; j < tempLinkedList.Count; j++)
            {
                sortedorder = sortedorder + tempLinkedList.ElementAt(j).GetCardName() + tempLinkedList.ElementAt(j).GetTotalAtk() + ",";
            }

            Debug.Log(sortedorder);
        }
        else if (filterType == FilterType.Defence)
        {
            for (int i = 1; i < tempLinkedList.Count; i++)
            {
                for (int j = i; j > 0 && tempLinkedList.ElementAt(j).GetTotalDef() > tempLinkedList.ElementAt(j - 1).GetTotalDef(); j--)
                {
                    tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt(j));
                    tempLinkedList.AddAfter(tempLinkedListNode, tempLinkedList.ElementAt(j - 1));
                    tempLinkedList.Remove(tempLinkedList.ElementAt(j - 1));
                }
            }
        }
        else if (filterType == FilterType.LongAttack)
        {
            for (int i = 1; i < tempLinkedList.Count; i++)
            {
                for (int j = i; j > 0 && tempLinkedList.ElementAt(j).GetTotalLgAtk() > tempLinkedList.ElementAt(j - 1).GetTotalLgAtk(); j--)
                {
                    tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt(j));
                    tempLinkedList.AddAfter(tempLinkedListNode, tempLinkedList.ElementAt(j - 1));
                    tempLinkedList.Remove(tempLinkedList.ElementAt(j - 1));
                }
            }
        }
		else if (filterType == FilterType.Rarity) 
		{
			for (int i = 1; i < tempLinkedList.Count; i++)
			{
				for(int j = i; j > 0 && tempLinkedList.ElementAt(j).GetRarity() > tempLinkedList.ElementAt(j-1).GetRarity(); j--)
				{
					tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt(j));
					tempLinkedList.AddAfter(tempLinkedListNode, tempLinkedList.ElementAt(j-1));
					tempLinkedList.Remove(tempLinkedList.ElementAt(j-1));
				}
			}
		}
		else if (filterType == FilterType.All) 
		{
			// Unlike the stat sorts, All orders by card ID ascending. A filter type with no branch
			// keeps the original order.
			for (int i = 1; i < tempLinkedList.Count; i++)
			{
				for(int j = i; j > 0 && tempLinkedList.ElementAt(j).GetCardID() < tempLinkedList.ElementAt(j-1).GetCardID(); j--)
				{
					tempLinkedListNode = tempLinkedList.Find(tempLinkedList.ElementAt(j));
					tempLinkedList.AddAfter(tempLinkedListNode, tempLinkedList.ElementAt(j-1));
					tempLinkedList.Remove(tempLinkedList.ElementAt(j-1));
				}
			}
		}

		//copy a list over the temporary list
		listOfDeckCards.Clear();
		// The sorted copy replaces the list, so Sort reads the new order from listOfDeckCards
		// afterward.
		listOfDeckCards = new List<deck_CardInfo>(tempLinkedList);

	}
}
