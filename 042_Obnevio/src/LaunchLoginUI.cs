/*
 * Defines the result types and a modal WinForms login dialog that offers up to three tabs:
 * repository sign-in with Windows or username and password, LFDS sign-in through one embedded
 * control, and cloud sign-in through another. The constructor removes the tabs its arguments do
 * not support. It starts cloud sign-in at once, while LFDS sign-in starts only when its tab is
 * first selected. When an embedded control reports a sign-in, the handler stores a converted copy
 * of the data and enables a short timer whose tick closes the dialog with OK. The OK button
 * instead fills RepoLoginData from the first tab. Callers read the outcome from the AcsLoginData,
 * LfdsLoginData and RepoLoginData properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Obnevio
{
    internal static class MyLogger
    {
        internal static void Log(string message)
        {
            // Do nothing
        }
    }
}

namespace Obnevio.Capture.Login
{
    /// <summary>
    /// Holds the result of a cloud sign-in, built by LoginForm.Convert from the cloud control's
    /// data.
    /// </summary>
    public class AcsLoginData
    {
        public string Repository { get; private set; }
        public string Server { get; private set; }
        public string SamlToken { get; private set; }
        public string Username { get; private set; }
        public string SessionKey { get; private set; }

        public AcsLoginData(string server, string repository, string samlToken, string sessionKey, string userName = null)
        {
            this.Server = server;
            this.Repository = repository;
            this.SamlToken = samlToken;
            this.SessionKey = sessionKey;
            // A null user name is stored as an empty string, so Username is never null.
            this.Username = userName == null ? string.Empty : userName;
        }
    }

    /// <summary>
    /// Holds the result of an LFDS sign-in. As in AcsLoginData, a null user name becomes an empty
    /// string.
    /// </summary>
    public class LfdsLoginData
    {
        public string Username { get; private set; }
        public string SamlToken { get; private set; }

        public LfdsLoginData(string samlToken, string userName = null)
        {
            this.SamlToken = samlToken;
            this.Username = userName == null ? string.Empty : userName;
        }
    }

    public class LoginForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Relative path under the local application data folder. RemoveWebViewCache deletes it
        /// before a web-based sign-in starts.
        /// </summary>
        private const string WEBVIEW_PROFILE_PATH = "Obnevio/LoginWinFormsUserControl/WebView2";

        /// <summary>
        /// Enabled by both sign-in handlers. Closing from its tick, rather than inside the handler,
        /// lets the embedded control's event finish before the form closes.
        /// </summary>
        private System.Windows.Forms.Timer closeDialogTimer;

        /// <summary>
        /// Ensures the LFDS handler is attached and sign-in started at most once, however often the
        /// tab is selected.
        /// </summary>
        private bool isLfdsInitialized = false;

        private readonly bool useLFDS;
        /// <summary>
        /// Set only when LFDS is supported. It comes from the server argument and can be null,
        /// which is passed as is to the LFDS control.
        /// </summary>
        private readonly string lfsHost;
        private readonly string lfsRepo;
        /// <summary>
        /// Passed to the LFDS control as isSecurePort.
        /// </summary>
        private readonly bool useTLS;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TabControl tabLogin;
        private System.Windows.Forms.TabPage tabPageRepoSignIn;
        private System.Windows.Forms.TabPage tabPageLFDS;
        private System.Windows.Forms.TabPage tabPageCloud;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.RadioButton rbLfUser;
        private System.Windows.Forms.RadioButton rbWindowsAuthentication;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private LoginWinFormsUserControl.LFLoginControl lfCloudLoginControl1;
        private LoginWinFormsUserControl.LfdsLoginControl lfdsLoginControl1;
        private System.Windows.Forms.Button btnValidate;
        private System.Windows.Forms.Label uxValidationFailed;
        private System.Windows.Forms.Label uxValidationSuccess;
        private System.Windows.Forms.Label uxValidationDetails;
        public AcsLoginData AcsLoginData { get; private set; }
        public LfdsLoginData LfdsLoginData { get; private set; }
        public RepoLoginData RepoLoginData { get; private set; }
        /// <summary>
        /// Supplied by the caller. It is invoked only from the Validate button with the credentials
        /// currently entered.
        /// </summary>
        public Func<RepoLoginData, bool> ValidateCallback { get; private set; }

        public LoginForm(string customerID = null,
                         bool supportLFDS = false,
                         string server = null,
                         string repository = null,
                         string username = null,
                         string password = null,
                         System.Security.SecureString securePassword = null,
                         string acsHost = null,
                         Func<RepoLoginData, bool> validateCallback = null,
                         bool showRequireLogin = false,
                         bool useTLS = false)
        {
            // Must run first, because every later step reads or changes controls it creates.
            InitializeComponent();
            closeDialogTimer = new System.Windows.Forms.Timer();
            closeDialogTimer.Interval = 500;
            closeDialogTimer.Tick += CloseDialogTimer_Tick;
            // The cloud handler is attached before BeginSigninAsync is called below.
            lfCloudLoginControl1.OnLogin += LfCloudLoginControl1_OnLogin;
            ValidateCallback = validateCallback;
            this.useTLS = useTLS;
            bool showLFDSTab = supportLFDS;
            // The cloud tab stays only when an ACS host is given. LFDS depends only on
            // supportLFDS.
            bool showCloudTab = !string.IsNullOrEmpty(acsHost);

            // The repository tab is kept only when both server and repository are non-empty.
            // Otherwise it is removed and none of its fields are set.
            if (!string.IsNullOrEmpty(server) && !string.IsNullOrEmpty(repository))
            {
                // No user name means Windows authentication with the credential inputs disabled. A
                // user name selects the other radio button and prefills both fields.
                if (string.IsNullOrEmpty(username))
                {
                    rbWindowsAuthentication.Checked = true;
                    lblUserName.Enabled = false;
                    lblPassword.Enabled = false;
                    txtUserName.Enabled = false;
                    txtPassword.Enabled = false;
                }
                else
                {
                    rbLfUser.Checked = true;
                    lblUserName.Enabled = true;
                    lblPassword.Enabled = true;
                    txtUserName.Enabled = true;
                    txtPassword.Enabled = true;
                    txtUserName.Text = username;
                    txtPassword.Text = GetPassword(password, securePassword);
                }
                // The Validate button is hidden when no callback was given, so btnValidate_Click
                // always runs with a callback in practice.
                btnValidate.Visible = (ValidateCallback != null);
                tabLogin.SelectedTab = tabPageRepoSignIn;
            }
            else
            {
                tabLogin.TabPages.Remove(tabPageRepoSignIn);
            }
            MyLogger.Log("Constructor LFDS control InitAsync");
            if (showCloudTab)
            {
                // The saved browser profile is cleared before cloud sign-in starts.
                RemoveWebViewCache();
                lfCloudLoginControl1.BeginSigninAsync(customerID: customerID, username: username, acsHost: acsHost);
            }
            else
            {
                tabLogin.TabPages.Remove(tabPageCloud);
            }

            this.useLFDS = showLFDSTab;
            if (!this.useLFDS)
            {
                tabLogin.TabPages.Remove(tabPageLFDS);
            }
            else
            {
                // The cache is cleared here too, but LFDS sign-in itself waits for
                // tabLogin_Selecting, which needs the host and repository stored below.
                RemoveWebViewCache();
                this.lfsHost = server;
                this.lfsRepo = repository;
            }
        }
        /// <summary>
        /// Attached in tabLogin_Selecting, not in the constructor, so it is live only after the
        /// LFDS tab has been opened.
        /// </summary>
        private void LfdsLoginControl1_OnSignin(object sender, LoginWinFormsUserControl.OnLfdsSigninEventArgs e)
        {
            MyLogger.Log("LfdsLoginControl1_OnSignin");
            this.LfdsLoginData = Convert(e.LfdsLoginData);
            closeDialogTimer.Enabled = true;
        }

        private void LfCloudLoginControl1_OnLogin(object sender, LoginWinFormsUserControl.OnLoginEventArgs e)
        {
            MyLogger.Log("LfCloudLoginControl1_OnLogin");
            this.AcsLoginData = Convert(e.AcsLoginData);
            closeDialogTimer.Enabled = true;
        }

        /// <summary>
        /// The timer is disabled before the form closes, so the tick runs once. If Hide throws
        /// first, the timer stays enabled and the close is tried again on the next tick.
        /// </summary>
        private void CloseDialogTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                MyLogger.Log("CloseDialogTimer_Tick");
                this.tabPageLFDS.Hide();
                this.tabPageCloud.Hide();
                closeDialogTimer.Enabled = false;
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            catch (Exception err)
            {
                MyLogger.Log("Tick: " + err.ToString());
            }
        }

        /// <summary>
        /// btnOK has DialogResult OK, so this runs and then the form closes. The first two branches
        /// apply only after an embedded sign-in already stored data, and they refresh it from the
        /// control. Otherwise repository credentials are built.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.AcsLoginData != null && lfCloudLoginControl1.AcsLoginData != null)
            {
                this.AcsLoginData = Convert(lfCloudLoginControl1.AcsLoginData);
            }
            else if (this.LfdsLoginData != null && lfdsLoginControl1.LfdsLoginData != null)
            {
                this.LfdsLoginData = Convert(lfdsLoginControl1.LfdsLoginData);
            }
            else if (rbWindowsAuthentication.Checked || String.IsNullOrEmpty(txtUserName.Text))
            {
                this.RepoLoginData = new RepoLoginData(String.Empty, null);
            }
            else
            {
                this.RepoLoginData = new RepoLoginData(txtUserName.Text, Util.ConvertStringToSecureString(txtPassword.Text));
            }
        }

        private AcsLoginData Convert(LoginWinFormsUserControl.AcsLoginData acsLoginData)
        {
            return new AcsLoginData(acsLoginData.ServiceEndpoints.AcsEndpoint.AbsoluteUri, acsLoginData.ServiceEndpoints.LfsEndpoints.FirstOrDefault().Uri.Host, acsLoginData.SamlToken, acsLoginData.SessionKey, acsLoginData.Username);
        }

        private LfdsLoginData Convert(LoginWinFormsUserControl.LfdsLoginData lfdsLoginData)
        {
            return new LfdsLoginData(lfdsLoginData.SamlToken, lfdsLoginData.Username);
        }

        /// <summary>
        /// All result labels are reset first. A true result shows success, false shows nothing, and
        /// an exception shows the failure label with its message.
        /// </summary>
        private void btnValidate_Click(object sender, EventArgs e)
        {
            uxValidationSuccess.Visible = uxValidationFailed.Visible = uxValidationDetails.Visible = false;
            uxValidationDetails.Text = string.Empty;
            try
            {
                // The credentials follow the same rule as btnOK_Click: Windows authentication
                // sends an empty user name and a null password, ignoring the text boxes.
                if (ValidateCallback != null && ValidateCallback(new RepoLoginData(rbWindowsAuthentication.Checked ? string.Empty : txtUserName.Text, rbWindowsAuthentication.Checked ? null : Util.ConvertStringToSecureString(txtPassword.Text))))
                {
                    uxValidationSuccess.Visible = true;
                }
            }
            catch (Exception exp)
            {
                uxValidationFailed.Visible = true;
                uxValidationDetails.Visible = true;
                uxValidationDetails.Text = exp.Message;
            }
        }

        /// <summary>
        /// Disables the credential inputs without reading Checked. The rbLfUser handler re-enables
        /// them.
        /// </summary>
        private void rbWindowsAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            lblUserName.Enabled = false;
            lblPassword.Enabled = false;
            txtUserName.Enabled = false;
            txtPassword.Enabled = false;
        }

        private void rbLfUser_CheckedChanged(object sender, EventArgs e)
        {
            lblUserName.Enabled = true;
            lblPassword.Enabled = true;
            txtUserName.Enabled = true;
            txtPassword.Enabled = true;
        }

        /// <summary>
        /// The SecureString wins when both are given. If both are null, null is returned and
        /// becomes the password box text.
        /// </summary>
        private string GetPassword(string password, System.Security.SecureString securePassword)
        {
            if (securePassword != null)
            {
                return Util.ConvertSecureStringToString(securePassword);
            }
            else
            {
                return password;
            }
        }

        /// <summary>
        /// Hides the web tabs and disposes the embedded controls before the base closing logic
        /// runs. An exception in this block is discarded, and if it happens before base.OnClosing,
        /// that call is skipped.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                MyLogger.Log("Method: OnClosing");
                this.tabPageLFDS.Hide();
                this.tabPageCloud.Hide();
                DisposeControls();
                base.OnClosing(e);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Uses two separate try blocks, so a failure disposing the cloud control does not stop
        /// LFDS cleanup. Each child of the LFDS control is disposed before the control and then its
        /// tab page.
        /// </summary>
        private void DisposeControls()
        {
            MyLogger.Log("Method: DisposeControls");
            try
            {
                if (lfCloudLoginControl1 != null)
                {
                    lfCloudLoginControl1.Dispose();
                }
            }
            catch { }
            try
            {
                MyLogger.Log("Dispose LFDS");
                if (lfdsLoginControl1 != null)
                {
                    foreach (Control childControl in lfdsLoginControl1.Controls)
                    {
                        MyLogger.Log("Control: " + childControl.GetType().Name);
                        childControl.Dispose();
                        MyLogger.Log("Disposed Control: " + childControl.GetType().Name);
                    }
                    lfdsLoginControl1.Dispose();
                }
                MyLogger.Log("Dispose LFDS tab");
                if (tabPageLFDS != null)
                {
                    tabPageLFDS.Dispose();
                }
                MyLogger.Log("Done disposing LFDS tab");
            }
            catch (Exception exception)
            {
                MyLogger.Log(exception.ToString());
            }
        }

        /// <summary>
        /// The flag is set before sign-in starts, so selecting the tab again cannot attach a second
        /// handler or start a second sign-in.
        /// </summary>
        private void tabLogin_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Run background initialization on the UI Thread for the next tab
            if (!isLfdsInitialized && e.TabPage == this.tabPageLFDS && e.Action == TabControlAction.Selecting)
            {
                isLfdsInitialized = true;
                lfdsLoginControl1.OnSignin += LfdsLoginControl1_OnSignin;
                // The running application's domain friendly name is passed to the LFDS control
                // along with the stored host, repository and TLS choice.
                lfdsLoginControl1.BeginSigninAsync(lfsHost, lfsRepo, System.AppDomain.CurrentDomain.FriendlyName, isSecurePort: this.useTLS);
            }
        }

        /// <summary>
        /// Deletes the profile folder and everything in it. A missing folder is skipped, and any
        /// failure, such as files in use, is logged and ignored.
        /// </summary>
        private void RemoveWebViewCache()
        {
            try
            {
                string webViewCachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), WEBVIEW_PROFILE_PATH);
                if (Directory.Exists(webViewCachePath))
                {
                    Directory.Delete(webViewCachePath, true);
                }
            }
            catch (Exception exception)
            {
                MyLogger.Log(exception.ToString());
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when called from Dispose(), not from a
            // finalizer, and only if it exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.tabLogin = new System.Windows.Forms.TabControl();
            this.tabPageRepoSignIn = new System.Windows.Forms.TabPage();
            this.uxValidationDetails = new System.Windows.Forms.Label();
            this.uxValidationFailed = new System.Windows.Forms.Label();
            this.uxValidationSuccess = new System.Windows.Forms.Label();
            this.btnValidate = new System.Windows.Forms.Button();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.rbWindowsAuthentication = new System.Windows.Forms.RadioButton();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.rbLfUser = new System.Windows.Forms.RadioButton();
            this.lblUserName = new System.Windows.Forms.Label();
            this.tabPageLFDS = new System.Windows.Forms.TabPage();
            this.lfdsLoginControl1 = new LoginWinFormsUserControl.LfdsLoginControl();
            this.tabPageCloud = new System.Windows.Forms.TabPage();
            this.lfCloudLoginControl1 = new LoginWinFormsUserControl.LFLoginControl();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabLogin.SuspendLayout();
            this.tabPageRepoSignIn.SuspendLayout();
            this.tabPageLFDS.SuspendLayout();
            this.tabPageCloud.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabLogin
            // 
            resources.ApplyResources(this.tabLogin, "tabLogin");
            this.tabLogin.Controls.Add(this.tabPageRepoSignIn);
            this.tabLogin.Controls.Add(this.tabPageLFDS);
            this.tabLogin.Controls.Add(this.tabPageCloud);
            this.tabLogin.Name = "tabLogin";
            this.tabLogin.SelectedIndex = 0;
            this.tabLogin.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabLogin_Selecting);
            // 
            // tabPageRepoSignIn
            // 
            this.tabPageRepoSignIn.Controls.Add(this.uxValidationDetails);
            this.tabPageRepoSignIn.Controls.Add(this.uxValidationFailed);
            this.tabPageRepoSignIn.Controls.Add(this.uxValidationSuccess);
            this.tabPageRepoSignIn.Controls.Add(this.btnValidate);
            this.tabPageRepoSignIn.Controls.Add(this.txtPassword);
            this.tabPageRepoSignIn.Controls.Add(this.lblPassword);
            this.tabPageRepoSignIn.Controls.Add(this.rbWindowsAuthentication);
            this.tabPageRepoSignIn.Controls.Add(this.txtUserName);
            this.tabPageRepoSignIn.Controls.Add(this.rbLfUser);
            this.tabPageRepoSignIn.Controls.Add(this.lblUserName);
            resources.ApplyResources(this.tabPageRepoSignIn, "tabPageRepoSignIn");
            this.tabPageRepoSignIn.Name = "tabPageRepoSignIn";
            this.tabPageRepoSignIn.UseVisualStyleBackColor = true;
            // 
            // uxValidationDetails
            // 
            resources.ApplyResources(this.uxValidationDetails, "uxValidationDetails");
            this.uxValidationDetails.AutoEllipsis = true;
            this.uxValidationDetails.ForeColor = System.Drawing.SystemColors.InfoText;
            this.uxValidationDetails.Name = "uxValidationDetails";
            // 
            // uxValidationFailed
            // 
            resources.ApplyResources(this.uxValidationFailed, "uxValidationFailed");
            this.uxValidationFailed.BackColor = System.Drawing.Color.Transparent;
            this.uxValidationFailed.Name = "uxValidationFailed";
            // 
            // uxValidationSuccess
            // 
            this.uxValidationSuccess.AutoEllipsis = true;
            resources.ApplyResources(this.uxValidationSuccess, "uxValidationSuccess");
            this.uxValidationSuccess.ForeColor = System.Drawing.SystemColors.InfoText;
            this.uxValidationSuccess.Name = "uxValidationSuccess";
            // 
            // btnValidate
            // 
            resources.ApplyResources(this.btnValidate, "btnValidate");
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // rbWindowsAuthentication
            // 
            resources.ApplyResources(this.rbWindowsAuthentication, "rbWindowsAuthentication");
            this.rbWindowsAuthentication.Checked = true;
            this.rbWindowsAuthentication.Name = "rbWindowsAuthentication";
            this.rbWindowsAuthentication.TabStop = true;
            this.rbWindowsAuthentication.UseVisualStyleBackColor = true;
            this.rbWindowsAuthentication.CheckedChanged += new System.EventHandler(this.rbWindowsAuthentication_CheckedChanged);
            // 
            // txtUserName
            // 
            resources.ApplyResources(this.txtUserName, "txtUserName");
            this.txtUserName.Name = "txtUserName";
            // 
            // rbLfUser
            // 
            resources.ApplyResources(this.rbLfUser, "rbLfUser");
            this.rbLfUser.Name = "rbLfUser";
            this.rbLfUser.UseVisualStyleBackColor = true;
            this.rbLfUser.CheckedChanged += new System.EventHandler(this.rbLfUser_CheckedChanged);
            // 
            // lblUserName
            // 
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            // 
            // tabPageLFDS
            // 
            this.tabPageLFDS.Controls.Add(this.lfdsLoginControl1);
            resources.ApplyResources(this.tabPageLFDS, "tabPageLFDS");
            this.tabPageLFDS.Name = "tabPageLFDS";
            this.tabPageLFDS.UseVisualStyleBackColor = true;
            // 
            // lfdsLoginControl1
            // 
            resources.ApplyResources(this.lfdsLoginControl1, "lfdsLoginControl1");
            this.lfdsLoginControl1.Name = "lfdsLoginControl1";
            // 
            // tabPageCloud
            // 
            this.tabPageCloud.Controls.Add(this.lfCloudLoginControl1);
            resources.ApplyResources(this.tabPageCloud, "tabPageCloud");
            this.tabPageCloud.Name = "tabPageCloud";
            this.tabPageCloud.UseVisualStyleBackColor = true;
            // 
            // lfCloudLoginControl1
            // 
            resources.ApplyResources(this.lfCloudLoginControl1, "lfCloudLoginControl1");
            this.lfCloudLoginControl1.Name = "lfCloudLoginControl1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // LoginForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabLogin);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tabLogin.ResumeLayout(false);
            this.tabPageRepoSignIn.ResumeLayout(false);
            this.tabPageRepoSignIn.PerformLayout();
            this.tabPageLFDS.ResumeLayout(false);
            this.tabPageCloud.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// Holds repository credentials. Windows authentication is given as an empty user name and a
    /// null password.
    /// </summary>
    public class RepoLoginData
    {
        public string Username { get; private set; }

        public System.Security.SecureString Password { get; private set; }

        public RepoLoginData(string username, System.Security.SecureString password)
        {
            this.Username = username;
            this.Password = password;
        }
    }
}
