// The host's typed commands (design.md): the same input a player gives, for the console and the tests.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Each command calls the Engine directly and returns only after any frames it steps; every line
/// but quit returns true, unknown commands included.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Numbers are parsed and printed with the invariant culture, so 1.5 reads the same under any
    /// system locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Runs one command line; false when it asks to quit.</summary>
    public static bool Execute(string line)
    {
        // Words split on spaces and tabs with empty entries dropped; a blank line or one starting
        // with # is skipped and counts as success.
        string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
        {
            return true;
        }
        // rest keeps the text after the command word with its inner spaces, so "look Menu/Play
        // Button" passes "Menu/Play Button" whole.
        string rest = line.Trim().Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "quit":
                return false;
            case "wait":
                // w[1] must exist and be a number; otherwise the indexing or F throws out of
                // Execute.
                Engine.Run(F(w[1]));
                break;
            case "tap":
                Vector3 p;
                // Coordinates are used only with two or more words and a numeric first one;
                // otherwise rest is a path, so "tap 3" looks up an object named 3. TryParse into
                // p.x only tests the word.
                if (w.Length >= 3 && float.TryParse(w[1], NumberStyles.Float, Inv, out p.x))
                {
                    p = new Vector3(F(w[1]), F(w[2]), 0);
                }
                else
                {
                    GameObject target = GameObject.Find(rest);
                    if (target == null)
                    {
                        Engine.Print("no active object at " + rest);
                        break;
                    }
                    p = target.transform.position;
                }
                // A tap is a drag that starts and ends at one point over 0.1 s.
                Drag(p, p, 0.1f);
                break;
            case "drag":
                Drag(new Vector3(F(w[1]), F(w[2]), 0), new Vector3(F(w[3]), F(w[4]), 0), w.Length > 5 ? F(w[5]) : 0.3f);
                break;
            case "key":
                // Key names match case-insensitively ("key space" gives KeyCode.Space), and one
                // frame is stepped after the press.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                Engine.Step();
                break;
            case "tilt":
                Engine.Acceleration = new Vector3(F(w[1]), F(w[2]), F(w[3]));
                break;
            case "look":
                Look(rest);
                break;
            case "pref":
                // Engine.PrefValue is asked first; only when it has nothing and ZPlayerPrefs holds
                // the key is the int read and marked encrypted.
                object value = Engine.PrefValue(rest);
                if (value == null && ZPlayerPrefs.HasKey(rest))
                {
                    value = ZPlayerPrefs.GetInt(rest) + " (encrypted)";
                }
                Engine.Print(rest + " = " + (value == null ? "(none)" : Convert.ToString(value, Inv)));
                break;
            case "scene":
                Engine.Print("scene: " + Engine.LoadedSceneName);
                break;
            default:
                Engine.Print("unknown command: " + w[0]);
                break;
        }
        return true;
    }

    static float F(string s)
    {
        return float.Parse(s, NumberStyles.Float, Inv);
    }

    static Vector2 ToScreen(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>One finger down at a, moved to b over the given seconds, then lifted.</summary>
    static void Drag(Vector3 a, Vector3 b, float seconds)
    {
        if (Camera.main == null)
        {
            Engine.Print("no main camera");
            return;
        }
        int finger = Engine.FingerDown(ToScreen(a));
        // At 60 frames a second: 0.1 s gives 6 frames, 0.3 s gives 18, and 0 still gives 1.
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
        for (int i = 1; i <= frames; i++)
        {
            Engine.Step();
            // Each frame moves the finger i/frames of the way, so the last move lands exactly on
            // b; a tap sends no moves at all.
            if (a != b)
            {
                Engine.FingerMove(finger, ToScreen(Vector3.Lerp(a, b, (float)i / frames)));
            }
        }
        Engine.FingerUp(finger);
        // After the lift two more frames are stepped, so the release has been seen before the next
        // command runs.
        Engine.Step();
        Engine.Step();
    }

    static void Look(string path)
    {
        // An empty path lists every active root; a path prints that object and then its active
        // direct children, indented.
        if (path.Length == 0)
        {
            foreach (GameObject root in Engine.RootObjects)
            {
                if (root.activeSelf)
                {
                    Engine.Print(Describe(root));
                }
            }
            return;
        }
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            Engine.Print("no active object at " + path);
            return;
        }
        Engine.Print(Describe(go));
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf)
            {
                Engine.Print("  " + Describe(child.gameObject));
            }
        }
    }

    static string Describe(GameObject go)
    {
        Vector3 p = go.transform.position;
        // Gives e.g. "Play (1.5, -2, 0)" with at most two decimals, then appends text and colour
        // for each matching component found.
        string s = string.Format(Inv, "{0} ({1:0.##}, {2:0.##}, {3:0.##})", go.name, p.x, p.y, p.z);
        TextMesh mesh = go.GetComponent<TextMesh>();
        if (mesh != null)
        {
            s += " text \"" + mesh.text + "\"";
        }
        TMPro.TextMeshPro pro = go.GetComponent<TMPro.TextMeshPro>();
        if (pro != null)
        {
            s += " text \"" + pro.text + "\"";
        }
        tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
        if (sprite != null)
        {
            s += " colour " + sprite.color;
        }
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            s += " colour " + renderer.color;
        }
        return s;
    }
}
