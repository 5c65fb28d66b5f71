/*
 * Shows one date and time adjustment as a row: an operator link, a numeric value box with spin
 * control inside a token-aware container, a unit link and a delete button. The row never changes
 * its own operator or unit. Link clicks and the delete click are raised as events for the owner to
 * handle. Validity is recomputed whenever the value text changes and reported through
 * IsValidChanged. UpdateLayout places the parts across the full width, mirrored in right-to-left
 * mode, and runs on construction, on resize, and when either link resizes.
 */
using Obnevio.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.UI
{
    public class AdjustDateTimeExpression : RtlUserControl, IValidatable, IReadOnly
    {
        #region Fields

        private bool readOnly;
        private bool isValid = true;
        private bool showDelete = true;

        #endregion

        #region Ctor

        public AdjustDateTimeExpression()
        {
            // TabStop is set after InitializeComponent so that both links take keyboard focus. The
            // delete button's background is matched to the row.
            this.InitializeComponent();
            this.uxOperator.TabStop = true;
            this.uxUnit.TabStop = true;
            this.uxDelete.BackColor = this.BackColor;
            this.uxValue.TextBox.TextChanged += new EventHandler(TextBox_TextChanged);
            this.uxValue.TextBox.ResolveTokens += new EventHandler<TokenTextBox.ResolveTokensEventArgs>(TextBox_ResolveTokens);
            this.uxValueContainer.ShowTokenDialog += new HandledEventHandler(uxValueContainer_ShowTokenDialog);
            // Positions the parts once, before any resize has happened.
            this.UpdateLayout();
        }

        #endregion

        #region Events

        public event HandledEventHandler ShowTokenDialog;

        public event EventHandler OperationLinkClicked;
        public event EventHandler UnitLinkClicked;
        public event EventHandler DeleteClicked;
        public event EventHandler IsValidChanged;

        #endregion

        #region Public Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            private set
            {
                if (this.isValid != value)
                {
                    this.isValid = value;
                    if (this.IsValidChanged != null)
                    {
                        this.IsValidChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Read-only mode disables both links and the token features and hides the delete button.
        /// Clearing read-only shows the button again only if ShowDelete allows it.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;
                    this.uxOperator.Enabled = !value;
                    this.uxValue.TextBox.DisableFeatures = value;
                    this.uxValueContainer.ReadOnly = value;
                    this.uxUnit.Enabled = !value;
                    this.uxDelete.Visible = this.ShowDelete && !value;
                }
            }
        }

        public string Operator
        {
            get
            {
                return this.uxOperator.Text;
            }
            set
            {
                this.uxOperator.Text = value;
            }
        }

        public string Value
        {
            get
            {
                return this.uxValue.Text;
            }
            set
            {
                this.uxValue.Text = value;
            }
        }

        public string Unit
        {
            get
            {
                return this.uxUnit.Text;
            }
            set
            {
                this.uxUnit.Text = value;
            }
        }

        /// <summary>
        /// The delete button is visible only when ShowDelete is true and the row is not read-only.
        /// Both setters apply this same rule.
        /// </summary>
        public bool ShowDelete
        {
            get
            {
                return this.showDelete;
            }
            set
            {
                if (this.showDelete != value)
                {
                    this.showDelete = value;
                    this.uxDelete.Visible = value && !this.ReadOnly;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SupportMouseWheel
        {
            get
            {
                return this.uxValue.SupportMouseWheel;
            }
            set
            {
                this.uxValue.SupportMouseWheel = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image DeleteImage
        {
            get
            {
                return this.uxDelete.Image;
            }
            set
            {
                this.uxDelete.Image = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle OperatorLinkBounds
        {
            get
            {
                return this.uxOperator.Bounds;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle UnitLinkBounds
        {
            get
            {
                return this.uxUnit.Bounds;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null tokenList leaves the current lists unchanged. A non-null tokenList requires a
        /// non-null allTokens, because AsReadOnly is called on it directly.
        /// </summary>
        public void SetTokens(List<ControlWithTokens.TokenListMenuItem> tokenList, List<ControlWithTokens.TokenListMenuItem> allTokens)
        {
            if (tokenList != null)
            {
                this.uxValueContainer.Tokens = tokenList.AsReadOnly();
                this.uxValueContainer.AllTokens = allTokens.AsReadOnly();
            }
        }

        #endregion

        #region Overrides

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.UpdateLayout();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only left-button clicks are forwarded, so other buttons do not trigger a toggle or a
        /// menu.
        /// </summary>
        private void Operation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.OperationLinkClicked != null)
            {
                this.OperationLinkClicked(this, EventArgs.Empty);
            }
        }

        private void Operation_Resize(object sender, EventArgs e)
        {
            this.UpdateLayout();
        }

        private void Unit_Resize(object sender, EventArgs e)
        {
            this.UpdateLayout();
        }

        private void Unit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.UnitLinkClicked != null)
            {
                this.UnitLinkClicked(this, EventArgs.Empty);
            }
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            if (this.DeleteClicked != null)
            {
                this.DeleteClicked(this, EventArgs.Empty);
            }
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            this.Revalidate();
        }

        private void uxValueContainer_ShowTokenDialog(object sender, HandledEventArgs e)
        {
            if (this.ShowTokenDialog != null)
            {
                this.ShowTokenDialog(sender, e);
            }
        }

        /// <summary>
        /// Token resolution in the text box always uses the full token list, not the restricted
        /// list.
        /// </summary>
        private void TextBox_ResolveTokens(object sender, TokenTextBox.ResolveTokensEventArgs e)
        {
            e.Tokens = this.uxValueContainer.AllTokens;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The value is valid when it is non-empty and either contains tokens or parses as an
        /// Int32. For example, "12" and "-3" pass, while "", "1.5" and "99999999999" fail unless
        /// they contain tokens.
        /// </summary>
        private void Revalidate()
        {
            int intValue;
            this.IsValid = !String.IsNullOrEmpty(this.uxValue.Text)
                && (TokenParser.HasTokens(this.uxValue.Text) || Int32.TryParse(this.uxValue.Text, out intValue));
        }

        /// <summary>
        /// In left-to-right mode, the operator sits at the left and the delete button is flush
        /// right, with the unit just before it. The value container fills the gap. With the
        /// designer sizes (width 228, delete 18, unit 32, operator 54), this gives a delete left of
        /// 210, a unit left of 172, a container left of 57 and a container width of 112. The delete
        /// button's space is reserved even when it is hidden.
        /// </summary>
        private void UpdateLayout()
        {
            if (this.RightToLeft == RightToLeft.No)
            {
                this.uxOperator.Left = this.uxOperator.Margin.Left;
                this.uxValueContainer.Left = this.uxOperator.Right + this.uxOperator.Margin.Right + this.uxValueContainer.Margin.Left;
                this.uxDelete.Left = this.Width - this.uxDelete.Width;
                this.uxUnit.Left = this.uxDelete.Left - this.uxDelete.Margin.Left - this.uxUnit.Margin.Right - this.uxUnit.Width;
                this.uxValueContainer.Width = this.uxUnit.Left - this.uxUnit.Margin.Left - this.uxValueContainer.Margin.Right - this.uxValueContainer.Left;
            }
            else
            {
                // Mirror image: delete at the left edge, then unit and container, with the
                // operator flush right. The container again takes the remaining width.
                this.uxDelete.Left = 0;
                this.uxUnit.Left = this.uxDelete.Right + this.uxDelete.Margin.Right + this.uxUnit.Margin.Left;
                this.uxValueContainer.Left = this.uxUnit.Right + this.uxUnit.Margin.Right + this.uxValueContainer.Margin.Left;
                this.uxOperator.Left = this.Width - this.uxOperator.Width;
                this.uxValueContainer.Width = this.uxOperator.Left - this.uxOperator.Margin.Left - this.uxValueContainer.Margin.Right - this.uxValueContainer.Left;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer Code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Obnevio.UI.EvsaTroLabel uxOperator;
        private Obnevio.UI.FlatButton uxDelete;
        private Obnevio.UI.EvsaTroLabel uxUnit;
        private Obnevio.UI.TextBoxWithSpinControl uxValue;
        private ControlWithTokens uxValueContainer;
        
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support 
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Designer-generated methods exempted.")]
        private void InitializeComponent()
        {
            this.uxOperator = new Obnevio.UI.EvsaTroLabel();
            this.uxDelete = new Obnevio.UI.FlatButton();
            this.uxUnit = new Obnevio.UI.EvsaTroLabel();
            this.uxValue = new Obnevio.UI.TextBoxWithSpinControl();
            this.uxValueContainer = new ControlWithTokens();
            this.uxValueContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOperator
            // 
            this.uxOperator.AutoSize = true;
            this.uxOperator.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxOperator.Location = new System.Drawing.Point(0, 4);
            this.uxOperator.LookStupidLikeStandardLinkLabel = true;
            this.uxOperator.Margin = new System.Windows.Forms.Padding(0, 4, 3, 3);
            this.uxOperator.Name = "uxOperator";
            this.uxOperator.Size = new System.Drawing.Size(54, 13);
            this.uxOperator.SpaceClicksLink = true;
            this.uxOperator.TabIndex = 0;
            this.uxOperator.Text = "[Operator]";
            this.uxOperator.UseSystemPainting = true;
            this.uxOperator.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Operation_LinkClicked);
            this.uxOperator.Resize += new System.EventHandler(this.Operation_Resize);
            // 
            // uxDelete
            // 
            this.uxDelete.BackColor = System.Drawing.SystemColors.ControlDark;
            this.uxDelete.BorderColor = System.Drawing.Color.Black;
            this.uxDelete.DisabledAlpha = ((byte)(200));
            this.uxDelete.DisabledImage = null;
            this.uxDelete.DisabledStyle = Obnevio.UI.FlatButton.DisabledDrawStyle.Fade;
            this.uxDelete.DrawBorder = true;
            this.uxDelete.HotColor = System.Drawing.SystemColors.ControlDark;
            this.uxDelete.Location = new System.Drawing.Point(210, 1);
            this.uxDelete.Margin = new System.Windows.Forms.Padding(3, 1, 0, 1);
            this.uxDelete.Name = "uxDelete";
            this.uxDelete.PressedColor = System.Drawing.SystemColors.ControlDarkDark;
            this.uxDelete.RightToLeftLayout = false;
            this.uxDelete.Size = new System.Drawing.Size(18, 18);
            this.uxDelete.StretchImage = false;
            this.uxDelete.TabIndex = 3;
            this.uxDelete.TreatDoubleClicksAsTwoSingleClicks = true;
            this.uxDelete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // uxUnit
            // 
            this.uxUnit.AutoSize = true;
            this.uxUnit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxUnit.Location = new System.Drawing.Point(172, 4);
            this.uxUnit.LookStupidLikeStandardLinkLabel = true;
            this.uxUnit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this.uxUnit.Name = "uxUnit";
            this.uxUnit.Size = new System.Drawing.Size(32, 13);
            this.uxUnit.SpaceClicksLink = true;
            this.uxUnit.TabIndex = 2;
            this.uxUnit.Text = "[Unit]";
            this.uxUnit.UseSystemPainting = true;
            this.uxUnit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Unit_LinkClicked);
            this.uxUnit.Resize += new System.EventHandler(this.Unit_Resize);
            // 
            // uxValue
            // 
            this.uxValue.AllowDrop = true;
            this.uxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxValue.BackColor = System.Drawing.SystemColors.Window;
            this.uxValue.DisplayFormat = null;
            this.uxValue.Location = new System.Drawing.Point(0, 0);
            this.uxValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.uxValue.MinimumSize = new System.Drawing.Size(30, 20);
            this.uxValue.Name = "uxValue";
            this.uxValue.ReplaceBlank = false;
            this.uxValue.RightToLeftLayout = false;
            this.uxValue.ShowTokenEditorText = null;
            this.uxValue.Size = new System.Drawing.Size(86, 20);
            this.uxValue.SupportsGoToDefinition = false;
            this.uxValue.SupportsTokenEditor = true;
            this.uxValue.TabIndex = 0;
            this.uxValue.Text = "1";
            this.uxValue.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
            // 
            // uxValueContainer
            // 
            this.uxValueContainer.BackColor = System.Drawing.Color.Transparent;
            this.uxValueContainer.Controls.Add(this.uxValue);
            this.uxValueContainer.InputControl = this.uxValue;
            this.uxValueContainer.Location = new System.Drawing.Point(57, 0);
            this.uxValueContainer.Margin = new System.Windows.Forms.Padding(0);
            this.uxValueContainer.Name = "uxValueContainer";
            this.uxValueContainer.RightToLeftLayout = false;
            this.uxValueContainer.ShowTokenDialogItem = true;
            this.uxValueContainer.Size = new System.Drawing.Size(112, 20);
            this.uxValueContainer.TabIndex = 1;
            // 
            // AdjustDateTimeExpression
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxValueContainer);
            this.Controls.Add(this.uxOperator);
            this.Controls.Add(this.uxDelete);
            this.Controls.Add(this.uxUnit);
            this.Name = "AdjustDateTimeExpression";
            this.Size = new System.Drawing.Size(228, 20);
            this.uxValueContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
