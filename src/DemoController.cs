using UnityEngine;
using System.IO;

/// <summary>
/// Wipes saved progress at start so a demo run begins fresh.
/// </summary>
public class DemoController : MonoBehaviour
{
    void Awake() {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        // if audio setting has been set, store it to set after it gets deleted
        float savedVolume = -1.0f;
        // DeleteAll would wipe the volume too. It is read first and restored after; -1 marks "not
        // set", since a real volume is never below zero.
        if (PlayerPrefs.HasKey("AudioVolume")) {
            savedVolume = PlayerPrefs.GetFloat("AudioVolume");
        }
        PlayerPrefs.DeleteAll();
        // reset inventory to cup of water
        PlayerPrefs.SetInt("AutoLockOn", 0);
        PlayerPrefs.SetInt("UsingMouse", 1);
        PlayerPrefs.SetString("WaterContainer", "cup");
        PlayerPrefs.SetString("Abilities", "nothing");
        PlayerPrefs.SetString("KnownThrows", "nothing,crystal");

        PlayerPrefs.SetInt("PlayingDemo", 1);
        if (savedVolume >= 0.0) {
            PlayerPrefs.SetFloat("AudioVolume", savedVolume);
        }

        // Save files live under persistentDataPath, and the same four names are deleted in
        // DeveloperScript.ResetGame.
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
        
    }
}
