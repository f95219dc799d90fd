/*
 * Drives the exit offer as a Stateless state machine built in the constructor: the host fires
 * triggers, and each state's entry raises an event its view model listens to. From the offer the
 * user picks PayPal or FastSpring, whose opening state hands the chosen offer to subscribers, and
 * once the link is opened both lead to the key view. The key view can go to the success dialog,
 * back to the offer or to the end. The events and Fire overloads not declared here are supplied by
 * the SaleStateMachine base.
 */
using System;
using Common.Services;
using Monetization.Payments;
using State = Monetization.Packs.Downloader.ExitOfferSellingState;
using Trigger = Monetization.Packs.Downloader.ExitOfferStateMachineTrigger;

namespace Monetization.Packs.Downloader
{
    public enum ExitOfferSellingState
    {
        Initial,
        Offer,
        UrlPayPalOpening,
        UrlFastspringOpening,
        EnterKey,
        SuccessDialog,
        Completed
    }

    public enum ExitOfferStateMachineTrigger
    {
        OfferShow,
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        OfferAlreadyHaveKeyClicked,
        UrlOpened,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyGetKey,
        SuccessDialogShow,
        CloseClicked
    }

    public interface IExitOfferSaleStateMachine
    {
        ExitOfferSellingState CurrentState { get; }

        event EventHandler OfferShow;
        event EventHandler EnterKeyShow;
        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        event EventHandler SuccessDialog;
        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        event Action Completed;
        event Action OfferDeclined;

        void Fire(ExitOfferStateMachineTrigger trigger);
        void Fire(ExitOfferStateMachineTrigger trigger, IOffer offer);
        void Fire(ExitOfferStateMachineTrigger trigger, string key);
    }

    /// <summary>
    /// The exit offer: offer, then the opened checkout, then the enter-key view and the success
    /// dialog. Closing the offer declines it.
    /// </summary>
    public class ExitOfferSaleStateMachine : SaleStateMachine<State, Trigger>, IExitOfferSaleStateMachine
    {
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event Action OfferDeclined;

        /// <summary>
        /// Starts in Initial, whose only configured trigger is OfferShow.
        /// </summary>
        public ExitOfferSaleStateMachine(IExecutor executor) : base(executor, State.Initial)
        {
            Machine.Configure(State.Initial)
                .Permit(Trigger.OfferShow, State.Offer);

            Machine.Configure(State.Offer)
                .OnEntry(RaiseOfferShow)
                .Permit(Trigger.OfferPayPalButtonClicked, State.UrlPayPalOpening)
                .Permit(Trigger.OfferFastSpringButtonClicked, State.UrlFastspringOpening)
                .Permit(Trigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(Trigger.CloseClicked, State.Completed);

            // The entry action runs for this button trigger and receives the offer fired with it,
            // which subscribers get inside OfferAcceptedEventArgs.
            Machine.Configure(State.UrlPayPalOpening)
                .OnEntryFrom(OfferTrigger(Trigger.OfferPayPalButtonClicked), offer => Raise(UrlPayPalOpening, offer))
                .Permit(Trigger.UrlOpened, State.EnterKey);

            Machine.Configure(State.UrlFastspringOpening)
                .OnEntryFrom(OfferTrigger(Trigger.OfferFastSpringButtonClicked), offer => Raise(UrlFastspringOpening, offer))
                .Permit(Trigger.UrlOpened, State.EnterKey);

            // The key view's get-key trigger leads back to Offer, which raises OfferShow again on
            // entry.
            ConfigureKeyEntry(State.EnterKey, Trigger.EnterKeyTyping, Trigger.EnterKeyAccept, Trigger.SuccessDialogShow, State.SuccessDialog,
                              Trigger.EnterKeyGetKey, State.Offer, Trigger.CloseClicked, State.Completed)
                .OnEntry(RaiseEnterKeyShow);

            Machine.Configure(State.SuccessDialog)
                .OnEntry(RaiseSuccessDialog)
                .Permit(Trigger.CloseClicked, State.Completed);

            Machine.Configure(State.Completed)
                .OnEntry(transition =>
                {
                    // Only a close straight from the offer counts as declining; a close from the
                    // key view or the success dialog reaches Completed without OfferDeclined, and
                    // Completed is raised in every case.
                    if (transition.Source == State.Offer)
                        Raise(OfferDeclined);
                    RaiseCompleted();
                });
        }
    }
}
