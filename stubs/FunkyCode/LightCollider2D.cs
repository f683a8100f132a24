// Stand-in for FunkyCode.LightCollider2D of Smart Lighting 2D: reports lights touching it, nothing is rendered (package not available here).
using System.Collections.Generic;
using FunkyCode.EventHandling;
using UnityEngine;

namespace FunkyCode
{
    /// <summary>
    /// A light touches the collider while the collider's position lies within the light's size.
    /// After every frame's LateUpdate the collider sends OnCollisionEnter to its events for each light
    /// that began touching it and OnCollisionExit for each that stopped (or was switched off).
    /// </summary>
    public class LightCollider2D : MonoBehaviour
    {
        private static readonly List<LightCollider2D> active = new List<LightCollider2D>();

        private readonly List<CollisionEvent2D> events = new List<CollisionEvent2D>();
        private readonly List<Light2D> touching = new List<Light2D>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.AfterLateUpdate += CheckAll;
            EngineLoop.OnReset += Reset;
        }

        public void AddEvent(CollisionEvent2D collisionEvent)
        {
            events.Add(collisionEvent);
        }

        public void RemoveEvent(CollisionEvent2D collisionEvent)
        {
            events.Remove(collisionEvent);
        }

        private void OnEnable()
        {
            if (!active.Contains(this))
            {
                active.Add(this);
            }
        }

        private void OnDisable()
        {
            active.Remove(this);
            touching.Clear();
        }

        private static void CheckAll()
        {
            foreach (LightCollider2D collider in active.ToArray())
            {
                collider.Check();
            }
        }

        private void Check()
        {
            Vector2 position = transform.position;
            List<Light2D> now = new List<Light2D>();
            foreach (Light2D light in Light2D.List)
            {
                if (Vector2.Distance(light.transform.position, position) <= light.size)
                {
                    now.Add(light);
                }
            }

            foreach (Light2D light in touching.ToArray())
            {
                if (!now.Contains(light))
                {
                    touching.Remove(light);
                    Send(new LightCollision2D(light, LightCollision2D.State.OnCollisionExit));
                }
            }
            foreach (Light2D light in now)
            {
                if (!touching.Contains(light))
                {
                    touching.Add(light);
                    Send(new LightCollision2D(light, LightCollision2D.State.OnCollisionEnter));
                }
            }
        }

        private void Send(LightCollision2D collision)
        {
            foreach (CollisionEvent2D collisionEvent in events.ToArray())
            {
                collisionEvent(collision);
            }
        }

        private static void Reset()
        {
            active.Clear();
            Light2D.List.Clear();
        }
    }
}
