// Stand-in for the licence check (ILicenseChecker): refuses every key.
using Common.Tools;
using Common.Tools.License;

namespace Stubs
{
    public class RefusingLicenseChecker : ILicenseChecker
    {
        public KeyValidationResult CheckKey(string key, bool checkOnline)
        {
            return new KeyValidationResult(key, false);
        }
    }
}
