/*
 * Three stages of a slide: NEW, TICK and RELEASED.
 */
using UnityEngine;

public enum SlideState {
	NEW,
	TICK,
	RELEASED
}
