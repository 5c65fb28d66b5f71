/*
 * Collects a reference name and a session file path for importing a session, and shows the
 * session's name and description read-only. Leaving the name or path box raises
 * ValidateReferenceName or ValidateUNCPath; a subscriber reports problems through
 * ReferenceNameError and UNCPathError. Those setters store the exception, show or hide a red link
 * beside the field and enable OK only while neither link shows. Clicking a link opens a menu with
 * the message, and clicking that opens a ShortErrorDialog with the exception. When the dialog
 * appears with an empty path, a timer clicks Browse.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Agent.UI
{
	public class ImportSessionDialog : System.Windows.Forms.Form
	{
		#region Controls
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.TextBox uxName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox uxUNCSessionPath;
        private System.Windows.Forms.Button uxBrowse;
        private System.Windows.Forms.PictureBox uxDialogIcon;
        private System.Windows.Forms.Label uxTitleLabel;
        private System.Windows.Forms.LinkLabel uxReferenceNameError;
		private LinkLabel uxPathError;
        private TextBox uxReferenceName;
		private Label label2;
		private ContextMenuStrip uxPathErrorStrip;
		private ContextMenuStrip uxNameErrorStrip;
		private Timer uxPopupTimer;
		private TextBox uxDescription;
		private Label label3;
       #endregion

		#region Private Data
		/// <summary>
		/// Slot numbers into validationErrors; OnValidationErrorChanged uses them to pick which
		/// error link to update.
		/// </summary>
		const int ReferenceNameErrorIndex = 0;
		const int UNCPathErrorIndex = 1;

		private string sessionId = string.Empty;
		/// <summary>
		/// One slot per field; null means the field has no current error.
		/// </summary>
		private Exception[] validationErrors = new Exception[2];
		#endregion

		#region Constructors
		public ImportSessionDialog()
		{
			InitializeComponent();
			this.SetStyle( ControlStyles.ContainerControl, true);

			//create icon for the type of object this dialog is managing settings for
			using(Icon sessionTypeIcon = new Icon(Resources.SessionReference, 32, 32))
			{
				this.uxDialogIcon.Image = sessionTypeIcon.ToBitmap();
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised when the reference name box loses focus; a subscriber reports the outcome through
		/// ReferenceNameError.
		/// </summary>
		public event EventHandler ValidateReferenceName;
		public event EventHandler ValidateUNCPath;
		/// <summary>
		/// Raised by the Browse button, and by the popup timer when the dialog opens with no path.
		/// </summary>
		public event EventHandler BrowseForSession;
		#endregion

		#region Public Properties
		public string ReferenceName
		{
			set
			{
				this.uxReferenceName.Text = value;
			}
			get
			{
				return this.uxReferenceName.Text;
			}
		}

		public string UNCPath
		{
			get{ return uxUNCSessionPath.Text; }
			set{ uxUNCSessionPath.Text = value; }
		}

		public string SessionID
		{
			set
			{
				sessionId = value;
			}
			get
			{
				return sessionId;
			}
		}

		public string SessionName
		{
			set
			{
				uxName.Text = value;
			}
			get
			{
				return this.uxName.Text;
			}
		}
		
		public string SessionDescription
		{
			set
			{
				uxDescription.Text = value;
			}
			get
			{
				return this.uxDescription.Text;
			}
		}

		public Exception ReferenceNameError
		{
			get
			{
				return validationErrors[ ReferenceNameErrorIndex ];
			}
			set
			{
				// Reference comparison: assigning the same exception object again, or null when
				// already null, changes nothing on screen.
				if ( this.validationErrors[ ReferenceNameErrorIndex ] != value )
				{
					this.validationErrors[ ReferenceNameErrorIndex ] = value;
					OnValidationErrorChanged( ReferenceNameErrorIndex );
				}
			}
		}

		public Exception UNCPathError
		{
			get
			{
				return this.validationErrors[ UNCPathErrorIndex ];
			}
			set
			{
				if ( this.validationErrors[ UNCPathErrorIndex ] != value )
				{
					this.validationErrors[ UNCPathErrorIndex ] = value;
					OnValidationErrorChanged( UNCPathErrorIndex );
				}
			}
		}

		/// <summary>
		/// True only when both slots are null.
		/// </summary>
		public bool NoValidationErrors
		{
			get
			{
				foreach ( Exception error in this.validationErrors )
				{
					if ( error != null )
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool IsValid
		{
			get
			{
				// Needs both a non-empty reference name and no stored errors; an empty name alone
				// makes this false.
				return !string.IsNullOrEmpty( uxReferenceName.Text ) && this.NoValidationErrors;
			}
		}
		#endregion

		#region Internal Methods
		internal void SetSessionReference( Server.SessionReference reference )
		{
			// A null reference clears the descriptive fields but leaves the path box as it was.
			if ( reference != null )
			{
				uxReferenceName.Text = reference.name;
				uxName.Text = reference.sessionName;
				sessionId = reference.sessionId;
				uxDescription.Text = reference.sessionDescription;
				uxUNCSessionPath.Text = reference.sessionFilePath;
				uxReferenceName.Enabled = true;

			}
			else
			{
				uxReferenceName.Text = string.Empty;
				uxName.Text = string.Empty;
				sessionId = string.Empty;
				uxDescription.Text = string.Empty;
			}

			// Recomputed here because loading a reference changes the name without going through
			// the Leave handler.
			this.uxOK.Enabled = this.IsValid;
		}

		/// <summary>
		/// Turns the import dialog into a properties view: the name and path cannot be edited or
		/// browsed, and the Cancel button becomes the only way out, labelled Close.
		/// </summary>
		internal void SetToReadOnly()
		{
			uxReferenceName.ReadOnly = true;
			uxUNCSessionPath.ReadOnly = true;

			this.uxCancel.Text = Resources.Close;
			this.uxOK.Visible = false;
			this.uxBrowse.Visible = false;
			this.Text = Resources.Title_Properties;
			this.uxTitleLabel.Text = Resources.Title_SessionPropertiesLabel;

			//don't allow the user to hot-tab into this form
			this.uxReferenceName.TabStop = false;
			this.uxUNCSessionPath.TabStop = false;
		}
		#endregion

		#region Protected Methods
		protected override void OnVisibleChanged( EventArgs e )
		{
			// When the dialog is shown with no path yet, the popup timer raises BrowseForSession
			// once the dialog has appeared.
			if ( this.IsHandleCreated && this.Visible && string.IsNullOrEmpty( uxUNCSessionPath.Text ) )
			{
				this.uxPopupTimer.Enabled = true;
			}
			base.OnVisibleChanged( e );
		}

		protected override void OnHelpRequested( HelpEventArgs hevent )
		{
			ShowHelp();
			hevent.Handled = true;
			base.OnHelpRequested( hevent );
		}
		#endregion

		#region Private Methods

		private void ShowHelp()
		{
			DordaRio.ShowHelp( this, HelpNavigator.Topic, "Session Files.htm" );
		}

		private void OnValidationErrorChanged( int errorIndex )
		{
			bool hasError = validationErrors[ errorIndex ] != null;

			if ( errorIndex == ReferenceNameErrorIndex )
			{
				this.uxReferenceNameError.Visible = hasError;
			}
			else if ( errorIndex == UNCPathErrorIndex )
			{
				uxPathError.Visible = hasError;
				// Any change to the path error, whether set or cleared, empties the shown name and
				// description.
				ClearSetSession();
			}

			// Driven by the visibility of both links rather than by IsValid, so an empty reference
			// name does not disable OK here.
			uxOK.Enabled = !uxPathError.Visible && !uxReferenceNameError.Visible;
		}

		/// <summary>
		/// Clears out the descriptive session properties.
		/// </summary>
		private void ClearSetSession()
		{
			uxName.Text = string.Empty;
			uxDescription.Text = string.Empty;
		}
		#endregion

		#region Events
		private void HandleLeaveUNCPath(object sender, EventArgs e)
		{
			OnValidateUNCPath( );
		}

		private void OnValidateUNCPath()
		{
			if ( this.ValidateUNCPath != null )
			{
				this.ValidateUNCPath( this, EventArgs.Empty );
			}
		}

		private void HandleBrowseClicked(object sender, EventArgs e)
		{			
			if ( this.BrowseForSession != null )
			{
				this.BrowseForSession( this, EventArgs.Empty );
			}
		}

		private void HandleHelpClicked(object sender, EventArgs e)
		{
			ShowHelp();
		}

		private void HandleValidateReferenceName(object sender, EventArgs e)
		{
			OnValidateReferenceName();
		}

		private void OnValidateReferenceName()
		{
			if ( this.ValidateReferenceName != null )
			{
				this.ValidateReferenceName( this, EventArgs.Empty );
			}
		}

		private void HandlePathErrorClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			// The single menu item is created on the first click and reused; its text and Tag are
			// refreshed on every click.
			if ( this.uxPathErrorStrip.Items.Count == 0 )
			{
				ToolStripItem errorItem = new ToolStripMenuItem();
				errorItem.Click += new EventHandler( this.HandleErrorMessageClicked );
				this.uxPathErrorStrip.Items.Add( errorItem );
			}

			Exception error = this.validationErrors[UNCPathErrorIndex];
			if ( error != null )
			{
				// The menu text is the exception message, a line break, then the ClickForDetails
				// resource text.
				StringBuilder message = new StringBuilder( this.validationErrors[UNCPathErrorIndex].Message );
				message.AppendLine();
				message.Append( Resources.ClickForDetails );
				this.uxPathErrorStrip.Items[0].Text = message.ToString();
				// The Tag carries the exception to HandleErrorMessageClicked, which serves the
				// menus of both links.
				this.uxPathErrorStrip.Items[0].Tag = error;
				// Opened just below the link label.
				this.uxPathErrorStrip.Show( this.uxPathError, 0, this.uxPathError.Height );
			}
		}

		private void HandleErrorMessageClicked( object sender, EventArgs e )
		{
			using( ShortErrorDialog errorDialog = new ShortErrorDialog() )
			{
				errorDialog.RightToLeftLayout = true;
				errorDialog.RightToLeft = this.RightToLeft;
				// sender is the menu item whose Tag one of the link handlers filled with the
				// exception.
				errorDialog.Error = (Exception)( (ToolStripMenuItem)sender ).Tag;
				errorDialog.ShowDialog( this );
			}
		}
		
		private void HandleNameErrorStripClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			if ( this.uxNameErrorStrip.Items.Count == 0 )
			{
				ToolStripItem errorItem = new ToolStripMenuItem();
				errorItem.Click += new EventHandler( this.HandleErrorMessageClicked );
				this.uxNameErrorStrip.Items.Add( errorItem );
			}

			Exception error = this.validationErrors[ReferenceNameErrorIndex];
			if ( error != null )
			{
				StringBuilder message = new StringBuilder( this.validationErrors[ReferenceNameErrorIndex].Message );
				message.AppendLine();
				message.Append( Resources.ClickForDetails );
				this.uxNameErrorStrip.Items[0].Text = message.ToString();
				this.uxNameErrorStrip.Items[0].Tag = error;
				this.uxNameErrorStrip.Show( this.uxReferenceNameError, 0, this.uxReferenceNameError.Height );
			}
		}
		#endregion

		#region EventHandlers
		private void HandlePopupTimerTick( object sender, EventArgs e )
		{
			// Disabled first so the timer fires once per showing; PerformClick runs
			// HandleBrowseClicked, which raises BrowseForSession. No interval is set, so the
			// WinForms Timer default of 100 ms applies.
			this.uxPopupTimer.Enabled = false;
			this.uxBrowse.PerformClick();
		}
		#endregion

		#region Disposing
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			// The bitmap made in the constructor belongs to this dialog, so it is released here
			// whatever the value of disposing.
			if(uxDialogIcon.Image != null)
			{
				uxDialogIcon.Image.Dispose();
				uxDialogIcon.Image = null;
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer Code
		/// <summary>
		/// Creates the controls, with the two error menus and the popup timer registered in
		/// components so Dispose releases them, and wires the Leave, Click, LinkClicked and Tick
		/// handlers used above.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportSessionDialog));
            this.uxName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.uxUNCSessionPath = new System.Windows.Forms.TextBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.uxDialogIcon = new System.Windows.Forms.PictureBox();
            this.uxTitleLabel = new System.Windows.Forms.Label();
            this.uxReferenceNameError = new System.Windows.Forms.LinkLabel();
            this.uxReferenceName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.uxPathErrorStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxNameErrorStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxPopupTimer = new System.Windows.Forms.Timer(this.components);
            this.uxPathError = new System.Windows.Forms.LinkLabel();
            this.uxDescription = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.ReadOnly = true;
            this.uxName.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxUNCSessionPath
            // 
            resources.ApplyResources(this.uxUNCSessionPath, "uxUNCSessionPath");
            this.uxUNCSessionPath.Name = "uxUNCSessionPath";
            this.uxUNCSessionPath.Leave += new System.EventHandler(this.HandleLeaveUNCPath);
            // 
            // uxBrowse
            // 
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.HandleBrowseClicked);
            // 
            // uxDialogIcon
            // 
            resources.ApplyResources(this.uxDialogIcon, "uxDialogIcon");
            this.uxDialogIcon.Name = "uxDialogIcon";
            this.uxDialogIcon.TabStop = false;
            // 
            // uxTitleLabel
            // 
            resources.ApplyResources(this.uxTitleLabel, "uxTitleLabel");
            this.uxTitleLabel.Name = "uxTitleLabel";
            // 
            // uxReferenceNameError
            // 
            resources.ApplyResources(this.uxReferenceNameError, "uxReferenceNameError");
            this.uxReferenceNameError.LinkColor = System.Drawing.Color.Red;
            this.uxReferenceNameError.Name = "uxReferenceNameError";
            this.uxReferenceNameError.TabStop = true;
            this.uxReferenceNameError.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleNameErrorStripClicked);
            // 
            // uxReferenceName
            // 
            resources.ApplyResources(this.uxReferenceName, "uxReferenceName");
            this.uxReferenceName.Name = "uxReferenceName";
            this.uxReferenceName.Leave += new System.EventHandler(this.HandleValidateReferenceName);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // uxPathErrorStrip
            // 
            this.uxPathErrorStrip.Name = "uxPathErrorStrip";
            resources.ApplyResources(this.uxPathErrorStrip, "uxPathErrorStrip");
            // 
            // uxNameErrorStrip
            // 
            this.uxNameErrorStrip.Name = "uxPathErrorStrip";
            resources.ApplyResources(this.uxNameErrorStrip, "uxNameErrorStrip");
            // 
            // uxPopupTimer
            // 
            this.uxPopupTimer.Tick += new System.EventHandler(this.HandlePopupTimerTick);
            // 
            // uxPathError
            // 
            resources.ApplyResources(this.uxPathError, "uxPathError");
            this.uxPathError.LinkColor = System.Drawing.Color.Red;
            this.uxPathError.Name = "uxPathError";
            this.uxPathError.TabStop = true;
            this.uxPathError.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandlePathErrorClicked);
            // 
            // uxDescription
            // 
            resources.ApplyResources(this.uxDescription, "uxDescription");
            this.uxDescription.Name = "uxDescription";
            this.uxDescription.ReadOnly = true;
            this.uxDescription.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // ImportSessionDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxDescription);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.uxTitleLabel);
            this.Controls.Add(this.uxName);
            this.Controls.Add(this.uxDialogIcon);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxReferenceName);
            this.Controls.Add(this.uxPathError);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxBrowse);
            this.Controls.Add(this.uxReferenceNameError);
            this.Controls.Add(this.uxUNCSessionPath);
            this.Controls.Add(this.label5);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportSessionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.uxDialogIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
