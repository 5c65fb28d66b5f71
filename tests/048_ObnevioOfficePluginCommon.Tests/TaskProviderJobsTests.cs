using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obnevio.Metadata;
using Obnevio.Metadata.ComponentModel;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Common.ComponentModel;
using Obnevio.OfficePlugin.Common.DocModel;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using Obnevio.OfficePlugin.Connector.Tests;
using Obnevio.OfficePlugin.UI;
using Xunit;

namespace Obnevio.OfficePlugin.Common.Tests
{
    /// <summary>
    /// The task provider as an add-in uses it, with the user's answers given in place of its
    /// dialogs, and the add-in's part (saving the open document to where it is asked) done by
    /// copying the document's file.
    /// </summary>
    public sealed class AnsweringTaskProvider : OfficePluginTaskProvider
    {
        public IOPConnector Connector;
        public CommonEntry Folder;

        public AnsweringTaskProvider()
        {
            // The add-in's part of a save: the local file is copied over the destination,
            // overwriting one left there. It is marked as changed so the save writes it, and it is
            // saved as text.
            BeforeSaveToLF += (sender, e) =>
            {
                File.Copy(DocumentPath, e.DocDestination, true);
                e.HasChanges = true;
                e.SaveAsExtension = ".txt";
            };
        }

        public string DocumentPath;

        /// <summary>With a template named, the save dialog is shown, and its metadata step takes the template with "Jones" for its field.</summary>
        public string TemplateName;

        /// <summary>
        /// Without a template, the answers are given here and no dialog is shown: the name is the
        /// file's name without extension, and the extension has no dot.
        /// </summary>
        protected override bool AskNewDocument(DocIdentity docId, string fullPath, List<DocumentSaveType> saveTypes, SaveAsDocumentArgs args)
        {
            args.Connection = Connector;
            args.Parent = Folder.Path;
            if (TemplateName != null)
                return base.AskNewDocument(docId, fullPath, saveTypes, args);
            args.Name = Path.GetFileNameWithoutExtension(fullPath);
            args.Properties.Extension = "txt";
            return true;
        }

        protected override bool EditMetadata(IntPtr hwnd, MetadataProperty property, OfficePluginMetadataService service)
        {
            // Single throws unless exactly one template has this name and it has one field.
            ObnevioTemplate template = service.GetAllTemplates().Single(t => t.Name == TemplateName);
            Dictionary<string, int> groups;
            List<string> required;
            template.Fields = service.GetFullTemplateFields(template.Id, out groups, out required);
            property.TemplateFields.Template = template;
            template.Fields.Single().FieldValue = new object[] { "Jones" };
            return true;
        }

        /// <summary>The version comment is asked in the add-in's own dialog.</summary>
        public bool CommentInDialog;

        protected override bool AskVersionComment(DocIdentity docId, SaveAsVersionArgs args, bool initialVersion)
        {
            if (CommentInDialog)
                return base.AskVersionComment(docId, args, initialVersion);
            // Tests check for "edited", the comment every version after the first gets.
            args.Comment = initialVersion ? "first" : "edited";
            return true;
        }

        /// <summary>The answer to "what to do with the changes"; None cancels.</summary>
        public OperationType Operation = OperationType.None;

        /// <summary>
        /// The same answer whatever operations are offered; left as None, closing a changed
        /// document is cancelled.
        /// </summary>
        protected override OperationType AskOperation(DocIdentity docId, OperationType[] operations, int defaultIndex)
        {
            return Operation;
        }

        protected override bool AskUndoCheckOut(DocIdentity docId, UndoCheckoutArgs args)
        {
            // Undo Check Out is always answered Yes.
            return true;
        }

        protected override bool AskCheckOut(DocIdentity docId, string fullPath, CheckOutArgs args)
        {
            // The document is checked out to the path it is already open at.
            args.LocalFullPath = fullPath;
            args.Comment = "editing";
            return true;
        }
    }

    public class TaskProviderJobsTests : IClassFixture<RepositoryServerProcess>
    {
        private static readonly List<DocumentSaveType> TextTypes = new List<DocumentSaveType> { new DocumentSaveType { Description = "Text", Extension = ".txt" } };
        private readonly RepositoryServerProcess server;
        private readonly string unique = Guid.NewGuid().ToString("N").Substring(0, 8);

        public TaskProviderJobsTests(RepositoryServerProcess server)
        {
            this.server = server;
        }

        private AnsweringTaskProvider CreateProvider(out string document)
        {
            // Each provider gets its own connector and login, through Web Access.
            IOPConnector connector = new ConnectorProxy(App.Instance.CreateConnector(new RepositoryAdapter { Name = "REPO", WAURL = "http://127.0.0.1:" + server.Port + "/WebAccess/OfficeIntegrationService.asmx" }));
            connector.Login("admin", "admin");
            CommonEntry folder = connector.CreateEntry(new CommonEntry { Name = "Office" + unique, EntryType = CommonEntryType.Folder, Parent = new CommonEntry { Path = "\\" } }, CommonCreateEntryOptions.None);
            document = Path.Combine(Path.GetTempPath(), "Letter" + unique + ".txt");
            File.WriteAllText(document, "first");
            return new AnsweringTaskProvider { Connector = connector, Folder = folder, DocumentPath = document };
        }

        private static string Export(IOPConnector connector, int entryId)
        {
            // A fresh file name for each export, so exports never overwrite one another.
            string exported = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            connector.ExportEdoc(entryId, exported);
            return File.ReadAllText(exported);
        }

        private static CommonEntryItem FindDocument(AnsweringTaskProvider provider)
        {
            return provider.Connector.GetEntryListing(provider.Folder.Id, new string[0]).Single(item => !item.IsFolder);
        }

        [Fact]
        public void SaveToRepository_LocalDocumentBecomesNewRepositoryDocument()
        {
            string document;
            AnsweringTaskProvider provider = CreateProvider(out document);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            Assert.False(provider.IsObnevioDoc(docId));

            provider.SaveAsNewToLF(docId, document, TextTypes, false);

            Assert.True(provider.IsObnevioDoc(docId));
            CommonEntryItem saved = FindDocument(provider);
            Assert.Equal("txt", saved.Extension);
            Assert.Equal("first", Export(provider.Connector, saved.Id));
        }

        /// <summary>Runs the save, clicking the save dialog's Save once the dialog has what it needs to enable it (closing the dialogs left open after 30 s).</summary>
        private static void SaveInDialog(Action save)
        {
            // Deadline after which any dialogs still open are closed, so a stuck test ends instead
            // of blocking.
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            // A Windows Forms timer ticks on the UI thread's message loop. That loop keeps running
            // while save() shows a modal dialog, so the tick can reach the dialog.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    if (DateTime.UtcNow > end)
                    {
                        // OpenForms lists forms in the order they opened; reversed, nested dialogs
                        // close before the ones that opened them.
                        foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).Reverse().ToList())
                            form.Close();
                    }
                    foreach (SaveToLFNewDialog dialog in System.Windows.Forms.Application.OpenForms.OfType<SaveToLFNewDialog>().ToList())
                    {
                        System.Windows.Forms.Button button = (System.Windows.Forms.Button)dialog.Controls.Find("bnSave", true).Single();
                        // Save is clicked only once it is enabled, so the dialog first has time to
                        // take the metadata step's answers.
                        if (button.Enabled)
                            button.PerformClick();
                    }
                };
                timer.Start();
                save();
            }
        }

        [Fact]
        public void SaveDialog_SavesTheDocumentWithTheTemplateAndFieldChosen()
        {
            string document, fieldName;
            AnsweringTaskProvider provider = CreateProvider(out document);
            provider.TemplateName = server.CreateTemplate(unique, out fieldName);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);

            SaveInDialog(() => provider.SaveAsNewToLF(docId, document, TextTypes, false));

            CommonMetadataValue metadata = provider.Connector.GetEntryMetadata(FindDocument(provider).Id);
            Assert.Equal(provider.TemplateName, metadata.TemplateName);
            Assert.Equal("Jones", metadata.FieldValues[fieldName][0]);
        }

        [Fact]
        public void SavedInDialogIntoAVersioningFolder_IsCheckedOutAndCheckedInWithTheComment()
        {
            string document, fieldName;
            AnsweringTaskProvider provider = CreateProvider(out document);
            // The folder versions its children before the save, so the new document is under
            // version control with no SaveAsNewLFVersion call.
            server.VersionChildren(provider.Folder.Path);
            provider.TemplateName = server.CreateTemplate(unique, out fieldName);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            SaveInDialog(() => provider.SaveAsNewToLF(docId, document, TextTypes, false));
            int id = FindDocument(provider).Id;

            Assert.True(provider.CanBeCheckedOut(docId));
            // Passing CanBeCheckedOut shows that saving into the versioning folder was enough to
            // allow check-out.
            provider.CheckOutOfficeDoc(docId, document);
            Assert.True(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            File.WriteAllText(document, "second");
            provider.AfterSave(docId, document, TextTypes);
            provider.CheckInOfficeDoc(docId, document, TextTypes);

            Assert.False(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            Assert.Equal("edited", provider.Connector.GetVersionHistory(id).Versions.OrderBy(v => v.VersionNumber).Last().Comment);
            Assert.Equal("second", Export(provider.Connector, id));
        }

        [Fact]
        public void NewVersionCheckOutAndCheckIn_AddVersionsWithTheDocumentsContent()
        {
            string document;
            AnsweringTaskProvider provider = CreateProvider(out document);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            provider.SaveAsNewLFDoc(docId, document, TextTypes);
            int id = FindDocument(provider).Id;

            Assert.True(provider.CanBeSavedAsNewVersion(docId));
            provider.SaveAsNewLFVersion(docId);
            Assert.False(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);

            Assert.True(provider.CanBeCheckedOut(docId));
            provider.CheckOutOfficeDoc(docId, document);
            Assert.True(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            Assert.True(provider.CanBeCheckedIn(docId));

            File.WriteAllText(document, "second");
            provider.AfterSave(docId, document, TextTypes);
            provider.CheckInOfficeDoc(docId, document, TextTypes);

            Assert.False(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            Assert.Equal("second", Export(provider.Connector, id));
            // At least the version made by SaveAsNewLFVersion and the one made by check-in.
            Assert.True(provider.Connector.GetVersionHistory(id).Versions.Count >= 2);
        }

        [Fact]
        public void CheckIn_TakesTheVersionCommentTypedInItsDialog()
        {
            string document;
            AnsweringTaskProvider provider = CreateProvider(out document);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            provider.SaveAsNewLFDoc(docId, document, TextTypes);
            int id = FindDocument(provider).Id;
            provider.SaveAsNewLFVersion(docId);
            provider.CheckOutOfficeDoc(docId, document);
            File.WriteAllText(document, "second");
            provider.AfterSave(docId, document, TextTypes);
            // Set only now, so the earlier version step still got the answered comment and only
            // the check-in's comment comes from the dialog.
            provider.CommentInDialog = true;

            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (VersioningCommentDialog dialog in System.Windows.Forms.Application.OpenForms.OfType<VersioningCommentDialog>().ToList())
                    {
                        // The comment is typed first, then OK closes the dialog with it.
                        dialog.Controls.Find("uxCommentValue", true).Single().Text = "typed in the dialog";
                        ((System.Windows.Forms.Button)dialog.Controls.Find("uxOK", true).Single()).PerformClick();
                    }
                };
                timer.Start();
                provider.CheckInOfficeDoc(docId, document, TextTypes);
            }

            Assert.False(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            Assert.Contains(provider.Connector.GetVersionHistory(id).Versions, v => v.Comment == "typed in the dialog");
        }

        [Fact]
        public void CloseWithChanges_CancelledQuestionKeepsTheDocumentOpenAndUnsaved()
        {
            string document;
            AnsweringTaskProvider provider = CreateProvider(out document);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            provider.SaveAsNewLFDoc(docId, document, TextTypes);
            int id = FindDocument(provider).Id;
            // The local file changes after the repository copy was saved, so closing finds unsaved
            // changes.
            File.WriteAllText(document, "changed");
            provider.AfterSave(docId, document, TextTypes);

            // Operation is still None, so the question is cancelled: close fails, the document
            // stays a repository document, and the repository keeps "first".
            Assert.False(provider.CloseOfficeDoc(docId, document, TextTypes, true));
            Assert.True(provider.IsObnevioDoc(docId));
            Assert.Equal("first", Export(provider.Connector, id));

            // Answering Overwrite lets the close go through, and the document is no longer
            // tracked.
            provider.Operation = OperationType.Overwrite;
            Assert.True(provider.CloseOfficeDoc(docId, document, TextTypes, true));
            Assert.False(provider.IsObnevioDoc(docId));
        }

        [Fact]
        public void UndoCheckOut_ReopensTheRepositoryCopyAndReleasesTheDocument()
        {
            string document;
            AnsweringTaskProvider provider = CreateProvider(out document);
            DocIdentity docId = provider.OpenOfficeDoc(null, document, false);
            provider.SaveAsNewLFDoc(docId, document, TextTypes);
            int id = FindDocument(provider).Id;
            provider.SaveAsNewLFVersion(docId);
            provider.CheckOutOfficeDoc(docId, document);
            // Changed locally but never saved; undoing the check-out must drop it.
            File.WriteAllText(document, "dropped");
            DocIdentity closed = null;
            string opened = null;
            // The handlers record which document the provider closes and which path it reopens.
            provider.CloseDocument += (sender, e) => closed = e.DocId;
            provider.OpenDocument += (sender, e) => opened = e.NewPath;

            provider.UndoCheckOutOfficeDoc(docId, document);

            Assert.Same(docId, closed);
            // The reopened file holds the repository's content, not the dropped edit.
            Assert.Equal("first", File.ReadAllText(opened));
            Assert.False(provider.Connector.GetEntrySecurity(id).IsCheckOutByMe);
            // The reopened file is the repository document again.
            Assert.True(provider.IsObnevioDoc(provider.OpenOfficeDoc(null, opened, false)));
        }
    }
}
