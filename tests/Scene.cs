/*
 * Shared test host. Build resets the demo scene and seeds Unity's random generator. Run feeds
 * command lines to Program.Run and captures what they print. The lookups find scene objects by
 * name in Host.Objects. Parallel tests are off for the assembly because Run swaps the process-wide
 * Console writer and all tests share one scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's demo scene with its own commands, and reads what they print.</summary>
static class Scene
{
    public static void Build(int seed = 1)
    {
        DemoScene.Build();
        // Seeding after the build gives every test the same random sequence from the same starting
        // scene.
        UnityEngine.Random.InitState(seed);
    }

    public static string Run(params string[] lines)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // The finally block restores the previous writer even when a command throws, so later
        // console output still goes to its usual place.
        try { foreach (string line in lines) { Program.Run(line); } }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// First throws when no object has that name. When several share a name, the first one in
    /// Host.Objects is used.
    /// </summary>
    public static GameObject Find(string name) => Host.Objects.First(g => g.name == name);
    public static T Get<T>(string name) => Find(name).GetComponent<T>();
    public static int Count(string name) => Host.Objects.Count(g => g.name == name);
    public static Vector3 Position(string name) => Find(name).transform.position;
    /// <summary>
    /// The mask is the gauge's second child. The gauge image is its first.
    /// </summary>
    public static UnityEngine.UI.Image Mask(string gauge) => Find(gauge).transform.GetChild(1).GetComponent<UnityEngine.UI.Image>();

    /// <summary>
    /// Reads public or non-public instance fields by name. The cast throws if the field's type is
    /// not T.
    /// </summary>
    public static T Read<T>(object target, string field) =>
        (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
}
