using System;
using Obnevio.ComponentModel;
using System.Windows.Forms;
using Obnevio.BatchProcessor;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related to the help menu.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region Help Item Commands
    /// <summary>
    /// Initialize the help commands.
    /// </summary>
    protected virtual void CreateHelpCommands()
    {
      CreateHelpAbout();
      CreateHelpContents();
    }
    /// <summary>
    /// Initializes the about command
    /// </summary>
    protected virtual void CreateHelpAbout()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_About;
      cmd.Description = Resources.Command_AboutDesc;
      cmd.ID = "Help.About";
      cmd.Metadata.Add(new MetadataItem(HelpCommand));
      cmd.SuggestedRank = 2;

      cmd.Clicked += HelpItemClicked;
      cmd.Update += (sender, args) => HelpItemUpdate(sender, args.Command);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the contents command
    /// </summary>
    protected virtual void CreateHelpContents()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_Contents;
      cmd.Description = Resources.Command_ContentsDesc;
      cmd.ID = "Help.Contents";
      cmd.Metadata.Add(new MetadataItem(HelpCommand));
      cmd.SuggestedRank = 1;

      cmd.Clicked += HelpItemClicked;
      cmd.Update += (sender, args) => HelpItemUpdate(sender, args.Command);

      AddCommand(cmd);
    }
    #endregion Help Item Commands

    #region Help UI

    /// <summary>
    /// Handles when a help command is clicked
    /// </summary>
    /// <param name="source">The command that was clicked</param>
    /// <param name="args">Event arguments for the click</param>
    protected virtual void HelpItemClicked(object sender, CommandClickedArgs args)
    {
      switch (args.Command.ID)
      {
        case "Help.About":
          About();
          break;
        case "Help.Contents":
          // Help contents always opens at the same fixed ScanningUserGuide topic.
          Project.DordaRio.ShowHelp(BPManager.Instance.MainForm, HelpNavigator.Topic, Project.ScanningUserGuide.ScanStandard.ToString());
          break;
      }
    }

    /// <summary>
    /// Handles determining if the help commands should be enabled or note
    /// </summary>
    /// <param name="source">The command source</param>
    protected void HelpItemUpdate(object source, CommandUpdateArgs updateArgs)
    {
      HelpItemUpdate(source, updateArgs.Command);
    }

    protected virtual void HelpItemUpdate(object source, Project.Command e)
    {
      e.Visible = true;
      e.Enabled = true;
    }
    #endregion Help UI
  }
}
