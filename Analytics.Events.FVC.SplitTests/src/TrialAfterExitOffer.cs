/*
 * Nests the IEvent types for this experiment; only FirstStartEvent holds data, the SplitTestGroup
 * passed to its constructor.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public class TrialAfterExitOffer
    {
        public class FirstStartEvent : IEvent
        {
            public SplitTestGroup Group { get; }

            public FirstStartEvent(SplitTestGroup group)
            {
                Group = group;
            }
        }

        /// <summary>
        /// The remaining types are empty, so each one is told apart only by its class.
        /// </summary>
        public class AcceptedFirstTimeEvent : IEvent
        {
        }

        public class AcceptedFromFirstOfferEvent : IEvent
        {
        }

        public class TrialOfferFirstShownEvent : IEvent
        {

        }

        public class BuyBeforeTrialOffer : IEvent
        {

        }  

        public class OfferDeclined : IEvent
        {

        }
    }
}
