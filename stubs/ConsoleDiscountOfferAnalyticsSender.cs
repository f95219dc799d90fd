// Stand-in for the host program's discount offer analytics (IDiscountOfferAnalyticsSender): prints.
using System;
using Monetization.Services.AnalyticsSenders;

namespace Stubs
{
    public class ConsoleDiscountOfferAnalyticsSender : IDiscountOfferAnalyticsSender
    {
        public void SendShowDiscountOfferEvent(string packName, string source)
        {
            Console.WriteLine("[analytics] discount offer shown: " + packName);
        }
    }
}
