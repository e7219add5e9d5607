/*
 * On Awake the block takes the character set in GameData.playerSelects[1], remembers the local
 * position it was placed at, and jumps 12 units left of it. After StartMeteor, and once the
 * serialized delay has passed, Update eases it back toward that spot. It then keeps picking new
 * targets within 0.1 on x of the spot at a slower speed.
 */
using UnityEngine;

public class ArcadeMeteorBlock : MonoBehaviour 
{
	[SerializeField]
	private float delay;
	private float startTime;
	private bool started = false;
	
	private Vector3 actualLocalPos;
	
	
	
	private Vector3 targetPos;
	
	float lerpSpeed = 4;
	bool firstLerp = true;
	
	// Use this for initialization
	void Awake () 
	{
		BroadcastMessage("setCharacterSet", GameData.playerSelects[1]);
		
		actualLocalPos = transform.localPosition;
		targetPos = actualLocalPos;
		
		Vector3 tempPos = transform.localPosition;
		tempPos.x -= 12;
		transform.localPosition = tempPos;
		
	}
	
	void StartMeteor () 
	{
		startTime = Time.time;
		started = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		
		// Before StartMeteor, started is false and the block stays parked off to the left.
		if(Time.time - startTime>=delay && started)
		{
			
			transform.localPosition 
				= Vector3.Lerp(transform.localPosition, targetPos, lerpSpeed * Time.deltaTime);
			
			if(Vector3.Distance(transform.localPosition, targetPos)<0.05f)
			{
				float targetX = UnityEngine.Random.Range(-0.1f, 0.1f);
				float targetY = 0;
				
				targetPos.x = actualLocalPos.x + targetX;
				targetPos.y = actualLocalPos.y + targetY;
				
				if(firstLerp)
				{
					firstLerp=false;
					lerpSpeed = 0.7f;
				}
			}
			
		}
	}
}
