// Stand-in for the Photon cloud's rooms (not rebuilt; serves the LoadBalancing client stand-in in
// stubs/Photon): a TCP server on 127.0.0.1 that keeps the lobby's rooms, lets clients create, join
// and leave them, and routes the events they raise. The room's server side (actor 0) is the match
// server stand-in (MatchServer.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace GameServer
{
    /// <summary>
    /// Listens on 127.0.0.1:&lt;port&gt;; each connected client is one peer. Messages are handled one
    /// at a time, the match server's part included.
    /// </summary>
    public class RoomServer : IDisposable
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, PhotonRoom> rooms = new Dictionary<string, PhotonRoom>();
        private readonly MatchServer matchServer;
        private TcpListener listener;

        internal RoomServer(MatchServer matchServer)
        {
            this.matchServer = matchServer;
            matchServer.Rooms = this;
        }

        public int Port { get; private set; }

        /// <summary>Starts listening; port 0 picks a free one.</summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "RoomServer " + Port }.Start();
        }

        public void Dispose()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
        }

        private void Accept()
        {
            TcpListener own = listener;
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = own.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                tcp.NoDelay = true;
                new Thread(Serve) { IsBackground = true, Name = "RoomServer peer" }.Start(new PhotonPeer(tcp));
            }
        }

        /// <summary>One client's operations, until it disconnects, which takes it out of its room.</summary>
        private void Serve(object state)
        {
            PhotonPeer peer = (PhotonPeer)state;
            try
            {
                WireMessage message;
                while ((message = WireMessage.ReadFrom(peer.Tcp.GetStream())) != null)
                {
                    lock (gate)
                    {
                        Handle(peer, message);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // The client went away.
            }
            lock (gate)
            {
                Leave(peer, false);
            }
            peer.Tcp.Close();
        }

        private void Handle(PhotonPeer peer, WireMessage message)
        {
            Dictionary<byte, object> parameters = message.Parameters;
            switch (message.Code)
            {
                case WireMessage.OpJoinLobby:
                    peer.UserId = (string)parameters[WireMessage.ParamUserId];
                    // Joining the lobby here only records the user id and answers success, and no
                    // room list ever follows; Photon's lobby also sends the joining client an
                    // event that lists the lobby's rooms.
                    peer.Send(Response(message.Code, 0, null));
                    break;
                case WireMessage.OpCreateGame:
                    string name = (string)parameters[WireMessage.ParamRoomName];
                    if (rooms.ContainsKey(name))
                    {
                        peer.Send(Response(message.Code, WireMessage.ErrorGameIdAlreadyExists, "A room named " + name + " exists already."));
                        break;
                    }
                    PhotonRoom created = new PhotonRoom { Name = name, MaxPlayers = (int)parameters[WireMessage.ParamMaxPlayers], IsOpen = (bool)parameters[WireMessage.ParamIsOpen] };
                    rooms.Add(name, created);
                    Enter(peer, created, message.Code);
                    break;
                case WireMessage.OpJoinGame:
                    PhotonRoom room;
                    rooms.TryGetValue((string)parameters[WireMessage.ParamRoomName], out room);
                    if (room == null)
                    {
                        peer.Send(Response(message.Code, WireMessage.ErrorGameDoesNotExist, "The room does not exist."));
                    }
                    else if (!room.IsOpen)
                    {
                        peer.Send(Response(message.Code, WireMessage.ErrorGameClosed, "Room " + room.Name + " is closed."));
                    }
                    else if (room.MaxPlayers > 0 && room.Actors.Count >= room.MaxPlayers)
                    {
                        peer.Send(Response(message.Code, WireMessage.ErrorGameFull, "Room " + room.Name + " is full."));
                    }
                    else
                    {
                        Enter(peer, room, message.Code);
                    }
                    break;
                case WireMessage.OpLeave:
                    Leave(peer, true);
                    break;
                case WireMessage.OpRaiseEvent:
                    if (peer.Room != null)
                    {
                        Raise(peer, (byte)(int)parameters[WireMessage.ParamCode], (Dictionary<byte, object>)parameters[WireMessage.ParamData],
                            (int)parameters[WireMessage.ParamReceivers], (int[])parameters[WireMessage.ParamActorList]);
                    }
                    break;
            }
        }

        private void Enter(PhotonPeer peer, PhotonRoom room, byte operationCode)
        {
            int actorNumber = ++room.LastActorNumber;
            room.Actors.Add(actorNumber, peer);
            peer.Room = room;
            peer.ActorNumber = actorNumber;

            WireMessage response = Response(operationCode, 0, null);
            response.Parameters[WireMessage.ParamRoomName] = room.Name;
            response.Parameters[WireMessage.ParamActorNr] = actorNumber;
            peer.Send(response);

            Dictionary<byte, object> join = new Dictionary<byte, object>();
            join[WireMessage.ParamActorNr] = actorNumber;
            join[WireMessage.ParamActorList] = room.Actors.Keys.ToArray();
            foreach (int actor in room.Actors.Keys.ToArray())
            {
                Deliver(room, actor, WireMessage.EventJoin, join, actorNumber);
            }
            Deliver(room, 0, WireMessage.EventJoin, join, actorNumber);
        }

        /// <summary>Takes the peer out of its room; the room goes when its last actor leaves.</summary>
        private void Leave(PhotonPeer peer, bool respond)
        {
            PhotonRoom room = peer.Room;
            if (room != null)
            {
                // The leaving actor is dropped without any event to those who stay; Photon sends
                // each remaining actor of the room a leave event that names the actor who left.
                room.Actors.Remove(peer.ActorNumber);
                if (room.Actors.Count == 0)
                {
                    rooms.Remove(room.Name);
                }
                peer.Room = null;
                peer.ActorNumber = 0;
            }
            if (respond)
            {
                peer.Send(Response(WireMessage.OpLeave, 0, null));
            }
        }

        /// <summary>TargetActors when given, else the receiver group: 0 the others, 1 all, 2 the master client.</summary>
        private void Raise(PhotonPeer sender, byte eventCode, Dictionary<byte, object> content, int receivers, int[] targetActors)
        {
            PhotonRoom room = sender.Room;
            IEnumerable<int> actors;
            if (targetActors != null)
            {
                actors = targetActors;
            }
            else if (receivers == 1)
            {
                actors = room.Actors.Keys.ToArray();
            }
            else if (receivers == 2)
            {
                actors = new[] { room.Actors.Keys.First() };
            }
            else
            {
                actors = room.Actors.Keys.Where(a => a != sender.ActorNumber).ToArray();
            }
            foreach (int actor in actors)
            {
                Deliver(room, actor, eventCode, content, sender.ActorNumber);
            }
        }

        /// <summary>An event to one actor of the room; actor 0 is the match server.</summary>
        private void Deliver(PhotonRoom room, int actor, byte eventCode, Dictionary<byte, object> parameters, int sender)
        {
            PhotonPeer peer;
            if (actor == 0)
            {
                matchServer.Receive(room, eventCode, new Dictionary<byte, object>(parameters), sender);
            }
            else if (room.Actors.TryGetValue(actor, out peer))
            {
                peer.Send(new WireMessage { Kind = WireMessage.Event, Code = eventCode, Sender = sender, Parameters = parameters });
            }
        }

        /// <summary>An event from the room's server side (sender 0) to the given actors.</summary>
        internal void RaiseEvent(PhotonRoom room, byte eventCode, Dictionary<byte, object> parameters, params int[] targetActors)
        {
            foreach (int actor in targetActors)
            {
                Deliver(room, actor, eventCode, parameters, 0);
            }
        }

        private static WireMessage Response(byte operationCode, short returnCode, string debugMessage)
        {
            return new WireMessage { Kind = WireMessage.Response, Code = operationCode, ReturnCode = returnCode, DebugMessage = debugMessage };
        }
    }

    internal class PhotonRoom
    {
        public string Name;
        public int MaxPlayers;
        public bool IsOpen;
        public int LastActorNumber;
        public readonly SortedDictionary<int, PhotonPeer> Actors = new SortedDictionary<int, PhotonPeer>();
    }

    internal class PhotonPeer
    {
        public readonly TcpClient Tcp;
        public PhotonRoom Room;
        public int ActorNumber;

        /// <summary>The user id the client authenticated with.</summary>
        public string UserId;

        public PhotonPeer(TcpClient tcp)
        {
            Tcp = tcp;
        }

        /// <summary>A client that went away misses what is sent to it.</summary>
        public void Send(WireMessage message)
        {
            try
            {
                message.WriteTo(Tcp.GetStream());
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }
    }
}
