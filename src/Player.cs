/*
 * Holds one player's board state: drag gestures, placeholder blocks, block counts and the lowest
 * opening per grid column. The constructor needs a GameObject named Board with a Board component,
 * because it instantiates the placeholders from that component's prefab and parents them to it.
 */
using UnityEngine;

public class Player {
	public string characterSet;
	public int numBlocks;
	public int numGroupBlocks;
	public float[] lowestOpening;
	public BlockDragGesture[] blockGesture;
	public Transform[] BlockPlaceholder;
	public int layer;
	public Transform selectedBlock;
	private int player;
	
	public Player( string charSetIn, int gridWidth, int playerIn ){
		characterSet = charSetIn;
		player = playerIn;
		// Player 0 uses layer 13 and any other value uses 15. The placeholders instead get the
		// named layer "BlockP" followed by the player number.
		layer = (player == 0)? 13 : 15;
		selectedBlock = null;
		blockGesture = new BlockDragGesture[4];
		
		for (int i = 0; i < blockGesture.Length; i++ ){
			blockGesture[i] = new BlockDragGesture(i);
		}
		Board board;
		board = GameObject.Find("Board").GetComponent<Board>();
		
		// Two placeholders per gesture, eight in all, parked at local x = −9.
		BlockPlaceholder = new Transform[blockGesture.Length*2];
		
		for (int i = 0; i < BlockPlaceholder.Length; i++ ){
			GameObject block = (GameObject)GameObject.Instantiate(board.BlockPlaceholderPrefab);
			block.layer = LayerMask.NameToLayer("BlockP"+player);
			block.GetComponent<Block>().player = player;
			block.transform.parent = board.transform;
			block.transform.localPosition = new Vector3(-9f,0f,0f);
			BlockPlaceholder[i] = block.transform;
		}
		
		numBlocks = 0;
		numGroupBlocks = 0;
		
		lowestOpening = new float[gridWidth];
		
		for(int i = 0; i < lowestOpening.Length; i++){
			lowestOpening[i] = 0;
		}
	}
	
	/// <summary>
	/// Refreshes the possible directions of every active gesture except the one at index.
	/// </summary>
	public void updateInputs(int index ){
		for (int i = 0; i < blockGesture.Length; i++ ){
			if (i != index && blockGesture[i].isActive){
				blockGesture[i].updatePossibleDirections(true);
			}
		}
	}
	
	public void updateAllInputs(){
		for (int i = 0; i < blockGesture.Length; i++ ){
			if (blockGesture[i].isActive){
				blockGesture[i].updatePossibleDirections(true);
			}
		}
	}
}
