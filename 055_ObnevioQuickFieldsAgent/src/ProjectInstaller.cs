/*
 * Registers the agent as a Windows service at install time: the constructor creates a process
 * installer and a service installer, then adds both to Installers for the install tool to run.
 */
using System.ComponentModel;
using System.ServiceProcess;

namespace Obnevio.QuickFields.Agent
{
  [RunInstaller(true)]
  public class ProjectInstaller : System.Configuration.Install.Installer
  {
    private IContainer components;
    private ServiceProcessInstaller uxServiceProcessInstaller;
    private ServiceInstaller uxServiceInstaller;

    public ProjectInstaller()
    {
      this.InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Username and Password are left null, so this code fixes no account credentials for the
    /// service.
    /// </summary>
    private void InitializeComponent()
    {
      this.uxServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
      this.uxServiceInstaller = new System.ServiceProcess.ServiceInstaller();

      // 
      // uxServiceProcessInstaller
      // 
      this.uxServiceProcessInstaller.Password = null;
      this.uxServiceProcessInstaller.Username = null;

      // 
      // uxServiceInstaller
      // 
      this.uxServiceInstaller.Description = "This service runs Quick Fields on a schedule.";
      this.uxServiceInstaller.DisplayName = "Quick Fields Agent";
      this.uxServiceInstaller.ServiceName = "Quick Fields Agent";
      this.Installers.AddRange(new System.Configuration.Install.Installer[] {
      this.uxServiceProcessInstaller,
      this.uxServiceInstaller});
    }
  }
}
