using UnityEngine;
using System.Collections.Generic;

public class WatchAd : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Shows the ad and logs the event without waiting for the ad result.
    /// </summary>
    void ButtonUp () {
		UnityAds.ShowRewardedAd ();
		string customEvent = "Ad triggered";
		Dictionary<string,object> parameters = new Dictionary<string,object>();
		parameters.Add("source", "Ad button");
		UnityEngine.Analytics.Analytics.CustomEvent(customEvent, parameters);
	}
}
