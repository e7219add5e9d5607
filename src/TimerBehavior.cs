using UnityEngine;
using System.Collections;

public class TimerBehavior : MonoBehaviour {

	TextMesh textMesh;
	/// <summary>
	/// This counts dropped waves but is never shown here.
	/// </summary>
	int wave;
	int score;
	MenuManager menu;
	bool playing = true;
	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMesh>();
		menu = GameObject.Find("Menu").GetComponent<MenuManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if(playing)
			textMesh.text = score.ToString("n0");
	}

	void GameOver(int gameLevel)
	{
		playing = false;

		// The menuItems keys must exist, or the dictionary lookup throws.
		TextMesh textHighScore = menu.menuItems["highscore"].GetComponent<TextMesh>(); //high score objects
		TextMesh textFinalScore = menu.menuItems["finalscore"].GetComponent<TextMesh>();// the-game-over high score
		textFinalScore.text = score.ToString("n0");
		
		//cloudOnce
		Trollpants.CloudOnce.Leaderboards.SurvivalHighScore.SubmitScore((long)score, null);

		bool changed = false;
		
		//check if this is the highest level reached ever
		if(gameLevel > PlayerPrefs.GetInt("highest level survival", 1))
		{
			PlayerPrefs.SetInt("highest level survival", gameLevel);
			changed = true;
		}
		
		//save highscore locally
		if(score > PlayerPrefs.GetInt("HighScore", 0))
		{
			PlayerPrefs.SetInt("HighScore", score);
			changed = true;
		}
		else
		{
			textHighScore.text = "best : " + PlayerPrefs.GetInt("HighScore").ToString("n0");
		}
		
		// Saving once covers both keys and avoids a disk write when nothing changed.
		if(changed)
			PlayerPrefs.Save();

		//set the score panel to a green color
		GetComponent<Renderer>().material.color = new Color(182f/255, 239f/255, 172f/255);

		//Trigger the 'take picture and share button' here
		menu.SendMessage("activateSurvivalShare", textFinalScore.text);

		//Animate
		StartCoroutine(animateScoreOut());
	}

	IEnumerator animateScoreOut()
	{
		// There is a 0.35 s pause before the panel slides up by 1 unit over 0.3 s.
		yield return new WaitForSeconds(.35f);

		float t = 0;
		float duration = .3f;
		Vector3 start = transform.localPosition;
		Vector3 target = transform.localPosition;
		target.y += 1f;

		while(t < duration)
		{
			t += Time.deltaTime;
			float p = Mathf.Clamp01(t/duration);
			
			transform.localPosition = Vector3.Lerp(start, target, VoHelp.SmoothOut(p));

			yield return null;
		}
	}
	
	void DroppedWave()
	{
		wave ++;
		// Each dropped wave is worth a flat 100 points.
		score += 100;
	}
	
	void explodedGroup(int points)
	{
		score += points;
	}
}
