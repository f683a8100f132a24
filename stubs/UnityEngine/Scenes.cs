// Stand-in for UnityEngine.SceneManagement (engine not available here): the build list is ProjectSettings/Scenes.txt and
// the host registers the code that builds each scene.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progressValue;
        private bool allowActivation = true;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return progressValue; }
        }

        // While false, loading stops at progress 0.9 and the scene is not switched.
        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }

        /// <summary>
        /// Handlers added after Complete has run are never called in this stub; Unity calls a
        /// handler registered after completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            done = true;
            progressValue = 1f;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists here; Unity also offers Additive, so these calls never load a scene
        /// beside another.
        /// </summary>
        Single
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data != null ? data.name : null; }
        }

        public int handle
        {
            get { return data != null ? data.handle : 0; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        public bool IsValid()
        {
            return data != null;
        }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object other) { return other is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        private sealed class Load
        {
            internal string name;
            internal AsyncOperation operation;
        }

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<Load> asyncLoads = new List<Load>();
        private static Load requested;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        // Host-side: what builds the scene of that name (objects created in `build` wake after it returns).
        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(World.activeScene);
        }

        // Loads at the end of the current frame (or at the start of the next when called between frames).
        public static void LoadScene(string sceneName)
        {
            Request(sceneName, null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Request(null, sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return RequestAsync(sceneName);
        }

        // Only scenes loaded beside others can be unloaded; the last loaded scene stays.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded || !World.loadedScenes.Contains(scene.data))
            {
                throw new ArgumentException("Scene to unload is invalid");
            }
            if (World.loadedScenes.Count <= 1)
            {
                Debug.LogError("Unloading the last loaded scene " + scene.name + " is not supported.");
                return null;
            }
            World.UnloadScene(scene.data);
            if (World.activeScene == scene.data)
            {
                World.activeScene = World.loadedScenes[0];
            }
            sceneUnloaded?.Invoke(scene);
            // Unity unloads over later frames; here the scene is already gone and sceneUnloaded
            // has fired before the caller gets an operation that is done with progress 1.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        private static Load Resolve(string name, int? index)
        {
            List<string> list = SceneUtility.BuildList;
            if (name != null)
            {
                int i = SceneUtility.GetBuildIndexByScenePath(name);
                if (i < 0)
                {
                    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                    return null;
                }
                return new Load { name = list[i] };
            }
            if (index.Value < 0 || index.Value >= list.Count)
            {
                Debug.LogError("Scene with build index: " + index.Value + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return new Load { name = list[index.Value] };
        }

        private static void Request(string name, int? index)
        {
            Load load = Resolve(name, index);
            if (load != null)
            {
                requested = load;
            }
        }

        private static AsyncOperation RequestAsync(string name)
        {
            Load load = Resolve(name, null);
            if (load == null)
            {
                return null;
            }
            load.operation = new AsyncOperation();
            asyncLoads.Add(load);
            return load.operation;
        }

        internal static void ResetState()
        {
            asyncLoads.Clear();
            requested = null;
        }

        // Start of a frame: a LoadScene asked for between frames.
        internal static void ProcessRequestedLoad()
        {
            if (requested != null)
            {
                Load load = requested;
                requested = null;
                LoadNow(load.name);
            }
        }

        // End of a frame: LoadScene requests, then asynchronous loads (0.3 progress a frame up to 0.9, then
        // the switch once allowSceneActivation is true).
        internal static void ProcessEndOfFrame()
        {
            ProcessRequestedLoad();
            foreach (Load load in asyncLoads.ToArray())
            {
                AsyncOperation op = load.operation;
                if (op.progressValue < 0.9f)
                {
                    op.progressValue = Math.Min(0.9f, op.progressValue + 0.3f);
                }
                else if (op.allowSceneActivation)
                {
                    asyncLoads.Remove(load);
                    LoadNow(load.name);
                    op.Complete();
                }
            }
        }

        // Single mode: every scene object is destroyed, then the new scene is built.
        private static void LoadNow(string name)
        {
            foreach (SceneData old in World.loadedScenes.ToArray())
            {
                World.UnloadScene(old);
                sceneUnloaded?.Invoke(new Scene(old));
            }
            SceneData scene = new SceneData(name);
            World.loadedScenes.Add(scene);
            World.activeScene = scene;
            Action build;
            if (builders.TryGetValue(name, out build) && build != null)
            {
                EngineLoop.Build(build);
            }
            sceneLoaded?.Invoke(new Scene(scene), LoadSceneMode.Single);
        }
    }

    public static class SceneUtility
    {
        private static List<string> buildList;

        internal static List<string> BuildList
        {
            get
            {
                if (buildList == null)
                {
                    List<string> names = new List<string>();
                    string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Scenes.txt");
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            if (line.Trim().Length > 0)
                            {
                                names.Add(line.Trim());
                            }
                        }
                    }
                    buildList = names;
                }
                return buildList;
            }
        }

        // Matches by file name without folder or extension; -1 when the scene is not in the build list.
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            if (string.IsNullOrEmpty(scenePath))
            {
                return -1;
            }
            string name = Path.GetFileNameWithoutExtension(scenePath.Replace('\\', '/'));
            return BuildList.IndexOf(name);
        }
    }
}
