namespace Monetization.Payments
{
    public enum PackType
    {
        SingleMonth,
        Premium,
        Unlimited,
        Gold,
        Mega,
        Mp3,
        Subtitles,
        SuperSpeed,
        RemoveBranding,
        Ultimate
    }

    /// <summary>
    /// The period or kind of an offer.
    /// </summary>
    public enum OfferType
    {
        MainOffer,
        WebNoSubscriptionMonth,
        WebNoSubscriptionYear,
        WE,
        C,
        Unlimited
    }
}
