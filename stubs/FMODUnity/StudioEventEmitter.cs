// Stand-in for FMODUnity.StudioEventEmitter: plays its event while its GameObject is active (FMOD not available here).
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;

        private EventInstance instance;
        private readonly Dictionary<string, float> cachedParams = new Dictionary<string, float>();

        public EventInstance EventInstance
        {
            get { return instance; }
        }

        private void OnEnable()
        {
            Play();
        }

        // Covers an emitter whose event was set after it was enabled.
        private void Start()
        {
            if (!IsPlaying())
            {
                Play();
            }
        }

        private void OnDisable()
        {
            Stop();
        }

        private void OnDestroy()
        {
            Stop();
        }

        /// <summary>Starts the event from the beginning with the parameters set so far; emitter events loop until stopped.</summary>
        public void Play()
        {
            if (EventReference.IsNull)
            {
                return;
            }
            if (instance.isValid())
            {
                instance.stop(STOP_MODE.IMMEDIATE);
                instance.release();
            }
            instance = EventStore.Create(EventReference.Path, 0f);
            foreach (KeyValuePair<string, float> param in cachedParams)
            {
                instance.setParameterByName(param.Key, param.Value);
            }
            instance.start();
        }

        public void Stop()
        {
            if (instance.isValid())
            {
                instance.stop(STOP_MODE.ALLOWFADEOUT);
                instance.release();
            }
            instance = default(EventInstance);
        }

        public bool IsPlaying()
        {
            PLAYBACK_STATE state;
            instance.getPlaybackState(out state);
            return state != PLAYBACK_STATE.STOPPED;
        }

        /// <summary>Sets a parameter on the playing instance and keeps it for the next Play.</summary>
        public void SetParameter(string name, float value, bool ignoreseekspeed = false)
        {
            cachedParams[name] = value;
            instance.setParameterByName(name, value, ignoreseekspeed);
        }
    }
}
