/*
 * Zooms the main orthographic camera out on wake so that four anchor children (left, right, top
 * and bottom) all fit on screen. When the mobileMode preference is 1 and a matching mobile child
 * exists, that child is used instead.
 */
using UnityEngine;

public class CameraResize : MonoBehaviour {

	Transform top;
	Transform bottom;
	Transform left;
	Transform right;
	
	void Awake () {
		// Each anchor falls back to its plain child when the mobile variant is absent.
		top = (PlayerPrefs.GetInt ("mobileMode") == 1 && transform.Find ("mobile top") != null ? transform.Find ("mobile top").transform : transform.Find ("top").transform);
		bottom = (PlayerPrefs.GetInt ("mobileMode") == 1 && transform.Find ("mobile bottom") != null ? transform.Find ("mobile bottom").transform : transform.Find ("bottom").transform);
		left = (PlayerPrefs.GetInt ("mobileMode") == 1 && transform.Find ("mobile left") != null ? transform.Find ("mobile left").transform : transform.Find ("left").transform);
		right = (PlayerPrefs.GetInt ("mobileMode") == 1 && transform.Find ("mobile right") != null ? transform.Find ("mobile right").transform : transform.Find ("right").transform);

		// Spans are in viewport units, so 1 means the anchors exactly fill the screen; the larger
		// axis decides.
		float w = Camera.main.WorldToViewportPoint (right.position).x - Camera.main.WorldToViewportPoint (left.position).x;
		float h = Camera.main.WorldToViewportPoint (top.position).y - Camera.main.WorldToViewportPoint (bottom.position).y;
		float scale = w > h ? w : h;

		// The camera only zooms out. With anchors spanning 1.25 of the viewport, orthographicSize
		// grows by 25%. A span of 1 or less leaves the camera as it is, so it never zooms in.
		if (scale  > 1) {
			Camera.main.orthographicSize *= scale;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
