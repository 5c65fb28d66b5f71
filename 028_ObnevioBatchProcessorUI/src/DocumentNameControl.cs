/*
 * Edits a document name as free text with insertable tokens, inside an edit panel. The name text
 * box is hosted in a token control. When the token menu opens, it is rebuilt from the current
 * session's tokens and, for document properties under a document class, from that class's fields,
 * identifications and image processes. Every text change validates the name through the current
 * item designer, and the first error goes to an error icon with a tooltip. The token control is
 * then resized beside that icon. Text goes to Value on focus loss, and Value changes are pulled
 * back into the text box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.UI;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using static Obnevio.UI.ControlWithTokens;
using PropertyValueChangedEventArgs = Obnevio.ComponentModel.PropertyValueChangedEventArgs;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Implements ICustomSelectionFocus so the hosting panel can move focus straight into the inner
    /// name text box instead of the control itself.
    /// </summary>
    public class DocumentNameControl : EditPanelControlBase, ICustomSelectionFocus
    {
        /// <summary>
        /// The designer of an item whose document name this control edits: tokens, instructions
        /// and name validation.
        /// </summary>
        public interface IDesigner
        {
            bool ShowTokenList { get; }
            bool SupportsValidate { get; }
            bool DocumentNameReadOnly { get; }
            string Instructions { get; }
            List<TokenListMenuItem> GetTokenList();
            ISessionItem GetTokenParent(TokenParserMatch tokenInfo);
            bool Validate(string name, List<string> validationErrors);
        }

        public DocumentNameControl()
        {
            InitializeComponent();

            // Pins the error icon to the leading edge; the same placement is repeated in
            // OnRightToLeftChanged when the direction changes later.
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.No)
            {
                this.uxErrorBox.Left = 0;
                this.uxErrorBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            else
            {
                // For right-to-left, the icon sits at the right edge, e.g. control width 200 and
                // icon width 16 give Left 184.
                this.uxErrorBox.Left = this.Width - this.uxErrorBox.Width;
                this.uxErrorBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));

            }

            // The token list is hidden while the current item is a Document; OnReadOnlyChanged
            // later sets it from ReadOnly instead.
            this.uxTokenControl.ShowTokenList = (!(BPManager.Instance.CurrentItem is BatchProcessor.ComponentModel.Document));

            this.uxTokenControl.ShowingMenu += new System.ComponentModel.CancelEventHandler(uxTokenControl_ShowingMenu);
            this.uxTokenControl.TokenSelected += new ControlWithTokens.TokenSelectedHandler(uxTokenControl_TokenSelected);
            this.uxDocumentName.LostFocus += new System.EventHandler(uxDocumentName_LostFocus);
            this.uxErrorBox.Image = Resources.Error_centered;
            this.uxDocumentName.GotFocus += new System.EventHandler(uxDocumentName_GotFocus);
            this.uxDocumentName.TextChanged += new EventHandler(this.uxDocumentName_TextChanged);
        }

        void uxDocumentName_TextChanged(object sender, EventArgs e)
        {
            
        }

        void uxDocumentName_GotFocus(object sender, EventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // Setting an empty message hides the icon and runs UpdateLayout, so the token control
            // starts at full width.
            this.ErrorMessage = string.Empty;
            UpdateLayout();
            base.OnLoad(e);
        }

        private void uxTokenControl_TokenSelected(object sender, StringArgs args)
        {
            // Inserts the selected token name into the text box, wrapped in the resource start and
            // end token characters.
            ControlWithTokens.InsertTokenIntoTextBox(this.uxDocumentName, args.StringData, Resources.TokenStartChar, Resources.TokenEndChar);
        }

        private void uxTokenControl_ShowingMenu(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The menu is rebuilt each time it opens, so it reflects the current item and session
            // rather than a list cached at construction.
            List<TokenListMenuItem> menuTokenList = new List<TokenListMenuItem>();

            foreach (Token t in (BPManager.Instance.CurrentSession as ComponentModel.Session).GetItemAvailableTokens(BPManager.Instance.CurrentItem))
                menuTokenList.Add(new TokenListMenuItem(t.DisplayName, t.Name));

            // Class-specific tokens are added only when the current item is a BPDocumentProperties
            // whose parent is a DocumentClass.
            BPDocumentProperties bpdP = (BPManager.Instance.CurrentItem as BPDocumentProperties);
            if (bpdP != null)
            {
                DocumentClass parentClass = ((ISessionItem)bpdP).Parent as DocumentClass;
                if (parentClass != null)
                {
                    // now do the actual doc class they can choose from
                    IObnevioDocumentClass lfDocClass = parentClass as IObnevioDocumentClass;
                    if (lfDocClass != null && lfDocClass.Fields.Count > 0)
                    {
                        List<TokenListMenuItem> fieldsTokenList = new List<TokenListMenuItem>();
                        // A parent entry with a null token carries the field entries as a submenu;
                        // it is added only when the class has at least one field.
                        TokenListMenuItem tokenItemField = new TokenListMenuItem(Resources.Fields, null);
                        foreach (FieldProperties f in lfDocClass.Fields)
                        {
                            // Each field token is the field name placed into the
                            // DynamicFieldsTokenFormat resource pattern.
                            string token = string.Format(Resources.DynamicFieldsTokenFormat, f.Name);
                            fieldsTokenList.Add(new TokenListMenuItem(f.Name, token));
                        }
                        tokenItemField.SubMenu = fieldsTokenList;
                        menuTokenList.Add(tokenItemField);

                    }
                    foreach (Token t in parentClass.Identifications.GetAvailableTokens(null))
                        menuTokenList.Add(new TokenListMenuItem(t.DisplayName, t.Name));
                    foreach (Token t in parentClass.ImageProcesses.GetAvailableTokens(null))
                        menuTokenList.Add(new TokenListMenuItem(t.DisplayName, t.Name));
                }
            }
            // Replaces any earlier list, including the one loaded from resources in
            // InitializeComponent.
            this.uxTokenControl.MenuTokenList = menuTokenList;
        }

        private void uxDocumentName_LostFocus(object sender, System.EventArgs e)
        {
            // Commits the typed name when the text box loses focus; Save skips the write if
            // nothing changed.
            Save();
        }
        #region EditPanelControlBase overrides
        public override Type ExpectedValueType
        {
            get { return typeof(string); }
        }
        /// <summary>
        /// Stored in the base ValidationMessage. The setter updates the tooltip, shows the icon
        /// only for a non-empty, non-null message, and re-lays out the token control.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this.ValidationMessage;
            }
            set
            {
                this.uxToolTip.SetToolTip(this.uxErrorBox, value);
                this.uxErrorBox.Visible = (value != string.Empty) && (value != null);
                this.ValidationMessage = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// With the icon visible left-to-right, an icon Right of 16 and right margin 3 put the
        /// token control at Left 19 with width Width - 19. Right-to-left, it spans from 1 to the
        /// icon's left minus its margin. Without the icon, it takes the full width from Left 1.
        /// </summary>
        private void UpdateLayout()
        {
            if (this.uxErrorBox.Visible)
            {
                this.SuspendLayout();
                if (this.RightToLeft == System.Windows.Forms.RightToLeft.No)
                {
                    this.uxTokenControl.Left = this.uxErrorBox.Right + uxErrorBox.Margin.Right;
                    this.uxTokenControl.Width = this.Width - this.uxTokenControl.Left;
                }
                else // right to left case
                {
                    this.uxTokenControl.Left = 1;
                    this.uxTokenControl.Width = this.uxErrorBox.Left - this.uxErrorBox.Margin.Left;
                }
                this.ResumeLayout(true);
            }
            else
            {
                this.uxTokenControl.Left = 1;
                this.uxTokenControl.Width = this.Width;
            }
        }

        /// <summary>
        /// A read-only control also hides the token menu, so tokens cannot be inserted into text
        /// that cannot be edited.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.uxDocumentName.ReadOnly = this.ReadOnly;
            this.uxTokenControl.ShowTokenList = !this.ReadOnly;
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // The box may not exist yet if the direction changes before InitializeComponent has
            // run.
            if (this.uxErrorBox != null)
            {
                if (this.RightToLeft == System.Windows.Forms.RightToLeft.No)
                {
                    this.uxErrorBox.Left = 0;
                    this.uxErrorBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                }
                else
                {
                    this.uxErrorBox.Left = this.Width - this.uxErrorBox.Width;
                    this.uxErrorBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
                }
            }
        }

        /// <summary>
        /// Returns false so the control places the error icon and token control itself.
        /// </summary>
        protected override bool RightToLeftAutoLayout
        {
            get
            {
                return false;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Return runs validation; the next property is selected only when the name is valid.
        /// Return is consumed in both cases, so an invalid name keeps focus here.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                if (this.Validate() && this.IsValid)
                ((IPropertySelector)this.Context.Container).SelectNextProperty();
                
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        /// <summary>
        /// The current item designer validates the text as the "Name" property and fills the list
        /// with messages; only the first is shown. An invalid result with no messages clears the
        /// icon while IsValid stays false.
        /// </summary>
        private void HandleValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            List<string> arguments = new List<string>();
            this.IsValid = BPManager.Instance.CurrentItemDesigner.ValidateProperty("Name", this.uxDocumentName.Text, arguments);
            if (!this.IsValid)
            {
                if (arguments.Count > 0)
                {
                    this.ErrorMessage = arguments[0];
                }
                else
                {
                    this.ErrorMessage = string.Empty;
                }
            }
            else
            {
                this.ErrorMessage = string.Empty;
            }
        }
        #endregion
        #region ICustomSelectionFocus Members

        /// <summary>
        /// Text is selected only when editable; the fromBack flag does not affect the result.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (!this.ReadOnly)
                this.uxDocumentName.SelectAll();

            this.uxDocumentName.Focus();
        }

        #endregion

        /// <summary>
        /// Adapter wired to TextChanged in InitializeComponent, so validation and the error icon
        /// follow every edit.
        /// </summary>
        private void HandleValidate(object sender, EventArgs e)
        {
            HandleValidate(sender, new System.ComponentModel.CancelEventArgs());
        }

        /// <summary>
        /// Selects the whole name so typing replaces it.
        /// </summary>
        public override void EditProperty()
        {
            this.uxDocumentName.SelectAll();
            this.uxDocumentName.Select();
        }

        /// <summary>
        /// The first call starts editing; a call made while the text box already has focus moves to
        /// the next property.
        /// </summary>
        public override void EditValue()
        {
            if (this.uxDocumentName.ContainsFocus)
                SelectNextProperty();
            else
                EditProperty();
        }

        /// <summary>
        /// Writing only on a difference avoids a value-change round trip through OnValueChanged and
        /// Load when nothing was edited.
        /// </summary>
        public override void Save()
        {
            if (this.uxDocumentName.Text != (string)this.Value)
                this.Value = this.uxDocumentName.Text;
        }

        /// <summary>
        /// The comparison avoids resetting the text, and so re-running validation through
        /// TextChanged, when it already matches Value.
        /// </summary>
        public override void Load()
        {
            if (this.uxDocumentName.Text != (string)this.Value)
                this.uxDocumentName.Text = (string)this.Value;
        }

        #region Overrides

        /// <summary>
        /// Mirrors externally set values into the text box after the base class handles the change.
        /// </summary>
        protected override void OnValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.Load();
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private ControlWithTokens uxTokenControl;
        private SelneDorBox uxDocumentName;

        /// <summary>The text box holding the document name.</summary>
        protected SelneDorBox DocumentNameTextBox
        {
            get { return uxDocumentName; }
        }
        private System.Windows.Forms.PictureBox uxErrorBox;
        private System.Windows.Forms.ToolTip uxToolTip;

        /// <summary>
        /// The components container owns the tooltip, so it is disposed here along with the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The name box is the token control's InputControl and does not cause validation itself.
        /// Validation runs from its TextChanged and from this control's Validating event.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentNameControl));
            this.uxTokenControl = new ControlWithTokens();
            this.uxDocumentName = new SelneDorBox();
            this.uxErrorBox = new System.Windows.Forms.PictureBox();
            this.uxToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.uxTokenControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxErrorBox)).BeginInit();
            this.SuspendLayout();
            // 
            // uxTokenControl
            // 
            resources.ApplyResources(this.uxTokenControl, "uxTokenControl");
            this.uxTokenControl.BackColor = System.Drawing.Color.Transparent;
            this.uxTokenControl.Controls.Add(this.uxDocumentName);
            this.uxTokenControl.InputControl = this.uxDocumentName;
            this.uxTokenControl.MenuTokenList = ((List<TokenListMenuItem>)(resources.GetObject("uxTokenControl.MenuTokenList")));
            this.uxTokenControl.Name = "uxTokenControl";
            this.uxTokenControl.RightToLeftLayout = false;
            this.uxTokenControl.ShowTokenDialogItem = false;
            this.uxTokenControl.ShowTokenList = true;
            this.uxTokenControl.TokenList = null;
            // 
            // uxDocumentName
            // 
            this.uxDocumentName.AllowDrop = true;
            resources.ApplyResources(this.uxDocumentName, "uxDocumentName");
            this.uxDocumentName.CausesValidation = false;
            this.uxDocumentName.Name = "uxDocumentName";
            this.uxDocumentName.TextChanged += new System.EventHandler(this.HandleValidate);
            // 
            // uxErrorBox
            // 
            resources.ApplyResources(this.uxErrorBox, "uxErrorBox");
            this.uxErrorBox.Name = "uxErrorBox";
            this.uxErrorBox.TabStop = false;
            // 
            // DocumentNameControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxErrorBox);
            this.Controls.Add(this.uxTokenControl);
            this.Name = "DocumentNameControl";
            this.Validating += new System.ComponentModel.CancelEventHandler(this.HandleValidate);
            this.uxTokenControl.ResumeLayout(false);
            this.uxTokenControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxErrorBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
