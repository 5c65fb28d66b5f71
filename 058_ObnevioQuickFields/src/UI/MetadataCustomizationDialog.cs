using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Configuration;
using Obnevio.Project;
using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.ComponentModel.Design;

namespace Obnevio.QuickFields.UI
{
    /// <summary>
    /// Represents a customization dialog for metadata.
    /// </summary>
    public class MetadataCustomizationDialog : ManageMetadataDialog
    {
        /// <summary>
        /// The designer of the item being customized.
        /// </summary>
        private BPItemDesigner designer;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Empty means no startup tab is requested, and the dialog opens on the first tab.
        /// </summary>
        private string startupTabKey = string.Empty;

        /// <summary>
        /// Initializes a new instance of the MetadataCustomizationDialog class.
        /// </summary>
        public MetadataCustomizationDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the MetadataCustomizationDialog class with the specified parameters.
        /// </summary>
        /// <param name="startupTabKey">The key of the startup tab.</param>
        /// <param name="contextInstance">The context instance.</param>
        /// <param name="itemDesigner">The designer for the item being customized.</param>
        public MetadataCustomizationDialog(string startupTabKey, object contextInstance, BPItemDesigner itemDesigner) : base(contextInstance)
        {
            this.InitializeComponent();
            // The key is read only in OnLoad, so changing StartupTabKey after the dialog loads has
            // no effect.
            this.startupTabKey = startupTabKey;
            this.designer = itemDesigner;
        }

        /// <summary>
        /// Gets or sets the key of the startup tab.
        /// </summary>
        public string StartupTabKey
        {
            get { return startupTabKey; }
            set { startupTabKey = value; }
        }

        /// <summary>
        /// Applies the changes made to the metadata customization.
        /// </summary>
        public void ApplyChanges()
        {
            foreach (TabPage page in this.TabControl.TabPages)
            {
                var options = page.Tag as IOptionsPage;
                // Pages whose Tag is not an IOptionsPage are skipped. The rest are visited in tab
                // order, which is rank order.
                if (options != null) options.ApplyChanges();
            }
        }

        /// <summary>
        /// Raises the FormClosed event.
        /// </summary>
        /// <param name="e">A FormClosedEventArgs that contains the event data.</param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (designer != null)
            {
                // Removes the service added in OnLoad, so the designer no longer holds a provider
                // bound to this closed dialog.
                designer.RemoveService(typeof(IFieldProviderService));
            }

            base.OnFormClosed(e);
        }

        /// <summary>
        /// Raises the TabSelected event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A TabControlEventArgs that contains the event data.</param>
        protected override void OnTabSelected(object sender, TabControlEventArgs e)
        {
            // Only tabs built from a node that implements IOptionsPage get BeforeShow.
            if (e.TabPage.Tag as IOptionsPage != null)
            {
                ((IOptionsPage)e.TabPage.Tag).BeforeShow();
            }
            base.OnTabSelected(sender, e);
        }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.designer != null)
            {
                // Added before the nodes are built, so it is already registered when each node is
                // initialized with this designer.
                this.designer.AddService(typeof(IFieldProviderService), new FieldProviderService(this));
            }

            IDictionary<string, TypeConfigurationFile> types = QFConfigurationFileManager.RetrieveTypes("MetadataCustomization8.0");
            // Keyed by rank so tabs are added in ascending rank. Tabs with the same rank keep the
            // order in which the keys were enumerated.
            SortedDictionary<int, List<TabPage>> pageSorterByRank = new SortedDictionary<int, List<TabPage>>();
            SortableAttribute sortableMatch = new SortableAttribute(10);

            foreach (string key in types.Keys)
            {
                // Entries with an empty key get no tab.
                if (!String.IsNullOrEmpty(key))
                {
                    // Each entry has its own try block, so one failing type shows an error and the
                    // remaining tabs still load.
                    try
                    {
                        TypeConfigurationFile configuration = types[key];

                        if (configuration.Type != null)
                        {
                            string resourceText = AttributeHelper.GetDisplayName(configuration.Type, configuration.DisplayName);
                            int rank = AttributeHelper.GetAttribute<SortableAttribute>(configuration.Type, sortableMatch).Rank;

                            TabPage page = new TabPage(resourceText);
                            // startupTabKey is matched against this Name when the startup tab is
                            // selected below.
                            page.Name = configuration.Key;
                            page.UseVisualStyleBackColor = true;

                            MetadataCustomizationNode node = configuration.CreateInstance<MetadataCustomizationNode>();
                            // The context is null here when it is not an ISessionItem. ShouldAdd
                            // is read only after Initialize.
                            node.Initialize(this.ContextInstance as ISessionItem, this.designer);

                            if (node.ShouldAdd)
                            {
                                Control control = node.OptionControl;
                                control.Dock = DockStyle.Fill;

                                page.Controls.Add(control);
                                // The node is kept in Tag so ApplyChanges and OnTabSelected can
                                // find it.
                                page.Tag = node;

                                if (!pageSorterByRank.ContainsKey(rank))
                                {
                                    pageSorterByRank.Add(rank, new List<TabPage>());
                                }

                                pageSorterByRank[rank].Add(page);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Obnevio.Project.BaseProject.ShowErrorMessage(ex);
                    }
                }
            }

            // Tabs are added only after every type has been processed, so their order depends on
            // rank alone.
            foreach (int rank in pageSorterByRank.Keys)
            {
                foreach (TabPage tab in pageSorterByRank[rank])
                {
                    TabControl.TabPages.Add(tab);
                }
            }

            // An unknown or empty key leaves the default selection in place.
            if (!string.IsNullOrEmpty(startupTabKey) && TabControl.TabPages.ContainsKey(startupTabKey))
            { 
                TabControl.SelectedTab = TabControl.TabPages[startupTabKey];
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataCustomizationDialog));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MetadataCustomizationDialog";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Represents a provider for fields used in the MetadataCustomizationDialog class.
        /// </summary>
        private class FieldProviderService : IFieldProviderService
        {
            private ManageMetadataDialog dialog;

            /// <summary>
            /// Initializes a new instance of the FieldProviderService class.
            /// </summary>
            /// <param name="dialog">The ManageMetadataDialog instance.</param>
            public FieldProviderService(ManageMetadataDialog dialog)
            {
                this.dialog = dialog;
            }

            /// <summary>
            /// Gets the collection of field properties assigned to the ManageMetadataDialog.
            /// </summary>
            public IEnumerable<FieldProperties> Fields
            {
                // Read on every access, so it returns the fields assigned at the time of the call.
                get { return dialog.GetAssignedFields(); }
            }
        }
    }

}
