using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using System;

public class Board : MonoBehaviour {



	public GameObject SlotPrefab;
  public GameObject BlockPrefab;

	public Transform SlotsRoot;
	public Transform BlocksRoot;

  public BlockPool blockPool;

	public SpriteDictionary spriteDictionary;

  public ComputerPlayer CPU;
  public TutorialManager tutorial;

  public SlotBehavior[,] grid;
  public Group[,] groupGrid;
	public float timeSinceGameStart;
 	public VersusBar versusBar;
  private AudioSource survivalBGM;

  public MenuManager menu;

	private float lastUpdate;
	public bool gameOver;

	public bool InputDisabled;

 	public string mode = "versus";
	public Player[] players = new Player[2];
  private int boardHeight = 14;
  private int boardWidth = 8;

  public int totalBlocks = 64;

  private GameObject[] tutorialBlocks;
  private float[] touchStartTimes = new float[20];
  private Block[] touchStartBlocks = new Block[20];


	public GameObject poofEffect;

	public GameObject BlockPlaceholderPrefab;

	public AudioClip explosionClip;
	private AudioSource explosionAudio;

	int winner = -1;

	string characterToUnlock = string.Empty;
	bool lookingToUnlockCharacter = false;


	 // {0, 0, 1, 3, 2, 3, 1, 0}
   // these are the colors the two tutorial groups start with,
  // two indices per color (one for each player), using mobile grid size
  int[] blocksOrder = { 0, 0, 1, 3, 2, 3, 1, 0, 3, 0, 2, 1, 3, 2, 1, 0 };
  int[] blocksOrderPlayerIndex = new int[2] {0,0};

  //**************************//
 //**** INIT FUNCTIONS ******//
//**************************//

  void OnDisable() {
    if (PlayerPrefs.GetInt("video sharing", 0) == 1 && UnityEngine.iOS.ReplayKit.isRecording) {
      UnityEngine.iOS.ReplayKit.StopRecording();
    }
  }

	void Awake () {

		// Mobile boards are 11x6 and larger boards 14x8. All later sizes come from grid, not from
		// these fields.
		int yDim = PlayerPrefs.GetInt("mobileMode", 0) == 1 ? 11 : boardHeight;       //if mobile layout, change the height to fit smaller screen area
		int xDim = PlayerPrefs.GetInt("mobileMode", 0) == 1 ? 6 : boardWidth;	  	  //and make it fewer blocks wide as well
		float blockScale = PlayerPrefs.GetInt("mobileMode", 0) == 1 ? 1.278f : 1f;
		if (PlayerPrefs.GetInt("mobileMode", 0) == 1) {
			transform.position = new Vector3(-2.95f, 4f, 0f);
		}

    grid = new SlotBehavior[yDim, xDim];
    groupGrid = new Group[yDim, xDim];
    // Eight filled rows of blocks, so width*8 entries.
    tutorialBlocks = new GameObject[grid.GetLength(1)*8];

    if (mode != "survival" && GameData.boardMode != string.Empty) {
      mode = GameData.boardMode;
    }

    if (mode != "survival") {
      CPU = GameObject.Find ("CPU").GetComponent<ComputerPlayer>();
      if (GameData.CPUplayer) {
        GameObject.Find("PauseButton0").SetActive(false);
      }
      tutorial = GetComponent<TutorialManager>();
    }


    //spritedictionary
    spriteDictionary = GameObject.Find("SpriteDictionary").GetComponent<SpriteDictionary>();

    if (mode != "survival" && GameData.playerSelects[0] !=null && GameData.playerSelects[0] != string.Empty  && GameData.playerSelects[1] != null && GameData.playerSelects[1] != string.Empty) {

      string p1char = GameData.playerSelects[0];
      string timesPlayedKey = "num matches";
      int thisTimesPlayed = PlayerPrefs.GetInt(timesPlayedKey, 0);
      for (int i = 0; i < GameData.characterSetUnlockConditions.Length; i++) {
        // The match being played will bring the count to thisTimesPlayed+1, because num matches is
        // incremented only at game over. Only the first unmet unlock condition is chosen.
        if (GameData.characterSetUnlockConditions[i].condition == timesPlayedKey && thisTimesPlayed+1 >= GameData.characterSetUnlockConditions[i].requiredAmount && !PlayerPrefs.GetString("our characters", "basic,icecream,ice,fire").Contains(GameData.characterSetUnlockConditions[i].characterUnlocked)) {
          if (GameData.CPUplayer && GameData.gameMode == GameMode.Arcade) {
		   	  // In arcade against the CPU, player 1 plays the character that is about to be
		   	  // unlocked.
		   	  p1char = GameData.characterSetUnlockConditions[i].characterUnlocked;
		  		}
		  		characterToUnlock = GameData.characterSetUnlockConditions[i].characterUnlocked;
		  		lookingToUnlockCharacter = true;
          break;
        }
      }
      players[0] = new  Player(p1char, grid.GetLength(1), 0);
      players[1] = new Player(GameData.playerSelects[1], grid.GetLength(1), 1);
		} else if (mode == "survival") {
			//both players' character sets will be the same
			string survcharset = "basic"; //the default character set
			if (PlayerPrefs.GetInt("lock survival colors", 0) == 1) {
				survcharset = PlayerPrefs.GetString("survival color", "basic");
			}
			players[0] = new  Player(survcharset, grid.GetLength(1), 0);
			players[1] = new  Player(survcharset, grid.GetLength(1), 1);
		} else {
			players[0] = new  Player("icecream", grid.GetLength(1), 0);
			players[1] = new Player("basic", grid.GetLength(1), 1);
		}

		menu = GameObject.Find("Menu").GetComponent<MenuManager>();
	}

	void Start () {
		//initialize camera and character
		if (mode == "versus" || mode == "solo" || mode == "columns") {
			InputDisabled = true;
			//global variables
			versusBar = GameObject.Find("VersusBar").GetComponent<VersusBar>();
			// The pool holds 8 rows of blocks; survival sizes its pool for the whole grid.
			BlockPrefab.CreatePool(8*grid.GetLength(1));
			setupGrid(); // this creates and lays out all the regular blocks
			if (GameData.gameMode != GameMode.Arcade) {
				SendMessage("beginAnimation");
			} else { GameManager.manager.arcade.startArcade(); }
      // Blocks are put to sleep at end of frame, after all Start calls have placed them.
      StartCoroutine("setAllBlocksAsleepAtEndFrame", true);
		} else if (mode == "survival") {
			BlockPrefab.CreatePool(grid.GetLength(0)*grid.GetLength(1));
			setupSurvivalGrid();
			GameObject survivalBG = GameObject.Find("SurvivalBG");
			survivalBG.GetComponent<intermediateAnimator>().color = spriteDictionary.characterBGcol[players[1].characterSet];
      survivalBGM = survivalBG.GetComponent<AudioSource>();
		}

		if (mode != "none") {
			updateAllSlots();
		}


		explosionAudio = AddAudio(explosionClip, false, false, 0.6f);

    StartCoroutine(StartReplaykit());
	}

  IEnumerator StartReplaykit() {
    // to avoid that replaykit to start even in case of error (that sucks)
    // we wait to see if the Board is alive at this frame
    // cos if we get an error/exception the Board could start recording
    // and the cancellation of the routine wont happen
    yield return new WaitForEndOfFrame();

    if (GameData.gameMode == GameMode.Arcade && PlayerPrefs.GetInt("video sharing",0)==1 && !GameData.StartTutorial) {
      if (UnityEngine.iOS.ReplayKit.isRecording) {
        UnityEngine.iOS.ReplayKit.StopRecording();
        while(!UnityEngine.iOS.ReplayKit.recordingAvailable) yield return null;
      }

      // Discard is called only when a recording is available.
      if (UnityEngine.iOS.ReplayKit.recordingAvailable) { // WARNING if there's no recording in the memory AND you call Discard you could get a crash
        UnityEngine.iOS.ReplayKit.Discard();
      }
      // A failure to start recording is ignored so the match still runs.
      try {
        UnityEngine.iOS.ReplayKit.StartRecording(false);
      } catch {

      }
    }
  }

	void Update () {
		///************************************///
  	///  MANAGES END GAME AND TUTORIAL 		///
  	///***********************************///
		if (!gameOver) {
			timeSinceGameStart += Time.deltaTime;
		} else {
			//backup input system for survival mode
			Physics2D.gravity = new Vector2(Input.acceleration.x*30f, Input.acceleration.y*30f);
		}

		///*********************************/////
		///*********************************/////
  //   /// Check User Touching Screen  	////
  //   ////********************************/////

		if (!InputDisabled && Time.timeScale > 0) {

			for (int n = 0; n < Input.touches.Length; n++) {
				///convert to world coordinates
				if (!gameOver ){

					Vector3 wp = Camera.main.ScreenToWorldPoint(Input.touches[n].position);
					Vector2 touchPos = new Vector2(wp.x, wp.y);

					//block layers
					int layerMask = (1 << 13) | (1 << 15) | (1 << 14) | (1 << 16);

          //get the index of the closest column
          Vector2 cpDiff = new Vector2(touchPos.x - transform.position.x, touchPos.y - transform.position.y);
          // Column under the finger, clamped into the board so touches past the edge still map to
          // the first or last column.
          int closestX = (int) Mathf.Clamp(Mathf.Floor(cpDiff.x), 0f, grid.GetLength(1)-1);
          // player index
          int touchedPlayerIndex = -cpDiff.y < players[1].lowestOpening[closestX]-1 ? 0 : 1;

          // Player 0's touch point is nudged down by 0.25.
          float offsetY = 0.25f;
          if (touchedPlayerIndex == 0) {
			    	touchPos = new Vector2(touchPos.x, touchPos.y-offsetY);
          }

					Collider2D ray = Physics2D.OverlapPoint (touchPos, layerMask, -1.5f, 1.5f) ;

                    if (Input.touches[n].phase == TouchPhase.Began) {

                        if (ray == null) {
                          continue;
                        }

                        int p = ray.gameObject.GetComponent<Block>().getPlayer();

                        // Player 0's blocks cannot be touched while the CPU plays them.
                        if (CPUisActive() && p == 0) {
                          //'p == 0' because only player 0 is controlled by cpu
                          //we don't check for p == 1 because when it was, that means no switch was happening
                          //so we didn't need to send a message to cpu
                          continue;
                        }

                        if (GameData.StartTutorial && p == 0) {
                          SendMessage("player0Touched");
						}
						// -1 means every gesture slot of that player is in use, so no swipe
						// starts.
						int nextGesture = -1;
						//find unused touch with higher priority

						for (int m = 0; m < players[p].blockGesture.Length; m++) {
							if (!players[p].blockGesture[m].isActive) {
								nextGesture = m;
								break;
							}
						}
						//player
						if (!gameOver && ray.gameObject.tag == "Block" ) {
                    		//block ownership layers
							if (ray.gameObject.layer == 13 || ray.gameObject.layer == 15 ) {
								if (!ray.gameObject.GetComponent<Block>().isStunned() && nextGesture >= 0) {
      								// A 1x1 coloured block starts a swipe. Anything else reaching
      								// here is a group, which is sent instead.
      								if (ray.gameObject.GetComponent<Block>().getSize().x == 1 && ray.gameObject.GetComponent<Block>().getSize().y == 1 && ray.gameObject.GetComponent<Block>().getCharacter() != -1) {
						    			//check for switch targets
						    			players[p].blockGesture[nextGesture].newInput(new Vector3(Input.touches[n].position.x, Input.touches[n].position.y, 0), ray.transform, Input.touches[n].fingerId);
										} else {

											Block thisBlock = ray.gameObject.GetComponent<Block>();
											if (GameData.StartTutorial && tutorial != null) {
											  // At tutorial step 3, groups narrower than 3 are
											  // ignored.
											  if (tutorial.playerSteps[thisBlock.getPlayer()] == 3 && (int)thisBlock.getSize().x < 3) {
                          continue;
                        }
											}

											// Local y is negative on the board, so Abs turns it
											// into a row index.
											sendGroup(Mathf.RoundToInt(ray.transform.localPosition.x), Mathf.Abs(Mathf.RoundToInt(ray.transform.localPosition.y)));
										}
						    			continue;
									}
								}
							}
							//touch start times are for stunned blocks
							if (ray.gameObject.GetComponent<Block>().isStunned()) {
								// The arrays have 20 entries indexed by fingerId, so they only
								// hold fingerIds from 0 to 19.
								touchStartTimes[Input.touches[n].fingerId] = Time.time;
								touchStartBlocks[Input.touches[n].fingerId] = ray.gameObject.GetComponent<Block>();
								touchStartBlocks[Input.touches[n].fingerId].buttonPressed(true);
							} else if (GameMode.Survival != GameData.gameMode) {
								if (ray.gameObject.GetComponent<Block>().getSize().y > 1) {
		                    		ray.gameObject.GetComponent<Block>().SendMessage("pop");
								}
			                }

	                } else if ( Input.touches[n].phase == TouchPhase.Ended || Input.touches[n].phase == TouchPhase.Canceled ) {

	                	//find touch that ended ititiating a switch
						for (int p = 0; p < 2; p++) {
							for (int m = 0; m < players[p].blockGesture.Length; m++) {
								if (Input.touches[n].fingerId == players[p].blockGesture[m].fingerId) {
									players[p].blockGesture[m].endGesture();
								}
							}
						}


	                	if (touchStartTimes[Input.touches[n].fingerId] != 0) {
							touchStartTimes[Input.touches[n].fingerId] = 0;
						}
						if (touchStartBlocks[Input.touches[n].fingerId] != null) {
							// A stun is reduced only if the finger lifts over the same block it
							// pressed.
							if (ray != null && ray.gameObject.GetComponent<Block>() == touchStartBlocks[Input.touches[n].fingerId]) {
								touchStartBlocks[Input.touches[n].fingerId].reduceStun();
							}
								// The pressed state is always cleared, even when the finger lifted
								// elsewhere.
								touchStartBlocks[Input.touches[n].fingerId].buttonPressed(false);
							touchStartBlocks[Input.touches[n].fingerId] = null;
						}
	                } else if (Input.touches[n].phase == TouchPhase.Moved || Input.touches[n].phase == TouchPhase.Stationary ) {

	                	//update the touch position of active switches
						for (int p = 0; p < players.Length; p++) {
							for (int m = 0; m < players[p].blockGesture.Length; m++) {
								if (players[p].blockGesture[m].isActive && Input.touches[n].fingerId == players[p].blockGesture[m].fingerId) {
		                			players[p].blockGesture[m].setTouchPosition(new Vector3(Input.touches[n].position.x, Input.touches[n].position.y, 0));
								}
							}
						}

	                }
				}

			}
		}

		///***************************************///
		///*************************************////
		/// UPDATE THE SWITCH GESTURE IF ACTIVE////
		///************************************/////
		///**********************************///////

		for (int p = 0; p < players.Length; p++) {
			for (int m = 0; m < players[p].blockGesture.Length; m++) {
				if (players[p].blockGesture[m].isActive) {
					players[p].blockGesture[m].updateInput();
				}
			}
		}

	}

  public void logGrid() {
  }

	/// <summary>
	/// Survival fills only player 1's bottom 4 rows, using 8 blocks of each colour, 32 in all,
	/// shuffled.
	/// </summary>
	void setupSurvivalGrid() {

    //set up a queue of the character types that don't match any groups
    int[] charTypes = new int[32];
    int k = 0;
    for (int i = 0; i < 4; i++) {
      for (int j = 0; j < 8; j++) {
        charTypes[k] = i;
        k++;
      }
    }
    charTypes.shuffle();

    k = 0;
    // Blocks are placed before the slots are made, so getOverlap can find them.
    for (int i = grid.GetLength(0)-4; i < grid.GetLength(0); i++) {

      for (int j = 0; j < grid.GetLength(1); j++) {


        GameObject thisBlock = BlockPrefab.Spawn();
        thisBlock.transform.parent = BlocksRoot;
        thisBlock.name = BlockPrefab.name;
        thisBlock.transform.localPosition = new Vector3(j, -i, 0);
        Block thisBlockScript = thisBlock.GetComponent<Block>();
        thisBlockScript.setPlayer(1);
        thisBlockScript.setCharacter(charTypes[k]);
        k++;
      }
    }


    //then go through and create the actual slots
    for (int i = 0; i < grid.GetLength(0); i++) {
			for (int j = 0; j < grid.GetLength(1); j++) {
				GameObject newSlot = Instantiate(SlotPrefab, transform.position, transform.rotation) as GameObject;
	          newSlot.transform.parent = SlotsRoot;
	          newSlot.name = SlotPrefab.name;
	          newSlot.transform.localPosition = new Vector3(j + 0.5f, -i - 0.5f, 0);
	          SlotBehavior thisSlot = newSlot.GetComponent<SlotBehavior>();

	          thisSlot.getOverlap();

	          grid[i,j] = thisSlot;
        }
    }

    scatterGroups();

		Debug.Log ("start the game! single palyer:Survival");
		Analytics.CustomEvent("start game", new Dictionary<string, object> {
			{ "players", "single player" },
			{ "mode", "Survival" }
		});
	}

	/// <summary>
	/// Clears every block under BlocksRoot and lays out a new board. The children are copied first
	/// because recycling changes the list being looped over.
	/// </summary>
	public void resetBoard() {

    //reset all the blocks
		List<Transform> boardChildren = new List<Transform>();
		foreach (Transform child in BlocksRoot) {
			boardChildren.Add (child);
		}
		foreach (Transform child in boardChildren) {
	  		if (GameData.StartTutorial) {
	  			Block thisChildBlock = child.GetComponent<Block>();
	  			// Tutorial blocks hidden with character -1 get their colour back and full scale
	  			// before going to the pool.
	  			if (thisChildBlock.getCharacter() == -1) {
		  			thisChildBlock.restoreCharacter();
		  			child.BroadcastMessage("ScaleTo", new Vector3(1,1,1));
	  			}
	  		}
	  		child.gameObject.Recycle();
		}

		setupGrid(); // this creates and lays out all the regular block

    StartCoroutine(setAllBlocksAsleepAtEndFrame(true));
		versusBar.reset(false);
	}

	/// <summary>
	/// Fills the first 4 and last 4 rows.
	/// </summary>
	void setupGrid() {

		//this is to ensure breakable groups don't overlap at start
		//ensures there are no breakable groups and also allows for
		//greater control over random generation

    //changed to 8 blocks per player, in two groups

		int[] charTypes = {0, 0, 1, 1, 2, 2, 3, 3, 0, 0, 1, 1, 2, 2, 3, 3,
							 0, 0, 1, 1, 2, 2, 3, 3, 0, 0, 1, 1, 2, 2, 3, 3};

		int k = 0;

    if (GameData.StartTutorial || PlayerPrefs.GetInt("randomizeBlocks", 1) == 0) {
      // Tutorial or fixed-order layouts read a preset table chosen by board width.
      charTypes = grid.GetLength(1) == 6 ? GameData.tutorialCharsMobile : GameData.tutorialChars;
    } else {
  		for (int i = 0; i < 4; i++) {
          for (int j = 0; j < 8; j++) {
   			charTypes[k] = i;
   			k++;
          }
  		}
  		charTypes.shuffle();
    }


    /////////////////////////////////
		k = 0;
		int blockId = 0;
		for (int i = 0; i < grid.GetLength(0); i++) {
      // The top half belongs to player 0 and the bottom half to player 1.
      int groupPlayerIndex = i < grid.GetLength(0)/2 ? 0 : 1;
			if (i < 4 || i >= grid.GetLength(0)-4) {
				for (int j = 0; j < grid.GetLength(1); j++) {
					GameObject thisBlock = BlockPrefab.Spawn();
		          thisBlock.transform.parent = BlocksRoot;
		          thisBlock.name = BlockPrefab.name;
		          thisBlock.transform.localPosition = new Vector3(j, -i, 0);

		          Transform pivot = thisBlock.transform.FindChild("Pivot");
		          // Starts at zero scale so the intro animations can grow it in.
		          pivot.SendMessage("ScaleTo", new Vector3(0,0,0));

		          Block thisBlockScript = thisBlock.GetComponent<Block>();
                  thisBlockScript.setPlayer(groupPlayerIndex);
		          // Player 1 reads the same table from the end backward, so both sides draw the
		          // same colours in mirror order.
		          int character = groupPlayerIndex == 0 ? charTypes[k] : charTypes[charTypes.Length-1-k];
		          thisBlockScript.setCharacter(character);
				thisBlockScript.resize(1,1);
		          thisBlockScript.id = blockId;
		          // tutorialBlocks holds width*8 entries, one per block, indexed by id.
		          tutorialBlocks[blockId] = thisBlockScript.gameObject;
				blockId++;

		          //set the blocks to the correct layer (e.g., will collide with bottom or top walls)
		          thisBlock.layer = LayerMask.NameToLayer("BlockP"+groupPlayerIndex);

                  k++;
				}
			} else {
                // k is reset in the empty middle rows so player 1 starts again at index 0.
                k = 0;
			}

		}

		// pass through all the grid setting a new parallel
		for (int i = 0; i < grid.GetLength(0); i++) {
			for (int j = 0; j < grid.GetLength(1); j++) {
				// On a reset the slots already exist and only re-read their overlap.
				if (grid[i,j] == null) {
					GameObject newSlot = Instantiate(SlotPrefab, transform.position, transform.rotation) as GameObject;
	          newSlot.transform.parent = SlotsRoot;
	          newSlot.name = SlotPrefab.name;
	          newSlot.transform.localPosition = new Vector3(j + 0.5f, -i -0.5f, 0);
	          SlotBehavior thisSlot = newSlot.GetComponent<SlotBehavior>();

	          thisSlot.getOverlap();

	          grid[i,j] = thisSlot;
				} else {

					grid[i,j].getOverlap();
				}
			}
		}

		// The tutorial keeps its preset layout, so no scatter runs.
		if (!GameData.StartTutorial) {
			scatterGroups();
		}

	}

	public Block[] animateBlocksOut(float startDelay) {

		// go through all blocks, restore them to what they really are,
		// and then make them bubble off the board
		List<Block> animatedBlocks = new List<Block>();
		for (int i = 0; i < grid.GetLength(0); i++) {
  			for (int j = 0; j < grid.GetLength(1); j++) {
  				Block gridBlock = grid[i,j].getCurrentBlock(false);
  				if (gridBlock != null && gridBlock.getCharacter() != -1) {
	            	animatedBlocks.Add(gridBlock);
		            Transform pivot = gridBlock.transform.FindChild("Pivot");

						iTween.ValueTo(pivot.gameObject, iTween.Hash("time", 0.5f, "from", new Vector3(1,1,1), "to", new Vector3(0,0,0), "delay", startDelay, "onupdatetarget", pivot.gameObject, "onupdate", "ScaleTo", "easetype", iTween.EaseType.easeOutCirc));
  				}
  			}
  		}

		return animatedBlocks.ToArray();


	}

	public void animateBlocksRecycle(float startDelay) {
		StartCoroutine(delayAnimateBlocksRecycle(startDelay));
	}

	/// <summary>
	/// Gestures end and input locks 0.2 seconds before the blocks shrink. startDelay below 0.2
	/// makes the first wait zero.
	/// </summary>
	IEnumerator delayAnimateBlocksRecycle(float startDelay) {
      yield return new WaitForSeconds(startDelay-0.2f);
      endAllGestures();
     InputDisabled = true;

      yield return new WaitForSeconds(0.2f);

      for (int i = 0; i < grid.GetLength(0); i++) {
  		for (int j = 0; j < grid.GetLength(1); j++) {
  			Block gridBlock = grid[i,j].getCurrentBlock(false);

  			if (gridBlock != null && gridBlock.getCharacter() != -1) {
  				if (gridBlock.isStunned()) {
  					gridBlock.gameObject.SendMessage("unStun");
  				}
		            Transform pivot = gridBlock.transform.FindChild("Pivot");

				// The block is recycled only when its shrink ends, through RecycleBlock.
				iTween.ValueTo(pivot.gameObject, iTween.Hash("time", 0.5f, "from", new Vector3(1,1,1), "to", new Vector3(0,0,0), "onupdatetarget", pivot.gameObject, "onupdate", "ScaleTo", "oncomplete", "RecycleBlock", "oncompletetarget", this.gameObject, "oncompleteparams", gridBlock.gameObject, "easetype", iTween.EaseType.easeOutCirc));
  			} else if (gridBlock != null && gridBlock.getCharacter() == -1 ) {
  				RecycleBlock(gridBlock.gameObject);
  			}

  		}
  		}

	}

  /// <summary>
  /// Recycling waits until the end of the frame so the callback that asked for it finishes first.
  /// </summary>
  IEnumerator RecycleBlockDelay(GameObject block) {
    yield return new WaitForEndOfFrame();
    block.Recycle();
  }

	void RecycleBlock(GameObject block) {
    StartCoroutine(RecycleBlockDelay(block));
	}

	IEnumerator delaySendMessage(GameObject obj, string message, float delay ) {
    yield return new WaitForSeconds(delay);
    obj.SendMessage(message);
	}

	public void animateBlocksIn(float startDelay) {

    // The tutorial shows only a 4-column window inside rows 2 to height-3. Other blocks are
    // blanked to character -1.
    int colStart = 0;
    if ( GameData.StartTutorial ) {
      colStart = grid.GetLength(1) == 6 ? 1 : 2;
    }
    int colEnd = grid.GetLength(1);
    if ( GameData.StartTutorial ) {
      colEnd = colStart+4;
    }
    int rowStart = 0;
    if ( GameData.StartTutorial ) {
      rowStart = 2;
    }
    int rowEnd = grid.GetLength(0);
    if ( GameData.StartTutorial ) {
      rowEnd = grid.GetLength(0) - 2;
    }

		for (int i = 0; i < grid.GetLength(0); i++) {

      int currentGroupIndex = i < grid.GetLength(0)/2 ? 0 : 1;
			if (i < 4 || i >= grid.GetLength(0)-4) {
				for (int j = 0; j < grid.GetLength(1); j++) {
          if (j < colStart || j >= colEnd || i < rowStart || i >= rowEnd ) {
            grid[i,j].getCurrentBlock(false).setCharacter(-1);
            continue;
          }

          // Rows nearer each player's wall animate first, 0.2 seconds apart, after a 1-second
          // base.
          float delay = i < grid.GetLength(0)/2 ? i * 0.2f + 1f : (grid.GetLength(0)-1-i) * 0.2f + 1f;

          //block might be null ??
          if (grid[i,j].getCurrentBlock(false) != null) {

            Transform thisBlockPivot = grid[i,j].getCurrentBlock(false).transform.FindChild("Pivot");
	          iTween.ValueTo(thisBlockPivot.gameObject, iTween.Hash("time", 1f, "from", new Vector3(0,0,0), "to", new Vector3(1,1,1), "delay", delay + startDelay, "onupdatetarget", thisBlockPivot.gameObject, "onupdate", "ScaleTo", "easetype", iTween.EaseType.easeOutBack));

          }
				}
			}


		}

	}


  public void animateRemainingBlocksIn(bool enableInputOnComplete = true) {

    int colStart = 0;
    if ( GameData.StartTutorial ) {
      colStart = grid.GetLength(1) == 6 ? 1 : 2;
    }
    int colEnd = grid.GetLength(1);
    if ( GameData.StartTutorial ) {
      colEnd = colStart+4;
    }
    int rowStart = 0;
    if ( GameData.StartTutorial ) {
      rowStart = 2;
    }
    int rowEnd = grid.GetLength(0);
    if ( GameData.StartTutorial ) {
      rowEnd = grid.GetLength(0) - 2;
    }

    for (int i = 0; i < grid.GetLength(0); i++) {

      int currentGroupIndex = i < grid.GetLength(0)/2 ? 0 : 1;
      if (i < 4 || i >= grid.GetLength(0)-4) {
        for (int j = 0; j < grid.GetLength(1); j++) {

          float delay = i < grid.GetLength(0)/2 ? i * 0.2f : (grid.GetLength(0)-1-i) * 0.2f;

          //block might be null ??
          if (grid[i,j].getCurrentBlock(false) != null && grid[i,j].getCurrentBlock(false).getCharacter() > -1 ) {

            Transform thisBlockPivot = grid[i,j].getCurrentBlock(false).transform.FindChild("Pivot");
            // Blocks that already have a tween are left alone, so their running intro is not
            // restarted.
            if (iTween.Count(thisBlockPivot.gameObject) == 0) {
            iTween.ValueTo(thisBlockPivot.gameObject, iTween.Hash("time", 1f, "from", new Vector3(0,0,0), "to", new Vector3(1,1,1), "delay", delay, "onupdatetarget", thisBlockPivot.gameObject, "onupdate", "ScaleTo", "easetype", iTween.EaseType.easeOutBack));
            }
          }
        }
      }


    }

    if (enableInputOnComplete) {
      StartCoroutine(EnableInput(1f));
    }
  }

  IEnumerator EnableInput(float delay) {
    yield return new WaitForSeconds(delay);
    InputDisabled = false;
  }


	void animateTutorialBlocksIn2(float startDelay) {

    int colStart = 0;
    int colEnd = grid.GetLength(1);
    int rowStart = 2;
    int rowEnd = grid.GetLength(0) - 2;
		for (int i = 0; i < grid.GetLength(0); i++) {
      int currentGroupIndex = i < grid.GetLength(0)/2 ? 0 : 1;
			if (i < 4 || i >= grid.GetLength(0)-4) {
				for (int j = 0; j < grid.GetLength(1); j++) {
          // Only hidden tutorial blocks inside rows 2 to height-3 are brought back.
          if (i < rowStart || i >= rowEnd || grid[i,j].getCurrentBlock(false) == null || grid[i,j].getCurrentBlock(false).getCharacter() != -1) {
            continue;
          }

          grid[i,j].getCurrentBlock(false).restoreCharacter();
          float delay = i < grid.GetLength(0)/2 ? i * 0.2f : (grid.GetLength(0)-1-i) * 0.2f;

          //block might be null ??
          if (grid[i,j].getCurrentBlock(false) != null) {

            Transform thisBlockPivot = grid[i,j].getCurrentBlock(false).transform.FindChild("Pivot");
			        iTween.ValueTo(thisBlockPivot.gameObject, iTween.Hash("time", 1f, "from", new Vector3(0,0,0), "to", new Vector3(1,1,1), "delay", delay + startDelay, "onupdatetarget", thisBlockPivot.gameObject, "onupdate", "ScaleTo", "easetype", iTween.EaseType.easeOutBack));

          }
				}
			}


		}
	}

	void animateAllTutorialBlocksIn(float startDelay) {
		for (int i = 0; i < grid.GetLength(0); i++) {

			int currentGroupIndex = i < grid.GetLength(0)/2 ? 0 : 1;
			if (i < 4 || i >= grid.GetLength(0)-4) {
				for (int j = 0; j < grid.GetLength(1); j++) {

          //block might be null ??
          if (grid[i,j].getCurrentBlock(false) != null) {

            if (grid[i,j].getCurrentBlock(false).getCharacter() == -1) {
              grid[i,j].getCurrentBlock(false).restoreCharacter();
            }

            float delay = i < grid.GetLength(0)/2 ? i * 0.2f : (grid.GetLength(0)-1-i) * 0.2f;
            Transform thisBlockPivot = grid[i,j].getCurrentBlock(false).transform.FindChild("Pivot");
            iTween.ValueTo(thisBlockPivot.gameObject, iTween.Hash("time", 1f, "from", new Vector3(0,0,0), "to", new Vector3(1,1,1), "delay", delay + startDelay, "onupdatetarget", thisBlockPivot.gameObject, "onupdate", "ScaleTo", "easetype", iTween.EaseType.easeOutBack));

          }
				}
			}

		}

	}  //end animateblocksin


	//update the whole grid to have correct current block comparisons and dimensions
  public void updateAllSlots () {
	  	players[0].numBlocks = 0;
	  	players[0].numGroupBlocks = 0;
	  	players[1].numBlocks = 0;
	  	players[1].numGroupBlocks = 0;

	    for (int i = 0; i < grid.GetLength(0); i++) {
	      for (int j = 0; j < grid.GetLength(1); j++) {
	          Block thisBlock = grid[i,j].getCurrentBlock();
	          if (thisBlock != null) {
		          	players[thisBlock.getPlayer()].numBlocks++;
	          }
	          // A 1x1 block is never a group, so its cell is cleared.
	          if (thisBlock == null || thisBlock.getSize() == new Vector2(1, 1)) {
	            groupGrid[i,j] = null;
	          } else {
	            int x = Mathf.RoundToInt(thisBlock.transform.localPosition.x);
	            int y = Mathf.Abs(Mathf.RoundToInt(thisBlock.transform.localPosition.y));
	            // Only the cell at the block's own position is the group's top left. Other cells
	            // copy from groupGrid[y,x], which row-major order has already filled because y<=i
	            // and x<=j.
	            if (x == j && y == i) {
	              groupGrid[i,j] = new Group(x,y, thisBlock.getCharacter(), (int)thisBlock.getSize().x, (int)thisBlock.getSize().y);
	              // The CPU is told about each of its (player 0) groups.
	              if (CPUisActive() && thisBlock.getPlayer() == 0) {
	                CPU.AddBreakableGroup(j, i);
	              }
                  if (GameData.StartTutorial) {
                    SendMessage("PlayerMadeGroup", thisBlock);
                  }
		              players[thisBlock.getPlayer()].numGroupBlocks += (groupGrid[i,j].w * groupGrid[i,j].h);
	            } else {
	              groupGrid[i,j] = groupGrid[y,x];
	            }
	          }

	      }
	    }
	    updateLowest();

	    if (mode == "survival" && !gameOver) {
	    	// Survival panic level per column: 2 if row 1 is filled, 1 if only row 2 is filled,
	    	// otherwise 0.
	    	for (int i = 0; i < grid.GetLength(1); i++) {
	    		if (grid[1,i].getCurrentBlock() != null) {
			    	SendMessage("setColumnPanic", new IntVector2(i,2));
			    } else if (grid[2,i].getCurrentBlock() != null) {
			    	SendMessage("setColumnPanic", new IntVector2(i,1));
			    } else {
			    	SendMessage("setColumnPanic", new IntVector2(i,0));
		    	}
	    	}
	    }

	    lastUpdate = Time.time;

	}

    //update info pertaining to the edge of the block conglomerations
	public void updateLowest(bool updateOverlap = true) {
	    for (int j = 0; j < grid.GetLength(1); j++) {

	      int increment = 1;
	      int i = 0;
	      if (mode == "survival") {
		    players[0].lowestOpening[j] = -20;
	      } else {
		      players[0].lowestOpening[j] = i;
		      while (grid[i,j].getCurrentBlock(updateOverlap) != null) {
		        i+= increment;
		        players[0].lowestOpening[j] = i;

		      }
	      }
	      increment = -1;
	      i = grid.GetLength(0) - 1;
	      players[1].lowestOpening[j] = i;
	      while (grid[i,j].getCurrentBlock(updateOverlap) != null) {
	        i+= increment;
	        players[1].lowestOpening[j] = i;
	        // In survival a full column would go below row 0. The loop stops at -1, which stays as
	        // the opening.
	        if (mode == "survival" && i == -1) {
	          break;
	        }
	      }
	    }
	}

  IEnumerator showUnlockedCharacter(float delay) {
    yield return new WaitForSeconds(delay);


    GameObject unlockRoot = UnityEngine.Object.Instantiate(Resources.Load ("GameObjects/new character unlock", typeof(GameObject))) as GameObject;
    unlockRoot.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -2.5f);
    if (winner == 0) {
      unlockRoot.transform.eulerAngles = new Vector3(0f, 0f, -180f);
    }
    NewCharacterUnlock newCharUnlock = unlockRoot.GetComponent<NewCharacterUnlock>();
    newCharUnlock.Initialize(characterToUnlock);

    string ourCharacters = PlayerPrefs.GetString("our characters", "basic,icecream,ice,fire");
    ourCharacters += ","+characterToUnlock;

    PlayerPrefs.SetString("our characters", ourCharacters);
    string[] ourCharsArr = ourCharacters.Split(',');
    GameData.ourCharacters = ourCharsArr;
  }

	public void openMenu(float delay, float time, bool activateCover = true) {

		menu.openMenu(delay, time, activateCover);
	}

	public void openMenuNow() {
		menu.openMenu(0, 1, true);
	}

  public void closeMenu() {
    menu.closeMenu();
  }

	void updateScore() {
		versusBar.SendMessage("updateScore", new Vector2(players[0].numBlocks, players[1].numBlocks));
	}

  public void startGame () {
    Debug.Log ("CPU difficulty " + GameData.CPUdifficulty);
		Camera.main.transform.GetComponent<cameraShake>().enabled = true;
		if (!GameData.StartTutorial) {
			if (PlayerPrefs.GetInt("music") == 1) {
        versusBar.startMusic();
      }
		}
    string playerConfiguration = GameData.CPUplayer ? "single player" : "two player";

    string mode="";
    if (GameData.CPUplayer && GameData.gameMode == GameMode.Arcade) {
      mode = "match "+this.mode;
    } else if (!GameData.CPUplayer) {
      if (GameData.gameMode == GameMode.Arcade && GameData.boardMode == "versus") {
        mode = "volley";
      } else if (GameData.gameMode == GameMode.Arcade && GameData.boardMode == "columns") {
        mode = "columns";
      }
    }

    if (GameData.gameMode == GameMode.Arcade) {
      Debug.Log(GameManager.manager.arcade.getRound());
    } else {
      Analytics.CustomEvent("start game", new Dictionary<string, object> {
            { "players", playerConfiguration },
            { "mode", GameData.gameMode },
    		    { "board mode", GameData.boardMode }
        });
    }

    InputDisabled = false;

    gameOver = false;
    if (GameData.CPUplayer) {
      CPU.enabled = true;
    }

    setAllBlocksAsleep(false);

    timeSinceGameStart = 0;
}

	public void startGameOver(int loserIn){
    StartCoroutine(triggerGameOver(loserIn));
	}

  /// <summary>
  /// Waits one frame, then locks input and stops the CPU before anything changes state.
  /// </summary>
  IEnumerator triggerGameOver(int loserIn){
    yield return new WaitForEndOfFrame();

    //lots of potential issues with start order of the different functions
    InputDisabled = true;
    if (CPUisActive()) {
      CPU.enabled = false;
    }

    endAllGestures();

    int loser;
    if (loserIn != -1) {
      loser = loserIn;
    } else {
      // With no loser given, the player with more blocks loses; a tie counts player 1 as the
      // loser.
      loser = players[0].numBlocks > players[1].numBlocks ? 0 : 1;
    }

		gameOver = true;
    this.winner = loser == 0 ? 1 : 0;

    // Player 1 beating the CPU counts as a human win.
    if (winner == 1 && GameData.CPUplayer) {
      int CPULevel = Mathf.RoundToInt(GameData.CPUdifficulty);
      if (CPULevel > PlayerPrefs.GetInt("highest cpu level versus", 0)) {
        PlayerPrefs.SetInt("highest cpu level versus", CPULevel);
      }

      StartCoroutine(takeScreenshot());
      // Needs CPU difficulty of 12 or above; the check is against 11.9 so float rounding still
      // counts.
      if (GameData.CPUdifficulty > 11.9f) {
        Trollpants.CloudOnce.Achievements.BeatX.Unlock();
      }
      if (mode == "columns") {
        // Increment is passed the current progress plus 20, so each columns win adds 20.
        Trollpants.CloudOnce.Achievements.Strategist.Increment(Trollpants.CloudOnce.Achievements.Strategist.Progress + 20d);
        if (GameData.StartColumnsTutorial) {
          GameData.StartColumnsTutorial = false;
          PlayerPrefs.SetInt("playedColumnsTutorial", 1);
        }
      }
    }

    if (!GameData.CPUplayer && mode == "columns") {
      Trollpants.CloudOnce.Achievements.Strategist.Increment(Trollpants.CloudOnce.Achievements.Strategist.Progress + 20d);
      if (GameData.StartColumnsTutorial) {
        GameData.StartColumnsTutorial = false;
        PlayerPrefs.SetInt("playedColumnsTutorial", 1);
      }
    }

    Camera.main.GetComponent<cameraShake>().Shake(0.8f);
    Transform floor = GameObject.Find("floor"+loser).transform;

	if (GameData.gameMode == GameMode.Arcade) {
	    GameManager.manager.arcade.gameOver(loser, timeSinceGameStart);

	} else {
		// A tutorial that had the CPU playing records the CPU as player with difficulty 1 for what
		// comes next.
		if (GameData.StartTutorial && tutorial != null && tutorial.cpuOn) {
			GameData.CPUplayer = true;
      GameData.CPUdifficulty = 1f;
    }
    if (lookingToUnlockCharacter && (!GameData.CPUplayer || (GameData.CPUplayer && (winner == 1)))) {
      StartCoroutine(showUnlockedCharacter(1.5f));
      menu.SendMessage("hidePauseButtons");
		} else {
      openMenu(1.5f, 1);
		}

		if (GameData.StartTutorial && tutorial != null) {

          SendMessage("endTutorial");


		} else {
			PlayerPrefs.SetInt("num matches", PlayerPrefs.GetInt("num matches")+1);
			if (PlayerPrefs.GetInt("num matches") >= 35) {
				Trollpants.CloudOnce.Achievements.SeriousContender.Unlock();
			}
		}
	}


		GameObject[] Blocks = GameObject.FindGameObjectsWithTag("Block");

    // inc is +1 when player 0 loses and -1 when player 1 loses. It sets the push direction and
    // which side the text goes to.
    int inc = loser == 0 ? 1 : -1;
    int countloserblocks = 0;
   	foreach (Transform blck in BlocksRoot) {

    //unlit state
      if ((blck.gameObject.layer == LayerMask.NameToLayer("BlockP"+loser) || blck.gameObject.layer == LayerMask.NameToLayer("BlockP"+loser+"Transition")) && blck.gameObject.name != "floor"+loser) {

          //unlock walls to let loser blocks fall outright
      	  Transform thisBlock = blck;
		  thisBlock.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		  thisBlock.GetComponent<Rigidbody2D>().isKinematic = false;
          thisBlock.GetComponent<Collider2D>().isTrigger = false;
          thisBlock.GetComponent<Rigidbody2D>().fixedAngle = false;
          thisBlock.GetComponent<Rigidbody2D>().gravityScale = 1;

          Vector3 pos = thisBlock.transform.localPosition;
          pos.z = -0.7f;
          thisBlock.localPosition = pos;

		  Rigidbody2D body = thisBlock.GetComponent<Rigidbody2D>();
		  Vector2 push = new Vector2(0, -200*inc);
          body.AddForceAtPosition(push, new Vector2(floor.position.x, floor.position.y));
				countloserblocks++;
      // lit state, same for both players
      } else {
      	  Transform thisBlock = blck;
		  thisBlock.GetComponent<Rigidbody2D>().isKinematic = true;
          thisBlock.GetComponent<Collider2D>().isTrigger = false;
      }
      // Every block ends on the loser's layer.
      blck.gameObject.layer = LayerMask.NameToLayer("BlockP"+loser);

    }
  	Vector3 moveBlocks = BlocksRoot.transform.localPosition;
	moveBlocks.z = -0.92f;
	BlocksRoot.transform.localPosition = moveBlocks;
	explosionAudio.Play();

	if (GameData.gameMode != GameMode.Arcade) {
		// The text sits 5 units from the centre on mobile and 6 otherwise.
		float winloseTextOffset = PlayerPrefs.GetInt("mobileMode", 0) == 1 ? 5 : 6;

    GameObject.Find("winloseRoot").transform.localPosition = new Vector3(0, -1.45f, -2f);

	  //set winner and loser text flying in
	  //move text towards winner
	  GameObject winText = GameObject.Find("WinText");
	  winText.transform.localScale = new Vector3(0, 0, 0);
	  winText.transform.localPosition = new Vector3( 0, -winloseTextOffset* inc, -1);
	  iTween.ScaleTo(winText, iTween.Hash("time", 0.5f, "delay", 0.5f, "scale", new Vector3(1,1,1), "easetype", iTween.EaseType.easeOutBack));
	  winText.GetComponentInChildren<Animator>().SetTrigger("Win");

	  //move text towards loser
	  GameObject loseText = GameObject.Find("LoseText");
	  loseText.transform.localScale = new Vector3(0, 0, 0);
	  loseText.transform.localPosition = new Vector3( 0, winloseTextOffset * inc, -1);
	  iTween.ScaleTo(loseText, iTween.Hash("time", 0.5f, "delay", 0.5f, "scale", new Vector3(1,1,1), "easetype", iTween.EaseType.easeOutBack));
	  loseText.GetComponentInChildren<Animator>().SetTrigger("Lose");

	  //flip text in right direction for player
	  if (loseText.transform.localPosition.y < winText.transform.localPosition.y) {
	  	winText.transform.localEulerAngles = new Vector3(0,0,180);
		if (GameData.CPUplayer) {
			winText.gameObject.SetActive(false);

		}
	  } else {
	   	loseText.transform.localEulerAngles = new Vector3(0,0,180);
	   	if (GameData.CPUplayer) {
	   		loseText.gameObject.SetActive(false);
	   	}
	  }
	}
    if (versusBar.isBossMusic()) {
      GameData.randomizeBossBGM();
    } else {
      GameData.randomizeBGM();
    }

    // Recording continues for 2 seconds so the finish is captured.
    yield return new WaitForSeconds(2f);

    if (PlayerPrefs.GetInt("video sharing",0)==1 && UnityEngine.iOS.ReplayKit.isRecording) {
      UnityEngine.iOS.ReplayKit.StopRecording();
    }
  }


	IEnumerator takeScreenshot() {
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForEndOfFrame();

    Screenshot.Instance.takeNow();
    Screenshot.Instance.saveAsFile();
	}



	/// <summary>
	/// Returns every 2x2 window whose four cells hold blocks of one colour owned by one player.
	/// Windows can overlap, so a 2x3 run of one colour yields two entries. Cells with character -1
	/// never start a group.
	/// </summary>
	Group[] find2x2Groups() {
	    List<Group> groups = new List<Group>();
	    for (int y = 0; y < grid.GetLength(0)-1; y++) {
	      for (int x = 0; x < grid.GetLength(1)-1; x++) {
	        if (grid[y,x].getCurrentBlock() != null && grid[y+1,x].getCurrentBlock() != null && grid[y,x+1].getCurrentBlock() != null && grid[y+1,x+1].getCurrentBlock() != null && grid[y,x].getCurrentBlock(false).character != -1) {

	          int thisCharType = grid[y,x].getCurrentBlock(false).character;
	           int thisPlayerIndex = grid[y,x].getCurrentBlock(false).player;
	          if (thisCharType != -1 &&
	            grid[y+1,x].getCurrentBlock(false).getCharacter() == thisCharType &&
	            grid[y,x+1].getCurrentBlock(false).getCharacter() == thisCharType &&
	            grid[y+1,x+1].getCurrentBlock(false).getCharacter() == thisCharType &&
	            grid[y+1,x].getCurrentBlock(false).getPlayer() == thisPlayerIndex &&
	            grid[y,x+1].getCurrentBlock(false).getPlayer() == thisPlayerIndex &&
	            grid[y+1,x+1].getCurrentBlock(false).getPlayer() == thisPlayerIndex )
	          {
	            groups.Add(new Group(x,y,grid[y,x].getCurrentBlock().getCharacter()));
	           }
	         }
	      }
	    }
	    return groups.ToArray();
	}

    //any time groups are detected, make sure to scatter them
	public void scatterGroups(Group[] groups = null) {

    //If no group list is passed, call find2x2Groups to get one
    if (groups == null) {
      groups = find2x2Groups();
    }


    //iterate over groups and move them (scatter them)
    for (int i = 0; i < groups.Length; i++) {
      // Player 0 scatters into rows 0 to 2 and player 1 into rows height-4 to height-2. The
      // integer Random.Range excludes its max, so the top row of the range is never chosen.
      int scatterRowEnd = grid[groups[i].tlY, groups[i].tlX].getCurrentBlock().player == 0 ? 3 : grid.GetLength(0)-1;
      // The column max is exclusive as well, so scattered blocks never land in the last column.
      switchBlocks(groups[i].tlX, groups[i].tlY, UnityEngine.Random.Range(0, grid.GetLength(1)-1), UnityEngine.Random.Range(scatterRowEnd-3, scatterRowEnd));
      switchBlocks(groups[i].tlX+1, groups[i].tlY, UnityEngine.Random.Range(0, grid.GetLength(1)-1), UnityEngine.Random.Range(scatterRowEnd-3, scatterRowEnd));

      //switch blocks on the grid up or down by 3
      switchBlocks(groups[i].tlX, groups[i].tlY+1, UnityEngine.Random.Range(0, grid.GetLength(1)-1), UnityEngine.Random.Range(scatterRowEnd-3, scatterRowEnd));
	    switchBlocks(groups[i].tlX+1, groups[i].tlY+1, UnityEngine.Random.Range(0, grid.GetLength(1)-1), UnityEngine.Random.Range(scatterRowEnd-3, scatterRowEnd));
    }

    //auto check for group creation
	    if (groups.Length > 0) {
	    	groups = find2x2Groups();
		    if (groups.Length > 0) {
		      Debug.Log("calling scatter groups recursively");
		      scatterGroups(groups);
		    }
		}
	}

	/// <summary>
	/// Three cases. All four cells are ungrouped: a new 2x2 is made. Some are grouped: merging with
	/// that group is tried. The top left is already a group's corner: merging with a same-colour
	/// neighbour on any side is tried.
	/// </summary>
	public void checkGroups() {
	    Group[] groups = find2x2Groups();
	    //if there was a group found and
	    for (int i = 0; i < groups.Length; i++) {
	      int X = groups[i].tlX;
	      int Y = groups[i].tlY;
	      // The top-left block keeps the group and becomes its 2x2 body. The other three go back
	      // to the pool, so the group must be written into groupGrid before they leave.
	      if (groupGrid[Y,X] ==  null && groupGrid[Y+1,X] == null && groupGrid[Y,X+1] == null && groupGrid[Y+1,X+1] == null) {
	        //This is a new 2x2 group, because the block at the same location has no group applied to it
	          //make group
	          bool first = true;
		          for (int k = 0; k < groups[i].h; k++) {
		            for (int m = 0; m < groups[i].w; m++) {
		              groupGrid[Y+k,X+m] = groups[i];
		              if (!first) {
		                grid[Y+k,X+m].getCurrentBlock(false).sendToPool();
		              }
		              first = false;
		            }
		          }

		          grid[Y,X].getCurrentBlock(false).makeTopLeft(2, 2);
		          // Rebuilds groupGrid and the counts so the next group in the list sees this one.
		          updateAllSlots();
	      } else if (groupGrid[Y,X] ==  null || groupGrid[Y+1,X] == null || groupGrid[Y,X+1] == null || groupGrid[Y+1,X+1] == null) {
	        //This is a group that might overlap an existing group, because at least one of the blocks has an existing group
	        Group overlappingGroup = null;
	        for (int k = 0; k < groups[i].h; k++) {
	          for (int m = 0; m < groups[i].w; m++) {
	            if (groupGrid[Y+k,X+m] != null) {
	              overlappingGroup = groupGrid[Y+k,X+m];
	            }
	          }
	        }
	        if (overlappingGroup != null) {
	          tryMergeGroups(groups[i], overlappingGroup);
	        }
	      }

	      //This is a group that might overlap a smaller group which has touched it on its right or bottom face. Check that groupGrid[Y,X] refers to its top left
	      if (groupGrid[Y,X] != null && groupGrid[Y,X].tlX == X && groupGrid[Y,X].tlY == Y) {
	        Group overlappingGroup = null;
	        int originalWidth = groupGrid[Y,X].w;
	        int originalHeight = groupGrid[Y,X].h;
	        //only need to check the four sides of the group for a potentially overlapping group
	        if (Y > 0 && groupGrid[Y-1,X] != null && groupGrid[Y-1,X].character == groups[i].character) {
	          overlappingGroup = groupGrid[Y-1,X];
	        } else if (X > 0 && groupGrid[Y,X-1] != null && groupGrid[Y,X-1].character == groups[i].character) {
	          overlappingGroup = groupGrid[Y,X-1];
	        } else if (X+originalWidth < groupGrid.GetLength(1) && groupGrid[Y,X+originalWidth] != null && groupGrid[Y,X+originalWidth].character == groups[i].character) {
	          overlappingGroup = groupGrid[Y,X+originalWidth];
	        } else if (Y+originalHeight < groupGrid.GetLength(0) && groupGrid[Y+originalHeight,X] != null && groupGrid[Y+originalHeight,X].character == groups[i].character) {
	          overlappingGroup = groupGrid[Y+originalHeight,X];
	        }

	        if (overlappingGroup != null) {
	          tryMergeGroups(groups[i], overlappingGroup);
	        }
	      }

	    }
	}

    //function to try to merge two groups together
	void tryMergeGroups(Group thisGroup, Group overlappingGroup) {
	    // The merged group is the bounding box of both groups.
	    int newTlX = thisGroup.tlX < overlappingGroup.tlX ? thisGroup.tlX : overlappingGroup.tlX;
	    int newTlY = thisGroup.tlY < overlappingGroup.tlY ? thisGroup.tlY : overlappingGroup.tlY;
	    int newBrX = thisGroup.tlX + thisGroup.w - 1 > overlappingGroup.tlX + overlappingGroup.w - 1 ? thisGroup.tlX+thisGroup.w - 1 : overlappingGroup.tlX + overlappingGroup.w - 1;
	    int newBrY = thisGroup.tlY + thisGroup.h - 1 > overlappingGroup.tlY + overlappingGroup.h - 1 ? thisGroup.tlY+thisGroup.h - 1: overlappingGroup.tlY + overlappingGroup.h - 1;

      //determine if the overlap between the groups is a rectangle, without any other types blocks in it, Then merge thes groups
	    bool wouldMerge = true;
	    // The colour and owner come from the overlapping group's top-left block, and every cell in
	    // the box must match them.
	    int thisCharType = overlappingGroup.character;
	    int thisPlayerIndex = grid[overlappingGroup.tlY,overlappingGroup.tlX].getCurrentBlock().getPlayer();

	    for (int i = newTlY; i <= newBrY; i++) {
	      for (int j = newTlX; j <= newBrX; j++) {
	        // The merge is refused if any cell is empty, a different colour or owner, or belongs
	        // to a group that extends outside the box. Merging never splits an existing group.
	        if (grid[i,j].getCurrentBlock() == null || grid[i,j].getCurrentBlock().getCharacter() != thisCharType ||
	          grid[i,j].getCurrentBlock().getPlayer() != thisPlayerIndex ||
	          (groupGrid[i,j] != null && (groupGrid[i,j].tlX+(groupGrid[i,j].w-1) > newBrX || (groupGrid[i,j]!=null && groupGrid[i,j].tlX < newTlX) || (groupGrid[i,j]!=null && groupGrid[i,j].tlY < newTlY) || (groupGrid[i,j]!=null && groupGrid[i,j].tlY+(groupGrid[i,j].h-1) > newBrY)))) {
	          wouldMerge = false;
	        }
	      }
	    }

	    if (wouldMerge) {
	      Group mergedGroup = new Group(newTlX, newTlY, thisCharType, newBrX-newTlX+1, newBrY-newTlY+1);
	      bool first = true;
	      // Every block in the box goes back to the pool, and one fresh block is spawned at the
	      // new top left to stand for the whole group.
	      for (int i = newTlY; i <= newBrY; i++){
	        for (int j = newTlX; j <= newBrX; j++) {
	          groupGrid[i,j] = mergedGroup;
		      if (grid[i,j].getCurrentBlock() != null) {
	            grid[i,j].getCurrentBlock().sendToPool();
		      }
	          first = false;
	        }
	      }

	      //create a new block in pool and return it to game, at the new top left to match the group grid size
				Block newTopLeftBlock = BlockPrefab.Spawn().GetComponent<Block>();

	      newTopLeftBlock.returnToBoard(newTlX, newTlY, thisPlayerIndex);
	      // This reads the slot right after returnToBoard, so the spawned block must already be
	      // the block at that slot.
	      grid[newTlY,newTlX].getCurrentBlock().setCharacter(thisCharType);
	      grid[newTlY,newTlX].getCurrentBlock().makeTopLeft(mergedGroup.w, mergedGroup.h);
	      //check groups should now run permanently and in a loop
	      checkGroups();

			// Needs a merged group at least 6 by 6 in both directions.
			if (mergedGroup.w >= 6 && mergedGroup.h >= 6) {
				Trollpants.CloudOnce.Achievements.BigBigBlock.Unlock();
			}
	    }
	}

  /// <summary>
  /// Waits until the end of the frame, then stuns this player's unstunned blocks in the 3x3 ring
  /// around (xIn,yIn), clipped to the board. The centre is skipped.
  /// </summary>
  public IEnumerator stunSurroundingBlocks(int xIn, int yIn, int playerIn, int groupSize){
    yield return new WaitForEndOfFrame();

    for(int y = yIn-1; y < yIn+2; y++){
        if (y >= 0 && y < grid.GetLength(0)) {
            for(int x = xIn-1; x < xIn+2; x++) {
                if (x >= 0 && x < grid.GetLength(1)) {

	                if(y == yIn && x == xIn) {
	                  //do nothing, it's the exploded block
	                }else{
	                  if (grid[y,x].getCurrentBlock() != null && grid[y,x].getCurrentBlock().getPlayer() == playerIn && !grid[y,x].getCurrentBlock().isStunned()) {
                      StartCoroutine(stunBlock(playerIn, x, y, 0.1f, groupSize));
	                  }
	                }
              	}
            }
        }
    }

  }

  IEnumerator stunBlock(int player, int xIn, int yIn, float delay, int grpSize) {
    yield return new WaitForSeconds(delay);

    // No stun is applied once the game has ended during the delay.
    if (gameOver) {
      yield break;
    }

    for (int i = 0; i < players[player].blockGesture.Length; i++ ) {
      BlockDragGesture gesture = players[player].blockGesture[i];
      // A gesture touching the stunned block's row or column is cancelled. This covers more than
      // the exact cell.
      if (gesture.x == xIn || gesture.y == yIn || gesture.switchx == xIn || gesture.switchy == yIn) {

        gesture.forceCancelGesture();
      }
    }

    grid[yIn,xIn].getCurrentBlock().stun(grpSize);
  }

  IEnumerator delaySendGroup(int xIn, int yIn, float seconds, Block pusherBlock = null ) {
    yield return new WaitForSeconds(seconds);

    if (groupGrid[yIn,xIn] != null) {
      sendGroup(xIn, yIn, pusherBlock);
    }
  }

  /// <summary>
  /// Sends the group that holds (xIn,yIn) to the other side. Every run of the same player's blocks
  /// beyond it in its columns is set falling behind it. Nothing happens if the cell has no group or
  /// its top left has no block.
  /// </summary>
  public void sendGroup(int xIn, int yIn, Block pusherBlock = null) {
    // This function calls all of the setup/layout for a switched group
    // it doesn't affect the board (just breaks the group)

    Group thisGroup = groupGrid[yIn, xIn];
    if (thisGroup == null) {
      return;
	  }

	Block thisGroupBlock = grid[thisGroup.tlY, thisGroup.tlX].getCurrentBlock();

    if (thisGroupBlock == null) {
      return;
	  }

	int thisGroupPlayer = thisGroupBlock.getPlayer();

	int direction = thisGroupPlayer == 0 ? 1 : -1;
    // startY is the first row just past the group in its travel direction: below it for player 0
    // and above it for player 1.
    int startY = thisGroupPlayer == 0 ? thisGroup.tlY+thisGroup.h : thisGroup.tlY-1;

		if (mode == "survival") {
			GetComponent<SurvivalMode>().explodedGroup(thisGroup.w * thisGroup.h, thisGroupBlock);
		}

    if (mode == "versus") {

      // Particle origin at the group's centre, pulled in 0.05 from the edges.
      float originX = thisGroupBlock.transform.position.x + (thisGroupBlock.getSize().x-0.1f)*0.5f;
      float originY = thisGroupBlock.transform.position.y - (thisGroupBlock.getSize().y-0.1f)*0.5f;

      BlockParticleGroup newParticle = new BlockParticleGroup(new Vector3(originX, originY, -1.2f), thisGroupPlayer, Mathf.RoundToInt(thisGroupBlock.getSize().x*thisGroupBlock.getSize().y), spriteDictionary.charactercol[players[thisGroupPlayer].characterSet][thisGroupBlock.getCharacter()]);


      int blockCount = thisGroup.w * thisGroup.h;
      // Player 0 pushes the meter down by the block count and player 1 pushes it up.
      int playerDir = thisGroupPlayer == 0 ? -blockCount : blockCount;

      versusBar.hitSlider(playerDir, thisGroup);

      if (GameData.StartTutorial) {
        SendMessage("PlayerSentGroup", thisGroupBlock);
      }
    }

    if (pusherBlock != null) {
      thisGroupBlock.switchSides(pusherBlock.speed);
      thisGroupBlock.startForefrontBlock();
    } else {
      thisGroupBlock.switchSides(0);
      thisGroupBlock.startForefrontBlock();
    }

    //move all blocks downwards, setting them to logical ownership of the plauer we kicked off the group for
    for (int g = thisGroup.tlX; g < thisGroup.tlX + thisGroup.w; g++) {

      for (int k = 0; k < players[thisGroupPlayer].blockGesture.Length; k++) {
        // Swipes in the group's columns that reach past its travel edge are cancelled, since those
        // blocks are about to move. Player 1 only cancels coordinates that are set (not -1).
        if (players[thisGroupPlayer].blockGesture[k].x == g || players[thisGroupPlayer].blockGesture[k].switchx == g) {
        	if (thisGroupPlayer == 0 ) {
          		if (players[thisGroupPlayer].blockGesture[k].y >= thisGroup.tlY+thisGroup.h || players[thisGroupPlayer].blockGesture[k].switchy >= thisGroup.tlY+thisGroup.h ) {
            		players[thisGroupPlayer].blockGesture[k].forceCancelGesture();
            		continue;
          		}
        	} else if (thisGroupPlayer == 1) {
          		//in this case we won't cancel their switch destination if it is in the group somewheres
          		if (((players[thisGroupPlayer].blockGesture[k].y != -1) && players[thisGroupPlayer].blockGesture[k].y <= thisGroup.tlY) || ((players[thisGroupPlayer].blockGesture[k].switchy != -1) && players[thisGroupPlayer].blockGesture[k].switchy <= thisGroup.tlY )) {
            		players[thisGroupPlayer].blockGesture[k].forceCancelGesture();
          		}
        	}
        }
      }

      // The loop walks while cells hold this player's blocks, stepping by direction, so j runs
      // negative for player 1.
      for (int j = 0; startY + j >= 0 && grid[startY+j, g].getCurrentBlock(false) != null && grid[startY + j, g].getCurrentBlock(false).player == thisGroupPlayer; ) {

        //for those blocks that are part of a merged group add any height contributions more than 1 to be adjusted by j (in switchGroup)
        int thisBlockHeight = (int)grid[startY+j, g].getCurrentBlock(false).getSize().y;
        int thisBlockWidth = (int)grid[startY+j, g].getCurrentBlock(false).getSize().x;
        if (thisBlockHeight > 1) {
            Group mergedGroup = groupGrid[startY+j, g];
            // This is the gap between the sent group's edge and the merged group ahead, less 0.1.
            float switchHeight = thisGroupPlayer == 0 ? mergedGroup.tlY - (thisGroup.tlY + thisGroup.h - 0.1f) : (thisGroup.tlY - (mergedGroup.tlY+mergedGroup.h-0.1f));
            float time1, time2;
            // Solves (a/2)t^2 + v t - d = 0 for the time the sent group needs to reach the merged
            // group, which is then sent on at that moment. The smaller positive root is used. If
            // neither root is positive, time2 is used anyway.
            Mathfx.SolveQuadratic(Mathf.Abs(thisGroupBlock.acceleration/2), Mathf.Abs(thisGroupBlock.speed), -switchHeight, out time1, out time2);
            float delayTime;
            if (time1 > 0 && time2 > 0) {
              //choose lesser of two times
              if (time1 > time2) {
                delayTime = time2;
              } else {
                delayTime = time1;
              }
            } else if (time1 > 0) {
              delayTime = time1;
            } else {
              delayTime = time2;
            }


            StartCoroutine(delaySendGroup(g, startY+j, delayTime, thisGroupBlock));
            // The merged group carries everything beyond it once sent, so this column stops here.
            break;
        } else {

          if (j == 0) {
            //first in each row, sets the sprite to show it's the forefront of the group
            grid[startY+j, g].getCurrentBlock(false).startForefrontBlock();
          }

            if ((startY+j+direction) >= 0 && (startY+j+direction) < grid.GetLength(0) && grid[startY+j+direction, g].getCurrentBlock(false) != null) {
              //made into function
              grid[startY+j, g].getCurrentBlock(false).setFollower(grid[startY+j+direction, g].getCurrentBlock(false));
            }

				grid[startY+j, g].getCurrentBlock(false).fall();
				j += direction;
			}
		}//checking break group width column
	}

    	// The slots are rebuilt once, after all columns are set falling.
    	updateAllSlots();

}

  /// <summary>
  /// Breaks a group into w*h single blocks. The old top-left block is reused as cell (0,0) and the
  /// rest are spawned. Blocks whose column is not yet against the opening fall; the others are
  /// stunned in place. Returns true if the first column falls, or always when harmless.
  /// </summary>
  public bool breakGroup(Block groupBlock, int tlX, int tlY, int w, int h, int player, float speedIn, bool harmless = false) {

    //return two subsets of blocks from one group seperated at thisY
    //the first subset will be stunned in place, the second subset will fall
    Block[,] newGroup = new Block[w,h];
    Vector3 originalPos = groupBlock.transform.localPosition;

    bool falling = true;
    // The row on the group's leading edge: the bottom row for player 1 and the top row for
    // player 0.
    int leadingRow = player == 1 ? tlY+h-1 : tlY;


    //generate the array for character colors.
    //THIS IS WHERE RECYCLING HAPPENS
    int[] charColors = new int[w*h];

    //CHARACTER SET IS FIRST LOADED HERE
    int lowBound = (int)Mathf.Ceil(w*h*0.25f); //for an at least 2x3 group, character count range is [2, ... ,1 ],[4, ... ,2], [6, ... ,3], [9, ... ,4], etc.
										  //because count of seed colors remains 3 independent of player
	float leadWeight = 0.4f;
	float speedWeight = 0.6f;
	float balanceTime = 30f;

  // this is only done if the player hasn't reached 1.8 * the speed threshold
  // it determines the probability of additional blocks matching the exploded block
  // and the probability is determined by the player's accumulation of group blocks
  // so the faster a player plays in a shorter amount of time, the more matching
  // blocks the CPU will grant
	float maxSpeedAdvantage = 42;

	// Player 0 is mapped toward 42 and player 1 toward 22 (64-42), so each side's limit lies
	// toward the other side from the midpoint of 32.
	float limit = (player == 0) ? maxSpeedAdvantage : (64-maxSpeedAdvantage);
	bool pastHalfMeter = false;
	if (GameData.gameMode != GameMode.Survival) {
		// Balancing only applies to a player whose side of the versus meter is past the midpoint
		// of 32.
		pastHalfMeter = (player == 0 && versusBar.currentNum > 32f) || (player == 1 && versusBar.currentNum < 32f)  ? true : false; //true if across half of meter
	}
	float match = 0;
	// Balancing runs only in the first 30 seconds, only against a human opponent, and only when
	// the autoBalancing pref is on, which it is by default.
	if (PlayerPrefs.GetInt("autoBalancing", 1) == 1 && !CPUisActive() && timeSinceGameStart < balanceTime && pastHalfMeter) {
		// speedAdv falls from 1 at 2 seconds to 0 at 30 seconds.
		float speedAdv = Mathfx.map(timeSinceGameStart, 2, balanceTime, 1, 0);
		float blocksAdv = (player == 0) ? -players[0].numGroupBlocks : players[1].numGroupBlocks;
		float bangForBuck = Mathfx.map(versusBar.currentNum+blocksAdv, 32f, limit, 0, 1);
		// The weights are 0.6 for speed and 0.4 for meter lead. Each cell past lowBound takes the
		// group colour with the chance match.
		match = Mathf.Clamp01((speedAdv*speedWeight) + (bangForBuck*leadWeight));
	}

     //cycle through the array to assign character types
		 for (int n = 0; n < (w*h); n++) {
			 if (PlayerPrefs.GetInt("randomizeBlocks", 1) == 0) {
				 // With fixed colours on, each player walks blocksOrder with its own index and
				 // wraps to 0 at the end, so the sequence carries on across breaks.
				 charColors[n] = blocksOrder[blocksOrderPlayerIndex[player]];

				// At tutorial step 5, colour 3 is replaced by 1.
				if (GameData.StartTutorial && tutorial != null && tutorial.playerSteps[player] == 5 && charColors[n] == 3) {
					charColors[n] = 1;
				}

				 blocksOrderPlayerIndex[player]++;

				 if (blocksOrderPlayerIndex[player] >= blocksOrder.Length) {
					 blocksOrderPlayerIndex[player] = 0;
				 }
			 } else {
		 		// note - the lowBound of characters is seeded, while ohter characters are random,
		 		//increase the lowBound[i] value to defend for successive break chaining

        if (n < lowBound || (match > 0 && UnityEngine.Random.value <= match)) {
        	charColors[n] = groupBlock.getCharacter();
        } else {
          // Random colour from 0 to 3; the int max is exclusive.
          charColors[n] = UnityEngine.Random.Range(0, 4);
        }
		}
		 }

		 if (PlayerPrefs.GetInt("randomizeBlocks", 1) == 1) {
		// The shuffle scatters the seeded colours over the group. Fixed-order play skips it so the
		// sequence stays predictable.
		charColors.shuffle();
	}

    for (int i = 0, k = 0; i < h; i++) {
      for (int j = 0; j < w; j++) {

        if (j == 0 && i == 0) {
          groupBlock.resize(1,1);
          groupBlock.setCharacter(charColors[k]);
	  groupBlock.playParticleTrail(false);
          newGroup[j,i] = groupBlock;
        } else {
          Block newBlock = BlockPrefab.Spawn().GetComponent<Block>();
          // The y is negated because the board's local y runs downward as a negative value while
          // grid rows count up.
          newBlock.returnToBoard(originalPos.x+j, -originalPos.y+i, player);
          newBlock.setCharacter(charColors[k]);
          newGroup[j,i] = newBlock;
        }
        k++;
        // A block is marked as the front of its column only on the leading row, and only if that
        // row is not already the column's lowest opening.
        if (tlY+i == leadingRow && tlY + i != players[player].lowestOpening[tlX + j]) {
          newGroup[j,i].startForefrontBlock();
        }

      }
    }//matching for double loop of width and height

    GameObject smokePuffObj = CFX_SpawnSystem.GetNextObject(poofEffect, true); //POOF
    smokePuffObj.transform.position = new Vector3(groupBlock.transform.position.x+(w*0.5f), groupBlock.transform.position.y-(h*0.5f), groupBlock.transform.position.z-1);

    newGroup[0,0].playPoof();

    //make the fall direction upwards or downwards
    int fallDirection = player == 0 ? 1 : -1;

    //after seperating the group pieces, set their follower so that they move with the first block in the column they are dropping
    //when that block hits a surface in its column all the followers will be stunned and a new group should form
    for (int p = 0; p < w; p++) {

      // Columns already at the opening get no followers, because they stun in place.
      if (leadingRow == players[player].lowestOpening[tlX + p]) {
        continue;
      }

      for (int q = 0; q < h; q++) {

        //if under player 0 and if under player 1 then skip the first block which would be here because that's our starting point for setting up followers
        if ((player == 0 && q != h-1) || (player == 1 && q != 0)) {
          newGroup[p, q].setFollower(newGroup[p, q + fallDirection]);
        }
      }
    }

    //decide whether block will fall
    bool firstMatched = false;
    if (!harmless) {
      for (int a = 0; a < w; a++) {

        for (int b = 0; b < h; b++) {

          // The opening is read at the board column tlX+a, as in the tests above.
          if (leadingRow != players[player].lowestOpening[tlX + a]) {
            newGroup[a,b].setGroupSize(w*h);
            newGroup[a,b].continueFall(speedIn);
            if(a == 0) {
              firstMatched = true;
            }
          } else {
            newGroup[a,b].setGroupSize(w*h);
            newGroup[a,b].stun(w*h);

            //shake the camera when the blocks stun
            float shakeSize = mode == "survival" ? 0.1f : 0.15f;
            UnityEngine.Camera.main.GetComponent<cameraShake>().Shake(shakeSize);

            if (b==h-1) {
              // Once a stunned column is placed, its opening moves by the group height so later
              // breaks land on top of it.
              players[player].lowestOpening[tlX + a] += h*fallDirection;
            }
          }
        }
    	}
    } else {
      for (int a = 0; a < w; a++) {
        for (int b = 0; b < h; b++) {
          //allow falling, without triggering groups
          newGroup[a,b].setGroupSize(0);
          newGroup[a,b].continueFall(speedIn*0.5f);
          //this has to take place after continueFall to stop block from being stunned
          newGroup[a,b].falling = true;
          newGroup[a,b].switchingSides = false;
        }
      }
      firstMatched = true;
    }

    return firstMatched;



  }

  IEnumerator cameraFreeze(float delay) {
    yield return new WaitForSeconds(delay);
    // WaitForSeconds uses scaled time, so at a timeScale of 0.01 the 0.005-second wait lasts about
    // 0.5 seconds of real time, which gives a brief freeze.
    Time.timeScale = 0.01F;
    yield return new WaitForSeconds(0.005f);
    Time.timeScale = 1;
  }


    ///this function determines whether or not to conduct a big block groupbreak
  private void checkGroupToFall(Block blockIn) {
    // groupGrid is indexed by row then column, taken from the block's rounded local position.
    Group group = groupGrid[Mathf.Abs(Mathf.RoundToInt(blockIn.transform.localPosition.y)), Mathf.Abs(Mathf.RoundToInt(blockIn.transform.localPosition.x))];

    int direction = blockIn.player == 0 ? 1 : -1;

    //check if group not breaking
    bool groupContinueFall = false;//the contained blocks are already moving downwards

    //check if any block above group
    int thisAdjacentBlockCheckY = blockIn.player == 0 ? group.tlY - direction : group.tlY + group.h;
    if (blockIn.player == 0 && group.tlY==0 || blockIn.player == 1 && group.tlY + group.h >= grid.GetLength(0)) {

      //block will not fall, its at a wall
      groupContinueFall = true;
    }

    for (int i = group.tlX; i < group.tlX + group.w; i++) {
      if (grid[thisAdjacentBlockCheckY, i].getCurrentBlock() != null ) {
        groupContinueFall = true;

        //block above
        StartCoroutine(delaySendGroup(group.tlX, group.tlY, 0.2f, null));
        break;
      }
    }
      if (!groupContinueFall) {
        //iterate each column of group
        //start this column at the bottom, or the top depending on player
        int startY = blockIn.player == 0 ? group.tlY + group.h - 1 : group.tlY;
    //if these blocks aren't already going to be falling due to the group fall, check all of them
        for (int i = group.tlX; i < group.tlX + group.w; i++) {
          int k = 0;
          while ((grid[startY + k, i].getCurrentBlock(false) != null && grid[startY + k, i].getCurrentBlock(false).player == blockIn.player)) {

            int thisBlockHeight = (int)grid[startY + k, i].getCurrentBlock(false).getSize().y;
            // A tall block above the first step of the chain is a merged group. If it sticks out
            // past this group's columns, it is checked on its own and this column stops.
            if (thisBlockHeight > 1 && k > 0) {

              Block thisBlock = grid[startY+k, i].getCurrentBlock(false);

              //make sure to check groups that are also above this group when they aren't part of the same column
              //this group will already fall. this is a big merged group which overlaps the group that's already been checked
              //  need to cancel break here and check this block

              if (Mathf.RoundToInt(thisBlock.transform.localPosition.x) < group.tlX || Mathf.RoundToInt(thisBlock.transform.localPosition.x) + (int)thisBlock.getSize().x > group.tlX + group.w) {
                checkGroupToFall(thisBlock);
                break;
              }


              if (k == 0) {
                //first in each row, sets the sprite to show it's the forefront of the group
                grid[startY+k, i].getCurrentBlock(false).startForefrontBlock();
              }

              if (grid[startY + k + direction*thisBlockHeight, i].getCurrentBlock(false) != null) {
                //made into function
                grid[startY + k, i].getCurrentBlock(false).setFollower(grid[startY + k + direction*thisBlockHeight, i].getCurrentBlock(false));
              }


              //changed
              grid[startY + k, i].getCurrentBlock(false).fall();
      		  // The step skips the whole height of the merged block so the next read lands past
      		  // it.
      		  k += direction*thisBlockHeight;
            } else {
              if (k == 0) {
                //first in each row, sets the sprite to show it's the forefront of the group
                grid[startY + k, i].getCurrentBlock(false).startForefrontBlock();
              }

              if (grid[startY + k + direction, i].getCurrentBlock(false) != null) {
                //made into function
                grid[startY + k, i].getCurrentBlock(false).setFollower(grid[startY + k + direction, i].getCurrentBlock(false));
              }

				//changed
			grid[startY + k, i].getCurrentBlock(false).fall();
	      		k += direction;
            }
          }
        }
      }
  }

  /// <summary>
  /// Only the two transforms are swapped. The slots learn of it when overlaps are next read.
  /// </summary>
  private void switchBlocks(int x1, int y1, int x2, int y2) {

    GameObject first = grid[y1, x1].getCurrentBlock().gameObject;
    GameObject second = grid[y2, x2].getCurrentBlock().gameObject;

    Transform t1 = first.transform;
    Transform t2 = second.transform;
	Vector3 v1 = new Vector3(t1.localPosition.x, t1.localPosition.y, t1.localPosition.z);
	Vector3 v2 = new Vector3(t2.localPosition.x, t2.localPosition.y, t2.localPosition.z);
	t1.localPosition = v2;
	t2.localPosition = v1;
  }

  //*********//
  //UTILITIES//
  //*********//



  //returns block placeholder
  public void returnPlaceholders(int player, int index) {
    //don't call setAsleep on placeholders because then the box collider disables
    players[player].BlockPlaceholder[index*2].transform.localPosition = new Vector3(-9, 0, 0);
    players[player].BlockPlaceholder[index*2+1].transform.localPosition = new Vector3(-9, 0, 0);
  }


  public IEnumerator setAllBlocksAsleepAtEndFrame(bool asleep) {
    yield return new WaitForEndOfFrame();
    setAllBlocksAsleep(asleep);
  }

  //sets all blocks asleep if true, awake if false
  public void setAllBlocksAsleep(bool asleep) {
    GameObject[] allblocks = GameObject.FindGameObjectsWithTag("Block");
    foreach (GameObject block in allblocks) {
      // Floor objects and blocks outside BlocksRoot are skipped.
      if (block.name.IndexOf("floor") == -1 && block.transform.parent == BlocksRoot) {
        block.BroadcastMessage("setAsleep", asleep);
        if (!asleep) {
          block.BroadcastMessage("setFaceTrigger", "Wee!");
        }
      }
    }
  }

  public void endAllGestures() {
    // Iterates by player 1's gesture count, so both players must have equal gesture arrays. Player
    // 0's gestures are left alone while the CPU drives them.
    for (int i = 0; i < players[1].blockGesture.Length; i++ ) {
      if (!CPUisActive()) {
        players[0].blockGesture[i].endGesture();
      }
      players[1].blockGesture[i].endGesture();
    }
  }

  void stopCPUGesture() {
    StartCoroutine(stopCPUGestureEOF());
  }

  IEnumerator stopCPUGestureEOF() {
  	yield return new WaitForEndOfFrame();
    players[0].blockGesture[0].endGesture();
  }

  //boolean to test if the ai is active in the current game mode
  bool CPUisActive() {

    if (CPU == null) {
      return false;
    }

    // A tutorial with cpuOn counts as CPU play even while the component is disabled.
    if (tutorial != null && tutorial.cpuOn) {
      return true;
    }

    if (!CPU.enabled) {
      return false;
    }

    return true;
  }

  public int getGridLength(int dimension) {
    return grid.GetLength(dimension);
  }

	public int getWinner() {
    	return winner;
  }

  public Block getGridBlock(int yIn, int xIn, bool updateOverlap = true) {
    // Out-of-range coordinates give null rather than an exception.
    if (yIn < 0 || yIn >= grid.GetLength(0) || xIn < 0 || xIn >= grid.GetLength(1)) {
      return null;
    }
    return grid[yIn,xIn].getCurrentBlock(updateOverlap);
  }

  public void PauseMusic(){
    if (PlayerPrefs.GetInt("music") == 1){
      if (Application.loadedLevelName == "survival") {
        survivalBGM.Pause();
      } else {
        versusBar.bgmAudio.Pause();
      }
    }
  }

  public void UnpauseMusic(){
    if (PlayerPrefs.GetInt("music") == 1){
        if (Application.loadedLevelName == "survival") {
          survivalBGM.UnPause();
        } else {
          versusBar.bgmAudio.UnPause();
        }
    }
  }

  AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol) {
    AudioSource newAudio = gameObject.AddComponent<AudioSource>();
    newAudio.clip = clip;
    newAudio.loop = loop;
    newAudio.playOnAwake = playAwake;
    newAudio.volume = vol;
    return newAudio;
  }
}
