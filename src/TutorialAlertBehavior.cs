using UnityEngine;

/// <summary>
/// The tutorial's alert icon by the versus bar: TutorialManager puts it in a lane with setX and,
/// while the bar moves, turns it with setPlayer toward the player the bar moves against.
/// </summary>
public class TutorialAlertBehavior : MonoBehaviour {

	void setX(float x)
	{
		Vector3 p = transform.position;
		p.x = x;
		transform.position = p;
	}

	void setPlayer(int player)
	{
		// Player 0 sits across the table and reads the board upside down.
		transform.localEulerAngles = new Vector3(0, 0, player == 0 ? 180 : 0);
	}
}
