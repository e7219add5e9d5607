/*
 * Gives press feedback on whichever sprite or text component the object has. ButtonDown shrinks it
 * by PressedScaleMultiplier and multiplies its alpha by PressedOpacityMultiplier, saving the
 * originals; ButtonUp or ButtonCancelled restores them. With activeOnUp, a release restores only
 * the scale. setGenericButtonEnabled switches the handlers off.
 */
using UnityEngine;

public class GenericButtonBehavior : MonoBehaviour {

	public float PressedScaleMultiplier=.9f;
	public float PressedOpacityMultiplier=.5f;
	public bool activeOnUp = false;

	private Vector3 savedScale;
	private Color savedColor;
	private bool dimmed;
	/// <summary>
	/// Hides MonoBehaviour.enabled; this flag only gates the handlers below.
	/// </summary>
	private bool enabled=true;

	private Transform trans;
	tk2dSprite sprite;
	tk2dSlicedSprite slicedSprite;
	TextMesh textmesh;
	TMPro.TextMeshPro textmeshpro;
	
	void Awake () {
		trans = transform;
		sprite = GetComponent<tk2dSprite> ();
		slicedSprite = GetComponent<tk2dSlicedSprite> ();
		textmesh = GetComponent<TextMesh> ();
		textmeshpro = GetComponent<TMPro.TextMeshPro> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void setActiveOnUp (bool flag) {
		activeOnUp = flag;
	}
	
	void ButtonDown ()
	{
		if (enabled) {
			if (PressedScaleMultiplier != 1) {
				savedScale = trans.localScale;
				Vector3 s = trans.localScale;
				s *= PressedScaleMultiplier;
				trans.localScale = s;
			}
			// Only the first component found, in the order sprite, sliced sprite, TextMesh,
			// TextMeshPro, is dimmed.
			if (dimmed) {
				// Still dimmed from an activeOnUp release; savedColor keeps the original color.
			} else if (sprite != null) {
				savedColor = sprite.color;
				Color temp = sprite.color;
				temp.a *= PressedOpacityMultiplier;
				sprite.color = temp;
			} else if (slicedSprite != null) {
				savedColor = slicedSprite.color;
				Color temp = slicedSprite.color;
				temp.a *= PressedOpacityMultiplier;
				slicedSprite.color = temp;
			} else if (textmesh != null) {
				savedColor = textmesh.color;
				Color temp = textmesh.color;
				temp.a *= PressedOpacityMultiplier;
				textmesh.color = temp;
			} else if (textmeshpro != null) {
				savedColor = textmeshpro.color;
				Color temp = textmeshpro.color;
				temp.a *= PressedOpacityMultiplier;
				textmeshpro.color = temp;
			}
			dimmed = true;
		}
	}

	void ButtonCancelled ()
	{
		if (enabled) {
			resetParams ();
		}
	}

	void ButtonUp ()
	{
		if (enabled) {
			if (activeOnUp) {
				// Restores scale only. dimmed stays set, so the next press keeps the saved
				// original color (alpha 1, say) instead of saving the dimmed 0.5.
				resetParams (false);
			}
			else {
				resetParams ();
			}
		}
	}

	void resetParams (bool resetColor=true) {
		// Scale was saved only under this same condition, so the restore matches it.
		if (PressedScaleMultiplier != 1) {
			trans.localScale = savedScale;
		}

		if (resetColor) {
			dimmed = false;
			if (sprite != null) {
				sprite.color = savedColor;
			} else if (slicedSprite != null) {
				slicedSprite.color = savedColor;
			} else if (textmesh != null) {
				textmesh.color = savedColor;
			} else if (textmeshpro != null) {
				textmeshpro.color = savedColor;
			}
		}
	}

	void setGenericButtonEnabled (bool flag) {
		enabled = flag;
	}
}
