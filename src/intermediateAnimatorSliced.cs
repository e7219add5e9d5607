using UnityEngine;

// to be used for fading in and out UI elements 
// to be used on elements of type tk2dSlicedSprite

[RequireComponent(typeof(tk2dSlicedSprite))]
public class intermediateAnimatorSliced : MonoBehaviour {
	
	public tk2dSlicedSprite sprite; // store the sprite that will be handled
	public Color color; // store the current color of sprite
	public Vector3 scale; // store the current scale of sprite
	private tk2dSlice nineslice; // its .faceScale sets the scale for the face
	private Color targetColor = new Color(0.0f,0.0f,0.0f,0.0f); // color to lerp towards
	private float lerpSpeed = 3.0f;

	// preload variables
	void Awake () {
		nineslice = sprite.GetComponent<tk2dSlice>();
		color = sprite.color;
		scale = sprite.scale;
	}

	// reset targetColor on enable
	void OnEnable () {
		targetColor = Color.clear;
		// Every enable resets to unit scale, discarding any scale set before disabling.
		setScale(new Vector3(1.0f, 1.0f, 1.0f));
	}

	// Update is called once per frame
	void Update () {
		// if targetColor is anything other than transparent then...
		if (targetColor.a != 0.0f)
		{
			color = Color.Lerp(color, targetColor, Time.deltaTime * lerpSpeed);
			if (Mathf.Abs(targetColor.r - color.r) < 0.01f &&
				Mathf.Abs(targetColor.g - color.g) < 0.01f &&
				Mathf.Abs(targetColor.b - color.b) < 0.01f &&
				Mathf.Abs(targetColor.a - color.a) < 0.01f)
			{
				color = targetColor;
				targetColor = Color.clear;
			}
		}

		// check if the sprite needs updating
		if (sprite.color != color)
		{
			sprite.color = color;
		}
		if (sprite.scale != scale)
		{
			setScale(scale);
		}
	}

	// setup a new scale, optionally for all tk2d elements inside this object
	public void setScale (Vector3 scaleIn, bool scaleChildren = true) {
		sprite.scale = scaleIn;
		scale = sprite.scale;
		if(scaleChildren)
		{
			foreach (Transform tr in transform)
			{
				if (nineslice != null && tr.name == "face")
				{
					// The child named face keeps its own proportion by multiplying by faceScale.
					tr.localScale = new Vector3 (nineslice.faceScale*scaleIn.x, nineslice.faceScale*scaleIn.y, nineslice.faceScale*scaleIn.z);
				}
				else
				{
					tr.localScale = scaleIn;
				}
			}
		}
	}

	public void setColor (Color colIn) {
		color = colIn;
		sprite.color = color;
	}

	/* overloaded public signals */

	void ScaleTo (Vector3 scaleIn) {
		scale = scaleIn;
	}

	void forceScaleTo (Vector3 scaleIn) {
		setScale(scaleIn);
	}

	void lerpToColor (Color colIn) {
		targetColor = colIn;
	}
}
