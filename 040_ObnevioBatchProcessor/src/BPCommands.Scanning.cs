using System;
using Obnevio.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related to scanning and the scanner source.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region Scanning Commands
    /// <summary>
    /// Initilize the Scanning UI commands.
    /// </summary>
    protected virtual void CreateScanCommands()
    {
      // Every scanning command shares the ScanItemClicked and ScanItemUpdate handlers, which tell
      // them apart by ID, so the IDs set below must match the case labels in those handlers.
      CreateScanStart();
      CreateScanStop();
      CreateScanResume();
      CreateScanRescan();
      CreateScanRescanCurrent();
      CreateScanShowSetup();
      CreateScanShowOptions();
      CreateScanShowSettings();
    }

    /// <summary>
    /// Initializes the start scanning command
    /// </summary>
    protected virtual void CreateScanStart()
    {
      // Tagging with ScanCommand puts the command in the scan command group; Ctrl+S is the default
      // key, and a user may reassign it.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ScanStart;
      cmd.Description = Resources.Command_ScanStartDesc;
      cmd.ID = "Scan.Start";
      cmd.Key = Keys.S | Keys.Control;
      cmd.IconFile = Resources.ScanningIcon;
      cmd.Metadata.Add(new MetadataItem(ScanCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the stop scanning command
    /// </summary>
    protected virtual void CreateScanStop()
    {
      // Stop uses Ctrl+O by default; it shares the scan handlers, so it is always enabled while
      // visible.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ScanStop;
      cmd.Description = Resources.Command_ScanStopDesc;
      cmd.ID = "Scan.Stop";
      cmd.Key = Keys.O | Keys.Control;
      cmd.IconFile = Resources.StopIcon;
      cmd.Metadata.Add(new MetadataItem(ScanCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the show scanner setup command
    /// </summary>
    protected virtual void CreateScanShowSetup()
    {
      // ScanItemUpdate enables this one only when the current engine supports the Setup dialog.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ScanShowSetup;
      cmd.Description = Resources.Command_ScanShowSetupDesc;
      cmd.ID = "Scan.ShowSetup";
      cmd.IconFile = Resources.ScannerSetupIcon;
      cmd.Metadata.Add(new MetadataItem(ScanCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the show scanner options command
    /// </summary>
    protected virtual void CreateScanShowOptions()
    {
      // ScanItemUpdate enables this one only when the current engine supports the Options dialog.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ScanShowOptions;
      cmd.Description = Resources.Command_ScanShowOptionsDesc;
      cmd.ID = "Scan.ShowOptions";
      cmd.IconFile = Resources.ScannerOptionsIcon;
      cmd.Metadata.Add(new MetadataItem(ScanCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the show scanner settings command
    /// </summary>
    protected virtual void CreateScanShowSettings()
    {
      // The ID "Scan.ShowSettings" maps to the Advanced dialog kind in ScanItemUpdate, not to one
      // named Settings.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ScanShowSettings;
      cmd.Description = Resources.Command_ScanShowSettingsDesc;
      cmd.ID = "Scan.ShowSettings";
      cmd.IconFile = Resources.ScannerSettingsIcon;
      cmd.Metadata.Add(new MetadataItem(ScanCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the resume scanning command
    /// </summary>
    protected virtual void CreateScanResume()
    {
      // Resume has no case in ScanItemUpdate, so it stays enabled whenever the handler runs.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_Resume;
      cmd.Description = Resources.Command_ResumeDesc;
      cmd.ID = "Scan.Resume";
      cmd.IconFile = Resources.ResumeScanning;
      cmd.Metadata.Add(new MetadataItem(ScanCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the rescan command
    /// </summary>
    protected virtual void CreateScanRescan()
    {
      // Rescan has no default key and no case in ScanItemUpdate, so it stays enabled.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_Rescan;
      cmd.Description = Resources.Command_RescanDesc;
      cmd.ID = "Scan.Rescan";
      cmd.IconFile = Resources.Rescan;
      cmd.Metadata.Add(new MetadataItem(ScanCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the rescan current page command
    /// </summary>
    protected virtual void CreateScanRescanCurrent()
    {
      // This reuses the Rescan name and description, so it looks the same as Scan.Rescan in menus;
      // only the ID and the Page metadata tell them apart.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_Rescan;
      cmd.Description = Resources.Command_RescanDesc;
      cmd.ID = "Scan.RescanCurrent";
      cmd.IconFile = Resources.Rescan;
      // Show command in drop menus under Page metadata
      cmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      cmd.SuggestedRank = 1;
      cmd.Clicked += ScanItemClicked;
      cmd.Update += (sender, args) => ScanItemUpdate(sender, args);
      AddCommand(cmd);
    }
    #endregion Scanning Commands

    #region Scanning UI
    /// <summary>
    /// Handles evaluting if the scanning commands should be enabled or not
    /// </summary>
    /// <param name="source">The command source</param>
    /// <param name="e">The command being updated</param>
    protected virtual void ScanItemUpdate(object source, CommandUpdateArgs updateArgs)
    {
      ScanItemUpdate(source, updateArgs.Command);
    }

    protected virtual void ScanItemUpdate(object source, Obnevio.Project.Command e)
    {
      // Every command starts visible and enabled, and only the three dialog commands below can be
      // turned off.
      e.Visible = true;
      e.Enabled = true;

      ComponentModel.EngineProxy enginePrototype = null;
      if (BPManager.Instance.CurrentSession != null)
        enginePrototype = BPManager.Instance.CurrentSession.EngineManager.CurrentEngine;

      // With no session or no engine, even the dialog commands stay enabled, because the switch
      // below is never reached.
      if (enginePrototype == null)
      {
        e.Enabled = true;
        return;
      }
      // IDs not listed here keep the enabled value set above.
      switch (e.ID)
      {
        case "Scan.ShowSettings":
          e.Enabled = enginePrototype.SupportsDialog(ComponentModel.EngineProxy.EngineDialogs.Advanced);
          break;
        case "Scan.ShowSetup":
          e.Enabled = enginePrototype.SupportsDialog(ComponentModel.EngineProxy.EngineDialogs.Setup);
          break;
        case "Scan.ShowOptions":
          e.Enabled = enginePrototype.SupportsDialog(ComponentModel.EngineProxy.EngineDialogs.Options);
          break;
      }
    }

    /// <summary>
    /// Handles when one of the scanning commands are clicked
    /// </summary>
    /// <param name="source">The command that was clicked on</param>
    /// <param name="args">Arguments for the click event</param>
    protected virtual void ScanItemClicked(object sender, CommandClickedArgs args)
    {
    }

    /// <summary>
    /// Gets whether a sample image is being scanned (scan commands wait for it to end).
    /// </summary>
    protected bool IsScanningSampleImage { get; set; }

    /// <summary>
    /// The engine of the current session, or null.
    /// </summary>
    private ComponentModel.EngineProxy CurrentEngine
    {
      get
      {
        ISession session = BPManager.Instance.CurrentSession;
        return session == null || session.EngineManager == null ? null : session.EngineManager.CurrentEngine;
      }
    }

    /// <summary>
    /// Shows the setup dialog of the current engine.
    /// </summary>
    protected virtual void ShowSetupDialog()
    {
      if (CurrentEngine != null)
        CurrentEngine.ShowSetupDialog(BPManager.Instance.MainFormHandle);
    }

    /// <summary>
    /// Shows the options dialog of the current engine.
    /// </summary>
    protected virtual void ShowScanOptions()
    {
      if (CurrentEngine != null)
        CurrentEngine.ShowOptionsDialog(BPManager.Instance.MainFormHandle);
    }

    /// <summary>
    /// Shows the advanced settings dialog of the current engine.
    /// </summary>
    protected virtual void ShowScanSettings()
    {
      if (CurrentEngine != null)
        CurrentEngine.ShowAdvancedDialog(BPManager.Instance.MainFormHandle);
    }

    /// <summary>
    /// The item a command acts on: the item it was clicked for, else the item of the context
    /// menu it came from, else the current item.
    /// </summary>
    protected ISessionItem GetCommandContextItem(CommandArgs args)
    {
      ISessionItem item = args.UserData as ISessionItem;
      if (item != null)
        return item;
      if (args.EventContext != null && args.EventContext.Source == Obnevio.Project.Design.CommandSource.ContextMenu && Obnevio.Project.LfContextMenu.Context is ISessionItem)
        return (ISessionItem)Obnevio.Project.LfContextMenu.Context;
      return BPManager.Instance.CurrentItem;
    }

    #endregion Scanning UI
  }
}
