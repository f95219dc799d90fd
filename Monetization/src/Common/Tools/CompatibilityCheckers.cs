using System;
using System.Runtime.InteropServices;

namespace Common.Tools
{
    /// <summary>
    /// Tells whether a checkout can run inside the program.
    /// </summary>
    public interface ICompatibilityChecker
    {
        bool IsCompatible();
    }

    /// <summary>
    /// For the wizards that always open the checkout in the browser.
    /// </summary>
    public class AlwaysNotCompatibleCompatibilityChecker : ICompatibilityChecker
    {
        public bool IsCompatible()
        {
            return false;
        }
    }

    public interface IDotNetFrameworkVersionChecker
    {
        bool IsVersion45OrHigherInstalled { get; }
    }

    /// <summary>
    /// Checks the framework the program runs on. .NET Framework 4.5 is the first to hold
    /// ReflectionContext; every later runtime has what it brought.
    /// </summary>
    public class DotNetFrameworkVersionChecker : IDotNetFrameworkVersionChecker
    {
        public static readonly DotNetFrameworkVersionChecker Instance = new DotNetFrameworkVersionChecker();

        private DotNetFrameworkVersionChecker()
        {
        }

        public bool IsVersion45OrHigherInstalled
        {
            get
            {
                return !RuntimeInformation.FrameworkDescription.StartsWith(".NET Framework")
                       || Type.GetType("System.Reflection.ReflectionContext, mscorlib", false) != null;
            }
        }
    }
}
