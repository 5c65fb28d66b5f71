using System;
using Obnevio.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related to navigation.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region Navigate Commands
    /// <summary>
    /// Initializes the navigation commands
    /// </summary>
    protected virtual void CreateNavigateCommands()
    {
      // Every navigate command is tagged with NavigateCommand, and UpdateNavigation refreshes them
      // through that tag.
      CreateFirstPageCommand();
      CreateLastPageCommand();
      CreateNextPageCommand();
      CreatePreviousPageCommand();
      CreateNextDocumentCommand();
      CreatePreviousDocumentCommand();
      CreateNextErrorCommand();
      CreatePreviousErrorCommand();
      CreateGotoPageCommand();
    }

    /// <summary>
    /// Initializes the navigate first page command
    /// </summary>
    protected virtual void CreateFirstPageCommand()
    {
      // This command has no Update handler, so it is refreshed only when UpdateNavigation calls
      // NavigateItemUpdate directly.
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewFirstPage;
      cmd.Description = Resources.Command_ViewFirstPageDesc;
      cmd.ID = "Navigate.FirstPage";
      AssignIconToCommand(cmd, Resources.FirstPage);
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateLastPage command
    /// </summary>
    protected virtual void CreateLastPageCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewLastPage;
      cmd.Description = Resources.Command_ViewLastPageDesc;
      AssignIconToCommand(cmd, Resources.LastPage);
      cmd.ID = "Navigate.LastPage";
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateNextPage command
    /// </summary>
    protected virtual void CreateNextPageCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewNextPage;
      cmd.Description = Resources.Command_ViewNextPageDesc;
      // Back = {Back}, Space = {Space}, Alt = Alt
      cmd.ID = "Nagivate.NextPage";
      // In the Keys enum, Back (8) | Space (32) equals 40, which is Down, so this is Alt+Down.
      cmd.Key = Keys.Back | Keys.Space | Keys.Alt;
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      AssignIconToCommand(cmd, Resources.NextPage);
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigatePreviousPage command
    /// </summary>
    protected virtual void CreatePreviousPageCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewPrevPage;
      cmd.Description = Resources.Command_ViewPrevPageDesc;
      AssignIconToCommand(cmd, Resources.PreviousPage);
      cmd.ID = "Navigate.PreviousPage";
      // RButton = RButton, MButton = MButton, Space = {Space}, Alt = Alt
      cmd.Key = Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt;
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateNextDocument command
    /// </summary>
    protected virtual void CreateNextDocumentCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewNextDocument;
      cmd.Description = Resources.Command_ViewNextDocumentDesc;
      cmd.ID = "Navigate.NextDocument";
      // LButton = LButton, RButton = RButton, MButton = MButton, Space = Space, Alt = Alt
      cmd.Key = Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt;
      AssignIconToCommand(cmd, Resources.NextDocument);
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigatePreviousDocument command
    /// </summary>
    protected virtual void CreatePreviousDocumentCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewPrevDocument;
      cmd.Description = Resources.Command_ViewPrevDocumentDesc;
      cmd.ID = "Navigate.PrevDocument";
      // LButton = LButton, MButton = MButton, Space = Space, Alt = Alt
      cmd.Key = Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt;
      AssignIconToCommand(cmd, Resources.LastDocument);
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateNextError command
    /// </summary>
    protected virtual void CreateNextErrorCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewNextError;
      cmd.Description = Resources.Command_ViewNextErrorDesc;
      cmd.ID = "Navigate.NextError";
      // LButton = LButton, RButton = RButton, MButton = MButton, Space = Space, Shift = Shift, Alt = Alt
      cmd.Key = Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Alt;
      AssignIconToCommand(cmd, Resources.NextInvalidField);
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigatePreviousError
    /// </summary>
    protected virtual void CreatePreviousErrorCommand()
    {
      Project.Command cmd = new Project.Command();
      cmd.DisplayName = Resources.Command_ViewPrevError;
      cmd.Description = Resources.Command_ViewPrevErrorDesc;
      cmd.ID = "Navigate.PrevError";
      // LButton = LButton, MButton = MButton, Space = Space, Shift = Shift, Alt = Alt
      cmd.Key = Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Alt;
      AssignIconToCommand(cmd, Resources.LastInvalidField);
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      AddCommand(cmd);
    }

    /// <summary>
    /// Initializes the NavigateGotoPage command.
    /// </summary>
    protected virtual void CreateGotoPageCommand()
    {
      // CommandText gives the command a text box; its TextChanged event drives
      // GotoPageTextChanged.
      Project.CommandText cmd = new Project.CommandText();
      cmd.DisplayName = Resources.Command_ViewGotoPage;
      cmd.Description = Resources.Command_ViewGotoPageDesc;
      cmd.ID = "Navigate.GotoPage";
      cmd.Key = Keys.G | Keys.Control;
      cmd.IconFile = Resources.GoToPageIcon;
      cmd.Metadata.Add(new MetadataItem(NavigateCommand));
      cmd.SuggestedRank = 1;
      cmd.Clicked += NavigateItemClicked;
      cmd.Update += (sender, args) => NavigateItemUpdate(sender, args.Command);
      cmd.TextChanged += GotoPageTextChanged;
      AddCommand(cmd);
    }
    #endregion Navigate Commands

    #region Navigate UI

    /// <summary>
    /// When the text in the go to page field change we need to attempt
    /// to goto the new page.
    /// </summary>
    /// <param name="sender">Object who called the event</param>
    /// <param name="e">Event arguments</param>
    protected virtual void GotoPageTextChanged(object sender, EventArgs e)
    {
      // Only the first run of digits is used, and leading non-digits are skipped. For "3 (5)", as
      // written with a page offset, the result is 3; any digits after that first run are ignored.
      Project.CommandText cmd = (Project.CommandText)sender;
      string pageSelectionText = cmd.SelectedText.Trim();
      List<char> digits = new List<char>();
      for (var x = 0; x < pageSelectionText.Length; x++)
      {
        if (char.IsDigit(pageSelectionText[x]))
        {
          digits.Add(pageSelectionText[x]);
        }
        else if (digits.Count > 0)
        {
          break;
        }
      }

      pageSelectionText = new string(digits.ToArray());
      int pageNumber;
      // Text with no digits gives an empty string, TryParse fails, and nothing happens. A run of
      // digits too long for an int also fails, so the page does not change.
      if (int.TryParse(pageSelectionText, out pageNumber))
      {
        GotoPage(pageNumber);
      }
    }

    /// <summary>
    /// Goes to the specifed page number. Moves selection to an other
    /// page if necessary.
    /// </summary>
    /// <param name="pageNumber">Page number to view</param>
    protected virtual void GotoPage(int pageNumber)
    {
      IDocument doc = BPManager.Instance.CurrentItem as IDocument;
      if (doc != null)
      {
        // The page number is 1-based. Numbers past the end go to the last page, and zero goes to
        // the first page. On an empty document nothing is selected.
        if (pageNumber > 0 && pageNumber <= doc.Count)
        {
          Page page = doc[pageNumber - 1];
          BPManager.Instance.ItemProcessor.SelectItem(page);
        }
        else if (pageNumber > doc.Count && doc.Count > 0)
        {
          Page page = doc[doc.Count - 1];
          BPManager.Instance.ItemProcessor.SelectItem(page);
        }
        else if (doc.Count > 0)
        {
          Page page = doc[0];
          BPManager.Instance.ItemProcessor.SelectItem(page);
        }
      }
    }

    /// <summary>
    /// Handles when a navigate command is clicked
    /// </summary>
    /// <param name="source">The command that was clicked</param>
    /// <param name="args">Event arguments for the click</param>
    protected virtual void NavigateItemClicked(object sender, CommandClickedArgs args)
    {
      switch (args.Command.ID)
      {
        case "Navigate.PrevDocument":
          BPManager.Instance.Navigator.NavigateDocument(false, false);
          break;
        case "Navigate.NextDocument":
          BPManager.Instance.Navigator.NavigateDocument(true, false);
          break;
        case "Navigate.PrevError":
          BPManager.Instance.Navigator.NavigateDocument(false, true);
          break;
        case "Navigate.NextError":
          BPManager.Instance.Navigator.NavigateDocument(true, true);
          break;
        case "Nagivate.NextPage":
          BPManager.Instance.Navigator.NavigatePage(true);
          break;
        case "Navigate.PreviousPage":
          BPManager.Instance.Navigator.NavigatePage(false);
          break;
        case "Navigate.FirstPage":
          IDocument doc = BPManager.Instance.CurrentItem as IDocument;
          if (doc != null && doc.Count > 0)
          {
            Page page = doc[0];
            BPManager.Instance.ItemProcessor.SelectItem(page);
          }
          break;
        case "Navigate.LastPage":
          IDocument lastDoc = BPManager.Instance.CurrentItem as IDocument;
          if (lastDoc != null && lastDoc.Count > 0)
          {
            Page page = lastDoc[lastDoc.Count - 1];
            BPManager.Instance.ItemProcessor.SelectItem(page);
          }
          break;
        case "Navigate.GotoPage":
          IDocument goDoc = BPManager.Instance.CurrentItem as IDocument;
          // ShowGotoPageDialog returns the index it was given here, so this only reselects the
          // current page unless a subclass overrides it.
          if (goDoc != null && goDoc.Count != 0)
          {
            int currentIndex = goDoc.IndexOf(BPManager.Instance.CurrentPage);
            // If the current page is not in this document, IndexOf returns -1 and the dialog is
            // not shown.
            if (currentIndex != -1)
            {
              int newIndex = ShowGotoPageDialog(currentIndex, goDoc.Count);
              if (newIndex >= 0 && newIndex < goDoc.Count)
              {
                BPManager.Instance.CurrentPage = goDoc[newIndex];
                BPManager.Instance.ImageViewer.CurrentImageFile = goDoc[newIndex].ImageFile;
              }
            }
          }
          break;
      }
    }

    /// <summary>
    /// Shows the goto page dialog displaying the passed in pageIndex or
    /// returns the pageIndex value.
    /// </summary>
    /// <param name="pageIndex">Zero based page index</param>
    /// <param name="totalPages">Total number of pages</param>
    /// <returns>The selected page from 0 to one less than totalPages</returns>
    protected virtual int ShowGotoPageDialog(int pageIndex, int totalPages)
    {
      return pageIndex;
    }

    /// <summary>
    /// Handles determining if the navigation page commands should be enabled or not
    /// </summary>
    /// <param name="source">The command source</param>
    protected virtual void NavigateItemUpdate(object source, Project.Command e)
    {
      // Commands default to disabled, so any ID not listed below stays off.
      e.Visible = true;
      e.Enabled = false;
      switch (e.ID)
      {
        case "Nagivate.NextPage":
          e.Enabled = BPManager.Instance.Navigator.CanNavigatePage(true/* forward */);
          break;
        case "Navigate.PreviousPage":
          e.Enabled = BPManager.Instance.Navigator.CanNavigatePage(false/* forward */);
          break;
        case "Navigate.NextDocument":
          e.Enabled = BPManager.Instance.Navigator.CanNavigateDocument(true/* forward */, false);
          break;
        case "Navigate.PrevDocument":
          e.Enabled = BPManager.Instance.Navigator.CanNavigateDocument(false/* forward */, false);
          break;
        case "Navigate.GotoPage":
          IDocument goDoc = BPManager.Instance.CurrentItem as IDocument;
          e.Enabled = goDoc != null;
          if (goDoc != null)
          {
            Page currentPage = BPManager.Instance.CurrentPage;
            // With no current page the index is taken as 1. If the page is not in the document,
            // IndexOf gives -1, plus 1, which is 0.
            int currentPageIndex = 1;
            if (currentPage != null)
            {
              currentPageIndex = goDoc.IndexOf(currentPage) + 1;
            }
            // With PageOffset 2 on page 3, the resource format gets the arguments 3 and 5.
            // GotoPageTextChanged later reads only the first number back. Only the base document
            // has a page offset.
            int pageOffset = goDoc is Document ? ((Document)goDoc).PageOffset : 0;
            if (pageOffset == 0)
            {
              ((Project.CommandText)e).SelectedText = currentPageIndex.ToString();
            }
            else
            {
              ((Project.CommandText)e).SelectedText =
                String.Format(Resources.GotoNavigateTextBoxWithPageOffset, currentPageIndex, currentPageIndex + pageOffset);
            }
          }
          else
          {
            ((Project.CommandText)e).SelectedText = String.Empty;
          }
          break;
        case "Navigate.FirstPage":
          IDocument doc = BPManager.Instance.CurrentItem as IDocument;
          if (doc != null)
          {
            Page currentPage = BPManager.Instance.CurrentPage;
            int currentPageIndex = 1;
            if (currentPage != null)
              currentPageIndex = doc.IndexOf(currentPage) + 1;
            // An index of 0, meaning the current page is not in the document, still enables First
            // Page.
            e.Enabled = currentPageIndex != 1;
          }
          break;
        case "Navigate.LastPage":
          IDocument lastDoc = BPManager.Instance.CurrentItem as IDocument;
          if (lastDoc != null)
          {
            Page currentPage = BPManager.Instance.CurrentPage;
            int currentPageIndex = 1;
            if (currentPage != null)
              currentPageIndex = lastDoc.IndexOf(currentPage) + 1;
            // On page 3 of 5 this is enabled; on page 5 it is not. An empty document always
            // disables it.
            e.Enabled = currentPageIndex < lastDoc.Count && lastDoc.Count != 0;
          }
          break;
        case "Navigate.NextError":
          e.Enabled = BPManager.Instance.Navigator.CanNavigateDocument(true/* forward */, true/* error */);
          break;
        case "Navigate.PrevError":
          e.Enabled = BPManager.Instance.Navigator.CanNavigateDocument(false/* forward */, true/* error */);
          break;
      }
    }
    #endregion Navigate UI
  }
}
