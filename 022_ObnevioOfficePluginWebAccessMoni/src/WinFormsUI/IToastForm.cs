/*
 * Lets callers update a toast's message text and progress bar.
 */
namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public interface IToastForm
    {
        string Message { get; set; }

        void SetProgressBarPercent(int percent);
    }
}
