/*
 * Checks level flow in the running game. It covers start-up pools and first spawns, win and lose
 * screens with their rewards and saved totals, pause, settings, restart and scene changes. It also
 * covers post-processing and thermal view, camera shake, the radar screen and positional sounds.
 * Most tests begin with Level(1) or Level(2); several first call Reopen with a JSON save that
 * picks the vehicle, unlocks or settings. Rewards are checked both on screen and in the text of
 * playerInfo.dat.
 */
using System;
using System.IO;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    // A save file read by a fresh menu, as when the game starts again.
    string Text(string name) => Get<Text>(name).text;
    /// <summary>
    /// Reads all of playerInfo.dat under Save as text. Tests search it for fragments such as
    /// "money":650, with the trailing comma so that 650 doesn't also match 6500.
    /// </summary>
    string SaveFile() => File.ReadAllText(Path.Combine(Save, "playerInfo.dat"));

    [Fact]
    public void L1_StartLevel()
    {
        Reopen("{\"curentPlayer\":1,\"playerUnlock\":[true,true,false,false],\"levelsUnlocked\":1}");
        Level(1);
        var spawner = Get<NewSpawner>("Spawner");
        // curentPlayer 1 in the save makes the Shilka the spawned player, placed at the spawn
        // point.
        Assert.Equal("Shilka(Clone)", spawner.player.name);
        Assert.Equal(Obj("Player Spawn Point").transform.position, spawner.player.transform.position);
        var effects = Get<BombsAndMissileAndEffectPooling>("Object Pooler").bombsAndMissilesAndEffects.Values;
        int bombs = NewSpawner.noumberOfBombsForLevel;
        // The first two effect pools hold as many items as the level's bomb count, and the other
        // three hold 4 each.
        Assert.Equal(new[] { bombs, bombs, 4, 4, 4 }, effects.Select(l => l.Count));
        // Keyed by prefab name: level 1 pools 2 Jets and 1 Cruise, and every pooled item starts
        // inactive.
        var pool = spawner.enemysPoolInfo.ToDictionary(p => p.Key.name, p => p.Value);
        Assert.Equal(2, pool["Jet"].Count);
        Assert.Single(pool["Cruise"]);
        Assert.All(effects.SelectMany(l => l).Concat(pool["Jet"]).Concat(pool["Cruise"]), g => Assert.False(g.activeSelf));

        var collector = Get<TaScolecter>("main_level");
        // The first enemy must appear within 200 ticks, taken from the Jet pool.
        Until(() => NewSpawner.enemesActev.Count == 1, 200);
        Enemy jet = NewSpawner.enemesActev[0];
        Assert.Contains(jet.gameObject, pool["Jet"]);
        // It stands exactly on a spawn point on the flat, and its target is one of the collector's
        // targets.
        Assert.Contains(collector.spawonpoints, p => Flat(p.position, jet.transform.position) == 0);
        Assert.Contains(jet.target, collector.targets);
        float distance = Flat(jet.transform.position, jet.target.position);
        Seconds(2);
        Assert.Equal(2, NewSpawner.enemesActev.Count);
        // Two seconds later a second enemy is up, and the first has closed more than 150 on its
        // target.
        Assert.True(Flat(jet.transform.position, jet.target.position) < distance - 150);
        NoExceptions();
    }

    [Fact]
    public void L1_NextLevelCountsItsOwnBombs()
    {
        Level(1);
        // NextLevel is called from level 1. After 10 ticks the first pool holds 4 bombs and
        // bigstNumberEnemysInWavs is 3.
        Run("call LevelUi NextLevel");
        Tick(10);
        var bombs = Get<BombsAndMissileAndEffectPooling>("Object Pooler").bombsAndMissilesAndEffects.Values.First();
        Assert.Equal(4, bombs.Count); // as when level 2 is the first level played
        Assert.Equal(3, NewSpawner.bigstNumberEnemysInWavs);
        NoExceptions();
    }

    [Fact]
    public void L12_WinLevel()
    {
        Level(1);
        // Winning is detected by timeScale reaching 0, within 5000 ticks.
        Until(() => Time.timeScale == 0, 5000);
        Assert.True(Obj("Wen or Lose panel").activeSelf && AudioListener.pause);
        Assert.Equal("YOU WON", Text("Result Text"));
        Assert.StartsWith("ACCURASY", Text("Accurasy Text"));
        Assert.Contains("/3 ", Text("Kills Text"));
        Assert.Equal("LEVEL REWARD : 500 $", Text("Level Reward Text"));
        // Example: with 150 from kills, the total reads "TOTAL: 650 $" and the save holds
        // "money":650. levelsUnlocked rises to 2.
        int total = NewSpawner.enemyKillsReward + 500;
        Assert.Equal("TOTAL: " + total + " $", Text("Total Text"));
        Assert.Contains("\"money\":" + total + ",", SaveFile());
        Assert.Contains("\"levelsUnlocked\":2,", SaveFile());
        // Pausing and resuming after the win must not restart the waves; the money stays at the
        // total.
        Run("click Pause Button");
        Run("click Resume Button");
        Seconds(15); // the waves don't start again
        Assert.Equal(total, SaveManger.saveInstance.money);
        NoExceptions();
    }

    [Fact]
    public void L12_ReplayedLevelHalvesRewardsUnlocksNothing()
    {
        // levelsUnlocked is already 2, so replaying level 1 halves its reward to 250 and unlocks
        // nothing.
        Reopen("{\"money\":100,\"levelsUnlocked\":2,\"playerUnlock\":[true,false,false,false]}");
        Level(1);
        Until(() => Time.timeScale == 0, 5000);
        Assert.Equal("YOU WON", Text("Result Text"));
        Assert.Equal("LEVEL REWARD : 250 $", Text("Level Reward Text"));
        Assert.Equal(2, SaveManger.saveInstance.levelsUnlocked);
        // Example: with 30 from kills, the save holds "money":380, which is 100 + 30 + 250.
        Assert.Contains("\"money\":" + (100 + NewSpawner.enemyKillsReward + 250) + ",", SaveFile());
        NoExceptions();
    }

    [Fact]
    public void L13_LoseLevel()
    {
        Level(1);
        // With no targets left, the lose panel must appear between 4.5 and 5.5 seconds later.
        Get<TaScolecter>("main_level").targets.Clear(); // as when the last building falls
        Seconds(4.5f);
        Assert.False(Obj("Wen or Lose panel").activeSelf);
        Seconds(1);
        Assert.True(Obj("Wen or Lose panel").activeSelf && AudioListener.pause && Time.timeScale == 0);
        Assert.Equal("YOU LOST", Text("Result Text"));
        // After a loss, Next Level is disabled, and Restart hides the panel and sets timeScale
        // back to 1.
        Assert.False(Get<Button>("Next Level button").interactable);
        Run("click Restart Level button");
        Tick(10);
        Assert.False(Obj("Wen or Lose panel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        NoExceptions();
    }

    [Fact]
    public void L14_PauseResumeSettings()
    {
        // The save sets the volume to -30 and the sensitivity to 7, which the level's sliders must
        // show.
        Reopen("{\"volume\":-30,\"sensitivty\":7,\"levelsUnlocked\":1}");
        Level(1);
        Seconds(4);
        Transform jet = NewSpawner.enemesActev[0].transform;
        Run("click Pause Button");
        // Over 30 ticks of pause the jet doesn't move. One tick after resuming it has moved, and
        // the pause menu and audio pause are gone.
        Vector3 at = jet.position;
        Tick(30);
        Assert.Equal(at, jet.position);
        Assert.True(Obj("Pause Menu").activeSelf && AudioListener.pause && Time.timeScale == 0);
        Run("click Resume Button");
        Tick(1);
        Assert.False(Obj("Pause Menu").activeSelf || AudioListener.pause);
        Assert.NotEqual(at, jet.position);

        Run("click Pause Button");
        // Opening Settings from the pause menu hides the pause menu.
        Run("click Level Settings Button");
        Tick(1);
        Assert.False(Obj("Pause Menu").activeSelf);
        Assert.Equal(-30f, Get<Slider>("Volume Slider").value);
        Assert.Equal(7f, Get<Slider>("Sensitivity Slider").value);
        // A volume of -10 set here must be in the save file once Exit Level Settings is clicked,
        // with time running again.
        Run("call SettingsMenu SetVolume -10");
        Run("click Exit Level Settings");
        Assert.False(Obj("Level Settings Menu").activeSelf || AudioListener.pause);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("\"volume\":-10,", SaveFile());
        NoExceptions();
    }

    [Fact]
    public void L14_RestartExitNextLevel()
    {
        Level(1);
        GameObject spawner = Obj("Spawner");
        Run("click Pause Button");
        Run("click Restart Button");
        Tick(1);
        // One tick after Restart the loading canvas shows and timeScale is already 1.
        Assert.True(Obj("Loading Canvas").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Tick(10);
        // Unity's overloaded == makes the destroyed old Spawner compare equal to null, while a new
        // Spawner exists in scene 1.
        Assert.True(spawner == null && Obj("Spawner") != null);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Obj("Loading Canvas").activeSelf);

        Run("call LevelUi NextLevel");
        Tick(10);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // NextLevel goes from scene 1 to 2, and from the last level back to scene 0.
        Run("call LevelUi NextLevel"); // past the last level: the menu
        Tick(10);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        Level(2);
        Run("click Pause Button");
        // Exit from the pause menu returns to scene 0 with audio unpaused and time running.
        Run("click Exit Button");
        Tick(10);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(AudioListener.pause);
        Assert.Equal(1f, Time.timeScale);
        NoExceptions();
    }

    [Fact]
    public void M6_LevelPostProcessToggles()
    {
        Level(1);
        var settings = Get<PostProcessVolume>("Main Camera").profile.settings;
        Assert.True(Get<Toggle>("AO Toggle").isOn && Get<Toggle>("Color Grading Toggle").isOn && Get<Toggle>("Bloom Toggle").isOn);
        Run("call LevelUi AoToggle false");
        Run("call LevelUi ColorGradingToggle false");
        Run("call LevelUi BloomToggle false");
        // The first three profile settings follow the toggles in the order AO, colour grading,
        // bloom, as the [true, false, true] check after re-enabling AO and Bloom shows.
        Assert.Equal(new[] { false, false, false }, settings.Take(3).Select(s => s.active));
        Run("call LevelUi AoToggle true");
        Run("call LevelUi BloomToggle true");
        Assert.Equal(new[] { true, false, true }, settings.Take(3).Select(s => s.active));
        NoExceptions();
    }

    [Fact]
    public void L16_ThermalVision()
    {
        Level(1);
        GameObject camera = Obj("Main Camera");
        var thermal = camera.GetComponent<ThermalCameraScript>();
        var volume = camera.GetComponent<PostProcessVolume>();
        var flash = Get<ParticleSystem>("Muzzle Flash");
        var ui = Get<Playerui>("Tunguska(Clone)");
        Material tower = Get<Renderer>("Tower").material;
        Color color = tower.color;
        Run("click Thermal Button");
        // Thermal on sets TV and isThirmal, makes the post-process volume non-global and turns off
        // the muzzle flash lights.
        Assert.True(thermal.TV && ui.isThirmal);
        Assert.False(volume.isGlobal || flash.lights.enabled);
        // The Tower's original colour is kept in cachedColor while its material shows another
        // colour. It is put back when thermal is turned off.
        Assert.Equal(color, Get<TemperatureController>("Tower").cachedColor);
        Assert.NotEqual(color, tower.color);
        Run("click Thermal Button");
        Assert.False(thermal.TV || ui.isThirmal);
        Assert.True(volume.isGlobal && flash.lights.enabled);
        Assert.Equal(color, tower.color);

        // One tick after toggling, the camera's frame must have been drawn with the effect's _mati
        // material, whose shader is _shad.
        Tick(1);
        var effect = camera.GetComponent<CameraThirmal>();
        RenderTexture frame = camera.GetComponent<Camera>().activeTexture;
        Assert.Same(effect._mati, frame.drawnWith);
        Assert.Same(effect._shad, effect._mati.shader);
        Assert.NotNull(frame.drawnFrom);
        NoExceptions();
    }

    [Fact]
    public void L17_CameraShakeOnExplosion()
    {
        Level(1);
        var first = Get<CinemachineBasicMultiChannelPerlin>("First Person Camera");
        var third = Get<CinemachineBasicMultiChannelPerlin>("Third Person Camera");
        // Waits up to 1900 ticks for the third-person shake to start.
        Until(() => third.m_AmplitudeGain > 0, 1900); // the first bomb hits its building
        // The shake is 0.5 on the first-person camera and 1 on the third-person camera, and both
        // are back to 0 within 0.6 seconds.
        Assert.Equal(0.5f, first.m_AmplitudeGain);
        Assert.Equal(1f, third.m_AmplitudeGain);
        Seconds(0.6f);
        Assert.Equal(0f, first.m_AmplitudeGain);
        Assert.Equal(0f, third.m_AmplitudeGain);
        NoExceptions();
    }

    [Fact]
    public void L18_RadarScreen()
    {
        Level(1);
        Transform canvas = Obj("radar canves").transform, sweep = Obj("Radar Sweep").transform, place = Obj("Rotation Place").transform;
        var marks = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).ToList();
        var targets = Get<TaScolecter>("main_level").targets;
        // Four target marks sit at each target's x and z at height 350, and the player mark sits
        // at (0, 350, 0).
        Assert.Equal(4, marks.Count(m => m.name == "Target Radar Mark(Clone)"));
        Assert.All(targets, t => Assert.Contains(marks, m => m.position == new Vector3(t.position.x, 350, t.position.z)));
        Assert.Contains(marks, m => m.name == "Player Radar Mark(Clone)" && m.position == new Vector3(0, 350, 0));

        var radar = Get<Radarp>("Tunguska(Clone)");
        Quaternion turn = sweep.rotation;
        Seconds(2.5f);
        // The sweep is still at 2.5 seconds and animating by 3.5 seconds, with the radar base
        // tilted to about 90 degrees about x.
        Assert.False(radar.radarAnimation);
        Assert.Equal(turn, sweep.rotation);
        Seconds(1);
        Assert.True(radar.radarAnimation);
        Assert.True(Quaternion.Angle(Quaternion.Euler(90, 0, 0), Obj("Radar Bace").transform.localRotation) < 1);
        turn = sweep.rotation;
        Quaternion spin = place.localRotation;
        Tick(30);
        // In 30 ticks both the sweep and the rotation place turn 45 degrees, to within 1, which is
        // 1.5 degrees per tick.
        Assert.Equal(45, Quaternion.Angle(turn, sweep.rotation), 1);
        Assert.Equal(45, Quaternion.Angle(spin, place.localRotation), 1);

        Seconds(1.5f);
        var points = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(p => p.name == "Enemy Radar Point(Clone)").ToList();
        // By then exactly two enemy points exist, each within 5 of an active enemy.
        Assert.Equal(2, points.Count);
        Assert.All(NewSpawner.enemesActev, e => Assert.Contains(points, p => Vector3.Distance(p.position, e.transform.position) < 5));
        NoExceptions();
    }

    [Fact]
    public void L20_LevelSounds()
    {
        // Player 2 is selected for this test, and the hangar is damaged by 200 before firing.
        Reopen("{\"curentPlayer\":2,\"playerUnlock\":[true,true,true,false],\"levelsUnlocked\":1}");
        Level(1);
        AudioSource fall = Get<AudioSource>("buldingSoundEffictPlace"), enemy = Get<AudioSource>("enemySound"),
            flyby = Get<AudioSource>("cruseFlyby"), explosion = Get<AudioSource>("explosionEffectPlace");
        Get<BuldingHealth>("Hangar").Bdameg(200);
        Run("set Controller Transform eulerAngles 0,-135,0"); // the Gepard's first bullet brings it down
        Seconds(2.5f);
        // A 3-tick burst, followed by 60 ticks, is enough for the hangar's fall loop to play at
        // its position.
        Run("down Gun Fire Button"); Tick(3); Run("up Gun Fire Button"); Tick(60);
        Assert.Equal(Obj("Hangar").transform.position, fall.transform.position);
        Assert.True(fall.isPlaying && fall.loop);
        Assert.Equal("bulding fall loop", fall.clip.name);
        Seconds(3);
        // Three seconds later, the fall source is no longer looping and its clip is cleared, while
        // isPlaying is still expected to be true.
        Assert.True(fall.isPlaying && !fall.loop && fall.clip == null);

        Until(() => enemy.isPlaying, 1200);
        var jets = NewSpawner.enemesActev;
        // The two active jets have different enemyDirection values, and the jet sound is parented
        // to one of them.
        Assert.Equal(2, jets.Select(j => j.enemyDirection).Distinct().Count());
        Assert.Contains(jets, j => j.transform == enemy.transform.parent);
        Assert.Equal("Jet sound", enemy.clip.name);

        Until(() => flyby.isPlaying, 4000);
        Enemy cruise = flyby.GetComponentInParent<Enemy>();
        Assert.Equal(Enemy.EnemyType.Cruise, cruise.currentEnemyType);
        Transform target = cruise.target;
        // The explosion sound plays within 40 of the cruise missile's target, with a maxDistance
        // of 250.
        Until(() => explosion.isPlaying, 400);
        Assert.True(Flat(explosion.transform.position, target.position) < 40);
        Assert.Equal(250f, explosion.maxDistance);
        NoExceptions();
    }

    [Fact]
    public void L20_BomberSoundAfterStealthLeaves()
    {
        Level(2);
        AudioSource enemy = Get<AudioSource>("enemySound");
        // In level 2 the Stealth sound plays first, within 2000 ticks. The Bomber sound follows
        // within 4000 ticks, parented to the Bomber clone.
        Until(() => enemy.isPlaying && enemy.clip.name == "Stealth sound", 2000);
        Until(() => enemy.isPlaying && enemy.clip.name == "Bomber sound", 4000);
        Assert.Equal("Bomber(Clone)", enemy.transform.parent.name);
        NoExceptions();
    }
}
