// Stand-in for UnityEngine.RaycastHit2D (engine not available here).
namespace UnityEngine
{
    /// <summary>Result of a 2D query; converts to true when something was hit.</summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
