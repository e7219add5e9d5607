/*
 * Deactivates its GameObject on Awake when choiceOS is Nothing or Windows; Android and Mobile
 * leave it active.
 */
using UnityEngine;

public enum OStype{Nothing, Android, Mobile, Windows };

public class OSSpecific : MonoBehaviour {
	public OStype choiceOS;

	void Awake () {
		if (choiceOS == OStype.Nothing){
			gameObject.SetActive(false);
		}
		if (choiceOS == OStype.Windows) {
			gameObject.SetActive(false);
		}

	}
}
