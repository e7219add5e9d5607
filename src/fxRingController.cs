/*
 * Lets messages hide this object or play a named clip on its cached Animation component.
 */
using UnityEngine;

public class fxRingController : MonoBehaviour {
	
	private Animation anim;
	
	void Awake () {
		anim = GetComponent<Animation>();		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Disable () {
		gameObject.SetActive (false);
	}

	void playAnimation (string anim) {
		this.anim.Play(anim);
	}
}
