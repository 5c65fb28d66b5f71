using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using System.Resources;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.Base;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class generates commands for use within an application. Each user interface
  /// method can be overriden to modify the command information that the method
  /// generates.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    /// <summary>
    /// List of all the commands the manager creates.
    /// </summary>
    private readonly List<Command> commands = new List<Command>();
    /// <summary>
    /// Whether or no the UI should be configured for right to left languages.
    /// </summary>
    private bool rtl = false;

    /// <summary>
    /// Commands added here are removed in Dispose but are not registered with the command manager.
    /// </summary>
    public virtual void AddCommands(IEnumerable<Command> addlCommands)
    {
      commands.AddRange(addlCommands);
    }


    /// <summary>
    /// Constructor that takes whether or not the view should be right to left.
    /// </summary>
    /// <param name="rightToLeft">Whether or not the mode is right to left</param>
    public BPCommands(RightToLeft rightToLeft)
    {
      rtl = rightToLeft == RightToLeft.Yes;
    }

    /// <summary>
    /// Method to make sure the navigation commands are up to date
    /// </summary>
    public void UpdateNavigation()
    {
      // Navigation state may change on worker threads, so the update is marshaled onto the UI
      // thread.
      if (BPManager.Instance.MainForm != null && BPManager.Instance.MainForm.InvokeRequired)
      {
        BPManager.Instance.MainForm.BeginInvoke(new VoidDelegate(UpdateNavigation));
        return;
      }

      try
      {
        // Errors in update handlers are shown, not thrown, so one bad command cannot stop the
        // caller.
        foreach (Command cmd in BaseProject.CommandManager.GetCommandsWithMetadata(NavigateCommand))
        {
          NavigateItemUpdate(BPManager.Instance.CurrentItem, cmd);
        }
      }
      catch (Exception err)
      {
        BaseProject.ShowErrorMessage(err);
      }
    }

    /// <summary>
    /// Assigns an icon off the Icon.
    /// </summary>
    /// <param name="cmd">The command to assign to.</param>
    /// <param name="icon">The icon to assign.</param>
    protected void AssignIconToCommand(Command cmd, System.Drawing.Icon icon)
    {
      // Both sizes are set on the same Icon property, so the 32-pixel image replaces the 16-pixel
      // one. In right-to-left mode the image is mirrored horizontally.
      using (Icon icon16 = new Icon(icon, 16, 16))
      {
        Image img = icon16.ToBitmap();
        if (rtl)
        {
          img.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }
        cmd.IconFile = icon;
      }

      using (Icon icon32 = new Icon(icon, 32, 32))
      {
        Image img = icon32.ToBitmap();
        if (rtl)
        {
          img.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }
        cmd.IconFile = icon;
      }
    }

    /// <summary>
    /// Creates all of the commands. This method can be
    /// overriden to modify the top level menu hierarchy.
    /// </summary>
    public virtual void Create()
    {
      // Create runs in this order: file, edit, view, action, navigate, scan, help, then any extras
      // a subclass adds.
      CreateFileCommands();
      CreateEditCommands();
      CreateViewCommands();
      CreateActionCommands();
      CreateNavigateCommands();
      CreateScanCommands();
      CreateHelpCommands();
      CreateOtherCommands();
    }

    /// <summary>
    /// String used for file commands
    /// </summary>
    protected internal virtual string FileCommand
    {
      get
      {
        return Resources.FileCommand;
      }
    }

    /// <summary>
    /// String used for edit commands
    /// </summary>
    protected internal virtual string EditCommand
    {
      get
      {
        return Resources.EditCommand;
      }
    }

    /// <summary>
    /// String used for view commands
    /// </summary>
    protected internal virtual string ViewCommand
    {
      get
      {
        return Resources.ViewCommand;
      }
    }

    /// <summary>
    /// String used for help commands
    /// </summary>
    protected internal virtual string HelpCommand
    {
      get
      {
        return Resources.HelpCommand;
      }
    }

    /// <summary>
    /// String used for action commands
    /// </summary>
    protected internal virtual string ActionCommand
    {
      get
      {
        return Resources.ActionCommand;
      }
    }


    /// <summary>
    /// String used for scan commands
    /// </summary>
    protected internal virtual string ScanCommand
    {
      get
      {
        return Resources.ScanCommand;
      }
    }

    /// <summary>
    /// String used for navigation commands
    /// </summary>
    protected internal virtual string NavigateCommand
    {
      get
      {
        return Resources.NavigateCommand;
      }
    }

    /// <summary>
    /// Helper method for the commands to add commands to be disposed off.
    /// </summary>
    /// <param name="command">The command to be added</param>
    /// <summary>Metadata format naming the group a command is listed under in the shortcut key dialog.</summary>
    protected const string ShortcutFormat = "ShortcutKeyDialog.{0}";

    /// <summary>Metadata that keeps a command out of the shortcut key dialog.</summary>
    protected const string HideIndicator = "ShortcutKeyDialog.Hide";

    protected int AddCommand(Command command)
    {
      // A subclass can veto a command here. A vetoed command returns -1 and is neither tracked nor
      // disposed.
      if (OnBeforeAddCommand(command))
      {
        commands.Add(command);
        BaseProject.CommandManager.Add(command);
        return commands.Count - 1;
      }
      return -1;
    }

    /// <summary>
    /// Allows command to be modified prior to adding them to the command group.
    /// </summary>
    /// <param name="command">The command to be added</param>
    /// <returns>True to add false to not add</returns>
    protected virtual bool OnBeforeAddCommand(Project.Command command)
    {
      return true;
    }

    /// <summary>
    /// Method to override to create more commands but should not be called.
    /// </summary>
    protected virtual void CreateOtherCommands()
    {
    }
    #region IDisposable Members

    /// <summary>
    /// This method cleans up and removes all of the commands that belong
    /// to this command generator.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Disposing implementation to remove all the commands we are managing from
    /// the command manager.
    /// </summary>
    /// <param name="disposing">Whether or not we are actually disposing.</param>
    protected virtual void Dispose(Boolean disposing)
    {
      // Only commands still registered are removed, so Dispose can run twice safely.
      foreach (Command cmd in commands)
      {
        if (BaseProject.CommandManager.Contains(cmd))
        {
          BaseProject.CommandManager.Remove(cmd);
        }
      }
    }
    #endregion IDisposable Members
  }
}
