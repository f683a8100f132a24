using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

// Manages both the primary and other missic events
public class MusicManager : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Object setup
    // ------------------------------------------------------------------------

    private static MusicManager _musicManager;
    /// <summary>
    /// Set by the first instance to wake; it stays null until that happens.
    /// </summary>
    public static MusicManager MyMusicManager
    {
        get
        {
            return _musicManager;
        }
    }

    private void Awake()
    {
        // Keeps a single instance; a duplicate destroys its whole GameObject, not just this
        // component.
        if (_musicManager != null && _musicManager != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _musicManager = this;
        }
    }

    private void Start()
    {
        // Calling any music method before Start would use this list while it is still null.
        currentPlayingEvents = new List<GameObject>();
        waitingMusic = null;
    }

    // ------------------------------------------------------------------------
    // Primary Music Event
    // ------------------------------------------------------------------------


    public StudioEventEmitter musicPlayer;

    public void PlayBattleMusic()
    {
        float value;
        // The value is read first so the parameter is set only when it changes.
        musicPlayer.EventInstance.getParameterByName("ThreatLevel", out value);
        if (value != 1)
        {
            musicPlayer.SetParameter("ThreatLevel", 1);
        }
    }
    public void StopBattleMusic()
    {
        float value;
        musicPlayer.EventInstance.getParameterByName("ThreatLevel", out value);
        if (value != 0)
        {
            musicPlayer.SetParameter("ThreatLevel", 0);
        }
    }
    public void SoftenMusic()
    {
        musicPlayer.SetParameter("Pause", 1);
    }
    public void MusicFullVolume()
    {
        musicPlayer.SetParameter("Pause", 0);
    }

    public void TriggerMainMusicParameter(string trigger, float value)
    {
        musicPlayer.SetParameter(trigger, value);
    }

    // Stops the main music event
    public void StopMainMusic()
    {
        // The main track is stopped by deactivating the emitter's GameObject, so the emitter's own
        // enable and disable handling does the stop.
        musicPlayer.gameObject.SetActive(false);
    }

    // Starts or restarts the main music event
    public void StartMainMusic()
    {
        // If we're restarting the main music event, stop all other events
        foreach (GameObject obj in currentPlayingEvents)
        {
            obj.SetActive(false);
        }
        currentPlayingEvents.Clear();
        // A pending delayed restart is cancelled so it cannot restart the main track a second time
        // later.
        StopWaitingMusic();

        musicPlayer.gameObject.SetActive(true);
    }

    // Make main music wait a certain amount of time before coming back on
    public void WaitAndStartMainMusic(float time)
    {        
        // Only one handle is kept, so a pending restart is cancelled before the new one starts.
        StopWaitingMusic();
        waitingMusic = StartCoroutine(StartMusicAfterTime(time));
    }
    private IEnumerator StartMusicAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        // A restart here also stops any other music event that started during the wait.
        StartMainMusic();       
    }

    // Prevents main music event from randomly turning on after other music has taken priority and it's on a delay timer
    private void StopWaitingMusic()
    {
        if (waitingMusic != null)
        {
            StopCoroutine(waitingMusic);
            waitingMusic = null;
        }
    }


    // ------------------------------------------------------------------------
    // Other music events
    // ------------------------------------------------------------------------

    // Current music events playing
    private List<GameObject> currentPlayingEvents;

    // Coroutine carrying MainMusic start
    private Coroutine waitingMusic;

    // Plays a different music event
    public void PlayOtherMusicEvent(GameObject musicEvent)
    {
        print("playing other music");
        // Only one other event is kept playing at a time; starting one clears the previous ones
        // and the main track.
        StopMainMusic();
        StopWaitingMusic();
        // Turn off other old events on the playing stack
        foreach (GameObject obj in currentPlayingEvents)
        {
            obj.SetActive(false);
        }
        currentPlayingEvents.Clear();        

        // Start the new event on the playing stack
        musicEvent.SetActive(true);
        currentPlayingEvents.Add(musicEvent);
    }

    // Stops a music event and returns to main music
    public void StopOtherMusicEvent(GameObject musicEvent, bool startMainMusic)
    {
        print("stopping other music");
        // The event stays in currentPlayingEvents until the next StartMainMusic or
        // PlayOtherMusicEvent clears it.
        musicEvent.SetActive(false);        
        if (startMainMusic)
        {
            StartMainMusic();
        }              
    }

    public void TriggerOtherMusicEvent(GameObject musicEvent, string trigger, float value)
    {
        // Objects without an emitter are skipped without error.
        StudioEventEmitter emitter = musicEvent.GetComponent<StudioEventEmitter>();
        if (emitter != null)
        {
            emitter.SetParameter(trigger, value);
        }
    }
}
