// Stand-in for UnityEngine.Rigidbody2D (engine not available here).
namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    /// <summary>
    /// A body moved by Physics2D each fixed step: dynamic bodies take gravity, forces and drag,
    /// kinematic bodies move only by their velocity or MovePosition, static bodies stay put.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        private Vector2 pendingForce;
        private bool hasMoveTarget;
        private Vector2 moveTarget;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Force is applied over the next fixed step; Impulse changes velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / Mathf.Max(mass, 0.0001f);
            }
            else
            {
                pendingForce += force;
            }
        }

        /// <summary>The body is at this position after the next fixed step.</summary>
        public void MovePosition(Vector2 target)
        {
            hasMoveTarget = true;
            moveTarget = target;
        }

        /// <summary>One fixed step of this body.</summary>
        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static)
            {
                velocity = Vector2.zero;
                pendingForce = Vector2.zero;
                hasMoveTarget = false;
                return;
            }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + pendingForce / Mathf.Max(mass, 0.0001f)) * dt;
                velocity *= 1f / (1f + dt * drag);
            }
            pendingForce = Vector2.zero;
            if (hasMoveTarget)
            {
                hasMoveTarget = false;
                position = moveTarget;
            }
            else if (velocity != Vector2.zero)
            {
                position = position + velocity * dt;
            }
        }
    }
}
