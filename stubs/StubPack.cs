// Stand-in for the host program's pack (IPack): installed or not as built, and activated with the
// key it is given.
using System;
using Common.Models;
using Common.Tools.License;

namespace Stubs
{
    public class StubPack : IPack
    {
        private string _key;

        public StubPack(bool isInstalled, string key)
        {
            IsInstalled = isInstalled;
            _key = key;
        }

        public bool IsInstalled { get; private set; }

        public void Activate(string key)
        {
            _key = key;
            IsInstalled = true;
            Console.WriteLine("[pack] activated with " + key);
        }

        public License GetLicense()
        {
            return new License(_key);
        }
    }
}
