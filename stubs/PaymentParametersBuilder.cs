// Stand-in for the host program's payment analytics data (IExtendablePaymentParametersBuilder):
// prints each parameter set.
using System;
using Monetization.Payments;

namespace Stubs
{
    public class PaymentParametersBuilder : IExtendablePaymentParametersBuilder
    {
        public void SetAdditionalParameter(string name, string value)
        {
            Console.WriteLine("[payment parameters] " + name + "=" + value);
        }
    }
}
