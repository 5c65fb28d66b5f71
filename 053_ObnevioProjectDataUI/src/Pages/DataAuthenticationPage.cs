/*
 * A wizard page that lets the user choose Windows or server authentication and, for server
 * authentication, enter a user name and password. Both radio buttons' CheckedChanged events call
 * UpdateUI, which enables the user name and password fields only when Windows authentication is
 * off. The User and Password setters fill the password box with a fixed mask and mark it
 * unchanged. They use the initializingPassword flag so that the box's TextChanged handler ignores
 * that write. The first real key press or edit then clears the mask and sets passwordWasChanged.
 */
using System.Windows.Forms;
using System.Drawing;
using Obnevio.UI.Wizard;
using Obnevio.UI;
namespace Obnevio.Project.Data.UI.Pages
{
  /// <summary>
  /// Page to enter authentication information.
  /// </summary>
  public class DataAuthenticationPage : WizardPage
  {
    /// <summary>
    /// True once the user has edited the password box after the mask was placed; while false, the
    /// box holds only the mask text.
    /// </summary>
    bool passwordWasChanged = false;
    /// <summary>
    /// Set only around programmatic writes of the mask, so OnPasswordChanged does not treat them as
    /// user edits and clear the box.
    /// </summary>
    bool initializingPassword = false;
    private System.ComponentModel.IContainer components = null;
    private Header uxHeader;
    private EvsaTroLabel uxRefreshLink;
    private RadioButton uxWindowsAuthentication;
    private RadioButton uxServerAuthentication;
    private SelneDorBox uxUserName;
    private SelneDorBox uxPassword;
    private Label uxUserNameLabel;
    private Label uxPasswordLabel;
    private FlowPanelWithLabels flowPanelWithLabels1;

    /// <summary>
    /// Constructs a DataAuthenticationPage
    /// </summary>
    public DataAuthenticationPage()
    {
      InitializeComponent();
      // Replaces the header image that InitializeComponent loaded from the resource file.
      uxHeader.Image = Resources.ConfigureDataSourceWizardSmall;
    }

    /// <summary>
    /// Whether or not to use Windows authentication.
    /// </summary>
    public bool WindowsAuthentication
    {
      get { return uxWindowsAuthentication.Checked;  }
      set { uxWindowsAuthentication.Checked = value; }
    }

    /// <summary>
    /// Whether or not the password has been changed by the user.
    /// </summary>
    public bool PasswordWasChanged
    {
      get { return passwordWasChanged;  }
      set { passwordWasChanged = value; }
    }
    
    /// <summary>
    /// The user name.  This is developer entry.
    /// </summary>
    public string User
    {
      get { return uxUserName.Text;  }
      set { uxUserName.Text = value;
            // A non-empty name checks the server authentication option; a null or empty name sets
            // it unchecked and leaves the password box as it is.
            uxServerAuthentication.Checked = !string.IsNullOrEmpty(uxUserName.Text);
            if (uxServerAuthentication.Checked)
            {
              initializingPassword = true;
              uxPassword.Text = "*********";
              passwordWasChanged = false;
              initializingPassword = false;
            }
          }
    }
    /// <summary>
    /// The password.  This is developer entry.
    /// </summary>
    public string Password
    {
      // While PasswordWasChanged is false, this returns the mask text rather than anything the
      // user typed.
      get { return uxPassword.Text;  }
      set { initializingPassword = true;
            uxPassword.Text = "*********";
            passwordWasChanged = false;
            initializingPassword = false;
          }
    }
    
    /// <summary>
    /// The image for the page.
    /// </summary>
    public override Image Image
    {
      get { return uxHeader.Image;  }
      set { uxHeader.Image = value; }
    }
    /// <summary>
    /// Update the user interface of the page.  This method is used internally.
    /// </summary>
    public virtual void UpdateUI()
    {
      uxUserName.Enabled = !WindowsAuthentication;
      uxUserNameLabel.Enabled = !WindowsAuthentication;
      uxPassword.Enabled = !WindowsAuthentication;
      uxPasswordLabel.Enabled = !WindowsAuthentication;
    }

    /// <summary>
    /// Raises the password changed event.  This method is used internally.
    /// </summary>
    protected virtual void OnPasswordChanged()
    {
      // Example: the box shows the mask and the user presses "a". KeyDown arrives first, clears
      // the box and sets the flag. The "a" is then inserted, and its TextChanged call finds the
      // flag already set, so the box ends up holding just "a".
      if (!passwordWasChanged && !initializingPassword)
      {
        uxPassword.Clear();
        passwordWasChanged = true;
      }
    }
    /// <summary>
    /// Raises the show event the first time the page is displayed.  This method is used internally.
    /// </summary>
    protected override void OnShownForFirstTime()
    {
      // Gives focus to the Windows authentication option before calling the base handler.
      uxWindowsAuthentication.Select();
      base.OnShownForFirstTime();
    }

    #region Private Methods
    private void HandleCheckChanged(object sender, System.EventArgs e)
    {
      UpdateUI();
    }

    private void HandlePasswordKeyDown(object sender, KeyEventArgs e)
    {
      OnPasswordChanged();
    }

    private void HandlePasswordTextChanged(object sender, System.EventArgs e)
    {
      OnPasswordChanged();
    }
    #endregion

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

    #region Component Designer generated code
    /// <summary>
    /// Windows authentication starts checked here, and the radio button and password box event
    /// handlers are attached.
    /// </summary>
    private void InitializeComponent()
    {
      Label label1;
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataAuthenticationPage));
      this.uxUserNameLabel = new Label();
      this.uxPasswordLabel = new Label();
      this.uxHeader = new Header();
      this.uxRefreshLink = new EvsaTroLabel();
      this.uxWindowsAuthentication = new RadioButton();
      this.uxServerAuthentication = new RadioButton();
      this.uxUserName = new SelneDorBox();
      this.uxPassword = new SelneDorBox();
      this.flowPanelWithLabels1 = new FlowPanelWithLabels();
      label1 = new Label();
      this.uxHeader.SuspendLayout();
      this.flowPanelWithLabels1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(label1, "label1");
      label1.Name = "label1";
      // 
      // uxUserNameLabel
      // 
      resources.ApplyResources(this.uxUserNameLabel, "uxUserNameLabel");
      this.uxUserNameLabel.Name = "uxUserNameLabel";
      // 
      // uxPasswordLabel
      // 
      resources.ApplyResources(this.uxPasswordLabel, "uxPasswordLabel");
      this.uxPasswordLabel.Name = "uxPasswordLabel";
      // 
      // uxHeader
      // 
      this.uxHeader.BackColor = SystemColors.Control;
      this.uxHeader.CausesValidation = false;
      this.uxHeader.Controls.Add(this.uxRefreshLink);
      resources.ApplyResources(this.uxHeader, "uxHeader");
      this.uxHeader.Image = (Image)resources.GetObject("uxHeader.Image");
      this.uxHeader.Name = "uxHeader";
      this.uxHeader.RightToLeftLayout = false;
      this.uxHeader.TabStop = false;
      // 
      // uxRefreshLink
      // 
      resources.ApplyResources(this.uxRefreshLink, "uxRefreshLink");
      this.uxRefreshLink.BackColor = SystemColors.Window;
      this.uxRefreshLink.Cursor = Cursors.Hand;
      this.uxRefreshLink.LookStupidLikeStandardLinkLabel = true;
      this.uxRefreshLink.Name = "uxRefreshLink";
      this.uxRefreshLink.UseSystemPainting = true;
      // 
      // uxWindowsAuthentication
      // 
      resources.ApplyResources(this.uxWindowsAuthentication, "uxWindowsAuthentication");
      this.uxWindowsAuthentication.Checked = true;
      this.uxWindowsAuthentication.Name = "uxWindowsAuthentication";
      this.uxWindowsAuthentication.TabStop = true;
      this.uxWindowsAuthentication.UseVisualStyleBackColor = true;
      this.uxWindowsAuthentication.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
      // 
      // uxServerAuthentication
      // 
      resources.ApplyResources(this.uxServerAuthentication, "uxServerAuthentication");
      this.uxServerAuthentication.Name = "uxServerAuthentication";
      this.uxServerAuthentication.UseVisualStyleBackColor = true;
      this.uxServerAuthentication.CheckedChanged += new System.EventHandler(this.HandleCheckChanged);
      // 
      // uxUserName
      // 
      resources.ApplyResources(this.uxUserName, "uxUserName");
      this.uxUserName.Name = "uxUserName";
      this.uxUserName.UseInternalContextMenu = true;
      // 
      // uxPassword
      // 
      resources.ApplyResources(this.uxPassword, "uxPassword");
      this.uxPassword.Name = "uxPassword";
      this.uxPassword.UseInternalContextMenu = true;
      this.uxPassword.TextChanged += new System.EventHandler(this.HandlePasswordTextChanged);
      this.uxPassword.KeyDown += new KeyEventHandler(this.HandlePasswordKeyDown);
      // 
      // flowPanelWithLabels1
      // 
      resources.ApplyResources(this.flowPanelWithLabels1, "flowPanelWithLabels1");
      this.flowPanelWithLabels1.Control1 = this.uxUserName;
      this.flowPanelWithLabels1.Control2 = this.uxPassword;
      this.flowPanelWithLabels1.Controls.Add(this.uxUserName);
      this.flowPanelWithLabels1.Controls.Add(this.uxPassword);
      this.flowPanelWithLabels1.Controls.Add(this.uxUserNameLabel);
      this.flowPanelWithLabels1.Controls.Add(this.uxPasswordLabel);
      this.flowPanelWithLabels1.Label1 = this.uxUserNameLabel;
      this.flowPanelWithLabels1.Label2 = this.uxPasswordLabel;
      this.flowPanelWithLabels1.MinimumControlWidth = 0;
      this.flowPanelWithLabels1.Name = "flowPanelWithLabels1";
      // 
      // DataAuthenticationPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(label1);
      this.Controls.Add(this.uxWindowsAuthentication);
      this.Controls.Add(this.uxServerAuthentication);
      this.Controls.Add(this.uxHeader);
      this.Controls.Add(this.flowPanelWithLabels1);
      this.Name = "DataAuthenticationPage";
      this.uxHeader.ResumeLayout(false);
      this.uxHeader.PerformLayout();
      this.flowPanelWithLabels1.ResumeLayout(false);
      this.flowPanelWithLabels1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
