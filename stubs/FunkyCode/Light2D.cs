// Stand-in for FunkyCode.Light2D of Smart Lighting 2D: keeps colour, size and mesh alpha; nothing is rendered (package not available here).
using System.Collections.Generic;
using UnityEngine;

namespace FunkyCode
{
    public class Light2D : MonoBehaviour
    {
        [System.Serializable]
        public class MeshMode
        {
            [Range(0, 1)]
            public float alpha = 0.5f;
        }

        /// <summary>The lights that are enabled on active objects.</summary>
        internal static readonly List<Light2D> List = new List<Light2D>();

        public Color color = new Color(0.5f, 0.5f, 0.5f, 1f);

        /// <summary>Radius of the light in world units; colliders within it are lit.</summary>
        public float size = 5f;

        public MeshMode meshMode = new MeshMode();

        private void OnEnable()
        {
            if (!List.Contains(this))
            {
                List.Add(this);
            }
        }

        private void OnDisable()
        {
            List.Remove(this);
        }
    }
}
