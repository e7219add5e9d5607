/*
 * Pairs with another button to slide the main camera to x -3.98 or back to 0. A press enables the
 * other button and disables this one, and Escape triggers the closing button.
 */
using UnityEngine;

public class SettingsShelfToggle : MonoBehaviour
{
	public bool toggleOpen = false;
	public SimpleButton other;
	private SimpleButton thisButton;

	void Awake ()
	{
		thisButton = GetComponent<SimpleButton> ();
		if (!toggleOpen) {
			thisButton.enabled = false;
		}
	}

	void Update ()
	{
		if (!toggleOpen && Input.GetKeyDown (KeyCode.Escape)) {
			ButtonUp ();
		}
	}

	void ButtonUp ()
	{
		if (toggleOpen) {
			iTween.MoveTo (Camera.main.gameObject, new Vector3 (-3.98f, 0, -10), .6f);
		} else {
			iTween.MoveTo (Camera.main.gameObject, new Vector3 (0, 0, -10), .6f);
		}
		other.enabled = true;
		thisButton.enabled = false;
	}

}
