using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using static NorriFen.Card;

// class for attacker and supporter line
public class BfCardContainer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler{

    // ******** public variables ******** //

    // position field
    public AreaType areaType;

    public List<GameObject> cardsInBf = new List<GameObject>();

    public GameObject bf;

    // total_width of BS1x5_1.png in px
    public float total_width;

    // number of cards in BattleField
    public GameObject[] positions = new GameObject[7];

    public int maxCardNumber = 5;

    // gameobject card
    public GameObject card;

    // card width
    public float cardWidth;

    public SpriteRenderer targetHighlight;

    // positions x and y
    public Vector3 pos0;
    public Vector3 pos1;
    public Vector3 pos2;
    public Vector3 pos3;
    public Vector3 pos4;
    public Vector3 pos5;
    public Vector3 pos6;
    public Vector3 pos7;
    public Vector3 pos8;
    public Vector3 pos9;
    public Vector3 pos10;
    public Vector3 pos11;
    public Vector3 pos12;
    public Vector3 pos13;
    public Vector3 pos14;

    // ********************************* //

    // ******** private variables ******** //

    private UserAction placeCardAction = null;

    // time for card to raise up above others before repositioning
    public float preMoveTime = 0.15f;


    // *********************************** //

    // Use this for initialization
    void Start () {

        // Removed in OnSceneWillChange, as the other two are.
        ActionController.OnActionDone += OnActionDone;

        // width
        cardWidth = card.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.85f;

        // calc positions
        pos0 = new Vector3(-cardWidth * 0.5f * 3, bf.transform.position.y, 0);
        // Slots pos0 to pos6 are half a card width apart around x = 0; with cardWidth 1.7, pos1 is
        // at -1.7 and pos5 at +1.7. The one, two and three card layouts use pos3, pos2/pos4 and
        // pos1/pos3/pos5.
        pos1 = new Vector3(-cardWidth * 0.5f * 2, bf.transform.position.y, 0);
        pos2 = new Vector3(-cardWidth * 0.5f * 1, bf.transform.position.y, 0);
        pos3 = new Vector3(0, bf.transform.position.y, 0);
        pos4 = new Vector3(cardWidth * 0.5f * 1, bf.transform.position.y, 0);
        pos5 = new Vector3(cardWidth * 0.5f * 2, bf.transform.position.y, 0);
        pos6 = new Vector3(cardWidth * 0.5f * 3, bf.transform.position.y, 0);
        // 5 card positions
        pos7 = new Vector3(-cardWidth * 0.5f * 3.25f, bf.transform.position.y, 0);
        // Five-card layout: pos7, pos9, pos3, pos10, pos8 from left to right. With cardWidth 1.7
        // that is about -2.76, -1.38, 0, 1.38, 2.76.
        pos8 = new Vector3(+cardWidth * 0.5f * 3.25f, bf.transform.position.y, 0);
        pos9 = new Vector3(-cardWidth * 0.5f * 1.625f, bf.transform.position.y, 0);
        pos10 = new Vector3(cardWidth * 0.5f * 1.625f, bf.transform.position.y, 0);
        // 4 pos positions
        pos11 = new Vector3(-cardWidth * 0.5f * 2.5f, bf.transform.position.y, 0);
        // Four-card layout: pos11, pos12, pos13, pos14 from left to right. With cardWidth 1.7 that
        // is about -2.13, -0.72, 0.72, 2.13.
        pos12 = new Vector3(-cardWidth * 0.5f * 0.85f, bf.transform.position.y, 0);
        pos13 = new Vector3(cardWidth * 0.5f * 0.85f, bf.transform.position.y, 0);
        pos14 = new Vector3(cardWidth * 0.5f * 2.5f, bf.transform.position.y, 0);

        // handle card or itemcard placed here
        all_TouchController.OnDragEndObj += OnDragEnd;

        // handle scene change
        all_SceneController.OnSceneWillChange += OnSceneWillChange;
    }

    // build up pos array
    public void BuildPosArray(){
        
        // OBSOLETE, now done in Start()

    }

    /// <summary>
    /// Called once before the scene unloads so that static events no longer point at this destroyed
    /// container.
    /// </summary>
    private void OnSceneWillChange(){

        // handle card or itemcard placed here
        all_TouchController.OnDragEndObj -= OnDragEnd;

        // handle scene change
        all_SceneController.OnSceneWillChange -= OnSceneWillChange;

        ActionController.OnActionDone -= OnActionDone;
    }

    private void OnActionDone(UserAction userAction){

        // Only the action this container created is cleared; PlaceCard actions from other
        // containers leave placeCardAction untouched.
        if(userAction.actionType == ActionTypes.PlaceCard && userAction == placeCardAction){
            placeCardAction = null;
        }
    }

    // handles a card dropped on this container
    private void OnDragEnd(GameObject raycastHitResult){

        // get hit AttackerArea or SupporterArea GameObject
        if (raycastHitResult == gameObject){

            if(all_GameSettings.GameSettings.debug){
                Debug.Log("CardContainer hit");
            }

            // check if selected card has component match_CardHand
            if(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj() != null && all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardHand>() != null && all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard() != null){

                // get card allowed zone
                int cardAllowedZone = (int)all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().card.allowedZone;
                Debug.Log("allowed zone: " + all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().card.allowedZone);

                // Zone 0 fits either player row, zone 1 only the attacker row and zone 2 only the
                // supporter row; the enemy rows never match, so drops there do nothing.
                if(cardAllowedZone == 0 && ((this == match_FieldController.fieldController.playerAttackerLine) || (this == match_FieldController.fieldController.playerSupporterLine)) || (cardAllowedZone == 1 && (this == match_FieldController.fieldController.playerAttackerLine) || cardAllowedZone == 2 && (this == match_FieldController.fieldController.playerSupporterLine))){

                    // get hit point from raycast
                    GetHitPoint();

                // card in hand is supporter card but this container is attacker
                }else if(cardAllowedZone == 2 && this == match_FieldController.fieldController.playerAttackerLine){

                    // notify card belongs in support field
                    match_UiController.controller.SetNotifyText(113);

                // card is attacker card but this is supporter
                }else if(cardAllowedZone == 1 && this == match_FieldController.fieldController.playerSupporterLine){

                    // notify attacker cards go here
                    match_UiController.controller.SetNotifyText(112);
                }
               
            }
        }
    }

    void GetHitPoint(){

        //*** RAYCAST FROM CAMERA ***//
        // cast ray and get hit point from camera
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Only hits within 50 units of the camera count; the hit point becomes the drop position,
        // which later controls the card's left-to-right slot.
        if (Physics.Raycast(ray, out hit, 50)){

            // get hit collider
            if (hit.collider != null){

                if(all_GameSettings.GameSettings.debug){
                    Debug.Log(gameObject.name + " > got hit point");
                }
               
                // Placement goes through the field controller, which in turn queues the action;
                // the container does not add the card itself here.
                match_FieldController.fieldController.PlaceBattlefieldCard(hit.point, this, PlacedType.Summoned);
            
            }
           
        }

    }

    // returns true if this container has cards
    public bool HasCards(){

        // check if also one or more cards are present in list
        if(cardsInBf.Count > 0){

            return true;
        } 
        return false; 
    }

    // returns true if this container is full
    public bool IsFull(){

        // check if the maximum number of cards is reached
        if(cardsInBf.Count >= maxCardNumber){

            return true;
        } 

        return false; 
    }

    /// <summary>
    /// Returns true when adding numberOfCardsToPlace would exceed maxCardNumber; zero cards fit
    /// unless the row is already over its limit.
    /// </summary>
    public bool IsFull(int numberOfCardsToPlace){

        // check if the cards to place still fit
        if(cardsInBf.Count + numberOfCardsToPlace <= maxCardNumber){

            return false;
        } 

        return true; 
    }

    // get cards
    public List<GameObject> GetCardObjects(){
        
        // Returns the live list, so any change a caller makes also changes this container.
        return cardsInBf;
    }

    // get cards
    public List<match_CardBattlefield> GetCards(){

        List<match_CardBattlefield> cards = new List<match_CardBattlefield>();

        // loop through cards and collect their battlefield component
        for(int i = 0; i < cardsInBf.Count; i++){

            cards.Add(cardsInBf[i].GetComponent<match_CardBattlefield>());
        }

        return cards;
    }

    /// <summary>
    /// Cards at exactly 0 health count as dead and are left out.
    /// </summary>
    public List<match_CardBattlefield> GetAliveCards(){

        List<match_CardBattlefield> cards = new List<match_CardBattlefield>();

        for(int i = 0; i < cardsInBf.Count; i++){

            if(cardsInBf[i].GetComponent<match_CardBattlefield>().card.currentHealth > 0){

                cards.Add(cardsInBf[i].GetComponent<match_CardBattlefield>());
            }
        }

        return cards;
    }

    /// <summary>
    /// Walks backwards so removing an entry cannot skip the next one; if the card appears more than
    /// once, every copy is removed.
    /// </summary>
    public void CardDestroyed(GameObject card){

        // loop through cards and remove the destroyed one
        for(int i = cardsInBf.Count-1; i > -1; i--){

            if(cardsInBf[i] == card)
            {
                // Remove drops the first matching entry; in this loop that is still the card being
                // compared.
                cardsInBf.Remove(card);
            }
        }
    }
    
    // action while active card is being placed on battlefield
    public void PlaceCards(Vector3 dropPos, List<GameObject> cards, bool isCurrentAction = false){

        // An empty list creates no action, so nothing reaches the queue and drag stays allowed.
        if(cards.Count > 0){

            // create a new userAction where a card is placed on active container
            placeCardAction = new UserAction(ActionTypes.PlaceCard, dropPos, cards, this, all_PlayerController.localPlayer.GetUserID());
            Debug.Log("going to send Place card userAction");

            // When skills are being handled, the placement goes to the front of the queue so it
            // runs before the remaining generated actions.
            if(isCurrentAction == false){ 

                // add it to action queue
                ActionController.controller.AddUserAction(placeCardAction, "BfCardContainer:205");
            }else{

                // if current handling skills, make sure this one gets handled first
                ActionController.controller.AddGeneratedActionFirst(placeCardAction, "BfCardContainer:205");
            }

            // stop scrolling of backfield, while activating small skill (only a summoned card's
            // summon runs; over Photon a card is placed without it)
            if(cards[0].GetComponent<match_CardBattlefield>().card.HasCardSkill(CardSkillType.Summon) && cards[0].GetComponent<match_CardBattlefield>().card.placedType == PlacedType.Summoned && all_SkillController.Skillcontroller.GetSkill(cards[0].GetComponent<match_CardBattlefield>().summon_id).targetType != TargetType.Anywhere && all_SkillController.Skillcontroller.GetSkill(cards[0].GetComponent<match_CardBattlefield>().summon_id).targetType != TargetType.Himself)
            {
                // Stop scrolling card while event is going on
                all_TouchController.TouchController.dragAllowed = false;

            }

        }else{
            Debug.Log("Cards List is empty, cancelling action");
        }
    }

    // action while active card is being placed on battlefield
    public void PlaceCardsFromLogic(Vector3 dropPos, List<GameObject> cards, bool setActionDone = true){

        switch(areaType){
            case AreaType.AttackerArea:
                break;
            case AreaType.SupporterArea:
                break;
        }

        // place item on bf
        if(cardsInBf.Count + cards.Count <= maxCardNumber){

            // add cards,not yet initialized
            foreach(GameObject x in cards){

                // Cards are appended before ReorderCards runs, so the coroutine already counts
                // them in cardsInBf when picking a layout.
                cardsInBf.Add(x);
            }

            // position or reposition card
            ReorderCards(cards, 0f, setActionDone);

        }else{
            if(all_GameSettings.GameSettings.debug){
                Debug.Log("full");
            }

            // set action done
            match_GameLogic.GameLogic.ActionDone(ActionController.controller.currentAction, "BfCardContainerCardPlayed:313");
        }
    }

    public void ReorderCards(List<GameObject> newCards, float delay = 0f, bool setActionDone = true){

        // animate positioning
        StartCoroutine(ReorderCardsIE(newCards, delay, setActionDone));
    }

    private IEnumerator ReorderCardsIE(List<GameObject> newCards, float delay = 0f, bool setActionDone = true){

        // A zero delay still waits one frame before the layout is read.
        yield return new WaitForSeconds(delay);

        // order cards in cards as before, because adding newly
        // placed card end of array might place it first index in array
        GameObject[] cardsArray = cardsInBf.ToArray();
        // Sorting by current x position gives the left-to-right slot order; a newly added card
        // sits where it was dropped, so its x decides which slot it lands in even though it was
        // appended at the end of cardsInBf.
        GameObject[] ordered = cardsArray.OrderBy(cards => cards.transform.position.x).ToArray();

        // only reorder existing cards
        if(newCards == null){

            // Only counts 1 to 5 have layouts; any other count leaves the cards where they are.
            if(cardsInBf.Count == 1)
            {
                // animating card to position 3
                Tween moveTween = ordered[0].transform.DOMove(pos3, 0.2f).SetEase(Ease.OutCubic);
                // Only the first card's 0.2 s tween is awaited; the others take 0.1 s and finish
                // first.
                yield return moveTween.WaitForCompletion();
            }
            else if(cardsInBf.Count == 2)
            {
                // animating card to position 2
                Tween moveTween = ordered[0].transform.DOMove(pos2, 0.2f).SetEase(Ease.OutCubic);

                // animating card to position 4
                ordered[1].transform.DOMove(pos4, 0.1f).SetEase(Ease.OutCubic);

                yield return moveTween.WaitForCompletion();
            }
            else if(cardsInBf.Count == 3)
            {
                // animating card to position 1
                Tween moveTween = ordered[0].transform.DOMove(pos1, 0.2f).SetEase(Ease.OutCubic);

                // animating card to position 3
                ordered[1].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                // animating card to position 5
                ordered[2].transform.DOMove(pos5, 0.1f).SetEase(Ease.OutCubic);

                yield return moveTween.WaitForCompletion();
            }
            // 4 cards in container
            else if(cardsInBf.Count == 4)
            {
                // animating card to pos11 pos
                Tween moveTween = ordered[0].transform.DOMove(pos11, 0.2f).SetEase(Ease.OutCubic);

                // animating card to pos12 pos
                ordered[1].transform.DOMove(pos12, 0.1f).SetEase(Ease.OutCubic);

                // animating card to pos13 pos
                ordered[2].transform.DOMove(pos13, 0.1f).SetEase(Ease.OutCubic);

                // animating card to pos14 pos
                ordered[3].transform.DOMove(pos14, 0.1f).SetEase(Ease.OutCubic);

                yield return moveTween.WaitForCompletion();
            }
            // 5 cards in container
            else if(cardsInBf.Count == 5)
            {
                // animating card to pos7 pos
                Tween moveTween = ordered[0].transform.DOMove(pos7, 0.2f).SetEase(Ease.OutCubic);

                // animating card to pos9 pos
                ordered[1].transform.DOMove(pos9, 0.1f).SetEase(Ease.OutCubic);

                // animating card to pos3 pos
                ordered[2].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                // animating card to pos10 pos
                ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);
        
                // animating card to pos8 pos
                ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                yield return moveTween.WaitForCompletion();
            }

        // we need to spawn new cards + reorder
        }else{

            if (all_GameSettings.GameSettings.debug){
                Debug.Log("new cards != null");
            }

            // Short pause before any layout change when new cards arrive, on top of the delay
            // parameter.
            yield return new WaitForSeconds(0.3f);


            if(cardsInBf.Count == 1)
            {
                // animating card to position 3
                AnimNewCard(pos3, ordered[0]);

            }
            else if(cardsInBf.Count == 2)
            {
                // delegating
                if(newCards.Count == 2){

                    // animating card to position 2
                    AnimNewCard(pos2, ordered[0]);

                    // animating card to position 4
                    AnimNewCard(pos4, ordered[1]);

                }else{
                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // The single new card is leftmost, so the existing card slides right to pos4
                    // first and the new card then snaps into pos2.
                    if(nIndex == 0){

                        // animate existing card first
                        Tween moveTween = ordered[1].transform.DOMove(pos4, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcard place to position 2
                        AnimNewCard(pos2, ordered[0]);

                    }else{

                        // animate existing card first
                        Tween moveTween = ordered[0].transform.DOMove(pos2, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcard place to position 4
                        AnimNewCard(pos4, ordered[1]);
                    }

                }

            }
            // 3 cards
            else if(cardsInBf.Count == 3)
            {
                // delegating
                if(newCards.Count == 3){

                    // animating card to position 1
                    AnimNewCard(pos1, ordered[0]);

                    // animating card to position 3
                    AnimNewCard(pos3, ordered[1]);

                    // animating card to position 5
                    AnimNewCard(pos5, ordered[2]);

                // place 2 cards
                }else if(newCards.Count == 2){

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // With two new cards, only newCards[0] is looked up; the code treats the pair
                    // as adjacent, so index 0 means the existing card is rightmost.
                    if(nIndex == 0){

                        // animate existing card first
                        Tween moveTween = ordered[2].transform.DOMove(pos5, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcard place to position 1
                        AnimNewCard(pos1, ordered[0]);
                        AnimNewCard(pos3, ordered[1]);

                    }else{

                        // animate existing card first
                        Tween moveTween = ordered[0].transform.DOMove(pos1, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcards place to position 3 and 5
                        AnimNewCard(pos3, ordered[1]);
                        AnimNewCard(pos5, ordered[2]);

                    }
                   
                // place last card
                }else{

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // One new card among three: the existing cards slide into their slots first,
                    // then the new card snaps into the gap that is left.
                    if(nIndex == 0){


                        // animate existing card first
                        Tween moveTween = ordered[1].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card first
                        ordered[2].transform.DOMove(pos5, 0.1f).SetEase(Ease.OutCubic);


                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcard place to position 1
                        AnimNewCard(pos1, ordered[0]);

                    }else if(nIndex == 1){

                        // animate existing card
                        Tween moveTween = ordered[2].transform.DOMove(pos5, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[0].transform.DOMove(pos1, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcard place to position 3
                        AnimNewCard(pos3, ordered[1]);

                    }else if(nIndex == 2){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos1, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcard place to position 5
                        AnimNewCard(pos5, ordered[2]);
                    }
                    
                }
            }
            // 4 cards in container
            else if(cardsInBf.Count == 4)
            {

                // delegating
                if(newCards.Count == 4){

                    // animate existing card
                    AnimNewCard(pos11, ordered[0]);

                    // animate existing card
                    AnimNewCard(pos12, ordered[1]);

                    // animate existing card
                    AnimNewCard(pos13, ordered[2]);

                    // animate existing card
                    AnimNewCard(pos14, ordered[3]);

                }else if(newCards.Count == 3){

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // Three new cards in four: newCards[0] at index 0 means the one existing card
                    // is rightmost; any other index treats it as leftmost.
                    if(nIndex == 0){

                        // animate existing card
                        Tween moveTween = ordered[3].transform.DOMove(pos14, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate new card
                        AnimNewCard(pos11, ordered[0]);
                        AnimNewCard(pos12, ordered[1]);
                        AnimNewCard(pos13, ordered[2]);

                    }else{

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos11, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos12, ordered[1]);
                        AnimNewCard(pos13, ordered[2]);
                        AnimNewCard(pos14, ordered[3]);

                    }

                }else if(newCards.Count == 2){

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    if(nIndex == 0){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos11, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos12, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate new card
                        AnimNewCard(pos13, ordered[2]);
                        AnimNewCard(pos14, ordered[3]);

                    }else if(nIndex == 1){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos11, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos14, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos12, ordered[1]);
                        AnimNewCard(pos13, ordered[2]);

                    }else if(nIndex == 2)
                    {
                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos11, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos12, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos13, ordered[2]);
                        AnimNewCard(pos14, ordered[3]);

                    }

                }else{  // last card placed

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // One new card in four: nIndex picks which of pos11 to pos14 is left free for
                    // it, while the other three slide.
                    if(nIndex == 0){


                        // animate existing cards
                        Tween moveTween = ordered[1].transform.DOMove(pos12, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[2].transform.DOMove(pos13, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[3].transform.DOMove(pos14, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate newcard place to position 11
                        AnimNewCard(pos11, ordered[0]);

                    }else if(nIndex == 1){

                        // animate existing cards
                        Tween moveTween = ordered[0].transform.DOMove(pos11, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[2].transform.DOMove(pos13, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[3].transform.DOMove(pos14, 0.1f).SetEase(Ease.OutCubic);


                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate new card
                        AnimNewCard(pos12, ordered[1]);

                    }else if(nIndex == 2){

                        // animate existing cards
                        Tween moveTween = ordered[0].transform.DOMove(pos11, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[1].transform.DOMove(pos12, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[3].transform.DOMove(pos14, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate new card
                        AnimNewCard(pos13, ordered[2]);

                    }else{

                        // animate existing cards
                        Tween moveTween = ordered[0].transform.DOMove(pos11, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[1].transform.DOMove(pos12, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing cards
                        ordered[2].transform.DOMove(pos13, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate new card
                        AnimNewCard(pos14, ordered[3]);

                    }

                }
            }
            // 5 cards in container
            else if(cardsInBf.Count == 5)
            {

                // delegating to a few others
                if(newCards.Count == 5){

                    // animate existing card
                    AnimNewCard(pos7, ordered[0]);

                    // animate existing card
                    AnimNewCard(pos9, ordered[1]);

                    // animate existing card
                    AnimNewCard(pos3, ordered[2]);

                    // animate existing card
                    AnimNewCard(pos10, ordered[3]);

                    // animate existing card
                    AnimNewCard(pos8, ordered[4]);


                }else if(newCards.Count == 4){

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // Four new cards in five: index 0 keeps the existing card at the right in
                    // pos8.
                    if(nIndex == 0){

                        // animate existing card
                        Tween moveTween = ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos7, ordered[0]);
                        AnimNewCard(pos9, ordered[1]);
                        AnimNewCard(pos3, ordered[2]);
                        AnimNewCard(pos10, ordered[3]);


                    }else{

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos9, ordered[1]);
                        AnimNewCard(pos3, ordered[2]);
                        AnimNewCard(pos10, ordered[3]);
                        AnimNewCard(pos8, ordered[4]);
                    }

                }else if(newCards.Count == 3){

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // Three new cards in five: nIndex 0 treats the two existing cards as leftmost,
                    // 1 as one at each end, and anything else as rightmost.
                    if(nIndex == 0){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos9, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos3, ordered[2]);
                        AnimNewCard(pos10, ordered[3]);
                        AnimNewCard(pos8, ordered[4]);

                    }else if(nIndex == 1){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos9, ordered[1]);
                        AnimNewCard(pos3, ordered[2]);
                        AnimNewCard(pos10, ordered[3]);

                    }else{

                        // animate existing card
                        Tween moveTween = ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos7, ordered[0]);
                        AnimNewCard(pos9, ordered[1]);
                        AnimNewCard(pos3, ordered[2]);

                    }


                }else if(newCards.Count == 2){

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // Two new cards in five: the two new cards fill the adjacent slots starting at
                    // nIndex; the others slide first.
                    if(nIndex == 0){

                        // animate existing card
                        Tween moveTween = ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[2].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos7, ordered[0]);
                        AnimNewCard(pos9, ordered[1]);

                    }else if(nIndex == 1){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos9, ordered[1]);
                        AnimNewCard(pos3, ordered[2]);

                    }else if(nIndex == 2){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos9, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos3, ordered[2]);
                        AnimNewCard(pos10, ordered[3]);

                    }else{

                        // animate existing card
                        Tween moveTween = ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[2].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos7, ordered[0]);
                        AnimNewCard(pos9, ordered[1]);

                    }

                   

                }else{  // only one card to be placed.

                    // get index in ordered array to get handle for current position
                    int nIndex = ordered.ToList().IndexOf(newCards[0]);
                    // One new card in five: the four existing cards slide first, then the new card
                    // snaps into the remaining slot.
                    if(nIndex == 0){

                        // animate existing card
                        Tween moveTween = ordered[1].transform.DOMove(pos9, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[2].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate new card
                        AnimNewCard(pos7, ordered[0]);

                    }else if(nIndex == 1){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[2].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate new card
                        AnimNewCard(pos9, ordered[1]);

                    }else if(nIndex == 2){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos9, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos3, ordered[2]);

                    }else if(nIndex == 3){

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos9, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[2].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[4].transform.DOMove(pos8, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos10, ordered[3]);

                    }else{

                        // animate existing card
                        Tween moveTween = ordered[0].transform.DOMove(pos7, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[1].transform.DOMove(pos9, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[2].transform.DOMove(pos3, 0.1f).SetEase(Ease.OutCubic);

                        // animate existing card
                        ordered[3].transform.DOMove(pos10, 0.1f).SetEase(Ease.OutCubic);

                        yield return moveTween.WaitForCompletion();

                        yield return new WaitForSeconds(preMoveTime);

                        // animate existing cards
                        AnimNewCard(pos8, ordered[4]);

                    }


                }

            }
        }

        // set all pos card active
        if(newCards != null){

            if (all_GameSettings.GameSettings.debug){
                Debug.Log("new cards != null, count: " + newCards.Count);
            }


            // set all pos card to onBf, 
            foreach(GameObject card in newCards){

                // set onBattlefield
                card.GetComponent<match_CardBattlefield>().bfContainer = this;
                // The battlefield reference and onBf flag are set before the card is activated, so
                // scripts that run on activation see it on the field.
                card.GetComponent<match_CardBattlefield>().onBf = true;
                // New cards are expected to be inactive until now; they were positioned while
                // hidden.
                card.SetActive(true);

                Debug.Log("SET TO ACTIVE<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<CARD SET TO ACTIVE>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");

                // check if card has buildUp animation
                if(card.GetComponent<Animator>() != null){

                    // play pop up animation
                    card.GetComponent<Animator>().SetTrigger("BuildUp");

                }else{

                    // Without an Animator there is no BuildUp trigger, so the card is marked not
                    // ready directly.
                    card.GetComponent<match_CardBattlefield>().SetAsNotReady();

                }
            }

            // Finishing the queued action here, after the cards are active, lets the next queued
            // action start only once the placement is visible; PlaceCardsFromLogic passes false to
            // keep the action open.
            if(setActionDone){

                // set action done
                match_GameLogic.GameLogic.ActionDone(ActionController.controller.currentAction, "BfCardContainerCardPlayed:522");
            }
            
        }
    }

    /// <summary>
    /// Turns on the row's own target outline, separate from the UI highlight index set on hover.
    /// </summary>
    public void SetHighlightTarget(bool set){

        targetHighlight.enabled = set;
    }

    // place card from hand to battle field
    private void AnimNewCard(Vector3 endPos, GameObject newCard){

        // set to new pos
        newCard.transform.position = endPos;
    }

    /// <summary>
    /// Only works while a drag is active; each flag links one row to a UI highlight index from 0 to
    /// 3, and more than one can apply in turn.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData){

        // if a card is in drag mode, and we are over a container
        if(all_TouchController.drag == true){

            // handle support card from support player target
            if(match_UiController.controller.showTargetEnemySupport == true && this == match_FieldController.fieldController.enemySupporterLine){

                // set target hovered above supporter
                match_UiController.controller.SetHighlightIndex(0);
            }

            // handle support card from attack player target
            if(match_UiController.controller.showTargetEnemyAttack == true && this == match_FieldController.fieldController.enemyAttackerLine){

                // set target hovered above attacker
                match_UiController.controller.SetHighlightIndex(1);
            }

            // handle attack card from attack player target
            if(match_UiController.controller.showTargetPlayerAttack == true && this == match_FieldController.fieldController.playerAttackerLine){

                // set target hovered above attacker
                match_UiController.controller.SetHighlightIndex(2);
            }

            // handle attack card from supporter player target
            if(match_UiController.controller.showTargetPlayerSupport == true && this == match_FieldController.fieldController.playerSupporterLine){

                // set target hovered above supporter
                match_UiController.controller.SetHighlightIndex(3);
            }
        }
    }

    /// <summary>
    /// Any exit during a drag clears the highlight, even if this row never set it.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData){

        // if a card is in drag mode, and we are over a container
        if(all_TouchController.drag == true){

            // remove target hover highlight
            match_UiController.controller.SetHighlightIndex(-1);
        }
    }

}
