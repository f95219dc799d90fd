// Stand-in for the host program's environment (IEnvironmentProvider): test or live as built.
using Common.Tools;

namespace Stubs
{
    public class EnvironmentProvider : IEnvironmentProvider
    {
        public EnvironmentProvider(bool isTestEnvironment)
        {
            IsTestEnvironment = isTestEnvironment;
        }

        public bool IsTestEnvironment { get; }
    }
}
