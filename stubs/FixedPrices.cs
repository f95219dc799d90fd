// Stand-in for the host program's price providers: every price from the constructor.
using Monetization.Payments.PriceProvidersInterfaces;

namespace Stubs
{
    public class FixedPrices : ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider, IAdditionalItemPriceProvider,
                               IUnlimitedPriceProvider, IDiscountPriceProvider
    {
        private readonly decimal _shortPeriod;
        private readonly decimal _longPeriod;
        private readonly decimal _unlimited;
        private readonly decimal _additionalItem;

        public FixedPrices(decimal shortPeriod, decimal longPeriod, decimal unlimited, decimal additionalItem)
        {
            _shortPeriod = shortPeriod;
            _longPeriod = longPeriod;
            _unlimited = unlimited;
            _additionalItem = additionalItem;
        }

        public decimal GetInitialShortPeriodPrice() => _shortPeriod;
        public decimal GetInitialLongPeriodPrice() => _longPeriod;
        public decimal GetShortPeriodPrice() => _shortPeriod;
        public decimal GetLongPeriodPrice() => _longPeriod;
        public decimal GetUnlimitedPeriodPrice() => _unlimited;
        public decimal GetCrossedOutShortPeriodPrice() => _shortPeriod * 2;
        public decimal GetCrossedOutLongPeriodPrice() => _longPeriod * 2;
        public decimal GetCrossedOutUnlimitedPeriodPrice() => _unlimited * 2;
        public decimal GetAdditionalItemPrice() => _additionalItem;
        public decimal GetUnlimitedPrice() => _unlimited;
        public decimal GetDiscountPrice() => _unlimited / 2;
    }
}
