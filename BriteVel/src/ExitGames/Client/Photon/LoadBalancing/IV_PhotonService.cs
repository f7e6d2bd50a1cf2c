/*
 * Defines enums for authentication, disconnect causes, room joining, matchmaking, lobbies, event
 * caching, receivers and property kinds. Most are byte-backed, so each value must fit from 0 to
 * 255.
 */
namespace ExitGames.Client.Photon.LoadBalancing
{
	using System;
	using PhotonCommunication;

	public enum CustomAuthenticationType : byte
	{
		Custom = 0,
		Steam = 1,
		Facebook = 2,
		/// <summary>
		/// None sits at 255, the top of the byte range, which leaves the low codes for the listed
		/// providers.
		/// </summary>
		None = byte.MaxValue,
	}

	public enum DisconnectCause
	{
		None,
		DisconnectByServerUserLimit,
		ExceptionOnConnect,
		DisconnectByServer,
		TimeoutDisconnect,
		Exception,
		InvalidAuthentication,
		MaxCcuReached,
		InvalidRegion,
		OperationNotAllowedInCurrentState,
		CustomAuthenticationFailed
	}

	public enum JoinMode : byte { Default = 0, CreateIfNotExists = 1, JoinOrRejoin = 2, RejoinOnly = 3 }

	public enum MatchmakingMode : byte { FillRoom = 0, SerialMatching = 1, RandomMatching = 2 }

	public enum LobbyType : byte
	{
		Default = 0,
		SqlLobby = 2,
		AsyncRandomLobby = 3
	}

	public enum EventCaching : byte
	{
		DoNotCache = 0,
		[Obsolete]
		MergeCache,
		[Obsolete]
		ReplaceCache,
		[Obsolete]
		RemoveCache,
		AddToRoomCache,
		AddToRoomCacheGlobal,
		RemoveFromRoomCache,
		RemoveFromRoomCacheForActorsLeft,

		/// <summary>
		/// The slice members jump to 10, because MergeCache through
		/// RemoveFromRoomCacheForActorsLeft run implicitly from 1 to 7, which leaves 8 and 9
		/// unused.
		/// </summary>
		SliceIncreaseIndex = 10,
		SliceSetIndex = 11,
		SlicePurgeIndex = 12,
		SlicePurgeUpToIndex = 13
	}

	public enum ReceiverGroup : byte
	{
		Others = 0,
		All = 1,
		MasterClient = 2
	}

	[Flags]
	public enum PropertyTypeFlag : byte
	{
		None = 0,
		Game = 1,
		Actor = 2,
		/// <summary>
		/// Combines both bits, so GameAndActor equals 3 and tests true against both Game and Actor.
		/// </summary>
		GameAndActor = Game | Actor
	}

	public enum JoinType
	{
		CreateRoom,
		JoinRoom,
		JoinRandomRoom,
		JoinOrCreateRoom
	}
}
