using UnityEngine;
using TMPro;

public class DifficultyDisplay : MonoBehaviour {

	public TextMeshPro text;

	// Use this for initialization
	void Start () {
		if (GameData.CPUplayer)
		{
			// Values above 11.9 mean the hidden maximum of 12, shown as "X".
			if (GameData.CPUdifficulty > 11.9f)
			{
				text.text = "X";
			}
			else
			{
				text.text = Mathf.RoundToInt(GameData.CPUdifficulty).ToString();
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
