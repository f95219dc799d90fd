/*
 * Checks the text providers behind the pack purchase forms, the cart extras and the card checkout.
 * It covers which resource strings each provider returns, how split-test groups and the
 * LifetimePaymentAfterWeek incomplete feature change those texts, and which products have checkout
 * texts at all. The split-test and feature state is process-wide, so each test sets what it needs
 * before building providers and resets the feature flag itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;
using Monetization.Services.TextProviders.AdditionalItems;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.Stripe;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;
using Xunit;

namespace Monetization.Tests
{
    public class TextProvidersTests
    {
        /// <summary>
        /// Each row holds a provider and the resource its card button must show; two providers use
        /// PayWithCardButtonText and the other ten use BuyButtonText.
        /// </summary>
        public static IEnumerable<object[]> PackForms()
        {
            yield return new object[] { new ConversionPremiumPackFormsTextProvider(), Resources.Monetization.PayWithCardButtonText };
            yield return new object[] { new FvdRemoveBrandingPackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new MegaPackNewDesignFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new RemoveBrandingAdvancedSubscriptionFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new PremiumPackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new GoldPackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new Mp3PackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new RemoveBrandingPackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new SubtitlesPackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new SuperSpeedPackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new WebPackFormsTextProvider(), Resources.Monetization.BuyButtonText };
            yield return new object[] { new InfinitePackFormsTextProvider(), Resources.Monetization.PayWithCardButtonText };
        }

        [Theory]
        [MemberData(nameof(PackForms))]
        public void PackFormTextsComeFromTheResources(PackFormsTextProviderBase texts, string cardButtonText)
        {
            // Six texts must be neither null nor empty, whatever the provider.
            Assert.All(new[] { texts.PurchaseHeader, texts.PurchaseBodyTopText, texts.PurchaseBodyDescriptionText, texts.PurchaseBodyAdditionalDescriptionText,
                               texts.DescriptionTextForUnlimitedOffer, texts.AdditionalDescriptionTextForSubscriptionOffer },
                       text => Assert.False(string.IsNullOrEmpty(text)));
            // A "{0}" left in the text would mean a format argument was never filled in.
            Assert.DoesNotContain("{0}", texts.PurchaseBodyDescriptionText);
            Assert.Equal(Resources.Monetization.PayPalButtonText, texts.PayPalButtonText);
            Assert.Equal(cardButtonText, texts.PayWithCardButtonText);
        }

        [Fact]
        public void AdvancedFormsFillTheFirstRowWith80AndMegaEverywhereFollowsNoSubscriptions()
        {
            // The regular provider is built under Control and read only after the group is
            // switched to Enabled. Its text is still expected to differ from noSubscriptions', so
            // the test relies on the group being read when a provider is constructed.
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Control);
            var regular = new MegaPackEverywhereNewDesignFormsTextProvider();
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Enabled);
            var noSubscriptions = new MegaPackEverywhereNewDesignFormsTextProvider();
            var superSale = new SuperSalePackFormsTextProvider();

            // The gold pack form fills the first-row template with 80 through string.Format.
            Assert.Equal(string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80), new GoldPackFormsTextProvider().PurchaseBodyDescriptionText);
            Assert.Contains("80", regular.PurchaseBodyDescriptionText);
            Assert.Equal(Resources.Monetization.NoSubscriptionsOfferSubtitle1, noSubscriptions.PurchaseBodyDescriptionText);
            Assert.Equal(Resources.Monetization.NoSubscriptionsOfferSubtitle2, noSubscriptions.PurchaseBodyAdditionalDescriptionText);
            // Only the description texts follow the split test; the header is expected to stay the
            // same.
            Assert.Equal(regular.PurchaseHeader, noSubscriptions.PurchaseHeader);
            Assert.Equal("", superSale.PurchaseBodyTopText);
        }

        [Fact]
        public void CartExtrasHaveTextsAndOtherProductsAreRefused()
        {
            var factory = new AdditionalItemTextProviderFactory();

            Assert.Equal(Resources.Monetization.ProgramActivationKeyStripeShoppingCartTitle, factory.GetTextProvider(Products.ActivationKey).Title);
            Assert.Equal(Resources.Monetization.DownloadInsuranceServiceStripeShoppingCartDescription, factory.GetTextProvider(Products.RemoveWaiting).Description);
            Assert.Equal(Resources.Monetization.TechnicalSupportStripeShoppingCartTitle, factory.GetTextProvider(Products.TechnicalSupport).Title);
            // The message must name the rejected product, so a missing cart text is easy to trace.
            Assert.Contains("MegaUnlimited", Assert.Throws<ArgumentException>(() => factory.GetTextProvider(Products.MegaUnlimited)).Message);
        }

        /// <summary>
        /// Only the product varies: price 1, Gold, Unlimited and USD are fixed, so whether texts
        /// exist is decided by the product and the feature flag.
        /// </summary>
        private static IStripeCheckoutTextProvider StripeTextsFor(Products product)
        {
            return new StripeCheckoutTextProviderFactory().GetTextProvider(new Offer(1, product, PackType.Gold, OfferType.Unlimited, Currency.USD));
        }

        [Fact]
        public void StripeCheckoutTextsNameThePackAndPeriod()
        {
            // Set explicitly because another test turns this process-wide flag on.
            IncompleteFeatures.SetEnabled<LifetimePaymentAfterWeekIncompleteFeature>(false);

            // Every value of Products is tried, so 31 non-null results means that many products
            // have checkout texts while the feature is off.
            var mapped = Enum.GetValues(typeof(Products)).Cast<Products>().Where(product => StripeTextsFor(product) != null).ToList();

            Assert.Equal(31, mapped.Count);
            Assert.Equal("Mega Pack", StripeTextsFor(Products.MegaSixMonths).Title);
            Assert.Equal("6 months", StripeTextsFor(Products.MegaSixMonths).Description);
            Assert.Equal(Resources.Monetization.StripeCheckoutExitDescription, StripeTextsFor(Products.GoldPackExit).Description);
            Assert.Equal(Resources.Monetization.StripeCheckoutInfinitePackTitle, StripeTextsFor(Products.InfinityYear).Title);
            Assert.Null(StripeTextsFor(Products.MapPackWe));
            Assert.Null(StripeTextsFor(Products.WebPackTrial));
        }

        [Fact]
        public void TrialProductsHaveStripeTextsOnlyWhileLifetimePaymentAfterWeekIsEnabled()
        {
            // The count and the trial texts are taken while the feature is on, and the flag is
            // reset before any assertion. A failing assert therefore cannot leave it on for later
            // tests.
            IncompleteFeatures.SetEnabled<LifetimePaymentAfterWeekIncompleteFeature>(true);
            var enabledMapped = Enum.GetValues(typeof(Products)).Cast<Products>().Count(product => StripeTextsFor(product) != null);
            var trial = StripeTextsFor(Products.Mp3PackTrial);
            IncompleteFeatures.SetEnabled<LifetimePaymentAfterWeekIncompleteFeature>(false);

            // 37 against the 31 found with the feature off gives six products whose checkout texts
            // exist only while the feature is enabled.
            Assert.Equal(37, enabledMapped);
            Assert.Equal(Resources.Monetization.StripeCheckoutMp3PackTitle, trial.Title);
            Assert.Equal(Resources.Monetization.StripeCheckoutOneWeekTrialDescription, trial.Description);
            // With the flag reset the same trial product has no texts, so the lookup depends on
            // the flag at each call.
            Assert.Null(StripeTextsFor(Products.Mp3PackTrial));
        }
    }
}
