// Stand-in for the host program's key check texts (IKeyValidationTextProvider).
using Common.Tools;
using Monetization.Services.TextProviders;

namespace Stubs
{
    public class KeyValidationTextProvider : IKeyValidationTextProvider
    {
        public string GetText(KeyValidationResult keyValidationResult)
        {
            return keyValidationResult.IsValid ? "The key is valid." : "The key " + keyValidationResult.Key + " is not valid.";
        }
    }
}
