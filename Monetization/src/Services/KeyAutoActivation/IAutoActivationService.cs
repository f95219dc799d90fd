using System;

namespace Monetization.Services.KeyAutoActivation
{
    /// <summary>
    /// Asks the key server for the key of a paid session until it arrives or the time is up. The
    /// host program hands it in.
    /// </summary>
    public interface IAutoActivationService
    {
        event Action<string> KeyReceived;

        event Action KeyReceiveFailed;

        string Key { get; }

        bool IsRunning { get; }

        void StartTryingToReceiveKey(Guid paymentSessionId);

        void StopTryingToReceiveKeyAfter(TimeSpan timeout);
    }
}
