// Stand-in for UnityEngine.Collider2D (engine not available here).
namespace UnityEngine
{
    /// <summary>
    /// Base of the 2D colliders. Shapes are axis-aligned: the transform's position and scale are
    /// applied, its rotation is not.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>World-space shape for the physics step and queries.</summary>
        internal abstract Shape2D GetShape();

        internal Vector2 WorldCenter()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 position = transform.position;
            return new Vector2(position.x + offset.x * scale.x, position.y + offset.y * scale.y);
        }
    }
}
