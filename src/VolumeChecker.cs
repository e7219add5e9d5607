using UnityEngine;

public class VolumeChecker : MonoBehaviour {
    public string checkType;

	// Use this for initialization
	void OnEnable () {
        switch (checkType)
        {
            case "BgOff":
                // The off indicator hides itself while the sound it stands for is on.
                if (GameData.BgOn) {
                    gameObject.SetActive(false);
                }
                break;
            case "SfxOff":
                if (GameData.SfxOn) {
                    gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }
	}

}
