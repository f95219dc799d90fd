using Monetization.Payments;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders.KingLevel
{
    /// <summary>
    /// The FVC exit offer's form texts; the price row names the currency the offer is paid in.
    /// </summary>
    public class ExitOfferTextProvider : PackFormsTextProviderBase
    {
        public ExitOfferTextProvider(Currency currency)
        {
            PurchaseHeader = Resources.Monetization.ExitOfferPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.ExitOfferPurchaseBodyTop;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.ExitOfferPriceText, currency.ToCurrencyCode());
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }
}
