/*
 * Tests run one at a time, since the game, the input and these helpers all keep static state.
 * Build gives each test a fresh prefs file through PLAYERPREFS_PATH and zeroes GameGUI's private
 * static counters by reflection before Scene.Build. Frame, Stand and Crash then advance the scene,
 * while Get, Drawn and Traffic read private fields and what the last frames drew.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene afresh for a test, with its own prefs file, and reads what the game
/// keeps to itself.
/// </summary>
static class Play
{
    public static string PrefsPath;
    public static readonly string[] Pools = { "BikeInstanceScripts1", "BikeInstanceScripts2", "BikeInstanceScripts3", "BikeInstanceScripts4", "CarInstanceScripts1", "CarInstanceScripts2", "CarInstanceScripts3" };

    public static void Build(string bike = "HayabusaBike")
    {
        PrefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs.txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        // GameGUI's static counters survive from test to test, so they are set back to zero, with
        // the boost text "0x", before each build.
        foreach (string name in new[] { "DollarsCount", "BoostBars", "BoostBarsCount" })
            typeof(GameGUI).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        typeof(GameGUI).GetField("BoostCountText", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "0x");
        Scene.Build(bike);
    }

    public static void Frame() => Scene.Run(1 / 60f);

    public static PlayerBike_Script Bike => Scene.Bike.GetComponent<PlayerBike_Script>();

    /// <summary>
    /// Only instance fields are searched, public or not; a name that is not found gives null from
    /// GetField, and GetValue then throws.
    /// </summary>
    public static T Get<T>(object owner, string field) =>
        (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);

    public static int Drawn(string texture) => GUI.textures.Count(t => t == texture);

    public static bool Crashed => GameControl.GetInstance().isCrashed;

    /// <summary>
    /// Lists the active vehicles from every one of the seven pools on the bike.
    /// </summary>
    public static AccordAIScript[] Traffic() =>
        Pools.SelectMany(p => Get<AccordAIScript[]>(Bike, p)).Where(v => v.gameObject.activeSelf).ToArray();

    public static AccordAIScript Place(string pool, float x, float ahead, CarDirection direction)
    {
        AccordAIScript vehicle = Get<AccordAIScript[]>(Bike, pool)[0];
        vehicle.transform.position = new Vector3(x, -39.9811f, Scene.Bike.transform.position.z + ahead);
        vehicle.setPosition(direction);
        return vehicle;
    }

    public static bool Lit(Component vehicle, string side) => vehicle.transform.Find(side).gameObject.GetComponent<Renderer>().enabled;

    // Starts a run with the bike held where it stands: its speed limit is zero.
    public static void Stand(string bike = "HayabusaBike")
    {
        Build(bike);
        // The limit is zeroed only after 0.1 s has run, so the reset done at the start of a run
        // has already happened and cannot undo it.
        Scene.Run(0.1f);
        GameControl.Speed = 0;
    }

    public static void Crash()
    {
        // Moving 18.4 units sideways puts the bike against a side barrier, which crashes it within
        // this frame.
        Scene.Bike.transform.position += new Vector3(18.4f, 0, 0);
        Frame();
    }
}
