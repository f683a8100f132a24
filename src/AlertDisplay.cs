using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TMPro;

/// <summary>
/// Pop-up box for new tasks, task progress, picked up items and empty throw items. Alerts queue up
/// and each is shown for displayTime seconds, one after another.
/// </summary>
public class AlertDisplay : MonoBehaviour
{
    private static AlertDisplay _alertDisplay;
    public static AlertDisplay MyAlertDisplay
    {
        get
        {
            return _alertDisplay;
        }
    }

    public TextMeshProUGUI alertText; //text the current alert is written to
    public GameObject alertBox; //panel shown while an alert is up; the text's own object when left empty
    public float displayTime = 3f; //seconds each alert stays up
    public float timeBetweenAlerts = .25f; //seconds the box stays hidden between two alerts

    private Queue<string> alerts = new Queue<string>();
    private Coroutine displayCoroutine = null;

    private void Awake()
    {
        // A duplicate destroys its whole GameObject; MyAlertDisplay keeps pointing at the first
        // instance.
        if (_alertDisplay != null && _alertDisplay != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _alertDisplay = this;

        if (alertBox == null && alertText != null)
        {
            alertBox = alertText.gameObject;
        }
        // The box is hidden until the first alert arrives. It must not be this object, because
        // the display coroutine runs on it.
        if (alertBox != null && alertBox != this.gameObject)
        {
            alertBox.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Alerts added while this object was inactive are shown once it is active again.
        if (alerts.Count > 0 && displayCoroutine == null)
        {
            displayCoroutine = StartCoroutine(DisplayAlerts());
        }
    }

    private void OnDisable()
    {
        // Unity stops the coroutines of a disabled object, so the next OnEnable restarts the queue.
        displayCoroutine = null;
    }

    /// <summary>
    /// The text is taken now, so a counted task shows the count it had at this update.
    /// </summary>
    public void AddTaskAlert(Task task, bool isNew, bool isComplete)
    {
        if (isNew)
        {
            AddAlert("New task: " + task.ToString());
        }
        else if (isComplete)
        {
            AddAlert("Task complete: " + task.ToString());
        }
        else
        {
            AddAlert("Task updated: " + task.ToString());
        }
    }

    /// <summary>
    /// A merged stack passes the whole stack, so the amount shown is the total now held.
    /// </summary>
    public void AddItemAlert(InventoryItem item)
    {
        // Same en-US title case as the inventory screen, e.g. "wooden canteen" becomes "Wooden Canteen".
        TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
        AddAlert("Got " + myTI.ToTitleCase(item.Name) + " (" + item.Amount + ")");
    }

    public void ShowOutOfItemAlert(string item)
    {
        AddAlert("Out of " + item + "!");
    }

    private void AddAlert(string message)
    {
        alerts.Enqueue(message);

        if (displayCoroutine == null && gameObject.activeInHierarchy)
        {
            displayCoroutine = StartCoroutine(DisplayAlerts());
        }
    }

    private IEnumerator DisplayAlerts()
    {
        while (alerts.Count > 0)
        {
            string message = alerts.Dequeue();
            if (alertText != null)
            {
                alertText.text = message;
            }
            if (alertBox != null)
            {
                alertBox.SetActive(true);
            }

            // Scaled time, so an alert is not used up behind the pause menu.
            yield return new WaitForSeconds(displayTime);

            if (alertBox != null && alertBox != this.gameObject)
            {
                alertBox.SetActive(false);
            }
            yield return new WaitForSeconds(timeBetweenAlerts);
        }
        displayCoroutine = null;
    }
}
