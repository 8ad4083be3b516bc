namespace GoogleMobileAds.Api
{
    // This interface handles the in app purchase results normally handled
    // by mediated networks.
    public interface ICustomInAppPurchase
    {
        // Gets the product identifier associated with this purchase.
        string ProductId { get; }

        // Records the resolution of this purchase.
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
