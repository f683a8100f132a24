using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friends the player has met, reached through MyFriendsManager. Saver writes the list to
/// friends.dat and Loader reads it back through SetFriends.
/// </summary>
public class FriendsManager : MonoBehaviour
{
    private static FriendsManager _friendsManager;
    public static FriendsManager MyFriendsManager
    {
        get
        {
            return _friendsManager;
        }
    }

    private List<FriendsCatalog.Friend> friends = new List<FriendsCatalog.Friend>();
    public List<FriendsCatalog.Friend> Friends
    {
        get
        {
            return friends;
        }
    }

    private void Awake()
    {
        // A duplicate destroys its whole GameObject; MyFriendsManager keeps pointing at the first
        // instance.
        if (_friendsManager != null && _friendsManager != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _friendsManager = this;
    }

    /// <summary>
    /// Adds the catalog entry for this name once; a friend already in the list or a name missing
    /// from FriendsCatalog changes nothing.
    /// </summary>
    public void AddFriend(string name)
    {
        if (IsFriend(name))
        {
            Debug.Log(name + " is already a friend");
            return;
        }

        FriendsCatalog.Friend friend;
        if (!FriendsCatalog.friends.TryGetValue(name, out friend))
        {
            Debug.LogWarning("Friend not in catalog: " + name);
            return;
        }
        friends.Add(friend);
    }

    private bool IsFriend(string name)
    {
        foreach (FriendsCatalog.Friend friend in friends)
        {
            if (friend.name == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces the list with the loaded one.
    /// </summary>
    public void SetFriends(List<FriendsCatalog.Friend> newFriends)
    {
        friends = newFriends;
    }
}
