/*
 * Fills a UI container with one entry per task each time the object is enabled and clears it when
 * disabled. Completed tasks come first, struck through with their second child shown, then open
 * tasks with that child hidden.
 */
using UnityEngine;
using TMPro;

public class TaskUIController : MonoBehaviour
{
    public Transform taskDisplayer;
    public GameObject taskEntry;
    // Start is called before the first frame update
    void Start()
    {
        if (taskEntry == null) {
            Debug.LogError("No task entry object for UI");
        }
        if (taskDisplayer == null) {
            Debug.LogError("No defined location to display tasks");
        }
    }

    void OnEnable() {
        DisplayTasks();
    }

    void OnDisable() {
        RemoveTasks();
    }

    public void DisplayTasks() {
        foreach (Task t in PlayerTasks.Tasks.CompletedTasks) {
            // The entry prefab must have a TMP_Text as its first child and a completion marker as
            // its second.
            GameObject t_go = GameObject.Instantiate(taskEntry, taskDisplayer);
            GameObject t_text = t_go.transform.GetChild(0).gameObject;
            t_text.GetComponent<TMP_Text>().text = t.ToString();
            t_text.GetComponent<TMP_Text>().fontStyle = FontStyles.Strikethrough;

            t_go.transform.GetChild(1).gameObject.SetActive(true);
        }
        foreach (Task t in PlayerTasks.Tasks.TaskList) {
            GameObject t_go = GameObject.Instantiate(taskEntry, taskDisplayer);
            t_go.transform.GetChild(0).gameObject.GetComponent<TMP_Text>().text = t.ToString();

            t_go.transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount does not shrink while the loop
    /// runs.
    /// </summary>
    void RemoveTasks() {
        for (int i = 0; i < taskDisplayer.transform.childCount; i++) {
            Destroy(taskDisplayer.transform.GetChild(i).gameObject);
        }
    }
}
