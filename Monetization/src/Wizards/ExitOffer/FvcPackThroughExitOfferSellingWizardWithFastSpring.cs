/*
 * Runs the exit-offer sale of a pack by sitting between a sale state machine, a sale UI service
 * and several payment systems. UI actions arrive through the public Handle* methods, which log
 * analytics where needed and fire triggers. The state machine's events, wired in the constructor,
 * come back to private handlers that show dialogs, start payments or activate keys. Start must be
 * called to open the flow, and it does nothing when the pack is already installed. A card click
 * picks Paddle or FastSpring from a split test, and then in-app or external FastSpring from a
 * compatibility check.
 */
using Analytics;
using Analytics.Events.FVC;

using Common.Experiments.Tools;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;

using Monetization.Packs;
using Monetization.Packs.ExitOfferWithFastSpring;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;

using System;

using Common.DravotoDialogs;

using SplitTesting;
using SplitTesting.Tests;


namespace Monetization.Wizards.ExitOffer {
    /// <summary>
    /// The class implements the result and close handler interfaces itself so the UI service can
    /// hand user actions straight back to it. It implements the spy interface so State and
    /// PackSaleUiService can be read from outside.
    /// </summary>
    public class FvcPackThroughExitOfferSellingWizardWithFastSpring : IPackThroughExitOfferSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackThroughExitOfferSellingWizardSpy {

        #region Events

        /// <summary>
        /// Raised only by relaying the state machine's Completed event; nothing else in this class
        /// raises it.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// Raised only by relaying the state machine's OfferDeclined event.
        /// </summary>
        public event Action OfferDeclined;

        /// <summary>
        /// Raised at the start of each payment handler, before any payment system is called.
        /// </summary>
        public event Action OfferAccepted;

        #endregion // Events

        #region Fields

        private readonly IPaymentSystem _payPalPaymentSystem;

        /// <summary>
        /// Card payments go through this external system when the in-app compatibility check fails.
        /// </summary>
        private readonly IPaymentSystem _fastSpringPaymentSystem;

        /// <summary>
        /// Used instead of the external FastSpring system when the in-app compatibility check
        /// passes.
        /// </summary>
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;

        /// <summary>
        /// Used for card payments only when the Paddle split test was added and its group is
        /// Enabled.
        /// </summary>
        private readonly IPaymentSystem _paddlePaymentSystem;

        private readonly IPack _sellingPack;

        private readonly IAnalytics _analytics;

        private readonly ILicenseChecker _licenseChecker;

        private readonly IExitOfferSaleStateMachineWithFastSpring _stateMachine;

        private readonly IExitOfferSaleUiService _packSaleUiService;

        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;

        private readonly ICompatibilityChecker _inAppCompatibilityChecker;

        private readonly IReactivateKeyService _reactivateKeyService;

        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;

        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;

        /// <summary>
        /// Computed once per instance and sent both in every ClickPaymentButtonEvent and as the
        /// fvc_mega_pack_from payment parameter, so both records carry the same source value.
        /// </summary>
        private readonly String _megaPackPurchaseFormSource = MegaPackPurchaseFormSource.FromExit.ToAnalyticsString();

        #endregion // Fields


        #region Constructors

        public FvcPackThroughExitOfferSellingWizardWithFastSpring(IPack sellingPack, IAnalytics analytics, ILicenseChecker licenseChecker, IExitOfferSaleStateMachineWithFastSpring stateMachine, IExitOfferSaleUiService packSaleUiService, 
                                               IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, 
                                               IPaymentSystem paddlePaymentSystem, ICompatibilityChecker inAppCompatibilityChecker,
                                               IReactivateKeyService reactivateKeyService, IExitOfferEventsFactory exitOfferEventsFactory, IExtendablePaymentParametersBuilder paymentParametersBuilder) {
            _sellingPack = sellingPack;
            _analytics = analytics;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _paddlePaymentSystem = paddlePaymentSystem;
           _inAppCompatibilityChecker = inAppCompatibilityChecker;
            // Passes the wizard in as both handlers so the view models report user actions back to
            // the Handle* methods below.
            _packSaleUiService.InitializeViewModels(this, this);
            // Each state machine event maps to one private handler, and those handlers do the
            // actual work once a trigger has been accepted.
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
            _paymentParametersBuilder = paymentParametersBuilder;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Read straight from the state machine; the wizard keeps no state of its own.
        /// </summary>
        public ExitOfferSellingStateWithFastSpring State {
            get {
                return _stateMachine.CurrentState;
            }
        }
        public IExitOfferSaleUiServiceSpy PackSaleUiService
        {
            // This is an explicit cast, so it throws InvalidCastException if the UI service given
            // to the constructor does not also implement the spy interface.
            get { return (IExitOfferSaleUiServiceSpy) _packSaleUiService; }
        }

        #endregion // Properties

        #region Methods

        public void HandleClose() {
            // The closed event is logged before the trigger, so it is recorded whatever state the
            // machine then moves to.
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelClosedEvent());
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.CloseClicked);
        }

        public void HandleAlreadyHaveKey() {
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer) {
            // The offer travels with the trigger and comes back to UrlPayPalOpening inside
            // OfferAcceptedEventArgs.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer) {
            // This trigger leads to UrlFastspringOpening, which may still choose Paddle over
            // FastSpring.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key) {
            // Fired on each change of the key text; the key is validated in KeyEnterTyping.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key) {
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink() {
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key) {
            // On failure nothing happens and the enter-key window stays open. On success the pack
            // is activated and the window closed directly, without firing a trigger, so no success
            // dialog is shown on this path.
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
            // An installed pack skips the whole flow: no opened event and no trigger, so this call
            // leads to neither Completed nor OfferDeclined.
            if (!_sellingPack.IsInstalled) {
                _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelOpenedEvent());
                _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.OfferShow);
            }
        }

        private void ShowOffer(object sender, EventArgs e) {
            // The payment parameter is set before the offer is shown, so any payment started from
            // the offer carries the source.
            SetAdditionalParameterToPaymentAnalyticsData();
            _packSaleUiService.ShowOffer();
        }

        private void KeyEnter(object sender, EventArgs e) {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {

            OfferAccepted?.Invoke();

            // A new Guid per click serves as the payment session id. The same value goes into the
            // click event so the payment and its analytics record can be matched.
            PaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPayPalUnlimitedClickEvent());

            _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Mega Pack", "PP",
                offerAcceptedEventArgs.Offer.Type.ToString(), paymentInfo.PaymentSessionId, _megaPackPurchaseFormSource));

            // UrlOpened is fired only after the payment system and analytics calls return, so the
            // state machine advances once the payment has been started.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {

            OfferAccepted?.Invoke();

            PaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Paddle is used only if the split test was added and the group is Enabled. A test
            // that was never added, or any other group, falls back to FastSpring.
            if (SplitTests.WasAdded<PaddlePaymentSystemSplitTest>()
                && SplitTests.GetSplitTestGroupFor<PaddlePaymentSystemSplitTest>() == PaddlePaymentSystemSplitTest.Groups.Enabled) {
                // Each branch logs its own provider code before paying, using the same session id
                // and source.
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Mega Pack", "PD",
                    offerAcceptedEventArgs.Offer.Type.ToString(), paymentInfo.PaymentSessionId, _megaPackPurchaseFormSource));
                UrlPaddleOpeningInternal(paymentInfo);
            } else {
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Mega Pack", "FS",
                    offerAcceptedEventArgs.Offer.Type.ToString(), paymentInfo.PaymentSessionId, _megaPackPurchaseFormSource));
                UrlFastspringOpeningInternal(paymentInfo);
            }

            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.UrlOpened);
        }

        private void UrlPaddleOpeningInternal(PaymentInfo paymentInfo) {
            _paddlePaymentSystem.Pay(paymentInfo);
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPaddleUnlimitedClickEvent());
        }

        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo) {
            // The in-app and external FastSpring systems are alternatives, so exactly one is
            // charged per call, and the analytics event is logged either way.
            if (_inAppCompatibilityChecker.IsCompatible()) {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            } else {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelFastSpringUnlimitedClickEvent());
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e) {
            // The validation result goes to the reactivate service first and then to the UI.
            KeyValidationResult keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e) {
            // Activation and the statistics send come before the success trigger. The statistics
            // sender is optional and is skipped when null.
            _sellingPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);

            _stateMachine.Fire(ExitOfferStateMachineTriggerWithFastSpring.SuccessDialogShow);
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

        private void SetAdditionalParameterToPaymentAnalyticsData() {
            // Runs on every ShowOffer and writes the same key and value each time.
            _paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from", _megaPackPurchaseFormSource);
        }
    }
}
