using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds what a scene would hold. Engine scenes are not part of this build, so a script's
/// serialized references to its UI are filled with blank objects: one child per unset GameObject
/// field, and one child with the component for each unset engine component field.
/// </summary>
public static class SceneBuilder
{
    /// <summary>A new object in the active scene with the given components.</summary>
    public static GameObject Create(string name, params Type[] components)
    {
        return new GameObject(name, components);
    }

    /// <summary>Adds the script to a new object, with its UI references filled.</summary>
    public static T Create<T>(string name, params Type[] components) where T : MonoBehaviour
    {
        var holder = new GameObject(name);
        holder.SetActive(false);
        foreach (Type type in components)
        {
            holder.AddComponent(type);
        }
        T script = holder.AddComponent<T>();
        Wire(script);
        holder.SetActive(true);
        return script;
    }

    /// <summary>Fills the script's unset GameObject and engine component fields with blank children.</summary>
    public static void Wire(MonoBehaviour script)
    {
        foreach (FieldInfo field in Fields(script.GetType()))
        {
            if (field.GetValue(script) is UnityEngine.Object existing && existing)
            {
                continue;
            }
            if (field.FieldType == typeof(GameObject))
            {
                var child = new GameObject(field.Name);
                child.transform.SetParent(script.transform, false);
                field.SetValue(script, child);
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType) && IsEngineType(field.FieldType) && !field.FieldType.IsAbstract)
            {
                var child = new GameObject(field.Name);
                child.transform.SetParent(script.transform, false);
                field.SetValue(script, child.AddComponent(field.FieldType));
            }
        }
    }

    /// <summary>Sets a field, private or not, of a script.</summary>
    public static void Set(object target, string fieldName, object value)
    {
        FieldInfo field = Fields(target.GetType()).First(f => f.Name == fieldName);
        field.SetValue(target, value);
    }

    /// <summary>Reads a field, private or not, of a script.</summary>
    public static T Get<T>(object target, string fieldName)
    {
        return (T)Fields(target.GetType()).First(f => f.Name == fieldName).GetValue(target);
    }

    private static bool IsEngineType(Type type)
    {
        return type.Namespace != null && (type.Namespace.StartsWith("UnityEngine") || type.Namespace == "TMPro");
    }

    private static FieldInfo[] Fields(Type type)
    {
        var fields = new System.Collections.Generic.List<FieldInfo>();
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null));
        }
        return fields.ToArray();
    }
}
