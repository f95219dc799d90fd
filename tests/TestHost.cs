/*
 * Plays every host service the payment and key-activation wizards call: analytics, navigation,
 * dialogs, licensing, key checks, payment systems and key receipt. It records each call as a line
 * in one shared Log, so a test can assert the exact order of steps. Test code drives the
 * asynchronous side through DetectPayment, ReceiveKey and FailToReceiveKey, which set state and
 * raise the matching events. The Action hooks let a test act in the middle of a payment or a key
 * check.
 */
using System;
using System.Collections.Generic;
using Analytics;
using Common.DravotoDialogs;
using Common.Features;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Tests
{
    /// <summary>
    /// The host program's side of the wizards, writing what each part is asked to do into one log.
    /// Only ValidKey passes the licence check.
    /// </summary>
    public class TestHost : IAnalytics, INavigator, INotifyDialogShower, IExecutor, IPack, ILicenseChecker, IReactivateKeyService,
                            IKeyActivationStatisticsSender, IExitOfferEventsFactory, IKeyValidationTextProvider, ICompatibilityChecker,
                            IExtendablePaymentParametersBuilder, IInAppSuccessfulPaymentDetector, IAutoActivationService,
                            IBusinessFeature, IOfferAnalyticsSender, IDiscountOfferAnalyticsSender
    {
        public const string ValidKey = "VALID-KEY";

        /// <summary>
        /// Shared by the host and every TestPaymentSystem it hands out, so a payment and the steps
        /// around it appear in one ordered sequence.
        /// </summary>
        public readonly List<string> Log = new List<string>();
        public readonly List<IEvent> Events = new List<IEvent>();
        public readonly List<PaymentInfo> Payments = new List<PaymentInfo>();

        public bool IsInstalled { get; set; }
        public bool Compatible { get; set; }
        public bool ReactivationAgrees { get; set; }
        public bool SuccessfulPaymentDetected { get; set; }
        public string Key { get; set; }
        public bool IsRunning { get; set; }
        /// <summary>
        /// Invoked at the end of Pay, after the payment is recorded and logged, so a test can raise
        /// events as if the checkout answered during payment.
        /// </summary>
        public Action DuringPayment { get; set; }
        public Action DuringKeyCheck { get; set; }
        public bool GiraffeApplicable { get; set; }

        public event Action SuccessfulPaymentDetectedEvent;
        public event Action<string> KeyReceived;
        public event Action KeyReceiveFailed;

        /// <summary>
        /// Creates a new wrapper on each call; all of them write to this host's Payments and Log,
        /// tagged with the given name.
        /// </summary>
        public IPaymentSystem PaymentSystem(string name)
        {
            return new TestPaymentSystem(this, name);
        }

        public void HandleEvent(IEvent analyticsEvent)
        {
            Events.Add(analyticsEvent);
            // NamedEvent logs its own name; any other event falls back to its runtime type name.
            Log.Add("event " + ((analyticsEvent as NamedEvent)?.Name ?? analyticsEvent.GetType().Name));
        }

        public void Show(object viewModel) => Log.Add("show " + viewModel.GetType().Name);
        public void Close(object viewModel) => Log.Add("close " + viewModel.GetType().Name);
        public void ShowSuccessDialog() => Log.Add("success dialog");
        /// <summary>
        /// Runs the action at once on the calling thread, so work the code schedules through the
        /// executor finishes before Execute returns.
        /// </summary>
        public void Execute(Action action) => action();
        public void Activate(string key) => Log.Add("activate " + key);
        public License GetLicense() => new License("INSTALLED-KEY");
        public KeyValidationResult CheckKey(string key, bool checkOnline)
        {
            // Runs before the result is built, which lets a test change host state while a key is
            // being checked.
            DuringKeyCheck?.Invoke();
            // The check is an exact, case-sensitive string comparison, and checkOnline has no
            // effect here.
            return new KeyValidationResult(key, key == ValidKey);
        }

        public bool IsApplicable() => GiraffeApplicable;
        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source) => Log.Add("selected " + paymentSystem + " " + source);
        public void SendShowDiscountOfferEvent(string packName, string source) => Log.Add("discount shown " + packName);
        public void HandleKeyValidationResult(KeyValidationResult keyValidationResult) => Log.Add("checked " + keyValidationResult.Key);
        public bool TryReactivateKey(string key) => ReactivationAgrees;
        public void SendKeyActivation(string key) => Log.Add("statistics " + key);
        public IEvent CreateKingLevelOpenedEvent() => new NamedEvent("opened");
        public IEvent CreateKingLevelClosedEvent() => new NamedEvent("closed");
        public IEvent CreateKingLevelPayPalUnlimitedClickEvent() => new NamedEvent("paypal click");
        public IEvent CreateKingLevelFastSpringUnlimitedClickEvent() => new NamedEvent("fastspring click");
        public IEvent CreateKingLevelPaddleUnlimitedClickEvent() => new NamedEvent("paddle click");
        public string GetText(KeyValidationResult keyValidationResult) => keyValidationResult.IsValid ? "valid" : "invalid";
        public bool IsCompatible() => Compatible;
        public void SetAdditionalParameter(string name, string value) => Log.Add("parameter " + name + "=" + value);
        /// <summary>
        /// The session id is compared with the last recorded payment, so at least one payment must
        /// come first; with none, the index -1 throws ArgumentOutOfRangeException.
        /// </summary>
        public void StartTryingToReceiveKey(Guid paymentSessionId) => Log.Add("receive key of " + (paymentSessionId == Payments[Payments.Count - 1].PaymentSessionId ? "payment" : "other"));
        public void StopTryingToReceiveKeyAfter(TimeSpan timeout) => Log.Add("stop receiving after " + timeout.TotalSeconds);

        /// <summary>
        /// Paid, as only test code may set it: the in-app checkout reports a successful payment.
        /// </summary>
        public void DetectPayment()
        {
            // The flag is set before the event fires, so handlers that read
            // SuccessfulPaymentDetected already see true.
            SuccessfulPaymentDetected = true;
            SuccessfulPaymentDetectedEvent?.Invoke();
        }

        public void ReceiveKey(string key)
        {
            // Key is stored before KeyReceived fires, so a handler can read it from the host as
            // well as from the argument.
            Key = key;
            KeyReceived?.Invoke(key);
        }

        public void FailToReceiveKey() => KeyReceiveFailed?.Invoke();

        private class TestPaymentSystem : IPaymentSystem
        {
            private readonly TestHost _host;
            private readonly string _name;

            public TestPaymentSystem(TestHost host, string name)
            {
                _host = host;
                _name = name;
            }

            public void Pay(PaymentInfo paymentInfo)
            {
                _host.Payments.Add(paymentInfo);
                _host.Log.Add("pay " + _name + " " + paymentInfo.Offer.Product);
                _host.DuringPayment?.Invoke();
            }
        }
    }

    /// <summary>
    /// Stands in for the host's real events so that HandleEvent can log a readable name, such as
    /// "opened" for the KingLevel opened event.
    /// </summary>
    public class NamedEvent : IEvent
    {
        public string Name { get; }

        public NamedEvent(string name)
        {
            Name = name;
        }
    }
}
