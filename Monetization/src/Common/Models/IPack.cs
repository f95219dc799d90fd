using Common.Tools.License;

namespace Common.Models
{
    /// <summary>
    /// A pack the wizards sell. The host program hands it in.
    /// </summary>
    public interface IPack
    {
        bool IsInstalled { get; }

        void Activate(string key);

        License GetLicense();
    }
}
