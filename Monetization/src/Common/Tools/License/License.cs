namespace Common.Tools.License
{
    /// <summary>
    /// The licence an installed pack was activated with.
    /// </summary>
    public class License
    {
        public string Key { get; }

        public License(string key)
        {
            Key = key;
        }
    }

    /// <summary>
    /// Checks a typed key. The host program hands it in.
    /// </summary>
    public interface ILicenseChecker
    {
        KeyValidationResult CheckKey(string key, bool checkOnline);
    }
}
