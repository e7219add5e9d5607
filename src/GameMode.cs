using UnityEngine;

// Versus, TwoP and Classic name the one local versus game: the code only ever sets Versus and
// tests the other two names for the same game. Versus comes first, so it is the mode a launch
// starts in (GameData.gameMode is not set before the first match).
public enum GameMode {
	Versus,
	Arcade,
	Survival,
	TwoP = Versus,
	Classic = Versus
}
