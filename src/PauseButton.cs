/*
 * Toggles pause when the button is released. A running game is frozen by setting timeScale to 0,
 * the menu is turned toward this button's player and opened, and the music pauses. A frozen game
 * is resumed by doing the reverse.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	private Board board;
	private MenuManager menu;
	public int player = 1;

	void Start () {
		board = GameObject.Find("Board").GetComponent<Board>();
		menu = GameObject.Find("Menu").GetComponent<MenuManager>();
	}
	
	void Update () {
	
	}
	
	private void ButtonUp(){
		if (Time.timeScale != 0){
			Time.timeScale = 0;
			menu.setPauseRotation( player );
			menu.openMenu(0,0.2f,true);
			board.PauseMusic();
		}else{
			menu.closeMenu();
			Time.timeScale = 1;
			board.UnpauseMusic();
		}
	}
}
