/*
 * Runs the board's intro sequence. beginAnimation hides the countdown, moves the pause buttons
 * aside, fades the camera background to grey, grows the bar and half circles, and pushes the goal
 * stripes away to return later. It then branches by mode: the tutorial starts the remaining blocks
 * and the game on timers, the columns tutorial only animates blocks in, and other modes animate
 * the blocks and start the countdown. The remaining methods are delayed coroutines, a later stripe
 * entrance, the pause buttons' return and a flash of the goal stripes.
 */
using UnityEngine;
using System.Collections;

public class IntroBoardAnimation : MonoBehaviour {
	public GameObject countdown;
	public GameObject bar;
	public GameObject[] halfCircles;
	public GameObject[] stripes;
	public GameObject[] stripeHalfCircs;
	public Material checkerMat;
	private Board board;
	private bool isTutorial;
	public Transform[] pauseButtons = new Transform[2];

	private Vector3[] stripesOriginalPosition = new Vector3[2];
	void Start () {
		board = gameObject.GetComponent<Board>();
	}

	private void beginAnimation() {
		//hide countdown
		countdown.SetActive(false);

		//pause btns
		for (int i=0; i<pauseButtons.Length; i++) {
			// Button 0 moves by (1.1, 1.1) and button 1 by (-1.1, -1.1) in world space, and only
			// if active; showPauseButtonsNow later applies the opposite offsets as their new
			// origins.
			float xDirOfBtn = i == 0 ? 1.0f : -1.0f; 
			Vector3 offset = new Vector3(1.1f * xDirOfBtn, 1.1f * xDirOfBtn, 0.0f);
			if (pauseButtons[i].gameObject.activeSelf) {
				pauseButtons[i].SendMessage("setPosition", pauseButtons[i].position + offset);
			}
			
		}

		// The background is set to light grey, or near-black in night mode. The tween below starts
		// from whichever was set, fades to mid grey over 1.5 seconds after a 0.1-second delay, and
		// calls colorCamera on each update.
		Camera.main.backgroundColor = new Color(241.0f / 255.0f, 241.0f / 255.0f, 241.0f / 255.0f);
		if (PlayerPrefs.GetInt("nightMode") == 1) {
			Camera.main.backgroundColor = new Color(36.0f / 255.0f, 37.0f / 255.0f, 38.0f / 255.0f);
		}
		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.backgroundColor, "to", new Color(78.0f / 255.0f, 78.0f / 255.0f, 78.0f / 255.0f), "time", 1.5f, "onupdate", "colorCamera", "easeType", iTween.EaseType.easeOutQuad, "delay", 0.1f));

		//animate bar and circles in ========================================================
		float demoDelayScaleFactor = GameData.StartTutorial ? 1.5f : 1.0f;
		bar.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
		// The bar grows from zero height. The half circles below take 1.5 seconds in the tutorial
		// instead of 1, and both start after 0.7 seconds.
		iTween.ScaleTo(bar, iTween.Hash("y", 1.0f, "time", 1.0f, "easeType", iTween.EaseType.easeOutBack, "delay", 0.7f));
		for(int i=0; i<halfCircles.Length; i++) {
			halfCircles[i].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			iTween.ScaleTo(halfCircles[i], iTween.Hash("scale", new Vector3(1.0f, 1.0f, 1.0f), "time", demoDelayScaleFactor, "easeType", iTween.EaseType.easeOutBack, "delay", 0.7f));
		}

		//bar colors move in ================================================================
		float demoDelayScaleFactor2 = GameData.StartTutorial ? 1.5f : 1.0f;
		float addDelay = GameData.StartTutorial ? 2.0f : 1.2f;
		for(int i=0; i<stripes.Length; i++) {
			// These positions are saved for animateStripesIn, so this must run first. The array
			// holds two entries, so there can be at most two stripes.
			stripesOriginalPosition[i] = stripes[i].transform.localPosition;
			// Stripes below the centre are pushed 2 units down and those above 2 units up; outside
			// the tutorial they slide back after 1.2 seconds.
			Vector3 offset = stripesOriginalPosition[i].y < 0.0f ? new Vector3(0.0f, -2.0f, 0.0f) : new Vector3(0.0f, 2.0f, 0.0f);
			stripes[i].transform.localPosition = stripesOriginalPosition[i] + offset;
			if (!GameData.StartTutorial) {
				iTween.MoveTo(stripes[i], iTween.Hash("position", stripesOriginalPosition[i], "islocal", true, "time", demoDelayScaleFactor2, "easeType", iTween.EaseType.easeOutExpo, "delay", addDelay));
			}
		}
		for(int i=0; i<stripeHalfCircs.Length; i++) {
			stripeHalfCircs[i].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			// Outside the tutorial the half circles start at (1.0 + 1.2) × 0.75 = 1.65 seconds.
			if (!GameData.StartTutorial) {
				// Half circles start at 75% of the stripes' end time.
				iTween.ScaleTo(stripeHalfCircs[i], iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", 0.4f, "easeType", iTween.EaseType.easeOutExpo, "delay", (demoDelayScaleFactor2 + addDelay) * 0.75f));
			}
		}

		if (GameData.StartTutorial) {
			StartCoroutine(animateRemainingBlocksIn(2.0f));
			StartCoroutine(startGame(3.2f));
		} else if (GameData.StartColumnsTutorial && GameData.gameMode == GameMode.Classic && GameData.boardMode == "columns") {
			SendMessage("animateBlocksIn", 1.0f);
		} else {
			startIntroAnimation();
		}
	}

	private void startIntroAnimation() {
		SendMessage("animateBlocksIn", 1.0f);
		startCountdown();
	}

	private void startCountdown() {
		StartCoroutine(activateCountdown(1.8f));
		StartCoroutine(showPauseButtons(2.5f));
	}

	private IEnumerator animateRemainingBlocksIn(float startDelay) {
		yield return new WaitForSeconds(startDelay);
		board.animateRemainingBlocksIn(true);
	}
	
	private void animateStripesIn(float delay) {
		float demoDelayScaleFactor2 = GameData.StartTutorial ? 1.5f : 1.0f;
		for(int i=0; i<stripes.Length; i++) {
			iTween.MoveTo(stripes[i], iTween.Hash("position", stripesOriginalPosition[i], "islocal", true, "time", demoDelayScaleFactor2, "easeType", iTween.EaseType.easeOutExpo, "delay", delay));
		}
		for(int i=0; i<stripeHalfCircs.Length; i++) {
			// With the tutorial duration of 1.5 and a delay of 1, the half circles start at 1.875
			// seconds.
			iTween.ScaleTo(stripeHalfCircs[i], iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", 0.4f, "easeType", iTween.EaseType.easeOutExpo, "delay", (demoDelayScaleFactor2 + delay) * 0.75f));
		}
	}

	private void showPauseButtonsNow() {
		for (int i=0; i<pauseButtons.Length; i++) {
			// Button 1 is always returned; button 0 is returned only if it exists and is active.
			if (i == 1 || (i == 0 && pauseButtons[0] != null && pauseButtons[0].gameObject.activeSelf)) {
				float xDirOfBtn = i == 0 ? -1.0f : 1.0f; 
				Vector3 offset = new Vector3(1.1f * xDirOfBtn, 1.1f * xDirOfBtn, 0.0f);
				pauseButtons[i].SendMessage("overrideOrigin", pauseButtons[i].localPosition + offset);
				pauseButtons[i].SendMessage("ReturnToOrigin", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private IEnumerator showPauseButtons(float delay) {
		yield return new WaitForSeconds(delay);
		showPauseButtonsNow();
	}

	private void startFlashGoalMaterial(float duration) {
		StartCoroutine(flashGoalMaterial(duration));
	}

	private IEnumerator flashGoalMaterial(float duration) {
		var timeStart = Time.time;
		// Only the first two stripes' materials are kept. Half circles 0 and 1 get back stripe 0's
		// material, and the rest get stripe 1's.
		var originalStripes = new Material[2];
		originalStripes[0] = stripes[0].GetComponent<Renderer>().sharedMaterial;
		originalStripes[1] = stripes[1].GetComponent<Renderer>().sharedMaterial;
		// The duration is checked only after a full 1.5-second cycle, and each cycle ends by
		// restoring the originals. A duration of 2 runs cycles starting at 0 and 1.5 seconds and
		// finishes at 3 seconds.
		while (Time.time - timeStart < duration) {
			yield return new WaitForSeconds(0.75f);
			for (int i=0; i<stripes.Length; i++) {
				stripes[i].GetComponent<Renderer>().sharedMaterial = this.checkerMat;
			}
			for (int i=0; i<stripeHalfCircs.Length; i++) {
				stripeHalfCircs[i].GetComponent<Renderer>().sharedMaterial = this.checkerMat;
			}
			yield return new WaitForSeconds(0.75f);
			for (int i=0; i<stripes.Length; i++) {
				stripes[i].GetComponent<Renderer>().sharedMaterial = originalStripes[i];
			}
			for (int i=0; i<stripeHalfCircs.Length; i++) {
				int index = i < 2 ? 0 : 1;
				stripeHalfCircs[i].GetComponent<Renderer>().sharedMaterial = originalStripes[index];
			}
		}
	}

	private IEnumerator startGame(float delay) {
		yield return new WaitForSeconds(delay);
		board.startGame();
	}
	
	private IEnumerator activateCountdown(float delay) {
		yield return new WaitForSeconds(delay);
		countdown.SetActive(true);
	}
	
	/// <summary>
	/// Receives each interpolated colour from the background tween started in beginAnimation.
	/// </summary>
	void colorCamera(Color col) {
		Camera.main.backgroundColor = col;
	}
}
