/*
 * Connects the game client to a Photon load-balancing server and carries its card-match protocol
 * over one custom event code. Outgoing commands enter through SendCommand. It builds a protocol
 * request, stores it in userRequests under a request id and raises it as an event. Replies come
 * back either as operation responses or as custom events, and a reply whose id matches a pending
 * request is removed and handed back to that request. Messages that the server starts on its own
 * are routed by their deserialized type to the nested HandlerGeneric subclasses registered in
 * serverEvents. Room setup is chained through three static events: room created, room joined and
 * player joined.
 */
using PhotonCommunication;
using System;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using System.Collections.Generic;
using TezukaProtocol.Common;
using TezukaProtocol;
using DorvaTor;
using NorriFen;

/// <summary>
/// Acts as the Photon client for the match. The constructor makes the new instance the static
/// PhotonController, and the nested handlers reach the controller only through it, so the code
/// assumes one live instance.
/// </summary>
public class all_PhotonController : LoadBalancingClient
{
    /// <summary>
    /// Three static events with no parameters: HandlerCreateGame raises OnRoomCreated,
    /// HandlerMatchData raises OnRoomJoined and OnEvent raises OnPlayerJoined. The constructor
    /// subscribes this class's private callbacks to them. Each raise checks for null first, because
    /// an event with no subscribers is null.
    /// </summary>
    public delegate void onRoomCreated();
    public static event onRoomCreated OnRoomCreated;
    public delegate void onRoomJoined();
    public static event onRoomJoined OnRoomJoined;
    public delegate void onPlayerJoined();
    public static event onPlayerJoined OnPlayerJoined;

    // global controller ----------------------------------------------------------------
    public static all_PhotonController PhotonController {get; private set;}

    /// <summary>
    /// Common untyped interface of the server-event handlers. It lets serverEvents keep handlers
    /// for different response types in one dictionary and call each of them with the payload before
    /// it is deserialized.
    /// </summary>
    public interface IHandler
    {
        void Handle(object requestData);
    }

    /// <summary>
    /// One event code is used both when raising every request and when OnEvent picks out protocol
    /// messages. Events with other codes only pass the join check in OnEvent.
    /// </summary>
    private const byte TezukaCustomEvent = 50;

    /// <summary>
    /// Maps a deserialized response type to its handler, for messages whose origin is the server.
    /// The constructor fills nine entries. A type without an entry makes the dictionary indexer in
    /// OnEvent throw KeyNotFoundException.
    /// </summary>
    private Dictionary<Type, IHandler> serverEvents = new Dictionary<Type, IHandler>();
    /// <summary>
    /// Requests waiting for a reply, keyed by request id. Each request method adds its request
    /// before raising the event. OnOperationResponse or OnEvent removes the entry when a reply with
    /// that id arrives, so a stored request is handed at most one reply.
    /// </summary>
    private Dictionary<int, TezukaProtocol.Request.IRequest> userRequests = new Dictionary<int, TezukaProtocol.Request.IRequest>();

    private int _requestID;
    /// <summary>
    /// Set true by HandlerCreateGame once the server confirms a created game. OnJoinedRoom reads it
    /// so that only the joining side asks for opponent data.
    /// </summary>
    public bool createdRoom = false;

    /// <summary>
    /// Simple getter of a unique RequestID used for Operations.
    /// </summary>
    private int RequestID()
    {
        // Returns the current counter, then advances it. After construction or ClearRequests the
        // first call returns 0 and the second returns 1. The id keys userRequests, which is how a
        // reply finds its request.
        int id = _requestID;
        _requestID++;
        return id;
    }

    public void ClearRequests()
    {
        // Drops every pending request and restarts ids at 0. A reply that arrives later for a
        // dropped request finds no entry and is ignored.
        userRequests.Clear();
        _requestID = 0;
    }

    /// <summary>
    /// Bridges the untyped IHandler call to a typed one. Handle(object) deserializes the payload to
    /// T through the protocol library and passes the result to the abstract typed Handle, which
    /// each subclass implements for one response type.
    /// </summary>
    public abstract class HandlerGeneric<T> : IHandler
    {
        // generics: type needs not to be known (stays opaque)
        protected abstract void Handle(T requestData);

        protected HandlerGeneric() {}

        public void Handle(object requestData)
        {
            Handle(TezukaProtocol.Protocol.DeserializeData<T>(requestData));
        }

    }

    // Photon controller

    public all_PhotonController() : base(ExitGames.Client.Photon.ConnectionProtocol.Udp)
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("#### PHOTON CONTROLLER CREATED ####");

        // The instance registers itself before it subscribes and fills the handler table, so any
        // handler that runs later finds PhotonController set.
        PhotonController = this;

        // Scene changes reach OnSceneChanged, which leaves the room when the main scene loads.
        all_SceneController.OnSceneChangedName += OnSceneChanged;

        // Each server response type gets one handler. Dictionary.Add throws on a repeated key, so
        // a type can be registered only once.
        serverEvents.Add(typeof(TezukaProtocol.Request.CreateGame.Response), new HandlerCreateGame());
        serverEvents.Add(typeof(TezukaProtocol.Request.OpponentDataEvent.Response), new HandlerOpponentInfo());
        serverEvents.Add(typeof(TezukaProtocol.Request.DrawCard.Response), new HandlerDrawCard());
        serverEvents.Add(typeof(TezukaProtocol.Request.Attack.Response), new HandlerAttack());

        serverEvents.Add(typeof(TezukaProtocol.Request.PhaseDone.Response), new HandlerPhaseDone());
        serverEvents.Add(typeof(TezukaProtocol.Request.SetUser.Response), new HandlerMatchData());
        serverEvents.Add(typeof(TezukaProtocol.Request.PlaceACard.Response), new HandlerPlaceCard());
        serverEvents.Add(typeof(TezukaProtocol.Request.UseASkill.Response), new HandlerUseSkill());
        serverEvents.Add(typeof(TezukaProtocol.Request.StartGame.Response), new HandlerStartGame());

        // Wires the room events to the private callbacks below. The events are static, so each
        // constructed instance adds its own subscription.
        OnRoomCreated += OnCreatedRoom;
        OnRoomJoined += OnJoinedRoom;
        OnPlayerJoined += OnPlayerConnected;
    }

    public GameType currentGameType { get { return _currentGameType; } }

    public void SetGameType(GameType newGameType)
    {
        // The stored type lets OnCreatedRoom choose how to register the room. OnSceneChanged
        // resets it to Invalid.
        this._currentGameType = newGameType; 
    }

    public bool ConnectToPhotonServer()
    {   
        // The server address comes from an environment variable, with a fixed fallback when it is
        // unset. The application name, version and user name are fixed, and authentication carries
        // the local player's user id as a string. The returned flag only reports whether the
        // connect call was accepted. The state logged afterwards shows where the client stands at
        // that moment.
        bool state = Connect(System.Environment.GetEnvironmentVariable("BRITEVEL_PHOTON") ?? "203.0.113.10:5055", "Master", "1.0.0.0",
                              "demo_user", new AuthenticationValues(all_PlayerController.localPlayer.GetUserID().ToString()));

        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("#### Connection to photon server established = " + state);

        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("#### Client state: " + this.State);

        return state;
    }

    private RaiseEventOptions eventOptions
    {
        get
        {
            // Built fresh on each read. Every request goes to the other actors in the room rather
            // than back to this client. It is not cached by the server, so a player who joins
            // later does not receive earlier requests.
            return new RaiseEventOptions { Receivers = ReceiverGroup.Others, CachingOption = EventCaching.DoNotCache, TargetActors = new int[1] };
        }
    }

    /// <summary>
    /// Stays Invalid until CreateRoom or SetGameType stores a type.
    /// </summary>
    private GameType _currentGameType = GameType.Invalid;

    /// <summary>
    /// Each public overload fills in one argument and forwards to the private method, whose other
    /// parameters default to null.
    /// </summary>
    public bool SendCommand(Photon_Command command) { return SendCommand(command, null, null); }
    public bool SendCommand(Photon_Command command, UserAction action) { return SendCommand(command, action, null); }
    public bool SendCommand(Photon_Command command, Dictionary<string, object> informationToSend) { return SendCommand(command, null, informationToSend); }
    public bool SendCommand(Photon_Command command, List<NorriFen.Card> cards) { return SendCommand(command, null, null, cards); }
    private bool SendCommand(Photon_Command command, UserAction action = null, Dictionary<string, object> informationToSend = null, List<NorriFen.Card> cards = null)
    {
        UnityEngine.Debug.Log("Send photon command: " + command);
        bool success = false;
        // Each command maps to one request method. PlaceCardBattlefield and PlaceCardSkill share
        // PlaceCardRequest, and the three create commands differ only by game type. A command with
        // no case returns false without sending anything.
        switch (command)
        {
            case Photon_Command.Attack:
                {
                    success = AttackRequest(action);
                    break;
                }
            case Photon_Command.GetUserData:
                {
                    success = MatchDataRequest();
                    break;
                }

            case Photon_Command.GetOpponentData:
                {
                    success = OpponentInfoRequest();
                    break;
                }
            case Photon_Command.CreateRanked:
                {
                    success = CreateRoom(GameType.Ranked);
                    break;
                }

            case Photon_Command.CreateUnranked:
                {
                    success = CreateRoom(GameType.Unranked);
                    break;
                }
            case Photon_Command.CreateTournament:
                {
                    success = CreateRoom(GameType.Tournament);
                    break;
                }
            case Photon_Command.JoinRoom:
                {
                    success = JoinRoom(informationToSend);
                    break;
                }

            case Photon_Command.EndTurn:
                {
                    success = EndTurnRequest();
                    break;
                }
            case Photon_Command.DrawCard:
                {
                    success = DrawCardRequest();
                    break;
                }
            case Photon_Command.PlaceCardBattlefield:
            case Photon_Command.PlaceCardSkill:
                {
                    success = PlaceCardRequest(action);
                    break;
                }
            case Photon_Command.UseSkill:
                {
                    success = UseSkillRequest(action);
                    break;
                }
            case Photon_Command.PrepareMatch:
                {
                    success = PrepareMatchRequest();
                    break;
                }
            case Photon_Command.Mulligan:
                {
                    success = MulliganRequest(cards);
                    break;
                }
            case Photon_Command.StartGame:
                {
                    success = StartGameRequest();
                    break;
                }
        }
        return success;
    }

    public override bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
    {
        // Passes straight to the base client. Every request in this class calls it with
        // sendReliable set to false.
        return base.OpRaiseEvent(eventCode, customEventContent, sendReliable, raiseEventOptions);
    }

    public override void OnOperationResponse(OperationResponse operationResponse)
    {
        UnityEngine.Debug.Log("<b>(PhotonController:OnOperationResponse)</b>");

        if(all_GameSettings.GameSettings.debug) 
            UnityEngine.Debug.Log("# PHOTON-CONTROLLER # Operation response: " + operationResponse.DebugMessage + " " + operationResponse.ReturnCode);
        
        // The base client sees the response before the checks below run.
        base.OnOperationResponse(operationResponse);
        DebugReturn(DebugLevel.ERROR, operationResponse.ToStringFull());

        // A failed JoinGame operation sends the player back to the game-mode menu with an error.
        // The logging and return-code handling below still run for that response.
        if (operationResponse.OperationCode == OperationCode.JoinGame && operationResponse.ReturnCode != ErrorCode.Ok)
            OnPhotonJoinRoomFailed();

            // Logs every parameter of every response, whatever its operation or return code.
            foreach (var item in operationResponse.Parameters)
            {
                UnityEngine.Debug.Log("Key: " + item.Key + " Value: " + item.Value);
            }

        // Only return code 1 is treated as carrying a protocol payload. Code -1 is only logged,
        // and any other code stops after the logging above.
        switch (operationResponse.ReturnCode)
        {
            case 1:
                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log("ReturnCode Successful");

                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log("Response size: " + (((byte[])operationResponse.Parameters[246]).Length * 0.001f));

                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log("Response: " + Protocol.Serializer.UnZipString((byte[])operationResponse.Parameters[246]));

                // The parameter dictionary is deserialized into an id and data. A pending request
                // with that id is removed first and then given the data, so a second reply with
                // the same id finds nothing. For example, a reply with id 3 reaches the request
                // stored by the fourth RequestID call after a clear.
                DeserializeResult deserialized = Protocol.Deserialize(operationResponse.Parameters);
                long id = deserialized.id;

                TezukaProtocol.Request.IRequest pendingRequest;
                if (this.userRequests.TryGetValue((int) id, out pendingRequest))
                {
                    this.userRequests.Remove((int) id);
                    pendingRequest.HandleResponse(deserialized.data);
                }
                break;
            case -1:
                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log("ReturnCode: Error");
                break;
        }
    }

    public override void OnEvent(EventData photonEvent)
    {
        UnityEngine.Debug.Log("<b>(PhotonController:OnEvent)</b>");
        // The base client handles the event first. The join check and the protocol check follow
        // separately, so each event is tested against both codes.
        base.OnEvent(photonEvent);

        // The first join event seen by this instance is skipped and only clears firstJoin. Every
        // later join counts as another player entering and raises OnPlayerJoined, which leads to
        // OnPlayerConnected.
        if (photonEvent.Code == EventCode.Join) //255
        {
            if (!firstJoin)
            {
                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log("################## SOMEONE JOINED THE ROOM!!!");

                if (OnPlayerJoined != null)
                    OnPlayerJoined();
            }
            else
            {
                firstJoin = false;
            }
        }

        if (photonEvent.Code == TezukaCustomEvent) // 50
        {
            if (all_GameSettings.GameSettings.debug)
                UnityEngine.Debug.Log("deserialize");

            if (all_GameSettings.GameSettings.debug)
                UnityEngine.Debug.Log("<color=#00ff00>UNZIP</color>: " + Protocol.Serializer.UnZipString((byte[])photonEvent.Parameters[246]));

            // Protocol events carry an origin. Events from the server go to the handler registered
            // for their type. Events from a client are replies, matched to userRequests by id.
            DeserializeResult deserialized = Protocol.Deserialize(photonEvent.Parameters);

            if (all_GameSettings.GameSettings.debug)
                UnityEngine.Debug.Log("123: " + deserialized.type);

            long id = deserialized.id;

            if (all_GameSettings.GameSettings.debug)
                UnityEngine.Debug.Log("deserialized result event origin: " + deserialized.evOrigin);

            if (deserialized.evOrigin == TezukaEvents.EventOrigin.Server)
            {
                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log("Received event from server without request");

                // Throws KeyNotFoundException for a type that has no entry in serverEvents.
                this.serverEvents[deserialized.type].Handle(deserialized.data);
            }
            else if (deserialized.evOrigin == TezukaEvents.EventOrigin.Client)
            {
                TezukaProtocol.Request.IRequest pendingRequest;

                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log(this.userRequests.Count + " user requests");
                if (all_GameSettings.GameSettings.debug)
                    UnityEngine.Debug.Log("response id: " + id);

                // An id with no pending request, such as one dropped by ClearRequests, is ignored.
                if (this.userRequests.TryGetValue((int)id, out pendingRequest))
                {
                    this.userRequests.Remove((int)id);
                    pendingRequest.HandleResponse(deserialized.data);
                }
            }
        }
    }

    private void OnSceneChanged(string LevelName)
    {
        // Only the scene named MainScene triggers this. The player leaves the current room and the
        // game type goes back to Invalid, so a later room needs CreateRoom or SetGameType again.
        if (LevelName == "MainScene")
        {
            this.LeaveRoom();
            _currentGameType = GameType.Invalid;
        }
    }

    /// <summary>
    /// Lets the user leave the photon room.
    /// </summary>
    public void LeaveRoom()
    {
        // Wraps the base client's leave operation.
        OpLeaveRoom();
    }

    /// <summary>
    /// Lets the connection controller look for an opponent.
    /// </summary>
    public void TryToFindRoom()
    {
        // Matchmaking itself is left to the connection controller.
        all_ConnectionController.Connectioncontroller.LookForOpponent();
    }

    public bool JoinRoom(Dictionary<string, object> informationToSend)
    {
        // prepare input for actually joining a room
        object roomName = null;
        // informationToSend must not be null, because TryGetValue is called on it. Without a
        // roomName entry nothing is sent and the method returns false. Otherwise the value's
        // string form names the room to join.
        if (informationToSend.TryGetValue("roomName", out roomName))
        {
            return OpJoinRoom(roomName.ToString());
        }
        return false;
    }

    /// <summary>
    /// Starts true so OnEvent skips the first join event it sees. OnEvent sets it false at that
    /// point.
    /// </summary>
    public bool firstJoin = true;

    public bool CreateRoom(GameType gameType)
    {
        try
        {
            // The type is stored before the room is requested, so OnCreatedRoom can read it when
            // the server confirms the creation.
            this.SetGameType(gameType);
            RoomOptions options = new RoomOptions();
            // A random 16-character name from the connection controller names the room. JoinRoom
            // joins by name, so the other player needs this exact name.
            string roomName = all_ConnectionController.RandomString(16);

            if (all_GameSettings.GameSettings.debug)
                UnityEngine.Debug.Log("created room name: " + roomName);

            // The room is open, visible and capped at two players. Any exception while building or
            // sending the request is caught, logged when debug is on, and reported as false.
            options.IsOpen = true;
            options.IsVisible = true;
            options.MaxPlayers = 2;         // 2 players
            return OpCreateRoom(roomName, options, TypedLobby.Default);   
        }
        catch (System.Exception e)
        {
            if (all_GameSettings.GameSettings.debug)
                UnityEngine.Debug.Log(e.Message);
            return false;
        }
    }

    #region PhotonPeer functions

    /// <summary>
    /// This function is executed if the room has been successfully created.
    /// </summary>
    private void OnCreatedRoom()
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Room successfully created");

        // Ranked rooms are registered as a server and unranked rooms as a friend match, both by
        // the room's name. Tournament and other types register nothing.
        switch (this.currentGameType)
        {
            case GameType.Ranked:
                all_ConnectionController.Connectioncontroller.RegisterServer(this.CurrentRoom.Name);
                break;

            case GameType.Unranked:
                all_ConnectionController.Connectioncontroller.RegisterFriendMatch(this.CurrentRoom.Name);
                break;

            case GameType.Tournament:
                break;

            default:
                break;
        }            
    }

    /// <summary>
    /// This function is executed if the user joined the room.
    /// </summary>
    private void OnJoinedRoom()
    {
        UnityEngine.Debug.Log("OnJoinedRoom");

        // Only the joining side asks for opponent data. The creator has createdRoom set by
        // HandlerCreateGame and skips the request.
        if (!createdRoom)
        {
            if (all_GameSettings.GameSettings.debug)
                UnityEngine.Debug.Log("Joined room: " + this.CurrentRoom.Name);

            SendCommand(Photon_Command.GetOpponentData);
        }
    }

    /// <summary>
    /// This function is executed if a player joined the room.
    /// </summary>
    private void OnPlayerConnected()
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("set waiting false");

        // Clears the connection controller's waiting flag, shows the preparing text, then calls
        // DropServerFromDb, in that order.
        all_ConnectionController.Connectioncontroller.waiting = false;

        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Set loading text");

        menu_UiController.UIController.SetLoadingText("opponent connected...\npreparing match");

        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("start coroutine drop server");

        all_ConnectionController.Connectioncontroller.DropServerFromDb();

    }

    /// <summary>
    /// This function is executed if the user left the room.
    /// </summary>
    private void OnLeftRoom()
    {
        // Only logs when debug is on.
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Left the room");
    }

    private void OnConnectedToMaster()
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Connected to master");
    }

    private void OnJoinedLobby()
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Lobby joined");
    }

    private void OnLeftLobby()
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Left the lobby");
    }

    /// <summary>
    /// This function is executed if the component was unable to join the 
    /// named room. It may happen that this component was unable to create a new room (because it exists already), that the 
    /// room is full (by now) or already closed.
    /// </summary>
    private void OnPhotonJoinRoomFailed()
    {
        // Stops the server UI, returns to the game-mode menu and shows the error.
        // OnOperationResponse calls it for a failed JoinGame.
        menu_UiController.UIController.StopServer();
        menu_UiController.UIController.OpenMenu(Menus.GameModes);
        all_ConnectionController.Connectioncontroller.ShowError("Failed to join the game.", string.Empty, null, true);

        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Joining room failed.");
    }

    private void OnReceivedRoomListUpdate()
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Received latest room list");
    }

    private void OnDisconnectedFromPhoton()
    {
        UnityEngine.Debug.Log("Lost connection to photon server");
    }

    private void OnConnectedToPhoton()
    {
        if (all_GameSettings.GameSettings.debug)
            UnityEngine.Debug.Log("Connection to photon server established");
    }

    #endregion

    #region C2S commands

    private void DebugRequestCommand(string command, int requestID = -999)
    {
        // Both debug helpers default the id to -999 when none is passed. The colours only tell
        // commands and responses apart in the Unity console.
        UnityEngine.Debug.Log("<color=#aa5500>PHOTON COMMAND</color> > <color=#ff0000><b>" + command + "</b></color> RequestID: " + requestID); 
    }

    private void DebugRequestResponse(string command, int requestID = -999)
    {
        UnityEngine.Debug.Log("<color=#aa5500>PHOTON COMMAND</color> > <color=#00ff00><b>" + command + "</b></color> RequestID: " + requestID);
    }

    /// <summary>
    /// The request's action, built from the client's one: same type, player, id and shatter flag,
    /// its participants as the protocol's (card, player or skill), and for a placement the zone,
    /// the cards' object ids and the drop position. A command sent without an action sends none.
    /// </summary>
    private DorvaTor.UserAction RequestAction(UserAction action)
    {
        // A null action yields null, which the callers store as the request's action.
        if (action == null)
            return null;
        // The action type is cast from one enum to the other, so each action type must have the
        // same numeric value in both ActionTypes enums.
        DorvaTor.UserAction requestAction = new DorvaTor.UserAction((DorvaTor.ActionTypes)action.actionType, RequestParticipant(action.origin), RequestParticipant(action.target), action.playerID);
        requestAction.SetActionID(action.actionID);
        requestAction.shatter = action.shatter;
        // The drop position travels as its string form.
        requestAction.dropVector = action.dropVector.ToString();
        // The attacker area maps to the attacker zone, and any other area maps to the supporter
        // zone. With no container the field keeps its default.
        if (action.bfContainer != null)
            requestAction.bfContainer = action.bfContainer.areaType == AreaType.AttackerArea ? BattlefieldZoneType.Attacker : BattlefieldZoneType.Supporter;
        // Cards are sent as the object ids of their match_Card components, so every entry must
        // carry that component.
        if (action.cardList != null)
            requestAction.cardList = action.cardList.ConvertAll(card => card.GetComponent<match_Card>().card.GetCardObjectID());
        return requestAction;
    }

    private DorvaTor.ActionParticipant RequestParticipant(ActionParticipant participant)
    {
        if (participant == null)
            return null;
        // Checked in the order card, direct target, skill, and the first one set decides. A
        // participant with both a card and a skill is sent as the card.
        if (participant.cardObj != null)
            return new DorvaTor.ActionParticipant(participant.cardID, participant.cardObj.card);
        if (participant.directTarget != null)
            return new DorvaTor.ActionParticipant(participant.directTarget.player);
        if (participant.skillStruct != null)
            return new DorvaTor.ActionParticipant(new BribeRo.SkillStruct(participant.skillStruct.skillID, participant.skillStruct.originObjectID, participant.skillStruct.objectiveObjectID));
        // A participant holding only callbacks has nothing to send.
        return null;
    }

    private bool AttackRequest(UserAction action)
    {
        // action must be non-null and have a card origin and a target, because the logging below
        // reads both before anything is sent.
        int requestID = RequestID();
        DebugRequestCommand("AttackRequest", requestID);

        TezukaProtocol.Request.Attack attackRequest = new TezukaProtocol.Request.Attack();
        attackRequest.SetSubscriber(OnAttackResponse);
        attackRequest.action = RequestAction(action);

        UnityEngine.Debug.Log("action.origin: " + attackRequest.action.origin.cardObj.GetCardname());

        if (attackRequest.action.target.cardObj != null)
            UnityEngine.Debug.Log("action.target: " + attackRequest.action.target.cardObj.GetCardname());
        else if (attackRequest.action.target.directTarget != null)
            UnityEngine.Debug.Log("action.target: " + attackRequest.action.target.directTarget.GetUsername());

        // Serialization tags the message as coming from a client, with the request id and the
        // local user id. The reply brings the id back, and that id is matched against
        // userRequests.
        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), attackRequest);

        // The request is stored under its id before the event is raised.
        userRequests.Add(requestID, attackRequest);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool PhaseDoneRequest()
    {
        int requestID = RequestID();
        DebugRequestCommand("PhaseDoneRequest", requestID);

        TezukaProtocol.Request.PhaseDone phaseDone = new TezukaProtocol.Request.PhaseDone();
        phaseDone.SetSubscriber(OnPhaseDoneResponse);

        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), phaseDone);

        userRequests.Add(requestID, phaseDone);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool MatchDataRequest()
    {
        int requestID = RequestID();
        DebugRequestCommand("MatchDataRequest", requestID);

        TezukaProtocol.Request.SetUser setUser = new TezukaProtocol.Request.SetUser();
        setUser.SetSubscriber(OnUserDataResponse);
        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), setUser);

        userRequests.Add(requestID, setUser);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool OpponentInfoRequest()
    {
        // Uses the fixed id -1 instead of the counter, so its reply is matched by that constant.
        int requestID = -1;
        DebugRequestCommand("OpponentInfoRequest", requestID);

        TezukaProtocol.Request.OpponentDataEvent oppInfo = new TezukaProtocol.Request.OpponentDataEvent();
        oppInfo.SetSubscriber(OnOpponentInfoResponse);
        oppInfo.UserID = all_PlayerController.localPlayer.GetUserID();
        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID(), oppInfo);

        userRequests.Add(requestID, oppInfo);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool EndTurnRequest()
    {
        int requestID = RequestID();
        DebugRequestCommand("EndTurnRequest", requestID);

        // An end turn travels as a PhaseDone request carrying an EndTurn action for the local
        // user. Its reply goes to OnEndTurnResponse.
        TezukaProtocol.Request.PhaseDone endTurn = new TezukaProtocol.Request.PhaseDone();
        endTurn.SetSubscriber(OnEndTurnResponse);
        endTurn.action = new DorvaTor.UserAction(DorvaTor.ActionTypes.EndTurn, all_PlayerController.localPlayer.GetUserID());
        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), endTurn);

        UnityEngine.Debug.Log("Return end turn request");

        userRequests.Add(requestID, endTurn);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool MulliganRequest(List<NorriFen.Card> mulliganCards)
    {
        int requestID = RequestID();
        DebugRequestCommand("MulliganRequest", requestID);

        TezukaProtocol.Request.Mulligan mull = new TezukaProtocol.Request.Mulligan();
        mull.SetSubscriber(OnMulliganResponse);
        mull.userID = all_PlayerController.localPlayer.GetUserID();
        List<int> mulliganIDs = new List<int>();
        // Each card contributes its object id in list order. An empty list sends an empty id list,
        // and a null list throws before anything is sent.
        for (int i = 0; i < mulliganCards.Count; i++)
        {
            mulliganIDs.Add(mulliganCards[i].GetCardObjectID());
        }
        mull.mulliganCardObjectIDs = mulliganIDs;

        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), mull);

        userRequests.Add(requestID, mull);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool PlaceCardRequest(UserAction placeCardAction)
    {
        int requestID = RequestID();
        DebugRequestCommand("PlaceCardRequest", requestID);

        // Both placement commands arrive here. The zone, the card ids and the drop position travel
        // inside the action built by RequestAction.
        TezukaProtocol.Request.PlaceACard placeCard = new TezukaProtocol.Request.PlaceACard();
        placeCard.SetSubscriber(OnPlaceCardResponse);
        placeCard.action = RequestAction(placeCardAction);
        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), placeCard);

        userRequests.Add(requestID, placeCard);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool UseSkillRequest(UserAction action)
    {
        int requestID = RequestID();
        DebugRequestCommand("UseSkillRequest", requestID);

        TezukaProtocol.Request.UseASkill useSkill = new TezukaProtocol.Request.UseASkill();
        useSkill.SetSubscriber(OnUseSkillResponse);
        useSkill.action = RequestAction(action);

        // action must be non-null and its target must carry a skillStruct, because these log lines
        // read it directly.
        UnityEngine.Debug.Log("Use skill request skillID: " + action.target.skillStruct.skillID);
        UnityEngine.Debug.Log("Skill originID: " + action.target.skillStruct.originObjectID);
        UnityEngine.Debug.Log("Skill objectiveObjectID: " + action.target.skillStruct.objectiveObjectID);

        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), useSkill);

        userRequests.Add(requestID, useSkill);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool DrawCardRequest()
    {
        int requestID = RequestID();
        DebugRequestCommand("DrawCardRequest", requestID);

        TezukaProtocol.Request.DrawCard card = new TezukaProtocol.Request.DrawCard();
        card.SetSubscriber(OnDrawCardResponse);
        card.playerID = all_PlayerController.localPlayer.GetUserID();
        // The player id is set on the request itself and again inside a DrawCard action.
        card.action = new DorvaTor.UserAction(DorvaTor.ActionTypes.DrawCard, card.playerID);
        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), card);

        userRequests.Add(requestID, card);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool StartGameRequest()
    {
        // Uses the fixed id -2 instead of the counter, so its reply is matched by that constant.
        int requestID = -2;
        DebugRequestCommand("StartGameRequest", requestID);

        TezukaProtocol.Request.StartGame startGame = new TezukaProtocol.Request.StartGame();
        startGame.SetSubscriber(OnStartGameResponse);
        startGame.userID = all_PlayerController.localPlayer.GetUserID();
        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), startGame);

        userRequests.Add(requestID, startGame);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    private bool PrepareMatchRequest()
    {
        int requestID = RequestID();
        DebugRequestCommand("PrepareMatchRequest", requestID);

        TezukaProtocol.Request.RequestMatch prepareMatch = new TezukaProtocol.Request.RequestMatch();
        prepareMatch.SetSubscriber(OnPrepareMatchResponse);

        UnityEngine.Debug.Log("prepare match request ID: " + requestID);

        SerializeResult serialized = Protocol.Serialize(TezukaEvents.EventOrigin.Client, requestID, all_PlayerController.localPlayer.GetUserID().ToString(), prepareMatch);
        // Logs each serialized entry before the request is stored and raised.
        foreach (var item in serialized.dictionary)
        {
            UnityEngine.Debug.Log("serialized key: " + item.Key + " serialized value: " + item.Value);
        }
        userRequests.Add(requestID, prepareMatch);
        return OpRaiseEvent(TezukaCustomEvent, serialized.dictionary, false, eventOptions);
    }

    #endregion

    #region SEVER-EVENTS

    private void DebugServerEvent(string command)
    {
        UnityEngine.Debug.Log("<color=#aa5500>PHOTON EVENT</color> > <color=#5555ff><b>" + command + "</b></color>");
    }

    public override void OnStatusChanged(StatusCode statusCode)
    {
        // Logs the new status, then lets the base client handle it.
        UnityEngine.Debug.Log("<color=#006600>################ status code: " + statusCode + "</color>");
        base.OnStatusChanged(statusCode);            
    }

    private void OnUserDataResponse(TezukaProtocol.Request.SetUser.Response response)
    {

    }

    private void OnAttackResponse(TezukaProtocol.Request.Attack.Response response)
    {
        // The used-card flag is set for any reply, whether or not the action was valid.
        match_GameLogic.GameLogic.SetUsedCardFlag(true);
        DebugRequestResponse("OnAttackResponse (requested by: " + response.originalAction.playerID + ") Valid?: " + response.originalAction.actionValid);
    }

    private void OnPrepareMatchResponse(TezukaProtocol.Request.RequestMatch.Response response)
    {
        DebugRequestResponse("OnPrepareMatchResponse (success: " + response.Sucess + ")");

        if (response.Sucess)
        {
            UnityEngine.Debug.Log("Handcards for: " + response.Data.UserId);

            // The dealt cards become the start hand under the object ids the server gave them,
            // and both players start with the server's health.
            List<string> hand = new List<string>();
            // Each entry of Cards is a dictionary from card id to object id. Card ids go into hand
            // and object ids are appended to startHandObjectIDs in the same order. For example,
            // two dictionaries of one entry each add two hand cards and two object ids. This
            // method adds to startHandObjectIDs and does not clear it.
            for (int k = 0; k < response.Data.Cards.Count; k++)
            {
                foreach (KeyValuePair<string, int> item in response.Data.Cards[k])
                {
                    UnityEngine.Debug.Log("Prepare match response from photon " +"Card#" + k + " CardID: " + item.Key + " CardObjID: " + item.Value );
                    hand.Add(item.Key);
                    all_CardManager.Cardmanager.startHandObjectIDs.Add(item.Value);
                }
            }
            all_CardManager.Cardmanager.CreateHand(hand);

            foreach (all_Player player in new all_Player[] { all_PlayerController.localPlayer, all_PlayerController.opponentPlayer })
            {
                player.GetSessionInfo().maxHealth = response.playerStartHealth;
                player.GetSessionInfo().session.SetHealth(response.playerStartHealth);
            }
        }
    }

    private void OnPhaseDoneResponse(TezukaProtocol.Request.PhaseDone.Response response)
    {
        DebugRequestResponse("OnPhaseDoneResponse (success: " + response.originalAction.actionValid + ")");
    }

    private void OnStartGameResponse(TezukaProtocol.Request.StartGame.Response response)
    {
        DebugRequestResponse("OnStartGameResponse (success: " + response.sucess + ")");
    }

    private void OnUseSkillResponse(TezukaProtocol.Request.UseASkill.Response response)
    {
        DebugRequestResponse("OnUseSkillResponse (requested by: " + response.originalAction.playerID + ")");

        // Passing false keeps the skill's ids as they were sent. The validity comes from the
        // reply.
        all_SkillController.Skillcontroller.SkillAnswered(AnsweredSkill(response.originalAction.target.skillStruct, false), response.originalAction.actionValid);
    }

    /// <summary>
    /// The skill of an answer as the client's skills take it. The opponent names the avatars
    /// (-100 its own, -101 the other) and the rows from its side, so for its skills they change
    /// sides.
    /// </summary>
    private static SkillStruct AnsweredSkill(BribeRo.SkillStruct skillStruct, bool opponents)
    {
        // With opponents true, a mapped objective id swaps sides: -100 becomes -101, -200 becomes
        // -202, and -203 becomes -201. An unmapped id such as 12 stays 12, and with opponents
        // false every id stays. The origin id, trigger id and value are copied unchanged.
        Dictionary<int, int> otherSide = new Dictionary<int, int> { { -100, -101 }, { -101, -100 }, { -200, -202 }, { -201, -203 }, { -202, -200 }, { -203, -201 } };
        SkillStruct answered = new SkillStruct();
        answered.skillID = skillStruct.skillID;
        answered.originObjectID = skillStruct.originObjectID;
        answered.objectiveObjectID = opponents && otherSide.ContainsKey(skillStruct.objectiveObjectID) ? otherSide[skillStruct.objectiveObjectID] : skillStruct.objectiveObjectID;
        answered.triggerObjectID = skillStruct.triggerObjectID;
        answered.value = skillStruct.value;
        return answered;
    }

    private void OnPlaceCardResponse(TezukaProtocol.Request.PlaceACard.Response response)
    {
        DebugRequestResponse("OnPlaceCardResponse (requested by: " + response.originalAction.playerID + " success: " + response.originalAction.actionValid + ")");
    }

    private void OnOpponentInfoResponse(TezukaProtocol.Request.OpponentDataEvent.Response response)
    {
        DebugRequestResponse("OnOpponentInfoResponse");
    }

    private void OnEndTurnResponse(TezukaProtocol.Request.PhaseDone.Response response)
    {
        DebugRequestResponse("OnEndTurnResponse (next active user: " + response.newPhaseUser.userID + " success: " + response.originalAction.actionValid +")");

        // Only a valid reply changes state. The local player's quantum takes newPhaseUser's
        // values, the opponent's display takes opponentUser's values, and then the state machine
        // advances the turn. HandlerPhaseDone calls this as well.
        if (response.originalAction.actionValid)
        {
            all_PlayerController.localPlayer.GetSessionInfo().PhotonQuantumUpdate(response.newPhaseUser.maxQuantum, response.newPhaseUser.currentQuantum);
            all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().PhotonQuantumUpdate(response.opponentUser.maxQuantum, response.opponentUser.currentQuantum);
            match_GameStateMachine.GamestateMachine.NextTurn();
        }
    }

    private void OnMulliganResponse(TezukaProtocol.Request.Mulligan.Response response)
    {
        DebugRequestResponse("OnMulliganResponse (Requester: ");
        UnityEngine.Debug.Log("New cards to draw: " + response.newCards.Count);

        // A failed reply changes nothing.
        if (response.success)
        {
            List<Dictionary<string, int>> dictionaryList = new List<Dictionary<string, int>>();
            for (int i = 0; i < response.newCards.Count; i++)
            {
                UnityEngine.Debug.Log("Dictionary: " + response.newCards[i].cardToDrawID);
                UnityEngine.Debug.Log("Dictionary.Count: " + response.newCards[i].cardToDrawID.Count);

                // Each new card goes on top of the deck, where the redraw after the mulligan takes
                // its cards from.
                foreach (var item in response.newCards[i].cardToDrawID)
                {
                    UnityEngine.Debug.Log("mulligan response card: " + item.Key + " ID: " + item.Value);
                    // The card is looked up by the last six characters of the key. A 10-character
                    // key, for example, yields its characters from index 4 on, and a key shorter
                    // than six throws ArgumentOutOfRangeException. The server's object id then
                    // replaces the card's own.
                    match_Card card = all_CardManager.Cardmanager.GetCard(all_PlayerController.localPlayer.GetUserID(), item.Key.Substring(item.Key.Length - 6), NorriFen.Card.CardType.HandCard, NorriFen.Card.PlacedType.Invalid, null).GetComponent<match_Card>();
                    card.cardObjectID = item.Value;
                    all_PlayerController.localPlayer.GetSessionInfo().PutCardOnTopOfDeck(card.card, false);
                }

                dictionaryList.Add(response.newCards[i].cardToDrawID);

            }
        }

    }

    private void OnDrawCardResponse(TezukaProtocol.Request.DrawCard.Response response)
    {
        DebugRequestResponse("OnDrawCardResponse (requested by: " + response.originalAction.playerID + " success: " + response.originalAction.actionValid);

        // Only the first entry of actionsToExecute is read. Each card id is drawn into the local
        // session together with its object id, in the dictionary's enumeration order.
        if (response.originalAction.actionValid)
        {
            foreach (KeyValuePair<string, int> drawn in response.actionsToExecute[0].cardToDrawID)
            {
                all_PlayerController.localPlayer.GetSessionInfo().DrawCard(drawn.Key, drawn.Value);
            }
        }
    }

    #endregion

    public class HandlerCreateGame : HandlerGeneric<TezukaProtocol.Request.CreateGame.Response>
    {
        protected override void Handle(TezukaProtocol.Request.CreateGame.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerCreateGame (Requested by: " + requestData.userName + " success: " + requestData.sucess + ")");

            if (requestData.sucess)
            {
                // createdRoom is set before OnRoomCreated fires and before the match-data request
                // goes out. OnJoinedRoom is reached later through HandlerMatchData, and by then it
                // knows this side created the room.
                PhotonController.createdRoom = true;

                if (OnRoomCreated != null)
                    OnRoomCreated();

                PhotonController.MatchDataRequest();
            }
        }
    }

    public class HandlerPhaseDone : HandlerGeneric<TezukaProtocol.Request.PhaseDone.Response>
    {
        protected override void Handle(TezukaProtocol.Request.PhaseDone.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerPhaseDone (Next active player: " + requestData.newPhaseUser +" success: " + requestData.originalAction.actionValid + ")");

            // The opponent ended its turn: quantum and turn change as on its side.
            PhotonController.OnEndTurnResponse(requestData);
        }
    }

    public class HandlerMatchData : HandlerGeneric<TezukaProtocol.Request.SetUser.Response>
    {
        protected override void Handle(TezukaProtocol.Request.SetUser.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerMatchData (Info about: " + requestData.UserData.GetUserID() + " success: " + requestData.sucess + ")");

            // A successful SetUser reply raises OnRoomJoined, which leads to OnJoinedRoom. An
            // unsuccessful one does nothing.
            if (requestData.sucess)
            { 
                if (OnRoomJoined != null)
                    OnRoomJoined();
            }
        }
    }

    /// <summary>
    /// The player gets the info from his opponent and starts the match.
    /// </summary>
    public class HandlerOpponentInfo : HandlerGeneric<TezukaProtocol.Request.OpponentDataEvent.Response>
    {
        protected override void Handle(TezukaProtocol.Request.OpponentDataEvent.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerOpponentInfo");

            // Every entry whose key differs from the local username becomes the opponent and
            // triggers the ready and start calls; with two players that is exactly one entry.
            foreach (KeyValuePair<string, TezukaProtocol.Data.OpponentData> item in requestData.dict)
            {
                if (item.Key != all_PlayerController.localPlayer.GetUsername())
                {
                    // The opponent object is created before the ready and session-start calls and
                    // before the UI reports the match, so those calls can already see it.
                    all_PlayerController.PlayerController.CreateOpponent(item.Value.userID, item.Value.name, item.Value.points, item.Value.rank, item.Value.avatarId, item.Value.totalGames, item.Value.totalWins);
                    all_ConnectionController.Connectioncontroller.ClientIsReady();
                    all_ConnectionController.Connectioncontroller.ServerSessionStarted();
                    menu_UiController.UIController.FoundOpponent(true);
                }
            }
        }
    }

    public class HandlerAttack : HandlerGeneric<TezukaProtocol.Request.Attack.Response>
    {
        protected override void Handle(TezukaProtocol.Request.Attack.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerAttack (Requested by: " + requestData.originalAction.playerID + ")");

            // Only valid attacks are replayed. The origin card is found on the field by its object
            // id.
            if (requestData.originalAction.actionValid)
            {
                UnityEngine.Debug.Log("Attack action is valid");

                match_Card originCard = match_FieldController.fieldController.GetObjectByObjectID(requestData.originalAction.origin.cardObj.GetCardObjectID()).GetComponent<match_Card>();
                match_Card targetCard = null;

                NorriFen.Player targetPlayer = null;

                // A target without a card is a direct player target. Otherwise the target card is
                // looked up on the field by its object id, like the origin.
                if (requestData.originalAction.target.cardObj == null)
                {
                    targetPlayer = requestData.originalAction.target.directTarget;
                }
                else
                {
                    targetCard = match_FieldController.fieldController.GetObjectByObjectID(requestData.originalAction.target.cardObj.GetCardObjectID()).GetComponent<match_Card>();
                }

                UserAction attack = null;

                if (targetCard != null)
                {
                    // The local action type follows the target card's type: an Attacker card gives
                    // AttackCardAttacker, and any other type gives AttackCardSupporter.
                    ActionTypes actionTypeForTarget = ActionTypes.Invalid;

                    if (targetCard.card.cardType == NorriFen.Card.CardType.Attacker)
                    {
                        actionTypeForTarget = ActionTypes.AttackCardAttacker;
                    }
                    else
                    {
                        actionTypeForTarget = ActionTypes.AttackCardSupporter;
                    }
                    attack = new UserAction(actionTypeForTarget, new ActionParticipant(originCard.card.GetCardObjectID(), originCard), new ActionParticipant(targetCard.card.GetCardObjectID(), targetCard), requestData.originalAction.playerID);
                    UnityEngine.Debug.Log("requestData.matchstate?: " + requestData.originalAction.matchState);
                    UnityEngine.Debug.Log("requestData.matchstate.battlefieldState?: " + requestData.originalAction.matchState.battlefieldState);
                }
                else
                {
                    // For a player target, the local or the opponent player is chosen by comparing
                    // the target's user id with the local player's.
                    attack = new UserAction(ActionTypes.AttackPlayer, new ActionParticipant(originCard.card.GetCardObjectID(), originCard),
                        new ActionParticipant(targetPlayer.GetUserID() == all_PlayerController.localPlayer.GetUserID() ? all_PlayerController.localPlayer : all_PlayerController.opponentPlayer), requestData.originalAction.playerID);
                }

                UnityEngine.Debug.Log("original action shatter > " + requestData.originalAction.shatter);
                UnityEngine.Debug.Log("Main action will produce shatter actions: " + attack.shatter);
                
                // The rebuilt action takes a fresh local action id instead of the id it was sent
                // with. It is then queued on the ActionController with a caller tag.
                attack.SetActionID(ActionController.controller.GetFreeActionID);

                UnityEngine.Debug.Log(requestData.originalAction.matchState.playerOneState.GetUsername() + "'s HP: " + requestData.originalAction.matchState.playerOneState.GetSession().GetHealth());
                UnityEngine.Debug.Log(requestData.originalAction.matchState.playerTwoState.GetUsername() + "'s HP: " + requestData.originalAction.matchState.playerTwoState.GetSession().GetHealth());

                ActionController.controller.AddUserAction(attack, "PhotonController:Attack-Handler:999");
            }
        }
    }

    public class HandlerDrawCard : HandlerGeneric<TezukaProtocol.Request.DrawCard.Response>
    {
        protected override void Handle(TezukaProtocol.Request.DrawCard.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerDrawCard (Requested by: " + requestData.originalAction.playerID + ")");
            
            // A draw by the local player is only logged here, from the first entry of
            // actionsToExecute. OnDrawCardResponse is the method in this class that draws into the
            // local session.
            if (requestData.originalAction.playerID == all_PlayerController.localPlayer.GetUserID())
            {
                foreach (KeyValuePair<string,int> kvp in requestData.actionsToExecute[0].cardToDrawID)
                {
                    UnityEngine.Debug.Log(" drew: " + kvp.Key + " objID: " + kvp.Value + ")");
                }
            }
            else
            {
                // enemy player drew a card. Display a message.
                match_GameLogic.GameLogic.SendActionMessage("Enemy drew a card", 101);
            }
        }
    }

    public class HandlerPlaceCard : HandlerGeneric<TezukaProtocol.Request.PlaceACard.Response>
    {
        protected override void Handle(TezukaProtocol.Request.PlaceACard.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerPlaceCard (Requested by: " + requestData.originalAction.playerID + " success: " + requestData.originalAction.actionValid + ")");

            string owner = "-1";
            owner = requestData.originalAction.playerID;

            if (requestData.originalAction.actionValid)
            {
                UnityEngine.Debug.Log("original action valid");
                
                match_Card newCard = null;
                match_Card card = null;
                NorriFen.Player targetPlayer = null;
                string CardRef = string.Empty;
                int cardObjID = -1;

                // Keeps the last entry enumerated. With several entries only one card is placed,
                // and with none CardRef stays empty and cardObjID stays -1.
                foreach (KeyValuePair<string, int> item in requestData.originalAction.cardToDrawID)
                {
                    CardRef = item.Key;
                    cardObjID = item.Value;
                }

                UnityEngine.Debug.Log("requestData.originalAction.playerID: " + requestData.originalAction.playerID);

                // For the local player's own placement only the row is logged.
                if (requestData.originalAction.playerID == all_PlayerController.localPlayer.GetUserID())
                {
                    if (requestData.originalAction.bfContainer == BattlefieldZoneType.Attacker)
                    {
                        UnityEngine.Debug.Log("playerAttackerLine.PlaceCards");
                    }
                    else
                    {
                        UnityEngine.Debug.Log("playerSupporterLine.PlaceCards");
                    }

                }
                else
                {
                    // The row defaults to the enemy supporter line and switches to the attacker
                    // line only for the Attacker zone.
                    BfCardContainer row = match_FieldController.fieldController.enemySupporterLine;
                    if (requestData.originalAction.bfContainer == BattlefieldZoneType.Attacker)
                    {
                        UnityEngine.Debug.Log("enemyAttackerLine.PlaceCards");
                        row = match_FieldController.fieldController.enemyAttackerLine;
                    }
                    else
                    {
                        UnityEngine.Debug.Log("enemySupporterLine.PlaceCards");
                    }

                    // The opponent's card under the object id the server gave it; its cost leaves
                    // the opponent's quantum.
                    newCard = all_CardManager.Cardmanager.GetCard(owner, CardRef, row.areaType, NorriFen.Card.PlacedType.Placed, null, false).GetComponent<match_Card>();
                    newCard.cardObjectID = cardObjID;
                    newCard.transform.position = row.transform.position;
                    row.PlaceCards(row.transform.position, new List<UnityEngine.GameObject> { newCard.gameObject });
                    all_PlayerController.PlayerController.GetOpponentPlayerObject().GetComponent<match_OpponentInfo>().DecreaseQuantum(newCard.card.currentCost);
                }
            }
        }
    }

    public class HandlerUseSkill : HandlerGeneric<TezukaProtocol.Request.UseASkill.Response>
    {
        protected override void Handle(TezukaProtocol.Request.UseASkill.Response requestData)
        {
            PhotonController.DebugServerEvent("HandlerUseSkill (Requested by: " + requestData.originalAction.playerID + " success: " + requestData.originalAction.actionValid + ")");

            if (requestData.originalAction.actionValid)
            {
                // Passing true mirrors the objective id to this client's side through
                // AnsweredSkill. The card ids from the reply are passed along with it.
                all_SkillController.Skillcontroller.OpponentSkill(AnsweredSkill(requestData.originalAction.target.skillStruct, true), requestData.originalAction.cardToDrawID);
            }
        }
    }

    public class HandlerStartGame : HandlerGeneric<TezukaProtocol.Request.StartGame.Response>
    {
        protected override void Handle(TezukaProtocol.Request.StartGame.Response requestData)
        {
            // Only logs the event.
            PhotonController.DebugServerEvent("HandlerStartGame");
        }
    }
}
