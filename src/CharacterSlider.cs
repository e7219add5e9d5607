/*
 * Drives one player's horizontal strip of character sets. Start builds one child per
 * GameData.ourCharacters entry, spaced xIncrements apart. Update follows the first tracked finger
 * (or the mouse) while dragging, then lets the release velocity decay, then eases toward targetX,
 * the snapped slot position, where 99 means no target. Selections reach CharSelectMonitor through
 * setCharacter, and the team label through a coroutine. Each child slot calls selectCharacter or
 * deselectCharacter by message as it enters or leaves the centre. Flicks toggle a slot's Alt set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Hit;
using TouchScript.Gestures;

public class CharacterSlider : MonoBehaviour {

	public int player;
	public float velocity;
	private bool initialized = false;

	private bool dragging = false;
	/// <summary>
	/// Recent strip positions with timestamps, trimmed to inputStorageTime seconds, from which
	/// endDrag derives the release velocity.
	/// </summary>
	private List<InputItem> inputHistory = new List<InputItem>();
	/// <summary>
	/// Finger IDs that began on the slider, in press order; the first entry is the finger being
	/// followed.
	/// </summary>
	private List<int> trackedTouches = new List<int>();
	/// <summary>
	/// -1 means no finger is followed, and while dragging Update then reads the mouse position
	/// instead.
	/// </summary>
	private int trackedFingerID = -1;
	private float inputStorageTime = .1f;
	private float deceleration = 2;
	private Vector3 inputPos = new Vector3(-99,-99,-99);
	private Vector3 newInput = new Vector3(-99,-99,-99);
	/// <summary>
	/// Slot spacing in local units; localizedXincrements multiplies it by the strip's x scale to
	/// get world spacing.
	/// </summary>
	private float xIncrements = 3.43f;
	private float localizedXincrements;
	/// <summary>
	/// 99 is the sentinel for no snap target; Update, startDrag and CharacterSliderCharacter
	/// (through getTargetX) all rely on it.
	/// </summary>
	private float targetX = 99;
	private int selectedChar = -1;
	/// <summary>
	/// -1 for player 1, whose strip moves toward negative world x, so positions and slot indices
	/// carry that sign.
	/// </summary>
	private float invert = 1;
	private float maxX;
	private string[] loadCharacters;
	private Dictionary<string, string> characterLabels;
	private CharacterSliderCharacter[] characters;

	[SerializeField]
	private GameObject characterSetPrefab;
	[SerializeField]
	private GameObject labelAnimator;

	private TeamLabelBehavior label;
	private CharSelectMonitor monitor;

	void Start () {
		
		label = labelAnimator.transform.GetChild (0).GetComponent<TeamLabelBehavior> ();
		// World spacing between slots, for example 3.43 at x scale 0.5 gives 1.715.
		localizedXincrements = xIncrements * transform.localScale.x;
		if (player == 1) {
			invert = -1;
		}
		
		monitor = FindObjectOfType<CharSelectMonitor> ();
		loadCharacters = GameData.ourCharacters;

		// Keys are base set names without Alt; label lookups strip Alt before indexing.
		Dictionary<string, string> labels = new Dictionary<string, string>();
		labels.Add("basic", "bit bit buds");
		labels.Add("icecream", "ice cream team");
		labels.Add("ice", "cold crew");
		labels.Add("fire", "fiery fiends");
		labels.Add("forest", "forest friends");
		labels.Add("threes", "trio troupe");
		labels.Add("miku", "pop idol party");
		labels.Add("witchesbrew", "spooky squad");
		characterLabels = labels;
				
		characters = new CharacterSliderCharacter[loadCharacters.Length];
		
		for (int i = 0; i < loadCharacters.Length; i++) {
			if (characterLabels[loadCharacters[i]] != null) {
				GameObject obj = Instantiate (characterSetPrefab) as GameObject;
				obj.transform.parent = transform;
				obj.transform.localPosition = new Vector3 (xIncrements * i, 0, .38f);

				CharacterSliderCharacter charObj = obj.GetComponent<CharacterSliderCharacter> ();
				charObj.characterSet = loadCharacters [i];
				charObj.index = i;
				charObj.setParent (this);
				charObj.Init ();
				characters [i] = charObj;
			}
		}
		
		// The last slot's local x bounds drag and fling clamping.
		maxX = characters[characters.Length - 1].transform.localPosition.x;
		
		// Turning player 0's strip 180 degrees puts its slots at negative world offsets, so its
		// position runs positive (invert 1) to bring slot i to world x 0. Player 1's unrotated
		// strip runs negative instead.
		if (player == 0) {

			transform.localEulerAngles = new Vector3 (0, 0, 180);
		}
		
		BoxCollider2D col = GetComponent<BoxCollider2D> ();
		Vector2 size = col.size;
		// Sizes the collider to the slot count: 8 sets give width 32 with its centre offset 11
		// along x.
		size.x = loadCharacters.Length * 4;
		col.size = size;
		Vector2 offset = col.offset;
		offset.x = loadCharacters.Length * 1.375f;
		col.offset = offset;

		initDefault ();

		initialized = true;
	}

	void OnEnable() {
		GetComponent<TouchScript.Gestures.TapGesture>().Tapped += tappedHandler;
		GetComponent<FlickGesture>().Flicked += flickHandler;

		// On the first enable Start has not run yet, so only later enables restore the selection
		// here.
		if (initialized)
			initDefault ();
	}

	void initDefault () {
		// There are three cases. A slot already chosen this session is re-selected. Otherwise a
		// pick stored in GameData is restored, its Alt variant re-applied and the strip jumped to
		// it. Otherwise player 0 starts on slot 1 and player 1 on slot 0.
		if (selectedChar != -1) {
			selectCharByIndex(selectedChar);
			labelAnimator.BroadcastMessage("setActive", true, SendMessageOptions.DontRequireReceiver);
		} else if (GameData.playerSelects[player] != string.Empty) {
			string set = GameData.playerSelects[player];
			bool alt = false;
			if (set.IndexOf("Alt") > -1) {
				set = set.Replace("Alt",string.Empty);
				alt = true;
			}
			// The stored name is matched against loadCharacters after removing its Alt suffix.
			selectedChar = System.Array.IndexOf (loadCharacters, set);
			if (alt) {
				characters[selectedChar].alternateCharacter();
			}
			selectCharByIndex(selectedChar);
			Vector3 temp = transform.position;
			// Jumps straight to the slot rather than easing; slot 2 for player 1 at spacing 1.715
			// gives x -3.43.
			temp.x = invert * localizedXincrements * selectedChar;
			transform.position = temp;
		} else {
			int index =  (player == 1 ? 0 : 1);
			selectedChar = index;
			selectCharByIndex(index);
			Vector3 temp = transform.position;
			temp.x = invert * localizedXincrements * index;
			transform.position = temp;
		}
		
	}
	
	void OnDisable() {
		GetComponent<TouchScript.Gestures.TapGesture>().Tapped -= tappedHandler;
		GetComponent<TouchScript.Gestures.FlickGesture>().Flicked -= flickHandler;
	}

	private void tappedHandler(object sender, System.EventArgs e)
	{
		TapGesture gesture = sender as TapGesture;
		ITouchHit hit;
		gesture.GetTargetHitResult(out hit);
		ITouchHit2D hit2D = hit as ITouchHit2D;
		

		// Slots sit at multiples of xIncrements in strip-local space. Local x 7.5 rounds to 6.86,
		// giving slot 2. invert is applied inside getNearestX and again below, so the two cancel
		// and the index is positive for both players.
		Vector3 inputTemp = transform.InverseTransformPoint(hit2D.Point);

		// The hit is mapped to a slot index, clamped to the valid range.
		int inputted = Mathf.RoundToInt( Mathf.Clamp(invert * getNearestX(inputTemp.x, false) / xIncrements, 0, characters.Length-1) );
		
		// Taps are ignored while the strip coasts at a speed of 2 or more.
		if (Mathf.Abs (velocity) < 2) {
			//Change selection to slider clicked
			for (int i = 0; i < characters.Length; i++) {
				characters [i].setSelected (false);
			}
			
			GetComponent<AudioSource>().Play();
			selectCharByIndex (inputted);
		}
	}
	
	/// <summary>
	/// Marks the slot selected, makes it the snap target, reports its set to the monitor and shows
	/// its team label.
	/// </summary>
	void selectCharByIndex (int indexIn) {
		characters [indexIn].setSelected (true);
		targetX = invert * localizedXincrements * indexIn;
		monitor.setCharacter (player, characters[indexIn].characterSet);
		string set = characters[indexIn].characterSet;
		if (set.IndexOf("Alt") > -1) {
			set = set.Replace("Alt", string.Empty);
		}
		string labeltext = characterLabels[set];
		StartCoroutine(setTextAfterFrame(labeltext));
		labelAnimator.BroadcastMessage("setActive", true, SendMessageOptions.DontRequireReceiver);

		// With a CPU opponent outside Arcade mode, every selection also re-rolls the opponent's
		// pick.
		if (GameData.CPUplayer && GameData.gameMode != GameMode.Arcade) {
			setOpponentCharacter();
		}
	}

	private void flickHandler(object sender, System.EventArgs e)
	{
		// Flicks count only below speed 3. The flicked slot toggles its Alt set, and the monitor
		// hears of it only when that slot is selected, since alternateCharacter returns empty
		// otherwise.
		if (Mathf.Abs (velocity) < 3) {
			FlickGesture gesture = sender as FlickGesture;
			ITouchHit hit;
			gesture.GetTargetHitResult(out hit);
			ITouchHit2D hit2D = hit as ITouchHit2D;
			
			// Unlike taps, the position comes from the gesture's screen position rather than the
			// hit point.
			Vector3 flickPos = transform.InverseTransformPoint( Camera.main.ScreenToWorldPoint( (Vector3)gesture.ScreenPosition ) );
				
			int index = Mathf.RoundToInt( Mathf.Clamp(invert * getNearestX (flickPos.x, false) / xIncrements, 0, characters.Length-1) );

			string setString = characters[index].alternateCharacter();
			if (setString != string.Empty) {
				monitor.setCharacter (player, setString);
			}
		}
	}

	void Update () {
		// A touch that begins on the slider is recorded, and the first such touch starts the drag.
		// When the followed finger lifts, the next recorded finger takes over, and the drag ends
		// only when none remain.
		for (int i = 0; i < Input.touches.Length; i++) {
			bool isTracked = trackedTouches.Contains(Input.touches[i].fingerId);
			if (Input.touches[i].phase == TouchPhase.Began) {
				Vector3 temp = Camera.main.ScreenToWorldPoint((Vector3)Input.touches[i].position);
				if (collidesWithSlider(new Vector2(temp.x, temp.y))) {
					if (trackedTouches.Count == 0) {
						trackedFingerID = Input.touches[i].fingerId;
						startDrag(temp);
					}
					trackedTouches.Add(Input.touches[i].fingerId);
				}
			} else if (Input.touches[i].phase == TouchPhase.Canceled || Input.touches[i].phase == TouchPhase.Ended) {
				if (isTracked) {
					if (trackedFingerID == Input.touches[i].fingerId) {
						trackedFingerID = -1;
						trackedTouches.RemoveAt(0);
						if (trackedTouches.Count > 0) {
							trackedFingerID = trackedTouches[0];
							for (int j = 0; j < Input.touches.Length; j++) {
								if (Input.touches[j].fingerId == trackedFingerID) {
									Vector3 screenPointInputPos = Camera.main.ScreenToWorldPoint((Vector3)Input.touches[j].position);
									inputPos = screenPointInputPos;
									// Setting both to the same point makes the next frame's delta
									// zero, so the handover does not jump the strip.
									newInput = screenPointInputPos;
									break;
								}
							}
						} else {
							endDrag ();
						}
					} else {
						int index = trackedTouches.IndexOf (Input.touches[i].fingerId);
						trackedTouches.RemoveAt (index);
					}
				}
			}
						
			if (dragging && Input.touches[i].fingerId == trackedFingerID) {
				newInput = Camera.main.ScreenToWorldPoint((Vector3)Input.touches[i].position);
			}
			
		}

		// Three exclusive motions follow. Dragging moves the strip by the pointer delta. Otherwise
		// a speed above 2 keeps it coasting while Sinerp eases velocity toward zero. Once it has
		// slowed with no target, the nearest slot becomes the target.
		if (dragging) {
			if (trackedFingerID == -1) {
				newInput = Camera.main.ScreenToWorldPoint(Input.mousePosition);	
			}

			Vector3 diffFromPos = newInput - inputPos;
			Vector3 temp = transform.position;
			temp.x += (diffFromPos.x);
			// Keeps the strip within its travel: 0 to maxX times x scale for player 0, mirrored to
			// negative for player 1.
			if (invert > 0) {
				temp.x = Mathf.Clamp (temp.x, 0, maxX * transform.localScale.x);
			} else {
				temp.x = Mathf.Clamp (temp.x, -maxX * transform.localScale.x, 0);
			}

			transform.position = temp;
			inputPos = newInput;

			// Samples the strip position each dragged frame so endDrag can compute the release
			// speed.
			updateHistory ();
		} else if (Mathf.Abs (velocity) > 2) {
			Vector3 temp = transform.position;
			velocity = Mathfx.Sinerp (velocity, 0, deceleration * Time.deltaTime);
			temp.x += velocity * Time.deltaTime;
			if (invert > 0) {
				temp.x = Mathf.Clamp (temp.x, 0, maxX * transform.localScale.x);
			} else {
				temp.x = Mathf.Clamp (temp.x, -maxX * transform.localScale.x, 0);
			}

			transform.position = temp;
		} else if (targetX == 99) {
			// Uses the localized spacing because transform.position is in world units. This runs
			// only when no target exists, so a selection's target is not replaced.
			targetX = getNearestX(transform.position.x, true);

		}

		// Eases by 15 times delta time toward the target each frame. Within 0.005 it lands exactly
		// and resets targetX to 99, which lets the child slot under the centre select itself.
		if (targetX != 99) {
			Vector3 temp = transform.position;
			if (temp.x != targetX) {
				if ( Mathf.Abs (temp.x - targetX) < 0.005f ) {
					temp.x = targetX;
					targetX = 99;
				} else {
					temp.x = Mathf.Lerp (temp.x, targetX, Time.deltaTime * 15);
				}
				transform.position = temp;
			}
		}


	}

	void startDrag (Vector3 worldPointInputPos) {
		dragging = true;
		// Clearing the target stops the snap easing from moving the strip during the drag.
		targetX = 99;
		inputPos = worldPointInputPos;
		inputHistory.Clear();
		monitor.playerIsDragging (player, true);
	}

	void endDrag () {
		dragging = false;
		// A release speed above 2 then drives Update's coasting branch.
		velocity = getHistoryVelocity ();
		monitor.playerIsDragging (player, false);
	}

	bool collidesWithSlider (Vector2 inputIn) {
		// Only colliders on this object's layer are tested, and the one found must be this
		// slider's own.
		int layerMask = 1 << this.gameObject.layer;
		Collider2D col = Physics2D.OverlapPoint (inputIn, layerMask);
		if (col == GetComponent<Collider2D>()) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Average speed over the history window, at most about 0.1 seconds.
	/// </summary>
	float getHistoryVelocity () {
		// Slope between the oldest and newest samples: 0.3 units over 0.08 s gives 3.75 units per
		// second, enough to coast. Fewer than two samples give 0.
		if (inputHistory.Count > 1) {
			float xdiff = inputHistory [inputHistory.Count - 1].pos.x - inputHistory [0].pos.x;
			float time = inputHistory [inputHistory.Count - 1].time - inputHistory [0].time;
			return xdiff * (1 / time);
		}
		return 0;
	}

	void updateHistory () {
		inputHistory.Add(new InputItem(transform.position));
		int removeAt = -1;
		int count = inputHistory.Count;
		// Scans from newest to oldest for the newest sample older than inputStorageTime and drops
		// it along with everything before it. Samples aged 0.15, 0.12, 0.05 and 0 lose the first
		// two.
		for (int i = count - 1; i > -1; i--) {
			if (Time.time - inputHistory [i].time > inputStorageTime) {
				removeAt = i;
				break;
			}
		}
		if (removeAt >= 0) {
			inputHistory.RemoveRange (0, removeAt + 1);
		}
	}

	/// <summary>
	/// Rounds to the nearest multiple of the increment in magnitude, then applies the side's sign.
	/// </summary>
	float getNearestX (float xIn, bool localize) {
		float inc; 
		if (localize) {
			inc = localizedXincrements;
		} else {
			inc = xIncrements;
		}


		// With inc 3.43, 5.0 leaves remainder 1.57, below the half of 1.715, and rounds down to
		// 3.43. 5.2 leaves 1.77 and rounds up to 6.86.
		float xabs = Mathf.Abs(xIn);
		float rem = xabs % inc;
		if (rem >= inc*.5f) {
			return invert * (xabs + (inc-rem));
		}else {
			return invert * (xabs - rem);
		}
	}

	/// <summary>
	/// Child slots poll this; 99 means no snap target is pending.
	/// </summary>
	public float getTargetX () {
		return targetX;
	}

	void deselectCharacter (int index) {
		// The slot stays selected if it is the strip's current target; targetX -3.43 at spacing
		// 1.715 keeps slot 2.
		if (Mathf.RoundToInt(Mathf.Abs(targetX / localizedXincrements)) != index) {
			characters[index].setSelected(false);
		}
	}

	/// <summary>
	/// Reached by a child slot at the centre. Unlike selectCharByIndex, it sets no target and does
	/// not re-roll the CPU opponent.
	/// </summary>
	void selectCharacter (int index) {
		characters[index].setSelected(true);
		monitor.setCharacter (player, characters[index].characterSet);
		string set = characters[index].characterSet;
		if (set.IndexOf("Alt") > -1) {
			set = set.Replace("Alt", string.Empty);
		}
		string labeltext = characterLabels[set];
		StartCoroutine(setTextAfterFrame(labeltext));
		labelAnimator.BroadcastMessage("setActive", true, SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator setTextAfterFrame (string labelIn) {
		// The text is applied at the end of the frame, after the setActive broadcast that follows
		// the StartCoroutine call.
		yield return new WaitForEndOfFrame ();
		label.setText (labelIn);
	}

	void setOpponentCharacter () {
		// Drops this player's current set so the opponent gets another one. The match is exact, so
		// an Alt pick drops nothing.
		List<string> otherSets = new List<string> (loadCharacters);
		for (int i = 0; i < otherSets.Count; i++) {
			if (otherSets[i] == GameData.playerSelects[player]) {
				otherSets.RemoveAt(i);
				break;
			}
		}
		string[] choices = otherSets.ToArray();
		// The integer Random.Range excludes its upper bound, so any remaining index can be drawn.
		int rand = Random.Range (0, choices.Length);


		int opponent = (player == 0 ? 1 : 0);
		monitor.setCharacter (opponent, choices [rand]);

	}

}

/// <summary>
/// One drag sample: the strip's world position and the Time.time at which it was recorded.
/// </summary>
public struct InputItem
{
	public Vector3 pos;
	public float time;
	
	public InputItem(Vector3 posIn)
	{
		pos = posIn;
		time = Time.time;
	}
}
