// Stand-in for the Photon cloud's rooms: an in-process registry shared by every client of the
// process. It creates, joins and leaves rooms and routes raised events; the match server is not
// rebuilt, a host or a test can play its part through ServerEventReceived, RaiseEvent and
// SendOperationResponse. Used from one thread, as Unity's main thread uses the client.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class RoomOptions
    {
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;

        /// <summary>0: no limit.</summary>
        public byte MaxPlayers { get; set; }
    }

    /// <summary>Lobbies are not modelled: every room is in the default lobby.</summary>
    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    /// <summary>
    /// Who gets a raised event: TargetActors when set (actor 0 is the room's server side), else
    /// Receivers. Caching is not modelled.
    /// </summary>
    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public EventCaching CachingOption;
        public int[] TargetActors;
    }

    public class Room
    {
        internal readonly SortedDictionary<int, LoadBalancingClient> Actors = new SortedDictionary<int, LoadBalancingClient>();
        internal int LastActorNumber;

        internal Room(string name, RoomOptions options)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
            IsOpen = options.IsOpen;
        }

        public string Name { get; private set; }
        public byte MaxPlayers { get; private set; }
        public bool IsOpen { get; private set; }

        public int PlayerCount
        {
            get { return Actors.Count; }
        }
    }

    public static class RoomRegistry
    {
        // Codes of the LoadBalancing protocol used by the stand-in.
        internal const byte OpJoinLobby = 229;
        internal const byte OpCreateGame = 227;
        internal const byte OpJoinGame = 226;
        internal const byte OpLeave = 254;
        internal const short ErrorGameIdAlreadyExists = 32766;
        internal const short ErrorGameFull = 32765;
        internal const short ErrorGameClosed = 32764;
        internal const short ErrorGameDoesNotExist = 32758;
        internal const byte ParamCustomData = 245;
        internal const byte ParamActorList = 252;
        internal const byte ParamActorNr = 254;
        internal const byte ParamRoomName = 255;

        private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        /// <summary>
        /// The room's server side (actor 0): called at once with every Join event of a room and
        /// every event raised for actor 0 (EventData.Sender is the raising actor).
        /// </summary>
        public static Action<Room, EventData> ServerEventReceived;

        public static Room GetRoom(string name)
        {
            Room room;
            return name != null && rooms.TryGetValue(name, out room) ? room : null;
        }

        /// <summary>Forgets every room; clients keep what they already received.</summary>
        public static void Clear()
        {
            foreach (Room room in rooms.Values)
            {
                foreach (LoadBalancingClient client in room.Actors.Values)
                {
                    client.RegistryRoom = null;
                    client.ActorNumber = 0;
                }
            }
            rooms.Clear();
        }

        /// <summary>Sends an event from the room's server side (sender 0) to the given actors, or to all when null.</summary>
        public static void RaiseEvent(Room room, byte eventCode, Dictionary<byte, object> parameters, int[] targetActors)
        {
            IEnumerable<int> receivers = targetActors ?? room.Actors.Keys.ToArray();
            foreach (int actor in receivers.Where(a => a != 0))
            {
                Deliver(room, actor, eventCode, parameters, 0);
            }
        }

        /// <summary>Answers an actor of the room with an operation response, as the server does.</summary>
        public static void SendOperationResponse(Room room, int actorNumber, OperationResponse response)
        {
            LoadBalancingClient client;
            if (room.Actors.TryGetValue(actorNumber, out client))
            {
                client.Receive(response);
            }
        }

        internal static void Create(LoadBalancingClient client, string name, RoomOptions options)
        {
            name = name ?? Guid.NewGuid().ToString();
            if (rooms.ContainsKey(name))
            {
                client.Receive(Response(OpCreateGame, ErrorGameIdAlreadyExists, "A room named " + name + " exists already."));
                return;
            }
            Room room = new Room(name, options ?? new RoomOptions());
            rooms.Add(name, room);
            Enter(client, room, OpCreateGame);
        }

        internal static void Join(LoadBalancingClient client, string name)
        {
            Room room = GetRoom(name);
            if (room == null)
            {
                client.Receive(Response(OpJoinGame, ErrorGameDoesNotExist, "Room " + name + " does not exist."));
            }
            else if (!room.IsOpen)
            {
                client.Receive(Response(OpJoinGame, ErrorGameClosed, "Room " + name + " is closed."));
            }
            else if (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers)
            {
                client.Receive(Response(OpJoinGame, ErrorGameFull, "Room " + name + " is full."));
            }
            else
            {
                Enter(client, room, OpJoinGame);
            }
        }

        /// <summary>Takes the client out of its room; the room goes when its last actor leaves.</summary>
        internal static void Leave(LoadBalancingClient client, bool respond)
        {
            Room room = client.RegistryRoom;
            if (room == null)
            {
                return;
            }
            room.Actors.Remove(client.ActorNumber);
            if (room.PlayerCount == 0 && GetRoom(room.Name) == room)
            {
                rooms.Remove(room.Name);
            }
            client.RegistryRoom = null;
            client.ActorNumber = 0;
            if (respond)
            {
                client.Receive(Response(OpLeave, 0, null));
            }
        }

        internal static void Raise(LoadBalancingClient sender, byte eventCode, Dictionary<byte, object> parameters, RaiseEventOptions options)
        {
            Room room = sender.RegistryRoom;
            options = options ?? new RaiseEventOptions();
            IEnumerable<int> receivers;
            if (options.TargetActors != null)
            {
                receivers = options.TargetActors;
            }
            else if (options.Receivers == ReceiverGroup.All)
            {
                receivers = room.Actors.Keys.ToArray();
            }
            else if (options.Receivers == ReceiverGroup.MasterClient)
            {
                receivers = new[] { room.Actors.Keys.First() };
            }
            else
            {
                receivers = room.Actors.Keys.Where(a => a != sender.ActorNumber).ToArray();
            }
            foreach (int actor in receivers)
            {
                Deliver(room, actor, eventCode, parameters, sender.ActorNumber);
            }
        }

        private static void Enter(LoadBalancingClient client, Room room, byte operationCode)
        {
            int actorNumber = ++room.LastActorNumber;
            room.Actors.Add(actorNumber, client);
            client.RegistryRoom = room;
            client.ActorNumber = actorNumber;

            OperationResponse response = Response(operationCode, 0, null);
            response.Parameters[ParamRoomName] = room.Name;
            response.Parameters[ParamActorNr] = actorNumber;
            client.Receive(response);

            Dictionary<byte, object> join = new Dictionary<byte, object>();
            join[ParamActorNr] = actorNumber;
            join[ParamActorList] = room.Actors.Keys.ToArray();
            foreach (int actor in room.Actors.Keys.ToArray())
            {
                Deliver(room, actor, EventCode.Join, join, actorNumber);
            }
            Deliver(room, 0, EventCode.Join, join, actorNumber);
        }

        private static void Deliver(Room room, int actor, byte eventCode, Dictionary<byte, object> parameters, int sender)
        {
            EventData data = new EventData();
            data.Code = eventCode;
            data.Parameters = new Dictionary<byte, object>(parameters);
            data.Sender = sender;
            LoadBalancingClient client;
            if (actor == 0)
            {
                if (ServerEventReceived != null)
                {
                    ServerEventReceived(room, data);
                }
            }
            else if (room.Actors.TryGetValue(actor, out client))
            {
                client.Receive(data);
            }
        }

        private static OperationResponse Response(byte operationCode, short returnCode, string debugMessage)
        {
            OperationResponse response = new OperationResponse();
            response.OperationCode = operationCode;
            response.ReturnCode = returnCode;
            response.DebugMessage = debugMessage;
            return response;
        }
    }
}
