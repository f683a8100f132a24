using System.Collections.Generic;

/// <summary>
/// Catalog of every friend the story can introduce, keyed by name; FriendsManager copies an entry
/// from here into the friends list the journal shows.
/// </summary>
public static class FriendsCatalog
{
    /// <summary>
    /// One journal entry. Saved to friends.dat with a BinaryFormatter, so it stays serializable and
    /// holds only strings.
    /// </summary>
    [System.Serializable]
    public class Friend
    {
        public string name;
        public string home;
        public string likes;
        public string dislikes;

        public Friend(string name, string home, string likes, string dislikes)
        {
            this.name = name;
            this.home = home;
            this.likes = likes;
            this.dislikes = dislikes;
        }
    }

    /// <summary>
    /// The key must match the name passed to FriendsManager.AddFriend and the headshot sprite in
    /// Resources/FriendHeadshots.
    /// </summary>
    public static Dictionary<string, Friend> friends = new Dictionary<string, Friend>()
    {
        { "Clint", new Friend("Clint", "The bottom of the mountain, by the dry river", "Wooden ducks, especially Peter", "Bees") }
    };
}
