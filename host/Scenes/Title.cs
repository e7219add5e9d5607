// Scene 0, "title": the title screen.
using UnityEngine;

public static partial class Scenes
{
    static void Title()
    {
        MainCamera();
        Persistent();
    }
}
