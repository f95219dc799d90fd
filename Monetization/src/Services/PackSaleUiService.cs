/*
 * Adds a discount offer window to the exit-offer UI, and a way to lock key entry.
 * InitializeViewModels first lets the base build its view models, then builds
 * DiscountOfferViewModel from the separate factory. ShowDiscountOffer only hands that view model
 * to the navigator, so before InitializeViewModels has run it passes null.
 * ExecuteInDisabledKeyEnterContext switches off key entry on the base EnterKeyViewModel while a
 * caller's action runs.
 */
using System;
using Common.DravotoDialogs;
using Common.Services;
using Monetization.ResultHandlers;
using Monetization.Services.KingLevel;

namespace Monetization.Services
{
    /// <summary>
    /// The exit offer's UI with a discount offer besides, and a key entry that can be disabled
    /// while the key is checked.
    /// </summary>
    public interface IPackSaleUiService : IExitOfferSaleUiService
    {
        void ShowDiscountOffer();

        void ExecuteInDisabledKeyEnterContext(Action action);
    }

    public interface IPackSaleUiServiceSpy : IExitOfferSaleUiServiceSpy
    {
        OfferViewModel DiscountOfferViewModel { get; }
    }

    /// <summary>
    /// The discount offer has its own offers and texts, from the second factory.
    /// </summary>
    public class PackSaleUiService : ExitOfferSaleUiService, IPackSaleUiService, IPackSaleUiServiceSpy
    {
        private readonly ExitOfferViewModelsFactory _discountViewModelsFactory;

        public OfferViewModel DiscountOfferViewModel { get; private set; }

        public PackSaleUiService(ExitOfferViewModelsFactory viewModelsFactory, ExitOfferViewModelsFactory discountViewModelsFactory,
                                 INavigator navigator, INotifyDialogShower dialogShower)
            : base(viewModelsFactory, navigator, dialogShower)
        {
            _discountViewModelsFactory = discountViewModelsFactory;
        }

        public override void InitializeViewModels(IOfferResultHandler offerResultHandler, IEnterKeyResultHandler enterKeyResultHandler)
        {
            base.InitializeViewModels(offerResultHandler, enterKeyResultHandler);
            // Gets the same offerResultHandler as the base offer window, so a purchase chosen in
            // either window reaches one handler.
            DiscountOfferViewModel = _discountViewModelsFactory.CreateOfferViewModel(offerResultHandler);
        }

        public void ShowDiscountOffer()
        {
            Navigator.Show(DiscountOfferViewModel);
        }

        public void ExecuteInDisabledKeyEnterContext(Action action)
        {
            EnterKeyViewModel.IsKeyEntryEnabled = false;
            try
            {
                action();
            }
            finally
            {
                // Restores true rather than the earlier value, so entry ends enabled even if it
                // was off before the call. Because this is in finally, it also runs when the
                // action throws.
                EnterKeyViewModel.IsKeyEntryEnabled = true;
            }
        }
    }
}
