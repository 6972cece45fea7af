using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scenes on a fresh engine, with PlayerPrefs and screen.jpg in a folder of
/// the test's own, and feeds them the example's typed commands.
/// </summary>
public static class Play
{
    public static void Fresh()
    {
        Host.Reset();
        Host.FrameTime = 1f / 60;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(1);
        // As a new start of the program.
        TimeTracker.sessionTime = 0;
        Scenes.Register();
    }

    /// <summary>Loads a scene of the example: 0 "Main Menu" or 1 "Game"; tut is the stored tutorial state.</summary>
    public static void Scene(int index, int tut = 1)
    {
        Fresh();
        PlayerPrefs.SetInt("tut", tut);
        Host.LoadScene(index);
        // Past the tutorial the map's seed is the clock's, and it reseeds every random draw after
        // it, so the runs would not repeat: there the tests sail an open sea.
        var map = GameObject.Find("Map");
        if (tut != 0 && map != null) map.GetComponent<NewMapGenerator>().enabled = false;
    }

    /// <summary>Loads a small scene that the test builds, under the given name.</summary>
    public static void Scene(string name, Action build)
    {
        Fresh();
        Host.RegisterScene(50, name, build);
        Host.LoadScene(50);
    }

    /// <summary>Runs the example's command lines and returns what they print.</summary>
    public static string Do(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines) Program.Execute(line, output);
        return output.ToString();
    }

    /// <summary>Captures what the scripts print while the action runs.</summary>
    public static string Printed(Action action)
    {
        var saved = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(saved); }
        return output.ToString();
    }

    public static T Get<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }
}
