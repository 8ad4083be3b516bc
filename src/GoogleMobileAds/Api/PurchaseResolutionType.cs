namespace GoogleMobileAds.Api
{
    // An enumeration for resolution value of an in app purchase.
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// The explicit values keep each member's number fixed if members are reordered.
        /// </summary>
        Failure = 0,
        Success = 1,
        Cancelled = 2,
        InvalidProduct = 3
    }
}
