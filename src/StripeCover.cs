/*
 * Animates the x scale of every direct child from zero out to a fixed width and back, with iTween
 * running the tweens on this object. Setting trigger starts the sequence from Update, which also
 * runs in edit mode. animateIn grows the scale from 0 to maxScale over 0.5 s, then iTween calls
 * animateOutBack. That method negates stripeScale and shrinks it from the negative side to 0, so
 * the children are mirrored while they shrink. Each tween first recenters the object on the main
 * camera and reports its values through updateScale.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class StripeCover : MonoBehaviour {

	public float stripeScale;
	public bool trigger;
	/// <summary>
	/// Set once the sequence starts, so a trigger left on does not start a new tween every frame.
	/// </summary>
	private bool animating = false;
	private float maxScale = 1.385f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (trigger && !animating)
		{
			animating = true;
			animateIn (0.5f, 0, this.gameObject, "animateOutBack");

		}
	}
	
	void animateTo(float from, float to, float time, float delay = 0.0f,
	                    GameObject onCompleteTarget = null,
	                    string oncomplete = "")
	{
		centerOnCamera();
		Hashtable hash = iTween.Hash(
			"time", time,
			"from", from,
			"to", to,
			"delay", delay,
			"onupdatetarget", this.gameObject,
			"onupdate", "updateScale"
			);

		// A tween that grows in magnitude eases out, and one that shrinks eases in. animateIn from
		// 0 to 1.385 gets easeOutQuad, while animateOutBack from -1.385 to 0 gets easeInCirc.
		iTween.EaseType easetype = (Mathf.Abs (from) < Mathf.Abs (to)) ?
			iTween.EaseType.easeOutQuad : iTween.EaseType.easeInCirc;
		hash.Add ("easetype", easetype);

		// The completion callback is added only when both a target and a method name are given.
		if (onCompleteTarget != null && oncomplete != string.Empty)
		{
			hash.Add("oncomplete", oncomplete);
			hash.Add("oncompletetarget", onCompleteTarget);
		}
		iTween.ValueTo(this.gameObject, hash);
	}
	
	public void animateIn(float time, float delay = 0.0f,
							GameObject onCompleteTarget = null,
	                        string oncomplete = "")
	{
		animateTo (0, maxScale, time, delay, onCompleteTarget, oncomplete);
	}
	
	public void animateOut(float time, float delay = 0.0f,
						GameObject onCompleteTarget = null,
						string oncomplete = "")
	{
		animateTo (stripeScale, 0, time, delay, onCompleteTarget, oncomplete);
	}

	public void animateOutBack(GameObject onCompleteTarget = null,
	                       string oncomplete = "")
	{
		// Turns 1.385 into -1.385, so the shrink starts from the mirrored full width.
		invertScale ();
		animateOut (0.6f, 0.1f, onCompleteTarget, oncomplete);
	}
	
	void updateScale(float scaleIn)
	{
		stripeScale = scaleIn;
		
		foreach ( Transform child in this.transform)
		{
			Vector3 newScale = child.localScale;
			newScale.x = stripeScale;
			child.localScale = newScale;
		}
	}

	void centerOnCamera()
	{
		Vector3 position = this.transform.position;
		position.x = Camera.main.transform.position.x;
		position.y = Camera.main.transform.position.y;
		this.transform.position = position;
	}

	void invertScale()
	{
		stripeScale *= -1;
	}

	void flip()
	{
		Vector3 curRotation = this.transform.localEulerAngles;
		curRotation.z += 180;
		// Keeps the angle within 0 to 360 after adding 180.
		if (curRotation.z > 360)
			curRotation.z -= 360;
		this.transform.localEulerAngles = curRotation;
	}
}
