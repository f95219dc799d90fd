using System;
using System.Collections.Generic;

namespace Toggling
{
    /// <summary>
    /// Features still under way stay off until the host enables them. Each feature is a type.
    /// </summary>
    public static class IncompleteFeatures
    {
        private static readonly HashSet<Type> EnabledFeatures = new HashSet<Type>();

        public static void SetEnabled<T>(bool isEnabled)
        {
            lock (EnabledFeatures)
            {
                if (isEnabled)
                    EnabledFeatures.Add(typeof(T));
                else
                    EnabledFeatures.Remove(typeof(T));
            }
        }

        public static bool IsEnabled<T>()
        {
            lock (EnabledFeatures)
            {
                return EnabledFeatures.Contains(typeof(T));
            }
        }
    }

    /// <summary>
    /// Lifetime payment offered after a week; while it is off, the trial products have no Stripe
    /// checkout texts.
    /// </summary>
    public class LifetimePaymentAfterWeekIncompleteFeature
    {
    }
}
