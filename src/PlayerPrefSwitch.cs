/*
 * A checkbox bound to the integer preference named by pref. Start reads it, a release plays a
 * click and flips it, and the check mark mirrors the value. nightMode also re-runs doSwitch on
 * NightModeSettings objects, and lock survival colors shows or hides survivalColors.
 */
using UnityEngine;

public class PlayerPrefSwitch : MonoBehaviour {
	public string pref;
	private int currentValue;
	private GameObject check;
	
	[SerializeField]
	private Transform survivalColors;

	private InstrumentManager secretInstrument;
	// Use this for initialization
	void Awake () {
		check = transform.Find("Box/Check").gameObject;
		secretInstrument = GameObject.Find("Title Blocks").GetComponent<InstrumentManager>();
	}
	void Start () {
		// Any nonzero stored value counts as on.
		if (PlayerPrefs.GetInt(pref) == 0){
			currentValue = 0;
		}else{
			currentValue = 1;
		}
		SetCheck();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void InvertValue(){
		// Turning video sharing on does not flip the value here: it sends StartTestRecord and
		// returns.
		if (pref == "video sharing" && currentValue == 0 ){
			SendMessage("StartTestRecord");
			return;
		}
		currentValue = (currentValue == 1)? 0: 1;
		SetCheck();
		
		PlayerPrefs.SetInt(pref,currentValue);
		
		if (pref == "nightMode"){
			// FindObjectsOfType returns only active objects; inactive ones catch up in their own
			// OnEnable.
			NightModeSettings[] nightModeObjects = FindObjectsOfType<NightModeSettings> ();
			for (int i = 0; i < nightModeObjects.Length; i++ ){
				nightModeObjects[i].SendMessage("doSwitch");
			}
		}
	}
	
	private void SetValue(int value){
		currentValue = value;
		SetCheck();
		PlayerPrefs.SetInt(pref,currentValue);
	}
	
	private void SetCheck(){
		if (currentValue == 0){
			check.SetActive(false);
			if (pref == "lock survival colors"){
				survivalColors.gameObject.SetActive(false);
			}
		}else{
			check.SetActive(true);
			if (pref == "lock survival colors"){
				survivalColors.gameObject.SetActive(true);
			}
		}
	}

	private void ButtonUp(){
		if (!secretInstrument.SwitchTriggeredKey()){
			GetComponent<AudioSource>().Play();
		}
		InvertValue();
	}
}
