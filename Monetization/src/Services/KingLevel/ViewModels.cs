/*
 * Holds the state and commands of the exit offer's two views and the factory that builds them.
 * Each view model forwards user commands to the handler it was built with, so the wizard learns of
 * a view action only through IOfferResultHandler or IEnterKeyResultHandler calls. The enter-key
 * view model keeps the current key and whether it may be accepted. Changing the key resets
 * acceptance, and only a later validation result for that same key enables it again.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Tools;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.KingLevel
{
    /// <summary>
    /// The offer view: the form's texts, the offers with their prices and the buttons, each
    /// handed on to the wizard.
    /// </summary>
    public class OfferViewModel
    {
        private readonly IOfferResultHandler _handler;

        public PackFormsTextProviderBase Texts { get; }
        public IPaymentsButtonTextProvider ButtonTexts { get; }
        public IReadOnlyList<IOffer> Offers { get; }
        public bool IsBetsSite { get; }

        public OfferViewModel(PackFormsTextProviderBase textProvider, IEnumerable<IOffer> offers, bool isBetsSite, IOfferResultHandler handler)
        {
            Texts = textProvider;
            // The same provider object serves both the form texts and the button texts.
            ButtonTexts = textProvider;
            // Copied once, so the view keeps the offers it was built with even if the source
            // sequence later changes. A null sequence throws here.
            Offers = offers.ToList();
            IsBetsSite = isBetsSite;
            _handler = handler;
        }

        public void PayWithPayPal(IOffer offer)
        {
            _handler.HandlePayWithPayPal(offer);
        }

        public void PayWithCard(IOffer offer)
        {
            _handler.HandlePayWithCard(offer);
        }

        public void AlreadyHaveKey()
        {
            _handler.HandleAlreadyHaveKey();
        }

        public void Close()
        {
            _handler.HandleClose();
        }
    }

    /// <summary>
    /// The enter-key view. It also shows a received or installed key and the wait for a key. Only
    /// a key the licence check found valid can be accepted.
    /// </summary>
    public class EnterKeyViewModel
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IEnterKeyResultHandler _handler;

        public string Key { get; private set; }
        public string ValidationText { get; private set; }
        public bool CanAccept { get; private set; }
        public bool IsKeyEntryEnabled { get; internal set; } = true;
        /// <summary>
        /// These setters are internal, so ExitOfferSaleUiService sets the flags while code outside
        /// the assembly can only read them.
        /// </summary>
        public bool IsWaitingForKey { get; internal set; }
        public bool IsKeyInstalled { get; internal set; }

        public EnterKeyViewModel(IKeyValidationTextProvider keyValidationTextProvider, IEnterKeyResultHandler handler)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _handler = handler;
        }

        public void ChangeKey(string key)
        {
            Key = key;
            // A new key drops any earlier approval, so a result for the old key cannot leave
            // accept enabled.
            CanAccept = false;
            IsWaitingForKey = false;
            IsKeyInstalled = false;
            _handler.HandleKeyChanged(key);
        }

        public void Accept()
        {
            // Presses without a valid matching key do nothing, so the handler only gets checked
            // keys.
            if (CanAccept)
                _handler.HandleEnteredKeyAccept(Key);
        }

        public void GetKey()
        {
            _handler.HandleGetKeyLink();
        }

        public void ReactivateKey()
        {
            // Passes the current key as it stands, which is null if no key has been typed or shown
            // yet.
            _handler.HandleReactivateKeyLink(Key);
        }

        public void Close()
        {
            _handler.HandleClose();
        }

        internal void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            ValidationText = _keyValidationTextProvider.GetText(keyValidationResult);
            // The key comparison stops a late result from enabling accept. For example, the user
            // types AB and then ABC. A valid result for AB then arrives while Key is ABC, so
            // CanAccept stays false.
            CanAccept = keyValidationResult.IsValid && keyValidationResult.Key == Key;
        }

        internal void ShowInstalledKey(string key)
        {
            // Unlike ChangeKey, this neither notifies the handler nor clears CanAccept or
            // IsWaitingForKey.
            Key = key;
            IsKeyInstalled = true;
        }
    }

    /// <summary>
    /// Builds the exit offer's view models over the given offers and texts.
    /// </summary>
    public class ExitOfferViewModelsFactory
    {
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly PackFormsTextProviderBase _textProvider;
        private readonly IEnumerable<IOffer> _offers;
        private readonly bool _isBetsSite;

        public ExitOfferViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider, PackFormsTextProviderBase textProvider,
                                          IEnumerable<IOffer> offers, bool isBetsSite = false)
        {
            _keyValidationTextProvider = keyValidationTextProvider;
            _textProvider = textProvider;
            // Kept as given, so each CreateOfferViewModel enumerates it afresh. A lazy sequence
            // yields its current items for each view model.
            _offers = offers;
            _isBetsSite = isBetsSite;
        }

        public OfferViewModel CreateOfferViewModel(IOfferResultHandler handler)
        {
            return new OfferViewModel(_textProvider, _offers, _isBetsSite, handler);
        }

        public EnterKeyViewModel CreateEnterKeyViewModel(IEnterKeyResultHandler handler)
        {
            return new EnterKeyViewModel(_keyValidationTextProvider, handler);
        }
    }

    /// <summary>
    /// The view models of the FVD King-level exit offer.
    /// </summary>
    public class KingLevelExitOfferSaleViewModelsFactory : ExitOfferViewModelsFactory
    {
        /// <summary>
        /// Leaves isBetsSite at its default of false.
        /// </summary>
        public KingLevelExitOfferSaleViewModelsFactory(IKeyValidationTextProvider keyValidationTextProvider, PackFormsTextProviderBase textProvider,
                                                       IEnumerable<IOffer> offers)
            : base(keyValidationTextProvider, textProvider, offers)
        {
        }
    }
}
