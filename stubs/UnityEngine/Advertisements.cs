// Stand-in for Unity Ads (UnityEngine.Advertisements). No network: once initialized an ad is always
// ready, and an ad that is shown reports at once that it was watched to the end (Finished).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;

        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId = null, ShowOptions options = null) =>
            options?.resultCallback?.Invoke(ShowResult.Finished);
    }
}
