using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Journal with task, friend and map tabs, rebuilding controller navigation each time the visible
/// tab changes.
/// </summary>
public class JournalController : MonoBehaviour, IMenuController
{
    [SerializeField] GameObject firstSelected = null;

    public Button tasksButton;
    public Button friendButton;
    public Button mapButton;
    public GameObject tasksSection;
    public GameObject friendsSection;
    public GameObject mapSection;
    public Scrollbar tasksScrollbar;
    public Transform taskHolder;
    public GameObject no_friends_journal_entry;
    public GameObject friendEntryPrefab;
    public Transform friendsEntryParent;
    private List<GameObject> friendImages;
    public Image map;

    void Start()
    {
        friendImages = new List<GameObject>();

        //at the start of the game, the tasks is the first selected menu
        //if we reload this UI when someone is viewing the friends list, then we should see the friend info
        //if we reload the UI when someone is viewing the map, we should see the map
        //default back to tasks if none of these are true
        if (firstSelected == tasksButton.gameObject)
        {
            DisplayTasklist();
        }
        else if (firstSelected == friendButton.gameObject)
        {
            DisplayFriendsList();
        }
        else if (firstSelected == mapButton.gameObject)
        {
            DisplayMap();
        }
        else
        {
            Debug.LogWarning("First selected object not set to a selectable object on journal UI");
        }
    }

    public void ChangeSelection(Vector2 direction)
    {
    }

    public GameObject GetFirstSelected()
    {
        return firstSelected;
    }

    public void PressButton()
    {
    }

    public void SelectObject(GameObject selectedObject)
    {
    }


    //if we're going to press buttons from the main menu to open these lists, then we have to add some extra navigation logic
    void ConnectTasklist()
    {
        // With no tasks there is nothing to link to, and the tabs keep their previous navigation.
        if (taskHolder.childCount > 0)
        {
            //set the tab buttons right and left reference to the top and bottom task buttons
            Button[] tabs = new Button[3] { tasksButton, friendButton, mapButton };
            foreach (Button tab in tabs)
            {
                Navigation nav = tab.navigation;
                // Down from a tab goes to the last task and up to the first one, because the loop
                // below links tasks in reverse order.
                nav.selectOnDown = taskHolder.GetChild(taskHolder.childCount - 1).GetComponent<Button>();
                nav.selectOnUp = taskHolder.GetChild(0).GetComponent<Button>();
                tab.navigation = nav;
            }

            // Assumes every child of taskHolder has one Button, so the buttons match child
            // indices.
            Button[] tasks = taskHolder.GetComponentsInChildren<Button>();

            for (int i=0;i<taskHolder.childCount;i++)
            {
                Navigation nav = tasks[i].navigation;
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnLeft = tasksButton;
                nav.selectOnRight = friendButton;
                // Down moves to the previous index and up to the next; both ends loop back to the
                // friends tab.
                if (i>0)
                {
                    nav.selectOnDown = tasks[i - 1];
                }
                else
                {
                    nav.selectOnDown = friendButton;
                }

                if (i<taskHolder.childCount-1)
                {
                    nav.selectOnUp = tasks[i + 1];
                }
                else
                {
                    nav.selectOnUp = friendButton;
                }

                tasks[i].navigation = nav;
            }
        }
    }

    /// <summary>
    /// Clears only the tab up/down links; the task buttons keep their links to the tabs.
    /// </summary>
    void DisconnectTasklist()
    {
        Button[] tabs = new Button[3] { tasksButton, friendButton, mapButton };
        foreach (Button tab in tabs)
        {
            Navigation nav = tab.navigation;
            nav.selectOnDown = null;
            nav.selectOnUp = null;
            tab.navigation = nav;
        }
    }

    //Here we'll update what section is active and make sure we change our selection (nice to have)
    public void DisplayTasklist()
    {
        tasksSection.SetActive(true);
        friendsSection.SetActive(false);
        mapSection.SetActive(false);
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("JournalPage");
        ConnectTasklist();
    }

    public void DisplayFriendsList()
    {
        //go through the friend entries, add another based on how many friends there are
        //the parent entry is just a header, the children will be dynamically created here
        for (int i=friendImages.Count-1;i>=0;i--)
        {
            Destroy(friendImages[i]);
            friendImages.Remove(friendImages[i]);
        }
        friendImages.Clear();

        List<FriendsCatalog.Friend> friends = FriendsManager.MyFriendsManager.Friends;
        if (friends.Count>0)
        {
            //go through and create another Entry for each other character
            foreach (FriendsCatalog.Friend friend in friends)
            {
                GameObject newEntry = Instantiate(friendEntryPrefab, friendsEntryParent);
                //set the character's name
                newEntry.transform.GetChild(0).GetComponent<Text>().text = "Name: " + friend.name + "\nHome: " + friend.home + "\nLikes: " + friend.likes + "\nDislikes: " + friend.dislikes;
                // The headshot is loaded by the friend's name, so the sprite must be named the
                // same.
                newEntry.GetComponent<Image>().sprite = Resources.Load<Sprite>("FriendHeadshots/" + friend.name);
                friendImages.Add(newEntry);
            }

            no_friends_journal_entry.SetActive(false);
        }
        else
        {
            //or show a "don't know any people yet" entry
            no_friends_journal_entry.SetActive(true);
        }

        //update what section is visible
        tasksSection.SetActive(false);
        friendsSection.SetActive(true);
        mapSection.SetActive(false);
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("JournalPage");
        //the selections have changed, make sure we navigate from the right selections
        DisconnectTasklist();
    }


    public void DisplayMap()
    {
        //get the current world level
        //load the correct map image
        string mapName = SceneController.MySceneController.GetCurrentSceneName().Substring(9);
        print("displaying map for world: " + mapName);
        //check and see if they're on the complete or start form
        if (PlayerPrefs.HasKey("HasCompletedWorld" + mapName) && PlayerPrefs.GetInt("HasCompletedWorld"+ mapName)==1)
        {
            map.sprite = Resources.Load<Sprite>("Maps/"+mapName + "-complete");
        }
        else
        {
            map.sprite = Resources.Load<Sprite>("Maps/"+mapName + "-start");
        }

        //update which section is visible
        tasksSection.SetActive(false);
        friendsSection.SetActive(false);
        mapSection.SetActive(true);
        SoundEffectsPlayer.MySoundEffectsPlayer.PlayGlobalSoundEffect("JournalPage");
        //the selections have changed, make sure we navigate from the right selections
        DisconnectTasklist();
    }
}
