/*
 * Runs the exit-offer sale of a pack by relaying UI actions to a sale state machine and acting on
 * its events. The handlers show the offer, the key-entry window and the success dialog, start
 * payments and activate entered keys. The Handle* methods fire triggers, and the constructor wires
 * each state machine event to a private handler. Start opens the flow only when the pack is not
 * installed. For a card payment, the application name and a .NET Framework 4.5 check choose
 * between Stripe and FastSpring, and a compatibility check then picks in-app or external
 * FastSpring.
 */
using Analytics;
using Analytics.Events.FVC;

using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;

using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;

using System;

namespace Monetization.Wizards.ExitOffer {
    /// <summary>
    /// The class implements the handler interfaces itself so the UI service's view models call back
    /// into it, and the spy interface so State and the UI service can be read from outside.
    /// </summary>
    public class FvdPackThroughExitOfferSellingWizard : IPackThroughExitOfferSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackThroughExitOfferSellingWizardSpy {

        #region Events

        public event Action Completed;

        public event Action OfferDeclined;

        /// <summary>
        /// Raised first in both payment handlers, before any payment system is called.
        /// </summary>
        public event Action OfferAccepted;

        #endregion // Events

        #region Fields

        private readonly IPack _sellingPack;
        private readonly IAnalytics _analytics;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IExitOfferSaleStateMachine _stateMachine;
        private readonly IExitOfferSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        /// <summary>
        /// Called only in the Stripe branch and through ?., so a null Stripe system skips the
        /// payment while the click event is still logged and UrlOpened still fired.
        /// </summary>
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly IDotNetFrameworkVersionChecker _dotNetFrameworkVersionChecker;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        /// <summary>
        /// Compared with "FVC" through an instance Equals call in both payment handlers, so a null
        /// value throws there.
        /// </summary>
        private string _application;

        #endregion // Fields

        #region Constructors

        public FvdPackThroughExitOfferSellingWizard(IPack sellingPack, IAnalytics analytics, ILicenseChecker licenseChecker, IExitOfferSaleStateMachine stateMachine, IExitOfferSaleUiService packSaleUiService, 
                                               IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, 
                                               IPaymentSystem inAppFastSpringPaymentSystem, IPaymentSystem stripePaymentSystem, IDotNetFrameworkVersionChecker dotNetFrameworkVersionChecker,
                                               ICompatibilityChecker inAppCompatibilityChecker,
                                               IReactivateKeyService reactivateKeyService, IExitOfferEventsFactory exitOfferEventsFactory, String application) {
            _sellingPack = sellingPack;
            _analytics = analytics;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _stripePaymentSystem = stripePaymentSystem;
            _dotNetFrameworkVersionChecker = dotNetFrameworkVersionChecker;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            // The wizard is passed as both handlers so view-model actions reach the Handle*
            // methods.
            _packSaleUiService.InitializeViewModels(this, this);
            _stateMachine.OfferShow                           += ShowOffer;
            _stateMachine.EnterKeyShow                        += KeyEnter;
            _stateMachine.UrlPayPalOpening                    += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening                += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping                      += KeyEnterTyping;
            _stateMachine.EnterKeyAccept                      += KeyEnterAccept;
            _stateMachine.SuccessDialog                       += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled                   += EnterKeyInstalled;
            // Copying the delegate into a local before the null check means an unsubscribe between
            // the check and the call cannot leave a null to invoke.
            _stateMachine.Completed += () => {
                                              var handler = Completed;
                                              if (handler != null) {
                                                  handler();
                                              }
                                          };

            _stateMachine.OfferDeclined += () => {
                                               var handler = OfferDeclined;
                                               if (handler != null) {
                                                   handler();
                                               }
                                           };
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
            _application = application;
        }

        #endregion // Constructors

        #region Properties

        public ExitOfferSellingState State {
            get {
                return _stateMachine.CurrentState;
            }
        }

        public IExitOfferSaleUiServiceSpy PackSaleUiService
        {
            // This is an explicit cast, so it throws InvalidCastException if the UI service does
            // not also implement the spy interface.
            get { return (IExitOfferSaleUiServiceSpy) _packSaleUiService; }
        }

        #endregion // Properties

        #region Methods

        public void HandleClose() {
            // The closed event is logged before the trigger fires.
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelClosedEvent());
            _stateMachine.Fire(ExitOfferStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey() {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer) {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer) {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key) {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key) {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink() {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key) {
            // On success the pack is activated and the window closed without any trigger, so no
            // success dialog appears. On failure nothing changes.
            if (_reactivateKeyService.TryReactivateKey(key)) {
                _sellingPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key) {
            // Calling this always throws NotSupportedException.
            throw new NotSupportedException();
        }

        public void Start() {
            // An installed pack skips the flow entirely: no opened event and no trigger.
            if (!_sellingPack.IsInstalled) {
                _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelOpenedEvent());
                _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferShow);
            }
        }

        private void ShowOffer(object sender, EventArgs e) {
            _packSaleUiService.ShowOffer();
        }

        private void KeyEnter(object sender, EventArgs e) {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {

            OfferAccepted?.Invoke();

            // A fresh Guid per click becomes the payment session id. Unlike the click events in
            // this file, it is only passed to the payment system.
            PaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPayPalUnlimitedClickEvent());

            // The extra ClickPaymentButtonEvent is sent only for FVC, and it carries just the pack
            // label, provider code and offer type.
            if (_application.Equals("FVC")) {
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Gold Pack", "PP",
                    offerAcceptedEventArgs.Offer.Type.ToString()));
            }

            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {

            OfferAccepted?.Invoke();

            PaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Stripe needs both the FVC application and .NET Framework 4.5 or later. In every
            // other case, including FVC on an older framework, the card click goes to FastSpring.
            if (_application.Equals("FVC") && _dotNetFrameworkVersionChecker.IsVersion45OrHigherInstalled) {
                // The cart-show event is logged before paying, and this branch does not log the
                // FastSpring click event that UrlFastspringOpeningInternal sends.
                _analytics.HandleEvent(new StripeShoppingCartShowEvent(offerAcceptedEventArgs.Offer.Product.ToString()));

                _stripePaymentSystem?.Pay(paymentInfo);
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Gold Pack", "Stripe",
                    offerAcceptedEventArgs.Offer.Type.ToString()));
            } else {
                UrlFastspringOpeningInternal(paymentInfo);
            }

            // Fired after either branch, so the state machine advances whichever provider was
            // used.
            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo) {
            // The in-app and external systems are alternatives, so exactly one is charged, and the
            // analytics event follows in both cases.
            if (_inAppCompatibilityChecker.IsCompatible()) {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            } else {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelFastSpringUnlimitedClickEvent());
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e) {
            // The validation result reaches the reactivate service before the UI.
            KeyValidationResult keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e) {
            // Activation and the optional statistics send happen before the success trigger fires
            // and the enter-key window closes.
            _sellingPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);

            _stateMachine.Fire(ExitOfferStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e) {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e) {
            // Shows the key carried by the installed-key event.
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }
        #endregion // Methods

    }
}
