/*
 * Backs a folder-path edit control for a folder item and handles deleting and renaming that
 * folder. Connection details come from the document class of the folder's first document, cast to
 * ISupportConnections. The edit control reads these details, can browse for a folder on that
 * connection, and uses the current session's tokens. On a rename, every document is given the new
 * folder path and persisted, with a progress window when the application is not silent.
 */
namespace Obnevio.QuickFields.ComponentModel.Design
{
  #region Using directives

  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Design;
  using System.Windows.Forms;
  using Obnevio.BatchProcessor;
  using Obnevio.BatchProcessor.ComponentModel;
  using Obnevio.BatchProcessor.ComponentModel.Design;
  using Obnevio.BatchProcessor.UI;
  using Obnevio.Project;
  using Obnevio.UI;

  #endregion

  public class FolderItemDesigner : FolderDesigner, FolderPathEditControl.IDesigner
  {
    bool FolderPathEditControl.IDesigner.ShowTokenList => false;

    bool FolderPathEditControl.IDesigner.SupportsValidate => false;

    bool FolderPathEditControl.IDesigner.FolderPathReadOnly => false;

    /// <summary>
    /// Browsing is offered only when the folder holds at least one document, since the connection
    /// used for browsing comes from the first document's class.
    /// </summary>
    bool FolderPathEditControl.IDesigner.CanBrowseForFolder => this.Item is Folder && ((BaseRevisionItem<IDocument>) this.Item).Count > 0;

    ConnectionInfo FolderPathEditControl.IDesigner.ConnectionInfo
    {
      // Returns null for an empty folder, a null document class or any exception. Errors go to
      // both an error box and the project's error message, and a login failure on a profile that
      // requires login marks its login information unavailable.
      get
      {
        ISupportConnections supportConnections = (ISupportConnections) null;
        Folder folder = this.Item;
        try
        {
          if (folder is Folder && ((BaseRevisionItem<IDocument>) folder).Count > 0)
          {
            supportConnections = (ISupportConnections) ((BaseRevisionItem<IDocument>) folder)[0].DocumentClass;
            if (supportConnections != null)
              return supportConnections.ConnectionInfo;
          }
        }
        catch (LFSOException ex)
        {
          BPManager.ShowErrorBox(((Exception) ex).Message);
          BaseProject.ShowErrorMessage((Exception) ex, true);
          if (ex.IsLoginException && supportConnections.ConnectionProfile.RequireLogin)
            supportConnections.ConnectionProfile.LoginInformationAvailable = false;
        }
        catch (Exception ex)
        {
          BPManager.ShowErrorBox(ex.Message);
          BaseProject.ShowErrorMessage(ex, true);
        }
        return (ConnectionInfo) null;
      }
    }

    /// <summary>
    /// Builds one list of menu items from all tokens of the current session.
    /// </summary>
    List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> FolderPathEditControl.IDesigner.GetTokenList()
    {
      List<Obnevio.UI.ControlWithTokens.TokenListMenuItem> list = new List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>();
      TokenHelper.AddTokensToMenu((IEnumerable<Token>) QFManager.CurrentSession.GetTokens(), (IList<Obnevio.UI.ControlWithTokens.TokenListMenuItem>) list);
      return list;
    }

    /// <summary>
    /// Returns the parent of the first session token whose name exactly equals the matched token
    /// name, or null when none matches.
    /// </summary>
    ISessionItem FolderPathEditControl.IDesigner.GetTokenParent(TokenParserMatch tokenInfo)
    {
      foreach (Token token in QFManager.CurrentSession.GetTokens())
      {
        if (token.Name == tokenInfo.TokenName)
          return token.Parent;
      }
      return (ISessionItem) null;
    }

    /// <summary>
    /// SupportsValidate reports false, so the control is not expected to call this.
    /// </summary>
    bool FolderPathEditControl.IDesigner.Validate(string name, List<string> validationErrors)
    {
      throw ER.NewNotSupportedException();
    }

    /// <summary>
    /// Browses on the first document's connection, passing the folder name. For an empty folder, a
    /// null class or a failure, currentPath is returned unchanged so the edit keeps its value.
    /// </summary>
    string FolderPathEditControl.IDesigner.BrowseForFolder(string currentPath)
    {
      ISupportConnections supportConnections = (ISupportConnections) null;
      try
      {
        if (this.Item.Count > 0)
        {
          supportConnections = (ISupportConnections) this.Item[0].DocumentClass;
          if (supportConnections != null)
            return ObnevioDocumentClassHelper.BrowseForFolder(supportConnections.ConnectionFactory, supportConnections.ConnectionInfo, this.Item.Name);
        }
      }
      catch (LFSOException ex)
      {
        BPManager.ShowErrorBox(((Exception) ex).Message);
        BaseProject.ShowErrorMessage((Exception) ex, true);
        if (ex.IsLoginException && supportConnections.ConnectionProfile.RequireLogin)
          supportConnections.ConnectionProfile.LoginInformationAvailable = false;
      }
      catch (Exception ex)
      {
        BPManager.ShowErrorBox(ex.Message);
        BaseProject.ShowErrorMessage(ex, true);
      }
      return currentPath;
    }

    protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
    {
      // Deletion needs the base checks to pass and either the delete-containers operator right or
      // an options flag that forces it.
      return base.CanDeleteItem(deleteOptions) && (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeleteContainers) || deleteOptions.MustAllow);
    }

    protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
    {
      // Every property change reaches the item processor first; only a rename then rewrites the
      // documents.
      BPManager.Instance.ItemProcessor.UpdateItem((ISessionItem) this.Item, propertyName);
      if (propertyName == "Name")
      {
        ProgressEvent progressEvent = (ProgressEvent) null;
        try
        {
          Folder folder = this.Item;
          // The progress window is shown only when the application is not silent and the folder
          // has documents; otherwise progressEvent stays null and no status is reported.
          if (!BPManager.Application.IsSilent && ((BaseRevisionItem<IDocument>) folder).Count > 0)
          {
            List<ProgressBarItem> progressBarItemList = new List<ProgressBarItem>();
            progressBarItemList.Add(new ProgressBarItem()
            {
              Key = "Syncing",
              Minimum = 0,
              Maximum = ((BaseRevisionItem<IDocument>) folder).Count,
              Step = 1,
              Caption = Resources.SyncingDocuments
            });
            progressEvent = new ProgressEvent("Syncing", false, Resources.SyncingDocuments, progressBarItemList.ToArray());
            progressEvent.Show((IWin32Window) BPManager.Instance.MainForm, false);
          }
          int savedCount = 0;
          foreach (IDocument document in (BaseRevisionItem<IDocument>) folder)
          {
            document.FolderPath = folder.Name;
            document.MarkModified();
            // QFDocument instances are unloaded with true instead of being saved directly; other
            // documents are saved.
            if (document is QFDocument qfDocument)
              qfDocument.UnloadDocument(true);
            else
              document?.Save();
            if (progressEvent != null)
            {
              // For the third of four documents the fraction is 3/4 = 0.75, which "P01" formats as
              // a percentage with one decimal, such as 75.0 %.
              float fractionSaved = (float) ++savedCount * 1f / (float) ((BaseRevisionItem<IDocument>) folder).Count;
              progressEvent.UpdateStatus("Syncing", savedCount, string.Format(Resources.SyncingDocumentsCaption, fractionSaved.ToString("P01")));
            }
          }
        }
        catch (Exception ex)
        {
          // An exception stops the loop, so later documents keep their old folder path.
          BaseProject.ShowErrorMessage(ex, true);
        }
        finally
        {
          // Closes the progress window whether or not syncing succeeded.
          progressEvent?.Dispose();
        }
      }
    }
  }
}
