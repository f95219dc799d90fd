/*
 * Groups three IEvent types as nested classes; each stores the SplitTestGroup given to its
 * constructor in a get-only property, so the value cannot change after creation.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public class MegaPackEverywhere
    {
        public class FirstStartEvent : IEvent
        {
            public SplitTestGroup Group { get; }

            public FirstStartEvent(SplitTestGroup group)
            {
                Group = group;
            }
        }

        public class ShowOfferEvent : IEvent
        {
            public SplitTestGroup Group { get; }

            public ShowOfferEvent(SplitTestGroup group)
            {
                Group = group;
            }
        }

        public class PaySelectedEvent : IEvent
        {
            public SplitTestGroup Group { get; }
            /// <summary>
            /// Stored exactly as passed, with no check, so a null or empty string is kept as is.
            /// </summary>
            public string PaymentSystem { get; }

            public PaySelectedEvent(SplitTestGroup group, string paymentSystem)
            {
                Group = group;
                PaymentSystem = paymentSystem;
            }
        }
    }
}
