/*
 * Tracks one drag or swipe on a board block, from grab to release, and turns it into a swap with a
 * neighbouring block of the same player. newInput records the grabbed cell and start point and
 * works out pull limits. updateInput is then called repeatedly: it fixes an axis once the pointer
 * has moved far enough, then moves the grabbed block and its partner in opposite directions.
 * endGesture reads the final motion and either commits the swap or sends both blocks back. Each
 * gesture index owns two slots in the player's BlockPlaceholder list: index*2 for the grabbed cell
 * and index*2+1 for the partner, parked at x -9 when unused.
 */
using UnityEngine;

public class BlockGesture
{

	/// <summary>
	/// Minimum pointer travel in board units (screen distance divided by ScreenUnit) before
	/// updateInput commits to an axis.
	/// </summary>
	private float sensitivity=0.15f;
	private float gestureEndSensitivity=0.9f;

	/// <summary>
	/// Screen pixels per board unit along x, measured once from the main camera; every pointer
	/// distance is divided by it.
	/// </summary>
	private float ScreenUnit;

	private Vector3 startPos;
	private Vector3 origStartPos;//For making the touch swipe more accurate
	private Vector3 inputPos;
	private float startTime;//only used for detecting swipes
	public int fingerId;

	private Transform thisBlock;
	public Transform switchBlock;

	public int x;
	public int y;
	public int switchx;
	public int switchy;

	private int index;
	private int player;
	private bool usingTouch;
	/// <summary>
	/// r and u are positive and l and d negative, so they serve directly as Clamp bounds; each is
	/// exactly ±1 when that neighbour can be swapped and ±maxOverPull otherwise.
	/// </summary>
	private float u,d,l,r;//stores maximum up, down, left and right values, as the pull limits

	/// <summary>
	/// Other methods detect an over-pull by a limit being exactly equal to this value.
	/// </summary>
	private float maxOverPull=0.35f;

	/// <summary>
	/// "horizontal", "vertical" or empty; empty means no axis has been chosen yet, and once set it
	/// stays until the gesture ends.
	/// </summary>
	private string axis;
	/// <summary>
	/// Side on which a partner was last looked up, so the lookup reruns only when the drag changes
	/// side.
	/// </summary>
	private string direction;

	public bool isActive;

	private bool enableDragging=true;//Needs to be true for gameplay. Only false for testing.

	private Board board;

	/// <summary>
	/// indexIn selects this gesture's pair of placeholder slots; coordinates of -1 mean no block is
	/// held.
	/// </summary>
	public BlockGesture(int indexIn)
	{
		board=GameObject.Find("Board").GetComponent<Board>();

		Vector3 point1 = Camera.main.WorldToScreenPoint(new Vector3(0,0,0));
		Vector3 point2 = Camera.main.WorldToScreenPoint(new Vector3(1,0,0));
		// Example: if world x 0 and 1 project to screen x 400 and 460, ScreenUnit is 60, so a 90
		// pixel move counts as 1.5 units.
		ScreenUnit = point2.x-point1.x;

		isActive=false;
		usingTouch=false;

		fingerId = -1;
		axis=string.Empty;
		direction=string.Empty;
		player=-1;
		index=indexIn;

		x=-1;
		y=-1;
		switchx=-1;
		switchy=-1;
	}

	public void setFingerID(int fingerIn)
	{
		fingerId=fingerIn;
		isActive=true;
	}

	public void setTouchPosition(Vector3 posIn)
	{
		inputPos=posIn;
	}

	/// <summary>
	/// fingerIn of -1 means mouse, which updateInput polls itself; any other id relies on
	/// setTouchPosition to feed positions.
	/// </summary>
	public void newInput(Vector3 startIn, Transform blockIn, int fingerIn)
	{
		

		//resets start of swipe
		switchBlock=null;

		if(fingerIn!=-1)
		{
			usingTouch=true;
		}
		else
		{
			usingTouch=false;
		}

		fingerId = fingerIn;
		startPos = startIn;
		origStartPos=startPos;
		startTime = Time.time;
		inputPos = startIn;
		thisBlock=blockIn;
		thisBlock.SendMessage("setHighlight",true);
		thisBlock.GetComponent<Block>().setSwitching(true);

		player=thisBlock.GetComponent<Block>().getPlayer();

		// Local y is the negated row, so Abs gives the row; local (3, -2) grabs column 3, row 2,
		// and grid is indexed [row, column].
		x=Mathf.RoundToInt(blockIn.localPosition.x);
		y=Mathf.RoundToInt(Mathf.Abs(blockIn.localPosition.y));
		
		// Runs after player is read, because placeholder lookups index board.players by it.
		returnPlaceholders();


		setPlaceholder(index*2, x, -y, -1.1f);

		// Refreshes overlap on the grabbed cell and each orthogonal neighbour that lies inside the
		// grid.
		board.grid[y,x].getOverlap();
		if(x-1>=0)board.grid[y,x-1].getOverlap();
		if(x+1<board.grid.GetLength(1))board.grid[y,x+1].getOverlap();

		if(y-1>=0)board.grid[y-1,x].getOverlap();
		if(y+1<board.grid.GetLength(0))board.grid[y+1,x].getOverlap();

		isActive=true;

		// Limits read thisBlock and player, so this must run after both are set.
		updatePossibleDirections();

		Debug.Log("grabbed "+x+", "+y);
	}

	/// <summary>
	/// A neighbour allows a full one-unit pull only if it exists, shares the grabbed block's layer,
	/// is 1x1, isn't stunned, and either has a character other than -1 or is the block already in
	/// this gesture's partner slot.
	/// </summary>
	public void updatePossibleDirections()
	{
		
		Block l1 = x-1>=0 ? board.grid[y,x-1].getCurrentBlock() : null;
		Block r1 = x+1<board.grid.GetLength(1) ? board.grid[y,x+1].getCurrentBlock(): null;
		// Row y-1 is up on screen, since rows map to negative local y.
		Block u1 = y-1>=0 ? board.grid[y-1,x].getCurrentBlock() : null;
		Block d1 = y+1<board.grid.GetLength(0) ? board.grid[y+1,x].getCurrentBlock() : null;

		l=(l1!=null && l1.gameObject.layer==thisBlock.gameObject.layer && l1.getSize()==new Vector2(1.0f,1.0f)
			&& !l1.isStunned()
			&& (l1.getCharacter()!=-1
			|| l1.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID())) ? -1 : -maxOverPull;
		r=(r1!=null && r1.gameObject.layer==thisBlock.gameObject.layer && r1.getSize()==new Vector2(1.0f,1.0f)
			&& !r1.isStunned()
			&& (r1.getCharacter()!=-1
			|| r1.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID())) ? 1 : maxOverPull;
		u=(u1!=null && u1.gameObject.layer==thisBlock.gameObject.layer && u1.getSize()==new Vector2(1.0f,1.0f)
			&& !u1.isStunned()
			&& (u1.getCharacter()!=-1
			|| u1.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID())) ? 1 : maxOverPull;
		d=(d1!=null && d1.gameObject.layer==thisBlock.gameObject.layer && d1.getSize()==new Vector2(1.0f,1.0f)
			&& !d1.isStunned()
			&& (d1.getCharacter()!=-1
			|| d1.transform.GetInstanceID()==board.players[player].BlockPlaceholder[index*2+1].transform.GetInstanceID())) ? -1 : -maxOverPull;
	}

	/// <summary>
	/// Until an axis is set, this only waits for getDist to exceed sensitivity; later calls move
	/// blocks along that axis.
	/// </summary>
	public void updateInput()
	{
		
		if(fingerId==-1)inputPos=Input.mousePosition;
		
	

		if(axis==string.Empty && getDist()>sensitivity)
		{
			
			// determineAxis also moves startPos to the current point, so movement along the axis
			// is measured from where it was chosen.
			determineAxis(false);
		
		}

		else if(axis=="horizontal")
		{
	
			// Example: ScreenUnit 60 and pointer 30 px left of start gives -0.5; with l at -0.35
			// it clamps to -0.35.
			float moveDist = Mathf.Clamp((inputPos.x-startPos.x)/ScreenUnit,l,r);
			
			if(moveDist<0)
			{
				// Halving makes that -0.5 raw move -0.25, which stays inside the over-pull limit.
				if(Mathf.Abs(l)==maxOverPull)//If you're over-pulling, it's half speed
				{
					moveDist = Mathf.Clamp((inputPos.x-startPos.x)/ScreenUnit *0.5f,l,r);
				}


				// When the drag crosses to this side, any partner from the other side is handed
				// back to its own cell before this side is checked.
				if(switchBlock==null || direction!="left")
				{
					

					if(switchBlock!=null)//reset switchblock
					{
						returnSwitchPlaceholder();
						switchBlock.GetComponent<Block>().setSwitching(false,new Vector3(x+1,switchBlock.localPosition.y,switchBlock.localPosition.z));
						switchBlock=null;
						switchx=-1;
						switchy=-1;
					}

					// Only a limit of exactly -1 means the left neighbour passed the checks, so
					// only then does it become the partner and take the second slot.
					if(Mathf.Abs(l)==1 && board.grid[y,x-1].getCurrentBlock(true).getCharacter()!=-1)
					{
						

						switchBlock=board.grid[y,x-1].getCurrentBlock(true).transform;
						switchx=x-1;
						switchy=y;
						switchBlock.GetComponent<Block>().setSwitching(true);

					}

					if(switchBlock!=null)setPlaceholder(index*2+1,switchx,-switchy,-1.1f);
				

					direction="left";
				}

				if(Mathf.Abs(l)==1)
				{
					// The partner moves opposite to the dragged block, so the two meet halfway.
					switchBlock.localPosition=new Vector3(x-1-moveDist,switchBlock.localPosition.y,switchBlock.localPosition.z);
				}

				//if you're dragging more than one unit
				if(enableDragging && Mathf.Abs(moveDist)>=1)
				{
					// After a full unit the block counts as moved one cell; continueDrag resets
					// startPos, so the recomputed moveDist starts near zero.
					continueDrag(-1,0);
					moveDist = Mathf.Clamp((inputPos.x-startPos.x)/ScreenUnit,l,r);
				}
			}

			else if(moveDist>0)
			{
				if(Mathf.Abs(r)==maxOverPull)//If you're over-pulling, it's half speed
				{
					moveDist = Mathf.Clamp((inputPos.x-startPos.x)/ScreenUnit *0.5f,l,r);
				}

				if(switchBlock==null || direction!="right")
				{
					if(switchBlock!=null)//reset switchblock
					{
						returnSwitchPlaceholder();
						switchBlock.GetComponent<Block>().setSwitching(false,new Vector3(x-1,switchBlock.localPosition.y,switchBlock.localPosition.z));
						switchBlock=null;
						switchx=-1;
						switchy=-1;
					}

					if(Mathf.Abs(r)==1 && board.grid[y,x+1].getCurrentBlock(true).getCharacter()!=-1)
					{
						
						
						switchBlock=board.grid[y,x+1].getCurrentBlock(true).transform;
						switchx=x+1;
						switchy=y;
						switchBlock.GetComponent<Block>().setSwitching(true);

					}
				
					if(switchBlock!=null)setPlaceholder(index*2+1,switchx,-switchy,-1.1f);
				

					direction="right";
				}

				if(Mathf.Abs(r)==1)
				{
					// Mirror of the left case.
					switchBlock.localPosition=new Vector3(x+1-moveDist,switchBlock.localPosition.y,switchBlock.localPosition.z);
				}

				//if you're dragging more than one unit
				if(enableDragging && Mathf.Abs(moveDist)>=1)
				{
					continueDrag(1,0);
					moveDist = Mathf.Clamp((inputPos.x-startPos.x)/ScreenUnit,l,r);
				}
			}

			// The grabbed block sits at its column plus the offset; y is unchanged.
			thisBlock.localPosition=new Vector3(x+moveDist,thisBlock.localPosition.y,thisBlock.localPosition.z);
		}	

		else if(axis=="vertical")
		{
			// Screen y grows upward while rows grow downward, so positive moveDist means up (row
			// y-1), bounded by d below and u above.
			float moveDist = Mathf.Clamp((inputPos.y-startPos.y)/ScreenUnit,d,u);
			
			if(moveDist<0)
			{
				if(Mathf.Abs(d)==maxOverPull)//If you're over-pulling, it's half speed
				{
					moveDist = Mathf.Clamp((inputPos.y-startPos.y)/ScreenUnit*0.5f,d,u);
				}

				if(switchBlock==null || direction!="down")
				{
					if(switchBlock!=null)//reset switchblock
					{
						returnSwitchPlaceholder();
						switchBlock.GetComponent<Block>().setSwitching(false,new Vector3(switchBlock.localPosition.x,-y+1,switchBlock.localPosition.z));
						switchBlock=null;
						switchx=-1;
						switchy=-1;
					}

					if(Mathf.Abs(d)==1 && board.grid[y+1,x].getCurrentBlock(true).getCharacter()!=-1)
					{
						
						switchBlock=board.grid[y+1,x].getCurrentBlock(true).transform;
						switchx=x;
						switchy=y+1;
						switchBlock.GetComponent<Block>().setSwitching(true);

					}

				
					if(switchBlock!=null)setPlaceholder(index*2+1,switchx,-switchy,-1.1f);

					direction="down";
				}

				if(Mathf.Abs(d)==1)
				{
					// The partner sits at row y+1 (local -y-1) shifted by -moveDist, mirroring the
					// grabbed block.
					switchBlock.localPosition=new Vector3(switchBlock.localPosition.x,-y-1-moveDist,switchBlock.localPosition.z);
				}

				//if you're dragging more than one unit
				if(enableDragging && Mathf.Abs(moveDist)>=1)
				{
					// A downward drag moves the gesture to row y+1.
					continueDrag(0,1);
					moveDist = Mathf.Clamp((inputPos.y-startPos.y)/ScreenUnit*0.5f,d,u);
				}
			}

			else if(moveDist>0)
			{
				if(Mathf.Abs(u)==maxOverPull)//If you're over-pulling, it's half speed
				{
					moveDist = Mathf.Clamp((inputPos.y-startPos.y)/ScreenUnit*0.5f,d,u);
				}

				if(switchBlock==null || direction!="up")
				{
					if(switchBlock!=null)//reset switchblock
					{
						returnSwitchPlaceholder();
						switchBlock.GetComponent<Block>().setSwitching(false,new Vector3(switchBlock.localPosition.x,-y-1,switchBlock.localPosition.z));
						switchBlock=null;
						switchx=-1;
						switchy=-1;
					}

					if(Mathf.Abs(u)==1 && board.grid[y-1,x].getCurrentBlock(true).getCharacter()!=-1)
					{
						switchBlock=board.grid[y-1,x].getCurrentBlock(true).transform;
						switchx=x;
						switchy=y-1;
						switchBlock.GetComponent<Block>().setSwitching(true);
					}
				
					if(switchBlock!=null)setPlaceholder(index*2+1,switchx,-switchy,-1.1f);

					direction="up";
				}

				if(Mathf.Abs(u)==1)
				{
					switchBlock.localPosition=new Vector3(switchBlock.localPosition.x,-y+1-moveDist,switchBlock.localPosition.z);
				}

				//if you're dragging more than one unit
				if(enableDragging && Mathf.Abs(moveDist)>=1)
				{
					continueDrag(0,-1);
					moveDist = Mathf.Clamp((inputPos.y-startPos.y)/ScreenUnit*0.5f,d,u);
				}
			}

			

			// Local y is the negated row plus the offset.
			thisBlock.localPosition=new Vector3(thisBlock.localPosition.x,-y+moveDist,thisBlock.localPosition.z);
		}
	}

	/// <summary>
	/// Order matters: the partner is released at the grabbed block's old cell, and placeholders are
	/// cleared while x and y still name it. Slots and groups are refreshed before
	/// updatePossibleDirections reads the grid.
	/// </summary>
	private void continueDrag(int addX,int addY)
	{
		//reset old switchblock to ensure nothing weird happens with the gameobject changing from underneath it
		switchBlock.GetComponent<Block>().setSwitching(false,new Vector3(x,-y,0));
		switchx=-1;
		switchy=-1;
		switchBlock=null;

				
		returnPlaceholders();		

		x+=addX;
		y+=addY;
		
		setPlaceholder(index*2,x,-y,-1.1f);

		
		// Later drag and swipe distances are measured from the new cell.
		origStartPos=inputPos;
		startPos=origStartPos;
		board.updateAllSlots();
		board.checkGroups();
		updatePossibleDirections();

		
		//if the next block is a valid block, switch on it
		if(addX==-1 && l==-1 || addX==1 && r==1 || addY==-1 && u==1 || addY==1 && d==-1)
		{
			switchBlock=board.grid[y+addY,x+addX].getCurrentBlock(true).transform;
			switchx=x+addX;
			switchy=y+addY;
			switchBlock.GetComponent<Block>().setSwitching(true);
			setPlaceholder(index*2+1,switchx,-switchy,-1.1f);
		}
	}

	/// <summary>
	/// Completes a swap in one step: the partner goes to (x,-y), the grabbed block to the target
	/// cell, then the gesture is cancelled; addY of -1 is one row up.
	/// </summary>
	public void controlledSwipe(int addX, int addY)
	{
		if(addX == 0 && addY == -1)
		{
			Debug.Log("WOAH you totally swiped UP");
		}
		else if(addX == 0 && addY == 1)
		{
			Debug.Log("WOAH you totally swiped DOWN");
		}
		else if(addX == -1 && addY == 0)
		{
			Debug.Log("WOAH you totally swiped LEFT");
		}
		else if(addX == 1 && addY == 0)
		{
			Debug.Log("WOAH you totally swiped RIGHT");
		}

		returnPlaceholders();

		Debug.Log("Switch coord is " + (x + addX) + "," + (y + addY));

		if(switchBlock != null)
		{
			switchBlock.GetComponent<Block>().setSwitching(false, new Vector3(x, -y, 0));
		}
		
		else
		{
			board.grid[y + addY, x + addX].getCurrentBlock(false).setSwitching(false, new Vector3(x, -y, 0));
		}
		
		thisBlock.GetComponent<Block>().setSwitching(false, new Vector3(x + addX, -y - addY, 0));
		
		
		setPlaceholder(index * 2 + 1, x + addX, -y - addY, -1.1f);
		
		// Works only because isActive is still true at this point.
		cancelGesture();
		
		thisBlock.SendMessage("playSwipe");
	}

	/// <summary>
	/// Chooses an axis only while none is set and returns start minus pointer in board units. A
	/// pointer moved right gives negative x; one moved up gives negative y. forSwipe measures from
	/// origStartPos and leaves startPos alone.
	/// </summary>
	private Vector2 determineAxis(bool forSwipe)
	{
		//determines axis to move along
		Vector3 fromPos = forSwipe ? origStartPos : startPos;
		if( Mathf.Abs(fromPos.x-inputPos.x)>Mathf.Abs(startPos.y-inputPos.y))
		{
			if(axis==string.Empty)axis="horizontal";
			if(!forSwipe)startPos=inputPos;
			
			
			// z of -1 lifts the block while it moves.
			thisBlock.localPosition=new Vector3(thisBlock.localPosition.x,thisBlock.localPosition.y,-1);//raises block while moving
		}
		else
		{
			if(axis==string.Empty)axis="vertical";
			if(!forSwipe)startPos=inputPos;
		
			thisBlock.localPosition=new Vector3(thisBlock.localPosition.x,thisBlock.localPosition.y,-1);//raises block while moving
		}

		float distX = (fromPos.x-inputPos.x)/ScreenUnit;
		float distY = (fromPos.y-inputPos.y)/ScreenUnit;

		return new Vector2(distX,distY);
	}

	/// <summary>
	/// Example: 60 px right and 80 px up with ScreenUnit 100 gives 1.0.
	/// </summary>
	private float getDist()
	{
		return Vector3.Distance(startPos,inputPos)/ScreenUnit;
	}

  /// <summary>
  /// Uses player, so it must run before player is reset to -1.
  /// </summary>
  public void returnPlaceholders()//returns placeholders to base
	{
		

		board.players[player].BlockPlaceholder[index*2].transform.localPosition=new Vector3(-9,0,0);
		board.players[player].BlockPlaceholder[index*2+1].transform.localPosition=new Vector3(-9,0,0);

		board.players[player].updateInputs(index);
	}

	private void returnSwitchPlaceholder()
	{
		board.players[player].BlockPlaceholder[index*2+1].transform.localPosition=new Vector3(-9,0,0);
		
		board.players[player].updateInputs(index);
	}

	/// <summary>
	/// indexIn picks the slot, while updateInputs always receives this gesture's index.
	/// </summary>
	private void setPlaceholder(int indexIn, float xIn, float yIn, float zIn)
	{


		board.players[player].BlockPlaceholder[indexIn].transform.localPosition=new Vector3(xIn,yIn,zIn);
		board.players[player].updateInputs(index);
	}

	/// <summary>
	/// Does nothing when inactive; it neither moves blocks nor clears switchBlock, so callers place
	/// blocks first.
	/// </summary>
	private void cancelGesture()
	{
		if(isActive)
			{
				
				thisBlock.SendMessage("setHighlight",false);
				
				fingerId = -1;
				isActive=false;
				returnPlaceholders();
				player=-1;
				axis=string.Empty;
				x=-1;
				y=-1;
				switchx=-1;
				switchy=-1;
			
				
				Debug.Log("Gesture Cancelled");
			}
	}

  /// <summary>
  /// Turns the release into a unit step. A release within 0.2 s measures from origStartPos with a
  /// 0.2 threshold; a slower one uses startPos and 0.5. The x sign is flipped: a 30 px left flick
  /// with ScreenUnit 60 gives 0.5, which becomes -1.
  /// </summary>
  private Vector2 getFinalSwipeVel(bool literal)
	{
		float time = Time.time-startTime;

		Vector2 swipe = (time<0.2f) ? determineAxis(true) : determineAxis(false);

		Debug.Log("time is "+(Time.time-startTime));
		Debug.Log(swipe.y);

		//Determines whether it's a swipe you'd intuitively count as a swipe if 'literal', 
		//otherwise left open to interpretation
		float sensitivity = (time<0.2f) ? 0.2f : 0.5f;

		// Literal mode picks the axis from the larger component; otherwise the axis fixed during
		// the drag is used.
		if(literal)
		{
			if(Mathf.Abs(swipe.x)>Mathf.Abs(swipe.y))
			{
				swipe.y=0;
				if(swipe.x>=sensitivity)swipe.x=-1;
				else if(swipe.x<=-sensitivity)swipe.x=1;
				else swipe.x=0;
			}
			else if(Mathf.Abs(swipe.y)>Mathf.Abs(swipe.x))
			{
				swipe.x=0;
				if(swipe.y>=sensitivity)swipe.y=1;
				else if(swipe.y<=-sensitivity)swipe.y=-1;
				else swipe.y=0;
			}
		}
		else
		{
			if(axis=="horizontal")
			{
				swipe.y=0;
				if(swipe.x>=sensitivity)swipe.x=-1;
				else if(swipe.x<=-sensitivity)swipe.x=1;
				else swipe.x=0;
			}
			else if(axis=="vertical")
			{
				swipe.x=0;
				if(swipe.y>=sensitivity)swipe.y=1;
				else if(swipe.y<=-sensitivity)swipe.y=-1;
				else swipe.y=0;
			}
		}

		return swipe;
	}

	/// <summary>
	/// Commits only when the step lies along the drag axis, that side wasn't over-pulled, and the
	/// target is in the grid, outside any group, and holds an unstunned block of the same player.
	/// Otherwise both blocks return with setSwitching(false).
	/// </summary>
	public void endGesture()
	{
		if(isActive)
		{

			Vector2 swipeEnd = getFinalSwipeVel(false);

			
			Debug.Log("final velocity is "+swipeEnd);

			if(switchBlock!=null)
			{
				Debug.Log("switchblock is at "+switchBlock.localPosition);
			}
			else Debug.Log("switchblock is null");

			//lowers block so it can be dragged freely below level 0
			float heightOffset = thisBlock.GetComponent<Block>().getSize().x==1 ? 0 : -0.5f;
			// Blocks whose width isn't 1 get z -0.5 instead of 0.
			thisBlock.localPosition = new Vector3(thisBlock.localPosition.x,thisBlock.localPosition.y,heightOffset);
	
			// Example: grabbed at (3,2), a left flick gives (-1,0) and a target of (2,2).
			int roundedX = Mathf.RoundToInt(x+swipeEnd.x);
			int roundedY = Mathf.RoundToInt(y+swipeEnd.y);



			// Each step is checked against its side's limit: x -1 against l, and y -1, which is
			// one row up, against u.
			if( (Mathf.RoundToInt(Mathf.Abs(swipeEnd.x)) > 0 && axis=="horizontal") ||
				(Mathf.RoundToInt(Mathf.Abs(swipeEnd.y)) > 0 && axis=="vertical"))
			{
				//only triggers if you haven't get overpulled
				if(	(swipeEnd.x==-1 && Mathf.Abs(l)!=maxOverPull) ||
				  	(swipeEnd.x==1 && Mathf.Abs(r)!=maxOverPull) ||
				  	(swipeEnd.y==-1 && Mathf.Abs(u)!=maxOverPull) ||
				  	(swipeEnd.y==1 && Mathf.Abs(d)!=maxOverPull)
				  )
				{
					//if the new position can actually be swapped onto, then do it
					if(roundedX>=0 && roundedX<board.grid.GetLength(1) && roundedY>=0 
						&& roundedY<board.grid.GetLength(0) && board.groupGrid[roundedY,roundedX]==null 

						&& board.grid[roundedY,roundedX].getCurrentBlock(false)!=null && board.grid[roundedY,roundedX].getCurrentBlock(false).player==player
						&& !board.grid[roundedY,roundedX].getCurrentBlock(false).isStunned()
						)
					{
						Debug.Log("WE DID IT WE ARE THE GREATEST");
						//if you were swiping with a single finger
						if(Time.time-startTime < 0.2f)
						{
							thisBlock.SendMessage("playSwipe");
						}

						// Local y is the negated row, so a step up of y -1 raises local y by 1.
						thisBlock.GetComponent<Block>().setSwitching(false,new Vector3(x+swipeEnd.x,-y-swipeEnd.y,0));


						if(switchBlock!=null)
						{
							// The partner takes the grabbed block's old cell; without one from the
							// drag, the target cell's block is fetched and sent there.
							switchBlock.GetComponent<Block>().setSwitching(false,new Vector3(x,-y,0));
						}
						else if(swipeEnd.x != 0 || swipeEnd.y!=0)
						{
							Debug.Log("this does happen though right?");
							board.grid[Mathf.RoundToInt(y+swipeEnd.y),Mathf.RoundToInt(x+swipeEnd.x)].getCurrentBlock(false).setSwitching(false,new Vector3(x,-y,0));	
						}
						
					}
					else//reset
					{
						Debug.Log("ROUNDING BACK!");
						thisBlock.GetComponent<Block>().setSwitching(false);

						if(switchBlock!=null)
						{
							switchBlock.GetComponent<Block>().setSwitching(false);
						}
					}
				}

				else//reset
				{
					Debug.Log("ROUNDING BACK!");
					thisBlock.GetComponent<Block>().setSwitching(false);

					if(switchBlock!=null)
					{
						switchBlock.GetComponent<Block>().setSwitching(false);
					}
				}
			}

			else//reset
			{
				Debug.Log("ROUNDING BACK!");
				thisBlock.GetComponent<Block>().setSwitching(false);

				if(switchBlock!=null)
				{
					switchBlock.GetComponent<Block>().setSwitching(false);
				}
			}


			isActive=false;
			thisBlock.SendMessage("setHighlight",false);
			fingerId = -1;		
			returnPlaceholders();
			player=-1;
			axis=string.Empty;
			switchBlock=null;
			x=-1;
			y=-1;
			switchx=-1;
			switchy=-1;

			// Refreshes slots and groups only after both blocks are released and state is cleared.
			board.updateAllSlots();
			board.checkGroups();

			Debug.Log("Drag ended!");
		}
	}

	/// <summary>
	/// Snaps both blocks back to their recorded cells, releases them with target (-100,-100,-100),
	/// then refreshes overlap on both cells. It needs a partner and valid coordinates and doesn't
	/// check isActive.
	/// </summary>
	public void forceCancelGesture()
	{
		//reset positions to keep available positions updated
		thisBlock.localPosition=new Vector3(x,-y,0);
		thisBlock.GetComponent<Block>().setSwitching(false,new Vector3(-100,-100,-100));

		switchBlock.localPosition=new Vector3(switchx,-switchy,0);
		switchBlock.GetComponent<Block>().setSwitching(false,new Vector3(-100,-100,-100));
		returnPlaceholders();

		board.grid[y,x].getOverlap();
		board.grid[switchy,switchx].getOverlap();

		isActive=false;
		thisBlock.SendMessage("setHighlight",false);
		fingerId = -1;		
		player=-1;
		axis=string.Empty;
		switchBlock=null;
		x=-1;
		y=-1;
		switchx=-1;
		switchy=-1;
	}

	/// <summary>
	/// Example: (3,2) and (4,2) give addX 1, a swap to the right; returns false without change if a
	/// cell is empty, players differ, or either block is stunned.
	/// </summary>
	public bool switchBlocks(int b1X, int b1Y, int b2X, int b2Y)
	{
		Block b1 = board.grid[b1Y,b1X].getCurrentBlock();
		Block b2 = board.grid[b2Y,b2X].getCurrentBlock();

		if(
			b1!=null && b2!=null &&
			b1.getPlayer()==b2.getPlayer() &&
			!b1.isStunned() && !b2.isStunned()
		  )
		{
			// Passes -1 as the finger id, which marks mouse input; controlledSwipe reads no
			// pointer position, so the start point isn't used.
			newInput(new Vector3(0,0,0),b1.transform,-1);

			int addX = b2X-b1X;
			int addY = b2Y-b1Y;

			controlledSwipe(addX,addY);

			return true;
		}
		return false;
	}

	
}
