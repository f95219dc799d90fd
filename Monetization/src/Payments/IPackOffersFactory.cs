/*
 * Builds the offers each pack is sold with from the prices a provider gives. Methods fed a
 * subscription price provider return a sequence of offers, while those fed a single unlimited or
 * discount price return one offer. The FVD premium pack has an interface of its own.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public interface IPackOffersFactory
    {
        IEnumerable<IOffer> GetWebPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetGoldPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMegaPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMp3PackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSubtitlesPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSuperSpeedPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetRemoveBrandingPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        /// <summary>
        /// The exit offer and the super-sale offer take the same kind of provider, each priced from
        /// its one unlimited price.
        /// </summary>
        IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider);
        IOffer GetSuperSalePackOffer(IUnlimitedPriceProvider superSalePriceProvider);
        IOffer GetDiscountWebPackOffer(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountGoldPackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountMp3PackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountSubtitlesPackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountSuperSpeedPackOffers(IDiscountPriceProvider discountPriceProvider);
        IOffer GetDiscountRemoveBrandingPackOffers(IDiscountPriceProvider discountPriceProvider);
    }

    /// <summary>
    /// Kept apart from IPackOffersFactory, so an implementation of one need not provide the other.
    /// </summary>
    public interface IFvdPackOffersFactory
    {
        IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
    }
}
