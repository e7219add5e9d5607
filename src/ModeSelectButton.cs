/*
 * On release, asks parents to go Back or switch to this mode.
 */
using UnityEngine;

public class ModeSelectButton : MonoBehaviour {

	public ModeSelect mode;
	
	
	void ButtonUp ()
	{
		if (mode == ModeSelect.Back)
			SendMessageUpwards ("Back");
		else
			SendMessageUpwards ("switchMode", mode);
	}
}
