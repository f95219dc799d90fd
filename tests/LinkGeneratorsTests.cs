/*
 * Checks the checkout links that three FastSpring link generators build from a payment, and that
 * failed product lookups throw before any link is reported. The test class is also the analytics
 * sender, recording each reported link in order. It is also the environment provider whose
 * IsTestEnvironment flag a test can flip. PaymentFor gives every payment the same session id and
 * the same priced extras, so the expected query values stay fixed.
 */
using System;
using System.Collections.Generic;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using SplitTesting;
using SplitTesting.Tests;
using Xunit;

namespace Monetization.Tests
{
    public class LinkGeneratorsTests : IWebPaymentAnalyticsSender, IEnvironmentProvider
    {
        private readonly List<string> _sentLinks = new List<string>();
        /// <summary>
        /// One Guid per test instance; links must carry it as the session and, for the FAC link, as
        /// the referrer too.
        /// </summary>
        private readonly Guid _session = Guid.NewGuid();

        public bool IsTestEnvironment { get; private set; }

        public void SendPaymentLinkGenerated(string productId, string link)
        {
            _sentLinks.Add(link);
        }

        private PaymentInfo PaymentFor(Products product)
        {
            // The expected price=12.5 is the offer's 10 plus this 2.5 technical-support extra.
            var extras = new IAdditionalOfferItem[] { new AdditionalOfferItem(Products.TechnicalSupport, OfferType.Unlimited, 2.5m) };
            return new PaymentInfo(_session, new Offer(10, product, PackType.Mega, OfferType.Unlimited, Currency.EUR, extras));
        }

        [Fact]
        public void FacLinkIsATwoStepTestStoreLinkWithTheWholePayment()
        {
            // The FAC generator has no sender, so this test checks only the returned link: test
            // mode, the adds action, the whole price, the currency and the session.
            var link = new FacFastspringWithPaypalLinkGenerator().GenerateLinkFor(PaymentFor(Products.DravotoAudioConverterPack1Year));

            Assert.StartsWith("https://sites.fastspring.com/dravoto/product/dravotoaudioconverterinfinitepack1yearppt?action=adds&mode=test&", link);
            Assert.Contains("price=12.5", link);
            Assert.Contains("currency=EUR", link);
            Assert.Contains("referrer=" + _session, link);
            Assert.Contains("session=" + _session, link);
        }

        [Fact]
        public void FvcLinkUsesTheCanonicalIdAndTheExitDiscount()
        {
            // The FVC link uses a lowercase hyphenated product id. The exit offer gets discount=19
            // and the mega pack discount=0, and both links reach the sender in the order they were
            // made.
            var generator = new FvcFastSpringLinkGenerator("DE", this, new DirectContextualCommerceUriProvider(this));

            var exitLink = generator.GenerateLinkFor(PaymentFor(Products.PremiumConverterSubscriptionOfferExit));
            var megaLink = generator.GenerateLinkFor(PaymentFor(Products.MEGA_PACK_UNLIMITED));

            Assert.Equal("https://dravoto.onfastspring.com/premium-converter-subscription-offer-exit?price=12.5&country=DE&discount=19&session=" + _session, exitLink);
            Assert.StartsWith("https://dravoto.onfastspring.com/mega-pack-unlimited?", megaLink);
            Assert.Contains("discount=0&", megaLink);
            Assert.Equal(new[] { exitLink, megaLink }, _sentLinks);
        }

        [Fact]
        public void FvdLinkUsesItsStoreIdsAndTheEnvironmentsStore()
        {
            // The country is URL-encoded in the link, so "United States" appears as
            // United%20States.
            var generator = new FvdFastSpringContextualCommerceLinkGenerator("United States", this, this);

            // The split-test group is read at generation time. With Enabled, the one-year offer
            // maps to a six-month promotion store id, and with Control the regular offer maps to
            // its one-month id.
            SplitTests.Add<AdvancedCrossSaleSplitTest>(AdvancedCrossSaleSplitTest.Groups.Enabled);
            var promotion = generator.GenerateLinkFor(PaymentFor(Products.FvdPremiumPackSubscriptionOffer1Year));
            SplitTests.Add<AdvancedCrossSaleSplitTest>(AdvancedCrossSaleSplitTest.Groups.Control);
            // Switching on the test environment moves the store host to its test variant.
            IsTestEnvironment = true;
            var regular = generator.GenerateLinkFor(PaymentFor(Products.FvdPremiumPackSubscriptionOffer));

            Assert.StartsWith("https://dravoto.onfastspring.com/fvd-premium-pack-subscription-6-months-with-promotion?", promotion);
            Assert.StartsWith("https://dravoto.test.onfastspring.com/fvd-premium-pack-subscription-1-month?", regular);
            Assert.Contains("country=United%20States&discount=0&session=" + _session, regular);
            Assert.Equal(2, _sentLinks.Count);
        }

        [Fact]
        public void UndefinedAndUnmappedProductsGetNoLink()
        {
            var fac = new FacFastspringWithPaypalLinkGenerator();
            var fvc = new FvcFastSpringLinkGenerator("DE", this, new DirectContextualCommerceUriProvider(this));
            var fvd = new FvdFastSpringContextualCommerceLinkGenerator("DE", this, this);

            // For each generator, Undefined throws InvalidOperationException and an unmapped
            // product throws ArgumentOutOfRangeException. FVC gets an enum value outside the
            // defined members, and the sender stays empty.
            Assert.Throws<InvalidOperationException>(() => fac.GenerateLinkFor(PaymentFor(Products.Undefined)));
            Assert.Throws<ArgumentOutOfRangeException>(() => fac.GenerateLinkFor(PaymentFor(Products.MegaUnlimited)));
            Assert.Throws<InvalidOperationException>(() => fvc.GenerateLinkFor(PaymentFor(Products.Undefined)));
            Assert.Throws<ArgumentOutOfRangeException>(() => fvc.GenerateLinkFor(PaymentFor((Products)(-1))));
            Assert.Throws<InvalidOperationException>(() => fvd.GenerateLinkFor(PaymentFor(Products.Undefined)));
            Assert.Throws<ArgumentOutOfRangeException>(() => fvd.GenerateLinkFor(PaymentFor(Products.MegaUnlimited)));
            Assert.Empty(_sentLinks);
        }
    }
}
