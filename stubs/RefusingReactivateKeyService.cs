// Stand-in for the licence server's key reactivation (IReactivateKeyService): always refuses.
using Common.Tools;
using Monetization.Services.ReactivateKey;

namespace Stubs
{
    public class RefusingReactivateKeyService : IReactivateKeyService
    {
        public void HandleKeyValidationResult(KeyValidationResult keyValidationResult)
        {
        }

        public bool TryReactivateKey(string key)
        {
            return false;
        }
    }
}
