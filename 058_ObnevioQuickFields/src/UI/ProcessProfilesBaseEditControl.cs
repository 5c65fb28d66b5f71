/*
 * Shows the names of a process-profiles value's child profiles in a list box. The list is rebuilt
 * when the control loads, when its value is refreshed, and after its value changes. The value is
 * read as a composite tree, and each child is treated as a profile.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI.EditPanel;
using System.Windows.Forms;
using System.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields.UI
{
    public class ProcessProfilesBaseEditControl : EditPanelControlBase
    {
        public ProcessProfilesBaseEditControl()
        {
            InitializeComponent();
        }

        public override void Load()
        {
            RefreshControl();
        }        

        public override void RefreshValue()
        {
            RefreshControl();
            base.RefreshValue();
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Runs after the base handler so the list is rebuilt for the new value.
            Load();
        }

        private void RefreshControl()
        {
            var processProfiles = Value as ProcessProfilesBase;
            if (processProfiles != null)
            {
                // The list is cleared only inside this check, so a null or non-profile value
                // leaves the earlier names showing.
                uxProfileList.Items.Clear();
                ICompositeTreeItem treeItem = processProfiles;
                // The foreach casts each child, so a child that is not a ProcessProfile throws
                // InvalidCastException.
                foreach (ProcessProfile profile in treeItem.Children)
                {
                    // Names are added in child order, so list index N matches child N.
                    uxProfileList.Items.Add(profile.Name);
                }
            }

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProcessProfilesBaseEditControl));
            this.uxProfileList = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // uxProfileList
            // 
            resources.ApplyResources(this.uxProfileList, "uxProfileList");
            this.uxProfileList.FormattingEnabled = true;
            this.uxProfileList.Name = "uxProfileList";
            // 
            // ProcessProfilesBaseEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxProfileList);
            this.Name = "ProcessProfilesBaseEditControl";
            this.ResumeLayout(false);

        }

        #endregion

        private ListBox uxProfileList;        
    }
}
