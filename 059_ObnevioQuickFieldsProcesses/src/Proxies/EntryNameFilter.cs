/*
 * A collapsible filter control lets the user type or pick an entry name, with token insertion, and
 * copies that name to and from a SELDEVEXFilter. The name box sits inside a token container. The
 * container's Tokens list is passed back to the box whenever the box asks to resolve tokens.
 * Whether the filter is selected decides which name is reported and how tall the control is:
 * selecting enables the box and expands the control to the container's bottom, and deselecting
 * collapses it. Each text edit re-runs validation, which always passes, and raises the
 * value-changed notification.
 */
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Represents an entry name filter control within a SELDEVEX setup.
    /// </summary>
    public class EntryNameFilter : FilterBaseControl, ILFCEFilterControl
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="EntryNameFilter"/> control.
        /// </summary>
        public EntryNameFilter()
        {
            InitializeComponent();
            FilterName = Resources.SELDEVEX_FilterByName;
            uxFilterName.ResolveTokens += HandleFilterName_ResolveTokens;
            uxFilterName.TextChanged += HandleFilterName_TextChanged;
        }

        /// <summary>
        /// Gets or sets the list of items to display in the tokens dropdown list.
        /// </summary>
        [Browsable(false)]
        public List<ControlWithTokens.TokenListMenuItem> Tokens
        {
            // The getter returns a new list built from the stored tokens, so a caller who edits
            // the returned list does not change what the container holds. A null token list stays
            // null.
            get => uxContainer.Tokens == null ? null : new List<ControlWithTokens.TokenListMenuItem>(uxContainer.Tokens);
            set => uxContainer.Tokens = value?.AsReadOnly();
        }

        /// <inheritdoc />
        public override bool IsConfigured => !string.IsNullOrEmpty(NameFilter);

        private string NameFilter
        {
            // Text left in the box is ignored while the filter is deselected, so GetValue writes
            // an empty name and IsConfigured is false.
            get => IsSelected ? uxFilterName.Text : string.Empty;
            set
            {
                // A null or empty name deselects the filter and any other name selects it. The
                // selection state is set before the text goes into the box.
                IsSelected = !string.IsNullOrEmpty(value);
                uxFilterName.Text = value;
            }
        }

        /// <inheritdoc />
        public override void GetValue(SELDEVEXFilter value) => value.Name = NameFilter;

        /// <inheritdoc />
        public override void SetValue(SELDEVEXFilter value) => NameFilter = value.Name;

        internal void SetEntryNameSuggestions(string[] suggestedEntryNames)
        {
            // Suggestions are added after the existing items, so calling this twice adds the same
            // names twice. A null array throws in the foreach.
            foreach (string suggestion in suggestedEntryNames)
            {
                uxFilterName.Items.Add(suggestion);
            }
        }

        /// <inheritdoc />
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            uxFilterName.Enabled = IsSelected;
            if (IsSelected)
            {
                Height = uxContainer.Bottom;
            }
            else
            {
                Height = CollapsedHeight;
            }

            ValidateName();
        }

        private void HandleFilterName_TextChanged(object sender, EventArgs e)
        {
            ValidateName();
            OnValueChanged();
        }

        private void HandleFilterName_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e) => e.Tokens = Tokens;

        private void ValidateName()
        {
            // Any name is accepted, including an empty one.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryNameFilter));
            uxFilterName = new Obnevio.UI.TokenComboBoxControl();
            uxContainer = new Obnevio.UI.ControlWithTokens();
            this.uxContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxFilterName
            // 
            this.uxFilterName.AllowEditing = true;
            resources.ApplyResources(this.uxFilterName, "uxFilterName");
            this.uxFilterName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.uxFilterName.IsDataLoaded = false;
            this.uxFilterName.Name = "uxFilterName";
            this.uxFilterName.ReadOnly = false;
            this.uxFilterName.RightToLeftLayout = false;
            this.uxFilterName.SelectedIndex = -1;
            this.uxFilterName.SelectedItem = null;
            this.uxFilterName.SelectionLength = 0;
            this.uxFilterName.SelectionStart = 0;
            this.uxFilterName.ShouldDelayLoad = true;
            this.uxFilterName.SupportsGoToDefinition = false;
            this.uxFilterName.SupportsTokenEditor = true;
            this.uxFilterName.Value = "";
            this.uxFilterName.TextChanged += new System.EventHandler(this.HandleFilterName_TextChanged);
            // 
            // uxContainer
            // 
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.ArrangeByTabOrder = true;
            this.uxContainer.AutoSizeHeight = true;
            this.uxContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxContainer.Controls.Add(this.uxFilterName);
            this.uxContainer.InputControl = this.uxFilterName;
            this.uxContainer.IsValidationWarning = false;
            this.uxContainer.Name = "uxContainer";
            this.uxContainer.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)((Obnevio.UI.FlowPanel.AutoResize.InputControlWhenAlone | Obnevio.UI.FlowPanel.AutoResize.InputControlWhenMultiline)));
            this.uxContainer.ShowTokenDialogItem = true;
            this.uxContainer.ValidationError = "";
            this.uxContainer.ValidationErrors = null;
            // 
            // EntryNameFilter
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxContainer);
            this.Name = "EntryNameFilter";
            this.Controls.SetChildIndex(this.uxContainer, 0);
            this.uxContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private Obnevio.UI.TokenComboBoxControl uxFilterName;
        private Obnevio.UI.ControlWithTokens uxContainer;

        #endregion
    }
}
