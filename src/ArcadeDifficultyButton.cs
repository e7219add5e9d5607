using UnityEngine;

public class ArcadeDifficultyButton : MonoBehaviour 
{
	public int difficulty;
	
	[SerializeField]
	private bool selected = false;
	GameObject buttonBG;

	[SerializeField]
	private TextMesh time;
	[SerializeField]
	private TextMesh timeCenti;
	[SerializeField]
	private GameObject displayBlock;
	
	private TextMesh text;
		
	private LerpToScale scaleLerp;
	private LerpToScale buttonScaleLerp;
	private LerpToScale displayBlockLerp;

	// Use this for initialization
	void Start () 
	{
		buttonBG = transform.FindChild("button").gameObject;
		
		text = GetComponent<TextMesh>();
		scaleLerp = GetComponent<LerpToScale>();
		buttonScaleLerp = buttonBG.GetComponent<LerpToScale>();
		displayBlockLerp = displayBlock.GetComponent<LerpToScale>();
		
		// scale everything down on start if not selected
		if(selected==false)
		{
			// allows instant shrinking of children so that it animates nicer
			buttonBG.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			// 0.8 matches the deselected scale used in setSelected(false), so an unselected button
			// starts in its resting state.
			transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			displayBlock.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		}
		// select the game object if it is set to be selected at start (they're not usually - only if user is returning)
		else
		{
			setSelected(true);
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// is we're not selected any more, then deselect
		if(selected && GameData.arcadeLevel!=difficulty)
			setSelected(false);
		
	}
	
	void ButtonUp()
	{
		// select if possible
		if(selected==false)
			setSelected(true);
	}
	
	
	
	// animations
	void setSelected(bool selectIn)
	{
		// Stop any running tweens on all three objects first so a quick select/deselect doesn't
		// leave two ScaleTo tweens fighting over the same scale.
		iTween.Stop(this.gameObject);
		iTween.Stop(buttonBG);
		iTween.Stop(displayBlock);
		
		selected = selectIn;
		if(selected==true)
		{
			// Selecting writes the chosen difficulty into GameData; every other button's Update
			// sees the mismatch and deselects itself, so only one stays selected.
			GameData.arcadeLevel = difficulty;
			// Preview uses the first challenger of this difficulty as player 0's sprite.
			GameData.playerSelects[0] = GameData.challengers[GameData.arcadeLevel,0].sprite;
			
			iTween.ScaleTo(buttonBG, new Vector3(1.0f, 1.0f, 1.0f), 0.2f);
			
			
			iTween.ScaleTo(this.gameObject, iTween.Hash(
				"scale", 	new Vector3(1.0f, 1.0f, 1.0f), 
				"time", 	0.3f,
				"easetype",	iTween.EaseType.easeOutBack
			));
			
			text.color = new Color(0.945098f, 0.945098f, 0.945098f);
			
			
			// high score
			string highScoreKeyString = "ArcadeHighScore" + difficulty;
			// -1 marks "no saved time" for this difficulty; the key is "ArcadeHighScore" plus the
			// difficulty index, e.g. "ArcadeHighScore2".
			float highScore = PlayerPrefs.HasKey(highScoreKeyString)? PlayerPrefs.GetFloat(highScoreKeyString) : -1.0f;
			
			Utils.displayFormattedTime((highScore), time, timeCenti, false);
			
			// score display
			
			displayBlock.SetActive(true);
			iTween.ScaleTo(displayBlock, new Vector3(1.0f, 1.0f, 1.0f), 0.3f);
			
			SendMessage("setGenericButtonEnabled", false);
		}
		else
		{	
			
			iTween.ScaleTo(buttonBG, new Vector3(0.0f, 0.0f, 0.0f), 0.2f);
			
			iTween.ScaleTo(this.gameObject, new Vector3(0.8f, 0.8f, 0.8f), 0.2f);
			
			
			text.color = new Color(0.2f, 0.2f, 0.2f);
			
			// Hidden instantly rather than tweened, because the tweens on it were stopped above
			// and it should vanish at once.
			displayBlock.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		
			SendMessage("setGenericButtonEnabled", true);
		}
		
	}
}
