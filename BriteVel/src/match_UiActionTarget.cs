/*
 * Makes a HUD element (health, deck, quanta, hand or faction) act as a drop target and a hover
 * tooltip. Dropping a battlefield card on the enemy health element aims the attack at the
 * opponent, and a double-attack effect is queued first when the card has one. Hovering fetches one
 * description box from the object pool, fills it from localized strings and live session values,
 * and positions it per target. Leaving the element or changing the scene hides the box. The
 * faction element also pauses its animation on hover and opens the faction panel on release once
 * the first draw phase is over.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class match_UiActionTarget : MonoBehaviour
{
    public UiTarget target;
    GameObject descbox;
    string enemyHPTextTitle;
    string playerHPTextTitle;
    string enemyHPText;
    string playerHPText;
    string enemyDeckTextTitle;
    string playerDeckTextTitle;
    string enemyDeckText;
    string playerDeckText;
    string playerQuantaTextTitle;
    string playerQuantaText;
    string enemyFactionText;
    string playerFactionText;
    string enemyHandsTextTitle;
    string enemyHandsText;
    string factionText;

    /// <summary>
    /// Holds at most one pooled box while hovered. Its count is the guard that stops ShowDescBox
    /// from fetching another box every frame.
    /// </summary>
    List<GameObject> cardDescBox = new List<GameObject>();
    bool animating = true;

    Sequence rotateFaction = DOTween.Sequence();
    Sequence fadeFaction   = DOTween.Sequence();

    void Start()
    {
        // Both handlers are static events, so every target in the scene receives every drag end
        // and must check that it was the hit object itself.
        all_TouchController.OnDragEndObj += OnDragEnd;
        all_SceneController.OnSceneWillChange += OnSceneWillChange;
    }

    void OnSceneWillChange()
    {
        // Hides any open box before the scene changes so the pooled instance is not left showing.
        if (cardDescBox.Count > 0)
        {
       
            cardDescBox.Clear();
            descbox.GetComponent<match_UiDescBox>().HideDescBox();
        }
    }

    /// <summary>
    /// Runs for every drag end in the scene. Each check below must pass before anything happens,
    /// and only the EnemyHP target acts on the drop.
    /// </summary>
    void OnDragEnd(GameObject objRayCastResult)
    {
        //make sure skillcontroller.selectedSkillGameobject is null
        if (all_SkillController.Skillcontroller.selectedSkillGameObject == null)
        {
            //make sure we are hovering the right target (action target)
            if (this.gameObject == objRayCastResult)
            {
                // An origin card must already be recorded in game logic before a destination is
                // given to it.
                if (match_GameLogic.GameLogic.actionOrigin != null && match_GameLogic.GameLogic.actionOrigin.cardObj != null)
                {
                    //make sure the card selected is a battlefield card
                    if (all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj() != null &&
                        all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj().GetComponent<match_CardBattlefield>() != null)

                    {
                        // The selected card object is the one that was dragged; its battlefield
                        // component supplies the double-attack flag and the card object ID.
                        GameObject card = all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedCardObj();
                        switch (this.target)
                        {
                            case UiTarget.EnemyHP:
                                Debug.Log("has camo: "+card.GetComponent<match_CardBattlefield>().card.HasCardSkill(NorriFen.Card.CardSkillType.Camouflage));
                                //check for double attack

                                if (card.GetComponent<match_CardBattlefield>().doubleAttack)
                                {
                                    // The extra skill action carries only the attacking card's
                                    // object ID. It is queued before SetDestination runs.
                                    SkillStruct action = new SkillStruct();
                                    action.objectiveObjectID = card.GetComponent<match_CardBattlefield>().card.GetCardObjectID();

                                    ActionController.controller.AddUserAction(new UserAction(ActionTypes.Skill, new ActionParticipant(all_SkillController.Skillcontroller.MakeDoubleAttackFX, action), all_PlayerController.localPlayer.GetUserID(), false), "UiActionTarget:52");
                                }

                                // The opponent player becomes the destination whether or not a
                                // double attack was queued.
                                match_GameLogic.GameLogic.SetDestination(all_PlayerController.opponentPlayer, "match_UIActionTarget:50");
                                break;
                            case UiTarget.EnemyDeck:

                                
                                break;
                            case UiTarget.PlayerHP:

                                
                                break;
                            case UiTarget.PlayerDeck:

                               
                                break;

                            default:
                                break;

                        }
                    }
                }
                   
            }
        
        }
    }

    void OnMouseOver()
    {
        // OnMouseOver fires every frame while hovered. The comparison uses the declared order of
        // GameStates, so only states declared after Mulligan show the tooltip.
        if (match_GameStateMachine.currentGameState > GameStates.Mulligan)
        {
            ShowDescBox();
        }
    }

    void OnMouseEnter()
    {
        // Hovering the player faction pauses its animation. The tint is white when faction uses
        // remain, with a selection sound on the local turn, and clear when none remain.
        if (target == UiTarget.PlayerFaction)
        {
            if (all_PlayerController.localPlayer.GetSessionInfo().FactionTimesToUse > 0)
            {
                match_UiController.controller.StopFactionAnim(Color.white);
                if(match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
                    all_SoundController.SoundController.PlayRandomDeckSelectionSound();
            }
            else
            {
                match_UiController.controller.StopFactionAnim(Color.clear);
            }
        }
    }

    void OnMouseExit()
    {
        if (target == UiTarget.PlayerFaction)
        {
            // The animation restarts only when uses remain, so a spent faction stays in the state
            // set on hover.
            if (all_PlayerController.localPlayer.GetSessionInfo().FactionTimesToUse > 0)
            {
                match_UiController.controller.StartFactionAnim();
            }
        }

        //hide descbox when mouse not over
        if (cardDescBox.Count > 0)
        {
            // Clearing the list lets the next hover fetch a fresh box. descbox still points at the
            // last fetched instance, which is the one that gets hidden.
            cardDescBox.Clear();
            descbox.GetComponent<match_UiDescBox>().HideDescBox();
        }
    }

    void OnMouseUp()
    {
        if(match_GameStateMachine.currentGameState > GameStates.Mulligan)
        {
            if(target == UiTarget.PlayerFaction)
            {
                // The faction panel opens only after the first draw phase, by the same
                // declared-order comparison; the enemy faction shows a notification instead.
                if (match_GameStateMachine.currentGameState > GameStates.FirstDrawPhase)
                    match_UiController.controller.factionScreen.OpenFactionPanel();
            }
            else if(target == UiTarget.EnemyFaction)
            {
                match_UiController.controller.SetNotifyText(72);
            }
        }
    }
    /// <summary>
    /// Rebuilds every tooltip string from the current language and the live health, deck, hand and
    /// quanta values, so the text is current each time a box is shown. English text is used only
    /// when the current language is English; any other language reads the Jp table. The two
    /// branches place values and localized pieces in different orders.
    /// </summary>
    void SetDescText()
    {
        if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
        {
            enemyHPTextTitle = all_LocalizationController.Localizationcontroller.GetEnText(91); 
            playerHPTextTitle = all_LocalizationController.Localizationcontroller.GetEnText(92);
            enemyHPText = all_PlayerController.opponentPlayer.GetSessionInfo().GetHealth() + all_LocalizationController.Localizationcontroller.GetEnText(93);
            playerHPText = all_PlayerController.localPlayer.GetSessionInfo().GetHealth() + all_LocalizationController.Localizationcontroller.GetEnText(93);
            enemyDeckTextTitle = all_LocalizationController.Localizationcontroller.GetEnText(94);
            playerDeckTextTitle = all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() + all_LocalizationController.Localizationcontroller.GetEnText(95);
            enemyDeckText = all_PlayerController.opponentPlayer.GetSessionInfo().GetDeckCount() + all_LocalizationController.Localizationcontroller.GetEnText(96);
            playerDeckText = all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() +all_LocalizationController.Localizationcontroller.GetEnText(96);
            playerQuantaTextTitle = all_LocalizationController.Localizationcontroller.GetEnText(97);
            playerQuantaText = all_PlayerController.localPlayer.GetSessionInfo().GetQuantum() + playerQuantaTextTitle;
            enemyFactionText = all_LocalizationController.Localizationcontroller.GetEnText(91);
            playerFactionText = all_LocalizationController.Localizationcontroller.GetEnText(100);
            enemyHandsTextTitle = all_LocalizationController.Localizationcontroller.GetEnText(98);
            // This English hand text is built inline rather than from the localization table,
            // giving for example "Enemy has 5 cards".
            enemyHandsText = "Enemy has "+all_PlayerController.opponentPlayer.GetSessionInfo().GetHandCount()+" cards";
            factionText = all_LocalizationController.Localizationcontroller.GetEnText(139); 
        }
        else
        {
            enemyHPTextTitle = all_LocalizationController.Localizationcontroller.GetJpText(91);
            playerHPTextTitle = all_LocalizationController.Localizationcontroller.GetJpText(92);
            // The Jp health text puts the localized prefix first and appends a literal HP suffix,
            // giving prefix + 20 + "HP".
            enemyHPText = all_LocalizationController.Localizationcontroller.GetJpText(93) + all_PlayerController.opponentPlayer.GetSessionInfo().GetHealth() + "HP";
            playerHPText = all_LocalizationController.Localizationcontroller.GetJpText(93) + all_PlayerController.localPlayer.GetSessionInfo().GetHealth() + "HP";
            enemyDeckTextTitle = all_LocalizationController.Localizationcontroller.GetJpText(94);
            playerDeckTextTitle = all_LocalizationController.Localizationcontroller.GetJpText(95);
            enemyDeckText = all_LocalizationController.Localizationcontroller.GetJpText(93) + all_PlayerController.opponentPlayer.GetSessionInfo().GetDeckCount() + all_LocalizationController.Localizationcontroller.GetJpText(96);
            playerDeckText = all_LocalizationController.Localizationcontroller.GetJpText(93) + all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount() + all_LocalizationController.Localizationcontroller.GetJpText(96);
            playerQuantaTextTitle = all_LocalizationController.Localizationcontroller.GetJpText(97);
            playerQuantaText = all_LocalizationController.Localizationcontroller.GetJpText(93) + all_PlayerController.localPlayer.GetSessionInfo().GetQuantum() + playerQuantaTextTitle;
            enemyFactionText = all_LocalizationController.Localizationcontroller.GetJpText(91);
            playerFactionText = all_LocalizationController.Localizationcontroller.GetJpText(100);
            enemyHandsTextTitle = all_LocalizationController.Localizationcontroller.GetJpText(98);
            enemyHandsText = all_LocalizationController.Localizationcontroller.GetJpText(99) + all_PlayerController.opponentPlayer.GetSessionInfo().GetHandCount()+all_LocalizationController.Localizationcontroller.GetJpText(96);
            factionText = all_LocalizationController.Localizationcontroller.GetJpText(139);
        }
    }

    void ShowDescBox()
    {
 
        // A box is fetched only when none is held and the session is not finished, so repeated
        // OnMouseOver calls reuse the open box.
        if (cardDescBox.Count <= 0 && !match_GameLogic.GameLogic.sessionDone)
        {
            // The pooled instance is also kept in descbox so the exit and scene-change handlers
            // can hide it.
            descbox = ObjPoolManager.Manager.objectPool.GetInstance((int)ObjectType.DescriptionBox);
            cardDescBox.Add(descbox);
            // Text is set after the box is fetched but before the switch, so every case reads the
            // fresh strings.
            SetDescText();
            // Each case passes this element's position, a per-target size value, 1, a side and the
            // text. A target with no case here keeps the fetched box unshown until the mouse
            // exits.
            switch (target)
            {
                case UiTarget.EnemyHP:

                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 1.9f, 1, BoxPosition.Left, enemyHPText, enemyHPTextTitle);
                    break;

                case UiTarget.EnemyDeck:
                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 2.5f, 1, BoxPosition.Right, enemyDeckText, enemyDeckTextTitle);
                    break;

                case UiTarget.PlayerHP:

                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 1.9f, 1, BoxPosition.Right, playerHPText, playerHPTextTitle);
                    break;

                case UiTarget.PlayerDeck:

                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 2.5f, 1, BoxPosition.Left, playerDeckText, playerDeckTextTitle);
                    break;

                case UiTarget.PlayerQuanta:

                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 1.8f, 1, BoxPosition.Left, playerQuantaText, playerQuantaTextTitle);
                    break;

                case UiTarget.EnemyHands:

                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 1.5f, 1, BoxPosition.Below, enemyHandsText,enemyHandsTextTitle);
                    break;

                case UiTarget.PlayerFaction:

                    // Faction boxes pass an empty title and show only the body text.
                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 1.9f, 1, BoxPosition.Right, factionText, "");
                    break;

                case UiTarget.EnemyFaction:

                    cardDescBox[0].GetComponent<match_UiDescBox>().ShowDescBox(this.gameObject.transform.position, 1.9f, 1, BoxPosition.Left, playerFactionText, "");
                    break;
            }



        }

    }
    
}
