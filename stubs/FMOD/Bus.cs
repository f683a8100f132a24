// Stand-in for FMOD.Studio.Bus, a mixer bus whose volume is kept (FMOD not available here).
using System.Collections.Generic;

namespace FMOD.Studio
{
    public struct Bus
    {
        internal static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        private readonly string path;

        internal Bus(string path)
        {
            this.path = path;
        }

        public RESULT setVolume(float volume)
        {
            if (path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            volumes[path] = volume;
            return RESULT.OK;
        }

        /// <summary>A bus nobody has set plays at full volume (1).</summary>
        public RESULT getVolume(out float volume)
        {
            volume = 0f;
            if (path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (!volumes.TryGetValue(path, out volume))
            {
                volume = 1f;
            }
            return RESULT.OK;
        }
    }
}
