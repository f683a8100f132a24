// Stand-in for FunkyCode.Lighting2D and its Profile, the settings of Smart Lighting 2D (package not available here).
using FunkyCode.LightingSettings;
using UnityEngine;

namespace FunkyCode
{
    [System.Serializable]
    public class Profile
    {
        public LightmapPresetList lightmapPresets = new LightmapPresetList();
        public DayLightingSettings dayLightingSettings = new DayLightingSettings();
    }

    public static class Lighting2D
    {
        private static Profile profile;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.OnReset += () => profile = null;
        }

        /// <summary>The active profile; a default one (one lightmap preset) is made on first use. Host-side: settable.</summary>
        public static Profile Profile
        {
            get
            {
                if (profile == null)
                {
                    profile = new Profile();
                }
                return profile;
            }
            set
            {
                profile = value;
            }
        }

        public static DayLightingSettings DayLightingSettings
        {
            get { return Profile.dayLightingSettings; }
        }
    }
}
