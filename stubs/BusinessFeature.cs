// Stand-in for a host program's business rule (IBusinessFeature): applies or not as built.
using Common.Features;

namespace Stubs
{
    public class BusinessFeature : IBusinessFeature
    {
        private readonly bool _isApplicable;

        public BusinessFeature(bool isApplicable)
        {
            _isApplicable = isApplicable;
        }

        public bool IsApplicable()
        {
            return _isApplicable;
        }
    }
}
