using UnityEngine;

/// <summary>
/// A slightly generic button class to be extended upon and customized by other sprite-using scripts.
/// Requires that you handle the initial data setting with SetData and handle Refreshing in any way you
/// see fit.
/// </summary>
public class SimpleButton : MonoBehaviour {
	// Used to know which button was pressed.
	public static SimpleButton currentButton;
	
	public bool touchable = true;
	// touchRect describes the size of the touch area.
	public Rect touchRect;
	// If radius is enabled and greater than 0, then it overrides the rect
	public float touchRadius;
	public Transform text;
	public float textDisplace;
	
	// Selection is true briefly after the button is released.
	// Important for offloading scene changes to the Update function so that the
	// ButtonUp message can send to every relevant Button script,
	// but don't let all the rest of the code run.
	[System.NonSerialized]
	public bool selected;
	// You wouldn't think having bool disabled would be so useful!
	[System.NonSerialized]
	public bool disabled;
	[System.NonSerialized]
	public bool touched;
	
	protected Transform trans;
	public bool soundless;
	public string sendUpwards = "";
	private AudioSource audio;
	protected Slide usingSlide;
	
	private bool awoken;

	// Using a Vector3 because I might want to spin text, however I usually only
	// want to change the height.
	private Vector3 textStart = Vector3.zero;
	
	public virtual void Awake() {
		// Awake is public and virtual, so it can be called before Unity calls it. This guard makes
		// any later call return at once.
		if (awoken) return;
		awoken = true;
		// Using audio clips for button sounds
		audio = GetComponent<AudioSource>();
		trans = transform;
		disabled = false;
		
		if(text != null) {
			// Stored as an offset from the button, so Refresh can place the text relative to
			// wherever the button is now.
			textStart = text.position - trans.position;
		}		
		Refresh();
	}
	
	void OnDisable() {
		// Frees the shared claim so a disabled button does not block every other button from
		// reading slides.
		if (currentButton == this) {
			currentButton = null;
		}
	}
	
	/// <summary>
	/// Runs every frame. Polls the VoInput slides to see if they are contained within
	/// the touch rectangle.
	/// </summary>
	public virtual void Update() {
		if (!touchable) { return; }
		Rect rect = touchRect;
		// Moves the rect to world space and then back by half its size.
		rect.center += (Vector2)trans.position;
		// Position is referring to the center of the button.
		rect.center -= new Vector2(touchRect.width, touchRect.height) * .5f;
		// This has to be separate from selection in case a separate slide touches the button.
		// Prevent the lag when a button has consumed a slide but another has not.
		bool buttonWasTouched = false;
		// As a substitute to using some stupid flag set mess, we can just use this local flag.
		bool slideWasUsed = false;
		// Also, flags are dangerous depending on their scope.
		TouchArray slides = VoInput.GetSlides();
		int slideCount = slides.Count();
		// Only the claiming button, or any button when nothing is claimed, reads slides. The
		// others skip this, so buttonWasTouched stays false.
		if (currentButton == null || currentButton == this) {
			for (int i = 0; i < slideCount; i++) {
				Slide slide = slides.Get(i) as Slide;
				bool slideTouchesButton;
				if (touchRadius > 0) {
					// Both the start and the current position must be inside, so a slide that
					// starts elsewhere never counts. Flicks are excluded.
					slideTouchesButton = Vector2.Distance(VoInput.WorldPos(slide.startPos), trans.position) <= touchRadius
						&& Vector2.Distance(VoInput.WorldPos(slide.curPos), trans.position) <= touchRadius && !slide.flick;
				} else {
					slideTouchesButton = rect.Contains(VoInput.WorldPos(slide.startPos))
						&& rect.Contains(VoInput.WorldPos(slide.curPos)) && !slide.flick;
				}
				// Lower slideWasUsed down because it's less safe than buttonWasTouched.
				// Lower setting the button to touched, because once high
				// the boolean buttonWasTouched remains high.
				// Disabled buttons cannot be touched.
				if (slideTouchesButton && !disabled) {
					// Every slide over the button is consumed, but only the first one sets the
					// button's state.
					slide.consumed = true;
					if (slideWasUsed) {
						continue;
					}
					buttonWasTouched = true;
					
					if (touchRadius > 0) {
						// True only on the frame the slide is released while still over the
						// button.
						selected = slide.state == SlideState.RELEASED
							&& Vector2.Distance(VoInput.WorldPos(slide.curPos), trans.position) <= touchRadius;
					} else {
						selected = slide.state == SlideState.RELEASED
							&& rect.Contains(VoInput.WorldPos(slide.curPos));
					}
					
					slideWasUsed = true;
					usingSlide = slide;
					// Claims the button so other buttons stop reading slides until Refresh
					// releases it when the touch ends.
					currentButton = this;
					// Only fire once, when button released over said button.
					if(selected) {
						// Don't play sound when touched down, only when released
						if (audio != null && !soundless) {
							audio.Play();
						}
						
						BroadcastMessage("ButtonUp", SendMessageOptions.DontRequireReceiver);
						if (sendUpwards != "") SendMessageUpwards(sendUpwards);
					}
				}
			}
		}
		if (touched != buttonWasTouched) {
			touched = buttonWasTouched;
			Refresh();
			if (touched) {
				BroadcastMessage("ButtonDown", SendMessageOptions.DontRequireReceiver);
			} else if (!touched && !selected) {
				BroadcastMessage("ButtonCancelled", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
		
	public void SetState(bool down) {
		selected = false;
		touched = down;
		Refresh();
	}

	// For turning off a button after a selection has been made.
	public void Lock(bool flag) {
		// Similar to disabled, but you can unlock it, for example so the action
		// that follows from the selection can call Refresh().
		
		// Always lock opposite of the flag, that way you don't have to always
		// worry while programming.
		touchable = !flag;
		// Refresh runs with touched equal to the flag, so a locked button keeps its text displaced
		// and keeps its claim. Touched is then cleared without another Refresh.
		touched = flag;
		Refresh();
		touched = false;
	}
	
	/// <summary>
	/// Handles changes in texture to detect if a slide has changed status.
	/// </summary>
	public void Refresh() {
		if (text != null) {
			text.position = trans.position + textStart + Vector3.up * (touched ? textDisplace : 0);
		}
		
		// The claim is released only when this button holds it.
		if (!touched) {
			usingSlide = null;
			// You cannot unset the current if something else has claimed it.
			// Prevents analog buttons from conflicting.
			if (currentButton == this) {
				currentButton = null;
			}
 		}
	}

	public void SetData(ButtonData buttonData) {
		// Usable() checks if the button data fields have been set.
		if (buttonData != null && buttonData.Usable()) {
			Refresh();
		}
	}
	
	private void SetSquareRectSize(float sizeIn) {
		touchRect.width = sizeIn;
		touchRect.height = sizeIn;
	}
	
	// Using Gizmo drawers can be inefficient, but it's the easiest way to place rectangles for hit detection.
	void OnDrawGizmos() {
		if (touchRadius > 0) {
			Gizmos.color = touched ? Color.green : Color.white;
			Gizmos.DrawWireSphere(transform.position, touchRadius);
		} else {
			// Won't draw true center unless you offset the position along -x and -y
			// by half a unit each.
			Vector3 finalSize = new Vector3(touchRect.width, touchRect.height, 0);
			Gizmos.color = touched ? Color.green : Color.white;
			// Uses the same half-size offset as Update, so the drawn box matches the hit area.
			Gizmos.DrawWireCube(transform.position + (Vector3)touchRect.center - finalSize * 0.5f, finalSize);
		}
	}
}
