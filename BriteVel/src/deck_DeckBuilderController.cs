/*
 * Tracks the cards a player puts into the deck being edited. It keeps a running total against a
 * 25-card limit and builds the comma-separated deck string that SaveDeck uploads through the
 * connection controller. CardAdded and CardRemoved update CardList and rebuild DeckStack, then
 * move the total through SetCardNumber, which refreshes the number displays and the update button.
 * A separate list of CardBuild records ties each card id to its GameObject, with a count taken
 * from the player's card set and a deck count. Sort reorders listOfDeckCards with an insertion
 * sort and reorders the card GameObjects to match. Coroutine wrappers pass reset, equip, update
 * and cancel requests to deck_CardInfoController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class deck_DeckBuilderController : MonoBehaviour {
  /// <summary>
  /// One entry per distinct card id in the deck, holding how many copies are in it;
  /// CheckCardDeckStack expands these entries into DeckStack.
  /// </summary>
  private class CardDeck
  {
    private string _cardname;
    public string cardname { get { return _cardname; } }
    private int _cardcount ;

    public int cardcount
    {
      get { return _cardcount; }
      set { _cardcount = value; }
    }

    public CardDeck(string name, int count)
    {
      _cardname = name;
      _cardcount = count;
    }
  }

  /// <summary>
  /// Total cards currently in the deck; SaveDeck uploads only when it equals deckcardLimit.
  /// </summary>
  private int cardNumber;
  private int deckNum;
  private string userID;
  private GameObject rootPanel;
  /// <summary>
  /// Holds one "&lt;security id&gt;&lt;card name&gt;," token per copy, so a non-empty value always
  /// ends with a comma that SaveDeck and DeckSaved strip before use.
  /// </summary>
  private string DeckStack;
  /// <summary>
  /// Cleared by CardAdded and CardRemoved and set by DeckSaved; Back reads it to decide between a
  /// warning and closing.
  /// </summary>
  private bool DeckhasbeenSaved;

  [SerializeField]
  private deck_LoadNumbers[] cardNumbers;

  private Color TempColor;
  
  private string deckString;
  private bool Red;

  private int deckcardLimit = 25;
  private int cardLimit = 3;
  
  private List<CardDeck> CardList = new List<CardDeck>();
  private List<CardBuild> listOfCardGameObjects = new List<CardBuild>();
  public List<deck_CardInfo> listOfDeckCards = new List<deck_CardInfo>();
  private List<string> listofStringCardIDs = new List<string>();
  
  /// <summary>
  /// Starts as Invalid so the first Sort with any real type runs; asking again for the same type
  /// does nothing.
  /// </summary>
  private FilterType LastFilter = FilterType.Invalid;

  public static deck_DeckBuilderController controller { get; private set; }

  public int GetCardLimit()
  {
    return cardLimit;
  }

  public int GetDeckLimit()
  {
    return deckcardLimit;
  }

  private void Awake ()
  {
    // A second instance destroys its own GameObject and returns, so controller keeps pointing at
    // the existing instance.
    if (controller != null && controller != this)
    {
      Destroy (gameObject);
      return;
    }

    controller = this;
    DontDestroyOnLoad (gameObject);
  }

  private void Start ()
  {
    DeckStack = string.Empty;
    DeckhasbeenSaved = false;
    int number = all_CardManager.Cardmanager.listOfDeck.Count;
    int selectedDeckNum = 1;
  }

  public void Back ()
  {
    // An unsaved deck shows message prefab 1 and leaves the builder open; a saved one tears it
    // down.
    if (!DeckhasbeenSaved)
    {
      ShowMessage ("Deck has not been saved, are you sure you want to go back?", 1);
    }
    else
    {
      Destroy ();
    }
  }

  public void Destroy ()
  {
    // This overload takes no arguments, so calls inside the class that pass an object still reach
    // Unity's Object.Destroy.
    var deckBuilder = GameObject.Find ("DeckBuilder");

    Camera.main.GetComponent<menu_UiController>().ClosedMenu();
    Camera.main.GetComponent<menu_UiController>().GotoMainMenu();
    
    Destroy (deckBuilder);
  }

  public void SetUserDetails (string uservalue, int deckvalue)
  {
    userID = uservalue;
    deckNum = deckvalue;
  }
  
  public int GetActiveDeck ()
  {
    return deckNum;
  }
  
  public void SetActiveDeck (int value)
  {
    deckNum = value;
  }
  public void TurnOnHighlight (int value)
  {
  }
  
  public void TurnOffHighlight ()
  {
    StopAllCoroutines();
  }
  public void SaveDeck ()
  {
    //Save deck here
    if (cardNumber == deckcardLimit)
    {
      // remove the final ','
      string stack = DeckStack;
      // Drops the trailing comma left by CheckCardDeckStack; for example "s1A,s2B," becomes
      // "s1A,s2B".
      stack = stack.Remove (stack.Length - 1, 1);
      Debug.Log("USER: " + userID);
      Debug.Log("Deck#: " + deckNum);
      all_ConnectionController.Connectioncontroller.UploadDeck(deckNum, stack, DeckSaved);
      Debug.Log (stack);
      // When the connection controller's tutorialFlag is 6, the deck tutorial is also told about
      // the save.
      if (all_ConnectionController.Connectioncontroller.tutorialFlag == 6)
      {
        DeckbuilderTutorial.deckTutorial.SaveDeck();
      }
    }
    else
    {
      ShowMessage ("Need " + GetDeckLimit() + " cards to complete Deck", 0);
    }
  }

  private void DeckSaved (string result)
  {
    // The flag and the message are set for every result, "no answer" included; only other results
    // copy the stripped stack to deck_CardInfoController as the sub-deck for deckNum.
    DeckhasbeenSaved = true;
    ShowMessage(result, 0); 
    if (result == "no answer")
    {

    }
    else
    {
      Debug.Log ("Current deck has been changed");
      deck_CardInfoController.cardInfoController.SetSubDeck (deckNum, DeckStack.Remove(DeckStack.Length - 1, 1));
    }
  }

  public void ShowMessage (string message, int value)
  {
    // value selects which message prefab to clone; the clone's first child Text gets the message.
    GameObject panel = Instantiate (deck_UIControllerN.UIController.GetWardMssg(value));
    Text mssg = panel.GetComponentInChildren<Text>();
    mssg.text = message;
    // Passing false keeps the prefab's local layout instead of its world position under the new
    // parent.
    panel.transform.SetParent (deck_UIControllerN.UIController.GetDeckviewCanvas(), false);
  }

  /// <summary>
  /// Alpha rises from 0 in steps of 0.1, one every 0.0125 s, until counter reaches 1: about ten
  /// steps over roughly 0.125 s. TurnOffHighlight stops it by stopping every coroutine on this
  /// component.
  /// </summary>
  private IEnumerator Highlight (UnityEngine.UI.Image Highlight)
  {
    float counter = 0;
    TempColor = Color.white;
    TempColor.a = 0;
    while (counter < 1)
    { 
      TempColor.a = counter;
      Highlight.color = TempColor;
      yield return new WaitForSeconds (0.0125f);
      counter += 0.1f;
    }
  }

  public int GetCardNumber ()
  {
    return cardNumber;
  }

  /// <summary>
  /// For example, 25 shows the full display and enables the update button, 24 shows the count with
  /// the button enabled, and 26 shows the count with the button disabled.
  /// </summary>
  public void SetCardNumber (int num)
  {
    cardNumber = num;
    if (num == deckcardLimit)
    {
      SetNumberAssets (true);
      deck_UIControllerN.UIController.GetUpdateDeckbtn().interactable = true;
    }
    else if (num < deckcardLimit)
    {
      SetNumberAssets (false, num);
      deck_UIControllerN.UIController.GetUpdateDeckbtn().interactable = true;
    }
    else if (num > deckcardLimit)
    {
      SetNumberAssets (false, num);
      deck_UIControllerN.UIController.GetUpdateDeckbtn().interactable = false;
    }
  }

  private void SetNumberAssets (bool full = true, int totalcards = 0)
  {
    for (int i = 0;i < cardNumbers.Length; i++)
    {
      cardNumbers[i].ChangeNumbers (full, totalcards);
    }
  }
  
  public string GetDeckStack ()
  {
    return DeckStack;
  }

  /// <summary>
  /// Rebuilds the string from scratch, asking the card manager for a security id per copy index.
  /// CardList {("A",2),("B",1)} gives sec(A,0)+"A,"+sec(A,1)+"A,"+sec(B,0)+"B,".
  /// </summary>
  public void CheckCardDeckStack ()
  {
    DeckStack = string.Empty;
    List<CardDeck> list = CardList;

    for (int j = 0; j < list.Count; j++)
    {
      for (int i = 0; i < list[j].cardcount; i++)
      {
        DeckStack += all_CardManager.Cardmanager.GetCardSecurityID(list[j].cardname, i) + list[j].cardname + ",";
      }
    }
  }

  public void RemoveAllCards ()
  {
    Debug.Log ("deckStack before" + DeckStack);
    CardList.Clear ();
    DeckStack = string.Empty;
    // Resets the displays and the button through SetCardNumber.
    SetCardNumber (0);
  }

  public void AddCards ()
  {
    cardNumber++;
    SetCardNumber (cardNumber);
  }

  public void SubtractCards ()
  {
    cardNumber--;
    SetCardNumber (cardNumber); 
  }

  /// <summary>
  /// Each iteration removes one copy and lowers the total by one; the entry leaves CardList with
  /// its last copy. A count of 3 with times 2 leaves count 1 and cardNumber reduced by 2.
  /// </summary>
  public void CardRemoved (string cardID, int times = 1)
  {
    CardDeck deck = null;
    GetCardDeck (cardID, ref deck);

    DeckhasbeenSaved = false;
    for (int i = 0;i < times; i++)
    {
      if (deck.cardcount > 1)
      {
        deck.cardcount -= 1;
      }
      else
      {
        CardList.Remove (deck);
      }
      SubtractCards ();
    }
    
    // Rebuilt once after all removals, so DeckStack matches CardList.
    CheckCardDeckStack ();
  }

  public void CardAdded (string cardID)
  {
    CardDeck deck = null;
    GetCardDeck (cardID, ref deck);

    // A null from GetCardDeck means the id is not in the deck yet, so a new entry with one copy is
    // added.
    if (deck != null)
    {
      deck.cardcount += 1;
    }
    else
    {
      deck = new CardDeck (cardID, 1);
      CardList.Add (deck);
    }
    
    DeckhasbeenSaved = false;
    CheckCardDeckStack ();
    AddCards ();
  }

  /// <summary>
  /// Linear scan that leaves deck untouched when nothing matches, which is how callers that pass
  /// null detect a missing card; with duplicate ids the last match wins.
  /// </summary>
  private void GetCardDeck (string cardID, ref CardDeck deck)
  {
    for (int i = 0;i < CardList.Count;i++)
    {
      if (CardList[i].cardname == cardID)
      {
        deck = CardList[i];
      }
    }
  }
  
  public List<CardBuild> GetCardList ()
  {
    return listOfCardGameObjects;
  }

  public void PaintCards (Color change)
  {
    for (int i = 0; i < listOfCardGameObjects.Count; i++)
    {
      // Each registered card's GameObject must carry a deck_CardInfo component.
      listOfCardGameObjects[i].cardreference.GetComponent<deck_CardInfo>().PaintNumbers(change);
    }
  }
  
  public int GetCardCountDeck (string id)
  {
    // These lookups depend on the id having been registered through SetCardReference first.
    CardBuild clone = null;
    GetCard (id, ref clone);
    return clone.deckcount;
  }

  private void SetCardCount (string id, int value)
  {
    CardBuild clone = null;
    GetCard (id, ref clone);
    clone.cardcount = value;
  }

  public GameObject GetCardReference (string id)
  {
    CardBuild clone = null;
    GetCard (id, ref clone);
    return clone.cardreference;
  }

  public void ResetCardDeck (string id)
  {
    CardBuild clone = null;
    GetCard (id, ref clone);
    clone.deckcount = clone.cardcount;
  }
  
  public void AddCardCountDeck (string id)
  {
    CardBuild clone = null;
    GetCard (id, ref clone);
    clone.deckcount += 1;
  }

  public void SubtractCardCountDeck (string id)
  {
    CardBuild clone = null;
    GetCard (id, ref clone);
    clone.deckcount -= 1;
  }

  public void SetCardReference (string id, GameObject sentObject)
  {
    // Appends without checking for an existing id; new records start with both counts at 1.
    listOfCardGameObjects.Add (new CardBuild (sentObject, id));
  }

  public int GetListCount ()
  {
    return listOfCardGameObjects.Count;
  }

  /// <summary>
  /// With duplicate ids the last registered record wins; card stays unchanged when nothing matches.
  /// </summary>
  private void GetCard (string ID, ref CardBuild card)
  {
    for (int i = 0;i < listOfCardGameObjects.Count;i++)
    {
      if (listOfCardGameObjects[i].cardid == ID)
      {
        card = listOfCardGameObjects[i];
      }
    }
  }

  public void SetinfofromDB (string idOrig)
  {
    // cardcount is overwritten only if idOrig is in the player's card set, for example 3 copies
    // owned gives 3; deckcount is then reset to cardcount in every case.
    Dictionary<string, int> temp = all_CardManager.Cardmanager.GetPlayersCardSet();

    foreach(KeyValuePair<string, int> var in temp)
    {
      if (var.Key == idOrig)
      {
        SetCardCount (idOrig, var.Value);
      }
    }
    ResetCardDeck (idOrig);
  }

  public void Sort (SortEntry sort)
  {
    Debug.Log(LastFilter);
    // Sorting the same type twice in a row is skipped; the order from the last sort stays.
    if (LastFilter != sort.type)
    {
      LastFilter = sort.type;
      Filter (sort.type, FilterOrder.Ascending);
      listofStringCardIDs.Clear();
      for (int x =0; x < listOfDeckCards.Count; x++)
      {
        listofStringCardIDs.Add(listOfDeckCards[x].GetOrigCardID());
        Debug.Log(listOfDeckCards[x].GetCardName() + " " + listOfDeckCards[x].GetHP());
      }

      for (int j = 0;j < listofStringCardIDs.Count;j++)
      {
        Dictionary<string, object> card = all_CardManager.Cardmanager.GetCardInformation(listofStringCardIDs[j]);
        GameObject clone = GetCardReference(listofStringCardIDs[j]);
        // Moving each card to last sibling in sorted order leaves the parent's children in that
        // same order; the inactive-then-active toggle runs on every card.
        clone.transform.SetAsLastSibling();
        clone.SetActive(false);
        clone.SetActive(true);
      }
    }
    
  }

  /// <summary>
  /// Sorts descending by the chosen stat with an insertion sort over a LinkedList; All sorts
  /// ascending by card id. listOfDeckCards[0] is read directly, so the list needs at least one
  /// card.
  /// </summary>
  private void Filter (FilterType filterType, FilterOrder filterOrder)
  {
    string result = string.Empty;
    LinkedList<deck_CardInfo> linkToDo = new LinkedList<deck_CardInfo>();
    LinkedListNode<deck_CardInfo> current = new LinkedListNode<deck_CardInfo>(listOfDeckCards[0]);
    linkToDo.AddFirst(current);
    
    // Copies the list into the linked list in its current order; ElementAt walks the list each
    // time.
    for (int i = 0; i < listOfDeckCards.Count-1; i++)
    {
      current = linkToDo.Find(linkToDo.ElementAt(i));
      linkToDo.AddAfter(current, listOfDeckCards[i + 1]);
    }
    
    if (filterType == FilterType.HP)
    {
      for (int i = 1; i < linkToDo.Count; i++)
      {
        // A swap inserts element j-1 after element j, then Remove drops the first occurrence, the
        // original. HP [3,5] goes [3,5,3] then [5,3]. Strict > keeps cards with equal stats in
        // their previous order.
        for (int j = i; j > 0 && linkToDo.ElementAt(j).GetHP() > linkToDo.ElementAt(j - 1).GetHP(); j--)
        {
          current = linkToDo.Find(linkToDo.ElementAt(j));
          linkToDo.AddAfter(current, linkToDo.ElementAt(j-1));
          linkToDo.Remove(linkToDo.ElementAt(j-1));
        }
      }
      for (int i = 0; i < linkToDo.Count; i++)
      {
        result += linkToDo.ElementAt(i).GetCardName() + linkToDo.ElementAt(i).GetHP() + ",";
      }
      Debug.Log(result);
    }
    else if (filterType == FilterType.Cost)
    {
      for (int i = 1; i < linkToDo.Count; i++)
      {
        for (int j = i; j > 0 && linkToDo.ElementAt(j).GetCost() > linkToDo.ElementAt(j - 1).GetCost(); j--)
        {
          current = linkToDo.Find(linkToDo.ElementAt(j));
          linkToDo.AddAfter(current, linkToDo.ElementAt(j-1));
          linkToDo.Remove(linkToDo.ElementAt(j-1));
        }
      }
    }
    else if (filterType == FilterType.Attack)
    {
      for (int i = 1; i < linkToDo.Count; i++)
      {
        for (int j = i; j > 0 && linkToDo.ElementAt(j).GetTotalAtk() > linkToDo.ElementAt(j - 1).GetTotalAtk(); j--)
        {
          current = linkToDo.Find(linkToDo.ElementAt(j));
          linkToDo.AddAfter(current, linkToDo.ElementAt(j-1));
          linkToDo.Remove(linkToDo.ElementAt(j-1));
        }
      }
    }
    else if (filterType == FilterType.Defence)
    {
      for (int i = 1; i < linkToDo.Count; i++)
      {
        for (int j = i; j > 0 && linkToDo.ElementAt(j).GetTotalDef() > linkToDo.ElementAt(j - 1).GetTotalDef(); j--)
        {
          current = linkToDo.Find(linkToDo.ElementAt(j));
          linkToDo.AddAfter(current, linkToDo.ElementAt(j-1));
          linkToDo.Remove(linkToDo.ElementAt(j-1));
        }
      }
    }
    else if (filterType == FilterType.LongAttack)
    {
      for (int i = 1; i < linkToDo.Count; i++)
      {
        for (int j = i; j > 0 && linkToDo.ElementAt(j).GetTotalLgAtk() > linkToDo.ElementAt(j - 1).GetTotalLgAtk(); j--)
        {
          current = linkToDo.Find(linkToDo.ElementAt(j));
          linkToDo.AddAfter(current, linkToDo.ElementAt(j-1));
          linkToDo.Remove(linkToDo.ElementAt(j-1));
        }
      }
    }
    else if (filterType == FilterType.Rarity)
    {
      for (int i = 1; i < linkToDo.Count; i++)
      {
        for (int j = i; j > 0 && linkToDo.ElementAt(j).GetRarity() > linkToDo.ElementAt(j - 1).GetRarity(); j--)
        {
          current = linkToDo.Find(linkToDo.ElementAt(j));
          linkToDo.AddAfter(current, linkToDo.ElementAt(j-1));
          linkToDo.Remove(linkToDo.ElementAt(j-1));
        }
      }
    }
    else if (filterType == FilterType.All)
    {
      for (int i = 1; i < linkToDo.Count; i++)
      {
        // Uses < instead of >, so ids end up in ascending order.
        for (int j = i; j > 0 && linkToDo.ElementAt(j).GetCardID() < linkToDo.ElementAt(j - 1).GetCardID(); j--)
        {
          current = linkToDo.Find(linkToDo.ElementAt(j));
          linkToDo.AddAfter(current, linkToDo.ElementAt(j-1));
          linkToDo.Remove(linkToDo.ElementAt(j-1));
        }
      }
    }
    // Clearing first empties the old list object, so any other holder of that reference also sees
    // it empty before the field points to the new list.
    listOfDeckCards.Clear();
    listOfDeckCards = new List<deck_CardInfo> (linkToDo);
  }

  public void SortCards (int value)
  {

  }

  /// <summary>
  /// This overload takes no id and is separate from ResetCardDeck(string), which resets one card's
  /// deckcount.
  /// </summary>
  public void ResetCardDeck ()
  {
    StartCoroutine (ResetDeck ());
  }

  private IEnumerator ResetDeck ()
  {
    // The work runs synchronously when the coroutine starts; the yield only delays its end to the
    // end of the frame.
    deck_CardInfoController.cardInfoController.BuildCards (0, false, false);
    deck_CardInfoController.cardInfoController.ResetDeck ();

    yield return new WaitForEndOfFrame ();
  }

  public void EquipDeck (int value)
  {
    StartCoroutine (ResetDeck ());
    // Each coroutine does its work before its first yield, so the reset finishes before the chosen
    // deck is built.
    StartCoroutine (EquipDeckNow (value));
  } 

  private IEnumerator EquipDeckNow (int value)
  {
    SetActiveDeck (value);
    // A deck with an empty sub-deck string stays in the reset state.
    if (!string.IsNullOrEmpty (deck_CardInfoController.cardInfoController.GetSubDeck (value)))
    {
      deck_CardInfoController.cardInfoController.BuildCards (value, true, false);
      deck_CardInfoController.cardInfoController.BuildDeck (false, true);
    }
      
    // Value 0 shows the general sort label on deck_UIController.
    deck_UIController.UIController.SetSortText (0);

    yield return new WaitForEndOfFrame ();
  }

  public void UpdateDeck ()
  {
    StartCoroutine (UpdateDeckNow());
  }

  private IEnumerator UpdateDeckNow ()
  {
    deck_CardInfoController.cardInfoController.BuildDeck (true, true);
    deck_UIControllerN.UIController.CloseDeckBuilder();

    yield return new WaitForEndOfFrame ();
  }

  public void CancelUpdate ()
  {
    StartCoroutine (CancelUpdateNow());
  }

  private IEnumerator CancelUpdateNow ()
  {
    // Unlike UpdateDeckNow, cancelling first rebuilds the card list and then rebuilds the deck
    // with different arguments before closing.
    deck_CardInfoController.cardInfoController.BuildCards (0, false, true);
    deck_CardInfoController.cardInfoController.BuildDeck (true, false);
    deck_UIControllerN.UIController.CloseDeckBuilder();

    yield return new WaitForEndOfFrame ();
  }
}

/// <summary>
/// Ties a card id to its GameObject. cardcount comes from the player's card set through
/// SetinfofromDB, and deckcount is reset from it and then stepped by AddCardCountDeck and
/// SubtractCardCountDeck.
/// </summary>
public class CardBuild
{
  private GameObject _cardreference;
  private string _cardid;
  private int _cardcount;
  private int _deckcount;

  public CardBuild (GameObject gm_obj, string id)
  {
    _cardreference = gm_obj;
    _cardid = id;
    _cardcount = 1;
    _deckcount = 1;
  }

  public GameObject cardreference
  {
    get { return _cardreference; } 
    set { _cardreference = value; }
  }

  public string cardid
  {
    get { return _cardid; } 
    set { _cardid = value; }
  }

  public int cardcount
  {
    get { return _cardcount; } 
    set { _cardcount = value; }
  }

  public int deckcount
  {
    get { return _deckcount; } 
    set { _deckcount = value; }
  }
}
