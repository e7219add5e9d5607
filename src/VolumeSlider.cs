/*
 * Lets the player drag a vertical volume bar. A click toggles dragging, and while the mouse is
 * held the bar follows the pointer within its signal's range. The main signal moves along 3 units
 * below the bar, and the volume is set and passed on to helper signals. On save the volume goes to
 * GameData and, for background music, to the speaker sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class VolumeSlider : MonoBehaviour {

    //Get a refernce to the main signal  
    private GameObject mainSignal;
    //Get a reference to the attached signal controller  
    private UISignal sig;
    private bool sliding;

    void OnEnable() {
        iTween.MoveTo(gameObject, iTween.Hash("easetype", "easeOutQuint",
                                          "position", transform.localPosition,
                                          "islocal", true,
                                          "time", 0.5f));
    }

    // Use this for initialization
    void Awake() {
        sig = GetComponent<UISignal>();

        //check if we are in the volume, if yes, change it to volume

        if (name == "sfxBar")
        {
            // A bar found by name sets mainSignal on its matching controller object, not on
            // itself. Update needs mainSignal set on the object that is dragged.
            GameObject.Find("sfxController").GetComponent<VolumeSlider>().mainSignal = GameObject.Find("sfxSignalMain");
        }
        else if (name == "bgBar")
        {
            GameObject.Find("bgController").GetComponent<VolumeSlider>().mainSignal = GameObject.Find("bgSignalMain");
        }
    }

    void Start() {
        // Subscribed in Start and removed in OnDestroy, so the save event does not call a
        // destroyed slider.
        mouseManager.OnSave += surrenderVolume;
    }

    void OnDestroy() {
        mouseManager.OnSave -= surrenderVolume;
    }

    // Update is called once per frame
    void Update() {

        if (sliding && Input.GetMouseButton(0)) {
            Vector3 pointerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // The pointer y is clamped to the signal's range before it becomes a 0 to 1 volume.
            float newY = Mathf.Clamp(pointerPos.y, sig.minY, sig.maxY);

            float newVolume = sig.convertTo_0_1(newY);
            sig.setVol(newVolume);

            transform.position = new Vector3(transform.position.x,
                                             newY,
                                             transform.position.z);
            // The main signal follows 3 units below the bar.
            mainSignal.transform.position = new Vector3(mainSignal.transform.position.x,
                                                        newY - 3f,
                                                        mainSignal.transform.position.z);

            //recruit all helpers
            foreach (UISignal child_signal in sig.helpArray) {
                //get helper's localPosition
                Vector3 h_localPos = transform.InverseTransformPoint(child_signal.transform.position);
                // Each helper's y comes from the bar's volume and the helper's position relative
                // to the bar. Its own volume is then read back from that y.
                float h_y = sig.convertBetweenRange(sig.getVol(), 0, 1, h_localPos.y, 0);
                //correct the position
                child_signal.setYPos(h_y);
                //correct the values
                float h_vol = child_signal.convertTo_0_1(h_y);
                child_signal.setVol(h_vol);
            }
        }
    }

    void OnMouseUpAsButton() {
        // Each click toggles dragging, and the signal is switched fully on or off to match.
        sliding = !sliding;

        if (sliding) {
            sig.entirelyOnOff(true);
        } else {
            sig.entirelyOnOff(false);
        }
    }

    /// <summary>
    /// sfx stores its volume in GameData. bg also sets the Speakers source and the signal's main
    /// source, using 0 when background music is off.
    /// </summary>
    private void surrenderVolume() {
        if (name == "sfxBar")
        {
            GameData.SfxVol = sig.getVol();
        }
        else if (name == "bgBar")
        {
            GameObject.Find("Speakers").GetComponent<AudioSource>().volume = (GameData.BgOn == true ? sig.getVol() : 0);
            Debug.Log("Actual: " + GameObject.Find("Speakers").GetComponent<randomSpeaker>().audioStore[0].length);
            Debug.Log("AVERAGE: " + AverageVols());
            sig.mainbg.volume = (GameData.BgOn == true ? sig.getVol() : 0);
            GameData.BgVol = sig.getVol();
        }
    }


    /// <summary>
    /// Mean clip length of the Speakers' audioStore, used here only for logging.
    /// </summary>
    private float AverageVols()
    {
        float totalLength = 0;
        List<AudioClip> clips = GameObject.Find("Speakers").GetComponent<randomSpeaker>().audioStore;

        for (int j = 0; j < clips.Count; j++)
        {
            totalLength += clips[j].length;
        }

        return totalLength / clips.Count;
    }
}
