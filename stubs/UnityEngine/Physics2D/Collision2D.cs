// Stand-in for UnityEngine.Collision2D and ContactPoint2D (engine not available here).
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float separation { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>What OnCollisionEnter2D/Stay2D/Exit2D receive: the other collider and its object.</summary>
    public class Collision2D
    {
        internal ContactPoint2D[] contactList = new ContactPoint2D[0];

        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }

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

        public Transform transform
        {
            get
            {
                GameObject other = gameObject;
                return other != null ? other.transform : null;
            }
        }

        public ContactPoint2D[] contacts
        {
            get { return contactList; }
        }

        public int contactCount
        {
            get { return contactList.Length; }
        }

        public ContactPoint2D GetContact(int index)
        {
            return contactList[index];
        }
    }
}
