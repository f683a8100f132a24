/*
 * Keeps a single shared pair of lists: open tasks and completed tasks. AddTask refuses any name
 * already in either list, then queues the task and raises an alert through AlertDisplay.
 * UpdateTask advances the first open task with that name. When the task completes, it moves to the
 * completed list and its function name is relayed through StorypointMessenger. SetCurrentTasks and
 * SetCompletedTasks append lists supplied from outside.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerTasks : MonoBehaviour
{
    private List<Task> tasklist = new List<Task>();
    private List<Task> completedtasks = new List<Task>();
    private static PlayerTasks _tasks;
    public static PlayerTasks Tasks { get { return _tasks; } }
    public List<Task> TaskList {
        get {return tasklist;}
    }
    public List<Task> CompletedTasks {
        get {return completedtasks;}
    }

    void Awake() { 
        // A later copy destroys its whole GameObject, so the first instance stays the one reached
        // through Tasks.
        if (_tasks != null && _tasks != this) { 
            Destroy(this.gameObject);
            return;
        }
        _tasks = this;
    }

    void Start() {
        
    }

    /// <summary>
    /// A numberNeeded of 1 or less makes an uncounted task that finishes on its first update.
    /// </summary>
    public void AddTask(string name, int numberNeeded, string function="") {
        if (TaskInTasklist(name)) {
            Debug.Log("task already exists");
            return;
        }
        if (TaskIsCompleted(name)) {
            Debug.Log("task is already completed");
            return;
        }
        
        Task newtask = new Task(name, numberNeeded, function);
        tasklist.Add(newtask);

        // display alert for new task
        AlertDisplay.MyAlertDisplay.AddTaskAlert(newtask, true, false);
    }

    public void AddTask(string name, string function="") {
        if (TaskInTasklist(name)) {
            Debug.Log("task already exists");
            return;
        }
        if (TaskIsCompleted(name)) {
            Debug.Log("task is already completed");
            return;
        }
        
        Task newtask = new Task(name, function);
        tasklist.Add(newtask);

        // display alert for new task
        AlertDisplay.MyAlertDisplay.AddTaskAlert(newtask, true, false);
    }

    public void UpdateTask(string name) {
        UpdateTask(name, 1);
    }

    /// <summary>
    /// Only the first task with a matching name is touched.
    /// </summary>
    public void UpdateTask(string name, int amount) {
        // find the task and update it, if completed remove from tasklist
        foreach (Task task in tasklist) {
            if (task.TaskName == name) {
                // if the task is updated
                if (task.UpdateTask(amount)) {
                    // display alert for the task being complete
                    AlertDisplay.MyAlertDisplay.AddTaskAlert(task, false, true);
                    // remove entirely from tasklist
                    completedtasks.Add(task);
                    // The task is moved before its function is relayed, so any handler already
                    // sees it as completed and no longer as open.
                    tasklist.Remove(task);
                    // call the task complete function
                    StorypointMessenger.Messenger.RelayMessage(task.GetFunction());
                }
                // else just display the update if is counted
                else {
                    // display alert of task update
                    if (task.IsCounted) {
                        // Shows progress such as "Gather (1/3)".
                        AlertDisplay.MyAlertDisplay.AddTaskAlert(task, false, false);
                    }
                }
                // Also ends the loop right after a removal; going on with the foreach over the
                // changed list would throw InvalidOperationException.
                break;
            }
        }
    }

    public bool TaskInTasklist(string name) {
        foreach (Task t in tasklist) {
            if (t.TaskName == name) {
                return true;
            }
        }
        return false;
    }

    public bool TaskIsCompleted(string name) {
        foreach (Task t in completedtasks) {
            if (t.TaskName == name) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends without clearing or checking for duplicate names.
    /// </summary>
    public void SetCompletedTasks(List<Task> tasks) {
        foreach (Task task in tasks) {
            completedtasks.Add(task);
        }
    }

    public void SetCurrentTasks(List<Task> tasks) {
        foreach (Task task in tasks) {
            tasklist.Add(task);
        }
    }

    public override string ToString() {
        string returnValue = "Tasks to complete:\n";
        foreach (Task task in tasklist) {
            returnValue += task + "\n";
        }
        returnValue += "\nCompleted tasks:\n";
        foreach (Task task in completedtasks) {
            returnValue += task + "\n";
        }
        return returnValue;

    } 
}
