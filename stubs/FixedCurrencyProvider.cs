// Stand-in for the host program's currency choice (IOfferCurrencyProvider): the constructor's.
using Monetization.Payments;

namespace Stubs
{
    public class FixedCurrencyProvider : IOfferCurrencyProvider
    {
        private readonly Currency _currency;

        public FixedCurrencyProvider(Currency currency)
        {
            _currency = currency;
        }

        public Currency GetCurrency()
        {
            return _currency;
        }
    }
}
