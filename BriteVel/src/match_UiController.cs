#pragma warning disable 618

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Other classes reach this through the static `controller` property, which is assigned only in
/// Start. Code that runs before Start therefore does not see this instance.
/// </summary>
public class match_UiController : MonoBehaviour
{
/* Materials */
	public Material lineMaterial;
/* Scripts */
	[Header ("Scripts")]
	private CameraShake camShake;
	public Image CurrentTurn;
	public GameObject ingamePauseCanvas;
	public match_GameOverController gameOverController;
	public GameObject discardPhaseCanvas;
	public GameObject enemyCardGrid;
	public GameObject enemyDeck;
	public Image mulliganScreen;
	public match_UiFactionPanel factionScreen;
/* ValueImages */
	public Animator diceController; //Animator of the coin flip animation

	[Header ("Value Images/Texts")]
	//Player1
	public Image playersBGImage;
	public Image playersAvatarImage;
	public Image playersRankImage;
	public Text playerHealthValue;
	public Text playerDeckValue;
	public Text playerNameText;

	//Player2
	public Text enemyHealthValue;
	public Text enemyDeckValue;
	public Text enemysNameText;
	public Image enemyBGImage;
	public Image enemyAvatarImage;
	/// <summary>
	/// Set in SetOpponentInfo to "CardPictures/" followed by the opponent's avatar id.
	/// </summary>
	private string enemyImagePath;
	public Image enemysRankImage;
	public Text playerQuantumValue;
	public Image playerQuantumIcon;
	public Text enemyQuantumValue;
	public Image enemyQuantumIcon;

	/// <summary>
	/// Index 0 receives the faction icon and index 1 the colored sprite, so the array needs at
	/// least two entries; the looping fade sequences tint only index 1.
	/// </summary>
	public Image[] enemyFactionImage;
	public Image[] playerFactionImage;
	public Text enemyFactionText;
	public Text playerFactionText;

/* Notification Text */
	public Text NotifyText;

/* Others */
	[Header("Others")]
	public bool showingDetailed = false;
	public match_UiInfoBar infoBar;
	public match_UiDescCard descCard;

/* Values */

	/*		Player		*/
	public GameObject damageNumber;
	
	//		UI-Element Positions
	public Transform ownDamageSumPosition;
	public Transform enemyDamageSumPosition;

	//		Real Objects
	private GameObject ownDamageSum;
	private GameObject enemyDamageSum;

	//		Current Values
	private int currentOwnDamageSumValue;
	private int currentEnemyDamageSumValue;

/* Targetting */
	[Header("Targets")]
	public GameObject bfTarget;
	public GameObject ownDeckTarget;
	public GameObject rowContainer;
	public bool animatingRows = false;
	public GameObject enemyTargetLayer;
	public GameObject playerTargetLayer;
	/// <summary>
	/// Assigned in Start and never cleared here.
	/// </summary>
	public static  match_UiController controller {get; private set;}
	
/* CardReferences*/
	public Transform handContainer;
	public GameObject handCardRef;
	
	public Transform playerAvatar;
	public Transform enemyAvatar;
	public Transform enemyTarget;
	public Transform playerTarget;
	public GameObject playerDeckobj;
	public GameObject enemyDeckobj;
	public ControlParticleAlpha discardVortex;
	public Image PleaseWait;
	/// <summary>
	/// Each sprite is flashed and then faded out by TurnOnDarkBG.
	/// </summary>
	public SpriteRenderer[] BGDarkness;

	public UserLifeBar playerLifebar;
	public UserLifeBar enemyLifebar;

	public match_QuantumController playerQuanta;
	public match_QuantumController enemyQuanta;

	public Image[] mainBfhighlight;
	public Image[] leftBfhighlight;
	public Image[] rightBfhighlight;
	/// <summary>
	/// Pulse state read by Update: 0 means off, 2 means ready to start a new pulse, and 1 means a
	/// HighlightBfIE pulse is running.
	/// </summary>
	private int highlight = 0; 
	/// <summary>
	/// Selects the same slot in mainBfhighlight, leftBfhighlight and rightBfhighlight, so all three
	/// arrays must be at least this long.
	/// </summary>
	private int highlightindex = 0;
	private bool highlightOn = false;
	/// <summary>
	/// Holds only the left-side fade, which HighlightBfIE waits on; the other two fades last just
	/// as long.
	/// </summary>
	private Tween highlighttween;

	//Card Line
	public bool showActionLine = false;
	/// <summary>
	/// Added on demand by ShowActionLine and destroyed by HideActionLine, so it is null whenever no
	/// line is shown.
	/// </summary>
	LineRenderer actionLine;
	GameObject lineOriginObj;
	/// <summary>
	/// Screen width divided by height, computed once in Awake.
	/// </summary>
	private float Screenratio;

	[Header("FollowTest")]
	public Transform toRotLeft;
	public Transform toRotRight;
	public Transform toRotTop;
	public Transform toRotDown;
	public Transform zero;
	/// <summary>
	/// Set to true the first time the pointer is farther than distanceStart from the dragged card;
	/// this class never sets it back to false.
	/// </summary>
	private bool lerp = false;
	public bool follow = false;
	/// <summary>
	/// The hand card being dragged; OnMouseUp sends it back to the rest rotation and clears it.
	/// </summary>
	private match_CardHand cardFollowing;

	public GameObject targettingMarker;
	public GameObject targettingMarkerSmall;
	public bool showTargetEnemySupport = false;
	public bool showTargetEnemyAttack = false;
	public bool showTargetPlayerSupport = false;
	public bool showTargetPlayerAttack = false;

	[Header("Canvas/Panels/Others")]
	public List<GameObject> interfaceElements = new List<GameObject>();

	/* Tutorialscreen on commands*/
	public GameObject tutorialPanel;
	public GameObject subscriptionPanel;

	/// <summary>
	/// Pooled banner objects; OnTurnChanged takes one from the pool for the new turn and returns
	/// the other side's banner.
	/// </summary>
	public GameObject playerTurnOn;
	public GameObject enemyTurnOn;

	/// <summary>
	/// Infinite loops built in SetFactionAnim. The player loop is paused and resumed by the faction
	/// methods below; the enemy loop is not controlled anywhere in this class.
	/// </summary>
	Sequence fadeFaction;
	Sequence fadeFactionenemy;

	GameObject activateFaction;

	[Header("HealthDamegeAnim")]
	public float damageTimer = 1.0f;
	public List<Tween> damageNumberOwnTweenList = new List<Tween>();
	public List<Tween> damageNumberEnemyTweenList = new List<Tween>();
	private float damageMovingSpeed = 10.0f;
	/// <summary>
	/// Duration in seconds of every battlefield highlight fade.
	/// </summary>
	private float waittime = 1.5f;

	/// <summary>
	/// Pointer-to-card distance, in world units, beyond which the dragged card starts moving and
	/// tilting.
	/// </summary>
	public float distanceStart = 0.5f;
	public float maxAngle = 45f;
	/// <summary>
	/// Lerp fractions applied once per frame, so larger values make the card catch up faster.
	/// </summary>
	public float speed = 0.1f;
	public float rotSpeed = 0.1f;
	/// <summary>
	/// Distance from the camera used when converting the pointer's screen position to a world
	/// position.
	/// </summary>
	public float depth = 10f;
	/// <summary>
	/// Starts as true because the DOTween sequence built in SetFactionAnim plays as soon as it is
	/// created.
	/// </summary>
	private bool factionanimating = true;

	/* Start Methods */
	void Awake()
	{
		camShake = GetComponent<CameraShake>();

		float ratiox = Screen.width;
		float ratioy = Screen.height;
		// Both values are floats before the division, so no integer truncation happens; for
		// example, 1920 / 1080 gives about 1.78.
		Screenratio = ratiox /ratioy;

	}

	/// <summary>
	/// Fades the discard canvas in on the discard phase and out on the main phase; any other state
	/// is ignored.
	/// </summary>
	void OnStateChanged(GameStates currentGameState){
		//Check for discard-state
		if(currentGameState == GameStates.DiscardPhase){
			//Start the affrect Animation
			StartCoroutine(ShowDiscardCanvas());
		}else if(currentGameState == GameStates.MainPhase){
			StartCoroutine(HideDiscardCanvas());
		}
	}

	/// <summary>
	/// On the local player's turn, AnimateEndTurn(0) drains and hides the wait bar; on the
	/// opponent's turn, AnimateEndTurn(1) fills it. The banner of the side whose turn ended goes
	/// back to the pool.
	/// </summary>
	void OnTurnChanged(all_Player currentActivePlayer){
		if(currentActivePlayer == all_PlayerController.PlayerController.GetLocalPlayer()){
			infoBar.PlayerTurn();
			AnimateEndTurn(0.0f);

			// The enemy banner is returned only while it is active; an inactive banner is left
			// alone.
			if(enemyTurnOn != null && enemyTurnOn.activeSelf)
			{ 
				ObjPoolManager.Manager.ReturnObject(enemyTurnOn, ObjectType.FX_UI_EnemyTurn, false); 
			}
			playerTurnOn = ObjPoolManager.Manager.GetObject(ObjectType.FX_UI_YourTurn);
		}else{
			infoBar.EnemyTurn();
			AnimateEndTurn(1.0f);

			CheckPlayerTurnOn();
			enemyTurnOn = ObjPoolManager.Manager.GetObject(ObjectType.FX_UI_EnemyTurn);
		}
	}

	/// <summary>
	/// Returns the "your turn" banner to the pool only while it is active.
	/// </summary>
	public void CheckPlayerTurnOn()
	{
		if (playerTurnOn != null && playerTurnOn.activeSelf)
		{
			ObjPoolManager.Manager.ReturnObject(playerTurnOn, ObjectType.FX_UI_YourTurn, false);
		}
	}
	/// <summary>
	/// Runs on every mouse-up, whatever object was hit. It ends any card drag and removes the
	/// targeting line.
	/// </summary>
	void OnMouseUp(GameObject hit){
		if(cardFollowing != null)
		{
			cardFollowing.LerpToZero(zero.rotation);
			cardFollowing = null;
		}
		follow = false;
		HideActionLine ();
	}

	/// <summary>
	/// Removes the handlers added in Start. Static events keep references to their handlers, so
	/// without this step they would still call into this controller after the scene is gone.
	/// </summary>
	void OnSceneWillChange(){
		match_GameStateMachine.OnGameStateChanged -= OnStateChanged;
		match_GameStateMachine.OnTurnChanged -= OnTurnChanged;
		all_TouchController.OnMouseUp -= OnMouseUp;
		all_SceneController.OnSceneWillChange -= OnSceneWillChange;
	}

	// Use this for initialization
	void Start () {
		// The tutorial panel opens only when showTutorials equals 1.
		if(match_UiTutorialPanel.showTutorials == 1)tutorialPanel.SetActive(true);

		//Set Instance
		controller = this;

		//Clean up on Scene Change after discard cards
		StartCoroutine(HideDiscardCanvas());

		// Subscriptions are made only in Start and undone together in OnSceneWillChange.
		match_GameStateMachine.OnGameStateChanged += OnStateChanged;
		match_GameStateMachine.OnTurnChanged += OnTurnChanged;
		all_TouchController.OnMouseUp += OnMouseUp;
		all_SceneController.OnSceneWillChange += OnSceneWillChange;	

		// Faction sprites are assigned here before SetFactionAnim builds tweens on those images.
		// StartFactionAnim, StopFactionAnim and TurnOnOffFaction need the sequences, so they must
		// not be called before Start.
		SetUpPlayerInfo();
		
		all_SoundController.SoundController.StopMusic();
		all_SoundController.SoundController.PlayBattleMusic();

		SetFactionAnim();
		
	}
	
	// Update is called once per frame
	void Update () {	
		// The card position is always read again from the session's selected card; cardFollowing
		// is used only to restore the rotation on mouse-up.
		if (follow)
		{
			//if current card is not set, get it again (safety-check)
			if(cardFollowing == null)
			{
				cardFollowing = all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard();
			}

			// The pointer is projected to world space at `depth` units from the main camera.
			var vec1 = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth));
			float distance = 0.0f; 
			// With no selected card, reading `.trans` throws and the exception is only logged.
			// `distance` then stays 0, so the branches below treat the pointer as within the
			// threshold.
			try
			{
				distance = Vector3.Distance(vec1, all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.position);
			}
			catch(Exception e)
			{
				Debug.Log(e.Message);
			}
			// With distanceStart 0.5 and the pointer 0.8 units away, following turns on and the
			// card tilts this frame.
			if(distance > distanceStart)
			{
				lerp = true;
			}
			if(lerp && all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard()!=null)
			{
				// Each frame the card covers `speed` of the remaining gap; with speed 0.1 and a
				// gap of 2 units, it moves 0.2.
				all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.position = Vector3.Lerp(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.position, vec1, speed);
			}
			if(distance > distanceStart)
			{
				// Left or right tilt depends on whether the pointer lies left or right of the
				// card. The up or down tilt below compares the pointer's world y with the card's
				// z. One horizontal and one vertical Lerp can both apply in the same frame.
				if(vec1.x < all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.position.x)
				{
					all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation = Quaternion.Lerp(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation, toRotLeft.rotation, rotSpeed);
				}
				if(vec1.x > all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.position.x)
				{
					all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation = Quaternion.Lerp(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation, toRotRight.rotation, rotSpeed);
				}
				if(vec1.y > all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.position.z)
				{
					all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation = Quaternion.Lerp(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation, toRotDown.rotation, rotSpeed);
				}
				if(vec1.y < all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.position.z)
				{
					all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation = Quaternion.Lerp(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation, toRotTop.rotation, rotSpeed);
				}
			}
			else if(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard() != null)
			{
				// Inside the threshold, the card eases back to the rest rotation of `zero`.
				all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation = Quaternion.Lerp(all_PlayerController.localPlayer.GetSessionInfo().GetCurrentSelectedHandCard().trans.rotation, zero.rotation, rotSpeed);
			}
		}

		if (showActionLine)
		{
			Vector3 mousePosition = Input.mousePosition;
			// A z of 10 sets the projection depth. The result is then pinned to z -0.1, matching
			// the start point, which is also shifted 0.1 along negative z.
			mousePosition.z = 10;
			mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
			mousePosition.z = -0.1f;
			
			actionLine.SetPosition (1,mousePosition);	
			actionLine.SetPosition (0,lineOriginObj.transform.position - Vector3.forward*0.1f);		
			targettingMarkerSmall.transform.position = mousePosition;
		}

		// HighlightBfIE sets highlight to 1 at once, so only one pulse runs at a time. When a
		// pulse ends it sets highlight back to 2, and the next frame starts another while
		// highlightOn holds.
		if(highlight == 2 && highlightOn)
		{
			StartCoroutine(HighlightBfIE());
		}
	}

	public void SetHighlightTargetPlayer(bool set)
	{
		playerTargetLayer.SetActive(set);
	}
	public void SetHighlightTargetEnemy(bool set)
	{
		enemyTargetLayer.SetActive(set);
	}

	/// <summary>
	/// Logs a message instead of shaking when no CameraShake was found in Awake.
	/// </summary>
	public void ShakeCamera(ShakeLength duration, ShakeStrength strength)
	{	
	    // Check to see if the camShake Component is attached
        if (camShake != null)
        {
		    camShake.Shake(duration, strength);
        }
        else
        {
            // Failed to get CameraShake Component, error out here.
            Debug.Log("No CameraShake-Component attached!");
        }
	}	

	/// <summary>
	/// Activates the canvas first and then tints its Image to opaque white over 0.7 s.
	/// </summary>
	IEnumerator ShowDiscardCanvas (){
		discardPhaseCanvas.SetActive (true);
		discardPhaseCanvas.GetComponent<Image>().DOColor(Color.white,0.7f);
		yield return null;
	}

	/// <summary>
	/// The fade to transparent lasts 0.7 s, but the canvas is deactivated after 0.5 s, before the
	/// fade finishes.
	/// </summary>
	IEnumerator HideDiscardCanvas(){
		Color transparent = new Color (1f, 1f, 1f, 0f);
		discardPhaseCanvas.GetComponent<Image>().DOColor(transparent,0.7f);
		yield return new WaitForSeconds (0.5f);
		discardPhaseCanvas.SetActive (false);
	}


	/// <summary>
	/// Starts the color ping-pong on the matching health text, then writes the value through the
	/// match_UiController on the main camera rather than this instance. Finally it asks the game
	/// logic to check the HP winning condition.
	/// </summary>
	public void UpdateHealth(all_Player player){
		//sync health value with actual value
		int health = player.GetSessionInfo().GetHealth();
		if(health<10)
		{
			if(player == all_PlayerController.localPlayer )
			{
				Camera.main.GetComponent<match_UiController>().playerHealthValue.GetComponent<all_GameObjectUtils>().StartColorPingPongText ();
			}
			else
			{
				Camera.main.GetComponent<match_UiController>().enemyHealthValue.GetComponent<all_GameObjectUtils>().StartColorPingPongText ();
			}
		}
		else
		{
			if(player == all_PlayerController.localPlayer )
			{
				Camera.main.GetComponent<match_UiController>().playerHealthValue.GetComponent<all_GameObjectUtils>().StartColorPingPongText ();
			}
			else
			{
				Camera.main.GetComponent<match_UiController>().enemyHealthValue.GetComponent<all_GameObjectUtils>().StartColorPingPongText ();
			}
		}

		if (player == all_PlayerController.localPlayer ) 
		{//own healthvalue
			Camera.main.GetComponent<match_UiController>().UpdatePlayersHealthValue(health);
		} else
		{
			Camera.main.GetComponent<match_UiController>().UpdateEnemysHealthValue(health);
		}

		match_GameLogic.GameLogic.CheckWinningConditions(WinningCondition.HP);
	}

		
	public void AnimQuantumIcon(all_Player player)
	{
		StartCoroutine(AnimQuantumIconIE(player));
	}

	/// <summary>
	/// Scales the icon to 1.15 over 0.25 s after a 0.1 s delay, waits for that tween to finish,
	/// then scales back to 1 over 0.25 s, about 0.6 s in all.
	/// </summary>
	IEnumerator AnimQuantumIconIE(all_Player player)
	{
		Image objIcon;
		
		if(player == all_PlayerController.localPlayer )
		{
			objIcon = playerQuantumIcon;
		}
		else
		{
			objIcon = enemyQuantumIcon;
		}

		Tween firstTween = objIcon.transform.DOScale(Vector3.one * 1.15f, 0.25f)
		.SetEase(Ease.OutCubic)
		.SetDelay(0.1f);

		yield return firstTween.WaitForCompletion();

		objIcon.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.Linear);
	}

	/// <summary>
	/// Shows the value as "current/max", for example "3/5".
	/// </summary>
	public void UpdatePlayerQuantum(){
		int currentQuantum = all_PlayerController.localPlayer.GetSessionInfo().GetQuantum();
		int maxQuantum = all_PlayerController.localPlayer.GetSessionInfo().GetMaxQuantum();

		playerQuantumValue.text = currentQuantum.ToString() + "/" + maxQuantum.ToString();
	}



	/// <summary>
	/// The opponent's values come from the match_OpponentInfo component on the opponent's player
	/// object.
	/// </summary>
	public void UpdateOpponentQuantum(){
		int currentQuantum = all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetQuantum();
		int maxQuantum = all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetMaxQuantum();
		
		enemyQuantumValue.text = currentQuantum.ToString() + "/" + maxQuantum.ToString();
	}

	public void ShowGameOverScreen(string text, string winnerID){
		//HUD
		gameOverController.StartGameOverScreen(text, winnerID);
	}

	public void CloseIngamePauseMenu(){
		
		HideElement(ingamePauseCanvas);
	}

	/// <summary>
	/// Acts only on an object that is in interfaceElements, and only on its first entry there. Any
	/// other object is left unchanged and a warning is logged.
	/// </summary>
	public void HideElement(GameObject interfaceElement){
		bool didFindInterfaceElement = false;
		foreach(GameObject currentElement in interfaceElements){
			if(currentElement == interfaceElement){
				currentElement.SetActive(false);
				didFindInterfaceElement = true;
				return;
			}
		}
		if(!didFindInterfaceElement){Debug.LogWarning("Element not found.");}
	}
	public void ShowElement(GameObject interfaceElement){
		bool didFindInterfaceElement = false;
		foreach(GameObject currentElement in interfaceElements){
			if(currentElement == interfaceElement){
				currentElement.SetActive(true);
				didFindInterfaceElement = true;
				return;
			}
		}
		if(!didFindInterfaceElement){Debug.LogWarning("Element not found.");}
	}


	/// <summary>
	/// While a Photon room exists, only the pause menu closes; surrender is sent to the game logic
	/// only when there is no room.
	/// </summary>
	public void SurrenderButton(){
		CloseIngamePauseMenu ();
		if(all_PhotonController.PhotonController.CurrentRoom != null)
		{
			return;
		}
		else //Singleplayer
		{
			match_GameLogic.GameLogic.Surrender(all_PlayerController.localPlayer.GetUserID());
		}
	}

	/// <summary>
	/// The player's rank sprite comes from GetAiRank, using the rank derived from the local user's
	/// points.
	/// </summary>
	private void SetUpPlayerInfo(){
			//player1
			playerNameText.text = "You";
			SetPlayerFaction();
			SetEnemyFaction();

			int rank = all_GameConstants.GameConstants.GetRankFromPoints( all_PlayerController.localPlayer.GetUserPoints());
			playersRankImage.sprite = all_GameConstants.GameConstants.GetAiRank(rank);
	}

	/// <summary>
	/// This overload reads health from the local session; the int overload shows whatever value it
	/// is given.
	/// </summary>
	public void UpdatePlayersHealthValue(){
		int health = all_PlayerController.localPlayer.GetSessionInfo().GetHealth();
		playerHealthValue.text = health.ToString();
	}

	public void UpdatePlayersHealthValue(int health){
		playerHealthValue.text = health.ToString();
	}

	/// <summary>
	/// Shows one digit of health as a sprite: the tens digit when TensValue is true, otherwise the
	/// ones digit. For 47 that is 4 or 7, a negative health shows 0, and 123 gives a tens value of
	/// 12. The sprite name is the Pink_L number path followed by the digit.
	/// </summary>
	private IEnumerator UpdatePlayersHealthValueIE(int health, Image TargetSprite, bool TensValue = false){
		//player1
		int healthToShow = health/10;

		if (health < 0)
		{
			healthToShow = 0;
			health = 0;
		}

		if (TensValue == true)
		{
			healthToShow = health / 10;
		}
		else
		{
			healthToShow = health % 10;
		}
		TargetSprite.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Pink_L) + healthToShow);
		
		// Waits 0.25 s after swapping the sprite; the enemy version waits 0.5 s.
		yield return new WaitForSeconds(0.25f);
		yield return null;
	}

	public void UpdatePlayersDeckNumber(int value){
		playerDeckValue.text = value.ToString ();
	}

	/// <summary>
	/// Maps the local player's faction to a localization id and two sprites loaded from
	/// Resources/Faction. A faction outside the four cases leaves id 0 and null sprites. English
	/// uses the English text and font; any other language uses the Japanese text and font.
	/// </summary>
	private void SetPlayerFaction()
	{
		Sprite icon = null;
		Sprite colored = null;

		int element = 0;

		switch(all_PlayerController.localPlayer.currentFaction)
		{
			case Faction.MinistryOfScience:
			{
				element = 81;
				icon = (Sprite)Resources.Load("Faction/factionIcon1", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction1Colored", typeof(Sprite));
				break;
			}
			case Faction.GearworkRevolution:
			{
				element = 83;
				icon = (Sprite)Resources.Load("Faction/factionIcon2", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction2Colored", typeof(Sprite));
				break;
			}
			case Faction.OrderOfTheBurningFeather:
			{
				element = 82;
				icon = (Sprite)Resources.Load("Faction/factionIcon3", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction3Colored", typeof(Sprite));
				break;
			}
			case Faction.KingsSyndicate9:
			{
				element = 80;
				icon = (Sprite)Resources.Load("Faction/factionIcon4", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction4Colored", typeof(Sprite));
				break;
			}
		}

		if(all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
		{
			playerFactionText.text = all_LocalizationController.Localizationcontroller.GetEnText(element);
			playerFactionText.font = match_UiDeck.UiDeckController.englishFont;
		}
		else
		{
			playerFactionText.text = all_LocalizationController.Localizationcontroller.GetJpText(element);
			playerFactionText.font = match_UiDeck.UiDeckController.japaneseFont;
		}

		playerFactionImage[0].sprite = icon;
		playerFactionImage[1].sprite = colored;
	}

	/// <summary>
	/// Same mapping as SetPlayerFaction, but for the enemy faction stored on all_FactionController.
	/// </summary>
	private void SetEnemyFaction()
	{
		Sprite icon = null;
		Sprite colored = null;

		int element = 0;

		switch(all_FactionController.controller.enemyFaction)
		{
			case Faction.MinistryOfScience:
			{
				element = 81;
				icon = (Sprite)Resources.Load("Faction/factionIcon1", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction1Colored", typeof(Sprite));
				break;
			}
			case Faction.GearworkRevolution:
			{
				element = 83;
				icon = (Sprite)Resources.Load("Faction/factionIcon2", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction2Colored", typeof(Sprite));
				break;
			}
			case Faction.OrderOfTheBurningFeather:
			{
				element = 82;
				icon = (Sprite)Resources.Load("Faction/factionIcon3", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction3Colored", typeof(Sprite));
				break;
			}
			case Faction.KingsSyndicate9:
			{
				element = 80;
				icon = (Sprite)Resources.Load("Faction/factionIcon4", typeof(Sprite));
				colored = (Sprite)Resources.Load("Faction/faction4Colored", typeof(Sprite));
				break;
			}
		}

		if(all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
		{
			enemyFactionText.text = all_LocalizationController.Localizationcontroller.GetEnText(element);
			enemyFactionText.font = match_UiDeck.UiDeckController.englishFont;
		}
		else
		{
			enemyFactionText.text = all_LocalizationController.Localizationcontroller.GetJpText(element);
			enemyFactionText.font = match_UiDeck.UiDeckController.japaneseFont;
		}

		enemyFactionImage[0].sprite = icon;
		enemyFactionImage[1].sprite = colored;
	}

	//SkillAnimations from both users
	public void PlaceSkillInOpponentsSkillBar(string userID, int fieldID, string skillCardID){
		all_SoundController.SoundController.PlaySfx(SFX.PlaceSkill, false);
		all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().SetEnemySkill(fieldID);
		
	}

	/// <summary>
	/// The skill is unhidden only while that field is hidden, so repeated calls for an already
	/// shown skill do nothing.
	/// </summary>
	public void UpdateSkillIconIfNew(int fieldID, string skillCardID){
		if(all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().SkillHidden(fieldID))
		{
			all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().UnhideSkill(all_PlayerController.PlayerController.GetOpponentPlayer().GetUserID(), fieldID, skillCardID);
		}
	}

	public void UpdateEnemysDeckNumber(int value)
	{
		enemyDeckValue.text = value.ToString ();
	}

	//Only when own player has direct hp change
	public void AddHealthToPlayer(string userID, int healthPoints){
		// Any userID other than the local player's goes to the opponent. The text is refreshed
		// from the stored value after the increase.
		if(userID == all_PlayerController.localPlayer.GetUserID()){
			all_PlayerController.localPlayer.GetSessionInfo().IncreaseHealth(healthPoints);
			UpdatePlayersHealthValue();
		}else{
			all_PlayerController.opponentPlayer.GetComponent<match_OpponentInfo>().IncreaseHealth(healthPoints);
			UpdateEnemysHealthValue();
		}
	}

	public void UpdateEnemysHealthValue(){
		int health = all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().GetHealth();
		enemyHealthValue.text = health.ToString();
	}

	public void UpdateEnemysHealthValue(int health){
		enemyHealthValue.text = health.ToString();
	}

	/// <summary>
	/// Digit logic matches UpdatePlayersHealthValueIE, with a 0.5 s wait instead of 0.25 s.
	/// </summary>
	private IEnumerator UpdateEnemysHealthValueIE(int health, Image TargetSprite, bool TensValue = false){
		//player2
		int healthToShow = health/10;
		if (health < 0)
		{
			healthToShow = 0;
			health = 0;
		}

		if (TensValue == true)
		{
			healthToShow = health / 10;
		}
		else
		{
			healthToShow = health % 10;
		}

		TargetSprite.sprite = all_SpriteLoader.SpriteLoader.GetSprite("numbers", all_GameConstants.GameConstants.GetNumberPath(NumbersSprite.Pink_L) + healthToShow);

		yield return new WaitForSeconds(0.5f);
		yield return null;
	}

	/// <summary>
	/// The name text is set to a fixed literal rather than taken from the opponent. The rank sprite
	/// and avatar path come from the opponent object.
	/// </summary>
	public void SetOpponentInfo(all_Player opponent){

		enemysNameText.text = "Sophia";		
		int rank = all_GameConstants.GameConstants.GetRankFromPoints( opponent.GetUserPoints());
		enemyImagePath = "CardPictures/" + opponent.GetAvatarID();
		enemysRankImage.sprite = all_GameConstants.GameConstants.GetAiRank(rank);
	}

	/// <summary>
	/// Activates the first numberOfCards children in grid order and hides the rest. For example, 3
	/// with 7 children shows the first 3. Zero or less hides all of them, and a count above the
	/// child total shows all.
	/// </summary>
	public void ShowEnemyCardsInHand(int numberOfCards){
		foreach(Transform child in enemyCardGrid.transform){
			if(numberOfCards>0){
				child.gameObject.SetActive(true);
				numberOfCards--;
			}else{
				child.gameObject.SetActive(false);
			}
		}
	}

	public void RumbleGameObject(GameObject gameObj){
		StartCoroutine(RumbleGameObjectIE(gameObj));
	}

	/// <summary>
	/// Each frame the object jumps to a random offset within 0.3 units of its start. After 0.6 s of
	/// frame time, with a decrease factor of 1, it is put back at the starting local position.
	/// </summary>
	private IEnumerator RumbleGameObjectIE(GameObject gameObj){
		Vector3 startingPos = gameObj.transform.localPosition;
		float shakeTime = 0.6f;
		float tempShakeTime = shakeTime;
		float shakeAmount = 0.3f;
		float shakeDecreaseFactor = 1f;

		while(tempShakeTime>0){
			Vector3 randomVector = UnityEngine.Random.insideUnitSphere * shakeAmount;
			gameObj.transform.localPosition = startingPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
			tempShakeTime -= Time.deltaTime * shakeDecreaseFactor;
			yield return null;
		}
		gameObj.transform.localPosition = startingPos;
		yield return null;
	}

	/// <summary>
	/// Tweening fillAmount to its current value for 0.1 s acts as a short delay. After it, values
	/// above 0.5 fill the bar and the rest drain it and hide the panel.
	/// </summary>
	public void AnimateEndTurn(float endvalue)
	{
		PleaseWait.gameObject.SetActive(true);
		if(endvalue > 0.5f)
		PleaseWait.DOFillAmount(PleaseWait.fillAmount, 0.1f).OnComplete(WaitFillAmount);
		else
		PleaseWait.DOFillAmount(PleaseWait.fillAmount, 0.1f).OnComplete(WaitDrainAmount);
	}


	void WaitFillAmount()
	{
		// Fills the bar from origin 0 to full over 1 s; the panel stays visible.
		PleaseWait.fillOrigin = 0;
		PleaseWait.DOFillAmount(1f, 1.0f);
	}

	void WaitDrainAmount()
	{
		// Drains the bar toward origin 1 over 1 s, then deactivates the panel.
		PleaseWait.fillOrigin = 1;
		PleaseWait.DOFillAmount(0f, 1.0f).OnComplete(TurnOffWaitPanel);
	}

	void TurnOffWaitPanel()
	{
		PleaseWait.gameObject.SetActive(false);
	}

	/// <summary>
	/// A non-negative index arms the pulse on that slot, which Update then starts. A negative index
	/// turns it off: it kills the current slot's tweens and fades all three images to 0 over
	/// waittime, and a running pulse sees highlightOn as false and skips its remaining steps.
	/// </summary>
	public void SetHighlightIndex(int index)
	{
		if(index >= 0)
		{
			highlightindex = index;
			highlightOn = true;
			highlight = 2;
		}
		else
		{
			StopCoroutine ("HighlightBfIE");
			highlight = 0;
			highlightOn = false;
			mainBfhighlight[highlightindex].DOKill(false);
			leftBfhighlight[highlightindex].DOKill(false);
			rightBfhighlight[highlightindex].DOKill(false);
			mainBfhighlight[highlightindex].DOFade(0.0f,waittime);
			leftBfhighlight[highlightindex].DOFade(0.0f,waittime);
			rightBfhighlight[highlightindex].DOFade(0.0f,waittime);
		}
	}

	/// <summary>
	/// One pulse fades in and then out, each step taking waittime (1.5 s), about 3 s in total. Each
	/// step runs only while highlightOn still holds.
	/// </summary>
	IEnumerator HighlightBfIE()
	{
		highlight = 1;
		if(highlightOn)
		{
			HightlightBf(1.0f);
			yield return highlighttween.WaitForCompletion();
		}
		if(highlightOn)
		{
			HightlightBf(0.0f);
			yield return highlighttween.WaitForCompletion();
		}

		highlight = 2;
	}

	/// <summary>
	/// The side images fade to endvalue. The main image fades to 0.2 when lighting and to 0.1 when
	/// dimming, so it never reaches 0 here.
	/// </summary>
	private void HightlightBf(float endvalue)
	{
		highlighttween = leftBfhighlight[highlightindex].DOFade(endvalue,waittime);
		rightBfhighlight[highlightindex].DOFade(endvalue,waittime);
		if(endvalue > 0.5f)
		mainBfhighlight[highlightindex].DOFade(0.2f,waittime);
		else
		mainBfhighlight[highlightindex].DOFade(0.1f,waittime);
	}

	/// <summary>
	/// Each sprite flashes on, off and on in 0.3 s, then fades out over 2 s.
	/// </summary>
	public void TurnOnDarkBG()
	{
		for(int i=0; i<BGDarkness.Length;i++)
		{
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(BGDarkness[i].DOFade(1,0.1f))
					.Append(BGDarkness[i].DOFade(0,0.1f))
					.Append(BGDarkness[i].DOFade(1,0.1f))
					.Append(BGDarkness[i].DOFade(0,2.0f));
		}
	}

	public void DisableAllTargetsFromUI()
	{
		DisableTargetBothPlayers();
	}

	public void EnableTargetInOwnPlayer()
	{
		playerTargetLayer.SetActive(true);
	}

	public void EnableTargetInEnemy()
	{
		enemyTargetLayer.SetActive(true);
	}

	public void EnableTargetBothPlayers()
	{
		EnableTargetInOwnPlayer();
		EnableTargetInEnemy();
	}

	public void DisableTargetBothPlayers()
	{
		playerTargetLayer.SetActive(false);
		enemyTargetLayer.SetActive(false);
	}

	public void DisableTargetInOwnPlayerHeatlh(){
	}

	public void EnableTargetInOwnDeck(){
	}
	
	public void DisableTargetInOwnDeck()
	{
		// Any exception from this call is swallowed, for example when ownDeckTarget is unassigned
		// or destroyed.
		try{
			ownDeckTarget.SetActive(false);
		}catch(Exception){

		}

	}

	public void EnableTargetInRows(){
	}

	private IEnumerator AnimRowsIE()
	{
		yield return null;
	}

	public void DisableTargetInRows()
	{
	}

	/// <summary>
	/// Every child of rowContainer must carry all_GameObjectUtils; otherwise the loop throws.
	/// </summary>
	private IEnumerator DisableTargetInRowsRoutine(){
		foreach(Transform child in rowContainer.transform){
			child.GetComponent<all_GameObjectUtils>().StopColorPingPong();
		}
		yield return null;
	}
	
	/// <summary>
	/// The LineRenderer is added on first use and reused until HideActionLine. Only the start point
	/// is set here; Update sets the end point to the pointer each frame while showActionLine holds.
	/// </summary>
	public void ShowActionLine(GameObject startObj)
	{
		Debug.Log(startObj.name);
		if (actionLine == null)
		{
			actionLine = this.gameObject.AddComponent<LineRenderer>();
		}
		lineOriginObj = startObj;

		actionLine.SetPosition (0,lineOriginObj.transform.position - Vector3.forward*0.1f);
		actionLine.SetWidth (0.35f,0.35f);
		actionLine.receiveShadows = false;
		actionLine.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		actionLine.useLightProbes = false;
		actionLine.material = lineMaterial;
		actionLine.sortingOrder=1000;
		
		showActionLine = true;
		targettingMarkerSmall.SetActive (true);
	}

	/// <summary>
	/// Destroying the component means the next ShowActionLine adds a fresh LineRenderer and applies
	/// all its settings again.
	/// </summary>
	public void HideActionLine()
	{
		showActionLine = false;
		Destroy(actionLine);
		actionLine = null;
		targettingMarkerSmall.SetActive (false);
	}

	/// <summary>
	/// Fades the mulligan image to endvalue over 1 s.
	/// </summary>
	public void FadeInOutMulligan(float endvalue)
	{
		mulliganScreen.DOFade(endvalue, 1.0f);
	}
	
	public void EnableTargetInBattlefield()
	{
	}
	
	/// <summary>
	/// Clears the four battlefield target flags.
	/// </summary>
	public void DisableTargetInBattlefield()
	{
		showTargetEnemySupport = false;
		showTargetEnemyAttack = false;
		showTargetPlayerSupport = false;
		showTargetPlayerAttack = false;
	}

	public void EnableNoPossibleTarget()
	{
	}

	public void DisableNoPossibleTarget()
	{
	}

	/// <summary>
	/// Kills running fades on the text, then sets alpha to 0 at once, fades in over 1 s, holds for
	/// 1 s and fades out over 1 s, 3 s in all.
	/// </summary>
	public void SetNotifyText(string text)
	{
		NotifyText.DOKill(false);
		NotifyText.text = text;
		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(NotifyText.DOFade(0,0f))
					.Append(NotifyText.DOFade(1,1f))
					.Append(NotifyText.DOFade(1,1f))
					.Append(NotifyText.DOFade(0,1f));
	}

	/// <summary>
	/// The localization ids of the notices about a card that cannot act. 67 is the notice that
	/// the quantum does not suffice, which match_CardHand shows by its number.
	/// </summary>
	public enum NotifyMessId
	{
		InsufficientQuantum = 67,
		IsNotSupporter = 71,
		IsNotReadyYet = 72,
		IsMoved = 73,
		IsStunned = 74
	}

	/// <summary>
	/// Looks up the localized text for texID and splits it at the first '|' into two lines with
	/// font size 60; for example, "AB|CD" becomes "AB" and "CD" on separate lines. A '|' at
	/// position 0 is not split. The fade sequence matches the string overload.
	/// </summary>
	public void SetNotifyText(int texID)
	{
		string text = String.Empty;
		NotifyText.DOKill(false);

		if(all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.English)
		{
			text = all_LocalizationController.Localizationcontroller.GetEnText(texID);
		}
		else
		{
			text = all_LocalizationController.Localizationcontroller.GetJpText(texID);
		}

		if(text.IndexOf('|') > 0)
		{
			int index = text.IndexOf('|');
			string str1 = text.Remove(index, text.Length - index);
			string str2 = text.Remove(0, index + 1);
			text = str1 + "\n" + str2;
			NotifyText.fontSize = 60;
		}

		NotifyText.text = text;

		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(NotifyText.DOFade(0,0f))
					.Append(NotifyText.DOFade(1,1f))
					.Append(NotifyText.DOFade(1,1f))
					.Append(NotifyText.DOFade(0,1f));
	}

	public void CloseApplication()
	{
		Application.Quit();
	}

	/// <summary>
	/// Resumes the player faction loop only if the faction methods had stopped it.
	/// </summary>
	public void StartFactionAnim()
	{
		if(!factionanimating)
		{
			factionanimating = true;
			fadeFaction.Play();
		}
	}

	/// <summary>
	/// Keeps the effect object so that ReturnFactionIconEffect can give it back.
	/// </summary>
	public void ActivateFactionIconEffect()
	{
		activateFaction = all_SkillController.Skillcontroller.InstantiateEffect(ObjectType.FX_FactionIconActive, true);
	}

	/// <summary>
	/// Clears the reference after returning it, so a second call does nothing.
	/// </summary>
	public void ReturnFactionIconEffect()
	{
		if(activateFaction != null)
		{
			ObjPoolManager.Manager.ReturnObject(activateFaction, ObjectType.FX_FactionIconActive, false);
			activateFaction = null;
		}
	}

	/// <summary>
	/// Pauses the loop and tints the colored faction image. It does nothing when the loop is
	/// already stopped.
	/// </summary>
	public void StopFactionAnim(Color color)
	{
		if(factionanimating)
		{
			factionanimating = false;
			fadeFaction.Pause();
			playerFactionImage[1].color = color;
		}
	}

	/// <summary>
	/// Unlike Start and Stop, this acts whatever the current state is. On makes the image white and
	/// plays the loop; off makes it fully transparent and pauses it.
	/// </summary>
	public void TurnOnOffFaction(bool On = true)
	{
		if(On)
		{
			playerFactionImage[1].color = Color.white;
			factionanimating = true;
			fadeFaction.Play();
		}
		else
		{
			playerFactionImage[1].color = Color.clear;
			factionanimating = false;
			fadeFaction.Pause();
		}
	}

	/// <summary>
	/// Both loops fade the colored image's alpha from 1 to 0.7 over 2 s and back over 2 s, a 4 s
	/// cycle, repeating without end.
	/// </summary>
	void SetFactionAnim()
	{
		//player fc
		fadeFaction = DOTween.Sequence();
		fadeFaction.Append(playerFactionImage[1].DOColor(new Color(1,1,1,0.7f),2f))
					.Append(playerFactionImage[1].DOColor(Color.white,2f))
					.SetLoops(-1);
		
		//enemy fc
		fadeFactionenemy = DOTween.Sequence();
		fadeFactionenemy.Append(enemyFactionImage[1].DOColor(new Color(1,1,1,0.7f),2f))
					.Append(enemyFactionImage[1].DOColor(Color.white,2f))
					.SetLoops(-1);
	}
}
