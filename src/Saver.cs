using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// A single instance that writes inventory, tasks and friends to persistentDataPath with
/// BinaryFormatter. Loader reads the same file names back.
/// </summary>
public class Saver : MonoBehaviour
{
    private static Saver _saver;

    public static Saver GameSaver
    {
        get
        {
            return _saver;
        }
    }

    private void Awake()
    {
        // A second instance destroys its whole GameObject, and the first one stays registered.
        if (_saver != null && _saver != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _saver = this;
    }

    /// <summary>
    /// Saves game data
    /// </summary>
    /// <returns>True if save completes successfully and false otherwise</returns>
    public bool Save()
    {
        //save player inventory
        bool inventorySuccess = SaveInventory();

        //save player tasks
        bool tasksSuccess = SaveTasks();

        //save friends list
        bool friendsSucess = SaveFriends();

        if (!inventorySuccess || !friendsSucess || !tasksSuccess)
        {
            return false;
        }

        return true;    //everything was saved
    }

    /// <summary>
    /// Saves the player inventory to file
    /// </summary>
    /// <returns>True if inventory is saved successfully and false otherwise</returns>
    public bool SaveInventory()
    {
        //save player inventory to file as an array of the InventoryItems

        if (Inventory.PlayerInventory != null)
        {
            string filePath = Application.persistentDataPath + "/inventory.dat";
            BinaryFormatter formatter = new BinaryFormatter();

            FileStream inventoryFile;

            //check if file exists already 
            if (File.Exists(filePath))
            {
                //overwrite inventory file
                inventoryFile = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite);

                if (inventoryFile == null)
                {
                    Debug.LogError("Error opening save file");
                    return false;
                }

                lock (inventoryFile)
                {
                    // Truncating first means a shorter save leaves no trailing bytes from a longer
                    // earlier one, which would corrupt the stream for Loader.
                    inventoryFile.SetLength(0);
                    formatter.Serialize(inventoryFile, Inventory.PlayerInventory.Items);
                }

                
            }
            else
            {
                //create inventory file and save inventory content
                inventoryFile = File.Create(filePath);

                if (inventoryFile == null)
                {
                    Debug.LogError("Error creating save file");
                    return false;
                }

                // Loader casts this back to List<InventoryItem>, so Items must serialise as that
                // type.
                formatter.Serialize(inventoryFile, Inventory.PlayerInventory.Items);
            }

            inventoryFile.Close();
        }

        return true;
    }


    /// <summary>
    /// Saves player tasks to file
    /// </summary>
    /// <returns>True if tasks are saved successfully and false otherwise</returns>
    public bool SaveTasks()
    {
        //save completed tasks
        if(PlayerTasks.Tasks != null)
        {
            // Completed tasks go to tasks-complete.dat and TaskList goes to tasks-current.dat.
            // Loader reads them in that order.
            string filePath = Application.persistentDataPath + "/tasks-complete.dat";
            BinaryFormatter formatter = new BinaryFormatter();

            FileStream tasksFile;

            //check if file exists already
            if (File.Exists(filePath))
            {
                //overwrite tasks file
                tasksFile = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite);

                if (tasksFile == null)
                {
                    Debug.LogError("Error opening save file");
                    return false;
                }

                lock(tasksFile)
                {
                    tasksFile.SetLength(0);
                    formatter.Serialize(tasksFile, PlayerTasks.Tasks.CompletedTasks);
                }
            }
            else
            {
                //create tasks file and save completed tasks
                tasksFile = File.Create(filePath);

                if (tasksFile == null)
                {
                    Debug.LogError("Error creating save file");
                    return false;
                }

                formatter.Serialize(tasksFile, PlayerTasks.Tasks.CompletedTasks);
            }

            tasksFile.Close();
        }

        //save current tasks
        if(PlayerTasks.Tasks != null)
        {
            string filePath = Application.persistentDataPath + "/tasks-current.dat";
            BinaryFormatter formatter = new BinaryFormatter();

            FileStream tasksFile;

            //check if file exists already
            if (File.Exists(filePath))
            {
                //overwrite tasks file
                tasksFile = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite);

                if (tasksFile == null)
                {
                    Debug.LogError("Error opening save file");
                    // Returning here leaves the completed-tasks file already rewritten.
                    return false;
                }

                lock (tasksFile)
                {
                    tasksFile.SetLength(0);
                    formatter.Serialize(tasksFile, PlayerTasks.Tasks.TaskList);
                }
            }
            else
            {
                //create tasks file and save current tasks
                tasksFile = File.Create(filePath);

                if (tasksFile == null)
                {
                    Debug.LogError("Error creating save file");
                    return false;
                }

                formatter.Serialize(tasksFile, PlayerTasks.Tasks.TaskList);
            }

            tasksFile.Close();
        }

        return true;
    }

    /// <summary>
    /// Saves friends to file
    /// </summary>
    /// <returns>True if friends are saved successfully and false otherwise</returns>
    public bool SaveFriends()
    {
        if (FriendsManager.MyFriendsManager != null)
        {
            string filePath = Application.persistentDataPath + "/friends.dat";
            BinaryFormatter formatter = new BinaryFormatter();

            FileStream friendsFile;

            //check if file exists already 
            if (File.Exists(filePath))
            {
                //overwrite file if exists already
                friendsFile = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite);

                if (friendsFile == null)
                {
                    Debug.LogError("Error opening save file");
                    return false;
                }

                //This locking might not be necessary but was added as a precaution
                lock (friendsFile)
                {
                    friendsFile.SetLength(0);
                    // Loader casts this to List<FriendsCatalog.Friend>, so Friends must serialise
                    // as that type.
                    formatter.Serialize(friendsFile, FriendsManager.MyFriendsManager.Friends);
                }
            }
            else
            {
                //create file and save friends
                friendsFile = File.Create(filePath);

                if (friendsFile == null)
                {
                    Debug.LogError("Error creating save file");
                    return false;
                }

                formatter.Serialize(friendsFile, FriendsManager.MyFriendsManager.Friends);
            }
            friendsFile.Close();
        }
        return true;
    }
}
