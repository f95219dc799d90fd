/*
 * Assembles the auto-activation variant of the exit-offer selling wizard from dependencies
 * injected once into the constructor. The constructor only stores them. Each CreateInstance call
 * fetches the currency and builds a one-offer list from the pack offers factory. It then wraps the
 * list in a text provider, a view-model factory and an ExitOfferSaleUiService, and hands these to
 * a new wizard. That wizard also gets a new ExitOfferSaleStateMachineWithAutoActivation driven by
 * the stored executor. The payment systems, detectors and services come from the constructor and
 * are reused by every instance this factory creates, while the UI service and state machine are
 * new on each call.
 */
using System.Collections.Generic;
using Analytics;
using Common.Experiments.Tools;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.ExitOfferWithAutoActivation;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;


namespace Monetization.Wizards.ExitOffer.AutoActivation
{
    public class FvcPackThroughExitOfferSellingWizardFactoryWithAutoActivation : IPackThroughExitOfferSellingWizardFactory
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
        /// All four payment systems share the IPaymentSystem type, so only their position in the
        /// constructor tells them apart; swapping two arguments compiles and routes payments to the
        /// wrong provider.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;
        private readonly IPaymentSystem _paddlePaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
        private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;
        private readonly IAutoActivationService _autoActivationService;

        public FvcPackThroughExitOfferSellingWizardFactoryWithAutoActivation(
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
            IPaymentSystem inAppFastspringPaymentSystem,
            IPaymentSystem paddlePaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IExitOfferEventsFactory exitOfferEventsFactory,
            ICompatibilityChecker inAppCompatibilityChecker,
            IPackOffersFactory packOffersFactory,
            IExtendablePaymentParametersBuilder paymentParametersBuilder,
            IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector,
            IAutoActivationService autoActivationService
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
            _inAppFastspringPaymentSystem = inAppFastspringPaymentSystem;
            _paddlePaymentSystem = paddlePaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
            _autoActivationService = autoActivationService;
        }

        /// <summary>
        /// Call once per wizard shown, because the state machine and UI service hold per-session
        /// state and are never reused between instances.
        /// </summary>
        public IPackThroughExitOfferSellingWizard CreateInstance()
        {
            // Currency is read at creation time, so the text provider of this instance keeps
            // whatever currency was current when the wizard was built.
            var currency = _offerCurrencyProvider.GetCurrency();
            // The offer comes from the pack offers factory using the unlimited price provider, and
            // the list built from it has exactly one entry for the view-model factory.
            var offer = _packOffersFactory.GetPackThroughExitOffer(_unlimitedPriceProvider);
            var offers = new List<IOffer> {offer};

            var textProvider = new ExitOfferTextProvider(currency);
            // The UI service receives the navigator and dialog shower from this factory, while its
            // view models are built from the one-offer list and both text providers.
            var saleUiService = new ExitOfferSaleUiService(new ExitOfferViewModelsFactory(_keyValidationTextProvider, textProvider, offers), _navigator, _dialogShower);

            // Arguments are positional and several share a type, so their order must match the
            // wizard constructor exactly: PayPal, FastSpring, in-app FastSpring, Paddle.
            return new FvcPackThroughExitOfferSellingWizardWithAutoActivation(
                _pack,
                _analytics,
                _premiumPackLicenseChecker,
                new ExitOfferSaleStateMachineWithAutoActivation(_executor),
                saleUiService,
                _keyActivationStatisticsSender,
                _payPalPaymentSystem,
                _fastSpringPaymentSystem,
                _inAppFastspringPaymentSystem,
                _paddlePaymentSystem,
                _inAppCompatibilityChecker,
                _reactivateKeyService,
                _exitOfferEventsFactory,
                _paymentParametersBuilder,
                _inAppSuccessfulPaymentDetector,
                _autoActivationService
            );
        }
    }
}
