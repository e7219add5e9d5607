using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcadeLivesManager : MonoBehaviour 
{
	[SerializeField]
	private GameObject[] livesObjects = new GameObject[3];

	private int numLives = 3;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	
	
	/// <summary>
	/// Each call uses up the highest remaining slot in livesObjects, so with three lives the slots
	/// go 2, 1, 0; a fourth call would index -1.
	/// </summary>
	void LostLife(float delay)
	{
		// remove a life
		numLives--;
		
		// so that the ibeam's don't immediately drop off screen, set the number of blocks
		livesObjects[numLives].BroadcastMessage("setNumBlocks", 44);
		
		// this is hardcoded a bit to play nice with the BIG text animation
		StartCoroutine(delayStartAnimation(delay+0.5f, numLives));
		
	}
	
	/// <summary>
	/// Animates the slot that its LostLife used up, so a second LostLife inside the delay animates
	/// its own slot.
	/// </summary>
	IEnumerator delayStartAnimation(float delay, int slot)
	{
		
		yield return new WaitForSeconds(delay);
		
		livesObjects[slot].GetComponent<Animation>().Play();
	}
}
