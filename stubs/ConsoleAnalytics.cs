// Stand-in for the host program's analytics (IAnalytics): prints each event with its properties.
using System;
using System.Linq;
using Analytics;

namespace Stubs
{
    public class ConsoleAnalytics : IAnalytics
    {
        public void HandleEvent(IEvent analyticsEvent)
        {
            var properties = analyticsEvent.GetType().GetProperties().Select(property => property.Name + "=" + property.GetValue(analyticsEvent));
            Console.WriteLine("[analytics] " + analyticsEvent.GetType().Name + " " + string.Join(", ", properties));
        }
    }
}
