/*
 * Drives enemies through the running game and checks how they react. Each test loads a level,
 * waits for an enemy of one kind with Next, and then either fires at it with Shoot or holds a lock
 * on it with Track. It then checks health, tags, particle effects, kill-feed text and the static
 * counters on NewSpawner. Next, Shoot and Track all advance the game by one Tick(1) per pass, so
 * the order of calls in a test is the order of game time. FlaresOnLockElseChase bundles the
 * lock-then-missile sequence that the flare tests share.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Looked up by name again on every access rather than cached. Shoot measures range from it,
    /// and Shoot and Track turn it with LookAt.
    /// </summary>
    Transform Controller => Obj("Controller").transform;

    /// <summary>
    /// Polls for a live enemy whose name is kind plus "(Clone)", is not isDeath, and passes the
    /// optional ok filter. The check runs before each Tick(1), so an enemy already present is
    /// returned without advancing time. After frames passes with no match it throws; the default
    /// allows 3000.
    /// </summary>
    Enemy Next(string kind, Func<Enemy, bool> ok = null, int frames = 3000)
    {
        for (int i = 0; i < frames; i++, Tick(1))
        {
            // Skipping isDeath keeps a jet that is still in its death fall from being picked again
            // as a fresh target.
            Enemy e = All<Enemy>().FirstOrDefault(x => x.name == kind + "(Clone)" && !x.isDeath && (ok == null || ok(x)));
            if (e != null) return e;
        }
        throw new Exception("no " + kind);
    }

    // Aims the player's controller ahead of the enemy and holds the gun's fire button while it is in range.
    void Shoot(Enemy e, Func<bool> until = null, float speed = 1000)
    {
        // With no condition given, firing lasts until the enemy is dead.
        until = until ?? (() => e.isDeath);
        bool held = false;
        // Stops after at most 2000 passes. The condition is checked before each tick, so if it
        // already holds, no press is sent and only the release below runs.
        for (int i = 0; i < 2000 && !until(); i++, Tick(1))
        {
            float d = Vector3.Distance(e.transform.position, Controller.position);
            // Leads the target by its velocity times the flight time d / speed. Example: at d =
            // 1000 with the default speed 1000, the aim point is one second of velocity ahead. The
            // Gepard test passes 800, which aims further ahead.
            Controller.LookAt(e.transform.position + e.velosty * d / speed);
            // The button is pressed once, the first time the enemy comes within 1500. It stays
            // held even if the enemy later moves back beyond that range.
            if (!held && d < 1500) { Run("down Gun Fire Button"); held = true; }
        }
        // The release runs whether the condition was met or the 2000 passes ran out. In the second
        // case the assert below fails.
        Run("up Gun Fire Button");
        Assert.True(until());
    }

    // Keeps the player's controller pointed at the enemy for at most the given frames, or until done holds.
    void Track(Enemy e, int frames, Func<bool> done = null)
    {
        // The lock is renewed with LookAt before every tick. done is tested first, so a condition
        // that already holds leaves the controller untouched.
        for (int i = 0; i < frames && (done == null || !done()); i++, Tick(1)) Controller.LookAt(e.transform.position);
    }


    // Horizontal angle between t's heading and the way to a point.
    static float Off(Transform t, Vector3 to)
    {
        // Both vectors drop their y, so climbing or diving adds nothing to the angle; a point
        // straight ahead but far below gives 0. Vector3.Angle is unsigned, from 0 to 180.
        Vector3 f = t.forward, d = to - t.position;
        return Vector3.Angle(new Vector3(f.x, 0, f.z), new Vector3(d.x, 0, d.z));
    }

    string[] Feed()
    {
        // Takes the panel's last child entry. Its children 1 and 2 hold TextMeshPro texts, which
        // the tests compare as name and reward, e.g. { "Jet", "+50$" }.
        Transform p = Obj("Kill Feed Panel").transform, f = p.GetChild(p.childCount - 1);
        return new[] { f.GetChild(1).GetComponent<TextMeshProUGUI>().text, f.GetChild(2).GetComponent<TextMeshProUGUI>().text };
    }

    // The pooled explosion nearest to a point, and how far it is.
    float Explosion(Vector3 at, out GameObject fx)
    {
        // Every DeactivateEffectPool object is ordered by distance to the point. First throws if
        // none exist, so a test using this needs at least one pooled effect in the scene.
        fx = All<DeactivateEffectPool>().Select(d => d.gameObject).OrderBy(g => Vector3.Distance(g.transform.position, at)).First();
        return Vector3.Distance(fx.transform.position, at);
    }
    /// <summary>
    /// Reads isPlaying at the moment of the call, so the check must come before the clip ends.
    /// </summary>
    bool Sound(string place) => Get<AudioSource>(place).isPlaying;

    [Fact]
    public void L4_ShootDownJet()
    {
        Level(1);
        Enemy jet = Next("Jet");
        // Firing stops at 50 or below, and the next line demands exactly 50, so the half-health
        // step must land on 50 with no overshoot.
        Shoot(jet, () => jet.healthPercentag <= 50);
        Assert.Equal(50, jet.healthPercentag);
        Assert.True(jet.blackSmoke.isPlaying);
        Assert.False(jet.fireEffect.isPlaying);
        // The first kill stage gives smoke but no fire; this second stage must start the fire,
        // change the tag and disable the collider.
        Shoot(jet);
        Assert.Equal(0, jet.healthPercentag);
        Assert.Equal("Enemy Death Anim", jet.tag);
        Assert.False(jet.GetComponent<Collider>().enabled);
        Assert.True(jet.fireEffect.isPlaying);
        Assert.Equal(new[] { "Jet", "+50$" }, Feed());
        // Exactly 4 hits count across both Shoot calls, while more than 4 shots are fired.
        Assert.Equal(4, NewSpawner.shotsHit);
        Assert.True(NewSpawner.shotsFired > 4);
        // Position and rotation are recorded at the moment of death. Two seconds later the jet
        // must be over 20 lower and turned, yet enemyesKilled still reads 0.
        Vector3 at = jet.transform.position, turn = jet.transform.eulerAngles;
        Seconds(2);
        Assert.True(jet.transform.position.y < at.y - 20);
        Assert.NotEqual(turn, jet.transform.eulerAngles);
        Assert.Equal(0, NewSpawner.enemyesKilled);
        // Only after the jet is deactivated, five seconds after death, is it removed from
        // enemesActev and counted. The reward of 50 is added at that same point.
        Seconds(3);
        Assert.False(jet.gameObject.activeSelf);
        Assert.DoesNotContain(jet, NewSpawner.enemesActev);
        Assert.Equal(1, NewSpawner.enemyesKilled);
        Assert.Equal(50, NewSpawner.enemyKillsReward);
        NoExceptions();
    }

    [Fact]
    public void L4_JetKilledUnderItsFlaresFalls()
    {
        Level(1);
        Enemy jet = Next("Jet");
        // Waits until the jet is within 1700 before switching, so the lock starts close enough to
        // draw flares.
        Until(() => Vector3.Distance(jet.transform.position, Controller.position) < 1700);
        // The first switch selects the weapon whose lock brings out flares. The second switch,
        // below, goes back to the gun so Shoot can fire.
        Run("click Weapons switsh");
        Track(jet, 130, () => jet.tag == "Enemy Flared");
        Assert.Equal("Enemy Flared", jet.tag);
        Run("click Weapons switsh");
        Shoot(jet);
        // A jet killed while its flares are out is expected to have missleImmunity set.
        Assert.True(jet.GetComponent<EnemyJet>().missleImmunity);
        // While the jet stays active, each tick must keep the death tag and put it strictly lower
        // than the tick before. y starts one above the current height so the first comparison
        // passes.
        for (float y = jet.transform.position.y + 1; jet.gameObject.activeSelf; Tick(1))
        {
            Assert.Equal("Enemy Death Anim", jet.tag);
            Assert.True(jet.transform.position.y < y);
            y = jet.transform.position.y;
        }
        Assert.Equal(1, NewSpawner.enemyesKilled);
        NoExceptions();
    }

    [Fact]
    public void L4_JetMeetsAircraftWithoutDamageUnharmed()
    {
        Level(1);
        Enemy jet = Next("Jet");
        // A bare sphere named "Aircraft" is placed 60 ahead of the jet. Its Rigidbody has gravity
        // off, so it stays where it is put.
        var plane = new GameObject("Aircraft");
        plane.AddComponent<SphereCollider>().radius = 8;
        plane.AddComponent<Rigidbody>().useGravity = false;
        plane.transform.position = jet.transform.position + jet.transform.forward * 60;
        Tick(60);
        // After 60 ticks the jet's z must end more than 20 below the sphere's, with full health
        // and the normal tag.
        Assert.True(jet.transform.position.z < plane.transform.position.z - 20);
        Assert.Equal(100, jet.healthPercentag);
        Assert.Equal("Enemy Normal", jet.tag);
        NoExceptions();
    }

    [Fact]
    public void L4_GepardBulletsKillJet()
    {
        // This save selects player 2 with the first three vehicles unlocked. Both Shoot calls
        // below lead with speed 800 instead of 1000.
        Reopen("{\"curentPlayer\":2,\"playerUnlock\":[true,true,true,false],\"levelsUnlocked\":1}");
        Level(1);
        Enemy jet = Next("Jet");
        Shoot(jet, () => jet.healthPercentag <= 50, 800);
        Assert.True(jet.blackSmoke.isPlaying);
        Shoot(jet, null, 800);
        Assert.Equal("Enemy Death Anim", jet.tag);
        Assert.False(jet.GetComponent<Collider>().enabled);
        Assert.Equal(new[] { "Jet", "+50$" }, Feed());
        Seconds(5);
        Assert.Equal(1, NewSpawner.enemyesKilled);
        NoExceptions();
    }

    [Fact]
    public void L4_BackupJetInKillFeed()
    {
        Level(2);
        Enemy jet = null;
        var rewards = new System.Collections.Generic.List<string>();
        // Kills enemies in a fixed order: Stealth, Bomber, Civilian, then five Jets. Each reward
        // is recorded from the feed, and jet ends as the last Jet killed.
        foreach (string kind in new[] { "Stealth", "Bomber", "Civilian", "Jet", "Jet", "Jet", "Jet", "Jet" }) { Shoot(jet = Next(kind)); rewards.Add(Feed()[1]); }
        // The last jet must be one of the objects held in the spawner's pool lists.
        Assert.Contains(jet.gameObject, Get<NewSpawner>("Spawner").enemysPoolInfo.Values.SelectMany(l => l));
        Assert.Equal(Enemy.Difficulty.Hard, jet.currentDiffculty);
        Assert.NotEmpty(jet.enemyDirection);
        // A Jet is worth 50 in level 1, so it reads +100$ at Medium and +150$ at Hard. The
        // Civilian's negative reward still gets the + prefix.
        Assert.Equal(new[] { "+100$", "+80$", "+-100$", "+100$", "+100$", "+150$", "+150$", "+150$" }, rewards); // Medium twice, Hard three times the reward
        NoExceptions();
    }

    [Fact]
    public void L7_JetBombsTargetAndLeaves()
    {
        Level(1);
        // Two distinct jets are taken, so the test can check that both leave at their own exits.
        Enemy jet = Next("Jet"), other = Next("Jet", j => j != jet);
        // These transforms are captured before the drop, because after it the jet's target is
        // expected to become exit.
        Transform target = jet.target, exit = jet.alterTarget, otherExit = other.alterTarget;
        Until(() => All<Bomb>().Any(b => b.target == target.position));
        Bomb bomb = All<Bomb>().First(b => b.target == target.position);
        var pool = Get<BombsAndMissileAndEffectPooling>("Object Pooler");
        Assert.Contains(bomb.gameObject, pool.bombsAndMissilesAndEffects[pool.bombPrefap]);
        // The bomb must come from the pool's bomb list and carry damage 60.
        Assert.Equal(60, bomb.dameg);
        Assert.Equal(exit, jet.target);
        // Neither jet is attacked; both fly until deactivated, and enemyesKilled must remain 0.
        Until(() => !jet.gameObject.activeSelf && !other.gameObject.activeSelf);
        // each is removed at its exit point
        Assert.True(Flat(jet.transform.position, exit.position) <= 40 && Flat(other.transform.position, otherExit.position) <= 40);
        Assert.Empty(NewSpawner.enemesActev);
        Assert.Equal(0, NewSpawner.enemyesKilled);
        NoExceptions();
    }

    [Fact]
    public void L7_EasyJetFiresFlaresWhenTargeted()
    {
        Level(1);
        Enemy jet = Next("Jet"), other = Next("Jet", j => j != jet);
        Run("click Weapons switsh");
        // 130 ticks of lock set isTargeted and start the jet's flare particle system, which is
        // read by name through Field.
        Track(jet, 130);
        Assert.True(jet.GetComponent<EnemyJet>().isTargeted);
        Assert.True(Field<ParticleSystem>(jet.GetComponent<EnemyJet>(), "flairLouncher").isPlaying);
        Assert.Equal("Enemy Flared", jet.tag);
        // The other jet was never tracked, so its flares must stay off.
        Assert.False(Field<ParticleSystem>(other.GetComponent<EnemyJet>(), "flairLouncher").isPlaying);
        // The Flared tag must be gone within 3.1 seconds.
        Seconds(3.1f);
        Assert.Equal("Enemy Normal", jet.tag);
        NoExceptions();
    }

    [Fact]
    public void L7_JetWithTwoFlareReleases()
    {
        Level(1);
        // howManyFlareTimes is set to 2 before Next, so it is in place when the lock starts.
        Run("set Jet(Clone) EnemyJet howManyFlareTimes 2");
        Enemy jet = Next("Jet");
        var flares = jet.GetComponent<EnemyJet>();
        Run("click Weapons switsh");
        Track(jet, 130, () => jet.tag == "Enemy Flared");
        // The first release is marked by flarePosition. That value holds for 1.8 seconds and then
        // changes within 30 ticks, which is the second release.
        Vector3 first = flares.flarePosition;
        Seconds(1.8f);
        Assert.Equal(first, flares.flarePosition);
        Until(() => flares.flarePosition != first, 30);
        // Counting from the second release, the jet is still flared at 2.9 seconds and normal 0.2
        // seconds later.
        Seconds(2.9f);
        Assert.Equal("Enemy Flared", jet.tag);
        Seconds(0.2f);
        Assert.Equal("Enemy Normal", jet.tag);
        NoExceptions();
    }

    // Holds the missile lock on a jet; unless that brings its flares out, fires a missile and waits for
    // the flares of the chase. True when the flares came on the lock.
    bool FlaresOnLockElseChase(Enemy jet)
    {
        // The flare particle system is read by name once and then polled, both during the lock and
        // during the chase.
        var flares = Field<ParticleSystem>(jet.GetComponent<EnemyJet>(), "flairLouncher");
        Track(jet, 130);
        Assert.True(jet.GetComponent<EnemyJet>().isTargeted);
        // If the flares are already out after the 130-tick lock, no missile is fired.
        if (flares.isPlaying) return true;
        // The missile is fired at the locked jet, and up to 300 more ticks of tracking wait for
        // flares. By then isChasetByMissel must be set.
        Run("down Fire Buttons");
        Track(jet, 300, () => flares.isPlaying);
        Assert.True(jet.GetComponent<EnemyJet>().isChasetByMissel && flares.isPlaying);
        return false;
    }

    [Fact]
    public void L7_MediumJetFlaresOnLockOrChaseAsItsNumberSays()
    {
        Level(2);
        // Waits up to 12000 ticks for level 2's first jet, which must be Medium.
        Enemy first = Next("Jet", null, 12000);
        Assert.Equal(Enemy.Difficulty.Medium, first.currentDiffculty);
        // Setting -1 on the first jet is expected to make it flare on the lock alone. The second
        // jet keeps its own value of 0 or more and is expected to flare only once chased.
        Run("set Jet(Clone) EnemyJet randomForMediomFlares -1"); // the only jet up yet
        Enemy second = Next("Jet", j => j != first);
        Assert.True(Field<int>(second.GetComponent<EnemyJet>(), "randomForMediomFlares") >= 0);
        Run("click Weapons switsh");
        Assert.True(FlaresOnLockElseChase(first));
        Assert.False(FlaresOnLockElseChase(second));
        NoExceptions();
    }

    [Fact]
    public void L7_HardJetFlaresOnlyWhenChased()
    {
        Level(2);
        // Waits up to 15000 ticks for a jet of Hard difficulty. The lock alone must not bring out
        // its flares.
        Enemy jet = Next("Jet", e => e.currentDiffculty == Enemy.Difficulty.Hard, 15000);
        Run("click Weapons switsh");
        Assert.False(FlaresOnLockElseChase(jet));
        NoExceptions();
    }

    [Fact]
    public void L18_StealthJetOffRadar()
    {
        Level(2);
        Enemy stealth = Next("Stealth");
        Seconds(6);
        Assert.Equal("Enemy Stealth", stealth.tag);
        // After 6 seconds the stealth jet is inside the radar's enemyInsidZoon list, yet no active
        // enemy radar point may appear on the radar canvas.
        Assert.Contains(stealth.GetComponent<Collider>(), Get<Radarp>("Tunguska(Clone)").enemyInsidZoon);
        Transform canvas = Obj("radar canves").transform;
        // Points are matched by clone name and activeSelf, so inactive pooled points don't count.
        Assert.DoesNotContain(Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild), p => p.name == "Enemy Radar Point(Clone)" && p.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void L8_BomberBombsTarget()
    {
        Level(2);
        // The stealth jet is shot first; the bomber is then awaited within 4000 ticks.
        Shoot(Next("Stealth"));
        Enemy bomber = Next("Bomber");
        var building = bomber.target.GetComponent<BuldingHealth>();
        Transform exit = bomber.alterTarget;
        Until(() => All<Bomb>().Any(), 4000);
        // Single requires exactly one bomb at the moment the first one appears.
        Bomb bomb = All<Bomb>().Single();
        Vector3 start = bomb.transform.position, aim = bomb.target;
        // The bomb aims at ground level (y 0), within 10 of the building's target point on the
        // flat.
        Assert.Equal(0, aim.y);
        Assert.True(Flat(aim, bomber.target.position) <= 10);
        Tick(60);
        Vector3 mid = bomb.transform.position;
        // After 60 ticks the bomb must be lower and heading within 5 degrees of its aim on the
        // horizontal.
        Assert.True(mid.y < start.y && Off(bomb.transform, aim) < 5);
        Until(() => !bomb.gameObject.activeSelf);
        Assert.True(Explosion(bomb.transform.position, out _) < 1);
        Assert.True(Flat(bomb.transform.position, aim) < 15);
        // The building reads 120 after the first bomb and -40 once no bombs remain. Its health
        // number is not held at zero.
        Assert.Equal(120, building.BuldingHelthNumber());
        Until(() => !All<Bomb>().Any());
        Assert.Equal(-40, building.BuldingHelthNumber());
        Until(() => !bomber.gameObject.activeSelf, 3000);
        // The bomber is deactivated within 40 of its alterTarget exit.
        Assert.True(Flat(bomber.transform.position, exit.position) <= 40);
        NoExceptions();
    }

    [Fact]
    public void L8_BomberShotDownInItsZoneDropsNoMoreBombs()
    {
        Level(2);
        Shoot(Next("Stealth"));
        Enemy bomber = Next("Bomber");
        // The bomber is hurt to half health within 500 of its target and killed within 200.
        Until(() => Flat(bomber.transform.position, bomber.target.position) <= 500, 4000);
        Shoot(bomber, () => bomber.healthPercentag <= 50);
        Until(() => Flat(bomber.transform.position, bomber.target.position) <= 200);
        Shoot(bomber);
        int dropped = All<Bomb>().Count();
        // At death, targetDestans must be at most 150 and exactly one bomb must exist. The count
        // must still be the same 2.5 seconds later.
        Assert.True(bomber.targetDestans <= 150 && dropped == 1);
        Seconds(2.5f);
        Assert.Equal(dropped, All<Bomb>().Count());
        NoExceptions();
    }

    [Fact]
    public void L9_CruiseHitsBuilding()
    {
        Level(1);
        // A jet whose target has negative z is shot first; the cruise missile is then awaited.
        Shoot(Next("Jet", j => j.target.position.z < 0));
        Enemy cruise = Next("Cruise");
        var building = cruise.target.GetComponent<BuldingHealth>();
        Seconds(5);
        // Five seconds in, the cruise missile holds a height of exactly 50.
        Assert.Equal(50, cruise.transform.position.y);
        var flyby = Get<AudioSource>("cruseFlyby");
        Until(() => flyby.isPlaying);
        // The flyby source must be parented to the missile and start playing within 250 of the
        // player vehicle.
        Assert.Same(cruise.transform, flyby.transform.parent);
        Assert.True(Vector3.Distance(cruise.transform.position, Obj("Tunguska(Clone)").transform.position) < 250);
        Until(() => !cruise.gameObject.activeSelf);
        // The impact leaves the building at 50 and adds a Destruction Hole clone under it.
        Assert.Equal(50, building.BuldingHelthNumber());
        Assert.NotNull(building.transform.Find("Destruction Hole(Clone)"));
        Assert.True(Explosion(cruise.transform.position, out _) < 5);
        Assert.True(Sound("explosionEffectPlace"));
        Assert.DoesNotContain(cruise, NewSpawner.enemesActev);
        NoExceptions();
    }

    [Fact]
    public void L9_CruiseShotDown()
    {
        Level(1);
        Enemy cruise = Next("Cruise");
        var flyby = Get<AudioSource>("cruseFlyby");
        Until(() => flyby.isPlaying);
        // Shooting continues until the missile is deactivated rather than merely marked dead.
        Shoot(cruise, () => !cruise.gameObject.activeSelf);
        Assert.Equal(new[] { "Cruise", "+30$" }, Feed());
        Assert.True(Explosion(cruise.transform.position, out GameObject fx) < 5);
        // On a shot-down missile, child 3 of the nearest explosion stays inactive.
        Assert.False(fx.transform.GetChild(3).gameObject.activeSelf);
        Assert.True(Sound("explosionEffectPlace"));
        // The flyby source must stop and be re-parented under Level Audio.
        Assert.False(flyby.isPlaying);
        Assert.Same(Obj("Level Audio").transform, flyby.transform.parent);
        Assert.Equal(1, NewSpawner.enemyesKilled);
        Assert.Equal(30, NewSpawner.enemyKillsReward);
        NoExceptions();
    }

    [Fact]
    public void L9_CruiseHitsObstacle()
    {
        Level(1);
        Enemy cruise = Next("Cruise");
        Seconds(3);
        // A layer-8 box, 50 by 50 by 10, is placed 60 ahead of the missile. The missile must
        // explode within 1 of where it vanished and within 60 ticks.
        var wall = new GameObject("Obstacle") { layer = 8 };
        wall.AddComponent<BoxCollider>().size = new Vector3(50, 50, 10);
        wall.transform.position = cruise.transform.position + cruise.transform.forward * 60;
        Until(() => !cruise.gameObject.activeSelf, 60);
        Assert.True(Explosion(cruise.transform.position, out GameObject fx) < 1);
        Assert.False(fx.transform.GetChild(3).gameObject.activeSelf);
        Assert.True(Sound("explosionEffectPlace"));
        Assert.DoesNotContain(cruise, NewSpawner.enemesActev);
        // A crash into an obstacle removes the missile but, unlike a shot-down missile, counts no
        // kill.
        Assert.Equal(0, NewSpawner.enemyesKilled);
        NoExceptions();
    }

    [Fact]
    public void L10_AirlinerShotDown()
    {
        Level(2);
        // Level 2 sends the Stealth and Bomber before the airliner, so both are shot down first.
        Shoot(Next("Stealth"));
        Shoot(Next("Bomber"));
        Enemy plane = Next("Civilian");
        Tick(2);
        // Two ticks after spawning, the airliner already heads within 0.1 degree of its target on
        // the horizontal.
        Assert.True(Off(plane.transform, plane.target.position) < 0.1f);
        Run("click Weapons switsh");
        // Missile fire is held while the lock tracks the airliner for up to 1500 ticks.
        Run("down Missile Fire Button");
        Track(plane, 1500, () => plane.isDeath);
        Run("up Missile Fire Button");
        Assert.True(plane.isDeath);
        Assert.Equal(new[] { "Civilian", "+-100$" }, Feed());
        Until(() => !plane.gameObject.activeSelf, 120);
        Assert.True(Explosion(plane.transform.position, out GameObject fx) < 1);
        // The airliner's explosion is scaled up to 8 on every axis.
        Assert.Equal(Vector3.one * 8, fx.transform.localScale);
        Assert.True(Sound("explosionEffectPlace"));
        Assert.DoesNotContain(plane, NewSpawner.enemesActev);
        NoExceptions();
    }
}
