/*
 * Loads the scene named in the "SceneToLoad" PlayerPrefs key in the background and holds
 * activation back. A coroutine updates a bar and a percentage text each frame until both the load
 * and a minimum display time have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class LoadingScreenController : MonoBehaviour
{
    private string sceneToLoad;
    private AsyncOperation loadingOperation;
    private float timePassed;
    public float timeToLoad = 2.0f;
    public Slider progressBar;
    public TMP_Text progressPercent;

    // Start is called before the first frame update
    void Start()
    {
        sceneToLoad = PlayerPrefs.GetString("SceneToLoad");
        loadingOperation = SceneManager.LoadSceneAsync(sceneToLoad);
        // While activation is held back, progress stops at 0.9 and isDone stays false.
        loadingOperation.allowSceneActivation = false;
        timePassed = 0.0f;
        StartCoroutine(UpdateLoading());
    }

    IEnumerator UpdateLoading() {
        while (!loadingOperation.isDone) {
            // Unscaled time keeps the bar moving even when Time.timeScale is 0.
            timePassed += Time.unscaledDeltaTime;
            // Check if the load has finished and the time has passed
            if (loadingOperation.progress >= 0.9f && timePassed > timeToLoad) {
                loadingOperation.allowSceneActivation = true;
            }
            // Maps 0 to 0.9 onto 0 to 1. The shown value is the lower of this and the elapsed
            // fraction of timeToLoad. For example, with timeToLoad 2, a finished load and 1 second
            // elapsed, the bar shows 0.5, which is "50%".
            float progress = Mathf.Clamp01(loadingOperation.progress / .9f);
            float timeProgress = timePassed / timeToLoad;
            if (timeProgress < progress) {
                progress = timeProgress;
            }
            progressPercent.text = Mathf.Round(progress * 100).ToString() + "%";
            progressBar.value = progress;
            yield return null;
        }

        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());

    }
}
