// Starts each test from an empty world and new prefs, as a fresh launch of the host would.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    static readonly Dictionary<FieldInfo, object> Initial = new Dictionary<FieldInfo, object>();

    static World()
    {
        foreach (Type type in new[] { typeof(GameManager), typeof(GameData) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    object value = field.GetValue(null);
                    Initial[field] = value is Array array ? array.Clone() : value;
                }
            }
        }
    }

    /// <summary>Resets the engine, registers the host's scenes and gathers the printed lines.</summary>
    public static List<string> New(int width = 1536, int height = 2048, float dpi = 264)
    {
        Engine.Reset();
        Engine.SetScreen(width, height, dpi);
        // A new process starts with the game's statics as their initializers set them (the
        // manager's one-time prefs init not yet done, GameData's mode and picks).
        foreach (KeyValuePair<FieldInfo, object> field in Initial)
        {
            field.Key.SetValue(null, field.Value is Array array ? array.Clone() : field.Value);
        }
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
