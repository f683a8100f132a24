using UnityEngine;

public class StorypointOnDestroy : MonoBehaviour
{
    public string storypoint = "";
    public string task = "";

    /// <summary>
    /// OnDestroy also runs when the scene unloads, so this fires then too. Empty fields are
    /// skipped.
    /// </summary>
    void OnDestroy() {
        if (storypoint.Length > 0) {
            StorypointMessenger.Messenger.RelayMessage(storypoint);
        }
        if (task.Length > 0) {
            PlayerTasks.Tasks.UpdateTask(task);
        }
    }
}
