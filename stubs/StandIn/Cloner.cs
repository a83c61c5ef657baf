// Instantiate for the stand-in engine: copies a hierarchy and its components the way Unity's
// serializer does (public and [SerializeField] fields; references inside the copied hierarchy point
// at the copies; arrays, List<> and [Serializable] class values are new copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Shell(src, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, typeof(Object));
            root.name = src.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.SetParent(parent, false);
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            else
            {
                root.transform.position = src.transform.position;
                root.transform.rotation = src.transform.rotation;
                if (parent != null)
                {
                    if (!worldSpace) { root.transform.localPosition = src.transform.localPosition; root.transform.localRotation = src.transform.localRotation; }
                    root.transform.SetParent(parent, worldSpace);
                }
            }
            if (!Engine.Building && !root.IsAsset && root.activeInHierarchy) Engine.Wake(root, true);
            return (T)map[original];
        }

        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_Active = src.activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            for (int i = 1; i < src.components.Count; i++)
            {
                var c = (Component)Activator.CreateInstance(src.components[i].GetType(), true);
                c.gameObject = go;
                go.components.Add(c);
                map[src.components[i]] = c;
            }
            foreach (Transform child in src.transform.children)
                Shell(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stop)
        {
            for (Type t = src.GetType(); t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    object value;
                    if (Map(f.GetValue(src), map, out value)) f.SetValue(dst, value);
                }
        }

        static bool Map(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v == null || v is string) return true;
            if (v is Delegate) return false;
            if (v is Object o) { object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            Type type = v.GetType();
            // A struct is kept whole, so an Object reference inside a struct field still points at
            // the original's object, whereas Unity remaps such references inside a serializable
            // struct to the copies like any other serialized field.
            if (type.IsValueType) return true;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e; if (!Map(arr.GetValue(i), map, out e)) return false; copy.SetValue(e, i); }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) { object e; if (!Map(item, map, out e)) return false; list.Add(e); }
                result = list;
                return true;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                result = Activator.CreateInstance(type, true);
                CopyFields(v, result, map, typeof(object));
                return true;
            }
            return false;
        }
    }
}
