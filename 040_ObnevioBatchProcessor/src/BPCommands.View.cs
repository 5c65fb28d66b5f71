/*
 * Builds the view-menu commands and handles their clicks and updates, plus the exit and about
 * actions that the file and help handlers call. Each creator fills a Project.Command with an ID,
 * resource strings, an optional shortcut, metadata and a rank, wires it to ViewItemClicked and
 * ViewItemUpdated, and registers it through AddCommand. Both handlers switch on the ID string, so
 * an ID set in a creator must match its case label exactly, or the command does nothing. Most
 * window commands toggle: a click closes an active window or activates an inactive one, and the
 * update sets Checked from the same IsActive test. Commands whose ID starts with View.Toolbar.
 * reach the same handlers and are resolved by the toolbar name that follows that prefix.
 */
using System;
using Obnevio.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related to the view menu.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region View Commands

    /// <summary>
    /// Initialize the view commands.
    /// </summary>
    protected virtual void CreateViewCommands()
    {
      // Every creator goes through AddCommand. An override of OnBeforeAddCommand that returns
      // false drops that command, and this call order sets the order of the commands list that
      // Dispose walks.
      CreateViewSessionTree();
      CreateViewRevisionTree();
      CreateViewProperties();
      CreateViewErrorLog();
      CreateViewThumbnail();
      CreateViewOutput();
      CreateViewProcessResults();
      CreateViewStatusBar();
      CreateViewMainToolbar();
      CreateAutoHideWindow();
      CreateViewRestoreDefaultLayout();
      CreateViewZoomInThumbnails();
      CreateViewZoomOutThumbnails();
      CreateViewToggleThumbnailMode();
    }

    /// <summary>
    /// Initializes the toggle zoom mode command.
    /// </summary>
    protected virtual void CreateViewToggleThumbnailMode()
    {
      Project.Command zoomCmd = new Project.Command();
      // The label starts as the list-mode text. ViewItemUpdated swaps it to the thumbnail-mode
      // text while the viewer is in list mode, so the label names the mode a click switches to.
      zoomCmd.DisplayName = Resources.Command_ToggleThumbnailMode_List;
      zoomCmd.Description = Resources.Command_ToggleThumbnailModeDesc;
      zoomCmd.ID = "View.ToggleThumbnailMode";
      // Show command in drop menus under Page metadata
      zoomCmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      // Ranks 120, 121 and 122 continue from the rotate commands' 118 and 119, which also carry
      // Page_Name metadata and so appear in the same page menus.
      zoomCmd.SuggestedRank = 122;

      zoomCmd.Clicked += ViewItemClicked;
      zoomCmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(zoomCmd);
    }

    /// <summary>
    /// Initializes the thumbnail zoom out command.
    /// </summary>
    protected virtual void CreateViewZoomOutThumbnails()
    {
      Project.Command zoomCmd = new Project.Command();
      zoomCmd.DisplayName = Resources.Command_ZoomOutThumbnails;
      zoomCmd.Text = Resources.Command_ZoomOutThumbnails_Text;
      zoomCmd.Description = Resources.Command_ZoomOutThumbnailsDesc;
      zoomCmd.ID = "View.ZoomOutThumbnails";

      // The Keys members in the shortcut below have codes 1, 4, 8, 16, 32 and 128, which sum to
      // 189. That is the OemMinus code, combined with the Control and Alt modifiers.
      zoomCmd.IconFile = Resources.ZoomOutIcon;
      // The key flags combine to Control + Alt + OemMinus
      zoomCmd.Key = Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt;
      // Show command in drop menus under Page metadata
      zoomCmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      zoomCmd.SuggestedRank = 121;

      zoomCmd.Clicked += ViewItemClicked;
      zoomCmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(zoomCmd);
    }

    /// <summary>
    /// Initializes the thumbnail zoom in command.
    /// </summary>
    protected virtual void CreateViewZoomInThumbnails()
    {
      Project.Command zoomCmd = new Project.Command();
      zoomCmd.DisplayName = Resources.Command_ZoomInThumbnails;
      zoomCmd.Text = Resources.Command_ZoomInThumbnails_Text;
      zoomCmd.Description = Resources.Command_ZoomInThumbnailsDesc;
      zoomCmd.ID = "View.ZoomInThumbnails";

      // The Keys members in the shortcut below have codes 1, 2, 8, 16, 32 and 128, which sum to
      // 187. That is the Oemplus code, combined with the Control and Alt modifiers.
      zoomCmd.IconFile = Resources.ZoomInIcon;
      // The key flags combine to Control + Alt + Oemplus
      zoomCmd.Key = Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt;
      // Show command in drop menus under Page metadata
      zoomCmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      zoomCmd.SuggestedRank = 120;

      zoomCmd.Clicked += ViewItemClicked;
      zoomCmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(zoomCmd);
    }

    /// <summary>
    /// Initializes the Restore Default Layout command.
    /// </summary>
    protected virtual void CreateViewRestoreDefaultLayout()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_RestoreDefaultLayout;
      cmd.Description = Resources.Command_RestoreDefaultLayoutDesc;
      // ViewItemUpdated has no case for this ID, so an update leaves its Enabled, Visible and
      // Checked state unchanged.
      cmd.ID = "View.RestoreDefault";
      cmd.Key = Keys.L | Keys.Control | Keys.Alt;
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 20;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the auto hide command
    /// </summary>
    protected virtual void CreateAutoHideWindow()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_AutohideWindow;
      cmd.Description = Resources.Command_AutohideWindowDesc;
      // ViewItemUpdated enables this command only while the main form has a selected item that is
      // not a tabbed document.
      cmd.ID = "View.Autohide";
      cmd.Key = Keys.H | Keys.Shift | Keys.Control;
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 20;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the view main toolbar command
    /// </summary>
    protected virtual void CreateViewMainToolbar()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewMainToolbar;
      cmd.Description = Resources.Command_ViewMainToolbarDesc;
      cmd.ID = "View.MainToolbar";
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 20;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the statusbar command
    /// </summary>
    protected virtual void CreateViewStatusBar()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewStatusBar;
      cmd.Description = Resources.Command_ViewStatusBarDesc;
      cmd.ID = "View.StatusBar";
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 20;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the output command
    /// </summary>
    protected virtual void CreateViewOutput()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewOutput;
      cmd.Description = Resources.Command_ViewOutputDesc;
      // F3 toggles the output window. F8 and F7 below do the same for thumbnails and the session
      // tree, and F4 does it for properties.
      cmd.ID = "View.Output";
      cmd.Key = Keys.F3;
      AssignIconToCommand(cmd, Resources.ViewOutput);
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 20;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the process results command
    /// </summary>
    protected virtual void CreateViewProcessResults()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewProcessResults;
      cmd.Description = Resources.Command_ViewProcessResultsDesc;
      cmd.ID = "View.ProcessResults";

      // The same icon resource as View.Output is assigned directly here, without passing through
      // AssignIconToCommand.
      cmd.IconFile = Resources.ViewOutput;
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 20;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the view thumbnail command
    /// </summary>
    protected virtual void CreateViewThumbnail()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewThumbnail;
      cmd.Description = Resources.Command_ViewThumbnailDesc;
      cmd.ID = "View.Thumbnails";
      cmd.Key = Keys.F8;
      AssignIconToCommand(cmd, Resources.ViewThumbnailsImage);
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 20;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the view error log command
    /// </summary>
    protected virtual void CreateViewErrorLog()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewErrorLog;
      cmd.Description = Resources.Command_ViewErrorLogDesc;
      cmd.IconFile = Resources.ErrorLogIcon;
      cmd.Key = Keys.E | Keys.Shift | Keys.Control;
      cmd.ID = "View.ErrorLog";
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 25;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the view item properties command.
    /// </summary>
    protected virtual void CreateViewProperties()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewProperties;
      cmd.Description = Resources.Command_ViewPropertiesDesc;
      AssignIconToCommand(cmd, Resources.ViewPropertiesIcon);
      cmd.ID = "View.Properties";
      cmd.Key = Keys.F4;
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 10;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the view session explorer command.
    /// </summary>
    protected virtual void CreateViewSessionTree()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewSession;
      cmd.Description = Resources.Command_ViewSessionDesc;
      AssignIconToCommand(cmd, Resources.ViewConfigurationIcon);
      cmd.ID = "View.Session";
      cmd.Key = Keys.F7;
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 1;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
      // The hook runs after AddCommand returns, whether or not OnBeforeAddCommand accepted the
      // command. An override can therefore find the command not registered.
      OnCreatedViewSessionTree(cmd);
    }

    /// <summary>
    /// Initializes the view revision tree command.
    /// </summary>
    protected virtual void CreateViewRevisionTree()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewRevision;
      cmd.Description = Resources.Command_ViewRevisionDesc;
      AssignIconToCommand(cmd, Resources.ViewRevision);
      cmd.ID = "View.Revision";
      cmd.Metadata.Add(new MetadataItem(ViewCommand));
      cmd.SuggestedRank = 2;

      cmd.Clicked += ViewItemClicked;
      cmd.Update += (sender, args) => ViewItemUpdated(sender, args);

      AddCommand(cmd);
    }

    /// <summary>
    /// Called once the view session explorer command is added.
    /// </summary>
    protected virtual void OnCreatedViewSessionTree(Project.Command command)
    {
    }
    #endregion View Commands

    #region View UI

    /// <summary>
    /// Handles when a view command is clicked
    /// </summary>
    /// <param name="source">The command that was clicked</param>
    /// <param name="args">Event arguments for the click</param>
    protected internal virtual void ViewItemClicked(object sender, CommandClickedArgs args)
    {
      // Only IDs listed here act directly. The View.Toolbar. prefix check after the switch runs
      // for every ID.
      switch (args.Command.ID)
      {
        case "View.Session":
          // Toggle pattern shared by the next six cases: an active window is closed, and any other
          // state activates it. The update handler reports the same IsActive result as Checked.
          if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.SessionTree))
            BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.SessionTree);
          else
            BPManager.Instance.MainForm.Activate(BPManager.Instance.SessionTree);
          break;
        case "View.Revision":
          if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.RevisionTree))
            BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.RevisionTree);
          else
            BPManager.Instance.MainForm.Activate(BPManager.Instance.RevisionTree);
          break;
        case "View.Properties":
          if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.PropertyViewer))
            BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.PropertyViewer);
          else
            BPManager.Instance.MainForm.Activate(BPManager.Instance.PropertyViewer);
          break;
        case "View.Thumbnails":
          if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.ThumbnailViewer))
            BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.ThumbnailViewer);
          else
            BPManager.Instance.MainForm.Activate(BPManager.Instance.ThumbnailViewer);
          break;
        case "View.ErrorLog":
          if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.ErrorLogView))
            BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.ErrorLogView);
          else
            BPManager.Instance.MainForm.Activate(BPManager.Instance.ErrorLogView);
          break;
        case "View.Output":
          if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.OutputViewer))
            BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.OutputViewer);
          else
          BPManager.Instance.MainForm.Activate(BPManager.Instance.OutputViewer);
          break;
        case "View.ProcessResults":
          if (BPManager.Instance.MainForm.IsActive(BPManager.Instance.OutputMessageViewer))
            BPManager.Instance.MainForm.CloseWindow(BPManager.Instance.OutputMessageViewer);
          else
            BPManager.Instance.MainForm.Activate(BPManager.Instance.OutputMessageViewer);
          break;
        case "View.StatusBar":
          // Flips the bar's visibility. On the next update, ViewItemUpdated copies the new state
          // into Checked.
          BPManager.Instance.StatusBar.Visible = !BPManager.Instance.StatusBar.Visible;
          break;
        case "View.Autohide":
          // Acts only on a non-tabbed tool window that is not already auto-hidden. A floating
          // window is docked first, so it needs two clicks: floating to docked, then docked to
          // auto-hidden on the right side.
          IBackendItem activeItem = BPManager.Instance.MainForm.SelectedItem;
          if (activeItem != null && !activeItem.IsTabbedDocument && BPManager.Instance.MainForm.GetToolWindowState(activeItem) != ToolWindowState.AutoHide)
          {
            if (BPManager.Instance.MainForm.GetToolWindowState(activeItem) == ToolWindowState.Floating)
              BPManager.Instance.MainForm.SetToolWindowState(activeItem, ToolWindowState.Docked);
            else
              BPManager.Instance.MainForm.Autohide(BPManager.Instance.MainForm.SelectedItem, Sides.Right);
          }
          break;
        case "View.RestoreDefault":
          // Layout restore is delegated to the application object rather than the manager.
          BPApplication.Instance.RestoreDefaultLayout();
          break;
        case "View.ToggleThumbnailMode":
          // The three thumbnail cases break out when no thumbnail viewer exists, so clicking one
          // with no viewer does nothing.
          if (BPManager.Instance.ThumbnailViewer == null) break;
          BPManager.Instance.ThumbnailViewer.ToggleViewMode();
          break;
        case "View.ZoomInThumbnails":
          if (BPManager.Instance.ThumbnailViewer == null) break;
          BPManager.Instance.ThumbnailViewer.ZoomIn();
          break;
        case "View.ZoomOutThumbnails":
          if (BPManager.Instance.ThumbnailViewer == null) break;
          BPManager.Instance.ThumbnailViewer.ZoomOut();
          break;
      }

      // None of the IDs handled above start with this prefix, so only toolbar commands reach
      // ViewToolbarClicked.
      if (args.Command.ID.StartsWith("View.Toolbar."))
      {
        ViewToolbarClicked(args.Command);
      }
    }

    /// <summary>
    /// Handles determining if the view commands should be enabled or note
    /// </summary>
    /// <param name="source">The command source</param>
    protected internal virtual void ViewItemUpdated(object source, CommandUpdateArgs updateArgs)
    {
      // Unwraps the update arguments so that callers holding only a Command can share the same
      // logic.
      ViewItemUpdated(source, updateArgs.Command);
    }

    protected internal virtual void ViewItemUpdated(object source, Project.Command e)
    {
      // Each case sets its own Enabled value. IDs without a case keep the state they already had.
      switch (e.ID)
      {
        case "View.Session":
          // The session tree, revision tree, properties and thumbnails need a current session. The
          // error log, process results and output cases below are always enabled.
          e.Enabled = BPManager.Instance.CurrentSession != null;
          e.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.SessionTree);
          break;
        case "View.Revision":
          e.Enabled = BPManager.Instance.CurrentSession != null;
          e.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.RevisionTree);
          break;
        case "View.Properties":
          e.Enabled = BPManager.Instance.CurrentSession != null;
          e.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.PropertyViewer);
          break;
        case "View.Thumbnails":
          e.Enabled = BPManager.Instance.CurrentSession != null;
          e.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.ThumbnailViewer);
          break;
        case "View.ErrorLog":
          e.Enabled = true;
          e.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.ErrorLogView);
          break;
        case "View.ProcessResults":
          e.Enabled = true;
          e.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.OutputMessageViewer);
          break;
        case "View.Output":
          e.Enabled = true;
          e.Checked = BPManager.Instance.MainForm.IsActive(BPManager.Instance.OutputViewer);
          break;
        case "View.StatusBar":
          e.Enabled = true;
          // With no status bar the command is hidden instead of disabled. Checked is then left
          // unchanged.
          if (BPManager.Instance.StatusBar != null)
          {
            e.Visible = true;
            e.Checked = BPManager.Instance.StatusBar.Visible;
          }
          else
            e.Visible = false;
          break;
        case "View.ToggleThumbnailMode":
          // Enabled also serves as a null guard: when the viewer is null, the && stops before
          // IsList is read, and the list-mode label is used.
          e.Enabled = BPManager.Instance.ThumbnailViewer != null;
          if (e.Enabled && BPManager.Instance.ThumbnailViewer.IsList)
            e.DisplayName = Resources.Command_ToggleThumbnailMode_Thumb;
          else
            e.DisplayName = Resources.Command_ToggleThumbnailMode_List;
          break;
        case "View.ZoomInThumbnails":
          // Zooming is offered only in thumbnail mode, not list mode, and only while the viewer
          // reports room to zoom further.
          e.Enabled = BPManager.Instance.ThumbnailViewer != null && !BPManager.Instance.ThumbnailViewer.IsList &&
            BPManager.Instance.ThumbnailViewer.CanZoomIn();
          break;
        case "View.ZoomOutThumbnails":
          e.Enabled = BPManager.Instance.ThumbnailViewer != null && !BPManager.Instance.ThumbnailViewer.IsList &&
            BPManager.Instance.ThumbnailViewer.CanZoomOut();
          break;
        case "View.Autohide":
          // Unlike the click handler, this does not test for the auto-hide state. A window that is
          // already auto-hidden stays enabled, and a click then does nothing.
          e.Enabled = BPManager.Instance.MainForm.SelectedItem != null && !BPManager.Instance.MainForm.SelectedItem.IsTabbedDocument;
          break;
      }

      // Runs after the switch, as in ViewItemClicked, so toolbar commands are updated by
      // ViewToolbarUpdated alone.
      if (e.ID.StartsWith("View.Toolbar."))
      {
        ViewToolbarUpdated(e);
      }
    }

    /// <summary>
    /// Enables, Disables, and Checks/Unchecks the menu item giving the toolbar
    /// clicked.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void ViewToolbarUpdated(Project.Command e)
    {
      // Toolbar commands are always enabled. Only their check mark follows the toolbar.
      e.Enabled = true;
      // Removes the 13-character prefix. For example, View.Toolbar.Scanning yields Scanning, the
      // name passed to GetFrameToolbar.
      string toolbarText = e.ID.Remove(0, "View.Toolbar.".Length);
      LfToolbar toolbar = BaseProject.ToolbarSystem.GetFrameToolbar(toolbarText);
      // The remaining ID text must name an existing frame toolbar, because the result is
      // dereferenced directly.
      e.Checked = toolbar.Visible;
    }

    /// <summary>
    /// Event that shows or hides a toolbar.
    /// </summary>
    /// <param name="e"></param>
    protected virtual void ViewToolbarClicked(Project.Command e)
    {
      // Uses the same prefix stripping as ViewToolbarUpdated, so both methods find the same
      // toolbar for an ID.
      string toolbarText = e.ID.Remove(0, "View.Toolbar.".Length);
      LfToolbar toolbar = BaseProject.ToolbarSystem.GetFrameToolbar(toolbarText);
      // Flips visibility. The next update copies the new value into Checked.
      toolbar.Visible = !toolbar.Visible;
    }

    /// <summary>
    /// Handles closing the main form of the application
    /// </summary>
    public void ExitApplication()
    {
      // should cause the app to exit
      if (BPManager.Instance.MainForm != null)
      {
        // The flag is set before Close and never reset here. It stays set even if a FormClosing
        // handler cancels the close.
        RtlMessageBox.SuppressValidationErrors = true;
        // Closing the main form is the only exit step taken. With no main form, the method does
        // nothing.
        BPManager.Instance.MainForm.Close();
      }
    }

    /// <summary>
    /// Handles displaying the about form.
    /// </summary>
    public virtual void About()
    {
      // The main form owns the dialog and supplies its right-to-left setting, so without a main
      // form no dialog is shown.
      if (BPManager.Instance.MainForm != null)
      {
        // The using block disposes the dialog once the modal ShowDialog call returns.
        using (About aboutBox = new About(Assembly.GetEntryAssembly()))
        {
          // RightToLeftLayout mirrors the form only when RightToLeft is Yes. Setting it to true
          // always is therefore harmless for left-to-right main forms.
          aboutBox.RightToLeftLayout = true;
          aboutBox.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
          // Shown modally and owned by the main form, which blocks input to that form until the
          // dialog closes.
          aboutBox.ShowDialog(BPManager.Instance.MainForm);
        }
      }
    }
    #endregion View UI
  }
}
