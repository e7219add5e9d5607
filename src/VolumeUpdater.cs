using UnityEngine;

/// <summary>
/// Shows the parent signal's volume as a whole percentage on save.
/// </summary>
public class VolumeUpdater : MonoBehaviour {

    private TextMesh meshText;

    // Use this for initialization
    void Start () {
        meshText = GetComponent<TextMesh>();
        mouseManager.OnSave += surrenderVolume;
	}

    void OnDestroy () {
        mouseManager.OnSave -= surrenderVolume;
    }

    private void surrenderVolume() {
        // The cast to int truncates rather than rounds.
        meshText.text = "" + ((int)(transform.parent.GetComponent<UISignal>().Volume*100));
    }
}
