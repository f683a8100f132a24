/*
 * Seeds the input, ability and throw keys in PlayerPrefs with default values, but only for keys
 * not yet stored. It leaves the demo flag on only when the DemoController on the same GameObject
 * is enabled. OpenControlsMenu focuses the controller or keyboard button, depending on whether a
 * joystick is reported.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameStart : MonoBehaviour
{
    public EventSystem eventSystem;
    public GameObject controllerButton, keyboardButton;

    // Start is called before the first frame update
    void Start()
    {
        if (!PlayerPrefs.HasKey("AutoLockOn")) {
            PlayerPrefs.SetInt("AutoLockOn", 0);
        }
        if (!PlayerPrefs.HasKey("UsingMouse")) {
            PlayerPrefs.SetInt("UsingMouse", 1);
        }
        if (!PlayerPrefs.HasKey("Abilities")) {
            PlayerPrefs.SetString("Abilities", "nothing");
        }
        if (!PlayerPrefs.HasKey("KnownThrows")) {
            PlayerPrefs.SetString("KnownThrows", "nothing,crystal");
        }
         // With DemoController disabled, PlayingDemo is forced to 0, whether the key was missing
         // or set to 1.
         if (!GetComponent<DemoController>().enabled) {
            if (!PlayerPrefs.HasKey("PlayingDemo") || PlayerPrefs.GetInt("PlayingDemo") == 1) {
                PlayerPrefs.SetInt("PlayingDemo", 0);
            }
        }
    }

    public void OpenControlsMenu() {
        // A disconnected controller can appear as an empty name, so the first name must also be
        // non-empty.
        if (Input.GetJoystickNames().Length > 0 && Input.GetJoystickNames()[0].Length > 0) {
            eventSystem.SetSelectedGameObject(controllerButton);
        } else {
            eventSystem.SetSelectedGameObject(keyboardButton);
        }
    }

}
