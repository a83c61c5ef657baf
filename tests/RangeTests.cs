/*
 * Play-mode tests for the level loaded by "load 3": touch and keyboard turrets, the zoom and orbit
 * cameras, Santa being shot down, and the plane, missile and bomb flight paths. Each test drives
 * the booted game only through host commands and frame ticks. It then reads transforms, components
 * and live object counts to check what the game did. The constructor resets shared statics before
 * loading, so every test starts from the same state whatever ran before.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RangeTests : GameTest
{
    public RangeTests()
    {
        // Static fields keep their values between tests run in one process, so these two are put
        // back before the scene loads.
        UiScripte.weponSwitsh = true; // statics as a fresh start has them
        Pcontrols.selctedTarget = null;
        Run("load 3");
        Tick(2);
    }

    /// <summary>
    /// Key down, the given number of frames, key up, then one more frame so the release is seen;
    /// Hold("F", 1) therefore takes three frames.
    /// </summary>
    void Hold(string key, int frames) { Run("key " + key + " down"); Tick(frames); Run("key " + key + " up"); Tick(1); }
    // A finger down at x (left half fires, right half aims), held still or moving by (dx, dy), then lifted.
    void Finger(int id, int x, int frames, int dx = 0, int dy = 0)
    {
        // Each phase gets its own tick so the game sees began, then moved or stationary, then
        // ended as separate frames; "none" afterwards clears the touch.
        Run($"touch {id} began {x} 500"); Tick(1);
        Run($"touch {id} {(dx == 0 && dy == 0 ? "stationary" : "moved")} {x} 500 {dx} {dy}"); Tick(frames);
        Run($"touch {id} ended {x} 500"); Tick(1); Run($"touch {id} none");
    }
    Transform T(string name) => Obj(name).transform;
    /// <summary>
    /// Matches the exact name, so spawned copies must be counted as "Name(Clone)".
    /// </summary>
    int Count(string name) => StandIn.Engine.LiveObjects().Count(g => g.name == name);

    [Fact]
    public void R1_TouchTurret()
    {
        // Gun mode shows the crosshair; missile mode shows the targeting circle.
        Assert.True(Obj("Crosshair").activeSelf);
        Assert.False(Obj("Targeting Circle").activeSelf);
        Finger(1, 100, 30);
        Assert.True(Get<ParticleSystem>("Gun Launcher 1").particleCount > 0 && Get<ParticleSystem>("Gun Launcher 2").particleCount > 0);
        Assert.NotEqual(Quaternion.identity, T("Touch Turret Barrel").localRotation);
        Vector3 aim = T("Touch Turret Mozzle").eulerAngles;
        // A right-half drag of (60, -30) held for 10 frames should pitch the muzzle up by 5
        // degrees and yaw it to 10; the next drag goes the opposite way.
        Finger(2, 1500, 10, 60, -30);
        Assert.Equal(aim.x - 5, T("Touch Turret Mozzle").eulerAngles.x, 2);
        Assert.Equal(10, T("Touch Turret Mozzle").eulerAngles.y, 2);
        Finger(2, 1500, 10, -60, 30);

        Run("click Weapon Button");
        // 190 frames gives the lock time to form, and the red lock colour is checked as its sign.
        Tick(190);
        Assert.False(Obj("Crosshair").activeSelf);
        Assert.True(Obj("Targeting Circle").activeSelf && Obj("Target Lock").activeSelf);
        Assert.Equal(Color.red, Get<RawImage>("Target Lock").color);
        // A one-frame tap on the fire half launches exactly one missile at the locked target and
        // turns the lock white.
        Finger(1, 100, 1);
        Missle missile = Assert.Single(All<Missle>());
        Assert.Same(T("Radar Target"), missile.target);
        Assert.Equal(Color.white, Get<RawImage>("Target Lock").color);
        Tick(270);
        Assert.True(Get<Enemy>("Radar Target").healthPercentag < 100);
        NoExceptions();
    }

    [Fact]
    public void R1_MissileWaitsForLock()
    {
        Run("click Weapon Button");
        // 60 frames shows the lock image but is too short to lock, so the tap that follows
        // launches nothing.
        Tick(60);
        Assert.True(Obj("Target Lock").activeSelf);
        Finger(1, 100, 1);
        Assert.Empty(All<Missle>());
        Assert.Equal(Color.white, Get<RawImage>("Target Lock").color);
        // Turning away hides the lock and puts the private-named targeting timer back to 3; after
        // 200 more frames a tap still launches nothing.
        Finger(2, 1500, 30, 60);
        Assert.False(Obj("Target Lock").activeSelf);
        Assert.Equal(3, Get<Pcontrols>("Touch Turret").targtingTimer);
        Tick(200);
        Finger(1, 100, 1);
        Assert.Empty(All<Missle>());
    }

    [Fact]
    public void R2_KeyboardTurret()
    {
        Run("mouse 0 down 960 540");
        Run("axis \"Mouse X\" 0.02");
        Run("axis \"Mouse Y\" 0.01");
        // Mouse Y is half of Mouse X here, and the expected angles keep that ratio: 8.333 is half
        // of 16.667.
        Tick(10);
        Assert.Equal(16.667f, T("Keyboard Turret").eulerAngles.y, 2);
        Assert.Equal(8.333f, T("Keyboard Gun").localEulerAngles.x, 2);
        Run("mouse 0 up");
        Hold("F", 1);
        Hold("R", 1);
        // After F and R, both the gun and the missile pod must point within 1 degree of Santa.
        Tick(3);
        foreach (string aim in new[] { "Keyboard Gun", "Keyboard Missile Pod" })
            Assert.True(Vector3.Angle(T(aim).forward, T("Santa").position - T(aim).position) < 1, aim);
        Hold("Space", 30);
        Assert.True(Get<ParticleSystem>("Keyboard Muzzle Flash").particleCount > 0);
        Assert.True(Get<Santa>("Santa").health < 20);
        Hold("B", 1);
        Missle missile = Assert.Single(All<Missle>());
        Assert.Same(T("Keyboard Missile Target"), missile.target);
        // One missile launch leaves two launch smoke clones.
        Assert.Equal(2, Count("Launch Smoke(Clone)"));
        Tick(270);
        Assert.True(Get<Enemy>("Keyboard Missile Target").healthPercentag < 100);
        NoExceptions();
    }

    [Fact]
    public void R2_OnlyOneMissile()
    {
        // Holding B for five frames, waiting out the missile and pressing again must still give no
        // live missile and no third smoke clone.
        Hold("B", 5);
        Tick(270);
        Hold("B", 1);
        Assert.Empty(All<Missle>());
        Assert.Equal(2, Count("Launch Smoke(Clone)"));
    }

    [Fact]
    public void R3_CameraTools()
    {
        Camera zoom = Get<Camera>("Zoom Camera");
        Run("axis \"Mouse ScrollWheel\" 0.1");
        Tick(5);
        // Two frames of the opposite scroll then raise the field of view by 4, from 50 to 54.
        Assert.Equal(50, zoom.fieldOfView);
        Run("axis \"Mouse ScrollWheel\" -0.1");
        Tick(2);
        Assert.Equal(54, zoom.fieldOfView);
        Run("axis \"Mouse ScrollWheel\" 0");
        Hold("Z", 30);
        Assert.InRange(zoom.fieldOfView, 30, 40);
        Hold("Z", 120);
        Assert.InRange(zoom.fieldOfView, 13, 15);
        Hold("X", 180);
        Assert.InRange(zoom.fieldOfView, 60, 62);
        // However far it zooms, the zoom camera stays aimed at the plane.
        Assert.True(Vector3.Angle(zoom.transform.forward, T("Plane").position - zoom.transform.position) < 0.1f);

        Transform orbit = T("Orbit Camera"), turret = T("Touch Turret");
        Run("mouse 0 down 960 540");
        Tick(1);
        // Moving the held mouse 192 pixels right turns the orbit camera to a yaw of 342; the next
        // 108-pixel move down gives a pitch of 342.
        Run("mouse 0 down 1152 540");
        Tick(1);
        Assert.Equal(342, orbit.eulerAngles.y, 2);
        Run("mouse 0 down 1152 648");
        Tick(1);
        Assert.Equal(342, orbit.eulerAngles.x, 2);
        // The orbit camera keeps 7 units from the turret and looks straight at it.
        Assert.Equal(7, Vector3.Distance(orbit.position, turret.position), 3);
        Assert.True(Vector3.Angle(orbit.forward, turret.position - orbit.position) < 0.1f);
    }

    [Fact]
    public void R4_SantaShotDown()
    {
        Santa santa = Get<Santa>("Santa");
        Rigidbody body = Get<Rigidbody>("Santa");
        Tick(1);
        // Santa flies at 5 units per second along z before being hit.
        Assert.Equal(new Vector3(0, 0, 5), body.velocity);
        Hold("F", 1);
        Run("key Space down");
        // Fire until health drops to 10 or below, for at most 300 frames; at that point the speed
        // halves to 2.5 and a falling deer replaces Deer 1.
        for (int i = 0; i < 300 && santa.health > 10; i++) Tick(1);
        Tick(1);
        Assert.Equal(2.5f, santa.speed);
        Assert.Equal(2.5f, body.velocity.magnitude, 3);
        Assert.True(Obj("Falling Deer 1").activeSelf && !Obj("Deer 1").activeSelf);
        // At zero health Santa stops, gravity takes over, and dust spawns only when it reaches the
        // ground, after the 200 frames that follow.
        for (int i = 0; i < 300 && santa.health > 0; i++) Tick(1);
        Run("key Space up");
        Tick(1);
        Assert.Equal(0, santa.speed);
        Assert.True(body.useGravity);
        Assert.Equal(0, Count("Sleigh Dust(Clone)"));
        Tick(200);
        Assert.Equal(1, Count("Sleigh Dust(Clone)"));
        Assert.Equal(4, Count("Deer Dust(Clone)"));
        // A second ground contact (Unity's bodies bounce; the stand-in's fall through): no more dust.
        Run("set Santa Transform position 300,30,100");
        Run("set Falling Deer 1 Transform position 290,20,100");
        Tick(60);
        Assert.Equal(1, Count("Sleigh Dust(Clone)"));
        Assert.Equal(4, Count("Deer Dust(Clone)"));
        NoExceptions();
    }

    [Fact]
    public void R5_PlaneHoldsAltitude()
    {
        // Each altitude gets 240 frames to settle; then 20 samples, 30 frames apart, must stay
        // within half a unit of the target.
        Run("set Plane fly targetAltitude 110");
        Transform plane = T("Plane");
        Tick(240);
        for (int i = 0; i < 20; i++) { Tick(30); Assert.InRange(plane.position.y, 109.5f, 110.5f); }
        Run("set Plane fly targetAltitude 95");
        Tick(240);
        for (int i = 0; i < 20; i++) { Tick(30); Assert.InRange(plane.position.y, 94.5f, 95.5f); }
        Assert.True(plane.position.z > 600);
    }

    [Fact]
    public void R6_SimpleMissile()
    {
        Transform msl = T("Simple Missile");
        Tick(120);
        // After 120 frames the missile flies level at height 30; 30 frames later it has pitched
        // down between 10 and 90 degrees.
        Assert.Equal(30, msl.position.y, 2);
        Assert.Equal(0, msl.eulerAngles.x, 2);
        Assert.True(msl.position.z > 200);
        Tick(30);
        Assert.InRange(msl.eulerAngles.x, 10, 90);
        Tick(60);
        Assert.Null(Obj("Simple Missile"));
        // Once the missile object is gone, the explosion clone must lie within 5 units of the
        // target, and the explosion sound moves to that spot and plays.
        Assert.True(Vector3.Distance(T("Msl Explosion(Clone)").position, T("Msl Target").position) < 5);
        AudioSource sound = Get<AudioSource>("explosionEffectPlace");
        Assert.True(sound.isPlaying);
        Assert.Equal(T("Msl Explosion(Clone)").position, sound.transform.position);
    }

    [Fact]
    public void R7_CurveBomb()
    {
        Transform bomb = T("Curve Bomb");
        Tick(160);
        // At frame 160 the bomb reaches (-900, 60, 100) heading along (0, -80, 200); by frame 320
        // it is at the target.
        Assert.True(Vector3.Distance(bomb.position, new Vector3(-900, 60, 100)) < 1);
        Assert.True(Vector3.Angle(bomb.forward, new Vector3(0, -80, 200)) < 2);
        Tick(160);
        Assert.True(Vector3.Distance(bomb.position, T("Bomb Target").position) < 1.5f);
        Tick(60);
        Assert.True(Vector3.Angle(bomb.forward, new Vector3(0, -80, 100)) < 2); // on along its arrival heading
        Assert.True(bomb.position.z > 230);
    }
}
