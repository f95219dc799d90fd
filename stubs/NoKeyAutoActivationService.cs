// Stand-in for the key server (IAutoActivationService): no key ever arrives; once the time given
// is up, receiving fails.
using System;
using System.Threading;
using Monetization.Services.KeyAutoActivation;

namespace Stubs
{
    public class NoKeyAutoActivationService : IAutoActivationService
    {
        private Timer _timer;

        public event Action<string> KeyReceived
        {
            add { }
            remove { }
        }

        public event Action KeyReceiveFailed;

        public string Key
        {
            get { return null; }
        }

        public bool IsRunning { get; private set; }

        public void StartTryingToReceiveKey(Guid paymentSessionId)
        {
            IsRunning = true;
        }

        public void StopTryingToReceiveKeyAfter(TimeSpan timeout)
        {
            _timer = new Timer(state =>
            {
                IsRunning = false;
                KeyReceiveFailed?.Invoke();
            }, null, timeout, Timeout.InfiniteTimeSpan);
        }
    }
}
