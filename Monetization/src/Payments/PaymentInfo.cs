using System;

namespace Monetization.Payments
{
    public interface IPaymentInfo
    {
        Guid PaymentSessionId { get; }
        IOffer Offer { get; }
    }

    /// <summary>
    /// One payment attempt: the offer and the session id that ties the checkout to analytics and
    /// key retrieval.
    /// </summary>
    public class PaymentInfo : IPaymentInfo
    {
        public Guid PaymentSessionId { get; }
        public IOffer Offer { get; }

        public PaymentInfo(Guid paymentSessionId, IOffer offer)
        {
            PaymentSessionId = paymentSessionId;
            Offer = offer;
        }
    }

    /// <summary>
    /// Opens the checkout of one payment provider. The host program hands these in.
    /// </summary>
    public interface IPaymentSystem
    {
        void Pay(PaymentInfo paymentInfo);
    }

    public interface ILinkGenerator
    {
        string GenerateLinkFor(IPaymentInfo paymentInfo);
    }

    public interface IOfferCurrencyProvider
    {
        Currency GetCurrency();
    }

    /// <summary>
    /// Extra parameters that go along with the payment analytics data.
    /// </summary>
    public interface IExtendablePaymentParametersBuilder
    {
        void SetAdditionalParameter(string name, string value);
    }
}
