using UnityEngine;

/// <summary>
/// Used to customize the textures and such of buttons from the editor.
/// The textures of every SimpleButton must be customizeable, so each SimpleButton
/// has a customizable ButtonData.
/// </summary>
[System.Serializable]
public class ButtonData
{
	public string downTexture;
	public string upTexture;
	
	public ButtonData () {
	}
	
	/// <summary>
	/// Used to check if the data is completed
	/// The SimpleButton ignores any ButtonData that isn't Usable.
	/// This is used instead of null because data should never be null.
	/// It should instead just be Usable or not.
	/// </summary>
	/// <returns>
	/// Whether the data is finished getting set up.
	/// </returns>
	public bool Usable() {
		// Both texture names must be non-null and non-empty. If either is missing, the whole data
		// counts as unusable and SetData ignores it.
		return !string.IsNullOrEmpty(downTexture) && !string.IsNullOrEmpty(upTexture);
	}
}
