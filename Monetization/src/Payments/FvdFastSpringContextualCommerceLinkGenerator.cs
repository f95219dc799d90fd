/*
 * Turns a payment request into a contextual-commerce checkout link. GenerateLinkFor maps the
 * offer's product to a store id string, wraps that id with the offer price and country in a
 * DirectContextualCommercePayment, attaches the payment session id, and then asks the payment for
 * its link. Store ids are written out in GetProductId. Two subscription products choose between a
 * promotion id and a plain id by reading the AdvancedCrossSaleSplitTest group each time they are
 * mapped. The class keeps only its three readonly constructor values, so nothing carries over
 * between calls.
 */
using System;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;
using SplitTesting.Tests;


namespace Monetization.Payments
{
    /// <summary>
    /// Unlike FvcFastSpringLinkGenerator, this creates a new DirectContextualCommerceUriProvider
    /// from the environment provider for every link. It always passes a discount amount of 0.
    /// </summary>
    public class FvdFastSpringContextualCommerceLinkGenerator : ILinkGenerator
    {
        private readonly IEnvironmentProvider _environmentProvider;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        /// <summary>
        /// Set once in the constructor and passed to every payment this instance creates.
        /// </summary>
        private readonly string _country;
    
        public FvdFastSpringContextualCommerceLinkGenerator(
            string country,
            IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            IEnvironmentProvider environmentProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _environmentProvider = environmentProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var productUriProvider = new DirectContextualCommerceUriProvider(_environmentProvider);
            // GetProductId runs while the arguments are evaluated, before the payment constructor,
            // so an unmapped product throws before any payment object exists.
            var payment = new DirectContextualCommercePayment(
                _webPaymentAnalyticsSender,
                paymentInfo.Offer.TotalPrice,
                productUriProvider,
                GetProductId(paymentInfo.Offer.Product),
                _country,
                0);

            // The session id is attached before GenerateLink is called, the same order
            // FvcFastSpringLinkGenerator uses.
            payment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return payment.GenerateLink();
        }

        /// <summary>
        /// Undefined throws InvalidOperationException and any unlisted product throws
        /// ArgumentOutOfRangeException, so a new product needs a case here before a link can be
        /// built for it.
        /// </summary>
        private static string GetProductId(Products product)
        {
            switch (product)
            {
                // All three sale products share one store id.
                case Products.DravotoVideoDownloaderPackSale:
                case Products.PremiumConversionSale:
                case Products.FvdPremiumPackSale:
                    return "premiumpacksale";
                // Each product from here on maps to exactly one fixed id. The string is passed
                // unchanged as the product id to DirectContextualCommercePayment.
                case Products.DravotoVideoDownloaderPackUnlimited:
                    return "dravotovideodownloaderpremiumpackunlimited";
                case Products.DravotoVideoDownloaderPack1Year:
                    return "dravotovideodownloaderpremiumpack1year";
                case Products.PremiumConversionUnlimited:
                    return "premiumconversionunlimited";
                case Products.PremiumConversion1Year:
                    return "premiumconversion1year";
                case Products.FvdPremiumPackUnlimited:
                    return "fvdpremiumpackunlimited";
                case Products.FvdPremiumPack1Year:
                    return "fvdpremiumpack1year";
                case Products.FvdPremiumPack:
                    return "fvdpremiumpack";
                case Products.RemoveBrandingSubscriptionOffer:
                    return "dravotovideodownloaderremovebranding1month";
                case Products.PremiumConverterSubscriptionOffer:
                    return "dravotovideodownloaderpremiumpack1month";
                case Products.FvdPremiumPackSubscriptionOffer:
                    // The split-test group is read on every call, without the WasAdded check that
                    // PackOffersFactory makes first.
                    if(SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>() == AdvancedCrossSaleSplitTest.Groups.Enabled)
                        return "fvd-premium-pack-subscription-1-month-with-promotion";
                    else
                        return "fvd-premium-pack-subscription-1-month";
                // This case makes the same split-test read as the monthly offer. For example, the
                // Enabled group yields the promotion 6-months id and any other group yields the
                // plain one, so this yearly product maps to a 6-months store id.
                case Products.FvdPremiumPackSubscriptionOffer1Year:
                    if (SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>() == AdvancedCrossSaleSplitTest.Groups.Enabled)
                        return "fvd-premium-pack-subscription-6-months-with-promotion";
                    else
                        return "fvd-premium-pack-subscription-6-months";
                // Products.Undefined has its own case, so its message differs from the exception
                // for products with no case.
                case Products.Undefined:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
