/*
 * Singleton that moves between scenes, saving the game first. LoadScene stores the target name in
 * PlayerPrefs under SceneToLoad and opens the Loading scene, while LoadSceneAuto opens the target
 * directly. FadeToNextScene fades the screen to black and calls LoadScene after the same time.
 * Pausing and unpausing set Time.timeScale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    private static SceneController _sceneController;
    public ColorAdjustmentController colorAdjustmentController;

    public static SceneController MySceneController
    {
        get
        {
            return _sceneController;
        }
    }

    private void Awake()
    {

        // A second instance destroys its own object and leaves the existing one in place.
        if (_sceneController != null && _sceneController != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _sceneController = this;
        }

        // Each new scene starts unpaused, even if the previous one was left with timeScale at 0.
        Time.timeScale = 1f;
    }

    public void ReturnToStartMenu()
    {
        LoadSceneAuto("StartMenu");
    }

    public void LoadScene(string scene)
    {
        // The build index is -1 for a scene not in the build settings, and then nothing is saved
        // or loaded.
        if (SceneUtility.GetBuildIndexByScenePath(scene) >= 0)
        {
            //save current game
            if (Saver.GameSaver != null)
            {
                // The save result is ignored, so the scene loads whether or not every file was
                // written.
                Saver.GameSaver.Save();
            }

            Debug.Log("Loading scene: " + scene);

            // The target name is passed on through this PlayerPrefs key and is not loaded here.
            PlayerPrefs.SetString("SceneToLoad", scene);
            SceneManager.LoadScene("Loading");
        }
        else
        {
            Debug.LogWarning("Attempting to load scene that doesn't exist: " + scene);
        }
    }

    /// <summary>
    /// Automatically loads the scene without loading screen
    /// </summary>
    public void LoadSceneAuto(string scene)
    {
        if (SceneUtility.GetBuildIndexByScenePath(scene) >= 0)
        {

            //save current game
            if (Saver.GameSaver != null)
            {
                Saver.GameSaver.Save();
            }


            Debug.Log("Loading scene: " + scene);

            SceneManager.LoadScene(scene);
        }
        else
        {
            Debug.LogWarning("Attempting to load scene that doesn't exist: " + scene);
        }
    }


    /// <summary>
    /// Fades to next scene including a transition animation
    /// </summary>
    /// <param name="scene">Next scene to go to</param>
    /// <param name="time">Time to transition</param>
    public void FadeToNextScene(string scene, float time = 1.5f)
    {
        if (colorAdjustmentController != null)
        {
            colorAdjustmentController.ChangeColor(Color.black, time);
        }
        StartCoroutine(WaitAndLoadScene(scene, time));
    }

    private IEnumerator WaitAndLoadScene(string scene, float time)
    {
       
        // WaitForSeconds uses scaled time, as does the color fade, so pausing during the fade
        // delays both the fade and the load.
        yield return new WaitForSeconds(time);

        LoadScene(scene);
    }

    /// <summary>
    /// Starts first game scene after main menu
    /// </summary>
    public void StartGame()
    {
        LoadScene("GameScene1");
    }

    public void EndDemo()
    {
        LoadScene("DemoEndingEventScene");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void PauseGame()
    {
        print("setting timescale to 0");
        Time.timeScale = 0f;
    }

    public void UnpauseGame()
    {
        print("setting timescale to 1");
        Time.timeScale = 1f;
    }

    public string GetCurrentSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }
}
