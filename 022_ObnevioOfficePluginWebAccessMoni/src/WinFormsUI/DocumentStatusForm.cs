/*
 * Shows the locally checked-out documents in a docked user control, or a centered read-only
 * message when there are none. The constructor takes the logger and the app, builds the controls,
 * and sets the localized title and message. It then renders the app's current list through
 * HandleLocalDocumentsStateChange, which the owner also calls on each later change.
 */
using Obnevio.OfficePlugin.WebAccess.Monitor.Properties;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.WebAccess.Monitor.WinFormsUI
{
    public class DocumentStatusForm : FormBase
    {
        public DocumentStatusForm(IApp app)
        {
            _logger = app.Logger ?? throw new System.ArgumentNullException("Logger");
            this.InitializeComponent();
            localDocumentsStateUserControl1.App = app;
            // Assigned after InitializeComponent, because that method sets a fixed title that this
            // one replaces.
            this.Text = NoTranslateResources.Obnevio_Office_Integration + " - " + Resources.LocalDocuments;
            textBoxMessage.Text = Resources.ThereAreNoCheckedOutDocuments;
            HandleLocalDocumentsStateChange(app.LocalObnevioDocumentsState);
        }

        /// <summary>
        /// Null and an empty list both show the message. In every case the list is still passed to
        /// the control, so the control receives the latest value even while it is hidden.
        /// </summary>
        public void HandleLocalDocumentsStateChange(System.Collections.Generic.IList<LocalObnevioDocumentState> localObnevioDocumentsState)
        {
            if (localObnevioDocumentsState != null && localObnevioDocumentsState.Count > 0)
            {
                textBoxMessage.Visible = false;
                this.AccessibleName = Text;
                this.localDocumentsStateUserControl1.Visible = !textBoxMessage.Visible;
                this.localDocumentsStateUserControl1.LocalObnevioDocumentsState = localObnevioDocumentsState;
            }
            else
            {
                textBoxMessage.Visible = true;
                // The message is added to the accessible name here because the list control is
                // hidden.
                this.AccessibleName = NoTranslateResources.Obnevio_Office_Integration + " " + textBoxMessage.Text;
                localDocumentsStateUserControl1.Visible = !textBoxMessage.Visible;
                localDocumentsStateUserControl1.LocalObnevioDocumentsState = localObnevioDocumentsState;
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

        private readonly ILogger _logger;
        private IContainer components;
        private LocalDocumentsStateUserControl localDocumentsStateUserControl1;
        private TextBox textBoxMessage;

        private void InitializeComponent()
        {
            this.localDocumentsStateUserControl1 = new LocalDocumentsStateUserControl();
            this.textBoxMessage = new TextBox();
            this.SuspendLayout();
            // 
            // localDocumentsStateUserControl1
            // 
            this.localDocumentsStateUserControl1.App = null;
            this.localDocumentsStateUserControl1.Dock = DockStyle.Fill;
            this.localDocumentsStateUserControl1.LocalObnevioDocumentsState = null;
            this.localDocumentsStateUserControl1.Location = new System.Drawing.Point(0, 0);
            this.localDocumentsStateUserControl1.Name = "localDocumentsStateUserControl1";
            this.localDocumentsStateUserControl1.Size = new System.Drawing.Size(755, 397);
            this.localDocumentsStateUserControl1.TabIndex = 0;
            // 
            // textBoxMessage
            // 
            this.textBoxMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBoxMessage.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxMessage.BorderStyle = BorderStyle.None;
            this.textBoxMessage.Location = new System.Drawing.Point(0, 113);
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.Size = new System.Drawing.Size(755, 15);
            this.textBoxMessage.TabIndex = 2;
            this.textBoxMessage.TabStop = false;
            this.textBoxMessage.TextAlign = HorizontalAlignment.Center;
            // 
            // DocumentStatusForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(755, 397);
            this.Controls.Add(this.textBoxMessage);
            this.Controls.Add(this.localDocumentsStateUserControl1);
            this.Name = "DocumentStatusForm";
            this.Text = "Local Documents";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
