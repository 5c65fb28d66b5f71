/*
 * Lets the user pick a repository, switching between a repository dialog and a cloud login dialog
 * until one of them succeeds or is dismissed.
 */
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using System;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
  public class RepositoryDialogWrapper : IDisposable
  {
    public RepositoryAdapter Repository { get; private set; }

    public IOPConnector Connector { get; private set; }

    public bool ShowDialog()
    {
      DialogResult dialogResult;
      while (true)
      {
        using (RepositoryDialog repositoryDialog = new RepositoryDialog())
        {
          dialogResult = repositoryDialog.ShowDialog();
          if (dialogResult == DialogResult.OK)
          {
            Repository = repositoryDialog.Repository;
            Connector = repositoryDialog.Connector;
            return true;
          }
          // Retry from the repository dialog moves on to cloud login; any other non-OK result ends
          // with false.
          if (dialogResult != DialogResult.Retry)
            return false;
        }
        using (CloudLoginDialog cloudLoginDialog = new CloudLoginDialog((string) null, (string) null, "", null))
        {
          DialogResult result = cloudLoginDialog.ShowDialog();
          if (result == DialogResult.OK)
          {
            Repository = cloudLoginDialog.Repository;
            Connector = cloudLoginDialog.Connector;
            return true;
          }
          // Retry from cloud login loops back to a fresh repository dialog, so the two can
          // alternate without limit.
          if (result != DialogResult.Retry)
            return false;
        }
      }
    }

    public void Dispose()
    {
    }
  }
}
