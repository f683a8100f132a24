// Stand-in for FMODUnity.RuntimeManager; there is no sound device, so events and buses only keep their state (FMOD not available here).
using System.Collections.Generic;
using FMOD.Studio;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        // Seconds a one-shot event made by CreateInstance plays before it stops by itself.
        private const float DefaultOneShotLength = 1f;

        /// <summary>Host-side: the path of every event started so far, oldest first.</summary>
        public static IReadOnlyList<string> StartedEvents
        {
            get { return EventStore.started; }
        }

        public static EventInstance CreateInstance(string path)
        {
            return EventStore.Create(path, DefaultOneShotLength);
        }

        public static Bus GetBus(string path)
        {
            return new Bus(path);
        }
    }
}
