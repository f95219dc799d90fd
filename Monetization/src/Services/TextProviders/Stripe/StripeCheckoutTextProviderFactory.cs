/*
 * Picks the Stripe checkout text provider for an offer from its product alone, using one of two
 * product mappings chosen by the LifetimePaymentAfterWeekIncompleteFeature toggle. Each mapping
 * sends a product to a member of a per-pack provider holder (Gold, SuperSpeed, RemoveBranding,
 * Mega, Web, Subtitles, Mp3, SuperSale or Infinite), chosen by period or sale variant such as
 * OneWeek, OneMonth, Sale or Unlimited. The toggled-on mapping also recognises six one-week trial
 * products; with the toggle off, those fall through to the default case. Any product that neither
 * mapping lists yields null instead of an exception, so callers receive either a provider or null.
 */
using Monetization.Payments;
using Toggling;

namespace Monetization.Services.TextProviders.Stripe
{
	/// <summary>
	/// Holds no state; the result depends only on the offer's product and on the toggle state at
	/// the time of the call.
	/// </summary>
	public class StripeCheckoutTextProviderFactory : IStripeCheckoutTextProviderFactory
	{
		/// <summary>
		/// offer must not be null, because reading offer.Product on null throws
		/// NullReferenceException. The toggle is read on every call, so switching it changes the
		/// very next lookup.
		/// </summary>
		public IStripeCheckoutTextProvider GetTextProvider(IOffer offer)
		{
            // With the toggle on, the switch below is the toggle-off mapping plus six one-week
            // trial products, each sent to its pack's OneWeekTrial provider.
            if (IncompleteFeatures.IsEnabled<LifetimePaymentAfterWeekIncompleteFeature>())
            {
                // Only offer.Product is used; no other member of the offer plays any part in the
                // choice.
                switch (offer.Product)
                {
                    // Gold is the only pack mapped to an Exit provider, and it has no six-month or
                    // one-year variant.
                    case Products.GoldWeekPack:

                        return StripeCheckoutGoldPackTextProviders.OneWeek;

                    case Products.GoldMonthPack:

                        return StripeCheckoutGoldPackTextProviders.OneMonth;

                    case Products.GoldUnlimitedPack:

                        return StripeCheckoutGoldPackTextProviders.Unlimited;

                    // Example: GoldWeekPackTrial yields
                    // StripeCheckoutGoldPackTextProviders.OneWeekTrial here, but null from the
                    // toggle-off branch, which has no case for it.
                    case Products.GoldWeekPackTrial:

                        return StripeCheckoutGoldPackTextProviders.OneWeekTrial;

                    case Products.GoldPackSale:

                        return StripeCheckoutGoldPackTextProviders.Sale;

                    case Products.GoldPackExit:

                        return StripeCheckoutGoldPackTextProviders.Exit;

                    // SuperSpeed, RemoveBranding, Web, Subtitles and Mp3 each map five products in
                    // this branch: week, month, sale, unlimited and a one-week trial.
                    case Products.SuperSpeedWeek:

                        return StripeCheckoutSuperSpeedPackTextProviders.OneWeek;

                    case Products.SuperSpeedMonth:

                        return StripeCheckoutSuperSpeedPackTextProviders.OneMonth;

                    case Products.SuperSpeedSale:

                        return StripeCheckoutSuperSpeedPackTextProviders.Sale;

                    case Products.SuperSpeedUnlimited:

                        return StripeCheckoutSuperSpeedPackTextProviders.Unlimited;

                    case Products.SuperSpeedPackTrial:

                        return StripeCheckoutSuperSpeedPackTextProviders.OneWeekTrial;

                    case Products.RemoveBrandingMonthOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.OneMonth;

                    case Products.RemoveBrandingWeekOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.OneWeek;

                    case Products.RemoveBrandingSaleOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.Sale;

                    case Products.RemoveBrandingUnlimitedOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.Unlimited;

                    case Products.RemoveBrandingWeekTrial:

                        return StripeCheckoutRemoveBrandingTextProviders.OneWeekTrial;                  

                    // Mega maps only month, six months and unlimited, with no week, sale or trial
                    // case, and is identical in both branches.
                    case Products.MegaMonth:

                        return StripeCheckoutMegaPackTextProviders.OneMonth;

                    case Products.MegaSixMonths:

                        return StripeCheckoutMegaPackTextProviders.SixMonths;

                    case Products.MegaUnlimited:

                        return StripeCheckoutMegaPackTextProviders.Unlimited;

                    case Products.WebWeek:

                        return StripeCheckoutWebPackTextProviders.OneWeek;

                    case Products.WebMonth:

                        return StripeCheckoutWebPackTextProviders.OneMonth;

                    // WebUnlimitedSale goes to the Sale provider, not to Unlimited, even though
                    // its name contains Unlimited.
                    case Products.WebUnlimitedSale:

                        return StripeCheckoutWebPackTextProviders.Sale;

                    case Products.WebUnlimited:

                        return StripeCheckoutWebPackTextProviders.Unlimited;

                    case Products.WebPackTrial:

                        return StripeCheckoutWebPackTextProviders.OneWeekTrial;

                    case Products.SubtitlesWeek:

                        return StripeCheckoutSubtitlesPackTextProviders.OneWeek;

                    case Products.SubtitlesMonth:

                        return StripeCheckoutSubtitlesPackTextProviders.OneMonth;

                    case Products.SubtitlesSale:

                        return StripeCheckoutSubtitlesPackTextProviders.Sale;

                    case Products.SubtitlesUnlimited:

                        return StripeCheckoutSubtitlesPackTextProviders.Unlimited;

                    case Products.SubtitlesPackTrial:

                        return StripeCheckoutSubtitlesPackTextProviders.OneWeekTrial;

                    case Products.Mp3Week:

                        return StripeCheckoutMp3PackTextProviders.OneWeek;

                    case Products.Mp3Month:

                        return StripeCheckoutMp3PackTextProviders.OneMonth;

                    case Products.Mp3Sale:

                        return StripeCheckoutMp3PackTextProviders.Sale;

                    case Products.Mp3Unlimited:

                        return StripeCheckoutMp3PackTextProviders.Unlimited;

                    case Products.Mp3PackTrial:

                        return StripeCheckoutMp3PackTextProviders.OneWeekTrial;

                    // SuperSale has a single product and a single provider.
                    case Products.SuperSaleUnlimited:

                        return StripeCheckoutSuperSalePackTextProviders.Unlimited;                  

                    // InfinityYear maps to OneYear and Infinity to Unlimited; the Infinite holder
                    // is the only one used here with a one-year provider.
                    case Products.InfinityYear:

                        return StripeCheckoutInfinitePackTextProviders.OneYear;

                    case Products.Infinity:

                        return StripeCheckoutInfinitePackTextProviders.Unlimited;

                    // Unlisted products give null rather than an exception, unlike the
                    // additional-item factory; ActivationKey, RemoveWaiting and TechnicalSupport
                    // are among them.
                    default:

                        return null;
                }               

            }
            else
            {
                // Mirrors the switch above without the six trial cases. A product added to only
                // one of the two switches resolves only while the toggle is in the matching state,
                // so a new product has to be added to both.
                switch (offer.Product)
                {
                    case Products.GoldWeekPack:

                        return StripeCheckoutGoldPackTextProviders.OneWeek;

                    case Products.GoldMonthPack:

                        return StripeCheckoutGoldPackTextProviders.OneMonth;

                    case Products.GoldUnlimitedPack:

                        return StripeCheckoutGoldPackTextProviders.Unlimited;

                    case Products.GoldPackSale:

                        return StripeCheckoutGoldPackTextProviders.Sale;

                    case Products.GoldPackExit:

                        return StripeCheckoutGoldPackTextProviders.Exit;

                    case Products.SuperSpeedWeek:

                        return StripeCheckoutSuperSpeedPackTextProviders.OneWeek;

                    case Products.SuperSpeedMonth:

                        return StripeCheckoutSuperSpeedPackTextProviders.OneMonth;

                    case Products.SuperSpeedSale:

                        return StripeCheckoutSuperSpeedPackTextProviders.Sale;

                    case Products.SuperSpeedUnlimited:

                        return StripeCheckoutSuperSpeedPackTextProviders.Unlimited;

                    case Products.RemoveBrandingMonthOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.OneMonth;

                    case Products.RemoveBrandingWeekOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.OneWeek;

                    case Products.RemoveBrandingSaleOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.Sale;

                    case Products.RemoveBrandingUnlimitedOffer:

                        return StripeCheckoutRemoveBrandingTextProviders.Unlimited;

                    case Products.MegaMonth:

                        return StripeCheckoutMegaPackTextProviders.OneMonth;

                    case Products.MegaSixMonths:

                        return StripeCheckoutMegaPackTextProviders.SixMonths;

                    case Products.MegaUnlimited:

                        return StripeCheckoutMegaPackTextProviders.Unlimited;

                    case Products.WebWeek:

                        return StripeCheckoutWebPackTextProviders.OneWeek;

                    case Products.WebMonth:

                        return StripeCheckoutWebPackTextProviders.OneMonth;

                    case Products.WebUnlimitedSale:

                        return StripeCheckoutWebPackTextProviders.Sale;

                    case Products.WebUnlimited:

                        return StripeCheckoutWebPackTextProviders.Unlimited;

                    case Products.SubtitlesWeek:

                        return StripeCheckoutSubtitlesPackTextProviders.OneWeek;

                    case Products.SubtitlesMonth:

                        return StripeCheckoutSubtitlesPackTextProviders.OneMonth;

                    case Products.SubtitlesSale:

                        return StripeCheckoutSubtitlesPackTextProviders.Sale;

                    case Products.SubtitlesUnlimited:

                        return StripeCheckoutSubtitlesPackTextProviders.Unlimited;

                    case Products.Mp3Week:

                        return StripeCheckoutMp3PackTextProviders.OneWeek;

                    case Products.Mp3Month:

                        return StripeCheckoutMp3PackTextProviders.OneMonth;

                    case Products.Mp3Sale:

                        return StripeCheckoutMp3PackTextProviders.Sale;

                    case Products.Mp3Unlimited:

                        return StripeCheckoutMp3PackTextProviders.Unlimited;

                    case Products.SuperSaleUnlimited:

                        return StripeCheckoutSuperSalePackTextProviders.Unlimited;

                    case Products.InfinityYear:

                        return StripeCheckoutInfinitePackTextProviders.OneYear;

                    case Products.Infinity:

                        return StripeCheckoutInfinitePackTextProviders.Unlimited;

                    // In this branch the trial products, like any unlisted product, return null,
                    // so a caller must check the result before using it.
                    default:

                        return null;
                }               
            }
		}
	}
}
