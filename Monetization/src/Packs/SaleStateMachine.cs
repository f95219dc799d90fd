/*
 * Wraps a Stateless state machine in queued firing mode for the sale wizards. Callers fire plain,
 * offer-carrying or key-carrying triggers through Fire. Subclasses configure states on Machine,
 * using OfferTrigger and KeyTrigger for the typed form of a trigger and ConfigureKeyEntry for the
 * shared enter-key state. State actions report progress through the Raise helpers, which hand each
 * subscribed event to the executor instead of calling it. The two trigger caches let configuration
 * and firing share one typed trigger, so Stateless sets each trigger's parameter type once.
 */
using System;
using System.Collections.Generic;
using Common.Services;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// The part every sale wizard's state machine shares. A trigger fired while a transition runs,
    /// from an event handler say, is queued and fired once that transition has ended. Events reach
    /// their handlers through the executor.
    /// </summary>
    public abstract class SaleStateMachine<TState, TTrigger>
    {
        private readonly IExecutor _executor;
        /// <summary>
        /// Stateless accepts one SetTriggerParameters call per trigger, so the typed trigger is
        /// stored here and reused by both configuration and Fire. A trigger stored in this map
        /// cannot also be given a string parameter in _keyTriggers.
        /// </summary>
        private readonly Dictionary<TTrigger, StateMachine<TState, TTrigger>.TriggerWithParameters<IOffer>> _offerTriggers =
            new Dictionary<TTrigger, StateMachine<TState, TTrigger>.TriggerWithParameters<IOffer>>();
        private readonly Dictionary<TTrigger, StateMachine<TState, TTrigger>.TriggerWithParameters<string>> _keyTriggers =
            new Dictionary<TTrigger, StateMachine<TState, TTrigger>.TriggerWithParameters<string>>();

        /// <summary>
        /// Protected so subclasses configure states directly, while outside callers go through the
        /// Fire overloads.
        /// </summary>
        protected readonly StateMachine<TState, TTrigger> Machine;

        public event EventHandler OfferShow;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event Action Completed;

        protected SaleStateMachine(IExecutor executor, TState initialState)
        {
            _executor = executor;
            Machine = new StateMachine<TState, TTrigger>(initialState, FiringMode.Queued);
        }

        public TState CurrentState
        {
            get { return Machine.State; }
        }

        public void Fire(TTrigger trigger)
        {
            Machine.Fire(trigger);
        }

        public void Fire(TTrigger trigger, IOffer offer)
        {
            // Looks up the IOffer-typed form of the trigger, registering it on first use, so
            // Stateless passes the offer to the configured actions and guards.
            Machine.Fire(OfferTrigger(trigger), offer);
        }

        public void Fire(TTrigger trigger, string key)
        {
            Machine.Fire(KeyTrigger(trigger), key);
        }

        protected StateMachine<TState, TTrigger>.TriggerWithParameters<IOffer> OfferTrigger(TTrigger trigger)
        {
            // Checking first keeps the second and later calls for the same trigger from
            // registering its parameters again.
            if (!_offerTriggers.ContainsKey(trigger))
                _offerTriggers[trigger] = Machine.SetTriggerParameters<IOffer>(trigger);
            return _offerTriggers[trigger];
        }

        protected StateMachine<TState, TTrigger>.TriggerWithParameters<string> KeyTrigger(TTrigger trigger)
        {
            if (!_keyTriggers.ContainsKey(trigger))
                _keyTriggers[trigger] = Machine.SetTriggerParameters<string>(trigger);
            return _keyTriggers[trigger];
        }

        /// <summary>
        /// The enter-key view: each typed key is raised, the wizard fires the success trigger once
        /// a key is accepted, the get-key link goes back to the offer and closing completes.
        /// </summary>
        protected StateMachine<TState, TTrigger>.StateConfiguration ConfigureKeyEntry(TState state, TTrigger typing, TTrigger accept,
            TTrigger successDialogShow, TState successDialog, TTrigger getKey, TState offer, TTrigger close, TState completed)
        {
            // Returns the configuration so a subclass can add the state's entry actions and
            // further permits.
            return Machine.Configure(state)
                .InternalTransition(KeyTrigger(typing), (key, transition) => Raise(EnterKeyTyping, key))
                .InternalTransition(KeyTrigger(accept), (key, transition) => Raise(EnterKeyAccept, key))
                .Permit(successDialogShow, successDialog)
                .Permit(getKey, offer)
                .Permit(close, completed);
        }

        protected void RaiseOfferShow()
        {
            Raise(OfferShow);
        }

        protected void RaiseEnterKeyShow()
        {
            Raise(EnterKeyShow);
        }

        protected void RaiseSuccessDialog()
        {
            Raise(SuccessDialog);
        }

        protected void RaiseEnterKeyTyping(string key)
        {
            Raise(EnterKeyTyping, key);
        }

        protected void RaiseEnterKeyAccept(string key)
        {
            Raise(EnterKeyAccept, key);
        }

        protected void RaiseEnterKeyInstalled(string key)
        {
            Raise(EnterKeyInstalled, key);
        }

        protected void RaiseCompleted()
        {
            Raise(Completed);
        }

        protected void Raise(EventHandler handler)
        {
            // The delegate is taken when Raise is called, so a handler subscribed after that but
            // before the executor runs is not invoked. With no subscribers, nothing is passed to
            // the executor.
            if (handler != null)
                _executor.Execute(() => handler(this, EventArgs.Empty));
        }

        protected void Raise(Action handler)
        {
            if (handler != null)
                _executor.Execute(handler);
        }

        protected void Raise(EventHandler<KeyChangedEventArgs> handler, string key)
        {
            if (handler != null)
                _executor.Execute(() => handler(this, new KeyChangedEventArgs(key)));
        }

        /// <summary>
        /// Raises offer-accepted events that subclasses declare, since this class declares none of
        /// that type.
        /// </summary>
        protected void Raise(EventHandler<OfferAcceptedEventArgs> handler, IOffer offer)
        {
            if (handler != null)
                _executor.Execute(() => handler(this, new OfferAcceptedEventArgs(offer)));
        }
    }
}
