// Stand-in for the app store behind Unity IAP: lists the products the game configures and answers purchases.
using UnityEngine.Purchasing;

namespace UnityEngine.Purchasing.StandIn
{
    /// <summary>
    /// The store lists each configured product at the price Unity's own test store shows ("$0.01", USD) and
    /// declines every payment, unless a test has set it to pay with SetPaying(true). Nothing else sets it.
    /// </summary>
    public static class StoreStandIn
    {
        private const string PRICE = "$0.01";
        private const string CURRENCY = "USD";

        /// <summary>
        /// True when a purchase is paid.
        /// </summary>
        internal static bool IsPaying { get; private set; }

        /// <summary>
        /// For a test: whether the purchases that follow are paid (true) or declined (false, the default).
        /// </summary>
        public static void SetPaying(bool paying)
        {
            IsPaying = paying;
        }

        internal static Product ListProduct(ProductDefinition definition)
        {
            return new Product(definition, new ProductMetadata(PRICE, CURRENCY), true);
        }
    }
}
