// Stand-in for the engine's audio, animation, particles, rendering and cameras (UnityEngine is not
// rebuilt): each records what it was told and plays or draws nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A sound asset; placeholders are silent and last no time.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>
    /// Plays clips: records the clip and the calls, makes no sound.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float startedAt;
        private bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>The clips played, in order.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();

        /// <summary>Playing until stopped, or until a non-looping clip's length has passed.</summary>
        public bool isPlaying
        {
            get { return playing && (loop || Time.time - startedAt < (clip != null ? clip.length : 0f)); }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            Played.Add(clip);
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>
    /// State of an animator layer.
    /// </summary>
    public struct AnimatorStateInfo
    {
    }

    /// <summary>
    /// Drives animations: records parameters and triggers; it has no states to play.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>Parameters by name: bools, floats and ints as set.</summary>
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        /// <summary>Triggers set and not reset, in order.</summary>
        public readonly List<string> Triggers = new List<string>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = 17;
                foreach (char c in name)
                {
                    hash = hash * 31 + c;
                }
                return hash;
            }
        }

        public void SetTrigger(string name) { Triggers.Add(name); }
        public void SetTrigger(int id) { Triggers.Add(id.ToString()); }
        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public void SetBool(int id, bool value) { Parameters[id.ToString()] = value; }
        public bool GetBool(string name) { return Parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public bool GetBool(int id) { return GetBool(id.ToString()); }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }

        public void CrossFade(string stateName, float transitionDuration)
        {
        }
    }

    /// <summary>
    /// An effect; nothing is drawn.
    /// </summary>
    public class ParticleSystem : Component
    {
        /// <summary>The effect's main settings.</summary>
        public MainModule main;

        public void Play()
        {
        }

        /// <summary>
        /// The main settings of an effect.
        /// </summary>
        public struct MainModule
        {
            /// <summary>Seconds one cycle of the effect lasts.</summary>
            public float duration { get; set; }
        }
    }

    /// <summary>
    /// A 2D image asset.
    /// </summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A mesh asset.
    /// </summary>
    public class Mesh : Object
    {
    }

    /// <summary>
    /// Surface settings of a renderer.
    /// </summary>
    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    /// <summary>
    /// Draws an object; here it only holds its materials.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A camera; the main camera is the first active one tagged "MainCamera".
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The vertical field of view, in degrees.</summary>
        private const float fieldOfView = 60f;

        /// <summary>Projects a world point to pixels, with the distance from the camera as z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float scale = Screen.height * 0.5f / Mathf.Max(1E-05f, (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z);
            return new Vector3(Screen.width * 0.5f + local.x * scale, Screen.height * 0.5f + local.y * scale, local.z);
        }

        /// <summary>The ray from the camera through a pixel, the reverse of WorldToScreenPoint.</summary>
        internal Ray PixelRay(Vector3 pixel)
        {
            float scale = Screen.height * 0.5f / (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((pixel.x - Screen.width * 0.5f) / scale, (pixel.y - Screen.height * 0.5f) / scale, 1f);
            return new Ray(transform.position, transform.TransformDirection(local));
        }

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled); }
        }
    }

    /// <summary>
    /// The root of a user interface.
    /// </summary>
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }
}

namespace UnityEngine.Playables
{
    /// <summary>
    /// A timeline; nothing plays it.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        public double time { get; set; }
    }
}
