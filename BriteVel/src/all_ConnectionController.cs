/*
 * Holds the single persistent connection controller that runs the game's account, login and
 * user-statistics traffic against a web backend and keeps the Photon service ticking each frame.
 * Each public request method starts a coroutine that posts a WWWForm to a PHP script, polls the
 * request every frame until it finishes or the timeout passes, then branches on the response text
 * to update PlayerPrefs, the local player or the UI, or to raise a message box. Credentials live
 * in PlayerPrefs under "Username" and "Pw", and registration, login and account switching all read
 * or rewrite them. In expo builds the login path loads all player data locally from the expo
 * controller and goes straight into a single-player game.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public partial class all_ConnectionController : MonoBehaviour {

#region UnityEngineSection

    //The AnimeExpo Controller, only used for AnimeExpo builds.
    [Header("AnimeExpo")]
    public bool animeExpo;
    /// <summary>
    /// Supplies user, AI, card, stage, location and skill data to the expo login path in place of
    /// the server.
    /// </summary>
    public ComicExpoMain comicExpo;

    //The name of the game for the purposes of photon matchmaking.
    private const string uniqueGameNameToFindGames = "TezTac_aiuhgiuahieurgheg%$#WHIGE(RHGW$#*%";
    //The version of the game to organize applications
    private const float applicationVersion = 10f;

    //The settings of connection.

    [Space]
    private string serverURL;
    private int serverPort;
    //The number of tries to find a login server
    public int numTriesFindGame;
    /// <summary>
    /// One cached WaitForSeconds object so retry loops can yield the same four-second delay without
    /// building a new one each time.
    /// </summary>
    public WaitForSeconds waitTimeBeforeNextTry = new WaitForSeconds(4f);
    //The time to wait for an opponent.
    public float timeToWaitForOpponent = 10f;

    //TimeOut for connection requests
    private float timeOut = 10f;
    /// <summary>
    /// Seconds allowed for each web request before the routines below show a timeout error, e.g. a
    /// request started at Time.time 3.0 is given up at 13.0.
    /// </summary>
    private float playerConnectionTimeOut = 25f;
    //connection states
    private bool loggedIn;
    private bool registeredServer;
    private bool isServer;
    private bool isClient;

    //the ip of the connected server.
    private string serverIP = string.Empty;

    //Your opponent ID
    private string opponentID = "0";

    //Refresh Timeout
    private float refreshRequestLength = 3f;

    //Communcation stuff
    public Stack<byte> stillRunning = new Stack<byte>();

    private HostData[] hostData = new HostData[0];
    private List<HostData> listOfHosts = new List<HostData>();

    private menu_UiController menuUiController;
    private List<Dictionary<string, object>> serverList = new List<Dictionary<string, object>>();

    private int currentSessionID;

    //Flags
    private bool clientReady;
    /// <summary>
    /// Forced to true in Start for expo builds.
    /// </summary>
    public bool upToDate;

    //Message of the Day
    [Header("Messageboxes")]
    public GameObject messageBox;
    /// <summary>
    /// Cached in Awake from messageBox, so ShowError and ShowMessage need Awake to have run first.
    /// </summary>
    private Prompt prompt;
    public GameObject decisionBox;
    /// <summary>
    /// Cached in Awake from decisionBox for ShowDecision.
    /// </summary>
    private menu_DecisionPrompt decisionPrompt;

    //LoadingScreen
    [Header("Loadingscreen")]
    public GameObject LoadingPanel;

    //Tutorial Flag
    //-1 more or less false, >=0 completed tut
    public int tutorialFlag = -1;

    //States
    [Header("States")]
    public bool registerAcc;
    /// <summary>
    /// Set true only while RegisterRoutine is running, so other code can tell that a registration
    /// is in progress.
    /// </summary>
    public bool loadingData;
    //flag for update check
    public bool checkForUpdate;
    //waiting
    public bool waiting;
    /// <summary>
    /// These name and host fields start as empty values, so reading them before they are filled
    /// gives an empty string or an empty array rather than null.
    /// </summary>
    private string randomRoomName = String.Empty;
    private string lookForRoomName = String.Empty;
    private HostData[] hostList = new HostData[0];
    //update intent
    private UpdateIntent update;
    //friendlist
    private FriendListManager<FriendShip> friendListManager = new FriendListManager<FriendShip>();
    //tutorial manager
    private TutorialManager tutorialManager;

    /// <summary>
    /// Static handle to the instance that survived Awake; any later copy is destroyed before it can
    /// replace it.
    /// </summary>
    public static all_ConnectionController Connectioncontroller {
        get;
        private set;
    }

    /// <summary>
    /// Pumps the Photon controller once per frame, so network traffic only moves while this object
    /// is alive and enabled.
    /// </summary>
    private void Update() {
        all_PhotonController.PhotonController.Service();
    }

    private void Awake() {
        if (all_GameSettings.GameSettings.debug)
            Debug.Log("Pixelfillrate: " + SystemInfo.graphicsPixelFillrate);
        if (all_GameSettings.GameSettings.debug)
            Debug.Log("Cores: " + SystemInfo.processorCount);
        if (all_GameSettings.GameSettings.debug)
            Debug.Log("core freq: " + SystemInfo.processorFrequency);

        // Keeps a single instance across scene loads: a second controller destroys its own
        // GameObject and returns before it can overwrite the static handle or subscribe to
        // anything.
        if (Connectioncontroller != null && Connectioncontroller != this) {
            Destroy(this.gameObject);
            return;
        }
        Connectioncontroller = this;

        // The backend base URL comes from the BRITEVEL_SERVER environment variable when set,
        // otherwise from the built-in default; every script name below is appended to it, so it
        // must end with a slash.
        serverURL = Environment.GetEnvironmentVariable("BRITEVEL_SERVER") ?? "http://203.0.113.10/nogrid/";

        // Survives scene changes so the running request coroutines and the cached prompts stay
        // valid.
        DontDestroyOnLoad(this.gameObject);

        prompt = messageBox.GetComponent<Prompt>();
        decisionPrompt = decisionBox.GetComponent<menu_DecisionPrompt>();

        // Creates the Photon controller here; the object is not stored in this class, and later
        // calls reach Photon through all_PhotonController.PhotonController.
        new all_PhotonController();
    }

    public float GetAppVersion() {
        return applicationVersion;
    }

    /// <summary>
    /// Event subscriptions happen in Start, after every Awake has run, so the scene controller and
    /// asset bundle manager already exist.
    /// </summary>
    private void Start() {
        if (animeExpo)
            upToDate = true;

        all_SceneController.OnSceneChangedName += OnSceneChanged;
        AssetBundleManager.manager.OnDownloadsDone += GetAndManageVersions;
    }

    /// <summary>
    /// Only the menu scene triggers a Photon connection, and the menu UI controller is looked up on
    /// the main camera at that point, so it stays null until the menu has loaded once.
    /// </summary>
    private void OnSceneChanged(string levelName) {
        if (levelName == "MenuScene") {
            menuUiController = Camera.main.GetComponent<menu_UiController>();
            all_PhotonController.PhotonController.ConnectToPhotonServer();
        }
    }

    /// <summary>
    /// Tears down every session on quit so the server-side registration and the rooms are not left
    /// behind.
    /// </summary>
    private void OnApplicationQuit() {
        CloseConnections();
    }

    private void QuitGame() {
        Application.Quit();
    }

#region Getter&Setter
    /// <summary>
    /// Returns the same manager instance each time, so callers share one friend list.
    /// </summary>
    public FriendListManager<FriendShip> GetFriendListManager() {
        return this.friendListManager;
    }
#endregion

    /*
    USER INFORMATION
    USER LIST REQUESTSP
    */

    /// <summary>
    /// Called when an error occurs.
    /// </summary>
    /// <param name="errorType">Error type.</param>
    /// <param name="errorLocation">Error location.</param>
    public void ShowError(string errorType, string errorLocation, string additionalText = null, bool reportOption = true) {
        // Builds the text as "type / location" plus a newline and the extra text; when
        // additionalText is null the concatenation leaves just a trailing newline.
        messageBox.SetActive(true);
        prompt.PromptCall(errorType + " / " + errorLocation + "\n" + additionalText, reportOption);
    }

    /// <summary>
    /// Called whenever a message should be displayed.
    /// </summary>
    /// <param name="customMessage">The message to be displayed.</param>
    public void ShowMessage(string customMessage) {
        // Shows a plain notice with the report option turned off.
        messageBox.SetActive(true);
        prompt.PromptCall(customMessage, false);
    }

    /// <summary>
    /// calls the Decision prompt.
    /// </summary>
    /// <param name="customMessage"> The message which will be displayed. </param>
    /// <param name="callbackForNo"> Callback for the "NO" option </param>
    /// <param name="callbackForYes"> Callback for the "YES" option </param>
    public void ShowDecision(string customMessage, Action callbackForNo, Action callbackForYes) {
        // The decision prompt decides when to run the two callbacks; this method only activates
        // the box and hands them over.
        if (all_GameSettings.GameSettings.debug)
            Debug.Log("Decision box was called");
        decisionBox.SetActive(true);
        decisionPrompt.DecisionCall(customMessage, callbackForNo, callbackForYes);
    }

    /// <summary>
    /// Releases Photon first, then resets its room flags so the next join starts fresh, then drops
    /// the legacy Unity master-server host and network session and the server's database entry, and
    /// finally clears the local role flags.
    /// </summary>
    public void CloseConnections() {
        all_PhotonController.PhotonController.Disconnect();
        all_PhotonController.PhotonController.LeaveRoom();
        all_PhotonController.PhotonController.createdRoom = false;
        all_PhotonController.PhotonController.firstJoin = true;
        MasterServer.UnregisterHost();
        Network.Disconnect();
        DropServerFromDb();
        registeredServer = false;
        waiting = false;
        isServer = false;
        isClient = false;
    }



    /*  
        SECTION #1
        ACCOUNT MAINTENANCE
     */

    public bool LookForAccount() {
        // Only the username key is checked, so this returns true even when no password is stored.
        bool accFound = false;
        if (PlayerPrefs.HasKey("Username")) {
            accFound = true;
        }
        return accFound;
    }

    public bool IsLoggedIn() {
        return loggedIn;
    }

    /// <summary>
    /// Returns a default pair whose key and value are both null unless both keys are stored.
    /// </summary>
    public KeyValuePair<string, string> GetLoginCredentials() {
        KeyValuePair<string, string> loginCred = new KeyValuePair<string, string>();
        if (PlayerPrefs.HasKey("Username") && PlayerPrefs.HasKey("Pw")) {
            loginCred = new KeyValuePair<string, string>(PlayerPrefs.GetString("Username"), PlayerPrefs.GetString("Pw"));
        }
        return loginCred;
    }

    /// <summary>
    /// Switching to another account wipes every PlayerPrefs entry and the two local .agm save files
    /// before the new credentials are written, so no progress from the previous account carries
    /// over.
    /// </summary>
    public void SaveAccount(string username, string userpassword) {
        if (all_GameSettings.GameSettings.debug)
            Debug.Log("!!!!!!!!!!! SAVE ACCOUNT CREDENTIALS !!!!!!!!!!!!!");
        File.Delete(Application.persistentDataPath + "/LocationData.agm");
        File.Delete(Application.persistentDataPath + "/Stage.agm");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("Username", username);
        PlayerPrefs.SetString("Pw", userpassword);
        PlayerPrefs.Save();
    }

    public void DeleteAccount() {
        StartCoroutine(DeleteAccountRoutine());
    }

    /// <summary>
    /// Sends the stored password with the local player's user ID; the response is stripped of all
    /// whitespace before matching, so "deletedUser" with a trailing newline still counts as
    /// success.
    /// </summary>
    private IEnumerator DeleteAccountRoutine() {
        var startTime = Time.time;
        var credentials = GetLoginCredentials();
        //connection to delete account

        WWWForm DisableAccountRequestForm = new WWWForm();
        DisableAccountRequestForm.AddField("user_id", all_PlayerController.PlayerController.GetLocalPlayer().GetUserID());
        DisableAccountRequestForm.AddField("password", credentials.Value);
        DisableAccountRequestForm.AddField("function", "deleteAccount");

        WWW DisableAccountRequest = new WWW(serverURL + "UserController.php", DisableAccountRequestForm);

        // Polls once per frame until the request finishes or timeOut seconds have passed since
        // startTime.
        while (!DisableAccountRequest.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }
        if (!DisableAccountRequest.isDone && Time.time > startTime + timeOut) {
            //Connection to server invalid
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Timeout");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorDeleteAcc),
                      "\nPlease try again.");
            yield break;
        }

        string response = Regex.Replace(DisableAccountRequest.text, @"\s+", string.Empty);
        switch (response) {
            // On success all local prefs, participants and cards are cleared and the scene goes
            // back one step, so nothing from the deleted account stays in memory.
            case "deletedUser":
                PlayerPrefs.DeleteAll();
                PlayerPrefs.Save();
                all_PlayerController.PlayerController.ClearParticipantsList();
                all_CardManager.Cardmanager.RemoveCardList();
                all_SceneController.Scenecontroller.GoOneSceneBack();
                break;
            case "errorDeletingUser":
                ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
                          WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorDeleteAcc));
                break;
            // Any text other than the two known answers, including an empty body, is reported as
            // an unknown server error.
            default:
                ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServerUnknown),
                          WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorDeleteAcc));
                break;
        }
    }

    public void Register(string username, string userpassword, string userMailAddress, Action userNameFail, Action emailFail) {
        StartCoroutine(RegisterRoutine(username, userpassword, userMailAddress, userNameFail, emailFail));
    }

    /// <summary>
    /// Hashes the password with Md5Sum before sending and storing it, so the "Pw" pref and later
    /// logins use the hash and not the typed password.
    /// </summary>
    private IEnumerator RegisterRoutine(string username, string userpassword, string userMailAddress, Action userNameFail, Action emailFail) {
        registerAcc = true;
        //convert pw with md5 for database
        userpassword = Md5Sum(userpassword);

        WWWForm RegisterRequestForm = new WWWForm();
        RegisterRequestForm.AddField("username", username);
        RegisterRequestForm.AddField("password", userpassword);
        RegisterRequestForm.AddField("email", userMailAddress);

        // IsRunning and DoneRunning bracket the request; every path below reaches the final
        // DoneRunning because no branch yields or breaks early.
        IsRunning();
        float startTime = Time.time;
        WWW RegisterRequest = new WWW(serverURL + "registerUser.php", RegisterRequestForm);
        //loop while connection valid
        while (!RegisterRequest.isDone && Time.time < startTime + timeOut + 30f) {
            yield return null;
        }
        // The wait loop above allows up to timeOut + 30 seconds, e.g. 40 s with the default 10; a
        // request still unfinished after that is reported as a timeout by the next check.
        if (RegisterRequest.isDone)
            Debug.Log("Register account response: " + RegisterRequest.text);
        // Unlike the login and delete paths, these responses are compared without whitespace
        // stripping, so "usernameExists" must arrive exactly as written.
        if (!RegisterRequest.isDone && Time.time > startTime + timeOut) {
            //Connection to server invalid
            if (all_GameSettings.GameSettings.debug)
                Debug.Log(RegisterRequest.text);
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("timeOut");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorRegister),
                      "\nPlease try again.");
        } else if (RegisterRequest.text == "usernameExists") {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log(RegisterRequest.text);
            if (all_GameSettings.GameSettings.debug)
                Debug.LogWarning("Registration not successfully.\nUsername already in use.");
            ShowMessage("Registration not successfully.\nUsername already in use.");
            if (userNameFail != null) {
                userNameFail();
            }
        } else if (RegisterRequest.text == "emailExist") {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log(RegisterRequest.text);
            if (all_GameSettings.GameSettings.debug)
                Debug.LogWarning("Registration not successfully.\nEmail already registered.");
            ShowMessage("Registration not successfully.\nEmail already registered.");
            // The failure callbacks are optional and run after the message box has been shown.
            if (emailFail != null) {
                emailFail();
            }
        } else if (RegisterRequest.text != null) {
            //after successfull registration read user id form response
            if (all_GameSettings.GameSettings.debug)
                Debug.Log(RegisterRequest.text);
            //// then save user credentials and login
            SaveAccount(username, userpassword);
            // Any other non-null response counts as success: the hashed credentials are saved and
            // the parameterless Login reads them back from PlayerPrefs.
            Login();
        }
        // Runs on every branch, so the registration flag is cleared even after a timeout or
        // rejection.
        registerAcc = false;
        DoneRunning();
    }
    #endregion

    /*
    SECTION #2
    LOGIN
    */
    #region LoginNetwork
    //Start login coroutine
    public void Login() {
        // Expo builds skip the server entirely; otherwise the stored credentials are used, and
        // when either is missing both are null.
        if (animeExpo) {
            StartCoroutine(AnimeExpoLoginRoutine());
        } else {
            var credentials = GetLoginCredentials();
            StartCoroutine(LoginRoutine(credentials.Key, credentials.Value));
        }
    }

    /// <summary>
    /// Logs in with explicit credentials and asks LoginRoutine to save them, but only after the
    /// server accepts them.
    /// </summary>
    public void Login(string username, string userpassword) {
        StartCoroutine(LoginRoutine(username, userpassword, true));
    }

    /// <summary>
    /// Order matters here: the player is set up and added as a participant before the faction is
    /// assigned, and all data is stored before the session is prepared and the game scene loads.
    /// </summary>
    private IEnumerator AnimeExpoLoginRoutine() {
        IsRunning();

        //create new player instance and setup
        all_PlayerController.localPlayer.SetupPlayer(comicExpo.GetUserData());
        //create participant in the participant list.
        all_PlayerController.PlayerController.CreateNewPlayer(comicExpo.GetUserData(), true);
        //set faction in the player instance
        all_PlayerController.localPlayer.currentFaction = all_FactionController.controller.playerFaction;

        //initialize sprite list.
        TextAsset numbersBundle = (TextAsset)Resources.Load("Assetbundles/Pc/numbers");
        Debug.Log("text asset: " + numbersBundle);
        Debug.Log("text asset: " + numbersBundle.name);
        // Loads the "numbers" asset bundle from raw bytes kept as a TextAsset in Resources and
        // turns it into a sprite list under that name.
        all_SpriteLoader.SpriteLoader.CreateSpriteListFromBundle(AssetBundle.LoadFromMemory(numbersBundle.bytes), "numbers");

        //Initialize AI database

        SaveAllAiFromJson(comicExpo.GetAiData());
        //save all cards
        SaveAllCardsFromString(comicExpo.GetCardData());
        //set completed stages
        GetStageClearFromString(comicExpo.GetStageStatus());
        //sets visited stages
        SaveUserLocation(comicExpo.GetUserLocation());
        //saves all skill oder
        SaveAllSkillsFromString(comicExpo.GetSkillData());

        // A one-second pause before the busy state ends and the game scene is loaded.
        yield return new WaitForSeconds(1f);

        DoneRunning();

        // Sets the game type to single player before the AI is created and the session is
        // prepared, so both follow the single-player setup.
        all_PhotonController.PhotonController.SetGameType(GameType.SinglePlayer);

        AiFactory aiFactory = new AiFactory();
        //create ai
        aiFactory.CreateAI(1);

        all_PlayerController.PlayerController.PrepareSession();

        all_SceneController.Scenecontroller.ChangeToScene("GameScenePCVer");
    }

    //Login; username and pw; switchLogin to save new credentials in playerprefs
    private IEnumerator LoginRoutine(string username, string userpassword, bool switchLogin = false) {
        List<object> userInfo = new List<object>();

        WWWForm loginRequestForm = new WWWForm();
        loginRequestForm.AddField("username", username);
        loginRequestForm.AddField("password", userpassword);
        loginRequestForm.AddField("function", "loginUser");

        IsRunning();
        float startTime = Time.time;
        WWW loginRequest = new WWW(serverURL + "UserController.php", loginRequestForm);
        //loop while connection valid
        while (!loginRequest.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }

        // Times out after timeOut seconds; an empty body afterwards is handled by the final else
        // as an unknown error.
        if (!loginRequest.isDone && Time.time > startTime + timeOut) {
            //Connection to server invalid
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Timeout");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLogin),
                      "\nPlease try again.");
        } else if (loginRequest.text != string.Empty) {
            //check the responsetext. There may be content of an sql-error or sweet succes.
            //responseText from server.
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Login response: " + loginRequest.text);
            var response = Regex.Replace(loginRequest.text, @"\s+", string.Empty);
            var userID = "-99";
            //handle each login result
            if (response == "userNotInDB") {
                ShowMessage("Your user-password combination doesn't exist.");
                PlayerPrefs.DeleteKey("Username");
                PlayerPrefs.DeleteKey("Pw");
            } else if (response == "userNotEnabled") {
                ShowMessage("User not verified or enabled.");
                PlayerPrefs.DeleteKey("Username");
                PlayerPrefs.DeleteKey("Pw");
            } else if (loginRequest.text != null) {
                //philadelphia is success
                userID = response;
                if (userID == "-1") {
                    if (all_GameSettings.GameSettings.debug)
                        Debug.LogWarning("Username was wrong.");
                    ShowMessage("Wrong username.");
                    PlayerPrefs.DeleteKey("Username");
                    PlayerPrefs.DeleteKey("Pw");
                } else if (userID == "-2") {
                    if (all_GameSettings.GameSettings.debug)
                        Debug.LogWarning("Password was wrong.");
                    ShowMessage("Wrong password.");
                    PlayerPrefs.DeleteKey("Username");
                    PlayerPrefs.DeleteKey("Pw");
                } else {
                    // Credentials are saved only for explicit logins, and SaveAccount wipes the
                    // previous account's prefs first.
                    if (switchLogin) {
                        SaveAccount(username, userpassword);
                    }
                    //initiate user info download
                    GetUserInfo(userID, true, all_PlayerController.PlayerController.CreateNewPlayer);
                }
            }
        } else {
            //Error condition
            if (all_GameSettings.GameSettings.debug)
                Debug.Log(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLogin) + " loginError");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServerUnknown),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLogin),
                      "\nPlease try again.");
        }
        DoneRunning();
    }
    #endregion
    /*
    SECTION #3
    USER STATISTICS
     */
    #region userStatistics
    //Reset stats
    public void ResetStats() {
        StartCoroutine(ResetStatsRoutine());
    }

    /// <summary>
    /// Only the raw "error" and "error[]" bodies count as failure; any other reply is treated as
    /// success and changes nothing locally.
    /// </summary>
    private IEnumerator ResetStatsRoutine() {
        WWWForm resetStatsForm = new WWWForm();
        resetStatsForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        resetStatsForm.AddField("function", "resetStats");

        var startTime = Time.time;
        IsRunning();
        WWW resetStatsRequest = new WWW(serverURL + "UserController.php", resetStatsForm);
        while (!resetStatsRequest.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }
        if (!resetStatsRequest.isDone && Time.time > startTime + timeOut) {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("timeOut");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorResetStats),
                      "Please try again.");
        } else if (resetStatsRequest.text == "error" || resetStatsRequest.text == "error[]") {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorResetStats));
        } else {
            var response = Regex.Replace(resetStatsRequest.text, @"\s+", string.Empty);
        }
        DoneRunning();
    }

    //Change username
    public void ChangeUsername(string newUsername) {
        StartCoroutine(ChangeUsernameRoutine(newUsername));
    }

    /// <summary>
    /// The local username and the stored "Username" pref change only after the server reply is
    /// neither error string, so the next stored-credential login sends the new name.
    /// </summary>
    private IEnumerator ChangeUsernameRoutine(string newUsername) {
        WWWForm changeUsernameForm = new WWWForm();
        changeUsernameForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        changeUsernameForm.AddField("username", newUsername);
        changeUsernameForm.AddField("function", "changeUsername");

        var startTime = Time.time;
        IsRunning();
        WWW changeUsernameRequest = new WWW(serverURL + "UserController.php", changeUsernameForm);
        while (!changeUsernameRequest.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }
        if (!changeUsernameRequest.isDone && Time.time > startTime + timeOut) {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("timeOut");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorChangeUsername),
                      "Please try again.");
        } else if (changeUsernameRequest.text == "error" || changeUsernameRequest.text == "error[]") {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorChangeUsername));
        } else {
            var response = Regex.Replace(changeUsernameRequest.text, @"\s+", string.Empty);
            all_PlayerController.localPlayer.player.username = newUsername;
            PlayerPrefs.SetString("Username", newUsername);
            PlayerPrefs.Save();
        }
        DoneRunning();
    }

    //Update Tutorial flag
    public void UpdateTutorialFlag(Tutorial tutorialDone) {
        // Stores the enum value plus one, so the first tutorial (0) is saved as 1 and the default
        // -1 means none done; e.g. a Tutorial value of 2 is sent as 3.
        tutorialFlag = (int)tutorialDone + 1;
        StartCoroutine(UpdateTutorialFlagRoutine());
    }

    /// <summary>
    /// Reads tutorialFlag when the form is built, which happens as soon as StartCoroutine runs the
    /// routine up to its first yield.
    /// </summary>
    private IEnumerator UpdateTutorialFlagRoutine() {
        WWWForm updateTutFlagForm = new WWWForm();
        updateTutFlagForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        updateTutFlagForm.AddField("flag", tutorialFlag);
        updateTutFlagForm.AddField("function", "updateTutorialFlag");

        var startTime = Time.time;
        IsRunning();
        WWW updateTutFlagRequest = new WWW(serverURL + "UserController.php", updateTutFlagForm);
        while (!updateTutFlagRequest.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }
        // This routine compares with >= for the timeout, and "errorUpdatingFlag" is treated as an
        // error alongside the two generic error bodies.
        if (!updateTutFlagRequest.isDone && Time.time >= startTime + timeOut) {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("timeOut");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTutorialFlag),
                      "Please try again.");
        } else if (updateTutFlagRequest.text == "error" || updateTutFlagRequest.text == "error[]" || updateTutFlagRequest.text == "errorUpdatingFlag") {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTutorialFlag),
                      "Please try again.");
        } else if (updateTutFlagRequest.text == "flagUpdated") {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Tutorialflag updated");
        }
        DoneRunning();
    }

    //Update Avatar
    public void UpdateAvatar(string cardID) {
        StartCoroutine(UpdateAvatarRoutine(cardID));
    }

    private IEnumerator UpdateAvatarRoutine(string cardID) {
        WWWForm UpdateAvatarRequestForm = new WWWForm();

        UpdateAvatarRequestForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        UpdateAvatarRequestForm.AddField("avatar_id", cardID);
        UpdateAvatarRequestForm.AddField("function", "setAvatar");
        IsRunning();
        var startTime = Time.time;
        WWW UpdateAvatarRequest = new WWW(serverURL + "UserController.php", UpdateAvatarRequestForm);

        while (!UpdateAvatarRequest.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }
        // The timeout text is appended to the location argument here, so the additional-text slot
        // of ShowError stays empty.
        if (!UpdateAvatarRequest.isDone && Time.time > startTime + timeOut) {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("timeOut");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorAvatar) + "\nPlease try again.");
        } else {
            string response = Regex.Replace(UpdateAvatarRequest.text, @"\s+", string.Empty);
            // Only "errorChangingAvatar" raises an error; unknown replies are silently ignored.
            if (response == "changedAvatar") {
                if (all_GameSettings.GameSettings.debug)
                    Debug.Log("Updated avatar");
            } else if (response == "errorChangingAvatar") {
                if (all_GameSettings.GameSettings.debug)
                    Debug.Log("Couldn't update avatar");
                ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorAvatar) + "\nPlease try again.");
            }
        }
        DoneRunning();
    }

    //Store last stage completed in the db.
    public void UpdateUsersLastStage(int stageID) {
        // Expo builds keep stage progress locally, so no request is sent for them.
        if (!animeExpo) {
            StartCoroutine(UpdateUsersLastStageRoutine(stageID));
        }
    }

    /// <summary>
    /// Sends no IsRunning or DoneRunning around this request, so no busy state is shown while it
    /// runs.
    /// </summary>
    private IEnumerator UpdateUsersLastStageRoutine(int stageID) {
        var startTime = Time.time;

        WWWForm lastStageUpdateForm = new WWWForm();
        lastStageUpdateForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        lastStageUpdateForm.AddField("last_stage_id", stageID);
        lastStageUpdateForm.AddField("function", "setLastStageId");

        WWW lastStageUpdateRequest = new WWW(serverURL + "UserController.php", lastStageUpdateForm);

        while (!lastStageUpdateRequest.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }
        if (!lastStageUpdateRequest.isDone && Time.time > startTime + timeOut) {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("timeOut");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLastStage));
        } else if (lastStageUpdateRequest.text == "errorUpdatingLastStageId") {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Error from server.");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLastStage));
        } else if (lastStageUpdateRequest.text != "lastStageIdUpdated") {
            if (all_GameSettings.GameSettings.debug)
                Debug.Log("Unknown error.");
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServerUnknown),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLastStage));
        }
    }
    #endregion

    /*
     SECTION #X
     USER INFO
     */

    #region generalUserInfo
    /// <summary>
    /// Gets the user info via ID
    /// Callback: bool -> true if Local user, false if not, List<string> -> contains player info
    /// </summary>
    public void GetUserInfo(string userID, bool isLocal, Action<Dictionary<string, object>, bool> callback = null) {
        // Runs the fetch as a coroutine; the optional callback gets the user data dictionary
        // together with the isLocal flag.
        StartCoroutine(GetUserInfoRoutine(userID, isLocal, callback));
    }
#endregion
}
