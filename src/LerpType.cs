/*
 * Easing curves a movement can use: out-quad, out-back or linear.
 */
using UnityEngine;

public enum LerpType {
	OutQuad,
	OutBack,
	Linear
}
