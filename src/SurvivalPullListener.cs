/*
 * Detects a quick downward pull made with one finger that starts on this object, and sends
 * "dropRow" to the Board when it happens. Update scans every touch. A touch that begins on the
 * slider locks onto that finger and records where and when it started, in this object's local
 * space. Later frames update the finger's local position, and lifting or cancelling the finger
 * releases it. Each frame while dragging, active block gestures cancel the pull. Otherwise, a drop
 * of more than pullSensitivity within 2 seconds fires dropRow once.
 */
using UnityEngine;

/// <summary>
/// Survival pull listener.
/// </summary>
public class SurvivalPullListener : MonoBehaviour {

	private float pullSensitivity = 2f;
	private Vector3 relativeInputPos;
	private bool dragging;
	private float touchStartTime;
	
	private Vector3 touchStartPos;
	private Board board;

	/// <summary>
	/// -1 means no finger is tracked.
	/// </summary>
	private int trackedFinger = -1;

	// Use this for initialization
	void Start ()
	{
		board = GameObject.Find ("Board").GetComponent<Board>();
	}
	
	// Update is called once per frame
	void Update () {

		for (int i = 0; i < Input.touches.Length; i++) {

			//register a starting touch
			if (Input.touches[i].phase == TouchPhase.Began && dragging == false && Time.timeScale > 0)
			{
				Vector3 wp = Camera.main.ScreenToWorldPoint(Input.touches[i].position);
				Vector2 touchPos = new Vector2(wp.x, wp.y);
				if( Utils.collidesWithSlider(touchPos, this.gameObject) )
				{
					dragging = true;
					trackedFinger = Input.touches[i].fingerId;
					// Start and current positions are both in local space, so the threshold is
					// measured in this object's units.
					this.touchStartPos = this.transform.InverseTransformPoint(wp);
					this.touchStartTime = Time.time;
				}
			}
			
			//tracked finger touch has ended, either lifted or cancelled by android
			if (Input.touches[i].fingerId == trackedFinger && 
				(Input.touches[i].phase == TouchPhase.Ended ||
				 Input.touches[i].phase == TouchPhase.Canceled)) { 
				trackedFinger = -1;
				dragging = false;
				continue; 
			}
			
			//update tracked finger
			if(Input.touches[i].fingerId == trackedFinger && dragging)
			{
				Vector3 wp = Camera.main.ScreenToWorldPoint(Input.touches[i].position);
				relativeInputPos = this.transform.InverseTransformPoint(wp);
			}
		}
		
		if(dragging)
		{
			if(PlayerHasActiveGestures())
			{
				dragging = false;
				return;
			}

			// For example, a start y of 0.5 and a current y of -1.6 give -2.1, which is below -2,
			// so the row drops if less than 2 seconds have passed.
			if(Time.time - this.touchStartTime < 2f &&
			   (relativeInputPos.y - this.touchStartPos.y) < -pullSensitivity)
			{
				dragging = false;
				board.SendMessage("dropRow", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	bool PlayerHasActiveGestures()
	{
		// Any active gesture in players[1]'s blockGesture array blocks the pull.
		BlockDragGesture[] gestures = board.players[1].blockGesture;
		foreach(BlockDragGesture gesture in gestures)
			if(gesture.isActive)
				return true;
		return false;
	}
}
