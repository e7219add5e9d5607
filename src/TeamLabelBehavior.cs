using UnityEngine;

public class TeamLabelBehavior : MonoBehaviour {

	/***** This behavior animates an object from offset position and off to it's original transform values. ***
	 * It's a very simple animation and should appear in any game if you need behavior to take the default transform and
	 * 1) Flash in with a slight delay (this is useful for replacing 'SecondsSinceStartup' etc which is often unreliable)
	 * 2) Animate from the offset values to the default value
	 * --------------------------------Used for this game-------------------------------***
	 * Used for team names, animates in and out
	 * */
	
	private Vector3 realPos;
	/// <summary>
	/// Each real* value is the resting state captured in Awake. Each off* value is the hidden
	/// start: 0.4 lower and fully transparent.
	/// </summary>
	private Color realCol;
	private Vector3 offPos;
	private Color offCol;
	private TMPro.TextMeshPro text;
	private Vector3 targetPos;
	private Color targetCol;
	private float triggerTime;
	private float delay = 0.5f;

	// Use this for initialization
	void Awake () {

		text = this.GetComponent<TMPro.TextMeshPro>();
		realPos = this.transform.localPosition;
		realCol = text.color;
		// Positive infinity in x, or in alpha for colour, marks "no target", and Update then skips
		// that channel.
		targetPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		targetCol = new Color(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

		//set offset values
		offPos = new Vector3(realPos.x, realPos.y - 0.4f, realPos.z);
		offCol = new Color(realCol.r, realCol.g, realCol.b, 0);
		text.color = offCol;
		this.transform.localPosition = offPos;
	}

	void Start ()
	{		
		// Alpha is forced to 1 because Awake has already made text.color transparent.
		targetCol = new Color(text.color.r, text.color.g, text.color.b, 1);
		targetPos = realPos;
		triggerTime = Time.time;
	}

	//animate when enabled (Just In!)
	//For male and female labels
	void OnEnable ()
	{
		if(text == null)
			text = this.GetComponent<TMPro.TextMeshPro>();

		text.color = offCol;
		this.transform.localPosition = offPos;
		targetCol = realCol;
		// Each re-enable replays the fly-in from the offset state, and the half-second delay
		// starts again.
		targetPos = realPos;
		triggerTime = Time.time;
	}

	void setActive (bool active) { if (active) OnEnable (); }

	void OnDisable ()
	{
		targetPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		// On disable the label snaps back to its hidden state, so the next enable animates from
		// there.
		targetCol = new Color(text.color.r, text.color.g, text.color.b, float.PositiveInfinity);

		text.color = offCol;
		this.transform.localPosition = offPos;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Nothing moves until delay (0.5 s) has passed since the trigger.
		if(Time.time > triggerTime + delay)
		{
			//Position
			if(targetPos.x != float.PositiveInfinity)
			{
				// This is exponential easing toward the target. It never quite arrives, so it
				// snaps once within 0.01. Vector2.Distance ignores z.
				this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, targetPos, Time.deltaTime *8f);
				if(Vector2.Distance(this.transform.localPosition, this.targetPos) < 0.01f)
				{
					this.transform.localPosition = targetPos;
					targetPos = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);;
				}
			}

			//Colour
			if(targetCol.a != float.PositiveInfinity)
			{
				text.color = Color.Lerp(text.color, targetCol, Time.deltaTime *8f);
				// Only alpha is compared. With a target alpha of 1, the colour snaps once alpha
				// passes 0.99.
				if(Mathf.Abs(text.color.a - targetCol.a) < 0.01f)
				{
					text.color = targetCol;
					targetCol = new Color(text.color.r, text.color.g, text.color.b, float.PositiveInfinity);
				}
			}
		}
	}

	//This behavior accomodates for male/female team names
	public void setText(string textIn)
	{
		text.text = textIn;
	}
}
