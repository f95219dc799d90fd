/*
 * Drives the exit-offer selling wizards end to end and checks the ordered log, analytics events
 * and payments they leave on one shared TestHost. Each test builds a wizard, either directly or
 * through a factory, and starts it through Start so completion, decline and accept counts land in
 * fields. It then presses view-model buttons the way a user would. The host fills most constructor
 * slots at once, so its Log, Events and Payments gather every call from all wizards built in a
 * test. The split-test groups set in the constructor fix which payment route is taken unless a
 * test switches a group itself.
 */
using System.Linq;
using Analytics.Events.FVC;
using Common.Tools;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Packs.ExitOfferWithAutoActivation;
using Monetization.Payments;
using Monetization.Services.KingLevel;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Wizards.ExitOffer;
using Monetization.Wizards.ExitOffer.AutoActivation;
using SplitTesting;
using SplitTesting.Tests;
using Xunit;

namespace Monetization.Tests
{
    public class ExitOfferWizardsTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts with an
        /// empty host log and zeroed counters.
        /// </summary>
        private readonly TestHost _host = new TestHost();
        private readonly TestPrices _prices = new TestPrices();
        /// <summary>
        /// Bumped by the wizard's Completed, OfferDeclined and OfferAccepted events and asserted as
        /// a {completed, declined, accepted} triple.
        /// </summary>
        private int _completed;
        private int _declined;
        private int _accepted;

        public ExitOfferWizardsTests()
        {
            // Control for all three split tests is the baseline the assertions assume, for example
            // FastSpring rather than Paddle for FVC card payments. A later Add for the same test
            // replaces the group, which the Paddle test relies on.
            SplitTests.Add<SubscriptionExitOfferSplitTest>(SubscriptionExitOfferSplitTest.Groups.Control);
            SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Control);
            SplitTests.Add<PaddlePaymentSystemSplitTest>(PaddlePaymentSystemSplitTest.Groups.Control);
        }

        /// <summary>
        /// The counters are hooked before Start, so events raised during Start are counted too. The
        /// cast to the spy interface throws InvalidCastException for a wizard that does not
        /// implement it.
        /// </summary>
        private IExitOfferSaleUiServiceSpy Start(IPackThroughExitOfferSellingWizard wizard)
        {
            wizard.Completed += () => _completed++;
            wizard.OfferDeclined += () => _declined++;
            wizard.OfferAccepted += () => _accepted++;
            wizard.Start();
            return ((IPackThroughExitOfferSellingWizardSpy)wizard).PackSaleUiService;
        }

        /// <summary>
        /// Builds the FVD wizard by hand with one 30 EUR single-month offer and four payment
        /// systems, so that only the application argument and the host's Compatible flag change the
        /// card route.
        /// </summary>
        private IExitOfferSaleUiServiceSpy StartFvd(string application)
        {
            var uiService = new ExitOfferSaleUiService(new ExitOfferViewModelsFactory(_host, new ExitOfferTextProvider(Currency.EUR),
                new[] { new Offer(30, Products.FvdPremiumPackUnlimited, PackType.SingleMonth, OfferType.MainOffer, Currency.EUR) }), _host, _host);
            return Start(new FvdPackThroughExitOfferSellingWizard(_host, _host, _host, new ExitOfferSaleStateMachine(_host), uiService, _host,
                _host.PaymentSystem("PayPal"), _host.PaymentSystem("FastSpring"), _host.PaymentSystem("InAppFastSpring"), _host.PaymentSystem("Stripe"),
                DotNetFrameworkVersionChecker.Instance, _host, _host, _host, application));
        }

        /// <summary>
        /// The tests show that this factory yields a single MapPackWeExit offer. Its card payment
        /// goes to FastSpring, to InAppFastSpring when the host reports Compatible, or to Paddle
        /// when the Paddle split test is Enabled.
        /// </summary>
        private IPackThroughExitOfferSellingWizard CreateFvcWithFastSpring()
        {
            return new FvcPackThroughExitOfferSellingWizardFactoryWithFastSpring(_host, _host, _host, _prices, _prices, _host, _host, _host, _host, _host,
                _host.PaymentSystem("PayPal"), _host.PaymentSystem("FastSpring"), _host.PaymentSystem("InAppFastSpring"), _host.PaymentSystem("Paddle"),
                _host, _host, _host, new PackOffersFactory(_prices), _host).CreateInstance();
        }

        /// <summary>
        /// Built directly rather than through a factory so tests can read State. The product
        /// decides what a detected card payment does: ProductFvcUnlimited and
        /// ProductVideoEditorUnlimited ask for the payment's key, while MapPackWeExit goes straight
        /// to key entry.
        /// </summary>
        private FvcPackThroughExitOfferSellingWizardWithAutoActivation CreateAutoActivation(Products product)
        {
            var uiService = new ExitOfferSaleUiService(new ExitOfferViewModelsFactory(_host, new ExitOfferTextProvider(Currency.EUR),
                new[] { new Offer(30, product, PackType.Mega, OfferType.Unlimited, Currency.EUR) }), _host, _host);
            return new FvcPackThroughExitOfferSellingWizardWithAutoActivation(_host, _host, _host, new ExitOfferSaleStateMachineWithAutoActivation(_host),
                uiService, _host, _host.PaymentSystem("PayPal"), _host.PaymentSystem("FastSpring"), _host.PaymentSystem("InAppFastSpring"),
                _host.PaymentSystem("Paddle"), _host, _host, _host, _host, _host, _host);
        }

        [Fact]
        public void FvdWizardSellsTheKingLevelOfferThroughPayPalAndAcceptsOnlyAValidKey()
        {
            // The factory's single King Level offer costs 30 with a crossed-out price of 0. The
            // first key only gets checked, and the valid second key is activated, recorded in
            // statistics and closes the wizard.
            var ui = Start(new FvdPackThroughExitOfferSellingWizardFactory(_host, Products.FvdPremiumPackUnlimited, _host, _host, _prices, _prices, _host,
                _host, _host, _host, _host, _host.PaymentSystem("PayPal"), _host.PaymentSystem("FastSpring"), _host, _host).CreateInstance());
            var offer = Assert.Single(ui.OfferViewModel.Offers);

            ui.OfferViewModel.PayWithPayPal(offer);
            ui.EnterKeyViewModel.ChangeKey("WRONG");
            ui.EnterKeyViewModel.Accept();
            ui.EnterKeyViewModel.ChangeKey(TestHost.ValidKey);
            ui.EnterKeyViewModel.Accept();

            Assert.Equal(Resources.Monetization.FVDUpgradeToKingLevel, ui.OfferViewModel.Texts.PurchaseBodyTopText);
            Assert.Equal(new[] { 30m, 0m }, new[] { offer.TotalPrice, offer.CrossedOutPrice });
            // In this PayPal flow the click event is logged after the payment call. The success
            // dialog and the closed event come only after key entry closes.
            Assert.Equal(new[]
            {
                "event opened", "show OfferViewModel", "pay PayPal FvdPremiumPackUnlimited", "event paypal click", "show EnterKeyViewModel",
                "checked WRONG", "checked VALID-KEY", "activate VALID-KEY", "statistics VALID-KEY", "close EnterKeyViewModel", "success dialog", "event closed"
            }, _host.Log);
            Assert.Equal("valid", ui.EnterKeyViewModel.ValidationText);
            // Paying counts as accepting: one completion and one acceptance, with no decline.
            Assert.Equal(new[] { 1, 0, 1 }, new[] { _completed, _declined, _accepted });
        }

        [Fact]
        public void FvdCardPaymentGoesToStripeOnlyForFvc()
        {
            // The FVC run is made while Compatible is still false, so its card goes to Stripe. The
            // FVD run comes after Compatible is set to true and goes to InAppFastSpring.
            var fvc = StartFvd("FVC");
            fvc.OfferViewModel.PayWithCard(fvc.OfferViewModel.Offers[0]);
            _host.Compatible = true;
            var fvd = StartFvd("FVD");
            fvd.OfferViewModel.PayWithCard(fvd.OfferViewModel.Offers[0]);

            Assert.Equal(new[] { "pay Stripe FvdPremiumPackUnlimited", "pay InAppFastSpring FvdPremiumPackUnlimited" },
                         _host.Log.Where(line => line.StartsWith("pay ")));
            // Only the Stripe route raises ClickPaymentButtonEvent and the Stripe cart event, and
            // only the in-app route logs a fastspring click, once.
            Assert.Equal("Stripe", _host.Events.OfType<ClickPaymentButtonEvent>().Single().PaymentSystem);
            Assert.Single(_host.Events.OfType<StripeShoppingCartShowEvent>());
            Assert.Equal(1, _host.Log.Count(line => line == "event fastspring click"));
        }

        [Fact]
        public void FvcWizardSellsTheExitOfferByCardAndClosesFromTheKeyEntry()
        {
            var ui = Start(CreateFvcWithFastSpring());
            var offer = Assert.Single(ui.OfferViewModel.Offers);

            ui.OfferViewModel.PayWithCard(offer);
            // Closing key entry after a card payment still completes the wizard, and it still
            // counts as accepted.
            ui.EnterKeyViewModel.Close();

            Assert.Equal(Products.MapPackWeExit, offer.Product);
            Assert.Contains("EUR", ui.OfferViewModel.Texts.PurchaseBodyDescriptionText);
            // The fvc_mega_pack_from parameter is set to exit before the offer shows. Here the
            // generic click event comes before the payment call, unlike the FVD PayPal flow.
            Assert.Equal(new[]
            {
                "event opened", "parameter fvc_mega_pack_from=exit", "show OfferViewModel", "event ClickPaymentButtonEvent",
                "pay FastSpring MapPackWeExit", "event fastspring click", "show EnterKeyViewModel", "event closed"
            }, _host.Log);
            var click = _host.Events.OfType<ClickPaymentButtonEvent>().Single();
            // The click carries the system code FS and the same session id as the single payment
            // the host received.
            Assert.Equal(new[] { "Exit Offer Mega Pack", "FS", "Unlimited", "exit" }, new[] { click.Pack, click.PaymentSystem, click.OfferType, click.Source });
            Assert.Equal(_host.Payments.Single().PaymentSessionId, click.PaymentSessionId);
            Assert.Equal(new[] { 1, 0, 1 }, new[] { _completed, _declined, _accepted });
        }

        [Fact]
        public void FvcCardPaymentGoesToPaddleOnlyWhenItsTestIsEnabledAndInAppWhenCompatible()
        {
            _host.Compatible = true;
            var inApp = Start(CreateFvcWithFastSpring());
            inApp.OfferViewModel.PayWithCard(inApp.OfferViewModel.Offers[0]);
            // Enabling the Paddle split test takes precedence over compatibility: the second
            // wizard pays through Paddle although Compatible is still true.
            SplitTests.Add<PaddlePaymentSystemSplitTest>(PaddlePaymentSystemSplitTest.Groups.Enabled);
            var paddle = Start(CreateFvcWithFastSpring());
            paddle.OfferViewModel.PayWithCard(paddle.OfferViewModel.Offers[0]);

            Assert.Equal(new[] { "pay InAppFastSpring MapPackWeExit", "pay Paddle MapPackWeExit" }, _host.Log.Where(line => line.StartsWith("pay ")));
            // The click codes are FS for the in-app FastSpring payment and PD for Paddle.
            Assert.Equal(new[] { "FS", "PD" }, _host.Events.OfType<ClickPaymentButtonEvent>().Select(click => click.PaymentSystem));
            Assert.Contains("event paddle click", _host.Log);
        }

        [Fact]
        public void ClosingTheOfferDeclinesItAndAnInstalledPackShowsNothing()
        {
            var ui = Start(CreateFvcWithFastSpring());
            // Closing the offer counts as both a decline and a completion.
            ui.OfferViewModel.Close();
            _host.IsInstalled = true;
            // With the pack installed, this second wizard adds nothing to the log or the counters,
            // so the triple stays 1, 1, 0.
            Start(CreateFvcWithFastSpring());

            Assert.Equal(new[] { "event opened", "parameter fvc_mega_pack_from=exit", "show OfferViewModel", "event closed" }, _host.Log);
            Assert.Equal(new[] { 1, 1, 0 }, new[] { _completed, _declined, _accepted });
        }

        [Fact]
        public void KeyLinksReactivateOnlyWhenTheServiceAgreesAndGetKeyGoesBackToTheOffer()
        {
            var ui = StartFvd("FVD");
            // AlreadyHaveKey leads to key entry without any payment.
            ui.OfferViewModel.AlreadyHaveKey();
            ui.EnterKeyViewModel.ChangeKey("OLD-KEY");
            // The first reactivation is refused and logs nothing. Once the host agrees, the key is
            // checked, activated and recorded, and key entry closes without a success dialog.
            // GetKey then shows the offer again.
            ui.EnterKeyViewModel.ReactivateKey();
            _host.ReactivationAgrees = true;
            ui.EnterKeyViewModel.ReactivateKey();
            ui.EnterKeyViewModel.GetKey();

            Assert.Equal(new[]
            {
                "event opened", "show OfferViewModel", "show EnterKeyViewModel", "checked OLD-KEY",
                "activate OLD-KEY", "statistics OLD-KEY", "close EnterKeyViewModel", "show OfferViewModel"
            }, _host.Log);
        }

        [Fact]
        public void AutoActivationWizardThroughItsFactoryFallsBackToTheKeyEntry()
        {
            _host.Compatible = true;
            // Through this factory, with Compatible true and no payment detected by the host, the
            // in-app payment logs ShowInsertKeyWindowEvent and falls back to plain key entry.
            var ui = Start(new FvcPackThroughExitOfferSellingWizardFactoryWithAutoActivation(_host, Products.ProductFvcUnlimited, _host, _host, _prices,
                _prices, _host, _host, _host, _host, _host, _host.PaymentSystem("PayPal"), _host.PaymentSystem("FastSpring"),
                _host.PaymentSystem("InAppFastSpring"), _host.PaymentSystem("Paddle"), _host, _host, _host, new PackOffersFactory(_prices), _host, _host, _host)
                .CreateInstance());

            ui.OfferViewModel.PayWithCard(ui.OfferViewModel.Offers[0]);

            Assert.Equal(new[]
            {
                "event opened", "parameter fvc_mega_pack_from=exit", "show OfferViewModel", "event ClickPaymentButtonEvent",
                "pay InAppFastSpring MapPackWeExit", "event fastspring click", "event ShowInsertKeyWindowEvent", "show EnterKeyViewModel"
            }, _host.Log);
        }

        [Fact]
        public void AutoActivationShowsAKeyThatArrivedDuringThePayment()
        {
            // DuringPayment runs inside the payment call. Here it marks the payment as detected
            // and makes a key available at once, so the wizard shows the key without a waiting
            // phase.
            _host.DuringPayment = () =>
            {
                _host.DetectPayment();
                _host.Key = TestHost.ValidKey;
            };
            var wizard = CreateAutoActivation(Products.ProductFvcUnlimited);
            var ui = Start(wizard);

            ui.OfferViewModel.PayWithCard(ui.OfferViewModel.Offers[0]);
            ui.EnterKeyViewModel.Accept();

            // Skip(4) drops the four opening lines. The received key reaches key entry, and Accept
            // runs the usual check, activate, statistics and success path.
            Assert.Equal(new[]
            {
                "pay FastSpring ProductFvcUnlimited", "receive key of payment", "event fastspring click", "event KeyActivationSuccessWindowShowEvent",
                "show EnterKeyViewModel", "checked VALID-KEY", "activate VALID-KEY", "statistics VALID-KEY", "close EnterKeyViewModel", "success dialog", "event closed"
            }, _host.Log.Skip(4));
            Assert.Equal(ExitOfferSellingStateWithAutoActivation.Completed, wizard.State);
        }

        [Fact]
        public void AutoActivationWaitsForTheKeyAndShowsItOrFallsBackWhenItFails()
        {
            // The payment is detected but no key exists yet, so the first wizard waits until
            // ReceiveKey delivers one.
            _host.DuringPayment = _host.DetectPayment;
            var received = Start(CreateAutoActivation(Products.ProductVideoEditorUnlimited));
            received.OfferViewModel.PayWithCard(received.OfferViewModel.Offers[0]);
            // Captured while the first wizard is still waiting, before the key arrives.
            var waiting = received.EnterKeyViewModel.IsWaitingForKey;
            _host.ReceiveKey("SERVER-KEY");
            // With no key left on the host, the second wizard also waits, and FailToReceiveKey
            // then ends that wait.
            _host.Key = null;
            var failing = CreateAutoActivation(Products.ProductFvcUnlimited);
            var failed = Start(failing);
            failed.OfferViewModel.PayWithCard(failed.OfferViewModel.Offers[0]);
            _host.FailToReceiveKey();

            Assert.True(waiting);
            // The received key is shown and checked at once. CanAccept stays false for this key,
            // whereas the host's valid key gives true in the Mega Pack tests.
            Assert.Equal("SERVER-KEY", received.EnterKeyViewModel.Key);
            Assert.False(received.EnterKeyViewModel.CanAccept);
            Assert.Equal(new[] { "receive key of payment", "event fastspring click", "receive key of payment", "stop receiving after 20", "event KeyActivationLoadingWindowShowEvent" },
                         _host.Log.SkipWhile(line => !line.StartsWith("receive")).Take(5));
            Assert.Equal(new[] { "event KeyActivationSuccessWindowShowEvent", "show EnterKeyViewModel", "checked SERVER-KEY" },
                         _host.Log.SkipWhile(line => line != "event KeyActivationSuccessWindowShowEvent").Take(3));
            // The log ends with key entry shown on both sides of ShowInsertKeyWindowEvent. The
            // failed wizard ends in EnterKey and no longer waits.
            Assert.Equal(new[] { "show EnterKeyViewModel", "event ShowInsertKeyWindowEvent", "show EnterKeyViewModel" }, _host.Log.Skip(_host.Log.Count - 3));
            Assert.Equal(ExitOfferSellingStateWithAutoActivation.EnterKey, failing.State);
            Assert.False(failed.EnterKeyViewModel.IsWaitingForKey);
        }

        [Fact]
        public void LeavingTheWaitForAKeyGoesToTheKeyEntryWhereALateFailureChangesNothingAndACheckedKeyIsActivated()
        {
            _host.DuringPayment = _host.DetectPayment;
            // ToList builds the four wizards once. Without it, every enumeration of the lazy
            // Select would create and start new ones.
            var waiting = Enumerable.Range(0, 4).Select(_ => CreateAutoActivation(Products.ProductFvcUnlimited)).ToList();
            var views = waiting.Select(wizard => Start(wizard)).ToList();
            // The fourth wizard has a valid key typed before GetKey returns it to the offer. That
            // key survives the payment, so its Accept during the wait activates it.
            views[3].OfferViewModel.AlreadyHaveKey();
            views[3].EnterKeyViewModel.ChangeKey(TestHost.ValidKey);
            views[3].EnterKeyViewModel.GetKey();
            views.ForEach(ui => ui.OfferViewModel.PayWithCard(ui.OfferViewModel.Offers[0]));

            // Each of the first three wizards leaves the wait in a different way: Close, typing a
            // key, or GetKey. Each one ends in key entry.
            views[0].EnterKeyViewModel.Close();
            views[1].EnterKeyViewModel.ChangeKey(TestHost.ValidKey);
            views[2].EnterKeyViewModel.GetKey();
            views[3].EnterKeyViewModel.Accept();
            // This failure arrives after every wizard has left the wait. It must not move the
            // three wizards out of EnterKey or reopen the completed fourth one, and the single
            // activate line shows that no key was activated twice.
            _host.FailToReceiveKey();

            Assert.All(waiting.Take(3), wizard => Assert.Equal(ExitOfferSellingStateWithAutoActivation.EnterKey, wizard.State));
            Assert.All(views, ui => Assert.False(ui.EnterKeyViewModel.IsWaitingForKey));
            Assert.True(views[1].EnterKeyViewModel.CanAccept);
            Assert.Equal(ExitOfferSellingStateWithAutoActivation.Completed, waiting[3].State);
            Assert.Single(_host.Log, "activate " + TestHost.ValidKey);
            Assert.Equal(5, _host.Log.Count(line => line == "event ShowInsertKeyWindowEvent"));
        }

        [Fact]
        public void AutoActivationWithoutADetectedPaymentOrForAnotherProductGoesToTheKeyEntry()
        {
            // No DuringPayment is set yet, so this payment is never detected.
            var undetected = CreateAutoActivation(Products.ProductFvcUnlimited);
            Start(undetected).OfferViewModel.PayWithCard(new Offer(30, Products.ProductFvcUnlimited, PackType.Mega, OfferType.Unlimited, Currency.EUR));
            _host.DuringPayment = _host.DetectPayment;
            // Detection is now on, but MapPackWeExit does not ask for a key, so neither wizard
            // logs a receive line.
            var otherProduct = CreateAutoActivation(Products.MapPackWeExit);
            Start(otherProduct).OfferViewModel.PayWithCard(new Offer(30, Products.MapPackWeExit, PackType.Mega, OfferType.Unlimited, Currency.EUR));

            Assert.Equal(ExitOfferSellingStateWithAutoActivation.EnterKey, undetected.State);
            Assert.Equal(ExitOfferSellingStateWithAutoActivation.EnterKey, otherProduct.State);
            Assert.DoesNotContain(_host.Log, line => line.StartsWith("receive"));
        }
    }
}
