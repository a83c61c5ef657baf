// Scenes 1 and 2, the levels: spawner and waves, buildings and spawn points, pools, sounds, the level
// canvas with its buttons and panels, the radar screen; and the player and enemy prefabs they spawn.
using System;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds a level scene and the prefabs it spawns. Build lays out the ground, four buildings at the
/// corners of a 300-unit square, and eight spawn points. It then adds the level canvas, the spawner
/// with its waves, pools, audio, events, logging, and the radar camera and screen. LevelCanvas
/// makes the UI and fills every LevelUi reference in one Set call. PlayerPrefabs and Enemy build
/// prefab hierarchies through Prefabs.Get, which returns the cached object for a name already
/// built. The level number changes only the waves, isDay and levelReward.
/// </summary>
public static class LevelScene
{
    public static void Build(int level)
    {
        var main = B.Obj("main_level");
        // The TaScolecter is created first because the spawner is given it as s.
        var collector = main.AddComponent<TaScolecter>();
        Prefabs.Ground();
        // One material instance is shared by Depot, Hangar and the spawner's emissionMatirial
        // list, so all three refer to the same object.
        var windows = new Material((Shader)null) { name = "Windows Emission" };
        // A null material gives Tower and Office a new material of their own, named after the
        // building.
        Building("Tower", new Vector3(150, 0, 150), null);
        Building("Office", new Vector3(-150, 0, 150), null);
        Building("Depot", new Vector3(150, 0, -150), windows);
        Building("Hangar", new Vector3(-150, 0, -150), windows);
        // For i = 0 to 3, i % 4 gives 0 to 3, so x is -900, -300, 300 and 900 at z = -2000; i = 4
        // to 7 repeat those x values at z = 2000.
        for (int i = 0; i < 8; i++)
        {
            // The first point faces north from the south; points on the far side of the player pass
            // TaScolecter's spawn check for cruise missiles and airliners.
            float x = (i % 4 - 1.5f) * 600, z = i < 4 ? -2000 : 2000;
            // Each point is tagged "spawon" and turned toward (0, 50, 0); both are at height 50,
            // so the forward direction stays level.
            var p = B.Obj("Spawn Point " + i, null, new Vector3(x, 50, z), "spawon");
            p.transform.LookAt(new Vector3(0, 50, 0));
        }

        // The canvas is kept because the radar screen below is parented under it.
        var canvas = LevelCanvas(out LevelUi levelUi);
        var spawner = B.Obj("Spawner");
        // Repeated kinds such as "Jet" share one cached prefab, so those waves differ only in
        // count, active limit and difficulty. levelReward is 500 for level 1 and 1000 for level 2.
        // The player spawn point is a new object at the origin.
        B.Add<NewSpawner>(spawner, "s", collector, "playerSpawnPoint", B.Obj("Player Spawn Point").transform,
            "emissionMatirial", new[] { windows }, "isDay", level == 2, "wonLevelTimer", 6, "lastBuldingAnemationTime", 5f,
            "accurasyReward", 100, "levelReward", 500 * level, "timeBetwenWaves", 3f,
            "waves", level == 1
                ? new[] { Wave("Jet", 2, 2), Wave("Cruise", 1, 1) }
                : new[] { Wave("Stealth", 1, 1, "Medium"), Wave("Bomber", 1, 1), Wave("Civilian", 1, 1), Wave("Jet", 2, 2, "Medium"), Wave("Jet", 3, 2, "Hard"), Wave("Cruise", 2, 2) });
        // These calls create new scene objects on every build, while the prefabs they reference
        // come from the Prefabs cache.
        Prefabs.Pooler();
        Prefabs.LevelAudioObject();
        B.Add<ObjectPooler>(B.Obj("Bullet Pool", null, Vector3.zero, "main"));
        Prefabs.Events();
        B.Add<LogToFile>(B.Obj("Log To File"));
        // orthographicSize 3000 is half the view height in orthographic mode and equals the
        // radarRadios given to each player's Radarp.
        B.Add<Camera>(B.Obj("Camera_radar", null, new Vector3(0, 400, 0)), "orthographicSize", 3000f);
        var radar = B.Ui("radar canves", canvas.transform, -800, 300);
        // The background is added before the sweep, so the sweep is the later sibling and draws on
        // top.
        B.Add<Image>(B.Ui("Radar Background", radar.transform));
        B.Add<Image>(B.Ui("Radar Sweep", radar.transform));
    }

    /// <summary>
    /// global:: is needed because the Enemy method of this class hides the Enemy type. A difficulty
    /// name that is not an enum member makes Enum.Parse throw. timeBetwenEnemes is 1 for every
    /// wave.
    /// </summary>
    static NewSpawner.Wave Wave(string enemy, int count, int maxActive, string difficulty = "Easy") => new NewSpawner.Wave
    {
        enemyPrefab = Enemy(enemy), enemyCount = count, maxActevEnemes = maxActive, timeBetwenEnemes = 1f,
        difficulty = Enum.Parse<global::Enemy.Difficulty>(difficulty)
    };

    static void Building(string name, Vector3 position, Material emission)
    {
        // Every building is tagged "target" on the Bulding layer. Its 40 by 60 by 40 box is
        // centered 30 up, so the base rests at the object's origin.
        var go = B.Obj(name, null, position, "target", Game.BuldingLayer);
        B.Box(go, new Vector3(40, 60, 40), new Vector3(0, 30, 0));
        go.AddComponent<MeshRenderer>().sharedMaterial = emission ?? new Material((Shader)null) { name = name + " Material" };
        var falling = B.Obj(name + " Falling Part", go.transform);
        var gravel = B.Obj(name + " Gravel", go.transform);
        // Gravel starts inactive.
        gravel.SetActive(false);
        // The anim is built before BuldingHealth because health receives it as an. Its smoke is a
        // child particle system that does not play on awake.
        var anim = B.Add<BuldingDeathAnim>(go, "fallBulding", falling, "fallDestance", -60f, "fallTime", 3f, "gravel", gravel,
            "gravelScale", new Vector3(3, 1, 3), "buldingSmoke", B.ParticleChild(name + " Smoke", go.transform), "buldingSmokeDuration", 5f,
            "buldingFallLoop", B.Clip("bulding fall loop", 1f), "buldingFallEnd", B.Clip("bulding fall end", 2f));
        // Health is 200, and blinkCount is 2.
        B.Add<BuldingHealth>(go, "health", 200f, "an", anim, "blinkCount", 2);
        go.AddComponent<TemperatureController>();
    }

    static GameObject LevelCanvas(out LevelUi ui)
    {
        var canvas = B.Ui("LEVEL CANVES", null, 0, 0, "Level Ui");
        ui = canvas.AddComponent<LevelUi>();
        // The out parameter is copied to a local because a C# lambda cannot use an out parameter,
        // and the zoom lambda below needs levelUi.
        LevelUi levelUi = ui;
        // This button is wired further down, once GunsButtons exists.
        var weapons = B.Add<Button>(B.Ui("Weapons switsh", canvas.transform, 800, -200));
        foreach (string n in new[] { "CrossHair", "Circle CrossHair", "TargtingCircle", "TargetLock", "TargetLead" })
            B.Add<Image>(B.Ui(n, canvas.transform, 960, 540));

        var fire = B.Ui("Fire Buttons", canvas.transform, 1600, 300);
        var gunFire = B.Add<Button>(B.Ui("Gun Fire Button", fire.transform));
        B.Add<FireButton>(gunFire.gameObject, "levelUi", levelUi);
        var missileFire = B.Add<Button>(B.Ui("Missile Fire Button", fire.transform));
        // Only the missile button is flagged as a missile button and given a TextMeshPro count
        // text under it.
        B.Add<FireButton>(missileFire.gameObject, "levelUi", levelUi, "isMissileFireButtone", true,
            "missileCount", B.Add<TextMeshProUGUI>(B.Ui("Missile Count", missileFire.transform)));
        // GunsButtons sits on the Fire Buttons parent and gets the gun button three ways: as a
        // Transform, as a GameObject and, in button1, as the Button itself.
        var guns = B.Add<GunsButtons>(fire, "levelUi", levelUi, "button", gunFire.transform, "gunButton", gunFire.gameObject,
            "missleButton", missileFire.gameObject, "button1", gunFire);
        weapons.onClick.AddListener(guns.SwitshButton);
        // The cast below holds because Ui always creates a RectTransform.
        var joystick = B.Ui("Joystick", canvas.transform, 300, 300, "JoyStick");
        ((RectTransform)joystick.transform).sizeDelta = new Vector2(200, 200);
        joystick.AddComponent<Joystick>();

        var pause = B.Ui("Pause Menu", canvas.transform);
        // The Pause Button goes on the canvas, and the other pause buttons go under Pause Menu;
        // each calls one LevelUi method.
        MenuScene.Button(canvas.transform, "Pause Button", levelUi.PauseGame);
        MenuScene.Button(pause.transform, "Resume Button", levelUi.ResumeGame);
        MenuScene.Button(pause.transform, "Restart Button", levelUi.RestartLevelManager);
        MenuScene.Button(pause.transform, "Level Settings Button", levelUi.SettingsButton);
        MenuScene.Button(pause.transform, "Main Menu Button", levelUi.MainBaceLevelManager);
        MenuScene.Button(pause.transform, "Exit Button", levelUi.ExitGame);
        // true builds the level variant, whose exit button calls the level's ExitSettingsButton.
        SettingsMenu settings = MenuScene.Settings(canvas.transform, true);
        MenuScene.Button(settings.transform, "Exit Level Settings", levelUi.ExitSettingsButton);
        MenuScene.Button(canvas.transform, "Change Camera", levelUi.ChangeCamera);
        MenuScene.Button(canvas.transform, "Thermal Button", levelUi.ThirmalToggle);
        // The lambda reads playerUiScripr when the button is clicked, not when the listener is
        // added.
        MenuScene.Button(canvas.transform, "Zoom Button", () => levelUi.playerUiScripr.ZoomButtonPushed());

        // The kill feed entry is a cached prefab holding an icon and two texts.
        var killFeed = Prefabs.Get("Kill Feed", go =>
        {
            B.Add<Image>(B.Ui("Kill Icon", go.transform));
            B.Add<TextMeshProUGUI>(B.Ui("Kill Name", go.transform));
            B.Add<TextMeshProUGUI>(B.Ui("Kill Reward", go.transform));
            return go;
        });
        var panel = B.Ui("Wen or Lose panel", canvas.transform, 0, 0, "Wen or Lose panel");
        B.Add<Text>(B.Ui("Result Text", panel.transform));
        // Each call makes a new text under the panel; the four texts are created as the Set
        // arguments below are evaluated, in order.
        Func<string, Text> text = n => B.Add<Text>(B.Ui(n, panel.transform));
        MenuScene.Button(panel.transform, "Next Level button", levelUi.NextLevel);
        MenuScene.Button(panel.transform, "Restart Level button", levelUi.RestartLevel);
        // Kill Feed Place and Kill Feed Panel are separate objects at the same spot, (1500, 900).
        // Here the three effect toggles get no isOn value, while the menu's toggles are set to
        // true.
        B.Set(levelUi, "pauseMenuUi", pause, "settingsMenuUi", settings.gameObject, "fireButton", gunFire,
            "killFeedPlace", B.Ui("Kill Feed Place", canvas.transform, 1500, 900).transform,
            "killFeedPanel", B.Ui("Kill Feed Panel", canvas.transform, 1500, 900).transform, "killFeedPrefab", killFeed,
            "enemyNameColor", Color.red, "rewardColor", Color.white,
            "ao", B.Add<Toggle>(B.Ui("AO Toggle", settings.transform)),
            "colorGrading", B.Add<Toggle>(B.Ui("Color Grading Toggle", settings.transform)),
            "bloom", B.Add<Toggle>(B.Ui("Bloom Toggle", settings.transform)),
            "accurasyText", text("Accurasy Text"), "kilsText", text("Kills Text"), "levelRewardText", text("Level Reward Text"),
            "totalText", text("Total Text"), "slider", B.Add<Slider>(B.Ui("Zoom Slider", canvas.transform)));
        return canvas;
    }

    // ---- players: 0 Tunguska (two barrels, rising radar), 1 Shilka (one barrel, cold launch),
    // 2 Gepard (rotating barrel with pooled bullet objects) ----
    public static GameObject[] PlayerPrefabs()
    {
        // Index i becomes the kind, so the order of MenuScene.PlayerNames decides which turret is
        // 0, 1 and 2.
        var all = new GameObject[MenuScene.PlayerNames.Length];
        for (int i = 0; i < all.Length; i++) all[i] = PlayerPrefab(i);
        return all;
    }

    /// <summary>
    /// The Bace, Mozzle and effect holder form a chain: muzzle flashes, bullets and the
    /// first-person camera follow Mozzle, which follows Bace.
    /// </summary>
    static GameObject PlayerPrefab(int kind) => Prefabs.Get(MenuScene.PlayerNames[kind], go =>
    {
        var player = go.AddComponent<Player>();
        var bace = B.Obj("Bace", go.transform, new Vector3(0, 1, 0));
        var mozzle = B.Obj("Mozzle", bace.transform, new Vector3(0, 2, 0));
        var holder = B.Obj("Effect Holder", mozzle.transform, new Vector3(0, 0, 3));
        var bullets = B.ParticleChild("Gun Particles", holder.transform);
        B.Add<Damage>(bullets.gameObject);
        var flashes = new[] { B.ParticleChild("Muzzle Flash", holder.transform), B.ParticleChild("Muzzle Flash FP", holder.transform) };
        // lights is a module struct like main, so enabling it on the copy turns on lights for both
        // flashes.
        foreach (var f in flashes) { var lights = f.lights; lights.enabled = true; }
        var shells = B.ParticleChild("Shells", mozzle.transform, new Vector3(1, 0, 0));
        // Every kind gets the same barrels, shell places and rotating barrel; only the Gun
        // settings below differ by kind.
        var barrels = new[] { B.Obj("Barrel Left", mozzle.transform, new Vector3(-0.5f, 0, 3)).transform, B.Obj("Barrel Right", mozzle.transform, new Vector3(0.5f, 0, 3)).transform };
        var shellPlaces = new[] { B.Obj("Shell Place Left", mozzle.transform).transform, B.Obj("Shell Place Right", mozzle.transform).transform };
        var spinning = B.Obj("Rotating Barrel", mozzle.transform, new Vector3(0, 0, 2));
        var projectilePlace = B.Obj("Projectile Place", mozzle.transform, new Vector3(0, 0, 4));
        var crosshair = B.Obj("Crosshair Follower", mozzle.transform, new Vector3(0, 0, 50));
        var zoom = B.Obj("Zoom Follower", mozzle.transform, new Vector3(0, 0, 1));
        var fp = VirtualCamera("First Person Camera", mozzle.transform, 10);
        var rotationPlace = B.Obj("Rotation Place", bace.transform, new Vector3(0, 3, -1));
        var missileBace = B.Obj("Missile Bace", bace.transform, new Vector3(2, 2, 0));
        var spots = new System.Collections.Generic.List<Transform>();
        // i % 2 gives x of 0 or 1, and 1 + i / 2 gives height 1 or 2, so spot 3 sits at (1, 2, 1).
        for (int i = 0; i < 4; i++) spots.Add(B.Obj("Launch Spot " + i, missileBace.transform, new Vector3(i % 2, 1 + i / 2, 1)).transform);
        var controller = B.Obj("Controller", go.transform, new Vector3(0, 3, 0));
        // A -30 degree rotation about x tilts the controller and its cameras upward.
        controller.transform.rotation = Quaternion.Euler(-30, 0, 0);
        var camera = Prefabs.MainCamera(controller.transform, Vector3.zero);
        camera.gameObject.AddComponent<PostProcessVolume>().profile = MenuScene.Profile();
        camera.gameObject.AddComponent<ThermalCameraScript>();
        B.Add<CameraThirmal>(camera.gameObject, "_shad", new Shader { name = "Thermal" });
        // Priority 60 beats 10 for first person, and it is also set as activCamera below.
        var tp = VirtualCamera("Third Person Camera", controller.transform, 60);

        B.Add<Inputp>(go, "turretRotationSpeed", 60f, "player", player, "mozzleMinRotation", 10f, "mozzleMaxRotation", 85f,
            "controller", controller.transform, "bace", bace.transform, "mozzle", mozzle.transform);
        // The three radar marks are cached UI prefabs shared by every player.
        B.Add<Radarp>(go, "radarRadios", 3000f, "enemyUiPoint", UiPrefab("Enemy Radar Point"), "enemyUiPointOffset", 90f,
            "playerUiIndicator", UiPrefab("Player Radar Mark"), "playerUiFolow", controller, "targetUiIndicator", UiPrefab("Target Radar Mark"),
            "rotationPlace", rotationPlace.transform, "radarRotationSpeed", 90f, "radarAnimation", true);
        B.Add<Playerui>(go, "_camera", camera, "cinemachine1Person", fp, "cinemachine3Person", tp, "activCamera", tp);
        // Kind 2 gets the intercept missile and canDestroyLoanchPoint, and only kind 1 launches
        // cold.
        B.Add<MisselLauncher>(go, "missile", Prefabs.Missile(kind == 2).GetComponent<Missle>(), "launchSpot", spots, "fireRate", 1f,
            "coldLaunch", kind == 1, "canDestroyLoanchPoint", kind == 2);
        // The gun type is picked by kind from the array; kind 2 uses Object projectiles, and the
        // others use Particle.
        B.Add<Gun>(go, "currentGunType", new[] { "MultipleBarreles", "OneBarrel", "RotatingBarrel" }[kind],
            "currentProjectile", kind == 2 ? "Object" : "Particle", "caliber", "c30mm", "gunFireRateRPS", 10f,
            "particlePlace", bullets, "shellParticle", shells, "canShell", true, "gunDamege", 25f, "gunDistance", 1500f, "bulletSpeed", 1000f,
            "mozzlFlash", flashes, "effectHolder", holder.transform, "barrels", barrels, "shellEjectPlases", shellPlaces,
            "rotatingBarrel", spinning, "barillRotatSpeed", 10, "projectilePlace", projectilePlace.transform,
            "bulletPrefab", BulletPrefab(), "speed", 800, "distanc", 1600, "maxNumProjectile", 30);
        // Reverb Zone's build function returns the object unchanged, so that prefab is an empty
        // object.
        var audio = Prefabs.Get("Audio Source", a => { B.Audio(a); return a; });
        B.Add<PlayerAudio>(go, "audioPrefab", audio, "reverbZonePrefab", Prefabs.Get("Reverb Zone", r => r),
            "gunSoundClip", B.Clip("gun", 0.2f), "gunEcoClip", B.Clip("gun echo", 1.5f), "rocketSoundClip", B.Clip("rocket", 2f),
            "rocketThoompSoundClip", B.Clip("rocket thoomp", 0.5f), "missleBeebSourceClip", B.Clip("missile beep", 0.1f));
        // Player is filled last; each GetComponent here returns a component added just above.
        B.Set(player, "inputp", go.GetComponent<Inputp>(), "radarp", go.GetComponent<Radarp>(), "playerui", go.GetComponent<Playerui>(),
            "misselLauncher", go.GetComponent<MisselLauncher>(), "playerAudio", go.GetComponent<PlayerAudio>(),
            "flowerCrossHair", crosshair.transform, "rayCamera", camera, "fpFollowerForZoom", zoom.transform);
        // Only kind 0 gets the radar animation and the separate missile base.
        if (kind == 0)
        {
            var radarBace = B.Obj("Radar Bace", rotationPlace.transform);
            B.Add<RadarAnimation>(go, "radar", B.Obj("Radar", radarBace.transform).transform, "radarBace", radarBace.transform, "animationTime", 3);
            B.Add<SeparateMissileBace>(go, "bace", bace.transform, "missileBace", missileBace.transform, "controler", controller.transform);
        }
        return go;
    });

    static CinemachineVirtualCamera VirtualCamera(string name, Transform parent, int priority)
    {
        var go = B.Obj(name, parent);
        var cam = B.Add<CinemachineVirtualCamera>(go, "Priority", priority);
        // The noise component starts with amplitude gain 0.
        B.Add<CinemachineBasicMultiChannelPerlin>(go, "m_AmplitudeGain", 0f);
        return cam;
    }

    static GameObject UiPrefab(string name) => Prefabs.Get(name, go => { go.AddComponent<Image>(); return go; });

    /// <summary>
    /// The cache means every player's Gun refers to this one bullet prefab.
    /// </summary>
    static GameObject BulletPrefab() => Prefabs.Get("Bullet", go =>
    {
        go.AddComponent<Rigidbody>().useGravity = false;
        B.Sphere(go, 0.5f);
        B.Add<Damage>(go, "dameg", 25f);
        go.AddComponent<Bullet>();
        return go;
    });

    // ---- enemies ----
    public static Enemy Enemy(string kind) => Prefabs.Get(kind, go =>
    {
        go.layer = Game.EnemyLayer;
        go.tag = "Enemy Normal";
        var enemy = go.AddComponent<Enemy>();
        B.Set(enemy, "blackSmoke", B.ParticleChild(kind + " Black Smoke", go.transform), "fireEffect", B.ParticleChild(kind + " Fire", go.transform));
        AudioClip sound = B.Clip(kind + " sound", 5f), boom = B.Clip(kind + " explosion", 2f);
        // This empty cached prefab is shared by cruise missiles and airliners.
        var hole = Prefabs.Get("Destruction Hole", h => h);
        switch (kind)
        {
            case "Jet":
            case "Stealth":
                B.Set(enemy, "currentEnemyType", kind, "speed", 100, "health", 100f, "killReward", 50);
                B.Sphere(go, 6f);
                B.Add<EnemyJet>(go, "enemyScript", enemy, "bombingZone", 100f, "maxAlt", 400f, "minAlt", 100f, "tiltSmothnes", 40f,
                    "yawSmothnes", 30f, "yanAng", 20f, "tiltAng", 60f, "flairLouncher", B.ParticleChild(kind + " Flares", go.transform),
                    "bombDameg", 60f, "bombPre", B.Obj(kind + " Bomb Place", go.transform, new Vector3(0, -10, 0)), "distanceSound", sound,
                    "isHeatSeekeOn", kind == "Stealth", "orignalLayer", Game.EnemyLayer);
                break;
            case "Bomber":
                B.Set(enemy, "currentEnemyType", kind, "speed", 50, "health", 200f, "killReward", 80);
                B.Sphere(go, 8f);
                B.Add<EnemyBomber>(go, "enemyScript", enemy, "bombingZone", 150f, "maxAlt", 400f, "minAlt", 100f, "tiltSmothnes", 30f,
                    "yawSmothnes", 20f, "yanAng", 15f, "tiltAng", 40f, "distanceSound", sound, "bombDameg", 80f,
                    "BombSpawm", B.Obj("Bomber Bomb Place", go.transform, new Vector3(0, -12, 0)).transform, "numberOfBombs", 3, "timeBetwenBombs", 1, "orignalLayer", Game.EnemyLayer);
                break;
            case "Cruise":
                B.Set(enemy, "currentEnemyType", kind, "speed", 100, "health", 30f, "killReward", 30);
                B.Sphere(go, 2f);
                go.AddComponent<Rigidbody>().useGravity = false;
                B.Add<EnemyCruseMissile>(go, "enemyScript", enemy, "dameg", 150f, "explosion", B.ParticleChild("Cruise Explosion", go.transform),
                    "destructionHolePrefab", hole, "explosionSound", boom, "rotSpeed", 2f, "dropZoon", 300f);
                break;
            case "Civilian":
                // -100 is the only negative killReward among the kinds.
                B.Set(enemy, "currentEnemyType", kind, "speed", 60, "health", 150f, "killReward", -100);
                B.Sphere(go, 8f);
                go.AddComponent<Rigidbody>().useGravity = false;
                // 1 << Game.BuldingLayer is 1 << 16 = 65536, a mask with only the Bulding layer
                // bit set.
                B.Add<EnemyCivilianAirliner>(go, "enemyScript", enemy, "dameg", 200f, "rotSpeed", 2f, "destructionHolePrefab", hole,
                    "rayPoint", go.transform, "buldingLayer", 1 << Game.BuldingLayer, "explosion", B.ParticleChild("Airliner Explosion", go.transform),
                    "explosionSound", boom, "dropZoon", 300f);
                break;
        }
        return go;
    }).GetComponent<Enemy>();
}
