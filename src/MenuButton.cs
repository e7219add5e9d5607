/*
 * Handles a menu button release, with the action chosen by the loadLevel string. It can start a
 * countdown animation, move the camera or a screen for the tutorial and settings views, or fall
 * through to doYourThing. doYourThing writes the board and game modes into GameData, then restarts
 * arcade, reloads the current level or loads a named level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuButton : MonoBehaviour 
{
	private bool countdownStarted = false;
	
	public bool countdown;

	public string loadLevel;
	public string boardMode = "";
	public GameMode gameMode;
	public bool CPUon;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void startCountdown()
	{
		// The flag lets the Countdown trigger fire only once, however often the button is
		// released.
		if(!countdownStarted)
		{
			GetComponent<Animator>().SetTrigger("Countdown");
			
			countdownStarted = true;
		}
	}
	
	void doYourThing()
	{
		// "reset" clears GameData.boardMode, an empty boardMode leaves it unchanged, and any other
		// value overwrites it.
		if(boardMode == "reset")
		{
			GameData.boardMode = "";
		}
		else if(boardMode != "")
			GameData.boardMode = boardMode;
		
		Debug.Log( GameData.boardMode );
		
		GameData.gameMode = gameMode;
			
			
		if(loadLevel.ToLower() == "reset")
		{
			if(gameMode == GameMode.Arcade)
			{
				GameManager.manager.arcade.restart();
			}
			else
			{
				// With ads active and no plays left, a rewarded ad is shown instead of reloading;
				// otherwise one play is spent and the current level reloads.
				if( AdArcadeManager.AdsActive() && AdArcadeManager.getPlaysLeft() <= 0 )
				{
					//fire off an ad
					UnityAds.ShowRewardedAd();
	
					//pause everything until the add has completed, using corrected values
					SendMessage("resetParams", true, SendMessageOptions.DontRequireReceiver);
					UnityEngine.Analytics.Analytics.CustomEvent("Ad triggered", new Dictionary<string, object>{{"source", "Menu Button"}});
				}
				else
				{
					if(AdArcadeManager.AdsActive())
						AdArcadeManager.subtractPlays(1);
					
					Board board = GameObject.Find("Board").GetComponent<Board>();
					CPUon = GameData.CPUplayer;

					boardMode = GameData.boardMode;
					gameMode = GameData.gameMode;
					
					// Time.timeScale carries over across scene loads, so it is set back to 1
					// first.
					Time.timeScale = 1.0f;
					Application.LoadLevel(Application.loadedLevel);
				}
			}
		}
		else
		{
			Time.timeScale = 1.0f;

			if(boardMode != "")
			{
				GameData.CPUplayer = CPUon;
			}
			
			Application.LoadLevel(loadLevel);
		}
	}
	
	void ButtonUp()
	{
		if(countdown)
		{
			startCountdown();
		}
		else
		{
			if(loadLevel == "howtoplayopen")
			{
				GameData.StartTutorial = true;
				Application.LoadLevel(1);
			}
			else if(loadLevel == "htpBack")
			{
				iTween.MoveBy		( Camera.main.gameObject,		new Vector3( -10.0f, 0.0f, 0.0f ),					1.0f );
			}
			else if(loadLevel == "htpNext")
			{
				iTween.MoveTo		( Camera.main.gameObject,		new Vector3( 20.0f, 0.0f, -10.0f ),					1.0f );
			}
			else if(loadLevel == "howtoplayclose")
			{
				Transform screen = GameObject.Find("howtoplayscreen").transform;
				Vector3 pos = screen.position;
				pos.x = -15.0f;
				screen.position = pos;
			}
			else if(loadLevel == "settingsopen")
			{
				iTween.MoveTo		( Camera.main.gameObject,		new Vector3( -5.0f, 0.0f, -10.0f ),					0.6f );	
				// Each settings button disables its own collider and enables the other one's, so
				// only one of the pair takes clicks at a time.
				GetComponent<Collider2D>().enabled = false;
				GameObject.Find("SettingsClose").GetComponent<Collider2D>().enabled = true;
			}
			else if(loadLevel == "settingsclose")
			{
				iTween.MoveTo		( Camera.main.gameObject,		new Vector3( 0.0f, 0.0f, -10.0f ),					0.6f );	
				GetComponent<Collider2D>().enabled = false;
				GameObject.Find("SettingsButton").GetComponent<Collider2D>().enabled = true;
			}
			else
				doYourThing();
		}
	}
}
