/*
 * Logs a connector into its repository using one of three modes: Windows, a typed user name and
 * password, or directory-server tokens. BeforeLogin can try a saved auto-login without showing the
 * dialog. Otherwise Load looks up the directory-server address and preselects a mode, and OK runs
 * LoginAsync. A successful login writes the chosen settings back to the repository adapter and
 * registers them.
 */
using Obnevio.LoginWinFormsUserControl;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Resource.Properties;
using Obnevio.WebAccess.ClientLib;
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

namespace Obnevio.OfficePlugin.UI
{
  public partial class LogInDialog : FormWithLocalizer
  {
    /// <summary>
    /// Created once per dialog and reused by every STS prompt and credential-cache call, then
    /// disposed in FormClosing.
    /// </summary>
    private readonly LfdsStsLoginDialog _lfdsStsLoginDialog;

    /// <summary>
    /// This property is only here to have an instance of the connector
    /// if BeforeLogin() is called and autologin succeeds.
    /// </summary>
    public Connector.LFSOWrapper.IOPConnector Connector { get; private set; }
    /// <summary>
    /// Null when the lookup failed or found no address, and Load then disables the directory-server
    /// option.
    /// </summary>
    public Uri LfdsURL { get; private set; }

    public LogInDialog(Connector.LFSOWrapper.IOPConnector connector)
    {
      Connector = connector;
      InitializeComponent();
      _lfdsStsLoginDialog = new LfdsStsLoginDialog(connector);
      SetRightToLeftLayout();
    }

    public bool BeforeLogin()
    {
      // Returns true only when auto-login is enabled and the saved credentials log in, and false
      // means the dialog should be shown. A failed server version check throws instead of
      // returning, and it runs before the auto-login flag is read.
      if (Connector == null) return false;

      if (!Obnevio.OfficePlugin.Connector.App.Instance.CheckServerVersion(Connector.RepositoryAdapter))
      {
        throw new Exception(string.Format(Resources.RES13596, Base.Utility.HelpUrl.GetAppVersion()));
      }

      if (!Connector.RepositoryAdapter.AutoLogin) return false;

      string defaultUserName;
      string defaultPassword; 
      if (Connector.RepositoryAdapter.UseWindows)
      {
        defaultUserName = defaultPassword = String.Empty;
      }
      else
      {
        defaultUserName = Connector.RepositoryAdapter.DefaultUserName;
        // The saved password is stored encrypted and is decrypted only for this login call.
        defaultPassword = SymmetricMethod.Decrypto(Connector.RepositoryAdapter.EncryptedPassword);
      }

      try
      {
        Connector?.Login(defaultUserName, defaultPassword);
        return true;
      }
      catch (Exception)
      {
        // A failed auto-login turns auto-login off, drops the saved password and registers the
        // change, so the next attempt goes through the dialog.
        Connector.RepositoryAdapter.AutoLogin = false;
        Connector.RepositoryAdapter.EncryptedPassword = "";
        Connector.RepositoryAdapter.Register(true);
        uxOK.Enabled = true;
        return false;
      }
    }

    protected override void LoadLocalizedStrings()
    {
      uxWindowsAuth.Text = Resources.RES12013;
      uxPasswordAuth.Text = Resources.RES12014;
      uxUserTitle.Text = Resources.RES12015;
      uxPasswordTitle.Text = Resources.RES12016;
      uxLfdsAuth.Text = Resources.Obnevio_Directory_Server;
      uxLfdsUrlTitle.Text = Resources.Directory_Server_URL;
      uxOK.Text = Resources.RES12008;
      uxCancel.Text = Resources.RES12009;
      uxRememberInfo.Text = Resources.RES12072;
      uxHelp.Text = Resources.RES12074;
      base.LoadLocalizedStrings();
    }

    private void radioButtonWindows_CheckedChanged(object sender, EventArgs e)
    {
      // Windows mode takes no typed credentials, so both fields are disabled and OK is allowed
      // with no further check. The directory-server option below does the same.
      uxUserNameValue.Enabled = false;
      uxPasswordValue.Enabled = false;
      uxOK.Enabled = true;
    }

    private void radioButtonPassword_CheckedChanged(object sender, EventArgs e)
    {
      uxUserNameValue.Enabled = true;
      uxPasswordValue.Enabled = true;
      // Password mode requires a user name that is not blank after trimming, and an empty password
      // is allowed.
      uxOK.Enabled = !string.IsNullOrEmpty(uxUserNameValue.Text.Trim());
    }

    private void uxLfdsAuth_CheckedChanged(object sender, EventArgs e)
    {
      uxUserNameValue.Enabled = false;
      uxPasswordValue.Enabled = false;
      uxOK.Enabled = true;
    }

    private void textBoxUserName_TextChanged(object sender, EventArgs e)
    {
      uxOK.Enabled = !string.IsNullOrEmpty(uxUserNameValue.Text.Trim());
    }

    private async void buttonOK_Click(object sender, EventArgs e)
    {
      await LoginAsync();
    }

    private void helpButton_Click(object sender, EventArgs e)
    {
      Base.Utility.HelpUrl.ShowHelp(108);
    }

    private async void LogInDialog_Load(object sender, EventArgs e)
    {
      // The form stays disabled while the address lookup is awaited, so OK cannot run before a
      // mode is chosen.
      Enabled = false;
      var lfdsEnabled = false;
      try
      {
        await RefreshLfdsURL();
        lfdsEnabled = LfdsURL != null;
        
        // Modes are tried in this order: Windows, then directory server (only if an address was
        // found and the repository asks for it), then password with the saved user name filled in.
        if (Connector.RepositoryAdapter.UseWindows)
        {
          uxWindowsAuth.Checked = true;
        }
        else if (lfdsEnabled && Connector.RepositoryAdapter.UseLFDS)
        {
          uxLfdsAuth.Checked = true;
        }
        else
        {
          uxPasswordAuth.Checked = true;
          uxUserNameValue.Text = Connector.RepositoryAdapter.DefaultUserName;
          uxOK.Enabled = !string.IsNullOrEmpty(uxUserNameValue.Text.Trim());
        }

        Text = $"{Resources.RES12052} - {Connector.RepositoryAdapter.DisplayName}";
      }
      finally
      {
        Enabled = true;
        // Runs even if preselection throws, so the form is not left disabled, and the
        // directory-server option stays off when there is no address.
        uxLfdsAuth.Enabled = lfdsEnabled;
      }
    }

    private async System.Threading.Tasks.Task RefreshLfdsURL()
    {
      // Does not throw: any lookup failure is logged as a warning and treated like a missing
      // address.
      try
      {
        var lfdsUri = await _lfdsStsLoginDialog.GetLfdsStsUriAsync();
        LfdsURL = lfdsUri;
        uxLfdsUrlValue.Text = lfdsUri?.AbsoluteUri;
      }
      catch (Exception ex)
      {
        Base.Utility.EventLogger.LogWarning(ex.ToString());
        LfdsURL = null;
        uxLfdsUrlValue.Text = null;
      }
    }

    private async System.Threading.Tasks.Task LoginAsync()
    {
      // Disabled for the whole attempt to block a second click, and the error path turns it back
      // on.
      uxOK.Enabled = false;
      // The user name is trimmed but the password is kept as typed.
      string userName = uxUserNameValue.Text == null ? "" : uxUserNameValue.Text.Trim();
      string password = uxPasswordValue.Text == null ? "" : uxPasswordValue.Text;
      bool winAuthentication = uxWindowsAuth.Checked;
      bool lfdsAuthentication = uxLfdsAuth.Checked;
      try
      {
        if (Connector != null)
        {
          if (winAuthentication)
          {
            password = userName = String.Empty;
            Connector.Login(userName, password);
          }
          else if (lfdsAuthentication)
          {
            if (!await LoginUsingLfdsAsync())
            {
              // The STS prompt was cancelled or no usable token was found, so the dialog closes
              // without an OK result.
              Close();
              return;
            }
          }
          else
          {
            Connector.Login(userName, password);
          }
        }
        if (uxRememberInfo.Checked)
        {
          Connector.RepositoryAdapter.AutoLogin = true;
        }
        else
        {
          Connector.RepositoryAdapter.AutoLogin = false;
        }
        // The adapter gets the mode, user name and encrypted password, then Register(true) is
        // called, and a directory-server login is recorded as not using Windows.
        Connector.RepositoryAdapter.EncryptedPassword = SymmetricMethod.Encrypto(password);
        Connector.RepositoryAdapter.UseWindows = winAuthentication;
        Connector.RepositoryAdapter.DefaultUserName = userName;
        Connector.RepositoryAdapter.Register(true);
        this.DialogResult = DialogResult.OK;
        Close();
      }
      catch (Exception ex)
      {
        var errorMessage = ex.Message;
        // A WebException gets a generic connection-failure message, and a message containing "LFDS
        // is enabled" gets its own warning and switches the dialog to password mode.
        if (ex is WebException)
        {
          errorMessage = Resources.Error_Fail_Connect_WebAccess;
        }
        if (ex.Message.Contains("LFDS is enabled"))
        {
          errorMessage = Resources.Warning_WebAccess_LFDS_Windows;
          uxPasswordAuth.Checked = true;
        }

        MessageBoxUtil.ShowError(errorMessage, Resources.ERROR_CAPTAIN);
        // Any failure turns auto-login off, drops the saved password and clears the password box.
        Connector.RepositoryAdapter.AutoLogin = false;
        Connector.RepositoryAdapter.EncryptedPassword = "";
        uxOK.Enabled = true;
        uxPasswordValue.Text = "";
      }
    }

    private async System.Threading.Tasks.Task<bool> LoginUsingLfdsAsync()
    {
      bool loginSucceeded = false;
      bool lfdsStsLoginDialogOpened = false;

      //we may have leftover credentials from a previous app session if the user selected "keep me logged in". So retrieve those.
      var cachedCredentials = await _lfdsStsLoginDialog.GetCachedCredentialsAsync();
      // Before the loop, a cache entry with no session token is deleted and the STS prompt is
      // shown, and cancelling the prompt ends the login with false.
      if (String.IsNullOrWhiteSpace(cachedCredentials?.SessionToken))
      {
        if (cachedCredentials != null)
        {
          // in this case, we found a cached credentials file but it does not contains a session token.
          // It should not have a token to renew then, so we will clear it
          Base.Utility.EventLogger.LogWarning("LogInDialog: cachedCredentials.SessionToken is empty. Clearing cached credentials.");
          await _lfdsStsLoginDialog.ClearCachedCredentialsAsync();
          cachedCredentials = null;
        }

        //no stored credentials available, so we open the login dialog.
        lfdsStsLoginDialogOpened = true;
        if (OpenLfdsStsLoginDialog() != DialogResult.OK)
          return false;
      }

      // Makes at most two login attempts. If the prompt has not been shown yet, the first failure
      // clears the cache, shows the prompt and retries once, and a failure after the prompt is
      // rethrown to LoginAsync.
      while (!loginSucceeded)
      {
        try
        {
          string samlStringToLogin;

          cachedCredentials = await _lfdsStsLoginDialog.GetCachedCredentialsAsync();
          // A cached session token is used first. Otherwise the SAML token captured by the prompt
          // is used, and if that is blank too the login ends with false.
          if (String.IsNullOrWhiteSpace(cachedCredentials?.SessionToken))
          {
            Base.Utility.EventLogger.LogWarning($"LogInDialog: Credentials SessionToken not found in cache.");

            //no stored credentials available, but lfdsSTS dialog was already opened, so use the credentials retrieved in it. 
            samlStringToLogin = this._lfdsStsLoginDialog.LfdsLoginData?.SamlToken;
            if (String.IsNullOrWhiteSpace(samlStringToLogin))
            {
              Base.Utility.EventLogger.LogWarning($"Invalid LfdsLoginData.LfdsLoginData.SamlToken");
              return false;
            }
          }
          else
          {
            samlStringToLogin = cachedCredentials.CreateSamlFromSessionToken();
          }

          Connector.Login(samlStringToLogin);
          loginSucceeded = true;
        }
        catch (Exception ex)
        {
          Base.Utility.EventLogger.LogWarning($"LfdsAuth login failed: {ex}");

          //clear the cached credentials, since we get this exception if it was invalid.
          await _lfdsStsLoginDialog.ClearCachedCredentialsAsync();

          if (!lfdsStsLoginDialogOpened)
          {
            lfdsStsLoginDialogOpened = true;
            if (OpenLfdsStsLoginDialog() == DialogResult.OK)
              continue;
            else
              return false;
          }
          else
          {
            throw;
          }
        }
      }

      return loginSucceeded;
    }

    private DialogResult OpenLfdsStsLoginDialog()
    {
      _lfdsStsLoginDialog.StartPosition = FormStartPosition.CenterParent;

      return _lfdsStsLoginDialog.ShowDialog(this);
    }


    private void LogInDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      this._lfdsStsLoginDialog?.Dispose();
    }
  }
}
