/*
 * Tracks each player's character choice in GameData.playerSelects, and entering the charSelect
 * scene clears both choices. setCharacter refuses a character the other player already holds and
 * records the choice. It shows the start button once both slots are filled, moves the player's
 * selector box to the clicked button, and updates every tagged selector before marking the clicked
 * one.
 */
using UnityEngine;

public class PlayerSelect : MonoBehaviour {
	private PlayerSelectedData data;
	
	private Transform[] selectorBoxes = new Transform[2];
	private Transform startButton;
	
	void Awake() {
		if (Application.loadedLevelName == "charSelect"){
			Debug.Log("clearing character selections");
			GameData.playerSelects[0] = string.Empty;
			GameData.playerSelects[1] = string.Empty;
		}

		selectorBoxes[0] = GameObject.Find("groupselect0").transform;
		selectorBoxes[1] = GameObject.Find("groupselect1").transform;
		startButton = GameObject.Find("startbutton").transform;

		Debug.Log( Application.loadedLevelName);
	}
	
	public void setCharacter( int player, string character, Transform buttonClicked){
		int otherPlayer;
		if (player == 0){
			otherPlayer = 1;
		}else{
			otherPlayer = 0;
		}

		if (character == GameData.playerSelects [otherPlayer])
			return;

		GameData.playerSelects[player] = character;
			
		//if all characters are selected, bring out start button
		if (GameData.playerSelects[0] != string.Empty && GameData.playerSelects[1] != string.Empty){
			Debug.Log("both players have been selected!");
			startButton.position = new Vector3(0f,0f,-1.5f);
		}
		
		selectorBoxes[player].transform.position = new Vector3(buttonClicked.position.x,buttonClicked.position.y,0.45f);
		GameObject[] charArr = GameObject.FindGameObjectsWithTag("CharacterSelector");
		// The other player's selectors check whether to disable this character, while this
		// player's selectors are deselected first. The message sent to buttonClicked afterwards
		// therefore leaves only that button selected.
		for ( int i = 0; i < charArr.Length; i++ ){
			characterSelector cs = charArr[i].GetComponent<characterSelector>();
			if ( cs.player != player ){
				cs.checkDisableCharacter(character);
			}else{
				cs.deselectThisCharacter();
			}
		}
		buttonClicked.SendMessage("selectThisCharacter");
	}
}
