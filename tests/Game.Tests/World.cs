// Starts each test from an empty world and new prefs, as a fresh launch of the host would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    /// <summary>Resets the engine, registers the host's scenes and gathers the printed lines.</summary>
    public static List<string> New(int width = 1536, int height = 2048, float dpi = 264)
    {
        Engine.Reset();
        Engine.SetScreen(width, height, dpi);
        // A new process starts with the manager's one-time prefs init not yet done.
        typeof(GameManager).GetField("initializedPrefs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        List<string> lines = new List<string>();
        Engine.Output = lines.Add;
        Scenes.Register();
        return lines;
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Execute(command);
        }
    }
}
