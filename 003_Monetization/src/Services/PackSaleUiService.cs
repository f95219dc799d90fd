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

    public class PackSaleUiService : ExitOfferSaleUiService, IPackSaleUiService, IPackSaleUiServiceSpy
    {
        public OfferViewModel DiscountOfferViewModel { get; private set; }

        public PackSaleUiService(ExitOfferViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower dialogShower)
            : base(viewModelsFactory, navigator, dialogShower)
        {
        }

        public override void InitializeViewModels(IOfferResultHandler offerResultHandler, IEnterKeyResultHandler enterKeyResultHandler)
        {
            base.InitializeViewModels(offerResultHandler, enterKeyResultHandler);
            DiscountOfferViewModel = ViewModelsFactory.CreateOfferViewModel(offerResultHandler);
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
                EnterKeyViewModel.IsKeyEntryEnabled = true;
            }
        }
    }
}
