/*
 * Hides both layouts, then shows only the phone version when mobileMode is 1 and the default
 * version otherwise.
 */
using UnityEngine;

public class PhoneTabletVersions : MonoBehaviour {
	[SerializeField]
	GameObject phoneVersion, defaultVersion;

	void Start () {
		phoneVersion.SetActive(false);
		defaultVersion.SetActive(false);
		if( PlayerPrefs.GetInt("mobileMode",0) == 1 ){
			phoneVersion.SetActive( true );
		}else{
			defaultVersion.SetActive( true );
		}
	}
}
