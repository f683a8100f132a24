// Stand-in for Cinemachine.CinemachineVirtualCamera and the brain's choice of the live camera (Cinemachine not available here).
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// A shot the main camera can take. After each frame's LateUpdate the live virtual camera
    /// (enabled, on an active object, highest Priority; among equals the one enabled last) moves
    /// to its Follow target's x and y, and the main camera (Camera.main) takes its x and y, keeping
    /// its own z, and its lens's orthographic size. The cut is immediate (no blend).
    /// </summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        private static int activations;

        [SerializeField] private int m_Priority = 10;
        [SerializeField] private Transform m_Follow;
        private int activatedAt;

        public LensSettings m_Lens = LensSettings.Default;

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterLateUpdate += PlaceMainCamera;
            EngineLoop.OnReset += () => activations = 0;
        }

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        private void OnEnable()
        {
            activatedAt = ++activations;
        }

        private static void PlaceMainCamera()
        {
            CinemachineVirtualCamera live = null;
            foreach (CinemachineVirtualCamera vcam in Object.FindObjectsOfType<CinemachineVirtualCamera>())
            {
                if (vcam == null || !vcam.isActiveAndEnabled)
                {
                    continue;
                }
                if (live == null || vcam.m_Priority > live.m_Priority
                    || (vcam.m_Priority == live.m_Priority && vcam.activatedAt > live.activatedAt))
                {
                    live = vcam;
                }
            }
            Camera camera = Camera.main;
            if (live == null || camera == null)
            {
                return;
            }
            Transform shot = live.transform;
            if (live.m_Follow != null)
            {
                Vector3 target = live.m_Follow.position;
                shot.position = new Vector3(target.x, target.y, shot.position.z);
            }
            Vector3 place = shot.position;
            camera.transform.position = new Vector3(place.x, place.y, camera.transform.position.z);
            camera.orthographicSize = live.m_Lens.OrthographicSize;
        }
    }
}
