using UnityEngine;

// One entry of the achievement viewer: unlocked once its counter value reaches the goal.
public class AchievementButton : MonoBehaviour {

	public string counterName = "totaldata";
	public string valueName;
	public int goal = 1;
	public bool unlocked;

	public void updateButtonView(AchievementManager manager)
	{
		AchievementManager.Counter c;
		int value;
		unlocked = valueName != null
			&& AchievementManager.user.counter.TryGetValue(counterName, out c)
			&& c.values.TryGetValue(valueName, out value)
			&& value >= goal;
	}
}
