using System;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ads through Unity Ads. The SDK is initialised when the wrapper is first used.
/// </summary>
public class UnityAds
{
    // The project's Unity Ads game id (fill in the registered id) and its rewarded placement.
    const string GAME_ID = "YOUR_GAME_ID";
    const string REWARDED_PLACEMENT = "rewardedVideo";

    static UnityAds instance;

    public static UnityAds getInstance()
    {
        if (instance == null)
        {
            instance = new UnityAds();
        }
        return instance;
    }

    UnityAds()
    {
        Advertisement.Initialize(GAME_ID);
    }

    /// <summary>
    /// Shows a rewarded ad and calls back 0 when it was watched to the end (reward it), or 1 when
    /// it was skipped, failed or no ad was ready (no reward).
    /// </summary>
    public void ShowRewardedAd(Action<int> resultAction)
    {
        if (!Advertisement.IsReady(REWARDED_PLACEMENT))
        {
            resultAction(1);
            return;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            resultAction(result == ShowResult.Finished ? 0 : 1);
        };
        Advertisement.Show(REWARDED_PLACEMENT, options);
    }
}
