/*
 * Gates leaving character select. Once both players' picks in GameData are non-empty, its collider
 * is enabled so that a tap can fire the animator's Tapped trigger. Sliders report picks through
 * setCharacter and drag state through playerIsDragging. When ads are active, a tap spends one
 * play, or shows a rewarded ad instead when no plays remain. LoadMain loads the main scene.
 */
using UnityEngine;

public class CharSelectMonitor : MonoBehaviour {
	
	Animator animator;
	bool tapped = false;
	bool[] playerDragging = new bool[2];
	
	// Use this for initialization
	void Awake () {
		animator = GetComponent<Animator> ();
	}
	
	void OnEnable() {
		GetComponent<TouchScript.Gestures.TapGesture>().Tapped += tappedHandler;

		// Returning to this screen with both picks already stored re-arms the collider and the
		// Active animation right away.
		if (GameData.playerSelects [0] != string.Empty && GameData.playerSelects [1] != string.Empty) {
			GetComponent<Collider2D> ().enabled = true;
			animator.SetTrigger ("Active");
		}
	}
	
	void OnDisable() {
		GetComponent<TouchScript.Gestures.TapGesture>().Tapped -= tappedHandler;
	}
	
	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	void Update () {
	
	}

	public void setCharacter (int player, string character) {
		GameData.playerSelects [player] = character;
		
		// Clearing either pick with an empty string disables the collider again until both are
		// set.
		if (GameData.playerSelects [0] != string.Empty && GameData.playerSelects [1] != string.Empty) {
			GetComponent<Collider2D> ().enabled = true;
		} else if (character == string.Empty && GetComponent<Collider2D>().enabled) {
			GetComponent<Collider2D>().enabled = false;
		}
	}
	
	public void playerIsDragging (int playerIn, bool isDragging) {
		playerDragging [playerIn] = isDragging;
	}
    
	private void tappedHandler(object sender, System.EventArgs e)
	{
        if (GameData.playerSelects[0] != string.Empty && GameData.playerSelects[1] != string.Empty && !tapped)
        {
            if (AdArcadeManager.AdsActive() && AdArcadeManager.getPlaysLeft() <= 0)
            {
                UnityAds.ShowRewardedAd();
            }
            else
            {
                if (AdArcadeManager.AdsActive())
                {
                    AdArcadeManager.subtractPlays(1);
                }
                animator.SetTrigger("Tapped");
                // The latch is never cleared here, so the Tapped trigger fires at most once for
                // this object.
                tapped = true;
            }
        }
	}
	
	public void LoadMain() {
		Application.LoadLevel ("main");
	}
}
