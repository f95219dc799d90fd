/*
 * Runs a mega pack sale and key-activation dialog flow. A state machine holds the current state
 * and raises events; this class handles them by showing UI, starting payments and sending
 * analytics, then fires the next trigger back into the machine. UI callbacks (offer buttons,
 * close, key entry) are turned into triggers, so transitions go through the machine rather than
 * straight to the UI. Card purchases go to Paddle, in-app FastSpring or browser FastSpring, and
 * for unlimited products a detected in-app payment starts polling the auto-activation service for
 * a key. `_paymentInfo` is shared by the payment, detection and in-app-close handlers, and `Start`
 * fires the first trigger after construction.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Experiments.Tools;
using Common.Features;
using Common.Models;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.ReactivateKey;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.Mega
{
    /// <summary>
    /// Acts as the wizard, as its own offer, close and enter-key callback target, and as a spy
    /// exposing state and the UI service.
    /// </summary>
    public class MegaPackEverywhereSellingWizardWithAutoActivation : IMegaPackSellingWizard, IOfferResultHandler,
                                                                     ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        private readonly IPack _megaPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IMegaPackEverywhereStateMachineWithAutoActivation _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// Four payment back ends: PayPal is used for the PayPal button, and the other three are
        /// chosen between in UrlFastspringOpening.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _paddlePaymentSystem;
        /// <summary>
        /// Consulted only when the Paddle split test is not enabled, to choose in-app FastSpring
        /// over browser FastSpring.
        /// </summary>
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Gates the discount offer; when it is not applicable, the discount step is treated as a
        /// close click.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
        private readonly MegaPackPurchaseFormSource _purchaseFormSource;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;
        private readonly IAutoActivationService _autoActivationService;
        /// <summary>
        /// One id per wizard instance, attached to the per-system click events and the giraffe show
        /// event so they can be grouped; it differs from the per-payment session id.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        /// <summary>
        /// Replaced with a new session id on every payment button press and read later by the
        /// detection and in-app-close handlers, so those handlers need a URL-opening handler to
        /// have run first.
        /// </summary>
        private PaymentInfo _paymentInfo;

        public MegaPackEverywhereSellingWizardWithAutoActivation(
            IPack megaPack, ILicenseChecker licenseChecker, IMegaPackEverywhereStateMachineWithAutoActivation stateMachine,
            IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem, IPaymentSystem paddlePaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition, IOfferAnalyticsSender offerAnalyticsSender,
            IExtendablePaymentParametersBuilder paymentParametersBuilder, MegaPackPurchaseFormSource purchaseFormSource,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector,
            IAutoActivationService autoActivationService
        )
        {
            _megaPack = megaPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _paddlePaymentSystem = paddlePaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;

            // The UI service gets this instance twice as its callback target, so view-model
            // actions come back through the explicit interface methods below.
            _packSaleUiService.InitializeViewModels(this, this);

            // Every state machine event is handled by a private method here; the handlers do UI
            // and service work and, where the flow continues, fire the next trigger themselves.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;

            _stateMachine.EnterKeyShow += KeyEnter;

            _stateMachine.EnterReceivedKeyShow += EnterReceivedKey;
            _stateMachine.WaitingForKeyShow += WaitingForKey;
            _stateMachine.InAppClosed += InAppClosed;

            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;

            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;

            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;

            // The lambda reads Completed at raise time, so subscribers added after construction
            // are still notified.
            _stateMachine.Completed += () => Completed?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentParametersBuilder = paymentParametersBuilder;
            _purchaseFormSource = purchaseFormSource;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
            _autoActivationService = autoActivationService;
        }

        public MegaPackEverywhereSellingStateWithAutoActivation State => _stateMachine.CurrentState;
        /// <summary>
        /// A direct cast, so it throws InvalidCastException if the supplied UI service does not
        /// also implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy) _packSaleUiService;

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        /// <summary>
        /// Activates the pack first, then moves the machine to the success dialog before closing
        /// the enter-key window; the statistics sender is optional and skipped when null.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _megaPack.Activate(e.Key);

            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);

            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        /// <summary>
        /// The result is captured from the lambda, so the reactivation service and the UI both rely
        /// on ExecuteInDisabledKeyEnterContext running it before returning.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;

            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true));

            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);

            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Each click makes a fresh PaymentInfo, and the same session id is passed to analytics so
        /// the click event matches the payment.
        /// </summary>
        private void UrlPayPalOpening(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount)
        {
            _paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(_paymentInfo);

            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs, fromDiscount, _paymentInfo.PaymentSessionId);

            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.UrlOpened);
        }

        private void UrlFastspringOpening(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount)
        {
            _paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Unlimited products subscribe to payment detection before paying, so a success seen
            // while the in-app window is still open can start key polling early.
            if (IsUnlimitedProduct())
            {
                _inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent +=
                    OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;
            }

            // Paddle is used only when the split test was added and this user is in its Enabled
            // group; otherwise FastSpring is used, in-app when compatible and in the browser when
            // not, and each path sends its own click analytics.
            if (SplitTests.WasAdded<PaddlePaymentSystemSplitTest>() &&
                SplitTests.GetSplitTestGroupFor<PaddlePaymentSystemSplitTest>() == PaddlePaymentSystemSplitTest.Groups.Enabled)
            {
                _paddlePaymentSystem.Pay(_paymentInfo);
                SendAnalyticsOnPaddleButtonClicked(offerAcceptedEventArgs, fromDiscount, _paymentInfo.PaymentSessionId);
            }
            else
            {
                if (_inAppCompatibilityChecker.IsCompatible())
                {
                    _inAppFastSpringPaymentSystem.Pay(_paymentInfo);
                }
                else
                {
                    _fastSpringPaymentSystem.Pay(_paymentInfo);
                }

                SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs, fromDiscount, _paymentInfo.PaymentSessionId);
            }

            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.UrlOpened);
        }

        /// <summary>
        /// True only for these five unlimited products; the in-app close handler uses it to decide
        /// whether auto-activation is attempted.
        /// </summary>
        private bool IsUnlimitedProduct()
        {
            return _paymentInfo.Offer.Product == Products.MEGA_PACK_UNLIMITED ||
                   _paymentInfo.Offer.Product == Products.MEGA_PACK_PRO_UNLIMITED ||
                   _paymentInfo.Offer.Product == Products.MEGA_PACK_UNLIMITED_UPGRADE ||
                   _paymentInfo.Offer.Product == Products.GIFT_MEGA_PACK_UNLIMITED ||
                   _paymentInfo.Offer.Product == Products.GIFT_PRO_MEGA_PACK_UNLIMITED;
        }

        /// <summary>
        /// Starts polling as soon as payment is seen, so by the time the in-app window closes the
        /// key may already be present.
        /// </summary>
        private void OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent()
        {
            _autoActivationService.StartTryingToReceiveKey(_paymentInfo.PaymentSessionId);
        }

        /// <summary>
        /// Detaches the auto-activation handlers so a late key result cannot fire triggers after
        /// the flow has moved to manual key entry.
        /// </summary>
        private void KeyEnter(object sender, EventArgs e)
        {
            _autoActivationService.KeyReceived -= OnAutoActivationServiceOnKeyReceived;
            _autoActivationService.KeyReceiveFailed -= OnAutoActivationServiceOnKeyReceiveFailed;
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        /// <summary>
        /// Detaches the same handlers, since the key has arrived, and shows the key held by the
        /// service.
        /// </summary>
        private void EnterReceivedKey(object sender, EventArgs e)
        {
            _autoActivationService.KeyReceived -= OnAutoActivationServiceOnKeyReceived;
            _autoActivationService.KeyReceiveFailed -= OnAutoActivationServiceOnKeyReceiveFailed;
            _analytics.HandleEvent(new KeyActivationSuccessWindowShowEvent());
            _packSaleUiService.ShowReceivedKey(_autoActivationService.Key);
        }

        private void WaitingForKey(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new KeyActivationLoadingWindowShowEvent());
            _packSaleUiService.ShowWaitingKey();
        }

        /// <summary>
        /// The detector handler is removed first so a later detection cannot restart polling. For
        /// example, a paid one-year offer is not unlimited and goes straight to
        /// SuccessfulPaymentNotDetected; an unlimited purchase with a detected payment and a key
        /// already fetched goes straight to KeyRetrievedSuccessfully.
        /// </summary>
        private void InAppClosed(object sender, EventArgs e)
        {
            _inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent -=
                OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;

            if (IsUnlimitedProduct() && _inAppSuccessfulPaymentDetector.SuccessfulPaymentDetected)
            {
                if (!string.IsNullOrEmpty(_autoActivationService.Key))
                {
                    _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.KeyRetrievedSuccessfully);
                    return;
                }

                // Handlers are attached before polling may be started, so a result produced right
                // after the start still reaches the machine.
                _autoActivationService.KeyReceived += OnAutoActivationServiceOnKeyReceived;
                _autoActivationService.KeyReceiveFailed += OnAutoActivationServiceOnKeyReceiveFailed;

                // Starts polling only if the early detection did not already start it; either way
                // polling is told to stop after 20 seconds.
                if (!_autoActivationService.IsRunning)
                {
                    _autoActivationService.StartTryingToReceiveKey(_paymentInfo.PaymentSessionId);
                    _autoActivationService.StopTryingToReceiveKeyAfter(TimeSpan.FromSeconds(20));
                }
                else
                {
                    _autoActivationService.StopTryingToReceiveKeyAfter(TimeSpan.FromSeconds(20));
                }

                // Shows the waiting view; the outcome later arrives through the two service
                // handlers below.
                _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.KeyAutoActivationShow);
                return;
            }

            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.SuccessfulPaymentNotDetected);
        }

        /// <summary>
        /// A failed or timed-out retrieval becomes the KeyRetrievalFailed trigger.
        /// </summary>
        private void OnAutoActivationServiceOnKeyReceiveFailed()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.KeyRetrievalFailed);
        }

        /// <summary>
        /// The key argument is not used here; EnterReceivedKey reads the key from the service.
        /// </summary>
        private void OnAutoActivationServiceOnKeyReceived(string key)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.KeyRetrievedSuccessfully);
        }

        /// <summary>
        /// The form-source parameter is set before the offer appears, so payments started from this
        /// offer carry it.
        /// </summary>
        private void ShowOffer(object sender, EventArgs e)
        {
            SetAdditionalParameterToPaymentAnalyticsData();

            SendShowOfferEvent(PackType.Mega.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// If the giraffe condition does not apply, the discount offer is skipped by firing
        /// CloseClicked as if the user had closed it.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.Mega.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                HandleClose();
            }
        }

        /// <summary>
        /// Fires the same trigger as the explicit ICloseHandler method, so code-driven and
        /// UI-driven closes behave alike.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.CloseClicked);
        }

        /// <summary>
        /// An installed pack skips the offer and opens the installed-key view with its current
        /// license key; otherwise the offer is shown.
        /// </summary>
        public void Start()
        {
            if (_megaPack.IsInstalled)
                _stateMachine.Fire(
                    MegaPackEverywhereStateMachineTriggerWithAutoActivation.EnterKeyInstalledShow,
                    _megaPack.GetLicense().Key);
            else
                _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.OfferShow);
        }

        public event Action Completed;

        #region IOfferResultHandler

        /// <summary>
        /// Offer button callbacks only fire triggers; the chosen offer travels as the trigger
        /// argument.
        /// </summary>
        void IOfferResultHandler.HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.OfferAlreadyHaveKeyClicked);
        }

        void IOfferResultHandler.HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.OfferPayPalButtonClicked, offer);
        }

        void IOfferResultHandler.HandlePayWithCard(IOffer offer)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.OfferFastSpringButtonClicked, offer);
        }

        #endregion

        #region ICloseHandler

        void ICloseHandler.HandleClose()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.CloseClicked);
        }

        #endregion

        #region IEnterKeyResultHandler

        /// <summary>
        /// Each typed change fires a trigger that the machine routes back to KeyEnterTyping for
        /// validation.
        /// </summary>
        void IEnterKeyResultHandler.HandleKeyChanged(string key)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.EnterKeyTyping, key);
        }

        void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.EnterKeyAccept, key);
        }

        void IEnterKeyResultHandler.HandleGetKeyLink()
        {
            _stateMachine.Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine: on success it activates, records statistics and
        /// closes the window without the success-dialog trigger; on failure nothing happens.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _megaPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        /// <summary>
        /// This wizard has no free-key path, so calling it throws.
        /// </summary>
        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Reports the offer display with a fixed "Mega Pack" label and the form source.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Mega Pack", false, _purchaseFormSource.ToAnalyticsString()));
        }

        /// <summary>
        /// Sends three events for the discount offer: the general show event, the giraffe event
        /// tagged with the wizard id, and the discount sender's event.
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Mega Pack", false, _purchaseFormSource.ToAnalyticsString()));
            _analytics.HandleEvent(new GiraffeGoldPackShowFormEvent(_wizardSessionId));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName, null);
        }

        /// <summary>
        /// Only one-year and unlimited offer types get a dedicated event. For example, an Unlimited
        /// offer clicked from the discount view sends MegaPackPayPalUnlimitedClickEvent, then
        /// ClickPaymentButtonEvent("Giraffe Mega Pack", "PP", "Unlimited", session id, source),
        /// then the pay-selected event with "paypal".
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount,
            Guid paymentSessionId)
        {
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.WebNoSubscriptionYear:
                    _analytics.HandleEvent(new MegaPackPayPalOneYearClickEvent(_wizardSessionId));
                    break;

                case OfferType.Unlimited:
                    _analytics.HandleEvent(new MegaPackPayPalUnlimitedClickEvent(_wizardSessionId));
                    break;
            }

            string packName = fromDiscount
                ? "Giraffe Mega Pack"
                : "Mega Pack";

            _analytics.HandleEvent(new ClickPaymentButtonEvent(
                packName,
                "PP",
                offerAcceptedEventArgs.Offer.Type.ToString(),
                paymentSessionId,
                _purchaseFormSource.ToAnalyticsString())
            );

            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToAnalyticsString());
        }

        /// <summary>
        /// Same shape as the PayPal method, with the Paddle events, the "PD" code and "paddle" as
        /// the system name.
        /// </summary>
        private void SendAnalyticsOnPaddleButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount,
            Guid paymentSessionId)
        {
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.WebNoSubscriptionYear:
                    _analytics.HandleEvent(new MegaPackPaddleOneYearClickEvent(_wizardSessionId));
                    break;

                case OfferType.Unlimited:
                    _analytics.HandleEvent(new MegaPackPaddleUnlimitedClickEvent(_wizardSessionId));
                    break;
            }

            string packName = fromDiscount
                ? "Giraffe Mega Pack"
                : "Mega Pack";

            _analytics.HandleEvent(new ClickPaymentButtonEvent(
                packName,
                "PD",
                offerAcceptedEventArgs.Offer.Type.ToString(),
                paymentSessionId,
                _purchaseFormSource.ToAnalyticsString())
            );

            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paddle", _purchaseFormSource.ToAnalyticsString());
        }

        /// <summary>
        /// Same shape again, with the FastSpring events, the "FS" code and "fastspring"; this is
        /// sent for both in-app and browser FastSpring.
        /// </summary>
        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs, bool fromDiscount,
            Guid paymentSessionId)
        {
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.WebNoSubscriptionYear:
                    _analytics.HandleEvent(new MegaPackFastSpringOneYearClickEvent(_wizardSessionId));
                    break;

                case OfferType.Unlimited:
                    _analytics.HandleEvent(new MegaPackFastSpringUnlimitedClickEvent(_wizardSessionId));
                    break;
            }

            string packName = fromDiscount
                ? "Giraffe Mega Pack"
                : "Mega Pack";

            _analytics.HandleEvent(new ClickPaymentButtonEvent(
                packName,
                "FS",
                offerAcceptedEventArgs.Offer.Type.ToString(),
                paymentSessionId,
                _purchaseFormSource.ToAnalyticsString())
            );

            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring",
                _purchaseFormSource.ToAnalyticsString());
        }

        /// <summary>
        /// Stores the purchase form source under a fixed key in the shared payment parameters
        /// builder, where later payments can pick it up.
        /// </summary>
        private void SetAdditionalParameterToPaymentAnalyticsData()
        {
            _paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from",
                _purchaseFormSource.ToAnalyticsString());
        }
    }
}
