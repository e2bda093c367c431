// Stand-in for Unity's Instantiate: a deep copy of a GameObject tree with its components. Field values
// are copied as Unity serializes them (public or [SerializeField] fields of scripts; every stored
// field of the engine's own components), and references into the copied tree point at the copy, so
// a prefab's own Transform, Rigidbody2D or template child belong to the clone. Awake runs on the
// active clone before Instantiate returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? placement) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only a GameObject or a Component is accepted here, and a Component clones its whole
            // GameObject; Unity's Instantiate also copies other Objects on their own, such as a
            // ScriptableObject or a Material.
            if (source == null) throw new ArgumentException("Instantiate: not a GameObject or Component: " + original);
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var copy = CopyTree(source, map, made);
            foreach (var pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            if (placement.HasValue)
            {
                copy.transform.position = placement.Value.Item1;
                copy.transform.rotation = placement.Value.Item2;
            }
            Engine.Awaken(made);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeFlag = source.activeFlag;
            made.Add(copy);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                component.go = copy;
                copy.components.Add(component);
                map[c] = component;
            }
            foreach (var child in source.transform.children)
            {
                if (child.destroyed) continue;
                var childCopy = CopyTree(child.gameObject, map, made);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Cloner).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized || field.IsInitOnly) continue;
                    if (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    var value = CopyValue(field.GetValue(from), map, engineType);
                    if (value != Skip) field.SetValue(to, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case UnityEventBase e:
                    return e.CloneRemapped(o => o != null && map.TryGetValue(o, out var m) ? m : o);
                case Delegate _:
                    return Skip;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        var element = CopyValue(array.GetValue(i), map, engineType);
                        if (element != Skip) arrayCopy.SetValue(element, i);
                    }
                    return arrayCopy;
            }
            var type = value.GetType();
            // Every struct value is copied as it stands here, even one not marked [Serializable],
            // and object references held inside it are not redirected to the copy; Unity copies a
            // script's own struct field only when the struct is [Serializable], and remaps the
            // references inside it.
            if (type.IsValueType) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var listCopy = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    var item = CopyValue(element, map, engineType);
                    listCopy.Add(item == Skip ? null : item);
                }
                return listCopy;
            }
            if (!engineType && (type.Attributes & TypeAttributes.Serializable) != 0)
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return Skip;
        }
    }
}
