// Stands in for UnityEngine.Advertisements (Unity Ads). Plain stand-in: an ad is always ready, and Show
// logs the ad and plays it to its end at once, answering ShowResult.Finished to the result callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode = false)
        {
            Debug.Log("[Ads] initialized " + gameId);
        }

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Ads] ad '" + placementId + "' played to its end");
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
