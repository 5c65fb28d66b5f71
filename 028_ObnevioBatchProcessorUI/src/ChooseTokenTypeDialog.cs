/*
 * Lets the user pick one base type for a token from radio buttons and mark it multivalued, packing
 * the choice into a TokenType flag value. The TokenType property works both ways: its setter
 * checks controls from the flags and its getter rebuilds the flags from the controls, carrying the
 * AppendValues bit in a private field because no control shows it. Hiding the multivalued checkbox
 * shrinks the form by the checkbox's height and margin, and setting HelpTopicID registers or
 * unregisters the form with DordaRio.
 */
using System;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// Represents a dialog for choosing the type of a token.
    /// </summary>
    public class ChooseTokenTypeDialog : Form
    {
        /// <summary>
        /// Begins a new instance of ChooseTokenTypeDialog.
        /// </summary>
        public ChooseTokenTypeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds the AppendValues bit from the last TokenType assignment so reading TokenType back
        /// returns it.
        /// </summary>
        private bool appendValues;

        /// <summary>
        /// Gets or sets the token type.
        /// </summary>
        public TokenType TokenType
        {
            get
            {
                // Radio buttons are tested in this fixed order and the first checked one wins; if
                // none is checked the base type stays default(TokenType).
                TokenType tokenType = default(TokenType);

                if (uxString.Checked)
                {
                    tokenType = TokenType.String;
                }
                else if (uxNumeric.Checked)
                {
                    tokenType = TokenType.Numeric;
                }
                else if (uxNumericLong.Checked)
                {
                    tokenType = TokenType.NumericLong;
                }
                else if (uxDate.Checked)
                {
                    tokenType = TokenType.Date;
                }
                else if (uxDateTime.Checked)
                {
                    tokenType = TokenType.DateTime;
                }
                else if (uxTime.Checked)
                {
                    tokenType = TokenType.Time;
                }
                else if (uxBoolean.Checked)
                {
                    tokenType = TokenType.Boolean;
                }

                // Both modifier bits are ORed onto the base type, so Numeric with the box ticked
                // comes back as Numeric | Multivalued.
                if (appendValues)
                {
                    tokenType |= TokenType.AppendValues;
                }

                if (uxMultivalued.Checked)
                {
                    tokenType |= TokenType.Multivalued;
                }

                return tokenType;
            }
            set
            {
                this.appendValues = value.HasFlag(TokenType.AppendValues);
                uxMultivalued.Checked = value.HasFlag(TokenType.Multivalued);

                // Each radio button is set from its own flag test; since checking a radio button
                // clears its checked siblings in the same container, if several tests are true the
                // last one in this order stays checked.
                uxString.Checked = value.HasFlag(TokenType.String);
                uxNumeric.Checked = value.HasFlag(TokenType.Numeric);
                uxNumericLong.Checked = value.HasFlag(TokenType.NumericLong);
                uxDate.Checked = value.HasFlag(TokenType.Date);
                uxDateTime.Checked = value.HasFlag(TokenType.DateTime);
                uxTime.Checked = value.HasFlag(TokenType.Time);
                uxBoolean.Checked = value.HasFlag(TokenType.Boolean);
            }
        }

        private bool showMultivaluedCheckbox = true;

        /// <summary>
        /// Shows or hides the "Value is multivalued" checkbox.
        /// </summary>
        public bool ShowMultivaluedCheckbox
        {
            get { return showMultivaluedCheckbox; }
            set
            {
                if (showMultivaluedCheckbox != value)
                {
                    showMultivaluedCheckbox = value;
                    uxMultivalued.Visible = showMultivaluedCheckbox;

                    // buffer is the vertical room the checkbox takes, e.g. 17 pixels high plus 3
                    // top and 3 bottom margin gives 23.
                    int buffer = uxMultivalued.Height + uxMultivalued.Margin.Vertical;
                    // Limits and height change in an order that keeps Height inside the range:
                    // when growing, MaximumSize rises before Height and MinimumSize after; when
                    // shrinking, MinimumSize drops first and MaximumSize last, so neither limit
                    // clamps the new Height.
                    if (showMultivaluedCheckbox)
                    {
                        this.MaximumSize = new System.Drawing.Size(this.MaximumSize.Width, this.MaximumSize.Height + buffer);
                        Height += buffer;
                        this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height + buffer);
                    }
                    else
                    {
                        this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height - buffer);
                        Height -= buffer;
                        this.MaximumSize = new System.Drawing.Size(this.MaximumSize.Width, this.MaximumSize.Height - buffer);
                    }
                }
            }
        }

        private string helpTopicID = string.Empty;

        /// <summary>
        /// This is the help topic ID for this dialog.
        /// </summary>
        public string HelpTopicID
        {
            get { return helpTopicID; }
            set
            {
                // Only a real change acts; a null or empty ID unregisters the form from DordaRio
                // instead of registering it with an empty topic.
                if (helpTopicID != value)
                {
                    helpTopicID = value;
                    if (!string.IsNullOrEmpty(HelpTopicID))
                    {
                        DordaRio.RegisterControl(this, HelpTopicID);
                    }
                    else
                    {
                        DordaRio.UnregisterControl(this);
                    }
                }
            }
        }

        private void uxHelp_Click(object sender, System.EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        /// <summary>
        /// Clean up resources.
        /// </summary>
        /// <param name="disposing">If true, dispose of resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseTokenTypeDialog));
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxString = new System.Windows.Forms.RadioButton();
            this.uxNumeric = new System.Windows.Forms.RadioButton();
            this.uxNumericLong = new System.Windows.Forms.RadioButton();
            this.uxDate = new System.Windows.Forms.RadioButton();
            this.uxDateTime = new System.Windows.Forms.RadioButton();
            this.uxTime = new System.Windows.Forms.RadioButton();
            this.uxBoolean = new System.Windows.Forms.RadioButton();
            this.uxMultivalued = new System.Windows.Forms.CheckBox();
            this.uxHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxString
            // 
            resources.ApplyResources(this.uxString, "uxString");
            this.uxString.Name = "uxString";
            this.uxString.TabStop = true;
            this.uxString.UseVisualStyleBackColor = true;
            // 
            // uxNumeric
            // 
            resources.ApplyResources(this.uxNumeric, "uxNumeric");
            this.uxNumeric.Name = "uxNumeric";
            this.uxNumeric.TabStop = true;
            this.uxNumeric.UseVisualStyleBackColor = true;
            // 
            // uxNumericLong
            // 
            resources.ApplyResources(this.uxNumericLong, "uxNumericLong");
            this.uxNumericLong.Name = "uxNumericLong";
            this.uxNumericLong.TabStop = true;
            this.uxNumericLong.UseVisualStyleBackColor = true;
            // 
            // uxDate
            // 
            resources.ApplyResources(this.uxDate, "uxDate");
            this.uxDate.Name = "uxDate";
            this.uxDate.TabStop = true;
            this.uxDate.UseVisualStyleBackColor = true;
            // 
            // uxDateTime
            // 
            resources.ApplyResources(this.uxDateTime, "uxDateTime");
            this.uxDateTime.Name = "uxDateTime";
            this.uxDateTime.TabStop = true;
            this.uxDateTime.UseVisualStyleBackColor = true;
            // 
            // uxTime
            // 
            resources.ApplyResources(this.uxTime, "uxTime");
            this.uxTime.Name = "uxTime";
            this.uxTime.TabStop = true;
            this.uxTime.UseVisualStyleBackColor = true;
            // 
            // uxBoolean
            // 
            resources.ApplyResources(this.uxBoolean, "uxBoolean");
            this.uxBoolean.Name = "uxBoolean";
            this.uxBoolean.TabStop = true;
            this.uxBoolean.UseVisualStyleBackColor = true;
            // 
            // uxMultivalued
            // 
            resources.ApplyResources(this.uxMultivalued, "uxMultivalued");
            this.uxMultivalued.Name = "uxMultivalued";
            this.uxMultivalued.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // ChooseTokenTypeDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxMultivalued);
            this.Controls.Add(this.uxBoolean);
            this.Controls.Add(this.uxTime);
            this.Controls.Add(this.uxDateTime);
            this.Controls.Add(this.uxDate);
            this.Controls.Add(this.uxNumericLong);
            this.Controls.Add(this.uxNumeric);
            this.Controls.Add(this.uxString);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseTokenTypeDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.RadioButton uxString;
        private System.Windows.Forms.RadioButton uxNumeric;
        private System.Windows.Forms.RadioButton uxNumericLong;
        private System.Windows.Forms.RadioButton uxDate;
        private System.Windows.Forms.RadioButton uxDateTime;
        private System.Windows.Forms.RadioButton uxTime;
        private System.Windows.Forms.RadioButton uxBoolean;
        private System.Windows.Forms.CheckBox uxMultivalued;
        private System.Windows.Forms.Button uxHelp;
    }
}
