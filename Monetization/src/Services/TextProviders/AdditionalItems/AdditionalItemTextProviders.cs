/*
 * Maps each of three additional-item products to a provider of its title and description strings,
 * which are read from the Monetization resources; any other product is rejected with an exception.
 */
using System;
using Monetization.Payments;

namespace Monetization.Services.TextProviders.AdditionalItems
{
    public class AdditionalItemTextProviderFactory : IAdditionalItemTextProviderFactory
    {
        /// <summary>
        /// Builds a new provider on every call, so callers never share an instance; only
        /// ActivationKey, RemoveWaiting and TechnicalSupport are recognised.
        /// </summary>
        public IAdditionalItemTextProvider GetTextProvider(Products product)
        {
            switch (product)
            {
                case Products.ActivationKey:

                    return new ProgramActivationKeyTextProvider();

                case Products.RemoveWaiting:

                    return new DownloadInsuranceServiceTextProvider();

                case Products.TechnicalSupport:

                    return new TechnicalSupportTextProvider();

                // Every other product, such as a pack product, is not an additional item here and
                // throws ArgumentException with a message that names the product value.
                default:

                    throw new ArgumentException($"{nameof(product)} {product.ToString()} is not additional item!");
            }
        }
    }

    /// <summary>
    /// Both properties are expression-bodied, so each read looks the resource up again instead of
    /// holding a value captured at construction.
    /// </summary>
    public class DownloadInsuranceServiceTextProvider : IAdditionalItemTextProvider
    {
        public string Title => Resources.Monetization.DownloadInsuranceServiceStripeShoppingCartTitle;

        public string Description => Resources.Monetization.DownloadInsuranceServiceStripeShoppingCartDescription;
    }

    public class ProgramActivationKeyTextProvider : IAdditionalItemTextProvider
    {
        public string Title => Resources.Monetization.ProgramActivationKeyStripeShoppingCartTitle;

        public string Description => Resources.Monetization.ProgramActivationKeyStripeShoppingCartDescription;
    }

    public class TechnicalSupportTextProvider : IAdditionalItemTextProvider
    {
        public string Title => Resources.Monetization.TechnicalSupportStripeShoppingCartTitle;

        public string Description => Resources.Monetization.TechnicalSupportStripeShoppingCartDescription;
    }
}
