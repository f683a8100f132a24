// Stand-in for UnityEngine.GameObject (engine not available here): components, tag, layer, active state, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeFlag = true;
        // Only meaningful on root objects: the scene the hierarchy belongs to.
        internal SceneData sceneData;
        // Set on the objects of a hierarchy being destroyed, so they count as inactive meanwhile.
        internal bool destroying;
        private string tagName = "Untagged";
        private int layerIndex;

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = false;
            foreach (Type t in components)
            {
                if (typeof(RectTransform).IsAssignableFrom(t))
                {
                    rect = true;
                }
            }
            Setup(name, rect);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        // Host-side: builds an object without running any lifecycle (used by Instantiate).
        internal GameObject(string name, bool rect, SceneData scene)
        {
            Setup(name, rect, scene);
        }

        private void Setup(string name, bool rect, SceneData scene = null)
        {
            this.name = name;
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.owner = this;
            components.Add(transformComponent);
            World.AddRoot(this, scene ?? World.activeScene);
        }

        public Transform transform
        {
            get
            {
                World.CheckAlive(this);
                return transformComponent;
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            set { tagName = value ?? "Untagged"; }
        }

        public int layer
        {
            get { return layerIndex; }
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                layerIndex = value;
            }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                Transform t = transformComponent;
                while (true)
                {
                    GameObject g = t.owner;
                    if (!g.activeFlag || g.destroying)
                    {
                        return false;
                    }
                    if (t.parentTransform == null)
                    {
                        return g.sceneData != null && !g.sceneData.isAssets;
                    }
                    t = t.parentTransform;
                }
            }
        }

        public void SetActive(bool value)
        {
            World.CheckAlive(this);
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            World.Refresh(this);
        }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            World.CheckAlive(this);
            return World.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            World.CheckAlive(this);
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            World.CheckAlive(this);
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            World.CheckAlive(this);
            return FindInChildren(this, type, includeInactive);
        }

        private static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return null;
            }
            foreach (Component c in go.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            foreach (Transform child in go.transformComponent.children)
            {
                Component found = FindInChildren(child.owner, type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            World.CheckAlive(this);
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transformComponent.children)
            {
                CollectInChildren(child.owner, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            World.CheckAlive(this);
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                if (!includeInactive && !t.owner.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.owner.components)
                {
                    if (!c.destroyed && c is T found)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            World.CheckAlive(this);
            bool received = Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            World.CheckAlive(this);
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        private static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool received = Messages.SendToObject(go, methodName, parameter);
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                if (!child.destroyed)
                {
                    received |= Broadcast(child.owner, methodName, parameter);
                }
            }
            return received;
        }

        // Finds an active object by name, or by path ("A/B", "/Root/Child") when the name holds '/'.
        public static GameObject Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Contains("/"))
            {
                bool fromRoot = name.StartsWith("/");
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject go in World.AllObjects(false))
                {
                    if (go.name != parts[0] || (fromRoot && go.transformComponent.parentTransform != null))
                    {
                        continue;
                    }
                    Transform t = go.transformComponent;
                    for (int i = 1; i < parts.Length && t != null; i++)
                    {
                        t = t.FindChild(parts[i]);
                    }
                    if (t != null && t.owner.activeInHierarchy)
                    {
                        return t.owner;
                    }
                }
                return null;
            }
            foreach (GameObject go in World.AllObjects(false))
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in World.AllObjects(false))
            {
                if (go.tagName == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in World.AllObjects(false))
            {
                if (go.tagName == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
