using UnityEngine;

public class cameraShake : MonoBehaviour {
	
	private Vector3 originPosition;
	private Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;
	private bool centerForAsec = false;
	
	// Use this for initialization
	void Start () {
		originPosition = transform.position;
		originRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
	    // A time scale of zero freezes the shake, which then resets to origin. Intensity decays
	    // linearly by shake_decay per second.
	    if (shake_intensity > 0 && Time.timeScale > 0)
	    {
	        transform.position = originPosition + Random.insideUnitSphere * (shake_intensity * 0.25f);
	        shake_intensity -= shake_decay * Time.deltaTime;
	    }
	    else if (transform.position != originPosition)
	    {
	    	transform.position = originPosition;
	    }
	}

	void LateUpdate () {
		if (centerForAsec)
		{
			transform.position = originPosition;
			centerForAsec = false;
		}
	}

	public void Shake(float intensity)
	{
		// Shakes add together, capped so the offset stays within about 0.45 units.
		shake_intensity = Mathf.Clamp(shake_intensity + intensity, 0.0f, 1.8000001f);
	}

	/// <summary>
	/// Moves the resting point as well, or the next frame would snap back.
	/// </summary>
	void setPosition (Vector3 pos) {
		originPosition = pos;
		transform.position = pos;
	}

	public void CenterForAsec () {
		centerForAsec = true; // force camera to center for a single frame to make sure it ends up in correct position for planeTrigger asec
	}
}
