namespace Monetization.Payments.PriceProvidersInterfaces
{
    /// <summary>
    /// The initial prices are what the first period costs; the others, what each later period
    /// costs.
    /// </summary>
    public interface ISubscriptionPricesProvider
    {
        decimal GetInitialShortPeriodPrice();
        decimal GetInitialLongPeriodPrice();
        decimal GetShortPeriodPrice();
        decimal GetLongPeriodPrice();
        decimal GetUnlimitedPeriodPrice();
    }

    public interface ICrossedOutSubscriptionPricesProvider
    {
        decimal GetCrossedOutShortPeriodPrice();
        decimal GetCrossedOutLongPeriodPrice();
        decimal GetCrossedOutUnlimitedPeriodPrice();
    }

    public interface IAdditionalItemPriceProvider
    {
        decimal GetAdditionalItemPrice();
    }

    public interface IUnlimitedPriceProvider
    {
        decimal GetUnlimitedPrice();
    }

    public interface IDiscountPriceProvider
    {
        decimal GetDiscountPrice();
    }
}
