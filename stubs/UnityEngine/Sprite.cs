// Stand-in for UnityEngine.Sprite (engine not available here): an area of a texture with a pivot and pixels per unit.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Texture2D textureValue;
        private Rect rectValue;
        private Vector2 pivotValue;
        private float pixelsPerUnitValue = 100f;

        // For Resources.Load: the placeholder art is a 1x1 image with its pivot in the middle.
        private Sprite() : this(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            textureValue = texture;
            rectValue = rect;
            pivotValue = pivot;
            pixelsPerUnitValue = pixelsPerUnit;
        }

        /// <summary>pivot is normalized (0..1) within rect, as the engine takes it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite(texture, rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit);
        }

        public Texture2D texture
        {
            get { return textureValue; }
        }

        public Rect textureRect
        {
            get { return rectValue; }
        }

        public float pixelsPerUnit
        {
            get { return pixelsPerUnitValue; }
        }

        /// <summary>Local-space bounds in world units around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(rectValue.width / pixelsPerUnitValue, rectValue.height / pixelsPerUnitValue);
                Vector2 center = new Vector2((rectValue.width / 2f - pivotValue.x) / pixelsPerUnitValue,
                    (rectValue.height / 2f - pivotValue.y) / pixelsPerUnitValue);
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
    }
}
