using Monetization.Payments;

namespace Monetization.ResultHandlers
{
    /// <summary>
    /// What the user does in a wizard's views. Every view can be closed.
    /// </summary>
    public interface ICloseHandler
    {
        void HandleClose();
    }

    public interface IOfferResultHandler : ICloseHandler
    {
        void HandleAlreadyHaveKey();

        void HandlePayWithPayPal(IOffer offer);

        void HandlePayWithCard(IOffer offer);
    }

    public interface IEnterKeyResultHandler : ICloseHandler
    {
        void HandleKeyChanged(string key);

        void HandleEnteredKeyAccept(string key);

        void HandleGetKeyLink();

        void HandleReactivateKeyLink(string key);

        void HandleGetFreeKeyLink(string key);
    }
}
