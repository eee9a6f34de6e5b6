// Stand-in for Unity Ads (UnityEngine.Advertisements), a plain stand-in: only the members the game's
// UnityAds wrapper calls. Initialize records the game id and the SDK counts as ready at once; there
// is no ad network, so Show answers at once with Skipped (no reward), or Failed before Initialize.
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
        /// <summary>Called with the result when the ad closes.</summary>
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static string s_GameId;

        public static void Initialize(string gameId)
        {
            s_GameId = gameId;
        }

        /// <summary>A placement is ready once the SDK is initialised.</summary>
        public static bool IsReady(string placementId) => s_GameId != null;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = s_GameId != null ? ShowResult.Skipped : ShowResult.Failed;
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
