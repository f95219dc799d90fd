/*
 * Assembles the offer set for each pack type, plus single exit, super-sale and discount offers,
 * from price providers passed per call and a currency fixed at construction. Most set methods
 * share one shape: short-period and long-period SubscriptionOffers charged at the initial price,
 * with the regular price carried as the subscription price, then an unlimited Offer that carries
 * three add-on sale items. Crossed-out and add-on prices come from casting the same provider to
 * ICrossedOutSubscriptionPricesProvider or IAdditionalItemPriceProvider. Split tests read through
 * SplitTests switch the mega-everywhere set and the exit offer to other products.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

using SplitTesting;
using SplitTesting.Tests;


namespace Monetization.Payments
{
    public class PackOffersFactory : IPackOffersFactory
    {
        /// <summary>
        /// Read once in the constructor and shared by every offer this instance builds; the
        /// currency provider is not asked again.
        /// </summary>
        private readonly Currency _currency;

        public PackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            _currency = offerCurrencyProvider.GetCurrency();
        }

        /// <summary>
        /// Example: if the provider returns an initial short price of 1, a short price of 5 and a
        /// crossed-out short price of 10, the monthly offer gets price 1, crossedOutPrice 10 and
        /// subscriptionPrice 5. The long offer is built the same way from the long-period getters.
        /// </summary>
        public IEnumerable<IOffer> GetWebPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // The explicit cast throws InvalidCastException before any offer exists if the
            // provider does not also implement ICrossedOutSubscriptionPricesProvider. The other
            // pack-set methods carry the same requirement.
            var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var webPackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.DravotoVideoDownloaderPackWeb,
                PackType.Unlimited,
                OfferType.WebNoSubscriptionMonth,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var webPackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                 Products.DravotoVideoDownloaderPackWeb12Month,
                PackType.Unlimited,
                OfferType.WebNoSubscriptionYear,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            // Only the unlimited offer receives the add-on items. This cast requires the same
            // provider to implement IAdditionalItemPriceProvider as well.
            var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var webPackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConverterWebPackUnlimited,
                PackType.Unlimited,
                OfferType.Unlimited,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                additionalItems: additionalOfferItems);

            // Every three-offer method in this class returns its offers in short, long, unlimited
            // order.
            return new IOffer[] { webPackShortPeriodOffer, webPackLongPeriodOffer, webPackUnlimitedOffer };
        }

        /// <summary>
        /// Has the same shape and offer types as GetWebPackOffers. Only the gold products and
        /// PackType.Gold differ.
        /// </summary>
        public IEnumerable<IOffer> GetGoldPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var goldPackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.DravotoVideoDownloaderPackGold,
                PackType.Gold,
                OfferType.WebNoSubscriptionMonth,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var goldPackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                 Products.DravotoVideoDownloaderPackGold12Month,
                PackType.Gold,
                OfferType.WebNoSubscriptionYear,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var goldPackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConverterGoldPackUnlimited,
                PackType.Gold,
                OfferType.Unlimited,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                additionalItems: additionalOfferItems);

            return new IOffer[] { goldPackShortPeriodOffer, goldPackLongPeriodOffer, goldPackUnlimitedOffer};
        }

        /// <summary>
        /// Follows the same shape with the mega products. Its short offer uses
        /// OfferType.WebNoSubscriptionYear and its long offer OfferType.WE, unlike the web and gold
        /// sets.
        /// </summary>
        public IEnumerable<IOffer> GetMegaPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var megaPackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.DravotoVideoDownloaderPackMega,
                PackType.Mega,
                OfferType.WebNoSubscriptionYear,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var megaPackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                 Products.DravotoVideoDownloaderPackMega12Month,
                PackType.Mega,
                OfferType.WE,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var megaPackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConverterMegaPackUnlimited,
                PackType.Mega,
                OfferType.Unlimited,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                additionalItems: additionalOfferItems);

            return new IOffer[] { megaPackShortPeriodOffer, megaPackLongPeriodOffer, megaPackUnlimitedOffer };

        }

        /// <summary>
        /// The result depends on the no-subscriptions split test. When it is enabled there are two
        /// plain Offers with no crossed-out prices or add-ons; otherwise there are three offers in
        /// the usual shape.
        /// </summary>
        public IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // The test must have been added and its group must be Enabled. Because the &&
            // short-circuits, a test that was never added leaves its group unread and the else
            // branch runs.
            if (SplitTests.WasAdded<NoSubscriptionsSplitTest>() && SplitTests.GetSplitTestGroupFor<NoSubscriptionsSplitTest>() == NoSubscriptionsSplitTest.Groups.Enabled)
            {
                var megaPackWeUnlimitedOffer = new Offer(
                    subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                    Products.MegaPackWeUnlimited,
                    PackType.Mega,
                    OfferType.Unlimited,
                    _currency);

                // The long-period price is charged here through a plain Offer of type C, with no
                // subscription price attached.
                var megaPackWebWithoutSubscriptionOffer = new Offer(
                    subscriptionPricesProvider.GetLongPeriodPrice(),
                    Products.MegaPackWebWithoutSubscription,
                    PackType.Mega,
                    OfferType.C,
                    _currency);

                // This branch lists the long-price offer first and the unlimited offer second.
                return new IOffer[] { megaPackWebWithoutSubscriptionOffer, megaPackWeUnlimitedOffer };
            }
            else
            {
                // Both casts happen only in this branch, so the enabled branch also works with a
                // provider that implements only ISubscriptionPricesProvider.
                var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

                var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

                var megaPackWeUnlimitedOffer = new Offer(
                    subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                     Products.MapPackWe,
                    PackType.Mega,
                    OfferType.Unlimited,
                    _currency,
                    crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                    additionalItems: additionalOfferItems);

                var megaPackWebShortPeriodOffer = new SubscriptionOffer(
                    subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                     Products.MapPackWebSubscriptionMonth,
                    PackType.Mega,
                    OfferType.WebNoSubscriptionMonth,
                    _currency,
                    crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                    subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

                var megaPackWebLongPeriodOffer = new SubscriptionOffer(
                    subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                     Products.MapPackWebSubscriptionYear,
                    PackType.Mega,
                    OfferType.WebNoSubscriptionYear,
                    _currency,
                    crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                    subscriptionPrice: 0);

                return new IOffer[] { megaPackWebShortPeriodOffer, megaPackWebLongPeriodOffer, megaPackWeUnlimitedOffer };
            }
        }

        /// <summary>
        /// Uses the MP3 products and PackType.Mp3 with the same offer types as the web set.
        /// </summary>
        public IEnumerable<IOffer> GetMp3PackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var mp3PackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.DravotoVideoDownloaderPackMp3,
                PackType.Mp3,
                OfferType.WebNoSubscriptionMonth,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var mp3PackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                 Products.DravotoVideoDownloaderPackMp312Month,
                PackType.Mp3,
                OfferType.WebNoSubscriptionYear,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var mp3PackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConverterMp3PackUnlimited,
                PackType.Mp3,
                OfferType.Unlimited,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                additionalItems: additionalOfferItems);

            return new IOffer[] { mp3PackShortPeriodOffer, mp3PackLongPeriodOffer, mp3PackUnlimitedOffer };
        }

        /// <summary>
        /// Uses the subtitles products and PackType.Subtitles with the same offer types as the web
        /// set.
        /// </summary>
        public IEnumerable<IOffer> GetSubtitlesPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var subtitlesPackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.DravotoVideoDownloaderPackSub,
                PackType.Subtitles,
                OfferType.WebNoSubscriptionMonth,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var subtitlesPackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                 Products.DravotoVideoDownloaderPackSub12Month,
                PackType.Subtitles,
                OfferType.WebNoSubscriptionYear,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var subtitlesPackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConverterSubsPackUnlimited,
                PackType.Subtitles,
                OfferType.Unlimited,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                additionalItems: additionalOfferItems);

            return new IOffer[] { subtitlesPackShortPeriodOffer, subtitlesPackLongPeriodOffer, subtitlesPackUnlimitedOffer };
        }

        /// <summary>
        /// The SuperSpeed pack type is built from the HD product members, so variable names,
        /// products and pack type do not share one name here.
        /// </summary>
        public IEnumerable<IOffer> GetSuperSpeedPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var hqHdPackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.DravotoVideoDownloaderPackHD,
                PackType.SuperSpeed,
                OfferType.WebNoSubscriptionMonth,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var hqHdPackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                 Products.DravotoVideoDownloaderPackHD12Month,
                PackType.SuperSpeed,
                OfferType.WebNoSubscriptionYear,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var hqHdPackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConverterHqHdPackUnlimited,
                PackType.SuperSpeed,
                OfferType.Unlimited,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                additionalItems: additionalOfferItems);

            return new IOffer[] { hqHdPackShortPeriodOffer, hqHdPackLongPeriodOffer, hqHdPackUnlimitedOffer };
        }

        /// <summary>
        /// Uses the remove-branding products and PackType.RemoveBranding with the same offer types
        /// as the web set.
        /// </summary>
        public IEnumerable<IOffer> GetRemoveBrandingPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var offerWithSubscriptionPricesProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            var removeBrandingPackShortPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialShortPeriodPrice(),
                Products.DravotoVideoDownloaderPackRb,
                PackType.RemoveBranding,
                OfferType.WebNoSubscriptionMonth,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutShortPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetShortPeriodPrice());

            var removeBrandingPackLongPeriodOffer = new SubscriptionOffer(
                subscriptionPricesProvider.GetInitialLongPeriodPrice(),
                Products.DravotoVideoDownloaderPackRb12Month,
                PackType.RemoveBranding,
                OfferType.WebNoSubscriptionYear,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutLongPeriodPrice(),
                subscriptionPrice: subscriptionPricesProvider.GetLongPeriodPrice());

            var additionalOfferItems = GetAdditionalItems((IAdditionalItemPriceProvider)subscriptionPricesProvider);

            var removeBrandingPackUnlimitedOffer = new Offer(
                subscriptionPricesProvider.GetUnlimitedPeriodPrice(),
                Products.ConverterRbPackUnlimited,
                PackType.RemoveBranding,
                OfferType.Unlimited,
                _currency,
                crossedOutPrice: offerWithSubscriptionPricesProvider.GetCrossedOutUnlimitedPeriodPrice(),
                additionalItems: additionalOfferItems);

            return new IOffer[] { removeBrandingPackShortPeriodOffer, removeBrandingPackLongPeriodOffer, removeBrandingPackUnlimitedOffer };
        }

        /// <summary>
        /// Returns one mega offer priced by GetUnlimitedPrice. The split tests are checked in
        /// order, so the subscription exit-offer test wins when both are enabled. Example: both
        /// enabled gives PremiumConverterSubscriptionOfferExit; the exit test not added and
        /// no-subscriptions enabled gives MegaPackWeUnlimitedYes; neither enabled gives
        /// MapPackWeExit with add-ons.
        /// </summary>
        public IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider)
        {
            // This cast runs before either split-test check, so every path requires the provider
            // to implement IAdditionalItemPriceProvider.
            var additionalItems = GetAdditionalItems((IAdditionalItemPriceProvider)exitOfferPriceProvider);

            if (SplitTests.WasAdded<SubscriptionExitOfferSplitTest>() && SplitTests.GetSplitTestGroupFor<SubscriptionExitOfferSplitTest>() == SubscriptionExitOfferSplitTest.Groups.Enabled)
            {
                // FvcFastSpringLinkGenerator applies its discount of 19 to this product when it
                // builds the link.
                return new Offer(
                    exitOfferPriceProvider.GetUnlimitedPrice(), 
                    Products.PremiumConverterSubscriptionOfferExit, 
                    PackType.Mega,
                    OfferType.WebNoSubscriptionMonth,
                    _currency);
            }

            if (SplitTests.WasAdded<NoSubscriptionsSplitTest>() && SplitTests.GetSplitTestGroupFor<NoSubscriptionsSplitTest>() == NoSubscriptionsSplitTest.Groups.Enabled)
            {
                return new Offer(
                    exitOfferPriceProvider.GetUnlimitedPrice(),
                    Products.MegaPackWeUnlimitedYes,
                    PackType.Mega,
                    OfferType.Unlimited,
                    _currency);
            }

            // This is the fallback when neither split test is added with its Enabled group. It is
            // the only branch that attaches the add-on items.
            return new Offer(
                exitOfferPriceProvider.GetUnlimitedPrice(),
                Products.MapPackWeExit,
                PackType.Mega,
                OfferType.Unlimited,
                _currency,
                additionalItems: additionalItems);
        }

        /// <summary>
        /// Builds one unlimited offer on the ultimate pack. Its price and its add-on prices both
        /// come from the same super-sale provider, which must also implement
        /// IAdditionalItemPriceProvider.
        /// </summary>
        public IOffer GetSuperSalePackOffer(IUnlimitedPriceProvider superSalePriceProvider)
        {
            var additionalItems = GetAdditionalItems((IAdditionalItemPriceProvider)superSalePriceProvider);

            return new Offer(
                superSalePriceProvider.GetUnlimitedPrice(),
                Products.UltimatePackUnlimited,
                PackType.Ultimate,
                OfferType.Unlimited,
                _currency,
                additionalItems: additionalItems);
        }

        /// <summary>
        /// The six discount methods differ only in product and pack type. Each charges
        /// GetDiscountPrice for an unlimited offer with add-ons, and each requires the discount
        /// provider to implement IAdditionalItemPriceProvider.
        /// </summary>
        public IOffer GetDiscountWebPackOffer(IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(),
                Products.DravotoVideoDownloaderPackWebUnlimited26Off,
                PackType.Unlimited,
                OfferType.Unlimited,
                _currency,
                additionalItems: GetAdditionalItems((IAdditionalItemPriceProvider)discountPriceProvider));
        }

        public IOffer GetDiscountGoldPackOffers(IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(),
                Products.DravotoVideoDownloaderPackGoldUnlimited26Off,
                PackType.Gold,
                OfferType.Unlimited,
                _currency,
                additionalItems: GetAdditionalItems((IAdditionalItemPriceProvider)discountPriceProvider));
        }

        public IOffer GetDiscountMp3PackOffers(IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(),
                Products.DravotoVideoDownloaderPackMp3Unlimited26Off,
                PackType.Mp3,
                OfferType.Unlimited,
                _currency,
                additionalItems: GetAdditionalItems((IAdditionalItemPriceProvider)discountPriceProvider));
        }

        public IOffer GetDiscountSubtitlesPackOffers(IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(),
                Products.DravotoVideoDownloaderPackSubsUnlimited26Off,
                PackType.Subtitles,
                OfferType.Unlimited,
                _currency,
                additionalItems: GetAdditionalItems((IAdditionalItemPriceProvider)discountPriceProvider));
        }

        /// <summary>
        /// The SuperSpeed discount uses the HdHd product member, matching the HD products in
        /// GetSuperSpeedPackOffers.
        /// </summary>
        public IOffer GetDiscountSuperSpeedPackOffers(IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(),
                Products.DravotoVideoDownloaderPackHdHdUnlimited26Off,
                PackType.SuperSpeed,
                OfferType.Unlimited,
                _currency,
                additionalItems: GetAdditionalItems((IAdditionalItemPriceProvider)discountPriceProvider));
        }

        public IOffer GetDiscountRemoveBrandingPackOffers(IDiscountPriceProvider discountPriceProvider)
        {
            return new Offer(
                discountPriceProvider.GetDiscountPrice(),
                Products.DravotoVideoDownloaderPackRbUnlimited26Off,
                PackType.RemoveBranding,
                OfferType.Unlimited,
                _currency,
                additionalItems: GetAdditionalItems((IAdditionalItemPriceProvider)discountPriceProvider));
        }

        /// <summary>
        /// Builds three fixed add-on sale-pack items, each of type Unlimited.
        /// GetAdditionalItemPrice is called once per item, so the three prices match only if the
        /// provider returns the same value on each call. A fresh array is built on every call, so
        /// offers never share one.
        /// </summary>
        private IAdditionalOfferItem[] GetAdditionalItems(IAdditionalItemPriceProvider priceProvider)
        {
            return new IAdditionalOfferItem[] 
            {
                new AdditionalOfferItem(Products.YakuzaSeriesSalePack, OfferType.Unlimited, priceProvider.GetAdditionalItemPrice()), 
                new AdditionalOfferItem(Products.TitanicDownloadPageSalePack, OfferType.Unlimited, priceProvider.GetAdditionalItemPrice()), 
                new AdditionalOfferItem(Products.SucralosaDownloadPageSalePack, OfferType.Unlimited, priceProvider.GetAdditionalItemPrice())
            };
        }
    }
}
