/*
 * Play-mode tests for the turret levels entered through the menu: aiming by touch or joystick, gun
 * fire, missile lock, launch and flight, and camera zoom. Players are bought by adding money,
 * selecting and clicking Buy; Level then starts level N with that player. Aiming is done by
 * turning the "Controller" transform straight at a jet with LookAt each frame, in place of player
 * input. Private state such as the first Player's targeting timer, target and ray camera is read
 * with Field. Lock-on waits until that timer drops below zero.
 */
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    Player P => All<Player>().First();
    /// <summary>
    /// The lock counts as formed once this timer is below zero; when a lock breaks it goes back to
    /// 3.
    /// </summary>
    float Timer => Field<float>(P, "_targtingTimer");
    EnemyJet[] Jets => All<EnemyJet>().ToArray();
    Transform Turret(string name) => Obj(name).transform;

    void Buy(int player) { Run("call BaceUi AddMoney 5000"); Run("call BaceUi PlayerSelection " + player); Run("click Buy Button"); }
    /// <summary>
    /// LookAt on the Controller stands in for the player's aim; the turret base and muzzle then
    /// follow it.
    /// </summary>
    void Aim(Component at) { Turret("Controller").LookAt(at.transform); }
    void AimFor(Component at, int frames) { for (int i = 0; i < frames; i++) { Aim(at); Tick(1); } }
    /// <summary>
    /// This two-argument form is chosen over the base class Until for every call in this class, and
    /// it stops after 900 frames without failing, so the asserts after each call do the checking.
    /// </summary>
    void Until(System.Func<bool> done, Component at = null) { for (int i = 0; i < 900 && !done(); i++) { if (at != null) Aim(at); Tick(1); } }
    void LockOn(Component at) { Until(() => Timer < 0, at); }
    Missle Flying => All<Missle>().SingleOrDefault();
    /// <summary>
    /// Angles are compared within plus or minus 0.1 degree.
    /// </summary>
    static void Near(float want, float got) { Assert.InRange(got, want - 0.1f, want + 0.1f); }

    [Fact]
    public void L2_AimTurretByTouch()
    {
        Run("click Settings Button");
        // Control scheme 1 is touch steering, which hides the joystick.
        Run("call SettingsMenu SetControls 1");
        Run("click Exit Settings");
        Level(1);
        Assert.False(Obj("Joystick").activeSelf);
        Run("touch 0 began 300 500"); Tick(1);
        Run("touch 0 moved 300 500 30 6"); Tick(30);
        // During a left-half drag the Controller turns to its aim at once (yaw 75, pitch 315)
        // while the base is still at 30; after release and 60 frames the base and muzzle have
        // caught up.
        Near(75, Turret("Controller").eulerAngles.y);
        Near(315, Turret("Controller").eulerAngles.x);
        Near(30, Turret("Bace").eulerAngles.y);
        Run("touch 0 ended 300 500"); Tick(60);
        Near(75, Turret("Bace").eulerAngles.y);
        Near(315, Turret("Mozzle").eulerAngles.x);
        Run("touch 1 began 1500 500"); Tick(1);
        // A drag on the right half leaves the Controller at 75, so only left-half touches steer.
        Run("touch 1 moved 1500 500 30 6"); Tick(30);
        Near(75, Turret("Controller").eulerAngles.y);
        Run("touch 1 none");
        Run("click Change Camera");
        Run("touch 0 began 300 500"); Tick(1);
        Run("touch 0 moved 300 500 30 6"); Tick(30);
        Run("touch 0 ended 300 500"); Tick(1);
        // In first person the same drag turns the base to 167.5, and the muzzle matches the
        // Controller exactly.
        Near(167.5f, Turret("Bace").eulerAngles.y);
        Assert.Equal(Turret("Mozzle").eulerAngles, Turret("Controller").eulerAngles);
        NoExceptions();
    }

    [Fact]
    public void L2_AimTurretByJoystick()
    {
        Level(1);
        Assert.True(Obj("Joystick").activeSelf);
        Run("down Joystick 400 350"); Tick(30);
        // In third person the joystick sets the Controller and the base follows after release; in
        // first person the base and muzzle turn while the stick is still held.
        Near(33.54f, Turret("Controller").eulerAngles.y);
        Near(313.23f, Turret("Controller").eulerAngles.x);
        Run("up Joystick"); Tick(60);
        Near(33.54f, Turret("Bace").eulerAngles.y);
        Run("click Weapons switsh"); Tick(60);
        // After 60 frames in missile mode, the missile base has pitched to 348.
        Near(348, Turret("Missile Bace").eulerAngles.x);
        Run("click Weapons switsh");
        Run("click Change Camera");
        Run("down Joystick 400 350"); Tick(30);
        Near(73.79f, Turret("Bace").eulerAngles.y);
        Near(293.1f, Turret("Mozzle").eulerAngles.x);
        Run("up Joystick"); Tick(30);
        Near(73.79f, Turret("Bace").eulerAngles.y);
        NoExceptions();
    }

    [Fact]
    public void L3_FireGunWhileHeld()
    {
        Buy(1);
        Level(1);
        Run("down Fire Buttons"); Tick(60);
        // 60 frames of holding give 10 shots, one every 6 frames, which is 10 per second at the 60
        // frames per second that Seconds assumes.
        Assert.Equal(10, NewSpawner.shotsFired);
        Assert.Equal(10, Get<ParticleSystem>("Gun Particles").particleCount);
        Assert.Equal(25, Get<Damage>("Gun Particles").DamegAmunt());
        Assert.True(Get<AudioSource>("Gun Sound").isPlaying);
        Run("up Fire Buttons");
        Assert.False(Get<AudioSource>("Gun Sound").isPlaying);
        Assert.True(Get<AudioSource>("Gun Eco").isPlaying);
        Tick(30);
        // Shots stop as soon as the button is released, and 30 idle frames add none.
        Assert.Equal(10, NewSpawner.shotsFired);
        Run("set Shilka(Clone) Gun enabled false");
        // Turning the Gun component off and on must not stop it firing, as the next burst raises
        // the count from 10 to 20.
        Run("set Shilka(Clone) Gun enabled true");
        Run("down Fire Buttons"); Tick(60); Run("up Fire Buttons");
        Assert.Equal(20, NewSpawner.shotsFired); // fires again once switched back on
        NoExceptions();
    }

    [Fact]
    public void L3_SeveralBarrelsTakeTurns()
    {
        Level(1);
        Run("down Fire Buttons");
        var x = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 30; i++)
        {
            float shots = NewSpawner.shotsFired;
            Tick(1);
            // A barrel position is recorded only on frames where the shot counter went up.
            if (NewSpawner.shotsFired > shots) x.Add(Turret("Effect Holder").localPosition.x);
        }
        // 30 frames at one shot per 6 frames gives five shots, and the effect holder alternates
        // between the two barrels at x = -0.5 and 0.5.
        Assert.Equal(new[] { -0.5f, 0.5f, -0.5f, 0.5f, -0.5f }, x);
        NoExceptions();
    }

    [Fact]
    public void L3_RotatingBarrelFiresPooledBullets()
    {
        Buy(2);
        Level(1);
        Run("down Fire Buttons"); Tick(60);
        Bullet[] bullets = All<Bullet>().ToArray();
        // Player 2's bullets come from a pool of 30, so 60 frames of fire leave 10 active bullets,
        // each at about 800 units per second, while the barrel spins about z.
        Assert.Equal(10, bullets.Length);
        Assert.All(bullets, b => Near(800, b.GetComponent<Rigidbody>().velocity.magnitude));
        Assert.Equal(30, Get<ObjectPooler>("Bullet Pool").pooledObjects.Count);
        Assert.NotEqual(0, Turret("Rotating Barrel").localEulerAngles.z);
        Run("up Fire Buttons");
        Assert.True(Get<AudioSource>("Gun Eco").isPlaying);
        Seconds(2);
        // Two seconds after release no bullets are left.
        Assert.Empty(All<Bullet>());
        NoExceptions();
    }

    [Fact]
    public void L5_SwitchWeaponLockOnAndLead()
    {
        Level(1);
        Run("click Weapons switsh");
        Assert.True(Obj("Missile Fire Button").activeSelf);
        Assert.False(Obj("Gun Fire Button").activeSelf);
        Assert.True(Obj("TargtingCircle").activeSelf);
        Tick(280);
        // 280 frames let two jets enter the radar zone.
        Assert.Equal(2, Get<Radarp>("Tunguska(Clone)").enemyInsidZoon.Length);
        EnemyJet jet = Jets[0];
        AimFor(jet, 1);
        Assert.Equal(jet.transform, Field<Transform>(P, "target"));
        Assert.True(Obj("TargetLock").activeSelf);
        Assert.True(Get<AudioSource>("Missle Beeb Source").isPlaying);
        Assert.True(jet.isTargeted);
        // After 150 frames of tracking, the jet's tag becomes "Enemy Flared", the lock image hides
        // and the timer goes back to 3.
        AimFor(jet, 150); // a targeted jet fires flares after 2 s and breaks the lock
        Assert.Equal("Enemy Flared", jet.tag);
        Assert.False(Obj("TargetLock").activeSelf);
        Assert.Equal(3, Timer);
        LockOn(jet);
        Assert.Equal(Color.red, Get<Image>("TargetLock").color);
        Run("click Weapons switsh");
        Assert.False(Obj("TargetLock").activeSelf);
        AimFor(jet, 1);
        Assert.True(Obj("TargetLead").activeSelf);
        Vector3 seen = Field<Camera>(P, "rayCamera").WorldToScreenPoint(jet.transform.position);
        // The lead marker must lie more than 5 pixels (x plus y distance) from the jet's screen
        // point, so it marks an aim point ahead of the jet.
        Assert.True(Mathf.Abs(seen.x - Turret("TargetLead").position.x) + Mathf.Abs(seen.y - Turret("TargetLead").position.y) > 5);
        NoExceptions();
    }

    [Fact]
    public void L6_LaunchMissileOnLockAndHit()
    {
        Level(1);
        Run("click Weapons switsh");
        Tick(200);
        EnemyJet jet = Jets[0];
        Run("down Fire Buttons");
        AimFor(jet, 100);
        // While the lock is still forming, holding fire launches nothing and all 4 missiles stay
        // on the launcher.
        Assert.Equal(4, MisselLauncher.numberOfMissles);
        Assert.Null(Flying);
        Until(() => Flying != null, jet);
        Run("up Fire Buttons");
        Missle m = Flying;
        Assert.Equal(3, MisselLauncher.numberOfMissles);
        Assert.Equal("3", Get<TMP_Text>("Missile Count").text);
        Assert.Equal(jet.transform, m.target);
        // The launched missile belongs to one of the pooler's lists, which is why a later launch
        // can hand the same object out again.
        Assert.Contains(Get<BombsAndMissileAndEffectPooling>("Object Pooler").bombsAndMissilesAndEffects.Values, l => l.Contains(m.gameObject));
        Assert.True(Obj("Missile Launch Effect(Clone)").activeSelf);
        Assert.True(Get<AudioSource>("Rocket Sound").isPlaying);
        Tick(1);
        // The jet is marked as chased only from the frame after launch.
        Assert.True(jet.isChasetByMissel);
        Until(() => !m.gameObject.activeSelf);
        Assert.Equal("Enemy Death Anim", jet.tag);
        // Once the missile object has gone inactive, the jet is dying and the explosion lies
        // within 20 units of it.
        Assert.InRange(Vector3.Distance(Turret("Missile Explosion(Clone)").position, jet.transform.position), 0, 20);
        LockOn(Jets.First(j => j != jet)); // the pool hands the same missile out again, at its launch speed
        Run("down Fire Buttons"); Tick(1); Run("up Fire Buttons");
        Assert.Same(m, Flying);
        Assert.InRange(m.missileSpeed, 120, 121);
        NoExceptions();
    }

    [Fact]
    public void L6_InterceptMissileHitsNoLockOnStealth()
    {
        Buy(2);
        // On level 2 the jet seen with player 2 never becomes targeted after 100 frames of aiming;
        // the test then goes back through the menu to level 1, where the same player's missile has
        // its intercept flag set and still kills the jet.
        Level(2);
        Run("click Weapons switsh");
        Until(() => Jets.Any());
        EnemyJet stealth = Jets[0];
        AimFor(stealth, 100);
        Assert.False(stealth.isTargeted);
        Run("load 0");
        Level(1);
        Run("click Weapons switsh");
        Tick(200);
        EnemyJet jet = Jets[0];
        Run("down Fire Buttons");
        Until(() => Flying != null, jet);
        Run("up Fire Buttons");
        Missle m = Flying;
        Assert.True(m.intersept);
        Until(() => !m.gameObject.activeSelf);
        Assert.Equal("Enemy Death Anim", jet.tag);
        NoExceptions();
    }

    [Fact]
    public void L6_ColdLaunchDecoyedByFlares()
    {
        Buy(1);
        Level(1);
        Run("click Weapons switsh");
        Tick(280);
        EnemyJet first = Jets[0], second = Jets[1];
        LockOn(first);
        // Aiming at the second jet after the first is locked moves the lock over to it.
        AimFor(second, 1); // the lock carries over to the second jet, which has its flares left
        Run("down Fire Buttons"); Tick(1); Run("up Fire Buttons");
        Missle m = Flying;
        Assert.Equal(second.transform, m.target);
        Assert.True(Get<AudioSource>("Rocket Thoomp Sound").isPlaying);
        Assert.False(m.Particle.isPlaying);
        // A cold launch plays the thump first, and the missile's particle stays off until about
        // 0.6 seconds (36 frames) in.
        Seconds(0.6f);
        Assert.True(m.Particle.isPlaying);
        Until(() => second.missleImmunity);
        // When the jet turns immune, its flare position is where the jet stood on that frame; the
        // next frame the missile switches to chasing that point.
        Assert.Equal(second.transform.position, second.flarePosition);
        Tick(1);
        Assert.True(m.chaseFlair);
        Assert.Equal(second.flarePosition, m.flareTarget);
        Until(() => !m.gameObject.activeSelf);
        Assert.InRange(Vector3.Distance(Turret("Missile Explosion(Clone)").position, second.flarePosition), 0, 6);
        // The missile explodes within 6 units of the flare, and the jet keeps full health.
        Assert.Equal(100, second.enemyScript.GetHealth());
        NoExceptions();
    }

    [Fact]
    public void L6_MissileMissesWhenTargetIsGone()
    {
        Level(1);
        Run("click Weapons switsh");
        Tick(200);
        EnemyJet jet = Jets[0];
        LockOn(jet);
        Run("down Fire Buttons"); Tick(1); Run("up Fire Buttons");
        Missle hit = Flying;
        LockOn(jet);
        Run("down Fire Buttons"); Tick(1); Run("up Fire Buttons");
        // Two missiles go at one jet; the first kills it, and the second stays active until about
        // 2.1 seconds (126 frames) later, when it deactivates and leaves an explosion.
        Missle miss = All<Missle>().Single(x => x != hit);
        Until(() => !hit.gameObject.activeSelf);
        Assert.Equal("Enemy Death Anim", jet.tag);
        Assert.True(miss.gameObject.activeSelf);
        Seconds(2.1f);
        Assert.False(miss.gameObject.activeSelf);
        Assert.True(Obj("Missile Explosion(Clone)").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void L15_SwitchCameraAndZoom()
    {
        Level(1);
        Playerui ui = Get<Playerui>("Tunguska(Clone)");
        Vignette vignette = Field<Vignette>(ui, "_vignette");
        Run("click Change Camera");
        Assert.True(ui.isFirstPerson);
        // First person raises its camera's priority to 60 and drops the third-person camera to 10;
        // switching back swaps them.
        Assert.Equal(60, ui.cinemachine1Person.Priority);
        Assert.Equal(10, ui.cinemachine3Person.Priority);
        Assert.True(Obj("Reverb Zone(Clone)").activeSelf);
        Assert.True(Obj("Zoom Slider").activeSelf);
        Assert.False(vignette.active);
        float wide = ui.cinemachine1Person.m_Lens.FieldOfView;
        Run("set Zoom Slider Slider value 60");
        Run("call LevelUi ZoomSlider");
        // A slider value of 60 cuts the first-person field of view below a tenth of its wide
        // value, turns on the vignette and lowers the aim sensitivity below 5.
        Assert.True(ui.cinemachine1Person.m_Lens.FieldOfView < wide / 10);
        Assert.True(vignette.active);
        Assert.True(Get<Inputp>("Tunguska(Clone)").sensitivity < 5);
        Run("click Change Camera");
        Tick(1);
        Assert.False(ui.isFirstPerson);
        Assert.Equal(10, ui.cinemachine1Person.Priority);
        Assert.Equal(60, ui.cinemachine3Person.Priority);
        Assert.False(Obj("Reverb Zone(Clone)").activeSelf);
        Assert.False(Obj("Zoom Slider").activeSelf);
        Assert.False(vignette.active);
        // Leaving first person turns the vignette off and puts the sensitivity back to 5.
        Assert.Equal(5, Get<Inputp>("Tunguska(Clone)").sensitivity);
        NoExceptions();
    }
}
