// Stand-in for UnityEngine.Collision2D (engine not available here).
namespace UnityEngine
{
    /// <summary>What OnCollisionEnter2D/Stay2D/Exit2D receive: the other collider and its object.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }

        /// <summary>The other body's object, or the other collider's when it has no body.</summary>
        public GameObject gameObject
        {
            get
            {
                if (rigidbody != null)
                {
                    return rigidbody.gameObject;
                }
                return collider != null ? collider.gameObject : null;
            }
        }
    }
}
