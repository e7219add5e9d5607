/*
 * A grid rectangle made of a top-left cell, a width, a height and a character value; the
 * three-argument constructor fixes the size at 2 by 2.
 */
using UnityEngine;

public class Group {
	public int tlX;
	public int tlY;
	public int character;
	public int w;
	public int h;
	
	public Group(int xIn, int yIn, int charIn) {
		tlX = xIn;
		tlY = yIn;
		character = charIn;
		w = 2;
		h = 2;
	}
	
	public Group(int xIn, int yIn, int characterIn, int wIn, int hIn) {
		tlX = xIn;
		tlY = yIn;
		character = characterIn;
		w = wIn;
		h = hIn;
	}
}
