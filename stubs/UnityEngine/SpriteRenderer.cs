// Stand-in for UnityEngine.SpriteRenderer (engine not available here): sprite, colour, size and flipX; nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        private Sprite spriteValue;

        public Color color = Color.white;
        public bool flipX;

        /// <summary>Drawn size in local units; assigning a sprite sets it to the sprite's size.</summary>
        public Vector2 size;

        public Sprite sprite
        {
            get { return spriteValue; }
            set
            {
                spriteValue = value;
                if (value != null)
                {
                    Vector3 spriteSize = value.bounds.size;
                    size = new Vector2(spriteSize.x, spriteSize.y);
                }
            }
        }

        /// <summary>The drawn area scaled by the transform, around the object's position.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position;
                if (spriteValue != null)
                {
                    Vector3 offset = spriteValue.bounds.center;
                    center += new Vector3(offset.x * scale.x * (flipX ? -1f : 1f), offset.y * scale.y, 0f);
                }
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f));
            }
        }
    }
}
