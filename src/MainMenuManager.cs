/*
 * Shows one child panel at a time, keyed by child name. Awake hides every child and opens
 * "default" without sound. setState swaps the visible panel and points the back button at the
 * panel being left.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuManager : MonoBehaviour 
{
	private MainMenuState back;
	public Dictionary<string, Transform> menuItems = new Dictionary<string, Transform>();
	string state = "default";
	
	// Use this for initialization
	void Awake () 
	{
		foreach (Transform child in transform) 
		{
			menuItems[child.name] = child;
			if( child.name == "back" )
				back = child.GetComponent<MainMenuState>();
				
			child.gameObject.SetActive(false);
		}
		
		setState("default", false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void setState( string stateIn, bool playAudio = true )
	{
		if(menuItems[stateIn] != null)
		{
			if( stateIn != "default" )
			{
				back.gameObject.SetActive(true);
				// The outgoing state is recorded before state changes, so clicking back reopens
				// the previous panel.
				back.state = state;
			}
			else
				back.gameObject.SetActive(false);
				
			if( playAudio )
				GetComponent<AudioSource>().Play();
			
			menuItems[state].gameObject.SetActive(false);
			
			state = stateIn;
			
			menuItems[state].gameObject.SetActive(true);
		}
	}
}
