using System;

namespace SplitTesting
{
    /// <summary>
    /// Ties a type to the split test it belongs to, so it goes away when that experiment is removed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ShouldBeRemovedWithExperimentAttribute : Attribute
    {
        public Type Experiment { get; }

        public ShouldBeRemovedWithExperimentAttribute(Type experiment)
        {
            Experiment = experiment;
        }
    }
}
