using UnityEngine;
using UnityEngine.Analytics;

public class AdArcadeManager : MonoBehaviour {

	/// <summary>
	/// Plays added per addPlayed call, so 0 plays left becomes 4.
	/// </summary>
	static int adValue = 4;

	public static void addPlayed()
	{
		adjustPlays( adValue );
	}

	public static void subtractPlays( int numIn )
	{
		adjustPlays( -numIn );
	}

	public static bool AdsActive()
	{
		// A missing key reads as 0, so ads count as off until SetAdsActive stores 1.
		if(PlayerPrefs.GetInt( "AdSupport" ) == 1)
			return true;
		else
			return false;
	}

	public static int getPlaysLeft()
	{
		return ZPlayerPrefs.GetInt( "PlaysLeft" );
	}

	public static void PurchasedRemoveAds( bool flag )
	{
		int iapVal;
		bool adFlag;

		if( flag )
			iapVal = 1;
		else
			iapVal = 0;

		// IAP flag
		// 		1	: active
		// 		0	: inactive
		ZPlayerPrefs.SetInt( "GamePurchased", iapVal );
		ZPlayerPrefs.Save();

		Analytics.CustomEvent( "Purchased Remove Ads" );		// log number of purchase events

		// ad-support flag
		// 		1 : ads
		// 		0 : no-ads
		adFlag = !flag;

		// cache the data
		SetAdsActive( adFlag );
	}

	public static void SetAdsActive( bool flag )
	{
		int numVal;

		if( flag )
			numVal = 1;
		else
			numVal = 0;

		// ad-support flag
		// 		1 : ads
		// 		0 : no-ads
		PlayerPrefs.SetInt( "AdSupport", numVal );

		updateAdGameObjects();
	}

	static void adjustPlays( int amount )
	{
		int playsLeft;

		playsLeft = ZPlayerPrefs.GetInt( "PlaysLeft" );		// get plays left

		playsLeft += amount;		// adjust by amount

		// Plays left never drop below zero: 2 left minus 5 stores 0, not -3.
		if( playsLeft < 0 ) playsLeft = 0;		// insure minimum

		ZPlayerPrefs.SetInt( "PlaysLeft", playsLeft );		// save to prefs

		updateAdGameObjects();
	}

	static void updateAdGameObjects()
	{
		GameObject[] adObjects;			// array of gameobjects

		adObjects = GameObject.FindGameObjectsWithTag( "AdObject" );		// get all adIntObjects

		// DontRequireReceiver lets tagged objects without an adsMetaUpdated handler pass without
		// error.
		for( int i=0; i<adObjects.Length; i++ )
			adObjects[i].BroadcastMessage( "adsMetaUpdated", SendMessageOptions.DontRequireReceiver );
	}
}
