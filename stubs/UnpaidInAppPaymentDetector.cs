// Stand-in for the billing provider's in-app payment detection (IInAppSuccessfulPaymentDetector):
// no payment is ever detected.
using System;
using Monetization.Services.InApp;

namespace Stubs
{
    public class UnpaidInAppPaymentDetector : IInAppSuccessfulPaymentDetector
    {
        public event Action SuccessfulPaymentDetectedEvent
        {
            add { }
            remove { }
        }

        public bool SuccessfulPaymentDetected
        {
            get { return false; }
        }
    }
}
