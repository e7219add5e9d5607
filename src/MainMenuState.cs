using UnityEngine;

public class MainMenuState : MonoBehaviour 
{
	public MainMenuManager menu;
	public string state;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Fires only on the frame the left button goes down while the pointer is over this collider.
	/// </summary>
	void OnMouseOver() 
	{
		if(Input.GetMouseButtonDown(0))
			menu.setState(state);
	}
}
