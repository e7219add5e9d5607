// The start: sets up the engine stand-in from the options, registers the scenes, boots build
// index 0 and runs frames while it reads typed commands (see README.md).
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = "playerprefs.txt";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                prefs = args[++i];
            }
            else if (args[i] == "--screen" && i + 1 < args.Length)
            {
                string[] parts = args[++i].Split('x', '@');
                Engine.SetScreen(int.Parse(parts[0]), int.Parse(parts[1]), float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                Console.Error.WriteLine("usage: Host [--prefs FILE] [--screen WxH@DPI]");
                return 2;
            }
        }
        Engine.PrefsFile = prefs;
        Scenes.Register();
        Engine.Boot(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Commands.Execute(line))
            {
                break;
            }
        }
        return 0;
    }
}
