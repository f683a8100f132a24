// Stand-in for FMODUnity.RuntimeManager; there is no sound device, so events and buses only keep their state (FMOD not available here).
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        private static readonly Dictionary<string, float> eventLengths = new Dictionary<string, float>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.OnReset += Reset;
        }

        /// <summary>Host-side: seconds a one-shot event made by CreateInstance plays when its length was not set.</summary>
        public static float DefaultOneShotLength = 1f;

        /// <summary>Host-side: how long an event plays before it stops by itself (0 = loops until stopped).</summary>
        public static void SetEventLength(string path, float seconds)
        {
            eventLengths[path] = seconds;
        }

        /// <summary>Host-side: the path of every event started so far, oldest first.</summary>
        public static IReadOnlyList<string> StartedEvents
        {
            get { return EventStore.started; }
        }

        public static EventInstance CreateInstance(string path)
        {
            return EventStore.Create(path, LengthOf(path, DefaultOneShotLength));
        }

        public static EventInstance CreateInstance(EventReference eventReference)
        {
            return CreateInstance(eventReference.Path);
        }

        /// <summary>Plays an event once and frees it when it ends.</summary>
        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            EventInstance instance = CreateInstance(path);
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string path)
        {
            return new Bus(path);
        }

        private static void Reset()
        {
            eventLengths.Clear();
            DefaultOneShotLength = 1f;
        }

        internal static float LengthOf(string path, float fallback)
        {
            float seconds;
            return eventLengths.TryGetValue(path, out seconds) ? seconds : fallback;
        }
    }
}
