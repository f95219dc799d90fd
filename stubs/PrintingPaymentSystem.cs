// Stand-in for a billing provider's checkout (IPaymentSystem): prints what it would open.
using System;
using Monetization.Payments;

namespace Stubs
{
    public class PrintingPaymentSystem : IPaymentSystem
    {
        private readonly string _name;

        public PrintingPaymentSystem(string name)
        {
            _name = name;
        }

        public void Pay(PaymentInfo paymentInfo)
        {
            Console.WriteLine("[" + _name + "] would open the checkout of " + paymentInfo.Offer.Product + " for "
                              + paymentInfo.Offer.TotalPrice + " " + paymentInfo.Offer.Currency + ", session " + paymentInfo.PaymentSessionId);
        }
    }
}
