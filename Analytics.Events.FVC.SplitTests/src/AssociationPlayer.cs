/*
 * Defines one immutable IEvent type, nested in a static container, that holds the SplitTestGroup
 * passed to its constructor.
 */
namespace Analytics.Events.FVC.SplitTests
{
    using SplitTesting;

    public static class AssociationPlayer
    {
        public class FirstStartEvent : IEvent
        {
            public SplitTestGroup Group { get; }

            public FirstStartEvent(SplitTestGroup group)
            {
                Group = group;
            }
        }
    }
}
