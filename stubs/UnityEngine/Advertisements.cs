// Stand-in for the Unity Ads SDK (namespace UnityEngine.Advertisements): an ad service where no ad is ever ready unless a test's own call makes one ready; Show then reports the result that the test chose, once.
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool adReady;
        private static ShowResult resultOfReadyAd;

        /// <summary>True only while an ad that a test made ready has not been shown; any placement.</summary>
        public static bool IsReady(string placementId = null)
        {
            return adReady;
        }

        /// <summary>Shows the ready ad, which is then used up, and reports its result through the callback at once; with no ready ad it reports Failed.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (adReady)
            {
                result = resultOfReadyAd;
                adReady = false;
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        /// <summary>Makes one ad ready; showing it reports the given result.</summary>
        public static void MakeReadyForTest(ShowResult resultToReport)
        {
            adReady = true;
            resultOfReadyAd = resultToReport;
        }

        internal static void Reset()
        {
            adReady = false;
            resultOfReadyAd = ShowResult.Failed;
        }
    }
}
