/*
 * Builds the single-player world map UI and moves the player's token across it. Start calls
 * BuildMap, which resets the per-area flags and handles the state left by the last battle. It then
 * builds level buttons, connecting lines, area tints and the token for map 0 from
 * all_StageDataController data. Pressing a level button calls SetLevelAsSelected, which starts a
 * coroutine that tweens the token one connected location at a time. On arrival the coroutine
 * either plays the level or opens the map-selection menu, and it records the last location and
 * stage; tokenMoveTween doubles as the flag that the token is moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class all_MapController : MonoBehaviour
{
    [Header("Panel&Images")]
    public GameObject SinglePlayerCanvas;
    public GameObject mapPanel;
    public GameObject citadelPanel;
    public GameObject mapSelectionMenu;
    public GameObject token;
    public GameObject chatCanvas;
    public ScrollRect mapScroll;
    public RectTransform mapRectTransform;
    public RectTransform citadelRectTransform;
    [Header("NormalMap")]
    public List<Image> areaImages;
    public List<Image> mapSelectionImages;
    [Header("Citadel")]
    public List<Image> citadelAreaImages;
    public GameObject[] buttonsFromCitadelToMaps;
    [Header("Assets")]
    public Sprite levelDoneImage;
    public Sprite levelUnDoneImage;
    public Sprite levelStation;
    public Sprite tokenSprite;
    AiFactory aiFactory;
    public GameObject citadelArrow;
    public bool checkBattle;
    public Material lineRenderMat;

    public static all_MapController Mapmanager { get; private set; }

    void Awake()
    {
        // A duplicate destroys its object and returns, so the static keeps the first one; unlike
        // the other singletons this one is not kept across scenes.
        if (Mapmanager != null && Mapmanager != this)
        {
            Destroy(gameObject);
            return;
        }

        Mapmanager = this;
    }

    private void OnEnable()
    {
    }

    public GameObject Line_gmobj;
    public GameObject token_gmobj;
    public GameObject Level_gmobj;
	public LevelSettings selectedLevelSettings;

	Tween tokenMoveTween;

    /// <summary>
    /// Holds one flag per area, set to 1 when a playable stage lies in it. It is indexed both by
    /// Location.area and by the areaImages loop, so both must stay below eight.
    /// </summary>
    int[] areaStatus = new int[8];

    PathRenderer.RoadMap RoadCreate = new PathRenderer.RoadMap();

    /// <summary>
    /// Because the tween is SetSpeedBased, DOTween reads this value as local units per second, so a
    /// 400-unit hop takes two seconds.
    /// </summary>
    float tokenMoveSpeed = 200f;

    public void BuildMap ()
    {
        for (int i = 0; i < areaImages.Count; i++) {
			areaStatus [i] = 0;
		}

        // Inside a battle row only checkBattle is raised. Otherwise a won battle plays the stage's
        // after-conversation, unless its id is -1, in which case the menu canvas is shown.
        // lastBattleWon is then cleared so a later rebuild does not replay the conversation.
        if (all_StageDataController.StageDataController.GetPlayingSinglePlayer()){
            if (all_StageDataController.StageDataController.inBattleRow)
            {
                checkBattle = true;

            }
            else
            {
                if (all_StageDataController.StageDataController.lastBattleWon)
                {
                    if (all_StageDataController.StageDataController.lastStage.after_conv != -1)
                    {
                        Debug.Log ("should start after converastion");
                        menu_ConversationController.ConversatioController.StartConversation (all_StageDataController.StageDataController.lastStage.after_conv, false);
                    }
                    else
                    {
                        menu_UiController.UIController.SetInterfaceElementOn (MenuInterfaces.MenuGameobjectCanvas, true);
                    }

                    all_StageDataController.StageDataController.lastBattleWon = false;
                }
                else
                {
                    SinglePlayerCanvas.SetActive (true);
                    menu_UiController.UIController.SetInterfaceElementOn (MenuInterfaces.MenuGameobjectCanvas, true);
                }

                checkBattle = false;
            }
            
            Debug.Log ("lastStageID: " + all_StageDataController.StageDataController.lastStage.stageID);
        }
        
		// Both builds run in every case, including when not playing single player.
		BuildCurrentMap ();
		BuildMiniMap ();
    }

    private void Start()
    {
        BuildMap();
    }

    void BuildCurrentMap ()
    {
        all_StageDataController.StageDataController.CompleteStageDataWithUserInfo ();
        all_StageDataController.StageDataController.CompleteLocationDataWithUserInfo ();

        

		Location lastLocationFromPlayer = all_StageDataController.StageDataController.GetLocation (all_StageDataController.StageDataController.GetLastStage ().location_id);
        // The map read from the last location is overwritten with 0, so only locations on map 0
        // are gathered and shown.
        int currentMapId = lastLocationFromPlayer.map;
		currentMapId = 0;
        
		FindLocationsInMap (currentMapId);
        // Lines appear only once tutorialFlag passes 6; BuildLevelObject uses the same threshold,
        // and below it only stage 0 gets a button.
        if(all_ConnectionController.Connectioncontroller.tutorialFlag > 6)
        {
            BuildMapLines2();
        }

        foreach (Location loc in locationsInCurrentMap)
        {
            // A location without a proper stage gets no button and does not light its area.
            Stage proper_stage = all_StageDataController.StageDataController.GetProperStageForLocation(loc);
            if (proper_stage != null)
            {
                LevelSettings levelSettings = new LevelSettings(loc, proper_stage);
                areaStatus[loc.area] = 1;
                BuildLevelObject(levelSettings);
            }
        }

        SetMapAreaImages ();
        SetTokenPos ();
    }

    void BuildMapLines()
    {
        RoadCreate.lineThicknes = .5f;
        RoadCreate.sortingOrder = 0;
        foreach (GameObject LevelGmobj in levelsOnMap)
        {
            
        }
        foreach (Location loc in locationsInCurrentMap)
        {
        }
    }

    /// <summary>
    /// Draws one UI line per connection whose two ends are both discovered; each line is anchored
    /// at loc, stretched to the distance and rotated toward the neighbour. Example: from loc (0,0)
    /// to (3,4) the distance is 5 and Atan(-4/-3) is about 53.13 degrees. From (3,4) to (0,0) Atan
    /// gives the same 53.13, and the leftward check adds 180 to make 233.13.
    /// </summary>
    void BuildMapLines2()
    {
        float distance;
        float angle;
        foreach (Location loc in locationsInCurrentMap)
        {
            for (int i = 0; i < loc.connected_to.Length; ++i)
            {
                Location nextLocation = all_StageDataController.StageDataController.GetLocation(loc.connected_to[i]);
                if (loc.isDiscovered && nextLocation.isDiscovered)
                {
                    distance = Mathf.Sqrt(Mathf.Pow(loc.mapX - nextLocation.mapX, 2) + Mathf.Pow(loc.mapY - nextLocation.mapY, 2));
                    angle = (180.0f / Mathf.PI) * Mathf.Atan((loc.mapY - nextLocation.mapY) / (loc.mapX - nextLocation.mapX));
                    // Equal x values are handled separately: the angle becomes 270 when the
                    // neighbour is below and 90 when it is above.
                    if (loc.mapY > nextLocation.mapY && loc.mapX - nextLocation.mapX == 0)
                    {
                        angle = 270.0f;
                    }
                    else if (loc.mapY < nextLocation.mapY && loc.mapX - nextLocation.mapX == 0)
                    {
                        angle = 90.0f;
                    }
                    // Atan only returns angles from -90 to 90 degrees, so a neighbour to the left
                    // needs the extra half turn.
                    if (loc.mapX > nextLocation.mapX)
                    {
                        angle += 180.0f;
                    }
                    GameObject LineObj = Instantiate(Line_gmobj);
                    LineObj.GetComponent<RectTransform>().sizeDelta = new Vector2(distance, Line_gmobj.GetComponent<RectTransform>().sizeDelta.y);
                    LineObj.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, angle);
                    // Child 1 of the map holds both lines and level objects. Moving the line to
                    // first sibling draws it behind the levels, since later UI siblings render on
                    // top.
                    LineObj.transform.SetParent(mapRectTransform.transform.GetChild(1), true);
                    // Position and scale are set after parenting, so they are in the map's local
                    // space whatever the world-position-stays parenting did to them.
                    LineObj.transform.localPosition = new Vector3(loc.mapX, loc.mapY);
                    LineObj.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    LineObj.transform.SetAsFirstSibling();
                }
            }
        }
    }

    /// <summary>
    /// Appends without clearing the list, so a second call adds the same locations again.
    /// </summary>
    public void FindLocationsInMap (int mapID)
    {
        foreach (Location loc in all_StageDataController.StageDataController.GetLocationDataList())
        {
            if (loc.map == mapID)
            {
                locationsInCurrentMap.Add (loc);
            }
        }
    }

    void SetMapAreaImages ()
    {
        int i = 0;
        Color darkGrey = new Color (0.1f, 0.1f, 0.1f, 1);

        for (; i < areaImages.Count; i++) {
            if (areaStatus [i] == 1) {
                areaImages [i].color = Color.white;
            } else {
                areaImages [i].color = darkGrey;
            }
        }
    }

    /// <summary>
    /// Tints every citadel area dark grey, with no status check.
    /// </summary>
    void SetCitadelImages()
    {
        int i = 0;
        Color darkGrey = new Color(0.1f, 0.1f, 0.1f, 1);

        for (; i < citadelAreaImages.Count; i++)
        {
            citadelAreaImages[i].color = darkGrey;
        }
    }

    List<Location> locationsInCurrentMap = new List<Location>();
    List<GameObject> levelsOnMap = new List<GameObject> ();
    List<string> hintsList = new List<string> ();

    /// <summary>
    /// Before tutorialFlag passes 6, only stage 0 is built. Map 8 places the object in the citadel
    /// panel and any other map places it in the normal map; child 1 of either panel holds the level
    /// objects.
    /// </summary>
    public void BuildLevelObject (LevelSettings levelInfo)
    {
        if(all_ConnectionController.Connectioncontroller.tutorialFlag > 6 || levelInfo.stageID == 0)
        {
            GameObject levelObject;
            int stageID = levelInfo.GetStageID();
            levelObject = Instantiate(Level_gmobj);
            GameObject[] tempArray = new GameObject[3];
            // The prefab may have at most three children; index 1 is the button graphic and index
            // 2 is the marker hidden below.
            for(int i = 0; i< levelObject.transform.childCount; ++i)
            {
                tempArray[i] = levelObject.transform.GetChild(i).gameObject;
            }

            if(levelInfo.locationInfo.map == 8)
            {
                levelObject.transform.SetParent(citadelRectTransform.transform.GetChild(1), false);
            }
            else
            {
                levelObject.transform.SetParent(mapRectTransform.transform.GetChild(1), false);
            }
            levelObject.transform.localPosition = new Vector3(levelInfo.mapX, levelInfo.mapY, 0);

            if(levelInfo.isStageCleared())
            {
            }
            else
            {
                if (levelInfo.isStation)
                {
                }
                else
                {
                    // The third child is hidden only for levels that are neither cleared nor
                    // stations.
                    tempArray[2].SetActive(false);
                }
            }
            Button LevelButtonInfo = levelObject.AddComponent<Button>();
            LevelButtonInfo.targetGraphic = tempArray[1].GetComponent<Image>(); //tempArray[1] is LevelBtn
            // The lambda captures this call's levelInfo, so each button selects its own level. Map
            // scrolling is turned off as the move begins.
            LevelButtonInfo.onClick.AddListener(
            () =>
            {
                Debug.Log("level info from button: " + levelInfo);
                SetLevelAsSelected(levelInfo);

                this.mapScroll.enabled = false;
            });
			
            levelsOnMap.Add (levelObject);
        }
    }

    /// <summary>
    /// The token is created once and then reused. Its parent panel follows the map of
    /// GetLastLocation, while its position comes from the last stage's location. Child 2 sits above
    /// the level layer at child 1.
    /// </summary>
    public void SetTokenPos ()
    {
        if (token == null)
        {
            token = Instantiate(token_gmobj);
            token.name = "token";
        }
        if (all_StageDataController.StageDataController.GetLastLocation().map == 8)
        {
            token.transform.SetParent(citadelRectTransform.transform.GetChild(2), false);
        }
        else
        {
            token.transform.SetParent(mapRectTransform.transform.GetChild(2), false);
        }
        Location lastSavedLocation = all_StageDataController.StageDataController.GetLocation(all_StageDataController.StageDataController.GetLastStage().location_id);
        token.transform.localPosition = new Vector3(lastSavedLocation.mapX, lastSavedLocation.mapY, 0f);
    }

	public void SetLevelAsSelected (LevelSettings selectedLevelSettings)
	{
        this.selectedLevelSettings = selectedLevelSettings;

		// A non-null tween means the token is still moving, so clicks during a move are only
		// logged.
		if (tokenMoveTween == null) {
			menu_UiController.UIController.SetInterfaceElementOn (MenuInterfaces.StageSelection, false);
			CloseMapSelection ();

			StartCoroutine (MoveTokenToSelectedStage (selectedLevelSettings));
		} else {
			Debug.Log("ignore, im moving!");
		}
    }

	/// <summary>
	/// Walks the location graph one hop at a time until the current id equals the target. A
	/// directly connected target is taken at once; otherwise it steps to getBiggest when the target
	/// id is numerically larger, and to getSmallest when it is smaller. Example: at "3" aiming for
	/// "5" with no direct link, the next hop is getBiggest of location 3. Ids are parsed with
	/// int.Parse, so they must be numeric strings.
	/// </summary>
	IEnumerator MoveTokenToSelectedStage(LevelSettings selectedLevelSettings) 
	{
        Debug.Log("selectedLevelSettings: " + selectedLevelSettings);
		string objectiveLocation = selectedLevelSettings.locationID; //location id
		Location tempLocation = all_StageDataController.StageDataController.GetLocation (all_StageDataController.StageDataController.GetLastStage ().location_id);
		string nextLocationID = "-1";

		while (objectiveLocation != tempLocation.location_id) 
		{
			if (tempLocation.isConnected (objectiveLocation)) {
				nextLocationID = objectiveLocation;
			} else if (int.Parse (objectiveLocation) > int.Parse (tempLocation.location_id)) {
				nextLocationID = all_StageDataController.StageDataController.GetLocation (tempLocation.location_id).getBiggest ();
			} else {
                nextLocationID = all_StageDataController.StageDataController.GetLocation (tempLocation.location_id).getSmallest ();
			}

			Location nextLocation = all_StageDataController.StageDataController.GetLocation (nextLocationID);
            Debug.Log(nextLocation.location_id + " " + nextLocation.mapX + " " + nextLocation.mapY);
			tokenMoveTween = token.transform.DOLocalMove (new Vector3(nextLocation.mapX, nextLocation.mapY, 0), tokenMoveSpeed, false).SetSpeedBased ().SetEase (Ease.Linear);

            Debug.Log("next locationId " + nextLocation.location_id);
			// WaitForCompletion suspends the coroutine until this hop's tween ends, so the hops
			// run in order.
			yield return tokenMoveTween.WaitForCompletion();
			tempLocation = nextLocation;
            Debug.Log("tempLocation locationId " + tempLocation.location_id);
        }

        // Cleared before arrival handling so the next selection is accepted.
        tokenMoveTween = null;
        ProcessPlayerArrivalAtLevel (selectedLevelSettings);
    }

    void ProcessPlayerArrivalAtLevel (LevelSettings selectedLevelSettings)
    {
        // A normal level starts play, while a station opens the map selection instead. In both
        // cases the arrived location and stage are stored afterwards.
        if (selectedLevelSettings.isStation == false)
		{
            all_StageDataController.StageDataController.PlayLevel(selectedLevelSettings);
        }
		else
		{
            OpenMapSelection ();
        }

		all_StageDataController.StageDataController.SetLastLocation (selectedLevelSettings.locationInfo);
		all_StageDataController.StageDataController.SetLastStage (selectedLevelSettings.stageInfo);
    }

    public void PlayStage ()
    {
        all_StageDataController.StageDataController.PlayStage ();
    }

    public void OpenMapSelection ()
    {
        BuildMiniMap ();
        mapSelectionMenu.SetActive (true);
    }

    /// <summary>
    /// Every mini-map entry is made white and clickable, with no unlock check.
    /// </summary>
    void BuildMiniMap ()
    {
        for (int i = 0; i < mapSelectionImages.Count; ++i)
        {
            Debug.Log("Map unlocked ID: " + i);
            mapSelectionImages [i].color = Color.white;
            mapSelectionImages [i].gameObject.GetComponent<Button> ().interactable = true;
        }
    }

    public void CloseMapSelection ()
    {
        mapSelectionMenu.SetActive (false);
    }
}
