/*
 * Holds spare block transforms under this object. addToPool reparents a block and zeroes its
 * position; getBlockFromPool returns the oldest entry, reset to 1x1, and removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockPool : MonoBehaviour 
{
	private List<Transform> pool = new List<Transform>();

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void addToPool(Transform blockTransform)
	{
		blockTransform.parent=transform;
		blockTransform.localPosition=new Vector3(0,0,0);
		pool.Add(blockTransform);
	}

	public Block getBlockFromPool()
	{
		Block blockReturn = pool[0].GetComponent<Block>();
		blockReturn.resize(1,1);
		pool.RemoveAt(0);
		return blockReturn;
	}
}
