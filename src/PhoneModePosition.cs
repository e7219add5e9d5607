/*
 * Places the object at phonePos when the mobileMode preference is 1, and at defaultPos otherwise,
 * including when the preference was never set. isLocal chooses between local and world
 * coordinates.
 */
using UnityEngine;

public class PhoneModePosition : MonoBehaviour {
	[SerializeField]
	private Vector3 defaultPos, phonePos;
	[SerializeField]
	private bool isLocal;
	
	void Start () {
		if( PlayerPrefs.GetInt("mobileMode",0) == 1 ){
			if (isLocal){
				transform.localPosition = phonePos;
			}else{
				transform.position = phonePos;
			}
		}else{
			if (isLocal){
				transform.localPosition = defaultPos;
			}else{
				transform.position = defaultPos;
			}
		}
	}
}
