/*
 * Drags one block across a grid board with a finger, the mouse or a board-space position, and
 * swaps it with a neighbour once it is pulled far enough. newInput starts a gesture: it records
 * the grabbed cell, the pointer offset and the placeholders. updateInput runs each frame to move,
 * squish and axis-lock the block and calls checkToSwitchBlocks. endGesture, cancelGesture or
 * forceCancelGesture snap the block back and reset the state. The methods share the cell x,y, the
 * limits l/r/u/d and the player's BlockPlaceholder pair at index*2 and index*2+1; switchBlocks
 * does a whole swap at once through newInput and controlledSwipe.
 */
using UnityEngine;

public class BlockDragGesture{
	
	/// <summary>
	/// Screen pixels per world unit along x, computed once in the constructor; only getDist reads
	/// it.
	/// </summary>
	private float ScreenUnit;
	
	private Vector3 startPos;
	private Vector3 inputPos;
	private Vector3 inputBoardPos;
	/// <summary>
	/// Board-space pointer movement over the last 0.1 s sampling window; updateInput compares its
	/// axes to release a locked axis when strictAxisLocking is off.
	/// </summary>
	private Vector3 inputboardDelta;
	
	private float inputBoardCheckInterval = 0.1f;
	private Vector3 lastInputBoardPos;
	private float lastInputBoardCheck;
	
	private Vector3 startBoardPos;
	/// <summary>
	/// Neighbours in the order up, right, down, left, the same order getSwitchableIndex returns;
	/// updatePossibleDirections refreshes them.
	/// </summary>
	private Block[] switchableBlocks = new Block[4];
	
	/// <summary>
	/// Offset between pointer and block at grab time, so the block keeps its place under the
	/// pointer instead of jumping to it.
	/// </summary>
	private Vector3 blockPointerDiff;
	
	private float switchSensitivity = 0.8f;
	private float flickSensitivity = 0.2f;
	
	private float gestureEndSensitivity = 0.9f;
	
	private float startTime;
	public int fingerId;
	
	Transform thisBlock;
	tk2dSlice thisSlice;
	public Transform switchBlock;
	
	public int x;
	public int y;
	public int switchx;
	public int switchy;
	
	int index;
	int player;
	
	bool enableDragging = true;
	
	bool usingTouch;
	
	/// <summary>
	/// Movement limits around the cell, in cell units: ±1 toward a switchable neighbour and
	/// ±maxOverPull otherwise. u is positive because rows are stored at negative local y, so up
	/// means a larger local y.
	/// </summary>
	float u, d, l, r;
	
	string direction;
	
	bool allowSwitchAxis = true;
	/**
	 * Final Axis:
	 * 0 - Left/Right
	 * 1 - Up/Down
	 */
	int axis = -1;
	
	public bool isActive;
	
	Board board;
	
	public BlockDragGesture(int indexIn){
		board = GameObject.Find("Board").GetComponent<Board>();		
		Vector3 point1 = Camera.main.WorldToScreenPoint(new Vector3(0,0,0));
		Vector3 point2 = Camera.main.WorldToScreenPoint(new Vector3(1, 0, 0));
		ScreenUnit  = point2.x - point1.x;
		isActive = false;
		usingTouch = false;
		fingerId = -1;
		axis = -1;
		direction = string.Empty;
		player = -1;
		index = indexIn;
		x = -1;
		y = -1;
		switchx = -1;
		switchy = -1;
		// Both options come from PlayerPrefs: two-axis dragging defaults on, strict axis locking
		// defaults off.
		allowSwitchAxis = PlayerPrefs.GetInt("2AxisDrag", 1)==1 ? true : false;
		strictAxisLocking = PlayerPrefs.GetInt("strictAxisLocking", 0)==1 ? true : false;
	}
	
	public void setFingerID(int fingerIn){
		fingerId = fingerIn;
		isActive = true;
	}
	
	public void setTouchPosition(Vector3 posIn){
		inputPos = posIn;
		
		// Board-local position is the projected world point minus the board's position.
		inputBoardPos = Camera.main.ScreenToWorldPoint(inputPos) - board.transform.position;
	}
	
	public void setBoardPosition(Vector3 posIn){
		// An x of -99 tells updateInput that input arrives already in board space, so it keeps
		// inputBoardPos instead of projecting a screen point.
		inputPos = new Vector3(-99f, -99f, -99f);
		
		inputBoardPos = posIn;
	}
	
	public void newInput(Vector3 startIn, Transform blockIn, int fingerIn, bool isCPU=false){
		switchBlock = null;
		axis = -1;
		// A fingerId of -1 means mouse input, which updateInput polls from Input.mousePosition
		// each frame.
		if(fingerIn != -1){
			usingTouch = true;
		}
		else{
			usingTouch = false;
		}
		
		switchCounts = 0;
		
		fingerId = fingerIn;
		
		startPos = startIn;
		startTime = Time.time;
		
		if(isCPU){
			inputPos = new Vector3(-99f,-99f,-99f);
			// For CPU input startIn is already a board position.
			inputBoardPos = startIn;
		}
		else{
			inputPos = startIn;
			inputBoardPos = Camera.main.ScreenToWorldPoint(inputPos) - board.transform.position;
		}
		inputboardDelta = new Vector3(0, 0, 0);
		// Restarting the sampling here makes the first delta start at the grab point; endGesture
		// measures its slow-flick check from startBoardPos.
		lastInputBoardPos = inputBoardPos;
		lastInputBoardCheck = Time.realtimeSinceStartup;
		startBoardPos = inputBoardPos;
		
		thisBlock = blockIn;
		thisSlice = thisBlock.GetComponentInChildren<tk2dSlice>();
		blockPointerDiff = inputBoardPos - thisBlock.localPosition;
		
		//enlarge
		thisBlock.SendMessage("setHighlight", true);
		thisBlock.SendMessage("playParticleTrail", true);
		thisBlock.GetComponent<Block>().setSwitching(true);
		
		player = thisBlock.GetComponent<Block>().getPlayer();
		
		// Column comes from local x and row from the absolute local y, e.g. localPosition (3, -5)
		// gives x=3, y=5.
		x = Mathf.RoundToInt(blockIn.localPosition.x);
		y = Mathf.RoundToInt(Mathf.Abs(blockIn.localPosition.y));
		
		returnPlaceholders();
		
		// Placing the first placeholder also points the grabbed cell in board.grid at it, through
		// setPlaceholder.
		setPlaceholder(index*2, x, -y, -1.1f);
		
		//update nearby
		if(x-1>=0){
			board.grid[y, x-1].getOverlap();
		}
		if(x+1<board.grid.GetLength(1)){
			board.grid[y, x+1].getOverlap();
		}
		if(y-1>=0){
			board.grid[y-1, x].getOverlap();
		}
		if(y+1<board.grid.GetLength(0)){
			board.grid[y+1, x].getOverlap();
		}
		
		isActive = true;
		
		updatePossibleDirections();
		
		board.players[player].updateInputs(index);
		
		thisBlock.GetComponent<Block>().setTransition(true);

		/* TUTORIAL */ if(GameData.StartTutorial){ board.SendMessage("TutorialBlockGrabbed", thisBlock.GetComponent<Block>()); }
	}
	
	/// <summary>
	/// A neighbour counts as switchable when it exists, shares the player's layer, is 1x1, is not
	/// stunned, and either has a character other than -1 or is this gesture's second placeholder.
	/// updateOverlap is passed on to getCurrentBlock, and it is false right after a swap.
	/// </summary>
	public void updatePossibleDirections(bool updateOverlap=true){
		Block nextLeft = (x - 1 >= 0) ? board.grid[y, x-1].getCurrentBlock(updateOverlap) : null;
		Block nextRight = (x + 1 < board.grid.GetLength(1)) ? board.grid[y, x+1].getCurrentBlock(updateOverlap) : null;
		Block nextTop = (y - 1 >= 0) ? board.grid[y-1, x].getCurrentBlock(updateOverlap) : null;
		Block nextBottom = (y + 1 < board.grid.GetLength(0)) ? board.grid[y+1, x].getCurrentBlock(updateOverlap) : null;
		
		l = (nextLeft != null && nextLeft.gameObject.layer==board.players[player].layer && nextLeft.getSize()==new Vector2(1,1) && !nextLeft.isStunned() && (nextLeft.getCharacter()!=-1 || (nextLeft.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID()))) ? -1f : -maxOverPull;
		switchableBlocks[3] = nextLeft;
		
		r = (nextRight != null && nextRight.gameObject.layer==board.players[player].layer && nextRight.getSize()==new Vector2(1,1) && !nextRight.isStunned() && (nextRight.getCharacter()!=-1 || (nextRight.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID()))) ? 1 : maxOverPull;
		switchableBlocks[1] = nextRight;
		
		u = (nextTop != null && nextTop.gameObject.layer==board.players[player].layer && nextTop.getSize()==new Vector2(1,1) && !nextTop.isStunned() && (nextTop.getCharacter()!=-1 || (nextTop.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID()))) ? 1 : maxOverPull;
		switchableBlocks[0] = nextTop;
		
		d = (nextBottom != null && nextBottom.gameObject.layer==board.players[player].layer && nextBottom.getSize()==new Vector2(1,1) && !nextBottom.isStunned() && (nextBottom.getCharacter()!=-1 || (nextBottom.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID()))) ? -1f : -maxOverPull;
		switchableBlocks[2] = nextBottom;
	}
	
	/// <summary>
	/// y grows downward, so a step of (0,-1) is up, slot 0; zero or diagonal steps return -1.
	/// </summary>
	int getSwitchableIndex(int addX, int addY){
		if(addX==0 && addY==-1){ return 0; }
		if(addX==1 && addY==0){ return 1; }
		if(addX==0 && addY==1){ return 2; }
		if(addX==-1 && addY==0){ return 3; }
		
		return -1;
	}
	
	/// <summary>
	/// When true, a chosen axis is released only by the near-cell test in updateInput and never by
	/// pointer velocity.
	/// </summary>
	bool strictAxisLocking;
	
	public void updateInput(){
		
		if(fingerId==-1){
			inputPos = Input.mousePosition;
		}
		
		inputBoardPos = (inputPos.x==-99f) ? inputBoardPos : Camera.main.ScreenToWorldPoint(inputPos) - board.transform.position;
		
		// Sampled every 0.1 s of real time, e.g. the pointer going from x 2.0 to 2.4 in that
		// window gives a delta x of 0.4.
		if((Time.realtimeSinceStartup - lastInputBoardCheck) >= inputBoardCheckInterval){
			inputboardDelta = new Vector3(inputBoardPos.x-lastInputBoardPos.x, inputBoardPos.y-lastInputBoardPos.y, 0);
			lastInputBoardPos = new Vector3(inputBoardPos.x, inputBoardPos.y, inputBoardPos.z);
			lastInputBoardCheck = Time.realtimeSinceStartup;
		}
		
		Vector3 newPos = new Vector3(inputBoardPos.x-blockPointerDiff.x, inputBoardPos.y-blockPointerDiff.y, -1.5f);
		// Y is flipped because rows grow downward while local y is negative.
		Vector2 dist = new Vector2(newPos.x - x, (newPos.y + y));
		
		// Squishing is only considered when at least one side is blocked; each branch needs its
		// axis to dominate and the pull to exceed 0.15 toward that blocked side.
		if(Mathf.Abs(l)==maxOverPull || Mathf.Abs(r)==maxOverPull || Mathf.Abs(u)==maxOverPull || Mathf.Abs(d)==maxOverPull){
			//positive overlap
			
			float minthreshold = 0.15f;
			float maxthreshold = 2.5f;
			//check Left

			if(Mathf.Abs(l)==maxOverPull && Mathf.Abs(dist.x) > Mathf.Abs(dist.y) && dist.x <= -minthreshold){
				
				if(thisSlice.anchor!="left") thisSlice.setAnchor("left");
				
				// Pull distance maps from 0.15 to 2.5 units onto 1..0, and the cube keeps the
				// squish small at first.
				float newScale = Mathf.Clamp01(Mathfx.map(dist.x, -minthreshold, -maxthreshold, 1.0f, 0.0f));
				// Worked values: a pull of 0.15 passes 0, a pull of 1.325 maps to 0.5, cubes to
				// 0.125 and passes 0.875, and 2.5 or more passes 1.
				newScale = 1.0f-(newScale*newScale*newScale);
				
				thisSlice.updateScale(newScale);
			}
			else if(Mathf.Abs(r)==maxOverPull && Mathf.Abs(dist.x) > Mathf.Abs(dist.y) && dist.x >= minthreshold){
				
				if(thisSlice.anchor!="right") thisSlice.setAnchor("right");
				float newScale = Mathf.Clamp01(Mathfx.map(dist.x, minthreshold, maxthreshold, 1.0f, 0.0f));
				newScale = 1.0f-(newScale*newScale*newScale);
				
				thisSlice.updateScale(newScale);
			}
			else if(Mathf.Abs(u)==maxOverPull && Mathf.Abs(dist.y) > Mathf.Abs(dist.x) && dist.y >= minthreshold){
				
				if(thisSlice.anchor!="top") thisSlice.setAnchor("top");
				float newScale = Mathf.Clamp01(Mathfx.map(dist.y, minthreshold, maxthreshold, 1.0f, 0.0f));
				newScale = 1.0f-(newScale*newScale*newScale);
				
				thisSlice.updateScale(newScale);
			}
			else if(Mathf.Abs(d)==maxOverPull && Mathf.Abs(dist.y) > Mathf.Abs(dist.x) && dist.y <= -minthreshold){
				
				if(thisSlice.anchor!="bottom") thisSlice.setAnchor("bottom");
				float newScale = Mathf.Clamp01(Mathfx.map(dist.y, -minthreshold, -maxthreshold, 1.0f, 0.0f));
				newScale = 1.0f-(newScale*newScale*newScale);
				
				thisSlice.updateScale(newScale);
			}
			
			else if(thisSlice.currentSquish > 0.0f)
			{
				// Pulling away from every blocked side releases any squish left over.
				thisSlice.updateScale(0.0f);
			}
		}
		
		else if(thisSlice.currentSquish > 0.0f)
		{
			thisSlice.updateScale(0.0f);
		}		
		
		// Clamp to the limits, e.g. with l=-1 and r=0.35 the block moves a full cell left but only
		// 0.35 right. Squish was computed from the unclamped pull, so it keeps growing while the
		// block sits at the limit.
		newPos.x = Mathf.Clamp(newPos.x, x+l, x+r);
		newPos.y = Mathf.Clamp(newPos.y, -y+d, -y+u);
				
		Vector2 clampedDist = new Vector2(Mathf.Abs(newPos.x - x), Mathf.Abs(newPos.y + y));
		
		if(allowSwitchAxis){
			
			//determine dist from last selection now that we've clamped it
			Vector2 lastDistance = new Vector2(
				Mathf.Abs(newPos.x - thisBlock.transform.localPosition.x),
				Mathf.Abs(newPos.y - thisBlock.transform.localPosition.y)
			);
			
			// Releases the locked axis when the block barely moved along it since last frame, is
			// within 0.3 of its cell on some axis, and both offset and frame movement favour the
			// other axis. E.g. with axis 0, clampedDist (0.05,0.4) and lastDistance (0,0.4) reset
			// it.
			if(axis>=0 && lastDistance[axis] < 0.01f && (clampedDist.x < 0.3f || clampedDist.y < 0.3f)){
				int inverseAxis = (axis==0)? 1 : 0; 
				if(clampedDist[inverseAxis] > clampedDist[axis] && lastDistance[inverseAxis] > lastDistance[axis]){
					axis = -1;
				}
			}
			else if(axis>=0 && !strictAxisLocking){
				int inverseAxis = (axis==0)? 1 : 0;
				if(Mathf.Abs(inputboardDelta[inverseAxis]) > Mathf.Abs(inputboardDelta[axis])){
					axis = -1;
				}
			}
		}
		
		if(axis<0){
			// An axis is picked once either offset passes 0.3; ties go horizontal.
			if(clampedDist.x > 0.3f || clampedDist.y > 0.3f){
				//vertical switch
				if(clampedDist.x < clampedDist.y){
					axis = 1;
				}
				//horizontal switch
				else{
					axis = 0;
				}
			}
		}
		
		if(axis>=0){
			int inverseAxis = (axis==0)? 1 : 0;
			// Locking snaps the other coordinate onto the cell's line: y goes to -y for
			// horizontal, x to x for vertical.
			float value = (inverseAxis==0) ? x : -y;
			newPos[inverseAxis] = value;
		}
		
		 thisBlock.transform.localPosition = newPos;
		
		Vector2 dists = getDists();
		
		// The block must sit 0.8 of a cell past its cell before it swaps.
		bool switchBool = checkToSwitchBlocks(dists, switchSensitivity);
		
		// After a swap x,y is the new cell, so the limits are rebuilt and updateInput runs again
		// in the same frame; this repeats while further swaps happen.
		if(switchBool){
			updatePossibleDirections(false);
			updateInput();
		}
	}
	
	/// <summary>
	/// dist is in cell units with x positive to the right and y positive downward, matching
	/// getDists and the flick check in endGesture.
	/// </summary>
	bool checkToSwitchBlocks(Vector2 dist, float sensitivity){
		
	    if(Mathf.Abs(dist.x) >= sensitivity || Mathf.Abs(dist.y) >= sensitivity){
			
			int xMove = 0;
			int yMove = 0;
			
			int limitAxis = -1;
			
			// While squished, swaps stay on the squish axis: a top or bottom anchor blocks the
			// horizontal branch, a left or right anchor the vertical one.
			if(thisSlice.currentSquish > 0.0f)
			{
				//Constrain axis up/down
				if(thisSlice.anchor == "bottom" || thisSlice.anchor == "top")
				{
					limitAxis = 1;
				}
				//constrain axis left/right
				else if(thisSlice.anchor == "left" || thisSlice.anchor == "right")
				{
					limitAxis = 0;
				} 
				
			}
		
			// A side whose limit equals maxOverPull is blocked, and a move toward it is cancelled.
			if(Mathf.Abs(dist.x) > Mathf.Abs(dist.y) && limitAxis != 1){
				//possible x switch
				xMove = (dist.x>0) ? 1 : -1;
				
				//check overlap
				if(xMove==1 && Mathf.Abs(r)==maxOverPull){
					xMove = 0;
				}
				else if(xMove==-1 && Mathf.Abs(l)==maxOverPull){
					xMove = 0;
				}
			}
			else if(Mathf.Abs(dist.y) >= sensitivity && limitAxis != 0){
				//possible y switch
				yMove = (dist.y>0) ? 1 : -1;
				
				//check overlap
				if(yMove==1 && Mathf.Abs(d)==maxOverPull){
					yMove = 0;
				}
				else if(yMove==-1 && Mathf.Abs(u)==maxOverPull){
					yMove = 0;
				}
			}
			
			if(xMove==0 && yMove==0){
				return false;
			}
			else{
				int nextX = x + xMove;
				int nextY = y + yMove;
				
				// Exactly one of xMove and yMove is ±1 here, so the slot is valid.
				int switchIndex = getSwitchableIndex(xMove, yMove);
				
				Vector3 oldPivotPos = switchableBlocks[switchIndex].getPivotPosition();
				
				// The neighbour moves into the grabbed block's old cell, and its previous pivot
				// position is handed to tweenPivotFromPosition.
				switchableBlocks[switchIndex].transform.localPosition = new Vector3(x, -y, 0);
				
				switchableBlocks[switchIndex].tweenPivotFromPosition(oldPivotPos, true);
				
				timeOfLastSwitch = Time.timeSinceLevelLoad;
				switchCounts ++;
				// The swipe sound plays at most once per 1/11.33 s, about 0.088 s, and passes true
				// on every third switch of the gesture.
				if((Time.timeSinceLevelLoad-timeOfLastSwitchNoise) > (1.0f/11.33333333f)){
					bool isFireball = (switchCounts%3==0)? true : false;
					
					thisBlock.SendMessage("playSwipe", isFireball);
					timeOfLastSwitchNoise = Time.timeSinceLevelLoad;
				}
				
				//switch placeholder
				setPlaceholder(index*2, nextX, -nextY, -1.1f);
				
				//point grid to switched block
				board.grid[y, x].setCurrentBlock(switchableBlocks[switchIndex].gameObject);
				
				//update lowest
				board.updateLowest(false);
				
				board.logGrid();
				
				//update grid coordinates
				x = nextX;
				y = nextY;
				
				//update other cpus and players
				board.players[player].updateInputs(index);
				
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Finishes one swap without dragging: the neighbour, switchBlock or the grid occupant, is sent
	/// to this cell, the grabbed block to the neighbour cell, and the second placeholder marks the
	/// destination. cancelGesture then resets the state.
	/// </summary>
	public void controlledSwipe(int addX, int addY){
		
		if(addX==0 && addY==-1){
			Debug.Log("WOAH you totally swiped UP");
		}
		else if(addX==0 && addY==1){
			Debug.Log("WOAH you totally swiped DOWN");
		}
		else if(addX==-1 && addY==0){
			Debug.Log("WOAH you totally swiped LEFT");
		}
		else if(addX==1 && addY==0){
			Debug.Log("WOAH you totally swiped RIGHT");
		}
		returnPlaceholders();
		
		Debug.Log("Switch coord is "+(x+addX) +","+ (y+addY));
		if(switchBlock !=null){
			switchBlock.GetComponent<Block>().setSwitching(false, new Vector3(x, -y, 0));
		}
		else{
			board.grid[y+addY, x+addX].getCurrentBlock(false).setSwitching(false, new Vector3(x, -y, 0));
		}
		thisBlock.GetComponent<Block>().setSwitching(false, new Vector3(x+addX, -y-addY, 0));
		setPlaceholder(index*2+1, x+addX, -y-addY, -1.1f);
		
		cancelGesture();
	}
	
	float getDist(){
		// Screen distance from the start point, converted to world units through ScreenUnit.
		return Vector3.Distance(startPos, inputPos) / ScreenUnit;
	}
	
	/// <summary>
	/// The block's offset from its cell in cell units, y positive downward.
	/// </summary>
	Vector2 getDists(){
		float distX = thisBlock.localPosition.x - x;
		float distY = -thisBlock.localPosition.y - y;
		
		return new Vector2(distX, distY);
	}
	
	public Vector3 getTouchBoardPos(){
		return inputBoardPos;
	}
	
	public Vector3 getBlockPos(){
		if(thisBlock != null){
			return thisBlock.position;
		}
		else{
			// Infinity stands in for a position when no block has been grabbed.
			return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		}
	}
	
	public void returnPlaceholders(){
		// Local x -9 lies left of column 0, off the grid; this moves the placeholders but does not
		// clear the grid cells.
		board.players[player].BlockPlaceholder[index*2].transform.localPosition = new Vector3(-9f, 0f, 0f);
		board.players[player].BlockPlaceholder[index*2+1].transform.localPosition = new Vector3(-9f, 0f, 0f);
	}
	
	void returnSwitchPlaceholder(){
		board.players[player].BlockPlaceholder[index*2+1].transform.localPosition = new Vector3(-9f, 0f, 0f);
	}
	
	/// <summary>
	/// yIn is a negative local y, so the row is -yIn, e.g. (3, -5) writes grid[5,3].
	/// </summary>
	void setPlaceholder(int indexIn, float xIn, float yIn, float zIn){
		board.players[player].BlockPlaceholder[indexIn].transform.localPosition = new Vector3(xIn, yIn, zIn);

		// The grid cell receives the placeholder that was placed there.
		board.grid[-(int)yIn, (int)xIn].setCurrentBlock(board.players[player].BlockPlaceholder[indexIn].gameObject);
		board.updateLowest(false);
	}
	
	/// <summary>
	/// Unlike endGesture, this does not reposition the block or call setSwitching, since
	/// controlledSwipe has already set both targets.
	/// </summary>
	void cancelGesture(){
		if(isActive){
			thisBlock.SendMessage("setHighlight", false);
			thisBlock.SendMessage("playParticleTrail", false);
			thisBlock.SendMessage("setExcited", false);
			thisSlice.updateScale(0.0f, true);
			
			fingerId = -1;
			isActive = false;
			returnPlaceholders();
			player = -1;
			axis = -1;
			x = -1;
			y = -1;
			switchx = -1;
			switchy = -1;
			
			Debug.Log("Gesture Cancelled");
		}
	}
	
	public void endGesture(){
		
		if(isActive){
			
			//Final check for slow flicks.
			if(switchCounts == 0)
			{
				Vector2 dists = new Vector2(inputBoardPos.x - startBoardPos.x, -(inputBoardPos.y - startBoardPos.y));
				
				bool switchBool = checkToSwitchBlocks(dists, flickSensitivity);
				
				if(switchBool){
					updatePossibleDirections(false);
					updateInput();
				}
			}
			
			Block block = thisBlock.GetComponent<Block>();
			
			Vector3 pivot = block.getPivotPosition();
			
			// Snap the block onto its final cell.
			thisBlock.localPosition = new Vector3(x, -y, 0);
			block.setSwitching(false, new Vector3(x, -y, 0));
			
			
			// Squish reset and pivot tween are skipped while groupGrid holds something at this
			// cell.
			if(board.groupGrid[y, x] == null)
				thisSlice.updateScale(0.0f, true);
			
			if(thisBlock.localPosition.x == x && -thisBlock.localPosition.y == y){
				//cancel current placeholders
				returnPlaceholders();
				
			}
			
			isActive = false;
			thisBlock.SendMessage("setHighlight", false);
			thisBlock.SendMessage("playParticleTrail", false);
			thisBlock.SendMessage("setExcited", false);
			
			if(board.groupGrid[y, x] == null)
				block.tweenPivotFromPosition(pivot, false);
			
			fingerId = -1;
			player = -1;
			axis = -1;
			switchBlock = null;
			x = -1;
			y = -1;
			switchx = -1;
			switchy = -1;
			
			if(board.mode=="survival"){
				// DontRequireReceiver avoids an error when the board has no handler.
				board.SendMessage("gestureEnded", SendMessageOptions.DontRequireReceiver);
			}
		}
		
	}
	
	/// <summary>
	/// Snaps the block to x,y and any switchBlock to switchx,switchy, passing (-100,-100,-100) to
	/// setSwitching for both.
	/// </summary>
	public void forceCancelGesture(){
		if(isActive){
			
			thisBlock.localPosition = new Vector3(x, -y, 0);
			thisSlice.updateScale(0.0f, true);
			Block block = thisBlock.GetComponent<Block>();
			block.setSwitching(false, new Vector3(-100, -100, -100));
			
			if(switchBlock != null){
			switchBlock.localPosition = new Vector3(switchx, -switchy, 0);
			Block switchBlock2 = switchBlock.GetComponent<Block>();
			switchBlock2.setSwitching(false, new Vector3(-100, -100, -100));
			}
			
			//cancel current placeholders
			returnPlaceholders();
			
			// The overlap refresh must run before x and y are reset to -1 below.
			board.grid[y, x].getOverlap();
			if(switchBlock != null) board.grid[switchy, switchx].getOverlap();
						
			isActive = false;
			thisBlock.SendMessage("setHighlight", false);
			thisBlock.SendMessage("playParticleTrail", false);
			thisBlock.SendMessage("setExcited", false);
			fingerId = -1;
			player = -1;
			axis = -1;
			switchBlock = null;
			x = -1;
			y = -1;
			switchx = -1;
			switchy = -1;
		}
	}
	
	/// <summary>
	/// Also acts as a marker: blocked sides are found by comparing absolute limits to it, so a
	/// value of 1 would make blocked and open sides look the same.
	/// </summary>
	float maxOverPull = 0.35f;
	
	float timeOfLastSwitch;
	float timeOfLastSwitchNoise;
	/// <summary>
	/// Reset in newInput; endGesture runs its flick check only while it is zero.
	/// </summary>
	int switchCounts;
	
	/// <summary>
	/// Both cells must be occupied by unstunned blocks of the same player; the gesture is started
	/// as mouse input (-1) and finished with controlledSwipe using the cell delta.
	/// </summary>
	public bool switchBlocks(int b1X, int b1Y, int b2X, int b2Y){
		Block b1 = board.grid[b1Y, b1X].getCurrentBlock();
		Block b2 = board.grid[b2Y, b2X].getCurrentBlock();
		if(b1 != null && b2 != null && b1.getPlayer()==b2.getPlayer() && !b1.isStunned() && !b2.isStunned()){
			newInput(new Vector3(0, 0, 0), b1.transform, -1);
			int deltaX = b2X - b1X;
			int deltaY = b2Y - b1Y;
			
			controlledSwipe(deltaX, deltaY);
			return true;
		}
		return false;
	}
}
