/*
 * Runs the title screen's mode choice and its one-player submenu. switchMode writes GameData
 * fields and loads a scene for versus, CPU match and survival; for one-player it runs
 * animateCoverIn instead. That coroutine shows the submenu items, scaling them up from zero, then
 * hides the main screen objects and brings in the back button. Back undoes this at once, and
 * Escape calls it only while currentMode is onePlayer. A survival start shows a rewarded ad
 * instead of loading when ads are active and no plays are left. positionAdsMenu shows or hides the
 * ads menu and shifts mainscreenGOs[1] to match, both at Start and on adsMetaUpdated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class TitleMenu : MonoBehaviour {
	//Button positions
	[SerializeField] GameObject[] mainscreenGOs;
	[SerializeField] Transform backButton;
	/// <summary>
	/// coverOffY is the cover's resting y; coverOnY is filled in Start from the top edge of the
	/// screen.
	/// </summary>
	[SerializeField] Transform cover; private float coverOffY; private float coverOnY;
	[SerializeField] Transform onePlayerMenu; Transform[] onePlayerItems;
	[SerializeField] Transform adsMenu;

	ModeSelect currentMode = ModeSelect.none;

	bool coverOn = false;

	// Use this for initialization
	void Start () 
	{
		//Moves back button off screen left/down
		float sign = -1f;
		// Both axes are -1.1, so the back button starts down and to the left; hideBackButton uses
		// the same offset.
		Vector3 offPos = new Vector3(1.1f * sign, 1.1f * sign, 0f);
		if(backButton.gameObject.activeSelf)
			backButton.SendMessage("setPosition", (backButton.position + offPos));

		coverOffY = cover.position.y;
		// The top-right screen corner is mapped to world space, and only its y is kept.
		coverOnY = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)).y;

		//effectively hides off screen children in the single player menu
		onePlayerItems = new Transform[onePlayerMenu.childCount];
		for (int i = 0; i < onePlayerItems.Length; i++) {
			onePlayerItems[i] = onePlayerMenu.GetChild(i);
			onePlayerItems[i].gameObject.SetActive(false);
		}

		positionAdsMenu();
	}
	
	// Update is called once per frame
	void Update () {
	
		//check for back button
		if(currentMode == ModeSelect.onePlayer && Input.GetKeyDown(KeyCode.Escape))
		{
			Back ();
		}
	}

	/// <summary>
	/// currentMode is set at the end, except on the survival ad path, which returns first and keeps
	/// the previous mode.
	/// </summary>
	void switchMode(ModeSelect modeIn)
	{
		if(modeIn == ModeSelect.twoPlayer)
		{
			GameData.boardMode = "versus";
			GameData.gameMode = GameMode.Versus;
			GameData.CPUplayer = false;

			//Move the cover display cover thing back to the top super quickly
			cover.position = new Vector3(cover.position.x, coverOnY, cover.position.z);

			Application.LoadLevel("charSelectv2");
		}
		else if(modeIn == ModeSelect.onePlayer)
		{
			StartCoroutine(animateCoverIn(true));
		}
		else if(modeIn == ModeSelect.onePlayerMatch)
		{
			GameData.boardMode = "versus";
			GameData.gameMode = GameMode.Versus;
			GameData.CPUplayer = true;
			Application.LoadLevel("charSelectv2");
		}
		else if(modeIn == ModeSelect.survival){

			GameData.boardMode = string.Empty;
			GameData.gameMode = GameMode.Survival;
			GameData.CPUplayer = false;

			//Ad Arcade for Survival
			if(AdArcadeManager.AdsActive() && AdArcadeManager.getPlaysLeft() <= 0)
			{
				UnityAds.ShowRewardedAd();
				Analytics.CustomEvent("Ad triggered", new Dictionary<string, object> 
				{{"source", "Survival button"}});

				//This resets params when the ad sucessfully completes
				transform.FindChild("1player/survival").SendMessage("resetParams", true);
				// The one-player menu stays open, so the mode stays one-player for the back key.
				return;
			}
			else
			{
				// When ads are active, each survival start costs one play.
				if(AdArcadeManager.AdsActive())
					AdArcadeManager.subtractPlays(1);

				Application.LoadLevel("survival");
			}
		}

		currentMode = modeIn;
	}

	IEnumerator delayLoadLevel(float delay, string lvl)
	{
		yield return new WaitForSeconds(delay);
		Application.LoadLevel(lvl);
	}

	//MENU: animate cover in
	IEnumerator animateCoverIn(bool showMenu)
	{
		float t = 0f;
		float duration = .15f;
		// animateCoverOut's loop runs only while coverOn is false, so setting it here stops that
		// animation on its next frame, and the reverse also holds.
		coverOn = true;

		if(showMenu)
		{
			//SHOW onePlayerMenu
			for (int i = 0; i < onePlayerItems.Length; i++) {
				onePlayerItems[i].gameObject.SetActive(true);
			}
		}

		cover.position = new Vector3(cover.position.x, coverOnY, cover.position.z);

		// The loop stops after 0.15 seconds, or sooner if animateCoverOut clears coverOn.
		while(t < duration && coverOn)
		{
			t += Time.deltaTime;
			float p = Mathf.Clamp01(t / duration);

			if(showMenu)
			{
				Vector3 scale = Vector3.Lerp(Vector3.zero, Vector3.one, VoHelp.SmoothOut(p));

				//SCALE onePlayerMenu
				
				for (int i = 0; i < onePlayerItems.Length; i++) {
					onePlayerItems[i].localScale = scale;
				}
			}

			// p reaches 1 only on the frame where t passes the duration, so the main screen hides
			// just as the menu reaches full size.
			if(p == 1)
			{
				setMainscreenGOsActive(false);
			}
			yield return null;
		}

		// The back button is brought in even if the loop ended early.
		if(showMenu)
			showBackButtonNow();
	}

	void setMainscreenGOsActive(bool active)
	{
		for(int i = 0; i < mainscreenGOs.Length; i++)
			mainscreenGOs[i].SetActive(active);
	}

	IEnumerator animateCoverOut()
	{
		hideBackButton();
		setMainscreenGOsActive(true);

		float t = 0f;
		float duration = .15f;
		coverOn = false;
		
		while(t < duration && !coverOn)
		{
			t += Time.deltaTime;
			float p = Mathf.Clamp01(t / duration);
			float posY = Mathf.Lerp(coverOnY, coverOffY, p);

			// The first item's active state stands for the whole submenu, so onePlayerMenu needs
			// at least one child.
			if(onePlayerItems[0].gameObject.activeSelf)
			{
				// Multiplying p by 5 finishes the shrink in the first fifth of the 0.15 seconds;
				// for example, p = 0.1 gives 0.5 before easing.
				Vector3 scale = Vector3.Lerp(Vector3.one, Vector3.zero, VoHelp.SmoothOut(Mathf.Clamp01(p * 5f)));
				for (int i = 0; i < onePlayerItems.Length; i++) {
					onePlayerItems[i].localScale = scale;
				}
			}		

			//Update cover
			cover.position = new Vector3(cover.position.x, posY, cover.position.z);

			if(p == 1 && onePlayerItems[0].gameObject.activeSelf)
			{
				//hide one player menu items
				for (int i = 0; i < onePlayerItems.Length; i++) {
					onePlayerItems[i].gameObject.SetActive(false);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Unlike animateCoverOut, Back applies the final state in one step, with no animation.
	/// </summary>
	void Back()
	{
		hideBackButton();
		setMainscreenGOsActive(true);
		
		//hide one player menu items
		for (int i = 0; i < onePlayerItems.Length; i++) {
			onePlayerItems[i].localScale = Vector3.zero;
			onePlayerItems[i].gameObject.SetActive(false);
		}
		
		//Move the cover display cover thing back to the top
		cover.position = new Vector3(cover.position.x, coverOffY, cover.position.z);
		currentMode = ModeSelect.none;
	}

	void showBackButtonNow()
	{
		float sign = 1f;
		Vector3 offPos = new Vector3(1.1f * sign, 1.1f * sign, 0f);
		// The origin moves up and right by 1.1, the opposite of the offset used in Start and
		// hideBackButton, then the button is sent back to it.
		backButton.SendMessage("overrideOrigin", (backButton.localPosition + offPos));
		backButton.SendMessage("ReturnToOrigin", true, SendMessageOptions.DontRequireReceiver);
	}

	void hideBackButton()
	{
		if(backButton != null)
			backButton.SendMessage("TargetOffsetFromOrigin", new Vector3(-1.1f, -1.1f, 0f), SendMessageOptions.DontRequireReceiver);
	}

	void adsMetaUpdated()
	{
		positionAdsMenu();
	}

	void positionAdsMenu()
	{
		if(AdArcadeManager.AdsActive())
		{
			adsMenu.gameObject.SetActive(true);
			// mainscreenGOs needs at least two entries; its second one moves up by one local unit
			// while the ads menu is visible.
			mainscreenGOs[1].transform.localPosition = new Vector3(0,1,0);
		}
		else
		{
			adsMenu.gameObject.SetActive(false);
			mainscreenGOs[1].transform.localPosition = Vector3.zero;
		}
	}
}
