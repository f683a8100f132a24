/*
 * Plays one-shot FMOD events by name under event:/SoundEffects/ through one instance that Awake
 * stores in a static accessor, destroying any later duplicate object.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class SoundEffectsPlayer : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Object setup
    // ------------------------------------------------------------------------
    private static SoundEffectsPlayer _soundEffectsPlayer;
    public static SoundEffectsPlayer MySoundEffectsPlayer
    {
        get
        {
            return _soundEffectsPlayer;
        }
    }

    private FMOD.Studio.EventInstance event1;
    private FMOD.Studio.EventInstance event2;

    private void Awake()
    {
        if (_soundEffectsPlayer != null && _soundEffectsPlayer != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _soundEffectsPlayer = this;
        }        
    }

    public void PlayGlobalSoundEffect(string soundEffect)
    {        
        PLAYBACK_STATE state;
        // Only the first slot's state is checked: if it has stopped, the new sound reuses it;
        // otherwise the sound goes into event2, whatever event2 is doing.
        event1.getPlaybackState(out state);
        if (state == PLAYBACK_STATE.STOPPED)
        {
            event1 = RuntimeManager.CreateInstance("event:/SoundEffects/" + soundEffect);
            event1.start();
            // Release lets FMOD free the instance once it finishes, while it still plays to the
            // end.
            event1.release();
        }
        else
        {
            event2 = RuntimeManager.CreateInstance("event:/SoundEffects/" + soundEffect);
            event2.start();
            event2.release();
        }
    }

    
}
