namespace Analytics
{
    /// <summary>
    /// Receives every event the sales layer sends. The host program hands in the implementation.
    /// </summary>
    public interface IAnalytics
    {
        void HandleEvent(IEvent analyticsEvent);
    }
}
