/*
 * Watches key taps for secret melodies and can also play a melody on demand. Taps arrive through
 * keyTapped and are kept as a rolling list of at most 15 entries, none older than 15 seconds. The
 * newest taps are matched against secretSequence, which reveals the hidden keys, and once the
 * keyboard is full against superSecretSequence, which activates the easter egg. SwitchTriggeredKey
 * separately steps through superSecretSequence and plays one clip per call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InstrumentManager : MonoBehaviour {
	private bool fullKeyboard = false;
	[SerializeField]
	private GameObject easterEgg;
	[SerializeField]
	private GameObject[] hiddenKeys;
	
	[SerializeField]
	private AudioClip[] keyAudio;
	private AudioSource[] keyAudioSources;
	
	private List<TrackedKey> trackedKeys = new List<TrackedKey>();

	private int[] secretSequence = new int[] {3, 5, 4, 2};
	private int[] secretDropSequence = new int[] {3, 3, 3, 3};
	private int[] superSecretSequence = new int[] {5, 5, 6, 7, 7, 6, 5, 4, 3, 3, 4, 5, 5, 4, 4};
	/// <summary>
	/// Starting at -8 means calls one to seven of SwitchTriggeredKey play nothing; the eighth plays
	/// superSecretSequence[0] and the 22nd plays its last note. Update restores -8 after more than
	/// 5 seconds without a call.
	/// </summary>
	private int keyAudioIndex = -8;
	private float timeOfLastPlay = 0.0f;
	public GameObject dropMenuItem;
	
	void Start() {
		hideHiddenKeys();
		keyAudioSources = new AudioSource[keyAudio.Length];
		for (int i=0; i<keyAudio.Length; i++) {
			keyAudioSources[i] = Utils.AddAudio(gameObject, keyAudio[i], false, false, 1.0f);
		}
	}
	
	void Update() {
		if (Time.time - timeOfLastPlay > 5.0f) {
			keyAudioIndex = -8;
		}
	}

	public bool SwitchTriggeredKey() {
		keyAudioIndex++;
		timeOfLastPlay = Time.time;
		if (keyAudioIndex >= 0 && keyAudioIndex < superSecretSequence.Length) {
			// Sequence values index keyAudioSources directly, so the highest value, 7, needs at
			// least eight clips.
			keyAudioSources[superSecretSequence[keyAudioIndex]].Play();
			return true;
		}
		return false;
	}
	
	private void hideHiddenKeys() {
		for(int i=0; i<hiddenKeys.Length; i++) {
			// Keys left of centre have their pivot pushed +1 toward the middle, and keys on the
			// right -1, then shrunk to zero. revealHiddenKeys later moves the pivot by the
			// opposite amount over 0.3 seconds.
			float pivotShiftDirection = hiddenKeys[i].transform.localPosition.x < 0.0f ? 1.0f : -1.0f;
			Transform thisPivot = hiddenKeys[i].transform.FindChild("Pivot");
			Vector3 pivotPosition = thisPivot.localPosition;
			pivotPosition.x += pivotShiftDirection;
			thisPivot.localPosition = pivotPosition;
			
			thisPivot.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			hiddenKeys[i].SetActive(false);
		}
	}
	
	private void revealHiddenKeys() {
		for(int i=0; i<hiddenKeys.Length; i++) {
			hiddenKeys[i].SetActive(true);
			float pivotShiftDirection = hiddenKeys[i].transform.localPosition.x < 0.0f ? -1.0f : 1.0f;
			GameObject pivot = hiddenKeys[i].transform.FindChild("Pivot").gameObject;
			iTween.ScaleTo(pivot, new Vector3(1.0f, 1.0f, 1.0f), 0.3f);
			iTween.MoveBy(pivot, new Vector3(pivotShiftDirection, 0.0f, 0.0f), 0.3f);
		}
		fullKeyboard = true;
		UnityEngine.Analytics.Analytics.CustomEvent("found secret", new Dictionary<string, object> {
			{ "secret", "full keyboard" }
		});
	}
	
	private void keyTapped(int keyID) {
		trackedKeys.Add(new TrackedKey(keyID));
		
		// The list is capped at the longest sequence's length, since older taps can never be part
		// of a match.
		if (trackedKeys.Count > superSecretSequence.Length) {
			trackedKeys.RemoveAt(0);
		}
		
		//clear out keys tapped more than 15 seconds ago
		int trackedKeyCount = trackedKeys.Count;
		int removeTo = -1;
		// Taps are appended in time order, so the newest tap older than 15 seconds marks the cut:
		// it and every tap before it are dropped.
		for(int i=trackedKeyCount-1; i>-1; i--) {
			if (Time.time - trackedKeys[i].time > 15.0f) {
				removeTo = i;
				break;
			}
		}
		if (removeTo >= 0) {
			trackedKeys.RemoveRange(0, removeTo + 1);
		}
		
		if (trackedKeys.Count >= secretSequence.Length) {
			if (!fullKeyboard && sequenceMatch(secretSequence)) {
				revealHiddenKeys();
			}
			if (fullKeyboard && sequenceMatch(superSecretSequence)) {
				Debug.Log("this is the most secret secret");
				StartCoroutine(setEasterEggActiveEOF());
			}
		}
	}
	
	IEnumerator setEasterEggActiveEOF() {
		yield return new WaitForSeconds(0.1f);
		UnityEngine.Analytics.Analytics.CustomEvent("found secret", new Dictionary<string, object> {
			{ "secret", "mystery" }
		});
		easterEgg.SetActive(true);
	}
	
	private bool sequenceMatch(int[] sequenceCheck) {
		int trackedKeyCount = trackedKeys.Count;
		if (trackedKeyCount < sequenceCheck.Length) {
			return false;
		}
		// Compares only the newest taps.
		int offset = trackedKeyCount > sequenceCheck.Length ? trackedKeyCount - sequenceCheck.Length : 0;
		for(int i=0; i<sequenceCheck.Length; i++) {
			if (sequenceCheck[i] != trackedKeys[i + offset].key) {
				return false;
			}
		}
		return true;
	}
}

/// <summary>
/// The time is stamped at construction, and keyTapped uses it for the 15-second expiry.
/// </summary>
public struct TrackedKey {
	public int key;
	public float time;
	
	public TrackedKey(int keyIn) {
		key = keyIn;
		time = Time.time;
	}
}
