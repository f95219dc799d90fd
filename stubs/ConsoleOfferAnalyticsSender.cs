// Stand-in for the host program's offer analytics (IOfferAnalyticsSender): prints.
using System;
using Monetization.Payments;
using Monetization.Services.AnalyticsSenders;

namespace Stubs
{
    /// <summary>
    /// Nothing is sent; only the product, payment system and source print.
    /// </summary>
    public class ConsoleOfferAnalyticsSender : IOfferAnalyticsSender
    {
        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source)
        {
            Console.WriteLine("[analytics] pay selected: " + offer.Product + " by " + paymentSystem + " from " + source);
        }
    }
}
