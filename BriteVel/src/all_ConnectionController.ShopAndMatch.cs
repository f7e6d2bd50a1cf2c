using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The running-request count behind the loading panel, user info, the shop,
/// matchmaking rooms and the results sent at the end of a match.
/// </summary>
public partial class all_ConnectionController : MonoBehaviour {

    #region Running
    /// <summary>
    /// A request has started: the loading panel shows while any request is running.
    /// </summary>
    public void IsRunning() {
        stillRunning.Push(1);
        loadingData = true;
        LoadingPanel.SetActive(true);
    }

    /// <summary>
    /// A request has ended; the loading panel hides once none is running. A second call for the
    /// same request finds nothing left to take off.
    /// </summary>
    public void DoneRunning() {
        if (stillRunning.Count > 0) {
            stillRunning.Pop();
        }
        if (stillRunning.Count == 0) {
            loadingData = false;
            LoadingPanel.SetActive(false);
        }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// The MD5 hash of the text as 32 lower-case hex digits, as the server stores passwords.
    /// </summary>
    public string Md5Sum(string strToEncrypt) {
        byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
        StringBuilder hashString = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++) {
            hashString.Append(hashBytes[i].ToString("x2"));
        }
        return hashString.ToString();
    }

    /// <summary>
    /// Letters and digits drawn at random, used for room names.
    /// </summary>
    public static string RandomString(int length) {
        return NorriFen.SynetroRandom.String(length, false);
    }

    /// <summary>
    /// Waits for a request until it is done or the time-out has passed; true when it is done.
    /// </summary>
    private IEnumerator WaitForRequest(WWW request, Action<bool> done) {
        float startTime = Time.time;
        while (!request.isDone && Time.time < startTime + timeOut) {
            yield return null;
        }
        done(request.isDone);
    }
    #endregion

    #region UserInfo
    /// <summary>
    /// Downloads a user's profile. For the local user the tutorial flag is kept, the owned cards,
    /// decks, stage and location progress are fetched, the last stage played is taken up again,
    /// and the game goes on to the tutorial step the flag leads to, or to the menu once the
    /// tutorial is done.
    /// </summary>
    private IEnumerator GetUserInfoRoutine(string userID, bool isLocal, Action<Dictionary<string, object>, bool> callback) {
        WWWForm userInfoForm = new WWWForm();
        userInfoForm.AddField("user_id", userID);
        userInfoForm.AddField("function", "getUserInfo");

        IsRunning();
        WWW userInfoRequest = new WWW(serverURL + "UserController.php", userInfoForm);
        bool done = false;
        yield return StartCoroutine(WaitForRequest(userInfoRequest, result => done = result));

        string response = done ? userInfoRequest.text.Trim() : string.Empty;
        Dictionary<string, object> userInfo = response.StartsWith("{") ? Json.Deserialize(response) as Dictionary<string, object> : null;
        if (!done) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorUserInfo),
                      "\nPlease try again.");
        } else if (userInfo == null) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorUserInfo));
        } else {
            if (isLocal) {
                loggedIn = true;
                object flag;
                if (userInfo.TryGetValue("tutorial_flag", out flag)) {
                    tutorialFlag = Convert.ToInt32(flag);
                }
            }
            if (callback != null) {
                callback(userInfo, isLocal);
            }
            if (isLocal) {
                GetAllUserCards();
                GetAllUserDeck();
                GetStageStatus();
                GetUserLocationInfo();
                all_StageDataController.StageDataController.SetLastStage(all_StageDataController.StageDataController.GetStage(all_PlayerController.localPlayer.GetLastStageID()));
                if (tutorialFlag < (int)Tutorial.MenuTutorial) {
                    tutorialManager = new TutorialManager(tutorialFlag);
                } else {
                    all_SceneController.Scenecontroller.ChangeToScene("MenuScene");
                }
            }
        }
        DoneRunning();
    }
    #endregion

    #region Shop
    /// <summary>
    /// Downloads the shop items and keeps them with their end date, so that the shop is read from
    /// PlayerPrefs until that date has passed.
    /// </summary>
    IEnumerator GetShopItems(Action<bool> callback, bool openshopcard) {
        WWWForm shopItemsForm = new WWWForm();
        shopItemsForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        shopItemsForm.AddField("function", "getShopItems");

        WWW shopItemsRequest = new WWW(serverURL + "ShopController.php", shopItemsForm);
        bool done = false;
        yield return StartCoroutine(WaitForRequest(shopItemsRequest, result => done = result));

        string response = done ? shopItemsRequest.text.Trim() : string.Empty;
        if (!done) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorShopItem) + "\nPlease try again.");
        } else if (!response.StartsWith("[")) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorShopItem));
        } else {
            string endDate = PlayerPrefs.GetString("shop");
            foreach (object item in (List<object>)Json.Deserialize(response)) {
                object value;
                if (((Dictionary<string, object>)item).TryGetValue("end_time", out value) && value.ToString() != string.Empty) {
                    endDate = value.ToString();
                }
            }
            PlayerPrefs.SetString("shop", endDate);
            PlayerPrefs.SetString("shopData", response);
            PlayerPrefs.Save();
            GetShopFromString(response, callback, openshopcard);
        }
        DoneRunning();
    }

    /// <summary>
    /// Fills the shop from its JSON list and hands on whether the card shop is to be opened.
    /// </summary>
    void GetShopFromString(string shopData, Action<bool> callback, bool openshopcard) {
        Shop_ShopManager.ShopManager.ShopClear();
        List<object> items = Json.Deserialize(shopData) as List<object>;
        if (items == null) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorClient), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorShopItem));
            return;
        }
        foreach (object item in items) {
            Shop_ShopManager.ShopManager.AddItem((Dictionary<string, object>)item);
        }
        if (callback != null) {
            callback(openshopcard);
        }
    }

    /// <summary>
    /// Buys a shop item with coins. The server answers with the cards bought ("secID+cardID,"
    /// each), which become the player's new cards, or "cardLimit" when the card is owned already.
    /// The callback runs for every outcome.
    /// </summary>
    public void BuyItem(string itemID, Action callback) {
        StartCoroutine(BuyItemRoutine(itemID, callback));
    }

    private IEnumerator BuyItemRoutine(string itemID, Action callback) {
        WWWForm buyItemForm = new WWWForm();
        buyItemForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        buyItemForm.AddField("item_id", itemID);
        buyItemForm.AddField("function", "buyItem");

        IsRunning();
        WWW buyItemRequest = new WWW(serverURL + "ShopController.php", buyItemForm);
        bool done = false;
        yield return StartCoroutine(WaitForRequest(buyItemRequest, result => done = result));

        string response = done ? Regex.Replace(buyItemRequest.text, @"\s+", string.Empty) : string.Empty;
        if (!done) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorBuyCheck) + "\nPlease try again.");
        } else if (response == "cardLimit") {
            Shop_ShopManager.ShopManager.SetCardLimit(true);
        } else if (response == string.Empty || response.StartsWith("error") || !response.EndsWith(",")) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorBuyCheck));
        } else {
            Shop_ShopManager.ShopManager.SetCardLimit(false);
            all_CardManager.Cardmanager.ClearNewCardList();
            all_CardManager.Cardmanager.AddPlayerCards(response, true);
        }
        if (callback != null) {
            callback();
        }
        DoneRunning();
    }

    /// <summary>
    /// Buys coins with real money through the store; once the store reports the payment, the
    /// server adds the coins to the account.
    /// </summary>
    public void BuyWithYen(int coins) {
        Billing.Store.Buy("coins_" + coins, paid => {
            if (paid) {
                StartCoroutine(BuyCoinsRoutine(coins));
            } else {
                ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorYen), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorBuyCheck), null, false);
            }
        });
    }

    private IEnumerator BuyCoinsRoutine(int coins) {
        WWWForm buyCoinsForm = new WWWForm();
        buyCoinsForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        buyCoinsForm.AddField("coins", coins);
        buyCoinsForm.AddField("function", "buyCoins");

        IsRunning();
        WWW buyCoinsRequest = new WWW(serverURL + "ShopController.php", buyCoinsForm);
        bool done = false;
        yield return StartCoroutine(WaitForRequest(buyCoinsRequest, result => done = result));

        if (!done) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorYen) + "\nPlease try again.");
        } else if (buyCoinsRequest.text.Trim() == "coinsAdded") {
            all_PlayerController.localPlayer.AddAmountOfCurrency(coins);
        } else {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorYen));
        }
        DoneRunning();
    }
    #endregion

    #region Matchmaking
    /// <summary>
    /// Asks the server for a room that another player registered and joins it; when there is
    /// none, this player opens a ranked room, which is registered once it is created.
    /// </summary>
    public void LookForOpponent() {
        StartCoroutine(LookForOpponentRoutine());
    }

    private IEnumerator LookForOpponentRoutine() {
        waiting = true;
        WWWForm lookForOpponentForm = new WWWForm();
        lookForOpponentForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        lookForOpponentForm.AddField("function", "lookForOpponent");

        WWW lookForOpponentRequest = new WWW(serverURL + "MatchController.php", lookForOpponentForm);
        bool done = false;
        yield return StartCoroutine(WaitForRequest(lookForOpponentRequest, result => done = result));

        string response = done ? lookForOpponentRequest.text.Trim() : string.Empty;
        if (!done || !response.StartsWith("[")) {
            waiting = false;
            ShowError(WelriBex.Errors.GetError(done ? WelriBex.ErrorCodes.ErrorServer : WelriBex.ErrorCodes.ErrorTimeOut),
                      WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorLookForOpponent));
            yield break;
        }

        serverList.Clear();
        foreach (object server in (List<object>)Json.Deserialize(response)) {
            serverList.Add((Dictionary<string, object>)server);
        }
        object roomName;
        if (serverList.Count > 0 && serverList[0].TryGetValue("room_name", out roomName)) {
            lookForRoomName = roomName.ToString();
            isClient = true;
            Dictionary<string, object> join = new Dictionary<string, object>();
            join.Add("roomName", lookForRoomName);
            all_PhotonController.PhotonController.SetGameType(GameType.Ranked);
            all_PhotonController.PhotonController.JoinRoom(join);
        } else {
            isServer = true;
            all_PhotonController.PhotonController.CreateRoom(GameType.Ranked);
        }
    }

    /// <summary>
    /// Registers this player's ranked room, so that players looking for an opponent find it.
    /// </summary>
    public void RegisterServer(string roomName) {
        randomRoomName = roomName;
        StartCoroutine(RoomRequestRoutine("registerServer", roomName, WelriBex.ErrorCodes.ErrorRegisterServer, () => registeredServer = true));
    }

    /// <summary>
    /// Registers an unranked room under this player, for a friend to join.
    /// </summary>
    public void RegisterFriendMatch(string roomName) {
        randomRoomName = roomName;
        StartCoroutine(RoomRequestRoutine("registerFriendMatch", roomName, WelriBex.ErrorCodes.ErrorRegisterFriendMatch, () => registeredServer = true));
    }

    /// <summary>
    /// Takes this player's room off the server's list, once an opponent is in or the search ends.
    /// </summary>
    public void DropServerFromDb() {
        if (registeredServer) {
            registeredServer = false;
            StartCoroutine(RoomRequestRoutine("dropServer", randomRoomName, WelriBex.ErrorCodes.ErrorDropMatch, null));
        }
    }

    /// <summary>
    /// The opponent's data has arrived: this side is ready for the match and asks the match
    /// server to prepare it.
    /// </summary>
    public void ClientIsReady() {
        clientReady = true;
        waiting = false;
        all_PhotonController.PhotonController.SendCommand(PhotonCommunication.Photon_Command.PrepareMatch);
    }

    /// <summary>
    /// Records the start of the match session on the server; once its id comes back, the match
    /// server is told to start the game.
    /// </summary>
    public void ServerSessionStarted() {
        StartCoroutine(RoomRequestRoutine("sessionStarted", all_PhotonController.PhotonController.CurrentRoom.Name, WelriBex.ErrorCodes.ErrorSessionFlag, () => {
            currentSessionID = Convert.ToInt32(lastRoomResponse);
            all_PhotonController.PhotonController.SendCommand(PhotonCommunication.Photon_Command.StartGame);
        }));
    }

    /// <summary>
    /// True when this player joined another player's room.
    /// </summary>
    public bool IsClient() {
        return isClient;
    }

    private string lastRoomResponse;

    private IEnumerator RoomRequestRoutine(string function, string roomName, WelriBex.ErrorCodes error, Action onSuccess) {
        WWWForm roomForm = new WWWForm();
        roomForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        roomForm.AddField("room_name", roomName);
        roomForm.AddField("function", function);

        WWW roomRequest = new WWW(serverURL + "MatchController.php", roomForm);
        bool done = false;
        yield return StartCoroutine(WaitForRequest(roomRequest, result => done = result));

        lastRoomResponse = done ? roomRequest.text.Trim() : string.Empty;
        if (!done) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(error));
        } else if (lastRoomResponse == string.Empty || lastRoomResponse.StartsWith("error")) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(error));
        } else if (onSuccess != null) {
            onSuccess();
        }
    }
    #endregion

    #region MatchEnd
    /// <summary>
    /// Sends the skill cards the local player used in this match (those in the graveyard).
    /// </summary>
    public void SendLastSkills() {
        StringBuilder skills = new StringBuilder();
        foreach (NorriFen.Card card in all_PlayerController.localPlayer.GetSessionInfo().session.graveyard) {
            if (card.cardType == NorriFen.Card.CardType.SpellCard) {
                skills.Append(card.GetCardID()).Append(',');
            }
        }
        WWWForm lastSkillsForm = new WWWForm();
        lastSkillsForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        lastSkillsForm.AddField("skills", skills.ToString());
        lastSkillsForm.AddField("function", "setLastSkills");
        StartCoroutine(SendMatchDataRoutine(lastSkillsForm, WelriBex.ErrorCodes.ErrorLastSkills));
    }

    /// <summary>
    /// Sends the result of a match: both players with their remaining health, the winner, how the
    /// match was won, its length and its turns.
    /// </summary>
    public void SendSessionStatistics(match_Statistic statistic) {
        WWWForm statisticsForm = new WWWForm();
        statisticsForm.AddField("user_id", all_PlayerController.localPlayer.GetUserID());
        statisticsForm.AddField("session_id", currentSessionID);
        statisticsForm.AddField("player1_id", statistic.player1.Key.GetUserID());
        statisticsForm.AddField("player1_health", statistic.player1.Value);
        statisticsForm.AddField("player2_id", statistic.player2.Key.GetUserID());
        statisticsForm.AddField("player2_health", statistic.player2.Value);
        statisticsForm.AddField("winner", statistic.winner);
        statisticsForm.AddField("winning_condition", statistic.winningCondition);
        statisticsForm.AddField("match_time", statistic.matchTime);
        statisticsForm.AddField("turns", statistic.numberOfTurns);
        statisticsForm.AddField("function", "sendStatistics");
        StartCoroutine(SendMatchDataRoutine(statisticsForm, WelriBex.ErrorCodes.ErrorSendStats));
    }

    private IEnumerator SendMatchDataRoutine(WWWForm form, WelriBex.ErrorCodes error) {
        IsRunning();
        WWW request = new WWW(serverURL + "MatchController.php", form);
        bool done = false;
        yield return StartCoroutine(WaitForRequest(request, result => done = result));

        if (!done) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorTimeOut), WelriBex.Errors.GetError(error));
        } else if (request.text.Trim() == string.Empty || request.text.Trim().StartsWith("error")) {
            ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorServer), WelriBex.Errors.GetError(error));
        }
        DoneRunning();
    }

    /// <summary>
    /// Called once the owned cards are in: the session deck is the active deck of the player.
    /// </summary>
    public void LoadSessionCards() {
        object value;
        foreach (Dictionary<string, object> deckInfo in all_CardManager.Cardmanager.GetDeckInfo()) {
            if (deckInfo.TryGetValue("active", out value) && Convert.ToInt32(value) == 1 && deckInfo.TryGetValue("cards_in_deck", out value)) {
                Dictionary<string, object> sessionDeck = new Dictionary<string, object>();
                string[] cards = value.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < cards.Length; i++) {
                    sessionDeck.Add("card_" + i, cards[i]);
                }
                all_CardManager.Cardmanager.CreateSessionDeck(sessionDeck, true);
                return;
            }
        }
        ShowError(WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorClient), WelriBex.Errors.GetError(WelriBex.ErrorCodes.ErrorPlayerCards));
    }
    #endregion
}
