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
        public bool mute { get; set; }

        /// <summary>The clips played, in order, one-shots included.</summary>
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

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            Played.Add(oneShot);
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }
    }

    /// <summary>
    /// State of an animator layer.
    /// </summary>
    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float elapsed;

        public float normalizedTime
        {
            get { return elapsed; }
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == hash;
        }
    }

    /// <summary>
    /// Drives animations: records parameters, triggers and the state asked for.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>Parameters by name: bools, floats and ints as set.</summary>
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        /// <summary>Triggers set and not reset, in order.</summary>
        public readonly List<string> Triggers = new List<string>();

        /// <summary>The state last played or cross-faded to.</summary>
        public string CurrentState { get; private set; }
        private int currentHash;
        private float stateStarted;

        public float speed { get; set; } = 1f;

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
        public void ResetTrigger(string name) { Triggers.Remove(name); }
        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public void SetBool(int id, bool value) { Parameters[id.ToString()] = value; }
        public bool GetBool(string name) { return Parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public float GetFloat(string name) { return Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public int GetInteger(string name) { return Parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            EnterState(stateName, StringToHash(stateName));
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
            EnterState(stateName, StringToHash(stateName));
        }

        public void CrossFade(int stateHashName, float transitionDuration)
        {
            EnterState(null, stateHashName);
        }

        private void EnterState(string stateName, int hash)
        {
            CurrentState = stateName;
            currentHash = hash;
            stateStarted = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = currentHash, elapsed = Time.time - stateStarted };
        }
    }

    /// <summary>
    /// An effect: records whether it was told to play.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>Playback position in seconds; nothing advances it.</summary>
        public float time { get; set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// A texture asset.
    /// </summary>
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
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
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public Texture mainTexture { get; set; }
    }

    /// <summary>
    /// Draws an object; here it only holds its materials.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
        public Material[] materials { get; set; } = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A camera; the main camera is the first active one tagged "MainCamera".
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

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
    /// Plays a timeline: records that it was told to.
    /// </summary>
    public class PlayableDirector : Behaviour
    {
        public double time { get; set; }
        public double duration { get; set; }
        public bool IsPlaying { get; private set; }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }

        public void Pause()
        {
            IsPlaying = false;
        }
    }
}
