using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildingTests : GameTest
{

    /// <summary>
    /// Counts the radar mark clones still alive; the count follows the target list, 4 at the start
    /// of level 1 and 3 once one building has fallen.
    /// </summary>
    int Marks() => StandIn.Engine.LiveObjects().Count(g => g.name == "Target Radar Mark(Clone)");

    [Fact]
    public void L11_BuildingFallsAtTheNextHit()
    {
        Reopen("{\"curentPlayer\":2,\"playerUnlock\":[true,true,true,false],\"levelsUnlocked\":1}");
        Level(1);
        var targets = Get<TaScolecter>("main_level").targets;
        Assert.Equal(4, Marks());
        Until(() => All<Enemy>().Any(e => e.name == "Cruise(Clone)"));
        Transform t = All<Enemy>().Single(e => e.name == "Cruise(Clone)").target, part = t.GetChild(0), gravel = t.GetChild(1);
        var building = t.GetComponent<BuldingHealth>();
        Obj("Controller").transform.LookAt(t.position + Vector3.up * 30);
        // Health below zero does not drop the building by itself: ten frames later it is still a
        // target and its gravel is still hidden, and the gun hit below is what starts the fall.
        Until(() => building.BuldingHelthNumber() < 0);
        Assert.Equal(-10, building.BuldingHelthNumber());
        Assert.Null(t.Find("Destruction Hole(Clone)"));
        Tick(10);
        Assert.Contains(t, targets);
        Assert.False(gravel.gameObject.activeSelf);
        Run("down Gun Fire Button");
        Tick(1);
        Run("up Gun Fire Button");
        Material m = building.GetComponent<Renderer>().material;
        Assert.True(m.IsKeywordEnabled("_EMISSION"));
        Until(() => !m.IsKeywordEnabled("_EMISSION"), 30);
        float off = Time.time;
        Until(() => m.IsKeywordEnabled("_EMISSION"), 30);
        // The gap with the emission off is compared after rounding to one decimal place, so
        // anything from about 0.15 to 0.25 seconds counts as 0.2.
        Assert.Equal(0.2f, Time.time - off, 1);
        Until(() => !m.IsKeywordEnabled("_EMISSION"), 30);
        Assert.False(gravel.gameObject.activeSelf);
        Until(() => gravel.gameObject.activeSelf, 60);
        Assert.DoesNotContain(t, targets);
        Tick(1);
        Assert.Equal(3, Marks());
        Assert.True(t.Find(t.name + " Smoke").GetComponent<ParticleSystem>().isPlaying);
        var sound = Get<AudioSource>("buldingSoundEffictPlace");
        Assert.True(sound.isPlaying && sound.loop);
        Assert.Equal("bulding fall loop", sound.clip.name);
        Assert.Equal(t.position, sound.transform.position);
        // Partway through, the part has sunk only partly and the gravel has grown only partly;
        // after 3.1 seconds in total they reach y -60 and scale (3,1,3).
        Seconds(1.5f);
        Assert.InRange(part.position.y, -40f, -20f);
        Assert.InRange(gravel.localScale.x, 1.5f, 2.5f);
        Seconds(1.6f);
        Assert.Equal(-60, part.position.y);
        Assert.Equal(new Vector3(3, 1, 3), gravel.localScale);
        Assert.True(sound.isPlaying && !sound.loop && sound.clip == null);
        Seconds(1);
        Assert.True(t == null);
        NoExceptions();
    }

    [Fact]
    public void L11_HitsWhileItBlinksAndFallsChangeNothing()
    {
        Reopen("{\"curentPlayer\":2,\"playerUnlock\":[true,true,true,false],\"levelsUnlocked\":1}");
        Level(1);
        var building = Get<BuldingHealth>("Hangar");
        building.Bdameg(200);
        Run("set Controller Transform eulerAngles 0,-135,0");
        Seconds(2.5f);
        Run("down Gun Fire Button");
        Seconds(3); // the first bullet starts the fall, the others hit the blinking and falling building
        Run("up Gun Fire Button");
        Assert.Equal(3, Get<TaScolecter>("main_level").targets.Count);
        Assert.Equal(3, Marks());
        Seconds(2);
        Assert.True(building == null);
        NoExceptions();
    }

    [Fact]
    public void L19_PooledExplosionSwitchesOff()
    {
        Level(1);
        Until(() => All<DeactivateEffectPool>().Any());
        GameObject fx = All<DeactivateEffectPool>().First().gameObject;
        Assert.True(fx.GetComponent<ParticleSystem>().isPlaying);
        Seconds(0.9f);
        Assert.True(fx.activeSelf);
        Seconds(0.2f);
        Assert.False(fx.activeSelf);
        var pool = Get<BombsAndMissileAndEffectPooling>("Object Pooler");
        Assert.Contains(fx, pool.bombsAndMissilesAndEffects[pool.bombExplosionEffectPrefap]);
        NoExceptions();
    }
}
