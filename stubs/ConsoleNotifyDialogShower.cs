// Stand-in for the host program's notification dialog (INotifyDialogShower): prints it.
using System;
using Common.DravotoDialogs;

namespace Stubs
{
    public class ConsoleNotifyDialogShower : INotifyDialogShower
    {
        public void ShowSuccessDialog()
        {
            Console.WriteLine("[dialog] The pack is activated.");
        }
    }
}
