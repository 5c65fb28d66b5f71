/*
 * Shows an exception to the user in a form. The title comes from Error.Message. The body is built
 * from the descriptions that ER supplies for each exception in the inner-exception chain. A
 * separate diagnostics string of messages, traces and stack traces is kept for copying. The help
 * button opens a context menu that can open the error's help link, the product online-help URL or
 * a support site, or copy the title or the diagnostics to the clipboard. Each of these actions
 * catches any exception and shows its message in a message box. Error must be set before the form
 * loads, because OnLoad reads it directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using System.Text;


namespace Obnevio.QuickFields.Agent.UI
{
    /// <summary>
    /// Represents an Error Dialog.
    /// </summary>
    public class ShortErrorDialog : Form
    {
        #region Constants

        
        /// <summary>
        /// Online Help Url for the product.
        /// </summary>
        private static string onlineHelpURL = "https://help.vendor.example/webhelp/10/en-us/administration/#../Subsystems/QuickFieldsAdmin/Content/QuickFields.htm";

     

        #endregion Constants


        #region Properties

        /// <summary>
        /// Get or set the complete url to online help for the product.
        /// </summary>
        /// <remarks>
        /// This property allows you to specify the url when showing error from a production application.
        /// </remarks>
        public static string OnlineHelpUrl
        {
            get
            {
                return onlineHelpURL;
            }
            set
            {
                // The field is static, so setting it changes the URL for every dialog, including
                // ones already open, since the URL is read at click time.
                onlineHelpURL = value;
            }
        }


        /// <summary>
        /// Get or set the underlying exception that triggered the Error Dialog.
        /// </summary>
        /// <remarks>
        /// The "<see cref="Exception.Message"/>" property of this exception
        /// is used to populate the dialog title. The descriptions of the exception
        /// chain populate the detailed error message.
        /// <br/> 
        /// The help link property, if set, is used to create a link to online help.
        /// </remarks>

        public Exception Error
        {
            get
            {
                return error;
            }
            set
            {
                // Must be set before the form loads; OnLoad reads it without a null check, and
                // setting it after load does not refresh the controls.
                error = value;
            }
        }


        #endregion Properties


        #region Methods

        /// <summary>
        /// Handler for Load events of Error Dialog.
        /// </summary>
        /// <remarks>
        /// Initializes the dialog to display the message to the user on 
        /// dialog open.
        /// </remarks>        
        protected override void OnLoad(EventArgs e)
        {
            //Initialize the dialog with error information from
            //the underlying exception.

            uxTitleMessage.Text = error.Message;

            // description collects the user-facing texts from ER, and diagnostics collects the
            // fuller detail that HandleCopyTraceItem copies.
            StringBuilder description = new StringBuilder();
            StringBuilder diagnostics = new StringBuilder();
            string helpLink = string.Empty;
            int errorCode = -1;
            ER.TryGetErrorCode(error, out errorCode);

            // Walks from the outermost exception inward; for A wrapping B wrapping C, text is
            // appended in the order A, B, C.
            for (Exception current = error; current != null; current = current.InnerException)
            {
                string exceptionDescription;
                // Only non-empty descriptions are added, each followed by a blank line.
                if (ER.TryGetExceptionDescription(current, out exceptionDescription) && !string.IsNullOrEmpty(exceptionDescription))
                {
                    description.AppendLine(exceptionDescription);
                    description.AppendLine();
                }

                diagnostics.AppendLine(current.Message);

                // The first non-empty HelpLink wins; if A has none and B has one, B's link is used
                // even when C also has one.
                if (string.IsNullOrEmpty(helpLink) && !string.IsNullOrEmpty(current.HelpLink))
                {
                    helpLink = current.HelpLink;
                }

                string trace;
                // A trace section is added only when ER reports that it has one for this
                // exception.
                if (ER.TryGetExceptionTrace(current, out trace))
                {
                    diagnostics.AppendLine("---Trace---");
                    diagnostics.AppendLine();
                    diagnostics.AppendLine(trace);
                    diagnostics.AppendLine();
                }

                // StackTrace is empty for an exception that was never thrown, so its block,
                // including the closing "***" separator, is skipped.
                if (!string.IsNullOrEmpty(current.StackTrace))
                {
                    diagnostics.AppendLine("---Stack Trace---");
                    diagnostics.AppendLine();
                    diagnostics.AppendLine(current.StackTrace);
                    diagnostics.AppendLine();
                    diagnostics.AppendLine("***");
                    diagnostics.AppendLine();
                }
            }

            string fullMessage = description.ToString();
            // When no descriptions were found, the direct inner exception's message is used
            // instead; with no inner exception the text stays empty.
            if (string.IsNullOrEmpty(fullMessage) && error.InnerException != null)
            {
                fullMessage = error.InnerException.Message;
            }

            uxFullMessage.Text = fullMessage;
            diagnosticText = diagnostics.ToString();
            // The link is kept in uxHelp.Tag for HandleErrorHelpItemClicked, and the menu item is
            // hidden when the link is empty, so that handler only runs with a link.
            uxHelp.Tag = helpLink;
            uxErrorHelpItem.Visible = !string.IsNullOrEmpty(helpLink);

            base
                .OnLoad(e);
        }


        /// <summary>
        /// Handler for Help Requested events.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // F1 always opens the same topic whatever the error; Handled is set before calling the
            // base, so HelpRequested subscribers see the request as already handled.
            DordaRio.ShowHelp(this, HelpNavigator.Topic, @"Welcome to Quick Fields Agent.htm");
            hevent.Handled = true;
            base.OnHelpRequested(hevent);
        }


        #region Handlers

        /// <summary>
        /// Handler for Click events of the help button; shows the help menu.
        /// </summary>
        
        private void HandleMoreClicked(object sender, EventArgs e)
        {
            // Drops the menu directly below the button, at x 0 and y equal to the button's height.
            uxHelpContextStrip.Show(uxHelp, 0, uxHelp.Height);
        }

        private void HandleOkClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void HandleViewSupportSite(object sender, EventArgs e)
        {
            string url = @"https://support.vendor.example/index.aspx";
            try
            {
                // Starting a URL opens it through the shell; any failure is reported in a message
                // box, not thrown.
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void HandleCopyTraceItem(object sender, EventArgs e)
        {
            try
            {
                // Clipboard.SetText throws on null or empty text, so an empty diagnostics string
                // ends in the message box.
                Clipboard.SetText(diagnosticText);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void HandleCopyErrorMessage(object sender, EventArgs e)
        {
            try
            {
                // Copies only the title message, not the full description or the diagnostics.
                Clipboard.SetText(uxTitleMessage.Text);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void HandleProductHelpClicked(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(onlineHelpURL);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        private void HandleErrorHelpItemClicked(object sender, EventArgs e)
        {
            try
            {
                // Tag holds the help link chosen in OnLoad.
                System.Diagnostics.Process.Start((string)uxHelp.Tag);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Event handlers for OK clicked.
        /// Relying on DialogResult property set at design time.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleOKClicked(object sender, EventArgs e)
        {
            //Close the dialog.
            if (!this.Modal)
            {
                // uxOK carries DialogResult.OK, so a modal dialog closes by itself; an explicit
                // Close is needed only when the form is shown modeless.
                Close();
            }

        }


        #endregion Handlers


        #endregion Methods


        #region Constructor &amp; Dispose

        /// <summary>
        /// Initialize a new instance of the Error Dialog.
        /// </summary>
        public ShortErrorDialog()
        {
            InitializeComponent();

            //Load dialog image
            using (Icon icon = new Icon(Resources.vs_error, 32, 32))
            {
                // ToBitmap returns a new Bitmap, so the Icon can be disposed as soon as the using
                // block ends.
                this.uxDialogIcon.Image = icon.ToBitmap();
            }
        }
        /// <summary>
        /// Release all resources used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Constructor &amp; Dispose    


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxOK;
        private TextBoxEx uxFullMessage;
        private System.Windows.Forms.Label label3;

       
        
        /// <summary>
        /// Starts empty and is filled only in OnLoad, so copying before load takes the empty-text
        /// path.
        /// </summary>
        private string diagnosticText = string.Empty;
        private System.Windows.Forms.Label uxTitleMessage;
        private System.Windows.Forms.PictureBox uxDialogIcon;
        private System.Windows.Forms.Button uxHelp;

        private System.Windows.Forms.ContextMenuStrip uxHelpContextStrip;
        private System.Windows.Forms.ToolStripMenuItem uxProductHelpItem;
        private System.Windows.Forms.ToolStripMenuItem uxErrorHelpItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem uxCopyErrorItem;
        private System.Windows.Forms.ToolStripMenuItem uxCopyTraceItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem uxSupportSiteItem;
        private Exception error;

        #region Windows Form Designer generated code

        /// <summary>
        /// Initialize control coponents.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShortErrorDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.uxTitleMessage = new System.Windows.Forms.Label();
            this.uxDialogIcon = new System.Windows.Forms.PictureBox();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxHelpContextStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxErrorHelpItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxProductHelpItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxCopyErrorItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCopyTraceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.uxSupportSiteItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxFullMessage = new Obnevio.QuickFields.Agent.UI.TextBoxEx();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            this.uxHelpContextStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.HandleOKClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxTitleMessage
            // 
            resources.ApplyResources(this.uxTitleMessage, "uxTitleMessage");
            this.uxTitleMessage.AutoEllipsis = true;
            this.uxTitleMessage.Name = "uxTitleMessage";
            // 
            // uxDialogIcon
            // 
            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleMoreClicked);
            // 
            // uxHelpContextStrip
            // 
            this.uxHelpContextStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxErrorHelpItem,
            this.uxProductHelpItem,
            this.toolStripSeparator1,
            this.uxCopyErrorItem,
            this.uxCopyTraceItem,
            this.toolStripSeparator2,
            this.uxSupportSiteItem});
            this.uxHelpContextStrip.Name = "uxHelpContextStrip";
            resources.ApplyResources(this.uxHelpContextStrip, "uxHelpContextStrip");
            // 
            // uxErrorHelpItem
            // 
            this.uxErrorHelpItem.Name = "uxErrorHelpItem";
            resources.ApplyResources(this.uxErrorHelpItem, "uxErrorHelpItem");
            this.uxErrorHelpItem.Click += new System.EventHandler(this.HandleErrorHelpItemClicked);
            // 
            // uxProductHelpItem
            // 
            this.uxProductHelpItem.Name = "uxProductHelpItem";
            resources.ApplyResources(this.uxProductHelpItem, "uxProductHelpItem");
            this.uxProductHelpItem.Click += new System.EventHandler(this.HandleProductHelpClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // uxCopyErrorItem
            // 
            this.uxCopyErrorItem.Name = "uxCopyErrorItem";
            resources.ApplyResources(this.uxCopyErrorItem, "uxCopyErrorItem");
            this.uxCopyErrorItem.Click += new System.EventHandler(this.HandleCopyErrorMessage);
            // 
            // uxCopyTraceItem
            // 
            this.uxCopyTraceItem.Name = "uxCopyTraceItem";
            resources.ApplyResources(this.uxCopyTraceItem, "uxCopyTraceItem");
            this.uxCopyTraceItem.Click += new System.EventHandler(this.HandleCopyTraceItem);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // uxSupportSiteItem
            // 
            this.uxSupportSiteItem.Name = "uxSupportSiteItem";
            resources.ApplyResources(this.uxSupportSiteItem, "uxSupportSiteItem");
            this.uxSupportSiteItem.Click += new System.EventHandler(this.HandleViewSupportSite);
            // 
            // uxFullMessage
            // 
            resources.ApplyResources(this.uxFullMessage, "uxFullMessage");
            this.uxFullMessage.Name = "uxFullMessage";
            this.uxFullMessage.ReadOnly = true;
            // 
            // ShortErrorDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxOK;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxFullMessage);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxTitleMessage);
            this.Controls.Add(this.uxDialogIcon);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShortErrorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
            this.uxHelpContextStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
      }

    #region TextBoxEx

    /// <summary>
    /// Represents a Text Box control with property DoubleBuffered set to true to avoid flickering.
    /// </summary>
    public class TextBoxEx : TextBox
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TextBoxEx()
        {
            // DoubleBuffered is protected on Control, so a subclass is needed to switch it on for
            // a TextBox.
            this.DoubleBuffered = true;
        }
    }
    #endregion

    

}
