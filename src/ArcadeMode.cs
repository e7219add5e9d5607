/*
 * Runs an arcade ladder: a row of challenger blocks for the chosen level, camera wipes between
 * that row and the board, and the result of each round. OnLevelWasLoaded finds the Board and calls
 * initArcade to clear the last run. startArcade lays out the row through initOpponents and
 * schedules a wipe to the board, whose stripe callbacks end in startGame. gameOver adds the round
 * time and runs doGameOverStuff, which either knocks the beaten challenger off and advances round,
 * or takes a life and opens the lose menu. level, round and the shared challengers array tie these
 * steps together, so board must be set before startArcade runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcadeMode : MonoBehaviour 
{
	/// <summary>
	/// Set true only after the last challenger of the level is beaten, and cleared by initArcade.
	/// </summary>
	public bool Win = false;
	
	int level;
	int round;
	
	/// <summary>
	/// This is the same array as GameData.challengers, indexed [level, place in the ladder], so the
	/// transforms that initOpponents stores in its entries are also seen through GameData.
	/// </summary>
	Challenger[,] challengers;
	
	/// <summary>
	/// Sums roundFinalTime from every gameOver call, lost rounds included, and is handed to the win
	/// screen as the run's time.
	/// </summary>
	float playTime = 0.0f;

	// Use this for initialization
	void Awake () 
	{
		challengers = GameData.challengers;
		
		blocksRoot = transform.FindChild("Blocks");
		
		winScreen = transform.FindChild("ArcadeWinScreen");
	}
	
	void Start () 
	{
		// Prepares blockPrefab for the Spawn and Recycle calls used throughout this class.
		blockPrefab.CreatePool();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnLevelWasLoaded(int levelLoaded) 
	{
		// board is looked up, and the lives placed, only for an arcade match in the scene named "main".
		if(Application.loadedLevelName != "main" || GameData.gameMode != GameMode.Arcade) return;
			board = GameObject.Find("Board").GetComponent<Board>();
		initArcade();
		
		// This runs after initArcade, because initArcade replaces Lives with a fresh copy. That
		// copy is then hung under the board's menu, 2 units below its origin.
		Lives.transform.parent = board.menu.transform;
		Lives.transform.localPosition = new Vector3(0.0f, -2.0f, 0.0f);
		Lives.BroadcastMessage("setCharacterSet", GameData.playerSelects[1]);
	}
		
	Transform blocksRoot;
	Transform winScreen;
	
	Board board;
	
	public GameObject blockPrefab;
	
	
	public GameObject Lives;
	
	/// <summary>
	/// Counts down once per lost round; initArcade restores it to maxLives.
	/// </summary>
	int lives = 3;
	int maxLives = 3;
	
	
	
	/// <summary>
	/// Camera x of 0 frames the board and x of 17 frames the challenger row; moveCamToBoard only
	/// ever takes the x from this vector.
	/// </summary>
	Vector3 cameraDefaultPos = new Vector3(0.0f, -1.45f, -10.0f);
	
	Vector3 cameraCharacterPos = new Vector3(17.0f, -1.45f, -10.0f);
	
	public GameObject LineTick;
	public tk2dSlicedSprite Line;
	
	/// <summary>
	/// The scene's original lives row, kept inactive as a template, while Lives points to the copy
	/// in use.
	/// </summary>
	GameObject livesRow;
	
	public void initArcade()
	{
		round = 0;
		lives = maxLives;
		playTime = 0.0f;
		Win = false;
		winScreen.SendMessage("resetWinScreen");
		
		// take away the last run's challengers (and the blocks they broke into) and ticks
		var children = new List< Transform >();
		// Children are copied to a list first, so that recycling or destroying them does not
		// change the set being enumerated.
		foreach (Transform child in transform)
		{
			children.Add( child );
		}
		foreach (Transform child in children)
		{
			if(child.GetComponent<Block>() != null)
				child.gameObject.Recycle();
			else if(child.name == LineTick.name + "(Clone)")
				Destroy(child.gameObject);
		}
		
		// The lives row goes with the board's menu, so each run gets a whole copy of the arcade's own row.
		if(livesRow == null)
			livesRow = Lives;
		Lives = (GameObject)Instantiate(livesRow);
		Lives.SetActive(true);
		// The template is hidden so that only the new copy shows.
		livesRow.SetActive(false);
	}
	
	public void startArcade()
	{
		
		// level is read here rather than in initArcade, so the tier picked before the match is the
		// one whose challengers are laid out.
		level = GameData.arcadeLevel;
		
		
		GameObject.Find("countdown").SetActive(false);
		
		Camera.main.transform.SendMessage("setPosition", cameraCharacterPos);
		Camera.main.transform.position = cameraCharacterPos;
		
		initOpponents();
		
		// The coroutine waits for the end of the frame, then another 3 seconds, before starting
		// the wipe to the board.
		StartCoroutine(moveCamToStartGameEndOfFrame(3.0f));
	}
	
	/// <summary>
	/// Spawns one kinematic block per challenger of the level, left to right, each with a tick
	/// below it, then stretches Line from the first tick to the last. For example, a first block 2
	/// wide sits at x -0.95 and a next block 3 wide starts at -0.95 + 2 + 1.7 = 2.75.
	/// </summary>
	void initOpponents()
	{
		float lineSpriteLength = 0;
		float lineSpriteStart = 0;
		
		
		// Player 0 takes the sprite of the current round's challenger.
		GameData.playerSelects[0] = challengers[level, round].sprite;
		
		for(int i=0; i<challengers.GetLength(1); i++)
		{
			IntVector2 challengerSize = challengers[level, i].size;
			
			
			
			GameObject newBlock = blockPrefab.Spawn(Vector3.zero);
			
			newBlock.transform.parent = transform;
			
			newBlock.transform.collider2D.isTrigger = false;
			newBlock.transform.rigidbody2D.isKinematic = true;
			
			// The stored transform is what the camera moves and doGameOverStuff knocks off later.
			challengers[level,i].transform = newBlock.transform;
			
			GameObject newTick = (GameObject)MonoBehaviour.Instantiate(LineTick);
			newTick.transform.parent = transform;
			
			if(i==0)
			{
				// The first block is shifted left by half its width less 0.1, so it is centred on
				// the origin.
				newBlock.transform.localPosition
					= new Vector3(-((challengerSize.x-0.1f)/2.0f), challengerSize.y, 0.0f);
				// The two half-width terms cancel, so the first tick always lands at x -0.225.
				// Each tick sits at its block's x plus (width - 0.1) / 2, less 0.225.
				newTick.transform.localPosition
					= new Vector3(-((challengerSize.x-0.1f)/2.0f) + (challengerSize.x-0.1f)/2.0f - 0.225f, -0.5f, 0.0f);
				
				// World x of the first tick. Subtracting it from the last tick's world x gives the
				// span that Line must cover.
				lineSpriteStart = newTick.transform.position.x;
			}
			else
			{
				// The previous block's right edge is its local x plus its width, and each block
				// starts 1.7 past it.
				float endPosOfLast = (challengers[level,i-1].transform.localPosition.x + challengers[level,i-1].size.x);
				
				newBlock.transform.localPosition
					= new Vector3(endPosOfLast + 1.7f, challengerSize.y, 0.0f);
				newTick.transform.localPosition
					= new Vector3(endPosOfLast + 1.7f + (challengerSize.x-0.1f)/2.0f - 0.225f, -0.5f, 0.0f);
			}
			
			if(i==(challengers.GetLength(1)-1))
			{
				lineSpriteLength = newTick.transform.position.x;
			}
			
			
			// animate the bits in
			if(i<3)
			{
				Transform pivot = newBlock.transform.FindChild("Pivot");
				pivot.SendMessage("ScaleTo", new Vector3(0.0f, 0.0f, 0.0f));
				iTween.ValueTo(pivot.gameObject, iTween.Hash(
					"time", 		0.8f,
					"from", 		new Vector3(0.0f, 0.0f, 0.0f),
					"to", 	  		new Vector3(1.0f, 1.0f, 1.0f),
					"delay", 		i*0.3f,
			     	"onupdatetarget", pivot.gameObject,
					"onupdate", 	"ScaleTo",
					"easetype",		iTween.EaseType.easeOutBack
				));
			}
			
			Block newBlockObj = newBlock.GetComponent<Block>();
			
			newBlockObj.initFromPool(1, challengers[level,i].character);
			
			newBlockObj.nineSlice.setSprite(challengers[level,i].sprite, 
				challengers[level,i].character);
			
			newBlockObj.nineSlice.positionFace(1);
			
			newBlockObj.ignoreScore = true;
			
			
			
			// Blocks are resized only when wider than one, so size.y is not applied to a block
			// whose size.x is 1.
			if(challengers[level,i].size.x>1)
			{
				newBlockObj.resize(challengers[level,i].size.x, challengers[level,i].size.y);
			}
			
			
			// Only the first block gets 20 here. doGameOverStuff sends 20 to each later challenger
			// as it becomes current, and 44 to the one just beaten.
			if(i==0)
				newBlock.BroadcastMessage("setNumBlocks", 
					20, SendMessageOptions.DontRequireReceiver);
			
			
			// Blocks are reset to the prefab's name, so initArcade finds them by their Block
			// component, while ticks keep the "(Clone)" suffix it tests for.
			newBlock.name = blockPrefab.name;
		}
		
		
		float spriteLength = lineSpriteLength - lineSpriteStart;
		
		// The span is multiplied by 1055 to set Line's x dimension; a span of 4.2 gives 4431.
		float spritePixels = 1055;
		
		Vector3 tempVec = Line.dimensions;
		
		tempVec.x = spriteLength * spritePixels;
		Line.dimensions = tempVec;//NOTE this sets our sprite scale with the new length we've calculated above
		
		
		
		// The win screen is lined up on x with the last challenger's Pivot.
		Transform lastBlock = challengers[level,(challengers.GetLength(1)-1)].transform.FindChild("Pivot");
		Vector3 newWinScreenPos = winScreen.transform.position;
		newWinScreenPos.x = lastBlock.transform.position.x;
		winScreen.transform.position = newWinScreenPos;
		
		
	}
	
	/// <summary>
	/// Places a 2x2 set of blocks at ±0.5 under blocksRoot, numbered 0 top-left, 1 top-right, 2
	/// bottom-left and 3 bottom-right.
	/// </summary>
	void initOpponent()
	{
		
		GameData.playerSelects[0] = challengers[level,round].sprite;
		
		
		// board is null until OnLevelWasLoaded has found it, so the character set is applied only
		// once it exists.
		if(board!=null)
			board.players[0].characterSet = GameData.playerSelects[0];
		
		int count = 0;
		for(int y=0; y<2; y++)
		for(int x=0; x<2; x++)
		{
			float xVal = (x==0)? -0.5f : 0.5f;
			float yVal = (y==0)? 0.5f : -0.5f;
			
			
			GameObject newBlock = blockPrefab.Spawn(Vector3.zero);
			
			newBlock.transform.parent = blocksRoot;
			
			newBlock.transform.localPosition
				= new Vector3(xVal, yVal, 0.0f);
			
			newBlock.GetComponent<Block>().initFromPool(0, count);
			
			newBlock.GetComponent<Block>().nineSlice.positionFace(1);
			
			newBlock.name = blockPrefab.name;
			
			
			count++;
		}
		
	}
	
	/// <summary>
	/// Runs as the stripe's callback named in wipeToBoard, or when a moveCamToBoard tween
	/// completes. It sets the CPU difficulty from the current challenger before starting.
	/// </summary>
	void startGame()
	{
		Camera.main.transform.SendMessage("setPosition", Camera.main.transform.position);
		
		
		board.CPU.setDifficulty(challengers[level,round].difficulty);
		
		board.startGame();
		
		board.menu.setMenuMode(MenuMode.ArcadePaused);
	}
	
	/// <summary>
	/// Used by restart. Unlike startGame, it leaves the camera and the menu mode alone.
	/// </summary>
	IEnumerator delayStartGame(float delay)
	{
		yield return new WaitForSeconds(delay);
		board.CPU.setDifficulty(challengers[level,round].difficulty);
		board.startGame();
	}

	/// <summary>
	/// Replays the same round after 3 seconds, with round, lives and playTime all unchanged.
	/// </summary>
	public void restart()
	{
		board.closeMenu();
		
		Time.timeScale = 1.0f;
		
		board.CPU.enabled = false;
		
		board.endAllGestures();
		board.resetBoard();
		board.InputDisabled = true;
		board.gameOver = true;
		
		
		board.animateBlocksIn(0.0f);
		StartCoroutine(delayStartGame(3.0f));
		board.menu.setMenuMode(MenuMode.ArcadePaused);
	}
	
	
	public void gameOver(int loser, float roundFinalTime)
	{
		playTime+=roundFinalTime;
		
		StartCoroutine(doGameOverStuff(loser));
	}
	
	IEnumerator doGameOverStuff(int loser)
	{
		// Loser 0 is the challenger's side, since players[0] is given the challenger's sprite.
		// Before the next round there is a wait of 3 seconds, then the wipe, 2 seconds, the
		// knockout, and 2 seconds more.
		if(loser==0)
		{
			// animate the current block
			challengers[level,round].transform.BroadcastMessage("setNumBlocks", 44, SendMessageOptions.DontRequireReceiver);
			
			yield return new WaitForSeconds(3.0f);
			
			Camera.main.transform.GetComponent<cameraShake>().enabled = false;
			
			startWipeToChallenger(0.6f, 0.0f);
			
			yield return new WaitForSeconds(2.0f);
			
			// The next challenger's sprite goes onto player 0 before the knockout, so the versus
			// bar colours are updated while the current challenger falls.
			if((round+1)<challengers.GetLength(1))
			{
				board.players[0].characterSet = challengers[level,(round+1)].sprite;
				board.versusBar.updateStripeMatColors();
			}
			
			
			// A challenger wider than one is recycled and replaced by size.x * size.y single
			// blocks with physics, so it breaks apart as it falls.
			if(challengers[level,round].size.x>1)
			{
				Vector3 originalPos = challengers[level,round].transform.localPosition;
				Vector3 originalPosReal = challengers[level,round].transform.position;
				
				challengers[level,round].transform.gameObject.Recycle();
				
				
				// A 3x2 challenger at local (x, y) becomes six blocks at x..x+2 and y..y-1.
				for(int y=0; y<challengers[level,round].size.y; y++)
				for(int x=0; x<challengers[level,round].size.x; x++)
				{
					GameObject newBlock = blockPrefab.Spawn(Vector3.zero);
					
					newBlock.transform.parent = transform;
					
					newBlock.transform.localPosition
						= new Vector3(originalPos.x+x, originalPos.y-y, originalPos.z);
					
					Block newBlockObj = newBlock.GetComponent<Block>();
					
					// The int overload of Random.Range excludes its upper bound, so each piece
					// gets character 0, 1 or 2.
					int character = UnityEngine.Random.Range(0, 3);
					
					newBlockObj.initFromPool(1, character);
					
					newBlockObj.nineSlice.setSprite(challengers[level,round].sprite, 
						character);
					
					newBlockObj.nineSlice.positionFace(1);
					
					
					newBlockObj.ignoreScore = true;
					
					newBlock.transform.BroadcastMessage("setNumBlocks", 
						44, SendMessageOptions.DontRequireReceiver);
					
					
					newBlock.transform.rigidbody2D.collider2D.isTrigger = false;
					
					
					newBlock.transform.rigidbody2D.gravityScale = 1.0f;
					newBlock.transform.rigidbody2D.isKinematic = false;
					
					newBlock.transform.rigidbody2D.fixedAngle = false;
					
					//NOTE apply some force
					IntVector2 thisSize = challengers[level,round].size;
					// The push is 300 upward at a point just right of the middle of the bottom
					// edge. For a 3-wide, 2-tall challenger at world (5, 1), that point is x 6.5
					// to 6.6 and y -1.
					newBlock.transform.rigidbody2D.AddForceAtPosition(new Vector2(0.0f, 300.0f), 
						new Vector2(originalPosReal.x+(thisSize.x-0.1f)/2.0f+UnityEngine.Random.Range(0.05f, 0.15f), 
							originalPosReal.y-thisSize.y));
				}
			}
			else
			{
				// A challenger of width 1 falls whole and gets a stronger push of 400.
				challengers[level,round].transform.collider2D.isTrigger = false;
				
				challengers[level,round].transform.rigidbody2D.gravityScale = 1.0f;
				challengers[level,round].transform.rigidbody2D.isKinematic = false;
				
				challengers[level,round].transform.rigidbody2D.fixedAngle = false;
				
				//NOTE apply some force
				IntVector2 thisSize = challengers[level,round].size;
				challengers[level,round].transform.rigidbody2D.AddForceAtPosition(new Vector2(0.0f, 400.0f), 
					new Vector2(challengers[level,round].transform.position.x+(thisSize.x-0.1f)/2.0f+UnityEngine.Random.Range(0.05f, 0.15f), 
						challengers[level,round].transform.position.y-thisSize.y));
				
				// Draws the push point for 3 seconds, where debug lines are shown.
				Debug.DrawLine(new Vector3(challengers[level,round].transform.position.x+(thisSize.x-0.1f)/2.0f, 
						challengers[level,round].transform.position.y-thisSize.y, 0), 
					new Vector3(challengers[level,round].transform.position.x+(thisSize.x-0.1f)/2.0f+0.1f, 
						challengers[level,round].transform.position.y-thisSize.y+0.1f, 0f ), Color.red, 3.0f);
			}
			
			
			
			// Shaking was turned off for the wipe and comes back here. A 3x2 challenger shakes
			// with 0.4 * 6 = 2.4.
			enableCamShake();
			
			// Shake strength grows with the challenger's area.
			Camera.main.transform.SendMessage("Shake", 0.4f * (challengers[level,round].size.x * challengers[level,round].size.y));
			
			yield return new WaitForSeconds(2.0f);
			
			round++;
			
			// If challengers remain, the board is reset and the camera pans to the next one;
			// otherwise the run is won.
			if(round<challengers.GetLength(1))
			{
				board.resetBoard();
				
				if(round==(challengers.GetLength(1)-1))
				{
					board.versusBar.setPlayBossMusic(true);
					
					// Boss music starts from the beginning for the final challenger.
					board.versusBar.bgmAudio.time = 0.0f;
				}
				
				disableCamShake();
				
				
				moveCamToChallenger(round, 1.0f);
				yield return new WaitForSeconds(0.5f);
				
				// The new current challenger gets 20 once the camera has been panning for 0.5
				// seconds.
				challengers[level,round].transform.BroadcastMessage("setNumBlocks", 
					20, SendMessageOptions.DontRequireReceiver);
				
				// After 3 more seconds the wipe to the board runs, and startGame follows from its
				// callback.
				StartCoroutine(moveCamToStartGame(3.0f));
				
				
			}
			else
			{
				Win = true;
				
				// The broadcast reaches TriggerWinScreen on the win screen, a child of this
				// object, with the summed playTime.
				gameObject.BroadcastMessage("TriggerWinScreen", playTime);
				Lives.gameObject.SetActive(false);
				
				board.menu.setMenuMode(MenuMode.ArcadeWin);
				board.openMenu(3.5f, 1.0f, false);
			}
			
			
			
			
		}
		else
		{
			// The same 1.5 second delay is given to the lives animation and to the menu.
			float menuDelay = 1.5f;
			
			lives--;
			
			board.menu.setMenuMode(MenuMode.ArcadeLose);
			
			// When the last life is lost, the lose mode set just above is replaced by
			// MainMenuOnly; both branches play the lost-life animation.
			if(lives==0)
			{
				board.menu.setMenuMode(MenuMode.MainMenuOnly);
				Lives.SendMessage("LostLife", menuDelay);
			}
			else
			{
				Lives.SendMessage("LostLife", menuDelay);
			}
			
			board.openMenu(menuDelay, 1.0f, true);
			
		}
		
		
	}
	
	
	
	
	
	/// <summary>
	/// With a positive time, the camera x is tweened, shaking is disabled when the tween starts,
	/// and startGame is called when it ends. With zero time, the camera jumps at once, which is how
	/// wipeToBoard uses it while the stripe covers the screen.
	/// </summary>
	void moveCamToBoard(float time)
	{
		if(time>0.0f)
		{
			iTween.MoveTo(Camera.main.transform.gameObject, iTween.Hash(
				"time",			time,
				"x",	 		cameraDefaultPos.x,
				"easetype",	iTween.EaseType.easeInOutCubic,
				"oncompletetarget",		this.gameObject,
				"oncomplete",	"startGame",
				"onstart",	"disableCamShake",
				"onstarttarget", 	this.gameObject
			));
		}
		else
		{
			disableCamShake();
			
			Vector3 tempVec = Camera.main.transform.position;
			tempVec.x = cameraDefaultPos.x;
			Camera.main.transform.position = tempVec;
			
			
			enableCamShake();
		}
		
	}
	
	/// <summary>
	/// Waits for the end of the current frame before scheduling the delayed wipe.
	/// </summary>
	IEnumerator moveCamToStartGameEndOfFrame(float delay)
	{
		yield return new WaitForEndOfFrame();
		StartCoroutine(moveCamToStartGame(delay));
	}
	
	IEnumerator moveCamToStartGame(float delay)
	{
		yield return new WaitForSeconds(delay);
		startWipeToBoard(0.6f, 0.0f);
		board.animateBlocksIn(0.5f);
	}
	
	/// <summary>
	/// Centres the camera's x on the challenger's Pivot; unlike moveCamToBoard, the tweened branch
	/// has no completion callback.
	/// </summary>
	void moveCamToChallenger(int index, float time)
	{
		
		Transform pivot = challengers[level,index].transform.FindChild("Pivot");
		
		if(time>0.0f)
		{
			iTween.MoveTo(Camera.main.transform.gameObject, iTween.Hash(
				"time",			time,
				"x",	 		pivot.position.x,
				"easetype",	iTween.EaseType.easeInOutCubic
			));
		}
		else
		{
			disableCamShake();
			
			Vector3 tempVec = Camera.main.transform.position;
			tempVec.x = pivot.position.x;
			Camera.main.transform.position = tempVec;
			
			
			enableCamShake();
		}
	}
	
	void disableCamShake()
	{
		Camera.main.transform.GetComponent<cameraShake>().enabled = false;
	}
	
	/// <summary>
	/// The current camera position is passed through setPosition before cameraShake is enabled.
	/// </summary>
	void enableCamShake()
	{
		Camera.main.transform.SendMessage("setPosition", 
			Camera.main.transform.position);
		Camera.main.transform.GetComponent<cameraShake>().enabled = true;
	}
	
	
	
	
	
	
	/// <summary>
	/// Activates the stripe cover and names wipeToBoard on this object as the callback of its
	/// animate-in.
	/// </summary>
	void startWipeToBoard(float time, float delay)
	{
		GameManager.manager.stripeCover.gameObject.SetActive(true);
		
		
		GameManager.manager.stripeCover.animateIn(time, delay, gameObject, "wipeToBoard");
	}
	
	/// <summary>
	/// The camera jumps while the stripe covers the screen, and the stripe then animates out with
	/// startGame named as its callback.
	/// </summary>
	void wipeToBoard()
	{
		moveCamToBoard(0.0f);
		
		GameManager.manager.stripeCover.animateOutBack(gameObject, "startGame");
		
		
	}
	
	void wipeToBoardComplete()
	{
		
	}
	
	
	void startWipeToChallenger(float time, float delay)
	{
		GameManager.manager.stripeCover.gameObject.SetActive(true);
		
		
		GameManager.manager.stripeCover.animateIn(time, delay, gameObject, "wipeToChallenger");
	}
	
	/// <summary>
	/// The camera jumps to the current round's challenger under cover of the stripe.
	/// </summary>
	void wipeToChallenger()
	{
		moveCamToChallenger(round, 0.0f);
		
		GameManager.manager.stripeCover.animateOutBack(null, string.Empty);
	}
	
	
	/// <summary>
	/// Moves every child of currentParent under newParent, copying them to a list first so that
	/// reparenting does not change the enumeration.
	/// </summary>
	public void AdoptChildren(Transform currentParent, Transform newParent)
	{
	    var children = new List< Transform >();
	    foreach (Transform child in currentParent)
	    {
	        children.Add( child );
	    }
	    foreach (Transform child in children)
	    {
	        child.parent = newParent;
	    }
	}
	
	
	
	public int getLevel()
	{
		return level;
	}
	
	public int getRound()
	{
		return round;
	}
}
