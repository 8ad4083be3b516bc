namespace GoogleMobileAds.Api
{
    // An interface for the custom processor to handle in app purchase, normally
    // implemented by ad mediated networks.
    public interface ICustomInAppPurchaseProcessor
    {
        // Processes the purchase, the resolution of this purchase should be recorded by the
        // completion function.
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
