/*
 * Choices on the mode menu, from none through survival to Back.
 */
using UnityEngine;

public enum ModeSelect {
	none,
	onePlayer,
	twoPlayer,
	onePlayerMatch,
	survival,
	Back
}
