/*
 * Shows a two-page tutorial comic. Start hides the buttons and the whole object. animateComicIn
 * sets activated and starts three staggered coroutines; they grow panel 3, the first text and
 * button 1 from zero with an overshoot ease. Unity can only start coroutines on an active object,
 * so the object must be active by then. prevPanel and nextPanel switch sprite, text and buttons
 * between the two pages while activated. closeComic clears activated, which ends any unfinished
 * grow loops. animateOut then shrinks panel 3 and the buttons, tells the Board the player number
 * and deactivates the object. setSolo and setupColumnsTutorial change sizes, positions, text and
 * sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class TutorialComic : MonoBehaviour {

	[SerializeField]SpriteRenderer comicSprite;
	public int player = 0;
	bool activated = false;
	/// <summary>
	/// Code indexes buttons 0 to 2, panels 3 only, text 0 and 1, and sprites 0 and 1; shorter
	/// arrays fail at those indexes.
	/// </summary>
	[SerializeField]Transform[] buttons = new Transform[3];
	[SerializeField]Transform[] panels = new Transform[4];
	[SerializeField]Transform[] text = new Transform[2];
	[SerializeField]Sprite[] sprites = new Sprite[2];
	[SerializeField]Sprite[] columnSprites = new Sprite[2];

	/// <summary>
	/// panelSize and textSize are the end scales of the grow animations, and animateOut shrinks
	/// panel 3 from panelSize, so the setSolo changes show in animations started after it.
	/// </summary>
	Vector3 panelSize = new Vector3(1.2f,1.2f,1.2f);
	Vector3 textSize = new Vector3(1,1,1);

	// Use this for initialization
	void Awake () {}
	void Start ()
	{
		for(int i = 0; i < buttons.Length; i++)
			buttons[i].gameObject.SetActive(false);

		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setSolo()
	{
		//pop the page sizes up a little
		panelSize = new Vector3(2,2,2);

		//Set button text too
		Vector3 newButtonPos = buttons[0].localPosition;
		// Every button is set to the same local y of -5.03, keeping its x and z.
		for(int i = 0; i < buttons.Length; i++)
		{
			newButtonPos = buttons[i].localPosition;
			newButtonPos.y = -5.03f;
			buttons[i].localPosition = newButtonPos;
		}

		textSize = new Vector3(.5f,.5f,.5f);
		// Both texts are rescaled at once, because animateTextIn later scales only text[0].
		text[0].localScale = textSize;
		text[1].localScale = textSize;
	}

	public void setupColumnsTutorial()
	{
		text[0].GetComponent<TextMeshPro>().text = "clear columns to push the red marker";
		text[1].GetComponent<TextMeshPro>().text = "don't let your columns fill up!";

		//replace tutorial pics [just use for comic for now]
		comicSprite.sprite = columnSprites[0];
		// Copying into sprites makes prevPanel and nextPanel show the column pictures as well.
		sprites[0] = columnSprites[0];
		sprites[1] = columnSprites[1];
	}

	IEnumerator delayTest()
	{
		yield return new WaitForSeconds(3);
		animateComicIn();
	}

	public void animateComicIn()
	{
		activated = true;

		//reset for alpha
		text[0].gameObject.SetActive(false);
		text[1].gameObject.SetActive(false);

		// Panel 3 starts at once, text after 0.2 s and the button after 0.4 s.
		StartCoroutine(animatePanelIn(3, 0));
		StartCoroutine(animateTextIn(0.2f));
		StartCoroutine(animateButtonIn(.4f));
	}

	IEnumerator animateButtonIn(float delay)
	{
		yield return new WaitForSeconds(delay);
		buttons[1].gameObject.SetActive(true);
		float t = 0;
		float duration = 1.5f;
		

		// If closeComic runs mid-animation, the loop stops growing the button.
		while(t < duration && activated)
		{
			t += Time.deltaTime;
			float p = Mathf.Clamp01(t / duration);
			
			// Only buttons[1] grows here, the one prevPanel shows and nextPanel hides.
			buttons[1].localScale = Vector3.Lerp(Vector3.zero, Vector3.one, VoHelp.easeOutBack(p));

			yield return null;
		}
	}
	
	IEnumerator animatePanelIn(int index, float delay)
	{
		yield return new WaitForSeconds(delay);
		float t = 0;
		float duration = 1f;
		
		while(t < duration && activated)
		{
			t += Time.deltaTime;
			float p = Mathf.Clamp01(t / duration);
			
			panels[index].localScale = Vector3.Lerp(Vector3.zero, panelSize, VoHelp.easeOutBack(p));

			yield return null;
		}
	}

	IEnumerator animateTextIn(float delay)
	{
		yield return new WaitForSeconds(delay);
		text[0].gameObject.SetActive(true);
		text[1].gameObject.SetActive(false);
		float t = 0;
		float duration = 1.5f;

		while(t < duration && activated)
		{
			t += Time.deltaTime;
			float p = Mathf.Clamp01(t / duration);

			text[0].localScale = Vector3.Lerp(Vector3.zero, textSize, VoHelp.easeOutBack(p));

			yield return null;
		}
	}

	IEnumerator animateOut()
	{
		float t = 0;
		float duration = .5f;
		
		// If animateComicIn runs again before this ends, the shrink stops.
		while(t < duration && !activated)
		{
			t += Time.deltaTime;
			float p = Mathf.Clamp01(t / duration);
			
			panels[3].localScale = Vector3.Lerp(panelSize, Vector3.zero, VoHelp.SmoothOut(p));

			for(int i = 0; i < buttons.Length; i++)
				buttons[i].localScale = Vector3.Lerp(Vector3.one, Vector3.zero, VoHelp.SmoothOut(p));

			// p equals 1 only on the last frame, so the Board gets TutorialComicClosed once per
			// close.
			if(p == 1)
			{
				GameObject.Find("Board").SendMessage("TutorialComicClosed", player);
				StartCoroutine(deactivateMe());
			}

			yield return null;
		}
	}

	IEnumerator deactivateMe()
	{
		// Deactivation waits until the end of the frame, after the final scale has been applied.
		yield return new WaitForEndOfFrame();
		this.gameObject.SetActive(false);
	}

	void closeComic()
	{
		activated = false;
		StartCoroutine(animateOut());
	}

	void prevPanel()
	{
		if(activated)
		{
			// Page one uses sprites[0] and text[0], and shows only buttons[1].
			comicSprite.sprite = sprites[0];

			text[0].gameObject.SetActive(true);
			text[1].gameObject.SetActive(false);

			buttons[0].gameObject.SetActive(false);
			buttons[1].gameObject.SetActive(true);
			buttons[2].gameObject.SetActive(false);
		}
	}

	void nextPanel()
	{
		if(activated)
		{
			comicSprite.sprite = sprites[1];

			text[0].gameObject.SetActive(false);
			text[1].gameObject.SetActive(true);

			buttons[0].gameObject.SetActive(true);
			buttons[1].gameObject.SetActive(false);
			buttons[2].gameObject.SetActive(true);
		}
	}
}
