/*
 * Runs the Mega Pack everywhere wizard with auto-activation against one TestHost and checks its
 * log, analytics events and final State. Start builds two offer screens: the main offers, taken
 * from PackOffersFactory unless a test passes its own, and a discount screen holding only
 * _discountOffer. It then wires the wizard with the FromExit source, counts Completed and starts
 * it. The discount screen follows a closed main offer only when the host's GiraffeApplicable is
 * true, which the field initialiser sets for every test.
 */
using System.Linq;
using Analytics.Events.FVC;
using Common.Experiments.Tools;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Wizards.Mega;
using SplitTesting;
using SplitTesting.Tests;
using Xunit;
using State = Monetization.Packs.Mega.MegaPackEverywhereSellingStateWithAutoActivation;

namespace Monetization.Tests
{
    public class MegaPackWizardTests
    {
        private readonly TestHost _host = new TestHost { GiraffeApplicable = true };
        /// <summary>
        /// Kept as a field so a test can check by reference that the paid offer is this very
        /// instance.
        /// </summary>
        private readonly IOffer _discountOffer = new Offer(20, Products.MEGA_PACK_UNLIMITED, PackType.Mega, OfferType.Unlimited, Currency.EUR);
        private int _completed;

        public MegaPackWizardTests()
        {
            // Control groups are the baseline; the card test switches both groups to Enabled
            // itself.
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Control);
            SplitTests.Add<PaddlePaymentSystemSplitTest>(PaddlePaymentSystemSplitTest.Groups.Control);
        }

        private MegaPackEverywhereSellingWizardWithAutoActivation Start(params IOffer[] offers)
        {
            var prices = new TestPrices();
            // An empty offers array selects the factory's Mega offers, and the card test relies on
            // that list having at least two entries.
            var viewModelsFactory = new ExitOfferViewModelsFactory(_host, new MegaPackEverywhereNewDesignFormsTextProvider(),
                offers.Length > 0 ? offers : new PackOffersFactory(prices).GetMegaPackEverywhereOffers(prices));
            var wizard = new MegaPackEverywhereSellingWizardWithAutoActivation(_host, _host, new MegaPackEverywhereStateMachineWithAutoActivation(_host),
                new PackSaleUiService(viewModelsFactory, new ExitOfferViewModelsFactory(_host, new MegaPackNewDesignFormsTextProvider(), new[] { _discountOffer }), _host, _host), _host, _host, _host.PaymentSystem("PayPal"), _host.PaymentSystem("FastSpring"),
                _host.PaymentSystem("InAppFastSpring"), _host.PaymentSystem("Paddle"), _host, _host, _host, _host, _host, MegaPackPurchaseFormSource.FromExit,
                _host, _host, _host);
            wizard.Completed += () => _completed++;
            wizard.Start();
            return wizard;
        }

        [Fact]
        public void MegaPackSellsFromTheDiscountOfferAndActivatesACheckedKey()
        {
            var wizard = Start();
            var ui = wizard.PackSaleUiService;
            var enabledDuringCheck = true;
            // Records whether key entry is enabled while the key check runs. The test expects it
            // to be disabled then and enabled again afterwards.
            _host.DuringKeyCheck = () => enabledDuringCheck = ui.EnterKeyViewModel.IsKeyEntryEnabled;

            // With the Giraffe condition met, closing the main offer opens the discount screen
            // instead of finishing.
            ui.OfferViewModel.Close();
            ui.DiscountOfferViewModel.PayWithPayPal(Assert.Single(ui.DiscountOfferViewModel.Offers));
            ui.EnterKeyViewModel.ChangeKey(TestHost.ValidKey);
            ui.EnterKeyViewModel.Accept();

            // The discount screen raises its own ShowPackOfferEvent plus the Giraffe show event.
            // Before key entry, the PayPal payment logs the selected system with the exit source
            // and a ShowInsertKeyWindowEvent.
            Assert.Equal(new[]
            {
                "parameter fvc_mega_pack_from=exit", "event ShowPackOfferEvent", "show OfferViewModel",
                "event ShowPackOfferEvent", "event GiraffeGoldPackShowFormEvent", "discount shown Mega", "show OfferViewModel",
                "pay PayPal MEGA_PACK_UNLIMITED", "event MegaPackPayPalUnlimitedClickEvent", "event ClickPaymentButtonEvent", "selected paypal exit",
                "event ShowInsertKeyWindowEvent", "show EnterKeyViewModel", "checked VALID-KEY",
                "activate VALID-KEY", "statistics VALID-KEY", "close EnterKeyViewModel", "success dialog"
            }, _host.Log);
            Assert.Same(_discountOffer, _host.Payments.Single().Offer);
            Assert.Equal(new[] { "Mega Pack", "Giraffe Mega Pack" }, _host.Events.OfType<ShowPackOfferEvent>().Select(shown => shown.Pack));
            var click = _host.Events.OfType<ClickPaymentButtonEvent>().Single();
            Assert.Equal(new[] { "Giraffe Mega Pack", "PP", "Unlimited", "exit" }, new[] { click.Pack, click.PaymentSystem, click.OfferType, click.Source });
            // The Giraffe show event and the PayPal click event must share one session id.
            Assert.Equal(_host.Events.OfType<GiraffeGoldPackShowFormEvent>().Single().SessionId, _host.Events.OfType<MegaPackPayPalUnlimitedClickEvent>().Single().SessionId);
            Assert.False(enabledDuringCheck);
            Assert.True(ui.EnterKeyViewModel.IsKeyEntryEnabled);
            Assert.Equal(State.Completed, wizard.State);
            Assert.Equal(1, _completed);
        }

        [Fact]
        public void ClosingWithoutTheGiraffeConditionCompletesWithoutTheDiscountOffer()
        {
            _host.GiraffeApplicable = false;
            var wizard = Start();

            // Without the Giraffe condition, closing the main offer completes at once: one
            // ShowPackOfferEvent and no discount line.
            wizard.PackSaleUiService.OfferViewModel.Close();

            Assert.Equal(State.Completed, wizard.State);
            Assert.Equal(1, _completed);
            Assert.Single(_host.Events.OfType<ShowPackOfferEvent>());
            Assert.DoesNotContain(_host.Log, line => line.StartsWith("discount"));
        }

        [Fact]
        public void CardClicksNameTheOfferTypeAndThePaymentSystem()
        {
            // With NoSubscriptions Enabled, the second offer is MegaPackWeUnlimited and goes to
            // FastSpring. Once Paddle is also Enabled, the first offer,
            // MegaPackWebWithoutSubscription, goes to Paddle.
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Enabled);
            var ui = Start().PackSaleUiService;
            ui.OfferViewModel.PayWithCard(ui.OfferViewModel.Offers[1]);
            SplitTests.Add<PaddlePaymentSystemSplitTest>(PaddlePaymentSystemSplitTest.Groups.Enabled);
            ui = Start().PackSaleUiService;
            ui.OfferViewModel.PayWithCard(ui.OfferViewModel.Offers[0]);

            Assert.Equal(new[] { "pay FastSpring MegaPackWeUnlimited", "pay Paddle MegaPackWebWithoutSubscription" }, _host.Log.Where(line => line.StartsWith("pay ")));
            Assert.Single(_host.Events.OfType<MegaPackFastSpringUnlimitedClickEvent>());
            // Only the FastSpring payment raises a MegaPack-named event; the Paddle payment raises
            // just the generic click.
            Assert.Single(_host.Events, analyticsEvent => analyticsEvent.GetType().Name.StartsWith("MegaPack"));
            Assert.Equal(new[] { "Mega Pack FS", "Mega Pack PD" }, _host.Events.OfType<ClickPaymentButtonEvent>().Select(click => click.Pack + " " + click.PaymentSystem));
            Assert.Equal(new[] { "selected fastspring exit", "selected paddle exit" }, _host.Log.Where(line => line.StartsWith("selected")));
        }

        [Fact]
        public void AnInstalledPackOpensOnItsKeyWhereAnotherKeyIsActivated()
        {
            // With the pack installed, the wizard opens straight on key entry with the installed
            // key marked as installed, and it logs no offer lines.
            _host.IsInstalled = true;
            var wizard = Start();
            var enterKey = wizard.PackSaleUiService.EnterKeyViewModel;
            var installedKey = enterKey.Key;
            var shownAsInstalled = enterKey.IsKeyInstalled;
            enterKey.ChangeKey(TestHost.ValidKey);
            // Another valid key can still be accepted over the installed one, and it completes the
            // wizard.
            var canAccept = enterKey.CanAccept;
            enterKey.Accept();
            // After GetKey and AlreadyHaveKey, the second wizard is back in key entry, and the key
            // there is no longer marked as installed.
            var later = Start();
            later.PackSaleUiService.EnterKeyViewModel.GetKey();
            later.PackSaleUiService.OfferViewModel.AlreadyHaveKey();

            Assert.Equal("INSTALLED-KEY", installedKey);
            Assert.True(shownAsInstalled);
            Assert.True(canAccept);
            Assert.Equal(new[] { "show EnterKeyViewModel", "checked VALID-KEY", "activate VALID-KEY", "statistics VALID-KEY", "close EnterKeyViewModel", "success dialog" },
                         _host.Log.Take(6));
            Assert.Equal(State.Completed, wizard.State);
            Assert.Equal(State.EnterKey, later.State);
            Assert.False(later.PackSaleUiService.EnterKeyViewModel.IsKeyInstalled);
        }

        [Fact]
        public void MegaProductsPaidInAppWaitForTheirKeyWhereACheckedKeyIsActivatedAndOthersGoToTheKeyEntry()
        {
            _host.Compatible = true;
            // Compatible routes the card in-app, and every payment is detected without a key, so
            // only some products wait.
            _host.DuringPayment = _host.DetectPayment;
            // The gift product waits in WaitingForKey until ReceiveKey delivers the valid key,
            // which moves it to ReceivedKey with Accept enabled.
            var gift = Start(new Offer(50, Products.GIFT_PRO_MEGA_PACK_UNLIMITED, PackType.Mega, OfferType.Unlimited, Currency.EUR));
            gift.PackSaleUiService.OfferViewModel.PayWithCard(gift.PackSaleUiService.OfferViewModel.Offers[0]);
            var waiting = gift.State;
            _host.ReceiveKey(TestHost.ValidKey);
            // MegaUnlimited does not wait for a key and ends in EnterKey.
            var other = Start(new Offer(50, Products.MegaUnlimited, PackType.Mega, OfferType.Unlimited, Currency.EUR));
            other.PackSaleUiService.OfferViewModel.PayWithCard(other.PackSaleUiService.OfferViewModel.Offers[0]);
            _host.Key = null;
            // The key typed before GetKey survives the card payment, so Accept activates it and
            // completes the wizard.
            var typed = Start(new Offer(50, Products.MEGA_PACK_UNLIMITED, PackType.Mega, OfferType.Unlimited, Currency.EUR));
            typed.PackSaleUiService.OfferViewModel.AlreadyHaveKey();
            typed.PackSaleUiService.EnterKeyViewModel.ChangeKey(TestHost.ValidKey);
            typed.PackSaleUiService.EnterKeyViewModel.GetKey();
            typed.PackSaleUiService.OfferViewModel.PayWithCard(typed.PackSaleUiService.OfferViewModel.Offers[0]);
            typed.PackSaleUiService.EnterKeyViewModel.Accept();

            Assert.Equal(State.WaitingForKey, waiting);
            Assert.Equal(State.ReceivedKey, gift.State);
            Assert.True(gift.PackSaleUiService.EnterKeyViewModel.CanAccept);
            Assert.Equal(State.EnterKey, other.State);
            Assert.Equal(State.Completed, typed.State);
            Assert.Contains("activate " + TestHost.ValidKey, _host.Log);
            // For the in-app gift payment, the receive call is logged before the click event.
            Assert.Equal(new[] { "pay InAppFastSpring GIFT_PRO_MEGA_PACK_UNLIMITED", "receive key of payment", "event MegaPackFastSpringUnlimitedClickEvent" },
                         _host.Log.SkipWhile(line => !line.StartsWith("pay ")).Take(3));
        }
    }
}
