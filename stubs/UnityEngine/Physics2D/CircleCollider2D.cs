// Stand-in for UnityEngine.CircleCollider2D (engine not available here).
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape2D GetShape()
        {
            Vector3 scale = transform.lossyScale;
            float worldRadius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return Shape2D.Circle(WorldCenter(), worldRadius);
        }
    }
}
