// Stand-in for the Photon LoadBalancing client's room types: what a client asks a room to be and
// whom a raised event goes to. The rooms themselves live on the room server (stubs/GameServer).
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

    /// <summary>The room the client is in, as the room server confirmed it.</summary>
    public class Room
    {
        internal Room(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
