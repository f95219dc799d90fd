// The host program's part, and no more: it registers the split tests, builds the FVC exit-offer
// wizard from the stand-ins in stubs/, and plays a user who pays by card, types a key and closes.
using System;
using Common.Tools;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Wizards.ExitOffer;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;

// Each split test is put in its Control group before the factory and wizard are built, so anything
// they read from SplitTests while being created already finds a group.
SplitTests.Add<SubscriptionExitOfferSplitTest>(SubscriptionExitOfferSplitTest.Groups.Control);
SplitTests.Add<NoSubscriptionsSplitTest>(NoSubscriptionsSplitTest.Groups.Control);
SplitTests.Add<PaddlePaymentSystemSplitTest>(PaddlePaymentSystemSplitTest.Groups.Control);

// One currency provider, fixed at EUR, goes both to the factory and to PackOffersFactory, so both
// see the same currency.
var currency = new FixedCurrencyProvider(Currency.EUR);
var cardLinks = new FvcFastSpringLinkGenerator("DE", new ConsoleWebPaymentAnalyticsSender(),
                                               new DirectContextualCommerceUriProvider(new EnvironmentProvider(true)));

var factory = new FvcPackThroughExitOfferSellingWizardFactoryWithFastSpring(
    new StubPack(false, null), new ConsoleAnalytics(), new ConsoleNavigator(), new FixedPrices(4.99m, 29.99m, 39.99m, 1.99m), currency,
    new KeyValidationTextProvider(), new RefusingLicenseChecker(), new ConsoleNotifyDialogShower(), new ImmediateExecutor(),
    new ConsoleKeyActivationStatisticsSender(), new PrintingPaymentSystem("PayPal"), new LinkPaymentSystem(cardLinks),
    new PrintingPaymentSystem("in-app FastSpring"), new PrintingPaymentSystem("Paddle"), new RefusingReactivateKeyService(),
    new ExitOfferEventsFactory(), new AlwaysNotCompatibleCompatibilityChecker(), new PackOffersFactory(currency), new PaymentParametersBuilder());

var wizard = factory.CreateInstance();
// The handler is subscribed before Start, so a completion raised while Start runs is still
// printed.
wizard.Completed += () => Console.WriteLine("[wizard] completed");
wizard.Start();

// The cast throws InvalidCastException if the wizard does not implement the spy interface.
var views = ((IPackThroughExitOfferSellingWizardSpy)wizard).PackSaleUiService;
Console.WriteLine("> pay by card");
// Offers[0] needs at least one offer in the window.
views.OfferViewModel.PayWithCard(views.OfferViewModel.Offers[0]);
Console.WriteLine("> type the key ABCD-1234");
views.EnterKeyViewModel.ChangeKey("ABCD-1234");
Console.WriteLine("[window] " + views.EnterKeyViewModel.ValidationText + (views.EnterKeyViewModel.CanAccept ? "" : " Accept stays disabled."));
Console.WriteLine("> close");
views.EnterKeyViewModel.Close();
