/*
 * Shows check-in options for one file: its name, its read-only full path, an icon for its file
 * type, and an OperationTypeControl built from the caller's operation list. The constructor
 * creates the designer controls and then hosts the operation control inside uxInvisiblePanel, and
 * the Operation property reads the user's choice back from it. FilePath and FileName must be set
 * before the form loads, because the Load handler and OnLoad both read them. base.OnLoad raises
 * Load, so the icon is set before the name and path texts.
 */
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.Metadata.UI.Utility;
using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Resource.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
    public class CheckInOptionsDialog : FormWithLocalizer
    {
        OperationTypeControl uxOperationCtrl = null;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label uxOptionsTitle;
        private System.Windows.Forms.Label uxFileName;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.TextBox uxFilePath;
        private System.Windows.Forms.PictureBox uxPicture;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Obnevio.Metadata.UI.RtlPanel uxInvisiblePanel;
        private Obnevio.Metadata.UI.RtlPanel panel1;
        private Obnevio.Metadata.UI.RtlPanel panel2;
        private Obnevio.Metadata.UI.RtlPanel panel3;

        /// <summary>
        /// Delegates to the hosted control, which the constructor always creates, so this works as
        /// soon as the dialog exists.
        /// </summary>
        public OperationType Operation
        {
            get { return uxOperationCtrl.Operation; }
        }
        public string FilePath { get; set; }
        public string FileName {get;set; }
        public CheckInOptionsDialog(List<OperationType> operations, int selectedIndex)
        {
            InitializeComponent();
            uxOperationCtrl = new OperationTypeControl(operations, selectedIndex);
            // Added after InitializeComponent, because the panel does not exist before that call.
            this.uxInvisiblePanel.Controls.Add(uxOperationCtrl);
            SetRightToLeftLayout();
        }

        #region Override Functions
        protected override void LoadLocalizedStrings()
        {
            this.uxOptionsTitle.Text = Resources.RES12003;
            this.uxOK.Text = Resources.RES12008;
            this.uxCancel.Text = Resources.RES12009;
            this.uxHelp.Text = Resources.RES12074;
            this.Text = Resources.RES12041;
            base.LoadLocalizedStrings();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // RES12002 is a format string whose single placeholder receives the short form of
            // FileName.
            uxFileName.Text = string.Format(Resources.RES12002, IOUtil.GetShortName(FileName));
            uxFilePath.Text = FilePath;
            // In right-to-left mode the label's left edge is moved so that it ends at panel1's
            // right edge. For example, a panel 300 wide and a label 120 wide give Left = 180.
            if (this.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                uxFileName.Left = panel1.Width - uxFileName.Width;
            }
        }
        #endregion Override Functions

        private void helpButton_Click(object sender, EventArgs e)
        {
             HelpUrl.ShowHelp(106);
        }

        private void CheckInOptionsDialog_Load(object sender, EventArgs e)
        {
            // The second argument is passed as true; a null result leaves the designer's picture
            // in place.
            System.Drawing.Icon icon = IconsUtil.GetIconByFileExtension(LongPath.GetExtension(this.FilePath), true);
            if (icon != null)
            {
                try
                {
                    // A bitmap copy is taken before the icon is disposed, so the displayed image
                    // does not depend on the icon. The PictureBox is resized to the bitmap, and
                    // any failure leaves the picture unchanged.
                    System.Drawing.Image image = icon.ToBitmap();
                    icon.Dispose();
                    uxPicture.Image = image;
                    uxPicture.Size = image.Size;
                }
                catch { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid holds the picture at column 0, row 0, and the name/path panel beside it. The
        /// options title and the operation host take column 1 in rows 1 and 2, and the button panel
        /// spans both columns in row 3.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckInOptionsDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.uxOptionsTitle = new System.Windows.Forms.Label();
            this.uxPicture = new System.Windows.Forms.PictureBox();
            this.panel1 = new Obnevio.Metadata.UI.RtlPanel();
            this.uxFileName = new System.Windows.Forms.Label();
            this.uxFilePath = new System.Windows.Forms.TextBox();
            this.panel2 = new Obnevio.Metadata.UI.RtlPanel();
            this.uxInvisiblePanel = new Obnevio.Metadata.UI.RtlPanel();
            this.panel3 = new Obnevio.Metadata.UI.RtlPanel();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.AutoEllipsis = true;
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.uxOptionsTitle, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.uxPicture, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // uxOptionsTitle
            // 
            resources.ApplyResources(this.uxOptionsTitle, "uxOptionsTitle");
            this.uxOptionsTitle.Name = "uxOptionsTitle";
            // 
            // uxPicture
            // 
            resources.ApplyResources(this.uxPicture, "uxPicture");
            this.uxPicture.Name = "uxPicture";
            this.uxPicture.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.uxFileName);
            this.panel1.Controls.Add(this.uxFilePath);
            this.panel1.Name = "panel1";
            this.panel1.RightToLeftLayout = false;
            // 
            // uxFileName
            // 
            this.uxFileName.AutoEllipsis = true;
            resources.ApplyResources(this.uxFileName, "uxFileName");
            this.uxFileName.Name = "uxFileName";
            // 
            // uxFilePath
            // 
            resources.ApplyResources(this.uxFilePath, "uxFilePath");
            this.uxFilePath.BackColor = System.Drawing.SystemColors.Control;
            this.uxFilePath.Name = "uxFilePath";
            this.uxFilePath.ReadOnly = true;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.uxInvisiblePanel);
            this.panel2.Name = "panel2";
            this.panel2.RightToLeftLayout = false;
            // 
            // uxInvisiblePanel
            // 
            resources.ApplyResources(this.uxInvisiblePanel, "uxInvisiblePanel");
            this.uxInvisiblePanel.Name = "uxInvisiblePanel";
            this.uxInvisiblePanel.RightToLeftLayout = false;
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.tableLayoutPanel1.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.uxHelp);
            this.panel3.Controls.Add(this.uxOK);
            this.panel3.Controls.Add(this.uxCancel);
            this.panel3.Name = "panel3";
            this.panel3.RightToLeftLayout = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.AutoEllipsis = true;
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // CheckInOptionsDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CheckInOptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.CheckInOptionsDialog_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
