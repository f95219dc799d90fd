// Stand-in for the host program's exit-offer events (IExitOfferEventsFactory): one named event each.
using Analytics;
using Monetization.Services.KingLevel;

namespace Stubs
{
    public class ExitOfferEventsFactory : IExitOfferEventsFactory
    {
        public IEvent CreateKingLevelOpenedEvent() => new KingLevelEvent("opened");
        public IEvent CreateKingLevelClosedEvent() => new KingLevelEvent("closed");
        public IEvent CreateKingLevelPayPalUnlimitedClickEvent() => new KingLevelEvent("PayPal unlimited click");
        public IEvent CreateKingLevelFastSpringUnlimitedClickEvent() => new KingLevelEvent("FastSpring unlimited click");
        public IEvent CreateKingLevelPaddleUnlimitedClickEvent() => new KingLevelEvent("Paddle unlimited click");

        public class KingLevelEvent : IEvent
        {
            public string Name { get; }

            public KingLevelEvent(string name)
            {
                Name = name;
            }
        }
    }
}
