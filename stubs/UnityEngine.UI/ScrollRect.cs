// Stand-in for UnityEngine.UI.ScrollRect (engine not available here): content and scroll positions, no dragging.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float verticalPosition = 1f;
        private float horizontalPosition;

        public RectTransform content;
        public Scrollbar verticalScrollbar;
        public Scrollbar horizontalScrollbar;

        /// <summary>1 is the top, 0 the bottom; an assigned scrollbar follows.</summary>
        public float verticalNormalizedPosition
        {
            get { return verticalPosition; }
            set
            {
                verticalPosition = Mathf.Clamp01(value);
                if (verticalScrollbar != null)
                {
                    verticalScrollbar.value = verticalPosition;
                }
            }
        }

        /// <summary>0 is the left, 1 the right; an assigned scrollbar follows.</summary>
        public float horizontalNormalizedPosition
        {
            get { return horizontalPosition; }
            set
            {
                horizontalPosition = Mathf.Clamp01(value);
                if (horizontalScrollbar != null)
                {
                    horizontalScrollbar.value = horizontalPosition;
                }
            }
        }
    }
}
