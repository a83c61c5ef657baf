// Scene 3, "the range": the other controllers and props, each in its own spot — the touch turret
// (Pcontrols, Radar, UiScripte) with a radar target, the keyboard and mouse turret (RecordContr),
// two camera tools (RocketLouanch, Rotat), Santa's sleigh, a plane that holds its altitude (fly),
// a simple missile (Msl) and a bomb on a curve (Trejecp, TrejecpBomb). Art and sounds are blank.
using UnityEngine;
using UnityEngine.UI;

public static class RangeScene
{
    public static void Build()
    {
        Prefabs.Events();
        Prefabs.Ground();
        Prefabs.LevelAudioObject();
        Missle missile = Prefabs.Missile().GetComponent<Missle>();

        // The touch turret. Its UI: crosshair (gun), targeting circle and lock mark (missile),
        // and the weapon button. Enemy.OnEnable lifts the target to 300..370, so the turret's
        // camera looks at the middle of that band, 600 ahead: the target is then straight ahead.
        Transform canvas = B.Ui("Range Canvas", null).transform;
        GameObject crosshair = B.Ui("Crosshair", canvas), circle = B.Ui("Targeting Circle", canvas), lockMark = B.Ui("Target Lock", canvas);
        GameObject button = B.Ui("Weapon Button", canvas, 800, -400);
        B.Add<Button>(button).onClick.AddListener(B.Add<UiScripte>(button).CorrentWepon);

        GameObject turret = B.Obj("Touch Turret", null, new Vector3(0, 2, 0));
        GameObject bace = B.Obj("Touch Turret Base", turret.transform);
        GameObject mozzle = B.Obj("Touch Turret Mozzle", bace.transform, new Vector3(0, 2, 0));
        mozzle.transform.LookAt(new Vector3(0, 335, 600));
        Camera rayCamera = Prefabs.MainCamera(mozzle.transform, Vector3.zero);
        B.Add<Pcontrols>(turret, "bace", bace.transform, "mozzle", mozzle.transform, "sensitivity", 1f,
            "mozzleMinRotation", -60f, "mozzleMaxRotation", 10f, "crosshair", crosshair, "targtinCircle", circle,
            "targtLockUI", lockMark, "rayCamera", rayCamera, "tarUiColor", B.Add<RawImage>(lockMark),
            "barill", B.Obj("Touch Turret Barrel", mozzle.transform, new Vector3(0, 0, 1)), "barillRotatSpeed", 10,
            "fireRate", 1f, "gunfireRate", 10f, "particlelauncher", Launcher("Gun Launcher 1", mozzle.transform, -0.5f),
            "particlelauncher2", Launcher("Gun Launcher 2", mozzle.transform, 0.5f), "missile", missile,
            "launchSpot", new[] { B.Obj("Launch Spot 1", mozzle.transform, new Vector3(-1.5f, 0, 1)).transform,
                B.Obj("Launch Spot 2", mozzle.transform, new Vector3(1.5f, 0, 1)).transform });
        B.Add<Radar>(turret, "radarRadios", 1000f);
        // The range has no Player: the pool takes its missile from this launcher, so it comes first.
        B.Add<MisselLauncher>(turret, "missile", missile);
        Prefabs.Pooler();
        Target("Radar Target", new Vector3(0, 335, 600), Game.EnemyLayer);

        // Santa's sleigh with four animated reindeer and four physics ones (off until released).
        GameObject santa = B.Obj("Santa", null, new Vector3(300, 40, 80));
        santa.AddComponent<Rigidbody>().useGravity = false;
        B.Box(santa, new Vector3(3, 2, 6));
        var deers = new GameObject[4];
        var falling = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            Vector3 at = new Vector3(i % 2 * 3 - 1.5f, 0, 8 + i / 2 * 4);
            deers[i] = B.Obj("Deer " + (i + 1), santa.transform, at);
            falling[i] = B.Obj("Falling Deer " + (i + 1), santa.transform, at);
            falling[i].AddComponent<Rigidbody>();
            B.Box(falling[i], new Vector3(1, 1.5f, 2));
            B.Add<Deer>(falling[i], "_particleSystem", Effect("Deer Dust"));
            falling[i].SetActive(false);
        }
        B.Add<Santa>(santa, "targeto", B.Obj("Santa Target", null, new Vector3(300, 40, 3000)).transform, "speed", 5f,
            "health", 20f, "grodHitPartcl", Effect("Sleigh Dust"), "deersWithAnimation", deers, "deersWithPhysics", falling);

        // The keyboard and mouse turret: its gun follows Santa, its missile pod launches at its own target.
        GameObject keyTurret = B.Obj("Keyboard Turret", null, new Vector3(300, 2, 0));
        GameObject gun = B.Obj("Keyboard Gun", keyTurret.transform);
        GameObject pod = B.Obj("Keyboard Missile Base", null, new Vector3(320, 2, 0));
        GameObject misslePod = B.Obj("Keyboard Missile Pod", pod.transform, new Vector3(0, 1, 0));
        B.Add<RecordContr>(keyTurret, "turretTransform", keyTurret.transform, "gunTransform", gun.transform,
            "missleBace", pod.transform, "misslePod", misslePod.transform,
            "misslieLoanchPos", B.Obj("Keyboard Missile Launch Position", misslePod.transform, new Vector3(0, 0, 3)).transform,
            "missLunchPart", B.Obj("Keyboard Missile Exhaust", misslePod.transform, new Vector3(0, 0, -2)).transform,
            "missPref", Prefabs.Missile(), "luanchPart", Effect("Launch Smoke"), "target", santa.transform,
            "missTarget", Target("Keyboard Missile Target", new Vector3(500, 335, 600), 0).transform,
            "mozzlFlash", new[] { B.Particles(B.Obj("Keyboard Muzzle Flash", gun.transform, new Vector3(0, 0, 2)), 0f, 0.1f, playOnAwake: false) },
            "gunFireRateRPS", 10f, "bulet", B.Particles(B.Obj("Keyboard Bullets", gun.transform, new Vector3(0, 0, 2)), 400f, 2f, playOnAwake: false));

        // A plane at the altitude it keeps.
        GameObject plane = B.Obj("Plane", null, new Vector3(-300, 100, 0));
        B.Add<fly>(plane, "alowalt", true, "targetAltitude", 100f, "speed", 30f);

        // A zoom camera that looks at the plane, and an orbit camera around the touch turret.
        Camera zoom = B.Obj("Zoom Camera", null, new Vector3(-250, 90, -50)).AddComponent<Camera>();
        B.Add<RocketLouanch>(zoom.gameObject, "target", plane.transform, "camira", zoom);
        Camera orbit = B.Obj("Orbit Camera", null, new Vector3(0, 2, -7)).AddComponent<Camera>();
        B.Add<Rotat>(orbit.gameObject, "cam", orbit, "target", turret.transform);

        // A simple missile that homes on a box on the ground.
        GameObject box = B.Obj("Msl Target", null, new Vector3(-600, 1.5f, 300));
        B.Box(box, new Vector3(6, 3, 6));
        GameObject msl = B.Obj("Simple Missile", null, new Vector3(-600, 30, 100));
        B.Sphere(msl, 0.5f);
        msl.AddComponent<Rigidbody>().isKinematic = true;
        B.Add<Msl>(msl, "target", box.transform, "speed", 60f, "dropZoon", 60f, "explosion", Effect("Msl Explosion"),
            "explosionSound", B.Clip("msl explosion"));

        // A bomb on a curve from its start down to a ground point.
        Transform bombTarget = B.Obj("Bomb Target", null, new Vector3(-900, 0, 200)).transform;
        Trejecp curve = B.Add<Trejecp>(B.Obj("Bomb Curve", null, new Vector3(-900, 80, 0)), "goudnsTar", bombTarget);
        B.Add<TrejecpBomb>(B.Obj("Curve Bomb", null, new Vector3(-900, 80, 0)), "curv", curve, "target", bombTarget, "speed", 40f);
    }

    // A gun launcher of the touch turret: fast particles that carry their damage.
    static ParticleSystem Launcher(string name, Transform mozzle, float x)
    {
        GameObject go = B.Obj(name, mozzle, new Vector3(x, 0, 2));
        B.Add<Damage>(go, "dameg", 10f);
        return B.Particles(go, 300f, 2f, playOnAwake: false);
    }

    // A missile target: a Bomber that stands still, with health too large to be shot down (a kill
    // would report to a LevelUi, and the range has none).
    static GameObject Target(string name, Vector3 position, int layer)
    {
        GameObject go = B.Obj(name, null, position, null, layer);
        B.Sphere(go, 10f);
        B.Add<Enemy>(go, "currentEnemyType", Enemy.EnemyType.Bomber, "health", 1000000f);
        return go;
    }

    // A blank particle effect prefab (dust, smoke, explosion).
    static ParticleSystem Effect(string name) => Prefabs.Get(name, go => { B.Particles(go); return go; }).GetComponent<ParticleSystem>();
}
