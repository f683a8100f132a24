// Stand-in for FMOD.Studio.EventInstance; there is no sound device, so it keeps each instance's state (FMOD not available here).
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    /// <summary>
    /// A handle to a playing event. A default handle, or one whose instance was released and has
    /// stopped, is invalid: its calls answer ERR_INVALID_HANDLE and it reports STOPPED.
    /// </summary>
    public struct EventInstance
    {
        internal int handle;

        internal EventInstance(int handle)
        {
            this.handle = handle;
        }

        public bool isValid()
        {
            return EventStore.Get(handle) != null;
        }

        /// <summary>Host-side: the event path the instance was created from, or null when invalid.</summary>
        public string path
        {
            get
            {
                EventStore.Instance instance = EventStore.Get(handle);
                return instance == null ? null : instance.path;
            }
        }

        public RESULT start()
        {
            EventStore.Instance instance = EventStore.Get(handle);
            if (instance == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            instance.state = PLAYBACK_STATE.PLAYING;
            instance.elapsed = 0f;
            EventStore.started.Add(instance.path);
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored here: the instance reports STOPPED at once, whereas FMOD with
        /// ALLOWFADEOUT keeps it in STOPPING until its fade-out ends.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            EventStore.Instance instance = EventStore.Get(handle);
            if (instance == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            instance.state = PLAYBACK_STATE.STOPPED;
            if (instance.released)
            {
                EventStore.Remove(handle);
            }
            return RESULT.OK;
        }

        /// <summary>Frees the instance once it stops (at once when it is not playing).</summary>
        public RESULT release()
        {
            EventStore.Instance instance = EventStore.Get(handle);
            if (instance == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            instance.released = true;
            if (instance.state == PLAYBACK_STATE.STOPPED)
            {
                EventStore.Remove(handle);
            }
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            EventStore.Instance instance = EventStore.Get(handle);
            if (instance == null)
            {
                state = PLAYBACK_STATE.STOPPED;
                return RESULT.ERR_INVALID_HANDLE;
            }
            state = instance.state;
            return RESULT.OK;
        }

        public RESULT getParameterByName(string name, out float value)
        {
            value = 0f;
            EventStore.Instance instance = EventStore.Get(handle);
            if (instance == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // A parameter name never set gives 0 and OK in this stub, where FMOD answers
            // ERR_EVENT_NOTFOUND for a name the event does not define.
            instance.parameters.TryGetValue(name, out value);
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            EventStore.Instance instance = EventStore.Get(handle);
            if (instance == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            // Any name is accepted and ignoreseekspeed is ignored here; FMOD rejects names the
            // event does not define.
            instance.parameters[name] = value;
            return RESULT.OK;
        }
    }

    /// <summary>The live event instances and what has been started, advanced once a frame.</summary>
    internal static class EventStore
    {
        internal sealed class Instance
        {
            public string path;
            public PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
            public bool released;
            public float length;
            public float elapsed;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        }

        private static readonly Dictionary<int, Instance> instances = new Dictionary<int, Instance>();
        private static int nextHandle = 1;
        internal static readonly List<string> started = new List<string>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterLateUpdate += Advance;
            EngineLoop.OnReset += Reset;
        }

        /// <summary>length is in seconds; 0 means the event loops until stopped.</summary>
        internal static EventInstance Create(string path, float length)
        {
            Instance instance = new Instance();
            instance.path = path;
            instance.length = length;
            int handle = nextHandle++;
            instances[handle] = instance;
            return new EventInstance(handle);
        }

        internal static Instance Get(int handle)
        {
            Instance instance;
            return instances.TryGetValue(handle, out instance) ? instance : null;
        }

        internal static void Remove(int handle)
        {
            instances.Remove(handle);
        }

        /// <summary>Events play in real time, so they finish while the game is paused too.</summary>
        private static void Advance()
        {
            float delta = Time.unscaledDeltaTime;
            List<int> finished = null;
            foreach (KeyValuePair<int, Instance> pair in instances)
            {
                Instance instance = pair.Value;
                if (instance.state != PLAYBACK_STATE.PLAYING || instance.length <= 0f)
                {
                    continue;
                }
                instance.elapsed += delta;
                if (instance.elapsed >= instance.length)
                {
                    instance.state = PLAYBACK_STATE.STOPPED;
                    if (instance.released)
                    {
                        if (finished == null)
                        {
                            finished = new List<int>();
                        }
                        finished.Add(pair.Key);
                    }
                }
            }
            if (finished != null)
            {
                foreach (int handle in finished)
                {
                    instances.Remove(handle);
                }
            }
        }

        private static void Reset()
        {
            instances.Clear();
            started.Clear();
            Bus.volumes.Clear();
        }
    }
}
