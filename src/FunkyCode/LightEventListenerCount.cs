/*
 * Keeps a list of the lights currently colliding with the sibling LightCollider2D, adding a light
 * on collision enter and removing it on exit; the list is cleared each time the component is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

using FunkyCode.EventHandling;

namespace FunkyCode
{
    [ExecuteInEditMode]
    public class LightEventListenerCount : MonoBehaviour
    {
        [SerializeField]
        public List<FunkyCode.Light2D> lights = new List<FunkyCode.Light2D>();

        private LightCollider2D lightCollider;

        void OnEnable()
        {
            lights.Clear();

            lightCollider = GetComponent<LightCollider2D>();
            lightCollider?.AddEvent(new CollisionEvent2D(CollisionEvent));
        }

        void OnDisable()
        {
            lightCollider?.RemoveEvent(new CollisionEvent2D(CollisionEvent));
        }

        void CollisionEvent(LightCollision2D collision)
        {
            switch (collision.state)
            {
                case LightCollision2D.State.OnCollisionEnter:
                    // A light that enters twice without exiting is added twice, and Remove takes
                    // out only one entry.
                    lights.Add(collision.light);
                    break;

                case LightCollision2D.State.OnCollisionExit:
                    lights.Remove(collision.light);
                    break;
            }
        }
    }
}
