/*
 * Declares split tests as types whose only content is a pair of group objects. A test class is
 * used as the type argument T of SplitTests.Add, WasAdded and GetSplitTestGroupFor, and one of its
 * own groups is what gets stored for it.
 */
namespace SplitTesting.Tests
{
    // The split tests the sales layer reads, each with its control group and the group that gets
    // the change.
    public class RemoveLogoAndSpeedUpSplitTest
    {
        public static class Groups
        {
            /// <summary>
            /// Every test names its groups Control and Enabled, but each field is its own object,
            /// so a reference check tells the tests' groups apart even though ToString gives the
            /// same text.
            /// </summary>
            public static readonly SplitTestGroup Control = new SplitTestGroup("Control");
            public static readonly SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }

    public class NoSubscriptionsSplitTest
    {
        public static class Groups
        {
            public static readonly SplitTestGroup Control = new SplitTestGroup("Control");
            public static readonly SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }

    public class SubscriptionExitOfferSplitTest
    {
        public static class Groups
        {
            public static readonly SplitTestGroup Control = new SplitTestGroup("Control");
            public static readonly SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }

    public class AdvancedCrossSaleSplitTest
    {
        public static class Groups
        {
            public static readonly SplitTestGroup Control = new SplitTestGroup("Control");
            public static readonly SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }

    public class PaddlePaymentSystemSplitTest
    {
        public static class Groups
        {
            public static readonly SplitTestGroup Control = new SplitTestGroup("Control");
            public static readonly SplitTestGroup Enabled = new SplitTestGroup("Enabled");
        }
    }
}
