// Stand-in for Smart Lighting 2D's lightmap presets and day lighting settings (package not available here).
using UnityEngine;

namespace FunkyCode.LightingSettings
{
    [System.Serializable]
    public class LightmapPreset
    {
        /// <summary>Colour of the unlit parts of the scene.</summary>
        public Color darknessColor = new Color(0, 0, 0, 1);
    }

    [System.Serializable]
    public class LightmapPresetList
    {
        public LightmapPreset[] list = new LightmapPreset[] { new LightmapPreset() };
    }

    /// <summary>Shadows cast by daylight: their colour, length (height) and direction in degrees.</summary>
    [System.Serializable]
    public class DayLightingSettings
    {
        public Color ShadowColor = new Color(0, 0, 0, 0.5f);

        public float direction = 270;

        public float height = 1;
    }
}
