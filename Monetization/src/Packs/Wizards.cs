using System;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.KingLevel;

namespace Monetization.Packs
{
    /// <summary>
    /// Sells a pack through the exit offer, from Start until Completed.
    /// </summary>
    public interface IPackThroughExitOfferSellingWizard
    {
        event Action Completed;

        event Action OfferDeclined;

        event Action OfferAccepted;

        void Start();
    }

    public interface IPackThroughExitOfferSellingWizardFactory
    {
        IPackThroughExitOfferSellingWizard CreateInstance();
    }

    /// <summary>
    /// Lets the host and tests reach the view models a wizard shows.
    /// </summary>
    public interface IPackThroughExitOfferSellingWizardSpy
    {
        IExitOfferSaleUiServiceSpy PackSaleUiService { get; }
    }

    /// <summary>
    /// Sells the Mega Pack, from Start until Completed.
    /// </summary>
    public interface IMegaPackSellingWizard
    {
        event Action Completed;

        void Start();
    }

    public interface IPackSellingWizardSpy
    {
        IPackSaleUiServiceSpy PackSaleUiService { get; }
    }

    public class OfferAcceptedEventArgs : EventArgs
    {
        public IOffer Offer { get; }

        public OfferAcceptedEventArgs(IOffer offer)
        {
            Offer = offer;
        }
    }

    public class KeyChangedEventArgs : EventArgs
    {
        public string Key { get; }

        public KeyChangedEventArgs(string key)
        {
            Key = key;
        }
    }
}
