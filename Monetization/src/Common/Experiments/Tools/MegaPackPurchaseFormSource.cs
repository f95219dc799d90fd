/*
 * Maps where the Mega Pack form was opened to the text sent to analytics.
 */
using System;

namespace Common.Experiments.Tools
{
    /// <summary>
    /// Where the Mega Pack purchase form was opened from.
    /// </summary>
    public enum MegaPackPurchaseFormSource
    {
        FromExit
    }

    public static class MegaPackPurchaseFormSourceExtensions
    {
        public static string ToAnalyticsString(this MegaPackPurchaseFormSource source)
        {
            switch (source)
            {
                case MegaPackPurchaseFormSource.FromExit:
                    return "exit";
                default:
                    // Any value with no case, such as (MegaPackPurchaseFormSource)5, throws.
                    throw new ArgumentOutOfRangeException(nameof(source));
            }
        }
    }
}
