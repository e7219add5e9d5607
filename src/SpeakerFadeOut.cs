/*
 * Sets a start volume from the average clip length of its child AudioSources. It also offers a
 * fade coroutine and a call that asks the Speakers object to end its music.
 */
using UnityEngine;
using System.Collections;

public class SpeakerFadeOut : MonoBehaviour {
    private float aveVol = 1.0f;
    // Use this for initialization
    void Start () {

        // The average length in seconds is mapped from 26 to 67 onto 0 to 1 and scaled by 0.8;
        // e.g. 46.5 s gives 0.4.
        aveVol = Mathf.InverseLerp(26, 67, AverageVols()) * 0.8f;

    }

    private float AverageVols()
    {
        float totalLength = 0;
        AudioSource[] speakers = GetComponentsInChildren<AudioSource>();

        for (int j = 0; j <speakers.Length; j++)
        {
            // Every child AudioSource needs a clip, since each clip's length is read.
            totalLength += speakers[j].clip.length;
        }

        return totalLength / speakers.Length;
    }

    /// <summary>
    /// Fades only the first child AudioSource, from aveVol (or 0 with background music off) to
    /// targetVolume over time seconds.
    /// </summary>
    IEnumerator DecreaseVolumeCo(float targetVolume, float time, int speakerNum) {
        float t = 0;
        float start = (GameData.BgOn ? aveVol : 0);
        GetComponentInChildren<AudioSource>().volume = start;

        while (t < time) {
            t += Time.deltaTime;
            float n = t/time;
            GetComponentInChildren<AudioSource>().volume = Mathf.Lerp(start, targetVolume, n);

            yield return null;
        }
    }

    public void EndPartyAudio() {
        GameObject.Find("Speakers").GetComponent<randomSpeaker>().EndParty();
    }
}
