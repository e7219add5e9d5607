using UnityEngine;

// Easing and assert helpers of the Vo library. The easings take t in [0,1].
public static class VoHelp {

	public static float SmoothIn(float t)
	{
		return t * t;
	}

	public static float SmoothOut(float t)
	{
		return 1f - (1f - t) * (1f - t);
	}

	// Overshoots past 1 near the end and settles on 1 at t = 1.
	public static float easeOutBack(float t)
	{
		float s = 1.70158f;
		t = t - 1f;
		return t * t * ((s + 1f) * t + s) + 1f;
	}

	public static void Assert(bool condition, string message)
	{
		if (!condition)
			Debug.LogError("Assertion failed: " + message);
	}
}
