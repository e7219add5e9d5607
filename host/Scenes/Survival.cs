// The scene "survival": falling half-rows on one board.
using UnityEngine;

public static partial class Scenes
{
    static void Survival()
    {
        MainCamera();
    }
}
