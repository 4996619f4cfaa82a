// One game from a fresh engine and a fresh program: the example's scenes, the menu open, and the
// console to drive it. Any exception a script throws fails the test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session : IDisposable
{
    readonly List<string> _exceptions = new List<string>();
    readonly StringWriter _output = new StringWriter();
    readonly StandInConsole _console;

    public Session()
    {
        GlobalGameSettings.isSoundActive = false;
        GlobalGameSettings.isFullScreenActive = false;
        GlobalGameSettings.changed = false;
        GlobalGameSettings.AllGunNames = new string[3];
        GlobalGameSettings.KalinovUpgrades = new int[3];
        GlobalGameSettings.AUSUpgrades = new int[3];
        GlobalGameSettings.BuckUpgrades = new int[3];
        StandIn.Reset();
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception) _exceptions.Add(condition + "\n" + stackTrace);
        };
        Scenes.Register();
        StandIn.Start(0);
        _console = new StandInConsole(_output);
    }

    // Runs console commands; returns what they printed.
    public string Do(params string[] commands)
    {
        _output.GetStringBuilder().Clear();
        foreach (string command in commands) _console.Execute(command);
        return _output.ToString();
    }

    public string[] Show() { return Do("show").Split('\n').Select(l => l.TrimEnd()).ToArray(); }

    // The screen's line for the first active object of that name, without its indent; null when
    // it is not on screen.
    public string Line(string name)
    {
        return Show().Select(l => l.Trim()).FirstOrDefault(l => IsNamed(l, name));
    }

    public int Count(string name) { return Show().Count(l => IsNamed(l.Trim(), name)); }

    static bool IsNamed(string line, string name) { return line == name || line.StartsWith(name + ": "); }

    // Runs frames until the condition holds; fails past the limit.
    public void Until(Func<bool> condition, int maxFrames, string what)
    {
        for (int i = 0; i < maxFrames && !condition(); i++) Do("frames 1");
        Assert.True(condition(), "did not happen within " + maxFrames + " frames: " + what);
    }

    // From the menu: the settings panel open after the fade.
    public void OpenSettings()
    {
        Do("frames 60", "click PLAY", "frames 20");
    }

    // Settings as typed (infinite mode off) and BEGIN, until the map's HUD is ready.
    public void Begin(int zombiesPerWave = 6, int waves = 3, int zombiesToAdd = 2)
    {
        OpenSettings();
        Do("click InfiniteMode", "type InputField " + zombiesPerWave, "type InputField2 " + waves, "type InputField3 " + zombiesToAdd);
        Do("click BEGIN");
        Until(() => Line("GunStateText") == "GunStateText: text \"READY\"", 400, "the map loaded and the gun ready");
    }

    public Vector3 Position(string name)
    {
        string line = Line(name);
        Assert.NotNull(line);
        return At(line);
    }

    static Vector3 At(string line)
    {
        string[] xyz = line.Substring(line.LastIndexOf("at (") + 4).TrimEnd(')').Split(", ");
        return new Vector3(float.Parse(xyz[0], System.Globalization.CultureInfo.InvariantCulture),
            float.Parse(xyz[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xyz[2], System.Globalization.CultureInfo.InvariantCulture));
    }

    // Holds one movement key until the player has passed the coordinate, then lets go.
    public void Walk(string key, float target)
    {
        bool alongX = key == "A" || key == "D";
        bool increasing = key == "D" || key == "W";
        Func<bool> there = () =>
        {
            Vector3 p = Position("Player");
            float value = alongX ? p.x : p.z;
            return increasing ? value >= target : value <= target;
        };
        Do("down " + key);
        Until(there, 400, "the player walked with " + key + " to " + target);
        Do("up " + key, "frames 1");
    }

    public string Text(string name)
    {
        string line = Line(name);
        Assert.NotNull(line);
        int start = line.IndexOf("text \"") + 6;
        return line.Substring(start, line.IndexOf('"', start) - start);
    }

    // Clicks Fire1 once and waits out the fire rate; the click takes one round.
    public void Fire()
    {
        int before = int.Parse(Text("AmmoText"));
        Do("press Fire1", "frames 15");
        Assert.Equal((before - 1).ToString(), Text("AmmoText"));
    }

    public List<(string name, Vector3 at)> Zombies()
    {
        return Show().Select(l => l.Trim()).Where(l => l.StartsWith("Zombie(Clone)") || l.StartsWith("RangedZombie(Clone)"))
            .Select(l => (l.Substring(0, l.IndexOf(':')), At(l))).ToList();
    }

    // The planks still standing in that wall.
    public int Planks(string wall)
    {
        string[] screen = Show();
        int start = System.Array.FindIndex(screen, l => l.StartsWith(wall + ":"));
        return screen.Skip(start + 1).TakeWhile(l => l.StartsWith(" ")).Count(l => l.Trim().StartsWith("Plank") && l.Trim() != "Planks");
    }

    // Aims at the nearest zombie within the walls' reach and shoots until none is left, reloading
    // when empty.
    public void KillZombies(int maxShots = 60)
    {
        for (int shot = 0; shot < maxShots && Zombies().Count > 0; shot++)
        {
            Vector3 player = Position("Player");
            Vector3 target = Zombies().OrderBy(z => (z.at - player).sqrMagnitude).First().at;
            if ((target - player).magnitude > 21)
            {
                Do("frames 10");
                continue;
            }
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", target.x, target.z));
            if (Text("AmmoText") == "0") Do("press R", "frames 55");
            Do("press Fire1", "frames 12");
        }
        Assert.Empty(Zombies());
    }

    public void Dispose()
    {
        Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
    }
}
