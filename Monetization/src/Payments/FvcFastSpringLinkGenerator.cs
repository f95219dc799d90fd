/*
 * Builds a direct contextual-commerce checkout link for an offer, using a country, an analytics
 * sender and a URI provider fixed when the instance is made. The offer's product is turned into a
 * canonical product id and a discount amount is picked per product. The session id is then set on
 * the payment before it renders the link.
 */
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;


namespace Monetization.Payments
{
    public class FvcFastSpringLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly IUriProvider _contextualCommerceUriProvider;

        public FvcFastSpringLinkGenerator(string country, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IUriProvider contextualCommerceUriProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _contextualCommerceUriProvider = contextualCommerceUriProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var payment = new DirectContextualCommercePayment(
                _webPaymentAnalyticsSender,
                paymentInfo.Offer.TotalPrice,
                _contextualCommerceUriProvider,
                OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(paymentInfo.Offer.Product),
                _country,
                GetDiscountAmountForProduct(paymentInfo.Offer.Product));

            payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return payment.GenerateLink();
        }

        /// <summary>
        /// Only PremiumConverterSubscriptionOfferExit gets 19; PackOffersFactory returns that
        /// product from its exit offer when the subscription exit-offer split test is enabled.
        /// Every other product, Undefined included, gets 0.
        /// </summary>
        private decimal GetDiscountAmountForProduct(Products product)
        {
            return product == Products.PremiumConverterSubscriptionOfferExit ? 19 : 0;
        }
    }
}
