using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays random clips from the store on up to four child speakers in a loop.
/// </summary>
public class randomSpeaker : MonoBehaviour
{
    public List<AudioClip> audioStore;
    /// <summary>
    /// Only four speakers are held, so more than four children would overflow this array.
    /// </summary>
    private Transform[] speaker = new Transform[4];
    private int randomNumber;
    private float aveVol = 1.0f;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            speaker[i] = gameObject.transform.GetChild(i);
        }

        // The average clip length mapped from the 26 to 67 s range to 0 to 1, then scaled by 0.8.
        aveVol = Mathf.InverseLerp(26, 67, AverageVols()) * 0.8f;

        StartCoroutine(startAud());
    }

    public void EndParty()
    {
        for (int h = 0; h < transform.childCount; h++)
        {
            //Start a reducing volume fade coroutine
            StartCoroutine(VolumeChange((GameData.BgOn ? aveVol : 0), 0, 0.5f, h));
        }
    }

    private float AverageVols()
    {
        float totalLength = 0;

        for (int j = 0; j < audioStore.Count; j++)
        {
            totalLength += audioStore[j].length;
        }

        return totalLength / audioStore.Count;
    }

    IEnumerator startAud()
    {
        for (int j = 0; j < audioStore.Count; j++)
        {
            randomNumber = Random.Range(0, audioStore.Count);

            // The clip index mod the speaker count picks the speaker, so a clip always plays on the
            // same speaker.
            int i = randomNumber % transform.childCount;

            //check if the speaker is free
            if (!speaker[i].GetComponent<AudioSource>().isPlaying)
            {
                //Set clip
                speaker[i].GetComponent<AudioSource>().clip = audioStore[randomNumber];
                //Play
                speaker[i].GetComponent<AudioSource>().Play();
            }

            //wait the clip's length, play next.
            yield return new WaitForSeconds(speaker[i].GetComponent<AudioSource>().clip.length);
        }
        // Restarts itself after each pass, so the music never ends.
        StartCoroutine(startAud());
    }

    /// <summary>
    /// Linear fade over the given time on one speaker; the last frame can overshoot slightly past t
    /// = time.
    /// </summary>
    IEnumerator VolumeChange(float start, float end, float time, int speakerNum)
    {
        float t = 0;

        while (t < time)
        {
            t += Time.deltaTime;
            float n = t / time;
            speaker[speakerNum].GetComponent<AudioSource>().volume = Mathf.Lerp(start, end, n);
            yield return null;
        }
    }
}
