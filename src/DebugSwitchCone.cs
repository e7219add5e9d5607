/*
 * When a trigger collider enters, sets SwitchMode on any WallSwitcher it carries, so that wall
 * flips its panels on its next Update. Exit clears the cached switcher.
 */
using UnityEngine;

public class DebugSwitchCone : MonoBehaviour {

    private bool IsTouching;
    private WallSwitcher wallSwitcher;

    void OnTriggerEnter2D(Collider2D col)
    {
        print("Touching Switch");
        IsTouching = true;
        wallSwitcher = col.GetComponent<WallSwitcher>();
        // A wall already waiting to flip is left alone, so one contact causes one flip.
        if (wallSwitcher && !wallSwitcher.SwitchMode)
        {
            print("wall switch called");
            wallSwitcher.SwitchMode = true;
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        IsTouching = false;
        wallSwitcher = null;
    }
}
