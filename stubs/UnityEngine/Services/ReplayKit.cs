// Stand-in for iOS ReplayKit: a recorder that keeps its state and prints one line per call.
namespace UnityEngine.iOS
{
    public static class ReplayKit
    {
        public static bool isRecording { get; private set; }
        public static bool recordingAvailable { get; private set; }

        public static bool StartRecording(bool enableMicrophone = false)
        {
            Engine.Print("replaykit: start recording" + (enableMicrophone ? " with microphone" : ""));
            // Starts at once and fails only while already recording; on iOS the system can prompt
            // the user and refuse.
            if (isRecording)
            {
                return false;
            }
            isRecording = true;
            recordingAvailable = false;
            return true;
        }

        public static bool StopRecording()
        {
            Engine.Print("replaykit: stop recording");
            if (!isRecording)
            {
                return false;
            }
            isRecording = false;
            recordingAvailable = true;
            return true;
        }

        public static bool Discard()
        {
            Engine.Print("replaykit: discard recording");
            bool had = recordingAvailable;
            recordingAvailable = false;
            return had;
        }

        internal static void Reset()
        {
            isRecording = false;
            recordingAvailable = false;
        }
    }
}
