using UnityEngine;

public class LerpToScale : MonoBehaviour {
	
	public bool ignoreTimeScale;
	
	// Movement speed in units per second.
	public float speed = 5.0F;
	public float duration = -1.0F;
	public float snapDist = 0.05F;
	
	//how interpolation will progress
	public LerpType lerpType = LerpType.OutQuad;
	
	//internal light things
	private float t;
	private Vector3 originalScale;
	private Vector3 startScale;
	/// <summary>
	/// An x of positive infinity is the sentinel for "no target"; Update skips all easing until
	/// SetTarget stores a real value.
	/// </summary>
	private Vector3 targetScale = new Vector3(float.PositiveInfinity,float.PositiveInfinity,float.PositiveInfinity);
	private Vector3 scale;
	private Transform trans;
	
	private float lastInterval;
	
	void Start()
	{
		trans = transform;
		originalScale = trans.localScale;
		scale = originalScale;
		lastInterval = Time.realtimeSinceStartup;
	}
	
    void Update ()
	{
		
		float thisInterval = Time.realtimeSinceStartup;

		// Only x is tested, so a target is live whenever its x is finite, whatever y and z hold.
		if(targetScale.x != float.PositiveInfinity)
		{
			if(Vector3.Distance(scale, targetScale) <= snapDist)
			{
				scale = targetScale;
				targetScale = new Vector3(float.PositiveInfinity,float.PositiveInfinity,float.PositiveInfinity);
				Debug.Log( "we made it!!!" );
			}
			else
			{
				if(duration > 0.0f)
				{
					float interval = ignoreTimeScale?thisInterval - lastInterval:Time.deltaTime;
					
					// With a duration, t counts seconds and stops at duration; the easing
					// functions divide by d, so t/d runs from 0 to 1.
					t = Mathf.Clamp(t + interval, 0.0F, duration);
				}
				else
				{
					// Without a duration, t runs 0..1 at speed per second, so speed 5 finishes in
					// 0.2 s, and the easing is given a d of 1.
					float interval = ignoreTimeScale?(thisInterval - lastInterval) * speed:Time.deltaTime * speed;
					
					t = Mathf.Clamp01(t + interval);
				}
				
				float d = duration > 0.0f ? duration : 1.0F;
				if (lerpType == LerpType.OutBack)
				{
					scale = BackEaseOut(t, startScale, targetScale - startScale, d);
				}
				else if (lerpType == LerpType.Linear)
				{
					scale = Linear(t, startScale, targetScale - startScale, d);
				}
				else
				{
					scale = QuadEaseOut(t, startScale, targetScale - startScale, d);
				}
			}
			
			trans.localScale = scale;
		}
		
		lastInterval = thisInterval;
	}
	
	private void TargetOffsetFromOrigin( Vector3 offset )
	{
		SetTarget(originalScale+offset);
	}
	
	private void ReturnToOrigin( bool animate = true )
	{
		if(animate)
			SetTarget(originalScale);
		else
		{
			trans.localScale = originalScale;
		}
		
	}
	
	public void SetTarget( Vector3 target ) 
	{
		// Easing starts from the current scale, so retargeting mid-tween carries on from where the
		// object is now; the origin stays the scale recorded at Start.
		startScale = transform.localScale;
		t = 0.0F;
		
		targetScale = target;
	}
	
	//time, begin, change, duration
	
	Vector3 BackEaseOut(float t, Vector3 b, Vector3 c, float d)
	{
	    float s = 1.70158F;
	    // The c argument is the change from b, so at t = d this returns b + c, the end scale.
	    return c*(((t=t/d-1)*t*(s*t + s) + 1)) + b;
	}
	
	Vector3 Linear(float t, Vector3 b, Vector3 c, float d)
	{
	    return c * t / d + b;
	}
	
	Vector3 QuadEaseOut (float t, Vector3 b, Vector3 c, float d) 
	{
	    return -c * (t /= d) * (t - 2) + b;
	}
}
