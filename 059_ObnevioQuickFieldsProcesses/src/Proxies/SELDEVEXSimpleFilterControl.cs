/*
 * Combines six filter editors (path, name, type, template, tags, fields) into one SELDEVEXFilter
 * and tracks whether the combined criteria are usable. Reading Filter builds a new SELDEVEXFilter
 * and has each editor write into it, while setting Filter passes one object to all six editors.
 * Every editor's value and validity events funnel into OnValueChanged and UpdateIsValid, which
 * raise this control's own ValueChanged and IsValidChanged. The owning setup dialog calls
 * SetParentDialog and forwards connection changes, metadata refreshes and path or name suggestions
 * through the internal methods. In the fields editor, typed wildcard characters become tokens.
 */
using Obnevio.BatchProcessor.Processes;
using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using static Obnevio.UI.LfMaskedField;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    using UI = Obnevio.UI;

    public class SELDEVEXSimpleFilterControl : FlowPanel
    {
        #region Events

        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised only when IsValid actually changes value, not on every recalculation.
        /// </summary>
        public event EventHandler IsValidChanged;

        #endregion

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SELDEVEXFilter Filter
        {
            get
            {
                // Each read yields a fresh object, so callers get a snapshot that later edits in
                // the editors do not change.
                SELDEVEXFilter filter = new SELDEVEXFilter();
                foreach (ILFCEFilterControl control in filterControls)
                    control.GetValue(filter);
                return filter;
            }
            set
            {
                // All editors receive the same filter instance, in filterControls order.
                foreach (ILFCEFilterControl control in filterControls)
                    control.SetValue(value);
            }
        }

        [Browsable(false)]
        public bool IsValid
        {
            get { return isValid; }
            set
            {
                // This guard makes IsValidChanged fire only on transitions, because UpdateIsValid
                // assigns IsValid after every editor event.
                if (isValid == value) return;
                isValid = value;
                OnIsValidChanged();
            }
        }

        public bool HasOnlyPathCriteria
        {
            get
            {
                // Path and type are skipped, and an editor counts only when it is both selected
                // and configured. If only path and type are set, or nothing is, the result is
                // true; a selected, configured name filter makes it false.
                foreach (ILFCEFilterControl control in filterControls)
                    if (control != uxPathFilter
                        && control != uxTypeFilter
                        && control.IsSelected
                        && control.IsConfigured)
                        return false;
                return true;
            }
        }

        public SELDEVEXSimpleFilterControl()
        {
            InitializeComponent();
            // Built after InitializeComponent because the editors are created there; the list
            // order sets the order used by Filter, UpdateIsValid and HasOnlyPathCriteria.
            this.filterControls = new List<ILFCEFilterControl>() { uxPathFilter, uxNameFilter, uxTypeFilter, uxTemplateFilter, uxTagsFilter, uxFieldsFilter };

            this.uxPathFilter.ValueChanged += HandlePathFilter_ValueChanged;
            this.uxNameFilter.ValueChanged += HandleNameFilter_ValueChanged;
            this.uxTypeFilter.ValueChanged += HandleTypeFilter_ValueChanged;
            this.uxTemplateFilter.ValueChanged += HandleTemplateFilter_ValueChanged;
            this.uxTagsFilter.ValueChanged += HandleTagsFilter_ValueChanged;
            this.uxFieldsFilter.ValueChanged += HandleFieldsFilter_ValueChanged;

            this.uxPathFilter.IsValidChanged += HandlePathFilter_IsValidChanged;
            this.uxNameFilter.IsValidChanged += HandleNameFilter_IsValidChanged;
            this.uxTypeFilter.IsValidChanged += HandleTypeFilter_IsValidChanged;
            this.uxTemplateFilter.IsValidChanged += HandleTemplateFilter_IsValidChanged;
            this.uxTagsFilter.IsValidChanged += HandleTagsFilter_IsValidChanged;
            this.uxFieldsFilter.IsValidChanged += HandleFieldsFilter_IsValidChanged;

            // One token list instance is shared by the name and fields editors; its Wildcards
            // submenu offers ?, *, [] and [^], followed by date, time, date-time, user name and
            // computer name tokens.
            List<UI.ControlWithTokens.TokenListMenuItem> tokens = new List<UI.ControlWithTokens.TokenListMenuItem>();
            UI.ControlWithTokens.TokenListMenuItem wildcards = new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_Wildcards, null, "Wildcards");
            wildcards.SubMenu = new List<UI.ControlWithTokens.TokenListMenuItem>();
            wildcards.SubMenu.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_Wildcard_One, "?", false, false));
            wildcards.SubMenu.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_Wildcard_Any, "*", false, false));
            wildcards.SubMenu.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_Wildcard_Range, "[]", false, false));
            wildcards.SubMenu.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEX_Wildcard_NotRange, "[^]", false, false));
            tokens.Add(wildcards);
            tokens.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEXDateToken, "Date", false));
            tokens.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEXTimeToken, "Time", false));
            tokens.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEXDateTimeToken, "DateTime", false));
            tokens.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEXUserToken, "Username", false));
            tokens.Add(new UI.ControlWithTokens.TokenListMenuItem(Resources.SELDEVEXComputerToken, "Computer Name", false));
            // These assignments run after InitializeComponent, so they replace the Tokens values
            // the designer code set from resources and to null.
            this.uxNameFilter.Tokens = tokens;
            this.uxFieldsFilter.Tokens = tokens;

            this.uxFieldsFilter.BeforeFieldControlProcessesKeyDown += this.HandleBeforeFieldControlProcessesKeyDown;
            this.uxFieldsFilter.FieldControlHasTokenEquivalent += HandleFieldControlHasTokenEquivalent;

            // Runs once for the empty initial state: nothing is specified, so uxError becomes
            // visible and IsValid drops from its initial true to false.
            UpdateIsValid();
        }

        #region Internal Methods

        /// <summary>
        /// Only the path, template, fields and tags editors receive the dialog; the name and type
        /// editors do not.
        /// </summary>
        internal void SetParentDialog(SELDEVEXSetupDialog dialog)
        {
            this.parentDialog = dialog;
            this.uxPathFilter.ParentDialog = dialog;
            this.uxTemplateFilter.ParentDialog = dialog;
            this.uxFieldsFilter.ParentDialog = dialog;
            this.uxTagsFilter.ParentDialog = dialog;
        }

        internal void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
            // Only FieldSets, Tags and Templates are routed to an editor; any other metadata type
            // is ignored.
            if (type == SELDEVEXConnectionControl.MetadataType.FieldSets)
                this.uxFieldsFilter.OnFieldsRefreshed();
            else if (type == SELDEVEXConnectionControl.MetadataType.Tags)
                this.uxTagsFilter.OnTagsRefreshed();
            else if (type == SELDEVEXConnectionControl.MetadataType.Templates)
                this.uxTemplateFilter.OnTemplatesRefreshed();
        }

        internal void OnConnectionChanged()
        {
            // The name and type editors are not notified of connection changes.
            this.uxTemplateFilter.OnConnectionChanged();
            this.uxPathFilter.OnConnectionChanged();
            this.uxFieldsFilter.OnConnectionChanged();
            this.uxTagsFilter.OnConnectionChanged();
        }

        internal void SetEntryPathSuggestions(string[] suggestedEntryPaths)
        {
            this.uxPathFilter.SetEntryPathSuggestions(suggestedEntryPaths);
        }

        internal void SetEntryNameSuggestions(string[] suggestedEntryNames)
        {
            this.uxNameFilter.SetEntryNameSuggestions(suggestedEntryNames);
        }

        #endregion

        #region private Methods

        private void OnValueChanged()
        {
            // The path editor is told about every editor's change, including its own, before the
            // owner receives ValueChanged.
            this.uxPathFilter.NotifyFiltersChanged();
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        private void OnIsValidChanged()
        {
            if (IsValidChanged != null)
                IsValidChanged(this, EventArgs.Empty);
        }

        private void UpdateIsValid()
        {
            bool isAnythingSpecified = false;
            bool areAllValid = true;
            // Unselected or unconfigured editors are ignored even if invalid. Example: name
            // configured and valid plus tags configured and invalid gives isAnythingSpecified true
            // and areAllValid false, so IsValid is false and uxError stays hidden.
            foreach (ILFCEFilterControl control in this.filterControls)
                if (control.IsSelected && control.IsConfigured)
                {
                    isAnythingSpecified = true;
                    areAllValid &= control.IsValid;
                }
            // The error label appears only when no editor is both selected and configured; an
            // invalid active editor alone does not show it.
            this.uxError.Visible = !isAnythingSpecified;
            IsValid = areAllValid && isAnythingSpecified;
        }

        #endregion

        #region Event Handlers

        private void HandleFieldsFilter_ValueChanged(object sender, EventArgs e)
        {
            // ValueChanged is raised before validity is recomputed, so an owner handling it still
            // sees the previous IsValid.
            OnValueChanged();
            UpdateIsValid();
        }

        private void HandleFieldsFilter_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        private void HandlePathFilter_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
            UpdateIsValid();
        }

        private void HandlePathFilter_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        private void HandleTemplateFilter_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
            UpdateIsValid();
        }

        private void HandleTemplateFilter_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        private void HandleNameFilter_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
            UpdateIsValid();
        }

        private void HandleNameFilter_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        private void HandleTypeFilter_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
            UpdateIsValid();
        }

        private void HandleTypeFilter_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        private void HandleTagsFilter_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
            UpdateIsValid();
        }

        private void HandleTagsFilter_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        /// <summary>
        /// Make sure that if the ? or * or [ character is typed, that we convert it into a token.
        /// </summary>
        void HandleBeforeFieldControlProcessesKeyDown(object sender, BeforeProcessingKeyDownEventArgs e)
        {
            // KeyData holds the virtual key plus modifiers, so these checks match keys by
            // position: Shift+/ for '?', numpad multiply or Shift+8 for '*', and the open-bracket
            // key for '[', as on a US layout. Setting Handled stops the field from also processing
            // the key as plain text.
            if (e.IsMaskBeingEnforced)
            {
                //character '?'
                if (e.KeyData == (Keys.Shift | Keys.OemQuestion))
                {
                    e.Textbox.InsertToken("?");
                    e.Handled = true;
                }
                //character '*'
                else if (e.KeyData == Keys.Multiply || e.KeyData == (Keys.Shift | Keys.D8))
                {
                    e.Textbox.InsertToken("*");
                    e.Handled = true;
                }
                //character '['
                else if (e.KeyData == Keys.OemOpenBrackets)
                {
                    e.Textbox.InsertToken("[");
                    e.Handled = true;
                }
            }
        }

        void HandleFieldControlHasTokenEquivalent(object sender, HasTokenEquivalentEventArgs e)
        {
            // For null or empty text the event's HasTokenEquivalent is left as the caller set it.
            if (!string.IsNullOrEmpty(e.Text))
            {
                if (TokenParser.HasTokens(e.Text, true))
                    e.HasTokenEquivalent = true;
                else
                    e.HasTokenEquivalent = RegExUtility.IsMatch(e.Text, @"\*|\?|\[.*\]", true);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SELDEVEXSimpleFilterControl));
            this.uxPathFilter = new EntryPathFilter();
            this.uxNameFilter = new EntryNameFilter();
            this.uxTypeFilter = new TypeFilter();
            this.uxTemplateFilter = new TemplateFilter();
            this.uxTagsFilter = new TagsFilter2();
            this.uxFieldsFilter = new FieldsFilter2();
            this.uxError = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxPathFilter
            // 
            resources.ApplyResources(this.uxPathFilter, "uxPathFilter");
            this.uxPathFilter.Name = "uxPathFilter";
            // 
            // uxNameFilter
            // 
            resources.ApplyResources(this.uxNameFilter, "uxNameFilter");
            this.uxNameFilter.Name = "uxNameFilter";
            this.uxNameFilter.Tokens = ((System.Collections.Generic.List<Obnevio.UI.ControlWithTokens.TokenListMenuItem>)(resources.GetObject("uxNameFilter.Tokens")));
            // 
            // uxTypeFilter
            // 
            resources.ApplyResources(this.uxTypeFilter, "uxTypeFilter");
            this.uxTypeFilter.Name = "uxTypeFilter";
            // 
            // uxTemplateFilter
            // 
            resources.ApplyResources(this.uxTemplateFilter, "uxTemplateFilter");
            this.uxTemplateFilter.Name = "uxTemplateFilter";
            // 
            // uxTagsFilter
            // 
            resources.ApplyResources(this.uxTagsFilter, "uxTagsFilter");
            this.uxTagsFilter.Name = "uxTagsFilter";
            // 
            // uxFieldsFilter
            // 
            resources.ApplyResources(this.uxFieldsFilter, "uxFieldsFilter");
            this.uxFieldsFilter.Name = "uxFieldsFilter";
            this.uxFieldsFilter.Tokens = null;
            // 
            // uxError
            // 
            resources.ApplyResources(this.uxError, "uxError");
            this.uxError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(0)))), ((int)(((byte)(40)))));
            this.uxError.Name = "uxError";
            // 
            // SELDEVEXSimpleFilterControl
            // 
            this.ArrangeByTabOrder = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxError);
            this.Controls.Add(this.uxPathFilter);
            this.Controls.Add(this.uxNameFilter);
            this.Controls.Add(this.uxTypeFilter);
            this.Controls.Add(this.uxFieldsFilter);
            this.Controls.Add(this.uxTemplateFilter);
            this.Controls.Add(this.uxTagsFilter);
            this.Name = "SELDEVEXSimpleFilterControl";
            this.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.MinimumSizeAndBeforeLayout;
            this.ResumeLayout(false);

        }

        #endregion
        private SELDEVEXSetupDialog parentDialog;
        private List<ILFCEFilterControl> filterControls;
        /// <summary>
        /// Starts true so the constructor's first UpdateIsValid call registers the change to false
        /// when nothing is configured.
        /// </summary>
        bool isValid = true;
        private System.ComponentModel.IContainer components;
        private TypeFilter uxTypeFilter;
        private EntryNameFilter uxNameFilter;
        private TemplateFilter uxTemplateFilter;
        private TagsFilter2 uxTagsFilter;
        private FieldsFilter2 uxFieldsFilter;
        private EntryPathFilter uxPathFilter;
        /// <summary>
        /// Shown only while no filter criterion is active; its text comes from resources.
        /// </summary>
        private System.Windows.Forms.Label uxError;
    }
}
