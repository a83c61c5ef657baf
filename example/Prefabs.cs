// Prefab assets shared by the level and range scenes: made once per boot, kept across scene loads,
// never awake themselves; Instantiate copies them into a scene. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Prefabs
{
    static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

    public static void Clear() { made.Clear(); }

    public static GameObject Get(string name, Func<GameObject, GameObject> build)
    {
        GameObject go;
        if (!made.TryGetValue(name, out go)) made[name] = go = build(B.Prefab(name));
        return go;
    }

    // A pooled effect that switches itself off when played: a particle system with children.
    public static GameObject Effect(string name, int children) => Get(name, go =>
    {
        B.Particles(go, duration: 1f);
        B.Add<DeactivateEffectPool>(go);
        for (int i = 0; i < children; i++) B.Particles(B.Obj(name + " part " + i, go.transform), duration: 1f);
        return go;
    });

    // The Gepard's missiles intercept: they fly at the target's predicted position.
    public static GameObject Missile(bool intersept = false) => Get(intersept ? "Intercept Missile" : "Missile", go =>
    {
        go.layer = Game.IgnoreEnemyLayer;
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        B.Sphere(go, 1f);
        B.Add<Damage>(go, "dameg", 100f);
        ParticleSystem trail = B.ParticleChild("Missile Trail", go.transform, new Vector3(0, 0, -1));
        B.Add<Missle>(go, "Particle", trail, "missileSpeed", 120f, "turnRate", 180f, "coldLaunchTimer", 0.5f, "rocketThrowPower", 300, "missedTimer", 2f, "intersept", intersept);
        return go;
    });

    public static GameObject Bomb() => Get("Bomb", go =>
    {
        var rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        B.Sphere(go, 1f);
        var bomb = go.AddComponent<Bomb>();
        B.Add<BombGuidance>(go, "bomb", bomb);
        return go;
    });

    // The "Object Pooler": bombs, their explosions (child 3 is the ground part), missile explosions and
    // launch effects (child 2 carries the light).
    public static GameObject Pooler() 
    {
        var go = B.Obj("Object Pooler");
        B.Add<BombsAndMissileAndEffectPooling>(go, "bombPrefap", Bomb(), "bombExplosionEffectPrefap", Effect("Bomb Explosion", 4),
            "missileExplosionPrefap", Effect("Missile Explosion", 1), "missleLouanchEffect", Effect("Missile Launch Effect", 3));
        return go;
    }

    // LevelAudio with its four sound places.
    public static GameObject LevelAudioObject()
    {
        var go = B.Obj("Level Audio");
        var places = new List<object>();
        foreach (string place in new[] { "explosionEffectPlace", "buldingSoundEffictPlace", "enemySound", "cruseFlyby" })
        {
            var p = B.Obj(place, go.transform);
            B.Audio(p, place == "cruseFlyby" ? B.Clip("cruise flyby", 3f) : null);
            places.Add(place);
            places.Add(p);
        }
        B.Add<LevelAudio>(go, places.ToArray());
        return go;
    }

    public static GameObject Ground()
    {
        var go = B.Obj("Ground", null, Vector3.zero, null, Game.GroundLayer);
        B.Box(go, new Vector3(20000, 10, 20000), new Vector3(0, -5, 0));
        return go;
    }

    public static GameObject Events() 
    {
        var go = B.Obj("EventSystem");
        go.AddComponent<EventSystem>();
        return go;
    }

    public static Camera MainCamera(Transform parent, Vector3 position)
    {
        var go = B.Obj("Main Camera", parent, position, "MainCamera");
        return go.AddComponent<Camera>();
    }
}
