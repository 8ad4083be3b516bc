namespace GoogleMobileAds.Api
{
    // This interface handles parameters of the in app product purchased, and handles the completion
    // of the in app purchase.
    public interface IInAppPurchaseResult
    {
        // Gets the product identifier associated with this purchase.
        string ProductId { get; }

        // The client should call this method to finish processing an in-app purchase.
        void FinishPurchase();
    }
}
