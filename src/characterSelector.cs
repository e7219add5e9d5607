/*
 * Handles one selectable character column. A click plays a sound and reports player, character and
 * this transform to PlayerSelect, and five quick clicks swap the column between the basic and
 * pixelBasic sprite sets. The other methods move and fade the bg-column-overlay child and
 * broadcast a block count to show disabled, selected or free states.
 */
using UnityEngine;

public class characterSelector : MonoBehaviour {

	private PlayerSelect	playerSelect;
	public int				player;
	public string 			character;
	private Transform		overlay;
	private bool			disabled = false;
	private bool			selected = false;

	/// <summary>
	/// trackedPresses counts clicks that each come within 0.2 s of the previous one, and restarts
	/// at 1 otherwise.
	/// </summary>
	private float			timeOfLastPress = 0.0f;
	private int 			trackedPresses = 0;

	// Use this for initialization
	void Start()
	{
		playerSelect = GameObject.Find("PlayerSelector").GetComponent<PlayerSelect>();
		overlay = transform.FindChild("bg-column-overlay").transform;
	}

	// Update is called once per frame
	void Update()
	{
	}

	void OnMouseOver()
	{
		if (Input.GetMouseButtonDown(0))
		{
			//code for Easter Egg when tapping on B dude 5 times in a row (.2 sec between)
			if (Time.time - timeOfLastPress < .2f)
			{
				trackedPresses++;
				timeOfLastPress = Time.time;
			}
			else
			{
				trackedPresses = 1;
				timeOfLastPress = Time.time;
			}

			GetComponent<AudioSource>().Play();
			// At five or more presses the set flips. Because the streak keeps counting, each
			// further quick click flips it again, so presses 5 and 6 give pixelBasic and then
			// basic.
			if (trackedPresses >= 5 && character == "basic")
			{
				character = "pixelBasic";
				NineSlice[] slices = GetComponentsInChildren<NineSlice>();
				foreach (NineSlice slice in slices)
				{
					slice.characterSet = character;
					// SendMessage tells each NineSlice to rebuild its sprites from the new
					// characterSet.
					slice.SendMessage("refreshSprites");
				}
			}
			else if (character == "pixelBasic" && trackedPresses >= 5)
			{
				character = "basic";
				NineSlice[] slices = GetComponentsInChildren<NineSlice>();
				foreach (NineSlice slice in slices)
				{
					slice.characterSet = character;
					slice.SendMessage("refreshSprites");
				}
			}


			// Reports on every click after any swap, so PlayerSelect always receives the current
			// set name.
			playerSelect.setCharacter(player, character, transform);
		}
	}

	/// <summary>
	/// Ignored once this column is selected. Otherwise the overlay comes forward to z -0.4 and
	/// turns more opaque when the other player holds the same character, or returns to z 0.39 at
	/// half alpha when not.
	/// </summary>
	public void checkDisableCharacter(string otherPlayerChar)
	{
		if (!selected)
		{
			if (otherPlayerChar == character)
			{
				Vector3 pos = overlay.localPosition;
				pos.z = -0.4f;
				overlay.localPosition = pos;
				Color color = overlay.GetComponent<SpriteRenderer>().color;
				color.a = 0.7372549f;
				overlay.GetComponent<SpriteRenderer>().color = color;
				disabled = true;
			}
			else
			{
				Vector3 pos = overlay.localPosition;
				pos.z = 0.39f;
				overlay.localPosition = pos;
				Color color = overlay.GetComponent<SpriteRenderer>().color;
				color.a = 0.5f;
				overlay.GetComponent<SpriteRenderer>().color = color;
				disabled = false;
			}
		}
	}

	/// <summary>
	/// A disabled column is left unchanged; otherwise the overlay returns to z 0.39 and children
	/// handling setNumBlocks receive 32.
	/// </summary>
	public void deselectThisCharacter()
	{
		if(!disabled)
		{
			Vector3 pos = overlay.localPosition;
			pos.z = 0.39f;
			overlay.localPosition = pos;
			selected = false;
			BroadcastMessage("setNumBlocks",32);
		}
	}

	/// <summary>
	/// Pushes the overlay back to z 1, sends setNumBlocks 20 to the children and plays the Blocks
	/// child's animation; this runs even when the column is disabled.
	/// </summary>
	public void selectThisCharacter()
	{
		Vector3 pos = overlay.localPosition;
		pos.z = 1.0f;
		overlay.localPosition = pos;
		selected = true;
		BroadcastMessage("setNumBlocks",20);
		transform.FindChild("Blocks").GetComponent<Animation>().Play();
	}

	public void resetState()
	{
	}
}
