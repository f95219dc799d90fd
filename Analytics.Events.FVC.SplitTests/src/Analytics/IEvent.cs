namespace Analytics
{
    /// <summary>
    /// Marker for everything that can be sent to analytics; the event's type and its properties
    /// are the payload.
    /// </summary>
    public interface IEvent
    {
    }
}
