/*
 * Assembles one exit-offer selling wizard per request for a single pack. CreateInstance reads the
 * current offer currency and asks the offers factory for the mega-pack offer. It feeds the
 * currency, that one-offer list and the key-validation texts into a view-models factory, which the
 * UI service wraps together with the navigator and dialog shower. The wizard then receives the
 * stored services, the new UI service and a new state machine built on the stored executor. The
 * factory keeps only the references given to its constructor and changes none of them, so calls do
 * not depend on one another.
 */
using Analytics;

using Common.Experiments.Tools;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;

using Monetization.Packs;
using Monetization.Packs.ExitOfferWithFastSpring;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;

using System.Collections.Generic;

using Common.DravotoDialogs;

namespace Monetization.Wizards.ExitOffer {

    /// <summary>
    /// Builds a fresh wizard on every call. The injected services are shared by all wizards; the
    /// state machine, UI service and view models are new each time.
    /// </summary>
    public class FvcPackThroughExitOfferSellingWizardFactoryWithFastSpring : IPackThroughExitOfferSellingWizardFactory {

        #region Fields

        private readonly IPack _pack;
        private readonly IAnalytics _analytics;
        private readonly INavigator _navigator;
        /// <summary>
        /// Used only to price the mega-pack offer, and the same provider serves every wizard.
        /// </summary>
        private readonly IUnlimitedPriceProvider _unlimitedPriceProvider;
        /// <summary>
        /// Queried once per CreateInstance call, not at construction, so each new wizard picks up
        /// the currency that is current at that moment.
        /// </summary>
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        /// <summary>
        /// Passed to the wizard as its key checker, which checks every change of the key text in
        /// the enter-key view through it.
        /// </summary>
        private readonly ILicenseChecker _premiumPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Not used by the factory itself; each new state machine is built on it.
        /// </summary>
        private readonly IExecutor _executor;
        /// <summary>
        /// May be null: the wizard calls it with ?. and then skips only the activation report.
        /// </summary>
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        /// <summary>
        /// The four payment systems share one type, so only position tells them apart, here and in
        /// the constructor. The wizard sends PayPal clicks to the first. Card clicks go to Paddle
        /// when the Paddle split test is enabled, otherwise to in-app FastSpring when the
        /// compatibility checker allows it, else to browser FastSpring.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastspringPaymentSystem;
        private readonly IPaymentSystem _paddlePaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        private readonly IPackOffersFactory _packOffersFactory;
        /// <summary>
        /// One builder instance goes to every wizard, and each wizard writes the fvc_mega_pack_from
        /// parameter to it whenever its offer is shown.
        /// </summary>
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Only stores the references; nothing is checked or called here, so a missing dependency
        /// shows up only when a wizard uses it.
        /// </summary>
        public FvcPackThroughExitOfferSellingWizardFactoryWithFastSpring(IPack pack, IAnalytics analytics, INavigator navigator, IUnlimitedPriceProvider unlimitedPriceProvider, 
                                                      IOfferCurrencyProvider offerCurrencyProvider, IKeyValidationTextProvider keyValidationTextProvider,ILicenseChecker premiumPackLicenseChecker, 
                                                      INotifyDialogShower dialogShower, IExecutor executor, IKeyActivationStatisticsSender keyActivationStatisticsSender, 
                                                      IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastspringPaymentSystem,
                                                      IPaymentSystem paddlePaymentSystem, IReactivateKeyService reactivateKeyService, IExitOfferEventsFactory exitOfferEventsFactory, 
                                                      ICompatibilityChecker inAppCompatibilityChecker, IPackOffersFactory packOffersFactory,
                                                      IExtendablePaymentParametersBuilder paymentParametersBuilder) {
            _pack = pack;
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
        }

        #endregion // Constructors

        #region Methods

        public IPackThroughExitOfferSellingWizard CreateInstance() {

            // Read once per wizard. The text provider keeps this currency, so an open wizard does
            // not follow a later currency change.
            var currency = _offerCurrencyProvider.GetCurrency();
            var megaPackOffer = _packOffersFactory.GetPackThroughExitOffer(_unlimitedPriceProvider);
            // The offer screen shows exactly one offer: the mega pack, priced from the unlimited
            // price provider.
            var offers = new List<IOffer>() {megaPackOffer};
            var textProvider = new ExitOfferTextProvider(currency);

            // The wizard's constructor calls InitializeViewModels on this service with itself as
            // both handlers, so each service belongs to exactly one wizard. isBetsSite is false
            // for every wizard built here.
            IExitOfferSaleUiService packSaleUiService = new ExitOfferSaleUiService(
                new ExitOfferViewModelsFactory(_keyValidationTextProvider, textProvider, offers, isBetsSite: false),
                _navigator, _dialogShower);


            // The state machine is new and starts at Initial, so each wizard begins from scratch
            // however an earlier one ended. Argument order must match the wizard constructor.
            // There, four IPaymentSystem parameters sit side by side, and swapping them would
            // still compile.
            return new FvcPackThroughExitOfferSellingWizardWithFastSpring(_pack, _analytics, _premiumPackLicenseChecker, 
                                                    new ExitOfferSaleStateMachineWithFastSpring(_executor, ExitOfferSellingStateWithFastSpring.Initial), 
                                                    packSaleUiService, _keyActivationStatisticsSender, _payPalPaymentSystem, _fastSpringPaymentSystem, 
                                                    _inAppFastspringPaymentSystem, _paddlePaymentSystem, _inAppCompatibilityChecker,
                                                    _reactivateKeyService, _exitOfferEventsFactory, _paymentParametersBuilder);
        }

        #endregion // Methods

    }
}
