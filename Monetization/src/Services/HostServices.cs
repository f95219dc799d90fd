namespace Monetization.Services
{
    /// <summary>
    /// Reports each activated key. The host program hands it in; the wizards skip it when null.
    /// </summary>
    public interface IKeyActivationStatisticsSender
    {
        void SendKeyActivation(string key);
    }
}
