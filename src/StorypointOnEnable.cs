/*
 * In Start, relays the storypoint and advances the task by one step, skipping either one when it
 * is empty. It runs only once.
 */
using UnityEngine;

public class StorypointOnEnable : MonoBehaviour
{
    public string storypoint = "";
    public string task = "";

    void Start() {
        if (storypoint.Length > 0) {
            StorypointMessenger.Messenger.RelayMessage(storypoint);
        }
        if (task.Length > 0) {
            PlayerTasks.Tasks.UpdateTask(task);
        }
    }
}
