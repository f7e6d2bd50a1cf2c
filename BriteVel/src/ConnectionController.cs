/*
 * Sends form-encoded POST requests to server scripts under serverURL for friendship actions,
 * blocking, daily rewards, support tickets and data-version checks, each through a public method
 * that starts a coroutine. Every routine builds a WWWForm whose "function" field names the server
 * action, usually with the local player's user ID. It then polls the request each frame until it
 * finishes or timeOut seconds pass. Most routines strip whitespace from the reply and compare it
 * with fixed words: a match leads to ShowMessage or an optional callback, and a failure leads to
 * ShowError with ErrorCodes pairs. The version routine stores the server's version list and passes
 * each entry to CheckVersionOfType, which compares it with PlayerPrefs and either downloads fresh
 * data or loads the local copy.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using System.Net.Sockets;
using System.IO;
using MiniJSON;
using System.Collections.Generic;
using System.Globalization;
using WelriBex;

/// <summary>
/// This class is used for transmitting post and get requests to the backend of the server. Can be later changed up to suffice for the needs of a new game.
/// </summary>


public partial class all_ConnectionController : MonoBehaviour {

	/// <summary>
	/// Starts the accept routine on this component, so it stops if the component's GameObject is
	/// destroyed or deactivated. The callback receives the same update flag passed here, and only
	/// after the server confirms.
	/// </summary>
	public void AcceptFriendRequest(int requestID, Action<bool> callback, bool update){
		StartCoroutine(AcceptFriendRequestRoutine(requestID, callback, update));
	}
	private IEnumerator AcceptFriendRequestRoutine(int requestID, Action<bool> callback, bool update){
		WWWForm acceptRequestForm = new WWWForm();
        
        // user_id identifies the acting player and id identifies the friendship request, while
        // "function" selects the action inside FriendController.php.
        acceptRequestForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
	    acceptRequestForm.AddField("id", requestID);
		acceptRequestForm.AddField("function", "acceptFriendshipRequest");
		IsRunning();
		// Time.time is scaled game time, so a lowered Time.timeScale stretches the real duration
		// of the timeOut deadline.
		float startTime = Time.time;
		WWW acceptFriendShipRequest = new WWW(serverURL + "FriendController.php", acceptRequestForm);
		while(!acceptFriendShipRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
		if(all_GameSettings.GameSettings.debug){Debug.Log("Accept response: " + acceptFriendShipRequest.text);}
		// The loop above exits when the request finishes or the deadline passes. Only a request
		// still unfinished after the deadline counts as a timeout, and that ShowError call takes a
		// third retry hint argument.
		if(!acceptFriendShipRequest.isDone && Time.time > (startTime + timeOut)){
			if(all_GameSettings.GameSettings.debug){Debug.Log("timeOut");}
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorAcceptFriendRequest), "Please try again.");
		} else {
			// Removes all whitespace, not only at the ends, so a reply such as " accepted\n"
			// becomes "accepted" and matches below.
			String response = Regex.Replace(acceptFriendShipRequest.text, @"\s+", String.Empty);
			// An empty reply after stripping covers both an empty body and one made only of
			// whitespace.
			if(response == String.Empty){
				if(all_GameSettings.GameSettings.debug){Debug.Log("Server empty error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServerUnknown), Errors.GetError(ErrorCodes.ErrorAcceptFriendRequest));
			} else if(response == "error") {
				if(all_GameSettings.GameSettings.debug){Debug.Log("Server error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServer), Errors.GetError(ErrorCodes.ErrorAcceptFriendRequest));
			} else if(response == "accepted"){
				// Only the exact word accepted reaches this point. Any reply other than empty,
				// error or accepted shows nothing and skips the callback.
				ShowMessage("Friend request accepted.");
				if(callback != null){
					// The update flag is passed through unchanged, and the caller decides what it
					// means.
					callback(update);
				}
			}
		}
		// Reached on every path, including timeout and unrecognised replies.
		DoneRunning();
	}
	public void RefuseFriendRequest(int requestID, Action<bool> callback, bool update){
		StartCoroutine(RefuseFriendRequestRoutine(requestID, callback, update));
	}
	/// <summary>
	/// Works like the accept routine but sends cancelFriendshipRequest to the same
	/// FriendController.php and waits for the word canceled.
	/// </summary>
	private IEnumerator RefuseFriendRequestRoutine(int requestID, Action<bool> callback, bool update){
		WWWForm refuseRequestForm = new WWWForm();
        
        refuseRequestForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
	    refuseRequestForm.AddField("id", requestID);
		refuseRequestForm.AddField("function", "cancelFriendshipRequest");
		IsRunning();
		float startTime = Time.time;
		WWW refuseFriendShipRequest = new WWW(serverURL + "FriendController.php", refuseRequestForm);
		while(!refuseFriendShipRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
		if(all_GameSettings.GameSettings.debug){Debug.Log("Refuse response: " + refuseFriendShipRequest.text);}
		if(!refuseFriendShipRequest.isDone && Time.time > (startTime + timeOut)){
			if(all_GameSettings.GameSettings.debug){Debug.Log("timeOut");}
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorRefuseFriendRequest), "Please try again.");
		} else {
			// The same whitespace stripping as in the accept routine, so "canceled\r\n" still
			// matches.
			String response = Regex.Replace(refuseFriendShipRequest.text, @"\s+", String.Empty);
			if(response == string.Empty){
				if(all_GameSettings.GameSettings.debug){Debug.Log("Server empty error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServerUnknown), Errors.GetError(ErrorCodes.ErrorRefuseFriendRequest));
			} else if(response == "error") {
				if(all_GameSettings.GameSettings.debug){Debug.Log("Server error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServer), Errors.GetError(ErrorCodes.ErrorRefuseFriendRequest));
			} else if(response == "canceled"){
				// Replies other than empty, error or canceled fall through with no message and no
				// callback.
				ShowMessage("Friend request successfully canceled.");
				if(callback != null){
					callback(update);
				}
			}
		}
		DoneRunning();
	}
	public void GetFriendStates(){
		// The public name differs from the routine it starts, which sends checkFriendRequest.
		StartCoroutine(CheckFriendRequestRoutine());
	}

	private IEnumerator CheckFriendRequestRoutine(){
		WWWForm checkFriendRequestForm = new WWWForm();
        
        checkFriendRequestForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        checkFriendRequestForm.AddField("function", "checkFriendRequest");
		IsRunning();
		float startTime = Time.time;
		WWW checkFriendRequest = new WWW(serverURL + "FriendController.php", checkFriendRequestForm);
		while(!checkFriendRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
		if(!checkFriendRequest.isDone && Time.time > (startTime + timeOut)){
			if(all_GameSettings.GameSettings.debug){Debug.Log("timeOut");}
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorCheckFriendRequest), "Please try again.");
		} else {
			String response = Regex.Replace(checkFriendRequest.text, @"\s+", String.Empty);
			if(response == string.Empty){
				if(all_GameSettings.GameSettings.debug){Debug.Log("Server empty error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServerUnknown), Errors.GetError(ErrorCodes.ErrorCheckFriendRequest));
			} else if(response == "error") {
				if(all_GameSettings.GameSettings.debug){Debug.Log("Server error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServer), Errors.GetError(ErrorCodes.ErrorCheckFriendRequest));
			} else {
				// The reply must be a JSON array, and the foreach casts each element to a
				// dictionary. One AddFriendRequest call is made per element, so an array of three
				// objects adds three entries to friendListManager.
				List<object> friendRequests = (List<object>)Json.Deserialize(response);
				foreach (Dictionary<string,object> friendRequest in friendRequests) {
					FriendShip newFriendRequest = friendListManager.AddFriendRequest();
				}
			}
		}
		DoneRunning();
	}

	/// <summary>
	/// The target is passed as a string and sent as blocked_id, unlike the integer request IDs used
	/// above.
	/// </summary>
	public void BlockUser(String targetID, Action<bool> callback, bool update){
		StartCoroutine(BlockUserRoutine(targetID, callback, update));
	}

	private IEnumerator BlockUserRoutine(String targetID, Action<bool> callback, bool update){
		WWWForm blockUserForm = new WWWForm();
        
        blockUserForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
		blockUserForm.AddField("blocked_id", targetID);
		blockUserForm.AddField("function", "blockUser");
		IsRunning();
		float startTime = Time.time;
		WWW blockUserRequest = new WWW(serverURL + "FriendController.php", blockUserForm);
		while(!blockUserRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
		if(!blockUserRequest.isDone && Time.time > (startTime + timeOut)){
			if(all_GameSettings.GameSettings.debug){Debug.Log("timeOut");}
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorBlockFriend), "Please try again.");
		} else if(blockUserRequest.isDone){
			String response = Regex.Replace(blockUserRequest.text, @"\s+", String.Empty);
			// Both the bare word error and error followed by an empty JSON array count as server
			// errors. Any reply other than blocked is reported as an unknown server error.
			if(response == "error" || response == "error[]"){
				if(all_GameSettings.GameSettings.debug){Debug.Log("Server error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServer), Errors.GetError(ErrorCodes.ErrorBlockFriend));
			} else if(response == "blocked") {
				ShowMessage("User successfully blocked.");
				if(callback != null){
					callback(update);
				}
			} else {
				if(all_GameSettings.GameSettings.debug){Debug.Log("Unknown server error");}
				ShowError(Errors.GetError(ErrorCodes.ErrorServerUnknown), Errors.GetError(ErrorCodes.ErrorBlockFriend));
			}
		} else {
			ShowError(Errors.GetError(ErrorCodes.ErrorClientUnknown), Errors.GetError(ErrorCodes.ErrorBlockFriend));
		}
		DoneRunning();
	}

	public void GetDailyReward(){
		StartCoroutine(GetDailyRewardRoutine());
	}

	/// <summary>
	/// The reward request goes to UserController.php, not FriendController.php, and carries only
	/// the user ID and the function name.
	/// </summary>
	private IEnumerator GetDailyRewardRoutine(){
        WWWForm dailyRequestForm = new WWWForm();
        dailyRequestForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        dailyRequestForm.AddField("function", "getReward");
        IsRunning();
        float startTime = Time.time;
        WWW dailyRequest = new WWW(serverURL + "UserController.php", dailyRequestForm);
        while (!dailyRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
        if (!dailyRequest.isDone && Time.time > (startTime + timeOut))
        {
			if(all_GameSettings.GameSettings.debug){Debug.Log("timeOut");}
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorDaily) + "\nPlease try again.");
        }
        else if (dailyRequest.text == string.Empty || dailyRequest.text == "error")
        {
            // These checks run on the raw text before whitespace is removed, so only an exactly
            // empty reply or the bare word error lands here.
            if (all_GameSettings.GameSettings.debug) { Debug.Log("error from server"); }
            ShowError(Errors.GetError(ErrorCodes.ErrorServer), Errors.GetError(ErrorCodes.ErrorDaily));
        }
        else
        {
            String response = Regex.Replace(dailyRequest.text, @"\s+", String.Empty);

            // noReward means there is nothing to grant. Any other stripped reply is parsed as
            // JSON.
            if (response != "noReward")
            {
                object rewardInfo = Json.Deserialize(response);
            }
        }
        DoneRunning();
    }

    public void SendTicket(string title, string category, string description, int notification = 1)
    {
        StartCoroutine(SendTicketRoutine(title, category, description, notification));
    }

    private IEnumerator SendTicketRoutine(string title, string category, string description, int notification)
    {
        // Device model and operating system are appended to every ticket description before the
        // form is built.
        description += "\n\n (Device: " + SystemInfo.deviceModel +" OS: "+SystemInfo.operatingSystem+")";
        // When not logged in, the description also gets the key of the stored login credentials
        // and the device's unique identifier.
        if(!loggedIn){
        	description += "\n(No userID available but tryed with following login > "+GetLoginCredentials().Key;
        	description += "\n DeviceID: "+SystemInfo.deviceUniqueIdentifier;
        }
        // The description is logged only when debug is on and the player is logged in.
        if (all_GameSettings.GameSettings.debug && loggedIn) { Debug.Log("Description sent: " + description); }
        WWWForm SendTicketRequestForm = new WWWForm();
        SendTicketRequestForm.AddField("user_id", all_PlayerController.PlayerController.GetLocalPlayer().GetUserID());
        SendTicketRequestForm.AddField("title", title);
        SendTicketRequestForm.AddField("category", category);
        SendTicketRequestForm.AddField("description", description);
        // notify_mail is sent as an integer, and SendTicket defaults it to 1.
        SendTicketRequestForm.AddField("notify_mail", notification);
        SendTicketRequestForm.AddField("function", "insertTicket");
        float startTime = Time.time;
        // This routine has no DoneRunning of its own. The one at the end of GetTicketsRoutine,
        // started below, follows this IsRunning.
        IsRunning();
        WWW SendTicketRequest = new WWW(serverURL + "SupportController.php", SendTicketRequestForm);
        while (!SendTicketRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
        if (all_GameSettings.GameSettings.debug) { Debug.Log("Send ticket response: " + SendTicketRequest.text); }
        // A timeout shows an error but does not stop the ticket refresh below. Other replies are
        // only logged.
        if(!SendTicketRequest.isDone && Time.time > (startTime + timeOut))
        {
            if (all_GameSettings.GameSettings.debug) { Debug.Log("Timeout: Couldn't reach server."); }
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorTicket) + "\nPlease try again.");
        }
        // The ticket list is requested again after every send, whether or not it timed out.
        GetTickets();
    }

    public void GetTickets()
    {
        StartCoroutine(GetTicketsRoutine());
    }

    private IEnumerator GetTicketsRoutine()
    {
        // This routine calls no IsRunning but ends with DoneRunning, which matches the IsRunning
        // in SendTicketRoutine when started from there.
        WWWForm getTicketsForm = new WWWForm();
        getTicketsForm.AddField("user_id", all_PlayerController.PlayerController.GetLocalPlayer().GetUserID());
        getTicketsForm.AddField("function", "getTickets");
        float startTime = Time.time;
        WWW getTicketsRequest = new WWW(serverURL + "SupportController.php", getTicketsForm);
        while (!getTicketsRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
        if (all_GameSettings.GameSettings.debug) { Debug.Log(getTicketsRequest.text); }
        if (!getTicketsRequest.isDone && Time.time > (startTime + timeOut))
        {
			if(all_GameSettings.GameSettings.debug){Debug.Log("Timeout: Couldn't reach server.");}
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorTicket) + "\nPlease try again.");
        }
		else if(getTicketsRequest.text == string.Empty){
			// An empty reply is reported with the ServerTimeOut code, an empty hint and false as
			// the fourth argument. Non-empty replies are only logged.
			ShowError(Errors.GetError(ErrorCodes.ErrorServerTimeOut), Errors.GetError(ErrorCodes.ErrorTicket), string.Empty, false);
		}
        DoneRunning();
    }

    /// <summary>
    /// Also passed as the retry action in GetVersionsRoutine, so the whole check restarts when the
    /// player agrees to try again.
    /// </summary>
    public void GetAndManageVersions()
    {
        if (all_GameSettings.GameSettings.debug) { Debug.Log("CHECK VERSIONS"); }
        StartCoroutine(GetVersionsRoutine());
    }

    private IEnumerator GetVersionsRoutine()
    {
        WWWForm versionsRequestForm = new WWWForm();
        // The only field is the function name, so the request does not depend on the local player.
        versionsRequestForm.AddField("function", "getVersions");
        IsRunning();
        float startTime = Time.time;
        WWW versionsRequest = new WWW(serverURL + "DataController.php", versionsRequestForm);
        while (!versionsRequest.isDone && Time.time < (startTime + timeOut)) yield return null;
        if (!versionsRequest.isDone && Time.time > (startTime + timeOut))
        {
            if (all_GameSettings.GameSettings.debug) { Debug.Log("Timeout: Couldn't reach server."); }
			ShowError(Errors.GetError(ErrorCodes.ErrorTimeOut), Errors.GetError(ErrorCodes.ErrorVersion) + "\nPlease try again.");
        }
        else if (versionsRequest.text != string.Empty)
        {
            // The reply is expected as a JSON array of objects. The list is stored in
            // GameConstants before the loop, so SetVersionOfDatatypeToLastVersion can read it
            // later.
            List<object> versionList = (List<object>)Json.Deserialize(versionsRequest.text);
        	all_GameConstants.GameConstants.SetVersions(versionList);
            foreach (object version in versionList)
            {
                Dictionary<string, object> versionDict = (Dictionary<string, object>)version;
                object versionObject;
                // Entries missing datatype or version_number are skipped. For example,
                // {"datatype":"stage","version_number":"4"} leads to
                // CheckVersionOfType("stage","4").
                if (versionDict.TryGetValue("datatype", out versionObject))
                {
                    string datatype = versionObject.ToString();
                    if (versionDict.TryGetValue("version_number", out versionObject))
                    {
                        string version_number = versionObject.ToString();
                        // Checks run in list order, one per entry, each deciding at once whether
                        // to download or load locally.
                        CheckVersionOfType(datatype, version_number);
                    }
                }
            }
            // Reachability is tested only after all checks. upToDate is set only when a network is
            // reachable; otherwise the player is offered a retry.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                upToDate = true;
            } else {
				ShowDecision("Seems you have no connection to the internet. Try again?", null, new System.Action(GetAndManageVersions));
			}
        } else {
            if(all_GameSettings.GameSettings.debug){Debug.Log("Unknown error.");}
			// An empty reply counts as an unknown server error for the version check.
			ShowError(Errors.GetError(ErrorCodes.ErrorServerUnknown), Errors.GetError(ErrorCodes.ErrorVersion));
        }
        DoneRunning();
    }

    /// <summary>
    /// Checks to version of the database parts that get downloaded lazy. This is being called on every app start to get a fresh connection to be able to work with fresh data from our servers.
    /// </summary>
    private void CheckVersionOfType(string datatype, string controlParam,  Action<bool> callback = null, bool openshopcard = false)
    {
    	// The local version of each datatype is kept in PlayerPrefs under the datatype name.
    	// Cached payloads for cards, skills and shop are kept under the name plus Data. Parsing
    	// with InvariantCulture makes "1.5" read as 1.5 on any device locale. callback and
    	// openshopcard are used only by the shop case.
    	switch(datatype){
    		case "app":{
    			// On first sight the app version is seeded with the server value, so a fresh
    			// install never gets the update prompt.
    			if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, float.Parse(controlParam, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
				}
				// Example: stored "1.2" and server "1.3" show the prompt and then store "1.3", so
				// the prompt appears once per newer server version.
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
					if(all_GameSettings.GameSettings.debug){Debug.Log("Application is not the latest version. Please update the application via GooglePlaystore or Github!!!");}
					// ShowDecision receives QuitGame as its action.
					ShowDecision("Please update the application. (Will update automatically later, we promise!)", null, QuitGame);
					PlayerPrefs.SetString(datatype, float.Parse(controlParam, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
				}else{
					if(all_GameSettings.GameSettings.debug){Debug.Log("Application is the latest version.");}
				}
			break;}
			case "cards":{
				// Other types are seeded with "0", so any server version above zero, such as "2",
				// counts as newer and forces a first download.
				if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, "0");
				}
				Debug.Log("<color=#ff0000>Cards version: v"+float.Parse(PlayerPrefs.GetString(datatype))+"</color>");
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
						GetAllCardLibrary();
						if(all_GameSettings.GameSettings.debug){Debug.Log("card version not right, download again");}
					}else if(!PlayerPrefs.HasKey(datatype)){
						GetAllCardLibrary();
						if(all_GameSettings.GameSettings.debug){Debug.Log("No card information found, download info now.");}
					}else{
						// When the version is current, card data is rebuilt from the string stored
						// under cardsData.
						SaveAllCardsFromString(PlayerPrefs.GetString(datatype+"Data"));
						if(all_GameSettings.GameSettings.debug){Debug.Log("card version right, getting from playerprefs");}
					}
				break;}
			case "skills":{
				if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, "0");
				}
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
						GetAllSkills();
						if(all_GameSettings.GameSettings.debug){Debug.Log("skill version not right, download again");}
					}else if(!PlayerPrefs.HasKey(datatype)){
						GetAllSkills();
						if(all_GameSettings.GameSettings.debug){Debug.Log("No skills found in playerprefs, download skill info now.");}
					}else{
						// When the version is current, skills are rebuilt from the string stored
						// under skillsData.
						SaveAllSkillsFromString(PlayerPrefs.GetString(datatype+"Data"));
						if(all_GameSettings.GameSettings.debug){Debug.Log("skill version right, getting from playerprefs");}
					}
				break;}
			case "ai":{
				if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, "0");
				}
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
						GetAllAI();
						if(all_GameSettings.GameSettings.debug){Debug.Log("AI version not right, download again");}
					}else if(!File.Exists(Application.persistentDataPath + "/AI.agm")){
						GetAllAI();
						if(all_GameSettings.GameSettings.debug){Debug.Log("No ai file found, download file now.");}
					}else{
						all_GameSaveController.LoadAIData();
						if(all_GameSettings.GameSettings.debug){Debug.Log("AI version right, getting from file");}
					}
				break;}
			case "location":{
				if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, "0");
				}
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
						// Location has no file check. When current, its data comes from
						// GameSavemanager and is handed to StageDataController.
						GetLocationData();
					}else{
						all_StageDataController.StageDataController.SetLocationData(all_GameSaveController.GameSavemanager.GetLocationData());
					}
				break;}
			case "stage":{
				if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, "0");
				}
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
						GetStageData();
						if(all_GameSettings.GameSettings.debug){Debug.Log("Stage version not right, download again");}
					}else if(!File.Exists(Application.persistentDataPath + "/Stage.agm")){
						GetStageData();
						if(all_GameSettings.GameSettings.debug){Debug.Log("No stage data file found, download file now.");}
					}else{
						all_StageDataController.StageDataController.SetAllStagesData(all_GameSaveController.GameSavemanager.GetStageData());
					}
				break;}
			case "conv":{
				if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, "0");
				}
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
						GetStageDialogues();
						if(all_GameSettings.GameSettings.debug){Debug.Log("Dialogues version not right, download again");}
					}else if(!File.Exists(Application.persistentDataPath + "/Dialogues.agm")){
						GetStageDialogues();
						if(all_GameSettings.GameSettings.debug){Debug.Log("No dialogues file found, download file now.");}
					}else{
						all_GameSaveController.LoadDialogues();
					}
				break;}
			case "shop":{
				// The shop decision rests on a stored end date rather than on controlParam. The
				// local variable starts with a fixed default date.
				string localEndDate = "2015-07-29 00:00:00";
				// When no shop key exists, the default date is written and saved, and this run
				// compares against that default.
				if(!PlayerPrefs.HasKey(datatype)){
					if(all_GameSettings.GameSettings.debug){Debug.Log("!!! NO SHOP FOUND");}
						PlayerPrefs.SetString(datatype, "2015-07-29 00:00:00");
						PlayerPrefs.Save();
				}else{
					localEndDate = PlayerPrefs.GetString(datatype);
					if(localEndDate == string.Empty){
						if(all_GameSettings.GameSettings.debug){Debug.Log("!!! localEndDate was empty");}
						// An empty stored value is replaced by a very early date, so the
						// comparison below always chooses a download.
						localEndDate = "1900-01-01 12:59:59";
					}

				}
				// DateTime.Parse reads the stored text and compares it with local time. A past end
				// date fetches the shop from the server; otherwise shopData is parsed, and both
				// paths pass along the callback and flag.
				if((DateTime.Parse(localEndDate) < DateTime.Now)){
					if(all_GameSettings.GameSettings.debug){Debug.Log("shop version not up to date, download again");}
					GetShopFromServer(callback, openshopcard);
				}else{
					if(all_GameSettings.GameSettings.debug){Debug.Log("shop version up to date, getting from playerprefs");}
					GetShopFromString(PlayerPrefs.GetString(datatype+"Data"), callback, openshopcard);
				}
				break;
				}
			case "news":{
				if(!PlayerPrefs.HasKey(datatype)){
					PlayerPrefs.SetString(datatype, "0");
				}
				if(float.Parse(PlayerPrefs.GetString(datatype), CultureInfo.InvariantCulture) < float.Parse(controlParam, CultureInfo.InvariantCulture)){
						GetAllNews();
						if(all_GameSettings.GameSettings.debug){Debug.Log("Dialogues version not right, download again");}
					}else if(!File.Exists(Application.persistentDataPath + "/News.agm")){
						GetAllNews();
						if(all_GameSettings.GameSettings.debug){Debug.Log("No dialogues file found, download file now.");}
					}else{
						all_GameSaveController.GameSavemanager.GetAllNewsLocal();
					}
				break;}
    	}
       
        
    }
    /// <summary>
    /// Copies the server's version number for one datatype from the list stored by
    /// GetVersionsRoutine into PlayerPrefs and saves it. If no entry matches, nothing is written.
    /// For example, "cards" with version "3" sets the cards key to "3", so the next check loads the
    /// cache instead of downloading.
    /// </summary>
    private void SetVersionOfDatatypeToLastVersion(string datatype){
    	List<object> versionList = all_GameConstants.GameConstants.GetVersions();
    	foreach (object version in versionList){
            Dictionary<string, object> versionDict = (Dictionary<string, object>)version;
            object versionObject;
            if (versionDict.TryGetValue("datatype", out versionObject)){
                string _datatype = versionObject.ToString();
                if(_datatype == datatype){
                	if (versionDict.TryGetValue("version_number", out versionObject)){
                        string version_number = versionObject.ToString();
                        // The version is stored as the received string and parsed as a float in
                        // CheckVersionOfType.
                        PlayerPrefs.SetString(datatype, version_number);
                        PlayerPrefs.Save();
                    }
                }
            }
        }
    }
    public void CheckAssetBundleInformation()
    {
        // The asset bundle routine starts only when animeExpo is false.
        if(!animeExpo){
            StartCoroutine(CheckAssetBundleInformationRoutine());
        }
    }


}
