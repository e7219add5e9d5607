/*
 * Lets a single touch drag a handle along tick marks to choose the CPU difficulty, and writes each
 * choice straight to GameData.CPUdifficulty and a preview block. Start sizes the line and ticks to
 * the camera before it places the handle, so tickIncrement is set before any position conversion.
 * Ticks cover levels 1 to 10, and dragging past 10.75 selects level 12, which is shown as X. When
 * the touch is released, the handle eases back to the rounded level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DifficultySliderMKII : MonoBehaviour {

	[SerializeField]
	private tk2dSlicedSprite line;
	[SerializeField]
	private Transform handle;
	[SerializeField]
	private Transform[] difficultyTicks = new Transform[10];
	private TextMeshPro	handleText;
	[SerializeField]
	private DifficultySliderMKIIBlock displayBlock;

	public float difficulty;

	public float displayDifficulty;

	/// <summary>
	/// fingerId of the touch driving the drag, or -1 when there is none.
	/// </summary>
	private int trackedFinger = -1;
	private bool dragging = false;
	private float tickSidePadding = .16f;
	private Vector3 relativeInputPos;
	private float tickIncrement;

	// Use this for initialization
	void Start () 
	{
		handleText = handle.GetComponentInChildren<TextMeshPro> ();
		difficulty = GameData.CPUdifficulty;
		displayDifficulty = difficulty;
		fitLine (.8f);
		setHandleValue (difficulty);
		handleText.text = difficulty == 12? "X":difficulty.ToString ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A drag starts only from a touch that begins on this slider's own collider while no drag
		// is active; the same finger ending or cancelling releases it.
		for (int i = 0; i < Input.touches.Length; i++) 
		{
			if (Input.touches [i].phase == TouchPhase.Began && !dragging) 
			{
				Vector3 worldTouchPos = Camera.main.ScreenToWorldPoint (Input.touches [i].position);

				if(collidesWithSlider(new Vector2(worldTouchPos.x, worldTouchPos.y)))
				{
					dragging = true;
					trackedFinger = Input.touches[i].fingerId;
				}
			}

			if (Input.touches [i].fingerId == trackedFinger)
			{
				if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
				{
					trackedFinger = -1;
					dragging = false;
				}
			}

			if (Input.touches [i].fingerId == trackedFinger && dragging)
			{
				Vector3 worldTouchPos = Camera.main.ScreenToWorldPoint (Input.touches [i].position);
				relativeInputPos = transform.InverseTransformPoint (worldTouchPos);
			}
		}

		if (!dragging) 
		{
			handleToValue();
		} 
		else 
		{
			// Example: a reading of 7.4 draws the handle at 7.4 but stores level 7. Any reading
			// above 10.75 draws the handle at 10.25 and stores 12.
			float newDif = sliderPosToDifficulty(relativeInputPos.x);
			if(newDif > 10.75f)
				displayDifficulty = 10.25f;
			else
				displayDifficulty = Mathf.Clamp(newDif, 1, 10);
			float prevDif = difficulty;
			if(displayDifficulty == 10.25f)
				difficulty = 12;
			else
				difficulty = Mathf.Round(displayDifficulty);

			GameData.CPUdifficulty = difficulty;
			displayBlock.difficulty = ((difficulty == 12)? 12: displayDifficulty);

			if(difficulty != prevDif)
			{
				if(difficulty == 12)
					handleText.text = "X";
				else
					handleText.text = difficulty.ToString();
			}
			setHandleValue(displayDifficulty);
		}
	}

	private void fitLine(float widthIn)
	{
		Camera cam = Camera.main;
		float height = 2f * cam.orthographicSize;
		float width = height * cam.aspect;
		
		Vector3 lineTexelSize = line.GetCurrentSpriteDef().texelSize;
		// Line width is the given fraction of the camera's visible width in world units, converted
		// to sprite dimensions through the texel size and the sprite scale.
		line.dimensions = new Vector3((widthIn * width) / lineTexelSize.x / line.scale.x, 
		                                             line.dimensions.y, 
		                                             1f);
		float xOffset = (width * widthIn) * .5f * -1; 
		line.transform.localPosition = new Vector3(xOffset, line.transform.localPosition.y, line.transform.localPosition.z);
		
		BoxCollider2D collider = GetComponent<BoxCollider2D> ();
		Vector2 colliderOffset = collider.offset;
		// The collider centre sits half the line width to the right, and its width adds half a
		// unit on each side. It therefore spans local x from -0.5 to the line width plus 0.5.
		colliderOffset.x = -xOffset;
		collider.offset = colliderOffset;
		
		Vector2 colliderSize = collider.size;
		colliderSize.x = (width * widthIn) + 1f;
		collider.size = colliderSize;

		// Ten ticks span nine gaps.
		tickIncrement = ((widthIn * width) - (tickSidePadding * 2)) / (difficultyTicks.Length - 1);
		for (int i = 0; i < difficultyTicks.Length; i++) 
		{
			Vector3 tickPos = difficultyTicks[i].localPosition;
			tickPos.x = (i * tickIncrement) + tickSidePadding;
			difficultyTicks[i].localPosition = tickPos;
		}
	}

	private void handleToValue()
	{
		// Skipped at level 12, because the drag has already placed the handle at 10.25. Otherwise
		// the handle lerps with a factor of 15 times deltaTime and snaps once it is within 0.05.
		if (difficulty != 12 && displayDifficulty != difficulty)
		{
			if (Mathf.Abs(difficulty - displayDifficulty) > 0.05f)
			{
				displayDifficulty = Mathf.Lerp(displayDifficulty, difficulty, Time.deltaTime * 15f);
				displayBlock.difficulty = displayDifficulty;
			}
			else
			{
				displayDifficulty = difficulty;
				displayBlock.difficulty = displayDifficulty;
			}
			
			setHandleValue(displayDifficulty);
		}
	}

	private void setHandleValue(float difficultyIn)
	{
		// Level 12 has no tick, so it is drawn a quarter step beyond tick 10.
		difficultyIn = (difficultyIn == 12)? 10.25f: difficultyIn;
		Vector3 handlePos = handle.transform.localPosition;
		handlePos.x = difficultyToPosition(difficultyIn);
		handle.transform.localPosition = handlePos;
	}

	private void updateDifficulty()
	{

	}

	private bool collidesWithSlider(Vector2 inputIn)
	{
		// OverlapPoint searches only this object's layer and returns a single collider. The touch
		// counts only if that collider is this object's own.
		int layerMask = 1 << gameObject.layer;
		Collider2D overlapCol = Physics2D.OverlapPoint (inputIn, layerMask);
		if (overlapCol == GetComponent<Collider2D> ()) 
		{
			return true;
		}
		return false;
	}

	private float difficultyToPosition(float difficultyIn)
	{
		// Level 1 sits on the first tick at tickSidePadding, and each further level adds one
		// tickIncrement; sliderPosToDifficulty reverses this.
		return ((difficultyIn-1) * tickIncrement) + tickSidePadding;
	}

	private float sliderPosToDifficulty(float xPosIn)
	{
		return ((xPosIn - tickSidePadding) / tickIncrement) + 1;
	}
}
