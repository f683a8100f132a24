/*
 * Each frame blends a sibling Light2D's color between two colors and sets its mesh alpha to half
 * the blended alpha.
 */
using UnityEngine;

namespace FunkyCode {
    public class LightBlink : MonoBehaviour
    {
        public Color primaryColor = Color.white;
        public Color secondaryColor = Color.black;

        private Light2D lightingSource;

        void Start()
        {
            lightingSource = GetComponent<Light2D>();
        }

        void Update()
        {
            // |cos| of unscaled real time repeats every π seconds: at t=0 it is 1, giving
            // secondaryColor, and at t≈1.57 it is 0, giving primaryColor.
            float wave = Mathf.Cos(Time.realtimeSinceStartup);
            Color color = Color.Lerp(primaryColor, secondaryColor, Mathf.Abs(wave));

            lightingSource.color = color;
            lightingSource.meshMode.alpha = color.a * 0.5F;
        }
    }
}
