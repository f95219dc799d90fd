namespace Common.Features
{
    /// <summary>
    /// A business rule that decides whether a part of a sale applies to this user. The host
    /// program hands it in.
    /// </summary>
    public interface IBusinessFeature
    {
        bool IsApplicable();
    }
}
