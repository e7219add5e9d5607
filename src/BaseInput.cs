using UnityEngine;

/// <summary>
/// The solitary goal of these input structs is to make
/// understanding Slides and Taps as analogues to mouse clicks
/// as easy as possible.
/// </summary>
[System.Serializable]
public class BaseInput {
	public int touchID;
	// Used to no longer consider a touch for any arbitrary reasons
	public bool consumed;
	// Whether the input is still valid and can be used.
	public bool active;
}

[System.Serializable]
public class Tap : BaseInput {
	/// <summary>
	/// Position in SCREEN, not world.
	/// </summary>
	public Vector2 pos;
	
	// Would be useful if you wanted multiple consecutive taps.
	public int count;
}

[System.Serializable]
public class Flick : BaseInput {
	// Direction is intended to be a normalized vector
	public Vector2 dir;
	// Useful for pixel based direction
	public Vector2 vector;
	public Vector2 startPos;
	// Whether the flick was released over something can be a useful
	// way to separate flicks from releasing holds without the
	// timer ambiguity.
	public bool onRelease;
}

[System.Serializable]
public class Hold : BaseInput {
	/// <summary>
	/// Position in SCREEN, not world.
	/// </summary>
	public Vector2 pos;
	// Lifetime just in case we want to detect if the touch has been held for
	// however long.
	public float lifetime;
	public bool hasMoved;
	public bool firstHold;
}

[System.Serializable]
public class Slide : BaseInput {
	public Slide() {
	}

	/// <summary>
	/// Position in SCREEN, not world. Don't forget to use
	/// VoInput.WorldPos().
	/// </summary>
	public Vector2 curPos;
	public Vector2 prevPos;
	public Vector2 rootPos;
	/// <summary>
	/// SimpleButton only counts a slide when both startPos and curPos fall inside its area.
	/// </summary>
	public Vector2 startPos;
	public float lifetime;
	public bool moved;
	//  Slide hit the max speed and has been converted to
	// a flick.
	public bool flick;
	public bool released;
	// Tracks whether the slide just started, has started moving
	// or has ended.
	public SlideState state;
}
