/*
 * Builds scene objects in code and fills serialized fields by reflection. Make creates a
 * GameObject with the given components and adds a RectTransform when the parent is one or when one
 * is requested; Ui builds on Make to place a UI object at an anchored position. Set, Get and
 * FieldOf reach instance fields by name, looking through base classes as well. FillPlaceholders
 * walks the given scripts and stores an object made by Placeholder in each public or
 * [SerializeField] UnityEngine.Object field that is null, and in each such array that is null or
 * has a null entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the scene file and the inspector do in Unity: make objects, set serialized fields (private
/// ones too), and fill every field the scene leaves unset with a placeholder of its type.
/// </summary>
public static class SceneKit
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        // A UI object is one whose parent is a RectTransform or that asks for a RectTransform
        // itself.
        bool ui = parent is RectTransform || components.Contains(typeof(RectTransform));
        // The RectTransform is put first only when it is missing, so it is never listed twice.
        var types = ui && !components.Contains(typeof(RectTransform)) ? components.Prepend(typeof(RectTransform)).ToArray() : components;
        var go = new GameObject(name, types);
        // Passing false for worldPositionStays keeps the new object's local values, so it sits at
        // the parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static RectTransform Ui(string name, Transform parent, float x = 0f, float y = 0f, params Type[] components)
    {
        // Make sees the RectTransform already in the list and adds no second one; the cast depends
        // on the transform being a RectTransform.
        var rect = (RectTransform)Make(name, parent, components.Prepend(typeof(RectTransform)).ToArray()).transform;
        rect.anchoredPosition = new Vector2(x, y);
        return rect;
    }

    public static T Add<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

    /// <summary>
    /// FieldOf returns null for an unknown name, so Set throws on it, while Get returns null.
    /// </summary>
    public static void Set(object target, string field, object value) => FieldOf(target.GetType(), field).SetValue(target, value);

    public static object Get(object target, string field) => FieldOf(target.GetType(), field)?.GetValue(target);

    public static FieldInfo FieldOf(Type type, string field)
    {
        // GetField does not return private fields declared on base classes, so each type in the
        // chain is searched with DeclaredOnly.
        for (var t = type; t != null; t = t.BaseType)
        {
            var info = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
            if (info != null) return info;
        }
        return null;
    }

    /// <summary>
    /// Static, readonly and non-public fields without [SerializeField] are never filled.
    /// </summary>
    static bool Serialized(FieldInfo field) => !field.IsStatic && !field.IsInitOnly && (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null);

    /// <summary>The generic pass: each unset serialized Object field of the game's scripts gets a
    /// placeholder child (or asset) named after the field; arrays get five.</summary>
    public static void FillPlaceholders(IEnumerable<MonoBehaviour> scripts)
    {
        // The scripts are copied to an array first, because Placeholder adds objects and
        // components while the loop runs.
        foreach (var script in scripts.ToArray())
        {
            // The walk up the base types stops at the first type outside GameSystem's assembly, so
            // Unity's own base classes are not filled.
            for (var type = script.GetType(); type != null && type.Assembly == typeof(GameSystem).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Fields | BindingFlags.DeclaredOnly).Where(Serialized))
                {
                    var value = field.GetValue(script);
                    if (field.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType.GetElementType()))
                    {
                        var array = (Array)value;
                        // A non-null array is kept only when none of its entries is null; an empty
                        // array passes this test and is kept as it is.
                        if (array != null && array.Cast<UnityEngine.Object>().All(o => o != null)) continue;
                        var element = field.FieldType.GetElementType();
                        // The new array has at least 5 slots and every slot is replaced. For
                        // example, a 7-entry array with one null becomes 7 placeholders named
                        // "Field[0]" to "Field[6]".
                        var filled = Array.CreateInstance(element, Math.Max(5, array?.Length ?? 0));
                        for (int i = 0; i < filled.Length; i++) filled.SetValue(Placeholder(element, field.Name + "[" + i + "]", script.transform), i);
                        field.SetValue(script, filled);
                    }
                    else if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && (UnityEngine.Object)value == null)
                    {
                        field.SetValue(script, Placeholder(field.FieldType, field.Name, script.transform));
                    }
                }
            }
        }
    }

    static UnityEngine.Object Placeholder(Type type, string name, Transform parent)
    {
        // These three types are made as standalone objects named after the field. Every other type
        // gets a child GameObject under the script.
        if (type == typeof(Sprite)) return new Sprite(name);
        if (type == typeof(Material)) return new Material(name);
        if (type == typeof(AudioClip)) return new AudioClip(name);
        // Component types other than Transform are added to the new object; a GameObject or
        // Transform field gets a bare object.
        var go = Make(name, parent, typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) ? new[] { type } : new Type[0]);
        if (type == typeof(GameObject)) return go;
        // A Transform field receives the new object's own transform.
        return go.GetComponent(type);
    }
}
