/*
 * Holds one task: its name, an optional count needed and an optional function name to relay when
 * it finishes.
 */
using UnityEngine;

[System.Serializable]
public class Task
{
    private string taskName;
    private bool isCounted;
    private int numNeeded;
    private int numCurrent;
    private bool completed;
    private string function;
    public string TaskName {
        get {return taskName;}
    }
    public int NumCurrent {
        get {return numCurrent;}
    }

    public bool IsCounted {
        get {return isCounted;}
    }

    public Task (string name, string function="") {
        taskName = name;
        isCounted = false;
        numNeeded = 0;
        numCurrent = 0;
        completed = false;
        this.function = function;
    }

    /// <summary>
    /// Example: an amount of 3 gives a counted task shown as "name (0/3)". An amount of 1 or less
    /// gives an uncounted task.
    /// </summary>
    public Task (string name, int amount, string function="") {
        taskName = name;
        numCurrent = 0;
        completed = false;
        this.function = function;
        if (amount > 1) {
            isCounted = true;
            numNeeded = amount;
            return;
        }
        isCounted = false;
        numNeeded = 0;
    }

    void CompleteTask() {
        numCurrent = numNeeded;
        completed = true;
    }

    public bool UpdateTask() {
        return UpdateTask(1);
    }

    /// <summary>
    /// Returns true only on the step that finishes a counted task; after that it returns false. An
    /// uncounted task returns true on every call. Example: 3 needed, adding 2 twice gives 2
    /// (false), then 4, which is set to 3 (true).
    /// </summary>
    public bool UpdateTask(int amountToAdd) {
        if (isCounted == false) {
            CompleteTask();
            return true;
        }
        if (completed == false) {
            numCurrent += amountToAdd;
        }
        if (!completed && numCurrent >= numNeeded) {
            CompleteTask();
            return true;
        }
        return false;
    }

    public string GetFunction() {
        return function;
    }

    public override string ToString() {
        if (isCounted) {
            return taskName + " (" + numCurrent + "/" + numNeeded + ")";
        } else {
            return taskName;
        }
    }
    
}
