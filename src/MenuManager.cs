/*
 * Drives an in-game overlay menu whose buttons are child transforms looked up by name. Awake
 * indexes the children, and Start finds the menu root, restart spinner, dim cover and board, then
 * picks a layout. updateMenuMode chooses a MenuMode from the game mode, scene name, board state
 * and CPU settings, and setMenuMode hides every item before showing and placing the ones that mode
 * uses. openMenu refreshes the layout outside arcade, pops the menu in with a tween and fades the
 * cover in, while closeMenu snaps everything back and restores the pause buttons. Tweens run on
 * unscaled time whenever timeScale is zero, so they still play while the game is paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {

	GameObject menu;
	GameObject spinner;
	/// <summary>
	/// Slot 0 is optional and null-checked before use; slot 1 is messaged unconditionally, so it
	/// must be assigned.
	/// </summary>
	public Transform[] pauseButtons = new Transform[2];
	/// <summary>
	/// Keyed by child name, so two children with the same name leave only the last one reachable.
	/// </summary>
	public Dictionary<string,Transform> menuItems = new Dictionary<string, Transform>();
	GameObject cover;
	Transform playArrow;
	Board board;
	bool isTutorial;
	/// <summary>
	/// Base touch-area size; the enlarged, centered play button in twopPaused gets 1.5 × 1.25 =
	/// 1.875.
	/// </summary>
	float touchRectSize = 1.5F;
	
	
	// Use this for initialization
	void Awake () {
		// Filled in Awake so the name lookup is ready before Start or any other caller reaches
		// setMenuMode.
		foreach(Transform child in transform)
		{
			menuItems[child.name] = child;
			// In arcade the rematch button is switched to arcade mode and no longer fires on
			// release.
			if(child.name == "rematch" && GameData.gameMode == GameMode.Arcade)
			{
				child.GetComponent<MenuButton>().gameMode = GameMode.Arcade;
				child.GetComponent<GenericButtonBehavior>().activeOnUp = false;
			}
			if(child.name == "play")
			{
				playArrow = child.GetChild(0);
			}
		}
		isTutorial = GameData.StartTutorial;
	}
	
	void Start () {
	
		menu = GameObject.Find("Menu");
		spinner = GameObject.Find("Menu/rematch/sprite");
		cover = GameObject.Find("GameOverCover");
		
		board = GameObject.Find("Board").GetComponent<Board>();
		
		
		// The spin is built once, looping one negative turn every 3 seconds on unscaled time, then
		// paused; only the endGame layout resumes it and closeMenu pauses it again.
		if(spinner != null)
		{
			iTween.RotateBy(spinner, iTween.Hash(
						"amount", new Vector3(0, 0, -1.0F),
						"time",3.0f,
						"name","restartSpinner",
						"looptype",iTween.LoopType.loop,
						"ignoretimescale",true,
						"easetype",iTween.EaseType.linear
						));
			iTween.Pause(spinner);
		}
		updateMenuMode();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void updateMenuMode()
	{
		// Checks run in order and the first match wins, e.g. a CPU two-player game at difficulty 4
		// that is over with winner 1 skips the first three branches and gets onePwon, while the
		// same game won by player 0 falls through to endGame.
		if(GameData.gameMode == GameMode.Arcade)
		{
			setMenuMode(MenuMode.ArcadePaused);
			
		}
		else if((Application.loadedLevelName == "survival" || GameData.gameMode == GameMode.TwoP) && !board.gameOver)
		{
			setMenuMode(MenuMode.twopPaused);
		}
		else if(Application.loadedLevelName == "survival" && board.gameOver)
		{
			setMenuMode(MenuMode.DefaultPaused);
		}
		else if(GameData.CPUplayer && GameData.CPUdifficulty < 10 && GameData.gameMode == GameMode.TwoP && board.gameOver && board.getWinner() == 1)
		{
			setMenuMode(MenuMode.onePwon);
		}
		else
		{
			setMenuMode(MenuMode.endGame);
		}
		
		// The ads buttons are added on top of whichever layout was chosen, once the game is over
		// and getPlaysLeft returns 0.
		if(board.gameOver && AdArcadeManager.getPlaysLeft() == 0)
		{
			menuItems["Ads Buttons"].gameObject.SetActive(true);
		}
	}
	
	public void setMenuMode(MenuMode modeIn)
	{
		
		// Everything is hidden first so each layout starts from a blank menu; after a finished
		// survival game the final score, high score, image share and leaderboard items stay
		// visible alongside the layout.
		foreach(KeyValuePair<string, Transform> item in menuItems)
		{
			if(Application.loadedLevelName == "survival" && board.gameOver)
			{
				if(item.Value.gameObject.name == "finalscore" || item.Value.gameObject.name == "highscore" || item.Value.gameObject.name == "share image" || item.Value.gameObject.name == "Leaderboard")
				{
					item.Value.gameObject.SetActive(true);
					continue;
				}
			}
			item.Value.gameObject.SetActive(false);
			
		}
		// Three-button layouts space items 2.5 units apart on x and two-button layouts sit at
		// ±1.15; a mode with no case leaves only the items kept above.
		switch(modeIn)
		{
		case MenuMode.twopPaused:
			menuItems["play"].gameObject.SetActive(true);
			menuItems["play"].localPosition = new Vector3(0,0,0);
			menuItems["play"].localScale = new Vector3(1.25F,1.25F,1.25F);
			menuItems["play"].SendMessage("SetSquareRectSize",touchRectSize * 1.25F);
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(-2.5F,0,0);
			menuItems["rematch"].gameObject.SetActive(true);
			menuItems["rematch"].localPosition = new Vector3(2.5F,0,0);
			menuItems["rematch"].GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			spinner.GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			break;
		case MenuMode.endGame:
			menuItems["rematch"].gameObject.SetActive(true);
			menuItems["rematch"].localPosition = (new Vector3(0,0,0));
			menuItems["rematch"].GetComponent<tk2dSprite>().scale = new Vector3(1F,1F,1F);
			spinner.GetComponent<tk2dSprite>().scale = new Vector3(1F,1F,1F);
			iTween.Resume(spinner);
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(-2.5F,0,0);
			menuItems["character select"].gameObject.SetActive(true);
			menuItems["character select"].localPosition = new Vector3(2.5F,0,0);
			break;
		case MenuMode.onePwon:
			menuItems["nextLevel"].gameObject.SetActive(true);
			menuItems["nextLevel"].localPosition = new Vector3(0,0,0);
			menuItems["nextLevel"].GetComponent<tk2dSprite>().scale = new Vector3(1F,1F,1F);
			spinner.GetComponent<tk2dSprite>().scale = new Vector3(1F,1F,1F);
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(-2.5F,0,0);
			menuItems["rematch"].gameObject.SetActive(true);
			menuItems["rematch"].localPosition = new Vector3(2.5F,0,0);
			menuItems["rematch"].GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			spinner.GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			// isTutorial was captured in Awake; outside the tutorial the share text names the
			// level just beaten, and without video sharing the image button moves to center x
			// since it has no partner.
			if(!isTutorial)
			{
				menuItems["share image"].gameObject.SetActive(true);
				activateOnePlayerShare();
				
				if(PlayerPrefs.GetInt("video sharing",0)==1)
				{
					menuItems["share video"].gameObject.SetActive(true);
				}
				else
				{
					CenterImageShare();
				}
				
			}
			break;
		case MenuMode.DefaultPaused:
			menuItems["rematch"].gameObject.SetActive(true);
			menuItems["rematch"].localPosition = (new Vector3(1.15F,0,0));
			menuItems["rematch"].GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			
			spinner.GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(-1.15F,0,0);
			break;
			
		case MenuMode.ArcadeLose:
			menuItems["rematch"].gameObject.SetActive(true);
			menuItems["rematch"].localPosition = (new Vector3(1.15F,0,0));
			menuItems["rematch"].GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			spinner.GetComponent<tk2dSprite>().scale = new Vector3(0.8F,0.8F,0.8F);
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(-1.15F,0,0);
			break;

		case MenuMode.ArcadePaused:
			menuItems["play"].gameObject.SetActive(true);
			menuItems["play"].localPosition = new Vector3(1.15F,0,0);
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(-1.15F,0,0);
			break;
			
		case MenuMode.MainMenuOnly:
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(0,0,0);
			break;
			
		case MenuMode.ArcadeWin:
			menuItems["main menu"].gameObject.SetActive(true);
			menuItems["main menu"].localPosition = new Vector3(0,-3.4f,0);
			break;
		}
		
		// Finished local two-player games get a centered video-share button; when player 0 won it
		// is mirrored in y and turned 180 degrees to face that side.
		if(GameData.gameMode == GameMode.TwoP && PlayerPrefs.GetInt("video sharing",0)==1 && !GameData.CPUplayer && !GameData.StartTutorial && board.gameOver)
		{
			menuItems["share video"].gameObject.SetActive(true);
			Vector3 newPos = menuItems["share video"].localPosition;
			newPos.x =0;
			if(board.getWinner()==0)
			{
				newPos.y *=-1;
				menuItems["share video"].localEulerAngles = new Vector3(0,0,180);
			}
			
			menuItems["share video"].localPosition = newPos;
		}
	}
	
	/// <summary>
	/// Keeps y and z and zeroes only x.
	/// </summary>
	void CenterImageShare()
	{
		Vector3 newPos = menuItems["share image"].transform.localPosition;
		newPos.x=0;
		menuItems["share image"].transform.localPosition = newPos;
	}
	
	/// <summary>
	/// Player 0 gets the arrow flipped 180 degrees and nudged to x −0.07; any other value gets 0
	/// degrees and +0.07.
	/// </summary>
	public void setPauseRotation(int playerIn)
	{
		Vector3 arrowAngles = playArrow.localEulerAngles;
		arrowAngles.z = playerIn == 0 ? 180.0F : 0.0F;
		playArrow.localEulerAngles = arrowAngles;
		Vector3 playPos = playArrow.localPosition;
		playPos.x = playerIn == 0 ? -0.07f : 0.07f;
		playArrow.localPosition = playPos;
	}
	
	public void openMenu(float delay, float time, bool activateCover = true)
	{
		// Gestures are ended first so input in progress on the board stops as the menu appears.
		board.endAllGestures();
		// Arcade keeps whatever layout setMenuMode last applied.
		if(GameData.gameMode != GameMode.Arcade)
			updateMenuMode();
		// Scale starts at zero so the easeOutBack tween grows the menu to 0.9 × 0.9 after the
		// delay.
		menu.transform.localScale = new Vector3(0,0,0);
		// Arcade and survival center the menu on the camera; versus and columns use a fixed spot;
		// other board modes keep the current position.
		if(GameData.gameMode == GameMode.Arcade || board.mode == "survival")
		{
			menu.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y,-2.0F);
		}
		else if(board != null)
		{
			if(board.mode == "versus" || board.mode == "columns")
			{
				menu.transform.position = new Vector3(-0.013F, -1.45F, -2.0F);
			}
		}
		// With timeScale at zero a scaled-time tween would never advance.
		bool ignoreTime = false;
		if(Time.timeScale == 0)
			ignoreTime = true;
		iTween.ScaleTo(menu,iTween.Hash(
						"time",time,
						"delay",delay,
						"scale",new Vector3(0.9F,0.9F,1),
						"easetype",iTween.EaseType.easeOutBack,
						"ignoretimescale",ignoreTime
						));
		if(activateCover)
		{
			animateCoverIn(delay,time);
		}
		// The pause buttons are moved aside every time the menu opens, whether or not the cover is
		// used.
		hidePauseButtons();
	}
	
	/// <summary>
	/// Fades the cover's alpha from 0 to 0.7 over half the given time, calling setColor on the
	/// cover each update; the renderer is enabled first so the fade is visible.
	/// </summary>
	public void animateCoverIn(float delay, float time){
		bool ignoreTime = false;
		if(Time.timeScale == 0)
			ignoreTime = true;
		cover.GetComponent<Renderer>().enabled = true;
		Color newCol = cover.GetComponent<tk2dSlicedSprite>().color;
		iTween.ValueTo(cover,iTween.Hash("from",new Color(newCol.r,newCol.g,newCol.b,0),
						"to",new Color(newCol.r,newCol.g,newCol.b,0.7F),
						"time",time * 0.5F,
						"onupdatetarget",cover,
						"onUpdate","setColor",
						"delay",delay,
						"ignoretimescale",ignoreTime
						));	
	}
	
	/// <summary>
	/// Reverse fade with no delay; the completion callback is aimed at this object because
	/// disableCover is defined here, not on the cover.
	/// </summary>
	public void animateCoverOut(float time){
		bool ignoreTime = false;
		if(Time.timeScale == 0)
			ignoreTime = true;
		Color newCol = cover.GetComponent<tk2dSlicedSprite>().color;
		iTween.ValueTo(cover,iTween.Hash("to",new Color(newCol.r,newCol.g,newCol.b,0),
						"from",new Color(newCol.r,newCol.g,newCol.b,0.7F),
						"time",time * 0.5F,
						"onupdatetarget",cover,
						"onUpdate","setColor",
						"onComplete","disableCover",
						"oncompletetarget",this.gameObject,
						"ignoretimescale",ignoreTime
						));	
	}
	
	void disableCover()
	{
		cover.GetComponent<Renderer>().enabled = false;
	}
	
	/// <summary>
	/// Closes instantly with no tween: the menu is moved aside on x, the cover is made transparent
	/// and hidden, and the spinner is paused.
	/// </summary>
	public void closeMenu()
	{
		Vector3 newPos = menu.transform.position;
		newPos.x = -18.24f;
		menu.transform.position = newPos;
		Color newCol = cover.GetComponent<tk2dSlicedSprite>().color;
		cover.GetComponent<intermediateAnimatorSliced>().setColor(new Color(newCol.r,newCol.g,newCol.b,0));
		cover.GetComponent<Renderer>().enabled = false;
		if(spinner != null )
		{
			iTween.Pause(spinner);
		}
		showPauseButtons();
	}
	
	/// <summary>
	/// DontRequireReceiver lets the call pass silently when the button has no handler.
	/// </summary>
	void showPauseButtons()
	{
		if(pauseButtons[0] != null)
			pauseButtons[0].SendMessage("ReturnToOrigin",true,SendMessageOptions.DontRequireReceiver);
		pauseButtons[1].SendMessage("ReturnToOrigin",true,SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// The two buttons are pushed in opposite diagonal directions.
	/// </summary>
	void hidePauseButtons()
	{
		if(pauseButtons[0] != null)
			pauseButtons[0].SendMessage("TargetOffsetFromOrigin",new Vector3(1.1f,1.1f,0),SendMessageOptions.DontRequireReceiver);
		pauseButtons[1].SendMessage("TargetOffsetFromOrigin",new Vector3(-1.1f,-1.1f,0),SendMessageOptions.DontRequireReceiver);
	}
		
	/// <summary>
	/// Builds the share text around the score string exactly as passed in.
	/// </summary>
	void activateSurvivalShare(string scoreIn)
	{
		ShareButton shareButton = menuItems["share image"].GetComponent<ShareButton>();
		shareButton.setShareText("I scored " + scoreIn + " in @bitbitblocks survival mode!");
	}
	
	/// <summary>
	/// Difficulty is rounded to the nearest whole level, so 3.6 shows as level 4.
	/// </summary>
	void activateOnePlayerShare()
	{
		ShareButton shareButton = menuItems["share image"].GetComponent<ShareButton>();
		shareButton.setShareText("I just beat level " + Mathf.RoundToInt(GameData.CPUdifficulty) + " in @bitbitblocks!");
	}

}
