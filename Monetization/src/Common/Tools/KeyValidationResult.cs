namespace Common.Tools
{
    /// <summary>
    /// What the licence check made of a key. Only a valid key can be accepted.
    /// </summary>
    public class KeyValidationResult
    {
        public string Key { get; }

        public bool IsValid { get; }

        public KeyValidationResult(string key, bool isValid)
        {
            Key = key;
            IsValid = isValid;
        }
    }
}
