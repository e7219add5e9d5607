/*
 * Moves on to a harder rematch when the button is released, unless the ad gate stops it. When ads
 * are active and no plays remain, it shows a rewarded ad, logs an analytics event and stops.
 * Otherwise it uses up one play, and goToNextLevel raises the CPU difficulty, picks a new random
 * opponent and reloads the current scene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class NextLevelButton : MonoBehaviour {
	
	void Start () {}
	
	void Update () {}

	private void ButtonUp() {

		if (AdArcadeManager.AdsActive() && AdArcadeManager.getPlaysLeft() <= 0) {
			UnityAds.ShowRewardedAd();
			this.SendMessage("resetParams", true, SendMessageOptions.DontRequireReceiver);
			string customEvtName = "Ad triggered";
			Dictionary<string, object> obj = new Dictionary<string, object>();
			obj.Add("source", "Next Level button");
			UnityEngine.Analytics.Analytics.CustomEvent(customEvtName, obj);
			return;
		} else if (AdArcadeManager.AdsActive()) {
			AdArcadeManager.subtractPlays(1);
		}
		goToNextLevel();
	}

	private void goToNextLevel() {
		GameData.CPUdifficulty = Mathf.Clamp(GameData.CPUdifficulty + 1f, 0f, 10f );
		
		List<string> newCharacters = new List<string>(GameData.ourCharacters);

		int count = 0;
		for (int j = 0; j < newCharacters.Count; j++){
			if (newCharacters[j] == GameData.playerSelects[1] || newCharacters[j] == GameData.playerSelects[0]){
				newCharacters.RemoveAt(j);
				// Stepping back after RemoveAt keeps the element that shifted into slot j from
				// being skipped.
				j--;
				count++;
				if (count == 2){
					break;
				}
			}
		}
		var characterArr = newCharacters.ToArray ();
		int x = UnityEngine.Random.Range(0,characterArr.Length);
		GameData.playerSelects[0] = characterArr[x];

    	Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }
	
}
