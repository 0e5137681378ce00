// Stand-in for the engine's game objects and components (UnityEngine is not rebuilt): a hierarchy
// of objects with components, activation, and the lifecycle messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// An object in a scene, holding components; the first component is its Transform.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        private bool active = true;
        private bool registered;
        private Scene ownScene;

        internal static IEnumerable<GameObject> Live
        {
            get { return All.Where(g => !g.destroyed).ToList(); }
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>An object that is not in any scene yet: a prefab or a copy being built.</summary>
        internal GameObject(string name, bool register)
        {
            this.name = name;
            Components.Add(new Transform { gameObject = this });
            if (register)
            {
                ownScene = SceneManager.GetActiveScene();
                Register();
            }
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        /// <summary>
        /// Any string is stored as the tag here, while Unity throws when the tag has not been
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and reports
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && registered && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Scene scene
        {
            get { return transform.parent != null ? transform.root.gameObject.scene : ownScene; }
            internal set { ownScene = value; }
        }

        public bool CompareTag(string other)
        {
            // This is a plain string comparison, so an undefined tag simply gives false here,
            // whereas Unity also reports that the tag is not defined.
            return tag == other;
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            List<Behaviour> before = ActiveBehaviours();
            active = value;
            Refresh(before);
        }

        /// <summary>Enabled behaviours in this hierarchy that the engine runs right now.</summary>
        internal List<Behaviour> ActiveBehaviours()
        {
            return Hierarchy().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components.OfType<Behaviour>())
                .Where(b => b.enabled && !b.destroyed).ToList();
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to what a change switched on or off.</summary>
        internal void Refresh(List<Behaviour> before)
        {
            List<Behaviour> after = ActiveBehaviours();
            foreach (Behaviour behaviour in before.Where(b => !after.Contains(b)))
            {
                behaviour.SendDisable();
            }
            foreach (GameObject g in Hierarchy().Where(g => g.activeInHierarchy).ToList())
            {
                foreach (Behaviour behaviour in g.Components.OfType<Behaviour>().ToList())
                {
                    behaviour.SendAwake();
                    if (after.Contains(behaviour) && !before.Contains(behaviour))
                    {
                        behaviour.SendEnable();
                    }
                }
            }
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.Children.ToList())
            {
                foreach (GameObject g in child.gameObject.Hierarchy())
                {
                    yield return g;
                }
            }
        }

        /// <summary>Puts this hierarchy into the scene and wakes what is active.</summary>
        internal void Register()
        {
            List<Behaviour> before = ActiveBehaviours();
            foreach (GameObject g in Hierarchy())
            {
                if (!g.registered)
                {
                    g.registered = true;
                    All.Add(g);
                }
            }
            if (transform.parent == null && ownScene.name == null)
            {
                ownScene = SceneManager.GetActiveScene();
            }
            Refresh(before);
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { active = active, tag = tag, layer = layer };
            map[this] = copy;
            Transform source = transform;
            Transform target = copy.transform;
            if (source is RectTransform sourceRect)
            {
                RectTransform rect = target.BecomeRect();
                rect.sizeDelta = sourceRect.sizeDelta;
                rect.anchoredPosition = sourceRect.anchoredPosition;
                rect.anchorMin = sourceRect.anchorMin;
                rect.anchorMax = sourceRect.anchorMax;
                rect.pivot = sourceRect.pivot;
                target = rect;
            }
            map[source] = target;
            target.localPosition = source.localPosition;
            target.localRotation = source.localRotation;
            target.localScale = source.localScale;
            foreach (Component component in Components.Skip(1))
            {
                Component clone = CopyComponent(component);
                clone.gameObject = copy;
                clone.ResetLifecycle();
                copy.Components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.Children)
            {
                GameObject childCopy = child.gameObject.CloneHierarchy(map);
                childCopy.transform.SetParent(target, false);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform.Children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Behaviour behaviour in Components.OfType<Behaviour>().Where(b => !b.destroyed).ToList())
            {
                if (activeInHierarchy && behaviour.enabled)
                {
                    behaviour.SendDisable();
                }
                behaviour.SendDestroy();
            }
            foreach (Component component in Components)
            {
                component.destroyed = true;
            }
            transform.SetParent(null, false);
            destroyed = true;
            All.Remove(this);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>()
        {
            return Components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Hierarchy().Where(g => includeInactive || g.activeInHierarchy || !g.registered)
                .SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component; on an active object it gets Awake and OnEnable at once.</summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transform;
            }
            if (type == typeof(RectTransform))
            {
                return transform as RectTransform ?? transform.BecomeRect();
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy)
            {
                behaviour.SendAwake();
                if (behaviour.enabled && !behaviour.destroyed)
                {
                    behaviour.SendEnable();
                }
            }
            return component;
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name)
        {
            // Only an exact name matches here, while Unity's Find also treats a name containing
            // '/' as a path through the hierarchy.
            return Live.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }

    /// <summary>
    /// A part of a game object.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string other)
        {
            return gameObject.CompareTag(other);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        internal virtual void ResetLifecycle()
        {
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform here destroys its whole game object, whereas Unity refuses to
            // destroy a Transform component and reports an error instead.
            if (this is Transform)
            {
                gameObject.DestroyNow();
                return;
            }
            if (this is Behaviour behaviour)
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.SendDisable();
                }
                behaviour.SendDestroy();
            }
            destroyed = true;
            gameObject.Components.Remove(this);
        }
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                bool wasRunning = isActiveAndEnabled;
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    SendAwake();
                    if (!wasRunning && isActiveAndEnabled)
                    {
                        SendEnable();
                    }
                    else if (wasRunning && !isActiveAndEnabled)
                    {
                        SendDisable();
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal virtual void SendAwake()
        {
        }

        internal virtual void SendEnable()
        {
        }

        internal virtual void SendDisable()
        {
        }

        internal virtual void SendDestroy()
        {
        }
    }
}
