using UnityEngine;

// The viewer's sprites, looked up by name for UI images.
public class TK2DSpritesheet : MonoBehaviour {

	public Sprite[] sprites = new Sprite[0];

	public Sprite SpriteIndexToNamedUI(string spriteName)
	{
		foreach (Sprite s in sprites)
		{
			if (s != null && s.name == spriteName)
				return s;
		}
		return null;
	}
}
