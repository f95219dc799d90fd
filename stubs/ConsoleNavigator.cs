// Stand-in for the host program's windows (INavigator): prints the texts of the view shown, with
// the offers and their prices.
using System;
using Common.Services;
using Monetization.Services.KingLevel;

namespace Stubs
{
    /// <summary>
    /// Nothing is displayed or awaited: Show writes a view model's texts to the console and
    /// returns, and Close only prints its type name.
    /// </summary>
    public class ConsoleNavigator : INavigator
    {
        public void Show(object viewModel)
        {
            var offer = viewModel as OfferViewModel;
            if (offer != null)
            {
                Console.WriteLine("[window] " + offer.Texts.PurchaseHeader);
                Console.WriteLine("         " + offer.Texts.PurchaseBodyTopText);
                Console.WriteLine("         " + offer.Texts.PurchaseBodyDescriptionText);
                Console.WriteLine("         " + offer.Texts.PurchaseBodyAdditionalDescriptionText);
                foreach (var item in offer.Offers)
                    Console.WriteLine("         " + item.Product + ": " + item.TotalPrice + " " + item.Currency);
                Console.WriteLine("         [" + offer.ButtonTexts.PayPalButtonText + "] [" + offer.ButtonTexts.PayWithCardButtonText + "]");
                return;
            }

            var enterKey = (EnterKeyViewModel)viewModel;
            Console.WriteLine("[window] Enter your key" + (enterKey.IsWaitingForKey ? " (waiting for the key)" : "")
                              + (enterKey.Key != null ? ": " + enterKey.Key : ""));
        }

        public void Close(object viewModel)
        {
            Console.WriteLine("[window] closed " + viewModel.GetType().Name);
        }
    }
}
