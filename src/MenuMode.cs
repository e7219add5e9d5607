/*
 * Menu states the game can show, such as twopPaused or ArcadeWin.
 */
using UnityEngine;

public enum MenuMode {
	twopPaused,
	endGame,
	onePwon,
	DefaultPaused,
	ArcadeLose,
	ArcadePaused,
	MainMenuOnly,
	ArcadeWin
}
