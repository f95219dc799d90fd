/*
 * Analytics event types for the purchase wizards: each class is a payload handed to
 * IAnalytics.HandleEvent, and the class itself names what happened, so several carry no data or
 * only a session. Payment-button and offer events carry strings about the pack and payment system.
 * Window events carry nothing. The wizard form and click events share one session Guid through the
 * WizardSessionEvent base. Every property is set once in a constructor and has no setter.
 */
using System;

namespace Analytics.Events.FVC
{
    /// <summary>
    /// A pay button was clicked. The short form carries the pack, payment system and offer type;
    /// the long form also the payment session and the form the purchase started from.
    /// </summary>
    public class ClickPaymentButtonEvent : IEvent
    {
        public string Pack { get; }
        public string PaymentSystem { get; }
        public string OfferType { get; }
        public Guid PaymentSessionId { get; }
        public string Source { get; }

        /// <summary>
        /// Assigns neither PaymentSessionId nor Source, so they keep their defaults: Guid.Empty and
        /// null.
        /// </summary>
        public ClickPaymentButtonEvent(string pack, string paymentSystem, string offerType)
        {
            Pack = pack;
            PaymentSystem = paymentSystem;
            OfferType = offerType;
        }

        /// <summary>
        /// Chains to the short form for the first three values, then adds the session and source; a
        /// Guid.Empty passed here looks the same as the short form's default.
        /// </summary>
        public ClickPaymentButtonEvent(string pack, string paymentSystem, string offerType, Guid paymentSessionId, string source)
            : this(pack, paymentSystem, offerType)
        {
            PaymentSessionId = paymentSessionId;
            Source = source;
        }
    }

    public class StripeShoppingCartShowEvent : IEvent
    {
        public string Product { get; }

        public StripeShoppingCartShowEvent(string product)
        {
            Product = product;
        }
    }

    public class ShowPackOfferEvent : IEvent
    {
        public string Pack { get; }
        public bool IsTrial { get; }
        public string Source { get; }

        public ShowPackOfferEvent(string pack, bool isTrial, string source)
        {
            Pack = pack;
            IsTrial = isTrial;
            Source = source;
        }
    }

    /// <summary>
    /// Window events without properties record only that the window was shown.
    /// </summary>
    public class ShowInsertKeyWindowEvent : IEvent
    {
    }

    public class KeyActivationSuccessWindowShowEvent : IEvent
    {
    }

    public class KeyActivationLoadingWindowShowEvent : IEvent
    {
    }

    /// <summary>
    /// The form events below carry the wizard's session, fixed for the wizard's lifetime.
    /// </summary>
    public abstract class WizardSessionEvent : IEvent
    {
        public Guid SessionId { get; }

        /// <summary>
        /// Protected, so the session can only be set through a derived event; the value is stored
        /// as given, Guid.Empty included.
        /// </summary>
        protected WizardSessionEvent(Guid sessionId)
        {
            SessionId = sessionId;
        }
    }

    public class GiraffeGoldPackShowFormEvent : WizardSessionEvent
    {
        public GiraffeGoldPackShowFormEvent(Guid sessionId) : base(sessionId)
        {
        }
    }

    /// <summary>
    /// Each Mega Pack click event names its payment system and term in its type alone and passes
    /// only the wizard session on to the base.
    /// </summary>
    public class MegaPackPayPalOneYearClickEvent : WizardSessionEvent
    {
        public MegaPackPayPalOneYearClickEvent(Guid sessionId) : base(sessionId)
        {
        }
    }

    public class MegaPackPayPalUnlimitedClickEvent : WizardSessionEvent
    {
        public MegaPackPayPalUnlimitedClickEvent(Guid sessionId) : base(sessionId)
        {
        }
    }

    public class MegaPackPaddleOneYearClickEvent : WizardSessionEvent
    {
        public MegaPackPaddleOneYearClickEvent(Guid sessionId) : base(sessionId)
        {
        }
    }

    public class MegaPackPaddleUnlimitedClickEvent : WizardSessionEvent
    {
        public MegaPackPaddleUnlimitedClickEvent(Guid sessionId) : base(sessionId)
        {
        }
    }

    public class MegaPackFastSpringOneYearClickEvent : WizardSessionEvent
    {
        public MegaPackFastSpringOneYearClickEvent(Guid sessionId) : base(sessionId)
        {
        }
    }

    public class MegaPackFastSpringUnlimitedClickEvent : WizardSessionEvent
    {
        public MegaPackFastSpringUnlimitedClickEvent(Guid sessionId) : base(sessionId)
        {
        }
    }
}
