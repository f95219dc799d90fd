/*
 * Gathers the IEvent types for this experiment as nested classes of one container. They carry one
 * of three kinds of data: a SplitTestGroup, a product string or a boolean flag. Several carry no
 * data at all, so only their type tells them apart. Every property is get-only and is set once in
 * a constructor.
 */
using SplitTesting;
using SplitTesting.Tests;

namespace Analytics.Events.FVC.SplitTests
{
    public class RemoveLogoAndSpeedUpEvents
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
        /// Links this event to RemoveLogoAndSpeedUpSplitTest; it is the only type in this container
        /// that has this attribute.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(RemoveLogoAndSpeedUpSplitTest))]
        public class FakeSavingCompletedEvent : IEvent
        {
            public FakeSavingCompletedEvent(SplitTestGroup group)
            {
                Group = group;
            }

            public SplitTestGroup Group { get; }
        }

        /// <summary>
        /// The click events store only the product string as given, with no group and no check for
        /// null.
        /// </summary>
        public class ClickBuyButtonEvent : IEvent
        {
            public ClickBuyButtonEvent(string product)
            {
                Product = product;
            }

            public string Product { get; }
        }

        public class ClickPayWithCardButtonEvent : IEvent
        {
            public ClickPayWithCardButtonEvent(string product)
            {
                Product = product;
            }

            public string Product { get; }
        }

        public class ClickPayWithPayPalButtonEvent : IEvent
        {
            public ClickPayWithPayPalButtonEvent(string product)
            {
                Product = product;
            }

            public string Product { get; }
        }

        /// <summary>
        /// These empty types carry no data, so only the choice of type distinguishes them.
        /// </summary>
        public class ShowFakeConversionEvent : IEvent
        {
        }

        public class ClickSelectFakeConversionEvent : IEvent
        {
        }

        public class ClickCloseFakeConversionEvent : IEvent
        {
        }

        public class CloseFakeConversionEvent : IEvent
        {
        }

        public class ShowFakeSavingEvent : IEvent
        {
        }

        public class CloseFakeSavingEvent : IEvent
        {
        }

        public class ClickSpeedUpOfferEvent : IEvent
        {
            /// <summary>
            /// A boolean rather than a SplitTestGroup, unlike the FirstStartEvent and
            /// FakeSavingCompletedEvent types.
            /// </summary>
            public bool RemoveLogaAndSpeedUpEnabled { get; }

            public ClickSpeedUpOfferEvent(bool removeLogaAndSpeedUpEnabled)
            {
                RemoveLogaAndSpeedUpEnabled = removeLogaAndSpeedUpEnabled;
            }
        }
    }
}
