/*
 * Fades its sprite's color toward a target each frame, closing 6 × deltaTime of the remaining gap,
 * about a tenth per frame at 60 fps, and snaps to the target once the RGB distance drops under
 * 0.01; alpha is not measured.
 */
using UnityEngine;

public class MeterBitBehavior : MonoBehaviour {

	SpriteRenderer thisSprite;
	Color targetCol;
	bool atTarget = true;
	
	// Use this for initialization
	void Start () {
		thisSprite = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!atTarget)
		{
			thisSprite.color = 	Color.Lerp(thisSprite.color,targetCol,Time.deltaTime * 6);
			float dist = Vector3.Distance(new Vector3(thisSprite.color.r,thisSprite.color.g,thisSprite.color.b),new Vector3(targetCol.r,targetCol.g,targetCol.b));
			if(dist < 0.01F)
			{
				setColor(targetCol);
			}
		}
	}
	
	void setTargetColor(Color colIn)
	{
		// Repeating the current target does not restart the fade.
		if(colIn != targetCol)
		{
			targetCol = colIn;
			atTarget = false;
		}
	}
	
	void setColor(Color colIn)
	{
		thisSprite.color = colIn;
		targetCol = colIn;
		atTarget = true;
	}
	
	
}
