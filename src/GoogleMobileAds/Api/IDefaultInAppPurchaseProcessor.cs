namespace GoogleMobileAds.Api
{
    // Interface for the default equal purchase tracker for in app purchase.
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Receives a completed purchase; calling FinishPurchase on the result ends its processing.
        /// </summary>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        // Determines whether a purchase is valid.
        bool IsValidPurchase(string sku);

        // Public key string used to confirm valid purchases on Android. Can be null for ad networks
        // that do not support this.
        string AndroidPublicKey { get; }
    }
}
