// Stand-in for UnityEngine.BoxCollider2D (engine not available here).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Shape2D GetShape()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 extents = new Vector2(Mathf.Abs(size.x * scale.x) / 2f, Mathf.Abs(size.y * scale.y) / 2f);
            return Shape2D.Box(WorldCenter(), extents);
        }
    }
}
