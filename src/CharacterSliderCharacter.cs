/*
 * One slot on a CharacterSlider. Each frame it grows up to 1.4 times its size near world x 0. By
 * message it asks the parent slider to select it when it sits inside pivotX with no snap target
 * pending, or to deselect it when a selected slot leaves. Init must run before the stripes or the
 * sprite dictionary are used; it colours the stripes and sets every block's sprite for the set.
 * alternateCharacter toggles the Alt suffix when the dictionary holds that variant.
 */
using UnityEngine;

public class CharacterSliderCharacter : MonoBehaviour {

	public string characterSet;
	public bool selected = false;
	public int index;

	private GameObject stripes;
	private SpriteDictionary spriteDictionary;
	private CharacterSlider parentSlider;

	void Start () {
		
	}

	void OnEnable () {
		// Runs one Update on enable so the scale is right before the first frame.
		Update ();
	}

	void Update () {
		float minScale = 1;
		//Scales the objects when they're near the plate

		float pivotX = transform.parent != null ? 1.715f * transform.parent.localScale.x : 1.1116949f;

		// pivotX is half the slot spacing, 3.43 over 2 times the slider's scale, which is the same
		// distance at which the slider's getNearestX rounds to the next slot.
		if (Mathf.Abs (transform.position.x) <= pivotX)
		{
			// Whatever map and Sinerp return, the clamp keeps the scale between 1 and 1.4.
			float diff = Mathfx.map (Mathf.Abs (transform.position.x), pivotX, 0, 0, 1);
			minScale = Mathf.Clamp (Mathfx.Sinerp (1, 1.4f, diff), 1, 1.4f);
		}
		
		Vector3 scaleTemp = transform.localScale;
		scaleTemp.x = minScale;
		scaleTemp.y = minScale;
		scaleTemp.z = minScale;
		transform.localScale = scaleTemp;
		
		if (selected) {
			// The selected slot scrolls its stripe texture by 0.1 of offset per second.
			Vector2 offset = stripes.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
			offset.x += .1f * Time.deltaTime;
			stripes.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
            
			if (Mathf.Abs(transform.position.x) > pivotX)
			{
				transform.parent.SendMessage("deselectCharacter", index, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (transform.parent != null) {
			if (Mathf.Abs(transform.position.x) <= pivotX && parentSlider != null && parentSlider.getTargetX() == 99) {
				transform.parent.SendMessage("selectCharacter", index, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public string alternateCharacter () {
		// Toggles the suffix: fire becomes fireAlt and fireAlt becomes fire. Nothing changes if
		// the dictionary lacks the result.
		string setString = (characterSet.IndexOf ("Alt") == -1 ? characterSet + "Alt": characterSet.Replace ("Alt",string.Empty));
		if (spriteDictionary.charactercol.ContainsKey (setString)) {
			characterSet = setString;
			transform.BroadcastMessage ("setCharacterSet", characterSet);
			stripes.GetComponent<Renderer>().material.SetColor("_Color", spriteDictionary.characterBGcol[characterSet]);
			transform.BroadcastMessage("setFaceTrigger", "Wee!");
			GetComponent<Animation>().Stop("SelectGroupTapped");
			GetComponent<Animation>().Play("SelectGroupFlicked");
			// Returns the new set only when selected, so a flick on an unselected slot is not
			// reported to the monitor.
			return (selected ? characterSet : string.Empty);
		}
		return string.Empty;
	}
	
	public void setSelected (bool val) {
		if (val) {
			selected = true;
			stripes.SetActive(true);
			BroadcastMessage("setNumBlocks", 10, SendMessageOptions.DontRequireReceiver);
			GetComponent<Animation>().Stop("SelectGroupFlicked");
			GetComponent<Animation>().Play("SelectGroupTapped");
		} else {
			selected = false;

			stripes.SetActive(false);
			BroadcastMessage("setNumBlocks", 32, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Init () {
		spriteDictionary = GameObject.Find("SpriteDictionary").GetComponent<SpriteDictionary>();
		
		stripes = transform.FindChild ("Stripes").gameObject;
		stripes.GetComponent<Renderer> ().material.SetColor ("_Color", spriteDictionary.characterBGcol [characterSet]);
		stripes.SetActive (false);

		Transform blockChildren = transform.FindChild ("Blocks");
		foreach (Transform b in blockChildren) {
			tk2dSlice s = b.GetComponentInChildren<tk2dSlice>();
			s.setSprite(characterSet, s.character);
		}
	}

	public void SetCharacterSet (string setIn) {
		characterSet = setIn;
		stripes.GetComponent<Renderer> ().material.SetColor ("_Color", spriteDictionary.characterBGcol [characterSet]);
		
		Transform blockChildren = transform.FindChild ("Blocks");
		foreach (Transform b in blockChildren) {
			tk2dSlice s = b.GetComponentInChildren<tk2dSlice>();
			s.setSprite(characterSet, s.character);
		}
	}

	public Color getColor (int charIndex) {
		return spriteDictionary.charactercol [characterSet] [charIndex];
	}
	
	public Color getColor (string set, int charIndex) {
		return spriteDictionary.charactercol [set] [charIndex];
	}

	public void setBGgray () {
		tk2dSprite s = transform.FindChild ("graybg").GetComponent<tk2dSprite>();
		s.color = new Color (.30588235f, .30588235f, .30588235f);
	}

	public void setParent (CharacterSlider sliderIn) {
		parentSlider = sliderIn;
	}
}
