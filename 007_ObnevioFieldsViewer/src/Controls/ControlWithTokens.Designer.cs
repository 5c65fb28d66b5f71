using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.FieldsViewer.Controls
{
    partial class ControlWithTokens
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlWithTokens));
            this.tokenBtn = new Button();
            this.uxShowCalendar = new Button();
            this.SuspendLayout();

            // 
            // tokenBtn
            // 
            this.tokenBtn.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.tokenBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.25F);
            this.tokenBtn.Image = global::Obnevio.FieldsViewer.Properties.Resources.TokenArrowIcon;
            this.tokenBtn.Location = new System.Drawing.Point(127, 29);
            tokenBtn.Name = "tokenBtn";

            this.tokenBtn.Size = new System.Drawing.Size(20, 20);
            this.tokenBtn.TabIndex = 1;
            this.tokenBtn.TextAlign = ContentAlignment.TopCenter;
            tokenBtn.UseVisualStyleBackColor = true;
            tokenBtn.Visible = false;
            tokenBtn.Click += new EventHandler(this.HandleTokenButtonClicked);

            // 
            // uxShowCalendar
            // 
            this.uxShowCalendar.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.uxShowCalendar.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.25F);
            this.uxShowCalendar.Image = global::Obnevio.FieldsViewer.Properties.Resources.DatePicker1;
            this.uxShowCalendar.Location = new System.Drawing.Point(127, 55);
            this.uxShowCalendar.Name = "uxShowCalendar";
            this.uxShowCalendar.Size = new System.Drawing.Size(22, 22);
            this.uxShowCalendar.TabIndex = 2;
            this.uxShowCalendar.FlatStyle = FlatStyle.Flat;
            uxShowCalendar.FlatAppearance.BorderSize = 0;
            uxShowCalendar.FlatAppearance.MouseDownBackColor = Color.Transparent;
            uxShowCalendar.FlatAppearance.MouseOverBackColor = Color.Transparent;
            uxShowCalendar.BackColor = Color.Transparent;
            uxShowCalendar.TabStop = false;
            uxShowCalendar.Cursor = Cursors.Hand;
            uxShowCalendar.Margin = new Padding(3, 1, 3, 3);
            this.uxShowCalendar.TextAlign = ContentAlignment.TopCenter;
            this.uxShowCalendar.UseVisualStyleBackColor = true;
            this.uxShowCalendar.Visible = false;
            this.uxShowCalendar.Click += new EventHandler(HandleCalendarButtonClicked);


            // 
            // ControlWithTokens
            // 
            this.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.BackColor = Color.Transparent;
            this.FlowDirection = FlowDirection.LeftToRight;
            this.WrapContents = false;
            this.Controls.Add(this.inputControl);
            this.Controls.Add(this.uxShowCalendar);
            this.Controls.Add(this.tokenBtn);
            this.Size = new Size(150, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Private Static Members

        /// <summary>
        /// The context menu strip for the ToolStripCalendar.
        /// </summary>
        private static ContextMenuStrip calendarMenu;

        /// <summary>
        /// The static calendar instance.
        /// </summary>
        private static ToolStripCalendar calendarMenuItem;

        #endregion

        private ToolStripMenuItem tokenDialogMenuItem;
        private ToolStripSeparator tokenDialogSeparator;
        private EventHandler handler;
        private bool showTokenList = false;
        private bool showTokenDialogItem = false;
        private List<string> tokenList = null;
        private List<TokenListMenuItem> menuTokenList = new List<TokenListMenuItem>();
        private bool showCalendar = false;

        private Button tokenBtn;
        private Button uxShowCalendar;

        private Control inputControl = null;
        private ContextMenuStrip oldContextMenuStrip = null;
        private ContextMenu oldContextMenu = null;
        private bool readOnly = false;

    }
}
