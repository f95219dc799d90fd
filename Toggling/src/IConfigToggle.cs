namespace Toggling
{
    /// <summary>
    /// A switch read from the program's configuration.
    /// </summary>
    public interface IConfigToggle
    {
        bool IsEnabled { get; }
    }
}
