using System.Collections.Generic;
using System.Linq;

namespace Monetization.Payments
{
    public interface IOffer
    {
        Products Product { get; }
        PackType PackType { get; }
        OfferType Type { get; }
        decimal Price { get; }
        decimal CrossedOutPrice { get; }
        Currency Currency { get; }
        IEnumerable<IAdditionalOfferItem> AdditionalItems { get; }

        /// <summary>
        /// The offer's price plus the prices of its additional items.
        /// </summary>
        decimal TotalPrice { get; }
    }

    /// <summary>
    /// A one-time offer. A crossed-out price of 0 means none is shown.
    /// </summary>
    public class Offer : IOffer
    {
        public Products Product { get; }
        public PackType PackType { get; }
        public OfferType Type { get; }
        public decimal Price { get; }
        public decimal CrossedOutPrice { get; }
        public Currency Currency { get; }
        public IEnumerable<IAdditionalOfferItem> AdditionalItems { get; }

        public decimal TotalPrice
        {
            get { return Price + AdditionalItems.Sum(item => item.Price); }
        }

        public Offer(decimal price, Products product, PackType packType, OfferType type, Currency currency,
                     IEnumerable<IAdditionalOfferItem> additionalItems = null, decimal crossedOutPrice = 0)
        {
            Price = price;
            Product = product;
            PackType = packType;
            Type = type;
            Currency = currency;
            AdditionalItems = additionalItems ?? new IAdditionalOfferItem[0];
            CrossedOutPrice = crossedOutPrice;
        }
    }

    /// <summary>
    /// Price is what the first period costs; SubscriptionPrice is what each later period costs.
    /// </summary>
    public class SubscriptionOffer : Offer
    {
        public decimal SubscriptionPrice { get; }

        public SubscriptionOffer(decimal price, Products product, PackType packType, OfferType type, Currency currency,
                                 decimal crossedOutPrice = 0, decimal subscriptionPrice = 0)
            : base(price, product, packType, type, currency, null, crossedOutPrice)
        {
            SubscriptionPrice = subscriptionPrice;
        }
    }

    public interface IAdditionalOfferItem
    {
        Products Product { get; }
        OfferType Type { get; }
        decimal Price { get; }
    }

    /// <summary>
    /// An extra sold in the same cart as an offer.
    /// </summary>
    public class AdditionalOfferItem : IAdditionalOfferItem
    {
        public Products Product { get; }
        public OfferType Type { get; }
        public decimal Price { get; }

        public AdditionalOfferItem(Products product, OfferType type, decimal price)
        {
            Product = product;
            Type = type;
            Price = price;
        }
    }
}
