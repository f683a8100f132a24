// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        // Lifecycle state kept by the frame loop (World): Awake called, OnEnable called (and not yet OnDisable), Start called.
        internal bool awoken;
        internal bool enabledActive;
        internal bool started;

        // Host-side: whether the component counts as enabled; Behaviour answers its enabled flag.
        internal virtual bool EnabledFlag
        {
            get { return true; }
        }

        public GameObject gameObject
        {
            get
            {
                World.CheckAlive(this);
                return owner;
            }
        }

        public Transform transform
        {
            get
            {
                World.CheckAlive(this);
                return owner.transformComponent;
            }
        }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>(false);
        }

        public void BroadcastMessage(string methodName)
        {
            gameObject.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            gameObject.BroadcastMessage(methodName, parameter, options);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;

        internal override bool EnabledFlag
        {
            get { return enabledValue; }
        }

        // Changing enabled calls OnEnable/OnDisable when the object is active in the hierarchy.
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (!destroyed && owner != null)
                {
                    World.RefreshComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !destroyed && enabledValue && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Coroutines running on this behaviour; they stop when its object is deactivated or destroyed.
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Only the IEnumerator overload exists here, unlike Unity, which also starts coroutines by
        /// method name and offers StopAllCoroutines.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(routine);
            }
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
