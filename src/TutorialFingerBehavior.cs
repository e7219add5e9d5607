/*
 * Moves an animated finger to show how blocks should be dragged to target positions. GuideBlockTo
 * queues each block with its target in two matching lists. nextExample moves to the next entry
 * round-robin and drops any that is done or already in place. For the rest, it puts the finger on
 * the block's pivot and sets "finger down". After startMoving, Update moves the finger along y
 * first, then along x, to the target. There it lifts the finger and removes the entry if
 * blockHasBeenGrabbed has marked its id. CancelExample clears everything and hides the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialFingerBehavior : MonoBehaviour {

	List<Block> trackedBlock;
	List<Vector3> targetPosition;
	/// <summary>
	/// -1 means nothing has been shown yet; nextExample increments before use, so the first entry
	/// shown is 0.
	/// </summary>
	int index = -1;
	float speed = 3;
	Animator animator;
	bool initialized = false;
	bool moving = false;
	List<int> completedIDs; //when a problem is solved it's added here. next time it's triggered it's just excluded

	void Awake()
	{
		if(!initialized && GameData.StartTutorial)
			init();
		
		// The object always hides itself after Awake and only sets up its lists when
		// GameData.StartTutorial is set.
		this.gameObject.SetActive(false);
	}

	void onEnable()
	{
		if(!initialized)
			init ();
	}

	public void init()
	{
		if(!initialized)
		{
			trackedBlock = new List<Block>();
			targetPosition = new List<Vector3>();
			completedIDs = new List<int>();
			animator = GetComponent<Animator>();
			initialized = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (index < 0 && trackedBlock.Count > 0)
		{
			nextExample();
		}
		if(index >= 0 && targetPosition.Count > index && moving)
		{
			// Exact float comparison works because MoveTowards lands exactly on the target. For
			// example, from (4,0) to (1,3) at speed 3, y takes 1 second, then x takes another
			// second.
			if (this.transform.position.y != targetPosition[index].y)
			{
				Vector3 p = this.transform.position;
				p.y = Mathf.MoveTowards(p.y, targetPosition[index].y, speed* Time.deltaTime);
				this.transform.position = p;
			}
			else if (this.transform.position.x != targetPosition[index].x)
			{
				Vector3 p = this.transform.position;
				p.x = Mathf.MoveTowards(p.x, targetPosition[index].x, speed * Time.deltaTime);
				this.transform.position = p;
			}
			else if (moving)
			{
				// After a removal, index can equal Count; the next nextExample call wraps it to 0.
				if(completedIDs.Contains(trackedBlock[index].id))
				{
					RemoveTrackedExample(index);
				}
				
				animator.SetBool("finger down", false); 

				moving = false;
			}
		}
	}
	
	void RemoveTrackedExample(int indexIn)
	{
		// trackedBlock and targetPosition are parallel, so entries are removed from both together
		// to keep their indexes aligned.
		completedIDs.Remove(trackedBlock[indexIn].id);
		trackedBlock.RemoveAt(indexIn);
		targetPosition.RemoveAt(indexIn);
	}

	//Keep track of helped blocks
	public void blockHasBeenGrabbed(int idIn)
	{
		// An id is recorded only if it belongs to a tracked block, and only once.
		for(int i = 0; i < trackedBlock.Count; i ++)
		{
			if(idIn == trackedBlock[i].id 
				&& !completedIDs.Contains(idIn))
			{
				completedIDs.Add(idIn);
			}
		}
	}

	public void CancelExample()
	{
		trackedBlock.Clear();
		targetPosition.Clear();
		completedIDs.Clear();
		moving = false;
		animator.SetBool("finger down", false);
		this.gameObject.SetActive(false);
	}


	public void GuideBlockTo(Block thisBlock, Vector3 targetPos)
	{
		trackedBlock.Add(thisBlock);
		targetPosition.Add(targetPos);

		// Only the first queued entry starts right away; later entries wait for nextExample.
		if(trackedBlock.Count == 1) 
			nextExample();
	}

	void nextExample()
	{
		index ++;
		moving = false; //stop if moving, wait for next trigger
		// The index wraps round: with two entries, index 2 becomes 0.
		if(index > trackedBlock.Count - 1)
			index = 0;

		if(index >= 0 && trackedBlock.Count > 0)
		{
			Vector3 blockPos = trackedBlock[index].getPivotPosition();
			//if the problem is complete, or the block is already in position   (ie skip this example)
			if(completedIDs.Contains(trackedBlock[index].id) ||
			   (blockPos.x == targetPosition[index].x && blockPos.y == targetPosition[index].y))
			{
				RemoveTrackedExample(index);
				nextExample();
			}
			else
			{	
				Vector3 p = trackedBlock[index].getPivotPosition();
				// The finger goes to the block's pivot x and y, with z fixed at -2.
				this.transform.position = new Vector3(p.x,p.y, -2);
				animator.SetBool("finger down", true);
			}
		}
		else
			this.gameObject.SetActive(false);
	}

	void startMoving()
	{
		moving = true;
	}

	void stopMoving()
	{
		moving = false;
	}
}
