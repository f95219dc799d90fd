using Common.Tools;

namespace Monetization.Services.TextProviders
{
    /// <summary>
    /// The texts of a purchase form.
    /// </summary>
    public interface IPackFormsTextProvider
    {
        string PurchaseHeader { get; }
        string PurchaseBodyTopText { get; }
        string PurchaseBodyDescriptionText { get; }
        string PurchaseBodyAdditionalDescriptionText { get; }
    }

    public interface IPaymentsButtonTextProvider
    {
        string PayPalButtonText { get; }

        string PayWithCardButtonText { get; }
    }

    /// <summary>
    /// Tells the user what the licence check made of the key typed. The host program hands it in.
    /// </summary>
    public interface IKeyValidationTextProvider
    {
        string GetText(KeyValidationResult keyValidationResult);
    }
}
