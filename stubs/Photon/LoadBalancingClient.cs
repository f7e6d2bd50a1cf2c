// Stand-in for the Photon LoadBalancing client: Connect opens a TCP connection to the room server
// at the given "host:port" (stubs/GameServer/RoomServer.cs stands for the Photon cloud), the room
// operations and raised events go to it, and each Service() call delivers to this client what
// arrived before the call (status changes, operation responses, events).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState
    {
        Uninitialized,
        ConnectingToMasterserver,
        ConnectedToMaster,
        JoinedLobby,
        Joining,
        Joined,
        Disconnecting,
        Disconnected
    }

    public static class EventCode
    {
        /// <summary>Sent to every client of a room when an actor joins it, the joining one too.</summary>
        public const byte Join = 255;
    }

    public static class OperationCode
    {
        public const byte JoinGame = WireMessage.OpJoinGame;
    }

    /// <summary>The return code of a successful operation; any other is an error code.</summary>
    public static class ErrorCode
    {
        public const short Ok = 0;
    }

    public class AuthenticationValues
    {
        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }
    }

    public class LoadBalancingClient
    {
        private readonly ConcurrentQueue<object> incoming = new ConcurrentQueue<object>();
        private TcpClient connection;
        private string userId;

        /// <summary>
        /// The protocol argument is ignored in this stub, which always uses TCP; Photon's client
        /// builds its peer for the given protocol.
        /// </summary>
        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            State = ClientState.Uninitialized;
        }

        public ClientState State { get; private set; }

        public Room CurrentRoom { get; private set; }

        /// <summary>
        /// Connects to the room server at "host:port" (port 5055 when none is given): Service()
        /// then reports StatusCode.Connect and the client joins the lobby, or StatusCode.Disconnect
        /// when the server cannot be reached.
        /// </summary>
        public bool Connect(string masterServerAddress, string appId, string appVersion, string nickName, AuthenticationValues authValues)
        {
            if (State != ClientState.Uninitialized && State != ClientState.Disconnected)
            {
                DebugReturn(DebugLevel.WARNING, "Connect: the client is " + State + " already.");
                return false;
            }
            string[] address = masterServerAddress.Split(':');
            State = ClientState.ConnectingToMasterserver;
            TcpClient tcp = new TcpClient { NoDelay = true };
            try
            {
                // This stub blocks for up to 3 seconds while connecting and makes no use of appId
                // or appVersion; Photon's Connect only starts the attempt and sends the app id to
                // the master server.
                if (!tcp.ConnectAsync(address[0], address.Length > 1 ? int.Parse(address[1]) : 5055).Wait(3000))
                {
                    throw new TimeoutException("no answer");
                }
            }
            catch (Exception e)
            {
                tcp.Close();
                State = ClientState.Disconnected;
                DebugReturn(DebugLevel.ERROR, "Connect to " + masterServerAddress + " failed: " + (e.InnerException ?? e).Message);
                incoming.Enqueue(StatusCode.Disconnect);
                return false;
            }
            connection = tcp;
            userId = authValues.UserId;
            incoming.Enqueue(StatusCode.Connect);
            Thread reader = new Thread(Receive) { IsBackground = true, Name = "Photon " + nickName };
            reader.Start(tcp);
            return true;
        }

        /// <summary>Closes the connection, which takes the client out of its room; Service() then reports StatusCode.Disconnect.</summary>
        public void Disconnect()
        {
            if (connection == null)
            {
                return;
            }
            State = ClientState.Disconnecting;
            connection.Close();
            connection = null;
            incoming.Enqueue(StatusCode.Disconnect);
        }

        /// <summary>Delivers what arrived before the call, in order.</summary>
        public void Service()
        {
            for (int count = incoming.Count; count > 0; count--)
            {
                object message;
                incoming.TryDequeue(out message);
                if (message is StatusCode)
                {
                    OnStatusChanged((StatusCode)message);
                }
                else if (message is OperationResponse)
                {
                    OnOperationResponse((OperationResponse)message);
                }
                else
                {
                    OnEvent((EventData)message);
                }
            }
        }

        public bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            roomOptions = roomOptions ?? new RoomOptions();
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            // A missing name is made on the client here; in Photon the server picks the name of a
            // room created without one.
            parameters[WireMessage.ParamRoomName] = roomName ?? Guid.NewGuid().ToString();
            parameters[WireMessage.ParamMaxPlayers] = (int)roomOptions.MaxPlayers;
            parameters[WireMessage.ParamIsOpen] = roomOptions.IsOpen;
            return MayEnterRoom(WireMessage.OpCreateGame) && Send(WireMessage.OpCreateGame, parameters);
        }

        public bool OpJoinRoom(string roomName)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[WireMessage.ParamRoomName] = roomName;
            return MayEnterRoom(WireMessage.OpJoinGame) && Send(WireMessage.OpJoinGame, parameters);
        }

        public bool OpLeaveRoom()
        {
            if (!IsConnected(WireMessage.OpLeave))
            {
                return false;
            }
            if (State != ClientState.Joined)
            {
                DebugReturn(DebugLevel.WARNING, "OpLeaveRoom: the client is in no room.");
                return false;
            }
            return Send(WireMessage.OpLeave, new Dictionary<byte, object>());
        }

        /// <summary>
        /// Sends an event to the room: a Dictionary&lt;byte, object&gt; content becomes the
        /// receivers' Parameters, any other content is Parameters[245].
        /// </summary>
        public virtual bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
        {
            if (!IsConnected(WireMessage.OpRaiseEvent))
            {
                return false;
            }
            if (State != ClientState.Joined)
            {
                DebugReturn(DebugLevel.WARNING, "OpRaiseEvent: the client is in no room (" + State + ").");
                return false;
            }
            Dictionary<byte, object> content = customEventContent as Dictionary<byte, object>;
            if (content == null)
            {
                content = new Dictionary<byte, object>();
                if (customEventContent != null)
                {
                    content[WireMessage.ParamData] = customEventContent;
                }
            }
            // sendReliable and the caching option are ignored in this stub, which sends every
            // event over one TCP stream; Photon sends unreliable events without resends and can
            // cache events in the room.
            raiseEventOptions = raiseEventOptions ?? new RaiseEventOptions();
            Dictionary<byte, object> parameters = new Dictionary<byte, object>();
            parameters[WireMessage.ParamCode] = (int)eventCode;
            parameters[WireMessage.ParamData] = content;
            parameters[WireMessage.ParamReceivers] = raiseEventOptions.Receivers;
            parameters[WireMessage.ParamActorList] = raiseEventOptions.TargetActors;
            return Send(WireMessage.OpRaiseEvent, parameters);
        }

        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Connect && State == ClientState.ConnectingToMasterserver)
            {
                // Authenticated on the master server; the client goes on into the default lobby.
                State = ClientState.ConnectedToMaster;
                // No authentication operation is sent in this stub: the user id goes with the
                // join-lobby request, whereas Photon first authenticates with the app id and the
                // user.
                Send(WireMessage.OpJoinLobby, new Dictionary<byte, object> { { WireMessage.ParamUserId, userId } });
            }
            else if (statusCode == StatusCode.Disconnect)
            {
                State = ClientState.Disconnected;
                CurrentRoom = null;
            }
        }

        public virtual void OnOperationResponse(OperationResponse operationResponse)
        {
            switch (operationResponse.OperationCode)
            {
                case WireMessage.OpJoinLobby:
                    if (operationResponse.ReturnCode == 0 && State == ClientState.ConnectedToMaster)
                    {
                        State = ClientState.JoinedLobby;
                    }
                    break;
                case WireMessage.OpCreateGame:
                case WireMessage.OpJoinGame:
                    if (State == ClientState.Joining)
                    {
                        bool entered = operationResponse.ReturnCode == 0;
                        // The stub enters the room over the connection it already has, unlike
                        // Photon, which leaves the master server and connects to a game server
                        // before the room is entered.
                        CurrentRoom = entered ? new Room((string)operationResponse.Parameters[WireMessage.ParamRoomName]) : null;
                        State = entered ? ClientState.Joined : ClientState.JoinedLobby;
                    }
                    break;
                case WireMessage.OpLeave:
                    if (State == ClientState.Joined)
                    {
                        CurrentRoom = null;
                        State = ClientState.JoinedLobby;
                    }
                    break;
            }
        }

        /// <summary>The room's actors live on the room server, so an event needs no bookkeeping here.</summary>
        public virtual void OnEvent(EventData photonEvent)
        {
        }

        public virtual void DebugReturn(DebugLevel level, string message)
        {
            if (level == DebugLevel.ERROR)
            {
                Debug.LogError(message);
            }
            else
            {
                Debug.LogWarning(message);
            }
        }

        /// <summary>The reader: what the server sends is queued for Service(); a closed connection is a disconnect.</summary>
        private void Receive(object state)
        {
            TcpClient tcp = (TcpClient)state;
            try
            {
                WireMessage message;
                while ((message = WireMessage.ReadFrom(tcp.GetStream())) != null)
                {
                    if (message.Kind == WireMessage.Response)
                    {
                        incoming.Enqueue(new OperationResponse { OperationCode = message.Code, ReturnCode = message.ReturnCode, DebugMessage = message.DebugMessage, Parameters = message.Parameters });
                    }
                    else
                    {
                        incoming.Enqueue(new EventData { Code = message.Code, Parameters = message.Parameters, Sender = message.Sender });
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // The connection was closed.
            }
            if (connection == tcp)
            {
                incoming.Enqueue(StatusCode.Disconnect);
            }
        }

        private bool Send(byte operationCode, Dictionary<byte, object> parameters)
        {
            if (operationCode == WireMessage.OpCreateGame || operationCode == WireMessage.OpJoinGame)
            {
                State = ClientState.Joining;
            }
            TcpClient tcp = connection;
            try
            {
                // The operation is written to the socket at once in this stub; Photon's client
                // queues it until the next Service or SendOutgoingCommands call.
                new WireMessage { Kind = WireMessage.Operation, Code = operationCode, Parameters = parameters }.WriteTo(tcp.GetStream());
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                DebugReturn(DebugLevel.ERROR, "Operation " + operationCode + " not sent: " + e.Message);
                return false;
            }
        }

        private bool IsConnected(byte operationCode)
        {
            if (State == ClientState.Uninitialized || State == ClientState.ConnectingToMasterserver
                || State == ClientState.Disconnecting || State == ClientState.Disconnected)
            {
                DebugReturn(DebugLevel.ERROR, "Cannot send operation " + operationCode + ": not connected (" + State + ").");
                return false;
            }
            return true;
        }

        private bool MayEnterRoom(byte operationCode)
        {
            if (!IsConnected(operationCode))
            {
                return false;
            }
            if (State != ClientState.ConnectedToMaster && State != ClientState.JoinedLobby)
            {
                DebugReturn(DebugLevel.WARNING, "Operation " + operationCode + " is not allowed while the client is " + State + ".");
                return false;
            }
            return true;
        }
    }
}
