using UnityEngine;

public class VolumeChecker : MonoBehaviour {
    public string checkType;

	// Use this for initialization
	void OnEnable () {
        switch (checkType)
        {
            case "BgOff":
                // This only runs while already enabled, so SetActive(true) has no effect here.
                if (GameData.BgOn) {
                    gameObject.SetActive(true);
                }
                break;
            case "SfxOff":
                if (GameData.SfxOn) {
                    gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }
	}

}
