/*
 * Gates and sends analytics custom events and purchase transactions through the Unity Analytics
 * API, and logs the outcome of each call. Start asks the privacy service for the player's opt-out
 * state. Its callback stores the answer in a flag that every later send checks. A send goes out
 * only with a Release environment, no opt-out, and an Android or iPhone player, all three at once.
 * When that gate is closed nothing is sent, but the event name and data are still logged so they
 * can be checked in other builds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using FSG.Log;
using FSG.Util;

public class AnalyticsManager : FSGSingleton<AnalyticsManager>
{
    #region Public Variables
    public bool TestingMode = false;
    #endregion

    #region Member Variables
    /// <summary>
    /// Starts false and changes only when the opt-out fetch callback runs, so any send made before
    /// that answer arrives is judged as not opted out.
    /// </summary>
    private bool _hasOptedOut = false;
    #endregion

    #region Unity methods
    private void Start()
    {
        // The fetch is asynchronous; its answer arrives later through OnOptOutActionCallback.
        DataPrivacy.FetchOptOutStatus(OnOptOutActionCallback);
    }
    #endregion

    private void OnOptOutActionCallback(bool hasOptedOut)
    {
        _hasOptedOut = hasOptedOut;

        FSGDebug.LogFormat("Analytics: Has opted out callback: {0}", hasOptedOut);
    }

    #region Private Variables
    /// <summary>
    /// Re-evaluated on every send, so a later opt-out answer takes effect from the next event
    /// without any reset.
    /// </summary>
    private bool ShouldSendAnalytic
    {
        get
        {
            return GameConstants.ENVIRONMENT == EnvironmentName.Release &&
                    !_hasOptedOut &&
                    (Application.platform == RuntimePlatform.Android ||
                     Application.platform == RuntimePlatform.IPhonePlayer);
        }
    }
    #endregion

    #region Public Functions
    public void SendCustomEvent(string eventName, IDictionary<string, object> data = null)
    {
        if (ShouldSendAnalytic)
        {
            // data may be null, in which case the event goes out with only its name.
            var result = Analytics.CustomEvent(eventName, data);

            if (result == AnalyticsResult.Ok)
            {
                if (data == null)
                {
                    FSGDebug.LogFormat("Success sending event: {0}", eventName);
                }
                else
                {
                    // The data is flattened into one string of key and value pairs, each followed
                    // by " - "; for example { level: 3, mode: "pvp" } logs as "level - 3 - mode -
                    // pvp - ".
                    FSGDebug.LogFormat("Success sending event: {0}, data: {1}",
                                    eventName,
                                    data.Aggregate(string.Empty, (current, dictElement) => current + string.Format("{0} - {1} - ", dictElement.Key, dictElement.Value)));
                }
            }
            else
            {
                // Any result other than Ok is only logged as a warning; the caller is not told and
                // nothing is retried.
                FSGDebug.LogWarningFormat("Failed sending event: {0}, result: {1}", eventName, result);
            }
        }
        else
        {
            if (data == null)
            {
                FSGDebug.LogFormat("Not sending event: {0} as you are in environment: {1}, platform: {2}", eventName, GameConstants.ENVIRONMENT, Application.platform);
            }
            else
            {
                FSGDebug.LogFormat("Not sending event: {0}, data: {1} as you are in environment: {2}, platform: {3}", 
                    eventName, 
                    data.Aggregate(string.Empty, (current, dictElement) => current + string.Format("{0} - {1} - ", dictElement.Key, dictElement.Value)),
                    GameConstants.ENVIRONMENT, Application.platform);
            }
        }
    }

    public void SendTransaction(string sku, decimal price, string currency, string receiptData, string signature)
    {
        if (ShouldSendAnalytic)
        {
            var result = Analytics.Transaction(sku, price, currency, receiptData, signature);

            if (result == AnalyticsResult.Ok)
            {
                FSGDebug.LogFormat("Success sending Transaction for sku: {0}", sku);
            }
            else
            {
                FSGDebug.LogWarningFormat("Failed sending transaction for sku: {0}, result: {1}", sku, result);
            }
        }
        else
        {
            FSGDebug.LogFormat("Not sending transaction for sku: {0} as you are in environment: {1},  platform: {2}", sku, GameConstants.ENVIRONMENT, Application.platform);
            // Logs every argument, receipt and signature included, so the payload can be inspected
            // in builds where nothing is sent.
            FSGDebug.LogFormat("Would send - sku: {0}, price: {1}, currency: {2}, receipt data: {3}, signature: {4}", sku, price, currency, receiptData, signature);
        }
    }
    #endregion
}
