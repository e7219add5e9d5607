/*
 * Runs a one-frame iOS ReplayKit test recording. StartTestRecord stops and discards any running
 * recording, starts a new one and launches a coroutine. The coroutine stops the recording at the
 * end of the frame, sends SetValue 1, then discards the result once ReplayKit reports it
 * available. OnDisable clears the flag and stops any recording still running.
 */
using UnityEngine;
using System.Collections;

public class replaykitEnable : MonoBehaviour {

    bool recording = false;
    string lastError = string.Empty;

    private void OnDisable()
    {
        recording = false;
        if (UnityEngine.iOS.ReplayKit.isRecording)
        {
            UnityEngine.iOS.ReplayKit.StopRecording();
        }
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void StartTestRecord()
    {
        try
        {
            if (UnityEngine.iOS.ReplayKit.isRecording)
            {
                UnityEngine.iOS.ReplayKit.StopRecording();
                UnityEngine.iOS.ReplayKit.Discard();
            }
            UnityEngine.iOS.ReplayKit.StartRecording(false);
            recording = true;
            StartCoroutine(EndRecording());
        }
        catch (System.Exception e)
        {
            // If starting fails, the error text is kept in lastError and no coroutine is launched.
            lastError = e.ToString();
        }
    }

    IEnumerator EndRecording()
    {
        yield return new WaitForEndOfFrame();
        UnityEngine.iOS.ReplayKit.StopRecording();

        SendMessage("SetValue", 1);


        if (UnityEngine.iOS.ReplayKit.recordingAvailable)
        {
            UnityEngine.iOS.ReplayKit.Discard();
            recording = false;
        }
        else
        {
            // Polls once per frame until a recording is available to discard or the recording flag
            // is cleared.
            while (recording)
            {
                if (UnityEngine.iOS.ReplayKit.recordingAvailable)
                {
                    recording = false;
                    UnityEngine.iOS.ReplayKit.Discard();
                }
                yield return null;
            }
        }
    }
}
