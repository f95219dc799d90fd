using System;

namespace Common.Services
{
    /// <summary>
    /// Shows and closes the views of the wizards' view models. The host program hands it in.
    /// </summary>
    public interface INavigator
    {
        void Show(object viewModel);

        void Close(object viewModel);
    }

    /// <summary>
    /// Runs the state machines' event handlers where the host wants them, the UI thread say.
    /// </summary>
    public interface IExecutor
    {
        void Execute(Action action);
    }
}
