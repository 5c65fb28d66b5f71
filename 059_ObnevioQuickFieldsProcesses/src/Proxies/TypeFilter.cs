/*
 * A collapsible filter control uses four checkboxes to build an EntryTypes flag combination and
 * copies it to and from a SELDEVEXFilter. A deselected filter, or a selected one with no box
 * ticked, reports EntryTypes.All. Loading None or All leaves the filter deselected. Selecting
 * enables the boxes and expands the control, and deselecting collapses it. Each checkbox change
 * re-runs validation, which always passes, and raises the value-changed notification.
 */
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents a type filter control within a SELDEVEX setup.
    /// </summary>
    public class TypeFilter : FilterBaseControl, ILFCEFilterControl
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="TypeFilter"/> control.
        /// </summary>
        public TypeFilter()
        {
            InitializeComponent();
            FilterName = Resources.SELDEVEX_FilterByType;
        }

        /// <inheritdoc />
        public override bool IsConfigured => Value != EntryTypes.None && Value != EntryTypes.All;

        private EntryTypes Value
        {
            get
            {
                if (!IsSelected)
                {
                    return EntryTypes.All;
                }

                // Each ticked box ORs its flag in. For example, ticking Documents and EDocs gives
                // Document | EDoc.
                EntryTypes value = EntryTypes.None;
                if (uxDocuments.Checked)
                {
                    value |= EntryTypes.Document;
                }

                if (uxShortcuts.Checked)
                {
                    value |= EntryTypes.Shortcut;
                }

                if (uxEDocs.Checked)
                {
                    value |= EntryTypes.EDoc;
                }

                if (uxEDocShortcuts.Checked)
                {
                    value |= EntryTypes.EDocShortcut;
                }

                // With nothing ticked, the filter matches everything rather than nothing, so this
                // getter never returns None.
                if (value == EntryTypes.None)
                {
                    return EntryTypes.All;
                }

                return value;
            }
            set
            {
                // None and All both mean no filtering, so either value leaves the filter
                // deselected.
                IsSelected = value != EntryTypes.None && value != EntryTypes.All;
                // The boxes are written only when the filter is selected. A deselecting value
                // keeps the previous ticks, and the getter ignores them. Each box whose state
                // changes raises CheckedChanged, which runs HandleCheckedChanged and so the
                // value-changed notification.
                if (IsSelected)
                {
                    uxDocuments.Checked = value.HasFlag(EntryTypes.Document);
                    uxShortcuts.Checked = value.HasFlag(EntryTypes.Shortcut);
                    uxEDocs.Checked = value.HasFlag(EntryTypes.EDoc);
                    uxEDocShortcuts.Checked = value.HasFlag(EntryTypes.EDocShortcut);
                }
            }
        }

        /// <inheritdoc />
        public override void GetValue(SELDEVEXFilter value) => value.EntryTypes = Value;

        /// <inheritdoc />
        public override void SetValue(SELDEVEXFilter value) => Value = value.EntryTypes;

        /// <inheritdoc />
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            uxDocuments.Enabled = IsSelected;
            uxEDocs.Enabled = IsSelected;
            uxEDocShortcuts.Enabled = IsSelected;
            uxShortcuts.Enabled = IsSelected;
            if (IsSelected)
            {
                // The expanded height is measured to the bottom of uxEDocShortcuts.
                Height = uxEDocShortcuts.Bottom;
            }
            else
            {
                Height = CollapsedHeight;
            }

            ValidateEntryTypes();
        }

        private void HandleCheckedChanged(object sender, EventArgs e)
        {
            ValidateEntryTypes();
            OnValueChanged();
        }

        private void ValidateEntryTypes()
        {
            // Every combination is accepted, including none ticked, because that reads as All.
            IsValid = true;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TypeFilter));
            uxDocuments = new System.Windows.Forms.CheckBox();
            uxShortcuts = new System.Windows.Forms.CheckBox();
            uxEDocs = new System.Windows.Forms.CheckBox();
            uxEDocShortcuts = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxDocuments
            // 
            resources.ApplyResources(this.uxDocuments, "uxDocuments");
            this.uxDocuments.AutoEllipsis = true;
            this.uxDocuments.Name = "uxDocuments";
            this.uxDocuments.UseVisualStyleBackColor = true;
            this.uxDocuments.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // uxShortcuts
            // 
            resources.ApplyResources(this.uxShortcuts, "uxShortcuts");
            this.uxShortcuts.AutoEllipsis = true;
            this.uxShortcuts.Name = "uxShortcuts";
            this.uxShortcuts.UseVisualStyleBackColor = true;
            this.uxShortcuts.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // uxEDocs
            // 
            resources.ApplyResources(this.uxEDocs, "uxEDocs");
            this.uxEDocs.AutoEllipsis = true;
            this.uxEDocs.Name = "uxEDocs";
            this.uxEDocs.UseVisualStyleBackColor = true;
            this.uxEDocs.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // uxEDocShortcuts
            // 
            resources.ApplyResources(this.uxEDocShortcuts, "uxEDocShortcuts");
            this.uxEDocShortcuts.AutoEllipsis = true;
            this.uxEDocShortcuts.Name = "uxEDocShortcuts";
            this.uxEDocShortcuts.UseVisualStyleBackColor = true;
            this.uxEDocShortcuts.CheckedChanged += new System.EventHandler(this.HandleCheckedChanged);
            // 
            // TypeFilter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEDocShortcuts);
            this.Controls.Add(this.uxEDocs);
            this.Controls.Add(this.uxShortcuts);
            this.Controls.Add(this.uxDocuments);
            this.Name = "TypeFilter";
            this.Controls.SetChildIndex(this.uxDocuments, 0);
            this.Controls.SetChildIndex(this.uxShortcuts, 0);
            this.Controls.SetChildIndex(this.uxEDocs, 0);
            this.Controls.SetChildIndex(this.uxEDocShortcuts, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.Windows.Forms.CheckBox uxDocuments;
        private System.Windows.Forms.CheckBox uxShortcuts;
        private System.Windows.Forms.CheckBox uxEDocs;
        private System.Windows.Forms.CheckBox uxEDocShortcuts;

        #endregion
    }
}
