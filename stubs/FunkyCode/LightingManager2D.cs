// Stand-in for FunkyCode.LightingManager2D and LightingCameras of Smart Lighting 2D (package not available here).
using System.Collections.Generic;
using UnityEngine;

namespace FunkyCode
{
    /// <summary>The cameras lighting is drawn for; a null entry stands for the main camera.</summary>
    [System.Serializable]
    public class LightingCameras
    {
        // One main-camera entry by default.
        public List<Camera> list = new List<Camera> { null };

        public int Length
        {
            get { return list.Count; }
        }

        public Camera Get(int id)
        {
            Camera camera = list[id];
            return camera != null ? camera : Camera.main;
        }
    }

    public class LightingManager2D : MonoBehaviour
    {
        private static LightingManager2D instance;

        public LightingCameras cameras = new LightingCameras();

        /// <summary>The scene's manager, made on a new "Lighting Manager 2D" object when there is none.</summary>
        public static LightingManager2D Get()
        {
            if (instance != null)
            {
                return instance;
            }
            instance = FindObjectOfType<LightingManager2D>();
            if (instance == null)
            {
                instance = new GameObject("Lighting Manager 2D").AddComponent<LightingManager2D>();
            }
            return instance;
        }

        public Camera GetCamera(int id)
        {
            return cameras.Get(id);
        }
    }
}
