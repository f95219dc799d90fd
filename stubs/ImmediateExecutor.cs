// Stand-in for the host program's UI dispatcher (IExecutor): runs each action at once.
using System;
using Common.Services;

namespace Stubs
{
    public class ImmediateExecutor : IExecutor
    {
        public void Execute(Action action)
        {
            action();
        }
    }
}
