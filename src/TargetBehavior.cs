using UnityEngine;

public class TargetBehavior : MonoBehaviour {

	public VersusBar versusbar;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Called by name, for example from an animation event, so it has no callers in code.
	/// </summary>
	void TriggerTruncate()
	{
		versusbar.DoTruncate(true);
	}
}
