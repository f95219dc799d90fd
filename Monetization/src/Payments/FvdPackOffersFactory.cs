/*
 * Produces the three premium pack offers (short period, long period and unlimited) from one price
 * provider, all in a currency read once when the factory is built. No crossed-out prices or
 * additional items are passed, so the provider needs no interface beyond
 * ISubscriptionPricesProvider.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;


namespace Monetization.Payments
{
    public class FvdPackOffersFactory : IFvdPackOffersFactory
    {
        private readonly Currency _currency;

        public FvdPackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            _currency = offerCurrencyProvider.GetCurrency();
        }

        /// <summary>
        /// The short and long offers are priced at the regular period prices rather than initial
        /// prices. The unlimited offer is a plain Offer, not a SubscriptionOffer.
        /// </summary>
        public IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var webPackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetShortPeriodPrice(),
                 Products.FvdPremiumPackSubscriptionOffer,
                PackType.Premium,
                OfferType.WebNoSubscriptionYear,
                _currency);

            var webPackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetLongPeriodPrice(),
                 Products.FvdPremiumPackSubscriptionOffer1Year,
                PackType.Premium,
                OfferType.WE,
                _currency);

            var webPackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                 Products.DravotoVideoDownloaderPackUnlimited,
                PackType.Premium,
                OfferType.Unlimited,
                _currency);

            return new IOffer[] { webPackShortPeriodOffer, webPackLongPeriodOffer, webPackUnlimitedOffer};
        }
    }
}
