/*
 * Builds the toolbar for the Universal Capture engine and keeps it in step with whichever
 * UniversalCaptureProxy is the current session's engine. The constructor lays out a setup button,
 * an editable search directory combo with a browse button, and a fixed page filter combo. Each
 * control is bound to a command created lazily by a property and registered with the project's
 * command manager; Dispose removes them again. When a command raises Update, UpdateCommand copies
 * the engine's values into it and sets its enabled state, while the event handlers write user
 * edits back to the engine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

using Obnevio;
using Obnevio.Project;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  public class UniversalCaptureToolbar : BPToolbar
  {
    /// <summary>
    /// Filled on first access through the matching properties below and unregistered in Dispose.
    /// </summary>
    private CommandChoice engineScanDirectory;
    private Command engineScanDirectoryBrowse;
    private CommandChoice enginePageFilter;

    public UniversalCaptureToolbar()
      : base("Universal Capture Toolbar")
    {
      Items.Add("Scan.ShowSetup");
      Items.AddSeparator();

      // This combo loads its choices only when DelayLoadChoices fires and accepts typed text,
      // which directory_TextChanged checks before keeping it as a choice.
      LfToolbarComboBoxItem engineDirectory = new LfToolbarComboBoxItem(EngineScanDirectoryCommand);
      engineDirectory.TextChanged += new EventHandler(directory_TextChanged);
      engineDirectory.AllowUserEdit = true;
      engineDirectory.DelayLoad = true;
      engineDirectory.Size = 260;
      engineDirectory.DelayLoadChoices += new EventHandler(directory_DelayLoadRequested);
      LfToolbarLabel engineDirectoryLabel = new LfToolbarLabel(Resources.SearchDirectoryLabel, engineDirectory);
      engineDirectoryLabel.Command.Description = Resources.SearchDirectoryToolTip;
      Items.Add(engineDirectoryLabel);
      Items.Add(engineDirectory);
      Items.Add(new LfToolbarItem(EngineScanDirectoryBrowse));
      Items.AddSeparator();

      // The filter list is loaded at once and its selection set from the engine, so the
      // constructor needs the current engine to be a UniversalCaptureProxy; typing is off, so only
      // listed filters can be picked.
      LfToolbarComboBoxItem enginePageFilter = new LfToolbarComboBoxItem(EnginePageFilter);
      enginePageFilter.TextChanged += new EventHandler(pageFilter_TextChanged);
      enginePageFilter.AllowUserEdit = false;
      UpdatePageFilterChoices(enginePageFilter);
      enginePageFilter.CommandChoice.SelectedObject = Engine.PageFilter;
      enginePageFilter.DelayLoadChoices += new EventHandler(pageFilter_DelayLoadRequested);
      enginePageFilter.SelectionChanged += new EventHandler(pageFilter_SelectionChanged);
      enginePageFilter.DelayLoad = false;
      LfToolbarLabel enginePageFilterLabel = new LfToolbarLabel(Resources.PageFilterLabel, enginePageFilter);
      enginePageFilterLabel.Command.Description = Resources.PageFilterToolTip;
      Items.Add(enginePageFilterLabel);
      Items.Add(enginePageFilter);
    }

    private void pageFilter_SelectionChanged(object sender, EventArgs e)
    {
      // Both a selection change and a text change write the chosen filter to the engine.
      Engine.PageFilter = ((LfToolbarComboBoxItem)sender).SelectedText;
    }

    protected virtual void OnCommandCreated(Command cmd)
    {
      // Every command built here goes through this registration; Dispose removes the three kept in
      // fields.
      BaseProject.CommandManager.Add(cmd);
    }

    protected virtual CommandChoice CreateEngineScanDirectoryCommand()
    {
      engineScanDirectory = new CommandChoice();
      // Each command's Update event funnels into UpdateCommand, which picks its work by the ID set
      // below.
      engineScanDirectory.Update += (sender, args) => UCEngineCommandUpdate(sender, args.Command);
      engineScanDirectory.DisplayName = Resources.ChooseScanDirectory;
      engineScanDirectory.ID = "UC.ScanDirectory";
      OnCommandCreated(engineScanDirectory);
      return engineScanDirectory;
    }

    protected virtual Command CreateEngineScanDirectoryBrowse()
    {
      Command cmd = new Command();
      cmd.Update += (sender, args) => UCEngineCommandUpdate(sender, args.Command);
      cmd.DisplayName = Resources.ChooseScanDirectoryBrowse;
      cmd.ID = "UC.ScanDirectoryBrowse";
      cmd.IconFile = Resources.BrowseFolderIcon;
      cmd.Clicked += new CommandClickHandler(engineScanDirectoryBrowse_Clicked);
      OnCommandCreated(cmd);
      return cmd;
    }

    protected virtual CommandChoice CreateChoosePageFilterCommand()
    {
      CommandChoice cmd = new CommandChoice();
      cmd.Update += (sender, args) => UCEngineCommandUpdate(sender, args.Command);
      cmd.DisplayName = Resources.ChoosePageFilter;
      cmd.ID = "UC.ScanPageFilter";
      OnCommandCreated(cmd);
      return cmd;
    }

    protected override void Dispose(bool disposing)
    {
      BaseProject.CommandManager.Remove(engineScanDirectory);
      BaseProject.CommandManager.Remove(engineScanDirectoryBrowse);
      BaseProject.CommandManager.Remove(enginePageFilter);
      base.Dispose(disposing);
    }

    /// <summary>
    /// The first read creates and registers the command; later reads return the same instance.
    /// </summary>
    protected CommandChoice EngineScanDirectoryCommand
    {
      get
      {
        if (engineScanDirectory == null)
          engineScanDirectory = CreateEngineScanDirectoryCommand();
        return engineScanDirectory;
      }
    }

    protected Command EngineScanDirectoryBrowse
    {
      get
      {
        if (engineScanDirectoryBrowse == null)
          engineScanDirectoryBrowse = CreateEngineScanDirectoryBrowse();
        return engineScanDirectoryBrowse;
      }
    }

    protected CommandChoice EnginePageFilter
    {
      get
      {
        if (enginePageFilter == null)
          enginePageFilter = CreateChoosePageFilterCommand();
        return enginePageFilter;
      }
    }

    protected virtual UniversalCaptureProxy Engine
    {
      // Null when the current engine is another type; UpdateCommand checks for this before using
      // it.
      get { return BPManager.Instance.CurrentSession.EngineManager.CurrentEngine as UniversalCaptureProxy; }
    }

    protected virtual bool IsScanning
    {
      get { return BPManager.Instance.CurrentSession.EngineManager.IsEngineRunning; }
    }

    protected virtual void UpdateCommand(Command e)
    {
      if (Engine != null)
      {
        try
        {
          // Only the two choice commands get values copied in; the browse command falls to default
          // and just has its enabled state set.
          switch (e.ID)
          {
            case "UC.ScanDirectory":
              (e as CommandChoice).SelectedText = Engine.SearchDirectory;
              break;
            case "UC.ScanPageFilter":
              CommandChoice enginePageFilterChoice = (e as CommandChoice);
              string enginePageFilter = Engine.PageFilter;
              // A filter the engine holds but the list lacks is appended first, so the selection
              // below always finds a matching choice.
              if (!enginePageFilterChoice.Choices.Contains(enginePageFilter))
                enginePageFilterChoice.Choices.Add(enginePageFilter);
              enginePageFilterChoice.SelectedText = enginePageFilter;
              break;
            default:
              break;
          }
          // Each command reaching this line shares one rule: usable only while the engine is valid
          // and no scan is running.
          e.Enabled = Engine.IsValid && !IsScanning;
        }
        catch (Exception)
        {
        }
      }
    }

    protected virtual void UpdateScanDirectoryChoices(LfToolbarComboBoxItem toolbarItem)
    {
      try
      {
        CommandChoice commandChoice = toolbarItem.CommandChoice;
        string directories = Engine.SearchDirectories;
        List<object> choices = new List<object>();
        // Directories are ';'-separated and empty pieces dropped: "dirA;;dirB;" gives the two
        // choices dirA and dirB, replacing the old list.
        foreach (string directory in directories.Split(new char[] { ';' }))
        {
          if (!string.IsNullOrEmpty(directory))
            choices.Add(directory);
        }
        commandChoice.Choices.Clear();
        commandChoice.Choices.AddRange(choices);
      }
      catch (Exception ex)
      {
        // A failure here, a missing engine included, is shown to the user instead of propagating
        // to the toolbar item.
        BaseProject.ShowErrorMessage(ex);
      }
    }

    protected virtual void UpdatePageFilterChoices(LfToolbarComboBoxItem toolbarItem)
    {
      try
      {
        CommandChoice commandChoice = toolbarItem.CommandChoice;
        string filters = Engine.PageFilters;
        List<object> choices = new List<object>();
        // Filters are '|'-separated with empty pieces dropped, so "f1|f2|" yields two choices.
        foreach (string filter in filters.Split(new char[] { '|' }))
        {
          if (!string.IsNullOrEmpty(filter))
            choices.Add(filter);
        }
        commandChoice.Choices.Clear();
        commandChoice.Choices.AddRange(choices);
      }
      catch (Exception ex)
      {
        BaseProject.ShowErrorMessage(ex);
      }
    }

    protected virtual void BrowseForScanDirectory(CommandClickedArgs args)
    {
      using (FolderBrowserDialog fbd = new FolderBrowserDialog())
      {
        fbd.ShowNewFolderButton = true;
        fbd.Description = Resources.UCFolderBrowseCaption;
        // The dialog opens at the engine's current directory; on OK the path is both made current
        // and added to the engine's directory list.
        fbd.SelectedPath = Engine.SearchDirectory;
        if (fbd.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
        {
          Engine.SearchDirectory = fbd.SelectedPath;
          Engine.AddSearchDirectory(fbd.SelectedPath);
        }
      }
    }

    #region Events Handling

    private void UCEngineCommandUpdate(object source, Command e)
    {
      UpdateCommand(e);
    }

    private void engineScanDirectoryBrowse_Clicked(object sender, CommandClickedArgs args)
    {
      BrowseForScanDirectory(args);
    }

    private void directory_TextChanged(object sender, EventArgs e)
    {
      LfToolbarComboBoxItem commandItem = sender as LfToolbarComboBoxItem;
      if (commandItem != null)
      {
        // Every text change is passed on, though the SearchDirectory setter ignores empty text;
        // only a path that exists on disk is added to the engine list and the combo.
        Engine.SearchDirectory = commandItem.SelectedText;
        if (!System.IO.Directory.Exists(commandItem.SelectedText))
          return;
        Engine.AddSearchDirectory(commandItem.SelectedText);

        bool containsItem = false;
        foreach (object item in commandItem.CommandChoice.Choices)
        {
          // Matching is case-insensitive under the invariant culture, so with "C:\Scans" listed,
          // typing "c:\scans" adds no second entry.
          if (string.Compare((string)item, commandItem.SelectedText, true , CultureInfo.InvariantCulture) == 0)
          {
            containsItem = true;
            break;
          }
        }
        if (!containsItem)
        {
          commandItem.CommandChoice.Choices.Add(commandItem.SelectedText);
        }
      }
    }

    private void pageFilter_TextChanged(object sender, EventArgs e)
    {
      LfToolbarComboBoxItem commandItem = sender as LfToolbarComboBoxItem;
      if (commandItem != null)
      {
        Engine.PageFilter = commandItem.SelectedText;
      }
    }

    private void directory_DelayLoadRequested(object sender, EventArgs e)
    {
      // Fired when the directory combo first needs its list; the page filter combo keeps the same
      // hook but is loaded up front.
      UpdateScanDirectoryChoices(sender as LfToolbarComboBoxItem);
    }

    private void pageFilter_DelayLoadRequested(object sender, EventArgs e)
    {
      UpdatePageFilterChoices(sender as LfToolbarComboBoxItem);
    }

    #endregion
  }
}
