// Stand-in for the engine's object model (UnityEngine is not rebuilt): objects, destroy and
// instantiate, and the lookups over live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public class Object
    {
        private static int nextId;
        private int id = ++nextId;
        private string objectName;

        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>Destroys the object at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!obj)
            {
                return;
            }
            if (t > 0f)
            {
                EngineHost.After(t, () => Destroy(obj));
                return;
            }
            EngineHost.QueueDestroy(obj);
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>Live objects of the type whose game object is active in the hierarchy.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return GameObject.Live.Where(g => g.activeInHierarchy).ToArray();
            }
            return GameObject.Live.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed)
                .Cast<Object>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Instantiate((Object)original, parent, instantiateInWorldSpace);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        /// <summary>
        /// Copies a game object with its children and components; references inside the copied
        /// hierarchy are pointed at their copies. Other objects are copied member by member.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                Object plain = original.CloneMember();
                plain.objectName = original.name + "(Clone)";
                return plain;
            }

            var map = new Dictionary<Object, Object>();
            GameObject copy = sourceObject.CloneHierarchy(map);
            copy.name = sourceObject.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Value is Component component)
                {
                    RemapFields(component, map);
                }
            }
            Vector3 position = sourceObject.transform.position;
            Quaternion rotation = sourceObject.transform.rotation;
            copy.transform.SetParent(parent, false);
            if (instantiateInWorldSpace)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            copy.Register();
            return original is GameObject ? copy : map[original];
        }

        private static void RemapFields(Component component, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in InstanceFields(component.GetType()))
            {
                object value = field.GetValue(component);
                if (value is Object reference && map.TryGetValue(reference, out Object mapped))
                {
                    field.SetValue(component, mapped);
                }
                else if (value is IList list && !list.IsReadOnly || value is Array)
                {
                    IList items = (IList)value;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] is Object item && map.TryGetValue(item, out Object mappedItem))
                        {
                            items[i] = mappedItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new component of the same type holding the original's saved state, as the engine
        /// copies it: a script's public and [SerializeField] fields, an engine component's fields;
        /// lists and arrays are copied, other state starts as a new object's does.
        /// </summary>
        internal static Component CopyComponent(Component original)
        {
            var copy = (Component)Activator.CreateInstance(original.GetType(), true);
            bool engineType = IsEngineType(original.GetType());
            foreach (FieldInfo field in InstanceFields(original.GetType()))
            {
                bool saved = engineType || field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
                if (!saved || field.IsDefined(typeof(NonSerializedAttribute)))
                {
                    continue;
                }
                object value = field.GetValue(original);
                if (value is Array array)
                {
                    value = array.Clone();
                }
                else if (value is IList list && value.GetType().IsGenericType)
                {
                    value = Activator.CreateInstance(value.GetType(), list);
                }
                else if (value != null && !value.GetType().IsValueType && !(value is string) && !(value is Object) && engineType)
                {
                    continue;
                }
                field.SetValue(copy, value);
            }
            return copy;
        }

        private static bool IsEngineType(Type type)
        {
            for (; type != null && type != typeof(Object); type = type.BaseType)
            {
                if (type.Namespace == null || !(type.Namespace.StartsWith("UnityEngine") || type.Namespace == "TMPro"))
                {
                    return false;
                }
            }
            return true;
        }

        private static IEnumerable<FieldInfo> InstanceFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }

        internal Object CloneMember()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }
    }
}
