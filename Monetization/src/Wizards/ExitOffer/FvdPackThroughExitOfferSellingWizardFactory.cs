/*
 * Builds the exit-offer wizard variant without auto-activation. CreateInstance makes a single
 * MainOffer for the stored product at the unlimited price with the SingleMonth pack type and the
 * current currency. It wraps that offer in King-level exit-offer view models and a premium-pack
 * text provider, and pairs them with a new plain ExitOfferSaleStateMachine. Only the PayPal and
 * FastSpring payment systems are injected; the remaining wizard arguments are filled in here as
 * fixed values. Those values are two nulls, the shared framework version checker, a new
 * AlwaysNotCompatibleCompatibilityChecker and the string "FVD".
 */
using System.Collections.Generic;
using Analytics;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Services.TextProviders.PackForms;
using SplitTesting;
using SplitTesting.Tests;


namespace Monetization.Wizards.ExitOffer
{
    public class FvdPackThroughExitOfferSellingWizardFactory : IPackThroughExitOfferSellingWizardFactory
    {
        private readonly IPack _pack;
        private readonly Products _product;
        private readonly IAnalytics _analytics;

        private readonly INavigator _navigator;
        private readonly IUnlimitedPriceProvider _unlimitedPriceProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;

        private readonly ILicenseChecker _premiumPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;

        /// <summary>
        /// Only two payment systems are injected here; the wizard's other two payment-related slots
        /// receive null in CreateInstance.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;

        public FvdPackThroughExitOfferSellingWizardFactory(
            IPack pack,
            Products product,
            IAnalytics analytics,
            INavigator navigator,
            IUnlimitedPriceProvider unlimitedPriceProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,

            ILicenseChecker premiumPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,

            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IExitOfferEventsFactory exitOfferEventsFactory
        )
        {
            _pack = pack;
            _product = product;
            _analytics = analytics;
            _navigator = navigator;
            _unlimitedPriceProvider = unlimitedPriceProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _premiumPackLicenseChecker = premiumPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
        }

        /// <summary>
        /// Each call creates a new state machine and UI service, so wizards built by this factory
        /// share only the injected dependencies.
        /// </summary>
        public IPackThroughExitOfferSellingWizard CreateInstance()
        {
            var currency = _offerCurrencyProvider.GetCurrency();
            // The offer is built directly from the unlimited price and the stored product rather
            // than through an offers factory; the price and currency are read anew on every call.
            var offer = new Offer(_unlimitedPriceProvider.GetUnlimitedPrice(), _product, PackType.SingleMonth, OfferType.MainOffer, currency, null, 0);
            var offers = new List<IOffer> {offer};

            // Unlike the auto-activation factory, this text provider takes no currency argument.
            var textProvider = new PremiumPackFormsTextProvider();
            // King-level view models get the key validation texts, the premium-pack texts and the
            // one-offer list.
            var packSaleUiService = new ExitOfferSaleUiService(new KingLevelExitOfferSaleViewModelsFactory(_keyValidationTextProvider, textProvider, offers), _navigator, _dialogShower);

            // Arguments are positional: PayPal and FastSpring first, then two nulls, the shared
            // DotNetFrameworkVersionChecker.Instance, a new
            // AlwaysNotCompatibleCompatibilityChecker, the reactivation service, the events
            // factory and "FVD". Reordering same-typed arguments still compiles.
            return new FvdPackThroughExitOfferSellingWizard(_pack, _analytics, _premiumPackLicenseChecker, new ExitOfferSaleStateMachine(_executor), packSaleUiService, _keyActivationStatisticsSender, _payPalPaymentSystem, _fastSpringPaymentSystem, null, null, DotNetFrameworkVersionChecker.Instance, new AlwaysNotCompatibleCompatibilityChecker(), _reactivateKeyService, _exitOfferEventsFactory, "FVD");
        }
    }
}
