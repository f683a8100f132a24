/*
 * Holds the player's audio, auto lock-on and mouse or controller settings as a scene singleton.
 * Start loads them from PlayerPrefs, and each change is saved back straight away. Mouse and
 * controller modes exclude each other: turning one on calls the other's setter with false, and
 * those false branches make no call back, so the pair cannot recurse. Start and the controller
 * setter check the UI toggles and the slider for null before updating them.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using FMOD.Studio;

public class Settings : MonoBehaviour
{   
    public float audioVolume = 0.5f;
    /// <summary>
    /// Instance exposed through GameSettings. The first Awake sets it, and any later duplicate has
    /// its GameObject destroyed instead.
    /// </summary>
    private static Settings _settings;
    private bool autoLockOn;
    private bool usingMouse;

    private bool usingController;

    public Slider volumeSlider;

    public Toggle autoLockToggle;
    public Toggle mouseToggle;
    public Toggle controllerToggle;

    FMOD.Studio.Bus masterAudio;

    public static Settings GameSettings{
        get{return _settings;}
    }
    void Awake(){
        if(_settings != null && _settings != this){
            Destroy(this.gameObject);
        }else{
            _settings = this;
        }
    }
    void Start()
    {
        masterAudio = RuntimeManager.GetBus("bus:/");
        
        // When the AudioVolume key is missing, the inspector default is saved, so later runs read
        // that same value.
        if(PlayerPrefs.HasKey("AudioVolume")){
            audioVolume = PlayerPrefs.GetFloat("AudioVolume");
        }else{
            PlayerPrefs.SetFloat("AudioVolume", audioVolume);
        }
        masterAudio.setVolume(audioVolume);
        if(volumeSlider != null){
            volumeSlider.value = audioVolume;
        }
        

        // Without a saved AutoLockOn key, autoLockOn keeps its default of false.
        if(PlayerPrefs.HasKey("AutoLockOn")){
            if(PlayerPrefs.GetInt("AutoLockOn") == 1){
                autoLockOn = true;
                print("setting autolock on");
            }else{
                autoLockOn = false;
            }
        }
        if(autoLockToggle != null){
            autoLockToggle.isOn = autoLockOn;
        }

        // A saved controller mode forces the UsingMouse key to 0, so the mouse check below picks
        // SetUsingMouse(false), and the mouse toggle is locked.
        if(PlayerPrefs.HasKey("UsingController") && PlayerPrefs.GetInt("UsingController") == 1){
            usingController = true;
            PlayerPrefs.SetInt("UsingMouse", 0);
            if(mouseToggle != null){
                mouseToggle.interactable = false;
            }
            print("set using mouse to false");
        }else{
            usingController = false;
            if(mouseToggle != null){
                mouseToggle.interactable = true;
            }
        }
        if(controllerToggle != null){
            controllerToggle.isOn = usingController;
        }
        

        // A missing UsingMouse key counts as mouse on, and SetUsingMouse(true) also turns
        // controller mode off.
        if(PlayerPrefs.HasKey("UsingMouse") && PlayerPrefs.GetInt("UsingMouse") == 0){
            SetUsingMouse(false);
        }else{
            SetUsingMouse(true);
        }
        if(mouseToggle != null){
            mouseToggle.isOn = usingMouse;
        }
    }
    public void SetUsingController(bool value){
        print("setting using controller: " + value);
        usingController = value;
        if(mouseToggle != null){
            mouseToggle.interactable = !value;
        }
        if(value){
            PlayerPrefs.SetInt("UsingController", 1);
            if(mouseToggle != null){
                mouseToggle.isOn = false;
            }
            SetUsingMouse(false);
        }else{
            PlayerPrefs.SetInt("UsingController", 0);
        }
    }

    public bool IsUsingController(){
        return usingController;
    }

    public void SetAutoLock(bool value){
        autoLockOn = value;
        if(value){
            PlayerPrefs.SetInt("AutoLockOn", 1);
            print("setting autolock on");
        }else{
            PlayerPrefs.SetInt("AutoLockOn", 0);
        }
    }

    public bool IsAutoLockOn(){
        return autoLockOn;
    }

    /// <summary>
    /// Mouse on calls DisableMouseControls and ShowMouse. Mouse off calls EnableMouseControls and
    /// WaitToHideCursor.
    /// </summary>
    public void SetUsingMouse(bool value){
        usingMouse = value;
        Debug.LogWarning("using mouse: " + usingMouse);
        if(value){
            PlayerPrefs.SetInt("UsingMouse", 1);
            MouseCursorController.MouseController.DisableMouseControls();
            MouseCursorController.MouseController.ShowMouse();
            SetUsingController(false);
        }else{
            PlayerPrefs.SetInt("UsingMouse", 0);
            MouseCursorController.MouseController.EnableMouseControls();
            MouseCursorController.MouseController.WaitToHideCursor();
        }
    }

    public bool IsUsingMouse(){
        return usingMouse;
    }

    public void SetMouseNoninteractive(bool notInteractive){
        mouseToggle.interactable = !notInteractive;
    }

    /// <summary>
    /// Applies the volume to the master bus fetched in Start and saves it, so the next Start
    /// restores it.
    /// </summary>
    public void SetAudioVolume(float newVolume){
        masterAudio.setVolume(newVolume);
        PlayerPrefs.SetFloat("AudioVolume",newVolume);
        audioVolume = newVolume;
    }
}
