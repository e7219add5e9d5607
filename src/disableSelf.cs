using UnityEngine;

public class disableSelf : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Called by name, for example from an animation event or SendMessage.
	/// </summary>
	void DisableSelf () {
		gameObject.SetActive(false);
	}
}
