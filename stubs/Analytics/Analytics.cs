// Stand-in for Unity Analytics (UnityEngine.Analytics: Analytics and DataPrivacy). It records what it is given and
// sends nothing.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>
    /// Keeps every event and transaction it is given, in order, in public lists.
    /// </summary>
    public static class Analytics
    {
        /// <summary>
        /// The custom events: name and data (the data may be null).
        /// </summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> CustomEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>
        /// The transactions: product id, amount, currency, receipt and signature.
        /// </summary>
        public static readonly List<Tuple<string, decimal, string, string, string>> Transactions = new List<Tuple<string, decimal, string, string, string>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            CustomEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Transactions.Add(Tuple.Create(productId, amount, currency, receiptPurchaseData, signature));
            return AnalyticsResult.Ok;
        }
    }

    public static class DataPrivacy
    {
        /// <summary>
        /// Answers on a later frame whether the player opted out of data collection. Opting out happens on Unity's
        /// data privacy page, which the game never opens, so the answer is false.
        /// </summary>
        public static void FetchOptOutStatus(Action<bool> optOutAction)
        {
            Engine.Post(() =>
            {
                if (optOutAction != null)
                {
                    optOutAction(false);
                }
            });
        }
    }
}
