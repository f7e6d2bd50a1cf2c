/*
 * Runs the local player's faction phase as an overlay. OpenFactionPanel checks that it is the
 * local turn, that the state is past Start, that the hand is not empty and that faction uses
 * remain. It then starts the session's faction step, switches the state to FactionPhase, fades in
 * the backdrop, slides the buttons in and disables card colliders. Accept and Cancel each tidy the
 * chosen card in a coroutine and then share EndPhaseIE. EndPhaseIE reverses the UI, repositions
 * the hand and returns the state to MainPhase. factionInProgress ties the end of that chain to the
 * completed fade-out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using NorriFen;
using TezukaProtocol;

public class match_UiFactionPanel : MonoBehaviour {

	private GraphicRaycaster screenBlock;
	private Image backdrop;
	public Button accept_btn;
	public Button cancel_btn;
	public Text factiontext;

	GameObject factionPanel;
	/// <summary>
	/// Set while Accept's or Cancel's coroutine chain runs and cleared only in TurnOffPanel after
	/// the fade-out completes; Cancel does nothing while it is set.
	/// </summary>
	bool factionInProgress = false;

	void Awake()
	{
		// Needs a GraphicRaycaster and an Image on this object and at least one child; child 0 is
		// the panel that the fades show and hide.
		screenBlock = gameObject.GetComponent<GraphicRaycaster>();
		backdrop = gameObject.GetComponent<Image>();
		factionPanel = transform.GetChild(0).gameObject;

		// Reads all_PlayerController.localPlayer, so the local player must exist before this
		// object wakes.
		SetFactiontext();
	}

	public void OpenFactionPanel()
	{
			
		//check for gameStates
		if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer && match_GameStateMachine.currentGameState > GameStates.Start) {

			//check for conditions
			if (all_PlayerController.localPlayer.GetSessionInfo().listOfCardsInHand.Count > 0 && all_PlayerController.localPlayer.GetSessionInfo().FactionTimesToUse > 0) {

				//perform Faction
				match_UiController.controller.CheckPlayerTurnOn();

				all_PlayerController.localPlayer.GetSessionInfo().Faction();
				// Only EndPhaseIE sets the state back, to MainPhase.
				match_GameStateMachine.currentGameState = GameStates.FactionPhase;

				FadeInFactionPanel();
				match_UiController.controller.infoBar.FactionPhase();
				// Accept stays non-interactable until some caller passes true to
				// ActivateAcceptButton.
				ActivateAcceptButton(false);
				AnimateUI ();

				// Card colliders stay off for the whole phase and are re-enabled in EndPhaseIE.
				match_FieldController.fieldController.TurnOnOffBoxColliderAllCards(false);
				}
                else if (all_PlayerController.localPlayer.GetSessionInfo().FactionTimesToUse == 0)
                {
                    match_UiController.controller.SetNotifyText(75);
                }
                else if (all_PlayerController.localPlayer.GetSessionInfo().listOfCardsInHand.Count == 0)
                {
                    match_UiController.controller.SetNotifyText(76);
                }
                else if (match_GameStateMachine.currentActivePlayer != all_PlayerController.localPlayer)
                {
                    match_UiController.controller.SetNotifyText(77);
                }
                else
                {
                    match_UiController.controller.SetNotifyText(78);
                }			
			}
		}

	/// <summary>
	/// Ends the phase like Cancel but also uses up the faction by zeroing FactionTimesToUse.
	/// </summary>
	public void Accept() {
		factionInProgress = true;
		StartCoroutine (FactionCardConfirmIE ());
	}

	public void ActivateAcceptButton(bool active) {
		accept_btn.interactable = active;
	}

	public void Cancel() {
		if (!factionInProgress) {
			factionInProgress = true;
			ActivateAcceptButton (false);
			StartCoroutine (FactionCardCancelIE ());
		}
	}

	void SetFactiontext() {
		string gimmicktext = "Obtain ";
		switch(all_PlayerController.localPlayer.currentFaction)
		{
		case Faction.MinistryOfScience:
			gimmicktext += "Memory Chip: Draw 1 card";
			break;
		case Faction.GearworkRevolution:
			gimmicktext += "Lithium Battery: Add 1 quantum";
			break;
		case Faction.OrderOfTheBurningFeather:
			gimmicktext += "Phoenix Feather: Restore 3 health";
			break;
		case Faction.KingsSyndicate9:
			gimmicktext += "Throwing Knife: Deal 2 damage to target unit";
			break;
		}
		gimmicktext = string.Empty;
		factiontext.text = gimmicktext;
	}

	IEnumerator FactionCardConfirmIE() {
		match_UiController.controller.ReturnFactionIconEffect();
		// With this at zero, later OpenFactionPanel calls fail the FactionTimesToUse > 0 check.
		all_PlayerController.localPlayer.GetSessionInfo().FactionTimesToUse = 0;

		match_UiController.controller.StopFactionAnim(Color.clear);

		// Unlike Cancel, the chosen card is not passed to ChangeRevertFactionCard; only its
		// highlight and oldCardID are reset before the reference is dropped.
		if (all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard != null) {
			all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard.ReturnFactionHighlight();
			all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard.oldCardID = string.Empty;
			all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard = null;
		}

		// Time from a button press to MainPhase is 0.15 s here plus 0.3 s in EndPhaseIE, 0.45 s in
		// all.
		yield return new WaitForSeconds (0.15f);
		StartCoroutine (EndPhaseIE ());
	}

	IEnumerator FactionCardCancelIE() {
		if (all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard != null) {
			all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard.ReturnFactionHighlight();
			all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard.ChangeRevertFactionCard(0);
			all_PlayerController.localPlayer.GetSessionInfo().objectToFactionCard = null;
		}			
		yield return new WaitForSeconds (0.15f);
		StartCoroutine (EndPhaseIE ());
	}

	/// <summary>
	/// The state returns to MainPhase about 0.3 s in, while the one-second backdrop fade, and with
	/// it TurnOffPanel, finishes later.
	/// </summary>
	IEnumerator EndPhaseIE() {
		AnimateUI (false);
		FadeOutFactionPanel ();

		match_FieldController.fieldController.TurnOnOffBoxColliderAllCards (true);
		yield return new WaitForSeconds (0.3f);
		all_PlayerController.localPlayer.GetSessionInfo().RepositionCardsInHand ("called from matchSession after Faction", false);

		match_GameStateMachine.currentGameState = GameStates.MainPhase;
		match_UiController.controller.infoBar.PlayerTurn ();
	}

	void FadeInFactionPanel() {
		// The raycaster is switched on as the fade-in starts and stays on until TurnOffPanel runs
		// at the end of the fade-out.
		screenBlock.enabled = true;
		FadeInOutFaction(0.5f);
	}

	void FadeOutFactionPanel() {
		FadeInOutFaction(0.0f);
	}

	/// <summary>
	/// An endvalue of 0 or below fades out and hides the panel on completion. A value above 0 fades
	/// to that alpha and shows the panel only after the one-second fade, as with 0.5 from
	/// FadeInFactionPanel.
	/// </summary>
	void FadeInOutFaction(float endvalue) {
		if (endvalue <= 0.0f) {
			// DOKill drops a fade in flight without running its OnComplete, so an interrupted
			// fade-in cannot call TurnOnPanel once the fade-out has begun.
			backdrop.DOKill ();
			backdrop.DOFade (endvalue, 1f).OnComplete (TurnOffPanel);
		}
		else {
			backdrop.DOKill ();
			backdrop.DOFade (endvalue, 1f).OnComplete (TurnOnPanel);
		}

	}

	void AnimateUI(bool entrance = true) {
		if (entrance) {
			// Entrance slides both button groups to local y -776 over 0.5 s; the exit branch moves
			// them down to -1300.
			accept_btn.transform.parent.DOLocalMoveY (-776, 0.5f);
			cancel_btn.transform.parent.DOLocalMoveY (-776, 0.5f);
			factiontext.gameObject.SetActive (true);
		} else {
			accept_btn.transform.parent.DOLocalMoveY (-1300, 0.5f);
			cancel_btn.transform.parent.DOLocalMoveY (-1300, 0.5f);
			factiontext.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Runs only when a fade-out completes; clearing factionInProgress here re-arms Cancel.
	/// </summary>
	void TurnOffPanel() {
		factionInProgress = false;
		screenBlock.enabled = false;
		factionPanel.SetActive (false);
	}

	void TurnOnPanel() {
		factionPanel.SetActive (true);
	}

	void SetFactionCards(){
		string cardID = GetFactionCard ();
		if(all_PlayerController.localPlayer.GetSessionInfo().factionCard1 == null)
			all_PlayerController.localPlayer.GetSessionInfo().factionCard1 = all_CardManager.Cardmanager.GetCard (all_PlayerController.localPlayer.GetUserID(), cardID, NorriFen.Card.CardType.HandCard, NorriFen.Card.PlacedType.Invalid, null, true, null);
		if(all_PlayerController.localPlayer.GetSessionInfo().factionCard2 == null)
			all_PlayerController.localPlayer.GetSessionInfo().factionCard2 = all_CardManager.Cardmanager.GetCard (all_PlayerController.localPlayer.GetUserID(), cardID, NorriFen.Card.CardType.HandCard, NorriFen.Card.PlacedType.Invalid, null, true, null);

		all_PlayerController.localPlayer.GetSessionInfo().factionCard1.transform.GetChild(0).localScale = new Vector3(0.55f, 0.55f);
		all_PlayerController.localPlayer.GetSessionInfo().factionCard2.transform.GetChild(0).localScale = new Vector3(0.55f, 0.55f);
		all_PlayerController.localPlayer.GetSessionInfo().factionCard1.transform.GetChild(0).localPosition = Vector3.zero;
		all_PlayerController.localPlayer.GetSessionInfo().factionCard2.transform.GetChild(0).localPosition = Vector3.zero;
		all_PlayerController.localPlayer.GetSessionInfo().factionCard1.GetComponent<match_CardHand> ().cardBackRenderer.gameObject.SetActive (false);
		all_PlayerController.localPlayer.GetSessionInfo().factionCard2.GetComponent<match_CardHand> ().cardBackRenderer.gameObject.SetActive (false);
		all_PlayerController.localPlayer.GetSessionInfo().factionCard1.GetComponent<BoxCollider> ().enabled = false;
		all_PlayerController.localPlayer.GetSessionInfo().factionCard2.GetComponent<BoxCollider> ().enabled = false;
	}

	string GetFactionCard(){
		string cardID = string.Empty;
		switch (all_PlayerController.localPlayer.currentFaction)
		{
		case Faction.MinistryOfScience:
			cardID = "FA0003";
			break;
		case Faction.GearworkRevolution:
			cardID = "FA0004";
			break;
		case Faction.OrderOfTheBurningFeather:
			cardID = "FA0002";
			break;
		case Faction.KingsSyndicate9:
			cardID = "FA0001";
			break;
		default:
			cardID = "FE0093";
			break;
		}
		return cardID;
	}
}
