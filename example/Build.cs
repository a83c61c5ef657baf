// Scene-building helpers for the host: objects, UI objects, placeholder art, and inspector values
// set the way Unity's scene loader sets them (private [SerializeField] fields included).
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds scene objects and their components from code, then fills inspector values by name. Obj
/// and Ui create and place an object. Add reuses or adds a component and passes it to Set. Set
/// walks name/value pairs and writes each through reflection, searching fields before properties,
/// from the most derived type down to the base types. Convert shapes each value to the member's
/// type, so callers can pass strings for enums, ints for floats or LayerMask, and arrays whose
/// elements each convert. The collider, particle and audio helpers add a component and set a few
/// values.
/// </summary>
public static class B
{
    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3), string tag = null, int layer = 0)
    {
        var go = new GameObject(name);
        // Passing false keeps local values, so position is taken relative to the parent; with no
        // parent it is a world position.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        if (tag != null) go.tag = tag;
        go.layer = layer;
        return go;
    }

    public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, string tag = null)
    {
        // The RectTransform exists from creation, and z is fixed at 0; unlike Obj, no layer is
        // set.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static T Add<T>(GameObject go, params object[] fieldsAndValues) where T : Component
    {
        // Calling Add twice for one type on one object sets values on the same component instead
        // of adding a second.
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        return Set(c, fieldsAndValues);
    }

    // Sets fields or properties by name, public or private, as the inspector would.
    public static T Set<T>(T target, params object[] fieldsAndValues)
    {
        // Pairs are read as name then value; an odd count makes the last read index past the end
        // and throw.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            string member = (string)fieldsAndValues[i];
            object value = fieldsAndValues[i + 1];
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                // DeclaredOnly limits each lookup to one type, and walking BaseType still reaches
                // private fields of base classes, which reflection does not return through a
                // derived type.
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, all);
                // goto next skips the throw and moves on to the next pair.
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); goto next; }
                PropertyInfo p = t.GetProperty(member, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); goto next; }
            }
            // Reached only when no type in the chain has a field or writable property of that
            // name.
            throw new MissingMemberException(target.GetType().Name, member);
        next:;
        }
        return target;
    }

    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        // A string is parsed as a member name and a number as an underlying value, so "Easy" or 0
        // both fill an enum field.
        if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
        if (type.IsArray && value is Array a)
        {
            Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) copy.SetValue(Convert(a.GetValue(i), type.GetElementType()), i);
            return copy;
        }
        // The value must be a boxed int; 1 << 16 becomes a mask with only bit 16 set.
        if (type == typeof(LayerMask)) return (LayerMask)(int)value;
        // Invariant culture keeps number parsing the same everywhere; for example the int 6
        // becomes 6f for a float field.
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        StandIn.Engine.MakePrefab(go);
        return go;
    }

    public static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }

    public static SphereCollider Sphere(GameObject go, float radius)
    {
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        return c;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center = default(Vector3))
    {
        var c = go.AddComponent<BoxCollider>();
        c.size = size;
        c.center = center;
        return c;
    }

    public static ParticleSystem Particles(GameObject go, float speed = 5f, float lifetime = 1f, float duration = 1f, bool playOnAwake = true)
    {
        var ps = go.AddComponent<ParticleSystem>();
        // main is a module struct that writes through to the system, so setting the local copy
        // changes the particle system.
        var main = ps.main;
        main.startSpeed = speed;
        main.startLifetime = lifetime;
        main.duration = duration;
        ps.playOnAwake = playOnAwake;
        return ps;
    }

    public static ParticleSystem ParticleChild(string name, Transform parent, Vector3 position = default(Vector3), bool playOnAwake = false)
    {
        // Speed, lifetime and duration keep Particles' defaults, but playOnAwake defaults to false
        // here.
        return Particles(Obj(name, parent, position), playOnAwake: playOnAwake);
    }

    public static AudioSource Audio(GameObject go, AudioClip clip = null)
    {
        var a = go.AddComponent<AudioSource>();
        a.clip = clip;
        return a;
    }
}
