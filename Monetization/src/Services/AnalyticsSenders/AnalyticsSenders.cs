using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    /// <summary>
    /// Sends the offer's pay-selected event. The host program hands it in.
    /// </summary>
    public interface IOfferAnalyticsSender
    {
        void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source);
    }

    /// <summary>
    /// Sends the discount offer's show event. The host program hands it in.
    /// </summary>
    public interface IDiscountOfferAnalyticsSender
    {
        void SendShowDiscountOfferEvent(string packName, string source);
    }
}
