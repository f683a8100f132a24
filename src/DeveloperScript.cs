using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class DeveloperScript : MonoBehaviour
{
    /// <summary>
    /// Stored in PlayerPrefs so other scenes can read the flag.
    /// </summary>
    public bool IAmADeveloper;
    // display items for developers
    public GameObject clearVariableSaveButton;

    // Start is called before the first frame update
    void Start()
    {
        if (IAmADeveloper) {
            PlayerPrefs.SetInt("IAmADeveloper", 1);
            clearVariableSaveButton.SetActive(true);
        } else {
            PlayerPrefs.SetInt("IAmADeveloper", 0);
            clearVariableSaveButton.SetActive(false);
        }
    }

    /// <summary>
    /// Deletes the same save files and PlayerPrefs as DemoController, then writes the same
    /// defaults.
    /// </summary>
    public void ResetGame() {
        Debug.Log("RESETTING GAME");
        // delete all saved attributes
        string inventoryPath = Application.persistentDataPath + "/inventory.dat";
        string completeTasksPath = Application.persistentDataPath + "/tasks-complete.dat";
        string currentTasksPath = Application.persistentDataPath + "/tasks-current.dat";
        string friendsPath = Application.persistentDataPath + "/friends.dat";
        // check if the file exists first and then delete it if it does
        if (File.Exists(inventoryPath)) {
            File.Delete(inventoryPath);
        }
        if (File.Exists(completeTasksPath)) {
            File.Delete(completeTasksPath);
        }
        if (File.Exists(currentTasksPath)) {
            File.Delete(currentTasksPath);
        }
        if (File.Exists(friendsPath)) {
            File.Delete(friendsPath);
        }

        // now delete all playerpref variables
        PlayerPrefs.DeleteAll();
        
        PlayerPrefs.SetInt("AutoLockOn", 0);
        PlayerPrefs.SetInt("UsingMouse", 1);
        PlayerPrefs.SetString("WaterContainer", "cup");
        PlayerPrefs.SetString("Abilities", "nothing");
        PlayerPrefs.SetString("KnownThrows", "nothing,crystal");
        // Leaves the game in demo mode after a reset.
        PlayerPrefs.SetInt("PlayingDemo", 1);

    }
}
