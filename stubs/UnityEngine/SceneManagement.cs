// Stand-in for the engine's scene manager (UnityEngine is not rebuilt): it records which scenes are
// loaded and raises sceneLoaded. Engine scenes are not part of this build, so a scene holds only
// the objects created while it is the active scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single, Additive
    }

    /// <summary>
    /// A loaded scene, known by its name.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public bool isLoaded
        {
            get { return name != null && SceneManager.Loaded.Contains(name); }
        }

        public GameObject[] GetRootGameObjects()
        {
            string sceneName = name;
            return GameObject.Live.Where(g => g.transform.parent == null && g.scene.name == sceneName).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
        public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
        public override bool Equals(object other) { return other is Scene s && s.name == name; }
        public override int GetHashCode() { return name?.GetHashCode() ?? 0; }
    }

    /// <summary>
    /// Loads and unloads scenes by name. A scene given by path ("Scenes/MainMenu") is known by its
    /// last part ("MainMenu").
    /// </summary>
    public static class SceneManager
    {
        /// <summary>The scene the host starts in.</summary>
        public const string BootSceneName = "Boot";

        internal static readonly List<string> Loaded = new List<string> { BootSceneName };
        private static readonly List<(AsyncOperation Operation, Action Finish)> pending = new List<(AsyncOperation, Action)>();
        private static Scene active = new Scene(BootSceneName);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The names of the loaded scenes, in load order.</summary>
        public static IReadOnlyList<string> LoadedSceneNames
        {
            get { return Loaded; }
        }

        /// <summary>The paths of the scenes the build holds, by build index; the host fills it.</summary>
        public static readonly List<string> BuildScenePaths = new List<string>();

        public static int sceneCountInBuildSettings
        {
            get { return BuildScenePaths.Count; }
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            active = scene;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return Loaded.Contains(SceneName(name)) ? new Scene(SceneName(name)) : default(Scene);
        }

        /// <summary>Loads the scene; Single first unloads every other scene.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string name = SceneName(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (string other in Loaded.ToList())
                {
                    Unload(other);
                }
            }
            Loaded.Add(name);
            var scene = new Scene(name);
            if (mode == LoadSceneMode.Single || !active.isLoaded)
            {
                active = scene;
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        /// <summary>Unloads the scene and destroys its objects by the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            string name = SceneName(sceneName);
            if (!Loaded.Contains(name))
            {
                return null;
            }
            var operation = new AsyncOperation();
            pending.Add((operation, () => Unload(name)));
            return operation;
        }

        private static void Unload(string name)
        {
            if (!Loaded.Remove(name))
            {
                return;
            }
            var scene = new Scene(name);
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                root.DestroyNow();
            }
            if (active == scene)
            {
                active = Loaded.Count > 0 ? new Scene(Loaded[0]) : default(Scene);
            }
        }

        internal static void FinishOperations()
        {
            foreach (var operation in pending.ToList())
            {
                pending.Remove(operation);
                operation.Finish();
                operation.Operation.isDone = true;
            }
        }

        internal static void Reset()
        {
            Loaded.Clear();
            Loaded.Add(BootSceneName);
            pending.Clear();
            active = new Scene(BootSceneName);
        }

        private static string SceneName(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }
    }

    /// <summary>
    /// Scene lookups by build index.
    /// </summary>
    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneManager.BuildScenePaths.Count ? SceneManager.BuildScenePaths[buildIndex] : "";
        }
    }
}
