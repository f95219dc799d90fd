using Monetization.Payments;

namespace Monetization.Services.TextProviders.AdditionalItems
{
    public interface IAdditionalItemTextProviderFactory
    {
        IAdditionalItemTextProvider GetTextProvider(Products product);
    }

    /// <summary>
    /// The title and description of an extra item in the Stripe cart.
    /// </summary>
    public interface IAdditionalItemTextProvider
    {
        string Title { get; }

        string Description { get; }
    }
}
