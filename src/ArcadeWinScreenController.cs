/*
 * Drives the arcade clear screen. resetWinScreen hides its pieces and labels the tier from
 * GameData.arcadeLevel. TriggerWinScreen compares the run's time with the best stored under
 * "ArcadeHighScore" plus the level, saves it when it is a record, and plays the "ArcadeWinScreen"
 * animation. Once animateTime sets its flag, Update counts the shown time up toward the final
 * time. It then pops in either the new-record text or the stored best time.
 */
using UnityEngine;

public class ArcadeWinScreenController : MonoBehaviour 
{
	[SerializeField]
	private GameObject clearBadge;
	
	[SerializeField]
	private TextMesh difficultyText;
	[SerializeField]
	private GameObject clearText;
	[SerializeField]
	private GameObject meteorRoot;
	
	[SerializeField]
	private GameObject timeRoot;
	[SerializeField]
	private TextMesh timeText;
	[SerializeField]
	private TextMesh timeTextCenti;
	[SerializeField]
	private GameObject bestTimeIcon;
	[SerializeField]
	private TextMesh bestTimeText;
	[SerializeField]
	private TextMesh bestTimeTextCenti;
	
	
	[SerializeField]
	private GameObject newRecordGameObject;
	private TextMesh newRecordTextMesh;
	
	/// <summary>
	/// finalTime and newRecord are set by TriggerWinScreen and read once the count-up finishes.
	/// </summary>
	float finalTime = 0.0f;
	bool newRecord = false;
	
	float displayTime = 0.0f;
	bool animatingTime = false;
	
	/// <summary>
	/// Each frame closes 5 * deltaTime of the remaining gap, which is about 8% at 60 frames per
	/// second.
	/// </summary>
	float timeAnimationSpeed = 5.0f;
	
	[SerializeField]
	bool playAnimation = false;
	bool animationStarted = false;
	
	// Use this for initialization
	void Start () 
	{
		resetWinScreen();
	}
	
	// Each arcade run puts the screen back as a new one: this run's tier, the clear pieces hidden, the time at zero.
	void resetWinScreen()
	{
		difficultyText.text = GameData.arcadeLevelStrings[GameData.arcadeLevel];
		
		newRecordTextMesh = newRecordGameObject.GetComponent<TextMesh>();
		
		clearText.SetActive(false);
		// The badge is both hidden and scaled to zero, so it can later be scaled up from nothing.
		clearBadge.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		
		clearBadge.SetActive(false);
		
		meteorRoot.SetActive(false);
		
		timeRoot.SetActive(false);
		newRecordGameObject.SetActive(false);
		bestTimeIcon.SetActive(false);
		displayTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// DEBUG
		if(playAnimation && animationStarted==false)
		{
			animationStarted = true;
			
			TriggerWinScreen(999.99f);
		}
		
		
		if(animatingTime)
		{
			displayTime = Mathf.Lerp(displayTime, finalTime, timeAnimationSpeed*Time.deltaTime);
			
			

			// The lerp never quite reaches finalTime, so once within 0.5 the exact time is shown
			// and the animation stops. For a final time of 120, this happens when the shown time
			// passes 119.5.
			if((finalTime-displayTime)<0.5f)
			{
				Utils.displayFormattedTime(finalTime,
					timeText, timeTextCenti, true);
				animatingTime= false;
				
				
				// new record fun
				if(newRecord)
				{
					newRecordGameObject.SetActive(true);
					
					float originalCharSize = newRecordTextMesh.characterSize;
					// The text starts at size zero and is tweened back to its original size
					// through newRecordTextScale with an elastic ease.
					newRecordTextMesh.characterSize = 0.0f;
					
					iTween.ValueTo(this.gameObject, iTween.Hash(
						"time",			0.7f,
						"delay",		0.75f,
						"from",			0.0f,
						"to",	  		originalCharSize,
						"easetype",	iTween.EaseType.easeOutElastic,
						"onupdatetarget", this.gameObject,
						"onupdate",	"newRecordTextScale",
						"oncompletetarget", this.gameObject,
						"oncomplete",	"newRecordAnimatedIn"
					));
					
					// Each child scales to 1 from x 0 and, after 0.65 seconds, slides back to its
					// own local position.
					foreach(Transform child in newRecordGameObject.transform)
					{
						Vector3 finalPos = child.localPosition;
						
						child.localPosition = new Vector3(0.0f, child.localPosition.y, child.localPosition.z);
						
						iTween.ScaleTo(child.gameObject, iTween.Hash(
							"scale", new Vector3(1.0f, 1.0f, 1.0f), 
							"time", 0.6f,
							"easetype",	iTween.EaseType.easeOutBack
						));
						
						iTween.MoveTo(child.gameObject, iTween.Hash(
							"position", finalPos, 
							
							"time", 0.8f,
							"delay", 0.65f,
							"easetype",	iTween.EaseType.easeOutQuart,
							"islocal",	true
						));
					}
				}
				else
				{
					bestTimeIcon.gameObject.SetActive(true);
					
					string highScoreKeyString = "ArcadeHighScore"+GameData.arcadeLevel;
					float highScoreTime = PlayerPrefs.GetFloat(highScoreKeyString);
					
					Utils.displayFormattedTime(highScoreTime,
						bestTimeText, bestTimeTextCenti, true);
					
					bestTimeIcon.GetComponent<Animation>().Play();
				}
				
			}
			else
			{
				Utils.displayFormattedTime(displayTime, 
					timeText, timeTextCenti, true);
			}
		}
	}
	
	
	
	
	void newRecordTextScale(float valueIn)
	{
		newRecordTextMesh.characterSize = valueIn;
	}
	
	void newRecordAnimatedIn()
	{
		newRecordGameObject.GetComponent<Animation>().Play();
	}
	
	void TriggerWinScreen(float playTimeIn)
	{
		finalTime = playTimeIn;
		
		string highScoreKeyString = "ArcadeHighScore"+GameData.arcadeLevel;
		
		// Lower times are better. A stored best of 95.2 against 101.4 is no record. A tie, or no
		// stored key at all, counts as a new record and saves finalTime.
		if(PlayerPrefs.HasKey(highScoreKeyString) && 
			PlayerPrefs.GetFloat(highScoreKeyString)<finalTime)
		{
			newRecord = false;
			
			float highScoreTime = PlayerPrefs.GetFloat(highScoreKeyString);
			
			// The best time is shown here and again in Update when the count-up ends.
			Utils.displayFormattedTime(highScoreTime,
				bestTimeText, bestTimeTextCenti, true);
		}
		else
		{
			newRecord = true;
			
			PlayerPrefs.SetFloat(highScoreKeyString, finalTime);
		}
		
		GetComponent<Animation>().Play("ArcadeWinScreen");
	}
	
	
	public void refreshAlignmentOfChildren()
	{
		BroadcastMessage("refreshAlignment", SendMessageOptions.DontRequireReceiver);
	}
	
	void camShake()
	{
		Camera.main.GetComponent<cameraShake>().Shake(1.0f);
	}
	
	void animateTime()
	{
		animatingTime= true;
	}
	
	void launchMeteors()
	{
		meteorRoot.SetActive(true);
		
		// The broadcast of StartMeteor reaches any ArcadeMeteorBlock under this object and starts
		// the delay timer of each one.
		meteorRoot.BroadcastMessage("setNumBlocks", 10);
		
		gameObject.BroadcastMessage("StartMeteor");
	}
	
	
	
	
	
}
