using UnityEngine;

public class LerpToTarget : MonoBehaviour {
	
	public bool ignoreTimeScale;
	
	public bool isLocal = true;
	// Movement speed in units per second.
	public float speed = 5.0F;
	public float snapDist = 0.05F;

	private Vector3 originalPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
	/// <summary>
	/// Positive infinity in x marks "no target"; Update then leaves the transform alone.
	/// </summary>
	private Vector3 targetPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
	
	private Transform trans;
	
	private float lastInterval;
	
	void Awake ()
	{
		trans = transform;
	}
	
	// Use this for initialization
	void Start () {
		setOriginalPos();
		lastInterval = Time.realtimeSinceStartup;
	}
	
	void setOriginalPos()
	{
		if(isLocal)
		{
			originalPos = trans.localPosition;
		}
		else
		{
			originalPos = trans.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		float thisInterval = Time.realtimeSinceStartup;

		if(targetPos.x != float.PositiveInfinity)
		{
			Vector3 pos;
			
			if(isLocal)
			{
				pos = trans.localPosition;
			}
			else
			{
				pos = trans.position;
			}
				
			if(Vector3.Distance(pos, targetPos) <= snapDist)
			{
				pos = targetPos;
				targetPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			}
			else
			{
				// Lerp takes a fixed fraction of the remaining gap each frame, an exponential
				// approach, and the move ends only when it falls within snapDist.
				float interval = ignoreTimeScale?(thisInterval - lastInterval) * speed:Time.deltaTime * speed;
	
				// The interval is not clamped, so a frame gap of 1/speed or more makes Lerp land
				// exactly on the target.
				pos = Vector3.Lerp(pos, targetPos, interval);
			}
			
			if(isLocal)
			{
				trans.localPosition = pos;
			}
			else
			{
				trans.position = pos;
			}
		}
		
		lastInterval = thisInterval;
	}
	
	private void TargetOffsetFromOrigin( Vector3 offset )
	{
		targetPos = originalPos+offset;
	}
	
	private void setPosition ( Vector3 pos )
	{
		// An x of positive infinity means no origin has been recorded yet.
		if(originalPos.x == float.PositiveInfinity)	//if they haven't set the original explicitly, use the initial transform, but override the transform
		{
			setOriginalPos();
		}
		
		// This writes the world position even when isLocal is true.
		transform.position = pos;
	}
	
	private void overrideOrigin( Vector3 pos )
	{
		originalPos = pos;
	}
	
	private void ReturnToOrigin( bool animate = true )
	{
		if(animate)
			targetPos = originalPos;
		else
		{
			if(isLocal)
			{
				trans.localPosition = originalPos;
			}
			else
			{
				trans.position = originalPos;
			}
		}
	}
	
	private void SetTarget( Vector3 target )
	{
		targetPos = target;
	}
	
}
