/*
 * Runs a countdown that shows minutes and seconds in a text field and, when it reaches zero or is
 * stopped, hides the timer object and relays a storypoint event through the messenger. startTimer
 * sets the duration and event name; the event is relayed at most once per start because it is
 * cleared afterward.
 */
using static StorypointMessenger;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    // how long the timer should run
    public float timeRemaining;
    public bool timerIsRunning;
    public Text timeText;
    public GameObject timerObject;
    //storypoints event thrown when the timer ends
    public string eventOnComplete;

    private void Start()
    {
        timerObject.SetActive(false);
    }

    public void startTimer(float totalTime, string e)
    {
        timerObject.SetActive(true);
        timeRemaining = totalTime;
        eventOnComplete = e;
        timerIsRunning = true;
    }

    public void stopTimer()
    {
        onTimerComplete();
    }

    public void stopTimerWithoutEventTrigger()
    {
        onTimerCompleteWithoutTrigger();
    }

    /// <summary>
    /// Same reset as onTimerComplete but keeps eventOnComplete, so a later onTimerComplete call
    /// would still relay it.
    /// </summary>
    public void onTimerCompleteWithoutTrigger()
    {
        timerIsRunning = false;
        timeRemaining = 0;
        timerObject.SetActive(false);
    }

    public void onTimerComplete()
    {
        timerIsRunning = false;
        timeRemaining = 0;
        timerObject.SetActive(false);
        if (eventOnComplete != null)
        {
            Messenger.RelayMessage(eventOnComplete);
        }
        eventOnComplete = null;
    }

    void Update()
    {
        if (timerIsRunning)
        {
            if (timeRemaining > 0)
            {
                timeRemaining -= Time.deltaTime;
                DisplayTime(timeRemaining);
            }
            else
            {
                timeRemaining = 0;
                timerIsRunning = false;
                onTimerComplete();
            }
        }
    }

    void DisplayTime(float timeToDisplay)
    {
        // Adding one second rounds the display up: 59.3 remaining shows 01:00, and 0.4 shows
        // 00:01.
        timeToDisplay += 1;

        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);
        timeText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
