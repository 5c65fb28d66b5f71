using System;
using Obnevio.ComponentModel;
using System.Windows.Forms;
using Obnevio.BatchProcessor;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related to the file menu.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region File Menu Commands
    /// <summary>
    /// Initialize the file commands.
    /// </summary>
    protected virtual void CreateFileCommands()
    {
      CreateFileExit();
    }

    /// <summary>
    /// Initializes the exit command
    /// </summary>
    protected virtual void CreateFileExit()
    {
      Project.Command exitCmd = new Project.Command();
      exitCmd.DisplayName = Resources.Command_Exit;
      exitCmd.Description = Resources.Command_ExitDesc;
      exitCmd.ID = "File.Exit";
      exitCmd.Metadata.Add(new MetadataItem(FileCommand));
      exitCmd.SuggestedRank = 25;

      exitCmd.Clicked += FileItemClicked;
      exitCmd.Update += (sender, args) => FileItemUpdate(sender, args);

      AddCommand(exitCmd);
    }
    #endregion File Menu Commands

    #region File UI

    /// <summary>
    /// Handles when a file command is clicked
    /// </summary>
    /// <param name="source">The command that was clicked</param>
    /// <param name="args">Event arguments for the click</param>
    protected virtual void FileItemClicked(object sender, CommandClickedArgs args)
    {
      // ExitApplication closes the main form only when it exists.
      if (args.Command.ID == "File.Exit")
        ExitApplication();
    }

    /// <summary>
    /// Handles determining if the file commands should be enabled or note
    /// </summary>
    /// <param name="source">The command source</param>
    protected virtual void FileItemUpdate(object source, CommandUpdateArgs updateArgs)
    {
      FileItemUpdate(source, updateArgs.Command);
    }

    protected virtual void FileItemUpdate(object source, Project.Command e)
    {
      e.Visible = true;
      e.Enabled = true;
    }
    #endregion File UI
  }
}
