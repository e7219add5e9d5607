using UnityEngine;

public class AccelTest : MonoBehaviour
{
	public bool relativeToStart;			// should we adjust the accel input by the object's start value?
	
	private Vector3 cachedAccel;
	
	void Start()
	{
		// The start reading is taken once, so with relativeToStart the starting tilt maps to the
		// local origin.
		cachedAccel = Input.acceleration;
	}
	
	void Update()
	{
		Vector3 pos;
		if( relativeToStart )
			pos = new Vector3( Input.acceleration.x - cachedAccel.x, Input.acceleration.y - cachedAccel.y, 0 );
		else
			pos = new Vector3( Input.acceleration.x, Input.acceleration.y, 0 );

		transform.localPosition = pos;
	}
}
