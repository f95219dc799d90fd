// Stand-in for the card checkout in the browser (IPaymentSystem): prints the link that the given
// link generator makes, instead of opening it.
using System;
using Monetization.Payments;

namespace Stubs
{
    public class LinkPaymentSystem : IPaymentSystem
    {
        private readonly ILinkGenerator _linkGenerator;

        public LinkPaymentSystem(ILinkGenerator linkGenerator)
        {
            _linkGenerator = linkGenerator;
        }

        public void Pay(PaymentInfo paymentInfo)
        {
            Console.WriteLine("[card] would open " + _linkGenerator.GenerateLinkFor(paymentInfo));
        }
    }
}
