// Shared test set-up: every test starts from a clean world booted by the host (the same scene
// builders the start uses), with its own save folder, and drives the game through the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Save = Path.Combine(Path.GetTempPath(), "air-defence-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Logs = new List<string>();

    protected GameTest()
    {
        Engine.LogToConsole = false;
        Directory.CreateDirectory(Save);
        Game.Boot(Save);
        Application.logMessageReceived += (message, stack, type) => Logs.Add(type == LogType.Log ? message : type + ": " + message);
        Tick(2);
    }

    // Writes a save file as an earlier session of the game would have left it.
    protected void Saved(string json) { File.WriteAllText(Path.Combine(Save, "playerInfo.dat"), json); }

    // Reopens the menu, after writing a save file first when one is given.
    protected void Reopen(string json = null) { if (json != null) Saved(json); Run("load 0"); Tick(2); }

    // Runs frames until done holds, at most the given number; fails if it never does.
    protected void Until(Func<bool> done, int frames = 3000) { for (int i = 0; i < frames && !done(); i++) Tick(1); Assert.True(done()); }

    protected string Run(string command) { return Commands.Run(command); }
    protected void Tick(int frames) { Engine.Frames(frames); }
    protected void Seconds(float seconds) { Engine.Frames((int)Math.Ceiling(seconds * 60)); }

    // Menu -> level N with the selected player, as the level button does without the loading bar.
    protected void Level(int level) { Run("call BaceUi LevelButton " + level); Tick(2); }

    protected GameObject Obj(string name) { return Engine.FindAny(name); }
    protected T Get<T>(string name) { return Obj(name).GetComponent<T>(); }
    protected static IEnumerable<T> All<T>() { return Engine.Components<T>(); }

    // Reads a script's private field, as the show command does.
    protected static T Field<T>(object target, string name)
    {
        for (Type t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(f.IsStatic ? null : target);
        }
        throw new MissingFieldException(name);
    }

    // Distance on the ground plane, heights left out.
    protected static float Flat(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));

    protected void NoExceptions() { Assert.DoesNotContain(Logs, l => l.StartsWith("Exception")); }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Save, true); } catch (IOException) { }
    }
}
