using Common.Tools;

namespace Monetization.Services.ReactivateKey
{
    /// <summary>
    /// Reactivates a key the licence server knows. The host program hands it in.
    /// </summary>
    public interface IReactivateKeyService
    {
        void HandleKeyValidationResult(KeyValidationResult keyValidationResult);

        bool TryReactivateKey(string key);
    }
}
