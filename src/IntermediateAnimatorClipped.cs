/*
 * Copies its public color and scale fields onto a tk2dClippedSprite every frame, so whatever sets
 * those fields drives the sprite. lerpToColor sets a target that the colour eases toward at
 * lerpSpeed, and Color.clear means there is no target.
 */
using UnityEngine;

public class IntermediateAnimatorClipped : MonoBehaviour {
	[SerializeField]
	private bool disableOnSetup;
	public tk2dClippedSprite sprite;
	public Color color;
	public Vector3 scale;
	private Color targetColor = Color.clear;
	private float lerpSpeed = 3.0f;

	void Awake() {
		color = sprite.color;
		scale = sprite.scale;
	}

	void Start() {
		if (disableOnSetup) {
			gameObject.SetActive(false);
		}
	}

	void OnEnable() {
		targetColor = Color.clear;
	}

	void Update() {
		// A target with zero alpha is treated as no target. Alpha is also left out of the
		// closeness test, which snaps once red, green and blue are each within 0.01.
		if (targetColor.a != 0.0f) {
			color = Color.Lerp(color, targetColor, Time.deltaTime * lerpSpeed);
			bool closeEnough = Mathf.Abs(targetColor.r - color.r) < 0.01f
				&& Mathf.Abs(targetColor.g - color.g) < 0.01f
				&& Mathf.Abs(targetColor.b - color.b) < 0.01f;
			if (closeEnough) {
				color = targetColor;
				targetColor = Color.clear;
			}
		}
		if (sprite.color != color) {
			sprite.color = color;
		}
		if (sprite.scale != scale) {
			// A scale change also copies the same vector to every direct child's localScale.
			setScale(scale, true);
		}
	}

	private void setScale(Vector3 scaleIn, bool scaleChildren) {
		sprite.scale = scaleIn;
		if (scaleChildren) {
			foreach (Transform child in transform) {
				child.localScale = scaleIn;
			}
		}
	}

	private void ScaleTo(Vector3 scaleIn) {
		setScale(scaleIn, true);
	}

	private void lerpToColor(Color colIn) {
		targetColor = colIn;
	}
}
