/*
 * Holds the stage and location catalogues as a persistent singleton, together with the user's
 * status records for each stage and location, and merges the two by copying statuses onto the
 * matching Stage and Location objects. Server lists passed to SetNewListOfStages and
 * SetNewListOfLocations are compared with the local records, and the differing entries are
 * appended to stagesToAnim and locationsToAnim. The class also drives single-player play:
 * PlayLevel and PlayStage choose between a conversation and a battle, GoToBattle builds the AI for
 * the current battle index, and LastBattleWon and LastBattleLost advance or reset that index. When
 * a stage is cleared, it is reported and its hint is dropped. The lookup and merge methods search
 * the stored catalogues by ID, so they return nothing useful until SetAllStagesData and
 * SetLocationData have run.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a location ID with a status code, set only through the constructor; a status of 0 is what
/// CompleteLocationDataWithUserInfo and GetLocationToAnim turn into isDiscovered.
/// </summary>
[System.Serializable]
public struct UserLocationInfo
{
    private string _locationID;
    private int _status;

    public UserLocationInfo(string locationID, int status)
    {
        _locationID = locationID;
        _status = status;
    }

    public string locationID {get {return _locationID;}}
    public int status {get {return _status;}}
}

/// <summary>
/// Pairs a stage ID with a status code, set only through the constructor; the status is copied onto
/// the Stage with the same ID by CompleteStageDataWithUserInfo and GetStagesToAnim.
/// </summary>
[System.Serializable]
public struct UserStageInfo
{
	private int _stageID;
	private int _status;
	public UserStageInfo(int stageID, int status)
	{
		_stageID = stageID;
		_status = status;
	}

	public int stageID {get {return _stageID;}}
	public int status {get {return _status;}}
}

public class all_StageDataController : MonoBehaviour {

	// Singleton reference.
	public static all_StageDataController StageDataController {get; private set;}

	// List of stages.
	List<Stage> allStagesData = new List<Stage>();
	/// <summary>
	/// Replaced wholesale by SetLocationData, which stores the caller's list itself, so later
	/// changes by either side are seen by both.
	/// </summary>
	List<Location> allLocationData = new List<Location>();
	
	// List of stages that user can play
	public List<UserStageInfo> userStageInfoList = new List<UserStageInfo>();
	public List<UserLocationInfo> userLocationInfoList = new List<UserLocationInfo>();

	/// <summary>
	/// Latest server list; GetStagesToAnim works from this whole list, not from the diff in
	/// stagesToAnim.
	/// </summary>
	public List<UserStageInfo> newUserStageInfoList = new List<UserStageInfo>();
	public List<UserLocationInfo> newUserLocationInfoList = new List<UserLocationInfo>();

	/// <summary>
	/// Appended to on every SetNewListOfStages call and not cleared anywhere in this class, so
	/// entries from earlier calls remain.
	/// </summary>
	public List<UserStageInfo> stagesToAnim = new List<UserStageInfo>();
	public List<UserLocationInfo> locationsToAnim = new List<UserLocationInfo>();

	//setting data for single player
	bool playingSinglePlayer;
	public LevelSettings currentLevelSetting;

	// Data of the last played stage.
	public Stage lastStage;
	public Location lastLocation;

	public bool playingBattles = false;
	/// <summary>
	/// -1 until PlayStage sets it to the stage's AI count; LastBattleWon treats -1 as "clear on the
	/// first win".
	/// </summary>
	public int totalBattlesInStage = -1;
	/// <summary>
	/// Also the index into lastStage.ai_ID used by LoadAI, so it selects which opponent the next
	/// battle loads.
	/// </summary>
	public int winsOnStage = 0;
	/// <summary>
	/// Set by PlayStage when the stage has two or more AI entries, cleared on a loss or when the
	/// stage is cleared.
	/// </summary>
	public bool inBattleRow = false;
	public bool lastBattleWon = false;

	public List <New> newsList =  new List<New>();
	List<Hint> hintList = new List<Hint>();

	/// <summary>
	/// A second instance destroys its own GameObject and returns before it touches the static
	/// reference, so the first instance stays live across scene loads.
	/// </summary>
	private void Awake()
	{
		// Singleton.
		if(StageDataController != null && StageDataController != this)
		{
			Destroy(gameObject);
			return;
		}

		StageDataController = this;
		DontDestroyOnLoad(gameObject);
		
		// On the first run the key is seeded with 0, so later reads of "lastStageLocal" always
		// find a value.
		if(PlayerPrefs.HasKey("lastStageLocal"))
		{
			int lastStageId = PlayerPrefs.GetInt("lastStageLocal");
		}
		else
		{
			PlayerPrefs.SetInt("lastStageLocal", 0);
		}
	}

    // Use this for initialization
    void Start()
    {
        	// Replaces the initial empty news list with the one held by the save manager.
        	newsList = all_GameSaveController.GameSavemanager.GetAllNewsLocal();
    }

	public void SetPlayingSinglePlayer (bool playingSP) {
		playingSinglePlayer = playingSP;
	}

	public bool GetPlayingSinglePlayer() {
		return playingSinglePlayer;
	}

    //location data fill
    public void SetLocationData(List<Location> allLocationsData)
    {
        allLocationData = allLocationsData;
    }

    public List<Location> GetLocationDataList()
    {
        return allLocationData;
    }

	// Data filling.
	public void SetAllStagesData (List<Stage> allStagesData) {
		this.allStagesData = allStagesData;
		if(all_GameSettings.GameSettings.debug)
				Debug.Log("allStagesData data lenght: "+allStagesData.Count);
	}
	
	// Data filling.
	public void SetUserStageInfo (List<UserStageInfo> datalist) {
		// An empty list receives a placeholder entry (stage 0, status 0), so the stored user list
		// is never empty; this placeholder is added to the caller's own list, which is then kept
		// by reference.
		if(datalist.Count == 0){
			UserStageInfo info = new UserStageInfo(0, 0);
			datalist.Add(info);
		}
		userStageInfoList = datalist;

		if(all_GameSettings.GameSettings.debug)
			Debug.Log("userStageInfoList data lenght: "+userStageInfoList.Count);
	}

	// Data filling.
    public void SetUserLocationInfo(List<UserLocationInfo> datalist)
    {
        userLocationInfoList = datalist;
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("userLocationInfoList data lenght: "+userLocationInfoList.Count);
    }


    public void AddStageInfo(UserStageInfo stageInfo)
    {
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("adding userstageInfo");
        userStageInfoList.Add(stageInfo);
    }

	public void AddLocationInfo(UserLocationInfo locationInfo)
	{
		userLocationInfoList.Add(locationInfo);
	}

	//final join Stage data
	public void CompleteStageDataWithUserInfo()
	{
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("on completeStageDataWithUSerInfo");

		// Each user record writes its status onto the first stage with the same ID. Stages without
		// a record keep their status, and when two records share an ID the later one wins.
		foreach(UserStageInfo userStageInfo in userStageInfoList)
		{
			if(all_GameSettings.GameSettings.debug)
				Debug.Log("userStageInfo id "+userStageInfo.stageID+"and status "+userStageInfo.status );

			foreach (Stage stage in allStagesData)
			{
				if(stage.stageID == userStageInfo.stageID)
				{
					stage.status = userStageInfo.status;
					break;
				}

			}
		}
	}

	public void CompleteLocationDataWithUserInfo()
	{
		foreach(UserLocationInfo userLocationInfo in userLocationInfoList)
		{
			foreach(Location location in allLocationData)
			{
				if(location.location_id == userLocationInfo.locationID)
				{
					// Only status 0 changes anything here; any other status leaves isDiscovered as
					// it was, and it is never set back to false.
					if(userLocationInfo.status == 0)
					{
						location.isDiscovered = true;
					}
					break;
				}
			}
		}
	}

	public void SetNewListOfLocations(List<UserLocationInfo> newList)
	{
        if (all_GameSettings.GameSettings.debug)
            Debug.Log("Setting new list of locations                 aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa!");
		newUserLocationInfoList = newList;
		GetNewLocationsToUnlock();
	}

	public void SetNewListOfStages(List<UserStageInfo> newList)
	{
		newUserStageInfoList = newList;
		GetNewStagesToUnlock();
	}

	/// <summary>
	/// A server entry is queued when no local entry has its ID or when the first local match has a
	/// different status. Example: with local {(3,0)} and server {(3,1),(4,0)}, both entries are
	/// queued; a server (3,0) would not be.
	/// </summary>
	private void GetNewStagesToUnlock()
	{
		foreach(UserStageInfo serverStageInfo in newUserStageInfoList)
		{
			bool unchanged = false;
			foreach(UserStageInfo localStageInfo in userStageInfoList)
			{				
				if(serverStageInfo.stageID == localStageInfo.stageID)
				{
                    if (serverStageInfo.status == localStageInfo.status)
                    {
                        if (all_GameSettings.GameSettings.debug)
                            Debug.Log("no change in stageID: "+serverStageInfo.stageID);
						unchanged = true;
					}
					break;
				}
			}
			if(!unchanged)
			{
				stagesToAnim.Add(serverStageInfo);
			}
		}
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("stagesToAnim: "+stagesToAnim.Count);
		// Copies every server status onto its Stage object through GetStagesToAnim.
		GetStagesToAnim();
	}

	/// <summary>
	/// Only the presence of the ID is compared, so a status change on a location that is already
	/// known is not queued. Example: with local {"A"} and server {"A","B"}, only B is queued.
	/// </summary>
	private void GetNewLocationsToUnlock()
	{
		foreach(UserLocationInfo serverLocationInfo in newUserLocationInfoList)
		{
			bool known = false;
			foreach(UserLocationInfo localLocationInfo in userLocationInfoList)
			{				
				if(serverLocationInfo.locationID == localLocationInfo.locationID)
				{
                    known = true;
					break;
				}
			}
			if(known == false)
			{
				locationsToAnim.Add(serverLocationInfo);
			}
		}
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("locationsToAnim: "+locationsToAnim.Count);
		// Marks the queued status-0 locations as discovered through GetLocationToAnim.
		GetLocationToAnim();
	}


	/// <summary>
	/// Walks the stages in list order and returns the first stage of this location with status 0
	/// straight away. Otherwise it returns the status-1 stage with the highest ID, or null if there
	/// is none; other status values are skipped. Example: with (5,1),(6,1),(7,0) it returns 7; with
	/// (5,1),(8,1) it returns 8.
	/// </summary>
	public Stage GetProperStageForLocation(Location location)
	{
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("stage Data controller location passed: "+location);

		Stage highestClearedStage = null;
		
		foreach (Stage currentStage in allStagesData)
		{
			if(all_GameSettings.GameSettings.debug)
				Debug.Log("currentStage.location_id: "+currentStage.location_id+" =? location.location_id: "+location.location_id);
			if(currentStage.location_id == location.location_id)
			{
				if(all_GameSettings.GameSettings.debug)
					Debug.Log("currentStage.status: "+currentStage.status);
				if(currentStage.status == 1)
				{
					if (highestClearedStage != null){
						if(currentStage.stageID > highestClearedStage.stageID)
						{
							highestClearedStage = currentStage;
						}
					}
					else{
						highestClearedStage = currentStage;
					}
				}
				else if(currentStage.status == 0)
				{
					return currentStage;
				}
			}
		}
		
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("didnt found proper stage for locationID "+location.location_id);
		return highestClearedStage;     
	}


	/// <summary>
	/// Resolves each queued entry with status 0 to its Location, sets isDiscovered and returns
	/// those locations; queued entries whose ID is not in the catalogue are skipped.
	/// </summary>
	public List<Location> GetLocationToAnim()
	{
		List<Location> locationsAux = new List<Location>();

		foreach(UserLocationInfo locationToAnim in locationsToAnim)
		{
			foreach(Location location in allLocationData)
			{

				if(location.location_id == locationToAnim.locationID)
				{
					if (locationToAnim.status == 0)
					{

                        location.isDiscovered = true;
						locationsAux.Add(location);

					}
					break;
				}

			}
		}
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("full info of stage to locations: "+locationsAux.Count);

		if(all_GameSettings.GameSettings.debug)
			Debug.Log("traspasar la info y limpiar!");
		return locationsAux;
	}

	/// <summary>
	/// Overwrites the status on each Stage named in the full server list and returns those stages
	/// in server order. Unknown IDs are skipped.
	/// </summary>
	public List<Stage> GetStagesToAnim()
	{
		List<Stage> stagesAux = new List<Stage>();
		
		foreach(UserStageInfo userStageInfo in newUserStageInfoList)
		{
			if(all_GameSettings.GameSettings.debug)
				Debug.Log("userStageInfo id "+userStageInfo.stageID+"and status "+userStageInfo.status );
			
			foreach (Stage stage in allStagesData)
			{
				if(stage.stageID == userStageInfo.stageID)
				{
					stage.status = userStageInfo.status;
					stagesAux.Add(stage);
					break;
				}
				
			}
		}
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("full info of stage to anim: "+stagesAux.Count);

		if(all_GameSettings.GameSettings.debug)
			Debug.Log("Move and clean!");
		return stagesAux;
	}

	/// <summary>
	/// When no last location is set, a fresh Location is built on every call and is not stored.
	/// </summary>
	public Location GetLastLocation()
	{
		if(lastLocation == null){
			return new Location();
		}
		return lastLocation;
	}

	public void SetLastLocation(Location newLastLocation){
		lastLocation = newLastLocation;
	}

	//get the last stage opened
	public Stage GetLastStage()
	{
		return lastStage;
	}

	//set the last stage opened
	public void SetLastStage(Stage newLastStage)
	{
		lastStage = newLastStage;
	}

	/// <summary>
	/// Linear search that returns the first location with the ID, or null.
	/// </summary>
	public Location GetLocation(string locationID)
	{
		foreach (Location locationx in allLocationData)
		{
			if (locationx.location_id == locationID)
			{
				return locationx;
			}
		}
		return null;
	}


	/// <summary>
	/// Linear search that returns the first stage with the ID, or null.
	/// </summary>
	public Stage GetStage(int stageID)
	{
		foreach (Stage stagex in allStagesData)
		{
			if (stagex.stageID == stageID)
			{
				return stagex;
			}
		}
		return null;
	}

	/// <summary>
	/// True when any discovered location has map value 8; it does not depend on list order.
	/// </summary>
	public bool isCitadelUnlocked()
	{
		foreach (Location location in allLocationData)
		{

			if(location.isDiscovered)
			{

				if(location.map == 8)
				{
					return true;
				}

			}
		}

		return false;
	}


	public void SetLastStageLocal(int lastStageId)
	{
		PlayerPrefs.SetInt("lastStageLocal", lastStageId);
		// If the ID is not in allStagesData, lastStage becomes null, while the ID has already been
		// written to PlayerPrefs.
		lastStage = GetStage(lastStageId);
	}
	
	public void SetLastStageServer(int lastStageId)
	{		
		all_ConnectionController.Connectioncontroller.UpdateUsersLastStage(lastStageId);
	}
	
	/// <summary>
	/// An uncleared level loads its assets and shows stage selection; a cleared level instead opens
	/// its other_conv conversation with the battle flag false.
	/// </summary>
	public void PlayLevel (LevelSettings levelSettings)
    {
		currentLevelSetting = levelSettings;
        if (!levelSettings.stageCleared)
        {
        	levelSettings.SetAssets();
			menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.StageSelection, true);
        }
        else
        {
            if(all_GameSettings.GameSettings.debug)
                Debug.Log("else start conv");

            menu_ConversationController.ConversatioController.StartConversation(levelSettings.other_conv, false);
        }
    }
	
	// Logic.
	public void PlayStage() 
	{
		if (all_GameSettings.GameSettings.debug)
			Debug.Log("StageController playstage");

	    // lastStage must already be set, because its ID is saved locally and on the server before
	    // any branch runs.
	    SetPlayingSinglePlayer(true);
		menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.StageSelection, false);
		SetLastStageLocal(lastStage.stageID);
		SetLastStageServer(lastStage.stageID);
		
		Camera.main.GetComponent<menu_UiController>().currentActiveMenu = Menus.SinglePlayer;

		if (all_GameSettings.GameSettings.debug)
			Debug.Log("winsOnStage " + winsOnStage);

        // The number of battles equals the number of AI IDs; LastBattleWon compares winsOnStage
        // against this value.
        totalBattlesInStage = lastStage.ai_ID.Count;

		// The branches are tried in order. A before_conv of -1 always goes to battle; zero wins
		// runs the opening conversation or the first battle. Fewer wins than AI entries runs the
		// next battle, and otherwise after_conv plays only once any running conversation has
		// ended. Example: with 3 AI entries and winsOnStage 1, the battle uses ai_ID[1].
		if(lastStage.before_conv == -1)
		{
            all_SoundController.SoundController.ChangeMusic(all_SoundController.SoundController.matchMaking);
            GoToBattle();
		}
		else if (winsOnStage == 0) // if its the first battle in the stage
        {
            // hasBattleAfter needs at least one AI entry; inBattleRow needs at least two.
            bool hasBattleAfter = false;
			
			if(lastStage.ai_ID.Count > 0)
			{
				hasBattleAfter = true;

				if(lastStage.ai_ID.Count > 1)
                {//flag for continua battling after the battle
					inBattleRow = true;
				}
			}

			if(all_GameSettings.GameSettings.debug)
				Debug.Log("has ballteAfter "+hasBattleAfter);

			// A tutorialFlag of 5 or less skips the opening conversation, starts matchmaking
			// music, and hides the single-player canvas after the battle is set up.
			if (all_ConnectionController.Connectioncontroller.tutorialFlag > 5)
			{
				menu_ConversationController.ConversatioController.StartConversation(lastStage.before_conv, hasBattleAfter);
			}
			else
			{
				all_SoundController.SoundController.ChangeMusic(all_SoundController.SoundController.matchMaking);
				all_SoundController.SoundController.PlayMusic();
				GoToBattle();
				all_MapController.Mapmanager.SinglePlayerCanvas.SetActive(false);
			}
		}
        else if (winsOnStage < lastStage.ai_ID.Count) // check if theres is another battle after that one
        {
            all_SoundController.SoundController.ChangeMusic(all_SoundController.SoundController.matchMaking);
            all_SoundController.SoundController.PlayMusic();

			if(all_GameSettings.GameSettings.debug)
				Debug.Log("Wnat to load enemyPos "+winsOnStage);
			GoToBattle();
        }
		else if (menu_ConversationController.ConversatioController.isConversationEnd()) 
        {
			menu_ConversationController.ConversatioController.StartConversation (lastStage.after_conv, false);
		}
	}


	/// <summary>
	/// Sets single-player mode and playingBattles, builds the AI, then prepares the player session.
	/// It then switches to the loading menu and hides the menu canvas and status text before
	/// signalling that an opponent was found.
	/// </summary>
	public void GoToBattle() 
	{		
		all_PhotonController.PhotonController.SetGameType(GameType.SinglePlayer);
		SetPlayingSinglePlayer(true);

		if(all_GameSettings.GameSettings.debug)
			Debug.Log("got to battle!");
		playingBattles = true;

		if(all_GameSettings.GameSettings.debug)
			Debug.Log("Load AI >");
		LoadAI();

		all_PlayerController.PlayerController.PrepareSession();
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("Open Menu>");
		menu_UiController.UIController.OpenMenu(Menus.Loading);
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("Set interface element on >");
		menu_UiController.UIController.SetInterfaceElementOn(MenuInterfaces.MenuGameobjectCanvas, false);
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("status text set active >");
		menu_UiController.UIController.statusTextObject.SetActive(false);

        if (all_GameSettings.GameSettings.debug)
            Debug.Log("Found opponent >");
		menu_UiController.UIController.FoundOpponent(true);
	}

	// Create the AI.
	private void LoadAI() 
	{
		AiFactory factory = new AiFactory();
		// Precondition: winsOnStage must be below ai_ID.Count, otherwise the list index throws.
		factory.CreateAI(lastStage.ai_ID[winsOnStage]);
	}
	
	public void LastBattleWon()
    {
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("LastBattleWon() called");

		winsOnStage++;
		lastBattleWon = true;
		if(all_GameSettings.GameSettings.debug)
			Debug.Log("totalBattlesInStage " + totalBattlesInStage);

		if(all_GameSettings.GameSettings.debug)
			Debug.Log("winsOnStage " + winsOnStage);

		// Example: with 3 battles, the first and second wins only count up, and the third makes
		// winsOnStage 3, which resets both counters and clears the stage. With -1, the first win
		// clears. After the reset, totalBattlesInStage is 0, so a further win cannot clear again
		// until PlayStage sets the count anew.
		if(totalBattlesInStage == winsOnStage || totalBattlesInStage == -1)
        {
			if(all_GameSettings.GameSettings.debug)
				Debug.Log("totalBattlesInStage == winsOnStage");
				
			inBattleRow = false;
			
			totalBattlesInStage = 0;
			winsOnStage = 0;

            StageCleared(lastStage.stageID);
		}
	}

	private void StageCleared(int stageID)
	{
		// The server is told first, then any hint for the stage is removed locally.
		all_ConnectionController.Connectioncontroller.StageCleared(stageID);
		DeleteHint(stageID);
	}

	public void LastBattleLost()
    {
		// Resetting to 0 makes the next PlayStage take the first-battle branch again.
		winsOnStage = 0;
		inBattleRow = false;
	}

    public void SetNewAsUnlocked(int stageID)
    {
        // Only the first news item unlocked by this stage is marked; later items with the same
        // unlocked_by stay locked.
        foreach (New newsItem in newsList)
        {
            if (newsItem.unlocked_by == stageID)
            {
                newsItem.unlocked = true;
                break;
            }
        }
    }
		
	public void SetNewAsRead(string newID)
	{
		foreach(New newsItem in newsList)
		{
			if(newsItem.id == newID)
			{
				newsItem.read = true;
				break;
			}
		}
	}

	/// <summary>
	/// Returns the live list, so callers' changes affect the stored hints.
	/// </summary>
	public List<Hint> GetHints()
	{
		return hintList;
	}

	public void AddHint(Stage unlockedStage)
	{
		Hint newHint = new Hint(unlockedStage.stageID, unlockedStage.hint);
		// The duplicate check depends on how Hint defines equality.
		if(!hintList.Contains(newHint))
		{
			hintList.Add(newHint);
		}
	}

	public void DeleteHint(int stageID)
	{
        // The loop stops at the first match or runs to Count, and Count >= index+1 holds only when
        // a match was found. Example: with 3 hints and no match, index is 3 and 3 >= 4 is false,
        // so nothing is removed; only the first match is ever removed.
        int index = 0;
        for (; index < hintList.Count; index++)
            if (hintList[index].stageID == stageID)
                break;
		if(hintList.Count >= index+1)
		{
			hintList.RemoveAt(index);
		}
	}
}
