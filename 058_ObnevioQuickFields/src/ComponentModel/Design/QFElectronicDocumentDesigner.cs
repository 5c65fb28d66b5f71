/*
 * Designer for electronic-document items: icons and image keys come from the electronic file and
 * its extension, and the context menu gains Open and View commands that open the document
 * externally or in the edoc viewer. The two commands are static, built once under a lock and
 * registered with the project's command manager, so their handlers act on the session's current
 * item. The edoc viewer panel is closed when selection leaves the document and its pages, and
 * before the document is deleted. Auto-viewing on selection is turned off when the first page
 * already has an image file.
 */
using System.Drawing;
using System.IO;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.QuickFields.UI;
using IEDocViewer = Obnevio.QuickFields.UI.IEDocViewer;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFElectronicDocumentDesigner : QFDocumentDesigner
    {
        /// <summary>
        /// Static state shared by all instances; EnsureCommandCreated fills the two commands once,
        /// guarded by syncLock.
        /// </summary>
        private static string[] edocViewerPanels = new string[] { "Edoc" };
        private static Command openCommand;
        private static Command openInternalCommand;
        private static object syncLock = new object();

        public override string[] ViewerPanels { get { return edocViewerPanels; } }

        /// <summary>
        /// Both icon properties extract the icon from the electronic file with the same arguments,
        /// so selected and unselected icons match.
        /// </summary>
        public override System.Drawing.Icon SelectedImageIcon
        {
            get
            {
                return FileIcon.ExtractIcon(ElectronicFile, false, Resources.ElectronicDocumentImage);
            }
        }

        public override System.Drawing.Icon ImageIcon
        {
            get
            {
                return FileIcon.ExtractIcon(ElectronicFile, false, Resources.ElectronicDocumentImage);
            }
        }

        /// <summary>
        /// The change-template dialog is offered only once the document has been identified.
        /// </summary>
        public override bool CanShowChangeTemplateDialog { get { return this.ElectronicDocument.IsIdentified; } }

        protected virtual QFElectronicDocument ElectronicDocument { get { return (QFElectronicDocument)base.Item; } }

        protected virtual string ElectronicFile { get { return this.ElectronicDocument.ElectronicFile; } }

        protected virtual string Extension { get { return Path.GetExtension(this.ElectronicDocument.ElectronicFile); } }

        protected override bool AutoViewItemOnSelection
        {
            get
            {
                // If the first page of the edoc is an image, the image is auto previewed instead of the edoc.
                if (this.Item.Count > 0)
                {
                    Page firstPage = this.Item[0];
                    if (firstPage != null && !string.IsNullOrEmpty(firstPage.ImageFile))
                    {
                        return false;
                    }
                }
                // Otherwise the base rule applies, for example for an edoc with no pages or whose
                // first page has no image file.
                return base.AutoViewItemOnSelection;
            }
        }

        /// <summary>
        /// The key is the file extension including its dot, such as ".pdf", so documents with the
        /// same extension share a key.
        /// </summary>
        protected override string ImageKey { get { return this.Extension; } }

        protected override string SelectedImageKey { get { return this.Extension; } }

        /// <summary>
        /// The handlers are static because the commands are shared, so they act on the session's
        /// current item, cast with as, rather than on a designer's own item.
        /// </summary>
        protected static void OpenEDoc(object sender, CommandClickedArgs args)
        {
            QFElectronicDocument edoc = BPManager.Instance.CurrentItem as QFElectronicDocument;
            QFManager.Instance.EdocManager.OpenDocument(edoc);
        }

        protected static void OpenEdocInternal(object sender, CommandClickedArgs args)
        {
            QFElectronicDocument edoc = BPManager.Instance.CurrentItem as QFElectronicDocument;
            QFManager.Instance.EdocManager.ViewDocument(edoc);
        }

        protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
        {
            EnsureCommandCreated();

            base.OnBeforeGenerateContextMenuStrip(menu);

            // Menu items for the shared commands are added after the base menu is generated, and
            // both are then given rank 0.
            LfMenuItem openMenuItem = new LfMenuItem(openCommand);
            LfMenuItem openInternalMenuItem = new LfMenuItem(openInternalCommand);
            menu.Items.Add(openMenuItem);
            menu.Items.Add(openInternalMenuItem);
            menu.SetItemRank(QFElectronicDocumentDesigner.openCommand.ID, 0);
            menu.SetItemRank(QFElectronicDocumentDesigner.openInternalCommand.ID, 0);
        }

        protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
        {
            // Deletion needs base approval plus either the DeleteDocuments operator right or
            // MustAllow set in the options.
            return base.CanDeleteItem(deleteOptions) && (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.DeleteDocuments) || deleteOptions.MustAllow);
        }

        protected virtual Command OnConstructOpenCommand()
        {
            Command command = new Command()
            {
                DisplayName = QuickFields.Resources.OpenEDocCommand,
                Text = QuickFields.Resources.OpenEDocCommand,
                ID = "OpenEDocId",
                SuggestedRank = 2
            };

            command.Clicked += OpenEDoc;
            return command;
        }

        protected virtual Command OnConstructOpenInternalCommand()
        {
            Command command = new Command()
            {
                DisplayName = QuickFields.Resources.ViewEDocCommand,
                Text = QuickFields.Resources.ViewEDocCommand,
                ID = "OpenEdocInternal",
                SuggestedRank = 3
            };

            command.Clicked += OpenEdocInternal;
            return command;
        }

        /// <summary>
        /// Only openCommand is tested, so both commands are built together on the first call; they
        /// are added to the command manager only when openCommand is not null.
        /// </summary>
        protected void EnsureCommandCreated()
        {
            lock (syncLock)
            {
                if (openCommand == null)
                {
                    openCommand = OnConstructOpenCommand();
                    openInternalCommand = OnConstructOpenInternalCommand();
                    if (openCommand != null)
                    {
                        BaseProject.CommandManager.Add(openCommand);
                        BaseProject.CommandManager.Add(openInternalCommand);
                    }
                }
            }
        }

        protected override void OnLostSelection(ISessionItem newSelection, SelectItemOptions selectOptions)
        {
            if (BPManager.Instance.ItemViewer != null)
            {
                // The viewer stays open only when the new selection is a Page of this document.
                // Example: moving to one of its own pages keeps the edoc open, while selecting
                // another document or nothing closes it.
                if (newSelection == null || newSelection.ItemType != SessionItemType.Page || !this.Item.Contains(newSelection as Page))
                {
                    IEDocViewer edocViewer = BPManager.Instance.ItemViewer.GetPanelService<IEDocViewer>();
                    if (edocViewer != null)
                    {
                        edocViewer.CloseDocument();
                    }
                }
            }
            base.OnLostSelection(newSelection, selectOptions);
        }
        protected override void OnBeforeItemDeleted()
        {
            // Any open edoc viewer panel is closed first, then base handling for the deletion
            // runs.
            if (BPManager.Instance.ItemViewer != null)
            {
                IEDocViewer edocViewer = BPManager.Instance.ItemViewer.GetPanelService<IEDocViewer>();
                if (edocViewer != null)
                {
                    edocViewer.CloseDocument();
                }
            }
            base.OnBeforeItemDeleted();
        }
    }
}
