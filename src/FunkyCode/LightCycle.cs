/*
 * Drives global day and night lighting from a normalized time value every LateUpdate, also in edit
 * mode. Curves in the day properties give shadow height and alpha, the time also rotates the
 * shadow direction, and each night gradient sets the darkness color of the lightmap preset at the
 * same index.
 */
using UnityEngine;

using FunkyCode.LightingSettings;

namespace FunkyCode {
    [System.Serializable]
    public class LightCycleBuffer {
        public Gradient gradient = new Gradient();
    }

    [System.Serializable]
    public class LightDayProperties
    {
        [Range(0, 360)]
        public float shadowOffset;

        public AnimationCurve shadowHeight = new AnimationCurve();
        public AnimationCurve shadowAlpha = new AnimationCurve();
    }

    [ExecuteInEditMode]
    public class LightCycle : MonoBehaviour
    {
        [Range(0, 1)]
        public float time = 0;
        public void SetTime(float setTime)
        {
            time = setTime;
        }

        public LightDayProperties dayProperties = new LightDayProperties();
        public LightCycleBuffer[] nightProperties = new LightCycleBuffer[1];

        void LateUpdate()
        {
            LightmapPresetList presets = Lighting2D.Profile.lightmapPresets;

            if (presets == null)
            { 
                return; 
            }

            // Time 0.5 maps to 180 degrees; the shadow offset is added afterward, so the direction
            // can exceed 360.
            float time360 = time * 360;

            float height = dayProperties.shadowHeight.Evaluate(time);
            float shadowAlpha = dayProperties.shadowAlpha.Evaluate(time);

            // Height is floored at 0.01 so a curve that dips to zero or below still yields a small
            // positive shadow height.
            if(height < 0.01F)
            {
                height = 0.01F;
            }

            if (shadowAlpha < 0)
            {
                shadowAlpha = 0;
            }

            Lighting2D.DayLightingSettings.height = height;
            Lighting2D.DayLightingSettings.ShadowColor.a = shadowAlpha;
            Lighting2D.DayLightingSettings.direction = time360 + dayProperties.shadowOffset;

            for (int i = 0; i < nightProperties.Length; i ++) 
            { 
                // Gradients beyond the number of presets are ignored, while null entries are
                // skipped without ending the loop.
                if(i >= presets.list.Length)
                { 
                    return;
                }

                LightCycleBuffer properties = nightProperties[i];

                if(properties == null)
                { 
                    continue; 
                }

                Color color = properties.gradient.Evaluate(time);

                presets.list[i].darknessColor = color;
            }
        }
    }
}
