/*
 * Shows Unity Ads video placements and returns their outcome to the caller. A show request stores
 * the caller's callback in a field, then starts a coroutine that polls the placement until it is
 * ready and shows it. When the ad ends, AdFinished runs whichever callbacks are stored. A rewarded
 * ad passes its callback a gem count, which GetRandomGems draws from weighted tiers in the game
 * settings. Monetization has to be initialized, as Start does, before any placement can report
 * ready.
 */
using FSG.Log;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;

public class AdsManager : FSGSingleton<AdsManager> {

    #region Fields

    private bool _isTestMode;

    /// <summary>
    /// There is one pending callback per ad kind. A later request of the same kind overwrites an
    /// earlier callback that has not yet run.
    /// </summary>
    private Action _actionOnDefaultAdCompletion;
    private Action<int> _actionOnRewardedAdCompletion;

    /// <summary>
    /// These are the placement ids passed to Monetization; they must match the placements set up
    /// for the game.
    /// </summary>
    private const string DEFAULT_VIDEO_KEY = "video";
    private const string REWARDED_VIDEO_KEY = "rewardedVideo";

    #endregion

    #region Get/Set

    public bool IsNormalAdReady { get { return Monetization.IsReady(DEFAULT_VIDEO_KEY); } }

    public bool IsRewardedAdReady { get { return Monetization.IsReady(REWARDED_VIDEO_KEY); } }

    #endregion

    #region Unity Methods

    private void Start() {
        Monetization.Initialize("YOUR_UNITY_ADS_GAME_ID", _isTestMode);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// A null callback leaves any earlier stored default callback in place, so that callback still
    /// runs when this ad ends.
    /// </summary>
    public void ShowDefaultAd(Action onCompletion) {
        if (null != onCompletion) {
            _actionOnDefaultAdCompletion = onCompletion;
        }
        Timing.RunCoroutine(ShowAdWhenReady(false));
        FSGDebug.LogFormat("Show default Ad {0}", onCompletion);
    }

    public void ShowRewardedAd(Action<int> onCompletion) {
        if (null != onCompletion) {
            _actionOnRewardedAdCompletion = onCompletion;
        } else {
            FSGDebug.LogErrorFormat("This looks wrong. Don't call a rewarded ad without an attached action");
        }
        Timing.RunCoroutine(ShowAdWhenReady(true));
        FSGDebug.LogFormat("Show rewarded ad.");
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Polls every 0.25 s with no time limit, so the ad shows as soon as its placement becomes
    /// ready. If the content is not a ShowAdPlacementContent, nothing is shown and the stored
    /// callbacks stay pending.
    /// </summary>
    private IEnumerator<float> ShowAdWhenReady(bool isRewardedAd) {
        string adKey = isRewardedAd ? REWARDED_VIDEO_KEY : DEFAULT_VIDEO_KEY;
        while (!Monetization.IsReady(adKey)) {
            Debug.LogWarningFormat("Ads not ready - wait some more");
            yield return Timing.WaitForSeconds(0.25f);
        }
        ShowAdPlacementContent showAdPlacement = Monetization.GetPlacementContent(adKey) as ShowAdPlacementContent;
        if (null != showAdPlacement) {
            showAdPlacement.Show(AdFinished);
        }
    }

    /// <summary>
    /// Every ending (Finished, Skipped or Failed) runs and clears the stored callbacks, so none stays
    /// pending for the next ad; only a fully watched ad earns gems.
    /// </summary>
    private void AdFinished(ShowResult finishState) {
        // Both callbacks are checked whatever kind of ad ended. If a default and a rewarded
        // callback are pending together, both run on the first ad to finish.
        if (null != _actionOnRewardedAdCompletion) {
            int gemsToAdd = finishState == ShowResult.Finished ? GetRandomGems() : 0;
            _actionOnRewardedAdCompletion(gemsToAdd);
            _actionOnRewardedAdCompletion = null;
        }

        if (null != _actionOnDefaultAdCompletion) {
            FSGDebug.LogWarningFormat("Action on default ad completion");
            _actionOnDefaultAdCompletion();
            _actionOnDefaultAdCompletion = null;
        }
    }

    /// <summary>
    /// Picks one of four reward tiers, with chances weighted by AdvertisementsPercentage-1 to -4,
    /// and returns that tier's gem count rounded up.
    /// </summary>
    private int GetRandomGems() {
        Dictionary<string, float> data = SettingsManager.Instance.GameDataInstance.GameDataValues;
        float totalChance = data["AdvertisementsPercentage-1"] + data["AdvertisementsPercentage-2"] + data["AdvertisementsPercentage-3"] + data["AdvertisementsPercentage-4"];
        // Next excludes its upper bound. With weights 50, 30, 15 and 5 the total is 100, so the
        // roll is a whole number from 0 to 99. A roll of 62 fails the first test (62 < 50) and
        // passes the second (62 < 80), which gives tier 2.
        float chanceRoll = ApplicationManager.Instance.RandomNum.Next(0, Mathf.FloorToInt(totalChance));
        int gemRewardReturn = Mathf.CeilToInt(data["AdvertisementsPercentageGemsReturn-1"]);
        if (chanceRoll < data["AdvertisementsPercentage-1"]) {
            gemRewardReturn = Mathf.CeilToInt(data["AdvertisementsPercentageGemsReturn-1"]);
        } else if (chanceRoll < data["AdvertisementsPercentage-1"] + data["AdvertisementsPercentage-2"]) {
            gemRewardReturn = Mathf.CeilToInt(data["AdvertisementsPercentageGemsReturn-2"]);
        } else if (chanceRoll < data["AdvertisementsPercentage-1"] + data["AdvertisementsPercentage-2"] + data["AdvertisementsPercentage-3"]) {
            gemRewardReturn = Mathf.CeilToInt(data["AdvertisementsPercentageGemsReturn-3"]);
        } else if (chanceRoll < data["AdvertisementsPercentage-1"] + data["AdvertisementsPercentage-2"] + data["AdvertisementsPercentage-3"] + data["AdvertisementsPercentage-4"]) {
            gemRewardReturn = Mathf.CeilToInt(data["AdvertisementsPercentageGemsReturn-4"]);
        }
        if (FSGSingleton<GameEventsManager>.Instance.IsGemEventInProgress) {
            // During a gem event the tier reward is scaled and rounded up: 5 gems with a
            // multiplier of 1.5 gives 7.5, returned as 8.
            gemRewardReturn = Mathf.CeilToInt(gemRewardReturn * data["GemEventAdsGemRewardMultiplier"]);
        }
        return gemRewardReturn;
    }
    #endregion
}
