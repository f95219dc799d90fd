/*
 * Carries a boolean enabled flag, fixed when the toggle is constructed.
 */
namespace Toggling
{
    public class SoftExitOfferConfigToggle : IConfigToggle
    {
        public bool IsEnabled { get; }
        public SoftExitOfferConfigToggle(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }
    }
}
