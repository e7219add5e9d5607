/*
 * Holds the board mode, versus or columns, shown as a z rotation of 0 or 180 degrees. A press made
 * outside a running tween flips the mode, tweens the rotation and notifies parent objects.
 */
using UnityEngine;

public class BoardModeSwitch : MonoBehaviour
{
	public string mode = "versus";
	private bool transitioning = false;

	void Awake ()
	{
		if (GameData.boardMode != string.Empty) {
			mode = GameData.boardMode;

			if (mode == "columns") {
				Vector3 rot = transform.localEulerAngles;
				rot.z = 180;
				transform.localEulerAngles = rot;
			}
		}
	}

	void Update ()
	{
	
	}

	void ButtonUp ()
	{
		// Presses during the half-second tween are ignored until tweenComplete clears the flag.
		if (!transitioning) {
			transitioning = true;
			mode = (mode == "versus" ? "columns" : "versus");
			iTween.RotateTo (gameObject, iTween.Hash ("time", .5f, "z", (float)(mode == "versus" ? 0 : 180), "oncompletetarget", gameObject, "oncomplete", "tweenComplete"));
			SendMessageUpwards ("SwitchBoardMode", mode);
		}
	}

	void tweenComplete ()
	{
		transitioning = false;
	}
}
