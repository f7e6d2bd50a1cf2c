/*
 * Fetches game data from the server script DataController.php through WWW form posts, and hands
 * the parsed results to AssetBundleManager, all_GameSaveController and all_StageDataController.
 * Every routine posts a form whose "function" field picks the server action and then polls once
 * per frame until the request is done or timeOut seconds pass. It then sorts the reply into
 * timeout, empty, error or data, and parses data with MiniJSON as a list of dictionaries.
 * IsRunning and DoneRunning bracket the work. GetUserLocationInfoRoutine and GetStageStatusRoutine
 * only lower that state, so StageClearedRoutine raises it for them before it starts them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MiniJSON;
using UnityEngine;
using System.Collections;
using System.IO;

public partial class all_ConnectionController : MonoBehaviour {

	#region AssetBundle

	/// <summary>
	/// Get all assetbundles
	/// </summary>
	private IEnumerator CheckAssetBundleInformationRoutine() {
		// The resolution field lets the server answer with bundles that match the screen height
		// chosen by GetResolutionType.
		WWWForm assetBundleInfoForm = new WWWForm();
		assetBundleInfoForm.AddField("resolution", GetResolutionType());
		assetBundleInfoForm.AddField("function", "getAssetBundleInfo");
		
		// Time.time is in seconds, so the deadline is startTime + timeOut seconds from now.
		float startTime = Time.time;
		IsRunning();
		WWW assetBundleInfoRequest = new WWW(serverURL + "DataController.php", assetBundleInfoForm);
		// Yielding null resumes the loop on the next frame, so the wait never blocks the main
		// thread.
		while (!assetBundleInfoRequest.isDone && Time.time < (startTime + timeOut)) {
			yield return null;
		}

		// Logged even when debug is off, and before the timeout check, so a timed-out request logs
		// its partial text too.
		Debug.Log("Assetbundle info request: " + assetBundleInfoRequest.text);
		
		// The loop exits with Time.time >= deadline, so an unfinished request exactly at the
		// deadline skips both this branch and the isDone branch and reaches the final else.
		if (!assetBundleInfoRequest.isDone && Time.time > (startTime + timeOut)) { // Time out
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetAssetBundleVersion),
				"Please try again.",
				true);
		} else if (assetBundleInfoRequest.isDone) {
			// All whitespace is removed, and the JSON below is parsed from this stripped text, so
			// spaces inside string values such as bundle names or links are lost too.
			string response = Regex.Replace(assetBundleInfoRequest.text, @"\s+", string.Empty);

			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("Asset bundle information response: " + response);
			}
				
			if (response == string.Empty) { // no repsonse
				if (all_GameSettings.GameSettings.debug) {
					Debug.Log("Empty server response.");
				}

				ShowError(
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServerUnknown),
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetAssetBundleVersion),
					null,
					true);

			} else if (response == "error" || response == "error[]") {
				if (all_GameSettings.GameSettings.debug) {
					Debug.Log("Server error.");
				}
					
				ShowError(
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetAssetBundleVersion),
					null,
					true);
			} else {
				// The cast throws if the reply is JSON but not an array, and the foreach below
				// throws on any element that is not an object.
				List<object> responseObjects = (List<object>)Json.Deserialize(response);

				List<AssetDownloadRequest> requests = new List<AssetDownloadRequest>();

				//Load local version
				AssetBundleVersions localVersions = AssetBundleManager.manager.VersionList;
				// Collects local entries whose download folder no longer exists; they are removed
				// from the version list after the matching loop, not during it.
				var versionToRemove = new List<KeyValuePair<string, int>>();

				// With no Downloads directory, every local entry counts as folder-less, so each
				// matching server bundle is downloaded again.
				var folders = new string[0];
				if (Directory.Exists(Application.persistentDataPath + "/Downloads/")) {
					folders = Directory.GetDirectories(Application.persistentDataPath + "/Downloads/");
				}

				var folderNames = new List<string>();
				for (int i = 0; i < folders.Length; i++) {
					// Keeps only the last path segment, e.g. ".../Downloads/forest" gives
					// "forest", which is then compared with bundle names.
					folderNames.Add(folders[i].Substring(folders[i].LastIndexOf('/') + 1));
				}

				foreach (Dictionary<string, object> info in responseObjects) {
					string assetBundleName = string.Empty;
					string dlLink = string.Empty;
					string bundleType = string.Empty;
					// int.TryParse writes 0 on failure, so a "version" of "abc" becomes 0, while a
					// missing key keeps -1.
					int version = -1;
					int bundleID = -1;

					object value;
					if (info.TryGetValue("assetBundleName", out value)) {
						assetBundleName = value.ToString();
					}
					
					if (info.TryGetValue("version", out value)) {
						int.TryParse(value.ToString(), out version);
					}
					
					if (info.TryGetValue("link", out value)) {
						dlLink = value.ToString();
					}
					
					if (info.TryGetValue("bundle_id", out value)) {
						int.TryParse(value.ToString(), out bundleID);
					}
					
					if (info.TryGetValue("bundleType", out value)) {
						bundleType = value.ToString();
					}
					
					requests.Add(new AssetDownloadRequest(dlLink, version, assetBundleName, bundleType, bundleID));
				}

				if (all_GameSettings.GameSettings.debug) {
					Debug.Log("check " + requests.Count + " assetbundles");
				}
					
				// The debug block is the body of this brace-less if, so it logs only when the
				// local list exists.
				if (localVersions.assetBundleVersions != null)
				if (all_GameSettings.GameSettings.debug) {
					Debug.Log("Local bundles found: " + localVersions.assetBundleVersions.Count);
				}
					
				// Example: local ("forest", 3) with a folder and server version 4 starts a
				// download, and server version 3 loads from file. Local ("forest", 3) without a
				// folder is queued for removal, found stays false, and the bundle is downloaded.
				for (int i = 0; i < requests.Count; i++) {
					bool found = false;
					bool needUpdate = false;

					if (localVersions.assetBundleVersions != null) {
						for (int j = 0; j < localVersions.assetBundleVersions.Count; j++) {
							if (localVersions.assetBundleVersions[j].Key == requests[i].assetBundleName) {
								var folderExist = false;
								for (int k = 0; k < folderNames.Count; k++) {
									if (folderNames[k] == localVersions.assetBundleVersions[j].Key) {
										folderExist = true;
										break;
									}
								}

								if (folderExist) {
									if (localVersions.assetBundleVersions[j].Value == requests[i].version) {
										if (all_GameSettings.GameSettings.debug) {
											Debug.Log(localVersions.assetBundleVersions[j].Key + " is latest version (" + localVersions.assetBundleVersions[j].Value + " = " + requests[i].version + ") >> Load from file");
										}
											    
										found = true; break;
									} else if (localVersions.assetBundleVersions[j].Value < requests[i].version || localVersions.assetBundleVersions[j].Value > requests[i].version) {
										if (all_GameSettings.GameSettings.debug) {
											Debug.Log(localVersions.assetBundleVersions[j].Key + " is not latest version (" + localVersions.assetBundleVersions[j].Value + " != " + requests[i].version + ") >> Download");
										}
											    
										found = true;
										needUpdate = true; // update to version on the server.
										break;
									}
								} else {
									versionToRemove.Add(localVersions.assetBundleVersions[j]);
								}
							}
						}
					}

					// Downloads a bundle the device lacks, one whose folder is gone, or one whose
					// version differs; otherwise it loads the stored copy.
					if (!found || (found && needUpdate)) {
						AssetBundleManager.manager.AddDownloadRequest(new AssetDownloadRequest(requests[i].link, requests[i].version, requests[i].assetBundleName, requests[i].bundleType, requests[i].bundleID));
					} else {
						AssetBundleManager.manager.LoadAssetBundleFromFile(requests[i]);
					}
				}

				for (int i = 0; i < versionToRemove.Count; i++) {
					// KeyValuePair compares by key and value, so this removes the first entry with
					// the same name and version.
					localVersions.assetBundleVersions.Remove(versionToRemove[i]);
				}

				// Local bundles the server no longer lists are deleted. Entries already removed
				// above are not passed to Delete.
				if (localVersions.assetBundleVersions != null) {
					for (int i = 0; i < localVersions.assetBundleVersions.Count; i++) {
						bool found = false;
						for (int j = 0; j < requests.Count; j++) {
							if (requests[j].assetBundleName == localVersions.assetBundleVersions[i].Key) {
								found = true; break;
							}
						}

						if (!found) {
							AssetBundleManager.manager.Delete(localVersions.assetBundleVersions[i].Key);
						}
					}
				}

				if (all_GameSettings.GameSettings.debug) {
					Debug.Log("AssetBundleManager > download()");
				}
					
				// Download runs after every request has been queued by the loop above.
				AssetBundleManager.manager.Download();
			}
		} else {
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("Unknown client error");
			}
				
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorClientUnknown),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetAssetBundleVersion),
				null,
				true);
		}
		// Reached on every branch, so each IsRunning at the top is matched once.
		DoneRunning();
	}

	/// <summary>
	/// Gets the type of the resolution.
	/// </summary>
	/// <returns>The resolution type.</returns>
	private string GetResolutionType() {
		if (all_GameSettings.GameSettings.debug) {
			Debug.Log("OPERATION SYSTEM: " + SystemInfo.operatingSystem);
		}

		// Uses the current vertical pixel size: 1080 gives SD, 1280 and 1920 give HD, 2160 gives
		// UHD. The same device can therefore ask for a different set in portrait and in landscape.
		if (Screen.height < 1280) {
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("Ask for SD-resolution bundles.");
			}

			return "SD";
		} else if (Screen.height >= 1280 && Screen.height <= 1920) {
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("Ask for HD-resolution bundles. (" + Screen.height + "x" + Screen.width + ")");
			}

			return "HD";
		} else if (Screen.height > 1920) {
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("Ask for UHD-resolution bundles.");
			}

			return "UHD";
		} else {
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("Ask for SD-resolution bundles.");
			}

			return "SD";
		}
	}
	#endregion

	#region Location

	/// <summary>
	/// Gets the location data.
	/// </summary>
	public void GetLocationData() {
		// Starts the routine that replaces the saved location list with the server's.
		StartCoroutine(GetLocationDataRoutine());
	}
	
	/// <summary>
	/// Gets the location data.
	/// </summary>
	/// <returns>The location data.</returns>
	private IEnumerator GetLocationDataRoutine() {
		WWWForm getAllLocationDataForm = new WWWForm();
		getAllLocationDataForm.AddField("function", "getLocations");
	
		IsRunning();
		
		float startTime = Time.time;
		
		WWW getAllLocationDataRequest = new WWW(serverURL + "DataController.php", getAllLocationDataForm);
		
		while (!getAllLocationDataRequest.isDone && Time.time < (startTime + timeOut)) {
			yield return null;
		}
		
		if (!getAllLocationDataRequest.isDone && Time.time > (startTime + timeOut)) { // Time out
			if (all_GameSettings.GameSettings.debug) {
				Debug.LogWarning("timeOut");
			}
				
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetLocationData) + "\nPlease try again.",
				null,
				true);
		} else if (getAllLocationDataRequest.isDone) {
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("Location data: " + getAllLocationDataRequest.text);
			}

			// The stripped text is used only for the empty and error checks. Parsing below uses
			// the raw text, so names keep their spaces.
			string response = Regex.Replace(getAllLocationDataRequest.text, @"\s+", string.Empty);
			
			if (response == string.Empty) { // no repsonse		
				if (all_GameSettings.GameSettings.debug) {
					Debug.Log("Unknown server error.");
				}

				ShowError(
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServerUnknown),
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetLocationData),
					null,
					true);
			} else if (response == "error" || response == "error[]") {
				if (all_GameSettings.GameSettings.debug) {
					Debug.Log("Server error.");
				}

				ShowError(
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetLocationData),
					null,
					true);
			} else {
				object responseObject = Json.Deserialize(getAllLocationDataRequest.text);
				
				List<Location> locationInfoList = new List<Location>();
				
				// These are declared outside the loop and not reset per entry, so a field missing
				// from one entry keeps the previous entry's value. For example, an entry without
				// "name" reuses the name before it, and one without "location_id" repeats the
				// previous id.
				object value = null;
				string locationID = string.Empty;
				string locationName = string.Empty;
				float mapX = 0f;
				float mapY = 0f;
				int map = -1;
				int area = -1;
				bool isStation = false;
				string[] connectedIDs = new string[]{};
				
				foreach (Dictionary<string, object> info in (List<object>)responseObject) {
					if (info.TryGetValue("location_id", out value)) {
						locationID = value.ToString();
					}
					
					if (locationID != string.Empty) {
						if (info.TryGetValue("name", out value)) {
							locationName = value.ToString();
						}
						
						if (info.TryGetValue("mapX", out value)) {
							Single.TryParse(value.ToString(), out mapX);
						}
						
						if (info.TryGetValue("mapY", out value)) {
							Single.TryParse(value.ToString(), out mapY);
						}
						
						if (info.TryGetValue("map", out value)) {
							int.TryParse(value.ToString(), out map);
						}
						
						if (info.TryGetValue("area", out value)) {
							int.TryParse(value.ToString(), out area);
						}
						
						if (info.TryGetValue("isStation", out value)) {
							try {
								// Convert.ToInt32 accepts MiniJSON numbers and numeric strings. A
								// non-numeric string throws, is logged, and leaves isStation as it
								// was.
								if (Convert.ToInt32(value) == 0) {
									isStation = false;
								} else {
									isStation = true;
								}
							} catch (Exception e) {
								if (all_GameSettings.GameSettings.debug) {
									Debug.Log(e.Message);
								}
							}
						}
						
						if (info.TryGetValue("connected_to", out value)) {
							try {
								// "3, 5,7" becomes {"3","5","7"}; an empty value becomes a single
								// empty string.
								connectedIDs = Regex.Replace(value.ToString(), @"\s+", string.Empty).Split(',');
							} catch (Exception e) {
								if (all_GameSettings.GameSettings.debug) {
									Debug.Log(e.Message);
								}	
							}
						}
						
						if (locationID != string.Empty) {
							Location locationInfo = new Location();
							locationInfo.location_id = locationID;
							locationInfo.name = locationName;
							locationInfo.mapX = mapX;
							locationInfo.mapY = mapY;
							locationInfo.map = map;
							locationInfo.area = area;
							locationInfo.isStation = isStation;
							locationInfo.connected_to = connectedIDs;

							locationInfoList.Add(locationInfo);
						}
					}
				}

				// The whole parsed list is handed over by reference; entries with an empty id
				// never reach it.
				all_GameSaveController.GameSavemanager.SaveLocationData(ref locationInfoList);
			}
		}
		DoneRunning();
	}
	#endregion

	#region Stage
	
	/// <summary>
	/// Gets the stage data.
	/// </summary>
	public void GetStageData() {
		// Starts the routine that downloads all stages and stores them through SaveAllStageData.
		StartCoroutine(GetStageDataRoutine());
	}
	
	/// <summary>
	/// Gets the stage data.
	/// </summary>
	/// <returns>The stage data.</returns>
	private IEnumerator GetStageDataRoutine() {
		WWWForm getAllStageDataRequestForm = new WWWForm();
		getAllStageDataRequestForm.AddField("function", "getStages");
		
		IsRunning();
		
		float startTime = Time.time;
		
		WWW getAllStageDataRequest = new WWW(serverURL + "DataController.php", getAllStageDataRequestForm);
		
		while (!getAllStageDataRequest.isDone && Time.time < (startTime + timeOut)) {
			yield return null;
		}
		
		if (all_GameSettings.GameSettings.debug) {
			Debug.Log("Stage data: " + getAllStageDataRequest.text);
		}
			
		// Unlike the location and bundle routines, there is no isDone branch: every non-timeout
		// case, including an unfinished request exactly at the deadline, goes to SaveAllStageData
		// with the raw text.
		if (!getAllStageDataRequest.isDone && Time.time > (startTime + timeOut)) { // Time out
			if (all_GameSettings.GameSettings.debug) {
				Debug.LogWarning("timeOut");
			}	
					
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetStageData) + "\nPlease try again.",
				null,
				true);
		} else {
			// The text is not stripped, so only an exact "error[]" is caught by the string check;
			// other error forms fail the array check instead.
			SaveAllStageData(getAllStageDataRequest.text);
		}
		DoneRunning();
	}
	
	/// <summary>
	/// Saves all stage data.
	/// </summary>
	/// <param name="stageData">Stage data.</param>
	private void SaveAllStageData(string stageData) {
		// An exact empty string or "error[]" is refused here, and so is any other reply that does
		// not parse to a JSON array; the array must hold objects.
		if (stageData == string.Empty || stageData == "error[]") {
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorClient),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetStageData),
				null,
				true);
			return;
		}

		List<Stage> list = new List<Stage>();
		object responseObject = MiniJSON.Json.Deserialize(stageData);
		if (!(responseObject is List<object>)) {
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorClient),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetStageData),
				null,
				true);
			return;
		}
		object value = null;
        
		// Each stage starts from a new Stage, so fields whose keys are missing keep Stage's own
		// defaults rather than the previous entry's values.
		foreach (Dictionary<string, object> info in (List<object>)responseObject) {
			Stage stage = new Stage();
			
			if (info.TryGetValue("stageID", out value)) {
				// A value that fails to parse writes 0 into the field.
				int.TryParse(value.ToString(), out stage.stageID);
			}
			
			if (info.TryGetValue("name", out value)) {
				stage.stageName = value.ToString();
			}
			
			if (info.TryGetValue("description", out value)) {
				stage.stageDescription = value.ToString();
			}
			
			if (info.TryGetValue("before_conv", out value)) {
				int.TryParse(value.ToString(), out stage.before_conv);
			}
			
			if (info.TryGetValue("after_conv", out value)) {
				int.TryParse(value.ToString(), out stage.after_conv);
			}
			
			if (info.TryGetValue("other_conv", out value)) {
				int.TryParse(value.ToString(), out stage.other_conv);
			}
			
			if (info.TryGetValue("location_id", out value)) {
				stage.location_id = value.ToString();
			}
			
			// Both lists are created for every stage, so a missing key gives an empty list rather
			// than null.
			stage.ai_ID = new List<int>();
			stage.unlockStageID = new List<int>();
			
			if (info.TryGetValue("ai_ID", out value)) {
				// "2,5" gives [2,5]. A piece that is not a number adds 0, and an empty string adds
				// a single 0, because Split returns one empty element.
				string[] aiStages = value.ToString().Split(',');
				for (int i = 0; i < aiStages.Length; i++) {
					int n = 0;
					int.TryParse(aiStages[i], out n);
					stage.ai_ID.Add(n);
				}
			}
			
			if (info.TryGetValue("unlockStageID", out value)) {
				string[] unlockStages = value.ToString().Split(',');
				for (int i = 0; i < unlockStages.Length; i++) {
					int n = 0;
					int.TryParse(unlockStages[i], out n);
					stage.unlockStageID.Add(n);
				}
			}
			
			if (info.TryGetValue("hint", out value)) {
				stage.hint = value.ToString();
			}

			list.Add(stage);
		}

		// The version for "stage" is marked current only after the save call returns.
		all_GameSaveController.GameSavemanager.SaveStageData(list, true);
		SetVersionOfDatatypeToLastVersion("stage");
	}
	
	#endregion

	#region Dialogue

	/// <summary>
	/// Starts the routine that downloads all conversations and their phrases.
	/// </summary>
	public void GetStageDialogues() {
		StartCoroutine(GetStageDialoguesRoutine());
	}
	
	/// <summary>
	/// Gets all dialogues of key stage from server
	/// </summary>
	/// <returns>The stage dialogues routine.</returns>
	private IEnumerator GetStageDialoguesRoutine() {

		WWWForm getStageDialoguesForm = new WWWForm();
	
		getStageDialoguesForm.AddField("function", "getConversations");
	
		IsRunning();
		
		float startTime = Time.time;
		WWW getStageDialoguesRequest = new WWW(serverURL + "DataController.php", getStageDialoguesForm);
		
		while (!getStageDialoguesRequest.isDone && Time.time < (startTime + timeOut)) {
			yield return null;
		}

		if (getStageDialoguesRequest.isDone) {
			// Logged regardless of the debug setting.
			Debug.Log("Dialoge request: " + getStageDialoguesRequest.text);
		}
			
		if (!getStageDialoguesRequest.isDone && Time.time > (startTime + timeOut)) { // Time out
			Debug.LogWarning("timeOut");
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorDialogue) + "\nPlease try again.",
				null,
				true);
				
		} else if (Regex.IsMatch(getStageDialoguesRequest.text, @"^\s*error\s*(\[\s*\]\s*)?$")) {
			// Reached when the whole reply is "error" or "error[]", with any whitespace around or
			// inside the brackets.
			Debug.LogWarning("serverError");
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorDialogue),
				null,
				true);
		} else {	
			SaveStageDialogues(getStageDialoguesRequest.text);
			// Runs only when SaveStageDialogues returns normally; an exception there ends the
			// coroutine before this line and before DoneRunning.
			SetVersionOfDatatypeToLastVersion("conv");
		}
		DoneRunning();
	}
	
	/// <summary>
	/// Saves the conversation history.
	/// </summary>
	private void SaveStageDialogues(string dialogueData) {
		object responseObject = Json.Deserialize(dialogueData);

		List<Conversation> conList = new List<Conversation>();
		List<Phrase> phraseList = new List<Phrase>();
		
		object value = null;
		
		// Declared outside the loop, so an entry with a missing or unconvertible id is filed under
		// the previous entry's id. Entries before the first valid id are skipped.
		int? conversationID = null;
		foreach (Dictionary<string, object> info in (List<object>)responseObject) {
			
			if (info.TryGetValue("conversation_id", out value)) {
				try {
					conversationID = Convert.ToInt32(value);
				} catch (Exception e) {
					Debug.Log("No valid conversation id. (" + e.Message + ")");
				}
			}
			
			if (conversationID.HasValue) {				
				// Example: three rows with id 7 give one Conversation, built from the first row,
				// and three Phrases.
				if (!ConversationAlreadyAdded(conversationID.Value, ref conList)) {
					conList.Add(new Conversation(info, conversationID.Value));
				}
				phraseList.Add(new Phrase(info, conversationID.Value));
			}
		}

		// Conversations and phrases are saved together in one call.
		all_GameSaveController.SaveStageDialogue(conList, phraseList);
	}
	
	/// <summary>
	/// A linear scan that returns true at the first conversation with the same conv_id.
	/// </summary>
	private bool ConversationAlreadyAdded(int conversationID, ref List<Conversation> conversationList) {
		for (int i = 0; i < conversationList.Count;i ++) {
			if (conversationList[i].conv_id == conversationID) {
				return true;
			}
		}
		
		return false;
	}

	#endregion

	#region UserLocationInfo
	
	public void GetUserLocationInfo() {
		// Starts the routine that fetches the local player's status for each location.
		StartCoroutine(GetUserLocationInfoRoutine());
	}
	
	/// <summary>
	/// There is no IsRunning call here, but DoneRunning runs at the end; StageClearedRoutine raises
	/// the state for this routine in advance.
	/// </summary>
	private IEnumerator GetUserLocationInfoRoutine() {
		WWWForm getUserLocationForm = new WWWForm();
		getUserLocationForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
		getUserLocationForm.AddField("function", "getUserLocationInfo");
		
		float startTime = Time.time;
		WWW getUserLocationRequest = new WWW(serverURL + "DataController.php", getUserLocationForm);
		
		while (!getUserLocationRequest.isDone && Time.time < (startTime + timeOut)) {
			yield return null;
		}

		if (all_GameSettings.GameSettings.debug) {
			Debug.Log("user location response: " + getUserLocationRequest.text);
		}
			
		if (!getUserLocationRequest.isDone && Time.time > (startTime + timeOut)) { // Time out
			Debug.Log("timeOut");
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetUserLocationInfo),
				"Please try again.", true);
		} else if (getUserLocationRequest.isDone) {
			string response = Regex.Replace(getUserLocationRequest.text, @"\s+", string.Empty);
			
			if (response == string.Empty) { // no repsonse
				Debug.Log("Unknown server error.");
				ShowError(
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServerUnknown),
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetUserLocationInfo),
					null,
					true);
			} else if (response == "error" || response == "error[]") {
				Debug.Log("Server error.");	
				ShowError(
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
					WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorGetUserLocationInfo),
					null,
					true);
			} else {
				// The whitespace-stripped text is parsed, so spaces inside location ids are
				// removed.
				SaveUserLocation(response);
			}
		}
		DoneRunning();
	}
	
	public void SaveUserLocation(string response) {
            object responseObject = Json.Deserialize(response);
            List<UserLocationInfo> list = new List<UserLocationInfo>();
            object value = null;

            // The cast throws if the reply is not a JSON array or an element is not an object.
            foreach (Dictionary<string, object> info in (List<object>)responseObject) {
                string locationID = null;
                int? status = null;

                if (info.TryGetValue("location_id", out value)) {
                    try { 
                        // A JSON null value throws here; the exception is logged and locationID
                        // stays null, which drops the entry.
                        locationID = value.ToString();
                    } catch (Exception e) {
                        Debug.Log(e.Message);
                    }
                }

                if (info.TryGetValue("status", out value)) {
                    try { 
                        // MiniJSON numbers and numeric strings convert. A non-numeric string
                        // throws, is logged, and leaves status null.
                        status = Convert.ToInt32(value);
                    } catch (Exception e) {
                        Debug.Log(e.Message);
                    }
                }

                // An entry is kept only when both fields were read.
                if (locationID != null && status != null) {
                    list.Add(new UserLocationInfo(locationID, status.Value));
                }
            }

            // Both branches pass the same new list, so the stored list is replaced in every case.
            if (all_StageDataController.StageDataController.userLocationInfoList.Count == 0 || all_StageDataController.StageDataController.userLocationInfoList.Count != list.Count) {
                all_StageDataController.StageDataController.SetUserLocationInfo(list);
            } else {
                all_StageDataController.StageDataController.SetUserLocationInfo(list);
            }
        }
	
	#endregion

	#region StageStatus

	/// <summary>
	/// Gets the stage status.
	/// </summary>
	public void GetStageStatus() {
		// Starts the routine that fetches the local player's stage statuses.
		StartCoroutine(GetStageStatusRoutine());
	}
	
	/// <summary>
	/// Gets the stage status.
	/// </summary>
	/// <returns>The stage status.</returns>
	private IEnumerator GetStageStatusRoutine() {
		WWWForm getStageClearedRequestForm = new WWWForm();
		if (all_GameSettings.GameSettings.debug) {
			Debug.Log("GetStageStatus: " + all_PlayerController.localPlayer.GetUserID());
		}

		getStageClearedRequestForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
		getStageClearedRequestForm.AddField("function", "getUserStageInfo");
		
		float startTime = Time.time;
		WWW getStageClearRequest = new WWW(serverURL + "DataController.php", getStageClearedRequestForm);
		
		while (!getStageClearRequest.isDone && Time.time < (startTime + timeOut)) {
			yield return null;
		}
		
		if (all_GameSettings.GameSettings.debug) {
		    Debug.Log("stages cleared: " + getStageClearRequest.text);
        }

		// This branch shows the error but does not end the routine, so the text checks below still
		// run.
		if (!getStageClearRequest.isDone && Time.time > (startTime + timeOut)) { //timeout		
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("timeOut");
			}
			
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorClearedStages),
				null,
				true);
		}
		
		// Only exact texts are matched: "[ ]" or padded text goes to parsing instead and stores an
		// empty list.
		if (getStageClearRequest.text == string.Empty) {
			if (all_GameSettings.GameSettings.debug) {
				Debug.LogWarning("No response from server or time out.");
			}
			DoneRunning();
		} else if (getStageClearRequest.text == "[]") {
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("No stages cleared yet.");
			}
			DoneRunning();
		} else {
			// GetStageClearFromString calls DoneRunning itself, so this path must not call it
			// again.
			GetStageClearFromString(getStageClearRequest.text);
		}
	}
	
	private void GetStageClearFromString(string stageInfo) {
		if (all_GameSettings.GameSettings.debug) {
			Debug.Log(stageInfo);
		}
		
		// The cast throws if the reply is not a JSON array; each element is cast to a dictionary
		// below.
		List<object> userInfoListObj = (List<object>)Json.Deserialize(stageInfo);
		List<UserStageInfo> list = new List<UserStageInfo>();
		
		object value = null;
		
		foreach (var listEntry in userInfoListObj) {
			Dictionary<string, object> stageEntry = (Dictionary<string, object>)listEntry;
			
			// Reset for each entry, so a missing or non-numeric stage_id or status becomes 0.
			int stageID = 0, status = 0;
			
			if (stageEntry.TryGetValue("stage_id", out value)) {
				int.TryParse(value.ToString(), out stageID);
			}
			
			if (stageEntry.TryGetValue("status", out value)) {
				int.TryParse(value.ToString(), out status);
			}

			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("adding stageID " + stageID + " with status " + status);
			}
			
			list.Add(new UserStageInfo(stageID, status));
		}

		// Both branches call the same setter with the same list.
		if (all_StageDataController.StageDataController.userStageInfoList.Count == 0) {
			all_StageDataController.StageDataController.SetUserStageInfo(list);
		} else {
			all_StageDataController.StageDataController.SetUserStageInfo(list);
		}
		// DoneRunning is called here for a parsed reply; the routine calls it itself for an empty
		// or "[]" reply.
		DoneRunning();
	}
	
	/// <summary>
	/// Tells the server that the player has cleared a stage.
	/// Network needed.
	/// </summary>
	/// <param name="stageID">Id of the cleared stage.</param>
	public void StageCleared(int stageID) {
		// Starts a routine that reports the clear and, if the server confirms it, refreshes
		// location info and stage status.
		StartCoroutine(StageClearedRoutine(stageID));
	}
	
	/// <summary>
	/// Sets the stage clear routine.
	/// </summary>
	/// <param name="stageID">Id of the cleared stage.</param>
	/// <returns>The stage cleared routine.</returns>
	private IEnumerator StageClearedRoutine(int stageID) {
		WWWForm stageClearedRequestForm = new WWWForm();
		stageClearedRequestForm.AddField("user_id", all_PlayerController.PlayerController.GetLocalPlayer().GetUserID());
		// Sent as an integer form field next to the user id and function name.
		stageClearedRequestForm.AddField("stage_id", stageID);
		stageClearedRequestForm.AddField("function", "setUserStageInfo");
		
		float startTime = Time.time;
		
		// Three calls are made here: one for this routine and one for each request started on
		// success; without success the routine lowers the two extra itself.
		IsRunning();
		IsRunning();
		IsRunning();
		// The request is sent after the running state is raised, so the status routines started
		// below find it already raised.
		WWW stageClearRequest = new WWW(serverURL + "DataController.php", stageClearedRequestForm);
		
		while (!stageClearRequest.isDone && Time.time < (startTime + timeOut)) {
			yield return null;
		}

		if (all_GameSettings.GameSettings.debug) {
			Debug.Log("######### STAGE CLEARED ROUTINE RESPONSE: " + stageClearRequest.text);
		}
		
		// The timeout branch does not return. An empty text then also shows the server error
		// below.
		if (!stageClearRequest.isDone && Time.time > (startTime + timeOut)) { //timeout		
			if (all_GameSettings.GameSettings.debug) {
				Debug.Log("timeOut");
			}			
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorStageState) + "\nPlease try again.",
				null, true);
		}
		
		if (all_GameSettings.GameSettings.debug) {
			Debug.Log("stageClearRequest: " + stageClearRequest.text);
		}
		
		// Only the exact text "StageInfoUpdated" counts as success; any other text, including
		// padded text, ends without a refresh.
		if (stageClearRequest.text == string.Empty) {
			if (all_GameSettings.GameSettings.debug) {
				Debug.LogWarning("No response from server.");
			}
			ShowError(
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
				WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorStageState),
				null,
				true);
		} else if (stageClearRequest.text == "StageInfoUpdated") {
			// Each of these routines calls DoneRunning once when it finishes, which matches two of
			// the three IsRunning calls above.
			GetUserLocationInfo();
			GetStageStatus();
		}
		// Example: a reply of "error" starts no routines, so these two calls plus the one below
		// lower all three.
		if (stageClearRequest.text != "StageInfoUpdated") {
			DoneRunning();
			DoneRunning();
		}
		// This matches the IsRunning that belongs to this routine itself.
		DoneRunning();
	}
	
	#endregion

	#region AI

	public void GetAllAI() {
		// Here the running state is raised by the public method before the routine starts, not
		// inside the routine.
		IsRunning();
		StartCoroutine(GetAllAiRoutine());
	}

	#endregion
}
