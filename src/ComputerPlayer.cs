using UnityEngine;
using System.Collections.Generic;

// The CPU opponent for player 0. Its play is not written yet: for now it only keeps the
// difficulty it is given and the breakable groups the board reports.
public class ComputerPlayer : MonoBehaviour {

	private float difficulty;
	private List<IntVector2> breakableGroups = new List<IntVector2>();

	public void setDifficulty(float level)
	{
		difficulty = level;
	}

	// The board reports every group's top-left cell on each slot update, so repeats are dropped.
	public void AddBreakableGroup(int x, int y)
	{
		IntVector2 group = new IntVector2(x, y);
		if (!breakableGroups.Contains(group))
			breakableGroups.Add(group);
	}
}
