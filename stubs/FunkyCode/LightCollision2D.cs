// Stand-in for Smart Lighting 2D's LightCollision2D and CollisionEvent2D (package not available here).
namespace FunkyCode.EventHandling
{
    public delegate void CollisionEvent2D(LightCollision2D collision);

    /// <summary>Sent to a LightCollider2D's events when a light starts or stops touching it.</summary>
    public struct LightCollision2D
    {
        public enum State
        {
            OnCollisionEnter,
            OnCollisionExit
        }

        public Light2D light;
        public State state;

        public LightCollision2D(Light2D light, State state)
        {
            this.light = light;
            this.state = state;
        }
    }
}
