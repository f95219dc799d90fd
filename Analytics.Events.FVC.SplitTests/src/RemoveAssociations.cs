/*
 * Holds a single IEvent type whose only data is the SplitTestGroup passed to its constructor,
 * fixed once it is created.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public class RemoveAssociations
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
