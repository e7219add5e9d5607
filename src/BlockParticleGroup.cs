/*
 * Carries one block-break particle burst: its origin, owning player, group size and colour, a
 * count of three particles per block, and a start index that the particle manager assigns later
 * through setIndex.
 */
using UnityEngine;

public class BlockParticleGroup {
	private Vector3 origin;
	private int index;
	private int groupSize;
	private int count;
	private int player;
	private Color groupCol;
	
	public BlockParticleGroup( Vector3 originIn, int playerIn, int groupSizeIn, Color groupColIn ){
		origin = originIn;
		player = playerIn;
		groupSize = groupSizeIn;
		count = groupSize*3;
		groupCol = groupColIn;
	}
	
	public Vector3 getOrigin(){
		return origin;
	}
	
	public int getIndex(){
		return index;
	}
	
	public int getCount(){
		return count;
	}
	
	public int getGroupSize(){
		return groupSize;
	}
	
	public int getPlayer(){
		return player;
	}
	
	public Color getColor(){
		return groupCol;
	}
	
	public void setIndex( int indexIn ){
		index = indexIn;
	}
}
