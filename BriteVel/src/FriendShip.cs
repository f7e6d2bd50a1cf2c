/// <summary>
/// One entry of the friend lists: a friend, a friend request, an own request or a blocked user.
/// FriendListManager creates the entries itself through new T(), so the class keeps the public
/// parameterless constructor the compiler gives it; it is a reference type so that RemoveFriend
/// and AcceptRequest find the exact entry that was added.
/// </summary>
public class FriendShip
{
}
