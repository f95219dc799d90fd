using Analytics;

namespace Monetization.Services.KingLevel
{
    /// <summary>
    /// Makes the analytics events of the exit offer. The host program hands it in.
    /// </summary>
    public interface IExitOfferEventsFactory
    {
        IEvent CreateKingLevelOpenedEvent();

        IEvent CreateKingLevelClosedEvent();

        IEvent CreateKingLevelPayPalUnlimitedClickEvent();

        IEvent CreateKingLevelFastSpringUnlimitedClickEvent();

        IEvent CreateKingLevelPaddleUnlimitedClickEvent();
    }
}
