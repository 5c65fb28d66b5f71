using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using System.Resources;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.UI;


namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related to the edit menu.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region Edit Item Commands
    /// <summary>
    /// Initialize the edit commands.
    /// </summary>
    protected virtual void CreateEditCommands()
    {
      // Cut, copy, paste and delete act on whatever GetCurrentEditMenuTarget resolves, not just
      // the session item that raised the command.
      CreateEditCut();
      CreateEditCopy();
      CreateEditPaste();
      CreateEditDelete();
      CreateEditEnable();
      CreateEditRename();
      CreateEditDeletePage();
      CreateThumbnailRotateRight();
      CreateThumbnailRotateLeft();
    }

    /// <summary>
    /// Initializes the edit cut command
    /// </summary>
    protected virtual void CreateEditCut()
    {
      Project.Command cutCmd = new Project.Command();
      cutCmd.DisplayName = Resources.Command_Cut;
      cutCmd.Description = Resources.Command_CutDesc;
      cutCmd.ID = "Edit.Cut";

      cutCmd.IconFile = Resources.Cut;
      cutCmd.Key = Keys.X | Keys.Control;

      cutCmd.Metadata.Add(new MetadataItem(EditCommand));
      cutCmd.SuggestedRank = 5;
      cutCmd.Clicked += EditItemClicked;
      cutCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(cutCmd);
    }

    /// <summary>
    /// Initializes the edit copy command
    /// </summary>
    protected virtual void CreateEditCopy()
    {
      Project.Command copyCmd = new Project.Command();
      copyCmd.DisplayName = Resources.Command_Copy;
      copyCmd.Description = Resources.Command_CopyDesc;
      copyCmd.ID = "Edit.Copy";

      copyCmd.IconFile = Resources.Copy;
      copyCmd.Key = Keys.C | Keys.Control;

      copyCmd.Metadata.Add(new MetadataItem(EditCommand));
      copyCmd.SuggestedRank = 10;
      copyCmd.Clicked += EditItemClicked;
      copyCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(copyCmd);
    }

    /// <summary>
    /// Initializes the edit paste command
    /// </summary>
    protected virtual void CreateEditPaste()
    {
      Project.Command pasteCmd = new Project.Command();
      pasteCmd.DisplayName = Resources.Command_Paste;
      pasteCmd.Description = Resources.Command_PasteDesc;
      pasteCmd.ID = "Edit.Paste";

      pasteCmd.IconFile = Resources.Paste;
      pasteCmd.Key = Keys.V | Keys.Control;

      pasteCmd.Metadata.Add(new MetadataItem(EditCommand));
      pasteCmd.SuggestedRank = 15;
      pasteCmd.Clicked += EditItemClicked;
      pasteCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(pasteCmd);
    }

    /// <summary>
    /// Initializes the edit delete command
    /// </summary>
    protected virtual void CreateEditDelete()
    {
      Project.Command deleteCmd = new Project.Command();
      deleteCmd.DisplayName = Resources.Command_Delete;
      deleteCmd.Description = Resources.Command_DeleteDesc;
      deleteCmd.ID = "Edit.Delete";

      deleteCmd.IconFile = Resources.Delete;
      deleteCmd.Key = Keys.Delete;

      deleteCmd.Metadata.Add(new MetadataItem(EditCommand));
      deleteCmd.SuggestedRank = 20;
      deleteCmd.Clicked += EditItemClicked;
      deleteCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(deleteCmd);
    }

    /// <summary>
    /// Initializes the edit enable command
    /// </summary>
    protected virtual void CreateEditEnable()
    {
      Project.Command enableCmd = new Project.Command();
      enableCmd.DisplayName = Resources.Command_Enable;
      enableCmd.Description = Resources.Command_EnableDesc;
      enableCmd.ID = "Edit.Enable";

      enableCmd.Metadata.Add(new MetadataItem(EditCommand));
      // HideIndicator is extra metadata, so it is assumed to keep this command out of the shortcut
      // key dialog.
      enableCmd.Metadata.Add(new MetadataItem(HideIndicator));
      enableCmd.SuggestedRank = 25;
      enableCmd.Clicked += EditItemClicked;
      enableCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(enableCmd);
    }

    /// <summary>
    /// Initializes the edit rename command
    /// </summary>
    protected virtual void CreateEditRename()
    {
      Project.Command renameCmd = new Project.Command();
      renameCmd.DisplayName = Resources.Command_Rename;
      renameCmd.Description = Resources.Command_RenameDesc;
      renameCmd.ID = "Edit.Rename";

      // Icon is set directly here, not through AssignIconToCommand, so this image is never
      // mirrored for right-to-left layouts.
      renameCmd.IconFile = Resources.RenameCmdImage;
      renameCmd.Metadata.Add(new MetadataItem(EditCommand));
      renameCmd.SuggestedRank = 25;
      renameCmd.Key = Keys.M | Keys.Control;
      renameCmd.Clicked += EditItemClicked;
      renameCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(renameCmd);
    }

    /// <summary>
    /// Initializes the edit delete command
    /// </summary>
    protected virtual void CreateEditDeletePage()
    {
      Project.Command deleteCmd = new Project.Command();
      deleteCmd.DisplayName = Resources.Command_DeletePage;
      deleteCmd.Description = Resources.Command_DeletePageDesc;
      deleteCmd.ID = "Edit.DeletePage";

      deleteCmd.IconFile = Resources.Delete;
      // Command added so that it can be shown in drop menus under the
      // Page metadata
      deleteCmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      deleteCmd.SuggestedRank = 1;
      deleteCmd.Clicked += EditItemClicked;
      deleteCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(deleteCmd);
    }

    /// <summary>
    /// Initializes the thumbnail rotate right command
    /// </summary>
    protected virtual void CreateThumbnailRotateRight()
    {
      Project.Command rightCmd = new Project.Command();
      rightCmd.DisplayName = Resources.Command_ThumbnailsRotateRight;
      rightCmd.Text = Resources.Command_ThumbnailsRotateRight;
      rightCmd.Description = Resources.Command_ThumbnailsRotateRightDesc;
      rightCmd.ID = "Edit.ThumbnailRotateRight";

      rightCmd.IconFile = Resources.RotateRight;
      // LButton = LButton, RButton = RButton, MButton = MButton, Space = Space, Control = Control, Alt = Alt
      rightCmd.Key = Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control | Keys.Alt;
      // Command added so that it can be shown in drop menus under the
      // Page metadata
      rightCmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      rightCmd.SuggestedRank = 118;
      rightCmd.Clicked += EditItemClicked;
      rightCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(rightCmd);
    }

    /// <summary>
    /// Initializes the thumbnail rotate left command
    /// </summary>
    protected virtual void CreateThumbnailRotateLeft()
    {
      Project.Command leftCmd = new Project.Command();
      leftCmd.DisplayName = Resources.Command_ThumbnailsRotateLeft;
      leftCmd.Text = Resources.Command_ThumbnailsRotateLeft;
      leftCmd.Description = Resources.Command_ThumbnailsRotateLeftDesc;
      leftCmd.ID = "Edit.ThumbnailRotateLeft";

      leftCmd.IconFile = Resources.RotateLeft;
      // LButton = LButton, MButton = MButton, Space = Space, Control = Control, Alt = Alt
      leftCmd.Key = Keys.LButton | Keys.MButton | Keys.Space | Keys.Control | Keys.Alt;
      // Command added so that it can be shown in drop menus under the
      // Page metadata
      leftCmd.Metadata.Add(new MetadataItem(Resources.Page_Name));
      leftCmd.SuggestedRank = 119;
      leftCmd.Clicked += EditItemClicked;
      leftCmd.Update += (sender, args) => EditItemUpdate(sender, args);

      AddCommand(leftCmd);
    }

    /// <summary>
    /// Handles when one of the edit commands is clicked
    /// </summary>
    /// <param name="sender">The item the command applies to</param>
    /// <param name="args">Event arguments for the click</param>
    protected virtual void EditItemClicked(object sender, CommandClickedArgs args)
    {
      // When no target is found the click is dropped, even for the page commands, which do not use
      // the target.
      ISupportEditMenu target = GetCurrentEditMenuTarget(sender);
      if (target == null)
      {
        return;
      }

      // This is null unless the sender is a session item; RenameItem then falls back to the
      // current item.
      ISessionItem item = sender as ISessionItem;
      switch (args.Command.ID)
      {
        case "Edit.Rename":
          RenameItem(item);
          break;
        case "Edit.Copy":
          if (target.CanCopy())
            target.Copy();
          break;
        case "Edit.Paste":
          if (target.CanPaste())
            target.Paste();
          break;
        case "Edit.Cut":
          if (target.CanCut())
            target.Cut();
          break;
        case "Edit.Delete":
          DeleteItem(target);
          break;
        case "Edit.DeletePage":
          DeleteSelectedPage();
          break;
        case "Edit.ThumbnailRotateRight":
          // Both rotate cases only refresh thumbnails; the direction flag is passed but
          // RotateSelectedThumbnails does not read it.
          RotateSelectedThumbnails(false);
          break;
        case "Edit.ThumbnailRotateLeft":
          RotateSelectedThumbnails(true);
          break;
      }
    }

    /// <summary>
    /// Handles evaluting if the item commands should be enabled or not
    /// </summary>
    /// <param name="source">The commands source</param>
    /// <param name="e">Event arguements for the command update</param>
    protected virtual void EditItemUpdate(object source, CommandUpdateArgs updateArgs)
    {
      EditItemUpdate(source, updateArgs.Command);
    }

    protected virtual void EditItemUpdate(object source, Project.Command e)
    {
      // If no target is found, every edit command is disabled, including the page and rotate
      // commands.
      ISupportEditMenu target = GetCurrentEditMenuTarget(source);
      if (target == null)
      {
        e.Enabled = false;
        return;
      }

      switch (e.ID)
      {
        case "Edit.Rename":
          e.Enabled = CanRenameItem(source as ISessionItem);
          e.Visible = true;
          break;
        case "Edit.Copy":
          e.Enabled = target.CanCopy();
          break;
        case "Edit.Paste":
          e.Enabled = target.CanPaste();
          break;
        case "Edit.Cut":
          e.Enabled = target.CanCut();
          break;
        case "Edit.Delete":
          e.Enabled = target.CanDelete();
          break;
        case "Edit.DeletePage":
          if (!(BPManager.Instance.CurrentItem is IDocument))
          {
            e.Enabled = false;
            break;
          }
          int selectedPageCount = BPManager.Instance.SelectedPages.Count;
          // The label switches between singular and plural each time the command is updated, so
          // the menu text follows the selection count.
          if (selectedPageCount > 1)
          {
            e.DisplayName = Resources.DeletePages_Text;
          }
          else
          {
            e.DisplayName = Resources.Command_DeletePage;
          }
          e.Enabled = (selectedPageCount >= 1);
          break;
        case "Edit.ThumbnailRotateRight":
        case "Edit.ThumbnailRotateLeft":
          {
            e.Enabled = (BPManager.Instance.SelectedPages.Count > 0);
          }
          break;
        // Edit.Enable falls here, so it is always disabled while visible.
        default:
          e.Enabled = false;
          e.Visible = true;
          break;
      }
    }

    /// <summary>
    /// Method for determining which item is being referenced for use in the edit
    /// command context menu.
    /// </summary>
    /// <param name="sender">The object from the context menu</param>
    /// <returns>The object to preform the command on or null</returns>
    protected virtual ISupportEditMenu GetCurrentEditMenuTarget(object sender)
    {
      // The order of resolution is: the sender itself, then the sender as a session item, then the
      // focused control on the active form, then the main form's selected item, and last the
      // current item's designer.
      ISupportEditMenu target = sender as ISupportEditMenu;
      if (target == null && sender != null)
      {
        ISessionItem item = sender as ISessionItem;
        if (item != null)
        {
          // The current item reuses the live designer; any other item gets a new designer each
          // call, so state set on it does not last between calls.
          if (BPManager.Instance.CurrentItem == item)
            target = BPManager.Instance.CurrentItemDesigner;
          else
            target = BPItemDesigner.CreateItemDesigner(item);

          return target;
        }
      }

      if (target == null)
      {
        // If the active form is the main from handle the current part
        Control activeForm = Form.ActiveForm;
        if (activeForm != null && Form.ActiveForm.ContainsFocus)
        {
          // Handle designer selection case.
          Control focusedControl = FindFocus(activeForm);
          target = focusedControl as ISupportEditMenu;
          // Focus inside a ToolStrip, such as the go-to-page text box, stops the fallbacks so edit
          // keys do not act on the selected item.
          if (target == null && focusedControl != null &&
              focusedControl.Parent is ToolStrip)
          {
            // Do not default handling making the edit commands target the current selected item.
            return null;
          }
        }
      }

      if (target == null)
      {
        target = BPManager.Instance.MainForm.SelectedItem as ISupportEditMenu;
      }

      if (target == null && BPManager.Instance.CurrentItem != null)
      {
        target = BPManager.Instance.CurrentItemDesigner;
      }

      return target;
    }

    /// <summary>
    /// Finds the focused control within the given control and its children.
    /// </summary>
    /// <param name="ctl">The control to search</param>
    /// <returns>The focused control or null</returns>
    private static Control FindFocus(Control ctl)
    {
      // This is a depth-first search that returns the first focused control it finds, or null when
      // focus is outside ctl.
      if (ctl.Focused)
      {
        return ctl;
      }
      foreach (Control child in ctl.Controls)
      {
        Control focused = FindFocus(child);
        if (focused != null)
        {
          return focused;
        }
      }
      return null;
    }
    #endregion Edit Item Commands

    #region Delete mode Items.

    /// <summary>
    /// Attempts to delete the selected item from manager
    /// </summary>
    protected virtual void DeleteItem(ISupportEditMenu target)
    {
      if (target.CanDelete())
      {
        target.Delete();
      }
    }
    /// <summary>
    /// Deletes the selected page in the current document
    /// </summary>
    protected virtual void DeleteSelectedPage()
    {
      bool deleteIt = true;
      // The selection is copied first, because deleting pages may change SelectedPages while the
      // loop runs.
      List<Page> deletedPages = new List<Page>(BPManager.Instance.SelectedPages);
      if (BPManager.Instance.Options.ConfirmDelete)
      {
        // Allow an "are you sure you want to delete?" prompt
        string message = FormatPageMessage(deletedPages);
        if (deletedPages.Count == 1)
          message = string.Format(Resources.ConfirmDeletePage, message);
        else
          message = string.Format(Resources.ConfirmDeletePages, message);
        deleteIt = BPManager.ShowMessageBox(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
      }
      if (deleteIt)
      {
        IDocument doc = BPManager.Instance.CurrentItem as IDocument;
        // If every page is selected, the whole document is deleted instead of leaving an empty
        // one.
        if (doc != null && doc.Count == deletedPages.Count)
        {
          BPManager.Instance.ItemProcessor.DeleteItem(doc);
        }
        else
        {
          foreach (Page page in deletedPages)
          {
            BPManager.Instance.ItemProcessor.DeleteItem(page);
          }
          // The parent document is refreshed once after all the page deletes.
          BPManager.Instance.ItemProcessor.UpdateItem(BPManager.Instance.CurrentItem, "Pages");
        }
      }
    }

    #endregion Delete mode items

    #region Rotate Thumbnail items

    /// <summary>
    /// Refreshes the thumbnails of the selected pages
    /// </summary>
    /// <param name="rotateLeft">True if rotating left false for right</param>
    protected virtual void RotateSelectedThumbnails(bool rotateLeft)
    {
      foreach (Page page in BPManager.Instance.SelectedPages)
        BPManager.Instance.ThumbnailViewer.UpdatePage(page);
    }
    #endregion Rotate Thumbnail items

    #region Format a page string for deletetion preview.

    /// <summary>
    /// Heper function that will create a page string that shows
    /// page numbers deleted
    /// </summary>
    /// <param name="pages">The selected pages to display</param>
    /// <returns>A formated string</returns>
    protected virtual string FormatPageMessage(List<Page> pages)
    {
      IDocument doc = BPManager.Instance.CurrentItem as IDocument;
      if (doc == null)
      {
        return Resources.ConfirmDeletePage;
      }

      // Page numbers are 1-based. A page not in the document gives 0.
      List<int> pageNums = new List<int>(pages.Count);
      foreach (Page page in pages)
      {
        pageNums.Add(doc.IndexOf(page) + 1);
      }

      // Sorting makes consecutive pages next to each other so they can be grouped into ranges. For
      // example, 1,2,3,5,7,8 gives a range for 1 to 3, then 5 on its own, then a final range for 7
      // to 8.
      pageNums.Sort();
      StringBuilder sb = new StringBuilder();

      int currIndex = -1;
      int lastWrittenIndex = -1;

      for (int i = 0; i < pageNums.Count; i++)
      {
        if (currIndex == -1)
        {
          currIndex = pageNums[i];
          lastWrittenIndex = currIndex;
        }
        else if (lastWrittenIndex + 1 == pageNums[i])
        {
          lastWrittenIndex = pageNums[i];
        }
        else
        {
          if (lastWrittenIndex == currIndex)
          {
            sb.AppendFormat(Resources.ConfirmDeletePages_Single, currIndex);
          }
          else
          {
            sb.AppendFormat(Resources.ConfirmDeletePages_MultiMore, currIndex, lastWrittenIndex);
          }
          currIndex = pageNums[i];
          lastWrittenIndex = pageNums[i];
        }
      }

      // The last group is written with the plain or Multi format, not the "More" formats, which
      // the earlier groups use as separators. With an empty list, -1 is appended.
      if (lastWrittenIndex == currIndex)
      {
        sb.Append(currIndex);
      }
      else
      {
        sb.AppendFormat(Resources.ConfirmDeletePages_Multi, currIndex, lastWrittenIndex);
      }
      return sb.ToString();
    }
    #endregion Format a page string for deletetion preview.
  }
}
