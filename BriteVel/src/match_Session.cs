/*
 * Keeps one player's match state around a Session object (health, quantum, deck and graveyard)
 * together with the card GameObjects that stand for it. The query methods ask Session for Card
 * data and map each Card to its match_Card component through the card manager's instance IDs.
 * PrepareDeck builds the deck, subscribes to the state machine's turn and phase events and starts
 * the opening deal. PerformMulligan returns the chosen cards, and the redraw in PrepareHand then
 * lays out the hand and starts the match. Draws, discards and quantum changes update
 * listOfCardsInHand and the UI controller, and at set points they advance the game phase.
 * SetSessionOwner must run before PrepareDeck, and SetUpHandContainer before any hand layout,
 * because both later steps read the fields those calls fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using NorriFen;
using ExitGames.Client.Photon;

/// <summary>
/// This class will handle playersession cards. This handles shuffiling, drawing or returning card from battlefield/hand via skill or hand to the deck
/// </summary>
public class match_Session : MonoBehaviour
{
	#region PlayerSession stuff
	public int maxHealth;
	public Session session = new Session();
    /// <summary>
    /// The setter writes to Session first and clamps afterwards, so a value of 12 is stored and
    /// then replaced by 10. Values of 10 or less pass unchanged, and nothing here raises a low or
    /// negative value. The OwnNumberOfQuantum skill check and the redraw of the unlocked slots run
    /// only after the clamp, so both see the capped maximum together with the current quantum.
    /// </summary>
    public int maxQuantum
    {
        get { return session.GetMaxQuantum(); }
        set
        {
            session.SetMaxQuantum(value);
            if (session.GetMaxQuantum() > 10)
            {
                session.SetMaxQuantum(10);
            }
            all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.OwnNumberOfQuantum, null, -999, null);
            UnlockQuanta(this.sessionOwner, session.GetMaxQuantum(), session.GetQuantum());
        }
    }
    /// <summary>
    /// Unlike maxQuantum, this setter stores the value with no range check. It then has every hand
    /// card re-run CheckQuantum against the new value before the counters are redrawn. Both
    /// branches pass sessionOwner to UpdateQuanta, which picks the player or enemy display by
    /// itself, so only the numeric counter call differs between the two sides.
    /// </summary>
    public int quantum
    {
        get { return session.GetQuantum(); }
        set
        {
            session.SetQuantum(value); 
            UpdateCardHandQuantum();
            if (this.sessionOwner == all_PlayerController.localPlayer)
            {
                Camera.main.GetComponent<match_UiController>().UpdatePlayerQuantum();
                UpdateQuanta(this.sessionOwner, value);
            }
            else
            {
                Camera.main.GetComponent<match_UiController>().UpdateOpponentQuantum();
                UpdateQuanta(this.sessionOwner, value);
            }

        }
    }
    /// <summary>
    /// Set from outside through SetCurrentSelectedCard and cleared on every turn change. It may
    /// hold a hand card or a battlefield card, and the two typed getters tell these apart.
    /// </summary>
    private GameObject currentSelectedCard;
    /// <summary>
    /// Only stored and returned, through SetCurrentSelectedSkill and GetCurrentSelectedSkill.
    /// </summary>
    private all_Skill currentSelectedSkill;
	/// <summary>
	/// Container object made in PrepareDeck; Mulligan parents each replacement card under it.
	/// </summary>
	private GameObject deckObject;
    /// <summary>
    /// The player this session belongs to. It is set through SetSessionOwner and compared with the
    /// global local and opponent players throughout, to choose which UI side to update.
    /// </summary>
    private all_Player sessionOwner;

    /// <summary>
    /// The hand layout fields below are filled by SetUpHandContainer, and the layout coroutines
    /// read them. Running a layout before that call leaves center, width and row position at their
    /// zero defaults.
    /// </summary>
    public GameObject handContainer;
    public GameObject cardHand;
    private float center;
    private float yPos;
    private float zPos;
    private float handwidth;
    private float cardWitdh;
    private int maxCarsdHandNoStack;
    public bool FactionSwitching;
    public match_CardHand objectToFactionCard;
    public GameObject factionCard1;
    public GameObject factionCard2;
    public GameObject selectedfactionCard;
    public float testOffset;

	/// <summary>
	/// Health is clamped at 0 on write. Below 6, the owner's health text pulses. Every write
	/// after the Start phase and outside EndGame triggers the HP win check, so even setting the
	/// same value can end the match; the starting health of both players is set in Start.
	/// </summary>
	private int playerHealth{
        get { return session.GetHealth();  }
		set {
			 
            session.SetHealth(value);
            // The raw value reaches Session before the clamp. A write of -3 is stored as -3 and
            // then corrected to 0 before any UI update or win check reads it.
            if (session.GetHealth() < 0) { session.SetHealth(0); }
			if(this.sessionOwner == all_PlayerController.localPlayer)
            {
				Camera.main.GetComponent<match_UiController>().UpdatePlayersHealthValue(session.GetHealth());
            }else {
				Camera.main.GetComponent<match_UiController>().UpdateEnemysHealthValue(session.GetHealth());
            }

			// Any health from 0 to 5 starts the pulse, and nothing in this setter stops it when
			// health climbs back to 6 or more.
			if (session.GetHealth() < 6)
            {
				if (this.sessionOwner == all_PlayerController.opponentPlayer) {
					Camera.main.GetComponent<match_UiController> ().enemyHealthValue.GetComponent<all_GameObjectUtils> ().StartColorPingPongText ();
				} else {
					Camera.main.GetComponent<match_UiController> ().playerHealthValue.GetComponent<all_GameObjectUtils> ().StartColorPingPongText ();
				}
            }

            // The check relies on the GameStates ordering, in which every phase after Start
            // compares greater.
            if (match_GameStateMachine.currentGameState > GameStates.Start && match_GameStateMachine.currentGameState != GameStates.EndGame) {
                match_GameLogic.GameLogic.CheckWinningConditions(WinningCondition.HP);
            }
        }
	}

	#endregion
	
	#region Card Stuff methods

	public void PutToGraveyard(Card card)
	{
        session.PutToGraveyard(card);
    }
	/// <summary>
	/// Every component query below goes through here: it looks up the scene object the card manager
	/// registered under the Card's instance ID and returns that object's match_Card.
	/// </summary>
	public match_Card GetCardComponent(Card card)
	{
		GameObject cardobj = all_CardManager.Cardmanager.GetCardObjectByInstanceID (card.gameObjectInstanceID);
		return cardobj.GetComponent<match_Card> ();
	}

    /// <summary>
    /// The hand in on-screen order. ResetProperCardPosition writes each card's list index as its
    /// position, and the layout coroutines place cards by index.
    /// </summary>
    public List<match_CardHand> listOfCardsInHand = new List<match_CardHand>();

    /// <summary>
    /// Every add or remove renumbers the whole hand through ResetProperCardPosition. Adding a card
    /// that is already present stores it twice. Removing a card that is not present changes
    /// nothing, but the hand is still renumbered.
    /// </summary>
    public void AddRemoveCard(match_CardHand card, bool add = true)
    {
        if (add)
        {
            listOfCardsInHand.Add(card);
        }
        else
        {
            listOfCardsInHand.Remove(card);
        }
        ResetProperCardPosition();
    }

    private List<match_Card> queryResultCard = new List<match_Card>();
    /// <summary>
    /// Results are written, after a clear, to a list that belongs to the session. The same list
    /// object is returned on every call.
    /// </summary>
    public List<match_Card> GetCardsFromGraveyard(Card.CardType cardType, Card.Equality equality, Card.FilterTypes filterType, int value)
    {
        queryResultCard.Clear();
        var list = session.GetCardsFromGraveyard(cardType,equality,filterType,value);

        foreach (Card card in list)
        {
            queryResultCard.Add(GetCardComponent(card));
        }

        return queryResultCard;
    }
	public match_Card GetCardFromGraveyard(Card.CardType cardType, Card.Equality equality, Card.FilterTypes filterType, int value)
	{
		Card card = session.GetCardFromGraveyard(cardType, equality, filterType, value);
		return GetCardComponent(card);
	}

    // General Query stuff
    List<match_CardHand> queryResultCardHand = new List<match_CardHand>(); 
	/// <summary>
	/// queryResultCardHand is shared by the spell, deck, race, ShowNextCardsFromDeck and GetDeck
	/// queries. Each of them clears it first, so calling any one empties and refills a list that an
	/// earlier caller may still hold. queryResultCardBattlefield is reused the same way by the
	/// battlefield graveyard query.
	/// </summary>
	List<match_CardBattlefield> queryResultCardBattlefield = new List<match_CardBattlefield>(); 
	public List<match_CardHand> GetCardsSpellCardFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
    {
        queryResultCardHand.Clear();
        var list = session.GetSpellCardsFromGraveyard(equality, filterType, value);

        foreach (Card card in list)
        {
            // The explicit cast throws InvalidCastException if the card's component is a
            // match_Card that is not a match_CardHand.
            queryResultCardHand.Add((match_CardHand)GetCardComponent(card));
        }

        return queryResultCardHand;
    }
    /// <summary>
    /// Single-result form of the spell query; whatever Session returns goes straight into
    /// GetCardComponent and the same cast.
    /// </summary>
    public match_CardHand GetCardFirstSpellCardFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
    {
        Card card = session.GetFirstSpellCardFromGraveyard( equality, filterType, value);
        
        return (match_CardHand)GetCardComponent(card);
    }

    /// <summary>
    /// Same pattern as the spell query, with battlefield components cast to match_CardBattlefield
    /// and collected in their own reused list.
    /// </summary>
    public List<match_CardBattlefield> GetCardBattlefieldCardsFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
	{
		queryResultCardBattlefield.Clear();
		var list = session.GetBattlefieldCardsFromGraveyard(equality, filterType, value);

		foreach (Card card in list)
		{
			queryResultCardBattlefield.Add((match_CardBattlefield)GetCardComponent(card));
		}

		return queryResultCardBattlefield;
	}
	public match_CardBattlefield GetCardFirstBattlefieldCardFromGraveyard(Card.Equality equality, Card.FilterTypes filterType, int value)
	{
		Card card = session.GetFirstBattlefieldCardFromGraveyard( equality, filterType, value);

		return (match_CardBattlefield)GetCardComponent(card);
	}

	/// <summary>
	/// Deck cards that match the filter, mapped to hand components in the order Session lists them.
	/// </summary>
	public List<match_CardHand> GetCardsFromDeck(Card.Equality equality, Card.FilterTypes filterType, int value)
	{
		queryResultCardHand.Clear();
		var list = session.GetCardsFromDeck(equality, filterType, value);

		foreach (Card card in list)
		{
			queryResultCardHand.Add((match_CardHand)GetCardComponent(card));
		}

		return queryResultCardHand;
	}

	public List<match_CardHand> GetCardsFromDeckByRace(Card.RaceType race)
	{
		queryResultCardHand.Clear();
		var list = session.GetCardsFromDeckByRace(race);

		foreach (Card card in list)
		{
			queryResultCardHand.Add((match_CardHand)GetCardComponent(card));
		}

		return queryResultCardHand;
	}

	public match_CardHand GetCardFirstFromDeckByRace(Card.RaceType race)
	{
		Card card = session.GetFirstCardFromDeckByRace(race);

		return (match_CardHand)GetCardComponent(card);
	}

	public match_CardHand ShowNextCardFromDeck()
	{
		return (match_CardHand)GetCardComponent (session.ShowNextDeckCard());
	}

	/// <summary>
	/// amount is passed straight to Session, and the result reuses the shared hand query list.
	/// </summary>
	public List<match_CardHand> ShowNextCardsFromDeck(int amount)
	{
        queryResultCardHand.Clear();
        var list = session.ShowNextDeckCards(amount);

        foreach (Card card in list)
        {
            queryResultCardHand.Add((match_CardHand)GetCardComponent(card));
        }

        return queryResultCardHand;
	}

    public match_CardHand GetTopCard()
    {
        return (match_CardHand)GetCardComponent(session.GetTopCard());
    }

    /// <summary>
    /// index carries whatever meaning Session gives it; no bounds check is made here.
    /// </summary>
    public match_CardHand GetCardAtIndex(int index)
    {
        return (match_CardHand)GetCardComponent(session.GetCardAtIndex(index));
    }
    public void PutCardAtIndex(int index, Card card)
    {
        session.PutCardAtIndex(index, card);
    }
    public void PutCardOnTopOfDeck(Card card, bool shuffle)
	{
        session.PutCardOnTopOfDeck(card, shuffle);
    }
	public void PutCardsOnTopOfDeck(List<Card> cards, bool shuffle)
	{
        session.PutCardsOnTopOfDeck(cards, shuffle);
    }
	public void PutCardAtDeckEnd(Card card, bool shuffle)
	{
        session.PutCardAtDeckEnd(card, shuffle);
    }
	public void PutCardsAtDeckEnd(List<Card> cards, bool shuffle)
	{
        session.PutCardsAtDeckEnd(cards, shuffle);
    }
    #endregion

    /// <summary>
    /// Must be called before PrepareDeck and before any draw, because those read the owner's name,
    /// ID and components without a null check.
    /// </summary>
    public void SetSessionOwner(all_Player sessionOwner) {
        this.sessionOwner = sessionOwner;
    }

    public all_Player GetSessionOwner() {
        return this.sessionOwner;
    }

	/// <summary>
	/// The max goes first: its setter redraws the unlocked slots using the quantum Session still
	/// holds. The quantum setter then stores the new current value and redraws the counters.
	/// Example: with Session at max 4 and current 0, an update to 5 and 5 first calls
	/// UnlockQuanta(owner, 5, 0) and then UpdateQuanta(owner, 5).
	/// </summary>
	public void PhotonQuantumUpdate (int maxQuantum, int currentQuantum){
		this.maxQuantum = maxQuantum;
        this.quantum = currentQuantum;

	}

	/// <summary>
	/// Goes to Session directly rather than through the maxQuantum property, so the property's cap
	/// of 10 is not applied on this path. It then repeats the property's skill check and slot
	/// unlock. OnTurnChanged calls it with the default of 1 in the local player's energy phase.
	/// </summary>
	public void RiseMaxQuantum(int amount = 1){
        if (all_GameSettings.GameSettings.debug)
        {
            Debug.Log("RiseMaxQuantum from " + sessionOwner.GetUsername());
        }
        session.IncreaseMaxQuantum(amount);
        all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.OwnNumberOfQuantum, null, -999,null);
        UnlockQuanta(this.sessionOwner, session.GetMaxQuantum(), session.GetQuantum());
    }
    /// <summary>
    /// How far the refill goes is decided by Session. Afterwards, the counter and quanta of the
    /// matching side are redrawn. This passes the global local or opponent player rather than
    /// sessionOwner, which selects the same display when the owner is one of those two.
    /// </summary>
    public void RefillQuantum()
    {
        if (all_GameSettings.GameSettings.debug) { Debug.Log("RefillQuantum from " + this.sessionOwner.GetUsername()); }
        session.RefillQuantum();

        if (this.sessionOwner == all_PlayerController.localPlayer)
        {
            Camera.main.GetComponent<match_UiController>().UpdatePlayerQuantum();
            UpdateQuanta(all_PlayerController.localPlayer, session.GetQuantum());
        }
        else
        {
            Camera.main.GetComponent<match_UiController>().UpdateOpponentQuantum();
            UpdateQuanta(all_PlayerController.opponentPlayer, session.GetQuantum());
        }
    }

	public void IncreaseQuantum(int newQuantum = 1){
        // Writes the Session field directly, bypassing the quantum setter. So no upper limit is
        // applied here, and hand cards do not re-run CheckQuantum; callers that need updated card
        // states must call UpdateCardHandQuantum.
        session.currentQuantum = session.currentQuantum + newQuantum;


		if (this.sessionOwner == all_PlayerController.localPlayer) {
			Camera.main.GetComponent<match_UiController> ().UpdatePlayerQuantum ();
			UpdateQuanta (all_PlayerController.localPlayer, session.GetQuantum ());
		} else {
			Camera.main.GetComponent<match_UiController> ().UpdateOpponentQuantum ();
			UpdateQuanta (all_PlayerController.opponentPlayer, session.GetQuantum ());
		}

    }
	public void DecreaseQuantum(int newQuantum = 1){
        // Same direct write as IncreaseQuantum: nothing here stops the value from going below
        // zero, and hand card states are left as they were.
        session.currentQuantum = session.currentQuantum - newQuantum;


        if (all_GameSettings.GameSettings.debug) { Debug.Log("Decrease quantum from " + this.sessionOwner.GetUsername()); }
        if (all_GameSettings.GameSettings.debug) { Debug.Log("Quantum after decreasing: " + session.GetQuantum()); }


		if (this.sessionOwner == all_PlayerController.localPlayer) {
			Camera.main.GetComponent<match_UiController> ().UpdatePlayerQuantum ();
			UpdateQuanta (all_PlayerController.localPlayer, session.GetQuantum());
		} else {
			Camera.main.GetComponent<match_UiController> ().UpdateOpponentQuantum ();
			UpdateQuanta (all_PlayerController.opponentPlayer, session.GetQuantum());
		}
    }
    public int GetMaxQuantum() {
        return session.GetMaxQuantum();
    }
	public int GetQuantum() {
        return session.GetQuantum();
    }
	/// <summary>
	/// Has every hand card compare its cost with the current quantum. It is called by the quantum
	/// setter, by MatchStart and after a discard by the local player.
	/// </summary>
	public void UpdateCardHandQuantum(){
		for (int i = 0; i < listOfCardsInHand.Count; i++)
        {
            listOfCardsInHand[i].CheckQuantum();
        }
	}
    #region Player Session Stuff
	/// <summary>
	/// Health is written first, so its setter fires the UI update and, once the game is past Start,
	/// the win check. maxHealth is set to the same value only after that.
	/// </summary>
	public void SetHealth(int value)
    {		
		playerHealth = value;
        maxHealth = value;
    }
	/// <summary>
	/// Returns the amount healed: the requested value, or 0 when the heal would pass maxHealth, in
	/// which case health is set to the maximum. Example: at 18 of 20, healing 2 gives 20 and
	/// returns 2, while healing 5 also gives 20 but returns 0.
	/// </summary>
	public int IncreaseHealth(int value)
    {
		if (playerHealth + value > maxHealth) { playerHealth = maxHealth; return 0; }
		playerHealth = playerHealth + value;
		return value;
	}
	public void DecreaseHealth(int value, bool cameraShake = true)
    {
		// Each assignment runs the setter, which clamps at 0 and may run the win check. A negative
		// value raises health without the maxHealth cap that IncreaseHealth applies. The dark
		// background comes on for every call, with or without shake.
		playerHealth = playerHealth - value;
        if(playerHealth < 0)
        {
            playerHealth = 0;
        }

        match_UiController.controller.TurnOnDarkBG();

        if (cameraShake){
			// Damage above 5 shakes the camera for one second with strength 0.5, and anything up
			// to 5 uses strength 0.125. So 6 damage gives the strong shake and 5 gives the weak
			// one. The remaining DOTween arguments are vibrato 10, randomness 90 and no snapping.
			if(value >5){
				ShortcutExtensions.DOShakePosition(Camera.main.transform, 1f, 0.5f, 10, 90, false);
			}else{
				ShortcutExtensions.DOShakePosition(Camera.main.transform, 1f, 0.125f, 10, 90, false);
			}
		}
	}
	public int GetHealth()
    {
		return playerHealth;
	}

	/// <summary>
	/// Handler for the state machine's static turn event, subscribed in PrepareDeck. It compares
	/// the new active player with the global local and opponent players rather than with this
	/// session's owner. In EnergyPhase, the local player's turn raises max quantum by one, refills
	/// and advances the phase, while the opponent's turn only advances it.
	/// </summary>
	private void OnTurnChanged(all_Player currentActivePlayer){
		if (currentActivePlayer == all_PlayerController.localPlayer) {
			if (match_GameStateMachine.currentGameState == GameStates.EnergyPhase) {
				RiseMaxQuantum ();
				RefillQuantum ();
				match_GameStateMachine.GamestateMachine.NextPhase ();
			}
		} else if (currentActivePlayer == all_PlayerController.opponentPlayer){
			if (match_GameStateMachine.currentGameState == GameStates.EnergyPhase) {

					match_GameStateMachine.GamestateMachine.NextPhase();
					
				}
		}

        // Runs on every turn change whatever the phase, so a selection made in one turn is dropped
        // when the turn passes.
        SetCurrentSelectedCard(null);
    }

	/// <summary>
	/// Only the session whose owner is active reacts. DrawPhase clears prepareHand, which from then
	/// on lets DrawCardRoutine advance phases. Mulligan shows the mulligan panel and marks every
	/// hand card as in hand. MainPhase turns on raycasts for both sides' faction images.
	/// </summary>
	private void OnGameStateChanged(GameStates currentGameState){
		if (match_GameStateMachine.currentActivePlayer == this.sessionOwner) {
			switch (currentGameState) {
			case GameStates.EnergyPhase:
				break;
			case GameStates.DrawPhase:
                prepareHand = false;
                if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer)
                {
                    // Single player draws locally after 1.5 s. In any other game type only a
                    // DrawCard command is sent, and no card is drawn in this method.
                    Invoke("Delay1stDraw", 1.5f);

                }
                else
                {
                    all_PhotonController.PhotonController.SendCommand(PhotonCommunication.Photon_Command.DrawCard);

                }
                break;
			case GameStates.Mulligan:
				Camera.main.GetComponent<match_UiController>().mulliganScreen.gameObject.transform.GetChild(0).gameObject.SetActive(true);
				match_UiController.controller.infoBar.MulliganPhase();
                PutAllHandCards();
                break;
            case GameStates.MainPhase:
                // The loop is bounded by playerFactionImage, so enemyFactionImage must have at
                // least as many entries.
                for (int i = 0; i < match_UiController.controller.playerFactionImage.Length; i++)
                {
                    match_UiController.controller.enemyFactionImage[i].raycastTarget = true;
                    match_UiController.controller.playerFactionImage[i].raycastTarget = true;
                }
                break;

			}
		}
       
	}

	/// <summary>
	/// Reached only through Invoke by name, so renaming this method means changing the string in
	/// OnGameStateChanged. It draws with sendMessage left at true.
	/// </summary>
	private void Delay1stDraw(){
        StartCoroutine(DrawCardRoutine());
    }

	/// <summary>
	/// Subscribes this session to the static turn and phase events, so it should run once per
	/// session; each extra call adds another pair of handlers. It then builds the deck and starts
	/// the opening deal.
	/// </summary>
	public void PrepareDeck()
    {
		match_GameStateMachine.OnTurnChanged += this.OnTurnChanged;
		match_GameStateMachine.OnGameStateChanged += this.OnGameStateChanged;

		// A new scene object named after the owner. Single-player deck cards and mulligan
		// replacements are parented under it; the networked start hand objects are not.
		GameObject auxContainer = new GameObject();
        auxContainer.name = sessionOwner.GetUsername() + "'s hand";
        // Any game type other than single player takes the networked branch.
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {

			// Here the deck is exactly the card manager's start hand list, put on the deck in list
			// order and not shuffled in this method. startHandObjectIDs must have an entry for
			// each of those cards.
			List<string> startHand = all_CardManager.Cardmanager.startHand;
            foreach (string card in startHand)
            {
                if (all_GameSettings.GameSettings.debug) { Debug.Log("Create new instance of: " + card); }

                GameObject cardo  = all_CardManager.Cardmanager.GetCard(sessionOwner.GetUserID(), card, Card.CardType.HandCard, Card.PlacedType.Invalid, null);
                // The deck holds the start hand's cards put so far, so its count is this card's index.
                cardo.GetComponent<match_Card>().cardObjectID = all_CardManager.Cardmanager.startHandObjectIDs[session.GetDeckCount()];
                session.PutCardOnDeck(cardo.GetComponent<match_CardHand>().card);

            }

			// Both deck counters start at 30 whatever the start hand size.
			Camera.main.GetComponent<match_UiController>().UpdatePlayersDeckNumber(30);

			if (startHand.Count == 4) {
				Camera.main.GetComponent<match_UiController> ().UpdateEnemysDeckNumber (30);
			} else {
                Camera.main.GetComponent<match_UiController> ().UpdateEnemysDeckNumber (30);
			}
		} else {

			// In single player, each dictionary entry maps a card ID to a number of copies, and
			// one object is made per copy; for example, entries of 2 and 1 copies create three
			// objects. A session with a match_AI component takes the AI deck and places its
			// container at x = -100; the other session uses x = 100.
			Dictionary<string, int> dictionarySessionDeck = new Dictionary<string, int>();
			if(GetComponent<match_AI> ()){
				dictionarySessionDeck = all_CardManager.Cardmanager.GetAiSessionDeck ();
				auxContainer.transform.position = new Vector3(-100, 0, 0);
			}else{
				dictionarySessionDeck = all_CardManager.Cardmanager.GetPlayersSessionDeck ();
				auxContainer.transform.position = new Vector3(100, 0, 0);
			}


			foreach (KeyValuePair<string,int> entry in dictionarySessionDeck)
			{
				for (int i = 0; i < entry.Value; i++) {
					GameObject card = all_CardManager.Cardmanager.GetCard(sessionOwner.GetUserID(), entry.Key, Card.CardType.HandCard, Card.PlacedType.Invalid, null);
					card.transform.SetParent (auxContainer.transform);
                    session.PutCardOnDeck(card.GetComponent<match_CardHand>().card);
                }
			}
            // Shuffled once after every copy is in, so the dictionary's grouping of copies does
            // not decide the draw order.
            ShuffleDeck();
		}
		deckObject = auxContainer;

        
        // Paired with FadeInOutMulligan(0), which PrepareHand calls once a mulligan's redraw is
        // done.
        Camera.main.GetComponent<match_UiController>().FadeInOutMulligan(1);
        
        // Over Photon the whole start hand the server dealt is drawn.
        StartCoroutine(PrepareHand(all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer ? session.GetDeckCount() : 4, false));
	}

	/// <summary>
	/// Deals numberOfCardsToDraw cards, each 0.65 s apart. Each draw runs as its own coroutine, so
	/// this loop does not wait for a draw to finish. After a mulligan, it also closes the mulligan
	/// screen, shows whose turn it is, reshuffles, sets up the hand, advances the phase and
	/// starts the match for the active side.
	/// </summary>
	IEnumerator PrepareHand(int numberOfCardsToDraw, bool afterMulligan = false){
		// Example: dealing 4 starts draws at 0.65, 1.3, 1.95 and 2.6 s. The wait comes before each
		// draw, so a count of 0 starts no draw and falls straight through.
		int i = 0;
		while (i < numberOfCardsToDraw) {
			
			yield return new WaitForSeconds (0.65f);
			if (afterMulligan) {
				StartCoroutine (DrawCardRoutine (false, afterMulligan));
			} else {
				StartCoroutine (DrawCardRoutine (false));
			}
			i++;
		}

		// The block below runs only for the redraw that MulliganLogic starts.
		if (afterMulligan) {
			Camera.main.GetComponent<match_UiController>().FadeInOutMulligan(0);

			// The wait after the fade is 0.35 s per card, plus 0.35 s more for a single card. So 1
			// card waits 0.7 s, 2 cards 0.7 s, 3 cards 1.05 s and none 0 s.
			if(numberOfCardsToDraw == 1){
				yield return new WaitForSeconds (0.35f);
			}
			yield return new WaitForSeconds (0.35f*numberOfCardsToDraw);

            // Chooses the turn banner and the info bar text by the active player; if that player
            // is neither global player, no banner is shown.
            if (match_GameStateMachine.currentActivePlayer == all_PlayerController.localPlayer)
            {

                match_UiController.controller.infoBar.PlayerTurn();
                match_UiController.controller.playerTurnOn = ObjPoolManager.Manager.GetObject(ObjectType.FX_UI_YourTurn);

            }
            else if (match_GameStateMachine.currentActivePlayer == all_PlayerController.opponentPlayer)
            {
                match_UiController.controller.infoBar.EnemyTurn();
                match_UiController.controller.AnimateEndTurn(1);

                match_UiController.controller.playerTurnOn = ObjPoolManager.Manager.GetObject(ObjectType.FX_UI_EnemyTurn);
            }




            // Reshuffles after the mulligan, so any cards put back through ReturnCardtoDeck are
            // mixed into the deck.
            ShuffleDeck ();
			Camera.main.GetComponent<match_UiController>().mulliganScreen.gameObject.SetActive(false);
			// The layout fields are filled before NextPhase and before the reposition that uses
			// them. The reposition passes ignoreraycast, so the laid-out cards sit on the Ignore
			// Raycast layer until ReorderHandIE's final pass sets Default.
			SetUpHandContainer ();

			match_GameStateMachine.GamestateMachine.NextPhase ();
			// The string is only logged when debug is on.
			RepositionCardsInHand("session:522", true);
			ResizeHandIE ();
			ResetHandCardColliders ();
			// The player who begins gets the first turn's quantum, against the AI and over Photon alike.
			if (match_GameStateMachine.currentActivePlayer != all_PlayerController.localPlayer) {
				all_PlayerController.opponentPlayer.GetSessionInfo ().MatchStart ();
				match_UiController.controller.UpdateOpponentQuantum();
			} else {
				MatchStart ();
				match_UiController.controller.UpdatePlayerQuantum ();
				match_UiController.controller.ActivateFactionIconEffect();
			}
		}


		// After a deal, only the local player's own session that is still in FirstDrawPhase
		// reaches this step. It waits one second, advances the phase and then marks its hand cards
		// as in mulligan.
		if (match_GameStateMachine.currentGameState == GameStates.FirstDrawPhase && all_PlayerController.localPlayer.GetSessionInfo() == this)
        {
            

            yield return new WaitForSeconds(1f);

            match_GameStateMachine.GamestateMachine.NextPhase();
			SetAllCardInHandtoMulligan (true);
        }

	}
    #endregion


    #region Mulligan logic

	/// <summary>
	/// For each chosen card, a new object with the same card ID is made under the deck container
	/// and queued in listOfCardsToReturn. The old card stops listening, leaves the hand (which
	/// renumbers positions) and plays its return animation, delayed by its index. Queued
	/// replacements reach the Session deck only through ReturnCardtoDeck, one per call. The
	/// returned count tells MulliganLogic how long to wait and how many cards to redraw.
	/// </summary>
	public int Mulligan(List<match_CardHand> cardstoChange){
		
		for (int i = 0; i < cardstoChange.Count; i++)
		{
			GameObject card = all_CardManager.Cardmanager.GetCard(sessionOwner.GetUserID(), cardstoChange[i].card.GetCardID(), Card.CardType.HandCard, Card.PlacedType.Invalid, null);
			card.transform.parent = deckObject.transform;
			listOfCardsToReturn.Add(card.GetComponent<match_CardHand>());
			cardstoChange[i].UnregisterEventHandler();
			AddRemoveCard (cardstoChange[i], false);

			//delay the return deck anim
			cardstoChange[i].gameObject.GetComponent<DrawCardAnim>().ReturnDrawAndDestroy(i);
		}

		return cardstoChange.Count;
	}

    List<match_CardHand> listOfCardsToMulligan = new List<match_CardHand>();
    /// <summary>
    /// FIFO queue of replacement cards waiting for ReturnCardtoDeck.
    /// </summary>
    List<match_CardHand> listOfCardsToReturn = new List<match_CardHand>();
    List<match_CardHand> listOfMulliganToReturn = new List<match_CardHand>();
    /// <summary>
    /// Hand limit: a draw into a full hand is discarded, and ReorderHandIE places at most seven
    /// cards.
    /// </summary>
    public int maxCardsInHand = 7;

    /// <summary>
    /// A speed, not a duration. MoveToHandPos receives it, and ReorderHandIE's scale tween is made
    /// speed-based with it.
    /// </summary>
    public float repositionSpeed = 35f;
    /// <summary>
    /// Durations in seconds for the mulligan and faction layouts. repositionTime is used for cards
    /// already placed, and toHandTime for a newly added card and for ResizeHandIE.
    /// </summary>
    float repositionTime = 0.1f;
	float toHandTime = 0.3f;

	/// <summary>
	/// True during the opening deal, so DrawCardRoutine does not advance phases. OnGameStateChanged
	/// clears it at the first DrawPhase of this session's owner.
	/// </summary>
	bool prepareHand = true;
    public int FactionTimesToUse = 1;

	/// <summary>
	/// Takes the oldest queued replacement and puts it on the Session deck; it does nothing when
	/// the queue is empty.
	/// </summary>
	public void ReturnCardtoDeck()
    {
		if (listOfCardsToReturn.Count > 0) {
			session.PutCardOnDeck (listOfCardsToReturn[0].card);
			listOfCardsToReturn.RemoveAt (0);
		}
    }

    /// <summary>
    /// Kept in ascending baseOrder, so Mulligan returns cards, and numbers their animation delays,
    /// in that order rather than in the order they were picked. Adding the same card twice keeps
    /// both entries.
    /// </summary>
    public void AddCardToMulligan(match_CardHand card)
    {
        listOfCardsToMulligan.Add(card);


		//sorting mechanic

        if (listOfCardsToMulligan.Count > 1)
        {
			listOfCardsToMulligan.Sort(delegate(match_CardHand a, match_CardHand b) { return a.baseOrder.CompareTo(b.baseOrder); });
        }
    }

	/// <summary>
	/// Removes the first matching entry; removing a card that is not in the list changes nothing.
	/// </summary>
	public void RemoveCardToMulligan(match_CardHand card){
        listOfCardsToMulligan.Remove(card);
        if (all_GameSettings.GameSettings.debug) { Debug.Log(listOfCardsToMulligan.Count); }
    }

    /// <summary>
    /// Networked games also send the chosen cards as their Session Card data, in the list's sorted
    /// order. The hand's mulligan and in-hand flags are cleared before MulliganLogic returns any
    /// card.
    /// </summary>
    public void PerformMulligan() {
        // Over Photon the match server takes the cards back and deals their replacements.
        if (all_PhotonController.PhotonController.currentGameType != GameType.SinglePlayer) {
            all_PhotonController.PhotonController.SendCommand(PhotonCommunication.Photon_Command.Mulligan, listOfCardsToMulligan.ConvertAll(mulled => mulled.card));
        }
        SetAllCardInHandtoMulligan(false);
        StartCoroutine(MulliganLogic());
    }  

	IEnumerator MulliganLogic(){

		if (all_GameSettings.GameSettings.debug) { Debug.Log("Mulligan Initiated"); }
		Camera.main.GetComponent<match_UiController>().mulliganScreen.gameObject.transform.GetChild(0).gameObject.SetActive(false);

        int cardsToRedraw = Mulligan(listOfCardsToMulligan);
        // Waits 0.5 s per returned card before redrawing the same number, so 3 cards wait 1.5 s.
        // With no cards chosen there is no wait, and PrepareHand(0, true) still closes the
        // mulligan screen and starts the match.
        yield return new WaitForSeconds (0.5f*cardsToRedraw);

		StartCoroutine(PrepareHand(cardsToRedraw, true));
    }

	/// <summary>
	/// Moves every hand card to layer 0 and sets both its mulligan flag and its in-hand flag to the
	/// given value.
	/// </summary>
	private void SetAllCardInHandtoMulligan(bool value){
		for (int c = 0; c < GetCardsInHand().Count; c++)
        {
			GetCardsInHand () [c].gameObject.layer = 0;

			GetCardsInHand () [c].isInMulligan = value;

			GetCardsInHand () [c].isInHand = value;
		}
	}

	/// <summary>
	/// Resets each hand card's box collider; PrepareHand calls this right after starting the
	/// post-mulligan layout.
	/// </summary>
	private void ResetHandCardColliders(){
		for (int i = 0; i < GetCardsInHand().Count; i++)
		{
			GetCardsInHand()[i].ResetBoxCollider();
		}
	}
    #endregion

    #region Generic Matchsession Stuff
    /// <summary>
    /// Runs the first-turn game logic. If the owner carries match_AI and is the active player, it
    /// then starts the AI; an owner without match_AI needs nothing further. Finally, hand cards
    /// refresh their quantum state.
    /// </summary>
    public void MatchStart () {
		
		match_GameLogic.GameLogic.StartFirstTurn ();
		

		if (!this.sessionOwner.GetComponent<match_AI> ()) {
			
		} else {
			if (match_GameStateMachine.currentActivePlayer == this.sessionOwner) {
				this.sessionOwner.GetComponent<match_AI> ().SessionStarts ();
			}
		}

		UpdateCardHandQuantum();
	}

	public void ShuffleDeck ()
    {
        session.ShuffleDeck();
    }

	public void SessionDone(){
		// For an AI session, the listener is removed and then the whole GameObject is destroyed.
		// For any other owner only this component is destroyed, which leaves the player object in
		// place.
		if(this.sessionOwner.GetComponent<match_AI>()){
			
			this.sessionOwner.GetComponent<match_AI>().UnregisterListener();
			Destroy(this.gameObject);
		}else{
			Destroy(this);
		}
	}

	/// <summary>
	/// Local draw that sends no action message; the overload that takes a card ID is the one fed
	/// from the match server.
	/// </summary>
	public void DrawCard ()
    {
		StartCoroutine(DrawCardRoutine(false));		
	}


	/// <summary>
	/// Registers the card with the manager, then keeps only the last six characters as the card id.
	/// It puts a new card object, under the object id the match server gave it, on top of the deck
	/// and draws it at once. An id shorter than six characters throws.
	/// </summary>
	public void DrawCard(string cardID, int cardObjectID){
		all_CardManager.Cardmanager.AddPlayerCard (cardID);

		if (all_GameSettings.GameSettings.debug) { Debug.Log("Added: " + cardID + " to player hand"); }

		// After this line cardID is six characters long, so the second Substring below yields the
		// same six characters.
		cardID = cardID.Substring(cardID.Length - 6, 6);

		GameObject card = all_CardManager.Cardmanager.GetCard(sessionOwner.GetUserID(), cardID.Substring(cardID.Length -6,6), Card.CardType.HandCard, Card.PlacedType.Invalid, null);
		card.GetComponent<match_Card>().cardObjectID = cardObjectID;

        // Placed on top with shuffle off, then drawn by DrawCardRoutine with its default
        // sendMessage of true.
        PutCardOnTopOfDeck(card.GetComponent<match_CardHand>().card, false);
        StartCoroutine(DrawCardRoutine());		
	}

	/// <summary>
	/// Draws one card and routes it. For the local owner, its own cards are animated into the hand,
	/// or discarded when the hand is full. For the other owner, cards are added to the hand list
	/// directly. An empty deck costs the owner 2 health instead. Once the opening deal is over, the
	/// routine may end by advancing the phase.
	/// </summary>
	IEnumerator DrawCardRoutine(bool sendMessage = true, bool afterMulligan = false){


		if (session.GetDeckCount() > 0) {
            // The object is found by the instance ID of the Card that Session hands out for this
            // draw.
            GameObject card = all_CardManager.Cardmanager.GetCardObjectByInstanceID(session.DrawCard().gameObjectInstanceID);
            if (this.sessionOwner == all_PlayerController.localPlayer) 
			{
                all_SoundController.SoundController.PlayRandomCardDrawSound();
				if (all_PlayerController.localPlayer == card.GetComponent<match_CardHand> ().cardOwner) {
					card.transform.parent = null;

					// Each drawn card starts two units to the right of the object named
					// PlayerDeckText. That object is found by name on every draw, so if it is
					// missing this line throws.
					card.transform.position = GameObject.Find ("PlayerDeckText").transform.position + Vector3.right *2;

                    // On this path the hand count does not yet include the drawn card, so a hand
                    // of 6 still accepts it and a hand of 7 discards it.
                    if (GetHandCount() < maxCardsInHand)
                    {
                        // After the mulligan phase, a card animates in on sorting order 250 and
                        // the routine waits 1.5 s. During the opening deal, it uses the mulligan
                        // animation at order count * 10 + 100 (120 for the third card) and waits 1
                        // s.
                        if (match_GameStateMachine.currentGameState > GameStates.Mulligan)
                        {
							card.GetComponent<match_CardHand> ().SetBaseOrderInLayer (250);
							card.GetComponent<DrawCardAnim> ().AnimDraw ();


                            yield return new WaitForSeconds(1.5f);

						}
						else {
							card.GetComponent<DrawCardAnim> ().AnimDrawMulligan (GetHandCount (), afterMulligan);
							card.GetComponent<match_CardHand> ().SetBaseOrderInLayer (GetHandCount () * 10 + 100);


							yield return new WaitForSeconds (1);
						}
                    }else
                    {
                        // Full hand: a notification is shown, the card plays its discard
                        // animation, and the routine waits 3 s before the phase check.
                        match_UiController.controller.SetNotifyText(69);
                        card.GetComponent<DrawCardAnim>().DiscardDrawnCard(false);

                        yield return new WaitForSeconds(3f);

                    }
				}

				// Only single player logs the draw as an action message, and only for the local
				// owner's draws.
				if (sendMessage) {
					if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer) {
						match_GameLogic.GameLogic.SendActionMessage (this.sessionOwner.GetUsername () + " drew a card.", 101);
					}
				}

            }
            else if(this.sessionOwner.GetComponent<match_OpponentInfo>().GetNumberOfCardsInDeck() > 0)
            {

                print("<color=#ff0000>ENEMY SHOULD DRAW CARD</color>");
                // This branch is gated by the deck count that match_OpponentInfo reports rather
                // than by Session. The DrawCard skill event fires before the hand-size check, so
                // it fires even when the card is then discarded.
                all_SkillController.Skillcontroller.CheckSkillEventType(SkillEventType.DrawCard, card.GetComponent<match_CardHand>(), -999, card.GetComponent<match_CardHand>().cardOwner.GetSessionInfo());


                // Room is judged from match_OpponentInfo's hand count, not from listOfCardsInHand.
                // With room, the card joins the hand list; in single player an opponent draw also
                // informs the game logic and rescales the enemy deck.
                if (this.sessionOwner.GetComponent<match_OpponentInfo>().GetNumberOfCardsInHand() < maxCardsInHand)
				{
                    AddRemoveCard(card.GetComponent<match_CardHand>(), true);

                    if (all_PhotonController.PhotonController.currentGameType == GameType.SinglePlayer && this.sessionOwner == all_PlayerController.opponentPlayer){
                        match_GameLogic.GameLogic.EnemyDrawCard();
						ScaleEnemyDeck ();
					}
                    card.GetComponent<match_CardHand> ().SetDraw ();

                }
				else {
					card.GetComponent<DrawCardAnim>().DiscardDrawnCard(true);
                    yield return new WaitForSeconds(3f);

				}

            }

            // Only the local side's deck counter is refreshed here; in single player,
            // ScaleEnemyDeck covers the opponent.
            if (this.sessionOwner == all_PlayerController.localPlayer)
            {
				Camera.main.GetComponent<match_UiController>().UpdatePlayersDeckNumber(all_PlayerController.localPlayer.GetSessionInfo().GetDeckCount());
            }
        }
		else {
			// Empty deck: the owner's deck object is hidden, a notification and a fatigue effect
			// appear, and 2 damage is dealt through the game logic. So each draw from an empty
			// deck costs 2 health.
			if (this.sessionOwner == all_PlayerController.localPlayer) {
                match_UiController.controller.playerDeckobj.SetActive(false);
                match_UiController.controller.SetNotifyText(70);
                match_GameLogic.GameLogic.DecreaseLocalPlayerHealth(2, false, true);
                ObjPoolManager.Manager.GetObject(ObjectType.FX_Fatigue);
            }
			else {
                match_UiController.controller.enemyDeckobj.SetActive(false);
                match_UiController.controller.SetNotifyText(71);
                match_GameLogic.GameLogic.DecreaseEnemyHealth(2, false, true);
                ObjPoolManager.Manager.GetObject(ObjectType.FX_Fatigue_Up);
            }
        }
		// Phase advance, skipped during the opening deal. For the local owner, a hand above seven
		// does nothing, and any state except EndGame or MainPhase advances after 1 s. In the other
		// branch, the phase advances at once, outside MainPhase, when the active player equals the
		// owner's match_AI component.
		if (!prepareHand) {
			if (this.sessionOwner == all_PlayerController.localPlayer) {
				if (GetHandCount() > maxCardsInHand) {} 				
				else if (match_GameStateMachine.currentGameState != GameStates.EndGame && match_GameStateMachine.currentGameState != GameStates.MainPhase) {

					yield return new WaitForSeconds(1f);

                    match_GameStateMachine.GamestateMachine.NextPhase();

                } 

			}
			else if (match_GameStateMachine.currentActivePlayer == this.sessionOwner.GetComponent<match_AI>() && match_GameStateMachine.currentGameState != GameStates.MainPhase) {
				match_GameStateMachine.GamestateMachine.NextPhase ();

				if (all_GameSettings.GameSettings.debug) { Debug.Log("(AI session) drawcard > next phase"); }
			}
		}

    }


    //is to draw a card, but it was discarded cause lack of room in hand;
    public void ReturnCardToEnemy(GameObject card){
		// Room is judged by match_OpponentInfo's hand count. With room, the card joins this
		// session's hand list and the game logic is told; otherwise the card plays its discard
		// animation.
		if (this.sessionOwner.GetComponent<match_OpponentInfo> ().GetNumberOfCardsInHand() < maxCardsInHand) {
			AddRemoveCard (card.GetComponent<match_CardHand>(), true);
			match_GameLogic.GameLogic.EnemyGetCard ();

		} else {
			card.GetComponent<DrawCardAnim> ().DiscardDrawnCard (true);
		}
	}



	/// <summary>
	/// Rebuilds the shared hand query list from the whole Session deck, replacing the result of any
	/// earlier deck, race or spell query.
	/// </summary>
	public List<match_CardHand> GetDeck(){
        queryResultCardHand.Clear();
        var list = session.GetDeck();

        foreach(Card card in list)
        {
            queryResultCardHand.Add((match_CardHand)GetCardComponent(card)); 
        }


        return queryResultCardHand;
    }

	public int GetDeckCount(){
        return session.GetDeckCount();
    }

    /// <summary>
    /// Discard card from your hand; includes sending the action message when the active player is the AI
    /// </summary>
    /// <param name="handCardObject"> Selected card</param>
	public void DiscardFromHand(GameObject handCardObject, AreaType area = AreaType.None, bool sendMessage = true){
        if (sendMessage)
        {
            // With a Photon room open, no message is sent. Otherwise a message is sent only when
            // the active player carries match_AI.
            if (all_PhotonController.PhotonController.CurrentRoom != null) {
            }else if (match_GameStateMachine.currentActivePlayer.GetComponent<match_AI>())
            {
                match_GameLogic.GameLogic.SendActionMessage(this.sessionOwner.GetUsername() + " discarded a card from hand.", -1);
            }
            

        }
        match_CardHand card = handCardObject.GetComponent<match_CardHand>();

        // Cards with a special skill are taken off the skill controller's event lists before the
        // card's own handlers are removed and it leaves the hand.
        if (card.card.GetCardSkill(Card.CardSkillType.Special) != null) {
            all_SkillController.Skillcontroller.RemoveFromEventSkill(card, SkillEventType.Invalid);
        }
        card.UnregisterEventHandler();
        AddRemoveCard (card, false);
		ResetProperCardPosition ();
        // Only artefacts go to the graveyard here. Each one goes as a new Card, rebuilt from the
        // card's information with the same object ID and card type, so the graveyard entry does
        // not share the hand card's data object.
        if (card.card.isArtefact) {
            Card newCard = new Card();
            newCard.SetupCard(all_CardManager.Cardmanager.GetCardInformation(card.card.GetCardID()), string.Empty, card.card.placedType, Card.CardType.HandCard,true);
            newCard.cardType = card.card.cardType;
            newCard.SetCardObjectID(card.card.GetCardObjectID());
            PutToGraveyard(newCard);
        }



        // When the local player is active, a discard during DiscardPhase plays its sound and ends
        // that phase, and the rest of the hand is laid out again.
        if (match_GameStateMachine.currentActivePlayer == all_PlayerController.PlayerController.GetLocalPlayer()) {
			if (match_GameStateMachine.currentGameState == GameStates.DiscardPhase) {
				all_SoundController.SoundController.PlaySfx(SFX.Discard);
				match_GameStateMachine.GamestateMachine.NextPhase();
			}
            RepositionCardsInHand("called from matchSession afterDiscard");
        }

        // For an active opponent, the opponent's hand display loses one card at the discarded
        // card's position. That position is still the card's old index, because renumbering only
        // touched the cards left in the list.
        if (match_GameStateMachine.currentActivePlayer == all_PlayerController.PlayerController.GetOpponentPlayer()) {
			all_PlayerController.PlayerController.GetOpponentPlayer().GetComponent<match_OpponentInfo>().ReduceNumberOfCardsInHand(1);
			all_PlayerController.PlayerController.GetOpponentPlayer ().GetComponent<match_OpponentInfo> ().RemoveCardtoEnemyHand (card.GetCardPosition (), area);
		}
		if (this.sessionOwner == all_PlayerController.localPlayer) {
			UpdateCardHandQuantum ();
		}

		// Every remaining hand card hides its discard icon, whoever made the discard.
		for (int i = 0; i < listOfCardsInHand.Count; i++)
		{
			listOfCardsInHand[i].HideDiscardIcon();
		}


	// The local player's card dissolves and is destroyed. An opponent card instead plays its use
	// animation in FadeAICard: as a gear card when no area is given, and as a unit card otherwise.
	if (match_GameStateMachine.currentActivePlayer == all_PlayerController.PlayerController.GetLocalPlayer()) {

			handCardObject.GetComponent<match_CardHand> ().DissolveHandCard(0.5f);
			Destroy (handCardObject);
		} else {

		if (area == AreaType.None) {
			StartCoroutine (FadeAICard (handCardObject, true));
		} else {
			StartCoroutine (FadeAICard (handCardObject, false));
		}

		}
	}

	/// <summary>
	/// Waits one second per card the opponent still has to play, plays the use animation, then
	/// dissolves and destroys the card. With cardsToPlay at 2, the card is gone after 2 + 2.5 + 1 =
	/// 5.5 s; a count of 0 or less skips the first wait.
	/// </summary>
	IEnumerator FadeAICard(GameObject card, bool gear = true){

		int delay = all_PlayerController.PlayerController.GetOpponentPlayer ().GetComponent<match_OpponentInfo> ().cardsToPlay;

		if (delay > 0) {
			yield return new WaitForSeconds (1f*delay);
		}

		if (gear) {
			card.GetComponent<match_CardHand> ().OpponentUseGearCard();
		} else {
			card.GetComponent<match_CardHand> ().OpponentUseUnitCard();
		}

		yield return new WaitForSeconds(2.5f);
		card.GetComponent<match_CardHand> ().DissolveHandCard(1f);

		yield return new WaitForSeconds(1f);
		Destroy (card);
	}

	public void DiscardRandomCardInHand(bool forLocalPlayer = false){

		// Random.Range with integers excludes its upper bound, so any index from 0 to count - 1
		// can be picked. The hand must not be empty, because position 0 is still read.
		int id = Random.Range (0, GetHandCount ());

		match_CardHand card = listOfCardsInHand [id];

		// The opponent's card is destroyed at once; any other session's card plays its discard
		// animation and the hand is laid out again. A discard during DrawPhase ends that phase.
		if (all_PlayerController.opponentPlayer.GetSessionInfo () == this) {
			card.UnregisterEventHandler ();
			AddRemoveCard (card, false);
			Destroy (card.gameObject);
		} else {
			card.UnregisterEventHandler ();
			AddRemoveCard (card, false);
			card.GetComponent<DrawCardAnim> ().DiscardCardFromHand (false);
			RepositionCardsInHand("callend from session discardCard");
		}

		if (match_GameStateMachine.currentGameState == GameStates.DrawPhase) {
			match_GameStateMachine.GamestateMachine.NextPhase ();
		}
	}
	#endregion

	#region Deck for Player HandCard layout Management

	/// <summary>
	/// Has an effect only for the local owner, since ReorderHandIE does nothing for other sessions;
	/// addedCard is false here.
	/// </summary>
	public void RepositionCardsInHand(string calledFrom, bool ignoreraycast = false){
		StartCoroutine(ReorderHandIE(false, calledFrom, ignoreraycast));
	}

	/// <summary>
	/// Removing and re-adding moves the card to the end of the hand, so a card at index 1 of four
	/// ends at index 3. The card dissolves and switches to its faction form. AddRemoveCard
	/// renumbers positions at once, and Invoke by name renumbers them again after 1 s.
	/// </summary>
	public void ChangeCardToFactionCard(GameObject handCardObject){
		match_CardHand card = handCardObject.GetComponent<match_CardHand>();
		AddRemoveCard(card, false);
		ResetProperCardPosition();




        handCardObject.GetComponent<match_CardHand>().DissolveHandCard(0.5f);
        handCardObject.GetComponent<match_CardHand>().ChangeRevertFactionCard(0);

        AddRemoveCard(card, true);


        Invoke("ResetProperCardPosition", 1f);
	}
    /// <summary>
    /// Switches the card's form without touching its place in the hand or the layout.
    /// </summary>
    public void ChangeCardToFactionCard(match_CardHand handCard)
    {       
        handCard.ChangeRevertFactionCard(0);
    }

	/// <summary>
	/// Hands of up to four cards use scale 1.25, and larger hands use 1.12.
	/// </summary>
	void SetCardSize(GameObject card)
    {
		if(listOfCardsInHand.Count <=4){
			RectTransform rect = card.GetComponent<RectTransform> ();
			rect.localScale = new Vector3 (1.25f, 1.25f, 1.25f);
		}else{
			RectTransform rect = card.GetComponent<RectTransform> ();
			rect.localScale = new Vector3 (1.12f, 1.12f, 1.12f);
		}

	}

    public void SetCurrentSelectedCard(GameObject newCurrentSelectedCard)
    {
        currentSelectedCard = newCurrentSelectedCard;
    }
	public GameObject GetCurrentSelectedCardObj()
    {
        return currentSelectedCard;
    }

    /// <summary>
    /// Returns null when nothing is selected or when the selected object has no match_CardHand.
    /// </summary>
    public match_CardHand GetCurrentSelectedHandCard()
    {
        if (currentSelectedCard != null && currentSelectedCard.GetComponent<match_CardHand>() != null)
        {
            return currentSelectedCard.GetComponent<match_CardHand>();
        }
        return null;
    }

	public match_CardBattlefield GetCurrentSelectedBattleCard()
    {
		if (currentSelectedCard != null && currentSelectedCard.GetComponent<match_CardBattlefield>() != null)
        {		
			return currentSelectedCard.GetComponent<match_CardBattlefield>();
        }
        return null;
    }

    public void SetCurrentSelectedSkill(all_Skill newSkill)
    {
        currentSelectedSkill = newSkill;
    }
	public all_Skill GetCurrentSelectedSkill()
    {
        return currentSelectedSkill;
    }

	/// <summary>
	/// Returns the live list, not a copy, so changes a caller makes to it skip AddRemoveCard's
	/// renumbering.
	/// </summary>
	public List<match_CardHand> GetCardsInHand(){		
		return listOfCardsInHand;
	}
	public void RemovedHandCard(match_CardHand card){
		AddRemoveCard (card, false);
		RepositionCardsInHand("session:983");
	}

	public int GetHandCount (){
		return listOfCardsInHand.Count;
	}
    #endregion

    /// <summary>
    /// Reads sizes from the hand container's sprite and from the reference card's sprite at child 3
    /// of child 0, so both hierarchies must have those renderers.
    /// </summary>
    public void SetUpHandContainer()
    {
        handContainer = match_UiController.controller.handContainer.gameObject;
        // Example: a container sprite 10 units wide gives handwidth 13, and a card sprite 4 units
        // wide gives cardWitdh 2.2. Then 13 / 2.2 = 5.9, which truncates to 5.
        handwidth = handContainer.GetComponent<SpriteRenderer>().sprite.bounds.size.x*1.3f;

        GameObject card = match_UiController.controller.handCardRef;
        cardWitdh = card.transform.GetChild(0).GetChild(3).GetComponent<SpriteRenderer>().sprite.bounds.size.x*.55f;

        center = handContainer.transform.position.x;
		maxCarsdHandNoStack = (int)(handwidth / cardWitdh);


		// Before the Mulligan state the hand row sits at y = 1; from then on it follows the
		// container's y.
		if(match_GameStateMachine.currentGameState < GameStates.Mulligan){
			yPos = 1f;
		}else{
			yPos = handContainer.transform.position.y;
		}
		zPos = handContainer.transform.position.z;

	}

	/// <summary>
	/// Adds the card unless add is false and marks it drawn. The hand is laid out again only once
	/// the game is past the Mulligan state.
	/// </summary>
	public void AddCardToHandAnim(GameObject newCard, bool add = true){
        if (add)
        {
            AddRemoveCard(newCard.GetComponent<match_CardHand>(), true);
        }

        newCard.GetComponent<match_CardHand>().SetDraw();

        if (match_GameStateMachine.currentGameState > GameStates.Mulligan) {
			StartCoroutine (ReorderHandIE (true, "session:1030"));
		}

	}

	public void ReorderHandFromLogic(bool addedCard, string calledFrom){
		StartCoroutine(ReorderHandIE(addedCard, calledFrom));
	}

    /// <summary>
    /// Local owner only. Lays out the hand, waits for the moved cards to settle, then fixes each
    /// card's sorting order, resting position and flags. A card that is being dragged is not moved.
    /// </summary>
    private IEnumerator ReorderHandIE(bool addedCard, string calledFrom, bool ignoreraycast = false) {
       
        if (all_GameSettings.GameSettings.debug) { Debug.Log("REORDER CARDS IN HAND IE CALLED FROM: " + calledFrom); }
        if (sessionOwner == all_PlayerController.localPlayer)
        {

            if (all_TouchController.TouchController.GetDraggedObject() != null) {
                Debug.Log(all_TouchController.TouchController.GetDraggedObject().name);
            }

            // The number of cards flagged repositionThis is used as a prefix length: the first
            // that many entries are laid out, whatever their own flags.
            int cardsToReorder = 0;
            for (int i = 0; i < listOfCardsInHand.Count; i++)
            {
                if (listOfCardsInHand[i].repositionThis)
                {
                    cardsToReorder++;
                }
            }
            // Every laid-out card except the one whose skill is about to execute stops its
            // artefact animation and undoes any dissolve over 0.5 s.
            for (int i = 0; i < cardsToReorder; i++)
            {
                if (listOfCardsInHand[i].gameObject != all_SkillController.Skillcontroller.selectedSkillGameObjectToExecute)
                {
                    listOfCardsInHand[i].GetComponent<match_CardHand>().StopArtefactAnim();
                                         listOfCardsInHand[i].GetComponent<match_CardHand>().UndoDissolveHandCard(0.5f);
                }
            }
            if (cardsToReorder > 0)
            {

                float gap;
                // gap is the spacing between neighbouring cards. Fewer than four cards are spaced
                // as if there were four, and the gap never exceeds one card width. Example with
                // handwidth 13 and cardWitdh 2: 1 to 3 cards get 13 / 8 = 1.625, 6 cards 13 / 12 =
                // 1.08 and 7 cards 13 / 14 = 0.93.
                if (cardsToReorder <4)
                {
                    gap = handwidth / (cardWitdh * 4);

                }
                else
                {
                    gap = handwidth / (cardWitdh * cardsToReorder);
                }

                if (gap > cardWitdh)
                {
                    gap = cardWitdh;
                }
                // Laid-out cards leave the in-hand state and have their settled flag cleared,
                // which the wait below relies on. With ignoreraycast they move to the Ignore
                // Raycast layer until the final pass.
                for (int i = 0; i < cardsToReorder; i++)
                {
                    listOfCardsInHand[i].isInHand = false;
                    listOfCardsInHand[i].isWaitingTheRestOfHand = false;

                    if (ignoreraycast)
                    {
                        listOfCardsInHand[i].gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
                    }


                }
                // A newly added card is the last laid-out entry; it is renamed and detached from
                // its parent.
                if (addedCard)
                {
                    listOfCardsInHand[cardsToReorder - 1].name = "HandCard";
                    listOfCardsInHand[cardsToReorder - 1].transform.parent = null;
                }

                // Each case places cards at symmetric offsets in gap units, for example -1.5,
                // -0.5, 0.5 and 1.5 for four cards and -3 to 3 for seven. Counts above seven place
                // nothing.
                if (cardsToReorder == 1)
                {
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[0].gameObject)
                    {                        
                        listOfCardsInHand[0].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(center, yPos, zPos),repositionSpeed);
                    }
                }
                else if (cardsToReorder == 2)
                {
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[0].gameObject)
                    {
                        listOfCardsInHand[0].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(center - (gap) / 2, yPos, zPos), repositionSpeed);
                    }

                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[1].gameObject)
                    {
                        listOfCardsInHand[1].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(center + (gap) / 2, yPos, zPos), repositionSpeed);
                    }
                }
                else if (cardsToReorder == 3)
                {
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[0].gameObject)
                    {
                        listOfCardsInHand[0].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap), yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[1].gameObject)
                    {
                        listOfCardsInHand[1].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(center, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[2].gameObject)
                    {
                        listOfCardsInHand[2].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap), yPos, zPos), repositionSpeed);
                    }
                }
                else if (cardsToReorder == 4)
                {
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[0].gameObject)
                    {
                        listOfCardsInHand[0].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 1.5f, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[1].gameObject)
                    {
                        listOfCardsInHand[1].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) / 2, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[2].gameObject)
                    {
                        listOfCardsInHand[2].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) / 2, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[3].gameObject)
                    {
                        listOfCardsInHand[3].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 1.5f, yPos, zPos), repositionSpeed);
                    }
                }
                else if (cardsToReorder == 5)
                {
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[0].gameObject)
                    {
                        listOfCardsInHand[0].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 2, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[1].gameObject)
                    {
                        listOfCardsInHand[1].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 1, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[2].gameObject)
                    {
                        listOfCardsInHand[2].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(center, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[3].gameObject)
                    {
                        listOfCardsInHand[3].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 1, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[4].gameObject)
                    {
                        listOfCardsInHand[4].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 2, yPos, zPos), repositionSpeed);
                    }
                }
                else if (cardsToReorder == 6)
                {
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[0].gameObject)
                    {
                        listOfCardsInHand[0].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 2.5f, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[1].gameObject)
                    {
                        listOfCardsInHand[1].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 1.5f, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[2].gameObject)
                    {
                        listOfCardsInHand[2].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 0.5f, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[3].gameObject)
                    {
                        listOfCardsInHand[3].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 0.5f, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[4].gameObject)
                    {
                        listOfCardsInHand[4].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 1.5f, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[5].gameObject)
                    {
                        listOfCardsInHand[5].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 2.5f, yPos, zPos), repositionSpeed);
                    }
                }
                else if (cardsToReorder == 7)
                {
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[0].gameObject)
                    {
                        listOfCardsInHand[0].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 3, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[1].gameObject)
                    {
                        listOfCardsInHand[1].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 2, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[2].gameObject)
                    {
                        listOfCardsInHand[2].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 - (gap) * 1, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[3].gameObject)
                    {
                        listOfCardsInHand[3].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(center, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[4].gameObject)
                    {
                        listOfCardsInHand[4].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 1, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[5].gameObject)
                    {
                        listOfCardsInHand[5].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 2, yPos, zPos), repositionSpeed);
                    }
                    if (all_TouchController.TouchController.GetDraggedObject() != listOfCardsInHand[6].gameObject)
                    {
                        listOfCardsInHand[6].GetComponent<match_CardHand>().MoveToHandPos(new Vector3(0 + (gap) * 3, yPos, zPos), repositionSpeed);
                    }
                }
            }


            // References to the laid-out cards are cached for the wait below; unused slots stay
            // null and are guarded by the count.
            match_CardHand card0 = null;
            match_CardHand card1 = null;
            match_CardHand card2 = null;
            match_CardHand card3 = null;
            match_CardHand card4 = null;
            match_CardHand card5 = null;
            match_CardHand card6 = null;

            if (cardsToReorder > 0)
            {
                card0 = listOfCardsInHand[0].GetComponent<match_CardHand>();
            }
            if (cardsToReorder > 1)
            {
                card1 = listOfCardsInHand[1].GetComponent<match_CardHand>();

            }
            if (cardsToReorder > 2)
            {
                card2 = listOfCardsInHand[2].GetComponent<match_CardHand>();
            }
            if (cardsToReorder > 3)
            {
                card3 = listOfCardsInHand[3].GetComponent<match_CardHand>();
            }
            if (cardsToReorder > 4)
            {
                card4 = listOfCardsInHand[4].GetComponent<match_CardHand>();
            }
            if (cardsToReorder > 5)
            {
                card5 = listOfCardsInHand[5].GetComponent<match_CardHand>();
            }
            if (cardsToReorder > 6)
            {
                card6 = listOfCardsInHand[6].GetComponent<match_CardHand>();
            }

            // Each laid-out card's first child is scaled to 0.55 at repositionSpeed, and the card
            // being dragged has its tweens killed.
            for (int i = 0; i < cardsToReorder; i++)
            {
                TweenSettingsExtensions.SetSpeedBased(ShortcutExtensions.DOScale(listOfCardsInHand[i].transform.GetChild(0), .55f * Vector3.one, repositionSpeed));
                if (listOfCardsInHand[i] == all_TouchController.objectToDrag)
                {
                    listOfCardsInHand[i].DOKill(false);
                }
            }

            // Yields frame by frame until every laid-out card has set isWaitingTheRestOfHand
            // again, after it was cleared above. The seven cases differ only in how many cards
            // they check.
            if (cardsToReorder == 1)
            {
                while (cardsToReorder > 0 && !card0.isWaitingTheRestOfHand)
                {

                    yield return null;
                }
            }
            else if (cardsToReorder == 2)
            {
                while (cardsToReorder > 0 && !card0.isWaitingTheRestOfHand || cardsToReorder > 1 && !card1.isWaitingTheRestOfHand)
                {

                    yield return null;
                }
            }
            else if (cardsToReorder == 3)
            {
                while (cardsToReorder > 0 && !card0.isWaitingTheRestOfHand || (cardsToReorder > 1 && !card1.isWaitingTheRestOfHand || cardsToReorder > 2 && !card2.isWaitingTheRestOfHand))
                {

                    yield return null;
                }
            }
            else if (cardsToReorder == 4)
            {
                while (cardsToReorder > 0 && !card0.isWaitingTheRestOfHand || (cardsToReorder > 1 && !card1.isWaitingTheRestOfHand || (cardsToReorder > 2 && !card2.isWaitingTheRestOfHand || cardsToReorder > 3 && !card3.isWaitingTheRestOfHand)))
                {

                    yield return null;
                }
            }
            else if (cardsToReorder == 5)
            {
                while (cardsToReorder > 0 && !card0.isWaitingTheRestOfHand || (cardsToReorder > 1 && !card1.isWaitingTheRestOfHand || (cardsToReorder > 2 && !card2.isWaitingTheRestOfHand || (cardsToReorder > 3 && !card3.isWaitingTheRestOfHand || cardsToReorder > 4 && !card4.isWaitingTheRestOfHand))))
                {

                    yield return null;
                }
            }
            else if (cardsToReorder == 6)
            {
                while (cardsToReorder > 0 && !card0.isWaitingTheRestOfHand || (cardsToReorder > 1 && !card1.isWaitingTheRestOfHand || (cardsToReorder > 2 && !card2.isWaitingTheRestOfHand || (cardsToReorder > 3 && !card3.isWaitingTheRestOfHand || (cardsToReorder > 4 && !card4.isWaitingTheRestOfHand || cardsToReorder > 5 && !card5.isWaitingTheRestOfHand)))))
                {

                    yield return null;
                }
            }
            else if (cardsToReorder == 7)
            {
                while (cardsToReorder > 0 && !card0.isWaitingTheRestOfHand || (cardsToReorder > 1 && !card1.isWaitingTheRestOfHand || (cardsToReorder > 2 && !card2.isWaitingTheRestOfHand || (cardsToReorder > 3 && !card3.isWaitingTheRestOfHand || (cardsToReorder > 4 && !card4.isWaitingTheRestOfHand || (cardsToReorder > 5 && !card5.isWaitingTheRestOfHand || cardsToReorder > 6 && !card6.isWaitingTheRestOfHand))))))
                {

                    yield return null;
                }
            }

            // Final pass over the whole hand, not only the laid-out prefix. Every card re-runs
            // CheckQuantum. While something is dragged, the currently selected object gets nothing
            // more. Every other card gets sorting order i * 10 + 30 (30 to 90 for seven cards),
            // and its current spot is stored as its hand position with z lowered by 0.0001 per
            // index. It also goes back to the Default layer and has its flags reset, so the next
            // reorder includes it.
            for (int i = 0; i < listOfCardsInHand.Count; i++)
			{

                listOfCardsInHand[i].CheckQuantum();
                if (all_TouchController.objectToDrag != null)
                {
                    if (all_TouchController.currentSelectObject != listOfCardsInHand[i].gameObject)
                    {
                        listOfCardsInHand[i].CheckQuantum();
                        listOfCardsInHand[i].SetBaseOrderInLayer(i * 10 + 30);
                        Vector3 finalPos = listOfCardsInHand[i].transform.position - (new Vector3(0, 0, 0.0001f)) * i;
                        listOfCardsInHand[i].SetPosInHand(finalPos);
                        listOfCardsInHand[i].detailed = false;
                        listOfCardsInHand[i].isInHand = true;
                        listOfCardsInHand[i].gameObject.layer = LayerMask.NameToLayer("Default");
                        listOfCardsInHand[i].repositionThis = true;
                    }
                }
                else
                {
                    listOfCardsInHand[i].CheckQuantum();
                    listOfCardsInHand[i].SetBaseOrderInLayer(i * 10 + 30);
                    Vector3 finalPos = listOfCardsInHand[i].transform.position - (new Vector3(0, 0, 0.0001f)) * i;
                    listOfCardsInHand[i].SetPosInHand(finalPos);
                    listOfCardsInHand[i].detailed = false;
                    listOfCardsInHand[i].isInHand = true;
                    listOfCardsInHand[i].gameObject.layer = LayerMask.NameToLayer("Default");
                    listOfCardsInHand[i].repositionThis = true;
                }
            }
        }
    }

    /// <summary>
    /// Despite the name, this is a plain method: it starts a scale tween to 1 on each hand card
    /// over toHandTime and returns at once.
    /// </summary>
    void ResizeHandIE()
    {
        for (int i = 0; i < listOfCardsInHand.Count; i++)
        {
            listOfCardsInHand[i].transform.DOScale(Vector3.one, toHandTime);
        }
    }

    /// <summary>
    /// Mulligan layout for one to four cards; other counts leave cards where they are but still get
    /// the final pass. A newly added last card is scaled to 1.5 and moved over toHandTime, and the
    /// others move over repositionTime.
    /// </summary>
    IEnumerator ReorderHandMulliganIE(bool addedCard)
    {
		float size = 1.5f;

		if (sessionOwner == all_PlayerController.localPlayer && listOfCardsInHand.Count > 0) {  



			// Spread 1.65 times wider than the normal hand. With handwidth 13 and cardWitdh 2,
			// four cards are 21.45 / 8 = 2.68 apart and two cards are 5.36 apart.
			float gap = (handwidth*size*1.1f) / (cardWitdh * listOfCardsInHand.Count);

			for (int i = 0; i < listOfCardsInHand.Count; i++)
			{
				listOfCardsInHand [i].isInHand = false;
			}

			if (addedCard) {
				listOfCardsInHand [listOfCardsInHand.Count-1].name = "HandCard";
				listOfCardsInHand [listOfCardsInHand.Count-1].transform.parent = null;
			}

			if (listOfCardsInHand.Count == 1) {




				if (addedCard) {
					listOfCardsInHand [0].transform.DOScale(Vector3.one * size, toHandTime);
					listOfCardsInHand [0].transform.DOMove (new Vector3(center, yPos, zPos), toHandTime);

				} else {
					listOfCardsInHand [0].transform.DOMove (new Vector3(center, yPos, zPos), repositionTime);
				}

			} else if (listOfCardsInHand.Count == 2) {



				listOfCardsInHand [0].transform.DOMove (new Vector3(center - (gap)/2, yPos, zPos), repositionTime);

				if (!addedCard) {
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOMove (new Vector3(center + (gap)/2, yPos, zPos), repositionTime);
				} else {
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOScale(Vector3.one * size, toHandTime);
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOMove (new Vector3(center + (gap)/2, yPos, zPos), toHandTime);
				}
									
			} else if (listOfCardsInHand.Count == 3) {

				listOfCardsInHand [0].transform.DOMove (new Vector3(0 - (gap), yPos, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3(center, yPos, zPos), repositionTime);


				if(!addedCard){
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOMove (new Vector3(0 + (gap), yPos, zPos), repositionTime);
				} else {
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOScale(Vector3.one * size, toHandTime);
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOMove (new Vector3(0 + (gap), yPos, zPos), toHandTime);
				}

		

			} else if (listOfCardsInHand.Count == 4) {
				listOfCardsInHand [0].transform.DOMove (new Vector3(0 - (gap) * 1.5f, yPos, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3(0 - (gap) / 2, yPos, zPos), repositionTime);
				listOfCardsInHand [2].transform.DOMove (new Vector3(0 + (gap) / 2, yPos, zPos), repositionTime);


				if(!addedCard){
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOMove (new Vector3(0 + (gap) * 1.5f, yPos, zPos), repositionTime);
				} else {
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOScale(Vector3.one * size, toHandTime);
					listOfCardsInHand [listOfCardsInHand.Count-1].transform.DOMove (new Vector3(0 + (gap) * 1.5f, yPos, zPos), toHandTime);
				}			

			}

			// Waits toHandTime when a card was added and repositionTime otherwise. It then writes
			// sorting order i * 10 + 20 and stores each position with z lowered by 0.01 per index.
			if (addedCard) {
				yield return new WaitForSeconds (toHandTime);
			} else {
				yield return new WaitForSeconds (repositionTime);
			}

			for (int i = 0; i < listOfCardsInHand.Count; i++)
			{

				listOfCardsInHand [i].GetComponent<match_CardHand> ().SetBaseOrderInLayer (i * 10 + 20);

				Vector3 finalPos = listOfCardsInHand [i].transform.position - (new Vector3(0,0,0.01f))*i;
				listOfCardsInHand [i].GetComponent<match_CardHand> ().SetPosInHand(finalPos);
				listOfCardsInHand[i].isInHand = true;
			}
		}



    }

  

    //Reorder cards in hand and handles to stack / expand those cards widht or order to fit in the container
    public void Faction()
    {
        StartCoroutine(ReorderHandFactionIE());
    }

    /// <summary>
    /// Faction-view layout. Cards are scaled to 1.25 for up to four and 1.15 for more. Up to four
    /// sit in one row at y = 0, while five to seven use two rows: three at y = 3 and the rest at y
    /// = -1. The gap uses the mulligan layout's 1.65 widening, with four as the divisor beyond four
    /// cards, so six cards are 21.45 / 8 = 2.68 apart for handwidth 13 and cardWitdh 2.
    /// </summary>
    IEnumerator ReorderHandFactionIE()
	{
		float size = 1.5f;

		if (all_GameSettings.GameSettings.debug) { Debug.Log("have to stack with " + listOfCardsInHand.Count + " cards"); }

		if (sessionOwner == all_PlayerController.localPlayer && listOfCardsInHand.Count > 0) {  


			float gap;
			if (listOfCardsInHand.Count <= 4) {

				gap = handwidth*size*1.1f / (cardWitdh * listOfCardsInHand.Count);
			}else{
				gap = handwidth*size*1.1f / (cardWitdh * 4);

			}

			float yPosMid = 0;
			float yPostop = 3f;
			float yPosbot = -1f;

			for (int i = 0; i < listOfCardsInHand.Count; i++)
			{
				listOfCardsInHand [i].isInHand = false;

				if (listOfCardsInHand.Count <= 4) {
					listOfCardsInHand[i].transform.DOScale(Vector3.one * (size - 0.25f), repositionTime);
				} else {
					listOfCardsInHand[i].transform.DOScale(Vector3.one * (size - 0.35f), repositionTime);
				}
			}

			if (listOfCardsInHand.Count == 1) {

				listOfCardsInHand [0].transform.DOMove (new Vector3(center, yPosMid, zPos), repositionTime);

			} else if (listOfCardsInHand.Count == 2) {

				listOfCardsInHand [0].transform.DOMove (new Vector3(center - (gap)/2, yPosMid, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3(center + (gap)/2, yPosMid, zPos), repositionTime);
									
			} else if (listOfCardsInHand.Count == 3) {

				listOfCardsInHand [0].transform.DOMove (new Vector3(0 - (gap), yPosMid, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3(center, yPosMid, zPos), repositionTime);
				listOfCardsInHand [2].transform.DOMove (new Vector3(0 + (gap), yPosMid, zPos), toHandTime);		

			} else if (listOfCardsInHand.Count == 4) {
				listOfCardsInHand [0].transform.DOMove (new Vector3(0 - (gap) * 1.5f, yPosMid, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3(0 - (gap) / 2, yPosMid, zPos), repositionTime);
				listOfCardsInHand [2].transform.DOMove (new Vector3(0 + (gap) / 2, yPosMid, zPos), repositionTime);
				listOfCardsInHand [3].transform.DOMove (new Vector3(0 + (gap) * 1.5f, yPosMid, zPos), repositionTime);
							
			} else if (listOfCardsInHand.Count == 5) {
				listOfCardsInHand [0].transform.DOMove (new Vector3(0 - (gap), yPostop, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3( center, yPostop, zPos), repositionTime);
				listOfCardsInHand [2].transform.DOMove (new Vector3(0 + (gap), yPostop, zPos), repositionTime);
				listOfCardsInHand [3].transform.DOMove (new Vector3(center - (gap)/2, yPosbot, zPos), repositionTime);
				listOfCardsInHand [4].transform.DOMove (new Vector3(center + (gap)/2, yPosbot, zPos), repositionTime);				
			}	else if (listOfCardsInHand.Count == 6) {
				listOfCardsInHand [0].transform.DOMove (new Vector3(0 - (gap), yPostop, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3( center, yPostop, zPos), repositionTime);
				listOfCardsInHand [2].transform.DOMove (new Vector3(0 + (gap), yPostop, zPos), repositionTime);
				listOfCardsInHand [3].transform.DOMove (new Vector3(0 - (gap), yPosbot, zPos), repositionTime);
				listOfCardsInHand [4].transform.DOMove (new Vector3(center, yPosbot, zPos), repositionTime);
				listOfCardsInHand [5].transform.DOMove (new Vector3(0 + (gap), yPosbot, zPos), repositionTime);				
			} else if (listOfCardsInHand.Count == 7) {
				listOfCardsInHand [0].transform.DOMove (new Vector3(0 - (gap), yPostop, zPos), repositionTime);
				listOfCardsInHand [1].transform.DOMove (new Vector3(center, yPostop, zPos), repositionTime);
				listOfCardsInHand [2].transform.DOMove (new Vector3(0 + (gap), yPostop, zPos), repositionTime);
				listOfCardsInHand [3].transform.DOMove (new Vector3(0 - (gap) * 1.5f, yPosbot, zPos), repositionTime);
				listOfCardsInHand [4].transform.DOMove (new Vector3(0 - (gap) / 2, yPosbot, zPos), repositionTime);
				listOfCardsInHand [5].transform.DOMove (new Vector3(0 + (gap) / 2, yPosbot, zPos), repositionTime);
				listOfCardsInHand [6].transform.DOMove (new Vector3(0 + (gap) * 1.5f, yPosbot, zPos), repositionTime);
			}


			yield return new WaitForSeconds (repositionTime);
		}

    }

    /// <summary>
    /// Marks every hand card as in hand; OnGameStateChanged runs this when the Mulligan state
    /// begins.
    /// </summary>
    private void PutAllHandCards() {
        for (int i = 0; i < listOfCardsInHand.Count; i++) {
            listOfCardsInHand[i].isInHand = true;
        }
    }

	/// <summary>
	/// Scales the deck object's height by the cards left out of 30, so 15 cards give 0.5. A nonzero
	/// cardToReorder instead gives (30 - cardToReorder) / 30, for example 0.8 for 6, and only while
	/// the height is above 0. An empty deck hides the object whatever the argument.
	/// </summary>
	public void ScaleDeck(int cardToReorder = 0){
		match_UiController.controller.playerDeckobj.SetActive (true);
		if (GetDeckCount() == 0) {

			match_UiController.controller.playerDeckobj.SetActive (false);
		}
		else if(cardToReorder == 0){
			// Dividing by 30f keeps the division in floating point; an integer 30 would round
			// every partial deck down to 0.
			match_UiController.controller.playerDeckobj.transform.localScale = new Vector3 (1, session.GetDeckCount()/30f, 1);
		}else if(match_UiController.controller.playerDeckobj.transform.localScale.y > 0){
			match_UiController.controller.playerDeckobj.transform.localScale = new Vector3 (1, (30 - cardToReorder)/30f, 1);
		}
	}

	/// <summary>
	/// Visibility follows the deck count that match_OpponentInfo reports, while the height uses
	/// this session's Session deck count.
	/// </summary>
	public void ScaleEnemyDeck(){
		match_UiController.controller.enemyDeckobj.SetActive (true);
		if (all_PlayerController.opponentPlayer.GetComponent<match_OpponentInfo> ().GetNumberOfCardsInDeck () == 0) {

			match_UiController.controller.enemyDeckobj.SetActive (false);
		}
		else{
			match_UiController.controller.enemyDeckobj.transform.localScale = new Vector3 (1, session.GetDeckCount()/30f, 1);
		}
	}

	/// <summary>
	/// Picks the quanta display by owner; the enemy display gets an extra true argument.
	/// </summary>
	public void UpdateQuanta (all_Player SessionOwner, int value){
		if (SessionOwner == all_PlayerController.localPlayer) {			
			match_UiController.controller.playerQuanta.UpdateQuantum (value);	

		} else {			
			match_UiController.controller.enemyQuanta.UpdateQuantum (value, true);	
		}
	}

	/// <summary>
	/// value is the maximum to unlock and quantum is the current amount, as both quantum paths pass
	/// them.
	/// </summary>
	private void UnlockQuanta (all_Player SessionOwner, int value, int quantum){
		if (SessionOwner == all_PlayerController.localPlayer) {			
			match_UiController.controller.playerQuanta.UnlockUsableQuantum (value, quantum);	

		} else {			
			match_UiController.controller.enemyQuanta.UnlockUsableQuantum (value, quantum);	

		}
	}

	public void LockQuanta (all_Player SessionOwner, int quantum){
		if (SessionOwner == all_PlayerController.localPlayer) {			
			match_UiController.controller.playerQuanta.LockUsableQuantum (quantum);	

		} else {			
			match_UiController.controller.enemyQuanta.LockUsableQuantum (quantum);	
			
		}
	}



	/// <summary>
	/// Writes each card's list index as its position, so after a call the positions run from 0 to
	/// count - 1.
	/// </summary>
	public void ResetProperCardPosition (){		

		for (int i = 0; i < listOfCardsInHand.Count; i++)
		{
			listOfCardsInHand [i].GetComponent<match_CardHand> ().SetCardPosition (i);
		}
	}
}
