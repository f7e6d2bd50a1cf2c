/*
 * Keeps four separate lists of T for one player: friends, incoming requests, requests the player
 * sent, and blocked users. Each Add method either creates a fresh T through the new() constraint
 * and returns it for the caller to fill in, or appends a given item, with no duplicate check.
 * AcceptRequest moves an item from incoming requests to friends. GetRequests and GetFriendRequests
 * return the same list, and every getter hands back the live list, so edits made by callers change
 * this manager's state.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListManager<T> where T : new()
{
    List<T> friends = new List<T>();
    List<T> friendRequests = new List<T>();
    List<T> ownRequests = new List<T>();
    List<T> blockedUser = new List<T>();

    public void ClearFriendList()
    {
        friends.Clear();
    }

    public T AddFriend()
    {
        T friend = new T();
        friends.Add(friend);
        return friend;
    }

    public void AddFriend(T friend)
    {
        friends.Add(friend);
    }

    public T AddFriendRequest()
    {
        T friend = new T();
        friendRequests.Add(friend);
        return friend;
    }

    public void AddFriendRequest(T friend)
    {
        friendRequests.Add(friend);
    }

    public T AddOwnFriendRequest()
    {
        T friend = new T();
        ownRequests.Add(friend);
        return friend;
    }

    public void AddOwnFriendRequest(T friend)
    {
        ownRequests.Add(friend);
    }

    public T AddBlockedUser()
    {
        T blockedUser = new T();
        this.blockedUser.Add(blockedUser);
        return blockedUser;
    }

    public void AddBlockedUser(T user)
    {
        blockedUser.Add(user);
    }

    /// <summary>
    /// The callback runs even when friend was not in the list, because the result of List.Remove is
    /// ignored.
    /// </summary>
    public void RemoveFriend(T friend, System.Action function = null)
    {
        friends.Remove(friend);
        if (function != null)
        {
            function();
        }
    }

    public void AcceptRequest(T request)
    {
        friendRequests.Remove(request);
        friends.Add(request);
    }

    public List<T> GetFriendList()
    {
        return friends;
    }

    public List<T> GetBlockeedUser()
    {
        return blockedUser;
    }

    public List<T> GetRequests()
    {
        return friendRequests;
    }

    public List<T> GetOwnRequests()
    {
        return ownRequests;
    }

    public List<T> GetFriendRequests()
    {
        return friendRequests;
    }
}
