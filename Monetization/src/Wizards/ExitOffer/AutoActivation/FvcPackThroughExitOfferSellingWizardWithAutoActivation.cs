/*
 * Runs one exit-offer sale session by reacting to events from its state machine and firing
 * triggers back into it. Start fires OfferShow only when the pack is not installed. From then on,
 * the UI calls the public Handle methods, which fire triggers, and the machine answers by raising
 * events handled by the private methods below. Each payment-button handler creates the
 * _paymentInfo shared by the later steps, which carries a fresh session id. For unlimited products
 * bought through the FastSpring branch, a detected in-app payment starts key polling under that
 * session id. Closing the in-app window then either shows the received key, waits up to 20 seconds
 * for one, or reports that no payment was seen.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Experiments.Tools;
using Common.Models;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.ExitOfferWithAutoActivation;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using SplitTesting;
using SplitTesting.Tests;


namespace Monetization.Wizards.ExitOffer.AutoActivation
{
    /// <summary>
    /// The wizard serves both as the offer handler and the enter-key handler passed to the UI
    /// service, so every user action returns here before reaching the state machine.
    /// </summary>
    public class FvcPackThroughExitOfferSellingWizardWithAutoActivation : IPackThroughExitOfferSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackThroughExitOfferSellingWizardSpy
    {
        private readonly IPack _sellingPack;
        private readonly IAnalytics _analytics;

        private readonly ILicenseChecker _licenseChecker;
        private readonly IExitOfferSaleStateMachineWithAutoActivation _stateMachine;
        private readonly IExitOfferSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _paddlePaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
        private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;
        private readonly IAutoActivationService _autoActivationService;
        /// <summary>
        /// Replaced on every payment-button click; IsUnlimitedProduct, the payment detector
        /// callback and InAppClosed dereference it, so those paths require a payment handler to
        /// have run first.
        /// </summary>
        private PaymentInfo _paymentInfo;

        /// <summary>
        /// Computed once and reused as the form-source value in every click event and in the extra
        /// payment parameter.
        /// </summary>
        private readonly string _megaPackPurchaseFormSource = MegaPackPurchaseFormSource.FromExit.ToAnalyticsString();

        public event Action Completed;
        public event Action OfferDeclined;
        public event Action OfferAccepted;

        public FvcPackThroughExitOfferSellingWizardWithAutoActivation(IPack sellingPack, IAnalytics analytics, ILicenseChecker licenseChecker, IExitOfferSaleStateMachineWithAutoActivation stateMachine, IExitOfferSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, IPaymentSystem paddlePaymentSystem, ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, IExitOfferEventsFactory exitOfferEventsFactory, IExtendablePaymentParametersBuilder paymentParametersBuilder, IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector, IAutoActivationService autoActivationService)
        {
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

            // Passing this twice registers the wizard as both result handlers; the view models
            // call back into the Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this);
            // Subscriptions are made for the lifetime of the instance; none of these state machine
            // handlers is ever removed.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterReceivedKeyShow += EnterReceivedKey;
            _stateMachine.WaitingForKeyShow += WaitingForKey;
            _stateMachine.InAppClosed += InAppClosed;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambdas re-raise the machine's Completed and OfferDeclined as this wizard's own
            // events, skipping the call when nobody subscribed.
            _stateMachine.Completed += () =>
            {
                if (Completed != null)
                    Completed();
            };
            _stateMachine.OfferDeclined += () =>
            {
                if (OfferDeclined != null)
                    OfferDeclined();
            };

            // These fields are assigned after the subscriptions above, so no handler that reads
            // them may run before the constructor finishes.
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
            _autoActivationService = autoActivationService;
        }

        public ExitOfferSellingStateWithAutoActivation State { get { return _stateMachine.CurrentState; } }
        /// <summary>
        /// The cast throws InvalidCastException if the injected UI service does not also implement
        /// IExitOfferSaleUiServiceSpy.
        /// </summary>
        public IExitOfferSaleUiServiceSpy PackSaleUiService { get { return (IExitOfferSaleUiServiceSpy)_packSaleUiService; } }

        public void HandleClose()
        {
            // The closed event is sent to analytics before the trigger, so it is recorded
            // regardless of how the state machine reacts to CloseClicked.
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelClosedEvent());
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            // The offer rides along with the trigger and comes back as
            // OfferAcceptedEventArgs.Offer in UrlPayPalOpening.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithCard(IOffer offer)
        {
            // The card button only fires the FastSpring trigger; the choice between Paddle and
            // FastSpring is made later, in UrlFastspringOpening.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            // Each key change reaches KeyEnterTyping through the state machine, where it is
            // validated.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key)
        {
            // Reactivation bypasses the state machine: on success the pack is activated,
            // statistics are sent when a sender exists, and the key window closes; on failure
            // nothing changes.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _sellingPack.Activate(key);
                if (_keyActivationStatisticsSender != null)
                    _keyActivationStatisticsSender.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            // The free-key link is not available in this wizard; the call always throws.
            throw new NotSupportedException();
        }

        public void Start()
        {
            // When the pack is already installed Start does nothing: no analytics event and no
            // trigger, so no session begins.
            if (!_sellingPack.IsInstalled)
            {
                _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelOpenedEvent());
                _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.OfferShow);
            }
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // The purchase source is attached to the payment parameters before the offer appears,
            // so any payment started from it carries that source.
            SetAdditionalParameterToPaymentAnalyticsData();
            _packSaleUiService.ShowOffer();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            // Leaving for manual key entry removes the auto-activation handlers so a late key
            // result cannot fire a trigger; removing an absent handler is a no-op.
            _autoActivationService.KeyReceived -= OnAutoActivationServiceOnKeyReceived;
            _autoActivationService.KeyReceiveFailed -= OnAutoActivationServiceOnKeyReceiveFailed;
            _analytics.HandleEvent(new ShowInsertKeyWindowEvent());
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Order: OfferAccepted, new PaymentInfo with a fresh Guid session id, payment, two
            // analytics events, then UrlOpened. This path never subscribes to the in-app payment
            // detector.
            if (OfferAccepted != null)
                OfferAccepted();
            _paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(_paymentInfo);
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPayPalUnlimitedClickEvent());
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Mega Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString(), _paymentInfo.PaymentSessionId, _megaPackPurchaseFormSource));
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (OfferAccepted != null) OfferAccepted();

            _paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            // Paddle is used only when the split test was added and its group is Enabled;
            // otherwise FastSpring. Each branch tags the click event with its own provider code
            // and the same session id.
            if (SplitTests.WasAdded<PaddlePaymentSystemSplitTest>() && SplitTests.GetSplitTestGroupFor<PaddlePaymentSystemSplitTest>() == PaddlePaymentSystemSplitTest.Groups.Enabled)
            {
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Mega Pack", "PD", offerAcceptedEventArgs.Offer.Type.ToString(), _paymentInfo.PaymentSessionId, _megaPackPurchaseFormSource));
                UrlPaddleOpeningInternal(_paymentInfo);
            }
            else
            {
                _analytics.HandleEvent(new ClickPaymentButtonEvent("Exit Offer Mega Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString(), _paymentInfo.PaymentSessionId, _megaPackPurchaseFormSource));
                UrlFastspringOpeningInternal(_paymentInfo);
            }
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.UrlOpened);
        }

        private void UrlPaddleOpeningInternal(PaymentInfo paymentInfo)
        {
            _paddlePaymentSystem.Pay(paymentInfo);
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPaddleUnlimitedClickEvent());
        }

        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo)
        {
            // Only the two unlimited products listen for in-app payment detection; for any other
            // product key polling is never started by a detected payment.
            if (IsUnlimitedProduct())
            {
                _inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent += OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;
            }

            // The in-app FastSpring system is used when the compatibility checker allows it,
            // otherwise the regular FastSpring system; both receive the same PaymentInfo.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelFastSpringUnlimitedClickEvent());
        }

        private bool IsUnlimitedProduct()
        {
            // Reads _paymentInfo.Offer.Product, so it must only run after a payment handler has
            // set _paymentInfo.
            return _paymentInfo.Offer.Product == Products.ProductFvcUnlimited || _paymentInfo.Offer.Product == Products.ProductVideoEditorUnlimited;
        }

        private void OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent()
        {
            // Polling uses the session id of the PaymentInfo sent to the payment system, tying the
            // received key to this purchase.
            _autoActivationService.StartTryingToReceiveKey(_paymentInfo.PaymentSessionId);
        }

        private void EnterReceivedKey(object sender, EventArgs e)
        {
            // The handlers are dropped before showing the key, so further key results do not fire
            // more triggers; the key itself is read from the service.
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

        private void InAppClosed(object sender, EventArgs e)
        {
            // The detector handler is removed first, so a payment detected after the in-app window
            // closes no longer starts polling from here.
            _inAppSuccessfulPaymentDetector.SuccessfulPaymentDetectedEvent -= OnInAppSuccessfulPaymentDetectorOnSuccessfulPaymentDetectedEvent;
            // Example: unlimited product, payment detected, key empty → subscribe, poll up to 20
            // s, show waiting state. A non-unlimited product, or no detected payment, goes
            // straight to SuccessfulPaymentNotDetected.
            if (IsUnlimitedProduct() && _inAppSuccessfulPaymentDetector.SuccessfulPaymentDetected)
            {
                // A key already received while the in-app window was open skips waiting and goes
                // straight to the received-key state.
                if (!String.IsNullOrEmpty(_autoActivationService.Key))
                {
                    _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.KeyRetrievedSuccessfully);
                }
                else
                {
                    // Handlers are attached before the trigger fires, so a key or failure reported
                    // while waiting is turned into a trigger.
                    _autoActivationService.KeyReceived += OnAutoActivationServiceOnKeyReceived;
                    _autoActivationService.KeyReceiveFailed += OnAutoActivationServiceOnKeyReceiveFailed;

                    // If the detector already started polling, only the 20-second stop is set;
                    // otherwise polling starts here with the same session id and the same limit.
                    if (!_autoActivationService.IsRunning)
                    {
                        _autoActivationService.StartTryingToReceiveKey(_paymentInfo.PaymentSessionId);
                        _autoActivationService.StopTryingToReceiveKeyAfter(TimeSpan.FromSeconds(20));
                    }
                    else
                    {
                        _autoActivationService.StopTryingToReceiveKeyAfter(TimeSpan.FromSeconds(20));
                    }

                    _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.KeyAutoActivationShow);
                }
            }
            else
            {
                _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.SuccessfulPaymentNotDetected);
            }
        }

        private void OnAutoActivationServiceOnKeyReceiveFailed()
        {
            // A failed key retrieval maps to KeyRetrievalFailed; the state machine decides which
            // screen follows.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.KeyRetrievalFailed);
        }

        private void OnAutoActivationServiceOnKeyReceived(string key)
        {
            // The received key is not passed on; EnterReceivedKey later reads it from
            // _autoActivationService.Key.
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.KeyRetrievedSuccessfully);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // The same validation result goes to the reactivation service and to the UI, so the
            // reactivate link and the field state both reflect the latest keystroke.
            var result = _licenseChecker.CheckKey(e.Key, true);
            _reactivateKeyService.HandleKeyValidationResult(result);
            _packSaleUiService.ApplyKeyValidationResult(result);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // Order: activate the pack, send statistics if a sender exists, move the machine to
            // the success dialog, then close the key window.
            _sellingPack.Activate(e.Key);
            if (_keyActivationStatisticsSender != null) 
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);
            _stateMachine.Fire(ExitOfferStateMachineTriggerWithAutoActivation.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void SetAdditionalParameterToPaymentAnalyticsData()
        {
            // Adds the purchase source under the payment parameter key used by this wizard; called
            // each time the offer is shown.
            _paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from", _megaPackPurchaseFormSource);
        }
    }
}
