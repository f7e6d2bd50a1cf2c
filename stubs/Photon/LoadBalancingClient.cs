// Stand-in for the Photon LoadBalancing client: no server is contacted; Connect and the room
// operations go to the in-process RoomRegistry, and each Service() call delivers to this client
// what was queued for it before the call (status changes, operation responses, events).
using System.Collections.Generic;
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
        private readonly Queue<object> incoming = new Queue<object>();

        /// <summary>The room the registry has this client in (CurrentRoom follows once the response arrives).</summary>
        internal Room RegistryRoom;
        internal int ActorNumber;

        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            State = ClientState.Uninitialized;
        }

        public ClientState State { get; private set; }

        public Room CurrentRoom { get; private set; }

        /// <summary>Starts connecting: Service() then reports StatusCode.Connect and the client joins the lobby.</summary>
        public bool Connect(string masterServerAddress, string appId, string appVersion, string nickName, AuthenticationValues authValues)
        {
            if (State != ClientState.Uninitialized && State != ClientState.Disconnected)
            {
                DebugReturn(DebugLevel.WARNING, "Connect: the client is " + State + " already.");
                return false;
            }
            incoming.Clear();
            State = ClientState.ConnectingToMasterserver;
            incoming.Enqueue(StatusCode.Connect);
            return true;
        }

        /// <summary>Leaves the room at once and drops what was not delivered; Service() then reports StatusCode.Disconnect.</summary>
        public void Disconnect()
        {
            if (State == ClientState.Uninitialized || State == ClientState.Disconnecting || State == ClientState.Disconnected)
            {
                return;
            }
            RoomRegistry.Leave(this, false);
            incoming.Clear();
            State = ClientState.Disconnecting;
            incoming.Enqueue(StatusCode.Disconnect);
        }

        /// <summary>Delivers what was queued for this client before the call, in order.</summary>
        public void Service()
        {
            int count = incoming.Count;
            for (int i = 0; i < count && incoming.Count > 0; i++)
            {
                object message = incoming.Dequeue();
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
            if (!MayEnterRoom(RoomRegistry.OpCreateGame))
            {
                return false;
            }
            State = ClientState.Joining;
            RoomRegistry.Create(this, roomName, roomOptions);
            return true;
        }

        public bool OpJoinRoom(string roomName)
        {
            if (!MayEnterRoom(RoomRegistry.OpJoinGame))
            {
                return false;
            }
            State = ClientState.Joining;
            RoomRegistry.Join(this, roomName);
            return true;
        }

        public bool OpLeaveRoom()
        {
            if (!IsConnected(RoomRegistry.OpLeave))
            {
                return false;
            }
            if (RegistryRoom == null)
            {
                DebugReturn(DebugLevel.WARNING, "OpLeaveRoom: the client is in no room.");
                return false;
            }
            RoomRegistry.Leave(this, true);
            return true;
        }

        /// <summary>
        /// Sends an event to the room: a Dictionary&lt;byte, object&gt; content becomes the
        /// receivers' Parameters, any other content is Parameters[245].
        /// </summary>
        public virtual bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
        {
            if (!IsConnected(253))
            {
                return false;
            }
            if (State != ClientState.Joined || RegistryRoom == null)
            {
                DebugReturn(DebugLevel.WARNING, "OpRaiseEvent: the client is in no room (" + State + ").");
                return false;
            }
            Dictionary<byte, object> parameters = customEventContent as Dictionary<byte, object>;
            if (parameters == null)
            {
                parameters = new Dictionary<byte, object>();
                if (customEventContent != null)
                {
                    parameters[RoomRegistry.ParamCustomData] = customEventContent;
                }
            }
            RoomRegistry.Raise(this, eventCode, parameters, raiseEventOptions);
            return true;
        }

        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Connect && State == ClientState.ConnectingToMasterserver)
            {
                // Authenticated on the master server; the client goes on into the default lobby.
                State = ClientState.ConnectedToMaster;
                OperationResponse joinLobby = new OperationResponse();
                joinLobby.OperationCode = RoomRegistry.OpJoinLobby;
                incoming.Enqueue(joinLobby);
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
                case RoomRegistry.OpJoinLobby:
                    if (operationResponse.ReturnCode == 0 && State == ClientState.ConnectedToMaster)
                    {
                        State = ClientState.JoinedLobby;
                    }
                    break;
                case RoomRegistry.OpCreateGame:
                case RoomRegistry.OpJoinGame:
                    if (State == ClientState.Joining)
                    {
                        bool entered = operationResponse.ReturnCode == 0 && RegistryRoom != null;
                        CurrentRoom = entered ? RegistryRoom : null;
                        State = entered ? ClientState.Joined : ClientState.JoinedLobby;
                    }
                    break;
                case RoomRegistry.OpLeave:
                    if (State == ClientState.Joined)
                    {
                        CurrentRoom = null;
                        State = ClientState.JoinedLobby;
                    }
                    break;
            }
        }

        /// <summary>The actors of the room live in the shared Room, so an event needs no bookkeeping here.</summary>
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

        internal void Receive(object message)
        {
            incoming.Enqueue(message);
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
