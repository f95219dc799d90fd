using System;
using System.Text.RegularExpressions;

namespace Monetization.Payments
{
    /// <summary>
    /// The store's canonical product id is the product's name in lower-case kebab form, so
    /// PremiumConverterSubscriptionOfferExit becomes premium-converter-subscription-offer-exit.
    /// </summary>
    public static class OfferNameToCanonicalProductIdMapping
    {
        private static readonly Regex WordBoundary = new Regex("(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])|(?<=[A-Za-z])(?=[0-9])");

        public static string GetCanonicalProductId(Products product)
        {
            if (product == Products.Undefined)
                throw new InvalidOperationException("Unknown product");
            if (!Enum.IsDefined(typeof(Products), product))
                throw new ArgumentOutOfRangeException(nameof(product));

            return WordBoundary.Replace(product.ToString(), "-").Replace('_', '-').ToLowerInvariant();
        }
    }
}
