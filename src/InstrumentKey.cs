/*
 * Turns touch slides into presses of one instrument key. Each frame it places its touch rectangle
 * relative to the object and treats any non-flick slide that both starts and currently lies inside
 * it as a touch, marking that slide consumed. On the first touch it plays the clip, restarts the
 * animation, triggers the face animator and sends keyTapped with this key's id up to parent
 * objects.
 */
using UnityEngine;
using System;

public class InstrumentKey : MonoBehaviour {
	[SerializeField]
	private AudioClip clip;
	private AudioSource sound;
	private Animator faceAnimator;
	private Animation anim;
	
	[SerializeField]
	private int id;

	public Rect touchRect;
	private bool pressing = false;
	
	void Awake() {
		anim = GetComponent<Animation>();
		sound = Utils.AddAudio(gameObject, clip, false, false, 1.0f);
		faceAnimator = transform.Find("Pivot/face/faceSprite").GetComponent<Animator>();
	}
	
	void Update() {
		// touchRect.center is an offset from the object, and the rectangle is then shifted back by
		// half its size. A 2 by 1 rect centred at (0,0) on an object at (5,3) ends up centred at
		// (4,2.5), which matches the gizmo drawn below.
		Rect trueRect = touchRect;
		trueRect.center += new Vector2(transform.position.x, transform.position.y);
		trueRect.center -= new Vector2(touchRect.width, touchRect.height) * 0.5f;
		TouchArray slides = VoInput.GetSlides();
		int slidesCount = slides.Count();
		bool keyTouched = false;
		for(int i=0; i<slidesCount; i++) {
			Slide thisSlide = (Slide)slides.Get(i);
			// Both the start and the current position must be inside, so a slide that enters from
			// outside, or leaves, does not count.
			bool tapIsInKey = trueRect.Contains(VoInput.WorldPos(thisSlide.startPos)) && trueRect.Contains(VoInput.WorldPos(thisSlide.curPos)) && !thisSlide.flick;
			if (tapIsInKey) {
				thisSlide.consumed = true;
				keyTouched = true;
				// pressing keeps a held touch from replaying the note every frame; it resets when a
				// slide inside the key is released, or when no slide is in the key any more.
				if (!pressing) {
					pressing = true;
					sound.Play();
					anim.Rewind();
					anim.Play();
					faceAnimator.SetTrigger("Wee!");
					SendMessageUpwards("keyTapped", id);
				}
				if (thisSlide.state == SlideState.RELEASED) {
					pressing = false;
				}
			}
		}
		pressing = pressing && keyTouched;
	}
	
	void OnDrawGizmos() {
		Vector3 size = new Vector3(touchRect.width, touchRect.height, 0.0f);
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(transform.position + new Vector3(touchRect.center.x, touchRect.center.y, 0.0f) - size * 0.5f, size);
	}
}
