/*
 * Builds the title and description that a Stripe checkout shows for an offer.
 * StripeCheckoutTextProvider only stores the two strings it is given. Each static holder class
 * stands for one pack and has one property per period it sells; every property pairs that pack's
 * own title resource with a period description resource that the holders share. For example,
 * StripeCheckoutWebPackTextProviders.OneMonth yields Title StripeCheckoutWebPackTitle and
 * Description StripeCheckoutOneMonthDescription, the same description as the Gold pack's OneMonth.
 * IStripeCheckoutTextProviderFactory is the lookup that turns an offer into such a provider.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Stripe
{
    /// <summary>
    /// The holders below cover only some pairs of pack and period. For example, the Mega pack has
    /// OneMonth, SixMonths and Unlimited but no OneWeek, so other pairs have no ready-made provider
    /// in this file.
    /// </summary>
    public interface IStripeCheckoutTextProviderFactory
    {
        IStripeCheckoutTextProvider GetTextProvider(IOffer offer);
    }

    /// <summary>
    /// The title and description of an offer in the Stripe checkout, like those of the cart's
    /// extra items.
    /// </summary>
    public interface IStripeCheckoutTextProvider
    {
        /// <summary>
        /// In every holder below this is the pack's own title resource, the same for all of that
        /// pack's periods.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// The period text comes from a resource shared across packs. Editing
        /// StripeCheckoutOneMonthDescription changes the month text of Gold, SuperSpeed,
        /// RemoveBranding, Mega, Web, Subtitles and Mp3 together.
        /// </summary>
        string Description { get; }
    }

    /// <summary>
    /// Neither constructor argument is checked, so a null title or description is stored and
    /// returned as it is.
    /// </summary>
    public class StripeCheckoutTextProvider : IStripeCheckoutTextProvider
    {
        /// <summary>
        /// Get-only, so it can be set only in the constructor and the pair cannot change after it
        /// is built.
        /// </summary>
        public string Title { get; }

        public string Description { get; }

        public StripeCheckoutTextProvider(string title, string description)
        {
            Title = title;
            Description = description;
        }
    }

    /// <summary>
    /// Each holder gives its pack's title with the description of the offer's period. Every read
    /// builds a new provider from the current resources.
    /// </summary>
    public static class StripeCheckoutGoldPackTextProviders
    {
        public static IStripeCheckoutTextProvider OneWeek =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutGoldPackTitle, Resources.Monetization.StripeCheckoutOneWeekDescription);

        public static IStripeCheckoutTextProvider OneMonth =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutGoldPackTitle, Resources.Monetization.StripeCheckoutOneMonthDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutGoldPackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);

        /// <summary>
        /// Nothing in this file checks IncompleteFeatures. This property, and every OneWeekTrial
        /// property below, returns a provider whether or not any feature is enabled.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeekTrial =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutGoldPackTitle, Resources.Monetization.StripeCheckoutOneWeekTrialDescription);

        public static IStripeCheckoutTextProvider Sale =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutGoldPackTitle, Resources.Monetization.StripeCheckoutSaleDescription);

        /// <summary>
        /// Exit exists only in the Gold holder; no other pack has a provider that uses the exit
        /// description resource.
        /// </summary>
        public static IStripeCheckoutTextProvider Exit =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutGoldPackTitle, Resources.Monetization.StripeCheckoutExitDescription);
    }

    /// <summary>
    /// Has the same five periods as RemoveBranding, Web, Subtitles and Mp3: OneWeek, OneMonth,
    /// Sale, Unlimited and OneWeekTrial. Gold has these five plus Exit.
    /// </summary>
    public static class StripeCheckoutSuperSpeedPackTextProviders
    {
        /// <summary>
        /// Each read builds a new object, as in the Gold holder, so two reads are equal only by
        /// their Title and Description, not as references.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeek =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSuperSpeedPackTitle, Resources.Monetization.StripeCheckoutOneWeekDescription);

        public static IStripeCheckoutTextProvider OneMonth =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSuperSpeedPackTitle, Resources.Monetization.StripeCheckoutOneMonthDescription);

        public static IStripeCheckoutTextProvider Sale =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSuperSpeedPackTitle, Resources.Monetization.StripeCheckoutSaleDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSuperSpeedPackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);

        public static IStripeCheckoutTextProvider OneWeekTrial =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSuperSpeedPackTitle, Resources.Monetization.StripeCheckoutOneWeekTrialDescription);
    }

    /// <summary>
    /// The five periods match SuperSpeed's; only the title resource differs.
    /// </summary>
    public static class StripeCheckoutRemoveBrandingTextProviders
    {
        public static IStripeCheckoutTextProvider OneWeek =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutRemoveBrandingTitle, Resources.Monetization.StripeCheckoutOneWeekDescription);

        public static IStripeCheckoutTextProvider OneMonth =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutRemoveBrandingTitle, Resources.Monetization.StripeCheckoutOneMonthDescription);

        public static IStripeCheckoutTextProvider Sale =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutRemoveBrandingTitle, Resources.Monetization.StripeCheckoutSaleDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutRemoveBrandingTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);

        public static IStripeCheckoutTextProvider OneWeekTrial =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutRemoveBrandingTitle, Resources.Monetization.StripeCheckoutOneWeekTrialDescription);
    }

    /// <summary>
    /// The only holder with SixMonths, and it lacks OneWeek, Sale and OneWeekTrial.
    /// </summary>
    public static class StripeCheckoutMegaPackTextProviders
    {
        public static IStripeCheckoutTextProvider OneMonth =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMegaPackTitle, Resources.Monetization.StripeCheckoutOneMonthDescription);

        /// <summary>
        /// StripeCheckoutSixMonthsDescription is used nowhere else in this file.
        /// </summary>
        public static IStripeCheckoutTextProvider SixMonths =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMegaPackTitle, Resources.Monetization.StripeCheckoutSixMonthsDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMegaPackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);
    }

    public static class StripeCheckoutWebPackTextProviders
    {
        /// <summary>
        /// Pairs StripeCheckoutWebPackTitle with StripeCheckoutOneWeekDescription, the same
        /// description the other OneWeek properties use.
        /// </summary>
        public static IStripeCheckoutTextProvider OneWeek =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutWebPackTitle, Resources.Monetization.StripeCheckoutOneWeekDescription);

        public static IStripeCheckoutTextProvider OneMonth =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutWebPackTitle, Resources.Monetization.StripeCheckoutOneMonthDescription);

        public static IStripeCheckoutTextProvider Sale =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutWebPackTitle, Resources.Monetization.StripeCheckoutSaleDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutWebPackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);

        public static IStripeCheckoutTextProvider OneWeekTrial =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutWebPackTitle, Resources.Monetization.StripeCheckoutOneWeekTrialDescription);
    }

    /// <summary>
    /// The five periods match SuperSpeed's; only the title resource differs.
    /// </summary>
    public static class StripeCheckoutSubtitlesPackTextProviders
    {
        public static IStripeCheckoutTextProvider OneWeek =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSubtitlesPackTitle, Resources.Monetization.StripeCheckoutOneWeekDescription);

        public static IStripeCheckoutTextProvider OneMonth =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSubtitlesPackTitle, Resources.Monetization.StripeCheckoutOneMonthDescription);

        public static IStripeCheckoutTextProvider Sale =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSubtitlesPackTitle, Resources.Monetization.StripeCheckoutSaleDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSubtitlesPackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);

        public static IStripeCheckoutTextProvider OneWeekTrial =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSubtitlesPackTitle, Resources.Monetization.StripeCheckoutOneWeekTrialDescription);
    }

    /// <summary>
    /// The five periods match SuperSpeed's; only the title resource differs.
    /// </summary>
    public static class StripeCheckoutMp3PackTextProviders
    {
        public static IStripeCheckoutTextProvider OneWeek =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMp3PackTitle, Resources.Monetization.StripeCheckoutOneWeekDescription);

        public static IStripeCheckoutTextProvider OneMonth =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMp3PackTitle, Resources.Monetization.StripeCheckoutOneMonthDescription);

        public static IStripeCheckoutTextProvider Sale =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMp3PackTitle, Resources.Monetization.StripeCheckoutSaleDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMp3PackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);

        public static IStripeCheckoutTextProvider OneWeekTrial =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutMp3PackTitle, Resources.Monetization.StripeCheckoutOneWeekTrialDescription);
    }

    /// <summary>
    /// Has Unlimited only, so this pack has no time-limited period text.
    /// </summary>
    public static class StripeCheckoutSuperSalePackTextProviders
    {
        /// <summary>
        /// StripeCheckoutUnlimitedDescription appears in all nine holders, so editing it changes
        /// the Unlimited text of every pack.
        /// </summary>
        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutSuperSalePackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);
    }

    /// <summary>
    /// The only holder with OneYear; its other entry is Unlimited.
    /// </summary>
    public static class StripeCheckoutInfinitePackTextProviders
    {
        public static IStripeCheckoutTextProvider OneYear =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutInfinitePackTitle, Resources.Monetization.StripeCheckoutOneYearDescription);

        public static IStripeCheckoutTextProvider Unlimited =>
            new StripeCheckoutTextProvider(Resources.Monetization.StripeCheckoutInfinitePackTitle, Resources.Monetization.StripeCheckoutUnlimitedDescription);
    }
}
