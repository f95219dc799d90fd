/*
 * Turns a payment request into a checkout link. The offer's product is mapped to a fixed store id,
 * and a two-step test-store payment is created from that id, the offer's total, its currency code
 * and the session id. The payment then renders the link.
 */
using System;
using Common.Tools;


namespace Monetization.Payments
{
    /// <summary>
    /// Builds FastSpring test-store checkout links through the two-step payment. Only the two
    /// Dravoto audio converter pack products have a store id here.
    /// </summary>
    public class FacFastspringWithPaypalLinkGenerator : ILinkGenerator
    {
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // The session id is passed here as a string and set again below as a Guid. The second
            // argument is a literal null.
            var paypalPayment = FastSpringPayment.CreateTwoStepTestStorePayment(
                GetProductId(paymentInfo.Offer.Product),
                null,
                paymentInfo.Offer.TotalPrice,
                paymentInfo.PaymentSessionId.ToString(),
                paymentInfo.Offer.Currency.ToCurrencyCode());
            paypalPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return paypalPayment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            // An id exists only for the two cases below. Undefined throws
            // InvalidOperationException and any other product throws ArgumentOutOfRangeException,
            // in both cases before a payment object is built.
            switch (product)
            {
                case Products.DravotoAudioConverterPackUnlimited:
                    return "dravotoaudioconverterinfinitepackunlimitedppt";
                case Products.DravotoAudioConverterPack1Year:
                    return "dravotoaudioconverterinfinitepack1yearppt";
                case Products.Undefined:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
