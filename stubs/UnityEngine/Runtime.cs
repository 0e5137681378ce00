// Stand-in for the engine's runtime services (UnityEngine is not rebuilt): time, logging, the
// application, saved preferences, resources, JSON, input and the editor attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Frame time. Each frame lasts FrameSeconds of real time, scaled by timeScale.
    /// </summary>
    public static class Time
    {
        /// <summary>Length of one frame before scaling; the host may change it.</summary>
        public static float FrameSeconds = 1f / 60f;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameSeconds * timeScale;
            unscaledTime += FrameSeconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Logging to the console.
    /// </summary>
    public static class Debug
    {
        /// <summary>When false the log is kept quiet; errors still print.</summary>
        public static bool Verbose = true;

        public static void Log(object message)
        {
            if (Verbose)
            {
                Console.WriteLine(message);
            }
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }
    }

    public enum NetworkReachability
    {
        NotReachable, ReachableViaLocalAreaNetwork
    }

    /// <summary>
    /// The running application.
    /// </summary>
    public static class Application
    {
        /// <summary>Whether the device has a network; the host may set it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; }

        /// <summary>The app's own data folder, which exists as on a device; the host may set another.</summary>
        public static string persistentDataPath { get; set; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-data")).FullName;
    }

    /// <summary>
    /// Facts about the device.
    /// </summary>
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Stand-in device"; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }
    }

    /// <summary>
    /// Small saved values, kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    /// <summary>
    /// Assets by path. Art is not part of this build, so a path gives a blank placeholder of the
    /// asked type, unless the host has put an asset there.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Puts an asset (for instance a prefab the host built) at a path.</summary>
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object asset) && asset)
            {
                return type.IsInstanceOfType(asset) ? asset : (asset as GameObject)?.GetComponent(type);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = new GameObject(path, false);
                asset = prefab;
                if (typeof(Component).IsAssignableFrom(type))
                {
                    prefab.AddComponent(type);
                }
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = path;
            }
            assets[path] = asset;
            return Load(path, type);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }

    /// <summary>
    /// Reads the public fields of objects from JSON.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver { IgnoreSerializableAttribute = true }
        };

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }

    /// <summary>
    /// Pointer input. The host sets the pointer; nothing is pressed by itself.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        private static readonly HashSet<int> held = new HashSet<int>();
        private static readonly HashSet<int> pressedThisFrame = new HashSet<int>();
        private static readonly HashSet<int> releasedThisFrame = new HashSet<int>();
        private static int pressFrame;

        /// <summary>Holds or releases a pointer button from the next frame on.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            pressFrame = Time.frameCount + 1;
            (down ? pressedThisFrame : releasedThisFrame).Add(button);
            (down ? releasedThisFrame : pressedThisFrame).Remove(button);
            if (down)
            {
                held.Add(button);
            }
            else
            {
                held.Remove(button);
            }
        }

        public static bool GetMouseButton(int button)
        {
            return held.Contains(button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Time.frameCount == pressFrame && pressedThisFrame.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Time.frameCount == pressFrame && releasedThisFrame.Contains(button);
        }
    }

    /// <summary>
    /// The display.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    /// <summary>
    /// A data asset.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    /// <summary>
    /// A script on an animator state. Animator state machines are assets that this build does not
    /// hold, so the animator stand-in has no states to call it from.
    /// </summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// Layers by name; every layer name maps to its bit.
    /// </summary>
    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default" };

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                mask |= 1 << NameToLayer(layerName);
            }
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (!names.Contains(layerName))
            {
                names.Add(layerName);
            }
            return names.IndexOf(layerName);
        }
    }

    /// <summary>
    /// Editor-only drawing; nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale = default(Vector3)) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
