using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Tests
{
    /// <summary>
    /// A price provider of the kind the host hands in: every price differs, so each offer shows
    /// which one it took.
    /// </summary>
    public class TestPrices : ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider, IAdditionalItemPriceProvider,
                              IUnlimitedPriceProvider, IDiscountPriceProvider, IOfferCurrencyProvider
    {
        public decimal GetInitialShortPeriodPrice() => 1.5m;
        public decimal GetInitialLongPeriodPrice() => 2.5m;
        public decimal GetShortPeriodPrice() => 3m;
        public decimal GetLongPeriodPrice() => 4m;
        public decimal GetUnlimitedPeriodPrice() => 5m;
        public decimal GetCrossedOutShortPeriodPrice() => 6m;
        public decimal GetCrossedOutLongPeriodPrice() => 7m;
        public decimal GetCrossedOutUnlimitedPeriodPrice() => 8m;
        public decimal GetAdditionalItemPrice() => 0.25m;
        public decimal GetUnlimitedPrice() => 30m;
        public decimal GetDiscountPrice() => 20m;
        public Currency GetCurrency() => Currency.EUR;
    }

    /// <summary>
    /// Implements only the declared interfaces, without crossed-out or extra prices.
    /// </summary>
    public class PlainPrices : ISubscriptionPricesProvider, IUnlimitedPriceProvider
    {
        public decimal GetInitialShortPeriodPrice() => 1m;
        public decimal GetInitialLongPeriodPrice() => 2m;
        public decimal GetShortPeriodPrice() => 3m;
        public decimal GetLongPeriodPrice() => 4m;
        public decimal GetUnlimitedPeriodPrice() => 5m;
        public decimal GetUnlimitedPrice() => 30m;
    }
}
