namespace Common.DravotoDialogs
{
    /// <summary>
    /// Shows the dialog that tells the user the pack is activated, and returns once it is closed.
    /// The host program hands it in.
    /// </summary>
    public interface INotifyDialogShower
    {
        void ShowSuccessDialog();
    }
}
