// Stand-in for UnityEngine.Renderer (engine not available here): enabled, bounds and visibility to the main camera.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Visibility is checked after each frame's LateUpdate; nothing is drawn.
    public class Renderer : Component
    {
        private static HashSet<Renderer> visibleLastFrame = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);

        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        // A copy made by Instantiate starts unseen and gets its own OnBecameVisible.
        [System.NonSerialized] private bool visible;

        public bool isVisible
        {
            get { return visible; }
            private set { visible = value; }
        }

        /// <summary>World-space box; a plain renderer is a point at its position.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterLateUpdate += UpdateVisibility;
            EngineLoop.OnReset += () => visibleLastFrame = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
        }

        private static void UpdateVisibility()
        {
            Camera camera = Camera.main;
            HashSet<Renderer> visibleNow = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
            if (camera != null)
            {
                Rect view = camera.WorldViewRect();
                foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
                {
                    if (renderer != null && renderer.enabledValue && renderer.gameObject.activeInHierarchy && Meets(renderer.bounds, view))
                    {
                        visibleNow.Add(renderer);
                    }
                }
            }
            List<Renderer> changed = new List<Renderer>();
            foreach (Renderer renderer in visibleNow)
            {
                if (!renderer.isVisible)
                {
                    renderer.isVisible = true;
                    changed.Add(renderer);
                }
            }
            foreach (Renderer renderer in visibleLastFrame)
            {
                if (!visibleNow.Contains(renderer) && renderer != null)
                {
                    renderer.isVisible = false;
                    changed.Add(renderer);
                }
            }
            visibleLastFrame = visibleNow;
            foreach (Renderer renderer in changed)
            {
                if (renderer != null && renderer.gameObject.activeInHierarchy)
                {
                    renderer.gameObject.SendMessage(renderer.isVisible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        /// <summary>
        /// Only the x and y extents are tested against the main camera's rectangle, with no depth
        /// or perspective; Unity culls bounds against the frustum of every camera, the editor's
        /// scene view included.
        /// </summary>
        private static bool Meets(Bounds bounds, Rect view)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            return max.x >= view.xMin && min.x <= view.xMax && max.y >= view.yMin && min.y <= view.yMax;
        }
    }
}
