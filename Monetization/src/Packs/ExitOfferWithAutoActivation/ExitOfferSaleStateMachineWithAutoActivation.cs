/*
 * Runs the exit offer with automatic key delivery as a Stateless state machine: the host fires
 * triggers and each state's entry raises an event for its view. PayPal still leads straight to the
 * key view once the link opens, but the FastSpring checkout goes to InAppClosed. There the host
 * reports whether a key arrived, whether to show a waiting view, or that no payment was seen. A
 * received key gets its own key view, and each failure or manual step falls back to the enter-key
 * view. Events and Fire overloads not declared here come from the SaleStateMachine base.
 */
using System;
using Common.Services;
using Monetization.Payments;
using State = Monetization.Packs.ExitOfferWithAutoActivation.ExitOfferSellingStateWithAutoActivation;
using Trigger = Monetization.Packs.ExitOfferWithAutoActivation.ExitOfferStateMachineTriggerWithAutoActivation;

namespace Monetization.Packs.ExitOfferWithAutoActivation
{
    public enum ExitOfferSellingStateWithAutoActivation
    {
        Initial,
        Offer,
        UrlPayPalOpening,
        UrlFastspringOpening,
        /// <summary>
        /// Reached after the in-program FastSpring checkout closes; WaitingForKey, ReceivedKey and
        /// EnterKey are the outcomes the host picks from here.
        /// </summary>
        InAppClosed,
        WaitingForKey,
        ReceivedKey,
        EnterKey,
        SuccessDialog,
        Completed
    }

    public enum ExitOfferStateMachineTriggerWithAutoActivation
    {
        OfferShow,
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        OfferAlreadyHaveKeyClicked,
        UrlOpened,
        /// <summary>
        /// These four triggers are the host's answers after the checkout closes, and they are
        /// permitted only in InAppClosed or WaitingForKey.
        /// </summary>
        KeyRetrievedSuccessfully,
        KeyAutoActivationShow,
        KeyRetrievalFailed,
        SuccessfulPaymentNotDetected,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyGetKey,
        SuccessDialogShow,
        CloseClicked
    }

    public interface IExitOfferSaleStateMachineWithAutoActivation
    {
        ExitOfferSellingStateWithAutoActivation CurrentState { get; }

        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler InAppClosed;
        event EventHandler WaitingForKeyShow;
        event EventHandler EnterReceivedKeyShow;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;
        event Action OfferDeclined;

        void Fire(ExitOfferStateMachineTriggerWithAutoActivation trigger);
        void Fire(ExitOfferStateMachineTriggerWithAutoActivation trigger, IOffer offer);
        void Fire(ExitOfferStateMachineTriggerWithAutoActivation trigger, string key);
    }

    /// <summary>
    /// The exit offer, where the card checkout runs in the program: once it closes, the key of a
    /// detected payment is waited for and shown, and the enter-key view is the fallback. The
    /// received key is accepted like a typed one.
    /// </summary>
    public class ExitOfferSaleStateMachineWithAutoActivation : SaleStateMachine<State, Trigger>, IExitOfferSaleStateMachineWithAutoActivation
    {
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler InAppClosed;
        public event EventHandler WaitingForKeyShow;
        public event EventHandler EnterReceivedKeyShow;
        public event Action OfferDeclined;

        /// <summary>
        /// Begins in Initial; OfferShow is the one way out of it configured here.
        /// </summary>
        public ExitOfferSaleStateMachineWithAutoActivation(IExecutor executor) : base(executor, State.Initial)
        {
            Machine.Configure(State.Initial)
                .Permit(Trigger.OfferShow, State.Offer);

            Machine.Configure(State.Offer)
                .OnEntry(RaiseOfferShow)
                .Permit(Trigger.OfferPayPalButtonClicked, State.UrlPayPalOpening)
                .Permit(Trigger.OfferFastSpringButtonClicked, State.UrlFastspringOpening)
                .Permit(Trigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(Trigger.CloseClicked, State.Completed);

            Machine.Configure(State.UrlPayPalOpening)
                .OnEntryFrom(OfferTrigger(Trigger.OfferPayPalButtonClicked), offer => Raise(UrlPayPalOpening, offer))
                .Permit(Trigger.UrlOpened, State.EnterKey);

            // FastSpring's UrlOpened goes to InAppClosed rather than the key view, so only this
            // path can reach WaitingForKey or ReceivedKey.
            Machine.Configure(State.UrlFastspringOpening)
                .OnEntryFrom(OfferTrigger(Trigger.OfferFastSpringButtonClicked), offer => Raise(UrlFastspringOpening, offer))
                .Permit(Trigger.UrlOpened, State.InAppClosed);

            // A key already found skips the waiting view: KeyRetrievedSuccessfully goes straight
            // to ReceivedKey, while KeyAutoActivationShow first shows WaitingForKey.
            Machine.Configure(State.InAppClosed)
                .OnEntry(() => Raise(InAppClosed))
                .Permit(Trigger.KeyRetrievedSuccessfully, State.ReceivedKey)
                .Permit(Trigger.KeyAutoActivationShow, State.WaitingForKey)
                .Permit(Trigger.SuccessfulPaymentNotDetected, State.EnterKey);

            // Leaving the wait by hand leads to the enter-key view, where a typed key is checked and
            // an accepted one is activated.
            Machine.Configure(State.WaitingForKey)
                .OnEntry(() => Raise(WaitingForKeyShow))
                .Permit(Trigger.KeyRetrievedSuccessfully, State.ReceivedKey)
                .Permit(Trigger.KeyRetrievalFailed, State.EnterKey)
                .Permit(Trigger.EnterKeyTyping, State.EnterKey)
                .Permit(Trigger.EnterKeyAccept, State.EnterKey)
                .Permit(Trigger.EnterKeyGetKey, State.EnterKey)
                .Permit(Trigger.CloseClicked, State.EnterKey);

            // The received key's view gets the same exits as the typed-key view, so its get-key
            // goes back to Offer and its close ends the sale without OfferDeclined, since that
            // close does not start from Offer.
            ConfigureKeyEntry(State.ReceivedKey, Trigger.EnterKeyTyping, Trigger.EnterKeyAccept, Trigger.SuccessDialogShow, State.SuccessDialog,
                              Trigger.EnterKeyGetKey, State.Offer, Trigger.CloseClicked, State.Completed)
                .OnEntry(() => Raise(EnterReceivedKeyShow));

            // Typing or accepting on the waiting view moves here with the key, and these entry
            // actions pass that key on as EnterKeyTyping or EnterKeyAccept. Entries by any other
            // trigger, such as KeyRetrievalFailed, raise only EnterKeyShow.
            ConfigureKeyEntry(State.EnterKey, Trigger.EnterKeyTyping, Trigger.EnterKeyAccept, Trigger.SuccessDialogShow, State.SuccessDialog,
                              Trigger.EnterKeyGetKey, State.Offer, Trigger.CloseClicked, State.Completed)
                .OnEntry(RaiseEnterKeyShow)
                .OnEntryFrom(KeyTrigger(Trigger.EnterKeyTyping), RaiseEnterKeyTyping)
                .OnEntryFrom(KeyTrigger(Trigger.EnterKeyAccept), RaiseEnterKeyAccept);

            Machine.Configure(State.SuccessDialog)
                .OnEntry(RaiseSuccessDialog)
                .Permit(Trigger.CloseClicked, State.Completed);

            // Declining is counted only for a close fired while the offer is shown; closes from
            // ReceivedKey, EnterKey or SuccessDialog raise Completed alone.
            Machine.Configure(State.Completed)
                .OnEntry(transition =>
                {
                    if (transition.Source == State.Offer)
                        Raise(OfferDeclined);
                    RaiseCompleted();
                });
        }
    }
}
