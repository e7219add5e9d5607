/*
 * Runs the two-player tug-of-war bar for a Board in "versus" or "columns" mode, along with its
 * stripe visuals, music swaps, column backgrounds and game-over checks. Awake reads the columns
 * win condition and picks the music; Start finds the Board and sets up the slider, stripe
 * materials, HP text and eight column backgrounds for the mode. Each frame Update eases the slider
 * toward targetY, scrolls the stripes, and shakes and then ends the game when currentNum reaches
 * winNum or loseNum. In columns mode Update also counts full columns, which either move the slider
 * or drain HP. hitSlider and updateSlider change currentNum and targetY, DoTruncate narrows the
 * range over time, and setPanic with switchBGMatNextBeat swaps to the fast track on the beat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VersusBar : MonoBehaviour {

	//exposed variables
	public GameObject explodeFX;
	public GameObject hitFX;
	
	/// <summary>
	/// In columns mode, HP drains each player's hit points for full columns, while bar moves the
	/// shared slider instead.
	/// </summary>
	public enum ColumnsCondition {HP, bar}
	/// <summary>
	/// Awake overwrites this from the "columnsHP" PlayerPrefs key, which defaults to 1 and so to
	/// HP, so the inspector value does not survive.
	/// </summary>
	public ColumnsCondition colCondition = ColumnsCondition.bar;	
		
	//private variables
	//shared
	private GameObject stretchLine;
	private int width;
	private int height;
	/// <summary>
	/// Start and reset copy targets[0]'s y into minY and targets[1]'s into maxY, and Clamp calls
	/// pass maxY as the lower bound, so targets[0] is expected to sit above targets[1].
	/// </summary>
	public Transform[] targets = new Transform[2];
	[SerializeField] private Material barMat;
	/// <summary>
	/// Set for 0.22 s by hitSliderEvents so that Update does not fade the hit colour back to red
	/// straight away.
	/// </summary>
	private bool holdBarColor = false;
	
	//bgm
	public AudioClip bgm;
	public AudioClip bgmFast;	
	public AudioClip bossBgm;
	public AudioClip bossBgmFast;
	public AudioClip TruncateClip;
	public AudioSource bgmAudio;
	private bool playBossMusic = false;
	/// <summary>
	/// Position in the normal track, saved when switching to the fast track and restored when
	/// switching back.
	/// </summary>
	private float bgmTime;
	private float bgmVolume;
	private AudioSource TruncateAudio;
	
	//game logic
	public bool panic = false;
	private bool readyForGameOver = false;
	/// <summary>
	/// True while a truncate animation runs; DoTruncate ignores new calls until TruncateComplete
	/// clears it.
	/// </summary>
	private bool truncating = false;
	private Board board;
	
	//shared versus
	private Transform meter;
	/// <summary>
	/// Count of truncations so far. It indexes truncatePoints, scales the stretch line and lowers
	/// the thresholds in updateScore.
	/// </summary>
	public int truncated = 0;
	/// <summary>
	/// Board times in seconds for overtime truncations: the first comes when one play of bgm ends,
	/// then one every 20 s, five in all.
	/// </summary>
	private float[] truncatePoints;
	/// <summary>
	/// Defaults only; Start and reset replace both with the target positions, so minY is the higher
	/// y value and maxY the lower.
	/// </summary>
	private float minY = -2.21f;
	private float maxY = -11.14f;
	public Transform slider;	
	public Transform line;
	public float winNum = 20;
	public float loseNum = 44;
	/// <summary>
	/// Bar value between winNum and loseNum, with 32 as the centre; hits move it and updateSlider
	/// maps it to a y position.
	/// </summary>
	public float currentNum = 32;	
	/// <summary>
	/// A negative value means no shake is running.
	/// </summary>
	private float shakeStartTime = -1;
	private float shakeLength = 1f;
	public Animator[] playerAnimator;
	private float bgMinY = -14.5f;
	private float bgMaxY = 0.48f;	
	/// <summary>
	/// The y position the slider eases toward in versus mode, recomputed by updateSlider.
	/// </summary>
	public float targetY = -4.675f;
	private float bgTargetY = -7f;	
	private Transform p1_bg;
	private Transform[] p1_bgs;
	private Material[] stripeMats = new Material[2];
    /// <summary>
    /// Rest colour of the bar; after a hit, the bar fades from the hit colour back to this.
    /// </summary>
    private Color barRed = new Color(.8f,.13333333333333333333333333333333f,.26666666666666666666666666666667f);
	private Color barColor = new Color(.8f,.13333333333333333333333333333333f,.26666666666666666666666666666667f);
	private float maxUVspeed = .3f;
	private float minUVspeed = .006f;
	/// <summary>
	/// Per-side stripe scroll speed and the offset it builds up, written each frame into the
	/// "_Uoffset" shader property.
	/// </summary>
	private float[] UVspeed = new float[2];
	private float[] UVoffset = new float[2];
	
	//shared columns
	private float[] playerHP = new float[2];
	public TextMesh[] playerHPtext = new TextMesh[2];
	/// <summary>
	/// HP lost per second for each full column.
	/// </summary>
	private float hpDecayRate = 3;		
	/// <summary>
	/// 32 each normally; updateSlider sets 44 and 20 while in panic, depending on which side
	/// currentNum leans to.
	/// </summary>
	public int[] score = new int[]{32,32};
	public bool allowPanic = true;
	private Transform[] column_bgs;
	[SerializeField] private ParticleSystem[] columnPanicParticles = new ParticleSystem[16];
	[SerializeField] private ParticleSystem[] lineHitParticles = new ParticleSystem[8];
	/// <summary>
	/// Fill counts from the last frame for each column, so particles and block messages change only
	/// when a count changes.
	/// </summary>
	private int[] p0numBlocksCheck;
	private int[] p1numBlocksCheck;
	/// <summary>
	/// Indexed [column, player] and driven by setParticleSystem.
	/// </summary>
	private ParticleSystem[,] column_particles = new ParticleSystem[8,2];
		
	/// <summary>
	/// Not changed by DoTruncate; updateScore subtracts truncated*2 from it itself.
	/// </summary>
	int loseNumber = 44;

	/// <summary>
	/// Reads the columns setting and builds truncatePoints from bgm.length. For a 120 s clip that
	/// gives 120, 140, 160, 180 and 200. The boss track is chosen against a CPU above difficulty 8.
	/// </summary>
	void Awake () {
		if(PlayerPrefs.GetInt("columnsHP", 1) == 1){
			colCondition = ColumnsCondition.HP;
		} else {
			colCondition = ColumnsCondition.bar;
		}
		bgmAudio = GetComponent<AudioSource>();
		truncatePoints = new float[]{bgm.length, bgm.length + 20, bgm.length + 40, bgm.length + 60, bgm.length + 80};
		if(GameData.CPUplayer && GameData.CPUdifficulty > 8){
			playBossMusic = true;
			bgmAudio.clip = bossBgm;
		}
		// Kept so startMusic can restore the volume after the game-over fade has lowered it.
		bgmVolume = GetComponent<AudioSource>().volume;
		stretchLine = transform.Find("slider/StretchLine").gameObject;
	}

	void Start () {
		TruncateAudio = Utils.AddAudio(gameObject, TruncateClip, false, false, 0.8f);
		board = GameObject.Find("Board").GetComponent<Board>();
		// In bar modes, the slider is moved to the target x, and updateSlider(0) computes targetY
		// from currentNum without changing it. Only then is sliderpos.y read, so the slider starts
		// exactly at its target.
		if(board.mode == "versus" || (board.mode == "columns" && colCondition == ColumnsCondition.bar)){
			score[0] = 32;
			score[1] = 32;
			UVspeed[0] = minUVspeed;
			UVspeed[1] = minUVspeed;
			minY = targets[0].position.y;
			maxY = targets[1].position.y;	
			Vector3 sliderpos = slider.position;
			sliderpos.x = targets[0].position.x;								
			updateSlider(0);			
			sliderpos.y = targetY;
			slider.position = sliderpos;
			stripeMats[0] = targets[0].FindChild("Stripes").GetComponent<Renderer>().sharedMaterial;
			stripeMats[1] = targets[1].FindChild("Stripes").GetComponent<Renderer>().sharedMaterial;	
			updateStripeMatColors();
		} else if (board.mode == "columns" && colCondition != ColumnsCondition.bar){
			targets[0].gameObject.SetActive(false);
			targets[1].gameObject.SetActive(false);
			Vector3 pos = transform.position;
			pos.x = 6.54f;
			transform.position = pos;
			GameObject.Find("slider_ping").GetComponent<Renderer>().enabled = false;
			GameObject.Find("Clipped Slider1").GetComponent<Renderer>().enabled = false;
		}
		
		// The grid is indexed [row, column], so dimension 1 is the width and dimension 0 the
		// height.
		width = board.grid.GetLength(1);
		p0numBlocksCheck = new int[board.grid.GetLength(1)];
		p1numBlocksCheck = new int[board.grid.GetLength(1)];
		height = board.grid.GetLength(0);
		p1_bg = GameObject.Find("p1_bg").transform;
		
		if(board.mode == "columns" && colCondition == ColumnsCondition.HP){
			for(int i = 0; i < playerHP.Length; i++){
				playerHP[i] = 99;
				playerHPtext[i].text = Mathf.RoundToInt(playerHP[i]).ToString();
			}
		} else {
			for(int i = 0; i < playerHP.Length; i++){
				playerHPtext[i].gameObject.SetActive(false);
			}
		}
		
		if(board.mode != "columns" || colCondition != ColumnsCondition.HP){
			if(PlayerPrefs.GetInt("useBGs") == 0){
				p1_bg.gameObject.SetActive(false);
				if(board.mode != "survival"){
					GameObject.Find("p0_bg").SetActive(false);
				}
			}
		}
		// Eight backgrounds are looked up by the names p1_bg0 to p1_bg7 and columnsBG0 to
		// columnsBG7. Each column's particles start hidden, and columns beyond the grid width are
		// hidden too.
		p1_bgs = new Transform[8];
		column_bgs = new Transform[8];
		for(int i = 0; i < p1_bgs.Length; i++){
			p1_bgs[i] = GameObject.Find("p1_bg"+i).transform;
			column_bgs[i] = GameObject.Find("columnsBG"+i).transform;
			column_particles[i, 0] = column_bgs[i].FindChild("columnParticle0").GetComponent<ParticleSystem>();
			column_particles[i, 0].gameObject.SetActive(false);
			column_particles[i, 1] = column_bgs[i].FindChild("columnParticle1").GetComponent<ParticleSystem>();
			column_particles[i, 1].gameObject.SetActive(false);
			if(i >= width || (board.mode == "versus" && PlayerPrefs.GetInt("useBGs") == 0 || colCondition != ColumnsCondition.HP)){
				p1_bgs[i].gameObject.SetActive(false);
			}
			if(board.mode != "columns"){
				column_bgs[i].gameObject.SetActive(false);
			}
		}
		if(board.mode == "columns" || board.mode == "versus" && PlayerPrefs.GetInt("useBGs") == 1){
			p1_bg.gameObject.GetComponent<SpriteRenderer>().enabled = false;
		}
		if(board.mode == "columns" && colCondition == ColumnsCondition.bar){			
			for(int i = 0; i < columnPanicParticles.Length; i++){
				columnPanicParticles[i].gameObject.SetActive(true);
			}
		}
		// Mobile mode does one immediate, unanimated truncate to narrow the bar, then resets
		// truncated to 0 so the overtime schedule still begins at its first point. It also hides
		// the panic particles for columns 6 and 7 on both halves.
		if(PlayerPrefs.GetInt("mobileMode", 0) == 1){
			DoTruncate(false);
			truncated = 0;
			if(board.mode == "columns" && colCondition == ColumnsCondition.bar){
				columnPanicParticles[6].gameObject.SetActive(false);
				columnPanicParticles[7].gameObject.SetActive(false);
				columnPanicParticles[14].gameObject.SetActive(false);
				columnPanicParticles[15].gameObject.SetActive(false);
			}			
		}
	}
	
	void Update () {
		if(board.mode == "versus" || (board.mode == "columns" && colCondition == ColumnsCondition.bar)){
			// truncated indexes the next point, so each point fires once. If DoTruncate skips
			// because an animation is still running, truncated stays the same and the check
			// repeats on the next frame.
			if(!board.gameOver && PlayerPrefs.GetInt("overtimeTruncate", 1) == 1 && truncated < truncatePoints.Length && board.timeSinceGameStart >= truncatePoints[truncated]){
				Truncate();
			}
		}
		if(board.mode == "versus"){
			// Lerp with 5*deltaTime gives an exponential ease. Once within 0.001 the slider snaps
			// to targetY and sends "barStopped", and the outer check then fails, so that message
			// goes once per arrival.
			if(slider.position.y != targetY && !board.gameOver){
				Vector3 pos = slider.position;
				if(Mathf.Abs(slider.position.y - targetY) < 0.001f){					
					pos.y = targetY;
					
					board.SendMessage("barStopped");
				} else {
					pos.y = Mathf.Lerp(slider.position.y, targetY, 5*Time.deltaTime);
					if(GameData.StartTutorial){
						// Tells the tutorial the direction: 0 while moving up and 1 while moving
						// down.
						int index = (targetY > pos.y) ? 0: 1;
						board.SendMessage("movingBar", index);
					}
				}
				slider.position = pos;        						
			}			
		}
		if(board.mode == "versus" && !board.gameOver){			
			// Player 0's stripes speed up as currentNum rises above 32 toward loseNum, and player
			// 1's as it falls below 32 toward winNum. Each side otherwise eases back to
			// minUVspeed.
			if(currentNum > 32){
				UVspeed[0] = Mathf.Lerp(UVspeed[0], Mathfx.map(currentNum, 32, loseNum, minUVspeed, maxUVspeed), Time.deltaTime*5);
			} else {
				UVspeed[0] = Mathf.Lerp(UVspeed[0], minUVspeed, Time.deltaTime*5);
			}
			if(currentNum < 32){
				UVspeed[1] = Mathf.Lerp(UVspeed[1], Mathfx.map(currentNum, 32, winNum, minUVspeed, maxUVspeed), Time.deltaTime*5);
			} else {
				UVspeed[1] = Mathf.Lerp(UVspeed[1], minUVspeed, Time.deltaTime*5);
			}
			// The signs are opposite so the two stripe sets scroll in opposite directions.
			UVoffset[0] -= UVspeed[0] * Time.deltaTime;
			UVoffset[1] += UVspeed[1] * Time.deltaTime;
			stripeMats[0].SetFloat("_Uoffset", UVoffset[0]);
			stripeMats[1].SetFloat("_Uoffset", UVoffset[1]);
			
			// The bar texture follows the stripes of the side currentNum leans to; at exactly 32
			// its offset is left as it was.
			if(currentNum > 32){
				barMat.SetFloat("_Uoffset", UVoffset[0] + Mathf.PI - 0.003f);
			} else if(currentNum < 32){
				barMat.SetFloat("_Uoffset", UVoffset[1] + Mathf.PI - 0.003f);
			}
									
			// Fades the hit colour back to red, snapping once the RGB distance is under 0.05
			// because Lerp alone only approaches the target.
			if(barColor != barRed && !holdBarColor){
				barColor = Color.Lerp(barColor, barRed, Time.deltaTime*4);	
				Vector3 colA = new Vector3(barColor.r, barColor.g, barColor.b);
				Vector3 colB = new Vector3(barRed.r, barRed.g, barRed.b);
	            if (Vector3.Distance(colA, colB) < 0.05f){
					barColor = barRed;
				}			
				barMat.SetColor("_Color1", barColor);
			}		
		}
		else if(board.gameOver && barColor != barRed){
			barColor = barRed;
			barMat.SetColor("_Color1", barColor);
		}		
		bool shaking = false;
		// The shake starts only once the slider is within 0.6 of targetY and currentNum is at or
		// past an end. The stretch line grows to 9.5*(1+truncated), so 28.5 when truncated is 2,
		// and it is negative toward winNum.
		if(Mathf.Abs(slider.position.y - targetY) < 0.6f && (currentNum <= winNum || currentNum >= loseNum)){			
			if(!board.gameOver){						
				if(shakeStartTime < 0){
					shakeStartTime = Time.time;
					float endScale = (9.5f + (9.5f*truncated));		
					float sign = currentNum <= winNum ? -1 : 1;
					iTween.ScaleTo(stretchLine, new Vector3(1,endScale*sign,1), shakeLength*0.9f);
				}
				// Jitters x around the target x by up to 0.08 each frame.
				float x = targets[0].position.x;				
				Vector3 pos = slider.position;
				pos.x = x + Random.insideUnitCircle.x * 0.08f;				
				slider.position = pos;

				float timer = Time.time - shakeStartTime;
				// Shrinks from 1 to 0.7 over shakeLength.
				float scale = Mathf.Clamp(Mathfx.map(timer, 0, shakeLength, 1, 0.7f), 0.7f, 1);				
				Vector3 ls = slider.localScale;
				ls.x = scale;
				ls.y = scale;
				slider.localScale = ls;

				// After shakeLength seconds of shaking, the game ends with side 0 when currentNum
				// is at loseNum and side 1 otherwise, and an explosion spawns at the slider.
				if(timer >= shakeLength){
					if(currentNum >= loseNum){
						board.startGameOver(0);
					} else {
						board.startGameOver(1);
					}	
					GameObject explode = CFX_SpawnSystem.GetNextObject(explodeFX, true);
					explode.transform.position = slider.position;
					explode.GetComponent<Renderer>().material.color = barRed;				
					setPanic(false);
				}
				shaking = true;
			}
		}
		// Runs once when a shake stops without ending the game: it shrinks the stretch line and
		// restores the slider's colour, x position and scale.
		if(!shaking && shakeStartTime > 0){
			shakeStartTime = -1;
			if(!board.gameOver){
				iTween.ScaleTo(stretchLine, new Vector3(1,0,1), shakeLength*1.5f);
			}
			slider.GetComponent<tk2dSprite>().color = Color.white;					
			float x = targets[0].position.x;				
			Vector3 pos = slider.position;
			pos.x = x;
			slider.position = pos;
			slider.localScale = new Vector3(1, 1, 1);
		}
		
		// A full column on player 0's half adds to p1num and one on player 1's half adds to p0num.
		// The HP and bar logic below consume these two counts.
		int p1num = 0;
		int p0num = 0;
		if(board.mode == "columns" || (board.mode == "versus" && PlayerPrefs.GetInt("useBGs") == 1)){
			for(int i = 0; i < width; i++){			
				int p0numBlocks = Mathf.RoundToInt(Mathf.Abs(board.players[0].lowestOpening[i]));
				// Player 1 fills from the far end of the grid, so its count is measured from row
				// height-1. With height 16 and a lowest opening at 15, the count is 0.
				int p1numBlocks = height-1 - Mathf.RoundToInt(Mathf.Abs(board.players[1].lowestOpening[i]));					
				if(p0numBlocksCheck[i] != p0numBlocks || p1numBlocksCheck[i] != p1numBlocks){					
					// A count of 8 means a full half-column. The first 8 rows (player 0) or last 8
					// rows (player 1) are told setNumBlocks 44, and panic particles i or i+8 play.
					if(p0numBlocks == 8){
						Utils.PlayParticleSystem(columnPanicParticles[i], true);
						for(int b = 0; b < 8; b++){
							if(board.grid[b,i].getCurrentBlock(false) != null){
								board.grid[b,i].getCurrentBlock(false).BroadcastMessage("setNumBlocks", 44, SendMessageOptions.DontRequireReceiver);
							}
						}						
					} else {
						Utils.PlayParticleSystem(columnPanicParticles[i], false);
					}
					if(p1numBlocks == 8){
						Utils.PlayParticleSystem(columnPanicParticles[i+8], true);
						for(int w = (board.grid.GetLength(0)-1); w > (board.grid.GetLength(0)-1) - 8; w--){
							if(board.grid[w,i].getCurrentBlock(false) != null){
								board.grid[w,i].getCurrentBlock(false).BroadcastMessage("setNumBlocks", 44, SendMessageOptions.DontRequireReceiver);
							}
						}						
					} else {
						Utils.PlayParticleSystem(columnPanicParticles[i+8], false);
					}							
					// When neither half is full, every block in the column is set back to 32.
					if(p1numBlocks < 8 && p0numBlocks < 8){
						for(int w = 0; w < (board.grid.GetLength(0)); w++){
							if(board.grid[w,i].getCurrentBlock(false) != null){
								board.grid[w,i].getCurrentBlock(false).BroadcastMessage("setNumBlocks", 32, SendMessageOptions.DontRequireReceiver);
							}
						}
					}

					setParticleSystem(i, 0, p0numBlocks);
					
					setParticleSystem(i, 1, p1numBlocks);
				}				
				if(p0numBlocks == 8){
					p1num++;
				}
				if(p1numBlocks == 8){
					p0num++;
				}			
				// In mobile mode the lineHitParticles index is shifted by one.
				int offset = PlayerPrefs.GetInt("mobileMode", 0) == 1 ? 1 : 0;
				if(p0numBlocks == 8 || p1numBlocks == 8){
					lineHitParticles[i + offset].gameObject.SetActive(true);
				} else {
					lineHitParticles[i + offset].gameObject.SetActive(false);
				}
				
				p0numBlocksCheck[i] = p0numBlocks;
				p1numBlocksCheck[i] = p1numBlocks;
				
				// Fraction used to place the column background. With p0 3 and p1 5 the sum is 8,
				// giving 0.625 and a target y of -5.1375. With p0 2 and p1 5 it gives 1-2/8 =
				// 0.75.
				float num;
				if(p0numBlocks + p1numBlocks == 8){
					num = p1numBlocks / 8f;
				} else if(p1numBlocks > p0numBlocks){
					num = 1 - (p0numBlocks / 8f);
				} else if(p0numBlocks > p1numBlocks){
					num = p1numBlocks / 8f;
				} else {
					num = 0.5f;
				}			
				if(p1_bgs[i] != null && p1_bgs[i].gameObject.activeInHierarchy){
					float p1targetY = map(num, 0, 1, bgMinY, bgMaxY); 
					Vector3 p1po = p1_bgs[i].localPosition;
					p1po.y = Mathf.Lerp(p1_bgs[i].localPosition.y, p1targetY, 2*Time.deltaTime);
					p1_bgs[i].localPosition = p1po;
				}
			}
		} 
		// The slider moves 0.5 units per second for each full-column difference. For example p1num
		// 2 and p0num 0 move it up 1 unit per second, clamped between the two ends.
		if(board.mode == "columns" && colCondition == ColumnsCondition.bar && !board.gameOver){
			float speed = 0.5f;
			float speedMul = (p1num - p0num)*speed;
			Vector3 pos = slider.position;
			pos.y = Mathf.Clamp(pos.y + speedMul*Time.deltaTime, maxY, minY);
			slider.position = pos;
			
			float yOffset = 2.5f;
			// Panic starts within 2.5 units of either end and ends only when the slider is more
			// than 2.5 from both, so at exactly 2.5 the state holds.
			if(Mathf.Abs(pos.y - maxY) < yOffset || Mathf.Abs(pos.y - minY) < yOffset){
				if(!panic){
					setPanic(true);
				}
			} if(Mathf.Abs(pos.y - maxY) > yOffset && Mathf.Abs(pos.y - minY) > yOffset && panic){
				setPanic(false);
			}
			
			bool gameOver = false;
			// The clamp means these fire when the slider sits exactly on an end: maxY ends the
			// game with side 1 and minY with side 0. Panic and column effects are then stopped.
			if(pos.y <= maxY){
				board.startGameOver(1);
				gameOver = true;
			} else if(pos.y >= minY){
				board.startGameOver(0);
				gameOver = true;
			} 
			if(gameOver){
				setPanic(false);
				if(board.mode == "columns" && colCondition == ColumnsCondition.bar){
					for(int i = 0; i < columnPanicParticles.Length; i++){
						if(columnPanicParticles[i].gameObject.activeInHierarchy){
							Utils.PlayParticleSystem(columnPanicParticles[i], false);
						}
					}
					for(int i = 0; i < lineHitParticles.Length; i++){
						if(lineHitParticles[i].gameObject.activeInHierarchy){
							Utils.PlayParticleSystem(lineHitParticles[i], false);
						}
					}
				}
			}
		}

		// After game over the music fades out; startMusic restores the saved volume.
		if(board.gameOver){			
			bgmAudio.volume = Mathf.Lerp(bgmAudio.volume, 0, 2 * Time.deltaTime);
		}
		else if(board.mode == "columns" && colCondition == ColumnsCondition.HP){
			// The loop applies the decay once per full column, so two full columns drain 6 HP per
			// second. The text updates only while draining, turns red below 25, and ends the game
			// at or under 0.5, where the rounded text would read 0.
			for(int i = 0; i < p0num; i++){
				playerHP[0] = Mathf.Clamp(playerHP[0] - hpDecayRate*Time.deltaTime, 0, 100);	
			}
			if(p0num > 0){
				playerHPtext[0].text = Mathf.RoundToInt(playerHP[0]).ToString();
			}
			if(playerHP[0] < 25 && playerHPtext[0].color != Color.red){
				playerHPtext[0].color = Color.red;
			} 
			
			for(int i = 0; i < p1num; i++){
				playerHP[1] = Mathf.Clamp(playerHP[1] - hpDecayRate*Time.deltaTime, 0, 100);	
			}
			if(p1num > 0){
				playerHPtext[1].text = Mathf.RoundToInt(playerHP[1]).ToString();
			}
			if(playerHP[1] < 25 && playerHPtext[1].color != Color.red){
				playerHPtext[1].color = Color.red;
			}
			
			if(playerHP[0] <= 0.5f){
				board.startGameOver(0);
			}
			if(playerHP[1] <= 0.5f){
				board.startGameOver(1);
			}
		}
	}
	
	/// <summary>
	/// Only sets the clip and, for the boss track, its start time; playback is started by
	/// startMusic or playBgmFast.
	/// </summary>
	public void setPlayBossMusic(bool play){
		playBossMusic = play;
		if(playBossMusic){
			bgmAudio.clip = bossBgm;
			bgmAudio.time = GameData.bossBgmStartTime;
		} else {
			bgmAudio.clip = bgm;
		}		
	}
	
		public bool isBossMusic(){
			return playBossMusic;
		}
	
	/// <summary>
	/// Restores the starting values. The target local positions are set before minY and maxY are
	/// read from them, so the range matches the reset ends. With animate true, the slider is left
	/// where it is so Update eases it back.
	/// </summary>
	public void reset(bool animate = false){
		score[0] = 32;
		score[1] = 32;
		UVspeed[0] = minUVspeed;
		UVspeed[1] = minUVspeed;
		playBossMusic = false;
		bgmAudio.clip = bgm;
		slider.gameObject.SetActive(true);
		targets[0].localPosition = new Vector3(targets[0].localPosition.x, -0.2574613f, targets[0].localPosition.z);
		targets[1].localPosition = new Vector3(targets[1].localPosition.x, -12.34606f, targets[1].localPosition.z);
		winNum = 20;
		loseNum = 44;
		currentNum = 32;
		truncated = 0;
		
		intermediateAnimator anim = GameObject.Find("slider_ping").GetComponent<intermediateAnimator>();
		stretchLine.transform.localScale = new Vector3(1,0,1);
		if(allowPanic){
			setPanic(false);
			playBgmFast(false);
		}
		minY = targets[0].position.y;
		maxY = targets[1].position.y;	
		Vector3 sliderpos = slider.position;
		sliderpos.x = targets[0].position.x;
		updateSlider(0);			
		sliderpos.y = targetY;
		if(!animate){
			slider.position = sliderpos;
		}
		if(PlayerPrefs.GetInt("mobileMode", 0) == 1){
			DoTruncate(false);
			truncated = 0;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine so the effect and colour show before the slider moves.
	/// </summary>
	public void hitSlider(int adjustment, Group group){
		StartCoroutine(hitSliderEvents(adjustment, group));
	}
   
   IEnumerator hitSliderEvents(int adjustment, Group group){
		// A positive adjustment is treated as player 1's hit, and the effect takes the colour of
		// the group's character. Its size grows with group area, from 4 up to 9 cells, clamped
		// between 0.3 and 0.8.
		int player = adjustment > 0 ? 1 : 0;
		Color col = board.spriteDictionary.charactercol[board.players[player].characterSet][group.character];
		GameObject effect = CFX_SpawnSystem.GetNextObject(hitFX, true);
        effect.GetComponent<ParticleSystem>().startColor = col;
		effect.GetComponent<ParticleSystem>().startSize = Mathf.Clamp(Mathfx.map(group.w*group.h, 4, 9, 0.3f, 0.8f), 0.3f, 0.8f);
		Vector3 effectPos = line.position;
        // The effect is centred on the group horizontally and moved 0.1 toward the camera on z.
        effectPos.x = board.transform.position.x + group.tlX + (group.w/2f);
        effectPos.z -= 0.1f;
		effect.transform.position = effectPos;
		barColor = col;
        barMat.SetColor("_Color1", barColor);        
		holdBarColor = true;
		// currentNum changes 0.02 s after the effect, and the hit colour is held for a further 0.2
		// s.
		yield return new WaitForSeconds(0.02f);
		updateSlider(adjustment);
		yield return new WaitForSeconds(0.2f);
		holdBarColor = false;
	}


	/// <summary>
	/// Maps currentNum from the winNum to loseNum range onto maxY to minY. With the defaults, 38
	/// gives (38-20)/24 = 0.75 and a y of -4.4425. Panic begins within 4 of either end, so at 24 or
	/// less with winNum 20, and ends only when the value is more than 4 from both.
	/// </summary>
	void updateSlider(int adjustCurrentnum){			
		currentNum += adjustCurrentnum;
		targetY = Mathf.Clamp(map(currentNum, winNum, loseNum, maxY, minY), maxY, minY);
		
		if((currentNum-4 <= winNum || currentNum+4 >= loseNum) && !panic){
			setPanic(true);
			StartCoroutine(switchBGMatNextBeat());
			if(currentNum > 32){
				score[0] = 44;
				score[1] = 20;
			} else {
				score[0] = 20;
				score[1] = 44;
			}
		} else if((currentNum-4 > winNum && currentNum+4 < loseNum) && panic){
			setPanic(false);	
			StartCoroutine(switchBGMatNextBeat());
			score[0] = 32;
			score[1] = 32;
		}
	}	
		
	/// <summary>
	/// Counts "Block"-tagged objects on layer 14 for player 0 and layer 16 for player 1. Width-1
	/// blocks count one each, and wider ones add width*height to a partial volume. Half of that
	/// volume is added to player 0's count for targetY. playerScore is a struct copy, so the
	/// increments stay local until written into score.
	/// </summary>
	void updateScore(Vector2 playerScore){		
		float totalPartialBlockVolume = 0;
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		for (int i = 0; i < blocks.Length; i++){	
			if(blocks[i].layer == 14 || blocks[i].layer == 16) {
				Block block = blocks[i].GetComponent<Block>();
				Vector2 size = block.getSize();				
				if(size.x == 1){
					if(blocks[i].layer == 14) {
						playerScore[0]++;
					} else if(blocks[i].layer == 16){
						playerScore[1]++;
					} 
				} else {
					totalPartialBlockVolume += block.getSize().x * block.getSize().y;
				}
			}
		}
		targetY = Mathf.Clamp(map(playerScore[0] + (totalPartialBlockVolume*0.5f), winNum, loseNum, maxY, minY), maxY, minY);
		bgTargetY = map(playerScore[1], 20, 44, bgMaxY, bgMinY);
				
		// Thresholds drop by 2 per truncate, so with truncated 1 the end is 42. Input stops there,
		// and game over waits until no partial blocks remain.
		if(playerScore[0] >= loseNumber-truncated*2 || playerScore[1] >= loseNumber-truncated*2){
			board.InputDisabled = true;
			if(totalPartialBlockVolume == 0){
				board.startGameOver(-1);
			}
		}
		if((playerScore[0] >= (loseNumber-4-truncated*2) || playerScore[1] >= (loseNumber-4-truncated*2)) && !panic){
			setPanic(true);
			StartCoroutine(switchBGMatNextBeat());
		} else if(!(playerScore[0] >= (loseNumber-4-truncated*2)) && !(playerScore[1] >= (loseNumber-4-truncated*2)) && panic){
			setPanic(false);
			StartCoroutine(switchBGMatNextBeat());
		}
		score[0] = (int)playerScore[0];
		score[1] = (int)playerScore[1];
	}
	
	/// <summary>
	/// Stripe colours come from each player's character set, and the bar returns to red. stripeMats
	/// must already be assigned, as they are in Start.
	/// </summary>
	public void updateStripeMatColors(){		
		stripeMats[0].SetColor("_Color1", board.spriteDictionary.characterBGcol[board.players[0].characterSet]);
		stripeMats[1].SetColor("_Color1", board.spriteDictionary.characterBGcol[board.players[1].characterSet]);
		barMat.SetColor("_Color1", barRed);
	}
	
	/// <summary>
	/// Only starts when the source is idle and the music setting is 1, and it restores the volume
	/// saved in Awake.
	/// </summary>
	public void startMusic(){
		if(!bgmAudio.isPlaying && PlayerPrefs.GetInt("music") == 1){
			if(isBossMusic()){
				bgmAudio.time = GameData.bossBgmStartTime;
			} else {
				bgmAudio.time = GameData.bgmStartTime;
			}
			bgmAudio.Play();
			bgmAudio.volume = bgmVolume;
		}
	}
	
	/// <summary>
	/// Returns to the normal track after the delay unless panic is on at that point.
	/// </summary>
	IEnumerator delayPlayBGM(float delay){
        yield return new WaitForSeconds(delay);		
		if(!panic){			
			playBgmFast(false);
		}
	}
	
	/// <summary>
	/// The state is read when the wait ends, so rapid panic toggles end on the latest state rather
	/// than the one at the start.
	/// </summary>
	IEnumerator switchBGMatNextBeat(){
		if(allowPanic){
			float beat = playBossMusic ? 0.5f : 0.7058823529411764705882352941176f;
			float numBeats = 1;
			// Waits until the next beat boundary so the music swap lands on the beat; 0.7058... s
			// is a beat at 85 BPM. numBeats 1 adds no extra beats.
			float delay = beat - (bgmAudio.time % beat) + (beat * (numBeats-1));
			yield return new WaitForSeconds(delay);
			if(panic){
				playBgmFast(true);
			} else {
				playBgmFast(false);
			}
		}
	}
	
	/// <summary>
	/// Panic turns on only when allowPanic is true and plays the slider ping animation; it does not
	/// change the music itself.
	/// </summary>
	private void setPanic(bool panicIn){		
		if(panicIn && allowPanic){
			panic = true;
			slider.gameObject.GetComponent<Animation>().Play("slider_ping");
		} else {
			panic = false;
		}
	}
	
	public void PlaySliderPing(){
		slider.gameObject.GetComponent<Animation>().Play("slider_ping");
	}
	
	/// <summary>
	/// The fast track starts from 0 and saves the normal track's position, and the normal track
	/// resumes from that saved position. Play is called only when the music setting is 1, and panic
	/// is set to match either way.
	/// </summary>
	private void playBgmFast(bool fast){
		if(fast){
			bgmTime = bgmAudio.time;
			if(playBossMusic){
				bgmAudio.clip = bossBgmFast;
			} else {
				bgmAudio.clip = bgmFast;
			}
			bgmAudio.time = 0;
			if(PlayerPrefs.GetInt("music") == 1){
				bgmAudio.Play();
			}
			panic = true;
		} else {
			if(playBossMusic){
				bgmAudio.clip = bossBgm;
			} else {
				bgmAudio.clip = bgm;
			}
			bgmAudio.time = bgmTime;
			if(PlayerPrefs.GetInt("music") == 1){
				bgmAudio.Play();
			}
			panic = false;
		}
	}
		
	
	public void Truncate(){
		DoTruncate();
	}
	
	/// <summary>
	/// Skips while a truncate is running, and after game over unless unanimated. The first animated
	/// truncate in Classic mode switches to the boss track on the next beat.
	/// </summary>
	public void DoTruncate(bool animate = true){
		if(!truncating && (!board.gameOver || !animate)){
			if(!playBossMusic && GameData.gameMode == GameMode.Classic && truncated == 0 && animate){
				playBossMusic = true;
				bgmAudio.Stop();
				bgmAudio.time = GameData.bossBgmStartTime;
				StartCoroutine(switchBGMatNextBeat());
			}
			
			truncating = true;
			truncated++;
			// When animated, both targets tween 1 unit inward over 0.2 s, and targets[1]'s tween
			// calls TruncateComplete on this object when it finishes. Unanimated moves are
			// immediate and clear the flag at once.
			if(animate){
				TruncateAudio.Play();
				iTween.MoveBy(targets[0].gameObject, iTween.Hash("amount", new Vector3(0, -1, 0), "time", 0.2f, "easetype", iTween.EaseType.easeOutExpo));
				iTween.MoveBy(targets[1].gameObject, iTween.Hash("amount", new Vector3(0, 1, 0), "time", 0.2f, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "TruncateComplete", "oncompletetarget", gameObject));
			} else {
				Vector3 pos = targets[0].transform.localPosition;
				pos.y -= 1;
				targets[0].transform.localPosition = pos;
				pos = targets[1].transform.localPosition;
				pos.y += 1;
				targets[1].transform.localPosition = pos;
				TruncateComplete();
			}
			// Each truncate moves the targets 1 unit inward and narrows the number range by 2 at
			// each end, so the same currentNum sits closer to an end.
			maxY++;
			minY--;
			winNum += 2;
			loseNum -= 2;
		}
	}
	
	private void TruncateComplete(){
		truncating = false;
	}
	
	/// <summary>
	/// value is a half-column fill count: 0 gives the strongest emission, 1 and 2 clear and emit
	/// weaker, and 3 or more hides the system.
	/// </summary>
	private void setParticleSystem(int index, int player, int value){
		ParticleSystem ps = column_particles[index, player];
		if(value == 0){
			ps.gameObject.SetActive(true);
			ps.startLifetime = 2.54f;
			ps.startSpeed = 6f;
			ps.emissionRate = 30;
		} else if(value == 1){
			ps.Clear();
			ps.gameObject.SetActive(true);
			ps.startLifetime = 2.3f;
			ps.startSpeed = 1f;
			ps.emissionRate = 10;
		} else if (value == 2){
			ps.Clear();
			ps.gameObject.SetActive(true);
			ps.startLifetime = 1.6f;
			ps.startSpeed = 0.5f;
			ps.emissionRate = 8;
		} else {
			ps.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Linear remap with no clamping; callers clamp. For example map(26, 20, 44, -11.14, -2.21)
	/// gives -8.9075.
	/// </summary>
	float map(float value, float istart, float istop, float ostart, float ostop){
		return ostart + (ostop - ostart) * ((value - istart) / (istop - istart));
	}
}
