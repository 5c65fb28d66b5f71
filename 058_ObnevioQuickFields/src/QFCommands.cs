/*
 * Registers the application's menu and toolbar commands on top of BPCommands and answers their
 * click and update events. The Create*Commands overrides build Command objects with an ID, texts,
 * icon, group metadata and a rank, wire Clicked and Update to a group handler, and add them with
 * AddCommand. Click handlers switch on the command ID and call an action method; update handlers
 * set Enabled, Visible, Checked or DisplayName from the current session, item, engine and operator
 * rights. Shared state is the nine Metadata fields, the lazily made slide show runner, the
 * IsScanningSampleImage flag and DocumentReassignment.LastAssignment. An ID links a command's
 * creation to its case labels, so renaming one means changing both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;

using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Design;
using Obnevio.UI;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.UI;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;

using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;
using QFUI = Obnevio.QuickFields.UI;

namespace Obnevio.QuickFields
{
    // inside the namespace, so the name is not taken by the namespace Obnevio.Metadata
    using Metadata = Obnevio.UI.ShortcutKeyDialog.Metadata;

    /// <summary>
    /// Commands are built only through virtual Create methods and answered through virtual or
    /// overridden handlers, so a subclass can replace, skip or extend a single command by
    /// overriding the method that builds it or the handler case that serves it.
    /// </summary>
    public class QFCommands : BPCommands
    {
        #region Constructor

        /// <summary>
        /// Builds the nine shared Metadata objects before any command exists, because the create
        /// methods add these same instances to their commands, or new Metadata objects derived from
        /// them with an extra value such as 11, 200 or 1000. Each group gets its own resource name
        /// and third value, from 10 for File up to 80 for the slide show. The rtl value is passed
        /// unchanged to BPCommands.
        /// </summary>
        public QFCommands(RightToLeft rtl) : base(rtl)
        {
            fileMetadata = new Metadata(Resources.FileCommand, -1, 10);
            editMetadata = new Metadata(Resources.EditCommand, -1, 20);
            viewMetadata = new Metadata(Resources.ViewCommand, -1, 30);
            scanMetadata = new Metadata(Resources.ScanCommand, -1, 40);
            configurationMetadata = new Metadata(Resources.ConfigurationCommand, -1, 50);
            revisionMetadata = new Metadata(Resources.RevisionCommand, -1, 55);
            howToMetadata = new Metadata(Resources.HowToCommand, -1, 65);
            toolsMetadata = new Metadata(Resources.ToolsCommand, -1, 70);
            slideShowMetadata = new Metadata(Resources.SlideShowCommand, -1, 80);
        }

        #endregion

        #region Overrides for Commands

        #region Headers

        /// <summary>
        /// Group name passed to AddMetadata by every Tools command built here; a subclass that
        /// overrides it moves all those commands at once without touching their create methods.
        /// </summary>
        protected virtual string ToolsCommand
        {
            get { return Resources.ToolsCommand; }
        }

        /// <summary>
        /// Group name passed to AddMetadata by the four HowTo commands; like ToolsCommand it comes
        /// from the resources unless a subclass overrides it.
        /// </summary>
        protected virtual string HowToCommand
        {
            get { return Resources.HowToCommand; }
        }

        /// <summary>
        /// Reads the global session processor with an "as" cast, so it yields null when that
        /// processor is of another type. The File, Scan and scan-into-document code calls members
        /// on it directly, so those handlers expect a QFSessionProcessor to be installed.
        /// </summary>
        protected virtual QFSessionProcessor QFSessionProcessor
        {
            get { return BPManager.Instance.SessionProcessor as QFSessionProcessor; }
        }

        #endregion

        /// <summary>
        /// Kept as an override point; all work happens in base.Create.
        /// </summary>
        public override void Create()
        {
            base.Create();
        }

        /// <summary>
        /// The QuickFields file commands are added first and base.CreateFileCommands runs last, so
        /// the base class registers its own File entries after these. Their ranks run 1, 2, 6, 7,
        /// 8, 10, 15, 16, 17, 21 and 22 across the calls below.
        /// </summary>
        protected override void CreateFileCommands()
        {
            CreateFileNewSession();
            CreateFileNewSessionWizard();
            CreateFileOpenSessionFromComputer();
            CreateFileOpenSessionFromServer();
            CreateFileOpenRecentSession();
            CreateFileSaveSession();
            CreateFileSaveSessionAs();
            CreateFileImportSession();
            CreateFileExportSession();
            CreateFileDownloadSession();
            CreateFilePublishSession();

            base.CreateFileCommands();
        }

        /// <summary>
        /// Shows the pattern every create method in this class follows: a new Command gets display
        /// text, description, an ID, an icon, a group name through AddMetadata plus a shared
        /// Metadata object, and a rank, then its Clicked and Update events go to one group handler
        /// before AddCommand registers it.
        /// </summary>
        protected virtual void CreateFileNewSession()
        {
            Command newSessionCommand = new Command();
            newSessionCommand.DisplayName = Resources.Command_NewSession;
            newSessionCommand.Description = Resources.Command_NewSessionDesc;
            // FileItemClicked answers this ID by closing the current session and opening a new
            // default-named one; FileItemUpdate has no case for it, so its state comes from the
            // default branch there.
            newSessionCommand.ID = "File.New";
            newSessionCommand.IconFile = Resources.New;

            // FileCommand names the group; fileMetadata is the shared File Metadata instance built
            // in the constructor, so every File command refers to the same object.
            newSessionCommand.AddMetadata(FileCommand);
            newSessionCommand.Metadata.Add(fileMetadata);
            newSessionCommand.SuggestedRank = 1;

            // Both events go to the File handlers, which switch on the ID set above; a command
            // whose ID has no case there gets only the default treatment.
            newSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
            newSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(newSessionCommand);
        }

        /// <summary>
        /// Unlike "File.New", which builds the session directly in FileItemClicked, this ID hands
        /// the whole flow to QFSessionProcessor.CreateNewSession. No icon is set.
        /// </summary>
        protected virtual void CreateFileNewSessionWizard()
        {
            Command newSessionWizardCommand = new Command();
            newSessionWizardCommand.DisplayName = Resources.Command_NewSessionWizard;
            newSessionWizardCommand.Description = Resources.Command_NewSessionWizardDesc;
            newSessionWizardCommand.ID = "File.New.Wizard";

            newSessionWizardCommand.AddMetadata(FileCommand);
            newSessionWizardCommand.Metadata.Add(fileMetadata);
            newSessionWizardCommand.SuggestedRank = 2;

            newSessionWizardCommand.Clicked += new CommandClickHandler(FileItemClicked);
            newSessionWizardCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(newSessionWizardCommand);
        }

        /// <summary>
        /// Builds a plain "File.Open" command at rank 5 with the same handlers as the other File
        /// commands; FileItemClicked has no case for this ID, so a click goes to the default branch
        /// and then to base.FileItemClicked.
        /// </summary>
        protected virtual void CreateFileOpenSession()
        {
            Command openSessionCommand = new Command();
            openSessionCommand.DisplayName = Resources.Command_OpenSession;
            openSessionCommand.Description = Resources.Command_OpenSessionDesc;
            openSessionCommand.ID = "File.Open";
            openSessionCommand.IconFile = Resources.Open;

            openSessionCommand.AddMetadata(FileCommand);
            openSessionCommand.Metadata.Add(fileMetadata);
            openSessionCommand.SuggestedRank = 5;

            openSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
            openSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(openSessionCommand);
        }

        /// <summary>
        /// Clicking calls QFSessionProcessor.OpenSessionFromComputer; the command shares the Open
        /// icon with "File.Open".
        /// </summary>
        protected virtual void CreateFileOpenSessionFromComputer()
        {
            Command openSessionFromComputerCommand = new Command();
            openSessionFromComputerCommand.DisplayName = Resources.Command_OpenSessionFromComputer;
            openSessionFromComputerCommand.Description = Resources.Command_OpenSessionFromComputerDesc;
            openSessionFromComputerCommand.ID = "File.OpenFromComputer";
            openSessionFromComputerCommand.IconFile = Resources.Open;

            openSessionFromComputerCommand.AddMetadata(FileCommand);
            openSessionFromComputerCommand.Metadata.Add(fileMetadata);
            openSessionFromComputerCommand.SuggestedRank = 6;

            openSessionFromComputerCommand.Clicked += new CommandClickHandler(FileItemClicked);
            openSessionFromComputerCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(openSessionFromComputerCommand);
        }

        /// <summary>
        /// Clicking calls QFSessionProcessor.OpenSessionFromServer; no icon is set.
        /// </summary>
        protected virtual void CreateFileOpenSessionFromServer()
        {
            Command openSessionFromServerCommand = new Command();
            openSessionFromServerCommand.DisplayName = Resources.Command_OpenSessionFromServer;
            openSessionFromServerCommand.Description = Resources.Command_OpenSessionFromServerDesc;
            openSessionFromServerCommand.ID = "File.OpenFromServer";

            openSessionFromServerCommand.AddMetadata(FileCommand);
            openSessionFromServerCommand.Metadata.Add(fileMetadata);
            openSessionFromServerCommand.SuggestedRank = 7;

            openSessionFromServerCommand.Clicked += new CommandClickHandler(FileItemClicked);
            openSessionFromServerCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(openSessionFromServerCommand);
        }

        /// <summary>
        /// Creates the "File.OpenRecent" parent and ten unnamed child slots below it. The parent
        /// click calls OpenRecentSession; the children are resolved by their numeric suffix in
        /// FileItemClicked and captioned or hidden in FileItemUpdate.
        /// </summary>
        protected virtual void CreateFileOpenRecentSession()
        {
            Command openRecentSessionCommand = new Command();
            openRecentSessionCommand.DisplayName = Resources.Command_OpenRecentSession;
            openRecentSessionCommand.Description = Resources.Command_OpenRecentSessionDesc;
            openRecentSessionCommand.ID = "File.OpenRecent";

            openRecentSessionCommand.AddMetadata(FileCommand);
            openRecentSessionCommand.Metadata.Add(fileMetadata);
            openRecentSessionCommand.SuggestedRank = 8;

            openRecentSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
            openRecentSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            // The parent is registered before its children, and the loop then reuses the same
            // variable for each child, so the parent reference is no longer held after this line.
            base.AddCommand(openRecentSessionCommand);

            // Add ten child commands that will be filled in when showing the menu item
            for (int i = 0; i < 10; i++)
            {
                // Each slot starts with an empty display name; FileItemUpdate names it after its
                // recent session and hides the slots past the end of the list.
                openRecentSessionCommand = new Command();
                openRecentSessionCommand.DisplayName = string.Empty;
                // Child IDs run "File.OpenRecent0" through "File.OpenRecent9". FileItemClicked and
                // FileItemUpdate cut the "File.OpenRecent" prefix off and parse the rest as a
                // 0-based index, so "File.OpenRecent3" means the fourth entry of
                // QFSessionManager.Instance.RecentSessions.
                openRecentSessionCommand.ID = "File.OpenRecent" + i.ToString();
                // The children carry the parent's display-name resource as metadata instead of the
                // File group name, and they get no fileMetadata object.
                openRecentSessionCommand.AddMetadata(Resources.Command_OpenRecentSession);
                // The child's rank equals its index, 0 to 9, matching the order in which
                // FileItemUpdate captions the slots from the recent session list.
                openRecentSessionCommand.SuggestedRank = i;

                openRecentSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
                openRecentSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

                base.AddCommand(openRecentSessionCommand);
            }
        }

        /// <summary>
        /// Clicking calls QFSessionProcessor.DownloadSession; FileItemUpdate enables it only with a
        /// current session, no publishing, no running engine and no processing.
        /// </summary>
        protected virtual void CreateFileDownloadSession()
        {
            Command downloadSessionCommand = new Command();
            downloadSessionCommand.DisplayName = Resources.Command_DownloadSession;
            downloadSessionCommand.Description = Resources.Command_DownloadSessionDesc;
            downloadSessionCommand.ID = "File.DownloadSession";
            downloadSessionCommand.IconFile = Resources.DownloadSession;

            downloadSessionCommand.AddMetadata(FileCommand);
            downloadSessionCommand.Metadata.Add(fileMetadata);
            downloadSessionCommand.SuggestedRank = 10;

            downloadSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
            downloadSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(downloadSessionCommand);
        }

        /// <summary>
        /// Clicking calls QFSessionProcessor.SaveSession. FileItemUpdate gives it the same rule as
        /// Save As, Export and Publish: disabled while publishing, without a session, while the
        /// engine runs, while processing, or when the session is view-only.
        /// </summary>
        protected virtual void CreateFileSaveSession()
        {
            Command saveSessionCommand = new Command();
            saveSessionCommand.DisplayName = Resources.Command_SaveSession;
            saveSessionCommand.Description = Resources.Command_SaveSessionDesc;
            saveSessionCommand.ID = "File.Save";
            saveSessionCommand.IconFile = Resources.Save;

            saveSessionCommand.AddMetadata(FileCommand);
            saveSessionCommand.Metadata.Add(fileMetadata);
            saveSessionCommand.SuggestedRank = 15;

            saveSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
            saveSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(saveSessionCommand);
        }

        /// <summary>
        /// Clicking calls QFSessionProcessor.SaveCurrentSessionAs; its enable rule is the one
        /// shared with "File.Save".
        /// </summary>
        protected virtual void CreateFileSaveSessionAs()
        {
            Command saveSessionAsCommand = new Command();
            saveSessionAsCommand.DisplayName = Resources.Command_SaveSessionAs;
            saveSessionAsCommand.Description = Resources.Command_SaveSessionAsDesc;
            saveSessionAsCommand.ID = "File.SaveAs";

            saveSessionAsCommand.AddMetadata(FileCommand);
            saveSessionAsCommand.Metadata.Add(fileMetadata);
            saveSessionAsCommand.SuggestedRank = 16;

            saveSessionAsCommand.Clicked += new CommandClickHandler(FileItemClicked);
            saveSessionAsCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(saveSessionAsCommand);
        }

        /// <summary>
        /// Clicking moves focus to the property viewer control before
        /// QFSessionProcessor.PublishSession runs; the enable rule is the one shared with
        /// "File.Save", so a view-only session cannot be published.
        /// </summary>
        protected virtual void CreateFilePublishSession()
        {
            Command publishSession = new Command();
            publishSession.DisplayName = Resources.Command_PublishSession;
            publishSession.Description = Resources.Command_PublishSessionDesc;
            publishSession.ID = "File.Publish";
            publishSession.IconFile = Resources.PublishSession;

            publishSession.AddMetadata(FileCommand);
            publishSession.Metadata.Add(fileMetadata);
            publishSession.SuggestedRank = 17;

            publishSession.Clicked += new CommandClickHandler(FileItemClicked);
            publishSession.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(publishSession);
        }

        /// <summary>
        /// Clicking calls QFSessionProcessor.ImportSession; FileItemUpdate has no case for
        /// "File.Import", so the default rule applies: enabled when no engine runs and nothing is
        /// processing.
        /// </summary>
        protected virtual void CreateFileImportSession()
        {
            Command fileImportSessionCommand = new Command();
            fileImportSessionCommand.DisplayName = Resources.Command_FileImportSession;
            fileImportSessionCommand.Description = Resources.Command_FileImportSessionDesc;
            fileImportSessionCommand.ID = "File.Import";
            fileImportSessionCommand.IconFile = Resources.ImportSession;

            fileImportSessionCommand.AddMetadata(FileCommand);
            fileImportSessionCommand.Metadata.Add(fileMetadata);
            fileImportSessionCommand.SuggestedRank = 21;

            fileImportSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
            fileImportSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(fileImportSessionCommand);
        }

        /// <summary>
        /// Clicking calls QFSessionProcessor.ExportSession; unlike Import, Export falls under the
        /// view-only rule shared with "File.Save".
        /// </summary>
        protected virtual void CreateFileExportSession()
        {
            Command fileExportSessionCommand = new Command();
            fileExportSessionCommand.DisplayName = Resources.Command_FileExportSession;
            fileExportSessionCommand.Description = Resources.Command_FileExportSessionDesc;
            fileExportSessionCommand.ID = "File.Export";
            fileExportSessionCommand.IconFile = Resources.ExportSession;

            fileExportSessionCommand.AddMetadata(FileCommand);
            fileExportSessionCommand.Metadata.Add(fileMetadata);
            fileExportSessionCommand.SuggestedRank = 22;

            fileExportSessionCommand.Clicked += new CommandClickHandler(FileItemClicked);
            fileExportSessionCommand.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(fileExportSessionCommand);
        }

        /// <summary>
        /// Here base.CreateActionCommands runs first and the QuickFields action commands follow,
        /// the reverse of the file group; the calls below add scan-into, the assign commands,
        /// template, process, sample and document class commands.
        /// </summary>
        protected override void CreateActionCommands()
        {
            // Base action commands such as "Action.TestProcess" are created inside this call
            // through the overrides further down, so they exist before the QuickFields ones.
            base.CreateActionCommands();

            CreateActionScanIntoDocument();
            CreateActionAssignDocument();
            CreateActionAssignDocumentToDocumentClass();
            CreateActionAssignFolder();
            CreateActionAssignDocumentLast();

            CreateChangeTemplateCommand();

            CreateInsertLocalEnhancement();
            CreateInsertConditionalProcess();

            CreateSampleImageFromTest();
            CreateTestSingleProcess();

            CreateSaveOutputTextCommand();

            CreateAddDocumentClassCommand();
            CreateModifyDocumentClass();
            CreateUpdateDocumentClass();
            CreateModifyAllDocumentClasses();
            CreateActionEnableRunAtStore();
        }

        /// <summary>
        /// Adds "Help.Reactivate" after the base help commands.
        /// </summary>
        protected override void CreateHelpCommands()
        {
            base.CreateHelpCommands();

            CreateReactivateCommand();
        }

        /// <summary>
        /// Offered for documents and pages. ActionItemClicked passes the resolved sender item cast
        /// to QFDocument to OnActionScanIntoDocument; ActionItemUpdated enables it only when the
        /// current engine reports CanScanIntoDocument.
        /// </summary>
        protected virtual void CreateActionScanIntoDocument()
        {
            Command actionScanIntoDocument = new Command();
            actionScanIntoDocument.DisplayName = Resources.Command_ScanIntoDocument;
            actionScanIntoDocument.Description = Resources.Command_ScanIntoDocumentDesc;
            actionScanIntoDocument.ID = "Action.ScanIntoDocument";
            actionScanIntoDocument.IconFile = Resources.ScanIntoDocument;

            // ActionCommand is the group name; the SessionItemType values list the item types the
            // command is tied to, and revisionMetadata is the shared Revision Metadata object.
            actionScanIntoDocument.AddMetadata(ActionCommand);
            actionScanIntoDocument.AddMetadata(SessionItemType.Document);
            actionScanIntoDocument.AddMetadata(SessionItemType.Page);
            actionScanIntoDocument.AddMetadata(ActionItemAttribute.All);
            actionScanIntoDocument.Metadata.Add(revisionMetadata);
            actionScanIntoDocument.SuggestedRank = 11;

            actionScanIntoDocument.Clicked += new CommandClickHandler(ActionItemClicked);
            actionScanIntoDocument.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(actionScanIntoDocument);
        }

        /// <summary>
        /// Tied to pages only. A click calls OnAssignDocument with the raw sender and showUI true,
        /// so the assign dialog opens unless the sender is a document class.
        /// </summary>
        protected virtual void CreateActionAssignDocument()
        {
            Command actionAssignDocument = new Command();
            actionAssignDocument.DisplayName = Resources.Command_AssignDocument;
            actionAssignDocument.Description = Resources.Command_AssignDocumentDesc;
            actionAssignDocument.ID = "Action.AssignDocument";
            actionAssignDocument.IconFile = Resources.AssignDocument;

            actionAssignDocument.AddMetadata(ActionCommand);
            actionAssignDocument.AddMetadata(SessionItemType.Page);
            actionAssignDocument.AddMetadata(ActionItemAttribute.All);
            actionAssignDocument.Metadata.Add(revisionMetadata);
            actionAssignDocument.SuggestedRank = 10;

            actionAssignDocument.Clicked += new CommandClickHandler(ActionItemClicked);
            actionAssignDocument.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(actionAssignDocument);
        }

        /// <summary>
        /// Same texts and icon as "Action.AssignDocument" but built as a CommandChoice and tied to
        /// document classes. ActionItemClicked sends both IDs to the same OnAssignDocument call.
        /// </summary>
        protected virtual void CreateActionAssignDocumentToDocumentClass()
        {
            // CommandChoice is used here and for the two Insert commands; their click handlers
            // receive a sender that is not a session item (a document class here, a process Type
            // for the Insert commands).
            CommandChoice actionAssignDocument = new CommandChoice();
            actionAssignDocument.DisplayName = Resources.Command_AssignDocument;
            actionAssignDocument.Description = Resources.Command_AssignDocumentDesc;
            actionAssignDocument.ID = "Action.AssignDocumentToDocumentClass";
            actionAssignDocument.IconFile = Resources.AssignDocument;

            actionAssignDocument.AddMetadata(ActionCommand);
            actionAssignDocument.AddMetadata(SessionItemType.DocumentClass);
            actionAssignDocument.AddMetadata(ActionItemAttribute.All);
            actionAssignDocument.Metadata.Add(revisionMetadata);
            actionAssignDocument.SuggestedRank = 10;

            actionAssignDocument.Clicked += new CommandClickHandler(ActionItemClicked);
            actionAssignDocument.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(actionAssignDocument);
        }

        /// <summary>
        /// Tied to folders and document classes. A click calls OnAssignFolder with the resolved
        /// item as Folder; ActionItemUpdated enables it only for a folder that holds at least one
        /// document.
        /// </summary>
        protected virtual void CreateActionAssignFolder()
        {
            Command actionAssignFolder = new Command();
            actionAssignFolder.DisplayName = Resources.Command_AssignFolder;
            actionAssignFolder.Description = Resources.Command_AssignFolderDesc;
            // Text is set in addition to DisplayName, with its own resource, unlike most commands
            // here.
            actionAssignFolder.Text = Resources.Command_AssignFolderText;
            actionAssignFolder.ID = "Action.AssignFolder";
            actionAssignFolder.IconFile = Resources.AssignDocumentFolder;

            actionAssignFolder.AddMetadata(ActionCommand);
            actionAssignFolder.AddMetadata(SessionItemType.Folder);
            actionAssignFolder.AddMetadata(SessionItemType.DocumentClass);
            actionAssignFolder.AddMetadata(ActionItemAttribute.All);
            actionAssignFolder.Metadata.Add(revisionMetadata);
            actionAssignFolder.SuggestedRank = 1;

            actionAssignFolder.Clicked += new CommandClickHandler(ActionItemClicked);
            actionAssignFolder.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(actionAssignFolder);
        }

        /// <summary>
        /// Calls OnAssignDocument with showUI false, so the options of
        /// DocumentReassignment.LastAssignment are applied without a dialog; ActionItemUpdated
        /// enables it only once a previous assignment has stored them.
        /// </summary>
        protected virtual void CreateActionAssignDocumentLast()
        {
            Command actionAssignDocumentLast = new Command();
            actionAssignDocumentLast.DisplayName = Resources.Command_AssignDocumentLast;
            actionAssignDocumentLast.Description = Resources.Command_AssignDocumentLastDesc;
            actionAssignDocumentLast.ID = "Action.AssignDocumentLast";
            actionAssignDocumentLast.IconFile = Resources.AssignDocumentLast;

            actionAssignDocumentLast.AddMetadata(ActionCommand);
            actionAssignDocumentLast.AddMetadata(SessionItemType.Page);
            actionAssignDocumentLast.AddMetadata(SessionItemType.Document);
            actionAssignDocumentLast.AddMetadata(ActionItemAttribute.All);
            actionAssignDocumentLast.Metadata.Add(revisionMetadata);
            actionAssignDocumentLast.SuggestedRank = 10;

            actionAssignDocumentLast.Clicked += new CommandClickHandler(ActionItemClicked);
            actionAssignDocumentLast.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(actionAssignDocumentLast);
        }

        /// <summary>
        /// A click calls ChangeTemplate with no tab name; ActionItemUpdated enables it only when
        /// the item's designer supports the change template dialog and the operator has the
        /// ManageMetadata right.
        /// </summary>
        protected virtual void CreateChangeTemplateCommand()
        {
            Command changeTemplateCommand = new Command();
            changeTemplateCommand.DisplayName = Resources.Command_ChangeTemplate;
            changeTemplateCommand.Description = Resources.Command_ChangeTemplateDesc;
            changeTemplateCommand.ID = "Action.ChangeTemplate";

            // The icon goes through the AssignIconToCommand helper rather than IconFile;
            // View.FindDocuments does the same.
            AssignIconToCommand(changeTemplateCommand, Resources.ChangeTemplate);

            changeTemplateCommand.AddMetadata(ActionCommand);
            changeTemplateCommand.AddMetadata(SessionItemType.DocumentClass);
            changeTemplateCommand.AddMetadata(SessionItemType.DocumentClass);
            changeTemplateCommand.AddMetadata(SessionItemType.Folder);
            changeTemplateCommand.AddMetadata(SessionItemType.Document);
            changeTemplateCommand.AddMetadata(ActionItemAttribute.All);
            // A new Metadata derived from revisionMetadata with the value 200 is attached, instead
            // of the shared instance.
            changeTemplateCommand.Metadata.Add(new Metadata(revisionMetadata, 200));
            changeTemplateCommand.SuggestedRank = 1;

            changeTemplateCommand.Clicked += new CommandClickHandler(ActionItemClicked);
            changeTemplateCommand.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(changeTemplateCommand);
        }

        /// <summary>
        /// Tied to processes. The click sender is the chosen process Type, passed to
        /// OnAddChildProcess with isLocalEnhancement true, which marks the new child process as
        /// temporary.
        /// </summary>
        protected virtual void CreateInsertLocalEnhancement()
        {
            // Enabled by ActionItemUpdated only when the update source is a ProcessProxy whose
            // runtime type passes IsGenericProcess and that is itself enabled.
            CommandChoice insertLocalEnhancement = new CommandChoice();
            insertLocalEnhancement.DisplayName = Resources.Command_InsertLocalEnhancement;
            insertLocalEnhancement.Description = Resources.Command_InsertLocalEnhancementDesc;
            insertLocalEnhancement.ID = "Action.InsertLocalEnhancement";

            insertLocalEnhancement.AddMetadata(ActionCommand);
            insertLocalEnhancement.AddMetadata(SessionItemType.Process);
            insertLocalEnhancement.AddMetadata(ActionItemAttribute.ContextMenu);
            insertLocalEnhancement.Metadata.Add(new Metadata(configurationMetadata, 11));
            insertLocalEnhancement.SuggestedRank = 1;

            insertLocalEnhancement.Clicked += new CommandClickHandler(ActionItemClicked);
            insertLocalEnhancement.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(insertLocalEnhancement);
        }

        /// <summary>
        /// Same path as InsertLocalEnhancement but with isLocalEnhancement false, so the child
        /// process is kept; ActionItemUpdated shows it only when the source ProcessProxy reports
        /// IsConditional.
        /// </summary>
        protected virtual void CreateInsertConditionalProcess()
        {
            CommandChoice insertConditional = new CommandChoice();
            insertConditional.DisplayName = Resources.Command_InsertConditionalProcess;
            insertConditional.Description = Resources.Command_InsertConditionalProcessDesc;
            insertConditional.ID = "Action.InsertConditionalProcess";

            insertConditional.AddMetadata(ActionCommand);
            insertConditional.AddMetadata(SessionItemType.Process);
            insertConditional.AddMetadata(ActionItemAttribute.ContextMenu);
            insertConditional.Metadata.Add(new Metadata(configurationMetadata, 11));
            insertConditional.SuggestedRank = 1;

            insertConditional.Clicked += new CommandClickHandler(ActionItemClicked);
            insertConditional.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(insertConditional);
        }

        /// <summary>
        /// No item type metadata is added, only the context menu attribute. A click converts the
        /// current designer's sample image; ActionItemUpdated enables it only when that image
        /// exists and IsConvertible is true.
        /// </summary>
        protected virtual void CreateSampleImageFromTest()
        {
            Command convertToSample = new Command();
            convertToSample.DisplayName = Resources.Command_CreateSampleFromTest;
            convertToSample.Description = Resources.Command_CreateSampleFromTestDesc;
            convertToSample.ID = "Action.ConvertToSample";
            convertToSample.IconFile = Resources.CreateSampleFromTest;

            convertToSample.AddMetadata(ActionCommand);
            convertToSample.AddMetadata(ActionItemAttribute.ContextMenu);
            convertToSample.Metadata.Add(new Metadata(configurationMetadata, 22));
            convertToSample.SuggestedRank = 1;

            convertToSample.Clicked += new CommandClickHandler(ActionItemClicked);
            convertToSample.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(convertToSample);
        }

        /// <summary>
        /// Click goes to OnTestThisProcess, which runs TestProcess with the single-process option;
        /// ActionItemUpdated enables it only when the current item is an enabled process.
        /// </summary>
        protected virtual void CreateTestSingleProcess()
        {
            Command actionTestProcess = new Command();
            actionTestProcess.DisplayName = Resources.Command_TestThisProcess;
            actionTestProcess.Description = Resources.Command_TestThisProcessDesc;
            actionTestProcess.ID = "Action.TestThisProcess";
            actionTestProcess.IconFile = Resources.TestThisProcess;

            actionTestProcess.AddMetadata(ActionCommand);
            actionTestProcess.AddMetadata(SessionItemType.Process);
            actionTestProcess.AddMetadata(ActionItemAttribute.All);
            actionTestProcess.Metadata.Add(new Metadata(configurationMetadata, 0));
            actionTestProcess.SuggestedRank = 2;

            actionTestProcess.Clicked += new CommandClickHandler(ActionItemClicked);
            actionTestProcess.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(actionTestProcess);
        }

        /// <summary>
        /// Click asks the output viewer to save its text; ActionItemUpdated enables it only when
        /// that viewer ContainsText.
        /// </summary>
        protected virtual void CreateSaveOutputTextCommand()
        {
            Command saveOutputText = new Command();
            saveOutputText.DisplayName = Resources.Command_AddSaveOutputText;
            saveOutputText.Description = Resources.Command_AddSaveOutputTextDesc;
            saveOutputText.ID = "Action.SaveOutputText";

            saveOutputText.AddMetadata(ActionCommand);
            saveOutputText.Metadata.Add(revisionMetadata);
            saveOutputText.SuggestedRank = 99;

            saveOutputText.Clicked += new CommandClickHandler(ActionItemClicked);
            saveOutputText.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(saveOutputText);
        }

        /// <summary>
        /// Tied to the class manager and document classes. AddDocumentClass and ActionItemUpdated
        /// both limit it to one document class when the Document Classification feature is not
        /// licensed.
        /// </summary>
        protected virtual void CreateAddDocumentClassCommand()
        {
            Command actionAddDocumentClass = new Command();
            actionAddDocumentClass.DisplayName = Resources.Command_AddDocumentClass;
            actionAddDocumentClass.Description = Resources.Command_AddDocumentClassDesc;
            actionAddDocumentClass.ID = "Action.AddDocumentClass";

            actionAddDocumentClass.AddMetadata(ActionCommand);
            actionAddDocumentClass.AddMetadata(SessionItemType.ClassManager);
            actionAddDocumentClass.AddMetadata(SessionItemType.DocumentClass);
            actionAddDocumentClass.AddMetadata(ActionItemAttribute.All);
            actionAddDocumentClass.Metadata.Add(configurationMetadata);
            actionAddDocumentClass.SuggestedRank = 4;

            actionAddDocumentClass.Clicked += new CommandClickHandler(ActionItemClicked);
            actionAddDocumentClass.Update += new CommandUpdateHandler(ActionItemUpdated);

            base.AddCommand(actionAddDocumentClass);
        }

        /// <summary>
        /// Its Update goes to ActionItemUpdatedEx, whose own switch has no case for this ID, so its
        /// state comes from the base ActionItemUpdatedEx call made there. A click calls
        /// UpdateDocumentClasses when at least one class exists.
        /// </summary>
        protected virtual void CreateModifyAllDocumentClasses()
        {
            Command actionModifyAll = new Command();
            actionModifyAll.DisplayName = Resources.Command_ModifyDocumentClasses;
            actionModifyAll.Text = Resources.Command_ModifyDocumentClasses;
            actionModifyAll.Description = Resources.Command_ModifyDocumentClassesDesc;
            actionModifyAll.ID = "Action.ModifyAllDocumentClasses";

            actionModifyAll.AddMetadata(ActionCommand);
            actionModifyAll.AddMetadata(SessionItemType.DocumentClass);
            actionModifyAll.AddMetadata(ActionItemAttribute.All);
            actionModifyAll.SuggestedRank = 5;

            actionModifyAll.Clicked += new CommandClickHandler(ActionItemClicked);
            // The ActionItemUpdatedEx path is also used by the remaining document class commands
            // and by the sample image commands added in the overrides below.
            actionModifyAll.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(actionModifyAll);
        }

        /// <summary>
        /// Resolves the context item as a QFDocumentClass and calls UpdateDocumentClass with true
        /// as the second argument; "Action.UpdateDocumentClass" makes the same call without it.
        /// </summary>
        protected virtual void CreateModifyDocumentClass()
        {
            Command modifyDocumentClass = new Command();
            modifyDocumentClass.DisplayName = Resources.Command_ModifyDocumentClass;
            modifyDocumentClass.Text = Resources.Command_ModifyDocumentClass;
            modifyDocumentClass.Description = Resources.Command_ModifyDocumentClassDesc;
            modifyDocumentClass.ID = "Action.ModifyDocumentClass";

            modifyDocumentClass.AddMetadata(ActionCommand);
            modifyDocumentClass.AddMetadata(SessionItemType.DocumentClass);
            modifyDocumentClass.Metadata.Add(new Metadata(configurationMetadata, 101));
            modifyDocumentClass.SuggestedRank = 20;

            modifyDocumentClass.Clicked += new CommandClickHandler(ActionItemClicked);
            modifyDocumentClass.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(modifyDocumentClass);
        }

        /// <summary>
        /// Same class lookup and error handling as ModifyDocumentClass, but calls the one-argument
        /// UpdateDocumentClass.
        /// </summary>
        protected virtual void CreateUpdateDocumentClass()
        {
            Command updateDocumentClass = new Command();
            updateDocumentClass.DisplayName = Resources.Command_UpdateDocumentClass;
            // Text takes the description resource here, while DisplayName keeps the short name.
            updateDocumentClass.Text = Resources.Command_UpdateDocumentClassDesc;
            updateDocumentClass.Description = Resources.Command_UpdateDocumentClassDesc;
            updateDocumentClass.ID = "Action.UpdateDocumentClass";

            updateDocumentClass.AddMetadata(ActionCommand);
            updateDocumentClass.AddMetadata(SessionItemType.DocumentClass);
            updateDocumentClass.Metadata.Add(new Metadata(configurationMetadata, 101));
            updateDocumentClass.SuggestedRank = 20;

            updateDocumentClass.Clicked += new CommandClickHandler(ActionItemClicked);
            updateDocumentClass.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(updateDocumentClass);
        }

        /// <summary>
        /// Private and not virtual, so subclasses cannot replace it. A click flips RunAtStore on
        /// the resolved item when it is a QFDocumentClass and does nothing for other items.
        /// </summary>
        void CreateActionEnableRunAtStore()
        {
            Command enableRunAtStore = new Command();
            enableRunAtStore.DisplayName = Resources.Command_EnableRunAtStore;
            enableRunAtStore.Text = Resources.Command_EnableRunAtStore;
            enableRunAtStore.Description = Resources.Command_EnableRunAtStoreDesc;
            enableRunAtStore.ID = "Action.EnableRunAtStore";

            enableRunAtStore.AddMetadata(ActionCommand);
            enableRunAtStore.AddMetadata(SessionItemType.DocumentClass);

            enableRunAtStore.Clicked += new CommandClickHandler(ActionItemClicked);
            enableRunAtStore.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(enableRunAtStore);
        }

        /// <summary>
        /// Renames the base "Action.TestProcess" command and adds "Action.TestProcessOnEDoc" beside
        /// it.
        /// </summary>
        protected override void CreateActionTestProcess()
        {
            base.CreateActionTestProcess();

            // The lookup by ID relies on base.CreateActionTestProcess having registered this
            // command, so these lines stay after the base call.
            BaseProject.CommandManager["Action.TestProcess"].DisplayName = Resources.Command_TestProcessesName;
            BaseProject.CommandManager["Action.TestProcess"].Description = Resources.Command_TestProcessesDesc;

            // A click runs TestProcess with the eDoc option; ActionItemUpdated shows it only for a
            // process nested somewhere below a PreProcessing item.
            Command actionTestProcess = new Command();
            actionTestProcess.DisplayName = Resources.Command_TestProcessOnEDoc;
            actionTestProcess.Description = Resources.Command_TestProcessOnEDocDescription;
            actionTestProcess.ID = "Action.TestProcessOnEDoc";
            actionTestProcess.IconFile = Resources.TestThisProcess;

            actionTestProcess.AddMetadata(ActionCommand);
            actionTestProcess.AddMetadata(SessionItemType.Process);
            actionTestProcess.AddMetadata(ActionItemAttribute.All);
            actionTestProcess.Metadata.Add(new Metadata(configurationMetadata, 0));
            actionTestProcess.SuggestedRank = 1;

            actionTestProcess.Clicked += new CommandClickHandler(ActionItemClicked);
            actionTestProcess.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(actionTestProcess);
        }

        /// <summary>
        /// Keeps the base scan-sample command and adds a variant that first shows the OCR options
        /// dialog and then scans with OCR.
        /// </summary>
        protected override void CreateActionScanSampleImage()
        {
            base.CreateActionScanSampleImage();

            Command actionScanAndOCRSampleImage = new Command();
            actionScanAndOCRSampleImage.DisplayName = Resources.Command_ScanAndOCRSampleImage;
            actionScanAndOCRSampleImage.Description = Resources.Command_ScanAndOCRSampleImageDesc;
            actionScanAndOCRSampleImage.ID = "Action.ScanAndOCRSampleImage";

            actionScanAndOCRSampleImage.AddMetadata(ActionCommand);
            actionScanAndOCRSampleImage.AddMetadata(SessionItemType.DocumentClass);
            actionScanAndOCRSampleImage.AddMetadata(SessionItemType.SampleImage);
            actionScanAndOCRSampleImage.AddMetadata(ActionItemAttribute.All);
            actionScanAndOCRSampleImage.Metadata.Add(new Metadata(configurationMetadata, 23));
            actionScanAndOCRSampleImage.SuggestedRank = 2;

            actionScanAndOCRSampleImage.Clicked += new CommandClickHandler(ActionItemClicked);
            actionScanAndOCRSampleImage.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(actionScanAndOCRSampleImage);
        }

        /// <summary>
        /// Keeps the base import command and adds three more for document classes and sample
        /// images: import with OCR at rank 4, import text at rank 5 and import eDoc at rank 6, all
        /// sharing the Configuration group.
        /// </summary>
        protected override void CreateActionImportSampleImage()
        {
            base.CreateActionImportSampleImage();

            Command actionImportAndOCRSampleImage = new Command();
            actionImportAndOCRSampleImage.DisplayName = Resources.Command_ImportAndOCRSampleImage;
            actionImportAndOCRSampleImage.Description = Resources.Command_ImportAndOCRSampleImageDesc;
            actionImportAndOCRSampleImage.ID = "Action.ImportAndOCRSampleImage";

            actionImportAndOCRSampleImage.AddMetadata(ActionCommand);
            actionImportAndOCRSampleImage.AddMetadata(SessionItemType.DocumentClass);
            actionImportAndOCRSampleImage.AddMetadata(SessionItemType.SampleImage);
            actionImportAndOCRSampleImage.AddMetadata(ActionItemAttribute.All);
            actionImportAndOCRSampleImage.Metadata.Add(new Metadata(configurationMetadata, 21));
            actionImportAndOCRSampleImage.SuggestedRank = 4;

            actionImportAndOCRSampleImage.Clicked += new CommandClickHandler(ActionItemClicked);
            actionImportAndOCRSampleImage.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(actionImportAndOCRSampleImage);

            // A click calls OnImportSampleText, which marks the session modified only when the
            // importer returns a result.
            Command actionImportSampleText = new Command();
            actionImportSampleText.DisplayName = Resources.Command_ImportSampleText;
            actionImportSampleText.Description = Resources.Command_ImportSampleTextDesc;
            actionImportSampleText.ID = "Action.ImportSampleText";

            actionImportSampleText.AddMetadata(ActionCommand);
            actionImportSampleText.AddMetadata(SessionItemType.DocumentClass);
            actionImportSampleText.AddMetadata(SessionItemType.SampleImage);
            actionImportSampleText.AddMetadata(ActionItemAttribute.All);
            actionImportSampleText.Metadata.Add(new Metadata(configurationMetadata, 22));
            actionImportSampleText.SuggestedRank = 5;

            actionImportSampleText.Clicked += new CommandClickHandler(ActionItemClicked);
            actionImportSampleText.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(actionImportSampleText);

            // ActionItemUpdated enables this only for an item under a sample eDoc whose designer
            // is current, has an eDoc path and shows no sample image.
            Command actionImportSampleEDoc = new Command();
            actionImportSampleEDoc.DisplayName = Resources.Command_ImportSampleEDoc;
            actionImportSampleEDoc.Description = Resources.Command_ImportSampleEDocDesc;
            actionImportSampleEDoc.ID = "Action.ImportSampleEDoc";

            actionImportSampleEDoc.AddMetadata(ActionCommand);
            actionImportSampleEDoc.AddMetadata(SessionItemType.DocumentClass);
            actionImportSampleEDoc.AddMetadata(SessionItemType.SampleImage);
            actionImportSampleEDoc.AddMetadata(ActionItemAttribute.All);
            actionImportSampleEDoc.Metadata.Add(new Metadata(configurationMetadata, 23));
            actionImportSampleEDoc.SuggestedRank = 6;

            actionImportSampleEDoc.Clicked += new CommandClickHandler(ActionItemClicked);
            actionImportSampleEDoc.Update += new CommandUpdateHandler(ActionItemUpdatedEx);

            base.AddCommand(actionImportSampleEDoc);
        }

        /// <summary>
        /// The engine chooser is added before base.CreateScanCommands, the same order as the file
        /// group.
        /// </summary>
        protected override void CreateScanCommands()
        {
            CreateEngineSelectionCommand();

            base.CreateScanCommands();
        }

        /// <summary>
        /// A click calls ShowEngineSelectionDialog; its Update goes to ScanItemUpdate's default
        /// branch, which disables it while the engine runs or without a session and, in operator
        /// mode, requires the ScanSettings right.
        /// </summary>
        protected virtual void CreateEngineSelectionCommand()
        {
            Command scanEngineSelection = new Command();
            scanEngineSelection.DisplayName = Resources.Command_ScanChooseEngine;
            scanEngineSelection.Description = Resources.Command_ScanChooseEngineDesc;
            scanEngineSelection.ID = "Scan.ChooseEngine";

            scanEngineSelection.AddMetadata(ScanCommand);
            scanEngineSelection.Metadata.Add(scanMetadata);
            scanEngineSelection.SuggestedRank = 1;

            scanEngineSelection.Clicked += new CommandClickHandler(ScanItemClicked);
            scanEngineSelection.Update += new CommandUpdateHandler(ScanItemUpdate);

            base.AddCommand(scanEngineSelection);
        }

        /// <summary>
        /// Adds settings, administration, keyboard, bookmark, options, scripts, server, document
        /// class and find commands before the base view commands; several of these carry Tools or
        /// File group names although they are created here.
        /// </summary>
        protected override void CreateViewCommands()
        {
            CreateViewSessionSettings();
            CreateViewAdministration();
            CreateCustomizeKeyboardCommand();
            CreateBookmarkCommands();
            CreateOptions();
            CreateViewScripts();
            CreateSetupServer();
            CreateDocumentClassOptionsCommand();
            CreateDocumentClassSampleImagesOptionsCommand();
            CreateViewFindDocuments();

            base.CreateViewCommands();
        }

        /// <summary>
        /// A click toggles the Find Documents window: it closes it when active and activates it
        /// otherwise. ViewItemUpdated enables it with a session and checks it while the window is
        /// active.
        /// </summary>
        protected virtual void CreateViewFindDocuments()
        {
            Command viewFindDocuments = new Command();
            viewFindDocuments.DisplayName = Resources.Command_FindDocuments;
            viewFindDocuments.Text = Resources.Command_FindDocumentsText;
            viewFindDocuments.Description = Resources.Command_FindDocumentsDesc;
            viewFindDocuments.ID = "View.FindDocuments";

            AssignIconToCommand(viewFindDocuments, Resources.FindDocuments);

            viewFindDocuments.AddMetadata(ViewCommand);
            viewFindDocuments.Metadata.Add(viewMetadata);
            viewFindDocuments.SuggestedRank = 1;

            viewFindDocuments.Clicked += new CommandClickHandler(ViewItemClicked);
            viewFindDocuments.Update += new CommandUpdateHandler(ViewItemUpdated);

            base.AddCommand(viewFindDocuments);
        }

        /// <summary>
        /// Runs after the base creates the session tree command and only replaces its display name.
        /// </summary>
        protected override void OnCreatedViewSessionTree(Command command)
        {
            base.OnCreatedViewSessionTree(command);
            command.DisplayName = Resources.SessionTreeViewName;
        }

        /// <summary>
        /// Opens the options dialog with the session node selected instead of the general options
        /// page.
        /// </summary>
        protected virtual void CreateViewSessionSettings()
        {
            Command viewSettings = new Command();
            viewSettings.DisplayName = Resources.Command_ViewSessionSettings;
            viewSettings.Text = Resources.Command_ViewSessionSettingsText;
            viewSettings.Description = Resources.Command_ViewSessionSettings_Desc;
            // The ID uses the Tools prefix, so ToolsItemClicked and ToolsItemUpdate handle it;
            // ToolsItemUpdate has no case for it, so its Enabled value is never changed there.
            viewSettings.ID = "Tools.SessionSettings";

            viewSettings.AddMetadata(ToolsCommand);
            viewSettings.AddMetadata(SessionItemType.Session);
            viewSettings.AddMetadata(ActionItemAttribute.All);
            viewSettings.Metadata.Add(toolsMetadata);
            viewSettings.SuggestedRank = 20;

            viewSettings.Clicked += new CommandClickHandler(this.ToolsItemClicked);
            viewSettings.Update += new CommandUpdateHandler(this.ToolsItemUpdate);

            base.AddCommand(viewSettings);
        }

        /// <summary>
        /// Carries a Tools ID but the File group and handlers; FileItemUpdate enables it under the
        /// same rule as Download. FileItemClicked has no case for it.
        /// </summary>
        protected virtual void CreateDeleteSessions()
        {
            Command deleteSessions = new Command();
            deleteSessions.DisplayName = Resources.Command_DeleteSessions;
            deleteSessions.Description = Resources.Command_DeleteSessionsDesc;
            deleteSessions.ID = "Tools.DeleteSessions";
            deleteSessions.IconFile = Resources.DeleteSessions;

            deleteSessions.AddMetadata(FileCommand);
            deleteSessions.Metadata.Add(fileMetadata);
            deleteSessions.SuggestedRank = 251;

            deleteSessions.Clicked += new CommandClickHandler(FileItemClicked);
            deleteSessions.Update += new CommandUpdateHandler(FileItemUpdate);

            base.AddCommand(deleteSessions);
        }

        /// <summary>
        /// A click opens the document class options dialog for the context item's class;
        /// ToolsItemUpdate enables it from IsItemEnabled on that context item.
        /// </summary>
        protected virtual void CreateDocumentClassOptionsCommand()
        {
            Command documentClassOptions = new Command();
            documentClassOptions.DisplayName = Resources.Command_DocumentClassSettings;
            documentClassOptions.Text = Resources.Command_DocumentClassSettingsText;
            documentClassOptions.Description = Resources.Command_DocumentClassSettingsDesc;
            documentClassOptions.ID = "Tools.DocClassSettings";
            documentClassOptions.IconFile = Resources.ViewDocClassOptions;

            documentClassOptions.AddMetadata(ToolsCommand);
            documentClassOptions.AddMetadata(SessionItemType.DocumentClass);
            documentClassOptions.AddMetadata(ActionItemAttribute.All);
            documentClassOptions.Metadata.Add(toolsMetadata);
            documentClassOptions.SuggestedRank = 2;

            documentClassOptions.Clicked += new CommandClickHandler(ToolsItemClicked);
            documentClassOptions.Update += new CommandUpdateHandler(ToolsItemUpdate);

            base.AddCommand(documentClassOptions);
        }

        /// <summary>
        /// Opens the same dialog but preselects the SampleImagesOption2 page. Description reuses
        /// the display name resource, and ToolsItemUpdate has no case for this ID.
        /// </summary>
        protected virtual void CreateDocumentClassSampleImagesOptionsCommand()
        {
            Command documentClassOptions = new Command();
            documentClassOptions.DisplayName = Resources.Command_DocumentClassSampleImages;
            documentClassOptions.Description = Resources.Command_DocumentClassSampleImages;
            documentClassOptions.ID = "Tools.DocClassSampleImageSettings";
            documentClassOptions.IconFile = Resources.ViewDocClassImages;

            documentClassOptions.AddMetadata(ToolsCommand);
            documentClassOptions.AddMetadata(ActionItemAttribute.All);
            documentClassOptions.AddMetadata(SessionItemType.SampleImage);
            documentClassOptions.AddMetadata(SessionItemType.Page);
            documentClassOptions.Metadata.Add(toolsMetadata);
            documentClassOptions.SuggestedRank = 1;

            documentClassOptions.Clicked += new CommandClickHandler(ToolsItemClicked);
            documentClassOptions.Update += new CommandUpdateHandler(ToolsItemUpdate);

            base.AddCommand(documentClassOptions);
        }

        /// <summary>
        /// Grouped under View but given toolsMetadata. A click switches an operator-mode session to
        /// administrative mode; ViewItemUpdated disables and checks it once the session is already
        /// in Administrator mode.
        /// </summary>
        protected virtual void CreateViewAdministration()
        {
            Command viewAdministration = new Command();
            viewAdministration.DisplayName = Resources.Command_ViewAdministration;
            viewAdministration.Description = Resources.Command_ViewAdministrationDesc;
            viewAdministration.ID = "View.Administration";

            viewAdministration.AddMetadata(ViewCommand);
            viewAdministration.Metadata.Add(toolsMetadata);
            viewAdministration.SuggestedRank = 20;

            viewAdministration.Clicked += new CommandClickHandler(this.ViewItemClicked);
            viewAdministration.Update += new CommandUpdateHandler(this.ViewItemUpdated);

            base.AddCommand(viewAdministration);
        }

        /// <summary>
        /// ToolsItemUpdate always enables this command.
        /// </summary>
        protected virtual void CreateCustomizeKeyboardCommand()
        {
            Command customizeKeyboardCommand = new Command();
            customizeKeyboardCommand.DisplayName = Resources.Command_CustomKeyboard;
            customizeKeyboardCommand.Description = Resources.Command_CustomKeyboardDesc;
            customizeKeyboardCommand.ID = "Tools.CustomizeKeyboard";

            customizeKeyboardCommand.AddMetadata(ToolsCommand);
            // A new Metadata derived from toolsMetadata with the value 1000 is used rather than
            // the shared instance.
            customizeKeyboardCommand.Metadata.Add(new Metadata(toolsMetadata, 1000));
            customizeKeyboardCommand.SuggestedRank = 2;

            customizeKeyboardCommand.Clicked += new CommandClickHandler(this.ToolsItemClicked);
            customizeKeyboardCommand.Update += new CommandUpdateHandler(this.ToolsItemUpdate);

            base.AddCommand(customizeKeyboardCommand);
        }

        /// <summary>
        /// Opens the options dialog on the general options page; enabled only with a current
        /// session.
        /// </summary>
        protected virtual void CreateOptions()
        {
            Command optionsCommand = new Command();
            optionsCommand.DisplayName = Resources.Command_Options;
            optionsCommand.Description = Resources.Command_OptionsDesc;
            optionsCommand.ID = "Tools.Options";
            optionsCommand.IconFile = Resources.Options;

            optionsCommand.AddMetadata(ToolsCommand);
            optionsCommand.Metadata.Add(toolsMetadata);
            optionsCommand.SuggestedRank = 245;

            optionsCommand.Clicked += new CommandClickHandler(ToolsItemClicked);
            optionsCommand.Update += new CommandUpdateHandler(ToolsItemUpdate);

            base.AddCommand(optionsCommand);
        }

        /// <summary>
        /// Enabled by ToolsItemUpdate only in Administrator mode, with scripting enabled in the
        /// session's general settings and no scan running, and hidden unless the Toolkit feature is
        /// licensed; the click checks that license again before showing the editor.
        /// </summary>
        protected virtual void CreateViewScripts()
        {
            Command viewScripts = new Command();
            viewScripts.DisplayName = Resources.Command_ViewScripts;
            viewScripts.Description = Resources.Command_ViewScriptsDesc;
            viewScripts.ID = "Tools.ViewScripts";
            viewScripts.IconFile = Resources.ScriptEditor;

            viewScripts.AddMetadata(ToolsCommand);
            viewScripts.Metadata.Add(toolsMetadata);
            viewScripts.SuggestedRank = 250;

            viewScripts.Clicked += new CommandClickHandler(ToolsItemClicked);
            viewScripts.Update += new CommandUpdateHandler(ToolsItemUpdate);

            base.AddCommand(viewScripts);
        }

        /// <summary>
        /// A click shows the server dialog; ToolsItemUpdate has no case for it.
        /// </summary>
        protected virtual void CreateSetupServer()
        {
            Command setupServerCommand = new Command();
            setupServerCommand.DisplayName = Resources.Command_SetupServer;
            setupServerCommand.Description = Resources.Command_SetupServerDesc;
            setupServerCommand.ID = "Tools.SetupServer";

            setupServerCommand.AddMetadata(ToolsCommand);
            setupServerCommand.Metadata.Add(toolsMetadata);
            setupServerCommand.SuggestedRank = 255;

            setupServerCommand.Clicked += new CommandClickHandler(ToolsItemClicked);
            setupServerCommand.Update += new CommandUpdateHandler(ToolsItemUpdate);

            base.AddCommand(setupServerCommand);
        }

        /// <summary>
        /// Slide show commands come after the base's other commands.
        /// </summary>
        protected override void CreateOtherCommands()
        {
            base.CreateOtherCommands();

            CreateSlideshowCommands();
        }

        /// <summary>
        /// Adds toggle, clear, next and previous, all answered by ViewItemClicked and
        /// ViewItemUpdated.
        /// </summary>
        protected virtual void CreateBookmarkCommands()
        {
            CreateAddBookmarkCommand();
            CreateClearBookmarkCommand();
            CreateGotoNextBookmarkCommand();
            CreateGotoPreviousBookmarkCommand();
        }

        /// <summary>
        /// The display name given here only applies while nothing can be bookmarked;
        /// ViewItemUpdated rewrites it on each update to an add or remove text for the document or
        /// page.
        /// </summary>
        protected virtual void CreateAddBookmarkCommand()
        {
            Command s_AddBookmark = new Command();
            s_AddBookmark.DisplayName = Resources.Command_AddBookmark;
            s_AddBookmark.Description = Resources.Command_AddBookmarkDesc;
            s_AddBookmark.ID = "View.AddBookmark";
            s_AddBookmark.IconFile = Resources.AddBookmark;

            s_AddBookmark.AddMetadata(ViewCommand);
            s_AddBookmark.AddMetadata(SessionItemType.Document);
            s_AddBookmark.AddMetadata(SessionItemType.Page);
            s_AddBookmark.AddMetadata(SessionItemType.SampleImage);
            s_AddBookmark.AddMetadata(ActionItemAttribute.ContextMenu);
            s_AddBookmark.Metadata.Add(viewMetadata);
            s_AddBookmark.SuggestedRank = 1;

            s_AddBookmark.Clicked += new CommandClickHandler(ViewItemClicked);
            s_AddBookmark.Update += new CommandUpdateHandler(ViewItemUpdated);

            base.AddCommand(s_AddBookmark);
        }

        /// <summary>
        /// Enabled only while the navigator, cast to IBookmarker, reports HasBookmarks; a click
        /// clears all bookmarks and refreshes each item that had one.
        /// </summary>
        protected virtual void CreateClearBookmarkCommand()
        {
            Command s_ClearBookmarks = new Command();
            s_ClearBookmarks.DisplayName = Resources.Command_ClearBookmark;
            s_ClearBookmarks.Description = Resources.Command_ClearBookmarkDesc;
            s_ClearBookmarks.ID = "View.ClearBookmarks";
            s_ClearBookmarks.IconFile = Resources.ClearBookmark;

            s_ClearBookmarks.AddMetadata(ViewCommand);
            s_ClearBookmarks.Metadata.Add(viewMetadata);
            s_ClearBookmarks.SuggestedRank = 44;

            s_ClearBookmarks.Clicked += new CommandClickHandler(ViewItemClicked);
            s_ClearBookmarks.Update += new CommandUpdateHandler(ViewItemUpdated);

            base.AddCommand(s_ClearBookmarks);
        }

        /// <summary>
        /// Shares the HasBookmarks rule; a click moves from the current item, or from the document
        /// manager when no revision item is current.
        /// </summary>
        protected virtual void CreateGotoNextBookmarkCommand()
        {
            Command s_GotoNextBookmark = new Command();
            s_GotoNextBookmark.DisplayName = Resources.Command_NextBookmark;
            s_GotoNextBookmark.Description = Resources.Command_NextBookmarkDesc;
            s_GotoNextBookmark.ID = "View.GotoNextBookmark";
            s_GotoNextBookmark.IconFile = Resources.GotoNextBookmark;

            s_GotoNextBookmark.AddMetadata(ViewCommand);
            s_GotoNextBookmark.Metadata.Add(viewMetadata);
            s_GotoNextBookmark.SuggestedRank = 43;

            s_GotoNextBookmark.Clicked += new CommandClickHandler(ViewItemClicked);
            s_GotoNextBookmark.Update += new CommandUpdateHandler(ViewItemUpdated);

            base.AddCommand(s_GotoNextBookmark);
        }

        /// <summary>
        /// Same as next bookmark but calls GotoPreviousBookmark.
        /// </summary>
        protected virtual void CreateGotoPreviousBookmarkCommand()
        {
            Command s_GotoPreviousBookmark = new Command();
            s_GotoPreviousBookmark.DisplayName = Resources.Command_PreviousBookmark;
            s_GotoPreviousBookmark.Description = Resources.Command_PreviousBookmarkDesc;
            s_GotoPreviousBookmark.ID = "View.GotoPrevBookmark";
            s_GotoPreviousBookmark.IconFile = Resources.GotoPreviousBookmark;

            s_GotoPreviousBookmark.AddMetadata(ViewCommand);
            s_GotoPreviousBookmark.Metadata.Add(viewMetadata);
            s_GotoPreviousBookmark.SuggestedRank = 42;

            s_GotoPreviousBookmark.Clicked += new CommandClickHandler(ViewItemClicked);
            s_GotoPreviousBookmark.Update += new CommandUpdateHandler(ViewItemUpdated);

            base.AddCommand(s_GotoPreviousBookmark);
        }

        /// <summary>
        /// Builds the four HowTo commands, all sent to HowToItemClicked and HowToItemUpdated.
        /// </summary>
        protected virtual void CreateHowToCommands()
        {
            CreateNewProcessCommand();
            CreateNewSampleImageCommand();
            CreateNewDocumentClassCommand();
            CreateNewZoomFieldCommand();
        }

        /// <summary>
        /// A click shows a not-yet-implemented notice; HowToItemUpdated always enables it.
        /// </summary>
        protected virtual void CreateNewProcessCommand()
        {
            Command howToNewProcess = new Command();
            howToNewProcess.DisplayName = Resources.Command_CreateProcess;
            howToNewProcess.Description = Resources.Command_CreateProcessDesc;
            howToNewProcess.ID = "HowTo.CreateProcess";
            howToNewProcess.IconFile = Resources.HowToCreateProcess;

            howToNewProcess.AddMetadata(HowToCommand);
            howToNewProcess.AddMetadata(HowToAttribute.Default);
            howToNewProcess.AddMetadata(SessionItemType.SampleImage);
            howToNewProcess.AddMetadata(SessionItemType.Page);
            howToNewProcess.AddMetadata(ActionItemAttribute.ContextMenu);
            howToNewProcess.Metadata.Add(howToMetadata);
            howToNewProcess.SuggestedRank = 1;

            howToNewProcess.Clicked += new CommandClickHandler(HowToItemClicked);
            howToNewProcess.Update += new CommandUpdateHandler(HowToItemUpdated);

            base.AddCommand(howToNewProcess);
        }

        /// <summary>
        /// Only acts when clicked from the context menu, where it opens the document class options
        /// on the sample images page; enabled from IsItemEnabled on the current item.
        /// </summary>
        protected virtual void CreateNewSampleImageCommand()
        {
            Command howToNewSampleImage = new Command();
            howToNewSampleImage.DisplayName = Resources.Command_CreateSampleImage;
            howToNewSampleImage.Description = Resources.Command_CreateSampleImageDesc;
            howToNewSampleImage.ID = "HowTo.CreateSampleImage";
            howToNewSampleImage.IconFile = Resources.HowToCreateSampleImage;

            howToNewSampleImage.AddMetadata(HowToCommand);
            howToNewSampleImage.AddMetadata(HowToAttribute.Default);
            howToNewSampleImage.AddMetadata(SessionItemType.DocumentClass);
            howToNewSampleImage.AddMetadata(ActionItemAttribute.ContextMenu);
            howToNewSampleImage.Metadata.Add(howToMetadata);
            howToNewSampleImage.SuggestedRank = 3;

            howToNewSampleImage.Clicked += new CommandClickHandler(HowToItemClicked);
            howToNewSampleImage.Update += new CommandUpdateHandler(HowToItemUpdated);

            base.AddCommand(howToNewSampleImage);
        }

        /// <summary>
        /// Reuses the AddDocumentClass description resource, and a click runs AddDocumentClass, so
        /// the licensing limit on the number of classes applies here too.
        /// </summary>
        protected virtual void CreateNewDocumentClassCommand()
        {
            Command howToNewDocumentClass = new Command();
            howToNewDocumentClass.DisplayName = Resources.Command_CreateDocClass;
            howToNewDocumentClass.Description = Resources.Command_AddDocumentClassDesc;
            howToNewDocumentClass.ID = "HowTo.CreateDocumentClass";
            howToNewDocumentClass.IconFile = Resources.HowToCreateDocumentClass;

            howToNewDocumentClass.AddMetadata(HowToCommand);
            howToNewDocumentClass.AddMetadata(HowToAttribute.Default);
            howToNewDocumentClass.AddMetadata(SessionItemType.ClassManager);
            howToNewDocumentClass.AddMetadata(SessionItemType.DocumentClass);
            howToNewDocumentClass.AddMetadata(ActionItemAttribute.ContextMenu);
            howToNewDocumentClass.Metadata.Add(howToMetadata);
            howToNewDocumentClass.SuggestedRank = 2;

            howToNewDocumentClass.Clicked += new CommandClickHandler(HowToItemClicked);
            howToNewDocumentClass.Update += new CommandUpdateHandler(HowToItemUpdated);

            base.AddCommand(howToNewDocumentClass);
        }

        /// <summary>
        /// Only acts from the context menu, where it opens the change template dialog on the
        /// "ZoomFields" tab; enabled from IsItemEnabled on the current item.
        /// </summary>
        protected virtual void CreateNewZoomFieldCommand()
        {
            Command howToNewZoomField = new Command();
            howToNewZoomField.DisplayName = Resources.Command_CreateZoomField;
            howToNewZoomField.Description = Resources.Command_CreateZoomFieldDesc;
            howToNewZoomField.ID = "HowTo.CreateZoomField";
            howToNewZoomField.IconFile = Resources.HowToCreateZoomField;

            howToNewZoomField.AddMetadata(HowToCommand);
            howToNewZoomField.AddMetadata(HowToAttribute.Default);
            howToNewZoomField.AddMetadata(SessionItemType.DocumentClass);
            howToNewZoomField.AddMetadata(ActionItemAttribute.ContextMenu);
            howToNewZoomField.Metadata.Add(howToMetadata);
            howToNewZoomField.SuggestedRank = 4;

            howToNewZoomField.Clicked += new CommandClickHandler(HowToItemClicked);
            howToNewZoomField.Update += new CommandUpdateHandler(HowToItemUpdated);

            base.AddCommand(howToNewZoomField);
        }

        /// <summary>
        /// Adds start, end and options; the full screen command is built by its own method.
        /// </summary>
        protected virtual void CreateSlideshowCommands()
        {
            CreateSlideshowStartCommand();
            CreateSlideshowEndCommand();
            CreateSlideshowOptionsCommand();
        }

        /// <summary>
        /// The slide show commands get no AddMetadata group, only slideShowMetadata; a click
        /// creates the runner on first use and starts it.
        /// </summary>
        protected virtual void CreateSlideshowStartCommand()
        {
            Command slideShowStart = new Command();
            slideShowStart.DisplayName = Resources.Command_StartSlideshow;
            slideShowStart.Text = Resources.Command_StartSlideshowText;
            slideShowStart.Description = Resources.Command_StartSlideshowDesc;
            slideShowStart.ID = "SlideShowStart";
            slideShowStart.IconFile = Resources.StartSlideshow;

            slideShowStart.Metadata.Add(slideShowMetadata);
            slideShowStart.SuggestedRank = 0;

            slideShowStart.Clicked += new CommandClickHandler(SlideshowItemClicked);
            slideShowStart.Update += new CommandUpdateHandler(SlideshowItemUpdate);

            base.AddCommand(slideShowStart);
        }

        /// <summary>
        /// Enabled only while a runner exists and reports IsSlideShowRunning.
        /// </summary>
        protected virtual void CreateSlideshowEndCommand()
        {
            Command slideShowEnd = new Command();
            slideShowEnd.DisplayName = Resources.Command_EndSlideshow;
            slideShowEnd.Text = Resources.Command_EndSlideshowText;
            slideShowEnd.Description = Resources.Command_EndSlideshowDesc;
            slideShowEnd.ID = "SlideShowEnd";
            slideShowEnd.IconFile = Resources.EndSlideshow;

            slideShowEnd.Metadata.Add(slideShowMetadata);
            slideShowEnd.SuggestedRank = 1;

            slideShowEnd.Clicked += new CommandClickHandler(SlideshowItemClicked);
            slideShowEnd.Update += new CommandUpdateHandler(SlideshowItemUpdate);

            base.AddCommand(slideShowEnd);
        }

        /// <summary>
        /// Builds "SlideShowFullScreen" at rank 2 with the slide show handlers;
        /// SlideshowItemClicked and SlideshowItemUpdate have no case for this ID.
        /// </summary>
        protected virtual void CreateSlideshowFullScreenCommand()
        {
            Command slideShowFullScreen = new Command();
            slideShowFullScreen.DisplayName = Resources.Command_FullScreenSlideshow;
            slideShowFullScreen.Text = Resources.Command_FullScreenSlideshowText;
            slideShowFullScreen.Description = Resources.Command_FullScreenSlideshowDesc;
            slideShowFullScreen.ID = "SlideShowFullScreen";
            slideShowFullScreen.IconFile = Resources.FullScreenSlideshow;

            slideShowFullScreen.Metadata.Add(slideShowMetadata);
            slideShowFullScreen.SuggestedRank = 2;

            slideShowFullScreen.Clicked += new CommandClickHandler(SlideshowItemClicked);
            slideShowFullScreen.Update += new CommandUpdateHandler(SlideshowItemUpdate);

            base.AddCommand(slideShowFullScreen);
        }

        /// <summary>
        /// Opens the options dialog on the slide show options page; always enabled.
        /// </summary>
        protected virtual void CreateSlideshowOptionsCommand()
        {
            Command slideShowOptions = new Command();
            slideShowOptions.DisplayName = Resources.Command_OptionsSlideshow;
            slideShowOptions.Text = Resources.Command_OptionsSlideshowText;
            slideShowOptions.Description = Resources.Command_OptionsSlideshowDesc;
            slideShowOptions.ID = "SlideShowOptions";
            slideShowOptions.IconFile = Resources.SlideShowOptionsIcon;

            slideShowOptions.Metadata.Add(slideShowMetadata);
            slideShowOptions.SuggestedRank = 3;

            slideShowOptions.Clicked += new CommandClickHandler(SlideshowItemClicked);
            slideShowOptions.Update += new CommandUpdateHandler(SlideshowItemUpdate);

            base.AddCommand(slideShowOptions);
        }

        /// <summary>
        /// Wraps the base handler so an exception raised by an edit action is reported through
        /// ShowErrorMessage instead of leaving the event handler.
        /// </summary>
        protected override void EditItemClicked(object sender, CommandClickedArgs args)
        {
            try
            {
                base.EditItemClicked(sender, args);
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Same wrapping for the edit update path.
        /// </summary>
        protected override void EditItemUpdate(object source, CommandUpdateArgs updateArgs)
        {
            try
            {
                base.EditItemUpdate(source, updateArgs);
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Handles the View IDs built in this class and passes any other ID to
        /// base.ViewItemClicked.
        /// </summary>
        protected override void ViewItemClicked(object sender, CommandClickedArgs args)
        {
            switch (args.Command.ID)
            {
                // Only switches when the session is in Operator mode; in any other mode, or
                // without a session, the click does nothing.
                case "View.Administration":
                    if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Operator)
                    {
                        QFManager.Instance.SessionProcessor.SwitchToAdministrativeMode();
                    }
                    break;
                case "View.AddBookmark":
                    ToggleBookmark(sender);
                    break;
                case "View.ClearBookmarks":
                    ClearBookmarks();
                    break;
                case "View.GotoPrevBookmark":
                    GotoPreviousBookmark();
                    break;
                case "View.GotoNextBookmark":
                    GotoNextBookmark();
                    break;
                // The same click closes the window when active and opens it otherwise, which
                // matches the Checked state set in ViewItemUpdated.
                case "View.FindDocuments":
                    if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.FindDocumentsWindow))
                    {
                        BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.FindDocumentsWindow);
                    }
                    else
                    {
                        BPManager.Instance.MainForm.Activate(BPManager.Instance.FindDocumentsWindow);
                    }
                    break;
                default:
                    base.ViewItemClicked(sender, args);
                    break;
            }
        }

        /// <summary>
        /// Sets the state of the View commands built here and of "View.Session"; any other ID goes
        /// to the base, and exceptions are reported instead of thrown.
        /// </summary>
        protected override void ViewItemUpdated(object source, CommandUpdateArgs e)
        {
            try
            {
                switch (e.Command.ID)
                {
                    // In Administrator mode the command is shown checked and disabled, so it
                    // cannot switch again; otherwise it is enabled and unchecked.
                    case "View.Administration":
                        if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator)
                        {
                            e.Command.Enabled = false;
                            e.Command.Checked = true;
                        }
                        else
                        {
                            e.Command.Enabled = true;
                            e.Command.Checked = false;
                        }
                        break;
                    // The label depends on what GetBookmarkItem resolves: an empty document gets a
                    // document add or remove text, a document with pages gets a pages text, a page
                    // gets a page text when pages are selected, and nothing resolvable disables
                    // the command.
                    case "View.AddBookmark":
                        IBookmarker bookmarker = BPManager.Instance.Navigator as IBookmarker;
                        IRevisionItem bookmarkItem = GetBookmarkItem(source);
                        if (bookmarkItem != null)
                        {
                            e.Command.Enabled = true;
                            // A document with no pages is bookmarked as a whole, so its own
                            // IsBookmarked flag picks the label.
                            if (bookmarkItem is IDocument && ((ICollection<Page>)bookmarkItem).Count == 0)
                            {
                                e.Command.DisplayName = ((IDocument)bookmarkItem).IsBookmarked ? Resources.Command_Bookmark_DocumentRemove : Resources.Command_Bookmark_DocumentAdd;
                            }
                            else if (bookmarkItem is IDocument)
                            {
                                // For a document with pages, HasBookmarkedPages picks between
                                // removing page bookmarks and adding one to the first page.
                                e.Command.DisplayName = ((IDocument)bookmarkItem).HasBookmarkedPages ? Resources.Command_Bookmark_RemovePages : Resources.Command_Bookmark_AddToPage1;
                            }
                            else if (bookmarkItem is Page)
                            {
                                // ToggleBookmark acts on the selected pages, so with none selected
                                // the page label is shown but the command is disabled.
                                if (BPManager.Instance.SelectedPages.Count == 0)
                                {
                                    e.Enabled = false;
                                    e.Command.DisplayName = Resources.Command_Bookmark_Add;
                                }
                                else
                                {
                                    e.Command.DisplayName = bookmarker.IsItemBookmarked(bookmarkItem) ? Resources.Command_Bookmark_Remove : Resources.Command_Bookmark_Add;
                                }
                            }
                            else
                            {
                                e.Command.DisplayName = bookmarker.IsItemBookmarked(bookmarkItem) ? Resources.Command_Bookmark_Remove : Resources.Command_Bookmark_Add;
                            }
                        }
                        else
                        {
                            e.Command.Enabled = false;
                            e.Command.DisplayName = Resources.Command_AddBookmark;
                        }
                        break;
                    // All three depend on the same HasBookmarks flag of the navigator.
                    case "View.ClearBookmarks":
                    case "View.GotoNextBookmark":
                    case "View.GotoPrevBookmark":
                        e.Enabled = ((IBookmarker)(BPManager.Instance.Navigator)).HasBookmarks;
                        break;
                    case "View.FindDocuments":
                        e.Command.Enabled = BPManager.Instance.CurrentSession != null;
                        e.Command.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.FindDocumentsWindow);
                        break;
                    // "View.Session" is built by the base; it is enabled only outside Operator
                    // mode and checked while the session tree window is active.
                    case "View.Session":
                        e.Command.Enabled = QFManager.CurrentSession != null && (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Operator);
                        e.Command.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.SessionTree);
                        break;
                    default:
                        base.ViewItemUpdated(source, e);
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Dispatches the Tools IDs; an ID with no case is ignored, and exceptions are reported
        /// instead of thrown.
        /// </summary>
        protected virtual void ToolsItemClicked(object sender, CommandClickedArgs args)
        {
            try
            {
                switch (args.Command.ID)
                {
                    case "Tools.Options":
                        ShowOptionsDialog();
                        break;
                    // The license check is repeated here, so a click without the Toolkit feature
                    // does nothing even if the command were visible.
                    case "Tools.ViewScripts":
                        if (QFLicenseManager.HasFeature("Toolkit"))
                        {
                            QFManager.Instance.ScriptManager.ShowEditor();
                        }
                        break;
                    case "Tools.SessionSettings":
                        ShowOptionsDialog(true);
                        break;
                    case "Tools.DocClassSettings":
                        ShowDocClassOptions(args);
                        break;
                    case "Tools.DocClassSampleImageSettings":
                        ShowDocClassOptions(args, typeof(Obnevio.QuickFields.UI.DocumentClassOptions.SampleImagesOption2));
                        break;
                    case "Tools.CustomizeKeyboard":
                        ShowKeyboardCustomizeDialog();
                        break;
                    case "Tools.SetupServer":
                        ShowSetupServerDialog();
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Sets Enabled or Visible for four Tools IDs; the others keep whatever state they have.
        /// </summary>
        protected virtual void ToolsItemUpdate(object source, CommandUpdateArgs e)
        {
            try
            {
                switch (e.Command.ID)
                {
                    case "Tools.Options":
                        e.Command.Enabled = BPManager.Instance.CurrentSession != null;
                        break;
                    // All four conditions must hold: a session, scripting enabled in its general
                    // settings, no scan in progress and Administrator mode.
                    case "Tools.ViewScripts":
                        e.Command.Enabled = QFManager.CurrentSession != null && QFManager.CurrentSession.GeneralSettings.EnableScripting &&
                            !BPManager.Instance.SessionProcessor.IsScanning && (QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Administrator);
                        e.Command.Visible = QFLicenseManager.HasFeature("Toolkit");
                        break;
                    // The context item comes from the update arguments, so a tree context menu is
                    // judged by the clicked item rather than only the current one.
                    case "Tools.DocClassSettings":
                        ISessionItem item = GetCommandContextItem(e);
                        e.Command.Enabled = BPManager.Instance.IsItemEnabled(item);
                        break;
                    case "Tools.CustomizeKeyboard":
                        e.Command.Enabled = true;
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Dispatches start, end and options; the full screen ID has no case and does nothing here.
        /// </summary>
        protected virtual void SlideshowItemClicked(object sender, CommandClickedArgs args)
        {
            try
            {
                switch (args.Command.ID)
                {
                    case "SlideShowStart":
                        StartSlideshow();
                        break;
                    case "SlideShowEnd":
                        EndSlideshow();
                        break;
                    case "SlideShowOptions":
                        ShowSlideshowOptions();
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Reads the slideShow field, which stays null until the first start, so before that Start
        /// is enabled and End is disabled.
        /// </summary>
        protected virtual void SlideshowItemUpdate(object source, CommandUpdateArgs e)
        {
            try
            {
                switch (e.Command.ID)
                {
                    // Example: no runner yet gives Start enabled; after StartSlideshow with
                    // IsSlideShowRunning true, Start turns disabled and End enabled.
                    case "SlideShowStart":
                        e.Command.Enabled = slideShow == null || !slideShow.IsSlideShowRunning;
                        break;
                    case "SlideShowEnd":
                        e.Command.Enabled = slideShow != null && slideShow.IsSlideShowRunning;
                        break;
                    case "SlideShowOptions":
                        e.Command.Enabled = true;
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Reactivation runs first and the click still reaches base.HelpItemClicked for every help
        /// ID, including "Help.Reactivate".
        /// </summary>
        protected override void HelpItemClicked(object sender, CommandClickedArgs args)
        {
            if (args.ID == "Help.Reactivate")
            {
                QFLicenseManager.ReactivateLicense();
            }
            base.HelpItemClicked(sender, args);
        }

        /// <summary>
        /// Handles the File IDs built here and the recent session slots. After the switch,
        /// base.FileItemClicked runs for every ID, including those handled here, unless an
        /// exception was thrown and reported.
        /// </summary>
        protected override void FileItemClicked(object sender, CommandClickedArgs args)
        {
            try
            {
                string id = args.Command.ID;
                switch (id)
                {
                    case "File.Save":
                        QFSessionProcessor.SaveSession();
                        break;
                    case "File.SaveAs":
                        QFSessionProcessor.SaveCurrentSessionAs();
                        break;
                    case "File.Close":
                        QFSessionProcessor.CloseCurrentSession(true);
                        break;
                    // A false result from CloseCurrentSession ends only the case;
                    // base.FileItemClicked still runs after the switch.
                    case "File.New":
                        // Close the session manually to cancel after it prompts for save
                        if (!QFSessionProcessor.CloseCurrentSession(false))
                        {
                            break;
                        }

                        // Try to open a session lock
                        using (BPManager.OpenSessionLock openSessionLock = BPManager.Instance.RequestOpenSessionLock())
                        {
                            // When CanOpenSession is false nothing is opened and no message is
                            // shown here; the using block disposes the lock on both paths.
                            if (openSessionLock.CanOpenSession)
                            {
                                // Create a new session
                                ShowSessionDialogResults results = new ShowSessionDialogResults(string.Empty, true, "Computer", false);
                                Dictionary<string, object> parms = results.CreateParams();

                                // UsingDefaultName is set on whatever CurrentSession is after
                                // OpenNewSession, cast to QFSession, so this relies on the new
                                // session having become current.
                                BPManager.Instance.OpenNewSession(parms);
                                ((QFSession)BPManager.Instance.CurrentSession).UsingDefaultName = true;
                            }
                        }
                        
                        break;
                    // The wizard flow is left wholly to the session processor.
                    case "File.New.Wizard":
                        QFSessionProcessor.CreateNewSession();
                         break;
                    case "File.OpenFromComputer":
                        QFSessionProcessor.OpenSessionFromComputer();
                        break;
                    case "File.OpenFromServer":
                        QFSessionProcessor.OpenSessionFromServer();
                        break;
                    case "File.OpenRecent":
                        QFSessionProcessor.OpenRecentSession();
                        break;
                    case "File.Import":
                        QFSessionProcessor.ImportSession();
                        break;
                    case "File.Export":
                        QFSessionProcessor.ExportSession();
                        break;
                    case "File.DownloadSession":
                        QFSessionProcessor.DownloadSession();
                        break;
                    // Focus moves to the property viewer before publishing.
                    case "File.Publish":
                        BPManager.Instance.PropertyViewer.Control.Focus();
                        QFSessionProcessor.PublishSession();
                        break;
                    default:
                        // Select a Recent Session in the List
                        if (args.Command.ID.Contains("File.OpenRecent"))
                        {
                            // Parse the ID to get which item in the Recent Sessions list needs to be loaded
                            int itemPosition = Int32.Parse(args.Command.ID.Substring("File.OpenRecent".Length));
                            string filePath = string.Empty;

                            // Get the Recent Session at the position indicated in the ID
                            int number = 0;
                            foreach (RecentSessionInformation session in QFSessionManager.Instance.RecentSessions)
                            {
                                // This is the desired session; open it
                                if (number == itemPosition)
                                {
                                    // A positive RemoteId marks a server entry: RunSessionMaker
                                    // produces the local file path to open; otherwise the stored
                                    // Path is used directly.
                                    if (session.RemoteId > 0)
                                    {
                                        filePath = QFUtilManager.RunSessionMaker(session.RemoteId, null);
                                    }
                                    else
                                    {
                                        filePath = session.Path;
                                    }

                                    // Only an existing file is opened. CloseCurrentSession's
                                    // result is not checked here, and the server flag comes from
                                    // the entry's Source being "Server".
                                    if (File.Exists(filePath))
                                    {
                                        QFSessionProcessor.CloseCurrentSession(false);
                                        QFSessionProcessor.OpenNewSession(filePath, session.Source == "Server", false);
                                    }
                                    else // show an alert if the selected session file could not be found
                                    {
                                        BPManager.ShowErrorBox(Resources.SessionNotFound);
                                        // Remove this session from the recent session list
                                        QFSessionManager.Instance.RemoveSession(session);
                                    }

                                    // Leaving the loop right after a match means the enumeration
                                    // is not continued after RemoveSession may have changed the
                                    // recent list.
                                    break;
                                }

                                number++;
                            }

                            // A match breaks out with number equal to itemPosition, so this error
                            // only appears when the loop ran out first. Example: with three recent
                            // sessions and slot 5 clicked, number ends at 3, which differs from 5,
                            // and the error box is shown.
                            if (number != itemPosition)
                            {
                                BPManager.ShowErrorBox(Resources.SessionNotFound);
                            }
                        }
                        break;
                }

                // Runs for every File ID once the switch is done, so the base can add its own
                // handling to IDs also handled here.
                base.FileItemClicked(sender, args);
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// The base sets the state first and the cases below overwrite Enabled for the IDs they
        /// name.
        /// </summary>
        protected override void FileItemUpdate(object source, CommandUpdateArgs e)
        {
            try
            {
                // Running base first means any Enabled value the base sets is replaced by the
                // rules below, while other properties it sets stay.
                base.FileItemUpdate(source, e);

                switch (e.Command.ID)
                {
                    case "File.Close":
                        e.Command.Enabled = true;
                        break;
                    case "File.Save":
                    case "File.SaveAs":
                    case "File.Export":
                    case "File.Publish":
                        // The cast to QFSession runs only with a session present; view-only only
                        // matters for Save, Save As, Export and Publish.
                        bool isViewOnly = BPManager.Instance.CurrentSession != null && ((QFSession)BPManager.Instance.CurrentSession).ViewOnly;
                        e.Command.Enabled = !QFManager.Instance.IsPublishing && BPManager.Instance.CurrentSession != null && !BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning &&
                                            !BPManager.Instance.SessionProcessor.IsProcessing && !isViewOnly;
                        break;
                    case "Tools.DeleteSessions":
                    case "File.DownloadSession":
                        e.Command.Enabled = !QFManager.Instance.IsPublishing && BPManager.Instance.CurrentSession != null && !BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning &&
                                            !BPManager.Instance.SessionProcessor.IsProcessing;
                        break;
                    default:
                        // This default covers "File.New", open, import and the recent slots:
                        // enabled when no engine runs and nothing is processing, even with no
                        // session.
                        e.Command.Enabled = (BPManager.Instance.CurrentSession == null || !BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning) && 
                            !BPManager.Instance.SessionProcessor.IsProcessing;
                        int itemPosition;
                        if (e.ID.Contains("File.OpenRecent") && Int32.TryParse(e.ID.Substring("File.OpenRecent".Length), out itemPosition))
                        {
                            // Each slot is captioned with the recent session at its place in the list, as
                            // FileItemClicked picks it; slots past the list's end are hidden.
                            List<RecentSessionInformation> recentSessions = new List<RecentSessionInformation>(QFSessionManager.Instance.RecentSessions);
                            // The parent "File.OpenRecent" leaves an empty suffix, so TryParse
                            // fails and it is never hidden. Example: with two recent sessions,
                            // slot 1 shows the second name, and slot 2 gets an empty name and is
                            // hidden.
                            e.Command.DisplayName = itemPosition < recentSessions.Count ? recentSessions[itemPosition].Name : string.Empty;
                            e.Visible = itemPosition < recentSessions.Count;
                        }
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Routes the Scan and Debugging IDs; after the switch base.ScanItemClicked runs for every
        /// ID unless an exception was thrown and reported.
        /// </summary>
        protected override void ScanItemClicked(object sender, CommandClickedArgs args)
        {
            try
            {
                string id = args.Command.ID;
                switch (id)
                {
                    case "Scan.Start":
                        StartScanning();
                        break;
                    case "Scan.Stop":
                        StopScanning();
                        break;
                    case "Scan.Rescan":
                        RescanPage();
                        break;
                    case "Scan.Resume":
                        ResumeScanning();
                        break;
                    case "Scan.ShowSetup":
                        ShowSetupDialog();
                        break;
                    case "Scan.ShowOptions":
                        ShowScanOptions();
                        break;
                    case "Scan.ShowSettings":
                        ShowScanSettings();
                        break;
                    case "Scan.ChooseEngine":
                        ShowEngineSelectionDialog();
                        break;
                    // Copies the current engine's XML text to the clipboard; the true argument
                    // keeps the data on the clipboard after the application exits.
                    case "Debugging.GetEngineXML":
                        Clipboard.SetDataObject(BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.BPEngineEx.XML, true);
                        break;
                    case "Debugging.GetEngineFieldXML":
                    case "Debugging.GetEngineTagXML":
                        EngineProxy engineProxy = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;
                        // Only an engine proxy whose runtime type name contains
                        // "CaptureEngineProxy" is read; for it a non-public instance method is
                        // found by reflection and its string result is copied, and other engines
                        // are left alone.
                        if (engineProxy.GetType().ToString().Contains("CaptureEngineProxy"))
                        {
                            string methodName = (args.Command.ID == "Debugging.GetEngineFieldXML") ? "GetFieldXml" : "GetTagXml";
                            var xmlMethod = engineProxy.GetType().GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
                            Clipboard.SetDataObject((string)xmlMethod.Invoke(engineProxy, null), true);
                        }
                        break;
                }

                // Because base runs after the switch, IDs handled here also reach the base
                // handler.
                base.ScanItemClicked(sender, args);
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Sets Enabled for start, stop, rescan and resume; every other scan ID takes the base
        /// state and is then narrowed by engine state and operator rights.
        /// </summary>
        protected override void ScanItemUpdate(object source, CommandUpdateArgs e)
        {
            try
            {
                string id = e.Command.ID;
                switch (id)
                {
                    // Without a session Start keeps its previous state. With one, it needs an idle
                    // engine, the demo limit not reached, no processing, and no storing while
                    // SendImmediately is set.
                    case "Scan.Start":
                        if (BPManager.Instance.CurrentSession != null)
                        {
                            ISession session = BPManager.Instance.CurrentSession;
                            e.Command.Enabled = !session.EngineManager.IsEngineRunning && !QFSessionProcessor.DemoLimitReached &&
                                                (!session.SendImmediately || !QFSessionProcessor.IsStoring) &&
                                                !QFSessionProcessor.IsProcessing;
                        }
                        break;
                    // Stop stays enabled while either the engine runs or the processor is still
                    // processing, so processing can be stopped after the engine has finished.
                    case "Scan.Stop":
                        if (BPManager.Instance.CurrentSession != null)
                        {
                            e.Command.Enabled = BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning ||
                                                BPManager.Instance.SessionProcessor.IsProcessing;
                        }
                        break;
                    // Needs at least one selected page, a session, an idle engine and no
                    // processing; RescanPage uses only the first selected page.
                    case "Scan.Rescan":
                        e.Command.Enabled = BPManager.Instance.SelectedPages.Count > 0 &&
                                            BPManager.Instance.CurrentSession != null && !BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning &&
                                            !BPManager.Instance.SessionProcessor.IsProcessing;
                        break;
                    // Resume adds CanResume to the Start conditions on engine, processing and
                    // storing.
                    case "Scan.Resume":
                        e.Command.Enabled = BPManager.Instance.SessionProcessor.CanResume &&
                                            BPManager.Instance.CurrentSession != null && !BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning &&
                                            !BPManager.Instance.SessionProcessor.IsProcessing &&
                                            (!BPManager.Instance.CurrentSession.SendImmediately || !BPManager.Instance.SessionProcessor.IsStoring);
                        break;

                    // With a running engine these commands are disabled; in Operator mode they
                    // also need the ScanSettings right; without a session they are disabled.
                    default:
                        base.ScanItemUpdate(source, e);

                        if (BPManager.Instance.CurrentSession != null)
                        {
                            if (BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning)
                            {
                                e.Command.Enabled = false;
                            }
                            else if (QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Operator)
                            {
                                e.Command.Enabled = e.Command.Enabled && QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ScanSettings);
                            }
                        }
                        else
                        {
                            e.Command.Enabled = false;
                        }
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Dispatches the four HowTo IDs; exceptions are reported instead of thrown.
        /// </summary>
        protected virtual void HowToItemClicked(object sender, CommandClickedArgs args)
        {
            try
            {
                switch (args.Command.ID)
                {
                    case "HowTo.CreateDocumentClass":
                        ShowHowToCreateDocumentClassWizard();
                        break;
                    case "HowTo.CreateProcess":
                        ShowHowToCreateProcessWizard();
                        break;
                    case "HowTo.CreateSampleImage":
                        ShowHowToCreateSampleImageWizard(args);
                        break;
                    case "HowTo.CreateZoomField":
                        ShowHowToCreateZoomFieldWizard(args);
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Zoom field and sample image follow IsItemEnabled for the current item; the other HowTo
        /// commands are always enabled.
        /// </summary>
        protected virtual void HowToItemUpdated(object source, CommandUpdateArgs e)
        {
            try
            {
                if (e.Command.ID == "HowTo.CreateZoomField")
                {
                    e.Command.Enabled = BPManager.Instance.IsItemEnabled(BPManager.Instance.CurrentItem);
                }
                else if (e.Command.ID == "HowTo.CreateSampleImage")
                {
                    e.Command.Enabled = BPManager.Instance.IsItemEnabled(BPManager.Instance.CurrentItem);
                }
                else
                {
                    e.Command.Enabled = true;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Resolves the item the action targets, lets the base handle the click first, and then
        /// runs the QuickFields action for the ID.
        /// </summary>
        protected override void ActionItemClicked(object sender, CommandClickedArgs args)
        {
            // The item is taken from the sender first, then from the context menu's context when
            // the click came from a context menu, and last from the current item.
            ISessionItem senderItem = sender as ISessionItem;
            if ((senderItem == null) && (args.EventContext.Source == CommandSource.ContextMenu))
            {
                senderItem = LfContextMenu.Context as ISessionItem;
            }

            // The fallback means toolbar and menu clicks act on the current item.
            if (senderItem == null) //we still couldn't find it
            {
                senderItem = BPManager.Instance.CurrentItem;
            }

            try
            {
                // The base runs before the switch for every ID, so base actions on the same ID
                // happen first.
                base.ActionItemClicked(sender, args);
                switch (args.Command.ID)
                {
                    case "Action.AddDocumentClass":
                        AddDocumentClass();
                        break;

                    case "Action.ChangeTemplate":
                        ChangeTemplate(args);
                        break;

                    // The cast yields null when the resolved item is not a QFDocument;
                    // OnActionScanIntoDocument stores that as the scan document and starts
                    // processing.
                    case "Action.ScanIntoDocument":
                        OnActionScanIntoDocument(senderItem as QFDocument);
                        break;

                    case "Action.AssignDocument":
                    case "Action.AssignDocumentToDocumentClass":
                        // The sender itself is passed, so a document class sender leads to an
                        // assignment without the dialog; otherwise the dialog is shown.
                        OnAssignDocument(sender, true);
                        break;

                    // Uses the resolved item, while the other assign commands pass the raw sender.
                    case "Action.AssignDocumentLast":
                        OnAssignDocument(senderItem as QFDocument, false);
                        break;

                    case "Action.AssignFolder":
                        OnAssignFolder(senderItem as Folder);
                        break;

                    // For the CommandChoice commands the sender is the chosen process Type, not a
                    // session item.
                    case "Action.InsertLocalEnhancement":
                        OnAddChildProcess(sender as Type, args, true);
                        break;

                    case "Action.InsertConditionalProcess":
                        OnAddChildProcess(sender as Type, args, false);
                        break;

                    case "Action.ConvertToSample":
                        OnConvertToSample(sender, args);
                        break;

                    case "Action.TestThisProcess":
                        OnTestThisProcess(sender, args);
                        break;

                    case "Action.TestProcessOnEDoc":
                        OnTestEDocProcess(sender, args);
                        break;

                    case "Action.SaveOutputText":
                        if (BPManager.Instance.OutputViewer != null)
                        {
                            BPManager.Instance.OutputViewer.SaveToText();
                        }
                        break;

                    // RunAtStore is flipped on each click, so two clicks restore the original
                    // value.
                    case "Action.EnableRunAtStore":
                        if (senderItem is QFDocumentClass)
                        {
                            ((QFDocumentClass)senderItem).RunAtStore = !((QFDocumentClass)senderItem).RunAtStore;
                        }
                        break;

                    case "Action.ModifyDocumentClass":
                        OnActionModifyDocumentClass(sender, args);
                        break;

                    case "Action.UpdateDocumentClass":
                        OnActionUpdateDocumentClass(sender, args);
                        break;

                    case "Action.ModifyAllDocumentClasses":
                        OnActionModifyAllDocumentClasses(sender, args);
                        break;

                    case "Action.ImportAndOCRSampleImage":
                        OnImportSampleImage(sender, true, args);
                        break;
                    case "Action.ImportSampleEDoc":
                        OnImportSampleEDoc(sender, args);
                        break;
                    case "Action.ImportSampleText":
                        OnImportSampleText(sender, args);
                        break;
                    // The flag is set before the OCR options dialog opens, and
                    // OnUpdateActionScanSampleImage disables this command while it is true.
                    case "Action.ScanAndOCRSampleImage":
                        IsScanningSampleImage = true;
                        using (QFUI.SampleImageOCROptionsDialog ocrOptions = new QFUI.SampleImageOCROptionsDialog())
                        {
                            if (ocrOptions.ShowDialogRtl() == DialogResult.OK)
                            {
                                OnScanSampleImage(sender, true, args);
                            }
                        }
                        // Cleared after the dialog closes, whether or not the scan ran.
                        IsScanningSampleImage = false;
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Sets state for the action commands wired to this handler; any unnamed ID goes to the
        /// base, and exceptions are reported.
        /// </summary>
        protected override void ActionItemUpdated(object source, CommandUpdateArgs e)
        {
            try
            {
                switch (e.Command.ID)
                {
                    case "Action.ImportAndOCRSampleImage":
                    case "Action.ImportSampleText":
                    case "Action.ImportSampleEDoc":
                        OnUpdateActionImportSampleImage(source, e.Command);
                        break;
                    case "Action.ScanAndOCRSampleImage":
                        OnUpdateActionScanSampleImage(source, e.Command);
                        break;
                    // Visible outside Operator mode; enabled there only with at least one document
                    // class, an idle engine and no processing.
                    case "Action.ModifyAllDocumentClasses":
                        e.Command.Visible = (QFManager.CurrentSession != null) && (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Operator);
                        e.Command.Enabled = (QFManager.CurrentSession != null) && (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Operator) && 
                            (QFManager.CurrentSession.ClassManager.Count > 0) && !BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning &&
                            !BPManager.Instance.SessionProcessor.IsProcessing;
                        break;
                    // Visible and enabled only outside Operator mode, and never while processing.
                    case "Action.AddDocumentClass":
                        e.Command.Visible = (QFManager.CurrentSession != null) && (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Operator);
                        e.Command.Enabled = (QFManager.CurrentSession != null) && (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Operator);
                        // Without the Document Classification feature only the first class may be
                        // added. Example: unlicensed with one class gives disabled; unlicensed
                        // with none gives enabled.
                        if (e.Command.Enabled && (!QFLicenseManager.HasFeature("Document Classification")))
                        {
                            e.Command.Enabled = QFManager.CurrentSession.ClassManager.Count == 0;
                        }

                        e.Enabled = e.Enabled && (!BPManager.Instance.SessionProcessor.IsProcessing);
                        break;
                    // Always visible; enabled only when the current designer shows a sample image
                    // that reports IsConvertible.
                    case "Action.ConvertToSample":
                        e.Command.Visible = true;
                        e.Command.Enabled = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage != null && BPManager.Instance.CurrentItemDesigner.CurrentSampleImage.IsConvertible;
                        break;
                    case "Action.TestThisProcess":
                        e.Visible = true;
                        e.Enabled = BPManager.Instance.CurrentItem != null && BPManager.Instance.CurrentItem.ItemType == SessionItemType.Process && BPManager.Instance.IsItemEnabled(BPManager.Instance.CurrentItem);
                        break;
                    // The loop walks the parent chain of the current process and stops at the
                    // first PreProcessing ancestor; the command is visible only when one is found,
                    // so a process at the top of its list keeps it hidden.
                    case "Action.TestProcessOnEDoc":
                        if (BPManager.Instance.CurrentItem != null && BPManager.Instance.CurrentItem.ItemType == SessionItemType.Process)
                        {
                            bool hide = false;
                            ISessionItem parent = BPManager.Instance.CurrentItem.Parent;

                            // Example: a process under a list under PreProcessing sets hide to
                            // true after two steps, so the command is visible.
                            while (parent != null)
                            {
                                if (parent is PreProcessing)
                                {
                                    hide = true;
                                    break;
                                }

                                parent = parent.Parent;
                            }
                            
                            e.Visible = hide;
                            e.Enabled = BPManager.Instance.IsItemEnabled(BPManager.Instance.CurrentItem);
                        }
                        else
                        {
                            e.Command.Visible = false;
                            e.Command.Enabled = false;
                        }
                        break;
                    // A temporary designer is built for an item other than the current one only to
                    // ask whether the change template dialog can be shown.
                    case "Action.ChangeTemplate":
                        ISessionItem item = GetCommandContextItem(e);
                        if (item != null)
                        {
                            BPItemDesigner designer;
                            if (item == BPManager.Instance.CurrentItem)
                            {
                                designer = BPManager.Instance.CurrentItemDesigner;
                            }
                            else
                            {
                                designer = BPItemDesigner.CreateItemDesigner(item);
                            }

                            e.Command.Visible = true;
                            e.Command.Enabled = (designer is ISupportChangeTemplateDialog) && ((ISupportChangeTemplateDialog)designer).CanShowChangeTemplateDialog && BPManager.Instance.IsItemEnabled(item) &&
                                                QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ManageMetadata);

                            // Only the temporary designer is disposed; the current item's designer
                            // belongs to BPManager and stays alive.
                            if (designer != BPManager.Instance.CurrentItemDesigner)
                            {
                                designer.Dispose();
                            }
                        }
                        else
                        {
                            e.Command.Enabled = false;
                        }

                        break;
                    case "Action.SaveOutputText":
                        e.Command.Visible = true;
                        e.Command.Enabled = BPManager.Instance.OutputViewer.ContainsText;
                        break;
                    // Needs a session and the AssignDocuments operator right, at least one enabled
                    // document class, and then a target check per command.
                    case "Action.AssignDocument":
                    case "Action.AssignDocumentToDocumentClass":
                    case "Action.AssignDocumentLast":
                    case "Action.AssignFolder":
                        e.Command.Visible = true;
                        if (BPManager.Instance.CurrentSession != null && QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.AssignDocuments))
                        {
                            e.Command.Enabled = BPManager.Instance.CurrentSession.ClassManager.EnabledCount > 0;

                            // AssignFolder needs a folder holding documents; the others need an
                            // IDocument context item.
                            item = GetCommandContextItem(e);
                            if (e.ID == "Action.AssignFolder")
                            {
                                e.Command.Enabled = e.Command.Enabled && (item is Folder && ((Folder)item).Count > 0);
                            }
                            else
                            {
                                e.Command.Enabled = e.Command.Enabled && (item is IDocument);
                            }

                            // While processing, the assign commands stay enabled except for the
                            // document currently being scanned.
                            e.Command.Enabled = e.Command.Enabled && (!BPManager.Instance.SessionProcessor.IsProcessing || (item != BPManager.Instance.SessionProcessor.CurrentScanDocument));

                            if (e.Command.ID == "Action.AssignDocumentLast")
                            {
                                e.Command.Enabled = e.Command.Enabled && DocumentReassignment.LastAssignment != null;
                            }
                        }
                        else
                        {
                            e.Command.Enabled = false;
                        }
                        break;
                    // Disabled without a session or with no current engine; otherwise follows the
                    // engine's CanScanIntoDocument.
                    case "Action.ScanIntoDocument":
                        e.Command.Visible = true;
                        if (BPManager.Instance.CurrentSession != null && BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null)
                        {
                            e.Command.Enabled = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.CanScanIntoDocument;
                        }
                        else
                        {
                            e.Command.Enabled = false;
                        }
                        break;
                    // The runtime type of the source is checked, so the rule follows the concrete
                    // process class.
                    case "Action.InsertLocalEnhancement":
                        if (source is ProcessProxy)
                        {
                            e.Command.Enabled = IsGenericProcess(source.GetType()) && ((ProcessProxy)source).Enabled;
                        }
                        break;
                    case "Action.InsertConditionalProcess":
                        if (source is ProcessProxy)
                        {
                            e.Command.Visible = (source as ProcessProxy).IsConditional;
                        }
                        break;
                    case "Action.EnableRunAtStore":
                        if (source is QFDocumentClass)
                        {
                            e.Command.Checked = ((QFDocumentClass)source).RunAtStore;
                        }
                        break;
                    default:
                        base.ActionItemUpdated(source, e);
                        break;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Extended update path for the commands wired to it: the base runs first and only
        /// AddProcess and StoreItem are changed here.
        /// </summary>
        protected override void ActionItemUpdatedEx(object sender, CommandUpdateArgs args)
        {
            base.ActionItemUpdatedEx(sender, args);
            // The returned item is not used here.
            GetCommandContextItem(args);

            switch (args.Command.ID)
            {
                // Enabled with a session, unless the current item is a ProcessList that is
                // disabled.
                case "Action.AddProcess":
                    args.Command.Enabled = BPManager.Instance.CurrentSession != null &&
                                           ((BPManager.Instance.CurrentItem is ProcessList && ((ProcessList)BPManager.Instance.CurrentItem).Enabled)
                                               || !(BPManager.Instance.CurrentItem is ProcessList));
                    break;
                // For a folder or document, StoreItem follows the unidentified documents profile:
                // configured, UseProfile on and the Unidentified Classification feature licensed.
                // For other items or settings the base update is run a second time.
                case "Action.StoreItem":
                    if (BPManager.Instance.CurrentItem != null && QFSettings.Current.SessionUnidentifiedDocuments != null)
                    {
                        if (BPManager.Instance.CurrentItem.ItemType == SessionItemType.Folder || BPManager.Instance.CurrentItem.ItemType == SessionItemType.Document)
                        {
                            args.Command.Enabled = QFSettings.Current.SessionUnidentifiedDocuments.IsConfigured &&
                                                   QFSettings.Current.SessionUnidentifiedDocuments.UseProfile && QFLicenseManager.HasFeature("Unidentified Classification");
                        }
                        else
                        {
                            base.ActionItemUpdatedEx(sender, args);
                        }
                    }
                    else
                    {
                        base.ActionItemUpdatedEx(sender, args);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The base test command runs TestProcess with neither option.
        /// </summary>
        protected override void OnTestProcess(object sender, CommandClickedArgs args)
        {
            TestProcess(sender, false, false);
        }

        protected virtual void OnTestThisProcess(object sender, CommandClickedArgs args)
        {
            TestProcess(sender, false, true);
        }

        protected virtual void OnTestEDocProcess(object sender, CommandClickedArgs args)
        {
            TestProcess(sender, true, false);
        }

        /// <summary>
        /// Runs ProcessTester on the sender process, or on the current item when the sender is not
        /// a process; with neither, nothing happens.
        /// </summary>
        void TestProcess(object sender, bool edoc, bool singleProcess)
        {
            // Options are set before TestProcesses runs, and the tester is disposed by the using
            // block.
            ProcessProxy process = sender as ProcessProxy;
            if (process == null)
            {
                process = BPManager.Instance.CurrentItem as ProcessProxy;
            }

            if (process != null)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    using (ProcessTester tester = new ProcessTester())
                    {
                        if (edoc)
                        {
                            tester.SetOption(ProcessTester.Options.UseSampleEDoc);
                        }

                        // A single-process test also turns on UseSampleEDoc for a process that
                        // reports IsEDocRelevant, so the eDoc flag can come from either parameter.
                        if (singleProcess)
                        {
                            tester.SetOption(ProcessTester.Options.SingleProcessTest);
                            
                            // Example: OnTestThisProcess on an eDoc-relevant process sets both
                            // SingleProcessTest and UseSampleEDoc.
                            if (process.IsEDocRelevant)
                            {
                                tester.SetOption(ProcessTester.Options.UseSampleEDoc);
                            }
                        }

                        tester.TestProcesses(process, null);
                    }
                }
                catch (Exception e)
                {
                    BaseProject.ShowErrorMessage(e, true);
                    BPManager.ShowErrorBox(e.Message);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Only acts with a session and no processing. Without the Document Classification license
        /// and at least one class, it selects the first class instead of adding one.
        /// </summary>
        protected virtual void AddDocumentClass()
        {
            if ((QFManager.CurrentSession != null) && (!BPManager.Instance.SessionProcessor.IsProcessing))
            {
                // Example: unlicensed with two classes selects ClassManager[0]; licensed, or
                // unlicensed with no classes, creates a new class.
                if ((!QFLicenseManager.HasFeature("Document Classification")) && (QFManager.CurrentSession.ClassManager.Count > 0))
                {
                    BPManager.Instance.ItemProcessor.SelectItem(QFManager.CurrentSession.ClassManager[0]);
                }
                else
                {
                    // The class is created from the factory's default type, then initialized and
                    // added to the class manager; an OperationCanceledException from these steps
                    // is dropped without a message.
                    DocumentClass dc = BPManager.Instance.SessionFactory.CreateDocumentClass(BPManager.Instance.SessionFactory.DefaultDocumentClassType);

                    try
                    {
                        BPManager.Instance.SessionFactory.InitializeNewDocumentClass(dc);
                        BPManager.Instance.ItemProcessor.AddItem(BPManager.Instance.CurrentSession.ClassManager, dc);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception e)
                    {
                        BPManager.ShowErrorBox(e.Message);
                        BaseProject.ShowErrorMessage(e, true);
                    }
                }
            }
        }

        /// <summary>
        /// Only runs with at least one class; a cancel is dropped and other errors are shown and
        /// reported.
        /// </summary>
        protected virtual void OnActionModifyAllDocumentClasses(object sender, CommandClickedArgs args)
        {
            if (QFManager.CurrentSession.ClassManager.Count > 0)
            {
                try
                {
                    QFManager.Instance.SessionProcessor.UpdateDocumentClasses();
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    BPManager.ShowErrorBox(e.Message);
                    BaseProject.ShowErrorMessage(e, true);
                }
            }
        }

        /// <summary>
        /// Does nothing when the context item is not a QFDocumentClass.
        /// </summary>
        protected virtual void OnActionModifyDocumentClass(object sender, CommandClickedArgs args)
        {
            QFDocumentClass docClass = GetCommandContextItem(args) as QFDocumentClass;
            if (docClass != null)
            {
                try
                {
                    QFManager.Instance.SessionProcessor.UpdateDocumentClass(docClass, true);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    BPManager.ShowErrorBox(e.Message);
                    BaseProject.ShowErrorMessage(e, true);
                }
            }
        }

        /// <summary>
        /// Same as the modify path but calls the one-argument UpdateDocumentClass.
        /// </summary>
        protected virtual void OnActionUpdateDocumentClass(object sender, CommandClickedArgs args)
        {
            QFDocumentClass docClass = GetCommandContextItem(args) as QFDocumentClass;
            if (docClass != null)
            {
                try
                {
                    QFManager.Instance.SessionProcessor.UpdateDocumentClass(docClass);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    BPManager.ShowErrorBox(e.Message);
                    BaseProject.ShowErrorMessage(e, true);
                }
            }
        }

        /// <summary>
        /// Lists the available engines by display name, lets the user choose one, switches engines
        /// when the choice differs and can open the setup dialog. Returns true only when the dialog
        /// ends with OK and a selection, which StartScanning uses to decide whether to scan.
        /// </summary>
        protected virtual bool ShowEngineSelectionDialog()
        {
            List<string> engines = new List<string>();
            List<string> descriptions = new List<string>();
            Dictionary<string, Type> typeLookup = new Dictionary<string, Type>();
            string currentName = string.Empty;

            string currentTypeName = string.Empty;
            // The current engine's full type name is used to preselect its entry; with no engine
            // nothing is preselected.
            if (BPManager.Instance.CurrentSession.EngineManager.CurrentEngine != null)
            {
                currentTypeName = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine.GetType().FullName;
            }

            // Only engines with a DisplayNameAttribute enter the list; an empty display name falls
            // back to the type's full name.
            foreach (Type engine in ((Obnevio.BatchProcessor.Runtime.BPEngineFactoryBase)BPManager.Instance.CurrentSession.EngineManager).AvailableEngines)
            {
                // Look for display name attr
                object[] customAttrs = engine.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                // The break inside the loop means only the first DisplayNameAttribute of an engine
                // is used.
                for (int i = 0; i < customAttrs.Length; i++)
                {
                    string name = (customAttrs[i] as DisplayNameAttribute).DisplayName;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = engine.FullName;
                    }
                    
                    if (engine.FullName == currentTypeName)
                    {
                        currentName = name;
                    }

                    engines.Add(name);
                    // typeLookup maps each shown name back to its Type; two engines with the same
                    // name make Dictionary.Add throw an ArgumentException.
                    typeLookup.Add(name, engine);
                    break;
                }

                // now find description
                object[] descAttrs = engine.GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (descAttrs.Length > 0)
                {
                    descriptions.Add((descAttrs[0] as DescriptionAttribute).Description);
                }
                else
                {
                    descriptions.Add(string.Empty);
                }
            }

            // Show the dialog
            if (engines.Count > 0)
            {
                using (UI.ChooseEngineDialog ced = new UI.ChooseEngineDialog(engines, descriptions))
                {
                    ced.RightToLeftLayout = true;
                    ced.RightToLeft = BPManager.Instance.MainForm.RightToLeft;

                    if (!string.IsNullOrEmpty(currentName))
                    {
                        ced.SelectedEngine = currentName;
                    }

                    // OK with an empty selection counts as no choice and returns false.
                    if (ced.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(ced.SelectedEngine))
                    {
                        // Switch the engine
                        if (string.IsNullOrEmpty(currentName) || (string.Compare(currentName, ced.SelectedEngine, true) != 0))
                        {
                            // The compare ignores case, so "Scanner" and "scanner" count as the
                            // same engine and no change is made.
                            BPManager.Instance.SessionProcessor.ChangeEngine(typeLookup[ced.SelectedEngine]);
                        }

                        // Show the engine dialog afterwards if desired
                        if (ced.ShowEngineSetup)
                        {
                            // DoEvents lets pending messages run after the dialog closes before
                            // the "Scan.ShowSetup" command is clicked, which reaches
                            // ShowSetupDialog through ScanItemClicked.
                            Application.DoEvents();
                            BaseProject.CommandManager["Scan.ShowSetup"].Click(BPManager.Instance.MainForm);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Converts between the 0-based index used by callers and the 1-based number shown in the
        /// dialog.
        /// </summary>
        protected override int ShowGotoPageDialog(int pageIndex, int totalPages)
        {
            try
            {
                using (GotoPageDialog dialog = new GotoPageDialog(totalPages))
                {
                    dialog.RightToLeftLayout = true;
                    dialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                    // Example: pageIndex 0 with 10 pages opens the dialog at 1; entering 5 returns
                    // 4.
                    dialog.PageNumber = pageIndex + 1;

                    if (dialog.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                    {
                        // Cancel, or an exception that is reported, falls through to the base
                        // dialog below.
                        return dialog.PageNumber - 1;
                    }
                }
            }
            catch (Exception v_exception)
            {
                BPManager.ShowErrorBox(v_exception.Message);
                BaseProject.ShowErrorMessage(v_exception, true);
            }

            return base.ShowGotoPageDialog(pageIndex, totalPages);
        }

        /// <summary>
        /// Signature of an engine dialog method, which receives the owner window handle.
        /// </summary>
        private delegate void ShowEngineDialogCallback(IntPtr handle);

        /// <summary>
        /// Runs an engine dialog on the UI thread. The Show*Dialog methods queue it on the thread
        /// pool, so the command handler returns first; from that thread it waits 200 ms and
        /// re-enters itself on the UI thread through Invoke.
        /// </summary>
        protected void ShowEngineDialog(object state)
        {
            Form activeForm = Form.ActiveForm;
            if (activeForm == null)
            {
                activeForm = BPManager.Instance.MainForm;
            }

            if (activeForm != null)
            {
                // The thread-pool call takes this branch; the invoked call on the UI thread skips
                // it and opens the dialog. With no active or main form nothing happens.
                if (activeForm.InvokeRequired)
                {
                    Thread.Sleep(200);
                    activeForm.Invoke(new WaitCallback(ShowEngineDialog), new object[] { state });
                    return;
                }

                // ModalWindowDisplaying stays true for the whole dialog and is reset in finally,
                // even when the dialog throws.
                BaseProject.ModalWindowDisplaying = true;
                try
                {
                    ((ShowEngineDialogCallback)state)(activeForm.Handle);
                    QFManager.Instance.PropertyViewer.RefreshContext(null);
                }
                finally
                {
                    BaseProject.ModalWindowDisplaying = false;
                }
            }
        }

        /// <summary>
        /// Shows the setup dialog of the current engine, once the command has returned.
        /// </summary>
        protected override void ShowSetupDialog()
        {
            EngineProxy engine = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;
            if (engine != null)
            {
                // A null current engine queues nothing, so no dialog opens.
                ThreadPool.QueueUserWorkItem(new WaitCallback(ShowEngineDialog), new ShowEngineDialogCallback(engine.ShowSetupDialog));
            }
        }

        /// <summary>
        /// Shows the options dialog of the current engine, once the command has returned.
        /// </summary>
        protected override void ShowScanOptions()
        {
            EngineProxy engine = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;
            if (engine != null)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(ShowEngineDialog), new ShowEngineDialogCallback(engine.ShowOptionsDialog));
            }
        }

        /// <summary>
        /// Shows the advanced settings dialog of the current engine, once the command has returned.
        /// </summary>
        protected override void ShowScanSettings()
        {
            EngineProxy engine = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;
            if (engine != null)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(ShowEngineDialog), new ShowEngineDialogCallback(engine.ShowAdvancedDialog));
            }
        }

        /// <summary>
        /// Starts scanning into new documents. With no engine, the engine chooser runs first, and a
        /// cancelled chooser ends the method without scanning.
        /// </summary>
        protected virtual void StartScanning()
        {
            try
            {
                if ((BPManager.Instance.CurrentSession.EngineManager.CurrentEngine == null) && (!ShowEngineSelectionDialog()))
                {
                    return;
                }

                // Clears the flag that OnActionScanIntoDocument sets, so a normal scan does not
                // keep a previous scan-into-document request.
                QFSessionProcessor.ScanIntoDocument = false;
                BPManager.Instance.SessionProcessor.StartProcessing();
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
                BPManager.ShowErrorBox(v_exception.Message);
            }
        }

        protected virtual void StopScanning()
        {
            try
            {
                BPManager.Instance.SessionProcessor.StopProcessing();
            }
            catch (Exception v_exception)
            {
                BPManager.ShowErrorBox(v_exception.Message);
            }
        }

        /// <summary>
        /// Routes thumbnail rotation through the image commands: left uses "Image.Rotate270", right
        /// uses "Image.Rotate90".
        /// </summary>
        protected override void RotateSelectedThumbnails(bool rotateLeft)
        {
            BaseProject.CommandManager[(rotateLeft) ? "Image.Rotate270" : "Image.Rotate90"].Click(BPManager.Instance.MainForm);
        }

        /// <summary>
        /// Rescans only the first selected page and only when the current item is a document.
        /// </summary>
        protected virtual void RescanPage()
        {
            try
            {
                Page page = (BPManager.Instance.SelectedPages.Count > 0) ? BPManager.Instance.SelectedPages[0] : null;
                IDocument document = BPManager.Instance.CurrentItem as IDocument;
                if ((page != null) && (document != null))
                {
                    BPManager.Instance.SessionProcessor.RescanPage(document, page);
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        /// <summary>
        /// Unlike the other scan actions there is no try block here.
        /// </summary>
        protected void ResumeScanning()
        {
            BPManager.Instance.SessionProcessor.ResumeScanning();
        }

        /// <summary>
        /// The runner is created on first use and kept in the field, so later starts and
        /// SlideshowItemUpdate see the same instance.
        /// </summary>
        protected virtual void StartSlideshow()
        {
            if (slideShow == null)
            {
                slideShow = new SlideShowRunner();
            }

            slideShow.StartSlideShow();
        }

        /// <summary>
        /// UseFullScreen is set on the shared runner and is not reset anywhere in this class, so
        /// later plain starts also use full screen.
        /// </summary>
        protected virtual void FullScreenSlideshow()
        {
            if (slideShow == null)
            {
                slideShow = new SlideShowRunner();
            }

            slideShow.UseFullScreen = true;
            slideShow.StartSlideShow();
        }

        /// <summary>
        /// Opens the options dialog on the slide show options page, filtering option types by their
        /// DesignerVisibleAttribute.
        /// </summary>
        protected virtual void ShowSlideshowOptions()
        {
            OptionsDialog.LoadOptionsType += new CancelEventHandler(
                delegate(object sender, CancelEventArgs e)
                { 
                    Type type = sender as Type;
                    if (type != null)
                    {
                        object[] attrs = type.GetCustomAttributes(typeof(DesignerVisibleAttribute), true);
                        if ((attrs != null) && (attrs.Length > 0))
                        {
                            e.Cancel = !((DesignerVisibleAttribute)attrs[0]).Visible;
                        }
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
            );

            // The dialog opens with this type selected, from the application assembly and the
            // add-in option page assemblies.
            Type optionType = typeof(QuickFields.Options.SlideShowOptions);

            // The same assembly list is built in ShowOptionsDialog.
            List<Assembly> assembliesToSearch = new List<Assembly>();
            assembliesToSearch.Add(typeof(QFApplication).Assembly);
            assembliesToSearch.AddRange(QFManager.Instance.AddInManager.GetAddInOptionPageAssemblies());

            OptionsDialog.ShowOptionsDialog(BPManager.Instance.MainForm, BPManager.Instance, assembliesToSearch.ToArray(), optionType, true);
        }

        /// <summary>
        /// Stops only a running show; without a runner or when it is not running, nothing happens.
        /// </summary>
        protected virtual void EndSlideshow()
        {
            if ((slideShow != null) && slideShow.IsSlideShowRunning)
            {
                slideShow.StopSlideShow();
            }
        }

        #region HowTo

        // Create Zoom Field command
        protected virtual void ShowHowToCreateZoomFieldWizard(CommandClickedArgs args)
        {
            // Clicks from a menu or toolbar are ignored; only a context menu click opens the
            // template dialog on the "ZoomFields" tab.
            if (args.EventContext.Source == CommandSource.ContextMenu)
            {
                this.ChangeTemplate(args, "ZoomFields");
            }
        }


        /// <summary>
        /// The HowTo path reuses AddDocumentClass, with its licensing limit.
        /// </summary>
        protected virtual void ShowHowToCreateDocumentClassWizard()
        {
            this.AddDocumentClass();
        }

        protected virtual void ShowHowToCreateProcessWizard()
        {
            NYI.Show("Show detailed wizard on how to create a process.");
        }


        // Create Sample Image command
        protected virtual void ShowHowToCreateSampleImageWizard(CommandClickedArgs args)
        {
            // Only a context menu click acts, opening the class options on the SampleImagesOption2
            // page.
            if (args.EventContext.Source == CommandSource.ContextMenu)
            {
                ShowDocClassOptions(args, typeof(Obnevio.QuickFields.UI.DocumentClassOptions.SampleImagesOption2));
            }
        }

        #endregion

        #region Actions Commands

        /// <summary>
        /// Converts the current designer's sample image and adds it to the current item; the
        /// importer is disposed afterwards.
        /// </summary>
        protected virtual void OnConvertToSample(object sender, CommandClickedArgs args)
        {
            ISampleImage sampleImage = BPManager.Instance.CurrentItemDesigner.CurrentSampleImage;
            using (QFSampleImageImporter converter = new QFSampleImageImporter())
            {
                converter.ConvertAndAddSampleImage(BPManager.Instance.CurrentItem, sampleImage);
            }
        }

        /// <summary>
        /// Adds a child process of the given type under the context process. The owning ProcessList
        /// is found as the parent or the grandparent, and its factory builds the process.
        /// </summary>
        protected virtual void OnAddChildProcess(Type processType, CommandArgs args, bool isLocalEnhancement)
        {
            if (processType != null)
            {
                ProcessProxy parent = GetCommandContextItem(args) as ProcessProxy;
                ProcessList processList = null;

                // Example: for a process whose parent is a list, that list is used; for one nested
                // one level deeper, the grandparent list is used.
                if (parent.Parent is ProcessList)
                {
                    processList = parent.Parent as ProcessList;
                }
                else if ((parent.Parent != null) && (parent.Parent.Parent is ProcessList))
                {
                    processList = (ProcessList)parent.Parent.Parent as ProcessList;
                }

                if ((parent != null) && (processList != null))
                {
                    ProcessProxy process = (ProcessProxy)processList.Factory.CreateProcess(processType, parent);
                    // IsTemporary comes from isLocalEnhancement, so local enhancements are
                    // temporary and conditional processes are not.
                    process.IsTemporary = isLocalEnhancement;
                    BPManager.Instance.ItemProcessor.AddItem(parent, process);
                }
            }
        }

        protected void ChangeTemplate(CommandArgs commandArgs)
        {
            this.ChangeTemplate(commandArgs, string.Empty);
        }

        /// <summary>
        /// Opens the change template dialog for the context item on the given tab; an empty name
        /// keeps the default tab. A null item returns at once.
        /// </summary>
        protected virtual void ChangeTemplate(CommandArgs commandArgs, string tabName)
        {
            ISessionItem item = this.GetCommandContextItem(commandArgs);
            BPItemDesigner designer = BPManager.Instance.CurrentItemDesigner;

            if (item == null)
            {
                return;
            }

            // The current designer is used only when it belongs to the item; otherwise a designer
            // is created for it.
            if (item != designer.Item)
            {
                designer = BPItemDesigner.CreateItemDesigner(item);
            }
            else
            {
                designer = BPManager.Instance.CurrentItemDesigner;
            }

            // Items whose designer does not support the dialog, or cannot show it now, are
            // ignored.
            if ((designer is ISupportChangeTemplateDialog) && ((ISupportChangeTemplateDialog)designer).CanShowChangeTemplateDialog)
            {
                ((ISupportChangeTemplateDialog)designer).ShowChangeTemplateDialog(tabName);
            }
        }

        /// <summary>
        /// Assigns every document in a folder. The first document goes through the dialog and the
        /// rest reuse the options it stored in LastAssignment without a dialog, showing progress
        /// and allowing a cancel.
        /// </summary>
        protected virtual void OnAssignFolder(Folder folder)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                if (folder != null)
                {
                    // The documents are copied into a list first, so the loop runs over a fixed
                    // set even when an assignment changes the folder.
                    List<IDocument> documents = new List<IDocument>(folder);
                    List<ProgressBarItem> pbis = new List<ProgressBarItem>();
                    ProgressBarItem pbi = new ProgressBarItem();

                    pbi.Key = "Assigning";
                    pbi.Minimum = 0;
                    pbi.Maximum = documents.Count;
                    pbi.Step = 1;
                    pbi.Caption = Resources.AssigningDocuments;
                    pbis.Add(pbi);
                    using (ProgressEvent progress = new ProgressEvent("Assigning", true, Resources.AssigningDocuments, pbis.ToArray()))
                    {
                        // The loop stops on cancel in the progress window or when an assignment
                        // returns false; a cancelled first dialog returns false and ends the loop.
                        for (int i = 0; (i < documents.Count) && (!progress.IsCancelled); i++)
                        {
                            QFDocument doc = (QFDocument)documents[i];
                            // Example: with five documents, document 0 shows the dialog and
                            // documents 1 to 4 are assigned with the options saved from it.
                            if (!this.OnAssignDocument(doc, (i == 0)))
                            {
                                break;
                            }

                            // The progress window appears only after the first dialog closes, and
                            // never in silent mode.
                            if ((!BPManager.Application.IsSilent) && (i == 0)) // Show after we've shown the Assign dialog the first time
                            {
                                progress.Show(BPManager.Instance.MainForm, false);
                            }

                            // Later documents are unloaded after assignment; the first one stays
                            // loaded.
                            if (i != 0) // don't unload first doc
                            {
                                doc.UnloadDocument(true);
                            }

                            if (progress != null)
                            {
                                // The percentage uses i before the document is counted. Example: i
                                // = 5 of 20 gives 0.25, shown with one decimal as 25.0 percent in
                                // the current culture.
                                float percent = (float)i / (float)documents.Count;
                                progress.UpdateStatus("Assigning", i, string.Format(Resources.AssigningDocumentsWithProgress, percent.ToString("P01")));
                            }

                            // Messages are pumped on i = 0, 10, 20 and so on.
                            if (i % 10 == 0) // don't DoEvents every doc as it will slow us down noticably!
                            {
                                Application.DoEvents();
                            }
                        }
                    }
                }
            }
            catch (Exception v_exception)
            {
                BPManager.ShowErrorBox(v_exception.Message);
                BaseProject.ShowErrorMessage(v_exception, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Marks the scan as scan-into-document with the target set before processing starts.
        /// </summary>
        protected virtual void OnActionScanIntoDocument(QFDocument document)
        {
            QFSessionProcessor.ScanIntoDocument = true;
            QFSessionProcessor.CurrentScanDocument = document;
            BPManager.Instance.SessionProcessor.StartProcessing();
        }

        /// <summary>
        /// Assigns one document to a document class and returns true only when an assignment was
        /// made.
        /// </summary>
        protected virtual bool OnAssignDocument(object senderItem, bool showUI)
        {
            // A QFDocument sender is the document; any other sender, including a document class,
            // uses the current item.
            QFDocument document = (senderItem is QFDocument) ? senderItem as QFDocument : BPManager.Instance.CurrentItem as QFDocument;
            // A document class sender turns the dialog off, so the assignment uses that class
            // directly.
            if (senderItem is DocumentClass)
            {
                showUI = false;
            }

            if (document == null)
            {
                return false;
            }

            // The property viewer is saved before the document is reassigned.
            if (BPManager.Instance.PropertyViewer != null)
            {
                BPManager.Instance.PropertyViewer.Save();
            }

            string documentRepository = string.Empty;
            // An identified document's repository is its folder's parent Repository; unidentified
            // documents keep an empty name.
            if (document.IsIdentified)
            {
                Repository repository = ((Folder)document.Parent).Parent as Repository;
                documentRepository = repository.Name;
            }

            QFUI.AssignDocumentDialog assignDocs = null;
            try
            {
                // Options start from the last assignment, so the dialog reopens with the previous
                // choices; the first time a new options object is used.
                DocumentReassignmentData options = DocumentReassignment.LastAssignment;

                if (options == null)
                {
                    options = new DocumentReassignmentData();
                }

                // Without the dialog the assignment proceeds; with it, only an OK result allows
                // it.
                bool performAssignment = !showUI;

                if (showUI)
                {
                    assignDocs = new QFUI.AssignDocumentDialog();
                    assignDocs.RightToLeftLayout = true;
                    assignDocs.RightToLeft = BPManager.Instance.MainForm.RightToLeft;

                    foreach (DocumentClass docClass in BPManager.Instance.CurrentSession.ClassManager)
                    {
                        if (docClass.Enabled)
                        {
                            assignDocs.DocumentClasses.Add(docClass.Name);
                        }
                    }

                    // Recomputed each time the user picks a class in the dialog.
                    assignDocs.DocumentClassSelected += new EventHandler<EventArgs<string>>((object sender, EventArgs<string> args) =>
                    {
                        QFDocumentClass dc = QFManager.CurrentSession.ClassManager[args.Value] as QFDocumentClass;
                        // Copy metadata and move to folder can be changed only for an identified
                        // document going to a class whose profile repository equals the document's
                        // repository, compared without case; otherwise both are forced on. Both
                        // flags use the same expression, so checking one covers the other.
                        assignDocs.CanChangeCopyMetadata = (dc != null) && document.IsIdentified && (string.Compare(documentRepository, dc.Profile.Repository, true) == 0);

                        if (!assignDocs.CanChangeCopyMetadata)
                        {
                            assignDocs.CopyMetadata = true;
                        }

                        assignDocs.CanChangeMoveToFolder = (dc != null) && document.IsIdentified && (string.Compare(documentRepository, dc.Profile.Repository, true) == 0);

                        if (!assignDocs.CanChangeCopyMetadata)
                        {
                            assignDocs.MoveToFolder = true;
                        }

                        // Run processes can be changed whenever the chosen name resolves to a
                        // QFDocumentClass.
                        assignDocs.CanChangeRunProcesses = (dc != null);
                    });

                    assignDocs.SetOptions(options);

                    if (assignDocs.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                    {
                        options = assignDocs.GetOptions();
                        performAssignment = true;
                    }
                }
                else
                {   // Called from the context menu on a document class
                    // A document class sender sets that class name and fixed flags: run processes,
                    // assign metadata and move to folder.
                    if (senderItem is DocumentClass)
                    {
                        performAssignment = true;
                        options.DocumentClassName = ((DocumentClass)senderItem).Name;
                        options.OptionFlags = DocumentReassignmentData.Options.RunProcesses | DocumentReassignmentData.Options.AssignMetadata | DocumentReassignmentData.Options.MoveToFolder;
                    }
                }

                if (performAssignment)
                {
                    using (DocumentReassignment reassigner = new DocumentReassignment())
                    {
                        // SelectDocument follows showUI, so it is set only when the dialog was
                        // shown.
                        options.SetOption(DocumentReassignmentData.Options.SelectDocument, showUI);
                        reassigner.AssignDocument(document, options);
                    }

                    // Stored after the assignment, so OnAssignFolder and
                    // "Action.AssignDocumentLast" reuse these options.
                    DocumentReassignment.LastAssignment = options;
                    return true;
                }
            }
            finally
            {
                // The dialog is disposed on every path, including when the assignment throws.
                if (assignDocs != null)
                {
                    assignDocs.Dispose();
                }
            }

            return false;
        }

        #endregion

        #region Help Menu

        /// <summary>
        /// Shows the About box, adding the activation key only when activation data exists with a
        /// non-empty key.
        /// </summary>
        public override void About()
        {
            Dictionary<string, string> keyInfo = new Dictionary<string, string>();
            ActivationInformation activationInfo = ActivationInformation.ReadActivationInformation();

            if ((activationInfo != null) && (!string.IsNullOrEmpty(activationInfo.ActivationKey)))
            {
                keyInfo.Add(Resources.CDKey, activationInfo.ActivationKey);
            }

            using (Obnevio.UI.About about = new Obnevio.UI.About(Assembly.GetEntryAssembly(), Resources.QF_About, keyInfo.GetEnumerator()))
            {
                about.RightToLeftLayout = true;
                if (BPManager.Instance.MainForm != null)
                {
                    about.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                }

                about.ShowDialog(BPManager.Instance.MainForm);
            }
        }

        #endregion

        /// <summary>
        /// The target list is the context item when it is a ProcessList, or else the current item's
        /// parent when that is a ProcessList; with neither nothing is added.
        /// </summary>
        protected override void OnActionAddProcess(CommandArgs args, Type processType)
        {
            ProcessList parent = GetCommandContextItem(args) as ProcessList;
            if ((parent == null) && (BPManager.Instance.CurrentItem.Parent is ProcessList))
            {
                parent = (ProcessList)BPManager.Instance.CurrentItem.Parent;
            }

            if (parent != null)
            {
                ProcessProxy process = (ProcessProxy)parent.Factory.CreateProcess(processType, parent);
                BPManager.Instance.ItemProcessor.AddItem(parent, process);
            }
        }

        /// <summary>
        /// Sets IsProcessing for the whole run, so update handlers that check it disable
        /// conflicting commands; finally clears it and the wait cursor even when the run throws.
        /// </summary>
        protected override void OnRunProcess(object sender, CommandClickedArgs args)
        {
            try
            {
                BPManager.Instance.MainForm.Cursor = Cursors.WaitCursor;
                ((Obnevio.BatchProcessor.Runtime.SessionProcessor)BPManager.Instance.SessionProcessor).IsProcessing = true;
                new ProcessRunner().RunProcess(sender, args);
            }
            finally
            {
                ((Obnevio.BatchProcessor.Runtime.SessionProcessor)BPManager.Instance.SessionProcessor).IsProcessing = false;
                BPManager.Instance.MainForm.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Any non-null context counts.
        /// </summary>
        protected virtual bool CanCreateMetadataProcess(object context)
        {
            return context != null;
        }

        /// <summary>
        /// The base rule must pass and the operator must have the OrganizeDocuments right; the
        /// three overrides below follow the same pattern.
        /// </summary>
        protected override bool CanSplitDocument(CommandUpdateArgs args)
        {
            return base.CanSplitDocument(args) && QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.OrganizeDocuments);
        }

        protected override bool CanCreateDocument(CommandUpdateArgs args)
        {
            return base.CanCreateDocument(args) && QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.OrganizeDocuments);
        }

        protected override bool CanDeletePage(CommandUpdateArgs updateArgs)
        {
            return base.CanDeletePage(updateArgs) && QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeletePages);
        }

        protected override bool CanRunProcess(CommandUpdateArgs args)
        {
            return base.CanRunProcess(args) && QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.RunProcesses);
        }

        /// <summary>
        /// Enables the scan-sample commands for an item that is, or lies under, a document class or
        /// sample eDoc, if the item is enabled and no sample scan dialog is open. Without an item
        /// the state is left as is.
        /// </summary>
        protected override void OnUpdateActionScanSampleImage(object source, Obnevio.Project.Command e)
        {
            ISessionItem currentItem = source as ISessionItem;

            if (currentItem == null)
            {
                currentItem = BPManager.Instance.CurrentItem;
            }

            if (currentItem != null)
            {
                // The eDoc check only runs when no document class owns the item, so the two flags
                // are never both true.
                bool isOwnedByDocClass = (currentItem.ItemType == SessionItemType.DocumentClass) || BPManager.Instance.HasAncestorOfType(currentItem, SessionItemType.DocumentClass);
                bool isOwnedByEDoc = (!isOwnedByDocClass && ((currentItem.ItemType == SessionItemType.SampleEDoc) || BPManager.Instance.HasAncestorOfType(currentItem, SessionItemType.SampleEDoc)));

                // IsScanningSampleImage is set by the "Action.ScanAndOCRSampleImage" click, so the
                // command cannot start again while its dialog is open.
                e.Enabled = (isOwnedByDocClass || isOwnedByEDoc) && BPManager.Instance.IsItemEnabled(currentItem) && (!this.IsScanningSampleImage);
                e.Visible = true;
            }
        }

        /// <summary>
        /// Enables the import commands using the same ownership rules, with a stricter rule for
        /// eDoc import.
        /// </summary>
        protected override void OnUpdateActionImportSampleImage(object source, Obnevio.Project.Command e)
        {
            ISessionItem currentItem = source as ISessionItem;
            BPItemDesigner currentDesigner = null;

            // A null source, or the current item itself, uses the current designer; any other item
            // gets a newly created designer.
            if ((currentItem == null) || (currentItem == BPManager.Instance.CurrentItem))
            {
                currentItem = BPManager.Instance.CurrentItem;
                currentDesigner = BPManager.Instance.CurrentItemDesigner;
            }
            else
            {
                currentDesigner = BPItemDesigner.CreateItemDesigner(currentItem);
            }

            if (currentItem != null)
            {
                bool isOwnedByDocClass = (currentItem.ItemType == SessionItemType.DocumentClass) || BPManager.Instance.HasAncestorOfType(currentItem, SessionItemType.DocumentClass);
                bool isOwnedByEDoc = (!isOwnedByDocClass && ((currentItem.ItemType == SessionItemType.SampleEDoc) || BPManager.Instance.HasAncestorOfType(currentItem, SessionItemType.SampleEDoc)));

                // eDoc import needs an eDoc-owned enabled item, an eDoc designer with a path, that
                // designer being the current one, and no sample image shown.
                if (e.ID == "Action.ImportSampleEDoc")
                {
                    ISampleEDocDesigner doc = currentDesigner as ISampleEDocDesigner;
                    bool isValid = (doc != null && !string.IsNullOrEmpty(doc.SampleEDocPath) && currentDesigner == BPManager.Instance.CurrentItemDesigner && currentDesigner.CurrentSampleImage == null);
                    e.Enabled = (isOwnedByEDoc && BPManager.Instance.IsItemEnabled(currentItem)) && isValid;
                }
                else
                {
                    e.Enabled = (isOwnedByDocClass || isOwnedByEDoc) && BPManager.Instance.IsItemEnabled(currentItem);
                }

                e.Visible = true;
            }
        }

        /// <summary>
        /// The base import command imports without OCR.
        /// </summary>
        protected override void OnImportSampleImage(object sender, CommandClickedArgs args)
        {
            this.OnImportSampleImage(sender, false, args);
        }

        /// <summary>
        /// Only acts when the current designer supports eDoc import.
        /// </summary>
        void OnImportSampleEDoc(object sender, CommandClickedArgs args)
        {
            ISampleEDocDesigner designer = BPManager.Instance.CurrentItemDesigner as ISampleEDocDesigner;

            if (designer == null)
            {
                return;
            }

            designer.ImportEDoc();
        }

        /// <summary>
        /// Imports a sample image into the sender item or the current item, with or without OCR,
        /// and marks the item modified only when the importer returns a result.
        /// </summary>
        void OnImportSampleImage(object sender, bool doOCR, CommandClickedArgs args)
        {
            ISessionItem currentItem = sender as ISessionItem;

            if (currentItem == null)
            {
                currentItem = BPManager.Instance.CurrentItem;
            }

            using (QFSampleImageImporter converter = new QFSampleImageImporter())
            {
                // A null result, such as a cancelled import, leaves the session unmodified.
                if (converter.DoSampleImageImport(currentItem, doOCR) != null)
                {
                    BPManager.Instance.CurrentSession.MarkModified(currentItem);
                }
            }
        }

        /// <summary>
        /// Same flow as the image import, but for text.
        /// </summary>
        void OnImportSampleText(object sender, CommandClickedArgs args)
        {
            ISessionItem currentItem = sender as ISessionItem;

            if (currentItem == null)
            {
                currentItem = BPManager.Instance.CurrentItem;
            }

            using (QFSampleImageImporter converter = new QFSampleImageImporter())
            {
                if (converter.DoSampleTextImport(currentItem) != null)
                {
                    BPManager.Instance.CurrentSession.MarkModified(currentItem);
                }
            }
        }

        /// <summary>
        /// The base scan command scans without OCR; the OCR variant calls the three-argument
        /// overload directly.
        /// </summary>
        protected override void OnScanSampleImage(object sender, CommandClickedArgs args)
        {
            this.OnScanSampleImage(sender, false, args);
        }

        void OnScanSampleImage(object sender, bool doOCR, CommandClickedArgs args)
        {
            ISessionItem currentItem = sender as ISessionItem;

            if (currentItem == null)
            {
                currentItem = BPManager.Instance.CurrentItem;
            }

            using (QFSampleImageImporter converter = new QFSampleImageImporter())
            {
                if (converter.DoSampleImageScan(currentItem, doOCR) != null)
                {
                    BPManager.Instance.CurrentSession.MarkModified(currentItem);
                }
            }
        }

        /// <summary>
        /// Shows the shortcut key dialog and stores its two confirmation settings back into the
        /// current settings after it closes.
        /// </summary>
        protected virtual void ShowKeyboardCustomizeDialog()
        {
            try
            {
                using (ShortcutKeyDialog dlg = new ShortcutKeyDialog())
                {
                    dlg.RightToLeftLayout = true;
                    dlg.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                    // Both flags go into the dialog from the settings and come back out, whatever
                    // the dialog result.
                    dlg.ShowConflictConfirmation = QFSettings.Current.ShortcutKeyDialogConfirmConflicts;
                    dlg.ShowResetConfirmation = QFSettings.Current.ShortcutKeyDialogConfirmReset;
                    dlg.ShowDialog(BPManager.Instance.MainForm);
                    QFSettings.Current.ShortcutKeyDialogConfirmConflicts = dlg.ShowConflictConfirmation;
                    QFSettings.Current.ShortcutKeyDialogConfirmReset = dlg.ShowResetConfirmation;
                }
            }
            catch (Exception v_exception)
            {
                BaseProject.ShowErrorMessage(v_exception);
            }
        }

        protected virtual void ShowOptionsDialog()
        {
            this.ShowOptionsDialog(false);
        }

        /// <summary>
        /// Opens the options dialog on the session page or the general page and, during that
        /// showing, hides option types whose DesignerVisibleAttribute says they are not visible.
        /// </summary>
        protected virtual void ShowOptionsDialog(bool defaultToSessionNode)
        {
            CancelEventHandler loadOptionsType = new CancelEventHandler(
                delegate(object sender, CancelEventArgs e)
                {
                    Type type = sender as Type;
                    if (type != null)
                    {
                        object[] attrs = type.GetCustomAttributes(typeof(DesignerVisibleAttribute), true);
                        if ((attrs != null) && (attrs.Length > 0))
                        {
                            e.Cancel = !((DesignerVisibleAttribute)attrs[0]).Visible;
                        }
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
            );

            // The handler is attached just before the dialog opens.
            OptionsDialog.LoadOptionsType += loadOptionsType;

            // Example: true from "Tools.SessionSettings" selects SessionOptions; false from
            // "Tools.Options" selects GeneralOptions.
            Type optionType = (defaultToSessionNode) ? typeof(QuickFields.Options.SessionOptions) : typeof(QuickFields.Options.GeneralOptions);

            List<Assembly> assembliesToSearch = new List<Assembly>();
            assembliesToSearch.Add(typeof(QFApplication).Assembly);
            assembliesToSearch.AddRange(QFManager.Instance.AddInManager.GetAddInOptionPageAssemblies());

            OptionsDialog.ShowOptionsDialog(BPManager.Instance.MainForm, BPManager.Instance, assembliesToSearch.ToArray(), optionType, true);

            // Detaching after the modal dialog returns limits the filter to this showing.
            OptionsDialog.LoadOptionsType -= loadOptionsType;
        }

        /// <summary>
        /// Shows the server dialog with no owner and ignores its result.
        /// </summary>
        protected virtual void ShowSetupServerDialog()
        {
            using (QFUI.SetQuickFieldsServerDialog qf = new QFUI.SetQuickFieldsServerDialog())
            {
                qf.ShowDialog();
            }
        }

        /// <summary>
        /// Toggles the bookmark of a document or page. For a page the on or off direction comes
        /// from that page and is applied to all selected pages.
        /// </summary>
        protected virtual void ToggleBookmark(object target)
        {
            IBookmarker bookmarker = BPManager.Instance.Navigator as IBookmarker;
            IRevisionItem bookmarkItem = GetBookmarkItem(target);

            if (bookmarkItem != null)
            {
                if (bookmarkItem is Page)
                {
                    // Example: the target page is not bookmarked and three pages are selected, one
                    // already marked; the other two are added and the marked one stays.
                    bool doBookmark = !bookmarker.IsItemBookmarked(bookmarkItem);
                    foreach (Page page in BPManager.Instance.SelectedPages)
                    {
                        if (doBookmark && (!bookmarker.IsItemBookmarked(page)))
                        {
                            if (bookmarker.AddBookmark(page))
                            {
                                BPManager.Instance.ItemProcessor.UpdateItem(page);
                            }
                        }
                        else if ((!doBookmark) && bookmarker.IsItemBookmarked(page))
                        {
                            if (bookmarker.ClearBookmark(page))
                            {
                                BPManager.Instance.ItemProcessor.UpdateItem(page);
                            }
                        }
                    }

                    // The parent document is refreshed after the pages, and thumbnails are
                    // repainted only when that viewer is active.
                    BPManager.Instance.ItemProcessor.UpdateItem(bookmarkItem.Parent);

                    if ((BPManager.Instance.ThumbnailViewer != null) && BPManager.Instance.MainForm.IsActive(BPManager.Instance.ThumbnailViewer))
                    {
                        BPManager.Instance.ThumbnailViewer.Control.Invalidate();
                    }
                }
                else
                {
                    // Documents and other items simply flip their own bookmark, and the item is
                    // refreshed only when the change succeeds.
                    if (bookmarker.IsItemBookmarked(bookmarkItem))
                    {
                        if (bookmarker.ClearBookmark(bookmarkItem))
                        {
                            BPManager.Instance.ItemProcessor.UpdateItem(bookmarkItem);
                        }
                    }
                    else
                    {
                        if (bookmarker.AddBookmark(bookmarkItem))
                        {
                            BPManager.Instance.ItemProcessor.UpdateItem(bookmarkItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears all bookmarks and refreshes the items that had one.
        /// </summary>
        protected virtual void ClearBookmarks()
        {
            IBookmarker bookmarker = BPManager.Instance.Navigator as IBookmarker;
            // The list is taken before clearing, because afterwards nothing would be listed to
            // refresh.
            IRevisionItem[] bookmarkItems = bookmarker.GetBookmarkedItems();
            bookmarker.ClearAllBookmarks();

            foreach (IRevisionItem item in bookmarkItems)
            {
                BPManager.Instance.ItemProcessor.UpdateItem(item);
                if (item == BPManager.Instance.CurrentItem)
                {
                    if ((BPManager.Instance.ThumbnailViewer != null) && BPManager.Instance.MainForm.IsActive(BPManager.Instance.ThumbnailViewer))
                    {
                        BPManager.Instance.ThumbnailViewer.Control.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the current item or, when no revision item is current, from the session's
        /// document manager.
        /// </summary>
        protected virtual void GotoNextBookmark()
        {
            IRevisionItem currentItem = BPManager.Instance.CurrentItem as IRevisionItem;

            // Without a session or a revision item, null is passed to the navigator.
            if ((currentItem == null) && (BPManager.Instance.CurrentSession != null))
            {
                currentItem = BPManager.Instance.CurrentSession.DocumentManager as IRevisionItem;
            }

            ((IBookmarker)(BPManager.Instance.Navigator)).GotoNextBookmark(currentItem);
        }

        protected virtual void GotoPreviousBookmark()
        {
            IRevisionItem currentItem = BPManager.Instance.CurrentItem as IRevisionItem;

            if ((currentItem == null) && (BPManager.Instance.CurrentSession != null))
            {
                currentItem = BPManager.Instance.CurrentSession.DocumentManager as IRevisionItem;
            }

            ((IBookmarker)(BPManager.Instance.Navigator)).GotoPreviousBookmark(currentItem);
        }

        /// <summary>
        /// Picks what a bookmark command acts on: a document or page source, otherwise a page of
        /// the current document, the document itself, or the current page.
        /// </summary>
        protected virtual IRevisionItem GetBookmarkItem(object source)
        {
            // Sources that are neither documents nor pages are ignored.
            IRevisionItem bookmarkItem = ((source is IDocument) || (source is Page)) ? source as IRevisionItem : null;

            if ((bookmarkItem == null) && (BPManager.Instance.CurrentItem is IDocument))
            {
                // Find the page under bookmark; if no page don't use to bookmark but this
                if ((BPManager.Instance.ThumbnailViewer.CurrentPage > 0) && (((ICollection<Page>)(BPManager.Instance.CurrentItem)).Count > 0))
                {
                    List<Page> pages = new List<Page>(((IDocument)(BPManager.Instance.CurrentItem)).Pages);
                    // CurrentPage is 1-based. Example: CurrentPage 3 selects pages[2]; a value
                    // past the page count falls back to the first page.
                    int pageNum = BPManager.Instance.ThumbnailViewer.CurrentPage - 1;
                    if ((pageNum >= 0) && (pageNum < pages.Count))
                    {
                        bookmarkItem = pages[BPManager.Instance.ThumbnailViewer.CurrentPage - 1];
                    }
                    else
                    {
                        bookmarkItem = ((List<Page>)(pages))[0];
                    }
                }
                else
                {
                    // With CurrentPage 0 or an empty document, the document itself is the target.
                    bookmarkItem = BPManager.Instance.CurrentItem as IRevisionItem;
                }
            }
            else if ((bookmarkItem == null) && (BPManager.Instance.CurrentItem is Page))
            {
                bookmarkItem = BPManager.Instance.CurrentItem as IRevisionItem;
            }

            return bookmarkItem;
        }

        protected void ShowDocClassOptions(CommandArgs commandArgs)
        {
            this.ShowDocClassOptions(commandArgs, null);
        }

        /// <summary>
        /// Opens the document class options dialog for the context item's class, optionally
        /// preselecting the first option of a given type. Items without a QF8DocumentClass do
        /// nothing.
        /// </summary>
        protected virtual void ShowDocClassOptions(CommandArgs commandArgs, Type optionTypeToSelect)
        {
            ISessionItem item = this.GetCommandContextItem(commandArgs);
            QF8DocumentClass docClass = BPManager.Instance.FindDocumentClass(item) as QF8DocumentClass;

            if (docClass != null)
            {
                using (QFUI.DocumentClassOptions.DocumentClassOptionsDialog options = new QFUI.DocumentClassOptions.DocumentClassOptionsDialog())
                {
                    QFUI.DocumentClassOptions.IDocumentClassOption optionToSelect = null;
                    // The loop stops at the first option that is an instance of the requested
                    // type; no match leaves nothing preselected.
                    if (optionTypeToSelect != null)
                    {
                        foreach (QFUI.DocumentClassOptions.IDocumentClassOption option in docClass.Options)
                        {
                            if (optionTypeToSelect.IsInstanceOfType(option))
                            {
                                optionToSelect = option;
                                break;
                            }
                        }
                    }

                    // The current designer is passed only when the class is the current item;
                    // otherwise one is created for it.
                    IServiceProvider designer = (BPManager.Instance.CurrentItem == docClass) ? BPManager.Instance.CurrentItemDesigner : BPItemDesigner.CreateItemDesigner(docClass);

                    options.Initialize(docClass.Options, optionToSelect, docClass, designer);

                    options.ReadOnly = docClass.ReadOnly;

                    // A saved layout is applied before showing.
                    if (BPManager.Instance.LayoutManager.HasLayout("DocumentClassSettings"))
                    {
                        BPManager.Instance.LayoutManager.LoadLayout("DocumentClassSettings", options);
                    }

                    // Changes are applied only on OK, then the tree entry and the DocumentName and
                    // FolderPath values are refreshed.
                    if (options.ShowDialogRtl(BPManager.Instance.MainForm) == DialogResult.OK)
                    {
                        options.ApplyChanges();
                        BPManager.Instance.SessionTree.UpdateItem(docClass);

                        if (BPManager.Instance.PropertyViewer != null)
                        {
                            BPManager.Instance.PropertyViewer.RefreshValues("DocumentName");
                            BPManager.Instance.PropertyViewer.RefreshValues("FolderPath");
                        }
                    }

                    // The layout is saved after OK and after cancel.
                    BPManager.Instance.LayoutManager.SaveLayout("DocumentClassSettings", options);
                }

                // Runs after the dialog is disposed so the sample image reflects any applied
                // changes.
                QFItemDesigner.RefreshCurrentSampleImage();
            }
        }

        /// <summary>
        /// A process type qualifies when its first ProcessTypeAttribute includes the Generic flag
        /// and it either has no ProcessSupportAttribute or that attribute's SupportLies is true.
        /// </summary>
        protected virtual bool IsGenericProcess(Type processType)
        {
            object[] attrs = processType.GetCustomAttributes(typeof(ProcessTypeAttribute), true);
            // The bit test needs the Generic bit set; other bits may be set as well.
            if ((attrs != null) && (attrs.Length > 0) && (((ProcessTypeAttribute)attrs[0]).ProcessType & ProcessTypes.Generic) == ProcessTypes.Generic)
            {
                // Example: a generic type without ProcessSupportAttribute returns true; with
                // SupportLies false it returns false.
                ProcessSupportAttribute support = AttributeHelper.GetAttribute<ProcessSupportAttribute>(processType);
                return ((support == null) || (support.SupportLies));
            }

            return false;
        }

        /// <summary>
        /// Enabled for an enabled document or an enabled item with a document class; always
        /// visible. Clear Tags uses the same rule below.
        /// </summary>
        protected override void OnUpdateActionClearFields(CommandUpdateArgs updateArgs)
        {
            ISessionItem item = this.GetCommandContextItem(updateArgs);
            updateArgs.Command.Enabled = (item != null) && ((item.ItemType == SessionItemType.Document) || (BPManager.Instance.FindDocumentClass(item) != null)) && BPManager.Instance.IsItemEnabled(item);
            updateArgs.Command.Visible = true;
        }

        protected override void OnUpdateActionClearTags(CommandUpdateArgs updateArgs)
        {
            ISessionItem item = this.GetCommandContextItem(updateArgs);
            updateArgs.Command.Enabled = (item != null) && ((item.ItemType == SessionItemType.Document) || (BPManager.Instance.FindDocumentClass(item) != null)) && BPManager.Instance.IsItemEnabled(item);
            updateArgs.Command.Visible = true;
        }

        /// <summary>
        /// Clears field values on a document, or on the document class properties of the context
        /// item, then refreshes the item.
        /// </summary>
        protected override void OnClearFields(object sender, CommandClickedArgs args)
        {
            ISessionItem item = this.GetCommandContextItem(args);
            BPFields fields = null;

            // A document uses its own fields; another item uses the fields of its document class
            // properties.
            if ((item != null) && (item.ItemType == SessionItemType.Document))
            {
                fields = ((IDocument)item).Fields;
            }
            else
            {
                DocumentClass dc = BPManager.Instance.FindDocumentClass(item);
                if (dc != null)
                {
                    IObnevioDocumentProperties properties = dc.DocumentProperties as IObnevioDocumentProperties;
                    if (properties != null)
                    {
                        fields = properties.Fields;
                    }
                }
            }
            
            BPItemDesigner itemDesigner = BPManager.Instance.CurrentItemDesigner;
            if ((itemDesigner == null) || (itemDesigner.Item != item))
            {
                itemDesigner = BPItemDesigner.CreateItemDesigner(item);
            }

            IFieldItemDesigner fieldDesigner = itemDesigner as IFieldItemDesigner;

            // With a field designer, hidden and read-only fields keep their values; without one
            // every field is cleared.
            foreach (FieldProperties fp in fields.Fields)
            {
                if (fieldDesigner == null)
                {
                    fields.DeleteFieldValue(fp);
                }
                else if (!fieldDesigner.IsFieldHidden(fp) && !fieldDesigner.IsFieldReadOnly(fp))
                {
                    fields.DeleteFieldValue(fp);
                }
            }

            BPManager.Instance.ItemProcessor.UpdateItem(item);
        }

        /// <summary>
        /// Clears all tag values on a document or its class properties, refreshes the item, then
        /// calls the base handler.
        /// </summary>
        protected override void OnClearTags(object sender, CommandClickedArgs args)
        {
            ISessionItem item = this.GetCommandContextItem(args);
            if ((item != null) && (item.ItemType == SessionItemType.Document))
            {
                ((IDocument)item).Tags.TagValueStore.Clear();
            }
            else
            {
                DocumentClass dc = BPManager.Instance.FindDocumentClass(item);
                if (dc != null)
                {
                    QFDocumentProperties dp = dc.DocumentProperties as QFDocumentProperties;
                    if (dp != null)
                    {
                        dp.Tags.TagValueStore.Clear();
                    }
                }
            }

            BPManager.Instance.ItemProcessor.UpdateItem(item);

            // The base handler runs after the QuickFields clear.
            base.OnClearTags(sender, args);
        }

        /// <summary>
        /// Adds to the base rule that only an identified QFDocument can be split; other document
        /// types return false. The create check below follows the same rule.
        /// </summary>
        protected override bool CanSplitDocument(CommandUpdateArgs args, IDocument document, Page page)
        {
            if (base.CanSplitDocument(args, document, page))
            {
                QFDocument qfDoc = document as QFDocument;
                if (qfDoc != null)
                {
                    return qfDoc.IsIdentified;
                }
            }

            return false;
        }

        protected override bool CanCreateDocument(CommandUpdateArgs args, IDocument document)
        {
            if (base.CanCreateDocument(args, document))
            {
                QFDocument qfDoc = document as QFDocument;
                if (qfDoc != null)
                {
                    return qfDoc.IsIdentified;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the "Help.Reactivate" command in the Help group.
        /// </summary>
        protected virtual void CreateReactivateCommand()
        {
            Command helpReactivate = new Command();
            helpReactivate.DisplayName = Resources.Command_Reactivate;
            helpReactivate.Description = Resources.Command_ReactivateDesc;
            helpReactivate.ID = "Help.Reactivate";

            helpReactivate.AddMetadata(HelpCommand);
            helpReactivate.SuggestedRank = 11;

            helpReactivate.Clicked += new CommandClickHandler(HelpItemClicked);
            // The lambda adapts the update event to HelpItemUpdate, which takes the command
            // instead of the arguments.
            helpReactivate.Update += (sender, args) => HelpItemUpdate(sender, args.Command);

            base.AddCommand(helpReactivate);
        }
        #endregion

        /// <summary>
        /// The nine Metadata fields are assigned once in the constructor and shared by the commands
        /// of each group.
        /// </summary>
        private Metadata fileMetadata;
        private Metadata editMetadata;
        private Metadata viewMetadata;
        private Metadata scanMetadata;
        private Metadata configurationMetadata;
        private Metadata revisionMetadata;
        private Metadata howToMetadata;
        private Metadata toolsMetadata;
        private Metadata slideShowMetadata;
        /// <summary>
        /// Null until the first StartSlideshow or FullScreenSlideshow; SlideshowItemUpdate treats
        /// null as not running.
        /// </summary>
        private SlideShowRunner slideShow;
    }
}
