/*
 * Puts the exit-offer wizard's two views on screen. InitializeViewModels builds the offer and
 * enter-key view models from the factory around the wizard's handlers. Each Show method then sets
 * the enter-key view's flags or key before handing the view to the navigator. Until
 * InitializeViewModels runs, both view models and the close handler are null. The success dialog
 * goes through the dialog shower instead and is followed at once by the enter-key handler's close.
 */
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;

namespace Monetization.Services.KingLevel
{
    /// <summary>
    /// What a wizard shows. InitializeViewModels must run before anything is shown.
    /// </summary>
    public interface IExitOfferSaleUiService
    {
        void InitializeViewModels(IOfferResultHandler offerResultHandler, IEnterKeyResultHandler enterKeyResultHandler);

        void ShowOffer();

        void ShowEnterKey();

        void ShowEnterKeyInstalled(string key);

        void ShowReceivedKey(string key);

        void ShowWaitingKey();

        void ApplyKeyValidationResult(KeyValidationResult keyValidationResult);

        void CloseEnterKey();

        void ShowSuccessDialog();
    }

    public interface IExitOfferSaleUiServiceSpy
    {
        OfferViewModel OfferViewModel { get; }

        EnterKeyViewModel EnterKeyViewModel { get; }
    }

    /// <summary>
    /// Shows the exit offer's view models through the navigator and the success dialog through the
    /// dialog shower; closing that dialog closes the wizard.
    /// </summary>
    public class ExitOfferSaleUiService : IExitOfferSaleUiService, IExitOfferSaleUiServiceSpy
    {
        private readonly ExitOfferViewModelsFactory _viewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Holds the enter-key handler, so ShowSuccessDialog closes through that handler rather
        /// than the offer handler.
        /// </summary>
        private ICloseHandler _closeHandler;

        public OfferViewModel OfferViewModel { get; private set; }

        public EnterKeyViewModel EnterKeyViewModel { get; private set; }

        public ExitOfferSaleUiService(ExitOfferViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower dialogShower)
        {
            _viewModelsFactory = viewModelsFactory;
            _navigator = navigator;
            _dialogShower = dialogShower;
        }

        /// <summary>
        /// Lets subclasses show further views through the same navigator.
        /// </summary>
        protected INavigator Navigator
        {
            get { return _navigator; }
        }

        /// <summary>
        /// Virtual so a subclass can build different view models. An override that skips the base
        /// leaves _closeHandler unset, and ShowSuccessDialog then throws.
        /// </summary>
        public virtual void InitializeViewModels(IOfferResultHandler offerResultHandler, IEnterKeyResultHandler enterKeyResultHandler)
        {
            OfferViewModel = _viewModelsFactory.CreateOfferViewModel(offerResultHandler);
            EnterKeyViewModel = _viewModelsFactory.CreateEnterKeyViewModel(enterKeyResultHandler);
            _closeHandler = enterKeyResultHandler;
        }

        public void ShowOffer()
        {
            _navigator.Show(OfferViewModel);
        }

        public void ShowEnterKey()
        {
            // Both flags are cleared, so a view left waiting or showing an installed key comes
            // back as plain entry. The key already in the view stays.
            EnterKeyViewModel.IsWaitingForKey = false;
            EnterKeyViewModel.IsKeyInstalled = false;
            _navigator.Show(EnterKeyViewModel);
        }

        public void ShowEnterKeyInstalled(string key)
        {
            EnterKeyViewModel.ShowInstalledKey(key);
            _navigator.Show(EnterKeyViewModel);
        }

        /// <summary>
        /// The received key goes through the licence check like a typed one.
        /// </summary>
        public void ShowReceivedKey(string key)
        {
            // ChangeKey clears CanAccept and reports the key to the handler, so accept stays off
            // until a matching validation result is applied.
            EnterKeyViewModel.ChangeKey(key);
            _navigator.Show(EnterKeyViewModel);
        }

        public void ShowWaitingKey()
        {
            EnterKeyViewModel.IsWaitingForKey = true;
            EnterKeyViewModel.IsKeyInstalled = false;
            _navigator.Show(EnterKeyViewModel);
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnterKeyViewModel.ApplyKeyValidationResult(keyValidationResult);
        }

        public void CloseEnterKey()
        {
            _navigator.Close(EnterKeyViewModel);
        }

        public void ShowSuccessDialog()
        {
            // HandleClose runs once ShowSuccessDialog returns, through the enter-key handler
            // captured in InitializeViewModels.
            _dialogShower.ShowSuccessDialog();
            _closeHandler.HandleClose();
        }
    }
}
