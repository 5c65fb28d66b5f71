using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.QuickFields.UI;
using IEDocViewer = Obnevio.QuickFields.UI.IEDocViewer;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// The project item designer for the Process_QFEDoc element.
    /// </summary>
    public class QFEDocProcessDesigner : ProcessDesigner, ISampleEDocDesigner
    {
        private QFPreProcessing PreProcessing
        {
            // Null when the item's parent is not QFPreProcessing. Every member below treats that
            // case as having no sample document.
            get { return ((BaseTreeItemImpl)this.Item).Parent as QFPreProcessing; }
        }
        #region Properties

        /// <summary>
        /// Gets the current QF preprocessing sample electronic document.
        /// </summary>
        /// <value>The sample electronic document.</value>
        public QFElectronicDocument SampleEDoc
        {
            get
            {
                if (PreProcessing == null)
                {
                    return null;
                }
                else
                {
                    return PreProcessing.SampleEDoc;
                }
            }
        }

        /// <summary>
        /// Gets the path to the current QF preprocessing sample electronic document.
        /// </summary>
        /// <value>The path to the sample electronic document.</value>
        public string SampleEDocPath
        {
            get
            {
                if (this.SampleEDoc == null)
                {
                    return null;
                }
                else
                {
                    return this.SampleEDoc.ElectronicFile;
                }
            }
        }

        /// <summary>
        /// Sets the path to the current QF preprocessing sample electronic document.
        /// </summary>
        /// <param name="path">The path to the new sample electronic document.</param>
        public void SetSampleEDoc(string path)
        {
            if (PreProcessing != null)
            {
                PreProcessing.SetSampleEDoc(path);
            }
        }

        /// <summary>
        /// Imports a new current QF preprocessing sample electronic document.
        /// </summary>
        public void ImportEDoc()
        {
            if (PreProcessing != null)
            {
                PreProcessing.ImportEDoc();
            }
        }

        /// <summary>
        /// Gets the default session item to display in the item viewer.
        /// </summary>
        protected override ISessionItem DefaultViewerItem
        {
            get
            {
                // The sample electronic document is shown by default when there is one; otherwise
                // the base choice is used.
                if (SampleEDoc != null)
                {
                    return SampleEDoc;
                }

                return base.DefaultViewerItem;
            }
        }

        #region Event Handling Methods
        /// <summary>
        /// Raised when the SelectedItem property has been changed
        /// </summary>
        /// <param name="newSelection">The new selected item</param>
        protected override void OnLostSelection(ISessionItem newSelection, SelectItemOptions selectOptions)
        {
            base.OnLostSelection(newSelection, selectOptions);
            // The sample document is closed in the viewer when this item loses selection, so it
            // does not stay open under the next item.
            CloseOpenEdocSample();
        }

        /// <summary>
        /// Raised when the designer is shutting down.
        /// </summary>
        /// <param name="reason">The reason for closing.</param>
        protected override bool OnShutdown(CloseReason reason)
        {
            // Closed before the base shutdown runs, while the item viewer can still be reached.
            CloseOpenEdocSample();
            return base.OnShutdown(reason);
        }

        private void CloseOpenEdocSample()
        {
            if (BPManager.Instance.ItemViewer != null && this.PreProcessing != null)
            {
                IEDocViewer edocViewer = BPManager.Instance.ItemViewer.GetPanelService<IEDocViewer>();
                if (edocViewer != null)
                {
                    edocViewer.CloseDocument();
                }
            }
        }

        /// <summary>
        /// This method is called to allow derived classes to add additional commands ot the
        /// custom action menu for the specific item and the specific designer type.
        /// </summary>
        /// <param name="actionCommandList">The list of action commands for the item.</param>
        protected override void OnGetItemActionCommands(List<Command> actionCommandList)
        {
            base.OnGetItemActionCommands(actionCommandList);
            // The test process action is removed from this step's action menu; if the base list
            // has no such command, the list is unchanged.
            Command testProcessCommand = actionCommandList.Find(delegate(Command x) { return x.ID == "Action.TestProcess"; });
            if (testProcessCommand != null)
            {
                actionCommandList.Remove(testProcessCommand);
            }
        }
        #endregion
        #endregion
    }
}
