/*
 * Shows one options page inside a fixed-size dialog with OK, Cancel and Help buttons. Setting
 * HostedPage drives the whole setup. The panel is emptied. If enabled, the dialog's caption,
 * instruction label and image are read from attributes on the page control's type, and top-level
 * group boxes are flattened into the page. The control is then added to the panel. The dialog is
 * resized so the panel just fits the right-most and bottom-most child controls, and only after
 * that is the page docked to fill the panel. Value passes through to the page, and Help hands the
 * page control to the application's help call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// This form is designed to host an IHostedOptionsPage in a standardized dialog box that will not resize automatically.
    /// </summary>
    public class HostedOptionsDialog : Form
    {
        /// <summary>
        /// Backing field for HostedPage; null means no page is hosted, in which case Value reads
        /// null and ignores writes.
        /// </summary>
        private IHostedOptionsPage page;

        /// <summary>
        /// Defines if the hosted page is automatically laid out when loaded.  True = AUTO.  Default is true.
        /// </summary>
        public bool AutoConfigure
        {
            get { return autoConfigure; }
            set { autoConfigure = value; }
        }
        private bool autoConfigure = true;

        /// <summary>
        /// Auto detect if the hosted page uses a <see cref="GroupBox"/> to organize controls.  True = AUTO. Default is True.
        /// </summary>
        public bool AutoDetectAndRemoveGroupBox
        {
            get { return autoDetectAndRemoveGroupBox; }
            set { autoDetectAndRemoveGroupBox = value; }
        }
        private bool autoDetectAndRemoveGroupBox = true;

        /// <summary>
        /// Pixels added to the Top of controls left on the page each time a group box is removed;
        /// the default -15 moves them up 15 pixels. With two group boxes, the page's own controls
        /// and those moved out of the first box are shifted twice.
        /// </summary>
        public int GroupBoxAdjustment
        {
            get { return groupBoxAdjustment; }
            set { groupBoxAdjustment = value; }
        }

        private int groupBoxAdjustment = -15;

        public HostedOptionsDialog()
        {
            InitializeComponent();
        }

        public HostedOptionsDialog(IHostedOptionsPage page)
        {
            InitializeComponent();

            HostedPage = page;
        }

        /// <summary>
        /// Padding is applied before HostedPage so it is already set when the page is added and the
        /// dialog is resized.
        /// </summary>
        public HostedOptionsDialog(IHostedOptionsPage page, Padding padding)
        {
            InitializeComponent();

            Padding = padding;
            HostedPage = page;
        }

        /// <summary>
        /// Gets or sets the currently hosted page.
        /// </summary>
        public IHostedOptionsPage HostedPage
        {
            get { return page; }
            set
            {
                // Any previous page control is removed first, so assigning null leaves an empty
                // panel and keeps the dialog's current size.
                uxHostingPanel.Controls.Clear();
                page = value;
                if (page != null)
                {
                    if (AutoConfigure)
                    {
                        AutoConfigureDialog();
                    }
                    // Flattening runs before the control joins the panel and before ArrangeLayout,
                    // so the size is measured from the flattened layout.
                    if (AutoDetectAndRemoveGroupBox)
                    {
                        DoAutoDetectAndRemoveGroupBox();
                    }
                    uxHostingPanel.Controls.Add(page.OptionControl);
                    // The dialog is sized from the children's positions before Dock.Fill stretches
                    // the page over the resized panel.
                    ArrangeLayout();
                    page.OptionControl.Dock = DockStyle.Fill;
                }
            }
        }

        /// <summary>
        /// Copies presentation data from attributes on the page control's type:
        /// DisplayNameAttribute becomes the caption, InstructionsAttribute the top label and
        /// BitmapAttribute's LargeImage the image, each only when found. When no BitmapAttribute
        /// exists, the control is cast to OptionsPageBase and its Image is used, so such a page
        /// must derive from OptionsPageBase or the cast throws InvalidCastException.
        /// </summary>
        private void AutoConfigureDialog()
        {
            if (page == null || page.OptionControl == null)
            {
                return;
            }
            Type optionsType = page.OptionControl.GetType();
            Type hostedType = page.OptionControl.GetType();


            object[] attributes = hostedType.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);
            if (attributes.Length > 0)
            {
                Text = ((System.ComponentModel.DisplayNameAttribute)attributes[0]).DisplayName;
            }
            else
            {
                attributes = optionsType.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), true);

                if (attributes.Length > 0)
                {
                    Text = ((System.ComponentModel.DisplayNameAttribute)attributes[0]).DisplayName;
                }
            }

            attributes = hostedType.GetCustomAttributes(typeof(Obnevio.ComponentModel.InstructionsAttribute), true);
            if (attributes.Length > 0)
            {
                Label = ((Obnevio.ComponentModel.InstructionsAttribute)attributes[0]).Instructions;
            }
            else
            {
                attributes = optionsType.GetCustomAttributes(typeof(Obnevio.ComponentModel.InstructionsAttribute), true);

                if (attributes.Length > 0)
                {
                    Label = ((Obnevio.ComponentModel.InstructionsAttribute)attributes[0]).Instructions;
                }
            }

            attributes = hostedType.GetCustomAttributes(typeof(Obnevio.ComponentModel.BitmapAttribute), true);
            if (attributes.Length > 0)
            {
                OptionsImage = ((Obnevio.ComponentModel.BitmapAttribute)attributes[0]).LargeImage;
                return;
            }

            attributes = optionsType.GetCustomAttributes(typeof(Obnevio.ComponentModel.BitmapAttribute), true);


            if (attributes.Length > 0)
            {
                OptionsImage = ((Obnevio.ComponentModel.BitmapAttribute)attributes[0]).LargeImage;
                return;
            }

            OptionsPageBase optionPage = (OptionsPageBase)page.OptionControl;

            OptionsImage = optionPage.Image;
        }

        /// <summary>
        /// Flattens each GroupBox that is a direct child of the page. Its controls are moved into
        /// the page itself, the box is removed, and the page's other controls are shifted
        /// vertically by GroupBoxAdjustment. Moved controls keep their Location values, which were
        /// relative to the box, so the box's own offset is dropped. Group boxes nested deeper are
        /// not looked at.
        /// </summary>
        private void DoAutoDetectAndRemoveGroupBox()
        {
            if (page == null || page.OptionControl == null)
            {
                return;
            }

            Control control = page.OptionControl;

            // The boxes are gathered first because the loop below changes the page's Controls
            // collection, which must not change while it is walked by index.
            List<Control> groupBoxes = new List<Control>();
            for (int i = 0; i < control.Controls.Count; i++)
            {
                // Check control for a groupbox
                if (control.Controls[i] is GroupBox)
                {
                    groupBoxes.Add(control.Controls[i]);
                }
            }

            foreach (GroupBox groupBox in groupBoxes)
            {
                // The children are copied to an array because adding a control to the page takes
                // it out of the box's collection.
                Control[] groupBoxControlRetention = new Control[groupBox.Controls.Count];
                groupBox.Controls.CopyTo(groupBoxControlRetention, 0);

                control.SuspendLayout();
                control.Controls.AddRange(groupBoxControlRetention);

                control.Controls.Remove(groupBox);

                foreach (Control control2 in control.Controls)
                {
                    // Group boxes still waiting to be removed are not shifted; every other
                    // control, including those just moved out of this box, is.
                    if (!(groupBoxes.Contains(control2)))
                    {
                        control2.Top = control2.Top + GroupBoxAdjustment;
                    }
                }

                control.ResumeLayout();
            }
        }

        private void ArrangeLayout()
        {
            // The differences are the space the dialog uses around the panel. Example: a 400×300
            // dialog with a 360×220 panel gives 40 and 80; children reaching x=300 and y=180 then
            // give a 340×260 dialog.
            int heightDiff = Height - uxHostingPanel.Height;
            int widthDiff = Width - uxHostingPanel.Width;

            int rightMost = FindRightMost();
            int bottomMost = FindBottomMost();

            Size = new System.Drawing.Size(rightMost + widthDiff, bottomMost + heightDiff);
        }

        /// <summary>
        /// Largest Right edge among the page's direct children, or 0 when it has none; requires a
        /// hosted page.
        /// </summary>
        private int FindRightMost()
        {
            int measure = 0;
            foreach (Control control in page.OptionControl.Controls)
            {
                measure = Math.Max(measure, control.Right);
            }

            return measure;
        }

        private int FindBottomMost()
        {
            int measure = 0;
            foreach (Control control in page.OptionControl.Controls)
            {
                measure = Math.Max(measure, control.Bottom);
            }

            return measure;
        }

        /// <summary>
        /// Gets or sets the value of the option page.
        /// </summary>
        public object Value
        {
            get
            {
                if (page != null)
                {
                    return page.Value;
                }

                return null;
            }

            set
            {
                if (page != null)
                {
                    page.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the label at the top of the dialog box.
        /// </summary>
        public string Label
        {
            get
            {
                return uxTitleLabel.Text;
            }
            set
            {
                uxTitleLabel.Text = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Gets or sets the image displayed in the upper right corner of the dialog.
        /// </summary>
        public System.Drawing.Image OptionsImage
        {
            get
            {
                return uxOptionsIcon.Image;
            }

            set
            {
                uxOptionsIcon.Image = value;
            }
        }


        #region Form Callbacks
        private void uxHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void HostedOptionsDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }
        #endregion


        /// <summary>
        /// Reached from the Help button and from the form's HelpRequested event; expects HostedPage
        /// to be set, since its OptionControl is read.
        /// </summary>
        private void ShowHelp()
        {
            Project.DordaRio.ShowHelp(HostedPage.OptionControl);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HostedOptionsDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxTitleLabel = new System.Windows.Forms.Label();
            this.uxHostingPanel = new Obnevio.UI.RtlPanel();
            this.uxOptionsIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxOptionsIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxTitleLabel
            // 
            resources.ApplyResources(this.uxTitleLabel, "uxTitleLabel");
            this.uxTitleLabel.Name = "uxTitleLabel";
            // 
            // uxHostingPanel
            // 
            resources.ApplyResources(this.uxHostingPanel, "uxHostingPanel");
            this.uxHostingPanel.Name = "uxHostingPanel";
            this.uxHostingPanel.RightToLeftLayout = false;
            // 
            // uxOptionsIcon
            // 
            resources.ApplyResources(this.uxOptionsIcon, "uxOptionsIcon");
            this.uxOptionsIcon.Name = "uxOptionsIcon";
            this.uxOptionsIcon.TabStop = false;
            // 
            // HostedOptionsDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxOptionsIcon);
            this.Controls.Add(this.uxHostingPanel);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxTitleLabel);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HostedOptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.HostedOptionsDialog_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.uxOptionsIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label uxTitleLabel;
        /// <summary>
        /// Panel that receives the page control; its size when HostedPage is set is the base for
        /// the ArrangeLayout calculation.
        /// </summary>
        private RtlPanel uxHostingPanel;
        private System.Windows.Forms.PictureBox uxOptionsIcon;
    }
}
