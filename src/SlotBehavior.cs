using UnityEngine;

// One per grid cell. Remembers which settled block covers the cell's centre; a group's top-left
// block has a collider over the whole group, so every cell of the group finds that block.
public class SlotBehavior : MonoBehaviour {

	private Block currentBlock;

	// Called right after Instantiate as well, so it must not rely on Start.
	public void getOverlap()
	{
		// Only the settled layers: dragged and falling blocks are on the Transition layers.
		int mask = (1 << LayerMask.NameToLayer("BlockP0")) | (1 << LayerMask.NameToLayer("BlockP1"));
		Collider2D hit = Physics2D.OverlapPoint(new Vector2(transform.position.x, transform.position.y), mask);

		currentBlock = (hit != null) ? hit.GetComponent<Block>() : null;
	}

	public Block getCurrentBlock(bool updateOverlap = true)
	{
		if (updateOverlap)
			getOverlap();

		return currentBlock;
	}

	public void setCurrentBlock(GameObject go)
	{
		currentBlock = (go != null) ? go.GetComponent<Block>() : null;
	}
}
