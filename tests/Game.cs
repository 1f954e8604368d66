using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game from the example's scene, as a player would, on saved progress that each test sets.
/// </summary>
public static class Game
{
    public static void Start(params (string key, int value)[] saved)
    {
        AudioController.Init();
        AudioController.EnableSounds(true);
        AudioController.EnableMusic(true);
        PlayerPrefs.DeleteAll();
        foreach (var pair in saved) PlayerPrefs.SetInt(pair.key, pair.value);
        UnityEngine.Random.InitState(7);
        Scene.Build();
        Host.Frame(Program.FrameTime);
    }

    /// <summary>From the menu into the cafe, with the intro done, until the start card has gone.</summary>
    public static void StartDay(params (string key, int value)[] saved)
    {
        Start(saved.Concat(new[] { ("Intro", 0) }).ToArray());
        Wait(2.1f);
        Tap("play");
        Wait(6.5f);
    }

    /// <summary>Builds the scene anew on the progress kept so far, as the next run of the game.</summary>
    public static void Restart()
    {
        Scene.Build();
        Host.Frame(Program.FrameTime);
    }

    /// <summary>Runs the clock out and waits until every guest has gone and the results show.</summary>
    public static void EndDay()
    {
        WaitUntil(() => PlaygroundController.Instance.IsGameOver, 200, "the day never ended");
        Wait(1);
    }

    /// <summary>Runs frames until the screen shows the text, at most for the given seconds.</summary>
    public static void WaitFor(string shown, float seconds = 30)
    {
        WaitUntil(() => Look().Contains(shown), seconds, "never shown: " + shown);
    }

    public static void WaitUntil(Func<bool> done, float seconds, string what)
    {
        for (float t = 0; !done(); t += Program.FrameTime)
        {
            Assert.True(t < seconds, what);
            Host.Frame(Program.FrameTime);
        }
    }

    public static Customer[] Customers()
    {
        return Host.Objects.Select(o => o.GetComponent<Customer>()).Where(c => c != null && c.gameObject.activeInHierarchy).ToArray();
    }

    public static void Wait(float seconds)
    {
        Program.Wait(seconds);
    }

    public static void Tap(string name)
    {
        Assert.True(Program.Tap(name), "no " + name);
    }

    public static string Look()
    {
        return Program.Look();
    }

    /// <summary>What the game prints while the action runs.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}
