using System;

namespace Monetization.Services.InApp
{
    /// <summary>
    /// Watches the in-app checkout for a successful payment. The host program hands it in.
    /// </summary>
    public interface IInAppSuccessfulPaymentDetector
    {
        event Action SuccessfulPaymentDetectedEvent;

        bool SuccessfulPaymentDetected { get; }
    }
}
