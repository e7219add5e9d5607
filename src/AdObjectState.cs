/*
 * Deactivates its game object when ads are off, checking at start and on each adsMetaUpdated
 * broadcast.
 */
using UnityEngine;

public class AdObjectState : MonoBehaviour {

	// Use this for initialization
	void Start () {
		updateActiveState();
	}

	void adsMetaUpdated()
	{
		updateActiveState();
	}

	void updateActiveState()
	{
		if( !AdArcadeManager.AdsActive() )
		{
			// Nothing here reactivates it if ads are later turned back on.
			gameObject.SetActive( false );
		}
	}
}
