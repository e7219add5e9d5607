using UnityEngine;

/// <summary>
/// Serializable min/max pairs with a length, so they show up
/// labeled in the inspector.
/// </summary>
[System.Serializable]
public class FloatRange {
	public float min;
	public float max;
	
	public FloatRange(float mi, float ma) {
		this.min = mi;
		this.max = ma;
	}
	
	public float length {
		get {
			// Becomes negative when min is greater than max.
			return max - min;
		}
	}
}

[System.Serializable]
public class IntRange {
	public int min;
	public int max;

	public IntRange(int mi, int ma) {
		this.min = mi;
		this.max = ma;
	}
	
	public int length {
		get {
			// Not checked, so it is negative when min is greater than max.
			return max - min;
		}
	}
}
