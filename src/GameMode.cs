using UnityEngine;

// Versus, TwoP and Classic name the one local versus game: the code only ever sets Versus and
// tests the other two names for the same game.
public enum GameMode {
	Arcade,
	Survival,
	Versus,
	TwoP = Versus,
	Classic = Versus
}
