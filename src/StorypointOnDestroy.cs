using UnityEngine;

public class StorypointOnDestroy : MonoBehaviour
{
    public string storypoint = "";
    public string task = "";

    /// <summary>
    /// OnDestroy also runs when the scene unloads, so this fires then too while the messenger and
    /// tasks still stand. Empty fields are skipped.
    /// </summary>
    void OnDestroy() {
        if (storypoint.Length > 0 && StorypointMessenger.Messenger != null) {
            StorypointMessenger.Messenger.RelayMessage(storypoint);
        }
        if (task.Length > 0 && PlayerTasks.Tasks != null) {
            PlayerTasks.Tasks.UpdateTask(task);
        }
    }
}
