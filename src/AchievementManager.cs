using UnityEngine;
using System.Collections.Generic;

// Keeps the player's counters, e.g. user.counter["totaldata"].values["opened_story"], the times
// each viewer button was opened.
public class AchievementManager : MonoBehaviour {

	public class Counter {
		public Dictionary<string, int> values = new Dictionary<string, int>();
	}

	public class User {
		public Dictionary<string, Counter> counter = new Dictionary<string, Counter>();

		public User()
		{
			Counter total = new Counter();
			total.values["opened_story"] = 0;
			total.values["opened_score"] = 0;
			total.values["opened_achievement"] = 0;
			counter["totaldata"] = total;
		}
	}

	public static User user = new User();
}
