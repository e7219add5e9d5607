/*
 * Runs survival mode. On a timer it drops a row or half a row of random blocks into players[1] of
 * the Board. It scores exploded groups, raises the level every 40 blocks sent and switches the
 * character set. At game over it grays every block and opens the menu. A timer object receives a
 * message for each wave, each score and the end. groupMade and gestureEnded record times that feed
 * the swipe-down hint, and setColumnPanic drives the column background animators.
 */
using UnityEngine;
using System.Collections;
using System;

public class SurvivalMode : MonoBehaviour
{
	Board board;
	BlockPool blockPool;
	
	int level = 1;
	/// <summary>
	/// Level n uses entry (n - 1) mod 16: the eight base sets come first, then their Alt versions,
	/// and level 17 wraps back to basic.
	/// </summary>
	string[] levelCharSets = new string[] {"basic",
							"icecream",
							"fire",
							"ice",
							"forest",
							"threes",
							"miku",
							"witchesbrew",
							"basicAlt",
							"icecreamAlt",
							"fireAlt",
							"iceAlt",
							"forestAlt",
							"threesAlt",
							"mikuAlt",
							"witchesbrewAlt"};

	[SerializeField] TextMesh levelText;
	[SerializeField] Animator[] columnBG;
	[SerializeField] Animator fingerAnim;
	bool gameOver = false;
	bool criticalCondition = false;
	int wave = 0;

	public GameObject timer;
	public AudioClip bgm;
	public AudioClip bgmFast;
	public AudioClip ding1;
	public AudioClip ding2;
	AudioSource ding1src;
	AudioSource ding2src;
	public AudioSource bgmSrc;

	//score
	int score = 0;

	//bg
	GameObject bg;
	Color bgColor;

	//point effect spawn
	public GameObject pointsEffectPrefab;

	//spawn new blocks
	float startTimeSpace = 8f;
	/// <summary>
	/// Seconds between drops. setupOffsetDrops halves it and levelUp lowers it further.
	/// </summary>
	float timeSpace = 8f;
	bool offsetDrops = false;
	int offsetRowWidth;
	int offsetIndex = 0;
	float speedUp = 0.2f;
	float speedDecel = 0.91f;
	float minTime = 2.0f;
	/// <summary>
	/// Starting at -5 makes the first drop happen on the first frame, since 0 - (-5) = 5 already
	/// exceeds the halved spacing of 4.
	/// </summary>
	float timeOfLastDrop = -5f;
	int numBlocksSent = 0;
	int numBlocksPerLevel = 40;
	float timeSpaceDecrease = 0.5f;

	/// <summary>
	/// With these starting times the hint can appear only after the level has run more than 25
	/// seconds, because the gesture condition needs t - 20 &gt; 5. The pull condition alone would
	/// allow it after t &gt; 10.
	/// </summary>
	int maxNumBlocksForHint = 20;
	float timeSinceLastGroupForHint = 5f;
	float timeLastGroupWasMade = 5f;
	float timeSinceLastGestureForHint = 5f;
	float timeLastGestureEnded = 20f;
	float timeOfLastPull = -20f;
	float pullHintThreshold = 30f;
	
	void Awake()
	{
		bg = GameObject.Find("SurvivalBG");
		if (PlayerPrefs.GetInt("music") == 1)
			bg.GetComponent<AudioSource>().Play ();
		board = GameObject.Find("Board").GetComponent<Board>();
		blockPool = GameObject.Find("BlockPool").GetComponent<BlockPool>();
		bgColor = board.spriteDictionary.characterBGcol[levelCharSets[0]];

		ding1src = Utils.AddAudio (this.gameObject, ding1, false, false, 0.6f);
		ding2src = Utils.AddAudio (this.gameObject, ding2, false, false, 0.6f);
		
		levelText.text = level.ToString();

		offsetDrops = true;
		// offsetDrops is set true just above, so the halved timings always apply.
		if (offsetDrops)
			setupOffsetDrops();
	}

	void setupOffsetDrops()
	{
		// Half the board's column count, so 8 columns give 4 per drop.
		offsetRowWidth = board.grid.GetLength(1) / 2;
		// Halving makes each drop fill half a row as often as a full row used to.
		startTimeSpace *= 0.5f; //i.e. 4f
		timeSpace *= 0.5f;
		minTime *= 0.5f;
		// Each level then trims 0.3 s instead of 0.5 s from the halved spacing.
		timeSpaceDecrease = 0.3f;
	}
	
	void Update()
	{
		if (!gameOver)
		{
			// The hint shows only when all of these hold: player 1 holds fewer than 20 group
			// blocks, more than 5 s have passed since the last group and the last gesture, and
			// more than 30 s since the last manual pull. It hides when any of these flips. Exactly
			// 20 blocks or exactly equal times match neither branch, so the hint stays as it is.
			if (board.players[1].numGroupBlocks < maxNumBlocksForHint &&
			    Time.timeSinceLevelLoad - timeLastGroupWasMade > timeSinceLastGroupForHint &&
			    Time.timeSinceLevelLoad - timeLastGestureEnded > timeSinceLastGestureForHint &&
			    !fingerAnim.GetBool("swipedown") &&
			    Time.timeSinceLevelLoad - timeOfLastPull > pullHintThreshold)
			{
				fingerAnim.SetBool("swipedown", true);
			} else if (board.players[1].numGroupBlocks > maxNumBlocksForHint ||
			           Time.timeSinceLevelLoad - timeLastGroupWasMade < timeSinceLastGroupForHint ||
			           Time.timeSinceLevelLoad - timeLastGestureEnded < timeSinceLastGestureForHint ||
			           Time.timeSinceLevelLoad - timeOfLastPull < pullHintThreshold)
			{
				if (fingerAnim.GetBool("swipedown"))
				{
					fingerAnim.SetBool("swipedown", false);
				}
			}

			// dropRow resets timeOfLastDrop, so drops repeat every timeSpace seconds.
			if (Time.timeSinceLevelLoad - timeOfLastDrop >= timeSpace)
			{
				dropRow();
			}
		} else {
			//lerp music to off
			bgmSrc.volume = Mathf.Lerp(bgmSrc.volume, 0.0f, 1f * Time.deltaTime);
		}
	}
	
	void dropRow(bool manual = false)
	{
		if (!gameOver)
		{
			if (manual)
			{
				// pull hint animation check
				timeOfLastPull = Time.timeSinceLevelLoad;
			}
	
			int startIndex = 0;
			int endIndex = board.grid.GetLength(1);
			if (offsetDrops)
			{
				// Drops alternate halves: offsetIndex 0 covers columns 0 to w-1 and 1 covers w to
				// 2w-1. If the outer edge column's lowestOpening is less than its neighbour's, the
				// window shifts one column inward. With 8 columns the left drop covers 0–3 or 1–4,
				// and the right drop 4–7 or 3–6.
				startIndex = offsetIndex * offsetRowWidth;
				if (offsetIndex == 0 && board.players[1].lowestOpening[0] < board.players[1].lowestOpening[1])
				{
					startIndex++;
				} else if (offsetIndex == 1 && board.players[1].lowestOpening[endIndex - 1] < board.players[1].lowestOpening[endIndex - 2])
				{
					startIndex--;
				}
				offsetIndex = (offsetIndex == 0) ? 1 : 0;
				endIndex = startIndex + offsetRowWidth;
			}
			
			// The forefront block goes to the column in the window with the smallest
			// lowestOpening. The strict comparison keeps the leftmost column on ties.
			int forefrontIndex = startIndex;
			for (int column = startIndex; column < endIndex; column++)
			{
				if (board.players[1].lowestOpening[column] < board.players[1].lowestOpening[forefrontIndex])
				{
					forefrontIndex = column;
				}
			}

			for (int column = startIndex; column < endIndex; column++)
			{
				Block block = board.BlockPrefab.Spawn ().GetComponent<Block> ();
				block.returnToBoard(column, -0.99f, 1);
				block.resize(1, 1);
				if (column == forefrontIndex)
					block.isForefrontBlock = true;
				block.setCharacter(UnityEngine.Random.Range(0, 4));
				block.switchingSides = true;
				
				block.fall ();
				// Speed grows with level only up to level 20.
				float modLevel = 
					Mathf.Clamp (level, 1, 20);
				// The level, capped to 1..20, is mapped onto a max speed of 10 to 60 and a
				// modifier of 0 to 0.6. The block starts at max × -modifier, so at level 1 it
				// starts at 0 and at level 20 at 60 × -0.6 = -36.
				float newDefaultMaxSpeed = Mathfx.map (modLevel,
				                                       1, 20,
				                                       10, 60);
				block.setMaxSpeed (newDefaultMaxSpeed);
				float newMaxSpeedModifier =
					Mathfx.map (modLevel, 1, 20, 0, 0.6f);
				block.speed = newDefaultMaxSpeed * -newMaxSpeedModifier;
				if (block.follower.Count > 0)
				{
					block.follower.Clear();
				}
			}
			wave++;
			// Tells the timer object a wave was dropped. The wave counter is incremented only
			// here.
			timer.SendMessage("DroppedWave");
			timeOfLastDrop = Time.timeSinceLevelLoad;
		}
	}
	
	/// <summary>
	/// Applies a set to both players and tells every board child to blend to it. It also fades the
	/// background to the set's color and caches that color for points popups.
	/// </summary>
	void setCharacterSet(string charSet)
	{
		board.players[0].characterSet = charSet;
		board.players[1].characterSet = charSet;
		board.BroadcastMessage("lerpToNewCharacterSet", charSet);
		bg.SendMessage("lerpToColor", board.spriteDictionary.characterBGcol[charSet]);
		bgColor = board.spriteDictionary.characterBGcol [charSet];
	}
	
	void speedUpTimeSpace()
	{
		// speedUp shrinks by a factor of 0.91 per call, kept within 0.01 to 1, and is taken off
		// timeSpace, which stays between minTime and startTimeSpace. For example, 0.2 becomes
		// 0.182, so a spacing of 4 becomes 3.818.
		speedUp = Mathf.Clamp(speedUp * speedDecel, 0.01f, 1f);
		timeSpace = Mathf.Clamp(timeSpace - speedUp, minTime, startTimeSpace);
		
	}

	IEnumerator takeScreenshot()
	{
		// Waits 0.25 s and recenters the camera through cameraShake. It then waits for the end of
		// the frame, so the capture is taken after the frame is rendered.
		yield return new WaitForSeconds(0.25f);
		Camera.main.GetComponent<cameraShake> ().CenterForAsec ();
		yield return new WaitForEndOfFrame();
		Screenshot.Instance.takeNow();
		Screenshot.Instance.saveAsFile();
	}

	void SurvivalModeGameOver(Transform loserBlock)
	{
		// Only the first call acts. gameOver, board.gameOver and InputDisabled then stop further
		// drops and input.
		if (!gameOver)
		{
			StartCoroutine(takeScreenshot());
			
			Camera.main.SendMessage("Shake", 2f);
			
			timer.SendMessage("GameOver", level);
			//get controls
			MenuManager controls =
				GameObject.Find("Menu").GetComponent<MenuManager>();
			controls.menuItems["finalscore"].gameObject.SetActive(true);
			controls.menuItems["highscore"].gameObject.SetActive(true);
			gameOver = true;
			board.gameOver = true;
			board.InputDisabled = true;
			controls.openMenu(1.5f, 1f, true);
			unSetColumnsPanic();
			//iterate through all blocks and lerp to gray
			GameObject[] allBlocks = GameObject.FindGameObjectsWithTag("Block");
			Vector2 loserBlockPos = (Vector2)loserBlock.position;
			for (int i = 0; i < allBlocks.Length; i++)
			{
				// Each block's fade to gray is delayed 0.1 s per unit of distance from the losing
				// block, so the gray spreads outward. A block 5 units away starts after 0.5 s.
				float distance =
					Vector2.Distance(loserBlockPos,
					                 (Vector2)allBlocks[i].transform.position);
				
				Transform pivot = allBlocks[i].transform.FindChild("Pivot");
				// Blocks without a "Pivot" child keep their color.
				if (pivot != null)
				{
					GameObject pivotSprite = pivot.gameObject;
					iTween.ValueTo(pivotSprite,
					               iTween.Hash("time", 0.3f,
					            "from", pivotSprite.GetComponent<intermediateAnimatorSliced>().color,
					            "to", new Color(0.7f, 0.7f, 0.7f),
					            "easetype", iTween.EaseType.easeOutQuad,
					            "delay", distance * 0.1f,
					            "onupdate", "setColor",
					            "onupdatetarget", pivotSprite
					            ));
				}
			}
		}
	}

	public void explodedGroup(int groupSize, Block blockSent)
	{
		// Points are the group size squared times 1 + 0.5 per level above 1, so a group of 5 at
		// level 3 gives 25 × 2 = 50.
		float pointsGiven =
			UnityEngine.Mathf.Pow(groupSize, 2f);
		float levelMultiplier = 1f + (level-1f) * 0.5f;
		pointsGiven *= levelMultiplier;
		timer.SendMessage("explodedGroup", Mathf.RoundToInt(pointsGiven));

		numBlocksSent += groupSize;
		// The count carries over modulo 40, so 38 + 10 raises the level with 8 left over. A single
		// call raises at most one level, however big the group.
		if (numBlocksSent >= numBlocksPerLevel)
			levelUp();

		// Groups of more than 4 blocks play the second ding.
		if (groupSize > 4)
		{
			playDing(1);
		} else {
			playDing(0);
		}

		GameObject popupTextObject = CFX_SpawnSystem.GetNextObject(pointsEffectPrefab, true);
		Vector3 loc = blockSent.transform.position;
		// Moves the popup right by half the block's width and down by three quarters of its
		// height, each less 0.1, and 0.4 lower on z.
		loc.x += (blockSent.getSize().x - 0.1f)/2f;
		loc.y -= (blockSent.getSize().y - 0.1f) * 0.75f;
		loc.z -= 0.4f;
		popupTextObject.transform.position = loc;

		// The popup color comes from the current level's set, at the block's character index.
		Color blockCol =
			board.spriteDictionary.charactercol[levelCharSets[(level-1) % (levelCharSets.Length)]][blockSent.getCharacter()];
		popupTextObject.GetComponent<SurvivalPointsEffect>().Trigger(groupSize,
		                                                             Mathf.RoundToInt(pointsGiven),
		                                                             bgColor,
		                                                             blockCol);
	}

	void levelUp()
	{
		level++;
		// The spacing shrinks only while it is above minTime, so the last step can end below
		// minTime by less than one step.
		if (timeSpace > minTime)
			timeSpace -= timeSpaceDecrease;
		numBlocksSent = numBlocksSent % numBlocksPerLevel;
		levelText.text = level.ToString();
		// When "lock survival colors" is 0, each level switches the set; otherwise the current set
		// stays.
		if (PlayerPrefs.GetInt ("lock survival colors", 0) == 0)
			setCharacterSet(levelCharSets[(level-1) % levelCharSets.Length]);
	}

	/// <summary>
	/// Scales the object named "Menu" up from zero at x = y = 0, with an overshooting ease after
	/// the given delay.
	/// </summary>
	void OpenMenu(float delay, float time)
	{
		GameObject controls = GameObject.Find("Menu");
		controls.transform.localScale = new Vector3(0f,0f,0f);
		Vector3 tempPos = controls.transform.position;
		tempPos.x = 0;
		tempPos.y = 0;
		controls.transform.position = tempPos;
		iTween.ScaleTo(controls, iTween.Hash("time", time, "delay", delay,
		                                     "scale", new Vector3(1f, 1f, 1f),
		                                     "easetype", iTween.EaseType.easeOutBack	));
	}

	void playDing(float ding)
	{
		if (ding == 0)
		{
			// Restarts a ding only if it is silent or more than 0.1 s in, so rapid groups do not
			// keep cutting a clip at its start.
			if (!ding1src.isPlaying || ding1src.time > 0.1f)
				ding1src.Play ();
		}
		if (ding == 1)
		{
			if (!ding2src.isPlaying || ding2src.time > 0.1f)
				ding2src.Play ();
		}
	}

	void setColumnPanic(IntVector2 data)
	{
		// data.x picks the column animator and data.y is written as its panic level. columnBG
		// needs one entry per board column, which unSetColumnsPanic also relies on.
		columnBG[data.x].SetInteger("panic", data.y);
	}

	void unSetColumnsPanic()
	{
		for (int column = 0; column < board.grid.GetLength(1); column++)
		{
			columnBG[column].SetInteger("panic", 0);
		}
	}

	void groupMade()
	{
		// Restarts the 5 s wait before the swipe hint can show.
		timeLastGroupWasMade = Time.timeSinceLevelLoad;
	}

	void gestureEnded()
	{
		// Restarts the 5 s gesture wait for the swipe hint.
		timeLastGestureEnded = Time.timeSinceLevelLoad;
	}
}
