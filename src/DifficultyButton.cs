using UnityEngine;
using UnityEngine.UI;

public class DifficultyButton : MonoBehaviour {
	public Slider slider;
	public int difficulty;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Sets the slider only on release, and only while the pointer is over this collider.
	/// </summary>
	void OnMouseOver() {
		if (Input.GetMouseButtonUp (0))
		{
			slider.value = difficulty;
		}
	}
}
