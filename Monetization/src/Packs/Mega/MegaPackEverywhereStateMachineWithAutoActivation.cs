/*
 * Sells the Mega Pack through a Stateless state machine: the host fires triggers, and each state's
 * entry raises an event for the view that shows it. Closing the first offer opens a discount
 * offer, and either offer can start a PayPal or an in-program FastSpring checkout. After
 * FastSpring the host reports a received key, a wait, or no payment, falling back to the enter-key
 * view. An installed pack skips the offers and starts in its own key view. The opening events
 * carry a flag saying whether the discount offer started them, and events not declared here come
 * from the SaleStateMachine base.
 */
using System;
using Common.Services;
using Monetization.Payments;
using Stateless;
using State = Monetization.Packs.Mega.MegaPackEverywhereSellingStateWithAutoActivation;
using Trigger = Monetization.Packs.Mega.MegaPackEverywhereStateMachineTriggerWithAutoActivation;

namespace Monetization.Packs.Mega
{
    public enum MegaPackEverywhereSellingStateWithAutoActivation
    {
        Initial,
        Offer,
        /// <summary>
        /// Entered by closing Offer; closing DiscountOffer in turn ends the sale.
        /// </summary>
        DiscountOffer,
        UrlPayPalOpening,
        UrlFastspringOpening,
        InAppClosed,
        WaitingForKey,
        ReceivedKey,
        EnterKey,
        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }

    public enum MegaPackEverywhereStateMachineTriggerWithAutoActivation
    {
        OfferShow,
        EnterKeyInstalledShow,
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        OfferAlreadyHaveKeyClicked,
        UrlOpened,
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

    public interface IMegaPackEverywhereStateMachineWithAutoActivation
    {
        MegaPackEverywhereSellingStateWithAutoActivation CurrentState { get; }

        event EventHandler OfferShow;
        event EventHandler DiscountOfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler EnterReceivedKeyShow;
        event EventHandler WaitingForKeyShow;
        event EventHandler InAppClosed;
        /// <summary>
        /// The bool is true when the checkout was started from DiscountOffer and false when it was
        /// started from Offer.
        /// </summary>
        event Action<OfferAcceptedEventArgs, bool> UrlPayPalOpening;
        event Action<OfferAcceptedEventArgs, bool> UrlFastspringOpening;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;

        void Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation trigger);
        void Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation trigger, IOffer offer);
        void Fire(MegaPackEverywhereStateMachineTriggerWithAutoActivation trigger, string key);
    }

    /// <summary>
    /// The Mega Pack sale: as the exit offer with auto-activation, but closing the offer leads to
    /// the discount offer, a payment opened from there says so, and an installed pack opens on its
    /// key.
    /// </summary>
    public class MegaPackEverywhereStateMachineWithAutoActivation : SaleStateMachine<State, Trigger>, IMegaPackEverywhereStateMachineWithAutoActivation
    {
        public event EventHandler DiscountOfferShow;
        public event EventHandler EnterReceivedKeyShow;
        public event EventHandler WaitingForKeyShow;
        public event EventHandler InAppClosed;
        public event Action<OfferAcceptedEventArgs, bool> UrlPayPalOpening;
        public event Action<OfferAcceptedEventArgs, bool> UrlFastspringOpening;

        public MegaPackEverywhereStateMachineWithAutoActivation(IExecutor executor) : base(executor, State.Initial)
        {
            // The installed pack's key travels with EnterKeyInstalledShow, which the installed
            // view's entry action reads from the trigger.
            Machine.Configure(State.Initial)
                .Permit(Trigger.OfferShow, State.Offer)
                .Permit(Trigger.EnterKeyInstalledShow, State.EnterKeyInstalled);

            // This view shares the key views' exits: get-key leads to the first offer, and a close
            // ends the sale.
            ConfigureKeyEntry(State.EnterKeyInstalled, Trigger.EnterKeyTyping, Trigger.EnterKeyAccept, Trigger.SuccessDialogShow, State.SuccessDialog,
                              Trigger.EnterKeyGetKey, State.Offer, Trigger.CloseClicked, State.Completed)
                .OnEntryFrom(KeyTrigger(Trigger.EnterKeyInstalledShow), RaiseEnterKeyInstalled);

            Machine.Configure(State.Offer)
                .OnEntry(RaiseOfferShow)
                .Permit(Trigger.OfferPayPalButtonClicked, State.UrlPayPalOpening)
                .Permit(Trigger.OfferFastSpringButtonClicked, State.UrlFastspringOpening)
                .Permit(Trigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(Trigger.CloseClicked, State.DiscountOffer);

            // The discount offer permits the same buttons as Offer, so PayPal, FastSpring and the
            // have-a-key view are reached the same way; only its close differs, ending the sale.
            Machine.Configure(State.DiscountOffer)
                .OnEntry(() => Raise(DiscountOfferShow))
                .Permit(Trigger.OfferPayPalButtonClicked, State.UrlPayPalOpening)
                .Permit(Trigger.OfferFastSpringButtonClicked, State.UrlFastspringOpening)
                .Permit(Trigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(Trigger.CloseClicked, State.Completed);

            // The handler receives both the offer and the transition, whose Source tells
            // RaiseOpening which offer the button was on.
            Machine.Configure(State.UrlPayPalOpening)
                .OnEntryFrom(OfferTrigger(Trigger.OfferPayPalButtonClicked), (offer, transition) => RaiseOpening(UrlPayPalOpening, offer, transition))
                .Permit(Trigger.UrlOpened, State.EnterKey);

            // FastSpring's UrlOpened leads to InAppClosed, the only route to a key found after
            // payment.
            Machine.Configure(State.UrlFastspringOpening)
                .OnEntryFrom(OfferTrigger(Trigger.OfferFastSpringButtonClicked), (offer, transition) => RaiseOpening(UrlFastspringOpening, offer, transition))
                .Permit(Trigger.UrlOpened, State.InAppClosed);

            // After the checkout closes the host picks one of three exits;
            // KeyRetrievedSuccessfully goes straight to ReceivedKey, skipping the waiting view.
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

            ConfigureKeyEntry(State.ReceivedKey, Trigger.EnterKeyTyping, Trigger.EnterKeyAccept, Trigger.SuccessDialogShow, State.SuccessDialog,
                              Trigger.EnterKeyGetKey, State.Offer, Trigger.CloseClicked, State.Completed)
                .OnEntry(() => Raise(EnterReceivedKeyShow));

            // A key typed or accepted on the waiting view arrives here with its trigger and is
            // passed on as EnterKeyTyping or EnterKeyAccept; other entries raise only
            // EnterKeyShow.
            ConfigureKeyEntry(State.EnterKey, Trigger.EnterKeyTyping, Trigger.EnterKeyAccept, Trigger.SuccessDialogShow, State.SuccessDialog,
                              Trigger.EnterKeyGetKey, State.Offer, Trigger.CloseClicked, State.Completed)
                .OnEntry(RaiseEnterKeyShow)
                .OnEntryFrom(KeyTrigger(Trigger.EnterKeyTyping), RaiseEnterKeyTyping)
                .OnEntryFrom(KeyTrigger(Trigger.EnterKeyAccept), RaiseEnterKeyAccept);

            Machine.Configure(State.SuccessDialog)
                .OnEntry(RaiseSuccessDialog)
                .Permit(Trigger.CloseClicked, State.Completed);

            // No decline event is raised here: every way into Completed raises Completed alone.
            Machine.Configure(State.Completed)
                .OnEntry(RaiseCompleted);
        }

        private void RaiseOpening(Action<OfferAcceptedEventArgs, bool> handler, IOffer offer, StateMachine<State, Trigger>.Transition transition)
        {
            // With no subscriber nothing is raised. Otherwise, a FastSpring click after closing
            // Offer arrives from DiscountOffer, so subscribers get the offer with true, while a
            // click on Offer itself gives false.
            if (handler != null)
                Raise(() => handler(new OfferAcceptedEventArgs(offer), transition.Source == State.DiscountOffer));
        }
    }
}
