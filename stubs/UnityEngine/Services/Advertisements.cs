// Stand-in for the Unity Ads service: prints what it is asked; a shown ad reports Skipped unless a test set NextResultForTest.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        // Stand-in extra for tests: the result of the next Show only, then back to null (= Skipped).
        public static ShowResult? NextResultForTest { get; set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            Engine.Print("ads: initialize " + gameId + (testMode ? " (test mode)" : ""));
            isInitialized = true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = NextResultForTest ?? ShowResult.Skipped;
            NextResultForTest = null;
            Engine.Print("ads: show " + (placementId ?? "default") + " -> " + result);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        internal static void Reset()
        {
            isInitialized = false;
            NextResultForTest = null;
        }
    }
}
