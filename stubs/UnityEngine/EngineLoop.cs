// Stand-in for Unity's player loop (engine not available here): the host drives frames; lifecycle messages in Unity's order.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Host-side: the frame loop the host drives (not Unity API).
    public static class EngineLoop
    {
        public static bool QuitRequested { get; internal set; }

        public static event Action OnReset;
        public static event Action BeforeUpdate;
        public static event Action AfterFixedUpdate;
        public static event Action AfterLateUpdate;

        // Destroys every object at once (no messages), clears scenes, time, coroutines and the PlayerPrefs cache, then raises OnReset.
        public static void Reset()
        {
            World.Reset();
            Coroutines.Reset();
            Time.Reset();
            SceneManager.ResetState();
            PlayerPrefs.ResetCache();
            Cursor.ResetState();
            QuitRequested = false;
            OnReset?.Invoke();
        }

        // One frame: fixed steps, BeforeUpdate, Start, Update, coroutines, LateUpdate, AfterLateUpdate, end of frame.
        public static void Frame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            SceneManager.ProcessRequestedLoad();
            World.RunStarts();
            while (Time.NextFixedStep())
            {
                World.RunStarts();
                World.Dispatch(World.Phase.FixedUpdate);
                AfterFixedUpdate?.Invoke();
                Coroutines.ResumeFixed();
                Time.EndFixedStep();
            }
            BeforeUpdate?.Invoke();
            World.RunStarts();
            World.Dispatch(World.Phase.Update);
            Coroutines.ResumeFrame();
            World.Dispatch(World.Phase.LateUpdate);
            AfterLateUpdate?.Invoke();
            World.ProcessDestroys();
            Coroutines.ResumeEndOfFrame();
            World.ProcessDestroys();
            SceneManager.ProcessEndOfFrame();
            World.Compact();
        }

        // Runs frames of deltaTime until `seconds` of unscaled time have passed.
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            if (deltaTime <= 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(deltaTime));
            }
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        // Host-side: builds objects with Awake/OnEnable held back until `build` returns, as a scene load does,
        // so fields can be wired first. Objects then wake in hierarchy order.
        public static void Build(Action build)
        {
            World.suspendDepth++;
            try
            {
                build();
            }
            finally
            {
                World.suspendDepth--;
            }
            if (World.suspendDepth == 0)
            {
                World.RefreshAll();
            }
        }

        // Host-side: a prefab root outside every scene (no lifecycle, not found by Find, kept across scene loads).
        // Children parented under it join it; Instantiate makes live copies.
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, false, World.assetScene);
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }
    }

    // Host-side: a loaded scene's data (Scene is a handle to it).
    internal sealed class SceneData
    {
        private static int nextHandle;

        internal readonly string name;
        internal readonly int handle = ++nextHandle;
        internal readonly bool isAssets;
        internal bool isLoaded = true;
        internal readonly List<Transform> roots = new List<Transform>();

        internal SceneData(string name, bool isAssets = false)
        {
            this.name = name;
            this.isAssets = isAssets;
        }
    }

    // Host-side: the object registry and lifecycle behind EngineLoop.
    internal static class World
    {
        internal enum Phase
        {
            FixedUpdate,
            Update,
            LateUpdate
        }

        private sealed class Lifecycle
        {
            internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;
        }

        internal static SceneData activeScene = new SceneData("");
        internal static SceneData assetScene = new SceneData("", true);
        internal static readonly List<SceneData> loadedScenes = new List<SceneData> { activeScene };
        internal static int suspendDepth;

        private static readonly List<Component> allComponents = new List<Component>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<Type, Lifecycle> lifecycles = new Dictionary<Type, Lifecycle>();

        internal static void Reset()
        {
            List<SceneData> scenes = new List<SceneData>(loadedScenes) { assetScene };
            foreach (SceneData scene in scenes)
            {
                foreach (Transform root in scene.roots)
                {
                    List<GameObject> tree = new List<GameObject>();
                    CollectTree(root.owner, tree);
                    foreach (GameObject go in tree)
                    {
                        go.destroyed = true;
                        foreach (Component c in go.components)
                        {
                            c.destroyed = true;
                        }
                    }
                }
                scene.roots.Clear();
                scene.isLoaded = false;
            }
            activeScene = new SceneData("");
            assetScene = new SceneData("", true);
            loadedScenes.Clear();
            loadedScenes.Add(activeScene);
            allComponents.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            suspendDepth = 0;
        }

        internal static void CheckAlive(Object o)
        {
            if (o.destroyed)
            {
                throw new MissingReferenceException("The object of type '" + o.GetType().Name
                    + "' has been destroyed but you are still trying to access it.");
            }
        }

        // ---- hierarchy ----

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            scene.roots.Add(go.transformComponent);
        }

        internal static SceneData SceneOf(Transform t)
        {
            return t.root.owner.sceneData;
        }

        internal static List<Transform> Siblings(Transform t)
        {
            return t.parentTransform != null ? t.parentTransform.children : SceneOf(t).roots;
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (p != null && p.destroyed)
            {
                p = null;
            }
            if (p == t.parentTransform)
            {
                return;
            }
            if (p != null && p.IsChildOf(t))
            {
                Debug.LogError("Cannot set the parent of " + t.name + " to itself or one of its children.");
                return;
            }
            Vector3 worldPosition = t.position;
            Quaternion worldRotation = t.rotation;
            Vector3 worldScale = t.lossyScale;
            SceneData scene = SceneOf(t);
            Siblings(t).Remove(t);
            t.parentTransform = p;
            if (p != null)
            {
                p.children.Add(t);
            }
            else
            {
                t.owner.sceneData = scene;
                scene.roots.Add(t);
            }
            if (worldPositionStays)
            {
                t.position = worldPosition;
                t.rotation = worldRotation;
                Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
                t.localScaleValue = new Vector3(
                    parentScale.x != 0f ? worldScale.x / parentScale.x : 0f,
                    parentScale.y != 0f ? worldScale.y / parentScale.y : 0f,
                    parentScale.z != 0f ? worldScale.z / parentScale.z : 0f);
            }
            Refresh(t.owner);
        }

        // Turns the object's Transform into a RectTransform in place (AddComponent<RectTransform>).
        private static RectTransform MakeRectTransform(GameObject go)
        {
            Transform old = go.transformComponent;
            RectTransform rect = new RectTransform();
            rect.owner = go;
            rect.CopyPlacementFrom(old);
            List<Transform> siblings = Siblings(old);
            siblings[siblings.IndexOf(old)] = rect;
            rect.parentTransform = old.parentTransform;
            foreach (Transform child in old.children)
            {
                child.parentTransform = rect;
                rect.children.Add(child);
            }
            old.children.Clear();
            old.destroyed = true;
            go.components[go.components.IndexOf(old)] = rect;
            go.transformComponent = rect;
            return rect;
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transformComponent.children)
            {
                CollectTree(child.owner, into);
            }
        }

        // Every object of the loaded scenes, in hierarchy order.
        internal static List<GameObject> AllObjects(bool includeAssets)
        {
            List<GameObject> all = new List<GameObject>();
            List<SceneData> scenes = new List<SceneData>(loadedScenes);
            if (includeAssets)
            {
                scenes.Add(assetScene);
            }
            foreach (SceneData scene in scenes)
            {
                foreach (Transform root in scene.roots)
                {
                    CollectTree(root.owner, all);
                }
            }
            return all;
        }

        internal static Object FindObjectOfType(Type type)
        {
            List<Object> found = FindObjectsOfType(type, false, true);
            return found.Count > 0 ? found[0] : null;
        }

        internal static List<Object> FindObjectsOfType(Type type, bool includeInactive, bool firstOnly = false)
        {
            List<Object> found = new List<Object>();
            // Matches come in loaded-scene and hierarchy order, so the first one is predictable
            // here; Unity promises no order, so code that depends on which object FindObjectOfType
            // returns may get a different one in the engine.
            foreach (GameObject go in AllObjects(false))
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                        if (firstOnly)
                        {
                            return found;
                        }
                    }
                }
                if (firstOnly && found.Count > 0)
                {
                    return found;
                }
            }
            return found;
        }

        // ---- components and lifecycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.transformComponent is RectTransform))
                {
                    return MakeRectTransform(go);
                }
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because such a component is already added to the game object!");
                return null;
            }
            // Only the first type of each RequireComponent is added here, while Unity's attribute
            // can name up to three types and adds each of them.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(require.m_Type0) == null)
                {
                    AddComponent(go, require.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillSerializedDefaults(c);
            c.owner = go;
            go.components.Add(c);
            Register(c);
            RefreshComponent(c);
            return c;
        }

        internal static void Register(Component c)
        {
            allComponents.Add(c);
        }

        private static Lifecycle LifecycleOf(Type type)
        {
            Lifecycle l;
            if (!lifecycles.TryGetValue(type, out l))
            {
                l = new Lifecycle
                {
                    Awake = Messages.FindParameterless(type, "Awake"),
                    OnEnable = Messages.FindParameterless(type, "OnEnable"),
                    Start = Messages.FindParameterless(type, "Start"),
                    FixedUpdate = Messages.FindParameterless(type, "FixedUpdate"),
                    Update = Messages.FindParameterless(type, "Update"),
                    LateUpdate = Messages.FindParameterless(type, "LateUpdate"),
                    OnDisable = Messages.FindParameterless(type, "OnDisable"),
                    OnDestroy = Messages.FindParameterless(type, "OnDestroy")
                };
                lifecycles[type] = l;
            }
            return l;
        }

        private static void Call(Component c, MethodInfo m)
        {
            if (m != null)
            {
                Messages.Invoke(c, m, null);
            }
        }

        // Awake on the first activation, then OnEnable/OnDisable to follow enabled and active state.
        internal static void RefreshComponent(Component c)
        {
            if (suspendDepth > 0 || c.destroyed)
            {
                return;
            }
            if (!c.awoken && c.owner.activeInHierarchy)
            {
                c.awoken = true;
                Call(c, LifecycleOf(c.GetType()).Awake);
            }
            UpdateEnabled(c);
        }

        private static void UpdateEnabled(Component c)
        {
            bool want = suspendDepth == 0 && !c.destroyed && c.awoken && c.EnabledFlag && c.owner.activeInHierarchy;
            if (want == c.enabledActive)
            {
                return;
            }
            c.enabledActive = want;
            if (want)
            {
                if (!c.started)
                {
                    pendingStart.Add(c);
                }
                Call(c, LifecycleOf(c.GetType()).OnEnable);
            }
            else
            {
                Call(c, LifecycleOf(c.GetType()).OnDisable);
            }
        }

        // Brings a hierarchy's components in line with its active state (after SetActive, SetParent, Instantiate).
        internal static void Refresh(GameObject go)
        {
            if (suspendDepth > 0 || go.destroyed)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed)
                {
                    continue;
                }
                RefreshComponent(c);
                if (!active && c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                Refresh(child.owner);
            }
        }

        internal static void RefreshAll()
        {
            foreach (GameObject go in AllObjects(false))
            {
                if (go.transformComponent.parentTransform == null)
                {
                    Refresh(go);
                }
            }
        }

        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    if (c.started || c.destroyed || !c.enabledActive)
                    {
                        continue;
                    }
                    c.started = true;
                    Call(c, LifecycleOf(c.GetType()).Start);
                }
            }
        }

        internal static void Dispatch(Phase phase)
        {
            // Components run in the order they were registered; Unity also honours
            // DefaultExecutionOrder and the project's script execution order, which play no part
            // here, so scripts that rely on one updating before another can run in a different
            // order in the engine.
            foreach (Component c in allComponents.ToArray())
            {
                if (c.destroyed || !c.started || !c.enabledActive)
                {
                    continue;
                }
                Lifecycle l = LifecycleOf(c.GetType());
                MethodInfo m = phase == Phase.Update ? l.Update : phase == Phase.FixedUpdate ? l.FixedUpdate : l.LateUpdate;
                Call(c, m);
            }
        }

        internal static void Compact()
        {
            allComponents.RemoveAll(c => c.destroyed);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            pendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.enabledActive)
            {
                c.enabledActive = false;
                Call(c, LifecycleOf(c.GetType()).OnDisable);
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
            if (c.awoken)
            {
                Call(c, LifecycleOf(c.GetType()).OnDestroy);
            }
            c.owner.components.Remove(c);
            c.destroyed = true;
        }

        // OnDisable then OnDestroy for the whole hierarchy, then the objects are gone.
        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed || go.destroying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.destroying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.enabledActive)
                    {
                        c.enabledActive = false;
                        Call(c, LifecycleOf(c.GetType()).OnDisable);
                    }
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed)
                    {
                        Call(c, LifecycleOf(c.GetType()).OnDestroy);
                    }
                }
            }
            Siblings(go.transformComponent).Remove(go.transformComponent);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
        }

        // Scene unload: every root of the scene is destroyed at once, with OnDisable and OnDestroy.
        internal static void UnloadScene(SceneData scene)
        {
            foreach (Transform root in scene.roots.ToArray())
            {
                DestroyGameObject(root.owner);
            }
            scene.roots.Clear();
            scene.isLoaded = false;
            loadedScenes.Remove(scene);
        }
    }
}
