/*
 * Pre-processing designer that exposes the item's sample electronic document and adds
 * sample-related entries to its context menu. Item must be a QFPreProcessing, since every member
 * that uses it casts without a check. Any document open in the edoc viewer panel is closed when
 * the item loses selection or the designer shuts down.
 */
using System;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.QuickFields.UI;
namespace Obnevio.QuickFields.ComponentModel.Design
{
    internal class QFPreProcessingDesigner : PreProcessingDesigner, ISampleEDocDesigner
    {
        public QFElectronicDocument SampleEDoc
        {
            get
            {
                return ((QFPreProcessing)Item).SampleEDoc;
            }
        }

        /// <summary>
        /// Returns the file for sample eDoc. May return null.
        /// </summary>
        public string SampleEDocPath
        {
            get
            {
                if (SampleEDoc == null)
                    return null;
                else
                    return SampleEDoc.ElectronicFile;
            }
        }

        public void SetSampleEDoc(string path)
        {
            ((QFPreProcessing)Item).SetSampleEDoc(path);
        }

        public void ImportEDoc()
        {
            ((QFPreProcessing)Item).ImportEDoc();
        }

        protected override void OnLostSelection(ISessionItem newSelection, SelectItemOptions selectOptions)
        {
            // Here the base selection handling runs first and the document is closed after; on
            // shutdown the order is reversed, closing before the base decides the result.
            base.OnLostSelection(newSelection, selectOptions);
            CloseOpenEdocSample();
        }

        protected override bool  OnShutdown(CloseReason reason)
        {
 	        CloseOpenEdocSample();
            return base.OnShutdown(reason);
        }

        // Create menu only if there are sample documents
        protected override void OnBeforeGenerateContextMenuStrip(LfMenu menu)
        {
            // The separator takes rank 1 and the kept entries follow from 2 in the order found;
            // e.g. if only UpdateSampleImage and ImportSampleEDoc are present they get ranks 2 and
            // 3. The separator is added whenever the sample menu has items, even if none of the
            // three IDs match, and that menu's other entries are dropped.
            LfMenu sampleImagesMenu = SampleImagesToolbarButton.CreateSampleImageMenu(Item, this);
            if (sampleImagesMenu != null && sampleImagesMenu.Items.Count > 0)
            {
                int index = 1;
                // add empty line for spacing
                LfMenuItem lineToSepeate = new LfMenuItem();
                lineToSepeate.Rank = index++;
                menu.Items.Add(lineToSepeate);

                foreach (LfMenuItem menuItem in sampleImagesMenu.Items)
                {
                    if (menuItem.ID == "Action.UpdateSampleImage" ||
                        menuItem.ID == "Action.UpdateSampleText" ||
                        menuItem.ID == "Action.ImportSampleEDoc")
                    {
                        menuItem.Rank = index++;
                        menu.Items.Add(menuItem);
                    }
                }
            }
            
            // Allow base to do its work
            base.OnBeforeGenerateContextMenuStrip(menu);
        }

        /// <summary>
        /// Closes the document through the item viewer's edoc panel service, only when the viewer
        /// exists and provides that service.
        /// </summary>
        private void CloseOpenEdocSample()
        {
            if (BPManager.Instance.ItemViewer != null && BPManager.Instance.ItemViewer != null)
            {
                UI.IEDocViewer edocViewer = BPManager.Instance.ItemViewer.GetPanelService<UI.IEDocViewer>();
                if (edocViewer != null)
                {
                    edocViewer.CloseDocument();
                }
            }
        }
    }
}
