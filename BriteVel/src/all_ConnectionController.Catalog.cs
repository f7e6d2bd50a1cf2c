/*
 * Fetches catalog and account data from PHP endpoints under serverURL and turns each reply into
 * local state: AI opponents, the card library, the player's cards and decks, news, skills,
 * leaderboards and server time, plus deck upload and a mailing-list subscription. Each public
 * entry point starts a coroutine that posts a WWWForm, usually with a "function" field naming the
 * server action, and then polls isDone once per frame until the request finishes or timeOut
 * seconds of Time.time pass. A timeout or an empty reply goes to ShowError, and other replies are
 * parsed with MiniJSON and handed to manager singletons, PlayerPrefs or the save controller. The
 * AI, card, news and skill saves finish by recording the data version through
 * SetVersionOfDatatypeToLastVersion. Most routines pair IsRunning with DoneRunning and run any
 * callback after their error or success branch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static all_GameSettings;

public partial class all_ConnectionController : MonoBehaviour {

	/// <summary>
	/// Requests the enemy AI list with function getEnemyAi and passes any non-empty reply to
	/// SaveAllAiFromJson.
	/// </summary>
	IEnumerator GetAllAiRoutine () {
		float startTime = Time.time;

		WWWForm getAllAiRequestForm = new WWWForm();
		getAllAiRequestForm.AddField ("function", "getEnemyAi");
		WWW getAllAiRequest = new WWW (serverURL + "DataController.php", getAllAiRequestForm);

		// Yielding null resumes on the next frame, so the wait is measured in Time.time seconds.
		// For example, with startTime 10 and timeOut 15, polling stops at 25 even if the request
		// is still open.
		while (!getAllAiRequest.isDone && Time.time < startTime + timeOut) {yield return null;}

		if(getAllAiRequest.isDone) {
			Debug.Log("AI data: "+getAllAiRequest.text);}

		// Showing the timeout error does not end the routine, so execution goes on to the
		// empty-text check below.
		if (!getAllAiRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.Log("timeOut");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorAI) + "\nPlease try again.");
		}

		if (getAllAiRequest.text == string.Empty) { 
			if(GameSettings.debug) {
				Debug.LogWarning("No response from server.");
			}
			ShowError (WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorServer),WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorAI));

		} else {
			// Only a non-empty reply reaches the parser. What counts as valid JSON is decided
			// inside SaveAllAiFromJson.
			SaveAllAiFromJson(getAllAiRequest.text);
		}
		DoneRunning ();
	}

	/// <summary>
	/// Expects a JSON array of objects and builds one AI per object. A key that is absent leaves
	/// that field at its default. If the text is not an array of objects, the casts throw and
	/// nothing is saved or versioned.
	/// </summary>
	void SaveAllAiFromJson (string allAiInfo)
	{
		if(GameSettings.debug) {
			Debug.Log("create ai from string: " + allAiInfo);
		}

		List<AI> newAIList = new List<AI> ();


		object aiInfos = null;
		aiInfos = MiniJSON.Json.Deserialize (allAiInfo);

		// try to cast as list
		List<object> AIInfosList = (List<object>)aiInfos;

		// parse every AI in resulting list of AIs as a string and save as AI Type
		object output = null;

		// Each element must be a JSON object, because MiniJSON yields Dictionary<string,object>
		// for objects and the cast below requires it.
		foreach (object anAiInfo in AIInfosList) {
			Dictionary<string,object> anAiDict = (Dictionary<string,object>)anAiInfo;

			AI newAI = new AI ();


			// Values go through ToString before TryParse, so both numeric and quoted JSON values
			// work. TryParse writes 0 to the field when parsing fails, so "abc" gives aiID 0.
			if (anAiDict.TryGetValue("enemy_id", out output)) {
				Int32.TryParse (output.ToString(), out newAI.aiID);
			}
			if (anAiDict.TryGetValue("enemy_name", out output)) {
				newAI.aiName = output.ToString();
			}
			if (anAiDict.TryGetValue("enemy_avatar_id", out output)) {
				newAI.avID = output.ToString();
			}

			if (anAiDict.TryGetValue("rank", out output)) {
				Int32.TryParse (output.ToString(), out newAI.aiRank);
			}
			if (anAiDict.TryGetValue("hp", out output)) {
				Int32.TryParse (output.ToString(),out newAI.hp);
			}

			if (anAiDict.TryGetValue("ai_behaviour", out output)) {
				int aiBehav = 0;
				Int32.TryParse (output.ToString(), out aiBehav);

				// Any parsed integer is cast to AiBehavior, even one with no named member, and an
				// unparsable value becomes member 0.
				newAI.aiBehaviour = (AiBehavior)aiBehav;
			}
			if (anAiDict.TryGetValue("ai_difficulty", out output)) {
				int aiDiff = 0;
				Int32.TryParse (output.ToString(), out aiDiff);

				newAI.aiDifficulty = (AiDifficulty)aiDiff;
			}

			// The deck string is comma-separated card ids. "12,7,33" becomes card_0 = "12", card_1
			// = "7", card_2 = "33", with the values kept as strings.
			if (anAiDict.TryGetValue("deck", out output)) {
				Debug.Log("getting AI deck: "+output.ToString()); //string Deck is just the card id's separated by , so we can make an array of it and then separate the individual string array into a dictionary

				Dictionary<string, object> deckDict = new Dictionary<string, object>();

				string[] deckArray = output.ToString().Split(',');
				int counter = 0;

				while (counter < deckArray.Length) {
					deckDict.Add ("card_"+counter.ToString(), deckArray[counter]);
					counter++;
				}

				newAI.newAIDeck = deckDict;
			}

			// aiSkills is always set to a fresh empty list, so an AI with no skilltypes key still
			// has a non-null, empty skill list.
			newAI.aiSkills = new List<SkillType> ();
			if (anAiDict.TryGetValue("skilltypes", out output) && output != null) {
				if(GameSettings.debug) {
					Debug.Log(output.ToString());
				}
				string[] skillIDsArray = output.ToString().Split(',');
				int counter = 0;
				while (counter < skillIDsArray.Length) {
					if(GameSettings.debug) {
						Debug.Log("Ai skill enums: "+skillIDsArray[counter]);
					}
					// Entries equal to "-1" are skipped, so "3,-1,5" yields skills 3 and 5. A
					// non-numeric entry parses to 0 and is added as SkillType 0.
					if (skillIDsArray[counter] != "-1") {
						int skillEnumB = 0;
						Int32.TryParse (skillIDsArray [counter], out skillEnumB);
						newAI.aiSkills.Add ((SkillType)skillEnumB);
					}
					counter++;
				}
			}


			// The finished list is saved as a whole only after every entry has been parsed.
			newAIList.Add(newAI);
		}
		//save the ai list
		all_GameSaveController.SaveAIData (newAIList);
		//save version of ai saved
		SetVersionOfDatatypeToLastVersion ("ai");
	}

	/// <summary>
	/// When animeExpo is set, no request is made and the card library is left as it is.
	/// </summary>
	public void GetAllCardLibrary(){
		if (animeExpo) {
		} else {
			StartCoroutine(GetAllCardLibraryRoutine ());
		}
	}

	/// <summary>
	/// Posts getCardLibrary. On timeout or an empty reply the cached library and its version are
	/// not touched.
	/// </summary>
	IEnumerator GetAllCardLibraryRoutine(){

		if(GameSettings.debug) {
			Debug.Log("<b>try to get card library.</b>");
		}
		WWWForm cardInfoRequestForm = new WWWForm();
		cardInfoRequestForm.AddField ("function", "getCardLibrary");

		IsRunning();

		float startTime = Time.time;
		WWW cardInfoRequest = new WWW (serverURL + "DataController.php", cardInfoRequestForm);

		while (!cardInfoRequest.isDone && Time.time < startTime + timeOut) {yield return null;}

		if(cardInfoRequest.isDone) {
			Debug.Log("Card library response: "+cardInfoRequest.text);}

		// The branches are checked in order: timeout first, then a non-empty reply, then an empty
		// one.
		if (!cardInfoRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.Log("Timeout: Couldn't reach server.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorCardLibrary) + "\nPlease try again.");
		} else if (cardInfoRequest.text != string.Empty) {
			// A non-empty reply replaces the in-memory card list and the cached copy.
			SaveAllCardsFromString (cardInfoRequest.text);
		} else if (cardInfoRequest.text == string.Empty) {
			if(GameSettings.debug) {
				Debug.Log("Server error.");
			}
			ShowError (WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorCardLibrary));
		} else {
			if(GameSettings.debug) {
				Debug.Log("Unknown error.");
			}
			ShowError (WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorServerUnknown), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorCardLibrary));
		}

		DoneRunning ();
	}

	/// <summary>
	/// Clears the card manager's list before adding, so the list ends up holding exactly the
	/// entries in this reply. The raw text is written to PlayerPrefs "cardsData" and the version is
	/// updated only after every entry has been added.
	/// </summary>
	void SaveAllCardsFromString (string allCardInfo) {

		object cardInfos = null;
		cardInfos = MiniJSON.Json.Deserialize (allCardInfo);

		// try to cast as list
		List<object> cardInfosList = (List<object>)cardInfos;

		// parse every card in resulting list of cards as a string and save as Card dictionary
		all_CardManager.Cardmanager.RemoveCardList ();
		foreach(object card in cardInfosList){
			Dictionary<string,object> cardInformationDict = (Dictionary<string,object>)card;

			// Each card object is handed to AddCardInfo unchanged, and that method decides which
			// fields to read.
			all_CardManager.Cardmanager.AddCardInfo (cardInformationDict);
		}

		//Store card data as card library locally
		PlayerPrefs.SetString ("cardsData", allCardInfo);

		//save version of server card data to local metadata
		SetVersionOfDatatypeToLastVersion ("cards");
	}

	/// <summary>
	/// Fetches one card's data by id and delivers it through the optional callback.
	/// </summary>
	public void GetCardInformation (string cardID, System.Action<Dictionary<string,object> > callback = null) {
		StartCoroutine (GetCardInformationRoutine(cardID, callback));
	}

	/// <summary>
	/// The callback receives an empty dictionary on timeout, on an empty reply or when the reply
	/// does not parse. Otherwise it receives the first object of the returned array.
	/// </summary>
	IEnumerator GetCardInformationRoutine(string cardID, System.Action<Dictionary<string,object>> callback = null) {

		Dictionary<string,object> cardInfo = new Dictionary<string,object>();
		List<object> tempList = new List<object>();
			
		WWWForm getCardInformationForm = new WWWForm();

		getCardInformationForm.AddField ("card_id", cardID);
		getCardInformationForm.AddField ("function", "getCardInfo");

		IsRunning();

		float startTime = Time.time;
		WWW getCardInformationRequest = new WWW (serverURL + "DataController.php", getCardInformationForm);

		while (!getCardInformationRequest.isDone && Time.time < startTime + timeOut) {yield return null;}

		if (!getCardInformationRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.Log("Timeout: Couldn't reach server.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorCardInfo) + "\nPlease try again.");
		} else if (getCardInformationRequest.text != string.Empty) {
			if(GameSettings.debug) {
				Debug.Log(getCardInformationRequest.text);
			}

			object response = null;
			response = MiniJSON.Json.Deserialize (getCardInformationRequest.text);
			if (response != null) {
				tempList = (List<object>)response;
				// Only the first object of the reply array is used, and any later entries are
				// ignored.
				cardInfo = (Dictionary<string,object>)tempList [0];
			}
				
				
		} else{
			if(GameSettings.debug) {
				Debug.Log("Error in database, couldn't find card.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorCardInfo));
		}
			

		// This sits outside the branches, so the callback runs on every path that reaches it,
		// including after ShowError.
		if (callback != null)
			callback (cardInfo);

		DoneRunning ();
	}

    /// <summary>
    /// Player cards are cleared before the request, so if the request fails the collection stays
    /// empty.
    /// </summary>
    public void GetAllUserCards(System.Action callback = null)
    {
        //clean old collections
        all_CardManager.Cardmanager.RemoveAllCardList();

        //start the web request
        StartCoroutine(GetUserCards(callback));
    }

	IEnumerator GetUserCards(System.Action callback = null){


		WWWForm allCardsRequestForm = new WWWForm ();

		// Sends the local player's id as user_id to UserController.php with function
		// getUsersCards.
		allCardsRequestForm.AddField ("user_id", all_PlayerController.localPlayer.GetUserID());
		allCardsRequestForm.AddField ("function", "getUsersCards");

		IsRunning();

		float startTime = Time.time;
		WWW allCardsRequest = new WWW (serverURL + "UserController.php", allCardsRequestForm);

		while (!allCardsRequest.isDone && Time.time < startTime + timeOut) { yield return null; }

		if (!allCardsRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.Log("Timeout: Couldn't reach server.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorUserCards) + "\nPlease try again.");
		} else if (allCardsRequest.text == string.Empty) {
			if(GameSettings.debug) {
				Debug.Log("Error in database.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorUserCards));
		} else {

			if(GameSettings.debug) {
				Debug.Log (allCardsRequest.text);
			}

			// The raw reply text is passed to AddPlayerCards, which does its own parsing.
			all_CardManager.Cardmanager.AddPlayerCards (allCardsRequest.text, false);
		}

        // Runs after the error branches too, so callers should not treat the callback as a sign of
        // success.
        if (callback != null)
        {
            callback();
        }

		DoneRunning ();
	}

    /// <summary>
    /// The new-deck list is cleared before the request, so a failed request leaves it empty.
    /// </summary>
    public void GetAllUserDeck(System.Action callback = null)
    {

        all_CardManager.Cardmanager.ClearNewDeckList();

        StartCoroutine(GetUserDeck(callback));
    }

	/// <summary>
	/// Posts getUsersDecks for the local player to DeckController.php and hands each returned deck
	/// object to listDeckInfo.
	/// </summary>
	IEnumerator GetUserDeck(System.Action callback = null){

		WWWForm allDeckRequestForm = new WWWForm ();

		allDeckRequestForm.AddField ("user_id", all_PlayerController.localPlayer.GetUserID());
		allDeckRequestForm.AddField ("function", "getUsersDecks");

		IsRunning();

		float startTime = Time.time;
		WWW allDeckRequest = new WWW (serverURL + "DeckController.php", allDeckRequestForm);

		while (!allDeckRequest.isDone && Time.time < startTime + timeOut) {yield return null;}

		if(allDeckRequest.isDone) {
			Debug.Log("Get deck response: "+allDeckRequest.text);}

		if(GameSettings.debug) {
			Debug.Log("allDeckRequest response: " + allDeckRequest.text);
		}

		if (!allDeckRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.Log("Timeout: Couldn't reach server.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorUserDeck) + "\nPlease try again.");
		} else if (allDeckRequest.text == string.Empty) {
			if (GameSettings.debug) {
				Debug.Log ("Error in database.");
			}
			ShowError (WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorUserDeck));
		} else if (allDeckRequest.text == "prepare error[]") {
			if (GameSettings.debug) {
				Debug.Log ("Error in database.");
			}
			ShowError (WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorUserDeck));
		} else {

			object deckInfos = null;
			deckInfos = MiniJSON.Json.Deserialize (allDeckRequest.text);

			// try to cast as list
			List<object> deckInfosList = (List<object>)deckInfos;

			// parse every card in resulting list of cards as a string and save as Card dictionary
			foreach(object card in deckInfosList){
				// Each element must be a JSON object, or the cast throws before the callback and
				// DoneRunning are reached.
				Dictionary<string,object> cardInformationDict = (Dictionary<string,object>)card;

				all_CardManager.Cardmanager.listDeckInfo (cardInformationDict);
			}
		}

        if (callback != null)
        {
            callback();
        }

		DoneRunning ();
	}

	/// <summary>
	/// Uploads one deck slot. deckNum goes out as deck_number and DeckString as cards_in_deck, in
	/// whatever card-list format the caller builds.
	/// </summary>
	public void UploadDeck(int deckNum, string DeckString, System.Action<string> callback = null){
		StartCoroutine (UploadDeckRoutine(deckNum, DeckString, callback));
	}

	/// <summary>
	/// Always reports a result string through the callback, including after a timeout.
	/// </summary>
	IEnumerator UploadDeckRoutine(int deckNum, string DeckString, System.Action<string> callback = null){

		WWWForm uploadDeckRequestForm = new WWWForm ();

		uploadDeckRequestForm.AddField ("user_id", all_PlayerController.localPlayer.GetUserID());
		uploadDeckRequestForm.AddField ("function", "uploadDeck");
		uploadDeckRequestForm.AddField ("deck_number", deckNum);
		uploadDeckRequestForm.AddField ("cards_in_deck", DeckString);

		IsRunning ();

		float startTime = Time.time;
		WWW uploadDeckRequest = new WWW (serverURL + "DeckController.php", uploadDeckRequestForm);

		while (!uploadDeckRequest.isDone && Time.time < startTime + timeOut) { yield return null; }

		if (!uploadDeckRequest.isDone && (Time.time > startTime + timeOut)) {
			ShowError (WelriBex.Errors.GetError (WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorUserUploadDeck) + "\nPlease try again.");
		}

		if(GameSettings.debug) {
			Debug.Log (uploadDeckRequest.text);
		}
		// "deckUploaded" maps to the success message, and "TooManyTimesSameCard" or
		// "NotOwnedCards" map to the save error. Any other reply, timeout included, leaves "no
		// answer". The comparison is exact, so extra whitespace in the reply also gives "no
		// answer".
		string result = "no answer";

		if(uploadDeckRequest.text == "deckUploaded"){
			result =  "Deck has been saved and set as current";
		} else if(uploadDeckRequest.text == "TooManyTimesSameCard" || uploadDeckRequest.text == "NotOwnedCards"){
			result = "Error while saving deck"; }
		
			
		//final communication
		if (callback != null)
			callback (result);

		DoneRunning ();
	}

	public void GetAllNews(){
		StartCoroutine(GetAllNewsRoutine());
	}

	/// <summary>
	/// Posts getAllNews to DataController.php and hands the reply text to SaveAllNews.
	/// </summary>
	IEnumerator GetAllNewsRoutine(){

		WWWForm getAllNewsRequestForm = new WWWForm();
		getAllNewsRequestForm.AddField("function", "getAllNews");

		IsRunning();

		float startTime = Time.time;
		WWW getAllNewsDataRequest = new WWW (serverURL + "DataController.php", getAllNewsRequestForm);

		while(!getAllNewsDataRequest.isDone && Time.time < startTime + timeOut) {yield return null;}

		if(GameSettings.debug) {
			Debug.Log("News data: "+getAllNewsDataRequest.text);
		}

		// On timeout the news fetch fails silently, without calling ShowError. An empty reply
		// still goes to SaveAllNews, which saves nothing when Deserialize returns null.
		if(!getAllNewsDataRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.LogWarning("timeOut");
			}
		}else{
			SaveAllNews(getAllNewsDataRequest.text);
		}
		DoneRunning ();
	}

	/// <summary>
	/// Builds one New per JSON object, copying id, title and body as strings and unlocked_by as an
	/// integer.
	/// </summary>
	void SaveAllNews (string newsData) {

		List<New> newList = new List<New>();

		object output = null;
		output = MiniJSON.Json.Deserialize (newsData);
		object infoOut = null;
		//get as list
		List<object> newsInfosList = (List<object>)output;
		// A reply that does not deserialize ends here, with nothing saved and the news version
		// left unchanged.
		if (newsInfosList == null) {
			return;
		}

		foreach (object newsItem in newsInfosList) {

			Dictionary<string, object> temporalDict = (Dictionary<string, object>)newsItem;
			New newNew = new New ();

			if (temporalDict.TryGetValue ("id", out infoOut)) {
				newNew.id = infoOut.ToString();
			}
			if (temporalDict.TryGetValue ("title", out infoOut)) {
				newNew.title = infoOut.ToString();
			}
			if (temporalDict.TryGetValue ("body", out infoOut)) {
				newNew.body = infoOut.ToString();
			}
			if (temporalDict.TryGetValue ("unlocked_by", out infoOut)) {
				// An unlocked_by value that cannot be parsed is stored as 0.
				Int32.TryParse (infoOut.ToString(), out newNew.unlocked_by);
			}

			newList.Add (newNew);
		}

		//save to game controller
		all_GameSaveController.GameSavemanager.SaveAllNews (newList);
		//save version of news saved
		SetVersionOfDatatypeToLastVersion ("news");
	}

    /// <summary>
    /// Submits an email to the mailing-list endpoint and returns a localized message through the
    /// callback.
    /// </summary>
    public void SubscribeRequest(string emailAddress, System.Action<string> callback)
    {
        StartCoroutine(SubscribeRequestRoutine(emailAddress, callback));
    }

    IEnumerator SubscribeRequestRoutine(string emailAddress, System.Action<string> callback){
        WWWForm subscribeRequestForm = new WWWForm();
		subscribeRequestForm.AddField("email", emailAddress);
		WWW subscribeRequest = null;
			

		IsRunning();

		float startTime = Time.time;

		// Japanese selects demoMailRegisterjp.php, and every other language uses
		// demoMailRegister.php.
		if(all_LocalizationController.Localizationcontroller.GetCurrentLanguage() == Language.Japanese){
			subscribeRequest = new WWW (serverURL + "demoMailRegisterjp.php", subscribeRequestForm);
		}else{
			subscribeRequest = new WWW (serverURL + "demoMailRegister.php", subscribeRequestForm);
		}

        string messageForUser = string.Empty;

        // This wait allows 5 seconds more than the other requests, so with a timeOut of 10 it
        // gives up after 15.
        while (!subscribeRequest.isDone && Time.time < startTime + timeOut + 5) { yield return null; }

			// Reply mapping: "emailExists" gives 107, "OK" gives 108, and an empty or any other
			// reply gives 106. The code is used as a localization key below. A timeout sets 106
			// but skips the text lookup, so the callback gets an empty string.
			int messageCode = 0;
			//check if we didnt get an timeout
			if (!subscribeRequest.isDone && (Time.time > startTime + timeOut + 5)) {

				Debug.Log ("Something went wrong, please try again later");
				messageCode = 106;
			}
			else{
			
				//clean response from spaces and null chars and post response string 
				string response = System.Text.RegularExpressions.Regex.Replace(subscribeRequest.text, @"\s+", "");
				// Whitespace has already been stripped, so a reply such as "OK\n" still matches
				// "OK".
				Debug.Log("RESPONSE OF SUBSCRIPTION: "+response);


				if (response == string.Empty) {

					messageCode = 106;

				} else if (response == "emailExists") {

					messageCode = 107;

				} else if (response == "OK") {

					messageCode = 108;

				} else {
					messageCode = 106;
				}

				// Only English uses GetEnText, and every other language falls back to GetJpText.
				if (all_LocalizationController.Localizationcontroller.GetCurrentLanguage () == Language.English) {
					messageForUser = all_LocalizationController.Localizationcontroller.GetEnText (messageCode);

					//if it was success add the emailAddress to the message
					if (messageCode == 108) {
						// On success the English text is followed by the address and a period,
						// while the other branch puts the address in front of the localized text.
						messageForUser += emailAddress + ".";
					}
				} else {
					messageForUser = all_LocalizationController.Localizationcontroller.GetJpText (messageCode);

					//if it was success add the emailAddress to the message
					if (messageCode == 108) {
						messageForUser = emailAddress + messageForUser;
					}
				}

			}

			// The callback receives messageForUser in every case, and it is empty after a timeout.
			if (callback != null) {
				callback (messageForUser);
			}
			
		DoneRunning ();
	}

	public void GetAllSkills(){
		StartCoroutine (GetAllSkillsRoutine());
	}

	/// <summary>
	/// Posts getAllSkills and passes any non-empty reply to SaveAllSkillsFromString. A timeout
	/// shows its error and execution still reaches the empty check.
	/// </summary>
	IEnumerator GetAllSkillsRoutine(){
		WWWForm getAllSkillsRequestForm = new WWWForm ();
		getAllSkillsRequestForm.AddField ("function", "getAllSkills");

		IsRunning();

		float startTime = Time.time;
		WWW getAllSkillsRequest = new WWW (serverURL + "DataController.php", getAllSkillsRequestForm );

		while (!getAllSkillsRequest.isDone && Time.time < startTime + timeOut) { yield return null; }

		if (!getAllSkillsRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.Log("timeOut");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorSkills) + "\nPlease try again.");
		}

		if (getAllSkillsRequest.text == string.Empty) {
			if(GameSettings.debug) {
				Debug.LogWarning("No response from server.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorSkills));

		} else {
			if(GameSettings.debug) {
				Debug.Log("All skills response: "+getAllSkillsRequest.text);
			}
			SaveAllSkillsFromString (getAllSkillsRequest.text);
		}
		DoneRunning ();
	}
	/// <summary>
	/// Collects every skill object into a list for CreateSkills, then caches the raw text under
	/// PlayerPrefs "skillsData" and records the skills version. A reply that is not an array of
	/// objects throws before anything is saved.
	/// </summary>
	void SaveAllSkillsFromString(string allSkillsInfo){
			
		List<Dictionary<string,object>> allSkillsInformationDict = new List<Dictionary<string,object>> ();

		object skillInfos = null;
		skillInfos = MiniJSON.Json.Deserialize(allSkillsInfo);

		foreach(object skill in (List<object>)skillInfos){
			allSkillsInformationDict.Add((Dictionary<string,object>)skill);
		}

		//Save skills to skill controller
		all_SkillController.Skillcontroller.CreateSkills (allSkillsInformationDict);

		//Store skills data as skills library locally
		PlayerPrefs.SetString ("skillsData", allSkillsInfo);

		//save version of server skills data to local metadata
		SetVersionOfDatatypeToLastVersion ("skills");
	}

	public void GetAllLeaderboards(System.Action callback = null){
		StartCoroutine (GetLeaderboards(callback));
	}

	/// <summary>
	/// Fetches the leaderboard for the local player. The reply is expected to be the player's rank
	/// as a bare integer followed directly by a JSON array of entries.
	/// </summary>
	IEnumerator GetLeaderboards(System.Action callback = null){

		WWWForm allLeaderboardsRequestForm = new WWWForm ();

		allLeaderboardsRequestForm.AddField ("user_id", all_PlayerController.PlayerController.GetLocalPlayer().GetUserID());
		allLeaderboardsRequestForm.AddField ("function", "getLeaderBoardData");

		IsRunning();

		float startTime = Time.time;
		WWW allLeaderboardsRequest = new WWW (serverURL + "DataController.php", allLeaderboardsRequestForm);

		while (!allLeaderboardsRequest.isDone && Time.time < startTime + timeOut) {yield return null;}

		if (!allLeaderboardsRequest.isDone && (Time.time > startTime + timeOut)) {
			if(GameSettings.debug) {
				Debug.Log("timeOut");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLeaderBoard) + "\nPlease try again.");

		}

		object rankInfos = null;
		int Grank = 0;
		// On an empty reply Grank stays 0 and rankInfos stays null, so the player's rank is still
		// set to 0 below and the existing ranklist is kept.
		if (allLeaderboardsRequest.text == string.Empty) {
			if(GameSettings.debug) {
				Debug.Log("Error from server.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLeaderBoard) + "\nPlease try again.");

		}
		else {

			//Seperating player's ranking from list
			Grank = Convert.ToInt32(allLeaderboardsRequest.text.Remove (allLeaderboardsRequest.text.IndexOf ('['), allLeaderboardsRequest.text.Length - allLeaderboardsRequest.text.IndexOf ('[')));
			// Given "42[{...},{...}]", the Remove on the line above keeps "42", so Grank is 42.
			// This Remove keeps "[{...},{...}]" for the JSON parser.
			string ranktext = allLeaderboardsRequest.text.Remove (0, allLeaderboardsRequest.text.IndexOf ('['));
			if(GameSettings.debug) {
				Debug.Log (ranktext);
			}
			rankInfos = MiniJSON.Json.Deserialize (ranktext);

		}

		//Set the local player's ranking
		menu_RankingController.Rankingcontroller.SetLocalPlayerRank (Grank);

		if(GameSettings.debug) {
			Debug.Log(allLeaderboardsRequest.text);
		}

		// try to cast as list
		List<object> leaderboardsInfosList = (List<object>)rankInfos;

		// parse every ranking entry and add it to the ranking controller
		if (leaderboardsInfosList != null) {
			// The ranklist is cleared only when a new list parsed, so a failed fetch keeps the
			// previous entries.
			menu_RankingController.Rankingcontroller.ranklist.Clear ();
			foreach (object ranks in leaderboardsInfosList) {
				Dictionary<string, object> rankInformationDict = (Dictionary<string, object>)ranks;


				menu_RankingController.Rankingcontroller.AddUser (rankInformationDict);
			}
		}

		if (callback != null) {
			callback ();
		}

		DoneRunning ();
	}
    
	/// <summary>
	/// IsRunning is called here rather than inside GetTime, so GetTime is paired with this entry
	/// point.
	/// </summary>
	public void GetCurrentTime(){
		IsRunning();

		StartCoroutine (GetTime ());
	}

	IEnumerator GetTime(){
		float startTime = Time.time;

		WWWForm getTimeRequestForm = new WWWForm();
		getTimeRequestForm.AddField ("function", "getTime");
		WWW getTimeRequest = new WWW(serverURL + "DataController.php", getTimeRequestForm);

		while(!getTimeRequest.isDone && Time.time < startTime + timeOut) {
			yield return null;
		}

		// A timeout or empty reply shows an error and skips the time update and notification.
		if(!getTimeRequest.isDone && (Time.time > startTime + timeOut)) {
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetTime) + "\nPlease try again.");
			DoneRunning();
			yield return null;
		} else if(getTimeRequest.text == string.Empty) {
			if(GameSettings.debug) {
				Debug.Log("Error from server.");
			}
			ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetTime)+ "\nPlease try again.");
			DoneRunning();
			yield return null;
		} else {

			// A reply that is malformed, such as one with no space, fewer than three time parts or
			// non-digits, throws inside this block. The exception is caught and only logged in
			// debug, and the shop time is left unchanged.
			try{
				/* date_time = ["2013-06-19", "16:46:23"] */
				string[] date_time = getTimeRequest.text.Split(' ');
				// Uses the part after the first space as HH:MM:SS, so "16:46:23" becomes
				// SetTimeNow(16, 46, 23).
				string[] timenow = date_time [1].Split (':');

				if(GameSettings.debug) {
					Debug.Log(timenow[0]+":"+timenow[1]+":"+timenow[2]);
				}
				//update time left for shop card panel

				shop_TimeCountdown.TimeCountdown.SetTimeNow(Convert.ToInt32(timenow[0]),Convert.ToInt32(timenow[1]),Convert.ToInt32(timenow[2]));

				// Schedules the shop notification using the seconds between the time just set and
				// the countdown's target.
				all_PushNotificationController.PushNotificationmanager.PushNotify(shop_TimeCountdown.TimeCountdown.GetSecondsBetweenTNowandTargetT(),"NEW CARDS IN SHOP!","Check it out while it lasts.",true);

			}catch(Exception e){
				if(GameSettings.debug) {
					Debug.Log (e.Message);
				}
			}
		}

		DoneRunning ();
	}

	//GET ALL SHOP ITEMS
    public void GetAllShopItems(System.Action<bool> callback = null, bool openshopcard = false)
    {
			if(GameSettings.debug) {
				Debug.Log ("!!!!!!!!! GetAllShopItems() > CheckVersion Shop >");
			}
			// Passes the stored "shop" version string to CheckVersionOfType along with the
			// callback and openshopcard flag, which receives them for the shop fetch.
			CheckVersionOfType ("shop", PlayerPrefs.GetString ("shop"), callback, openshopcard);
    }

    /// <summary>
    /// Marks the controller as running before starting GetShopItems, passing the callback and
    /// openshopcard unchanged.
    /// </summary>
    void GetShopFromServer(System.Action<bool> callback = null, bool openshopcard = false)
    {
        IsRunning();

        StartCoroutine(GetShopItems(callback, openshopcard));

    }
}
