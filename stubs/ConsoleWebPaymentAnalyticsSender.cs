// Stand-in for the host program's checkout link analytics (IWebPaymentAnalyticsSender): prints.
using System;
using Common.Tools;

namespace Stubs
{
    public class ConsoleWebPaymentAnalyticsSender : IWebPaymentAnalyticsSender
    {
        public void SendPaymentLinkGenerated(string productId, string link)
        {
            Console.WriteLine("[analytics] checkout link made for " + productId);
        }
    }
}
