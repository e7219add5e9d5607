/*
 * Shows the saved survival color set on four sprites and cycles it. Start loads the set name from
 * PlayerPrefs and finds its position in GameData.ourCharacters. Each ButtonUp plays the attached
 * sound, advances to the next set with wraparound, saves it and recolors the sprites.
 */
using UnityEngine;

public class SurvivalColors : MonoBehaviour
{
	string set;
	int index;
	[SerializeField] private tk2dSprite[] sprites = new tk2dSprite[4];
	private SpriteDictionary spriteDictionary;

	// Use this for initialization
	void Start ()
	{
		spriteDictionary =
			GameObject.Find ("SpriteDictionary").GetComponent<SpriteDictionary> ();
		set = PlayerPrefs.GetString ("survival color", "basic");
		index = System.Array.IndexOf (GameData.ourCharacters, set);
		// An unknown saved name keeps set for the color lookup but starts the cycle at index 0, so
		// the next press picks the second entry.
		if (index < 0)
		{
			index = 0;
		}

		UpdateSprites();
	}

	void Update ()
	{

	}

	void UpdateSprites()
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			// Each sprite takes the palette entry at its own index, so sprites must not hold more
			// than four entries.
			sprites [i].color = spriteDictionary.charactercol [set] [i];
		}
	}

	void nextColor()
	{
		index++;
		if (index >= GameData.ourCharacters.Length)
		{
			index = 0;
		}
		set = GameData.ourCharacters [index];
		PlayerPrefs.SetString ("survival color", set);

		UpdateSprites();
	}

	void ButtonUp()
	{
		this.GetComponent<AudioSource> ().Play ();
		nextColor();
	}
}
