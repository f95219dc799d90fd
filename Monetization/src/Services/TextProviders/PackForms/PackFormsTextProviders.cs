/*
 * Supplies the texts of the pack purchase forms: header, body lines, per-offer description lines
 * for subscription and unlimited offers, and the PayPal and card button captions. Each concrete
 * class assigns its texts once in its constructor from Monetization resource strings, so an
 * instance keeps the strings it read when it was created. The base class gives defaults for the
 * five per-offer description texts through property initializers, which run before any derived
 * constructor body, so a subclass can overwrite them. One provider also reads a split test during
 * construction and swaps its two description lines when that test is enabled.
 */
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.TextProviders.PackForms
{
    /// <summary>
    /// Implements both the form-text and the button-text interface, so one instance serves both
    /// roles. Setters are protected: only constructors in this hierarchy assign values, and once an
    /// instance is built, outside code can only read them.
    /// </summary>
    public abstract class PackFormsTextProviderBase : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        /// <summary>
        /// Has no initializer, so it stays null until a subclass constructor assigns it; every
        /// subclass in this file sets this property and the other five header, body and button
        /// texts.
        /// </summary>
        public string PayPalButtonText { get; protected set; }

        public string PayWithCardButtonText { get; protected set; }

        public string PurchaseHeader { get; protected set; }
        public string PurchaseBodyTopText { get; protected set; }
        public string PurchaseBodyDescriptionText { get; protected set; }
        public string PurchaseBodyAdditionalDescriptionText { get; protected set; }

        /// <summary>
        /// These defaults are read from resources when the instance is created, before the subclass
        /// constructor body runs; a subclass may overwrite them, as
        /// MegaPackNewDesignFormsTextProvider does.
        /// </summary>
        public string AdditionalDescriptionTextForSubscriptionOffer { get; protected set; } = Resources.Monetization.AdditionalDescriptionTextForSubscriptionOffer;

        public string AdditionalDescriptionTextForUnlimitedOffer { get; protected set; } = Resources.Monetization.AdditionalDescriptionTextForUnlimitedOffer;

        public string DescriptionTextForMonthSubscriptionOffer { get; protected set; } = Resources.Monetization.DescriptionTextForMonthSubscriptionOffer;
      
        public string DescriptionTextForWeekSubscriptionOffer { get; protected set; } = Resources.Monetization.DescriptionTextForWeekSubscriptionOffer;

        public string DescriptionTextForUnlimitedOffer { get; protected set; } = Resources.Monetization.DescriptionTextForUnlimitedOffer;

        /// <summary>
        /// Does nothing itself; the property initializers above have already run by the time any
        /// derived constructor body executes.
        /// </summary>
        protected PackFormsTextProviderBase()
        {
        }
    }

    /// <summary>
    /// Like InfinitePackFormsTextProvider, this uses the card-specific PayWithCardButtonText
    /// caption, whereas most providers here use BuyButtonText.
    /// </summary>
    public class ConversionPremiumPackFormsTextProvider : PackFormsTextProviderBase
    {
        public ConversionPremiumPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
            PurchaseBodyTopText = Resources.Monetization.FVDConvertToMp3AndAvi;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;
        }
    }

    /// <summary>
    /// Shares its header resource with PremiumPackFormsTextProvider and differs from it in the top
    /// line.
    /// </summary>
    public class FvdRemoveBrandingPackFormsTextProvider : PackFormsTextProviderBase
    {
        public FvdRemoveBrandingPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
            PurchaseBodyTopText = Resources.Monetization.FVDRemoveBranding;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    public class MegaPackEverywhereNewDesignFormsTextProvider : PackFormsTextProviderBase
    {
        public MegaPackEverywhereNewDesignFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCMegaPackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FVCUpgradeToKingLevel;
            // string.Format puts 80 into the template's {0} placeholder; a template without
            // placeholders comes back unchanged, and one that references {1} or higher throws
            // FormatException during construction.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;

            // WasAdded is checked first and && short-circuits, so the group is read only for a
            // registered split test. Only the Enabled group replaces both description lines with
            // the no-subscriptions subtitles; any other group keeps the values set just above. The
            // per-offer description defaults from the base class are not changed by this test.
            if (SplitTests.WasAdded<NoSubscriptionsSplitTest>()
                && SplitTests.GetSplitTestGroupFor<NoSubscriptionsSplitTest>() == NoSubscriptionsSplitTest.Groups.Enabled)
            {
                PurchaseBodyDescriptionText = Resources.Monetization.NoSubscriptionsOfferSubtitle1;
                PurchaseBodyAdditionalDescriptionText = Resources.Monetization.NoSubscriptionsOfferSubtitle2;
            }

            // The button captions are set after the split test block and do not depend on it.
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }       
    }

    public class MegaPackNewDesignFormsTextProvider : PackFormsTextProviderBase
    {
        public MegaPackNewDesignFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCMegaPackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FVCMegaPackNewDesignPurchaseBodyTop;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;

            // Copies the two body lines into every per-offer description, replacing the base
            // defaults, so all offers show the same text. These copies must come after the
            // assignments above because they take the current values; moved earlier, they would
            // copy null.
            DescriptionTextForUnlimitedOffer = PurchaseBodyDescriptionText;
            DescriptionTextForMonthSubscriptionOffer = PurchaseBodyDescriptionText;
            DescriptionTextForWeekSubscriptionOffer = PurchaseBodyDescriptionText;
            AdditionalDescriptionTextForUnlimitedOffer = PurchaseBodyAdditionalDescriptionText;
            AdditionalDescriptionTextForSubscriptionOffer = PurchaseBodyAdditionalDescriptionText;
        }
    }

    /// <summary>
    /// Uses the same header and top line as RemoveBrandingPackFormsTextProvider, but builds its
    /// first description row from the advanced-subscription template with 80 filled in.
    /// </summary>
    public class RemoveBrandingAdvancedSubscriptionFormsTextProvider : PackFormsTextProviderBase
    {
        public RemoveBrandingAdvancedSubscriptionFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            PurchaseBodyTopText = Resources.Monetization.FVCRemoveBrandingPack;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    /// <summary>
    /// Only the header comes from resources; the three body lines are assigned empty strings, so
    /// unlike unassigned properties they are not null.
    /// </summary>
    public class SuperSalePackFormsTextProvider : PackFormsTextProviderBase
    {
        public SuperSalePackFormsTextProvider() 
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterSuperSalePack;
            PurchaseBodyTopText = "";
            PurchaseBodyDescriptionText = "";
            PurchaseBodyAdditionalDescriptionText = "";
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    /// <summary>
    /// Uses the same header resource as FvdRemoveBrandingPackFormsTextProvider, with the upgrade
    /// top line and the plain first-row resource used without string.Format.
    /// </summary>
    public class PremiumPackFormsTextProvider : PackFormsTextProviderBase
    {
        public PremiumPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPackFull;
            PurchaseBodyTopText = Resources.Monetization.FVDUpgradeToKingLevel;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    /// <summary>
    /// Gold, Mp3, Subtitles, SuperSpeed and Web share one layout: their own header, a top line, the
    /// advanced first row formatted with 80, the shared second row and the BuyButtonText caption.
    /// </summary>
    public class GoldPackFormsTextProvider : PackFormsTextProviderBase
    {
        public GoldPackFormsTextProvider() 
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterGoldPack;
            PurchaseBodyTopText = Resources.Monetization.FVCUpgradeToKingLevel;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    public class Mp3PackFormsTextProvider : PackFormsTextProviderBase
    {
        public Mp3PackFormsTextProvider() 
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterMp3Pack;
            PurchaseBodyTopText = Resources.Monetization.FVCMp3Pack;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    /// <summary>
    /// Shares its header and top line with the advanced-subscription variant, but takes the plain
    /// first-row resource without string.Format.
    /// </summary>
    public class RemoveBrandingPackFormsTextProvider : PackFormsTextProviderBase
    {
        public RemoveBrandingPackFormsTextProvider() 
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            PurchaseBodyTopText = Resources.Monetization.FVCRemoveBrandingPack;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    public class SubtitlesPackFormsTextProvider : PackFormsTextProviderBase
    {
        public SubtitlesPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterSubtitlesPack;
            PurchaseBodyTopText = Resources.Monetization.FVCSubtitlesPack;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    public class SuperSpeedPackFormsTextProvider : PackFormsTextProviderBase
    {
        public SuperSpeedPackFormsTextProvider() 
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack;
            PurchaseBodyTopText = Resources.Monetization.FVCSuperSpeedPack;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    public class WebPackFormsTextProvider : PackFormsTextProviderBase
    {
        public WebPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterWebPack;
            PurchaseBodyTopText = Resources.Monetization.FVCUnlimitedConversionForInternetVideos;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.BuyButtonText;
        }
    }

    /// <summary>
    /// Like ConversionPremiumPackFormsTextProvider, this uses PayWithCardButtonText for the card
    /// button; its header and top line come from its own resources.
    /// </summary>
    public class InfinitePackFormsTextProvider : PackFormsTextProviderBase
    {
        public InfinitePackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FACInfinitePackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FACInfinitePackPurchaseBodyTop;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            PayWithCardButtonText = Resources.Monetization.PayWithCardButtonText;
        }
    }
}
