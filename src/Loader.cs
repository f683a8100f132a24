using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Reads the files that Saver writes, using the same file names and BinaryFormatter. It runs once
/// at Start.
/// </summary>
public class Loader : MonoBehaviour
{
    void Start()
    {
        Load();
    }

    /// <summary>
    /// Loads all player data from file
    /// </summary>
    /// <returns>True if all data was loaded successfully and false otherwise</returns>
    public bool Load()
    {
        // All three loads run even if an earlier one fails, so one missing file does not block the
        // rest.
        bool inventorySuccess = LoadInventory();
        bool tasksSuccess = LoadTasks();
        bool friendsSucess = LoadFriends();


        if (!inventorySuccess || !friendsSucess || !tasksSuccess)
        {
            return false;
        }

        return true;  //all data loaded correctly
    }


    /// <summary>
    /// Loads player inventory from file
    /// </summary>
    /// <returns>True if inventory was loaded successfully and false otherwise</returns>
    public bool LoadInventory()
    {
        string filePath = Application.persistentDataPath + "/inventory.dat";

        //check if inventory file exists, if it does load it
        if (File.Exists(filePath))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using FileStream inventoryFile = File.Open(filePath, FileMode.Open);

            //have to have a player inventory first
            if (Inventory.PlayerInventory != null && inventoryFile.Length > 0)
            {
                Inventory.PlayerInventory.SetItems((System.Collections.Generic.List<InventoryItem>)formatter.Deserialize(inventoryFile));
            }

            inventoryFile.Close();

            return true;
        }
        else
        {
            Debug.LogWarning("No inventory file found");
            return false;
        }
    }

    /// <summary>
    /// Loads player tasks from file
    /// </summary>
    /// <returns>True if tasks were loaded successfully and false otherwise</returns>
    public bool LoadTasks()
    {
        // If the completed-tasks file is missing, the method returns false without reading
        // tasks-current.dat.
        string filePath = Application.persistentDataPath + "/tasks-complete.dat";


        //check if save exists and load
        if (File.Exists(filePath))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using FileStream tasksFile = File.Open(filePath, FileMode.Open);

            if (PlayerTasks.Tasks != null && tasksFile.Length > 0)
            {
                PlayerTasks.Tasks.SetCompletedTasks((System.Collections.Generic.List<Task>)formatter.Deserialize(tasksFile));
            }


            tasksFile.Close();

        }
        else
        {
            Debug.LogWarning("No tasks complete file found");
            return false;
        }


        filePath = Application.persistentDataPath + "/tasks-current.dat";


        //check if save exists and load
        if (File.Exists(filePath))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using FileStream tasksFile = File.Open(filePath, FileMode.Open);

            if (PlayerTasks.Tasks != null && tasksFile.Length > 0)
            {
                // The completed and current lists go to separate setters, in the same order as
                // Saver.SaveTasks.
                PlayerTasks.Tasks.SetCurrentTasks((System.Collections.Generic.List<Task>)formatter.Deserialize(tasksFile));
            }


            tasksFile.Close();

            return true;

        }

        Debug.LogWarning("No tasks current file found");
        return false;
    }

    public bool LoadFriends()
    {
        string filePath = Application.persistentDataPath + "/friends.dat";


        //check if save exists and load
        if (File.Exists(filePath))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using FileStream friendsFile = File.Open(filePath, FileMode.Open);

            if (FriendsManager.MyFriendsManager != null && friendsFile.Length > 0)
            {
                // The cast must match the type of FriendsManager.Friends as Saver writes it. A
                // mismatch throws InvalidCastException.
                FriendsManager.MyFriendsManager.SetFriends((System.Collections.Generic.List< FriendsCatalog.Friend> )formatter.Deserialize(friendsFile));
            }

            friendsFile.Close();

            return true;
        }

        Debug.LogWarning("No friend file found");
        return false;
    }

}
