using System;
using System.Collections.Generic;

namespace SplitTesting
{
    /// <summary>
    /// The split tests the user takes part in, each with the group the user fell into. A test that
    /// was never added has no group.
    /// </summary>
    public static class SplitTests
    {
        private static readonly Dictionary<Type, SplitTestGroup> Groups = new Dictionary<Type, SplitTestGroup>();

        /// <summary>
        /// Called by the host once it knows the user's group. Adding a test again replaces its group.
        /// </summary>
        public static void Add<T>(SplitTestGroup group)
        {
            lock (Groups)
            {
                Groups[typeof(T)] = group;
            }
        }

        public static bool WasAdded<T>()
        {
            lock (Groups)
            {
                return Groups.ContainsKey(typeof(T));
            }
        }

        public static SplitTestGroup GetSplitTestGroupFor<T>()
        {
            lock (Groups)
            {
                SplitTestGroup group;
                return Groups.TryGetValue(typeof(T), out group) ? group : null;
            }
        }
    }
}
