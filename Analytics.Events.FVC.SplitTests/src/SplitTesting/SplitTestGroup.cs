namespace SplitTesting
{
    /// <summary>
    /// One group of a split test. Each test declares its groups once as static fields, so groups
    /// are compared by reference.
    /// </summary>
    public class SplitTestGroup
    {
        public string Name { get; }

        public SplitTestGroup(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
