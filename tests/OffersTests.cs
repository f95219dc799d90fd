/*
 * Checks which offers PackOffersFactory and FvdPackOffersFactory build from a price provider: the
 * products and their order, pack type, currency, prices, offer type and cart extras. Most numbers
 * come from TestPrices, so each asserted value can be traced to one provider method. PlainPrices
 * stands in for a provider with no crossed-out or additional-item prices. Several tests set
 * process-wide split-test groups between factory calls, so each result depends on the group active
 * at that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;
using Xunit;

namespace Monetization.Tests
{
    public class OffersTests
    {
        /// <summary>
        /// Passed as the argument of every factory method below; the factory holds its own
        /// TestPrices, and since both return the same constants either source gives the same
        /// numbers.
        /// </summary>
        private readonly TestPrices _prices = new TestPrices();
        private readonly PackOffersFactory _factory = new PackOffersFactory(new TestPrices());

        /// <summary>
        /// Each row holds the factory method to call, the pack type every offer must carry, and the
        /// three products expected in order: short period, 12-month, unlimited.
        /// </summary>
        public static IEnumerable<object[]> SubscriptionPackSets()
        {
            yield return Set(f => f.GetWebPackOffers, PackType.Unlimited, Products.DravotoVideoDownloaderPackWeb, Products.DravotoVideoDownloaderPackWeb12Month, Products.ConverterWebPackUnlimited);
            yield return Set(f => f.GetGoldPackOffers, PackType.Gold, Products.DravotoVideoDownloaderPackGold, Products.DravotoVideoDownloaderPackGold12Month, Products.ConverterGoldPackUnlimited);
            yield return Set(f => f.GetMegaPackOffers, PackType.Mega, Products.DravotoVideoDownloaderPackMega, Products.DravotoVideoDownloaderPackMega12Month, Products.ConverterMegaPackUnlimited);
            yield return Set(f => f.GetMp3PackOffers, PackType.Mp3, Products.DravotoVideoDownloaderPackMp3, Products.DravotoVideoDownloaderPackMp312Month, Products.ConverterMp3PackUnlimited);
            yield return Set(f => f.GetSubtitlesPackOffers, PackType.Subtitles, Products.DravotoVideoDownloaderPackSub, Products.DravotoVideoDownloaderPackSub12Month, Products.ConverterSubsPackUnlimited);
            yield return Set(f => f.GetSuperSpeedPackOffers, PackType.SuperSpeed, Products.DravotoVideoDownloaderPackHD, Products.DravotoVideoDownloaderPackHD12Month, Products.ConverterHqHdPackUnlimited);
            yield return Set(f => f.GetRemoveBrandingPackOffers, PackType.RemoveBranding, Products.DravotoVideoDownloaderPackRb, Products.DravotoVideoDownloaderPackRb12Month, Products.ConverterRbPackUnlimited);
        }

        /// <summary>
        /// The params array lets each row list its products inline; they reach the test as the
        /// third argument, one Products[] per row.
        /// </summary>
        private static object[] Set(Func<PackOffersFactory, Func<TestPrices, IEnumerable<IOffer>>> method, PackType packType, params Products[] products)
        {
            return new object[] { method, packType, products };
        }

        [Theory]
        [MemberData(nameof(SubscriptionPackSets))]
        public void SubscriptionPackSetIsShortLongAndUnlimitedWithExtrasOnUnlimitedOnly(
            Func<PackOffersFactory, Func<TestPrices, IEnumerable<IOffer>>> method, PackType packType, Products[] products)
        {
            // method(_factory) binds the method group to this factory instance, and the second
            // call passes the price provider.
            var offers = method(_factory)(_prices).ToArray();
            // The casts throw InvalidCastException unless the first two offers are subscriptions,
            // so the order short, long, unlimited is part of what is checked.
            var shortOffer = (SubscriptionOffer)offers[0];
            var longOffer = (SubscriptionOffer)offers[1];

            Assert.Equal(products, offers.Select(offer => offer.Product));
            Assert.All(offers, offer => Assert.Equal(packType, offer.PackType));
            Assert.All(offers, offer => Assert.Equal(Currency.EUR, offer.Currency));
            // With TestPrices the short offer takes the initial short price 1.5, the subscription
            // price 3, the crossed-out price 6, and a total equal to its price, which leaves 0 for
            // extras.
            Assert.Equal(new[] { 1.5m, 3m, 6m, 0m }, new[] { shortOffer.Price, shortOffer.SubscriptionPrice, shortOffer.CrossedOutPrice, shortOffer.TotalPrice - shortOffer.Price });
            // The long offer follows the same pattern with 2.5, 4 and 7, and likewise carries
            // nothing on top of its price.
            Assert.Equal(new[] { 2.5m, 4m, 7m, 0m }, new[] { longOffer.Price, longOffer.SubscriptionPrice, longOffer.CrossedOutPrice, longOffer.TotalPrice - longOffer.Price });
            Assert.IsNotType<SubscriptionOffer>(offers[2]);
            // The unlimited offer costs 5 and is crossed out at 8. Its total of 5.75 is 5 plus
            // three extra items at 0.25 each.
            Assert.Equal(new[] { 5m, 8m, 5.75m }, new[] { offers[2].Price, offers[2].CrossedOutPrice, offers[2].TotalPrice });
            // The three extras are checked in this order, and they appear only on the unlimited
            // offer.
            Assert.Equal(new[] { Products.YakuzaSeriesSalePack, Products.TitanicDownloadPageSalePack, Products.SucralosaDownloadPageSalePack },
                         offers[2].AdditionalItems.Select(item => item.Product));
        }

        [Fact]
        public void ProvidersWithoutCrossedOutOrExtraPricesAreRefused()
        {
            // PlainPrices lacks the crossed-out and additional-item interfaces, so these factory
            // methods are expected to fail with InvalidCastException rather than build offers
            // without those prices.
            Assert.Throws<InvalidCastException>(() => _factory.GetWebPackOffers(new PlainPrices()));
            Assert.Throws<InvalidCastException>(() => _factory.GetPackThroughExitOffer(new PlainPrices()));
        }

        [Fact]
        public void MegaPackEverywhereOffersFollowTheNoSubscriptionsTest()
        {
            // Adding the test again replaces its group, so the enabled call must run before the
            // group is switched to Control.
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Enabled);
            // The enabled branch is called with PlainPrices, so it must build its offers without
            // crossed-out or additional-item prices.
            var enabled = _factory.GetMegaPackEverywhereOffers(new PlainPrices()).ToArray();
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Control);
            var control = _factory.GetMegaPackEverywhereOffers(_prices).ToArray();

            Assert.Equal(new[] { Products.MegaPackWebWithoutSubscription, Products.MegaPackWeUnlimited }, enabled.Select(offer => offer.Product));
            // These totals equal the values PlainPrices returns for its long-period and
            // unlimited-period prices.
            Assert.Equal(new[] { 4m, 5m }, enabled.Select(offer => offer.TotalPrice));
            Assert.Equal(new[] { OfferType.C, OfferType.Unlimited }, enabled.Select(offer => offer.Type));
            Assert.Equal(new[] { Products.MapPackWebSubscriptionMonth, Products.MapPackWebSubscriptionYear, Products.MapPackWe }, control.Select(offer => offer.Product));
            // Under Control the totals are 1.5, 2.5 and 5.75: the two initial prices from
            // TestPrices, then 5 plus three extras at 0.25.
            Assert.Equal(new[] { 1.5m, 2.5m, 5.75m }, control.Select(offer => offer.TotalPrice));
            Assert.Equal(0m, ((SubscriptionOffer)control[1]).SubscriptionPrice);
        }

        [Fact]
        public void ExitOfferFollowsTheSubscriptionExitTestFirstThenNoSubscriptions()
        {
            // Both tests start Enabled and are then switched to Control one at a time. This shows
            // that the subscription exit test takes precedence and the no-subscriptions test
            // decides only when the first is Control.
            SplitTests.Add<SubscriptionExitOfferSplitTest>(SubscriptionExitOfferSplitTest.Groups.Enabled);
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Enabled);
            var subscription = _factory.GetPackThroughExitOffer(_prices);
            SplitTests.Add<SubscriptionExitOfferSplitTest>(SubscriptionExitOfferSplitTest.Groups.Control);
            var noSubscriptions = _factory.GetPackThroughExitOffer(_prices);
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Control);
            var regular = _factory.GetPackThroughExitOffer(_prices);

            Assert.Equal(Products.PremiumConverterSubscriptionOfferExit, subscription.Product);
            Assert.Equal(OfferType.WebNoSubscriptionMonth, subscription.Type);
            // 30 is the unlimited price from TestPrices, with no extras added.
            Assert.Equal(30m, subscription.TotalPrice);
            Assert.Equal(Products.MegaPackWeUnlimitedYes, noSubscriptions.Product);
            Assert.Equal(30m, noSubscriptions.TotalPrice);
            Assert.Equal(Products.MapPackWeExit, regular.Product);
            // The regular exit offer totals 30.75: the unlimited price 30 plus three extras at
            // 0.25.
            Assert.Equal(30.75m, regular.TotalPrice);
        }

        [Fact]
        public void SuperSaleAndDiscountOffersAreUnlimitedWithExtras()
        {
            var offers = new[]
            {
                _factory.GetSuperSalePackOffer(_prices), _factory.GetDiscountWebPackOffer(_prices), _factory.GetDiscountGoldPackOffers(_prices),
                _factory.GetDiscountMp3PackOffers(_prices), _factory.GetDiscountSubtitlesPackOffers(_prices),
                _factory.GetDiscountSuperSpeedPackOffers(_prices), _factory.GetDiscountRemoveBrandingPackOffers(_prices)
            };

            Assert.Equal(new[]
            {
                Products.UltimatePackUnlimited, Products.DravotoVideoDownloaderPackWebUnlimited26Off, Products.DravotoVideoDownloaderPackGoldUnlimited26Off,
                Products.DravotoVideoDownloaderPackMp3Unlimited26Off, Products.DravotoVideoDownloaderPackSubsUnlimited26Off,
                Products.DravotoVideoDownloaderPackHdHdUnlimited26Off, Products.DravotoVideoDownloaderPackRbUnlimited26Off
            }, offers.Select(offer => offer.Product));
            // The super sale offer totals the unlimited price 30 plus 0.75 in extras; the discount
            // offers total the discount price 20 plus the same 0.75.
            Assert.Equal(new[] { 30.75m, 20.75m, 20.75m, 20.75m, 20.75m, 20.75m, 20.75m }, offers.Select(offer => offer.TotalPrice));
            Assert.All(offers, offer => Assert.Equal(OfferType.Unlimited, offer.Type));
        }

        [Fact]
        public void FvdPremiumPackOffersHaveNoCrossedOutPricesOrExtras()
        {
            // The constructor gets TestPrices while the method gets PlainPrices; the totals 3, 4
            // and 5 match PlainPrices' short, long and unlimited period prices.
            var offers = new FvdPackOffersFactory(_prices).GetPremiumPackOffers(new PlainPrices()).ToArray();

            Assert.Equal(new[] { Products.FvdPremiumPackSubscriptionOffer, Products.FvdPremiumPackSubscriptionOffer1Year, Products.DravotoVideoDownloaderPackUnlimited },
                         offers.Select(offer => offer.Product));
            Assert.Equal(new[] { 3m, 4m, 5m }, offers.Select(offer => offer.TotalPrice));
            Assert.All(offers, offer => Assert.Equal(0m, offer.CrossedOutPrice));
        }
    }
}
