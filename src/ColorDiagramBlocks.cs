/*
 * Tints every listed sprite with one colour chosen by this player's selection and the current
 * character index; setCharacter changes that index and repaints.
 */
using UnityEngine;

public class ColorDiagramBlocks : MonoBehaviour 
{

	public tk2dSlicedSprite[] sprites;
	public int player;
	SpriteDictionary spriteDictionary;
	int character = 1;

	// Use this for initialization
	void Start ()
	{
		spriteDictionary = GameObject.Find ("SpriteDictionary").GetComponent<SpriteDictionary> ();
		refreshSprites ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void refreshSprites()
	{
		// The outer index is the player's selection and the inner one is the character, which is 1
		// until setCharacter is called.
		Color col = spriteDictionary.charactercol [GameData.playerSelects [player]] [character];
		for(int i=0;i<sprites.Length;i++)
		{
			sprites[i].color = col;
		}
	}

	void setCharacter(int characterIn)
	{
		character = characterIn;
		refreshSprites ();
	}

}
