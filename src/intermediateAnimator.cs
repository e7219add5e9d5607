using UnityEngine;

// to be used for fading in and out UI elements 
// to be used on elements of type tk2dSprite

[RequireComponent(typeof(tk2dSprite))]
public class intermediateAnimator : MonoBehaviour {
	
	[SerializeField]
	private bool disableOnSetup;
	
	public tk2dSprite sprite; // store the sprite that will be handled
	public Color color; // store the current color of sprite
	public Vector3 scale; // store the current scale of sprite
	private Color targetColor = new Color(0.0f,0.0f,0.0f,0.0f); // color to lerp towards
	private float lerpSpeed = 3.0f;

	// preload variables, must happen in Awake() as we may disable this object in Start
	void Awake () {
		color = sprite.color;
		scale = sprite.scale;
	}
	
	// disable this object if settings say so
	void Start () {
		if (disableOnSetup)
		{
			gameObject.SetActive(false);
		}
	}

	// reset targetColor on enable
	void OnEnable () {
		targetColor = Color.clear;
	}

	// Update is called once per frame
	void Update () {
		// if targetColor is anything other than transparent then...
		if (targetColor.a != 0.0f)
		{
			color = Color.Lerp(color, targetColor, Time.deltaTime * lerpSpeed);
			// Lerp only nears the target, so it snaps once each channel, alpha too, is within 0.01.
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
		// Public scale is the desired value; any difference is pushed to the sprite and its
		// children each frame.
		if (sprite.scale != scale)
		{
			setScale(scale);
		}
	}

	// setup a new scale, optionally for all tk2d elements inside this object
	void setScale (Vector3 scaleIn, bool scaleChildren = true) {
		sprite.scale = scaleIn;
		if(scaleChildren)
		{
            // Only direct children are scaled.
            foreach (Transform tr in transform)
            {
                tr.localScale = scaleIn;
            }
		}
	}

	/* overloaded public signals */

	void ScaleTo (Vector3 scaleIn) {
		setScale(scaleIn);
	}

	void lerpToColor (Color colIn) {
		targetColor = colIn;
	}
}
