// Stand-in for the host program's activation statistics (IKeyActivationStatisticsSender): prints.
using System;
using Monetization.Services;

namespace Stubs
{
    public class ConsoleKeyActivationStatisticsSender : IKeyActivationStatisticsSender
    {
        public void SendKeyActivation(string key)
        {
            Console.WriteLine("[statistics] key activated: " + key);
        }
    }
}
