using System;
using Obnevio.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.UI;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related to the actions menu.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region Action Commands
    /// <summary>
    /// Initialize the action commands.
    /// </summary>
    protected virtual void CreateActionCommands()
    {
      // CreateActionChangeTemplateCommand and CreateActionAddProcessToProfile are not called here,
      // so a subclass must call them to register those commands.
      CreateActionImportSampleImage();
      CreateActionSetSampleImageAsDefault();
      CreateActionScanSampleImage();
      CreateActionStoreAll();
      CreateActionSplitDocument();
      CreateActionSplitHere();
      CreateActionCreateDocument();
      CreateActionMoveToNewFolder();
      CreateActionRunProcess();
      CreateActionClearAllFields();
      CreateActionStoreItem();
      CreateActionAddProcess();
      CreateActionTestProcess();
    }

    /// <summary>
    /// Initializes the Action.ChangeTemplate command
    /// </summary>
    protected virtual void CreateActionChangeTemplateCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ChangeTemplate;
      cmd.Description = Resources.Command_ChangeTemplateDesc;
      cmd.ID = "Action.ChangeTemplate";
      cmd.IconFile = Resources.FieldsIcon;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.Fields.ToString()));
      cmd.SuggestedRank = 25;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateTestProcess command
    /// </summary>
    protected virtual void CreateActionTestProcess()
    {
      Project.Command processCmd = new Project.Command();
      processCmd.DisplayName = Resources.Command_TestProcess;
      processCmd.Description = Resources.Command_TestProcessDescription;
      processCmd.ID = "Action.TestProcess";
      processCmd.IconFile = Resources.DocumentClass;

      processCmd.Metadata.Add(new MetadataItem(ActionCommand));
      processCmd.Metadata.Add(new MetadataItem(SessionItemType.Process.ToString()));
      // ShortcutFormat metadata built from ActionCommand lists the command in the shortcut key
      // dialog under the Action group.
      processCmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      processCmd.SuggestedRank = 1;
      processCmd.Clicked += ActionItemClicked;
      processCmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(processCmd);
    }

    private void CreateActionAddProcess()
    {
      // CommandChoice gives a list of choices; the click handler expects the chosen process Type
      // as the sender.
      Obnevio.Project.CommandChoice addProcessToActiveDocumentClass = new Obnevio.Project.CommandChoice();
      addProcessToActiveDocumentClass.DisplayName = Resources.Command_AddProcess;
      addProcessToActiveDocumentClass.Description = Resources.Command_AddProcessDesc;
      addProcessToActiveDocumentClass.ID = "Action.AddProcess";
      addProcessToActiveDocumentClass.Metadata.Add(new MetadataItem(ActionCommand));
      addProcessToActiveDocumentClass.SuggestedRank = 1;
      addProcessToActiveDocumentClass.Clicked += ActionItemClicked;
      addProcessToActiveDocumentClass.Update += (sender, args) => ActionItemUpdated(sender, args);
      AddCommand(addProcessToActiveDocumentClass);
    }

    /// <summary>
    /// Initializes the Action.ClearFields command
    /// </summary>
    protected virtual void CreateActionClearAllFields()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ClearFields;
      cmd.Description = Resources.Command_ClearFieldsDesc;
      cmd.ID = "Action.ClearFields";
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the Action.StoreItem command to store the current item
    /// </summary>
    protected virtual void CreateActionStoreItem()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_StoreItem;
      cmd.Description = Resources.Command_StoreItemDesc;
      cmd.ID = "Action.StoreItem";
      cmd.IconFile = Resources.StoreItem;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.Document.ToString()));
      // Show command in menus under the Document name
      cmd.Metadata.Add(new MetadataItem(Resources.Document_Name));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.Folder.ToString()));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.Repository.ToString()));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the Action.SetAsDefault command for sample images
    /// </summary>
    protected virtual void CreateActionSetSampleImageAsDefault()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_SetSampleImageAsDefault;
      cmd.Description = Resources.Command_SetSampleImageAsDefaultDesc;
      cmd.ID = "Action.SetAsDefault";
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.SampleImage.ToString()));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateImportSampleImage command
    /// </summary>
    protected virtual void CreateActionImportSampleImage()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ImportSampleImage;
      cmd.Description = Resources.Command_ImportSampleImageDesc;
      cmd.ID = "Action.ImportSampleImage";
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.SampleImage.ToString()));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.SampleImages.ToString()));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateScanSampleImage command
    /// </summary>
    protected virtual void CreateActionScanSampleImage()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ScanSampleImage;
      cmd.Description = Resources.Command_ScanSampleImageDesc;
      cmd.ID = "Action.ScanSampleImage";
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.SampleImage.ToString()));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.SampleImages.ToString()));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateStoreAll command
    /// </summary>
    protected virtual void CreateActionStoreAll()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_StoreAll;
      cmd.Description = Resources.Command_StoreAllDesc;
      cmd.ID = "Action.StoreAll";
      cmd.IconFile = Resources.SendAllDocuments;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.DocumentRevision.ToString()));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateSplitDocument command
    /// </summary>
    protected virtual void CreateActionSplitDocument()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_SplitDocument;
      cmd.Description = Resources.Command_SplitDocumentDesc;
      cmd.ID = "Action.SplitDocument";
      cmd.IconFile = Resources.SplitDocument;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(Resources.Document_Name));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      // Ctrl+D runs the split at the current page.
      cmd.Key = Keys.D | Keys.Control;
      cmd.SuggestedRank = 1;

      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateSplitHere command
    /// </summary>
    protected virtual void CreateActionSplitHere()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_SplitDocumentHere;
      cmd.Description = Resources.Command_SplitDocumentHereDesc;
      cmd.ID = "Action.SplitDocumentHere";
      cmd.IconFile = Resources.SplitDocument;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      cmd.SuggestedRank = 1;

      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the Action.CreateDocument command
    /// </summary>
    protected virtual void CreateActionCreateDocument()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_CreateDocument;
      cmd.Description = Resources.Command_CreateDocumentDesc;
      cmd.ID = "Action.CreateDocument";
      // Ctrl+N makes a new document from the selected pages.
      cmd.Key = Keys.N | Keys.Control;
      cmd.IconFile = Resources.CreateDocumentFromPage;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateMoveToNewFolder command
    /// </summary>
    protected virtual void CreateActionMoveToNewFolder()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_MoveToNewFolder;
      cmd.Description = Resources.Command_MoveToNewFolderDesc;
      cmd.ID = "Action.MoveToNewFolder";
      cmd.IconFile = Resources.MoveToNewFolderIcon;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(SessionItemType.Document.ToString()));
      // Show command in menus under the Document name
      cmd.Metadata.Add(new MetadataItem(Resources.Document_Name));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;

      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateRunProcess command
    /// </summary>
    protected virtual void CreateActionRunProcess()
    {
      // The chosen item is passed as the sender, and OnRunProcess accepts a Type, a DocumentClass,
      // or a KeyValuePair of name and ProcessList.
      Project.CommandChoice cmd = new Project.CommandChoice();
      cmd.DisplayName = Resources.Command_RunProcess;
      cmd.Description = Resources.Command_RunProcessDesc;
      cmd.ID = "Action.RunProcess";
      cmd.IconFile = Resources.ImageProcessing;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      // Show command in menus under the Document name
      cmd.Metadata.Add(new MetadataItem(Resources.Document_Name));
      cmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;

      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the Action.AddProcessToProfile command.
    /// </summary>
    protected virtual void CreateActionAddProcessToProfile()
    {
      Project.CommandChoice cmd = new Project.CommandChoice();
      cmd.DisplayName = Resources.Command_AddProcessToProfile;
      cmd.Description = Resources.Command_AddProcessToProfileDesc;
      cmd.ID = "Action.AddProcessToProfile";
      cmd.IconFile = Resources.ProcessProfile;
      cmd.Metadata.Add(new MetadataItem(ActionCommand));
      cmd.Metadata.Add(new MetadataItem(string.Format(ShortcutFormat, ActionCommand)));
      cmd.SuggestedRank = 1;

      cmd.Clicked += ActionItemClicked;
      cmd.Update += (sender, args) => ActionItemUpdated(sender, args);

      AddCommand(cmd);
    }
    #endregion Action Commands

    #region Actions UI

    /// <summary>
    /// Handles when an action command is clicked
    /// </summary>
    /// <param name="source">The command that was clicked</param>
    /// <param name="args">Event arguments for the click</param>
    protected virtual void ActionItemClicked(object sender, CommandClickedArgs args)
    {
      switch (args.Command.ID)
      {
        case "Action.ChangeTemplate":
          OnChangeTemplate(sender, args);
          break;
        case "Action.ImportSampleImage":
          OnImportSampleImage(sender, args);
          break;
        case "Action.SetAsDefault":
          OnSetSampleImageAsDefault(sender, args);
          break;
        case "Action.ScanSampleImage":
          OnScanSampleImage(sender, args);
          break;
        case "Action.StoreAll":
          OnStoreAll(sender, args);
          break;
        case "Action.StoreItem":
          OnStoreItem(sender, args);
          break;
        case "Action.CreateDocument":
          OnCreateDocumentFromPage();
          break;
        case "Action.SplitDocument":
          OnSplitDocumentFromPage(false);
          break;
        case "Action.SplitDocumentHere":
          OnSplitDocumentFromPage(true);
          break;
        case "Action.MoveToNewFolder":
          OnMoveToNewFolder();
          break;
        case "Action.RunProcess":
          OnRunProcess(sender, args);
          break;
        case "Action.ClearFields":
          OnClearFields(sender, args);
          break;
        case "Action.AddProcess":
          {
            // A sender that is not a Type is ignored.
            Type processType = sender as Type;
            if (processType != null)
            {
              OnActionAddProcess(args, processType);
            }
          }
          break;
        case "Action.TestProcess":
          OnTestProcess(sender, args);
          break;
      }
    }


    /// <summary>
    /// Handles determining if the item commands should be enabled or note
    /// </summary>
    /// <param name="source">The command source</param>
    protected virtual void ActionItemUpdated(object source, CommandUpdateArgs updateArgs)
    {
      ActionItemUpdated(source, updateArgs.Command);
    }

    /// <summary>
    /// Update handler for action commands added by a derived command set; the base runs the
    /// action update.
    /// </summary>
    protected virtual void ActionItemUpdatedEx(object sender, CommandUpdateArgs args)
    {
      ActionItemUpdated(sender, args);
    }

    protected virtual bool CanRunProcess(CommandUpdateArgs args)
    {
      return BPManager.Instance.CurrentPage != null || BPManager.Instance.CurrentItem is IDocument;
    }

    protected virtual bool CanDeletePage(CommandUpdateArgs updateArgs)
    {
      return BPManager.Instance.CurrentPage != null;
    }

    protected virtual bool CanCreateDocument(CommandUpdateArgs args)
    {
      IDocument createFromDoc = BPManager.Instance.CurrentItem as IDocument;
      return createFromDoc != null && createFromDoc.Count != BPManager.Instance.SelectedPages.Count && BPManager.Instance.SelectedPages.Count > 0;
    }

    protected virtual bool CanCreateDocument(CommandUpdateArgs args, IDocument document)
    {
      return document != null && ((ICollection<Page>)document).Count != BPManager.Instance.SelectedPages.Count && BPManager.Instance.SelectedPages.Count > 0;
    }

    protected virtual bool CanSplitDocument(CommandUpdateArgs args)
    {
      IDocument splitDoc = BPManager.Instance.CurrentItem as IDocument;
      Page currentPage = BPManager.Instance.CurrentPage;
      return splitDoc != null && currentPage != null && currentPage.Parent == splitDoc && splitDoc[0] != currentPage;
    }

    protected virtual bool CanSplitDocument(CommandUpdateArgs args, IDocument document, Page page)
    {
      return document != null && page != null && page.Parent == (object)document && ((IList<Page>)document)[0] != page;
    }

    protected virtual void ActionItemUpdated(object source, Project.Command e)
    {
      // Commands default to disabled, and every case must enable them itself.
      e.Enabled = false;
      switch (e.ID)
      {
        case "Action.ChangeTemplate":
          OnUpdateActionChangeTemplate(source, e);
          break;
        case "Action.ImportSampleImage":
          OnUpdateActionImportSampleImage(source, e);
          break;
        case "Action.ScanSampleImage":
          OnUpdateActionScanSampleImage(source, e);
          break;
        case "Action.MoveToNewFolder":
          // Document's folder has a parent repository
          IDocument moveDoc = BPManager.Instance.CurrentItem as IDocument;
          if (moveDoc != null)
          {
            Folder folder = moveDoc.Parent as Folder;
            // OnMoveToNewFolder casts the folder's parent to Repository, so the command must be
            // enabled only when that cast will succeed.
            if (folder != null && folder.Parent is Repository)
            {
              e.Enabled = true;
            }
          }
          break;
        case "Action.RunProcess":
          {
            IDocument runProcessDoc = BPManager.Instance.CurrentItem as IDocument;
            e.Enabled = BPManager.Instance.CurrentPage != null || runProcessDoc != null;
          }
          break;
        case "Action.CreateDocument":
          IDocument createFromDoc = BPManager.Instance.CurrentItem as IDocument;
          if (createFromDoc != null)
          {
            // This is enabled only for some but not all pages. Taking every page would only copy
            // the whole document.
            e.Enabled = (createFromDoc.Count != BPManager.Instance.SelectedPages.Count && BPManager.Instance.SelectedPages.Count > 0);
          }
          break;
        case "Action.SplitDocument":
          IDocument splitDoc = BPManager.Instance.CurrentItem as IDocument;
          Page currentPage = BPManager.Instance.CurrentPage;
          if (splitDoc != null && currentPage != null && currentPage.Parent == splitDoc)
          {
            // Only surpress split when the selected page is the first page of the document
            e.Enabled = splitDoc[0] != currentPage;
          }
          break;
        case "Action.SplitDocumentHere":
          IDocument splitHere = BPManager.Instance.CurrentItem as IDocument;
          Page selectedPage = null;
          if (BPManager.Instance.SelectedPages.Count > 0)
          {
            selectedPage = BPManager.Instance.SelectedPages[0];
            if (splitHere != null && selectedPage != null && selectedPage.Parent == splitHere)
            {
              // Only surpress split when the selected page is the first page of the document
              e.Enabled = splitHere[0] != selectedPage;
            }
          }
          else
          {
            e.Enabled = false;
          }
          break;
        case "Action.SetAsDefault":
          SampleImage image = source as SampleImage;
          if (image == null)
            image = BPManager.Instance.CurrentItem as SampleImage;
          if (image != null)
          {
            e.Enabled = true;
            e.Checked = image.IsDefault;
          }
          else
          {
            e.Enabled = false;
            e.Checked = false;
          }
          break;
        case "Action.ClearFields":
          OnUpdateActionClearFields(e);
          break;
        case "Action.StoreItem":
          // A document can be stored only when it is valid and no store is in progress. Folders
          // and repositories are allowed even during a store. With no current item it stays
          // disabled.
          e.Enabled = BPManager.Instance.CurrentItem != null && ((!BPManager.Instance.SessionProcessor.IsStoring && BPManager.Instance.CurrentItem.ItemType == SessionItemType.Document && ((IDocument)BPManager.Instance.CurrentItem).IsValid)
                       || BPManager.Instance.CurrentItem.ItemType == SessionItemType.Folder || BPManager.Instance.CurrentItem.ItemType == SessionItemType.Repository);
          break;
        case "Action.AddProcess":
          e.Enabled = BPManager.Instance.CurrentSession != null;
          break;
        case "Action.StoreAll":
          e.Enabled = BPManager.Instance.CurrentSession != null
                       && BPManager.Instance.CurrentSession.DocumentManager.Count > 0
                       && !BPManager.Instance.SessionProcessor.IsStoring;
          break;
        case "Action.TestProcess":
          e.Enabled = BPManager.Instance.CurrentItem != null && BPManager.Instance.CurrentItem.ItemType == SessionItemType.Process;
          break;
      }
    }

    /// <summary>
    /// Method to determine if the clear fields command should be enabled
    /// </summary>
    /// <param name="e">Command event arguements</param>
    protected virtual void OnUpdateActionClearFields(Project.Command e)
    {
    }

    protected virtual void OnUpdateActionClearFields(CommandUpdateArgs updateArgs)
    {
      OnUpdateActionClearFields(updateArgs.Command);
    }

    protected virtual void OnUpdateActionClearTags(CommandUpdateArgs updateArgs)
    {
    }

    /// <summary>
    /// Method to determine if the change template command is slected
    /// </summary>
    /// <param name="source">The source of the command</param>
    /// <param name="e">The command event arguements</param>
    protected virtual void OnUpdateActionChangeTemplate(object source, Project.Command e)
    {
      ISessionItem item = source as ISessionItem;
      DocumentClass documentClass = BPManager.Instance.FindDocumentClass(item);
      // The item resolves to the document class whose template is changed.
      e.Enabled = documentClass != null && documentClass is IObnevioDocumentClass;
    }

    /// <summary>
    /// Method to determine if the scan sample image command is enabled
    /// </summary>
    /// <param name="source">The source of the command</param>
    /// <param name="e">The command event arguements</param>
    protected virtual void OnUpdateActionScanSampleImage(object source, Project.Command e)
    {
      // These commands are enabled and shown only when the document class has the SampleImages
      // flag. With no item or class found, they stay disabled but keep their previous visibility.
      ISessionItem item = source as ISessionItem;
      if (item != null)
      {
        DocumentClass docClass = BPManager.Instance.FindDocumentClass(item);
        if (docClass != null)
        {
          e.Enabled = docClass.HasFlag(DocumentClassFlags.SampleImages);
          e.Visible = docClass.HasFlag(DocumentClassFlags.SampleImages);
        }
      }
    }

    /// <summary>
    /// Method to determine if the import sample image command is enabled
    /// </summary>
    /// <param name="source">The source of the command</param>
    /// <param name="e">The command event arguements</param>
    protected virtual void OnUpdateActionImportSampleImage(object source, Project.Command e)
    {
      ISessionItem item = source as ISessionItem;
      if (item != null)
      {
        DocumentClass docClass = BPManager.Instance.FindDocumentClass(item);
        if (docClass != null)
        {
          e.Enabled = docClass.HasFlag(DocumentClassFlags.SampleImages);
          e.Visible = docClass.HasFlag(DocumentClassFlags.SampleImages);
        }
      }
    }

    /// <summary>
    /// Model for thecode that will be executed when the import sample image
    /// command is clicked.
    /// </summary>
    /// <param name="sender">The item that triggered the import sample image command</param>
    /// <param name="args">The click event arguements</param>
    protected virtual void OnImportSampleImage(object sender, CommandClickedArgs args)
    {
      ISessionItem item = sender as ISessionItem;
      if (item == null)
        item = BPManager.Instance.CurrentItem;
      // A null sender falls back to CurrentItem; other item types are ignored.
      if (item.ItemType == SessionItemType.SampleImages)
      {
        ((SampleImages)item).ImportSampleImage();
      }
      else if (item.ItemType == SessionItemType.SampleImage)
      {
        ((SampleImage)item).ImportSampleImage();
      }
      else if (item.ItemType == SessionItemType.DocumentClass)
      {
        ((DocumentClass)item).SampleImages.ImportSampleImage();
      }
    }

    /// <summary>
    /// Model for the code that will be executed when the scan sample image command
    /// is clicked.
    /// </summary>
    /// <param name="sender">The item that triggered the scan sample image command</param>
    /// <param name="args">The click event arguements</param>
    protected virtual void OnScanSampleImage(object sender, CommandClickedArgs args)
    {
      ISessionItem item = sender as ISessionItem;
      if (item == null)
        item = BPManager.Instance.CurrentItem;
      if (item.ItemType == SessionItemType.SampleImages ||
          item.ItemType == SessionItemType.SampleImage ||
          item.ItemType == SessionItemType.DocumentClass)
      {
        // This scans one page and passes its image file to the item that asked for it.
        string image = BPManager.Instance.SessionProcessor.ScanSinglePage().ImageFile;
        BPManager.Instance.SessionProcessor.ProcessScannedImage(item, image);
      }
    }

    /// <summary>
    /// Model for the code that will be executed when the set default sample image command
    /// is clicked.
    /// </summary>
    /// <param name="sender">The item that triggered the set default sample image command</param>
    /// <param name="args">The click event arguements</param>
    protected virtual void OnSetSampleImageAsDefault(object sender, CommandClickedArgs args)
    {
      SampleImage image = sender as SampleImage;
      if (image != null)
      {
        image.SetAsDefault();
      }
    }

    /// <summary>
    /// Moves the current document to a new folder.
    /// </summary>
    private void OnMoveToNewFolder()
    {
      IDocument doc = BPManager.Instance.CurrentItem as IDocument;
      if (doc != null)
      {
        OnMoveToNewFolder(doc);
      }
    }

    /// <summary>
    /// When a use right clicks and selects move to new folder move the selected
    /// document to a new folder in the repository of the current document's folder.
    /// </summary>
    /// <param name="doc">The document to move</param>
    protected virtual void OnMoveToNewFolder(IDocument doc)
    {
      Folder parentFolder = doc.Parent as Folder;
      if (parentFolder != null)
      {
        // The direct cast relies on the update rule that a Repository is the folder's parent.
        Repository repo = (Repository)parentFolder.Parent;
        Folder newFolder = new Folder();
        string newName = Resources.DefaultNewFolderName;
        // The name is made unique within the repository, starting from the default folder name.
        newName = DesignUtils.SuggestNewFolderName(newName, repo);

        newFolder.Name = newName;
        repo.Add(newFolder);

        // The folder is added to the repository first and then announced, so the move target
        // already exists when the document is moved.
        BPManager.Instance.ItemProcessor.AddItem(repo, newFolder);
        BPManager.Instance.ItemProcessor.MoveItem(doc, newFolder, -1);
      }
    }

    /// <summary>
    /// Model for the code that will be executed when the run process command
    /// is clicked.
    /// </summary>
    /// <param name="sender">The item that triggered the run process command</param>
    /// <param name="args">The click event arguements</param>
    protected virtual void OnRunProcess(object sender, CommandClickedArgs args)
    {
      IDocument doc = BPManager.Instance.CurrentItem as IDocument;
      Page page = null;
      if (doc == null)
      {
        page = BPManager.Instance.CurrentPage;
        if (page == null)
        {
          return;
        }
      }
      // A document takes precedence over the current page; with neither there is nothing to run.
      if (doc == null && page == null) return;
      Type type = sender as Type;
      if (type != null)
      {
        // A single process Type is created fresh and run with its wizard. Processes from lists run
        // with default settings.
        object process = Activator.CreateInstance(type);
        if (doc != null)
          OnRunProcess(process, doc, true);
        else
          OnRunProcess(process, page, true);
      }
      else
      {
        DocumentClass manager = sender as DocumentClass;
        if (manager != null)
        {
          foreach (ProcessProxy descriptor in manager.ImageProcesses)
          {
            if (doc != null)
              OnRunProcess(descriptor, doc, false);
            else
              OnRunProcess(descriptor, page, false);
          }
        }
        else
        {
          // Any other sender must be this pair type, or the unboxing throws.
          KeyValuePair<string, ProcessList> enumerator =
              (KeyValuePair<string, ProcessList>)sender;
          foreach (ProcessProxy descriptor in enumerator.Value)
          {
            if (doc != null)
              OnRunProcess(descriptor, doc, false);
            else
              OnRunProcess(descriptor, page, false);
          }
        }
      }
    }

    /// <summary>
    /// Runs the selected process on doc.
    /// </summary>
    /// <param name="process">The selected process to run</param>
    /// <param name="doc">The doc to run the process on</param>
    /// <param name="showWizard">If true show wizard if process supports one
    ///  if false simply configure with default settings</param>
    protected virtual void OnRunProcess(object process, IDocument doc, bool showWizard)
    {
    }
    /// <summary>
    /// Runs the selected process on doc.
    /// </summary>
    /// <param name="process">The selected process to run</param>
    /// <param name="page">The page to run the process on</param>
    /// <param name="showWizard">If true show wizard if process supports one
    ///  if false simply configure with default settings</param>
    protected virtual void OnRunProcess(object process, Page page, bool showWizard)
    {
    }

    /// <summary>
    /// Handles when the user selects add process for that type
    /// </summary>
    /// <param name="type">The type of process to add</param>
    protected virtual void OnAddProcessToProfile(Type type, CommandClickedArgs args)
    {
    }

    /// <summary>
    /// Splits the current document at the current or the first selected page.
    /// </summary>
    /// <param name="fromContextMenu">True to use the first selected page</param>
    private void OnSplitDocumentFromPage(bool fromContextMenu)
    {
      IDocument doc = BPManager.Instance.CurrentItem as IDocument;

      // From the context menu the first selected page is used, so an empty selection would fail on
      // the index; the update rule disables the command in that case.
      Page page = fromContextMenu ? BPManager.Instance.SelectedPages[0] : BPManager.Instance.CurrentPage;
      if (doc != null && page != null && page.Parent == doc)
      {
        OnSplitDocumentFromPage(doc, page);
      }
    }

    /// <summary>
    /// Method that runs a method to prompt the user to combine the selected pages
    /// into a new document.
    /// </summary>
    private void OnCreateDocumentFromPage()
    {
      IDocument doc = BPManager.Instance.CurrentItem as IDocument;
      List<Page> pages = new List<Page>(BPManager.Instance.SelectedPages);
      // Same rule as the update: at least one page, but not all of them.
      if (doc != null && pages.Count != 0 && pages.Count != doc.Count)
      {
        OnCreateDocumentFromPage(doc, pages);
      }
    }

    /// <summary>
    /// Method to combine selected pages into a new document.
    /// </summary>
    /// <param name="doc">Document with the pages</param>
    /// <param name="pages">Pages selected</param>
    protected virtual void OnCreateDocumentFromPage(IDocument doc, List<Page> pages)
    {
      bool createIt = true;
      if (ShouldPromptToCreateDocument)
      {
        // Allow an "are you sure you want to create from?" prompt
        string message = FormatPageMessage(pages);
        if (pages.Count == 1)
          message = string.Format(Resources.ConfirmCreateDocumentFromPage, message);
        else
          message = string.Format(Resources.ConfirmCreateDocumentFromPages, message);
        createIt = BPManager.ShowMessageBox(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
      }

      if (createIt)
      {

        // The copy is made from the selected pages only, and the new document is added beside the
        // original under the same parent.
        IDocument newDoc = doc.CreateCopy(true, true, pages);
        BPManager.Instance.ItemProcessor.AddItem(doc.Parent, newDoc);
        BPManager.Instance.ItemProcessor.SelectItem(newDoc);

      }
    }

    /// <summary>
    /// Property that determines whether or not the user should be prompted
    /// before splitting a document into a new document.
    /// </summary>
    protected virtual bool ShouldPromptToCreateDocument
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Called when the split document command is clicked.  Splits the current
    /// document into two with the chosen page having moved into a new document.
    /// </summary>
    /// <param name="doc">The document to split</param>
    /// <param name="page">The page to start the new document with</param>
    protected virtual void OnSplitDocumentFromPage(IDocument doc, Page page)
    {
      if (doc == null || page == null)
        return;
      int startPage = doc.IndexOf(page);
      if (startPage != -1) // Should always be true but validating to be safe
      {
        // The copy is taken from startPage onward. For a 5-page document split at index 2, the new
        // document gets pages 3 to 5.
        IDocument newDoc = doc.CreateCopy(true, true, startPage);
        bool selectAfterAdd = true;
        AddItemOptions args = new AddItemOptions() { SelectAfterAdd = selectAfterAdd };
        BPManager.Instance.ItemProcessor.AddItem(doc.Parent, newDoc, args);
        BPManager.Instance.ItemProcessor.SelectItem(newDoc);
      }
    }


    /// <summary>
    /// Stores the current session.
    /// </summary>
    protected virtual void OnStoreAll(object sender, CommandClickedArgs args)
    {
      // This stores the whole document manager. The update rule requires a session, so this is not
      // reached when CurrentSession is null.
      BPManager.Instance.SessionProcessor.StoreItem(BPManager.Instance.CurrentSession.DocumentManager);
    }

    /// <summary>
    /// Stores the current item.
    /// </summary>
    protected virtual void OnStoreItem(object sender, CommandClickedArgs args)
    {
      // The sender is used if it can be revised; otherwise the current item is used; if neither
      // works nothing is stored.
      IRevisionItem item = sender as IRevisionItem;
      if (item == null && BPManager.Instance.CurrentItem is IRevisionItem)
      {
        item = BPManager.Instance.CurrentItem as IRevisionItem;
      }
      if (item == null)
      {
        return;
      }
      BPManager.Instance.SessionProcessor.StoreItem(item);
    }

    /// <summary>
    /// Opens template selection UI when change template menu item clicked.
    /// </summary>
    protected virtual void OnChangeTemplate(object sender, CommandClickedArgs args)
    {
      ISessionItem item = sender as ISessionItem;
      if (item == null)
      {
        return;
      }
      IObnevioDocumentClass scanner = BPManager.Instance.FindDocumentClass(item) as IObnevioDocumentClass;
      if (scanner != null)
      {
        scanner.ChangeTemplate();
      }
    }

    /// <summary>
    /// Called when the clear fields command is clicked.
    /// </summary>
    protected virtual void OnClearFields(object sender, CommandClickedArgs args)
    {
    }

    protected virtual void OnClearTags(object sender, CommandClickedArgs args)
    {
    }

    /// <summary>
    /// Called when a process type is chosen from the add process command.
    /// </summary>
    protected virtual void OnActionAddProcess(Type type)
    {
    }

    protected virtual void OnActionAddProcess(CommandArgs args, Type processType)
    {
      OnActionAddProcess(processType);
    }

    /// <summary>
    /// Called when the test process command is clicked.
    /// </summary>
    protected virtual void OnTestProcess(object sender, CommandClickedArgs args)
    {
    }

    #endregion Actions UI
  }
}
